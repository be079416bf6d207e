using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalveTor.Data.DataCore;
using DataCore = CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.FilterManager.Entity;
using CalveTor.Data.DataCore.FilterManager.Util;
using CalveTor.Data.Define;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using static CalveTor.UI.Module.Analysis.Table.TableContextMenu;
using CalveTor.Global;

namespace CalveTor.UI.Module.FilterManager
{
    /// <summary>
    /// Marked [Serializable], so the runtime serializers can persist an instance together with its
    /// dictionaries and flags; any type stored in those fields must be serializable as well.
    /// </summary>
    [Serializable]
    public class StockFilterHelper
    {
        /// <summary>
        /// The current expression text: the raw text from SetExpresForJson, the ParseExpress result
        /// from Express/SetExpress, or the text GetExpress builds when Filter runs with no formula
        /// set.
        /// </summary>
        private string fileterExpress;

        /// <summary>
        /// One StockFilter per column condition, keyed "#" + colNo (column 3 gives "#3");
        /// ParseExpress can rename keys to "#" + column number taken from dictNoColNo.
        /// </summary>
        private Dictionary<string, StockFilter> dicFileter = null;
        /// <summary>
        /// When true, Filter uses fileterExpress as it stands and RemoveFileterByColNo does
        /// nothing; within this class only ClearFileter and the property setter set it back to
        /// false.
        /// </summary>
        private bool isHasOperator; // 是否已经设置公式条件

        /// <summary>
        /// Maps each "#n" key used in the expression to its indicator and, for simple conditions,
        /// its operator and value; it is passed to ValidateExpression and Matching. IniFilterDict
        /// and GetExpress both rebuild it, so its contents depend on which of them ran last.
        /// </summary>
        private Dictionary<string, ExpressionFilterEntity> filterDict = null;//有效表达式，集合

        /// <summary>
        /// Set by GetExpress when at least one compare-indicator condition was written.
        /// </summary>
        private bool isContainComInd = false;
        /// <summary>
        /// Set by GetExpress when a key is written to filterDict a second time after a compare
        /// condition, so one filterDict entry cannot hold every condition on that key.
        /// </summary>
        private bool isSame = false;
        /// <summary>
        /// Alternative expression built alongside retStr in GetExpress, with simple conditions
        /// written inline as "(#n op value)" instead of as a bare key whose condition sits in
        /// filterDict; Filter uses it only when both flags above are true.
        /// </summary>
        private string strComIndAndSame = "";

        /// <summary>
        /// 条件数据
        /// </summary>
        public Dictionary<string, StockFilter> DictFilter
        {
            get { return dicFileter; }
            set { dicFileter = value; }
        }

        /// <summary>
        /// 表达式条件
        /// </summary>
        public string Express
        {
            get { return fileterExpress; }
            set
            {
                // Stores the raw text first, rebuilds filterDict from the current conditions, then
                // replaces the text with ParseExpress's result (called without comIdList). Any
                // exception is only logged, so a failure can leave the raw text in place.
                try
                {
                    fileterExpress = value;
                    IniFilterDict(); //表达式发生变化，重新初始化indicatior
                    fileterExpress = ParseExpress(fileterExpress);
                }
                catch (Exception e)
                {
                    LogUtility.LogTableMessage("条件选股：表达式--" + e.Message + e.StackTrace);
                }

            }
        }

        /// <summary>
        /// 有效的表达式
        /// </summary>
        public string ValidExpress { get; set; }

        /// <summary>
        /// 是否已经设置公式条件
        /// </summary>
        public bool IsHasOperator
        {
            get { return isHasOperator; }
            set { isHasOperator = value; }
        }

        //记录表格列编号与No的关系
        private Dictionary<string, int> dictNoColNo;

        /// <summary>
        /// 表格编号
        /// </summary>
        public Dictionary<string, int> DictNoColNo
        {
            get { return dictNoColNo; }
            set { dictNoColNo = value; }
        }

        private Dictionary<int, string> dictColNoNo;

        /// <summary>
        /// key是表格编号，value是公式中指标编号
        /// </summary>
        public Dictionary<int, string> DictColNoNo
        {
            get { return dictColNoNo; }
            set { dictColNoNo = value; }
        }

        /// <summary>
        /// 解析后的表达式编号+指标集合
        /// </summary>
        public Dictionary<string, ExpressionFilterEntity> FilterDict
        {
            get { return filterDict; }
            set { filterDict = value; }
        }

        /// <summary>
        /// 是否来自于新的条件--主要是涉及到编号的问题
        /// </summary>
        public bool IsFromNewSanBan { get; set; }


        /// <summary>
        /// Creates all four dictionaries empty so the other methods can use them without null
        /// checks; the flags start false and the expression starts null.
        /// </summary>
        public StockFilterHelper()
        {
            dictNoColNo = new Dictionary<string, int>();
            dictColNoNo = new Dictionary<int, string>();
            dicFileter = new Dictionary<string, StockFilter>();
            filterDict = new Dictionary<string, ExpressionFilterEntity>();
        }
        
        #region public method

        /// <summary>
        /// 设置表达式
        /// </summary>
        public void SetExpresForJson(string text)
        {
            // Assigns the text only: unlike SetExpress, it neither rebuilds filterDict nor runs
            // ParseExpress, so keys in the text are kept exactly as given.
            this.fileterExpress = text;
        }

        /// <summary>
        /// 记录编辑框的表达式
        /// </summary>
        public void SetExpress(string text, List<string> comIdList)
        {
            // Does the same as the Express setter but passes comIdList on to ParseExpress; it
            // reaches FilterExpressUtil.FilterToString only on the path where every dicFileter key
            // is "#number" and every algebra mark is in dictNoColNo.
            try
            {
                fileterExpress = text;
                IniFilterDict(); //表达式发生变化，重新初始化indicatior
                fileterExpress = ParseExpress(fileterExpress, comIdList);
            }
            catch (Exception e)
            {
                // The exception is logged with its stack trace and not rethrown, so the caller
                // gets no signal that parsing failed.
                LogUtility.LogTableMessage("条件选股：表达式--" + e.Message + e.StackTrace);
            }

        }

