/*
 * Shared label constants and lookup helpers for indicator comparison. All values come from
 * IndicatorTableDataCore.DoubleDataDict, keyed by plain concatenation (security code + report date
 * + indicator code for period data, or an id + suffix for block data), and Double.MinValue is
 * returned as the "no value" marker. The date helpers produce a year-earlier or quarter-earlier
 * date string in yyyy-MM-dd form, which can be supplied as the preReportDate of GetAnysisData to
 * get year-on-year or quarter-on-quarter change.
 */
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Global;
using System;
using System.Collections.Generic;

namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    /// <summary>
    /// 行情分析-指标数据-常量
    /// </summary>
    public class AnaysisConst
    {
        public const string Same = "同比增长";
        public const string SameRate="同比增长率(%)";
        public const string Huan = "环比增长";
        public const string HuanRate = "环比增长率(%)";
        public const string Base = "定基比增长";
        public const string BaseRate = "定基比增长率(%)";
        public const string Sum = "合计";
        public const string Avg = "平均";
        public const string Rate = "占比";
        public const string Ranking = "排名";
        public const string Period = "本期数据";
        public const string SumCode = "sum";
        public const string AvgCode = "avg";
        public const string BlockRate="block_rate";
        public const string BlockRanking="block_ranking";
        public const string BlockSum="block_sum";
        public const string BlockAvg="block_avg";
        public const string AllA = "ALLA_2000032254";
        public const string AllA_Code = "2000032254";
        public const string SumSame = "同比增长(合计)";
        public const string SumSameRate = "同比增长率(合计)";
        public const string AvgSame = "同比增长(平均)";
        public const string AvgSameRate = "同比增长率(平均)";
        public const string RateSame = "同比增长(占比)";
        public const string RateSameRate = "同比增长率(占比)";
        public const string RankSame = "同比增长(排名)";
        public const string RankSameRate = "同比增长率(排名)";

        public const string SumHuan = "环比增长(合计)";
        public const string SumHuanRate = "环比增长率(合计)";
        public const string AvgHuan = "环比增长(平均)";
        public const string AvgHuanRate = "环比增长率(平均)";
        public const string RateHuan = "环比增长(占比)";
        public const string RateHuanRate = "环比增长率(占比)";
        public const string RankHuan = "环比增长(排名)";
        public const string RankHuanRate = "环比增长率(排名)";

        public const string SumBase = "定基增长(合计)";
        public const string SumBaseRate = "定基增长率(合计)";
        public const string AvgBase = "定基增长(平均)";
        public const string AvgBaseRate = "定基增长率(平均)";
        public const string RateBase = "定基增长(占比)";
        public const string RateBaseRate = "定基增长率(占比)";
        public const string RankBase = "定基增长(排名)";
        public const string RankBaseRate = "定基增长率(排名)";

        /// <summary>
        /// Adds every value found for the given dates and returns Double.MinValue if the list is
        /// empty or no key matches. The average divides by the list length, not by the number of
        /// hits. The Sum and Avg labels are not counted when they appear in the list. Example:
        /// ["2023-03-31", "2023-06-30", Sum] with values 10 and 20 gives a sum of 30, a count of 2
        /// and an average of 15.
        /// </summary>
        public static double GetSumOrAvg(string indicatorCode, string code, bool isAvg, List<String> reportDateList)
        {
            if (reportDateList == null || reportDateList.Count == 0)
                return Double.MinValue;
            Double result = 0;
            bool hasValue = false;
            foreach (string reportDate in reportDateList)
            {
                // The key has no separators, so the date format must match the one used when the
                // dictionary was filled.
                string id = code + reportDate + indicatorCode;
                if (IndicatorTableDataCore.DoubleDataDict.ContainsKey(id))
                {
                    hasValue = true;
                    result = result + IndicatorTableDataCore.DoubleDataDict[id];
                }
            }
            if (!hasValue) return Double.MinValue;
            int count = reportDateList.Count;
            // Each label lowers the count by only one, however often it appears.
            if (reportDateList.Contains(AnaysisConst.Sum))
                count--;
            if (reportDateList.Contains(AnaysisConst.Avg))
                count--;
            if (isAvg)
                return result / count;
            else
                return result;
        }
        /// <summary>
        /// 板块数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        public static double GetAnysisDataForBlock(string id,string suffix)
        {
            // Stays Double.MinValue when the key is missing or the lookup throws.
            double result=Double.MinValue;
            string key = id + suffix;
            try
            {
              if(IndicatorTableDataCore.DoubleDataDict.ContainsKey(key))
                result = IndicatorTableDataCore.DoubleDataDict[key];
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers only see the sentinel.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);   
            }
            return result;
        }
        /// <summary>
        /// 同比数据
        /// </summary>
        /// <param name="reportDate"></param>
        /// <param name="indicatorCode"></param>
        /// <param name="code"></param>
        /// <param name="sameRate"></param>
        /// <returns></returns>
        public static double GetAnysisData(string reportDate,string preReportDate, string indicatorCode, string code, out double sameRate)
        {
            sameRate = Double.MinValue;
            double result = Double.MinValue;
            // Both outputs stay Double.MinValue unless the current and the previous values both
            // exist.
            string id = code + reportDate + indicatorCode;
            if (IndicatorTableDataCore.DoubleDataDict.ContainsKey(id))
            {
                double sameData = 0;
                string sameDataStr = preReportDate;
                string sameid = code + sameDataStr + indicatorCode;
                if (IndicatorTableDataCore.DoubleDataDict.ContainsKey(sameid))
                {
                    sameData = IndicatorTableDataCore.DoubleDataDict[sameid];
                    // The change is the current value minus the previous value.
                    result = IndicatorTableDataCore.DoubleDataDict[id] - sameData;
                    // When the previous value is zero, the change is still returned but the rate
                    // stays Double.MinValue. The rate divides by the absolute previous value, so a
                    // recovery from a loss reads as growth: a current value of 120 against -100
                    // gives 220 and a rate of 220.
                    if (sameData != 0)
                        sameRate = result / Math.Abs(sameData) * 100;
                }
            }
            return result;
        }
        /// <summary>
        /// 同比日期
        /// </summary>
        /// <param name="reportDate"></param>
        /// <returns></returns>
        public static string GetSameDateTime(string reportDate)
        {
            try
            {
                // Any parse failure returns an empty string. AddYears maps Feb 29 to Feb 28.
                DateTime time = DateTime.Parse(reportDate);
                time = time.AddYears(-1);
                return time.ToString("yyyy-MM-dd");
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 环比日期
        /// </summary>
        /// <param name="reportDate"></param>
        /// <returns></returns>
        public static string GetHuanDateTime(string reportdate)
        {
            // Unlike GetSameDateTime, a date that cannot be parsed throws here instead of
            // returning an empty string.
            return GetHuanDateTime(DateTime.Parse(reportdate)).ToString("yyyy-MM-dd");
        }
        public static DateTime GetHuanDateTime(DateTime time)
        {
            // Moves back three months, then pins quarter-end months to their last day so month-end
            // dates stay aligned: 2023-06-30 becomes 2023-03-30, which is then set to 2023-03-31.
            // Other months keep the shifted day.
            DateTime newTime = time.AddMonths(-3);
            switch (newTime.Month)
            {
                case 3:
                case 12:
                    // The rebuilt date also drops any time of day. Dates outside these months keep
                    // theirs.
                    newTime = new DateTime(newTime.Year, newTime.Month, 31, 0,0,0);
                    break;
                case 6:
                case 9:
                    newTime = new DateTime(newTime.Year, newTime.Month, 30, 0, 0, 0);
                    break;
            }
            return newTime;
        }
    }
}
