/*
 * Builds the text command that asks the server for referenced indicator data, and passes the reply
 * to the shared base decoder. Each constructor picks the request id from the authority flag (and,
 * for the id-list forms, from the Combina request type). It then copies either a stock list or a
 * string id list, and resolves customer ids to indicator entities, dropping any that resolve to
 * null. Coding turns these lists into a header, a name line, a secucode line and one parameter
 * line per indicator, emptying the stock and id lists as it goes. Dispose releases all lists and
 * the table dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalveTor.Data.Define;
using CalveTor.Global;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// 获取引用指标数据
    /// </summary>
    public class RefIndicatorDataPacket: DataPacketBase
    {
        #region - Fields -

        /// <summary>
        /// Filled only by the constructors; Coding emits one name entry and one parameter line for
        /// each non-null item.
        /// </summary>
        private List<IndicatorEntity> _indicatorList;
        private List<StockEntity> _stockList;
        /// <summary>
        /// Left at the enum default by the stock-list constructors; Coding uses it to choose
        /// between the Combina, Blk and stock-code branches.
        /// </summary>
        private CommonEnumerators.IndicatorRequestType _requestDataType;
        /// <summary>
        /// Holds security codes for Combina or publish codes for Blk; only the id-list constructors
        /// set it, so it stays null after a stock-list constructor.
        /// </summary>
        private List<string> _idList;
        #endregion

        #region - Properties -
        /// <summary>
        /// 指标实体列表(仅用于回调)
        /// </summary>
        public List<IndicatorEntity> IndicatorList
        {
            get { return _indicatorList; }
        }

        /// <summary>
        /// 股票实体列表(仅用于回调)
        /// </summary>
        public List<StockEntity> StockList
        {
            get { return _stockList; }
        }

        public CommonEnumerators.IndicatorRequestType RequestDataType
        {
            get { return _requestDataType; }
        }
        #endregion


        /// <summary>
        /// Here the authority flag alone selects the request id: RefAutIndParse when true,
        /// RefIndParse otherwise.
        /// </summary>
        public RefIndicatorDataPacket(List<StockEntity> stockList,List<int> customerIdList,bool isAuthorityInd)
        {
            RequestId = isAuthorityInd?RequestType.RefAutIndParse : RequestType.RefIndParse;
            IniStockEntityList(stockList);
            _indicatorList = new List<IndicatorEntity>();
            foreach (var item in customerIdList)
            {
                var entity = Data.DataCore.Analysis.IndicatorDataCore.GetIndicatorEntityByCustomerId(item, false);
                // Customer ids with no known indicator entity are skipped, so the indicator list
                // may be shorter than customerIdList.
                if (entity == null) { continue; }
                _indicatorList.Add(entity);
            }
        }

        /// <summary>
        /// blockid, TableName, indcode
        /// </summary>
        /// <param name="idList">需要获取指标信息的列表 id</param>
        /// <param name="indicatorRequestType">指标请求类型</param>
        /// <param name="isAuthorityInd"></param>
        public RefIndicatorDataPacket(List<string> idList, List<int> customerIdList, CommonEnumerators.IndicatorRequestType indicatorRequestType, bool isAuthorityInd)
        {
            RequestId = isAuthorityInd ? RequestType.RefAutIndParse : RequestType.RefIndParse;
            // Combina replaces the parse request id with the ConRep pair, again chosen by the
            // authority flag; e.g. Combina with isAuthorityInd true gives RefAutIndConRep.
            if (indicatorRequestType == CommonEnumerators.IndicatorRequestType.Combina)
                RequestId = isAuthorityInd ? RequestType.RefAutIndConRep : RequestType.RefIndConRep;
            _requestDataType = indicatorRequestType;
            IniStringList(idList);
            _indicatorList = new List<IndicatorEntity>();
            foreach (var item in customerIdList)
            {
                var entity = Data.DataCore.Analysis.IndicatorDataCore.GetIndicatorEntityByCustomerId(item, false);
                if (entity == null) { continue; }
                _indicatorList.Add(entity);
            }
        }

        #region - Constructor -
        /// <summary>
        /// Same as the three-argument stock constructor, but sets Browser_Type first.
        /// </summary>
        public RefIndicatorDataPacket(List<StockEntity> stockList, List<int> customerIdList, bool isAuthorityInd, BrowserType browserType)
        {
            Browser_Type = browserType;
            RequestId = isAuthorityInd ? RequestType.RefAutIndParse : RequestType.RefIndParse;
            IniStockEntityList(stockList);
            _indicatorList = new List<IndicatorEntity>();
            foreach (var item in customerIdList)
            {
                var entity = Data.DataCore.Analysis.IndicatorDataCore.GetIndicatorEntityByCustomerId(item, false);
                if (entity == null) { continue; }
                _indicatorList.Add(entity);
            }
        }

        /// <summary>
        /// blockid, TableName, indcode
        /// </summary>
        /// <param name="idList">需要获取指标信息的列表 id</param>
        /// <param name="indicatorRequestType">指标请求类型</param>
        /// <param name="isAuthorityInd"></param>
        public RefIndicatorDataPacket(List<string> idList, List<int> customerIdList, CommonEnumerators.IndicatorRequestType indicatorRequestType, bool isAuthorityInd, BrowserType browserType)
        {
            // Same as the four-argument id-list constructor, plus the browser type.
            Browser_Type = browserType;
            RequestId = isAuthorityInd ? RequestType.RefAutIndParse : RequestType.RefIndParse;
            if (indicatorRequestType == CommonEnumerators.IndicatorRequestType.Combina)
                RequestId = isAuthorityInd ? RequestType.RefAutIndConRep : RequestType.RefIndConRep;
            _requestDataType = indicatorRequestType;
            IniStringList(idList);
            _indicatorList = new List<IndicatorEntity>();
            foreach (var item in customerIdList)
            {
                var entity = Data.DataCore.Analysis.IndicatorDataCore.GetIndicatorEntityByCustomerId(item, false);
                if (entity == null) { continue; }
                _indicatorList.Add(entity);
            }
        }
        #endregion
        /// <summary>
        /// Creates the list on first use, or clears and shrinks an existing one, then copies the
        /// caller's items into it; null or empty input leaves it empty.
        /// </summary>
        private void IniStockEntityList(List<StockEntity> stockList)
        {
            if (_stockList == null) _stockList = new List<StockEntity>();
            else
            {
                _stockList.Clear();
                _stockList.TrimExcess();
            }
            if (stockList == null || stockList.Count == 0) { return; }
            _stockList.AddRange(stockList);
        }

        /// <summary>
        /// Same pattern as IniStockEntityList, applied to the string id list.
        /// </summary>
        private void IniStringList(List<string> strList)
        {
            if (_idList == null) _idList = new List<string>();
            else
            {
                _idList.Clear();
                _idList.TrimExcess();
            }
            if (strList == null || strList.Count == 0) { return; }
            _idList.AddRange(strList);
        }
        /// <summary>
        /// Output shape: a '$-' header with the Rpt command, a '$name=' line with one EM_EDE_DATE
        /// per indicator, a secucode line, and the per-indicator '$' parameter lines joined by
        /// newlines. For Combina a user id is added, and an '$authorityType=' line follows when one
        /// applies. Because it clears _stockList and _idList, a second call emits empty code lists.
        /// </summary>
        public override string Coding()
        {
            var sbIndCmd = new StringBuilder();
            sbIndCmd.AppendFormat("$-{0}{1}",
                                    CommonEnumerators.GetIndicatorRequestTypeCmd(CommonEnumerators.IndicatorRequestType.Rpt),
                                    Environment.NewLine);

            List<string> nameList = new List<string>();

            var cmdList = new List<string>();
            int auth = 0;
            for (int i = 0; i < _indicatorList.Count; i++)
            {
                var item = _indicatorList[i];
                if (item == null) { continue; }
                //用于告知服务器，权限过滤 增加在最后面
                if (item.AuthorityType.HasValue && (item.AuthorityType.Value == 1 ||
                    item.AuthorityType.Value == 2 || item.AuthorityType.Value == 3))
                {
                    // Only values 1 to 3 are kept, and the last qualifying indicator wins; e.g.
                    // authority types 2 then 3 send 3.
                    auth = item.AuthorityType.Value;
                }
                string cmdName = "EM_EDE_DATE";
                nameList.Add(cmdName);
                List<string> indParamList = new List<string>();
                // The list returned by GetIndicatorParamsKV replaces the empty one created above,
                // and the customer id is then sent as TableName.
                indParamList = GetIndicatorParamsKV(item, true);

                indParamList.Add(string.Format("TableName={0}", item.CustomerId));
                indParamList.Add(string.Format("IndCode={0}", item.IndicatorCode));
                if (_requestDataType == CommonEnumerators.IndicatorRequestType.Blk)
                    indParamList.Add(string.Format("PublishCode={0}", string.Join(",", _idList.ToArray())));
                cmdList.Add(string.Format("${0}", string.Join(",", indParamList.ToArray())));
            }

            sbIndCmd.AppendFormat("$name={0}{1}", string.Join(",", nameList.ToArray()), Environment.NewLine);

            if (_requestDataType == CommonEnumerators.IndicatorRequestType.Combina)
            {
                // Combina sends its ids under the key 'secucode'; the other two branches write
                // 'secuCode'.
                sbIndCmd.AppendFormat("$secucode={0}{1}",
                                      string.Join(",", _idList.ToArray()),
                                      Environment.NewLine);
            }
            else if (_requestDataType == CommonEnumerators.IndicatorRequestType.Blk)
            {
                sbIndCmd.AppendFormat("$secuCode={0}", Environment.NewLine);
            }
            else
            {
                List<string> codeList = new List<string>();
                foreach (var item in _stockList)
                {
                    codeList.Add(item.StockCode);
                }
                // The stock list is emptied right after its codes are read.
                _stockList.Clear();
                _stockList.TrimExcess();
                sbIndCmd.AppendFormat("$secuCode={0}{1}",
                                      string.Join(",", codeList.ToArray()),
                                      Environment.NewLine);
            }

            // Null when a stock-list constructor was used.
            if (_idList != null)
            {
                _idList.Clear();
                _idList.TrimExcess();
            }

            sbIndCmd.Append(string.Join(Environment.NewLine, cmdList.ToArray()));

            // 用于获取用户信息
            if (_requestDataType == CommonEnumerators.IndicatorRequestType.Combina)
            {
                // No newline precedes this, so the user id becomes one more parameter of the last
                // indicator line; with no indicators it starts a line of its own after the
                // secucode line.
                sbIndCmd.Append(",userid=" + EmAppBase.Authentication.UserID);
            }

            if (auth == 1 || auth == 2 || auth == 3)
            {
                // Starts a new line, because the joined command lines end without one.
                sbIndCmd.AppendLine();
                sbIndCmd.AppendFormat("$authorityType={0}{1}", auth, Environment.NewLine);
            }
            // Trim removes the trailing newline left by the last header line or the authority
            // line.
            return sbIndCmd.ToString().Trim();
        }

        public override bool Decoding(byte[] bytes)
        {
            // A null reply is logged and still reported as success.
            if (bytes == null)
            {
                LogUtility.LogTableMessage("数据中心关键点|指标表格数据返回，无数据, bytes=null");
                return true;
            }
            //解析字符串，返回DataTable
            BaseDecoding(bytes, new Dictionary<int, List<string>>());
            return true;
        }
        /// <summary>
        /// Clears and drops all three lists and the table dictionary, logging any exception instead
        /// of rethrowing it; Coding reads _indicatorList, so Dispose must come after Coding.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_indicatorList != null)
                {
                    _indicatorList.Clear();
                    _indicatorList.TrimExcess();
                    _indicatorList = null;
                }
                if (_stockList != null)
                {
                    _stockList.Clear();
                    _stockList.TrimExcess();
                    _stockList = null;
                }
                if (_idList != null)
                {
                    _idList.Clear();
                    _idList.TrimExcess();
                    _idList=null;
                }
                TableDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