        /// <summary>
        /// Maps operator text to a menu mode; "包含" and "不包含" map to Contains and NotContains. Any
        /// text not listed, null included, returns MenuItemMode.None.
        /// </summary>
        public MenuItemMode StringToMenuItemMode(string operate)
        {
            MenuItemMode itemMode = MenuItemMode.None;
            switch (operate)
            {
                case ">=":
                    itemMode = MenuItemMode.MoreOrEqual;
                    break;
                case "<=":
                    itemMode = MenuItemMode.LessOrEqual;
                    break;
                case "=":
                    itemMode = MenuItemMode.Equal;
                    break;
                case ">":
                    itemMode = MenuItemMode.More;
                    break;
                case "<":
                    itemMode = MenuItemMode.Less;
                    break;
                case "<>":
                    itemMode = MenuItemMode.NotEqual;
                    break;
                case "包含":
                    itemMode = MenuItemMode.Contains;
                    break;
                case "不包含":
                    itemMode = MenuItemMode.NotContains;
                    break;
            }
            return itemMode;
        }

        /// <summary>
        /// 条件选股添加条件
        /// </summary>
        public void Fileter(int colNo, int indicatorId, MenuItemMode itemMode, string operateValue, int compareIndicatorNo = 0, int compareIndicatorId = 0, int topNum = 0, bool isFilterUiTrgger = false, string comNo = "")
        {
            // A column has at most one condition: a second call for the same column reuses its
            // StockFilter, and the helper called below resets its mode flags, so the new condition
            // replaces the old one. A reused filter keeps the IndicatorId it was created with.
            string no = "#" + colNo.ToString();
            StockFilter filter;
            if (dicFileter.ContainsKey(no))
                filter = dicFileter[no]; //this.filter;
            else
            {
                filter = new StockFilter() { No = no, IndicatorId = indicatorId };
                dicFileter[no] = filter;
            }
            // Date and time indicators get their value wrapped in single quotes before the switch,
            // so value D becomes 'D'; the string-value dialog paths below replace it with the
            // unquoted value the user enters.
            MapDataTypeEnum dataType = GetMapDataType(indicatorId);
            if (dataType == MapDataTypeEnum.DateTime)
                operateValue = "'" + operateValue + "'";
            // Each handled mode calls exactly one helper that sets the filter's flags and values;
            // the modes with empty branches at the end leave the filter untouched, so a filter
            // just created above stays in dicFileter in its default state.
            switch (itemMode)
            {
                // RA and RD are stored as plain operator text with the value, like the comparison
                // operators below.
                case MenuItemMode.RA:
                    CreateFileter(filter, "RA", operateValue);
                    break;
                case MenuItemMode.RD:
                    CreateFileter(filter, "RD", operateValue);
                    break;
                // AboveAverage becomes a plain ">" against operateValue, so the caller must pass
                // the average itself; BelowAverage below works the same way with "<".
                case MenuItemMode.More:
                case MenuItemMode.AboveAverage:
                    CreateFileter(filter, ">", operateValue);
                    break;
                // Top and bottom conditions keep topNum on the filter, but GetExpress writes only
                // "(#n>=value)" or "(#n<=value)", so the threshold value decides the result, not
                // the rank count.
                case MenuItemMode.TenMax:
                    CreateFilterTop(filter, topNum, operateValue);
                    break;
                case MenuItemMode.TenMin:
                    CreateFilterBottom(filter, topNum, operateValue);
                    break;
                case MenuItemMode.MoreOrEqual:
                    CreateFileter(filter, ">=", operateValue);
                    break;
                case MenuItemMode.Less:
                case MenuItemMode.BelowAverage:
                    CreateFileter(filter, "<", operateValue);
                    break;
                case MenuItemMode.LessOrEqual:
                    CreateFileter(filter, "<=", operateValue);
                    break;
                case MenuItemMode.Equal:
                    string operateValue1 = operateValue;
                    // For string indicators not triggered from the filter UI, a modal dialog asks
                    // for the value. On cancel the condition is removed from dicFileter; the local
                    // filter is still updated but is no longer stored. On OK the first entered
                    // value is used.
                    if (!isFilterUiTrgger)
                    {
                        if (dataType == MapDataTypeEnum.String)
                        {
                            List<string> tempList = GetOperationValue(MenuMode.String, "等于");
                            if (tempList == null)
                                dicFileter.Remove(no);
                            else
                                operateValue1 = tempList[0];
                        }
                    }
                    CreateFileter(filter, "=", operateValue1);
                    break;
                // Same flow as Equal with the "不等于" dialog caption; Contains and NotContains below
                // repeat it with their own captions and operator text.
                case MenuItemMode.NotEqual:
                    string operateValue2 = operateValue;
                    if (!isFilterUiTrgger)
                    {
                        if (dataType == MapDataTypeEnum.String)
                        {
                            List<string> tempList = GetOperationValue(MenuMode.String, "不等于");
                            if (tempList == null)
                                dicFileter.Remove(no);
                            else
                                operateValue2 = tempList[0];
                        }
                    }
                    CreateFileter(filter, "<>", operateValue2);
                    break;
                case MenuItemMode.Contains:
                    string operateValue3 = operateValue;
                    if (!isFilterUiTrgger)
                    {
                        if (dataType == MapDataTypeEnum.String)
                        {
                            List<string> tempList = GetOperationValue(MenuMode.String, "包含");
                            if (tempList == null)
                                dicFileter.Remove(no);
                            else
                                operateValue3 =tempList[0];
                        }
                    }
                    CreateFileter(filter, "包含", operateValue3);
                    break;
                case MenuItemMode.NotContains:
                    string operateValue4 = operateValue;
                    if (!isFilterUiTrgger)
                    {
                        if (dataType == MapDataTypeEnum.String)
                        {
                            List<string> tempList = GetOperationValue(MenuMode.String, "不包含");
                            if (tempList == null)
                                dicFileter.Remove(no);
                            else
                                operateValue4 = tempList[0];
                        }
                    }
                    CreateFileter(filter, "不包含", operateValue4);
                    break;
                case MenuItemMode.YearToNow:
                    // Range from January 1 of the current year to today, with the time of day
                    // dropped; both ends are quoted yyyy-MM-dd strings, and GetExpress treats the
                    // range as inclusive.
                    DateTime nowY = DateTime.Now;
                    DateTime beginY = new DateTime(nowY.Year, 1, 1, 0, 0, 0);//今年开始
                    DateTime endYTime = new DateTime(nowY.Year, nowY.Month, nowY.Day, 0, 0, 0); //今年结束
                    CreateFileterBetween(filter, "'" + beginY.ToString("yyyy-MM-dd") + "'", "'" + endYTime.ToString("yyyy-MM-dd") + "'");
                    break;
                case MenuItemMode.Week:
                    DateTime nowW = DateTime.Now;
                    DateTime nowYmd = new DateTime(nowW.Year, nowW.Month, nowW.Day, 0, 0, 0);//今天日期

                    //本周开始
                    int currentWeek = int.Parse((nowYmd.DayOfWeek).ToString("d"));
                    if (currentWeek == 0)
                        currentWeek = 7;
                    string beginWDStr = "'" + nowYmd.AddDays(1 - currentWeek).ToString("yyyy-MM-dd") + "'";
                    string endWDStr = "'" + nowYmd.AddDays(7 - currentWeek).ToString("yyyy-MM-dd") + "'";
                    CreateFileterBetween(filter, beginWDStr, endWDStr);
                    break;
                case MenuItemMode.LastWeek:
                    DateTime lastWeek = DateTime.Now;
                    DateTime nowLWYmd = new DateTime(lastWeek.Year, lastWeek.Month, lastWeek.Day, 0, 0, 0);//今天日期
                    //上周开始
                    int currentLastWeek = int.Parse((nowLWYmd.DayOfWeek).ToString("d"));
                    if (currentLastWeek == 0)
                        currentLastWeek = 7;
                    string beginLLDStr = "'" + nowLWYmd.AddDays(1 - currentLastWeek - 7).ToString("yyyy-MM-dd") + "'";
                    string endLWDStr = "'" + nowLWYmd.AddDays(0 - currentLastWeek).ToString("yyyy-MM-dd") + "'";
                    CreateFileterBetween(filter, beginLLDStr, endLWDStr);
                    break;
                case MenuItemMode.Month:
                    DateTime month = DateTime.Now;
                    DateTime nowMd = new DateTime(month.Year, month.Month, month.Day, 0, 0, 0); //今天日期
                    DateTime beginM = new DateTime(nowMd.Year, nowMd.Month, 1);//本月开始
                    // The last day comes from GetMonthLastDay, so February gets 28 or 29 depending
                    // on the year.
                    DateTime endM = new DateTime(nowMd.Year, nowMd.Month, GetMonthLastDay(nowMd.Year, nowMd.Month));//本月结束
                    CreateFileterBetween(filter, "'" + beginM.ToString("yyyy-MM-dd") + "'", "'" + endM.ToString("yyyy-MM-dd") + "'");
                    break;
                case MenuItemMode.LastMonth:
                    DateTime lastMonth = DateTime.Now;
                    DateTime nowLMonth = new DateTime(lastMonth.Year, lastMonth.Month, lastMonth.Day, 0, 0, 0);//今天日期
                    //上月开始
                    DateTime prevMonth = nowLMonth.AddMonths(-1);
                    DateTime beginDL = new DateTime(prevMonth.Year, prevMonth.Month, 1);
                    DateTime endLM = new DateTime(prevMonth.Year, prevMonth.Month, GetMonthLastDay(prevMonth.Year, prevMonth.Month));
                    CreateFileterBetween(filter, "'" + beginDL.ToString("yyyy-MM-dd") + "'", "'" + endLM.ToString("yyyy-MM-dd") + "'");
                    break;
                case MenuItemMode.Quarter:
                    DateTime Quarter = DateTime.Now;
                    DateTime nowQuarter = new DateTime(Quarter.Year, Quarter.Month, Quarter.Day, 0, 0, 0);//今天日期
                    DateTime beginQuarter = nowQuarter;//本季开始
                    DateTime endQuarter = nowQuarter;//本季结束
                    // Month always falls between 1 and 12, so the initial "today" values are
                    // always overwritten; each quarter has fixed end days (31, 30, 30, 31).
                    switch (nowQuarter.Month)
                    {
                        case 1:
                        case 2:
                        case 3:
                            beginQuarter = new DateTime(nowQuarter.Year, 1, 1);
                            endQuarter = new DateTime(nowQuarter.Year, 3, 31);
                            break;
                        case 4:
                        case 5:
                        case 6:
                            beginQuarter = new DateTime(nowQuarter.Year, 4, 1);
                            endQuarter = new DateTime(nowQuarter.Year, 6, 30);
                            break;
                        case 7:
                        case 8:
                        case 9:
                            beginQuarter = new DateTime(nowQuarter.Year, 7, 1);
                            endQuarter = new DateTime(nowQuarter.Year, 9, 30);
                            break;
                        case 10:
                        case 11:
                        case 12:
                            beginQuarter = new DateTime(nowQuarter.Year, 10, 1);
                            endQuarter = new DateTime(nowQuarter.Year, 12, 31);
                            break;
                    }
                    CreateFileterBetween(filter, "'" + beginQuarter.ToString("yyyy-MM-dd") + "'", "'" + endQuarter.ToString("yyyy-MM-dd") + "'");
                    break;
                case MenuItemMode.LastQuarter:
                    DateTime LQuarter = DateTime.Now;
                    DateTime nowLQuarter = new DateTime(LQuarter.Year, LQuarter.Month, LQuarter.Day, 0, 0, 0);//今天日期
                    DateTime beginLQuarter = nowLQuarter;//上季开始
                    DateTime endLQuarter = nowLQuarter;//上季结束
                    switch (nowLQuarter.Month)
                    {
                        // In the first quarter, the previous quarter is October to December of the
                        // previous year.
                        case 1:
                        case 2:
                        case 3:
                            beginLQuarter = new DateTime(nowLQuarter.Year - 1, 10, 1);
                            endLQuarter = new DateTime(nowLQuarter.Year - 1, 12, 31);
                            break;
                        case 4:
                        case 5:
                        case 6:
                            beginLQuarter = new DateTime(nowLQuarter.Year, 1, 1);
                            endLQuarter = new DateTime(nowLQuarter.Year, 3, 31);
                            break;
                        case 7:
                        case 8:
                        case 9:
                            beginLQuarter = new DateTime(nowLQuarter.Year, 4, 1);
                            endLQuarter = new DateTime(nowLQuarter.Year, 6, 30);
                            break;
                        case 10:
                        case 11:
                        case 12:
                            beginLQuarter = new DateTime(nowLQuarter.Year, 7, 1);
                            endLQuarter = new DateTime(nowLQuarter.Year, 9, 30);
                            break;
                    }
                    CreateFileterBetween(filter, "'" + beginLQuarter.ToString("yyyy-MM-dd") + "'", "'" + endLQuarter.ToString("yyyy-MM-dd") + "'");
                    break;
                // GeIndicator maps to strict ">" (not ">="). compareIndicatorNo is stored as
                // ComColNo, comNo as the key written into the expression, and compareIndicatorId
                // for the indicator lookup.
                case MenuItemMode.GeIndicator:
                    CompareFilter(filter, ">", compareIndicatorNo, compareIndicatorId, comNo);
                    break;
                case MenuItemMode.LtIndicator:
                    CompareFilter(filter, "<", compareIndicatorNo, compareIndicatorId, comNo);
                    break;
                // All removes the column's condition entirely instead of setting one.
                case MenuItemMode.All:
                    dicFileter.Remove(no);
                    break;
                case MenuItemMode.Start:
                    break;
                case MenuItemMode.End:
                    break;
                case MenuItemMode.Between:
                    break;
                case MenuItemMode.Before:
                    break;
                case MenuItemMode.After:
                    break;
                case MenuItemMode.NextWeek:
                    break;
                case MenuItemMode.NextMonth:
                    break;
                case MenuItemMode.NextQuarter:
                    break;
                case MenuItemMode.NextYear:
                    break;
                case MenuItemMode.Year:
                    break;
                case MenuItemMode.LastYear:
                    break;
                case MenuItemMode.Null:
                    break;
                case MenuItemMode.AddFocus:
                    break;
            }




        }

