/*
 * Supports calculated indicators, whose values come from formulas over member indicators.
 * RequestCustomerIndicatorData flattens the members, gives each a CustomerId, sends one
 * IndicatorDataPacket for their ids and waits for the matching reply through a handler that
 * removes itself. OperatorCustomerIndicatorData evaluates each calculated indicator's formula per
 * code through CustomerIndicatorDataHelper. It then writes the results into the shared
 * IndicatorTableDataCore dictionaries under keys made of code plus CustomerId. Both methods use
 * GetMemberIndicators, so nested calculated indicators are resolved the same way in each.
 */
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using System;
using System.Collections.Generic;
using System.Linq;
using ExpParameter = CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress.Parameter;
using static CalveTor.Data.Define.EventArgsMgr;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// Calculated (customer) indicators: the values of the indicators they are made of are
    /// requested, then each one's value is computed per security.
    /// </summary>
    public partial class DataCore
    {
        /// <summary>
        /// The indicators the calculated indicators are made of, nested ones included.
        /// </summary>
        private static List<IndicatorEntity> GetMemberIndicators(IEnumerable<IndicatorEntity> indicators)
        {
            List<IndicatorEntity> list = new List<IndicatorEntity>();
            foreach (IndicatorEntity indicator in indicators)
            {
                if (indicator == null || indicator.CustomIndicator == null || indicator.CustomIndicator.IndicatorList == null)
                    continue;
                foreach (IndicatorEntity member in indicator.CustomIndicator.IndicatorList)
                {
                    if (member == null)
                        continue;
                    // A nested calculated indicator is replaced by its own leaf members and is not
                    // listed itself. Example: X = {a, Y} with Y = {b, c} gives [a, b, c].
                    // Duplicates are kept.
                    if (member.CustomIndicator != null)
                        list.AddRange(GetMemberIndicators(new IndicatorEntity[] { member }));
                    else
                        list.Add(member);
                }
            }
            return list;
        }

        /// <summary>
        /// Requests the values of the indicators the calculated indicators are made of, for the
        /// securities (or, for combinations and blocks, the ids); the callback gets the calculated
        /// indicators under the guid once they arrived.
        /// </summary>
        public void RequestCustomerIndicatorData(string guid, List<StockEntity> stockEntityList, List<IndicatorEntity> indicatorEntityList,
            Action<CommonEventArgs> callback, CommonEnumerators.IndicatorRequestType requestType, List<string> idList = null, BrowserType browser_type = BrowserType.STOCK)
        {
            List<IndicatorEntity> members = GetMemberIndicators(indicatorEntityList ?? new List<IndicatorEntity>());
            List<int> memberIds = new List<int>();
            foreach (IndicatorEntity member in members)
            {
                // Writes the id onto the member object itself, so the caller's indicator entities
                // are changed.
                member.CustomerId = GetIndicatorCusotmerId(member);
                if (!memberIds.Contains(member.CustomerId))
                    memberIds.Add(member.CustomerId);
            }
            CommonEventArgs args = new CommonEventArgs(guid);
            // The callback receives the calculated indicators passed in, not their members.
            args.Data = indicatorEntityList;
            if (memberIds.Count == 0)
            {
                args.Success = true;
                if (callback != null)
                    RunAsync("自定义指标", delegate { Reply(delegate { callback(args); }); });
                return;
            }
            // The id list replaces the securities only for combination and block browsers, and
            // only when it is supplied.
            IndicatorDataPacket packet = (browser_type == BrowserType.Combination || browser_type == BrowserType.Block) && idList != null
                ? new IndicatorDataPacket(requestType, idList, memberIds, false, browser_type)
                : new IndicatorDataPacket(requestType, stockEntityList, memberIds, false, browser_type);
            var connect = ConnectManager.ConnectManager.CreateInstance();
            EventHandler<DataPacketEventArgs> handler = null;
            handler = delegate(object sender, DataPacketEventArgs e)
            {
                // DataPacketReceived carries replies to every request, so only the reply whose
                // MsgId matches this packet is handled.
                if (e.DataPacket == null || e.DataPacket.MsgId != packet.MsgId)
                    return;
                // Unsubscribing on the first match makes the handler fire once and releases it.
                connect.DataPacketReceived -= handler;
                args.Success = e.Success;
                if (!e.Success)
                    args.Ex = new Exception("自定义指标数据请求失败");
                if (callback != null)
                    callback(args);
            };
            // The handler is attached before the request is sent, so a reply cannot arrive before
            // anyone is listening.
            connect.DataPacketReceived += handler;
            connect.Request(packet);
        }

        /// <summary>
        /// Computes each calculated indicator for the securities from the values held for its
        /// members (formula DefaultValue, members by NO) and keeps the result under code + id.
        /// </summary>
        public void OperatorCustomerIndicatorData(BrowserType browserType, List<IndicatorEntity> indicatorList, List<string> codeList,
            Dictionary<string, Node> nodeDict, Dictionary<string, string> selfDict)
        {
            if (indicatorList == null || codeList == null)
                return;
            // Maps each non-empty code to itself, which also drops duplicate codes.
            Dictionary<string, string> codeDict = new Dictionary<string, string>();
            foreach (string code in codeList)
                if (!string.IsNullOrEmpty(code))
                    codeDict[code] = code;
            foreach (IndicatorEntity indicator in indicatorList)
            {
                if (indicator == null || indicator.CustomIndicator == null || indicator.CustomIndicator.IndicatorList == null)
                    continue;
                Dictionary<string, IndicatorEntity> members = new Dictionary<string, IndicatorEntity>();
                foreach (IndicatorEntity member in GetMemberIndicators(new IndicatorEntity[] { indicator }))
                    if (!string.IsNullOrEmpty(member.NO) && !members.ContainsKey(member.NO))
                        members[member.NO] = member;
                var results = CustomerIndicatorDataHelper.Intance.Calculate(indicator.CustomIndicator.DefaultValue, members, codeDict, null);
                // The lock on DoubleIndicatorDict also covers the writes to StrIndicatorDict
                // below.
                lock (IndicatorTableDataCore.DoubleIndicatorDict)
                {
                    foreach (string code in codeDict.Keys)
                    {
                        // The key is plain concatenation: code "600000" with CustomerId 12 gives
                        // "60000012".
                        string key = code + indicator.CustomerId;
                        // Old values are removed first, so a code with no result, or a result that
                        // cannot be stored, leaves no stale value behind.
                        IndicatorTableDataCore.DoubleIndicatorDict.Remove(key);
                        IndicatorTableDataCore.StrIndicatorDict.Remove(key);
                        ExpParameter result;
                        if (!results.TryGetValue(code, out result) || result == null || string.IsNullOrEmpty(result.value))
                            continue;
                        double value;
                        bool flag;
                        // Numbers are stored only if they parse and are finite; NaN or infinity
                        // stores nothing.
                        if (result.type == ParaType.NUM && double.TryParse(result.value, out value) && !double.IsNaN(value) && !double.IsInfinity(value))
                            IndicatorTableDataCore.DoubleIndicatorDict[key] = value;
                        else if (result.type == ParaType.BOOL && bool.TryParse(result.value, out flag))
                            IndicatorTableDataCore.DoubleIndicatorDict[key] = flag ? 1 : 0;
                        else if (result.type == ParaType.STRING || result.type == ParaType.DATETIME)
                            IndicatorTableDataCore.StrIndicatorDict[key] = result.value;
                    }
                }
            }
        }
    }
}
