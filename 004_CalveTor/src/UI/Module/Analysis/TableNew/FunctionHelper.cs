/*
 * Provides static helpers behind an indicator table view. They name and format indicator columns,
 * render the header as HTML, copy rows to the clipboard, export to a spreadsheet, save templates,
 * track column and row selection, and build a tree of block nodes. Data loading starts in
 * ExtractionDate: it resets the shared static id lists and dictionaries, sorts each non-frozen
 * column's indicator into them through MakeDiffenectIndicator and OperateCustomerRequest, then
 * sends batched ids to a caller-supplied RequestIndicatorDataHandler. These static collections
 * belong to the class, so calls that overlap share them, and Dispose empties them between passes.
 * Many of the UI actions catch any exception and log it instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.Data.Define;
using static CalveTor.Data.Define.CommonEnumerators;
using CalveTor.Data.DataCore;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.FilterManager.FilterForm;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Base;
using CalveTor.DataInterface;
using CalveTor.UI.Module.Parameter;
using System.Data;
using CalveTor.UI.Module.IndexMgr.form;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.UI.Module.Analysis.Statistics;
using EmCore;
using System.Web;
using EmAppBase;
using EmCore.Utils;
using CalveTor.Data.DataCore.Analysis.Entity;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

namespace CalveTor.UI.Module.Analysis.TableNew
{
    /// <summary>
    /// Every member is static and nothing is instantiated; the fields in the data-request region
    /// carry state from ExtractionDate into the helpers it calls.
    /// </summary>
    public class FunctionHelper
    {
        /// <summary>
        /// 获取指标名称
        /// </summary>
        public static string GetIndicatorName(IndicatorEntity indicator, Dictionary<string, string> indicatorUnitStringDict)
        {
            // Builds the display name from CategoryName plus the last colon-separated piece of the
            // unit text stored under the indicator's code. Example: a stored value "x:y:z" gives
            // CategoryName(z). A missing key, an empty stored value, or a value that splits into
            // no pieces leaves the bare CategoryName. A null indicator returns an empty string,
            // and the dictionary itself must not be null because ContainsKey is called on it.
            string unitStr = "";
            if (indicator == null) return unitStr;

            if (indicatorUnitStringDict.ContainsKey(indicator.IndicatorCode) && !string.IsNullOrEmpty(indicatorUnitStringDict[indicator.IndicatorCode]))
            {
                // RemoveEmptyEntries drops empty pieces, so a trailing colon as in "a:b:" still
                // yields "b" rather than an empty unit, while text made only of colons yields no
                // pieces and no unit.
                string[] strList = indicatorUnitStringDict[indicator.IndicatorCode].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (strList.Length > 0) unitStr = strList[strList.Length - 1];
            }

            return string.IsNullOrEmpty(unitStr) ? indicator.CategoryName : indicator.CategoryName + "(" + unitStr + ")";
        }

        /// <summary>
        /// 表头生成 HTML 代码片段
        /// </summary>
        public static string TableHeaderToHtml(TableChart table)
        {
            // Emits up to three header rows: outer groups from MergeMergeColumnList, inner groups
            // from MergeColumnList, and one cell per visible leaf column. The leaf row is written
            // only inside the inner-group branch, so a table with no MergeColumnList gets no leaf
            // row. The returned text starts with <table> and then holds the rows.
            StringBuilder sb = new StringBuilder();
            sb.Append("<table>");

            // Set when an outer totalling group is drawn with rowspan 2. Its cell then already
            // covers the inner group row, so the inner row must skip its own totalling cell to
            // keep the column count aligned.
            bool hasMergedMergeColumnList = false;

            //组合 行
            if (null != table.Property.MergeMergeColumnList)
            {
                sb.Append("<tr>");
                foreach (MergeColumn mcol in table.Property.MergeMergeColumnList)
                {
                    //span
                    int cellspan = 1;
                    // An outer group with a header spans the sum of MergeColumnCount over inner
                    // groups from StartColumnIndex up to but not including EndColumnIndex, and the
                    // sum stops at the end of MergeColumnList. Example: a range covering inner
                    // groups of 3 and 2 columns gives colspan 5. A group with an empty header
                    // keeps a span of 1, and an empty range gives 0.
                    if (!string.IsNullOrEmpty(mcol.Header))
                    {
                        cellspan = 0;
                        for (int i = mcol.StartColumnIndex; i < mcol.EndColumnIndex; i++)
                        {
                            if (i > table.Property.MergeColumnList.Count - 1) 
                            { break; }
                            cellspan = cellspan + table.Property.MergeColumnList[i].MergeColumnCount;
                        }
                    }

                    // The two totalling headers are compared as literal text. They take rowspan 2
                    // so that a single cell fills both group rows, and the flag tells the next row
                    // not to repeat them.
                    if (mcol.Header == "合计" || mcol.Header == "平均")//需要合并行
                    {
                        sb.AppendFormat("<td colspan='{0}' rowspan='2'>{1}</td>", cellspan, mcol.Header);
                        hasMergedMergeColumnList = true;
                    }
                    else
                    {
                        sb.AppendFormat("<td colspan='{0}'>{1}</td>", cellspan, mcol.Header);
                    }
                }
                sb.Append("</tr>");
            }

            //组 行
            if (null != table.Property.MergeColumnList)
            {
                sb.Append("<tr>");

                bool isMergeTotalColumnList = false;
                foreach (MergeColumn mcol in table.Property.MergeColumnList)
                {
                    //span
                    int cellspan = string.IsNullOrEmpty(mcol.Header) ? 1 : mcol.MergeColumnCount;

                    // Inner groups span their own MergeColumnCount, or 1 when the header is empty.
                    // A totalling inner group is skipped when an outer totalling cell already
                    // covers it. Otherwise it gets rowspan 2 and marks that its leaf totalling
                    // columns must be left out of the third row, because the tall cell stands in
                    // for them.
                    if (mcol.Header == "合计" || mcol.Header == "平均")//需要合并行
                    {
                        if (hasMergedMergeColumnList)
                        {
                            continue;
                        }
                        sb.AppendFormat("<td colspan='{0}' rowspan='2'>{1}</td>", cellspan, mcol.Header);
                        isMergeTotalColumnList = true;
                    }
                    else
                        sb.AppendFormat("<td colspan='{0}'>{1}</td>", cellspan, mcol.Header);
                }
                sb.Append("</tr>");


                // The leaf row writes each column header, skips zero-width columns, and, when an
                // inner totalling group spans down, also skips totalling columns whose OutId
                // contains a dot. These are the columns hidden beneath that tall cell.
                StringBuilder sbColumeHeader = new StringBuilder();
                sbColumeHeader.Append("<tr>");

                for (int columIndex = 0; columIndex < table.ColumnList.Count; columIndex++)
                {
                    CyviRa col = table.ColumnList[columIndex];
                    if (col.Width == 0)
                    { continue; }
                    //跳过组合里面有合计的情况
                    if (isMergeTotalColumnList && (col.Header == "合计" || col.Header == "平均") && col.OutId.Contains("."))
                    { continue; }
                    sbColumeHeader.Append("<td>" + col.Header + "</td>");
                }
                sbColumeHeader.Append("</tr>");

                sb.Append(sbColumeHeader.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// 获取指标格式
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public static string GetIndicatorFormat(IndicatorEntity indicator)
        {
            // Falls back to a numeric pattern with thousands separators and four decimals when the
            // indicator has no ShowFormatType or an empty one. Example: 1234.5 formats as
            // 1,234.5000. The indicator must not be null.
            string format = "#,##0.0000";
            if (indicator.ShowFormatType == null) return format;
            return string.IsNullOrEmpty(indicator.ShowFormatType.Value) ? format : indicator.ShowFormatType.Value;
        }

        /// <summary>
        /// 获取品种Id
        /// </summary>
        public static string GetIndicatorCategoryType(BrowserType type)
        {
            // Maps the browser type to the category id text passed on to indicator lookups. STOCK
            // is the only case that returns two ids joined by a pipe. New3Board, FinancialCompare
            // and any type not listed share the same single id, and Broker and
            // BrokerFinancialCompare also share one.
            string category = "";
            switch (type)
            {
                case BrowserType.STOCK:
                    category = "101|106";
                    break;
                case BrowserType.New3Board:
                case BrowserType.FinancialCompare:
                    category = "101";
                    break;
                case BrowserType.FUND://基金
                    category = "102";
                    break;
                case BrowserType.REITS://REITs
                    category = "0";
                    break;
                case BrowserType.BrokerageFinancial://行业数据-券商
                    category = "102002";
                    break;
                case BrowserType.SunshinePrivate://行业数据-阳光私募
                    category = "102003";
                    break;
                case BrowserType.InsuranceFinancial://行业数据-保险
                    category = "102004";
                    break;
                case BrowserType.BankFinancial://银行类
                    category = "102005";
                    break;
                case BrowserType.TrustFinancial:
                    category = "102006";
                    break;

                case BrowserType.BOND://债券
                    category = "103";
                    break;
                case BrowserType.FUTURE://期货
                    category = "104";
                    break;
                case BrowserType.INDEX://指数行情  指数
                    category = "105";
                    break;
                case BrowserType.Combination:
                    category = "115";
                    break;
                case BrowserType.Option:
                    category = "108";
                    break;
                case BrowserType.Block:
                    category = "107";
                    break;
                case BrowserType.BLOCKSEQUENCE:
                    category = "110";
                    break;
                case BrowserType.Broker:
                case BrowserType.BrokerFinancialCompare:
                    category = "116";
                    break;
                case BrowserType.Issuer://发行人
                    category = "117";
                    break;
                case BrowserType.FundManager://基金经理
                    category = "118";
                    break;
                case BrowserType.LocalDebt:
                    category = "119";
                    break;
                case BrowserType.Pensions:
                    category = "102011";
                    break;
                default:
                    category = "101";
                    break;

            }
            return category;
        }

        /// <summary>
        /// 更新列单位
        /// </summary>
        /// <param name="col"></param>
        public static void UpdateColumnUnit(CyviRa col)
        {
            // Only columns with parameters are touched. When the indicator's current UnitValue
            // differs from the column's, the column's unit is first saved in OldUnitValue and then
            // replaced. FiliterToDouble later uses that pair to rescale values the user typed
            // under the old unit.
            if (col.ParamContext == null || col.ParamContext.Count == 0)
                return;

            // Precondition: IndicatorId must resolve to an indicator, because UnitValue is read
            // from the lookup result directly.
            IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
            double unitValue = indicator.UnitValue;

            // Returning early when the units already match keeps OldUnitValue from being
            // overwritten with the current unit. That would turn the rescale factor into 1 and
            // lose the old unit.
            if (col.UnitValue == unitValue)
            {
                return;
            }
            col.OldUnitValue = col.UnitValue;
            col.UnitValue = unitValue;
        }

        /// <summary>
        /// 修改指标参数
        /// </summary>
        public static void ModifyIndicatorParamter(uint chartId, CyviRa col, Dictionary<int, IndicatorEntity> indicatorColNoDict, BrowserType browserType)
        {
            // A null column does nothing. Columns backed by a custom indicator go through
            // ModifySingleParamter for that column alone. Every other column opens the
            // multi-parameter editor with a map from each table column number to its indicator
            // CustomerId.
            if (col == null) return;
            if (col.IsCustomerIndicator)
            {
                ModifySingleParamter(chartId, col.ColumnNumber, indicatorColNoDict, browserType);
            }
            else
            {
                Dictionary<int, int> paramDict = new Dictionary<int, int>();

                // Reference info is built across all columns, with null in place of a single
                // focused indicator, whereas ModifySingleParamter passes the indicator being
                // edited.
                List<ReferenceParamInfo> lstRef =
                ReferenceIndicatorParamManager.ConvertToReferenceParamInfo(indicatorColNoDict, null);

                // Custom indicators are left out of the map, so the multi-parameter editor
                // receives only non-custom CustomerIds keyed by column number.
                foreach (int colNo in indicatorColNoDict.Keys)
                {
                    if (indicatorColNoDict[colNo].CustomIndicator != null) continue;
                    paramDict[colNo] = indicatorColNoDict[colNo].CustomerId;
                }
                ParameterManagerNew.Intance.ModifyMutiParamete(chartId,
                    paramDict, col.ColumnNumber,
                    ParameterManagerNew.ParamIn.Table, lstRef, browserType);
            }
        }

        /// <summary>
        /// 修改指标参数
        /// </summary>
        /// <param name="colNumber"></param>
        /// <param name="indicatorColNoDict"></param>
        public static void ModifySingleParamter(uint chartId, int colNumber, Dictionary<int, IndicatorEntity> indicatorColNoDict, BrowserType browserType)
        {
            // Returns quietly when the column number has no entry or a null entry, when the
            // parameter manager reports no parameter UI for the indicator, or when the indicator
            // is a reference whose target already exists among the columns. Only after all of
            // these checks does it open the single-parameter editor. Any exception is logged with
            // its stack trace, not rethrown.
            try
            {
                if (!indicatorColNoDict.ContainsKey(colNumber))
                    return;

                // The stopwatch starts before the checks and is handed to the editor, so any time
                // the editor measures includes the lookups done here.
                Stopwatch sw = Stopwatch.StartNew();

                IndicatorEntity indicator = indicatorColNoDict[colNumber];
                if (indicator == null)
                    return;

                bool isShow = false;
                if (ParameterManagerNew.Intance.IsShowParamUi(indicator))
                    isShow = true;
                if (!isShow)
                    return;

                List<ReferenceParamInfo> lstRef =
                ReferenceIndicatorParamManager.ConvertToReferenceParamInfo(indicatorColNoDict, indicator);

                //Note: 判断指标是否为引用指标，如果为引用指标并且被引用的指标已经存在，直接返回。
                bool isRefIndicator = ReferenceIndicatorParamManager.IsReferenceParam(indicator, indicatorColNoDict);
                if (isRefIndicator) return;

                // The final flag is true only for the INDEX browser type; the false before it is
                // passed as is for table use.
                ParameterManagerNew.Intance.ModifySingleParameter(chartId,
                    indicator, sw, ParameterManagerNew.ParamIn.Table, colNumber, false, lstRef, browserType == BrowserType.INDEX);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }

        #region 收藏

        /// <summary>
        ///处理数据操作
        /// </summary>
        /// <param name="browserMode"></param>
        /// <param name="tableChart"></param>
        /// <param name="isColect"></param>
        /// <param name="indicator"></param>
        public static void CollectIndicatorOperate(BrowserType browserMode, TableChart tableChart, bool isColect, IndicatorEntity indicator)
        {
            // Custom indicators cannot be collected or removed here. A null or custom indicator
            // returns before any change, so UpdateCollectIndicatorStatus is not reached either.
            if (indicator == null || indicator.CustomIndicator != null) return;
            //---------------------
            int nodeId = CollectIndicator.Intance.GetNodeId(browserMode, indicator.CategoryCode);
            string name = CollectIndicator.Intance.CollectIndicatorName(indicator);
            List<string> categoryCodelist = CollectIndicator.Intance.GetCollectIndicatorCodeList(browserMode);
            // Collecting an indicator whose code is already in the list changes nothing but the
            // column flags. Otherwise, when this mode already has collected items and the name is
            // taken under the node, ReName asks for another name; an empty result means the user
            // cancelled, and the method stops before saving.
            if (isColect)
            {
                if (!categoryCodelist.Contains(indicator.IndicatorCode))
                {
                    //判断指标是否重复
                    if (CollectIndicator.Intance.GetItemDict(browserMode, CollectIndicator.IndicatorType.CollectIndicator).ContainsKey(browserMode))
                    {
                        object data;
                        bool isExist = CollectIndicator.Intance.IsIndicatorExist(browserMode, nodeId, name, out data);
                        if (isExist)
                        {
                           name = ReName(browserMode, name, nodeId, true);
                        }
                    }
                    if (string.IsNullOrEmpty(name)) return;
                    CollectIndicator.Intance.CollectSystemIndicator(browserMode, name, indicator);

                    if (!categoryCodelist.Contains(indicator.IndicatorCode))
                        categoryCodelist.Add(indicator.IndicatorCode);
                }
            }
            else
            {
                // Removal deletes the entry by node id and name, with the numeric kind argument
                // passed as is, and then drops the code from the collected list.
                CollectIndicator.Intance.DeleteItem(browserMode,
                    2, nodeId.ToString() ?? "", name);

                if (categoryCodelist.Contains(indicator.IndicatorCode))
                    categoryCodelist.Remove(indicator.IndicatorCode);
            }

            // Both branches end by refreshing the collected flags on every column that shows this
            // indicator code.
            UpdateCollectIndicatorStatus(tableChart, isColect, new List<string>() { indicator.IndicatorCode });
        }
        /// <summary>
        /// 更新收藏状态
        /// </summary>
        /// <returns></returns>
        public static void UpdateCollectIndicatorStatus(TableChart tableChart, bool isCollected, List<string> indicatorCodeList)
        {
            // Walks every column except frozen ones and those tagged with RaRdExpress. It looks up
            // each column's indicator and, when the code is in the list, sets the collected flag
            // on both the column and its menu. The collect entry stays visible only while
            // collected, the filter entry follows IsHasFilter, and the edit entry is hidden.
            for (int i = 0; i < tableChart.ColumnList.Count; i++)
            {
                var cell = tableChart.ColumnList[i];
                if (cell.Frozen || cell.Tag is RaRdExpress) continue;

                // Precondition: each remaining column's IndicatorId must resolve, because
                // IndicatorCode is read from the result without a check.
                var indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(cell.IndicatorId, false);

                if (indicatorCodeList.Contains(indicator.IndicatorCode))
                {
                    cell.ColMenu.IsCollected = isCollected;
                    cell.ColMenu.IsCollectVisible = isCollected;
                    cell.IsCollected = isCollected;
                    cell.ColMenu.IsFilterVisible = cell.IsHasFilter;
                    cell.ColMenu.IsEditVisible = false;
                }
            }
        }

        /// <summary>
        /// 指标收藏重命名
        /// </summary>
        private static string ReName(BrowserType browserMode, string categoryName, int rootId, bool isRepeat = false)
        {
            // Shows a rename dialog filled with the current name, adding the duplicate warning
            // when isRepeat is set. OK with an unchanged name returns that name without a second
            // existence check. A new name that is also taken shows a message and recurses with
            // that name and the warning. Any result other than OK returns an empty string, which
            // the caller treats as a cancel.
            AddForm addForm = new AddForm("修改名称", categoryName, isRepeat ? "指标名称重复" : "");
            if (addForm.ShowDialog() == DialogResult.OK)
            {
                //上次修改后的名称一致
                if (categoryName == addForm.CatalogName)
                {
                    return addForm.CatalogName;
                }
                object data;
                bool isExist = CollectIndicator.Intance.IsIndicatorExist(browserMode,
                    rootId, addForm.CatalogName, out data);
                if (isExist)
                {
                    MessageHelper.MessageShow("提示", "收藏的指标名称重复，请修改！");
                    return ReName(browserMode, addForm.CatalogName, rootId, true);
                }
                else
                {
                    return addForm.CatalogName;
                }

            }
            return "";
        }
        #endregion

        /// <summary>
        /// 筛选时转换
        /// </summary>
        public static double FiliterToDouble(CyviRa col, object objValue, bool isUserUnit = false)
        {
            double value = double.MinValue;

            if (objValue != null && !string.IsNullOrEmpty(objValue.ToString()))
            {
                if (double.MinValue.ToString() != objValue.ToString())
                    value = Convert.ToDouble(objValue);
            }

            // With isUserUnit set and both units non-zero, a value is rescaled by OldUnitValue /
            // UnitValue. Example: 5 entered while OldUnitValue was 10000 and UnitValue is now 1
            // becomes 5 * 10000 / 1 = 50000. Missing values are never scaled, so MinValue still
            // marks them afterwards.
            if (col.UnitValue != 0 && col.OldUnitValue != 0 && value != double.MinValue && isUserUnit)
            {
                value = value * col.OldUnitValue / col.UnitValue;
            }

            return value;
        }

        #region 工具

        /// <summary>
        /// 是否为数字型指标
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public static bool IsDouble(IndicatorEntity indicator)
        {
            // Delegates to the DataType overload; the indicator must not be null.
            return IsDouble(indicator.IndDataType);
        }

        /// <summary>
        /// Counts integer, decimal and the ratio types as numeric, and also 日期差, 工作日天数 and 日历日天数.
        /// These three are what set it apart from IsNum.
        /// </summary>
        public static bool IsDouble(DataType dType)
        {
            switch (dType)
            {
                case (DataType.整数):
                case (DataType.小数):
                case (DataType.百分比):
                case (DataType.万分比):
                case (DataType.BP):
                case (DataType.PPM):
                case (DataType.PPB):
                case (DataType.日期差):
                case (DataType.工作日天数):
                case (DataType.日历日天数):
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same set as IsDouble minus 日期差, 工作日天数 and 日历日天数. So day counts and date differences
        /// count as double values but not as numbers here.
        /// </summary>
        public static bool IsNum(DataType dType)
        {
            switch (dType)
            {
                case DataType.整数:
                case DataType.百分比:
                case DataType.万分比:
                case DataType.小数:
                case DataType.BP:
                case DataType.PPM:
                case DataType.PPB:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Both 日期 and 日期格式YYYYMM count as dates. GetMenuMode also places 日期格式YYYYMM among its
        /// numerical types.
        /// </summary>
        public static bool IsDateTime(IndicatorEntity indicator)
        {
            return indicator.IndDataType == DataType.日期 || indicator.IndDataType == DataType.日期格式YYYYMM;
        }

        /// <summary>
        /// A column is operable when it is a tree, button-image-text or combo column. CtrlC copies
        /// only these columns.
        /// </summary>
        public static bool IsOperateCol(CyviRa col)
        {
            return col.ColumnType == ColumnMode.TreeColumn || col.ColumnType == ColumnMode.ButtonImageTextColumn || col.ColumnType == ColumnMode.ComboxColumn;
        }

        /// <summary>
        /// ctrl+c
        /// </summary>
        /// <param name="tableChart"></param>
        /// <param name="indicatorColNoDict"></param>
        /// <param name="blockDict"></param>
        /// <param name="nodeDict"></param>
        /// <param name="ColNoRaRdDataDict"></param>
        /// <param name="selfDict"></param>
        public static void CtrlC(BrowserType browserType, TableChart tableChart,
            Dictionary<int, IndicatorEntity> indicatorColNoDict,
            Dictionary<string, StockEntity> blockDict,
            Dictionary<string, Node> nodeDict,
            Dictionary<int, Dictionary<string, double>> ColNoRaRdDataDict, Dictionary<string, string> selfDict, string statisticsContext = "", string groupStatisticContext = "")
        {
            // Builds tab-separated text: a header line, one line per selected code, then optional
            // statistics blocks, and puts it on the clipboard. The clipboard is cleared first, so
            // a failure partway through leaves it empty. Such a failure is logged, not rethrown.
            try
            {
                Clipboard.Clear();
                StringBuilder sb = new StringBuilder();

                //ParamContext
                string propertyStr = "";
                // Header line: only operable columns with non-zero width appear. A column without
                // parameters contributes its header. A column with parameters contributes its
                // parameter strings joined with no separator, and one trailing newline is trimmed
                // before the tab. Frozen columns are kept in this line, while data lines replace
                // them with their own code and name prefix.
                for (int i = 0; i < tableChart.ColumnList.Count; i++)
                {
                    var col = tableChart.ColumnList[i];

                    if (!IsOperateCol(col) || col.Width == 0) continue;

                    if (col.ParamContext == null || col.ParamContext.Count == 0)
                    {
                        propertyStr += col.Header + "\t";
                        continue;
                    }


                    for (int k = 0; k < col.ParamContext.Count; k++)
                    {
                        propertyStr += col.ParamContext[k];
                    }

                    if (propertyStr.EndsWith("\n"))
                        propertyStr = propertyStr.Substring(0, propertyStr.Length - 1);

                    propertyStr += "\t";
                }
                sb.AppendLine(propertyStr);

                //Context
                if (null != tableChart.SelectedCodeList)
                {
                    // Each selected code gets one line. For Combination and Block the name and
                    // display code come from nodeDict; otherwise the name comes from blockDict and
                    // the code is printed as is. Block lines carry only the name. The code must be
                    // a key in the dictionary its mode reads, or the lookup throws and the whole
                    // copy is logged as failed.
                    foreach (var code in tableChart.SelectedCodeList)
                    {
                        string stockName = (browserType == BrowserType.Combination || browserType == BrowserType.Block) ? nodeDict[code].Text : blockDict[code].StockName;
                        string codeStr = (browserType == BrowserType.Combination || browserType == BrowserType.Block) ? nodeDict[code].Code : code;
                        string printStr = browserType == BrowserType.Block ? stockName + "\t" : codeStr + "\t" + stockName + "\t";
                        // realCode is the prefix for custom indicator value keys; ParseCode maps
                        // the row id according to the browser type.
                        string realCode = DataCore.CreateInstance().ParseCode(browserType, code, nodeDict, selfDict);

                        for (int colIndex = 0; colIndex < tableChart.ColumnList.Count; colIndex++)
                        {
                            var col = tableChart.ColumnList[colIndex];

                            if (col.Frozen || !IsOperateCol(col) || col.Width == 0) continue;

                            // RaRdExpress columns print the precomputed double for this code from
                            // ColNoRaRdDataDict. When there is no entry for the column or the
                            // code, nothing is written for that column.
                            if (col.Tag is RaRdExpress)
                            {
                                if (ColNoRaRdDataDict.ContainsKey(col.ColumnNumber))
                                {
                                    var dict = ColNoRaRdDataDict[col.ColumnNumber];

                                    if (dict.ContainsKey(code)) printStr = printStr + dict[code].ToString() + "\t";
                                }
                            }
                            else
                            {
                                // Every other column needs an entry in indicatorColNoDict for its
                                // column number. Custom indicators read their value under the key
                                // realCode followed by CustomerId: numeric types are formatted,
                                // and other types are fetched as strings. Non-custom indicators
                                // use the formatter that takes the code and the indicator.
                                IndicatorEntity indEntity = indicatorColNoDict[col.ColumnNumber];
                                if (indEntity.CustomIndicator != null)
                                {
                                    if (IsDouble(indEntity))
                                    {
                                        string key = realCode + indEntity.CustomerId;
                                        string outStr = "";

                                        double dVal = DataCore.CreateInstance().GetCustomerIndicatorValueByKey(browserType, key, false);

                                        if (indEntity.IndDataType == DataType.是否)
                                        {
                                            outStr = dVal == 1 ? "是" : "否";
                                        }
                                        else
                                        {
                                            // MinValue is the no-data marker and prints as --.
                                            if (dVal == double.MinValue)
                                            {
                                                outStr = "--";
                                            }
                                            else
                                            {
                                                // A UnitValue of 1 or 0 passes true for the percent
                                                // flag; any other unit value passes false.
                                                bool isShowPercent = col.UnitValue == 1 || col.UnitValue == 0;
                                                outStr = DataCore.CreateInstance().GetIndicatorFormatValue(browserType, indEntity.IndDataType, dVal, isShowPercent, true);
                                            }
                                        }

                                        printStr = printStr + outStr + "\t";
                                    }
                                    else
                                    {
                                        string key = realCode + indEntity.CustomerId;
                                        printStr = printStr + DataCore.CreateInstance().GetCustomerStringIndicatorValueKey(key) + "\t";
                                    }
                                }
                                else
                                    printStr = printStr + DataCore.CreateInstance().GetIndicatorFormatValue(browserType, realCode, indEntity) + "\t";
                            }
                        }
                        sb.AppendLine(printStr);
                    }
                }

                // Statistics blocks are separated from the rows by a line holding one tab. For
                // views other than Block, the statistics text gets a leading tab, which moves it
                // one cell right to match the extra code cell those lines carry.
                if (!string.IsNullOrEmpty(statisticsContext))
                {
                    if (sb.Length > 0) sb.AppendLine("\t");
                    if (browserType == BrowserType.Block)
                        sb.Append(statisticsContext);
                    else
                        sb.Append("\t" + statisticsContext);
                }

                if (!string.IsNullOrEmpty(groupStatisticContext))
                {
                    if (sb.Length > 0) sb.AppendLine("\t");
                    sb.Append(groupStatisticContext);
                }

                Clipboard.SetDataObject(sb.ToString());
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：复制 " + ex.Message + ex.StackTrace);
            }
        }
        public static List<string> GuidToCode(BrowserType browserType, List<string> cList, Dictionary<string, Node> nodeDict, Dictionary<string, string> selfDict, bool isRequest = true)
        {
            // Only Combination and Block hold node ids that need mapping; every other mode returns
            // the very list it was given. Ids that parse to an empty code are dropped, so the
            // result can be shorter than the input, and positions then no longer line up with the
            // input.
            if (browserType == BrowserType.Combination || browserType == BrowserType.Block)
            {
                List<string> conCodeList = new List<string>(cList.Count);

                foreach (var id in cList)
                {
                    string t = DataCore.CreateInstance().ParseCode(browserType, id, nodeDict, selfDict);
                    if (string.IsNullOrEmpty(t)) continue;

                    // For Combination with isRequest set, the node's Plevel is appended after a
                    // dash. Example: code X with Plevel 2 becomes X-2. Ids not present in nodeDict
                    // get no suffix.
                    if (browserType == BrowserType.Combination && nodeDict.ContainsKey(id) && isRequest)
                        t += "-" + nodeDict[id].Plevel;

                    conCodeList.Add(t);
                }
                return conCodeList;
            }
            else
                return cList;
        }

        public static Dictionary<string, string> ParseToCode(BrowserType browserType, List<string> cList,
            Dictionary<string, Node> nodeDict, Dictionary<string, string> selfDict)
        {
            // Maps each id in the list to its parsed code. A null list yields an empty map, and a
            // repeated id keeps the value from its last occurrence.
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (cList == null) return dict;

            foreach (var code in cList)
            {
                string t = DataCore.CreateInstance().ParseCode(browserType, code, nodeDict, selfDict);
                if (string.IsNullOrEmpty(code)) continue;
                dict[code] = t;
            }
            return dict;
        }

        public static void CtrlC(string context)
        {
            try
            {
                // Clearing comes before the empty check, so copying an empty string leaves the
                // clipboard empty rather than unchanged.
                Clipboard.Clear();

                if (string.IsNullOrEmpty(context))
                    return;
                Clipboard.SetDataObject(context);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：复制 " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 快捷键Quote
        /// </summary>
        /// <param name="tableChart"></param>
        /// <param name="blockDict"></param>
        public static void QuoteMarketTrend(TableChart tableChart,
            Dictionary<string, StockEntity> blockDict)
        {
            try
            {
                // Opens the quote trend for the first selected code. It also passes a pipe-joined
                // list of publish codes taken from a window of up to 500 codes around that code in
                // CodeList.
                if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return;
                string code = tableChart.SelectedCodeList[0];
                string codeStr = "";
                int curIndex = -1;

                for (int i = 0; i < tableChart.CodeList.Count; i++)
                {
                    var c = tableChart.CodeList[i];
                    if (c != code) continue;

                    curIndex = i;
                    break;
                }

                // A selected code that is not found in CodeList is treated as if it sat at index
                // 0.
                if (curIndex < 0) curIndex = 0;

                // The window reaches 250 codes each side and is shifted, not shrunk, at the edges.
                // Example with 1000 codes: a selection at 100 gives 0..500, and one at 900 first
                // gives 650..1150, which is capped to 1000 and moved back to 500..1000. With only
                // 300 codes the window is the whole list, 0..300.
                int fromIndex = curIndex - 250;
                int toIndex = curIndex + 250;

                if (fromIndex < 0)
                {
                    fromIndex = 0;
                    toIndex = fromIndex + 500;

                    if (toIndex > tableChart.CodeList.Count)
                        toIndex = tableChart.CodeList.Count;
                }

                if (toIndex > tableChart.CodeList.Count)
                {
                    toIndex = tableChart.CodeList.Count;
                    fromIndex = toIndex - 500;

                    if (fromIndex < 0)
                        fromIndex = 0;
                }

                for (int i = fromIndex; i < toIndex; i++)
                {
                    var c = tableChart.CodeList[i];
                    // Codes missing from blockDict are skipped, so the list can hold fewer entries
                    // than the window.
                    if (!blockDict.ContainsKey(c)) continue;

                    codeStr = string.IsNullOrEmpty(codeStr) ? blockDict[c].PublishCode.ToString() : codeStr + "|" + blockDict[c].PublishCode;
                }

                // The selected code itself must be in blockDict; otherwise nothing opens, even
                // though the list was already built.
                if (!blockDict.ContainsKey(code)) return;
                string name = blockDict[code].StockName;

                int publishCode = blockDict[code].PublishCode;
                int categoryCode = blockDict[code].CategoryCode;
                ExternalInterface.QuoteMarketTrend(categoryCode, publishCode, code, name, codeStr, false);

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        public static void QuoteMarketTrend(TableChart tableChart,
            Dictionary<string, Node> nodeDict)
        {
            try
            {
                // Node-based variant: resolves the first selected code to its node's OutId and
                // opens the trend with zero category and publish codes, an empty name and list,
                // and true for the last flag. Without a node for that code nothing opens.
                if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0 || nodeDict == null) return;
                string codeStr = "";

                foreach (var c in tableChart.CodeList)
                {
                    if (!nodeDict.ContainsKey(c)) continue;
                    codeStr = string.IsNullOrEmpty(codeStr) ? nodeDict[c].OutId ?? "" : codeStr + "|" + nodeDict[c].OutId;
                }

                string code = tableChart.SelectedCodeList[0];
                if (!nodeDict.ContainsKey(code)) return;
                code = nodeDict[code].OutId;

                ExternalInterface.QuoteMarketTrend(0, 0, code, "", "", true);

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        public static void DepthData(TableChart tableChart,
            Dictionary<string, StockEntity> blockDict)
        {
            try
            {
                // Opens depth data for the first selected code when blockDict knows it. When the
                // category code is 283 it also passes a title built from the stock name and a
                // fixed suffix; other categories use the single-argument call.
                if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return;
                string code = tableChart.SelectedCodeList[0];

                if (!blockDict.ContainsKey(code)) return;

                if (blockDict[code].CategoryCode == 283)
                {
                    ExternalInterface.DepthData(code, blockDict[code].StockName + "-深度资料");
                }
                else
                {
                    ExternalInterface.DepthData(code);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Cached base address for IssuerWebUrl, fetched by key on first use and reused after that.
        /// An empty result is fetched again on the next call.
        /// </summary>
        static string urlNewF9;
        //更改发行人页面，跳转独立网页
        public static void IssuerWebUrl(TableChart tableChart,
            Dictionary<string, StockEntity> blockDict)
        {
            try
            {
                // Looks up a display name for the first selected code, passed wrapped in double
                // quotes, and opens a page whose address is the cached base plus a fixed path with
                // the URL-encoded name. Nothing opens when the code is not in blockDict or the
                // name comes back empty.
                if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return;
                string code = tableChart.SelectedCodeList[0];

                if (!blockDict.ContainsKey(code)) return;

                if (string.IsNullOrEmpty(urlNewF9))
                {
                    urlNewF9 = EmHost.PublicInterfaceForModel.GetUrlFromUrlServerList("CW2ZHTTP");
                }

                string name = BondsInDataCore.CreateInstance().GetNameByCode("\"" + code + "\"");
                string urlFormate = urlNewF9 + "/wq/emct/index2.html#/issuerSearch?skin=1&orgName={0}";

                if (!string.IsNullOrEmpty(name))
                {
                    ServiceHelper.GetService<IApp>().OpenPage(name, string.Format(urlFormate, HttpUtility.UrlEncode(name)), false);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// QuoteOrDepth
        /// </summary>
        public static bool QuoteOrDepth(Keys key, TableChart tableChart,
                    Dictionary<string, StockEntity> blockDict, BrowserType bType, Dictionary<string, Node> nodeDict)
        {
            // Returns true for F5 and F9 and false for every other key, Enter included. F5 picks
            // the node-based trend for Combination and the blockDict one otherwise. F9 opens depth
            // data for every mode except Pensions, yet it still returns true for Pensions.
            switch (key)
            {
                case Keys.F5:
                    if (bType == BrowserType.Combination)
                        QuoteMarketTrend(tableChart, nodeDict);
                    else
                        QuoteMarketTrend(tableChart, blockDict);
                    return true;
                case Keys.F9:
                    if (bType != BrowserType.Pensions)
                        DepthData(tableChart, blockDict);
                    return true;
                case Keys.Enter:
                    break;
            }
            return false;
        }


        /// <summary>
        /// 显示指标备注
        /// </summary>
        public static void ShowIndicatorDesc(IndicatorEntity indicator, Control pCon)
        {
            // Shows nothing for a null or empty description, or for one exactly equal to the blank
            // layout of four bracketed headings separated by empty lines.
            if (null == indicator.IndicatorDesc || indicator.IndicatorDesc.Length <= 0) return;
            if (indicator.IndicatorDesc == "【释义】\r\n\r\n【算法】\r\n\r\n【参数】\r\n\r\n【来源】") return;
            MessageHelper.ShowDes(indicator.CategoryName, indicator.IndicatorDesc, pCon);
        }

        /// <summary>
        /// 自选股操作
        /// </summary>
        public static void SaveBlock(List<string> codeList)
        {
            // Opens the add-block dialog modally, with the given codes preloaded into it.
            var dialog = new EmBlockMag.BlockDetails.AddBlockForm();
            dialog.LstAddCodes = codeList;
            ((EMBaseForm)dialog).ShowDialog();
        }
        public static List<string> AllEliminate(bool isAllEdiminate, List<string> codeList, List<string> checkedCodeList)
        {
            // Always returns a new list. With isAllEdiminate set it copies every code; otherwise
            // it keeps the codes not in checkedCodeList, in their original order. Example: codes
            // A, B and C with B checked give A and C.
            List<string> cList = new List<string>(10);

            if (isAllEdiminate)
            {
                cList.AddRange(codeList);
                return cList;
            }

            foreach (var code in codeList)
            {
                if (checkedCodeList.Contains(code)) continue;
                cList.Add(code);
            }
            return cList;
        }

        /// <summary>
        /// 快捷剔除
        /// </summary>
        public static void Eliminate(TableChart tableChart, bool isUp, List<string> codeList, List<string> checkedCodeList)
        {
            // Unchecks codes from one end of codeList up to, but not including, the first selected
            // code it meets. isUp walks from the top and otherwise the walk starts at the bottom.
            // Example: codes A, B, C and D, all checked, with C selected: isUp unchecks A and B,
            // and the other direction unchecks D. With nothing selected the whole list is
            // unchecked. SelectedCodeList must not be null.
            if (isUp)
            {
                for (int i = 0; i < codeList.Count; i++)
                {
                    var code = codeList[i];
                    if (tableChart.SelectedCodeList.Contains(code))
                    {
                        break;
                    }
                    if (checkedCodeList.Contains(code)) checkedCodeList.Remove(code);
                }
            }
            else
            {
                for (int i = codeList.Count - 1; i >= 0; i--)
                {
                    var code = codeList[i];
                    if (tableChart.SelectedCodeList.Contains(code))
                    {
                        break;
                    }
                    if (checkedCodeList.Contains(code)) checkedCodeList.Remove(code);
                }
            }
        }
        #endregion
        #region 导出
        /// <summary>
        /// 导出excel
        /// </summary>
        /// <param name="browserMode"></param>
        /// <param name="tableChart"></param>
        /// <param name="isExportExcelFuntion">是否为导出按钮为true,表格右键导出为false</param>
        /// <param name="stockCodeList"></param>
        public static void ExportToExcel(BrowserType browserMode, TableChart tableChart, bool isExportExcelFuntion, List<string> stockCodeList, List<string> nameList,
            string curSheetTitle, StatisticsChart statisticsChart,
            Dictionary<int, Dictionary<string, double>> colNoRaRdDataDict, Dictionary<string, Node> nodeDict, Dictionary<string, string> selfDict, Dictionary<string, StockEntity> stockEntityDict, List<string> comCodeList = null)
        {
            try
            {
                // Builds a DataTable with two leading key columns plus one string column per
                // non-frozen table column. It also fills display headers for those columns and,
                // for the right-click export, gathers RaRdExpress values. It then passes
                // everything to one of two DataCore export routines. Any exception is logged.
                DataTable dataTable = new DataTable();

                if (browserMode == BrowserType.Combination)
                {
                    // The two key column names depend on the mode: Combination uses the 组合/账户 pair
                    // and every other mode uses the 股票 pair.
                    dataTable.Columns.Add("组合/账户代码", typeof(string));
                    dataTable.Columns.Add("组合/账户名称", typeof(string));
                }
                else
                {
                    dataTable.Columns.Add("股票代码", typeof(string));
                    dataTable.Columns.Add("股票名称", typeof(string));
                }

                int colCount = tableChart.ColumnList.Count;

                List<int> rardColNoList = new List<int>(colCount);
                //列编号-列关键字
                Dictionary<int, string> rardDict = new Dictionary<int, string>();
                Dictionary<string, Dictionary<string, double>> rardDataDcit = new Dictionary<string, Dictionary<string, double>>();
                Dictionary<string, string> cNameDict = new Dictionary<string, string>();
                Dictionary<string, string> cNameNoIndDict = new Dictionary<string, string>();

                for (int i = 0; i < colCount; i++)
                {
                    CyviRa col = tableChart.ColumnList[i];

                    if (col.Frozen)
                    {
                        continue;
                    }

                    // The column key is IndicatorId_ColumnNumber, for example 1234_7. The column
                    // number keeps two columns of the same indicator apart in both the DataTable
                    // and the name maps.
                    string key = col.IndicatorId.ToString() + "_" + col.ColumnNumber.ToString();
                    string header = col.Header;
                    string unitStr = "";

                    //带参数指标的一些操作
                    string paramNameStr = "";
                    bool isShowPramName = tableChart.Property.IsShowParamterName;

                    // For columns with parameters that are not calculated, the parameter strings
                    // shape the header, and a string equal to the header is skipped. With
                    // IsShowParamterName on, each string becomes its own line. With it off, a
                    // string containing 单位 supplies a unit suffix, and other strings keep only the
                    // text after their first ] bracket.
                    if (col.ParamContext != null && col.ParamContext.Count > 0 && !col.IsCalculateIndicator)
                    {
                        for (int r = 0; r < col.ParamContext.Count; r++)
                        {
                            string paramName = col.ParamContext[r];

                            if (paramName == header) continue;

                            if (paramName.Contains("单位"))
                            {
                                if (isShowPramName)
                                {
                                    if (!string.IsNullOrEmpty(paramNameStr))
                                        paramNameStr += "\r\n";

                                    paramNameStr += paramName;
                                }
                                else
                                {
                                    // Example: "[x]y" splits at ] into "[x" and "y", so unitStr
                                    // becomes y. A string with no ] leaves the unit unchanged, and
                                    // a later unit string overwrites an earlier one.
                                    string[] strList = paramName.Split(new char[] { ']' });
                                    if (strList.Length > 1)
                                        unitStr = strList[1];
                                }
                            }
                            else
                            {
                                if (isShowPramName)
                                {
                                    if (!string.IsNullOrEmpty(paramNameStr))
                                        paramNameStr += "\r\n";

                                    string paramNameTemp = paramName;
                                    // When names are shown, a string containing 最新 is cut at its
                                    // first ( so the bracketed tail is dropped. Example: "最新(x)"
                                    // keeps "最新".
                                    if (paramNameTemp.Contains("最新"))
                                    {
                                        string[] nameTemp = paramName.Split(new char[] { '(' }, StringSplitOptions.RemoveEmptyEntries);
                                        paramNameTemp = nameTemp[0];
                                    }

                                    paramNameStr += paramNameTemp;
                                }
                                else
                                {
                                    string[] strList = paramName.Split(new char[] { ']' });

                                    if (!string.IsNullOrEmpty(paramNameStr))
                                        paramNameStr += "\r\n";

                                    // Removes the bracket prefix by replacing the first piece plus
                                    // ] everywhere it occurs. A string with no ] has no match and
                                    // stays whole.
                                    string strTemp = paramName.Replace(strList[0] + "]", "");

                                    // This 最新 trimming applies only on the export-button path; the
                                    // right-click export keeps the bracketed tail. The
                                    // non-short-circuit & evaluates both bool operands, which
                                    // gives the same result here.
                                    if (strTemp.Contains("最新") & isExportExcelFuntion)
                                    {
                                        string[] nameTemp = strTemp.Split(new char[] { '(' }, StringSplitOptions.RemoveEmptyEntries);
                                        strTemp = nameTemp[0];
                                    }

                                    paramNameStr += strTemp;
                                }
                            }
                        }

                        // Name mode puts the parameter lines under the header. Otherwise a found
                        // unit goes in parentheses after the header, for example Header(y),
                        // followed by the remaining parameter lines.
                        if (isShowPramName)
                        {
                            header = col.Header + "\r\n" + paramNameStr;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(unitStr))
                            {
                                header = col.Header + "\r\n" + paramNameStr;
                            }
                            else
                            {
                                header = col.Header + "(" + unitStr + ")" + "\r\n" + paramNameStr;
                            }
                        }
                    }

                    // RaRdExpress columns are entered in rardColNoList, rardDict and the two name
                    // maps only for the right-click export, where their values are read from
                    // colNoRaRdDataDict. Both paths still add a DataTable column for them.
                    if (col.Tag is RaRdExpress)
                    {
                        //排名列
                        if (!isExportExcelFuntion)
                        {
                            cNameDict[key] = col.Header;
                            rardColNoList.Add(i);
                            rardDict[i] = key;
                            cNameNoIndDict[key] = col.Header;
                        }

                        dataTable.Columns.Add(key, typeof(string));
                    }
                    else
                    {
                        // Other columns use the bare header when parameters are hidden or the
                        // column is calculated, and the decorated header built above otherwise.
                        if (tableChart.Property.IsHideParamter || col.IsCalculateIndicator)
                            cNameDict[key] = col.Header;
                        else
                        {
                            cNameDict[key] = header;
                        }
                        dataTable.Columns.Add(key, typeof(string));
                    }

                }

                //统计行也需要导出
                if (statisticsChart != null && statisticsChart.Visible)
                    statisticsChart.EmTableRowToDataRow(dataTable);

                // Combination and Block export by comCodeList, and other views by stockCodeList.
                // Only the right-click export gathers rank values, and a code with no value in
                // colNoRaRdDataDict for a rank column is skipped for that column.
                foreach (string code in (browserMode == BrowserType.Combination || browserMode == BrowserType.Block) ? comCodeList : stockCodeList)
                {
                    // The export button skips this gathering entirely, so rardDataDcit stays empty
                    // on that path.
                    if (isExportExcelFuntion) continue;
                    rardColNoList.ForEach(t =>
                    {
                        // rardColNoList holds positions in ColumnList, so the column number is
                        // read back to index colNoRaRdDataDict. For each key only the first value
                        // seen per code is kept.
                        int colNo = tableChart.ColumnList[t].ColumnNumber;
                        if (colNoRaRdDataDict != null && colNoRaRdDataDict.ContainsKey(colNo) && colNoRaRdDataDict[colNo].ContainsKey(code))
                        {
                            if (rardDataDcit.ContainsKey(rardDict[t]))
                            {
                                if (!rardDataDcit[rardDict[t]].ContainsKey(code))
                                    rardDataDcit[rardDict[t]][code] = colNoRaRdDataDict[colNo][code];
                            }
                            else
                            {
                                Dictionary<string, double> dic = new Dictionary<string, double>();
                                dic[code] = colNoRaRdDataDict[colNo][code];
                                rardDataDcit[rardDict[t]] = dic;
                            }
                        }
                    });
                }

                // The sheet name is the title with every * and / removed when it contains a *. A
                // title with / but no * keeps it. The export-button path calls
                // ExportExcelForEM_CSS, and the right-click path calls ExportDataToExcel with the
                // gathered values and comCodeList.
                string sheetName = curSheetTitle;

                if (sheetName.Contains("*"))
                    sheetName = sheetName.Replace("*", "").Replace("/", "");

                /***新导出功能***/
                if (isExportExcelFuntion)
                    DataCore.CreateInstance().ExportExcelForEM_CSS(stockCodeList, nameList, cNameDict, dataTable, sheetName + ".xls", browserMode, nodeDict, selfDict, tableChart.IsHideParamter, tableChart.IsShowParamterName, stockEntityDict);
                else
                    DataCore.CreateInstance().ExportDataToExcel(stockCodeList, nameList, cNameDict, dataTable, null, sheetName + ".xls", nodeDict, selfDict, stockEntityDict, browserMode, rardDataDcit, cNameNoIndDict, comCodeList);

                //清除
                nameList = null;
                rardColNoList = null;
                rardDataDcit = null;
                rardDict = null;
                cNameDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("导出Excel:" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 选中
        /// <summary>
        /// Shared, mutable default column threshold read by FirstVisibleCellIndex; it is public and
        /// static, so changing it affects every caller.
        /// </summary>
        public static int ColumnCount = 16;//默认列数
        /// <summary>
        /// 的第一个可见单元格的位置
        /// </summary>
        /// <param name="firstColIndex">第一个显示列</param>
        /// <param name="lastColIndex">最后一个显示列</param>
        /// <param name="frozenColumnCount">冻结列数</param>
        /// <returns></returns>
        public static int FirstVisibleCellIndex(int firstColIndex, int lastColIndex, int frozenColumnCount)
        {
            // When the last shown column is below ColumnCount, the base is firstColIndex - 1.
            // Otherwise it is frozenColumnCount, or one less when the visible span plus the frozen
            // count reaches ColumnCount - 1. Example with ColumnCount 16 and 2 frozen: first 3 and
            // last 10 give 2. First 10 and last 20 give 12, below 15, so 2. First 3 and last 20
            // give 19, so 1.
            if (lastColIndex < ColumnCount)
            {
                return firstColIndex - 1;
            }
            else
            {
                if ((lastColIndex - firstColIndex + frozenColumnCount) < ColumnCount - 1)
                {
                    return frozenColumnCount;
                }
                else
                {
                    return frozenColumnCount - 1;
                }
            }
        }

        /// <summary>
        /// 重绘表头颜色，使被点中的列更加醒目
        /// </summary>
        /// <param name="firstColIndex">第一个显示列</param>
        /// <param name="lastColIndex">最后一个显示列</param>
        /// <param name="frozenColumnCount">冻结列数</param>
        /// <param name="colIndex">列的下标</param>
        /// <returns></returns>
        public static int GetCellIndex(int firstColIndex, int lastColIndex, int frozenColumnCount, int colIndex)
        {
            // Starts from that base and adds one for each column from firstColIndex through
            // colIndex, so colIndex equal to firstColIndex gives base + 1. A colIndex outside the
            // range lets the loop run to lastColIndex. Example: base 2, first 3 and colIndex 5
            // give 2 + 3 = 5.
            int index = FirstVisibleCellIndex(firstColIndex, lastColIndex, frozenColumnCount);

            for (int i = firstColIndex; i <= lastColIndex; i++)
            {
                index++;

                if (i == colIndex)
                {
                    break;
                }
            }

            return index;
        }
        /// <summary>
        /// 选中的列
        /// </summary>
        /// <param name="tableChart"></param>
        public static void SelectedColumn(TableChart tableChart, int curColIndex)
        {
            // Reads the live modifier state. Ctrl alone toggles one column, Shift alone extends a
            // range from SelctedColumnIndex, and anything else, Ctrl+Shift included, resets to a
            // single column. SelectedColumnList and SelectedColumnIndexList are updated together,
            // and SetColumnMenu repaints the menu of each changed column.
            switch (Control.ModifierKeys)
            {
                case Keys.Control://ctrl
                    if (curColIndex > -1 && tableChart.Property.IsMultiSelectColumn)
                    {
                        var col = tableChart.ColumnList[curColIndex];

                        // Ctrl on the anchor column flips it only while more than one column is
                        // selected, so Ctrl cannot deselect the last selected column. Both lists
                        // then follow the column's new state.
                        if (tableChart.Property.SelctedColumnIndex == curColIndex)
                        {
                            if (tableChart.Property.SelectedColumnList.Count > 1)
                                col.Selected = !col.Selected;

                            FunctionHelper.SetColumnMenu(col, tableChart.Property, tableChart.Style, col.Selected);

                            if (col.Selected)
                            {
                                if (!tableChart.Property.SelectedColumnList.Contains(col))
                                    tableChart.Property.SelectedColumnList.Add(col);
                                if (!tableChart.Property.SelectedColumnIndexList.Contains(curColIndex))
                                    tableChart.Property.SelectedColumnIndexList.Add(curColIndex);
                            }
                            else
                            {
                                if (col.IsMouseDown) col.IsMouseDown = false;
                                tableChart.Property.SelectedColumnList.Remove(col);
                                tableChart.Property.SelectedColumnIndexList.Remove(curColIndex);
                            }
                        }
                        else
                        {
                            // Ctrl on any other column toggles its membership in both lists and
                            // its Selected flag. The anchor SelctedColumnIndex does not move.
                            if (tableChart.Property.SelectedColumnList.Contains(col))
                            {
                                if (col.IsMouseDown) col.IsMouseDown = false;
                                col.Selected = false;
                                tableChart.Property.SelectedColumnList.Remove(col);
                            }
                            else
                            {
                                col.Selected = true;
                                tableChart.Property.SelectedColumnList.Add(col);
                            }

                            FunctionHelper.SetColumnMenu(col, tableChart.Property, tableChart.Style, col.Selected);

                            if (tableChart.Property.SelectedColumnIndexList.Contains(curColIndex))
                                tableChart.Property.SelectedColumnIndexList.Remove(curColIndex);
                            else
                                tableChart.Property.SelectedColumnIndexList.Add(curColIndex);
                        }
                    }
                    break;
                case Keys.Shift://shift
                    // Shift needs an anchor above -1 and selects every column between the anchor
                    // and the click, both ends included, in either direction. Columns already
                    // selected are skipped and nothing is deselected. Example: anchor 5 and a
                    // click on 2 select 2 through 5.
                    if (curColIndex > -1 && tableChart.Property.SelctedColumnIndex > -1 && tableChart.Property.IsMultiSelectColumn)
                    {
                        int from, to;
                        if (tableChart.Property.SelctedColumnIndex > curColIndex)
                        {
                            from = curColIndex;
                            to = tableChart.Property.SelctedColumnIndex;
                        }
                        else
                        {
                            from = tableChart.Property.SelctedColumnIndex;
                            to = curColIndex;
                        }

                        for (int i = from; i <= to; i++)
                        {
                            var col = tableChart.ColumnList[i];
                            if (col.Selected) continue;

                            col.Selected = true;
                            if (!tableChart.Property.SelectedColumnList.Contains(col))
                                tableChart.Property.SelectedColumnList.Add(col);
                            if (!tableChart.Property.SelectedColumnIndexList.Contains(i))
                                tableChart.Property.SelectedColumnIndexList.Add(i);
                            FunctionHelper.SetColumnMenu(col, tableChart.Property, tableChart.Style, col.Selected);

                        }
                    }
                    break;
                default://单独选择一列
                    // A plain click clears every selected column and repaints its menu, then
                    // selects the clicked column and makes it the anchor. The clicked column is
                    // selected only for an index above 0; index 0 or -1 just clears.
                    if (tableChart.Property.SelectedColumnList != null)
                    {
                        tableChart.Property.SelectedColumnList.ForEach(t =>
                        {
                            t.Selected = false;
                            FunctionHelper.SetColumnMenu(t, tableChart.Property, tableChart.Style, false);
                        });
                        tableChart.Property.SelectedColumnList.Clear();
                    }

                    tableChart.Property.SelectedColumnIndexList.Clear();
                    if (curColIndex > 0)
                    {
                        tableChart.Property.SelectedColumn = tableChart.ColumnList[curColIndex];
                        tableChart.Property.SelectedColumn.Selected = true;
                        tableChart.Property.SelctedColumnIndex = curColIndex;
                        FunctionHelper.SetColumnMenu(tableChart.Property.SelectedColumn, tableChart.Property, tableChart.Style, tableChart.Property.SelectedColumn.Selected);
                    }
                    break;

            }
        }

        /// <summary>
        /// 选择行
        /// </summary>
        /// <param name="tableChart"></param>
        public static void SelectedRow(TableChart tableChart, int curRowIndex, ref List<string> selectedCodeList, List<string> allCodeList, int rowIndex)
        {
            // The row's code is read from its second cell, so every row needs at least two cells.
            // Only the contents of selectedCodeList change; the ref parameter is never reassigned
            // here.
            if (curRowIndex < 0) return;

            GarmeRia row = tableChart.RowList[curRowIndex];
            string curCode = row.CellList[1].CellValue;

            switch (Control.ModifierKeys)
            {
                case Keys.Control://ctrl
                    if (tableChart.Property.IsMultiSelectRows)
                    {
                        // With Ctrl, a code is toggled once two or more codes are selected. With
                        // zero or one selected it is only added, so Ctrl cannot remove the only
                        // selected row.
                        if (selectedCodeList.Count > 1)
                        {
                            if (selectedCodeList.Contains(curCode))
                                selectedCodeList.Remove(curCode);
                            else
                                selectedCodeList.Add(curCode);
                        }
                        else
                        {
                            if (!selectedCodeList.Contains(curCode))
                                selectedCodeList.Add(curCode);
                        }
                    }
                    break;
                case Keys.Shift://shift
                    if (tableChart.Property.IsMultiSelectRows)
                    {
                        int from = -1;
                        int to = rowIndex;
                        // A Shift selection is anchored at the first code that was selected, and
                        // it covers the anchor's position in allCodeList through rowIndex,
                        // including both ends. With nothing selected, the clicked code is the
                        // anchor. If the anchor is not found, the selection is left cleared.
                        string tempCode = selectedCodeList.Count > 0 ? selectedCodeList[0] : curCode;
                        // The list is cleared before the anchor search, so a missing anchor leaves
                        // no selection at all.
                        selectedCodeList.Clear();
                        for (int i = 0; i < allCodeList.Count; i++)
                        {
                            if (tempCode != allCodeList[i]) continue;
                            from = i;
                            break;
                        }

                        if (from < 0) return;
                        // Swapping lets the range work when rowIndex lies above the anchor.
                        // Example: anchor at 8 and rowIndex 3 select positions 3 through 8.
                        if (from > to)
                        {
                            int t = from;
                            from = to;
                            to = t;
                        }

                        for (int j = from; j <= to; j++)
                        {
                            if (!selectedCodeList.Contains(allCodeList[j]))
                                selectedCodeList.Add(allCodeList[j]);
                        }
                    }
                    break;
                default://只选择了一个股票
                    // A plain click makes the clicked code the only selection.
                    selectedCodeList.Clear();
                    selectedCodeList.Add(curCode);
                    break;

            }
        }
        #endregion

        #region 模板保存

        /// <summary>
        /// 保存模板
        /// </summary>
        public static string SaveTemplate(BrowserType browserMode, string tempName, TableChart tableChart, StockFilterHelper stockFilterHelper, List<string> categoryCodeList, List<string> delStockCodeList, Dictionary<string, StockEntity> addStockCodeDict, Dictionary<string, string> combinaAndTypeDict, RankFilter rankFilter,
            List<int> quoteColNoList, GroupStatisEntity groupStatisEntity, Dictionary<string, List<IndicatorEntity>> innerCodeIndList, Dictionary<string, List<StockEntity>> historyDict, List<string> checkedCodeList, List<string> checkedBondCodeList, string curPageId, bool isIntersection, object macroShapeInfo, List<string> blockNameList)
        {
            // Asks for a name and description, collects the table layout, then either overwrites
            // an existing template of that name after confirmation or creates a new one. Both
            // paths serialize the data file, upload the template and return its id. An empty
            // result means the user cancelled or the save failed.
            string guid = "";
            try
            {
                UpDownFile.Intance.ShowUserDataTipForm(); //增加上传的进度提示窗口.

                object t = null;
                // This first existence check only fills in the description from a template already
                // saved under the passed name.
                CollectIndicator.Intance.IsTemplateExist(browserMode, tempName, out t, "4");
                SaveModelForm saveModelForm = new SaveModelForm();
                saveModelForm.ModelName = tempName;

                if (t != null)
                {
                    Template template = t as Template;
                    saveModelForm.ModelDes = template.ModelDes;
                }

                if (saveModelForm.ShowDialog() != DialogResult.OK)
                    return guid;

                string templateName = saveModelForm.ModelName;
                string templateDes = saveModelForm.ModelDes;
                List<IndicatorEntity> headerIndList = new List<IndicatorEntity>();
                TemplateSortInfo sortInfo = new TemplateSortInfo();
                Dictionary<int, int> colNoWidthDict = new Dictionary<int, int>();
                List<RaRdExpress> rardExpressList = new List<RaRdExpress>();

                // Frozen columns only record sort state, with a null indicator. RaRdExpress
                // columns are gathered for the rank filter. For every other column, FilterKey on
                // the looked-up indicator is set to the column number and the width is stored by
                // column number. When several columns are sorted, the last one seen wins.
                for (int i = 0; i < tableChart.ColumnList.Count; i++)
                {
                    CyviRa col = tableChart.ColumnList[i];
                    if (col.Frozen)
                    {
                        if (col.IsSort)
                        {
                            sortInfo.IsFroze = true;
                            sortInfo.Indicator = null;
                            sortInfo.ColIndex = i;
                            sortInfo.IsAsc = col.IsAsc;
                        }
                        continue;
                    }

                    if (col.Tag is RaRdExpress)
                    {
                        RaRdExpress rardExpress = col.Tag as RaRdExpress;
                        rardExpressList.Add(rardExpress);

                        continue;
                    }

                    IndicatorEntity ind = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
                    ind.FilterKey = col.ColumnNumber;

                    colNoWidthDict[col.ColumnNumber] = col.Width;

                    if (col.IsSort)
                    {
                        sortInfo.IsFroze = false;
                        sortInfo.Indicator = ind;
                        sortInfo.ColIndex = i;
                        sortInfo.IsAsc = col.IsAsc;
                    }
                    headerIndList.Add(ind);
                }

                // The rank filter's list is replaced, not merged, with the RaRdExpress entries
                // found in this table.
                rankFilter.RaRdList = rardExpressList;

                // The second check uses the name returned by the dialog, which may differ from
                // tempName.
                if (CollectIndicator.Intance.IsTemplateExist(browserMode, templateName, out t, "4"))
                {
                    DialogResult dr = MessageHelper.MessageShow("提示", "该模板名称已经存在，是否覆盖！", Controls.ButtonControlExChart.ButtonType.OKANDCANCEL);
                    if (dr != DialogResult.OK) return guid;

                    Template template = t as Template;
                    sortInfo.TemplateName = template.Name;
                    template.ModelDes = templateDes;
                    // Overwriting keeps the template's Id, Name and DataFile. OldCodeFile is
                    // cleared and IsNew is set before UpdateTemplate and serialization, and
                    // UpdateTime is refreshed.
                    template.OldCodeFile = "";
                    template.IsNew = true;
                    template.IsFromStockFilter = false;
                    template.UpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    CollectIndicator.Intance.UpdateTemplate(browserMode, template);
                    SerializeFormatHelper.SaveUserModuleData(headerIndList, template.DataFile, categoryCodeList, delStockCodeList,
                        addStockCodeDict, stockFilterHelper, sortInfo, browserMode, combinaAndTypeDict, colNoWidthDict, rankFilter, groupStatisEntity, innerCodeIndList, historyDict, checkedCodeList, checkedBondCodeList, curPageId, isIntersection, blockNameList, 0);

                    // LocalDebt templates also store macro shape data. An older template without a
                    // macro file name first gets a new GUID-based name with the macro suffix.
                    if (browserMode == BrowserType.LocalDebt)
                    {
                        if (string.IsNullOrEmpty(template.MacroDataFile))
                            template.MacroDataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_MAC;
                        SerializeFormatHelper.SaveUseModuleMacroData(template.MacroDataFile, macroShapeInfo);
                    }

                    UpDownFile.Intance.UpLoadTemplateSingle(template);
                    guid = template.Id;
                    LogUtility.LogTableMessage("数据中心：保存模板：" + template.Name + "--" + template.DataFile + " " + browserMode.ToString());

                    // These views skip the dynamic stock-pick offer and return the template id.
                    // The branch for a new template does the same.
                    if (browserMode == BrowserType.Block || browserMode == BrowserType.Combination ||
                        browserMode == BrowserType.Broker || browserMode == BrowserType.Issuer || browserMode == BrowserType.FundManager || browserMode == BrowserType.LocalDebt)
                    {
                        MessageHelper.MessageShow("提示", "保存成功！");
                        return guid;
                    }
                    // For the remaining views, an existing dynamic stock-pick entry is updated
                    // after the success message. Without one, the user is offered to create it.
                    bool hasDynStock = FilterExpress.Intance.ExistDynamicStock(template.Id);

                    if (hasDynStock)
                    {
                        MessageHelper.MessageShow("提示", "保存成功！");
                        FilterExpress.Intance.UpdateTemplate(browserMode, template);
                    }
                    else
                    {
                        if (MessageHelper.MessageShow("提示", "保存成功！您还可以将其存为动态选股板块，实时查看最新结果。", Controls.ButtonControlExChart.ButtonType.SaveBlock) == DialogResult.OK)
                        {
                            FilterExpress.Intance.GetTemplateData(browserMode, template);
                        }
                    }
                }
                else
                {
                    Template template = new Template();
                    // A new template gets fresh GUID-based file names and Id. Its URL comes from
                    // the shared templateUrl format filled with the mode and Id, and UpdateTime
                    // starts equal to CreateTime.
                    template.DataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_IM;
                    template.MacroDataFile = browserMode == BrowserType.LocalDebt ? Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_MAC : "";

                    template.Name = templateName;
                    template.MType = browserMode;
                    template.IsNew = true;
                    template.ModelDes = templateDes;
                    template.IsFromStockFilter = false;
                    template.OldCodeFile = "";

                    template.Id = Guid.NewGuid().ToString();
                    template.Url = string.Format(CollectIndicator.templateUrl, template.MType, template.Id);
                    template.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    template.UpdateTime = template.CreateTime;

                    sortInfo.TemplateName = template.Name;

                    CollectIndicator.Intance.AddTemplate(browserMode, template);
                    SerializeFormatHelper.SaveUserModuleData(headerIndList, template.DataFile, categoryCodeList, delStockCodeList, addStockCodeDict, stockFilterHelper, sortInfo, browserMode, combinaAndTypeDict, colNoWidthDict, rankFilter, groupStatisEntity, innerCodeIndList, historyDict, checkedCodeList, checkedBondCodeList, curPageId, isIntersection, blockNameList, 0);

                    if (browserMode == BrowserType.LocalDebt)
                    {
                        SerializeFormatHelper.SaveUseModuleMacroData(template.MacroDataFile, macroShapeInfo);
                    }

                    UpDownFile.Intance.UpLoadTemplateSingle(template);
                    guid = template.Id;
                    LogUtility.LogTableMessage("数据中心：保存模板：" + template.Name + "--" + template.DataFile + " " + browserMode.ToString());
                    if (browserMode == BrowserType.Block || browserMode == BrowserType.Combination
                        || browserMode == BrowserType.Broker || browserMode == BrowserType.Issuer || browserMode == BrowserType.FundManager || browserMode == BrowserType.LocalDebt)
                    {
                        MessageHelper.MessageShow("提示", "保存成功！");
                        return guid;
                    }
                    if (MessageHelper.MessageShow("提示", "保存成功！您还可以将其存为动态选股板块，实时查看最新结果。", Controls.ButtonControlExChart.ButtonType.SaveBlock) == DialogResult.OK)
                    {
                        FilterExpress.Intance.GetTemplateData(browserMode, template);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure along the way, including one after the upload, returns an empty id.
                guid = "";
                LogUtility.LogTableMessage("数据中心：保存模板：" + ex.Message + ex.StackTrace);
            }
            return guid;
        }
        /// <summary>
        /// 保存模板
        /// </summary>
        public static string SaveTemplateRorPlan(BrowserType browserMode, string tempName, TableChart tableChart, StockFilterHelper stockFilterHelper, List<string> categoryCodeList, List<string> delStockCodeList, Dictionary<string, StockEntity> addStockCodeDict, Dictionary<string, string> combinaAndTypeDict, RankFilter rankFilter,
            List<int> quoteColNoList, GroupStatisEntity groupStatisEntity, Dictionary<string, List<IndicatorEntity>> innerCodeIndList, Dictionary<string, List<StockEntity>> historyDict, string curPageId, bool isIntersection, string paramString)
        {
            // Non-interactive variant: there are no dialogs, the name is made unique by
            // GetNewNameForPlanTemplate, the template is registered through the plan-template
            // call, and its URL is returned instead of its id. Any failure gives an empty URL. The
            // column walk is the same as in SaveTemplate.
            string url = "";
            try
            {
                List<IndicatorEntity> headerIndList = new List<IndicatorEntity>();
                TemplateSortInfo sortInfo = new TemplateSortInfo();
                Dictionary<int, int> colNoWidthDict = new Dictionary<int, int>();
                List<RaRdExpress> rardExpressList = new List<RaRdExpress>();

                for (int i = 0; i < tableChart.ColumnList.Count; i++)
                {
                    CyviRa col = tableChart.ColumnList[i];
                    if (col.Frozen)
                    {
                        if (col.IsSort)
                        {
                            sortInfo.IsFroze = true;
                            sortInfo.Indicator = null;
                            sortInfo.ColIndex = i;
                            sortInfo.IsAsc = col.IsAsc;
                        }
                        continue;
                    }

                    if (col.Tag is RaRdExpress)
                    {
                        RaRdExpress rardExpress = col.Tag as RaRdExpress;
                        rardExpressList.Add(rardExpress);

                        continue;
                    }

                    IndicatorEntity ind = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
                    ind.FilterKey = col.ColumnNumber;

                    colNoWidthDict[col.ColumnNumber] = col.Width;

                    if (col.IsSort)
                    {
                        sortInfo.IsFroze = false;
                        sortInfo.Indicator = ind;
                        sortInfo.ColIndex = i;
                        sortInfo.IsAsc = col.IsAsc;
                    }
                    headerIndList.Add(ind);
                }

                rankFilter.RaRdList = rardExpressList;

                Template template = new Template();
                template.DataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_IM;
                // The name is made unique against the STOCK type whatever browserMode is, while
                // MType keeps browserMode.
                template.Name = CollectIndicator.Intance.GetNewNameForPlanTemplate(BrowserType.STOCK, tempName);
                template.MType = browserMode;
                template.IsNew = true;
                template.ModelDes = "";
                template.IsFromStockFilter = false;
                template.OldCodeFile = "";
                template.Id = Guid.NewGuid().ToString();
                template.Url = string.Format(CollectIndicator.templateUrl, template.MType, template.Id);
                template.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                template.UpdateTime = template.CreateTime;

                sortInfo.TemplateName = template.Name;

                CollectIndicator.Intance.AddTemplateForPlanTemplate(template);
                // Checked code lists and block names are passed as null. The numeric argument is 1
                // instead of SaveTemplate's 0, and paramString is added at the end.
                SerializeFormatHelper.SaveUserModuleData(headerIndList, template.DataFile, categoryCodeList, delStockCodeList, addStockCodeDict, stockFilterHelper, sortInfo, template.MType, combinaAndTypeDict, colNoWidthDict, rankFilter, groupStatisEntity, innerCodeIndList, historyDict, null, null, curPageId, isIntersection, null, 1, paramString);

                UpDownFile.Intance.UpLoadTemplateSingle(template);
                url = template.Url;
            }
            catch (Exception ex)
            {
                url = "";
                LogUtility.LogTableMessage("数据中心：保存模板：" + ex.Message + ex.StackTrace);
            }
            return url;
        }

        /// <summary>
        /// 财务纵比-保存模板
        /// </summary>
        public static void SaveTemplateForFinancial(BrowserType browserType, string templateName, Hashtable ht)
        {
            // Same dialog-and-overwrite flow as SaveTemplate, but the payload is the given
            // Hashtable written by SaveFinancialTeamplate. New templates build their URL from the
            // financial format and the Id alone. Failures are logged.
            try
            {
                UpDownFile.Intance.ShowUserDataTipForm(); //增加上传的进度提示窗口.

                object t = null;
                CollectIndicator.Intance.IsTemplateExist(browserType, templateName, out t, "4");
                SaveModelForm saveModelForm = new SaveModelForm();
                saveModelForm.ModelName = templateName;
                // template is assigned in both branches below before serialization; the first
                // assignment only serves to fill in the description.
                Template template;

                if (t != null)
                {
                    template = t as Template;
                    saveModelForm.ModelDes = template.ModelDes;
                }

                if (saveModelForm.ShowDialog() != DialogResult.OK)
                    return;

                string _templateName = saveModelForm.ModelName;
                string templateDes = saveModelForm.ModelDes;
                List<IndicatorEntity> headerIndList = new List<IndicatorEntity>();
                TemplateSortInfo sortInfo = new TemplateSortInfo();

                if (CollectIndicator.Intance.IsTemplateExist(browserType, _templateName, out t, "4"))
                {
                    DialogResult dr = MessageHelper.MessageShow("提示", "该模板名称已经存在，是否覆盖！", Controls.ButtonControlExChart.ButtonType.OKANDCANCEL);
                    if (dr != DialogResult.OK) return;

                    template = t as Template;
                    sortInfo.TemplateName = template.Name;
                    template.ModelDes = templateDes;
                    template.IsNew = true;
                    template.IsFromStockFilter = false;
                    template.UpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    CollectIndicator.Intance.UpdateTemplate(browserType, template);
                }
                else
                {
                    template = new Template();
                    template.DataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_IM;
                    template.Name = _templateName;
                    template.MType = browserType;
                    template.IsNew = true;
                    template.ModelDes = templateDes;
                    template.IsFromStockFilter = false;

                    template.Id = Guid.NewGuid().ToString();
                    template.Url = string.Format(CollectIndicator.templateFinancalUrl, template.Id);
                    template.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    template.UpdateTime = template.CreateTime;

                    sortInfo.TemplateName = template.Name;

                    CollectIndicator.Intance.AddTemplate(template.MType, template);
                }

                SerializeFormatHelper.SaveFinancialTeamplate(template.DataFile, ht);
                UpDownFile.Intance.UpLoadTemplateSingle(template);
                MessageHelper.MessageShow("提示", "保存成功！");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("财务纵比-保存模板：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        #endregion

        public static void SetColumnMenu(CyviRa col, TableProperty property, TableStyle style, bool isSelected)
        {
            // Skips tables without column menus, null columns and columns whose IndicatorId is 0
            // or less. The selected flag goes only to a visible menu, but the background brush is
            // recomputed either way.
            if (!property.IsShowColumnMenu || col == null || col.IndicatorId <= 0)
                return;

            if (col.ColMenu.Visible)
                col.ColMenu.IsColumnSelected = isSelected;
            col.ColMenu.BackSolidBrush = TableTools.GetColBackSolidBrush(col, style, property.IsAllowSelectedColumn, isSelected, false);
        }

        #region 请求数据
        /// <summary>
        /// Set of CustomerIds already queued in the current ExtractionDate pass, where key and
        /// value are the same id. Its keys become reqIndIdList.
        /// </summary>
        private static Dictionary<int, int> indIdDict = null;
        /// <summary>
        /// Non-reference, non-custom indicator ids grouped by a positive AuthorityType. Each group
        /// is requested separately with the authority flag set.
        /// </summary>
        private static Dictionary<int, List<int>> authDict = null;//权限标识，基金指标，以及计算指标
        /// <summary>
        /// Reference indicator ids grouped the same way by a positive AuthorityType, paired with
        /// the matching authDict group when requested.
        /// </summary>
        private static Dictionary<int, List<int>> authRefDict = null;//引用计算
        /// <summary>
        /// Non-custom, non-reference ids without a positive AuthorityType, plus the components of
        /// quote columns; they are sent as SystemIndicator requests.
        /// </summary>
        private static List<int> indicatorIdList = null;
        /// <summary>
        /// Custom indicator entities passed to CustomerIndicatorRequestData; ExtractionDate resets
        /// the list at the start of each pass.
        /// </summary>
        private static List<IndicatorEntity> customerIndicatorEntityList = null;
        /// <summary>
        /// Reference indicator ids without a positive AuthorityType, sent as RefenceIndcator
        /// requests.
        /// </summary>
        private static List<int> refIdList = null;
        /// <summary>
        /// 提取数据
        /// </summary>
        /// <param name="browserMode"></param>
        /// <param name="tableChart"></param>
        /// <param name="frozenColumnCount"></param>
        /// <param name="stockList"></param>
        /// <returns></returns>
        public static bool ExtractionDate(BrowserType browserMode, TableChart tableChart, int frozenColumnCount,
            List<StockEntity> stockList, List<string> combinaIdList, RequestIndicatorDataHandler RequestIndicatorData, out List<int> reqIndIdList)
        {
            // Resets every shared collection, then refuses to run when only frozen columns exist
            // (except for LocalDebt) or when there is nothing to query. It then sorts each
            // non-frozen column and sends authority-grouped requests before the plain ones. It
            // returns false without any request when no non-quote column had an indicator.
            reqIndIdList = new List<int>();

            bool isShow = false;

            indicatorIdList = new List<int>();
            customerIndicatorEntityList = new List<IndicatorEntity>();
            refIdList = new List<int>();
            indIdDict = new Dictionary<int, int>();
            authDict = new Dictionary<int, List<int>>();
            authRefDict = new Dictionary<int, List<int>>();
            // A message appears only in the frozen-only case; an empty stock or combination list
            // returns false without one.
            if (tableChart.ColumnList.Count == frozenColumnCount && (browserMode != BrowserType.LocalDebt))
            {
                MessageHelper.MessageShow("提示", "请在左边指标树上双击指标或指标上右键添加指标，再提取数据！");
                return false;
            }

            if (browserMode == BrowserType.Combination || browserMode == BrowserType.Block)
            {
                if (combinaIdList.Count == 0) return false;
            }
            else
            {
                if (stockList.Count == 0) return false;
            }

            foreach (CyviRa col in tableChart.ColumnList)
            {
                if (col.Frozen) continue;

                // IsExtraData is set on every non-frozen column, even one whose indicator lookup
                // fails.
                col.IsExtraData = true;
                IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);

                if (indicator == null)
                {
                    //排名列没有查到
                    continue;
                }
                // Quote columns never set isShow. Their custom indicator's components are queued
                // by id in indIdDict and indicatorIdList, skipping components that are quote
                // indicators themselves.
                if (col.IsQuotesIndicator)
                {
                    if (indicator == null || indicator.CustomIndicator == null)
                    {
                        continue;
                    }
                    foreach (IndicatorEntity item in indicator.CustomIndicator.IndicatorList)
                    {
                        if (item.IsQuoteIndicator) continue;

                        if (indIdDict.ContainsKey(item.CustomerId)) continue;
                        indIdDict[item.CustomerId] = item.CustomerId;
                        indicatorIdList.Add(item.CustomerId);
                    }

                }
                else
                {
                    isShow = true;
                    MakeDiffenectIndicator(indicator);
                }
            }

            //需要返回原字典的顺序
            if (indIdDict != null)
            {

                // reqIndIdList is filled from indIdDict's keys before the isShow check, so the
                // caller receives the ids even when no request is sent.
                foreach (var id in indIdDict.Keys)
                {
                    reqIndIdList.Add(id);
                }
            }

            if (!isShow) return false;

            if (authDict != null)
            {
                // Each authority group is requested together with the reference group that has the
                // same authority value, or with an empty list when there is none.
                foreach (var id in authDict.Keys)
                {
                    List<int> authList = authDict[id];
                    List<int> authRefList = authRefDict.ContainsKey(id) ? authRefDict[id] : new List<int>();

                    RequestIndDataForAuthorInd(browserMode, authList, authRefList, stockList, combinaIdList, RequestIndicatorData);
                }
            }

            RequestIndData(browserMode, indicatorIdList, customerIndicatorEntityList, refIdList, stockList, combinaIdList, RequestIndicatorData);
            // After the requests, the lists are cleared and trimmed and the dictionaries replaced,
            // so leftover ids do not carry into the next pass.
            indicatorIdList.Clear();
            indicatorIdList.TrimExcess();
            customerIndicatorEntityList.Clear();
            customerIndicatorEntityList.TrimExcess();
            refIdList.Clear();
            refIdList.TrimExcess();

            indIdDict = new Dictionary<int, int>();
            authDict = new Dictionary<int, List<int>>();
            authRefDict = new Dictionary<int, List<int>>();

            return true;
        }

        private static void MakeDiffenectIndicator(IndicatorEntity indicator)
        {

            // Sorts one indicator into the shared collections. Indicators without fund permission
            // are dropped. Non-technical reference indicators without a custom definition go to
            // authRefDict or refIdList, and other non-custom ones go to authDict or
            // indicatorIdList. Custom ones are expanded through OperateCustomerRequest. A positive
            // AuthorityType selects the grouped dictionary.
            if (DataCore.CreateInstance().IsHasFundPermission(indicator.IndicatorCode) == false)
                return;

            if (indicator.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(indicator) && indicator.CustomIndicator == null)
            {
                // Grouped ids are also marked in indIdDict, while the group's own list guards
                // against adding the same id twice.
                if (indicator.AuthorityType.HasValue && indicator.AuthorityType.Value > 0)
                {
                    if (authRefDict.ContainsKey(indicator.AuthorityType.Value))
                    {
                        if (!authRefDict[indicator.AuthorityType.Value].Contains(indicator.CustomerId))
                            authRefDict[indicator.AuthorityType.Value].Add(indicator.CustomerId);

                        indIdDict[indicator.CustomerId] = indicator.CustomerId;
                    }
                    else
                    {
                        authRefDict[indicator.AuthorityType.Value] = new List<int>() { indicator.CustomerId };
                        indIdDict[indicator.CustomerId] = indicator.CustomerId;
                    }

                }
                else if (!indIdDict.ContainsKey(indicator.CustomerId))
                {
                    indIdDict[indicator.CustomerId] = indicator.CustomerId;
                    refIdList.Add(indicator.CustomerId);
                }
            }
            else
            {
                if (indicator.CustomIndicator == null)
                {
                    if (indicator.AuthorityType.HasValue && indicator.AuthorityType.Value > 0)
                    {
                        if (authDict.ContainsKey(indicator.AuthorityType.Value))
                        {
                            if (!authDict[indicator.AuthorityType.Value].Contains(indicator.CustomerId))
                                authDict[indicator.AuthorityType.Value].Add(indicator.CustomerId);

                            indIdDict[indicator.CustomerId] = indicator.CustomerId;
                        }
                        else
                        {
                            authDict[indicator.AuthorityType.Value] = new List<int>() { indicator.CustomerId };
                            indIdDict[indicator.CustomerId] = indicator.CustomerId;
                        }
                    }
                    else
                    {
                        // The indIdDict check queues an id once even when several columns show the
                        // same indicator.
                        if (indIdDict != null && !indIdDict.ContainsKey(indicator.CustomerId))
                        {
                            indIdDict[indicator.CustomerId] = indicator.CustomerId;
                            indicatorIdList.Add(indicator.CustomerId);
                        }
                    }
                }
                else
                {
                    OperateCustomerRequest(indicator);
                }
            }
        }

        private static void OperateCustomerRequest(IndicatorEntity indicator)
        {
            // Marks the custom indicator as seen, then sorts each component: plain ones through
            // MakeDiffenectIndicator and nested custom ones recursively. The seen check keeps a
            // custom indicator from being expanded twice, which also ends the recursion if one
            // contains itself.
            if (indIdDict != null && !indIdDict.ContainsKey(indicator.CustomerId))
            {
                indIdDict[indicator.CustomerId] = indicator.CustomerId;

                for (int i = 0; i < indicator.CustomIndicator.IndicatorList.Count; i++)
                {
                    var ind = indicator.CustomIndicator.IndicatorList[i];

                    if (ind.CustomIndicator == null)
                        MakeDiffenectIndicator(ind);
                    else
                    {
                        OperateCustomerRequest(ind);
                    }
                }
            }
        }

        /// <summary>
        /// Callback contract for one request. In every call made here, exactly one of
        /// indicatorIdList and indicatorEntityList is filled and the other is null, and isAuthorInd
        /// is true only for authority-grouped requests.
        /// </summary>
        public delegate void RequestIndicatorDataHandler(List<StockEntity> stockEntityList, List<int> indicatorIdList, List<IndicatorEntity> indicatorEntityList, IndicatorType indicatorType, List<string> combinaIds = null, bool isAuthorInd = false);

        /// <summary>
        /// 请求指标数据
        /// </summary>
        public static void RequestIndData(BrowserType browserMode, List<int> systemIndIdList, List<IndicatorEntity> cusIndList, List<int> refIndIdList, List<StockEntity> stockList, List<string> combinaIdList, RequestIndicatorDataHandler RequestIndicatorData)
        {
            // Sends the three kinds in a fixed order: system ids, then custom entities, then
            // reference ids. A null or empty list skips its kind.
            if (systemIndIdList != null && systemIndIdList.Count > 0)
                RequestDate(browserMode, systemIndIdList, stockList, combinaIdList, IndicatorType.SystemIndicator, RequestIndicatorData);

            if (cusIndList != null && cusIndList.Count > 0)
                CustomerIndicatorRequestData(browserMode, cusIndList, stockList, combinaIdList, RequestIndicatorData);

            if (refIndIdList != null && refIndIdList.Count > 0)
                RequestDate(browserMode, refIndIdList, stockList, combinaIdList, IndicatorType.RefenceIndcator, RequestIndicatorData);
        }

        /// <summary>
        /// 请求数据
        /// </summary>
        private static void RequestDate(BrowserType browserMode, List<int> indicatorIdList, List<StockEntity> stockList, List<string> combinaIdList, IndicatorType indicatorType, RequestIndicatorDataHandler RequestIndicatorData)
        {
            // Removes ids without fund permission from the caller's list in place, then splits the
            // rest into pages of perCount ids. Each page is sent once per chunk of up to 10000
            // stocks, or for Block once per page of 50 combination ids.
            if (RequestIndicatorData == null || indicatorIdList.Count == 0) return;

            //去掉没有权限的指标
            for (int i = 0; i < indicatorIdList.Count; i++)
            {
                IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorIdList[i], false);
                if (!DataCore.CreateInstance().IsHasFundPermission(indicator.IndicatorCode))
                {
                    // Stepping i back after RemoveAt keeps the id that shifted into slot i from
                    // being skipped. The caller's list shrinks as a result.
                    indicatorIdList.RemoveAt(i);
                    i--;
                }
            }

            if (indicatorIdList.Count == 0) return;

            //每次请求的指标数
            int perCount = 6;

            // Combination requests one indicator per call, while Block and stock views send six.
            if (browserMode == BrowserType.Combination)
            {
                perCount = 1;
                if (combinaIdList.Count == 0) return;
            }
            else if (browserMode == BrowserType.Block)
            {
                perCount = 6;
                if (combinaIdList.Count == 0) return;
            }
            else
            {
                if (stockList.Count == 0) return;
            }

            int perBlockCount = 50;

            int blockPageCount = 0;

            if(browserMode == BrowserType.Block)
            {
                // Block splits combination ids into pages of 50 by ceiling division. Example: 120
                // ids give 120 / 50 = 2 with remainder 20, so 3 pages of 50, 50 and 20.
                blockPageCount = combinaIdList.Count / perBlockCount;
                if(combinaIdList.Count % perBlockCount > 0)
                blockPageCount++;
            }
            //stock做分割
            List<List<StockEntity>> stockEntityList = RequestStockEntityList(stockList);

            //分配多次请求
            int pageCount = indicatorIdList.Count / perCount;
            // Ceiling division of ids into pages. Example: 13 ids with perCount 6 give 2 full
            // pages plus one more, holding 6, 6 and 1 ids.
            if (indicatorIdList.Count % perCount > 0) pageCount++;//剩余的

            //指标多余perCount
            if (pageCount < 1)
            {
                if (browserMode == BrowserType.Block)
                {
                    if (blockPageCount < 1)
                        RequestIndicatorData(stockList, indicatorIdList, null, indicatorType, combinaIdList);
                    else
                    {
                        for (int i = 0; i < blockPageCount; i++)
                        {
                            int endIndex = (i + 1) * perBlockCount;
                            if (endIndex > combinaIdList.Count) endIndex = combinaIdList.Count;
                            List<string> clMunicipal = new List<string>(perBlockCount);
                            for (int j = i * perBlockCount; j < endIndex; j++)
                            {
                                clMunicipal.Add(combinaIdList[j]);
                            }

                            RequestIndicatorData(stockList, indicatorIdList, null, indicatorType, clMunicipal);
                        }
                    }
                }
                else
                {
                    foreach (List<StockEntity> sl in stockEntityList)
                    {
                        RequestIndicatorData(sl, indicatorIdList, null, indicatorType, combinaIdList);
                    }
                }

                return;
            }

            for (int i = 0; i < pageCount; i++)
            {
                List<int> iList = new List<int>();

                // Example with 13 ids: the page at i = 2 covers index 12 only, because endIndex 18
                // is capped at 13.
                int endIndex = (i + 1) * perCount;
                if (endIndex > indicatorIdList.Count) endIndex = indicatorIdList.Count;
                string enName = "";
                for (int j = i * perCount; j < endIndex; j++)
                {
                    iList.Add(indicatorIdList[j]);
                    enName += indicatorIdList[j].ToString() + "、";
                }

                // Block sends the full stockList with each 50-id combination page, while other
                // modes send each stock chunk with the whole combination list.
                if (browserMode == BrowserType.Block)
                {
                    if (blockPageCount < 1)
                        RequestIndicatorData(stockList, iList, null, indicatorType, combinaIdList);
                    else
                    {
                        for (int j = 0; j < blockPageCount; j++)
                        {
                            int cEndIndex = (j + 1) * perBlockCount;
                            if (cEndIndex > combinaIdList.Count) cEndIndex = combinaIdList.Count;
                            List<string> clMunicipal = new List<string>(perBlockCount);
                            for (int k = j * perBlockCount; k < cEndIndex; k++)
                            {
                                clMunicipal.Add(combinaIdList[k]);
                            }
                            RequestIndicatorData(stockList, iList, null, indicatorType, clMunicipal);
                        } 
                    }
                }
                else
                {
                    foreach (List<StockEntity> sl in stockEntityList)
                    {
                        RequestIndicatorData(sl, iList, null, indicatorType, combinaIdList);
                    }
                }

                iList.Clear();
            }
        }

        private static void CustomerIndicatorRequestData(BrowserType browserMode, List<IndicatorEntity> indicatorEntitieList, List<StockEntity> stockList, List<string> combinaIdList, RequestIndicatorDataHandler RequestIndicatorData)
        {
            // Packs custom indicators in order, starting a new batch whenever the running
            // component count would exceed perCount. Example with perCount 6 and component counts
            // 4, 3 and 2: adding 3 to 4 makes 7, so [4] is sent; then [3, 2] totals 5 and is sent
            // at the end. An indicator with more than perCount components ends up in a batch of
            // its own. Stock lists are sent whole here, without the 10000 chunking.
            if (RequestIndicatorData == null || indicatorEntitieList.Count == 0) return;
            //每次请求的指标数
            int perCount = 6;

            if (browserMode == BrowserType.Combination)
            {
                perCount = 1;
                if (combinaIdList.Count == 0) return;
            }
            else if (browserMode == BrowserType.Block)
            {
                if (combinaIdList.Count == 0) return;
            }
            else
            {
                if (stockList.Count == 0) return;
            }

            //分配多次请求
            int totalNum = 0;

            List<IndicatorEntity> indicatorEntitieListTemp = new List<IndicatorEntity>();

            foreach (IndicatorEntity entity in indicatorEntitieList)
            {
                totalNum += entity.CustomIndicator.IndicatorList.Count;

                if (totalNum > perCount)
                {
                    RequestIndicatorData(stockList, null, indicatorEntitieListTemp, IndicatorType.CustomerIndicator, combinaIdList);
                    totalNum = entity.CustomIndicator.IndicatorList.Count;
                    indicatorEntitieListTemp = new List<IndicatorEntity>();
                    indicatorEntitieListTemp.Add(entity);
                }
                else
                {
                    indicatorEntitieListTemp.Add(entity);
                }
            }

            if (indicatorEntitieListTemp.Count == 0) return;

            RequestIndicatorData(stockList, null, indicatorEntitieListTemp, IndicatorType.CustomerIndicator, combinaIdList);
        }

        /// <summary>
        /// 请求指标数据
        /// </summary>
        public static void RequestIndDataForAuthorInd(BrowserType browserMode, List<int> authorityIdList, List<int> refAuthorityIndIdList, List<StockEntity> stockList, List<string> combinaIdList, RequestIndicatorDataHandler RequestIndicatorData)
        {
            // Sends authority system ids first and then authority reference ids, each through
            // RequestDateForAuthorInd with the matching indicator type.
            if (authorityIdList != null && authorityIdList.Count > 0)
                RequestDateForAuthorInd(browserMode, authorityIdList, stockList, combinaIdList, IndicatorType.AuthoritySystemIndicator, RequestIndicatorData);


            if (refAuthorityIndIdList != null && refAuthorityIndIdList.Count > 0)
                RequestDateForAuthorInd(browserMode, refAuthorityIndIdList, stockList, combinaIdList, IndicatorType.AuthorityRefenceIndicator, RequestIndicatorData);
        }

        /// <summary>
        /// 请求数据
        /// </summary>
        private static void RequestDateForAuthorInd(BrowserType browserMode, List<int> indicatorIdList, List<StockEntity> stockList, List<string> combinaIdList, IndicatorType indicatorType, RequestIndicatorDataHandler RequestIndicatorData)
        {
            // Same paging as RequestDate, but without the permission filter or Block paging, and
            // every call passes true for isAuthorInd. Block falls into the stock branch here, so
            // it needs a non-empty stockList.
            if (RequestIndicatorData == null || indicatorIdList.Count == 0) return;
            //每次请求的指标数
            int perCount = 6;
            if (browserMode == BrowserType.Combination)
            {
                perCount = 1;
                if (combinaIdList.Count == 0) return;
            }
            else
            {
                if (stockList.Count == 0) return;
            }

            //stock做分割
            List<List<StockEntity>> stockEntityList = RequestStockEntityList(stockList);

            //分配多次请求
            int pageCount = indicatorIdList.Count / perCount;
            if (indicatorIdList.Count % perCount > 0) pageCount++;//剩余的

            //指标多余perCount
            if (pageCount < 1)
            {
                foreach (List<StockEntity> sl in stockEntityList)
                {
                    RequestIndicatorData(sl, indicatorIdList, null, indicatorType, combinaIdList, true);
                }
                return;
            }

            for (int i = 0; i < pageCount; i++)
            {
                List<int> iList = new List<int>();

                int endIndex = (i + 1) * perCount;
                if (endIndex > indicatorIdList.Count) endIndex = indicatorIdList.Count;
                string enName = "";
                for (int j = i * perCount; j < endIndex; j++)
                {
                    iList.Add(indicatorIdList[j]);
                    enName += indicatorIdList[j].ToString() + "、";
                }

                foreach (List<StockEntity> sl in stockEntityList)
                {
                    RequestIndicatorData(sl, iList, null, indicatorType, combinaIdList, true);
                }

                iList.Clear();
            }
        }

        /// <summary>
        /// 债券 - 机构参平台，将机构组合拆分开，确定传一万条数据不会崩溃
        /// </summary>
        private static List<List<string>> RequestCodeList(List<string> combinaIdList)
        {
            // Splits combination ids into lists of up to 10000. Example: 25000 ids give lists of
            // 10000, 10000 and 5000. An empty input comes back as one list, the same instance.
            List<List<string>> csdsList = new List<List<string>>();
            int perCount = 10000;

            int pageCount = combinaIdList.Count / perCount;
            if (combinaIdList.Count % perCount > 0) pageCount++;//剩余的

            //个数不够n
            if (pageCount < 1)
                csdsList.Add(combinaIdList);
            else
            {
                for (int i = 0; i < pageCount; i++)
                {
                    int endIndex = (i + 1) * perCount;
                    if (endIndex > combinaIdList.Count) endIndex = combinaIdList.Count;
                    List<string> cList = new List<string>(perCount);
                    for (int j = i * perCount; j < endIndex; j++)
                    {
                        cList.Add(combinaIdList[j]);
                    }
                    csdsList.Add(cList);
                }
            }

            return csdsList;
        }
        /// <summary>
        /// 大量股票支持，股票做分割，默认1万
        /// </summary>
        /// <param name="stockList"></param>
        /// <returns></returns>
        private static List<List<StockEntity>> RequestStockEntityList(List<StockEntity> stockList)
        {
            // Same 10000-size split for stocks. Any non-empty list of 10000 or fewer comes back as
            // one new sublist, and an empty one as the input instance, so callers always get at
            // least one chunk and send at least one request per page.
            List<List<StockEntity>> stockEntityListTemp = new List<List<StockEntity>>();
            int perCount = 10000;

            int pageCount = stockList.Count / perCount;
            if (stockList.Count % perCount > 0) pageCount++;//剩余的

            //股票数个数不够n
            if (pageCount < 1)
                stockEntityListTemp.Add(stockList);
            else
            {
                for (int i = 0; i < pageCount; i++)
                {
                    int endIndex = (i + 1) * perCount;
                    if (endIndex > stockList.Count) endIndex = stockList.Count;
                    List<StockEntity> stockEntityList = new List<StockEntity>(perCount);
                    for (int j = i * perCount; j < endIndex; j++)
                    {
                        stockEntityList.Add(stockList[j]);
                    }
                    stockEntityListTemp.Add(stockEntityList);
                }
            }
            return stockEntityListTemp;
        }
        #endregion

        #region 扩展树节点
        /// <summary>
        /// 返回树所有的节点数
        /// </summary>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        public static int GetTreeNodeExpandCount(List<Node> nodeList)
        {
            // Counts every node in the list plus, recursively, the children of expanded nodes;
            // children of collapsed nodes are not counted. Example: two roots, the first expanded
            // with three leaves, give 5. A null list gives 0.
            int count = 0;

            if (nodeList == null) return count;

            TreeNodeExpandCount(nodeList, ref count);
            return count;
        }

        private static void TreeNodeExpandCount(List<Node> childNodeList, ref int count)
        {
            // ChildNodeList is read only for expanded nodes, and there it must not be null.
            foreach (Node chNode in childNodeList)
            {
                count++;
                if (chNode.IsExpand && chNode.ChildNodeList.Count > 0)
                    TreeNodeExpandCount(chNode.ChildNodeList, ref count);
            }
        }
        #endregion

        /// <summary>
        /// 获取菜单模式
        /// </summary>
        public static MenuMode GetMenuMode(DataType dataType)
        {
            // Chooses the column menu kind. 是否 and 未分类 get text menus, 日期 gets a date menu, and
            // decimals, ratios, 日期格式YYYYMM and the day-count types get a numeric menu. 整数 is not
            // listed, so it falls to MenuMode.None along with every other type.
            switch (dataType)
            {
                case DataType.是否:
                case DataType.未分类:
                    return MenuMode.String;
                case DataType.日期:
                    return MenuMode.DateTime;
                case DataType.小数:
                case DataType.百分比:
                case DataType.万分比:
                case DataType.BP:
                case DataType.PPM:
                case DataType.PPB:
                case DataType.日期格式YYYYMM:
                case DataType.日期差:
                case DataType.工作日天数:
                case DataType.日历日天数:
                    return MenuMode.Numerical;
                default:
                    return MenuMode.None;
            }
        }

        #region 公式重算

        /// <summary>
        /// 更新-非行情指标公式重算
        /// </summary>
        public static void UpdateNewDate(TableChart tableChart, bool isRefresh, BrowserType browserType)
        {
            // For each non-frozen column not tagged RaRdExpress whose indicator the parameter
            // manager reports as using a trade date and latest value, rebuilds the parameter
            // strings. The column's ParamContext is replaced when the joined text differs. The
            // table is refreshed once at the end, only when a column changed and isRefresh is set.
            // Failures are logged.
            try
            {
                bool updateColumn = false;
                foreach (var cell in tableChart.ColumnList)
                {
                    if (cell.Frozen || cell.Tag is RaRdExpress) continue;
                    IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(cell.IndicatorId, false);
                    string funcName = "";

                    if (!ParameterManagerNew.Intance.IndicatorHasTradeDateAndLastest(indicator, out funcName))
                    {
                        continue;
                    }

                    List<string> paramContextList = TableTools.GetParamList(indicator, browserType);

                    string indicatorContext = string.Join("", paramContextList.ToArray());
                    // Both lists are joined with no separator, so lists that split the same text
                    // differently compare equal and are left alone. cell.ParamContext must not be
                    // null here.
                    string templateContext = string.Join("", cell.ParamContext.ToArray());

                    if (indicatorContext == templateContext)
                    {
                        continue;
                    }
                    else
                    {
                        updateColumn = true;

                        cell.ParamContext = paramContextList;
                    }


                }
                if (updateColumn)
                {
                    if (isRefresh) tableChart.Refresh();
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 纵览

        /// <summary>
        /// 添加板块
        /// </summary>
        public static List<Node> AddBlock(BrowserType browserType, TreeNode node, List<string> delCodeListFormTemplate,
            ref int codeCount, ref Dictionary<int, List<Node>> depthNodeDict,
            ref Dictionary<int, List<string>> depthCodeDict, ref Dictionary<string, Node> nodeDict,
            ref Dictionary<string, string> combindIdDict, ref List<string> pCategoryCodeList, ref List<string> slefCodeList, ref List<string> delCodeLsit)
        {
            try
            {
                // Returns the new depth-1 nodes built from the tree node and its descendants,
                // updating the ref collections along the way. A null node or empty Id gives an
                // empty list, and an exception is logged and yields null.
                List<Node> nodeList = new List<Node>();

                if (node == null) return nodeList;
                if (string.IsNullOrEmpty(node.Id)) return nodeList;

                AddNode(browserType, node, ref codeCount, ref nodeList, ref depthNodeDict, ref depthCodeDict, ref nodeDict, ref combindIdDict,
                    ref pCategoryCodeList, ref slefCodeList, delCodeListFormTemplate, ref delCodeLsit);

                return nodeList;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：添加板块：" + ex.Message + ex.StackTrace);
                return null;
            }

        }

        private static void AddNode(BrowserType browserType, TreeNode node, ref int codeCount, ref List<Node> nodeList, ref Dictionary<int, List<Node>> depthNodeDict,
            ref Dictionary<int, List<string>> depthCodeDict, ref Dictionary<string, Node> nodeDict, ref Dictionary<string, string> combindIdDict,
            ref List<string> pCategoryCodeList, ref List<string> slefCodeList, List<string> delCodeListFormTemplate, ref List<string> delCodeLsit)
        {
            // Chooses the starting level for the tree walk. Depth 1 starts at level 0 and anything
            // else at level 1, except that self-selected blocks outside Combination start at 0 for
            // Depth 0. Ids of blocks that are not self-selected are recorded once in
            // pCategoryCodeList.
            bool isSelf = DataCore.CreateInstance().IsSelf(node.Id);

            //板块是否为自选股
            int depth = node.Depth == 1 ? 0 : 1;
            //组合第一层加一个判断,isself等于0,是股票
            if (isSelf)
            {
                if (browserType == BrowserType.Combination)
                    depth = node.Depth == 1 ? 0 : 1;
                else
                    depth = node.Depth == 0 ? 0 : 1;
            }
            else
            {
                if (pCategoryCodeList != null && !pCategoryCodeList.Contains(node.Id))
                    pCategoryCodeList.Add(node.Id);
            }
            AddChildNode(browserType, node, depth, "", isSelf, null, ref codeCount, ref nodeList, ref depthNodeDict, ref depthCodeDict, ref nodeDict, ref combindIdDict,
                    ref slefCodeList, delCodeListFormTemplate, ref delCodeLsit);
        }
        private static void AddChildNode(BrowserType browserType, TreeNode node, int level, string pid, bool isSelf, Node pNode, ref int codeCount, ref List<Node> nodeList, ref Dictionary<int,
            List<Node>> depthNodeDict, ref Dictionary<int, List<string>> depthCodeDict, ref Dictionary<string, Node> nodeDict, ref Dictionary<string, string> combindIdDict,
            ref List<string> slefCodeList, List<string> delCodeListFormTemplate, ref List<string> delCodeLsit)
        {
            // Every visited tree node gets a fresh GUID, even when no Node is created for it, and
            // that GUID is the pid its children receive.
            string guid = Guid.NewGuid().ToString();

            Node sNode = null;

            // The code is the tree node's Id for self-selected blocks and InnerCode otherwise;
            // Combination always uses node.code.
            string code = isSelf ? node.Id : node.InnerCode;

            if (browserType == BrowserType.Combination) code = node.code;

            // Nodes are created only deep enough: below depth 1 for Combination, and for other
            // modes at depth 2 or more, or at any depth above 0 for self-selected blocks.
            bool t = browserType == BrowserType.Combination ? node.Depth > 1 : (node.Depth >= 2 || (isSelf && node.Depth > 0));
            if (t)
            {
                // At level 1, a code listed in delCodeListFormTemplate is skipped together with
                // its whole subtree, because the return also skips the child walk. When that list
                // is empty, adding a code again removes it from delCodeLsit.
                if (level == 1) //组合第一层不做查重，可以重复添加
                {
                    if (delCodeListFormTemplate == null || delCodeListFormTemplate.Count == 0)
                    {
                        if (delCodeLsit.Contains(code)) delCodeLsit.Remove(code);
                    }
                    else
                    {
                        if (delCodeListFormTemplate.Contains(code)) return;
                    }
                }
                // parentId records the source tree Id only for Combination and Block, and it
                // becomes the new node's OutId.
                string parentId = browserType == BrowserType.Combination || browserType == BrowserType.Block ? node.Id : "";
                if (depthCodeDict.ContainsKey(level))
                {
                    if (depthCodeDict[level] == null) depthCodeDict[level] = new List<string>(10);

                    //解决同级目录出现相同板块的问题
                    bool isContain = false;
                    // A node is created only when no node at this level has an OutId equal to this
                    // tree node's Id and the level's list does not contain the code. The level
                    // list itself records the new GUID.
                    if (depthNodeDict.ContainsKey(level))
                    {
                        foreach (var dnode in depthNodeDict[level])
                        {
                            if (dnode.OutId != node.Id) continue;

                            isContain = true;
                            break;
                        }
                    }
                    if (!depthCodeDict[level].Contains(code) && !isContain)
                    {
                        depthCodeDict[level].Add(guid);
                        sNode = CreateNode(level, guid, pid, node.Text, code, parentId, node.Mark);
                        codeCount++;
                    }
                }
                else
                {
                    depthCodeDict[level] = new List<string>(10) { guid };
                    sNode = CreateNode(level, guid, pid, node.Text, code, parentId, node.Mark);
                    codeCount++;
                }

                // A created node maps its GUID to the tree Id in combindIdDict and copies the
                // status and type. It joins nodeList when at depth 1, attaches to the parent Node
                // when there is one, and is indexed both by level and by GUID.
                if (sNode != null)
                {
                    combindIdDict[sNode.Id] = node.Id;
                    sNode.NodeStatus = node.NodeStatus;
                    sNode.NodeType = node.NodeType;
                    if (sNode.Depth == 1) nodeList.Add(sNode);
                    // When the parent was not created, pNode is null and this node has no parent
                    // Node, although it is still indexed.
                    if (pNode != null) pNode.ChildNodeList.Add(sNode);

                    if (depthNodeDict.ContainsKey(level))
                    {
                        depthNodeDict[level].Add(sNode);
                    }
                    else
                    {
                        depthNodeDict[level] = new List<Node>(10) { sNode };
                    }
                    nodeDict[guid] = sNode;
                }
            }

            // Self-selected codes are recorded for every visited node, including ones too shallow
            // to become Nodes.
            if (isSelf)
            {
                if (!slefCodeList.Contains((code))) slefCodeList.Add(code);
            }


            // Children are walked at level + 1, with this node's GUID and its Node, possibly null,
            // as parent.
            if (!node.HasChildNodes()) return;
            foreach (var chnode in node.ChildNodes)
            {
                AddChildNode(browserType, chnode, level + 1, guid, isSelf, sNode,
                    ref codeCount, ref nodeList, ref depthNodeDict, ref depthCodeDict, ref nodeDict, ref combindIdDict, ref slefCodeList, delCodeListFormTemplate, ref delCodeLsit);
            }
        }
        private static Node CreateNode(int level, string id, string pid, string text, string code, string outId, int mark)
        {
            // New nodes start expanded with an empty child list. Plevel takes the tree node's
            // Mark, which GuidToCode later appends for Combination requests.
            Node n = new Node();
            n.Id = id;
            n.Pid = pid;
            n.IsExpand = true;
            n.ChildNodeList = new List<Node>(10);

            n.Text = text;
            n.Code = code;
            n.Depth = level;
            n.OutId = outId;
            n.Plevel = mark;
            return n;
        }

        /// <summary>
        /// 通过innercode获取guid
        /// </summary>
        /// <param name="innerCode"></param>
        /// <param name="nodeDict"></param>
        /// <returns></returns>
        public static List<string> GetGuidByCode(string innerCode, Dictionary<string, Node> nodeDict)
        {
            // Linear scan that returns every GUID whose node Code equals innerCode, since the same
            // code can sit under several parents. An unknown code gives an empty list.
            List<string> guidList = new List<string>();

            foreach (var key in nodeDict.Keys)
            {
                if (nodeDict[key].Code != innerCode) continue;

                guidList.Add(key);
            }
            return guidList;
        }

        /// <summary>
        /// 排名的排序
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        public static List<string> RaRdColumnSort(Dictionary<string, double> dict, bool isAsc)
        {
            //先排序
            List<string> codeList = new List<string>(dict.Count);

            // Wraps each code and value in FieldValueEntity and relies on its Sort ordering.
            // Descending order is the ascending result read backwards, so tied codes also appear
            // in reverse.
            List<FieldValueEntity<double>> valueList = new List<FieldValueEntity<double>>(dict.Count);

            foreach (string key in dict.Keys)
            {
                valueList.Add(new FieldValueEntity<double>(dict[key], key));
            }

            valueList.Sort();

            if (isAsc)
            {
                for (int i = 0; i < valueList.Count; i++)
                {
                    codeList.Add(valueList[i].FieldCode);
                }
            }
            else
            {
                for (int i = valueList.Count - 1; i >= 0; i--)
                {
                    codeList.Add(valueList[i].FieldCode);
                }
            }

            return codeList;
        }

        /// <summary>
        /// 冻结列的排序
        /// </summary>
        public static List<string> FrozenColumnSort(List<string> codeList, Dictionary<string, StockEntity> blockDict, int colIndex, bool isAsc, List<string> cNameList = null)
        {
            // Sorts by the code itself when colIndex is 1 and by name otherwise. Names come from
            // cNameList by position when it is given, else from blockDict, which must then hold
            // every code. Descending order reverses the ascending result.
            List<string> sortCodeList = new List<string>(codeList.Count);

            List<FieldValueEntity<string>> valueList = new List<FieldValueEntity<string>>(codeList.Count);

            for (int i = 0; i < codeList.Count; i++)
            {
                string id = codeList[i];
                string name = cNameList == null ? blockDict[id].StockName : cNameList[i];
                valueList.Add(new FieldValueEntity<string>(colIndex == 1 ? id : name, id));
            }

            valueList.Sort();

            if (isAsc)
            {
                for (int i = 0; i < valueList.Count; i++)
                {
                    sortCodeList.Add(valueList[i].FieldCode);
                }
            }
            else
            {
                for (int i = valueList.Count - 1; i >= 0; i--)
                {
                    sortCodeList.Add(valueList[i].FieldCode);
                }
            }

            return sortCodeList;
        }

        public static List<string> SortBlockCode(int indicatorId, Dictionary<string, string> sortCodeDict, bool isAsc, bool isCustomerIndicator)
        {
            // Delegates to DataCore's custom or system sort with the matching SortMode and returns
            // the list that call produces.
            int totalCount = 0;
            List<string> orderIdList = null;

            if (isCustomerIndicator)
            {
                return DataCore.CreateInstance().SortCustomIndicator(sortCodeDict, indicatorId, isAsc ? SortMode.Asc : SortMode.Desc, ref orderIdList);
            }
            else
            {
                return DataCore.CreateInstance().SortIndicator(sortCodeDict, indicatorId, isAsc ? SortMode.Asc : SortMode.Desc, out totalCount, out orderIdList);
            }
        }
        #endregion

        #region GC

        /// <summary>
        /// 释放内存
        /// </summary>
        public static void Dispose()
        {
            // Empties the shared request collections. ExtractionDate recreates them at its start,
            // so a later extraction still works after Dispose.
            ListIntDispose(indicatorIdList);
            ListIntDispose(refIdList);

            if (customerIndicatorEntityList != null)
            {
                customerIndicatorEntityList.Clear();
                customerIndicatorEntityList.TrimExcess();
                customerIndicatorEntityList = null;
            }

            indIdDict = null;
            authRefDict = null;
            authDict = null;
        }

        private static void ListIntDispose(List<int> intList)
        {
            // Empties the given list and trims its capacity.
            if (intList == null) return;
            intList.Clear();
            intList.TrimExcess();
            intList = null;
        }
        #endregion

        #region AddControl

        /// <summary>
        /// Typed delegate that lets Invoke call AddChildControl with both controls.
        /// </summary>
        delegate void AddControlHandler(Control con, Control childCon);
        private static void AddChildControl(Control con, Control childCon)
        {
            if (!con.Contains(childCon))
                con.Controls.Add(childCon);
        }
        public static void AddControl(Control con, Control childCon)
        {
            if (con == null || childCon == null) return;
            // Runs the add on the thread that owns con through Invoke, which waits until it
            // finishes, so con's handle must already exist. AddChildControl skips a child that con
            // already contains.
            con.Invoke(new AddControlHandler(AddChildControl), con, childCon);
        }

        #region MyRegion

        /// <summary>
        /// 指标参数匹配  tempParamList:模板的参数  indParamList：需要加载指标的固有属性
        /// </summary>
        /// <param name="tempParamList"></param>
        /// <param name="indParamList"></param>
        /// <returns></returns>
        public static string IndicatorParamMatch(List<ParamterObject> tempParamList, List<ParamterObject> indParamList)
        {
            // Returns empty text when the template has no parameters, and an empty JSON array when
            // the indicator has none. Otherwise, for each indicator parameter in order, it takes
            // the first template parameter of the same Type, adjusted for two types, or else a
            // copy of the indicator's own. The list is serialized to JSON, and template parameters
            // with no matching Type are dropped.
            if (tempParamList == null || tempParamList.Count == 0) return "";

            List<ParamterObject> lipTemp = new List<ParamterObject>();
            if (indParamList == null)
            {
                return EmCore.JSONHelper.SerializeObject(lipTemp);
            }
            foreach (var po in indParamList)
            {
                bool isContan = false;
                foreach (var tPo in tempParamList)
                {
                    if (tPo.Type != po.Type) continue;
                    isContan = true;
                    //防止指标改变会导致的参数不一致，
                    //如财务纵比，筛选量比->量比（T1，T2）相关因子 
                    //模板、量比（T1，T2）、相关因子 ，量比（T1，T3）、相关因子，如果T1不一致，指标无法加载
                    if (tPo.Type == "261")
                    {
                        // For this type the value keeps the indicator's colon-separated parts
                        // except the last, which comes from the template part at the same
                        // position. Example: template "a:b:9" and indicator "c:d:1" give "c:d:9".
                        // The template needs at least as many parts as the indicator, and tPo is
                        // changed in place.
                        string s1 = tPo.DefaultValue.ToString();

                        string[] ss1 = s1.Split(new char[] { ':' });
                        string[] ss2 = po.DefaultValue.ToString().Split(new char[] { ':' });
                        string[] t = new string[ss2.Length];
                        for (int i = 0; i < ss2.Length - 1; i++)
                        {
                            t[i] = ss2[i];
                        }
                        t[t.Length - 1] = ss1[ss2.Length - 1];
                        tPo.DefaultValue = string.Join(":", t);
                    }
                    if (tPo.Type == "111")
                    {
                        // For this type the two text values are replaced with 1 and 2, and any
                        // other value is left as it is.
                        switch (tPo.DefaultValue.ToString())
                        {
                            case "境内": tPo.DefaultValue = 1; break;
                            case "境外": tPo.DefaultValue = 2; break;
                        }
                    }
                    lipTemp.Add(tPo);
                    // The break keeps only the first template match, so later template entries of
                    // the same Type are ignored.
                    break;
                }
                if (isContan) continue;

                // A fresh ParamterObject receives the indicator's values, so the result does not
                // hold the indicator's own parameter object.
                ParamterObject t2 = new ParamterObject();

                t2.Name = po.Name;
                t2.ParaType = po.ParaType;
                t2.Type = po.Type;
                t2.Sign = po.Sign;
                t2.Description = po.Description;
                t2.ShowNewDescription = po.ShowNewDescription;
                t2.ShowMergeParmDescription = po.ShowMergeParmDescription;
                t2.DefaultValue = po.DefaultValue;
                t2.IsHide = po.IsHide;
                t2.IndicatorNo = po.IndicatorNo;
                t2.IsSetConst = po.IsSetConst;

                t2.IsMerge = po.IsMerge;
                t2.ReferenceParamInfo = po.ReferenceParamInfo;

                lipTemp.Add(t2);
            }
            return EmCore.JSONHelper.SerializeObject(lipTemp);
        }
        #endregion

        #endregion
    }
}