        /// <summary>
        /// 查询条件
        /// </summary>
        public void Fileter(int colNo, int indicatorId, string startValue, string endValue)
        {
            // Uses the same "#colNo" key and reuse rule as the other overload. For date and time
            // indicators a quote is added only when the value does not already start with one, so
            // values that arrive already quoted are not quoted twice.
            string no = "#" + colNo.ToString();
            StockFilter filter;
            if (dicFileter.ContainsKey(no))
                filter = dicFileter[no]; //this.filter;
            else
            {
                filter = new StockFilter() { No = no, IndicatorId = indicatorId };
                dicFileter[no] = filter;
            }
            if (GetMapDataType(indicatorId) == MapDataTypeEnum.DateTime)
            {
                if (!startValue.StartsWith("'"))
                    startValue = "'" + startValue + "'";
                if (!endValue.StartsWith("'"))
                    endValue = "'" + endValue + "'";
            }
            // GetExpress writes this as "(#n>=start and #n<=end)", inclusive at both ends.
            CreateFileterBetween(filter, startValue, endValue);
        }

        /// <summary>
        /// Asks the user, in a modal dialog seeded with the candidate indicators in dict, which
        /// indicator to compare against; returns the first chosen value on OK, and "" on cancel or
        /// for any other mode. No helper state is changed.
        /// </summary>
        public string CompareIndicator(MenuMode menuMode, MenuItemMode itemMode, Dictionary<string, string> dict)
        {
            string opertaionValue = "";
            switch (itemMode)
            {
                case MenuItemMode.GeIndicator:
                    CalveTor.UI.Module.FilterManager.FilterForm.FilterSingleForm formFggt = new CalveTor.UI.Module.FilterManager.FilterForm.FilterSingleForm(menuMode, "大于指标");
                    formFggt.SetCompareIndicator(dict);
                    if (formFggt.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        opertaionValue = formFggt.operationValueList[0];
                    }
                    break;
                case MenuItemMode.LtIndicator:
                    CalveTor.UI.Module.FilterManager.FilterForm.FilterSingleForm form = new CalveTor.UI.Module.FilterManager.FilterForm.FilterSingleForm(menuMode, "小于指标");
                    form.SetCompareIndicator(dict);
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        opertaionValue = form.operationValueList[0];
                    }
                    break;
            }
            return opertaionValue;
        }

