using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// How SortSeriesData orders a series: by date, by value, by change on the year before, by
    /// change on the period before.
    /// </summary>
    public enum SeriesDataSortType
    {
        Date,
        Value,
        Same,
        Cycle
    }

    /// <summary>
    /// A request for indicator values over a range of dates. The reply is the value table form
    /// (DataParse): column 0 the code, the other columns named "customerId_yyyy-MM-dd" (or
    /// "customerId_yyyy-MM" for monthly series); the values are kept per code, indicator and date.
    /// A missing value reads as double.MaxValue.
    /// </summary>
    public abstract class SeriesDataPacket : DataPacketBase
    {
        private CommonEnumerators.IndicatorRequestType _requestDataType;
        private List<StockEntity> _stockList = new List<StockEntity>();
        private List<string> _combinaIdList = new List<string>();
        private List<IndicatorEntity> _indicatorList = new List<IndicatorEntity>();
        private List<int> _customerIndicatorIdList = new List<int>();
        private List<DateTime> _dateList = new List<DateTime>();
        // code -> customer id -> date -> value
        private Dictionary<string, Dictionary<int, Dictionary<DateTime, double>>> _dataDict = new Dictionary<string, Dictionary<int, Dictionary<DateTime, double>>>();

        /// <summary>
        /// Ids with no known indicator are left out.
        /// </summary>
        protected SeriesDataPacket(CommonEnumerators.IndicatorRequestType requestDataType, List<StockEntity> stockList, List<string> combinaIdList, List<int> customerIndicatorIdList, BrowserType browserType)
        {
            _requestDataType = requestDataType;
            if (stockList != null)
                _stockList.AddRange(stockList);
            if (combinaIdList != null)
                _combinaIdList.AddRange(combinaIdList);
            Browser_Type = browserType;
            foreach (int id in customerIndicatorIdList ?? new List<int>())
            {
                IndicatorEntity indicator = IndicatorDataCore.GetIndicatorEntityByCustomerId(id, false);
                if (indicator == null)
                    continue;
                _indicatorList.Add(indicator);
                _customerIndicatorIdList.Add(id);
            }
        }

        public CommonEnumerators.IndicatorRequestType RequestDataType
        {
            get { return _requestDataType; }
        }

        public List<StockEntity> StockList
        {
            get { return _stockList; }
        }

        public List<string> CombinaIdList
        {
            get { return _combinaIdList; }
        }

        public List<IndicatorEntity> IndicatorList
        {
            get { return _indicatorList; }
        }

        public List<int> CustomerIndicatorIdList
        {
            get { return _customerIndicatorIdList; }
        }

        /// <summary>
        /// Dates, start, end, period and report date of the request, sent as "$key=value" lines.
        /// </summary>
        public Dictionary<string, object> ParamDictionary { get; set; }

        /// <summary>
        /// The dates of the reply, ascending until SortSeriesData reorders them.
        /// </summary>
        public List<DateTime> DateList
        {
            get { return _dateList; }
        }

        public override string Coding()
        {
            StringBuilder content = new StringBuilder();
            content.AppendFormat("$-{0}{1}", CommonEnumerators.GetIndicatorRequestTypeCmd(_requestDataType), Environment.NewLine);
            content.AppendFormat("$name={0}{1}", string.Join(",", _indicatorList.Select(i => i.IndicatorCode).ToArray()), Environment.NewLine);
            if (_requestDataType == CommonEnumerators.IndicatorRequestType.Combina || _requestDataType == CommonEnumerators.IndicatorRequestType.Blk)
                content.AppendFormat("${0}={1}{2}", _requestDataType == CommonEnumerators.IndicatorRequestType.Blk ? "publishcode" : "secucode", string.Join(",", _combinaIdList.ToArray()), Environment.NewLine);
            else
            {
                // Grouped by category as IndicatorDataPacket does: "1:A,B#2:C".
                var groups = _stockList.GroupBy(s => s.CategoryCode).Select(g => g.Key + ":" + string.Join(",", g.Select(s => s.StockCode).ToArray()));
                content.AppendFormat("$secucode={0}{1}", string.Join("#", groups.ToArray()), Environment.NewLine);
            }
            if (ParamDictionary != null)
                foreach (var kv in ParamDictionary)
                    content.AppendFormat("${0}={1}{2}", kv.Key, kv.Value, Environment.NewLine);
            // A line "$TableName=customerId,name=value,..." an indicator.
            for (int i = 0; i < _indicatorList.Count; i++)
                content.AppendLine("$TableName=" + _customerIndicatorIdList[i] + string.Concat(GetIndicatorParamsKV(_indicatorList[i]).Select(kv => "," + kv).ToArray()));
            return content.ToString().Trim();
        }

        public override bool Decoding(byte[] bytes)
        {
            if (bytes == null)
                return true;
            HashSet<DateTime> dates = new HashSet<DateTime>();
            ForEachSeriesCell(bytes, new string[] { "yyyy-MM-dd", "yyyy-MM" }, (code, id, date, cell) =>
            {
                dates.Add(date);
                double value;
                if (cell == DBNull.Value || !double.TryParse(cell.ToString(), out value))
                    return;
                if (!_dataDict.ContainsKey(code))
                    _dataDict[code] = new Dictionary<int, Dictionary<DateTime, double>>();
                if (!_dataDict[code].ContainsKey(id))
                    _dataDict[code][id] = new Dictionary<DateTime, double>();
                _dataDict[code][id][date] = value;
            });
            _dateList = dates.OrderBy(d => d).ToList();
            LogUtility.LogTableMessage("数据中心：序列数据返回 msgId=" + MsgId + " 日期数=" + _dateList.Count);
            return true;
        }

        /// <summary>
        /// The value of the code and indicator on the date; double.MaxValue when there is none.
        /// </summary>
        public double GetValue(string code, int indicatorId, DateTime date)
        {
            Dictionary<int, Dictionary<DateTime, double>> indDict;
            Dictionary<DateTime, double> dateDict;
            double value;
            if (code != null && _dataDict.TryGetValue(code, out indDict) && indDict.TryGetValue(indicatorId, out dateDict) && dateDict.TryGetValue(date, out value))
                return value;
            return double.MaxValue;
        }

        /// <summary>
        /// The values on the dates, in their order; empty when the code has no values of the
        /// indicator, all double.MaxValue when they may not be shown.
        /// </summary>
        public List<double> GetValueList(string code, int indicatorId, List<DateTime> dateList, bool isHide)
        {
            List<double> list = new List<double>();
            if (!HasSeries(code, indicatorId) || dateList == null)
                return list;
            foreach (DateTime date in dateList)
                list.Add(isHide ? double.MaxValue : GetValue(code, indicatorId, date));
            return list;
        }

        protected bool HasSeries(string code, int indicatorId)
        {
            Dictionary<int, Dictionary<DateTime, double>> indDict;
            return code != null && _dataDict.TryGetValue(code, out indDict) && indDict.ContainsKey(indicatorId);
        }

        /// <summary>
        /// Every indicator's values of the code by date; each requested indicator has an entry.
        /// </summary>
        public Dictionary<int, Dictionary<DateTime, double>> GetIndicatorIdDateTimeDataDict(string code)
        {
            Dictionary<int, Dictionary<DateTime, double>> result = new Dictionary<int, Dictionary<DateTime, double>>();
            Dictionary<int, Dictionary<DateTime, double>> indDict;
            if (code == null || !_dataDict.TryGetValue(code, out indDict))
                indDict = new Dictionary<int, Dictionary<DateTime, double>>();
            foreach (int id in _customerIndicatorIdList)
            {
                Dictionary<DateTime, double> dateDict;
                result[id] = indDict.TryGetValue(id, out dateDict) ? new Dictionary<DateTime, double>(dateDict) : new Dictionary<DateTime, double>();
            }
            return result;
        }

        /// <summary>
        /// Change in percent of each date's value on the value of the year before; aligned with
        /// DateList, double.MaxValue where either is missing or the earlier is 0.
        /// </summary>
        public List<double> GetSameCompareList(string code, int indicatorId)
        {
            return CompareList(code, indicatorId, date => date.AddYears(-1));
        }

        /// <summary>
        /// Change in percent of each date's value on the value of the date before it.
        /// </summary>
        public List<double> GetHuanCompareList(string code, int indicatorId)
        {
            List<DateTime> ascending = _dateList.OrderBy(d => d).ToList();
            return CompareList(code, indicatorId, date =>
            {
                int index = ascending.IndexOf(date);
                return index > 0 ? ascending[index - 1] : DateTime.MinValue;
            });
        }

        private List<double> CompareList(string code, int indicatorId, Func<DateTime, DateTime> previous)
        {
            List<double> list = new List<double>();
            if (!HasSeries(code, indicatorId))
                return list;
            foreach (DateTime date in _dateList)
            {
                double value = GetValue(code, indicatorId, date);
                double before = GetValue(code, indicatorId, previous(date));
                if (value == double.MaxValue || before == double.MaxValue || before == 0)
                    list.Add(double.MaxValue);
                else
                    list.Add((value - before) / Math.Abs(before) * 100);
            }
            return list;
        }

        /// <summary>
        /// Reorders DateList by the dates themselves or by the values (or changes) of the code and
        /// indicator; dates without a value stay last.
        /// </summary>
        public void SortDates(string code, int indicatorId, SeriesDataSortType sortType, CommonEnumerators.SortMode sortMode, bool isHide)
        {
            List<DateTime> ascending = _dateList.OrderBy(d => d).ToList();
            if (sortType == SeriesDataSortType.Date || isHide)
            {
                _dateList = sortMode == CommonEnumerators.SortMode.Desc ? ascending.AsEnumerable().Reverse().ToList() : ascending;
                return;
            }
            _dateList = ascending;
            List<double> keys = sortType == SeriesDataSortType.Value ? GetValueList(code, indicatorId, ascending, false)
                : sortType == SeriesDataSortType.Same ? GetSameCompareList(code, indicatorId) : GetHuanCompareList(code, indicatorId);
            if (keys.Count != ascending.Count)
                return;
            var pairs = ascending.Select((d, i) => new KeyValuePair<DateTime, double>(d, keys[i])).ToList();
            var valued = pairs.Where(p => p.Value != double.MaxValue);
            valued = sortMode == CommonEnumerators.SortMode.Desc ? valued.OrderByDescending(p => p.Value) : valued.OrderBy(p => p.Value);
            _dateList = valued.Concat(pairs.Where(p => p.Value == double.MaxValue)).Select(p => p.Key).ToList();
        }

        public void Dispose()
        {
            _dataDict.Clear();
            _dateList.Clear();
            _stockList.Clear();
            _combinaIdList.Clear();
        }
    }

    /// <summary>
    /// Report-period indicator values over the report dates of ParamDictionary (ReportDate...).
    /// </summary>
    public class FinanceSeriesDataPacket : SeriesDataPacket
    {
        public FinanceSeriesDataPacket(CommonEnumerators.IndicatorRequestType requestDataType, List<StockEntity> stockList, List<int> customerIndicatorIdList, BrowserType browserType)
            : base(requestDataType, stockList, null, customerIndicatorIdList, browserType)
        {
            RequestId = RequestType.FinanceSeriesData;
        }

        public FinanceSeriesDataPacket(CommonEnumerators.IndicatorRequestType requestDataType, List<string> combinaIdList, List<int> customerIndicatorIdList, BrowserType browserType)
            : base(requestDataType, null, combinaIdList, customerIndicatorIdList, browserType)
        {
            RequestId = RequestType.FinanceSeriesData;
        }
    }

    /// <summary>
    /// Market (quote) indicator values over the dates of ParamDictionary (startdate, enddate,
    /// period; startmonth, endmonth for monthly series).
    /// </summary>
    public class QuoteSeriesDataPacket : SeriesDataPacket
    {
        public QuoteSeriesDataPacket(CommonEnumerators.IndicatorRequestType requestDataType, List<StockEntity> stockList, List<int> customerIndicatorIdList, BrowserType browserType)
            : base(requestDataType, stockList, null, customerIndicatorIdList, browserType)
        {
            RequestId = RequestType.QuoteSeriesData;
        }

        public QuoteSeriesDataPacket(CommonEnumerators.IndicatorRequestType requestDataType, List<string> combinaIdList, List<int> customerIndicatorIdList, BrowserType browserType)
            : base(requestDataType, null, combinaIdList, customerIndicatorIdList, browserType)
        {
            RequestId = requestDataType == CommonEnumerators.IndicatorRequestType.Combina ? RequestType.CombinaQuoteSeriesData : RequestType.QuoteSeriesData;
        }
    }
}
