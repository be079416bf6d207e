using System;
using CalveTor.Data.DataCore.Parameter.DataService;

namespace CalveTor
{
    /// <summary>
    /// Preset dates of the parameter dialogs. A dialog stores the method name (for example
    /// "CalveTor.TimeParameter.GetLastYear") and GetMethodInfo calls it by reflection, so every
    /// preset is a public static method without arguments. Dates are yyyy-MM-dd; trading days are
    /// those of the data service's trade calendar, and the latest closing date is the trading day
    /// of today after 15:00, otherwise the one before.
    /// </summary>
    public class TimeParameter
    {
        private const string DateFormat = "yyyy-MM-dd";

        private static string Format(DateTime dateTime)
        {
            return dateTime.ToString(DateFormat);
        }

        /// <summary>
        /// The trading day on or before the date.
        /// </summary>
        private static DateTime TradingDayOnOrBefore(DateTime dateTime)
        {
            DateTime day;
            return DateTime.TryParse(DataServiceHelper.Instance.GetLastTradeDate(DataServiceHelper.NewTradeDateType.Other, dateTime.Date), out day) ? day : dateTime.Date;
        }

        private static DateTime LatestClosingDay()
        {
            DateTime now = DateTime.Now;
            return TradingDayOnOrBefore(now.Hour >= 15 ? now : now.AddDays(-1));
        }

        private static DateTime LatestTradingDay()
        {
            return TradingDayOnOrBefore(DateTime.Now);
        }

        private static DateTime ThisWeekMonday()
        {
            DateTime today = DateTime.Today;
            int offset = ((int)today.DayOfWeek + 6) % 7;
            return today.AddDays(-offset);
        }

        #region 报告期

        public static string GetYear(int year)
        {
            return year + "-12-31";
        }

        public static string GetYearFirstQuarter(int year)
        {
            return year + "-03-31";
        }

        public static string GetYearSecondQuarter(int year)
        {
            return year + "-06-30";
        }

        public static string GetYearThirdQuarter(int year)
        {
            return year + "-09-30";
        }

        /// <summary>
        /// 去年年报
        /// </summary>
        public static string GetLastYear()
        {
            return GetYear(DateTime.Today.Year - 1);
        }

        public static string GetThisYearFirstQuarter()
        {
            return GetYearFirstQuarter(DateTime.Today.Year);
        }

        public static string GetThisYearSecondQuarter()
        {
            return GetYearSecondQuarter(DateTime.Today.Year);
        }

        public static string GetThisYearThirdQuarter()
        {
            return GetYearThirdQuarter(DateTime.Today.Year);
        }

        public static string GetLastYearFirstQuarter()
        {
            return GetYearFirstQuarter(DateTime.Today.Year - 1);
        }

        public static string GetLastYearSecondQuarter()
        {
            return GetYearSecondQuarter(DateTime.Today.Year - 1);
        }

        public static string GetLastYearThirdQuarter()
        {
            return GetYearThirdQuarter(DateTime.Today.Year - 1);
        }

        /// <summary>
        /// 最新一期: the last quarter end before today.
        /// </summary>
        public static string GetLatestPhase()
        {
            DateTime today = DateTime.Today;
            DateTime quarterEnd = new DateTime(today.Year, ((today.Month - 1) / 3) * 3 + 1, 1).AddDays(-1);
            return Format(quarterEnd);
        }

        /// <summary>
        /// 今年
        /// </summary>
        public static string GetCurrentYear()
        {
            return DateTime.Today.Year.ToString();
        }

        /// <summary>
        /// The year (yyyy) or month (yyyy-MM) of the latest closing date.
        /// </summary>
        public static string GetYearOrMonthLastest(bool isYear)
        {
            DateTime day = LatestClosingDay();
            return isYear ? day.ToString("yyyy") : day.ToString("yyyy-MM");
        }

        /// <summary>
        /// The year n years before this one (yyyy).
        /// </summary>
        public static string GetBeforeYear(int years)
        {
            return DateTime.Today.AddYears(-years).ToString("yyyy");
        }

        /// <summary>
        /// The month n months before this one (yyyy-MM).
        /// </summary>
        public static string GetBeforeNMonth(int months)
        {
            return DateTime.Today.AddMonths(-months).ToString("yyyy-MM");
        }

        public static DateTime GetBeforeYearDate(int years)
        {
            return DateTime.Today.AddYears(-years);
        }

        public static DateTime GetBeforeNMonthDate(int months)
        {
            return DateTime.Today.AddMonths(-months);
        }

        #endregion 报告期

        #region 交易日

        /// <summary>
        /// 最新
        /// </summary>
        public static string GetLastestClosingDate()
        {
            return Format(LatestClosingDay());
        }