        /// <summary>
        /// 根据公式进行过滤
        /// </summary>
        public List<string> Filter(CalveTor.Global.BrowserType browserType, List<string> stockCodeList, Dictionary<string, string> selfDict, Dictionary<string, Node> nodeDict, Dictionary<string, CalveTor.Data.Define.StockEntity> stockEntityDict)
        {
            // With a formula set, the stored expression and the current filterDict are used as
            // they are, and isSame is cleared so the inline variant is not chosen; otherwise
            // GetExpress rebuilds the expression, filterDict and the flags from dicFileter.
            if (isHasOperator) //公式选择，不能通过直接设置来获取
            {
                isSame = false;
            }
            else
            {
                fileterExpress = GetExpress();
            }
            List<string> list = new List<string>();
            StringBuilder validateStr = new StringBuilder();
            ExpressionTree expressionTree;
            // Uses the inline variant when a compare-indicator condition and a repeated key are
            // both present, because filterDict then holds only one operator and value per key.
            string expression = (isContainComInd && isSame) ? strComIndAndSame : fileterExpress;
            // ValidateExpression parses the expression into expressionTree and writes its messages
            // into validateStr, which is discarded here; an invalid expression gives an empty
            // list, not null.
            bool isValide = DataCore.DataCore.CreateInstance().ValidateExpression(expression, filterDict, validateStr, out expressionTree);
            if (isValide)
            {
                list = DataCore.DataCore.CreateInstance().Matching(browserType, stockCodeList, filterDict, expressionTree, selfDict, nodeDict, stockEntityDict);
            }
            return list;
        }

