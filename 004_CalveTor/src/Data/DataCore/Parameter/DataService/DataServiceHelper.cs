using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CalveTor.Data.DataCore.Parameter.DataService
{
    /// <summary>
    /// Trade dates and report dates from the data service (RPT_TRADE_DATE, RPT_LATEST_REPORT_DATE),
    /// kept per market for the parameter dialogs.
    /// </summary>
    public class DataServiceHelper
    {
        /// <summary>
        /// Markets whose latest trade date is kept.
        /// </summary>
        public enum NewTradeDateType
        {
            Other,
            GangGuMeiGu,
            QiHuo,
            ZhaiQuan
        }

        /// <summary>
        /// The dates of the combination parameters "535" (trade date before the close) and "544"
        /// (latest trade date).
        /// </summary>
        public enum NewTradeDateTypeByCombinaSpecial
        {
            Combina535,
            Combina544
        }

        private static DataServiceHelper _instance;
        private static readonly object _lock = new object();

        /// <summary>
        /// Latest trade date (yyyy-MM-dd) of each market.
        /// </summary>
        public Dictionary<NewTradeDateType, string> tradeDateDict = new Dictionary<NewTradeDateType, string>();

        public Dictionary<NewTradeDateTypeByCombinaSpecial, string> tradeDateDict_Combina = new Dictionary<NewTradeDateTypeByCombinaSpecial, string>();

        public static DataServiceHelper Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                        _instance = new DataServiceHelper();
                    return _instance;
                }
            }
        }

        private DataServiceHelper()
        {
        }

        private static DataTable QueryReport(string reportName, string columns, string filter)
        {
            string request = string.Format("reportName={0}&columns={1}&quoteColumns=&filter={2}&pageNumber=&pageSize=&sortTypes=&sortColumns=&source=choice&client=SW",
                reportName, columns, filter);
            DataSet ds = EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>().DataQuery.QueryDataSet(request);
            return ds == null || ds.Tables.Count == 0 ? null : ds.Tables[0];
        }

        /// <summary>
        /// Trade dates of the market from start to end (yyyy-MM-dd, ascending).
        /// </summary>
        public List<string> GetTradeDates(NewTradeDateType market, DateTime start, DateTime end)
        {
            List<string> list = new List<string>();
            DataTable table = QueryReport("RPT_TRADE_DATE", "MARKET,TRADE_DATE",
                string.Format("(MARKET=\"{0}\")(TRADE_DATE>='{1:yyyy-MM-dd}')(TRADE_DATE<='{2:yyyy-MM-dd}')", market, start, end));
            if (table == null)
                return list;
            foreach (DataRow row in table.Rows)
            {
                DateTime date;
                if (DateTime.TryParse(row["TRADE_DATE"].ToString(), out date))
                    list.Add(date.ToString("yyyy-MM-dd"));
            }
            list.Sort(StringComparer.Ordinal);
            return list.Distinct().ToList();
        }

        /// <summary>
        /// The last trade date of the market on or before the date; empty when none.
        /// </summary>
        public string GetLastTradeDate(NewTradeDateType market, DateTime date)
        {
            List<string> dates = GetTradeDates(market, DateTime.MinValue, date);
            return dates.Count == 0 ? string.Empty : dates[dates.Count - 1];
        }

        /// <summary>
        /// Reads the latest trade date of every market; true when one of them changed.
        /// </summary>
        public bool GetNewTradeDate()
        {
            bool changed = false;
            foreach (NewTradeDateType market in Enum.GetValues(typeof(NewTradeDateType)))
            {
                string date = GetLastTradeDate(market, DateTime.Today);
                if (string.IsNullOrEmpty(date))
                    continue;
                string old;
                if (!tradeDateDict.TryGetValue(market, out old) || old != date)
                    changed = true;
                tradeDateDict[market] = date;
            }
            return changed;
        }

        /// <summary>
        /// "535": the latest trade date whose session has closed (before 15:00 on a trade day, the
        /// trade date before). True when it changed.
        /// </summary>
        public bool GetTradingDateBeforeClosingDate()
        {
            DateTime day = DateTime.Now.Hour < 15 ? DateTime.Today.AddDays(-1) : DateTime.Today;
            return SetCombinaDate(NewTradeDateTypeByCombinaSpecial.Combina535, GetLastTradeDate(NewTradeDateType.Other, day));
        }

        /// <summary>
        /// "544": the latest trade date, today included. True when it changed.
        /// </summary>
        public bool GetLatestTradeDateCommandStrNoBeforeAfter()
        {
            return SetCombinaDate(NewTradeDateTypeByCombinaSpecial.Combina544, GetLastTradeDate(NewTradeDateType.Other, DateTime.Today));
        }

        private bool SetCombinaDate(NewTradeDateTypeByCombinaSpecial type, string date)
        {
            if (string.IsNullOrEmpty(date))
                return false;
            string old;
            bool changed = !tradeDateDict_Combina.TryGetValue(type, out old) || old != date;
            tradeDateDict_Combina[type] = date;
            return changed;
        }

        /// <summary>
        /// Reads the combination dates the indicator's parameters ("535", "544") use.
        /// </summary>
        public void GetNewCombinaTradeDate_Special(IndicatorEntity indicator)
        {
            if (indicator == null || indicator.ParameterList == null)
                return;
            foreach (ParamterObject param in indicator.ParameterList)
            {
                if (param == null)
                    continue;
                if (param.Type == "535")
                    GetTradingDateBeforeClosingDate();
                else if (param.Type == "544")
                    GetLatestTradeDateCommandStrNoBeforeAfter();
            }
        }

        /// <summary>
        /// The latest report date of the report-date parameter type, from the data service; when
        /// it has none, the last quarter end whose reports are due on the latest trade date (Q1 by 30
        /// April, half year by 31 August, Q3 by 31 October, the year by 30 April of the next).
        /// </summary>
        public DateTime GetLastestReportDateOnlyOne(string typeCode)
        {
            DataTable table = QueryReport("RPT_LATEST_REPORT_DATE", "TYPE_CODE,REPORT_DATE", string.Format("(TYPE_CODE=\"{0}\")", typeCode));
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    DateTime date;
                    if (DateTime.TryParse(row["REPORT_DATE"].ToString(), out date))
                        return date;
                }
            }
            DateTime today;
            if (!DateTime.TryParse(GetLastTradeDate(NewTradeDateType.Other, DateTime.Today), out today))
                today = DateTime.Today;
            DateTime[] quarterEnds =
            {
                new DateTime(today.Year, 9, 30), new DateTime(today.Year, 6, 30), new DateTime(today.Year, 3, 31),
                new DateTime(today.Year - 1, 12, 31), new DateTime(today.Year - 1, 9, 30)
            };
            foreach (DateTime end in quarterEnds)
            {
                DateTime due = end.Month == 12 ? new DateTime(end.Year + 1, 4, 30)
                    : end.Month == 6 ? new DateTime(end.Year, 8, 31)
                    : end.Month == 3 ? new DateTime(end.Year, 4, 30) : new DateTime(end.Year, 10, 31);
                if (due <= today)
                    return end;
            }
            return new DateTime(today.Year - 1, 9, 30);
        }

        public void Dispose()
        {
            tradeDateDict.Clear();
            tradeDateDict_Combina.Clear();
        }
    }
}
