/*
 * Turns a table context-menu choice on one indicator into a FilterEntity condition, and applies a
 * set of such conditions to a list of codes. For comparison and text choices it opens a modal
 * FilterSingleForm and uses the first value the user enters. Average-based choices use a value the
 * caller passes in. Date-period choices work out a start and end day from today and join a Gte and
 * an Lte condition with And. Static helpers convert between FilterOperate values and display or
 * symbol strings, and FilterListNew ANDs the conditions in a dictionary and passes the result with
 * the codes to DataCore's Matching.
 */
using CalveTor.UI.Module.Analysis.BlockBrowser;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EmCore.Utils;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.FilterManager.Entity;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.FilterManager.FilterForm
{
    /// <summary>
    /// Stateless helper: it has no fields, so one instance can build any number of filters, and the
    /// two string converters are static.
    /// </summary>
    public class FilterSingleHelper
    {
        /// <summary>
        /// Returns null when the user cancels a dialog, enters nothing, picks an unhandled mode or
        /// when an exception is logged. Otherwise it returns a single-operator entity, or for
        /// period modes an And of two bounds.
        /// </summary>
        public FilterEntity FilterNew(MenuMode menuMode, TableContextMenu.MenuItemMode itemMode, int indicatorId, object average)
        {
            // Looked up before the try block, so a failure in this call is not caught and logged
            // by this method. The entity's IndDataType decides whether Bool answers are rewritten.
            var indicatorEntity =
                CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, false);
            List<string> operationValueList = new List<string>();
            DateTime date = DateTime.Now;
            // Today at midnight, built from DateTime.Now. Only the date-period cases use it, and
            // the time part is dropped so every bound is a whole day.
            DateTime now = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
            try
            {
                switch (itemMode)
                {
                    // All needs no condition, so it leaves the switch and the method returns null.
                    case TableContextMenu.MenuItemMode.All:
                        break;
                    case TableContextMenu.MenuItemMode.Equal:
                        // GetOperationValue returns null on cancel, and an OK dialog can still
                        // leave the list empty. Both are checked before the first item is used,
                        // and if either fails the switch falls through to the null return.
                        operationValueList = this.GetOperationValue(menuMode, "等于");
                        if (operationValueList != null && operationValueList.Count > 0)
                        {
                            var operationValueStr = operationValueList[0];
                            // Bool indicators store the yes answer "是" as "1" and any other answer
                            // as "0", so the text from the dialog is rewritten before it becomes
                            // the operand.
                            if (indicatorEntity.IndDataType == DataType.Bool)
                                operationValueStr = (operationValueList[0] == "是" ? "1" : "0");
                            return new FilterEntity(indicatorId, operationValueStr, CommonEnumerators.FilterOperate.Eq);
                        }
                        break;
                    case TableContextMenu.MenuItemMode.NotEqual:
                        operationValueList = this.GetOperationValue(menuMode, "不等于");
                        if (operationValueList != null && operationValueList.Count > 0)
                        {
                            // Same Bool rewrite as the Equal case, so a no answer "否" (or any text
                            // other than "是") becomes "0".
                            var operationValueStr = operationValueList[0];
                            if (indicatorEntity.IndDataType == DataType.Bool)
                                operationValueStr = (operationValueList[0] == "是" ? "1" : "0");
                            return new FilterEntity(indicatorId, operationValueStr, CommonEnumerators.FilterOperate.NotEq);
                        }
                        break;
                    case TableContextMenu.MenuItemMode.More:
                    case TableContextMenu.MenuItemMode.Before:
                        string template = "大于";
                        // Before shares this case with More but changes the dialog caption and
                        // maps "之前" to Lt, so only earlier dates are kept.
                        if (itemMode == TableContextMenu.MenuItemMode.Before)
                            template = "之前";
                        operationValueList = this.GetOperationValue(menuMode, template);
                        if (operationValueList != null && operationValueList.Count > 0)
                        {
                            // Only the first entered value is used. For Before the operator
                            // becomes Lt, otherwise Gt.
                            return new FilterEntity(indicatorId, operationValueList[0], itemMode == TableContextMenu.MenuItemMode.Before ? CommonEnumerators.FilterOperate.Lt : CommonEnumerators.FilterOperate.Gt);
                        }
                        break;
                    case TableContextMenu.MenuItemMode.MoreOrEqual:
                        // Inclusive bound: Gte keeps rows equal to the entered value, unlike the
                        // More case.
                        operationValueList = this.GetOperationValue(menuMode, "大于或等于");
                        if (operationValueList != null && operationValueList.Count > 0)
                        {
                            return new FilterEntity(indicatorId, operationValueList[0], CommonEnumerators.FilterOperate.Gte);
                        }
                        break;
                    case TableContextMenu.MenuItemMode.Less:
                    case TableContextMenu.MenuItemMode.After:
                        string template2 = "小于";
                        // After shares this case with Less but changes the dialog caption and maps
                        // "之后" to Gt, so only later dates are kept.
                        if (itemMode == TableContextMenu.MenuItemMode.After)
                            template2 = "之后";
                        operationValueList = this.GetOperationValue(menuMode, template2);
                        if (operationValueList != null && operationValueList.Count > 0)
                        {
                            // Mirror of the More/Before case: After selects Gt and Less selects
                            // Lt.
                            return new FilterEntity(indicatorId, operationValueList[0], itemMode == TableContextMenu.MenuItemMode.After ? CommonEnumerators.FilterOperate.Gt : CommonEnumerators.FilterOperate.Lt);
                        }
                        break;
                    case TableContextMenu.MenuItemMode.LessOrEqual:
                        // Inclusive counterpart of Less, using Lte.
                        operationValueList = this.GetOperationValue(menuMode, "小于或等于");
                        if (operationValueList != null && operationValueList.Count > 0)
                        {
                            return new FilterEntity(indicatorId, operationValueList[0], CommonEnumerators.FilterOperate.Lte);
                        }
                        break;
                    case TableContextMenu.MenuItemMode.Start:
                        // Prefix match: the entered text becomes the operand of StartWith.
                        operationValueList = this.GetOperationValue(menuMode, "开头是");
                        if (operationValueList != null && operationValueList.Count > 0)
                        {
                            return new FilterEntity(indicatorId, operationValueList[0], CommonEnumerators.FilterOperate.StartWith);
                        }
                        break;
                    case TableContextMenu.MenuItemMode.End:
                        // Suffix match: the entered text becomes the operand of EndWith.
                        operationValueList = this.GetOperationValue(menuMode, "结尾是");
                        if (operationValueList != null && operationValueList.Count > 0)
                        {
                            return new FilterEntity(indicatorId, operationValueList[0], CommonEnumerators.FilterOperate.EndWith);
                        }
                        break;
                    case TableContextMenu.MenuItemMode.Contains:
                        operationValueList = this.GetOperationValue(menuMode, "包含");
                        if (operationValueList != null && operationValueList.Count > 0)
                        {
                            var operationValueStr = operationValueList[0];
                            // A Bool indicator cannot be matched as a substring, so Contains turns
                            // into an equality test on "1" or "0" instead.
                            if (indicatorEntity.IndDataType == DataType.Bool)
                            { 
                                operationValueStr = (operationValueList[0] == "是" ? "1" : "0");
                                return new FilterEntity(indicatorId, operationValueStr, CommonEnumerators.FilterOperate.Eq);
                            }

                            return new FilterEntity(indicatorId, operationValueStr, CommonEnumerators.FilterOperate.Contains);
                        }
                        break;
                    case TableContextMenu.MenuItemMode.NotContains:
                        operationValueList = this.GetOperationValue(menuMode, "不包含");
                        if (operationValueList != null && operationValueList.Count > 0)
                        {
                            var operationValueStr = operationValueList[0];
                            // Same substitution for NotContains on a Bool indicator: it becomes
                            // NotEq on "1" or "0".
                            if (indicatorEntity.IndDataType == DataType.Bool)
                            { 
                                operationValueStr = (operationValueList[0] == "是" ? "1" : "0");
                                return new FilterEntity(indicatorId, operationValueStr, CommonEnumerators.FilterOperate.NotEq);
                            }

                            return new FilterEntity(indicatorId, operationValueStr, CommonEnumerators.FilterOperate.NotContains);
                        }
                        break;
                    case TableContextMenu.MenuItemMode.TenMax:
                        // No dialog is shown: the caller's average argument is used directly as
                        // the Gte operand.
                        return new FilterEntity(indicatorId, average, CommonEnumerators.FilterOperate.Gte);
                    case TableContextMenu.MenuItemMode.AboveAverage:
                        // Strictly above the supplied average, so a value equal to the average is
                        // excluded.
                        return new FilterEntity(indicatorId, average, CommonEnumerators.FilterOperate.Gt);
                    case TableContextMenu.MenuItemMode.BelowAverage:
                        // Strictly below the supplied average.
                        return new FilterEntity(indicatorId, average, CommonEnumerators.FilterOperate.Lt);
                    case TableContextMenu.MenuItemMode.LastWeek:
                        // Format "d" gives the numeric DayOfWeek, where Sunday is 0, and it is
                        // then set to 7 so Monday = 1 through Sunday = 7. The week starts on
                        // Monday.
                        int week2 = int.Parse(now.DayOfWeek.ToString("d"));
                        if (week2 == 0) week2 = 7;
                        // Previous Monday to previous Sunday. On a Wednesday (week2 = 3) the start
                        // is now - 9 days, the Monday before last, and the end is now - 3 days,
                        // last Sunday.
                        return this.GetFileterEntityBeweenNew(indicatorId, now.AddDays((1 - week2) - 7).ToString("yyyy-MM-dd"), now.AddDays(-week2).ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.Week:
                        int week3 = int.Parse(now.DayOfWeek.ToString("d"));
                        if (week3 == 0) week3 = 7;
                        // Current Monday to current Sunday. On a Wednesday (3) the range is now -
                        // 2 to now + 4. On a Sunday (7) it is now - 6 to now itself.
                        return this.GetFileterEntityBeweenNew(indicatorId, now.AddDays(1 - week3).ToString("yyyy-MM-dd"), now.AddDays(7 - week3).ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.NextWeek:
                        int week4 = int.Parse(now.DayOfWeek.ToString("d"));
                        if (week4 == 0) week4 = 7;
                        // Next Monday is this Monday plus 7. The end is six days later, giving the
                        // following Sunday.
                        DateTime startNextWeek = now.AddDays(1 - week4 + 7);
                        DateTime endNextWeek = startNextWeek.AddDays(6);
                        return this.GetFileterEntityBeweenNew(indicatorId, startNextWeek.ToString("yyyy-MM-dd"), endNextWeek.ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.LastMonth:
                        // Starting from the first of the month before AddMonths makes the day
                        // always valid. In January this gives December 1 of the previous year.
                        DateTime startLastMonth = new DateTime(now.Year, now.Month, 1).AddMonths(-1);
                        // The last day comes from GetMonthLastDay for the month just computed, for
                        // example 29 for February 2024 and 28 for February 2023.
                        DateTime endLastMonth = new DateTime(startLastMonth.Year, startLastMonth.Month, this.GetMonthLastDay(startLastMonth.Year, startLastMonth.Month));
                        return this.GetFileterEntityBeweenNew(indicatorId, startLastMonth.ToString("yyyy-MM-dd"), endLastMonth.ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.Month:
                        DateTime startMonth = new DateTime(now.Year, now.Month, 1);
                        // Whole current month, first day to last day, both inclusive once passed
                        // to GetFileterEntityBeweenNew.
                        DateTime endMonth = new DateTime(now.Year, now.Month, this.GetMonthLastDay(now.Year, now.Month));
                        return this.GetFileterEntityBeweenNew(indicatorId, startMonth.ToString("yyyy-MM-dd"), endMonth.ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.NextMonth:
                        // In December AddMonths(1) moves to January 1 of the next year.
                        DateTime startNextMonth = new DateTime(now.Year, now.Month, 1).AddMonths(1);
                        DateTime endNextMonth = new DateTime(startNextMonth.Year, startNextMonth.Month, this.GetMonthLastDay(startNextMonth.Year, startNextMonth.Month));
                        return this.GetFileterEntityBeweenNew(indicatorId, startNextMonth.ToString("yyyy-MM-dd"), endNextMonth.ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.LastQuarter:
                        DateTime startLastQuarter = now;
                        DateTime endLastQuarter = now;
                        // Quarters are fixed calendar blocks of three months. In January to March
                        // the previous quarter is October 1 to December 31 of last year.
                        switch (now.Month)
                        {
                            case 1:
                            case 2:
                            case 3:
                                // Year - 1 only here, because the quarter before January to March
                                // belongs to the previous year.
                                startLastQuarter = new DateTime(now.Year - 1, 10, 1);
                                endLastQuarter = new DateTime(now.Year - 1, 12, 31);
                                break;
                            case 4:
                            case 5:
                            case 6:
                                startLastQuarter = new DateTime(now.Year, 1, 1);
                                endLastQuarter = new DateTime(now.Year, 3, 31);
                                break;
                            case 7:
                            case 8:
                            case 9:
                                startLastQuarter = new DateTime(now.Year, 4, 1);
                                endLastQuarter = new DateTime(now.Year, 6, 30);
                                break;
                            case 10:
                            case 11:
                            case 12:
                                startLastQuarter = new DateTime(now.Year, 7, 1);
                                endLastQuarter = new DateTime(now.Year, 9, 30);
                                break;
                        }
                        return this.GetFileterEntityBeweenNew(indicatorId, startLastQuarter.ToString("yyyy-MM-dd"), endLastQuarter.ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.Quarter:
                        // Both bounds start as today only so they are definitely assigned. Every
                        // month from 1 to 12 is covered below, so they are always replaced.
                        DateTime startQuarter = now;
                        DateTime endQuarter = now;
                        switch (now.Month)
                        {
                            case 1:
                            case 2:
                            case 3:
                                startQuarter = new DateTime(now.Year, 1, 1);
                                endQuarter = new DateTime(now.Year, 3, 31);
                                break;
                            case 4:
                            case 5:
                            case 6:
                                startQuarter = new DateTime(now.Year, 4, 1);
                                endQuarter = new DateTime(now.Year, 6, 30);
                                break;
                            case 7:
                            case 8:
                            case 9:
                                startQuarter = new DateTime(now.Year, 7, 1);
                                endQuarter = new DateTime(now.Year, 9, 30);
                                break;
                            case 10:
                            case 11:
                            case 12:
                                startQuarter = new DateTime(now.Year, 10, 1);
                                endQuarter = new DateTime(now.Year, 12, 31);
                                break;
                        }
                        // For example, on a day in August this yields "yyyy-07-01" to "yyyy-09-30"
                        // of the current year.
                        return this.GetFileterEntityBeweenNew(indicatorId, startQuarter.ToString("yyyy-MM-dd"), endQuarter.ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.NextQuarter:
                        DateTime startNextQuarter = now;
                        DateTime endNextQuarter = now;
                        // The mirror of LastQuarter: only October to December crosses into the
                        // next year.
                        switch (now.Month)
                        {
                            case 1:
                            case 2:
                            case 3:
                                startNextQuarter = new DateTime(now.Year, 4, 1);
                                endNextQuarter = new DateTime(now.Year, 6, 30);
                                break;
                            case 4:
                            case 5:
                            case 6:
                                startNextQuarter = new DateTime(now.Year, 7, 1);
                                endNextQuarter = new DateTime(now.Year, 9, 30);
                                break;
                            case 7:
                            case 8:
                            case 9:
                                startNextQuarter = new DateTime(now.Year, 10, 1);
                                endNextQuarter = new DateTime(now.Year, 12, 31);
                                break;
                            case 10:
                            case 11:
                            case 12:
                                // Year + 1 because the quarter after October to December is
                                // January to March of next year.
                                startNextQuarter = new DateTime(now.Year + 1, 1, 1);
                                endNextQuarter = new DateTime(now.Year + 1, 3, 31);
                                break;
                        }
                        return this.GetFileterEntityBeweenNew(indicatorId, startNextQuarter.ToString("yyyy-MM-dd"), endNextQuarter.ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.LastYear:
                        // Whole calendar years are written out as January 1 and December 31 and do
                        // not use GetMonthLastDay.
                        DateTime lastYearStart = new DateTime(now.Year - 1, 1, 1);
                        DateTime lastYearEnd = new DateTime(now.Year - 1, 12, 31);
                        return this.GetFileterEntityBeweenNew(indicatorId, lastYearStart.ToString("yyyy-MM-dd"), lastYearEnd.ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.Year:
                        DateTime yearStart = new DateTime(now.Year, 1, 1);
                        DateTime yearEnd = new DateTime(now.Year, 12, 31);
                        return this.GetFileterEntityBeweenNew(indicatorId, yearStart.ToString("yyyy-MM-dd"), yearEnd.ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.NextYear:
                        DateTime nextYearStart = new DateTime(now.Year + 1, 1, 1);
                        DateTime nextYearEnd = new DateTime(now.Year + 1, 12, 31);
                        return this.GetFileterEntityBeweenNew(indicatorId, nextYearStart.ToString("yyyy-MM-dd"), nextYearEnd.ToString("yyyy-MM-dd"));
                    case TableContextMenu.MenuItemMode.YearToNow:
                        DateTime yearToNowStart = new DateTime(now.Year, 1, 1);
                        // Runs from January 1 up to and including today. On January 1 both bounds
                        // are the same day.
                        return this.GetFileterEntityBeweenNew(indicatorId, yearToNowStart.ToString("yyyy-MM-dd"), now.ToString("yyyy-MM-dd"));
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                LogUtility.LogTableMessage("筛选：" + exception.Message + Environment.NewLine + exception.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Thin wrapper that builds an entity from an operand and operator already chosen by the
        /// caller, with no dialog and no Bool rewriting.
        /// </summary>
        public FilterEntity FilterNew(int customerIndicatorId, object operationValue, CommonEnumerators.FilterOperate filterOperate)
        {
            return new FilterEntity(customerIndicatorId, operationValue, filterOperate);
        }

        /// <summary>
        /// Handles only the indicator-to-indicator comparisons. dict is handed to the dialog as the
        /// list of indicators to compare against, and every other itemMode returns null.
        /// </summary>
        public FilterEntity FilterNew(int indicatorId, MenuMode menuMode, TableContextMenu.MenuItemMode itemMode, Dictionary<string, string> dict)
        {
            switch (itemMode)
            {
                case TableContextMenu.MenuItemMode.GeIndicator:
                    FilterSingleForm f1 = new FilterSingleForm(menuMode, "大于指标");
                    // SetCompareIndicator must be called before ShowDialog so the choices are in
                    // place while the modal dialog runs.
                    f1.SetCompareIndicator(dict);
                    if(f1.ShowDialog() == DialogResult.OK && f1.operationValueList != null && f1.operationValueList.Count > 0)
                        return new FilterEntity(indicatorId, f1.operationValueList[0], CommonEnumerators.FilterOperate.GtIndicator);
                    // Cancel, a null list or an empty list all give null, the same signal used by
                    // the other FilterNew overload.
                    return null;
                case TableContextMenu.MenuItemMode.LtIndicator:
                    var f2 = new FilterSingleForm(menuMode, "小于指标");
                    f2.SetCompareIndicator(dict);
                    // Same flow as the GeIndicator case, with LtIndicator as the operator.
                    if (f2.ShowDialog() == DialogResult.OK && f2.operationValueList != null && f2.operationValueList.Count > 0)
                        return new FilterEntity(indicatorId, f2.operationValueList[0], CommonEnumerators.FilterOperate.LtIndicator);
                    return null;
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Gives the display text for an operator. Four operators get fixed text here, and every
        /// other value is passed to CommonEnumerators.GetOperate.
        /// </summary>
        public static string FilterOperateToString(CommonEnumerators.FilterOperate filterOperate)
        {
            switch (filterOperate)
            {
                case CommonEnumerators.FilterOperate.Contains:
                    return "包含";
                case CommonEnumerators.FilterOperate.NotContains:
                    return "不包含";
                case CommonEnumerators.FilterOperate.GtIndicator:
                    return "大于指标";
                case CommonEnumerators.FilterOperate.LtIndicator:
                    return "小于指标";
                default:
                    return CommonEnumerators.GetOperate(filterOperate);
            }
        }

        /// <summary>
        /// Parses an operator symbol or word back into FilterOperate. "TOP" is treated as "&gt;=",
        /// and any unrecognised string, including null, returns And.
        /// </summary>
        public static CommonEnumerators.FilterOperate StringToFilterOperate(string operate)
        {
            switch (operate)
            {
                case ">":
                    return CommonEnumerators.FilterOperate.Gt;
                case ">=":
                case "TOP":
                    return CommonEnumerators.FilterOperate.Gte;
                case "<":
                    return CommonEnumerators.FilterOperate.Lt;
                case "<=":
                    return CommonEnumerators.FilterOperate.Lte;
                case "=":
                    return CommonEnumerators.FilterOperate.Eq;
                case "<>":
                    return CommonEnumerators.FilterOperate.NotEq;
                case "包含":
                    return CommonEnumerators.FilterOperate.Contains;
                case "不包含":
                    return CommonEnumerators.FilterOperate.NotContains;
                default:
                    return CommonEnumerators.FilterOperate.And;
            }
        }

        /// <summary>
        /// Days in a month for the given year. For example (2024, 2) gives 29, (2023, 2) gives 28
        /// and (2023, 4) gives 30.
        /// </summary>
        private int GetMonthLastDay(int year, int currentMonth)
        {
            // 30 is returned only for months outside 1 to 12. The callers pass a DateTime month,
            // so they always hit a case below.
            int result = 30;
            switch (currentMonth)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    result = 31;
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    result = 30;
                    break;
                case 2:
                    // DateTime.IsLeapYear applies the Gregorian rule, so 2000 gives 29 and 1900
                    // gives 28.
                    result = DateTime.IsLeapYear(year) ? 29 : 28;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 弹出筛选窗口，获取用户输入的操作值
        /// </summary>
        private List<string> GetOperationValue(MenuMode mode, string startText)
        {
            // startText is the caption the dialog opens with, for example the comparison word for
            // the chosen mode.
            FilterSingleForm formFilter = new FilterSingleForm(mode, startText);
            DialogResult dialogResult = formFilter.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                // The form's own list is returned after OK and may be null or empty, so callers
                // check both before reading index 0.
                return formFilter.operationValueList;
            }

            return null;
        }

        /// <summary>
        /// 获取区间过渡类
        /// </summary>
        public FilterEntity GetFileterEntityBeweenNew(object customerIndicatorId, object startValue, object endValue)
        {
            // Both bounds are inclusive: Gte on the start and Lte on the end, so a period such as
            // 2024-03-01..2024-03-31 keeps both end days.
            var first = new FilterEntity(customerIndicatorId, startValue, CommonEnumerators.FilterOperate.Gte);
            var second = new FilterEntity(customerIndicatorId, endValue, CommonEnumerators.FilterOperate.Lte);
            // The two conditions are merged with FilterEntity.And, so a row must satisfy both
            // bounds.
            return FilterEntity.And(first, second);
        }

        /// <summary>
        /// 针对按个体过滤特有的过滤条件列表处理函数
        /// </summary>
        public List<string> FilterListNew(BrowserType browserType, Dictionary<int, FilterEntity> dicFileter, List<string> codeList, Dictionary<string, Node> nodeDict, Dictionary<string, string> selfDict)
        {
            // With two or more conditions all of them are combined with And. Dictionary keys are
            // ignored and only the values are used.
            if (dicFileter.Count > 1)
            {
                // And takes the conditions as an array, so the dictionary values are copied into
                // one in enumeration order.
                var filterEntityList = new CalveTor.Data.DataCore.FilterManager.Entity.FilterEntity[dicFileter.Count];
                int index = 0;
                foreach (FilterEntity filterEntity in dicFileter.Values)
                {
                    filterEntityList[index] = filterEntity;
                    index++;
                }

                var filterFinal = FilterEntity.And(filterEntityList);
                // The combined condition, the code list and both dictionaries are passed to
                // Matching, whose result is returned directly.
                return Data.DataCore.DataCore.CreateInstance().Matching(browserType, codeList, filterFinal, nodeDict, selfDict);
            }
            else
            {
                // The one-or-zero branch: the loop takes the single value if there is one and
                // stops.
                FilterEntity filterFinal = null;
                foreach (FilterEntity filterEntity in dicFileter.Values)
                {
                    filterFinal = filterEntity;
                    break;
                }

                // An empty dictionary gives an empty list without calling Matching, so no codes
                // are returned rather than all of them.
                if (filterFinal == null)
                    return new List<string>();

                // A single condition is passed as is, without wrapping it in And.
                return Data.DataCore.DataCore.CreateInstance().Matching(browserType, codeList, filterFinal, nodeDict, selfDict);
            }
        }

    }
}
