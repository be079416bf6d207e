using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.DataCore.Parameter.DataService;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using CalveTor.UI.Module.Analysis.Tree;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using static CalveTor.Data.Define.EventArgsMgr;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// Options, indicator search, brokers, pictures, trade dates and code look-ups.
    /// </summary>
    public partial class DataCore
    {
        public event Action<SearchIndicatorResultEntity> SearchIndicatorDataReceived;
        public event Action<CommonEventArgs> QueryBrokerReceived;
        public event Action<FileUploadEventArgs> PictureUploadCompleted;

        private Dictionary<string, string> _indexParamterDict;

        #region 期权
        public Dictionary<string, OptionHistoryInfo> GetOptionHistory(string code)
        {
            return IndicatorDataCore.GetOptionHistory(code);
        }

        public Dictionary<DateTime, Dictionary<string, OptionInfo>> GetOptionContract(string code)
        {
            return IndicatorDataCore.GetOptionContract(code);
        }

        public List<OptionRate> GetOptionRate(DateTime date)
        {
            return IndicatorDataCore.GetOptionRate(date);
        }

        public List<double> GetOptionClosePriceData(string key)
        {
            return IndicatorDataCore.GetOptionClosePriceData(key);
        }

        /// <summary>
        /// Close under code + yyyy-MM-dd; double.MinValue when none was received.
        /// </summary>
        public double GetOptionHistoryClosePrice(string key)
        {
            return IndicatorDataCore.GetOptionHistoryClosePrice(key);
        }

        public OptionRiskIndicatorInfo GetOptionRiskIndicatorData(string key)
        {
            return IndicatorDataCore.GetOptionRiskIndicator(key);
        }
        #endregion

        #region 指标搜索
        /// <summary>
        /// Asks the indicator service for the catalogue path of the category codes (separated by
        /// ','); SearchIndicatorDataReceived gets the nodes with the request id.
        /// </summary>
        public void SearchIndicatorInfosAsync(BrowserType browserType, string requestId, string pathCode)
        {
            RunAsync("指标搜索", delegate
            {
                SearchIndicatorResultEntity result = new SearchIndicatorResultEntity();
                result.RequestId = requestId;
                result.CategoryCodes = pathCode;
                result.NodeList = IndicatorCategoryDataPacket.ReplyNodes(DataQuery.QueryBytes(IndicatorCategoryDataPacket.ServiceRequest(
                    string.Format("9,{0}@{1}", browserType, pathCode)))) ?? new List<NodeData>();
                Action<SearchIndicatorResultEntity> handler = SearchIndicatorDataReceived;
                if (handler != null)
                    Reply(delegate { handler(result); });
            });
        }

        /// <summary>
        /// The catalogue the category packet brought for the browser type.
        /// </summary>
        public List<NodeData> GetCategoryList(BrowserType browserType)
        {
            return IndicatorDataCore.GetCategoryList(browserType);
        }

        /// <summary>
        /// The children the leaf packet brought for the node.
        /// </summary>
        public List<NodeData> GetCategoryLeafList(string pCategoryCode)
        {
            return IndicatorDataCore.GetCategoryLeafList(pCategoryCode);
        }

        /// <summary>
        /// Texts of the codes of parameter type "625", from the data service.
        /// </summary>
        public Dictionary<string, string> GetIndexParamterDict()
        {
            if (_indexParamterDict != null)
                return _indexParamterDict;
            Dictionary<string, string> dict = new Dictionary<string, string>();
            DataTable table = QueryReport("RPT_PARAM_DICT", "TYPE_CODE,CODE,NAME", "(TYPE_CODE=\"625\")");
            if (table != null)
                foreach (DataRow row in table.Rows)
                    dict[Cell(row, "CODE")] = Cell(row, "NAME");
            if (dict.Count > 0)
                _indexParamterDict = dict;
            return dict;
        }
        #endregion

        #region 券商、图片、交易日
        /// <summary>
        /// Brokers of the kind (0 recommended main brokers, 1 main brokers, 2 all), by category;
        /// QueryBrokerReceived gets them under the id.
        /// </summary>
        public void GetMainBrokersAsync(string id, int type)
        {
            RunAsync("券商", delegate
            {
                Dictionary<string, List<BrokerEntity>> dict = new Dictionary<string, List<BrokerEntity>>();
                DataTable table = QueryReport("RPT_BROKER", "TYPE,CAT,CODE,NAME", string.Format("(TYPE=\"{0}\")", type));
                if (table != null)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        BrokerEntity broker = new BrokerEntity();
                        broker.Cat = Cell(row, "CAT");
                        broker.Code = Cell(row, "CODE");
                        broker.Name = Cell(row, "NAME");
                        if (!dict.ContainsKey(broker.Cat))
                            dict[broker.Cat] = new List<BrokerEntity>();
                        dict[broker.Cat].Add(broker);
                    }
                }
                CommonEventArgs args = new CommonEventArgs(id);
                args.Success = table != null;
                args.Data = dict;
                Action<CommonEventArgs> handler = QueryBrokerReceived;
                if (handler != null)
                    Reply(delegate { handler(args); });
            });
        }

        /// <summary>
        /// Keeps a copy of the picture in the user's folder; PictureUploadCompleted gets its address.
        /// </summary>
        public void UploadPictureAsync(string id, string filePath)
        {
            RunAsync("上传图片", delegate
            {
                string folder = Path.Combine(EmAppBase.Authentication.UserInfoDir, "Pictures");
                Directory.CreateDirectory(folder);
                string target = Path.Combine(folder, id + Path.GetExtension(filePath));
                File.Copy(filePath, target, true);
                Action<FileUploadEventArgs> handler = PictureUploadCompleted;
                if (handler != null)
                    Reply(delegate { handler(new FileUploadEventArgs(id, new Uri(target).AbsoluteUri)); });
            });
        }

        /// <summary>
        /// Trade dates from the start to the end date of the parameters, one a cycle (the last
        /// trade date of each week, month or year); the callback gets the List of yyyy-MM-dd.
        /// </summary>
        public void QueryTradeDateAsync(BlockIndicatorParams blockIndicatorParams, DelegateMgr.CommonDataReceiveHandler callback)
        {
            if (blockIndicatorParams == null)
                return;
            RunAsync("交易日", delegate
            {
                List<string> dates = DataServiceHelper.Instance.GetTradeDates(DataServiceHelper.NewTradeDateType.Other, blockIndicatorParams.StartDate, blockIndicatorParams.EndDate);
                List<string> result = new List<string>();
                for (int i = 0; i < dates.Count; i++)
                {
                    if (i == dates.Count - 1 || CycleKey(dates[i], blockIndicatorParams.Cycle) != CycleKey(dates[i + 1], blockIndicatorParams.Cycle))
                        result.Add(dates[i]);
                }
                if (callback != null)
                    Reply(delegate { callback(result); });
            });
        }

        /// <summary>
        /// The period of the date in the cycle: the date itself, its week, month or year.
        /// </summary>
        private static string CycleKey(string date, CommonEnumerators.DateCycle cycle)
        {
            DateTime d = DateTime.Parse(date);
            switch (cycle)
            {
                case CommonEnumerators.DateCycle.Week:
                    return d.AddDays(-(((int)d.DayOfWeek + 6) % 7)).ToString("yyyy-MM-dd");
                case CommonEnumerators.DateCycle.Month:
                    return d.ToString("yyyy-MM");
                case CommonEnumerators.DateCycle.Year:
                    return d.ToString("yyyy");
                default:
                    return date;
            }
        }
        #endregion

        #region 代码
        /// <summary>
        /// The code a table row stands for: for combinations and blocks the row id is a tree node,
        /// whose code is used, and a user block gives its member string from selfDict.
        /// </summary>
        public string ParseCode(BrowserType browserType, string id, Dictionary<string, Node> nodeDict, Dictionary<string, string> selfDict)
        {
            if (string.IsNullOrEmpty(id))
                return id;
            if (browserType != BrowserType.Combination && browserType != BrowserType.Block)
                return id;
            Node node;
            if (nodeDict == null || !nodeDict.TryGetValue(id, out node) || node == null)
                return id;
            string code = string.IsNullOrEmpty(node.OutId) ? node.Code : node.OutId;
            if (browserType == BrowserType.Block && IsSelf(code) && selfDict != null && selfDict.ContainsKey(code))
                return selfDict[code];
            return code;
        }
        #endregion
    }
}