        /// <summary>
        /// 前一交易日: the trading day before the latest one.
        /// </summary>
        public static string GetLastTradingDate()
        {
            return Format(TradingDayOnOrBefore(LatestTradingDay().AddDays(-1)));
        }

        /// <summary>
        /// 最新交易日
        /// </summary>
        public static string GetLatestDay()
        {
            return Format(LatestTradingDay());
        }

        public static string GetLastWeekDay()
        {
            return Format(TradingDayOnOrBefore(LatestTradingDay().AddDays(-7)));
        }

        public static string GetLastMonthDay()
        {
            return Format(TradingDayOnOrBefore(LatestTradingDay().AddMonths(-1)));
        }

        public static string GetBeforeThreeMonthDay()
        {
            return Format(TradingDayOnOrBefore(LatestTradingDay().AddMonths(-3)));
        }

        public static string GetBeforeSixMonthDay()
        {
            return Format(TradingDayOnOrBefore(LatestTradingDay().AddMonths(-6)));
        }

        public static string GetLastYearDay()
        {
            return Format(TradingDayOnOrBefore(LatestTradingDay().AddYears(-1)));
        }

        public static string GetBeforeTwoYearDay()
        {
            return Format(TradingDayOnOrBefore(LatestTradingDay().AddYears(-2)));
        }

        /// <summary>
        /// 上市首日: the first trading day of the exchange, for a security listed from the start.
        /// </summary>
        public static string GetListingFirstDate()
        {
            return "1990-12-19";
        }

        #endregion 交易日

        #region 周、月、年初末

        public static string GetThisWeekMondayDate()
        {
            return Format(ThisWeekMonday());
        }

        public static string GetThisWeekFirstDay()
        {
            return Format(ThisWeekMonday());
        }

        public static string GetThisMonthFirstDay()
        {
            DateTime today = DateTime.Today;
            return Format(new DateTime(today.Year, today.Month, 1));
        }

        public static string GetThisMonthStartDate()
        {
            return GetThisMonthFirstDay();
        }

        public static string GetThisYearFirstDay()
        {
            return Format(new DateTime(DateTime.Today.Year, 1, 1));
        }

        public static string GetThisYearStartDate()
        {
            return GetThisYearFirstDay();
        }

        /// <summary>
        /// 下半年初
        /// </summary>
        public static string GetSecondHalfThisYearStartDate()
        {
            return Format(new DateTime(DateTime.Today.Year, 7, 1));
        }

        /// <summary>
        /// 上半年末: the last June 30 that has passed.
        /// </summary>
        public static string GetLastFirstHalfYearStartDate()
        {
            DateTime today = DateTime.Today;
            DateTime halfEnd = new DateTime(today.Year, 6, 30);
            if (halfEnd >= today)
                halfEnd = halfEnd.AddYears(-1);
            return Format(halfEnd);
        }

        /// <summary>
        /// 上周末: the last trading day of the week before.
        /// </summary>
        public static string GetLastWeekEndDate()
        {
            return Format(TradingDayOnOrBefore(ThisWeekMonday().AddDays(-1)));
        }

        /// <summary>
        /// 上月末: the last trading day of the month before.
        /// </summary>
        public static string GetLastMonthEndDate()
        {
            DateTime today = DateTime.Today;
            return Format(TradingDayOnOrBefore(new DateTime(today.Year, today.Month, 1).AddDays(-1)));
        }

        /// <summary>
        /// 上年末: the last trading day of the year before.
        /// </summary>
        public static string GetLastYearEndDate()
        {
            return Format(TradingDayOnOrBefore(new DateTime(DateTime.Today.Year - 1, 12, 31)));
        }

        #endregion 周、月、年初末

        #region 截止日前

        public static string GetTradingDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddDays(-1)));
        }

        public static string GetOneWeekDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddDays(-7)));
        }

        public static string GetTwoWeekDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddDays(-14)));
        }

        public static string Get52WeekDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddDays(-52 * 7)));
        }

        public static string GetOneMonthDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddMonths(-1)));
        }

        public static string GetThreeMonthDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddMonths(-3)));
        }

        public static string GetSixMonthDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddMonths(-6)));
        }

        public static string GetOneYearDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddYears(-1)));
        }

        public static string GetTwoYearDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddYears(-2)));
        }

        public static string GetThreeYearDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddYears(-3)));
        }

        public static string GetFiveYearDateBeforeClosingDate()
        {
            return Format(TradingDayOnOrBefore(LatestClosingDay().AddYears(-5)));
        }

        #endregion 截止日前
    }
}