        /// <summary>
        /// Rebuilds filterDict in validation mode, so range, top, bottom and compare entries carry
        /// an operator and value, then checks strExp against it. The parsed tree is dropped, but
        /// filterDict stays replaced for later calls.
        /// </summary>
        public bool FileterValidate(string strExp, StringBuilder sb)
        {
            IniFilterDict(true); //表达式发生变化，重新初始化indicatior
            ExpressionTree expressionTree;
            return DataCore.DataCore.CreateInstance().ValidateExpression(strExp, filterDict, sb, out expressionTree);
        }

        public void RemoveFileterByColNo(int colNo)
        {
            // While a formula is set, columns cannot be removed one by one; ClearFileter has to
            // reset the whole state.
            if (isHasOperator)//公式选择，不能通过直接删除条件表格编号来设置
            {   
                return;
            }
            string no = "#" + colNo.ToString();
            // Drops the formula number to column pair from both mapping dictionaries, then the
            // condition and its filterDict entry; Dictionary.Remove returns false for an absent
            // key rather than throwing.
            if (dictColNoNo.ContainsKey(colNo))
            {
                string tempNo = dictColNoNo[colNo];
                if (DictNoColNo.ContainsKey(tempNo))
                    DictNoColNo.Remove(tempNo);
                dictColNoNo.Remove(colNo);
            }
            if (dicFileter.ContainsKey(no))
                dicFileter.Remove(no);
            filterDict.Remove(no);

            // Removing the last condition also clears the formula flag, the expression texts and
            // both mappings.
            if (dicFileter.Count == 0)
            {
                ClearFileter();
            }
        }

        /// <summary>
        /// Returns the helper to its empty state with both expressions set to ""; isContainComInd,
        /// isSame, strComIndAndSame and IsFromNewSanBan are left as they are, and GetExpress resets
        /// the first three.
        /// </summary>
        public void ClearFileter()
        {
            isHasOperator = false;
            fileterExpress = "";
            ValidExpress = "";
            dicFileter.Clear();
            filterDict.Clear();
            dictColNoNo.Clear();
            dictNoColNo.Clear();
        }

        /// <summary>
        /// 获取映射的数据类型
        /// </summary>
        public MapDataTypeEnum GetMapDataType(int indicatorId)
        {
            // Looks up the indicator by its customer id: bool, integer and floating-point types
            // map to Double, DATE and TIME to DateTime, and every other type to String, which
            // Fileter treats as the text-dialog case.
            IndicatorEntity indicatorInfo = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId);
            switch (indicatorInfo.IndDataType)
            {
                case EmCore.Utils.DataType.BOOL:
                case EmCore.Utils.DataType.INT8:
                case EmCore.Utils.DataType.INT32:
                case EmCore.Utils.DataType.INT16:
                case EmCore.Utils.DataType.INT64:
                case EmCore.Utils.DataType.UINT8:
                case EmCore.Utils.DataType.UINT16:
                case EmCore.Utils.DataType.FLOAT:
                case EmCore.Utils.DataType.DOUBLE:
                case EmCore.Utils.DataType.UINT32:
                    return MapDataTypeEnum.Double;
                case EmCore.Utils.DataType.DATE:
                case EmCore.Utils.DataType.TIME:
                    return MapDataTypeEnum.DateTime;
            }
            return MapDataTypeEnum.String;
        }

        /// <summary>
        /// 获取标识list
        /// </summary>
        public List<Mark> GetMarkList(string exp)
        {
            // Tokenizes the expression with a fresh ExpressionTree; the callers in this class
            // treat a null result as "nothing to parse".
            ExpressionTree exprTree = new ExpressionTree();
            return exprTree.GetMarks(exp);
        }

        /// <summary>
        /// 转化为新三板形式
        /// </summary>
        public void ParseToNew(Dictionary<int, FilterEntity> dictFilter, Dictionary<int, int> compareIndDict)
        {
            // Turns entries keyed by column number into conditions through the Fileter overloads.
            // An entry with TopValue becomes a top condition; one whose LeftPart is itself a
            // FilterEntity becomes a range (start from its RightPart, end from the right entity's
            // RightPart, or "" if there is none); any other entry uses LeftPart as the indicator
            // id and maps Operate to a menu mode.
            foreach (int colNo in dictFilter.Keys)
            {
                FilterEntity filter = dictFilter[colNo];
                if (!String.IsNullOrEmpty(filter.TopValue))
                {
                    int indId = Convert.ToInt32(filter.LeftPart);
                    int topNum = Convert.ToInt32(filter.TopValue);
                    // Top conditions pass through TenMax with topNum set, so they end up as a ">="
                    // condition.
                    Fileter(colNo, indId, MenuItemMode.TenMax, filter.RightPart.ToString(), 0, 0, topNum);
                }
                else
                {
                    // These calls pass isFilterUiTrgger as false, so string indicators with equal,
                    // not equal, contains or not contains still open the value dialog.
                    if (filter.LeftPart is FilterEntity)
                    {

                        FilterEntity filterLeft = (FilterEntity)filter.LeftPart;
                        int indId = Convert.ToInt32(filterLeft.LeftPart);
                        string startValue = filterLeft.RightPart.ToString();
                        string endValue = "";
                        if (filter.RightPart is FilterEntity)
                        {
                            FilterEntity freightRight = ((FilterEntity)filter.RightPart);
                            endValue = freightRight.RightPart.ToString();
                        }
                        Fileter(colNo, indId, startValue, endValue);
                    }
                    else
                    {

                        int indId = Convert.ToInt32(filter.LeftPart);

                        switch (filter.Operate)
                        {
                            case CommonEnumerators.FilterOperate.Eq:
                                Fileter(colNo, indId, MenuItemMode.Equal, filter.RightPart.ToString());
                                break;
                            case CommonEnumerators.FilterOperate.NotEq:
                                Fileter(colNo, indId, MenuItemMode.NotEqual, filter.RightPart.ToString());
                                break;
                            case CommonEnumerators.FilterOperate.Gt:
                                Fileter(colNo, indId, MenuItemMode.More, filter.RightPart.ToString());
                                break;
                            case CommonEnumerators.FilterOperate.Gte:
                                Fileter(colNo, indId, MenuItemMode.MoreOrEqual, filter.RightPart.ToString());
                                break;
                            case CommonEnumerators.FilterOperate.Lt:
                                Fileter(colNo, indId, MenuItemMode.Less, filter.RightPart.ToString());
                                break;
                            case CommonEnumerators.FilterOperate.Lte:
                                Fileter(colNo, indId, MenuItemMode.LessOrEqual, filter.RightPart.ToString());
                                break;
                            case CommonEnumerators.FilterOperate.Contains:
                                Fileter(colNo, indId, MenuItemMode.Contains, filter.RightPart.ToString());
                                break;
                            case CommonEnumerators.FilterOperate.NotContains:
                                Fileter(colNo, indId, MenuItemMode.NotContains, filter.RightPart.ToString());
                                break;
                            // For indicator comparisons RightPart holds the compared indicator id;
                            // compareIndDict gives its column number, and comparisons whose
                            // indicator has no known column are skipped.
                            case CommonEnumerators.FilterOperate.GtIndicator:
                                int rightPart_1 = Convert.ToInt32(filter.RightPart);
                                if (compareIndDict.ContainsKey(rightPart_1))
                                {
                                    Fileter(colNo, indId, MenuItemMode.GeIndicator, "", compareIndDict[rightPart_1], rightPart_1);
                                }
                                break;
                            case CommonEnumerators.FilterOperate.LtIndicator:
                                int rightPart_2 = Convert.ToInt32(filter.RightPart);
                                if (compareIndDict.ContainsKey(rightPart_2))
                                {
                                    Fileter(colNo, indId, MenuItemMode.LtIndicator, "", compareIndDict[rightPart_2], rightPart_2);
                                }
                                break;

                        }
                    }
                }
            }
        }


        #endregion

        #region private method

        /// <summary>
        /// Each helper sets exactly one of the four mode flags. GetExpress checks compare, between,
        /// top and bottom before the plain branch, so the leftover Operation and OperationValue of
        /// a range filter are ignored.
        /// </summary>
        private void CreateFileterBetween(StockFilter filter, string startValue, string endValue)
        {
            filter.IsCompareIndicator = false;
            filter.IsTop = false;
            filter.IsBottom = false;
            filter.IsBetween = true;
            filter.StartValue = startValue;
            filter.EndValue = endValue;
        }

        /// <summary>
        /// Top and bottom share TopNum and TopDoubleString; only the flag decides whether
        /// GetExpress writes "&gt;=" or "&lt;=".
        /// </summary>
        private void CreateFilterTop(StockFilter filter, int topNum, string topValue)
        {
            filter.IsCompareIndicator = false;
            filter.IsBetween = false;
            filter.IsTop = true;
            filter.IsBottom = false;
            filter.TopNum = topNum;
            filter.TopDoubleString = topValue;
        }

        private void CreateFilterBottom(StockFilter filter, int bottomNum, string bottomValue)
        {
            filter.IsCompareIndicator = false;
            filter.IsBetween = false;
            filter.IsTop = false;
            filter.IsBottom = true;
            filter.TopNum = bottomNum;
            filter.TopDoubleString = bottomValue;
        }

        /// <summary>
        /// Also blanks Operation and OperationValue, so no plain operator stays on a compare
        /// filter.
        /// </summary>
        private void CompareFilter(StockFilter filter, string operation, int compareIndicatorNo, int compareIndicatorId, string comNo)
        {
            filter.IsBetween = false;
            filter.IsTop = false;
            filter.IsBottom = false;
            filter.IsCompareIndicator = true;
            filter.CompareIndicatorOperation = operation;
            filter.CompareIndicatorNo = comNo;
            filter.CompareIndicatorId = compareIndicatorId;
            filter.ComColNo = compareIndicatorNo;

            filter.Operation = "";
            filter.OperationValue = "";
        }

        /// <summary>
        /// Clearing all four flags sends the filter to the plain branch of GetExpress and
        /// IniFilterDict.
        /// </summary>
        private void CreateFileter(StockFilter filter, string operation, string operateValue)
        {
            filter.IsTop = false;
            filter.IsBottom = false;
            filter.IsBetween = false;
            filter.IsCompareIndicator = false;
            filter.Operation = operation;
            filter.OperationValue = operateValue;
        }

        /// <summary>
        /// Gives the days in a month, with February decided by DateTime.IsLeapYear; a month outside
        /// 1 to 12 gets the initial 30.
        /// </summary>
        private int GetMonthLastDay(int year, int month)
        {
            int day = 30;
            switch (month)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    day = 31;
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    day = 30;
                    break;
                case 2:
                    day = DateTime.IsLeapYear(year) ? 29 : 28;
                    break;
            }
            return day;
        }

        /// <summary>
        /// 根据列编号获取公式
        /// </summary>
        public string GetExpress()
        {
            isContainComInd = false;
            isSame = false;
            strComIndAndSame = "";
            string retStr = "";
            ValidExpress = "";
            filterDict.Clear();
            if (dicFileter == null || dicFileter.Count == 0)
                return retStr;
            foreach (string key in dicFileter.Keys)
            {
                if (string.IsNullOrEmpty(ValidExpress))
                    ValidExpress = key;
                else
                    ValidExpress = ValidExpress + " and " + key;
                StockFilter filter = dicFileter[key];
                // Example: "#2" compared ">" to "#5", then "#5" with ">" "10". The first pass adds
                // entries for #2 and #5; on the second, #5 is already present after a compare, so
                // isSame becomes true. retStr ends as "#2>#5 and #5", strComIndAndSame as "(#2>#5)
                // and (#5>10)".
                if (filterDict.ContainsKey(filter.No) && isContainComInd)
                    isSame = true;
                // The entry is created anew for every key visited, so a key that appears twice
                // keeps only the values written last.
                filterDict[filter.No] = new ExpressionFilterEntity() { No = filter.No, Indicator = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(filter.IndicatorId) };
                // Both strings get " and " before every condition after the first, keeping retStr
                // and strComIndAndSame joined in step.
                if (!string.IsNullOrEmpty(retStr))
                {
                    retStr += " and ";
                    strComIndAndSame += " and ";
                }
                if (filter.IsCompareIndicator)
                {
                    isContainComInd = true;
                    // Writes the filter's key, operator and CompareIndicatorNo with no spaces, for
                    // example "#2>#5"; the compared key gets an entry holding only its indicator.
                    retStr = retStr + filter.No + filter.CompareIndicatorOperation + filter.CompareIndicatorNo;
                    if (filterDict.ContainsKey(filter.CompareIndicatorNo))
                        isSame = true;
                    filterDict[filter.CompareIndicatorNo] = new ExpressionFilterEntity() { No = filter.CompareIndicatorNo, Indicator = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(filter.CompareIndicatorId) };
                    if (isSame && isContainComInd)
                        strComIndAndSame += AddAndString();
                    strComIndAndSame = strComIndAndSame + "(" + filter.No + filter.CompareIndicatorOperation + filter.CompareIndicatorNo + ")";
                }
                else if (filter.IsBetween)
                {
                    retStr = retStr + "(" + filter.No + ">=" + filter.StartValue + " and " + filter.No + "<=" + filter.EndValue + ")";
                    if (isSame && isContainComInd)
                        strComIndAndSame += AddAndString();
                    strComIndAndSame = strComIndAndSame + "(" + filter.No + ">=" + filter.StartValue + " and " + filter.No + "<=" + filter.EndValue + ")";
                }
                else if (filter.IsTop)
                {
                    retStr = retStr + "(" + filter.No + ">=" + filter.TopDoubleString + ")";
                    if (isSame && isContainComInd)
                        strComIndAndSame += AddAndString();
                    strComIndAndSame = strComIndAndSame + "(" + filter.No + ">=" + filter.TopDoubleString + ")";
                }
                else if (filter.IsBottom)
                {
                    retStr = retStr + "(" + filter.No + "<=" + filter.TopDoubleString + ")";
                    if (isSame && isContainComInd)
                        strComIndAndSame += AddAndString();
                    strComIndAndSame = strComIndAndSame + "(" + filter.No + "<=" + filter.TopDoubleString + ")";
                }
                else
                {
                    // A value starting with a quote has every single quote removed, so a quoted
                    // date value 'D' is stored in filterDict as D.
                    string tempValue = filter.OperationValue;
                    if (tempValue != null && tempValue.StartsWith("'"))
                        tempValue = tempValue.Replace("'", "");
                    retStr += filter.No;
                    if (isSame && isContainComInd)
                    {
                        strComIndAndSame += AddAndString();
                        // Contains and not-contains conditions, in English or Chinese operator
                        // text, stay as a bare key even in the inline variant, with operator and
                        // value in filterDict; other operators are written as "(#n op value)".
                        if (filter.Operation == "NOTCONTAIN" || filter.Operation == "不包含" || filter.Operation == "CONTAIN" || filter.Operation == "包含")
                        {
                            filterDict[filter.No].Operation = filter.Operation;
                            filterDict[filter.No].OperationValue = tempValue;
                            strComIndAndSame += filter.No;
                        }
                        else
                            strComIndAndSame = strComIndAndSame + "(" + filter.No + filter.Operation + tempValue + ")";
                    }
                    else
                    {
                        // Normal case: the condition exists only in the filterDict entry, so
                        // retStr and filterDict must be used together.
                        filterDict[filter.No].Operation = filter.Operation;
                        filterDict[filter.No].OperationValue = tempValue;
                        strComIndAndSame += filter.No;
                    }
                }
            }
            return retStr;
        }

        /// <summary>
        /// Returns " and " unless strComIndAndSame is empty or already ends with AND or OR (checked
        /// after trimming and upper-casing), so no joiner is doubled.
        /// </summary>
        private string AddAndString()
        {
            string tempStr = strComIndAndSame.Trim().ToUpper();
            if (string.IsNullOrEmpty(tempStr) || tempStr.EndsWith("AND") || tempStr.EndsWith("OR"))
                return "";
            return " and ";
        }

        /// <summary>
        /// Rebuilds filterDict from dicFileter. Without isValide, range, top and bottom conditions
        /// fall to the last branch and copy whatever Operation and OperationValue the filter holds;
        /// with it they get "&gt;=" StartValue, "&gt;=" top value or "&lt;=" bottom value. A range
        /// entry records only its start.
        /// </summary>
        private void IniFilterDict(bool isValide = false)
        {
            filterDict.Clear();
            foreach (string key in dicFileter.Keys)
            {
                StockFilter filter = dicFileter[key];
                if (filter.IsCompareIndicator)
                {
                    filterDict[filter.No] = new ExpressionFilterEntity() { No = filter.No, Indicator = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(filter.IndicatorId) };
                    if (isValide)
                    filterDict[filter.No].Operation = filter.CompareIndicatorOperation;
                    // The compared key gets an indicator-only entry, which can overwrite or be
                    // overwritten by that key's own condition depending on loop order.
                    filterDict[filter.CompareIndicatorNo] = new ExpressionFilterEntity() { No = filter.CompareIndicatorNo, Indicator = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(filter.CompareIndicatorId) };
                }
                else if (filter.IsBetween && isValide)
                {
                    filterDict[filter.No] = new ExpressionFilterEntity() { No = filter.No, Operation = ">=", OperationValue = filter.StartValue, Indicator = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(filter.IndicatorId) };
                }
                else if (filter.IsTop && isValide)
                {
                    filterDict[filter.No] = new ExpressionFilterEntity() { No = filter.No, Operation = ">=", OperationValue = filter.TopDoubleString, Indicator = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(filter.IndicatorId) };
                }
                else if (filter.IsBottom&& isValide)
                {
                    filterDict[filter.No] = new ExpressionFilterEntity() { No = filter.No, Operation = "<=", OperationValue = filter.TopDoubleString, Indicator = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(filter.IndicatorId) };
                }
                else
                {
                    filterDict[filter.No] = new ExpressionFilterEntity() { No = filter.No, Operation = filter.Operation, OperationValue = filter.OperationValue, Indicator = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(filter.IndicatorId) };
                }
            }
        }

        /// <summary>
        /// True when dictColNoNo is empty; otherwise true only if every dicFileter key parses as an
        /// int once all '#' characters are removed, so "#12" passes and a key with any non-digit
        /// text makes it false.
        /// </summary>
        private bool IsDicFilterKeyColKey()
        {
            bool result = true;
            if (dictColNoNo.Count == 0)
                return result;
            foreach (string key in dicFileter.Keys)
            {
                int number;
                if (int.TryParse(key.Replace("#", ""), out number))
                {

                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 表达式处理
        /// </summary>
        private string ParseExpress(string exp, List<string> comIdList=null)
        {
            bool checkResult = IsDicFilterKeyColKey();
            if (checkResult)
            {
                Dictionary<string, string> noNoDictionary = new Dictionary<string, string>();
                foreach (string key in dictNoColNo.Keys)
                {
                    noNoDictionary[key] = "#" + dictNoColNo[key].ToString();
                }
                if(ExpressIsRowNoComine(exp))
                {
                    FilterExpressUtil util = new FilterExpressUtil();
                    return util.FilterToString(exp, noNoDictionary,comIdList);
                }
                else
                {
                    return exp;
                }

            }
            else
            {
                //修改dicFilter
                foreach (string key in dictNoColNo.Keys)
                {
                    // Only dicFileter keys found in dictNoColNo are renamed; the filter's No is
                    // updated too, so later expressions and filterDict use the new "#column" key.
                    // An existing entry under the new key is overwritten.
                    if (!dicFileter.ContainsKey(key))
                    {
                        continue;
                    }
                    string realKey = "#" + dictNoColNo[key].ToString();
                    StockFilter tempFilter = dicFileter[key];
                    tempFilter.No = realKey;
                    dicFileter.Remove(key);
                    dicFileter[realKey] = tempFilter;
                }
                // Rebuilt after renaming so filterDict keys match the new names.
                IniFilterDict(); //表达式发生变化，重新初始化indicatior
                string retStr = "";

                //识别类型
                List<Mark> markList = GetMarkList(exp);
                // An untokenizable expression yields "", which then replaces fileterExpress in the
                // callers.
                if (markList == null)
                    return retStr;
                foreach (Mark mark in markList)
                {
                    // Algebra marks are rewritten in place, so the second loop sees the mapped
                    // "#column" values.
                    if (mark.Type() == MarkType.ALGEBRA)
                    {
                        CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA alg = mark as CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA;
                        if (dictNoColNo.ContainsKey(mark.Value()))
                            alg.value = "#" + dictNoColNo[mark.Value()].ToString();
                    }
                }
                foreach (Mark mark in markList)
                {
                    if (mark.Type() == MarkType.OPER)
                        retStr = retStr + " " + mark.Value() + " ";
                    else
                    {
                        DateTime dt;
                        double d;
                        // A token DateTime.TryParse accepts but double.TryParse rejects is wrapped
                        // in single quotes; plain numbers such as 10 parse as double and stay
                        // bare.
                        if (DateTime.TryParse(mark.Value(), out dt) && !double.TryParse(mark.Value(), out d))
                            retStr += "'" + mark.Value() + "'";
                        else
                            retStr += mark.Value();
                    }
                }
                return retStr;
            }
        }

        /// <summary>
        /// True only when every algebra mark is a key of dictNoColNo; an expression with no algebra
        /// marks counts as true, and a null token list as false.
        /// </summary>
        private bool ExpressIsRowNoComine(string exp)
        {
            List<Mark> markList = GetMarkList(exp);
            if (markList == null)
                return false;
            bool result = true;
            foreach (Mark mark in markList)
            {
                if (mark.Type() == MarkType.ALGEBRA)
                {
                     if(!dictNoColNo.ContainsKey(mark.Value()))
                         result=false; 
                }
            }
            return result;
        }

        /// <summary>
        /// 获取运算值
        /// </summary>
        private List<string> GetOperationValue(MenuMode mode, string startText)
        {
            CalveTor.UI.Module.FilterManager.FilterForm.FilterSingleForm form = new CalveTor.UI.Module.FilterManager.FilterForm.FilterSingleForm(mode, startText);

            System.Windows.Forms.DialogResult result = form.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                return form.operationValueList;
            }
            else
                return null;
        }
        #endregion

    }
}
