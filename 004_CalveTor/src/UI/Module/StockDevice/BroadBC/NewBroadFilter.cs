/*
 * Hosts an editable grid in which each row is one stock-screening indicator with operator, value
 * and unit cells, and turns those rows into filters on a StockFilterHelper. Rows come in through
 * AddIndicator and are filled in by UpdateFilter. A cell click arrives in
 * newBroadTable_SelectedCellChanged, which first commits any open editor through CloseControl,
 * stores the clicked row and column positions, and then opens the operator menu, a value editor or
 * the unit menu, or deletes the row. One DropContextMenu serves the operator, unit and
 * compare-indicator lists, and its selection handler tells them apart by the item name prefix.
 * GetIndicatorEntityDict reads every row back, registers the filters and fills the report and
 * value dictionaries. All dictionaries and events key rows by RowNumber, while curRowIndex is a
 * position in table.Rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using System.Windows.Forms;
using CalveTor.UI.Module.FilterManager.FilterForm;
using EmCore.Utils;
using CalveTor.Data.Define;
using CalveTor.UI.Module.Parameter;
using CalveTor.Unit;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.IndexMgr;
using CalveTor.Data.DataCore;

namespace CalveTor.UI.Module.StockDevice.BroadBC
{
    /// <summary>
    /// 选股筛选框
    /// </summary>
    public class NewBroadFilter:ChartBase
    {
        #region 成员变量

        /// <summary>
        /// 筛选数据表格控件
        /// </summary>
        private EMTable table = null;

        /// <summary>
        /// 筛选Table框
        /// </summary>
        NewBroadTable newBroadTable = null;

        /// <summary>
        /// 带区间选择的控件
        /// </summary>
        CalveTor.UI.Module.FilterManager.FilterForm.BetweenUserControl emBeweenControl = null;

        /// <summary>
        /// 文本框
        /// </summary>
        TextBox textBox = null;

        /// <summary>
        /// 运行符菜单
        /// </summary>
        DropContextMenu operateMenu = null;

        /// <summary>
        /// 当前的列号
        /// </summary>
        int curColIndex;

        /// <summary>
        /// 当前的行号
        /// </summary>
        int curRowIndex;

        /// <summary>
        /// 数据过滤帮助类
        /// </summary>
        private StockFilterHelper filterHelper = new StockFilterHelper();

        /// <summary>
        /// 取消过滤的行号列表
        /// </summary>
        private List<int> canFilterRowNoList = new List<int>();

        /// <summary>
        /// 分割筛选条件的符号
        /// </summary>
        private const string splitStr = "；";

        /// <summary>
        /// 条件跟指标名称
        /// </summary>
        private Dictionary<int, string> dictFilterReport = null;

        /// <summary>
        /// 指标筛选条件
        /// </summary>
        private Dictionary<int, string> dictFilterValue = null;

        #endregion 成员变量

        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="pControl">父控件</param>
        public NewBroadFilter(Control pControl)
        {
            // ParentControl must be set first, because the table view is built on it and
            // IniControl adds the hidden editors to its Controls.
            ParentControl = pControl;

            // NewBroadTable must exist before IniTable runs, because IniTable assigns it the data
            // source and subscribes to its events.
            newBroadTable = new NewBroadTable(ParentControl);
            Charts.Add(newBroadTable);
            // IniTable fixes the column layout whose cell indexes (0 name, 1 parameters, 3
            // operator, 5 value, 7 unit, 9 delete) the rest of the class hard-codes; IniControl
            // then creates the hidden editors and the shared menu.
            IniTable();
            IniControl();
        }

        #endregion 构造方法

        #region 属性

        /// <summary>
        /// 选股过滤指标信息
        /// </summary>
        public StockFilterHelper FilterHelper
        {
            get { return filterHelper; }
            // Replacing the helper changes the store that GetIndicatorEntityDict, DeleteRows and
            // Clear read and write filters in; filters already held by the old helper stay with
            // it.
            set { filterHelper = value; }
        }

        /// <summary>
        /// 条件跟指标名称
        /// </summary>
        public Dictionary<int, string> DcitFilterReport
        {
            get { return dictFilterReport; }
            // GetIndicatorEntityDict empties and refills this dictionary in place, creating it
            // only when it is null, so a dictionary assigned here is the one that receives entries
            // of RowNumber mapped to parameter text in parentheses, for example "(5;10)".
            set { dictFilterReport = value; }
        }

        /// <summary>
        /// 指标筛选条件
        /// </summary>
        public Dictionary<int, string> DictFilterValue
        {
            get { return dictFilterValue; }
            // Filled in place by GetIndicatorEntityDict with RowNumber mapped to
            // "operator|value|unit", or to "全部" for a row whose operator is empty.
            set { dictFilterValue = value; }
        }

        /// <summary>
        /// 选股数据展示
        /// </summary>
        public NewBroadSelectedStock BroadSelectedStock
        {
            get;set;
        }

        /// <summary>
        /// 取消筛选的运行符号行号列表
        /// </summary>
        public List<int> CancelFilterRowNoList
        {
            get
            {
                // Refilled on each GetIndicatorEntityDict call with the RowNumbers whose helper
                // filter was removed because their operator cell was empty; after Dispose this
                // returns null.
                return canFilterRowNoList;
            }
        }
        #endregion 属性

        #region 公共方法

        /// <summary>
        /// 父控件大小发生变化
        /// </summary>
        public void ParentSizeChanged()
        {
            // The table view always covers this control's own bounds; OnSizeChanged does the same
            // when this control itself is resized.
            newBroadTable.ClientRectangle = new Rectangle(Left,Top,Width,Height);
            InvalidateRegion(this);
        }

        /// <summary>
        /// 添加指标
        /// </summary>
        /// <param name="indicator"></param>
        public GarmeRia AddIndicator(IndicatorEntity indicator,bool isUpdate=true)
        {
            // A CustomerId of 0 means no id has been assigned yet, so one is obtained from
            // DataCore and written back into the indicator before it becomes the row's
            // IndicatorId.
            if (indicator != null&&indicator.CustomerId==0)
            {
                indicator.CustomerId = CalveTor.Data.DataCore.DataCore.CreateInstance().
                    GetIndicatorCusotmerId(indicator);
            }
            string unit = "";
            // NewRow creates a row shaped by the columns set up in IniTable, which is why the
            // indexes used here hit the name, parameter and unit columns.
            GarmeRia garmeria = table.NewRow();
            garmeria.CellList[0].CellValue = indicator.CategoryName;
            // GetParamterString returns the parameter text and also extracts the unit from the
            // caption lines; the unit cell is marked as having a unit only when one was found.
            garmeria.CellList[1].CellValue = GetParamterString(indicator, out unit);
            garmeria.CellList[7].CellValue = unit;
            garmeria.CellList[7].IsHasUnit = !string.IsNullOrEmpty(unit) ;
            garmeria.IndicatorDataType = indicator.IndDataType;
            garmeria.IndicatorId = indicator.CustomerId;
            table.Rows.Add(garmeria);

            // Passing isUpdate as false lets a caller add many rows and redraw once through
            // TableUpdate.
            if (isUpdate)
            {
                newBroadTable.Update();
            }
            return garmeria;
        }

        /// <summary>
        /// 更新筛选值
        /// </summary>
        /// <param name="rowNumber">行号</param>
        /// <param name="stockFilter">筛选值</param>
        public void UpdateFilter(int rowNumber, StockFilter stockFilter)
        {
            // The row is found by RowNumber rather than by position; if no row has that number,
            // nothing changes and the view is not refreshed.
            bool isRefresh = false;
            foreach (GarmeRia row in table.Rows)
            {
                if (row.RowNumber != rowNumber)
                    continue;

                // A null filter clears the operator and value cells, which GetIndicatorEntityDict
                // later treats as an unfiltered row.
                if (stockFilter == null)
                {
                    row.CellList[3].CellValue = "";
                    row.CellList[5].CellValue = "";
                }
                else
                {
                    if (stockFilter.IsTop)
                    {
                        row.CellList[3].CellValue = "TOP";
                        row.CellList[5].CellValue = stockFilter.TopNum.ToString() ?? "";
                    }
                    else if (stockFilter.IsBetween)
                    {
                        row.CellList[3].CellValue = "介于（区间）";
                        // The interval is stored with the full-width separator, so StartValue 1
                        // and EndValue 5 become "1；5", the form GetIndicatorEntityDict splits
                        // again.
                        row.CellList[5].CellValue = stockFilter.StartValue + splitStr + stockFilter.EndValue;
                    }
                    else if (stockFilter.IsCompareIndicator)
                    {
                        // Only a ">" operation shows the greater-than label; any other value shows
                        // the less-than label.
                        row.CellList[3].CellValue = stockFilter.CompareIndicatorOperation == ">" ? "大于指标" : "小于指标";
                        // The displayed text is the compared indicator's label as given by
                        // ParameterManagerNew.
                        row.CellList[5].CellValue = ParameterManagerNew.Intance.GetShowParam(stockFilter.CompareIndicatorId);
                        // The value cell's Tag must hold "indicatorId|rowNumber" of the compared
                        // row, because GetIndicatorEntityDict builds the filter from the Tag and
                        // not from the displayed text. The first row whose IndicatorId matches is
                        // used; if none matches, the Tag keeps its old value.
                        foreach (GarmeRia erow in table.Rows)
                        {
                            if (erow.IndicatorId != stockFilter.CompareIndicatorId)
                                continue;
                            row.CellList[5].Tag = erow.IndicatorId.ToString() + "|" + erow.RowNumber.ToString();
                            break;
                        }
                    }
                    else
                    {
                        // Plain operators are copied as text, so to be registered as filters they
                        // must be strings that StringToItemMode recognises.
                        row.CellList[3].CellValue = stockFilter.Operation;
                        row.CellList[5].CellValue = stockFilter.OperationValue;
                    }
                }

                isRefresh = true;
                break;
            }

            if (isRefresh)
                newBroadTable.Refresh();
        }

        /// <summary>
        /// 表格刷新
        /// </summary>
        public void TableUpdate()
        {
            // Redraws the view, for example after several rows were added with isUpdate set to
            // false.
            newBroadTable.Update();
        }

        /// <summary>
        /// 获取筛选器
        /// Dictionary<int,IndicatorEntity>:IndicatorEntity:指标计算器。int:指标所在的Key
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, IndicatorEntity> GetIndicatorEntityDict()
        {
            // All outputs are rebuilt from scratch: the cancelled-row list and both dictionaries
            // are emptied first, so entries for rows deleted since the last call disappear.
            canFilterRowNoList.Clear();

            // Any open editor that does not contain point (0,0) is committed into its row here, so
            // a value that is still being typed or picked is included in the rows read below.
            CloseControl(new Point(0, 0));
            if (dictFilterReport == null)
                dictFilterReport = new Dictionary<int, string>();
            if (dictFilterReport.Count > 0)
                dictFilterReport.Clear();

            if (dictFilterValue == null)
                dictFilterValue = new Dictionary<int, string>();
            if (dictFilterValue.Count > 0)
                dictFilterValue.Clear();

            Dictionary<int, IndicatorEntity> dict = new Dictionary<int, IndicatorEntity>();
            foreach (GarmeRia row in table.Rows)
            {
                // The entity is looked up by the row's current IndicatorId, which changes when a
                // parameter or unit is edited, so the returned entity reflects those edits.
                IndicatorEntity entity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(row.IndicatorId);

                List<string> parameterList = new List<string>();
                if (entity.ParameterList != null && entity.ParameterList.Count > 0)
                {
                    // The filter caption comes as lines joined by CRLF; a first line equal to the
                    // indicator's CategoryName is a title and is dropped below.
                    string parameter = IndicatorParamUtil.GetFilterStockParaCaption(entity, "\r\n");
                    string[] parameters = parameter.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    parameterList.AddRange(parameters);
                }
                if (parameterList.Count > 0 && parameterList[0] == entity.CategoryName)
                {
                    parameterList.RemoveAt(0);
                }

                //添加 条件 参数名 参数值 指标名称
                #region 添加 条件 参数名

                string p = "";
                // Each remaining line without "单位" contributes the text after its first ']', so
                // lines "[N]5" and "[M]10" give p = "5;10" and the report entry "(5;10)"; a row
                // without parameters gets an empty string.
                for (int i = 0; i < parameterList.Count; i++)
                {
                    string line = parameterList[i];
                    if (line.Contains("单位"))
                    {
                        continue;
                    }                    
                    string[] ps = line.Split(new char[] { ']' });
                    p += ps[1] + ";";
                }
                if (p.EndsWith(";"))
                    p = p.Substring(0, p.Length - 1);
                dictFilterReport[row.RowNumber] = string.IsNullOrEmpty(p) ? "" : "(" + p + ")";

                #endregion

                // Operator and value come from cells 3 and 5; null cells become empty strings so
                // that the string tests below never see null.
                string operation = row.CellList[3].CellValue;
                string operateValue = row.CellList[5].CellValue;

                if (operation == null)
                    operation = "";
                if (operateValue == null)
                    operateValue = "";

                string unit = row.CellList[7].CellValue;

                // Both an ASCII ';' and the full-width separator are accepted: a typed "5;10"
                // becomes "5；10" and splits into "5" and "10", which are passed to the helper as
                // strings.
                if (operation.StartsWith("介于"))
                {
                    string opV = operateValue;
                    if (opV.Contains(";"))
                        opV = opV.Replace(";", splitStr);
                    string[] ss = opV.Split(new string[] { splitStr }, StringSplitOptions.RemoveEmptyEntries);
                    // An empty or one-sided interval gives fewer than two elements and no interval
                    // filter is applied.
                    if (ss.Length >= 2)
                        filterHelper.Fileter(row.RowNumber, row.IndicatorId, ss[0], ss[1]);

                    // The value entry is written whether or not an interval filter was registered.
                    dictFilterValue[row.RowNumber] = operation + "|" + opV + "|" + unit;
                }
                else if (operation == "大于指标" || operation == "小于指标")
                {
                    // The compare target comes from the Tag, for example "1203|4" gives indicator
                    // 1203 on row 4. A missing Tag, or one without exactly two parts, registers no
                    // filter and writes no value entry, and a part that cannot be parsed becomes
                    // 0.
                    string tag = row.CellList[5].Tag;
                    if (!string.IsNullOrEmpty(tag))
                    {
                        string[] tags = tag.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        if (tags.Length == 2)
                        {
                            int indid = 0;
                            int rowid = 0;
                            int.TryParse(tags[0], out indid);
                            int.TryParse(tags[1], out rowid);

                            // The compared row number and indicator id are passed to the helper in
                            // place of a value; the greater-than label maps to GeIndicator and the
                            // less-than label to LtIndicator.
                            filterHelper.Fileter(row.RowNumber, row.IndicatorId, 
                                operation == "大于指标" ? TableContextMenu.MenuItemMode.GeIndicator : TableContextMenu.MenuItemMode.LtIndicator, "", rowid, indid, 0, false, "");

                            dictFilterValue[row.RowNumber] = operation + "|" + operateValue + "|" + unit;
                        }
                    }
                }
                else
                {
                    // operateObj starts at 0 and topnum at 0, so a TOP row passes 0 as its value
                    // and every other row passes a TOP count of 0.
                    object operateObj = 0;
                    int topnum = 0;
                    // The TOP count is cut at the first '.' and stripped of ',' group separators,
                    // so "1,000.00" becomes 1000. A count that parses to 0, or fails to parse,
                    // shows a message and returns the dictionary built so far, and the remaining
                    // rows are not processed.
                    if (operation.ToLower() == "top")
                    {
                        int xIndex = operateValue.IndexOf('.');
                        string nValue = xIndex > -1 ? operateValue.Substring(0, xIndex) : operateValue;
                        if (nValue.Contains(","))
                        {
                            nValue = nValue.Replace(",", "");
                        }
                        int.TryParse(nValue, out topnum);
                        if (topnum == 0||topnum.ToString().Contains("."))
                        {
                            MessageHelper.MessageShow("提示", row.CellList[0].CellValue + "的数值必须是正整数,请修改！");
                            return dict;
                        }
                    }
                    else
                    {
                        // Non-TOP values are converted by the row's data type; for operator ">"
                        // and value "12.50" on a Double row the entry becomes ">|12.5|" followed
                        // by the unit text.
                        operateObj = StringToObject(row.IndicatorDataType, operateValue);
                        dictFilterValue[row.RowNumber] = string.IsNullOrEmpty(operation) ? "全部" : operation + "|"
                            + (operateObj == null ? null : operateObj.ToString()) + "|" + unit;
                    }

                    // An empty operator means the row is unfiltered: any helper filter under "#"
                    // plus RowNumber is removed and the RowNumber is recorded in the cancelled
                    // list. A row that had no filter is not recorded.
                    if (string.IsNullOrEmpty(operation))
                    {
                        string key = "#" + row.RowNumber.ToString();
                        if (filterHelper.DictFilter.ContainsKey(key))
                        {
                            filterHelper.DictFilter.Remove(key);
                            canFilterRowNoList.Add(row.RowNumber);
                        }
                    }
                    else
                    {
                        // Every other operator, TOP included, is registered through its menu mode;
                        // operator text that is not recognised maps to All.
                        TableContextMenu.MenuItemMode mode = StringToItemMode(operation);
                        filterHelper.Fileter(row.RowNumber, row.IndicatorId, mode, operateObj == null ? "" : operateObj.ToString(), 0, 0, topnum, true, "");
                    }
                }

                // Rows are keyed by RowNumber; if a RowNumber appears twice, the first entity is
                // kept.
                if (!dict.ContainsKey(row.RowNumber))
                    dict.Add(row.RowNumber, entity);
            }
            return dict;
        }

        /// <summary>
        /// 根据操作符获取对应的菜单模式
        /// </summary>
        /// <param name="operation">操作字符串</param>
        /// <returns>菜单模式</returns>
        public TableContextMenu.MenuItemMode StringToItemMode(string operation)
        {
            // Anything not listed, including the empty operator and the interval label, falls
            // through to All; matching is exact and case-sensitive, so only upper-case "TOP" maps
            // to TenMax.
            TableContextMenu.MenuItemMode mode = TableContextMenu.MenuItemMode.All;
            switch (operation)
            {
                case "=":
                    mode = TableContextMenu.MenuItemMode.Equal;
                    break;
                case "<>":
                    mode = TableContextMenu.MenuItemMode.NotEqual;
                    break;
                case "包含":
                    mode = TableContextMenu.MenuItemMode.Contains;
                    break;
                case "不包含":
                    mode = TableContextMenu.MenuItemMode.NotContains;
                    break;
                case ">":
                    mode = TableContextMenu.MenuItemMode.More;
                    break;
                case ">=":
                    mode = TableContextMenu.MenuItemMode.MoreOrEqual;
                    break;
                case "<":
                    mode = TableContextMenu.MenuItemMode.Less;
                    break;
                case "<=":
                    mode = TableContextMenu.MenuItemMode.LessOrEqual;
                    break;
                case "TOP":
                    mode = TableContextMenu.MenuItemMode.TenMax;
                    break;
                case "大于指标":
                    mode = TableContextMenu.MenuItemMode.GeIndicator;
                    break;
                case "小于指标":
                    mode = TableContextMenu.MenuItemMode.LtIndicator;
                    break;                
            }
            return mode;
        }

        /// <summary>
        /// 给具体的类型赋值
        /// </summary>
        /// <param name="dataType">数据类型</param>
        /// <param name="operateValue">操作值</param>
        /// <returns>具体的类型</returns>
        private object StringToObject(DataType dataType, string operateValue)
        {
            // A failed parse keeps the TryParse default, so an empty or invalid value becomes 0
            // for the numeric types and DateTime.MinValue for DateTime.
            object operateObj = 0;
            switch (dataType)
            {
                // Date, year, month and time types are converted to doubles, like the numeric
                // types.
                case DataType.Currency:
                case DataType.Numerical:
                case DataType.Integer:
                case DataType.Double:
                case DataType.Percent:
                case DataType.Date:
                case DataType.Year:
                case DataType.Month:
                case DataType.Time:
                    double db = 0;
                    double.TryParse(operateValue, out db);
                    operateObj = db;
                    break;
                case DataType.Decimal:
                    decimal dm = 0;
                    decimal.TryParse(operateValue, out dm);
                    operateObj = dm;
                    break;
                case DataType.DateTime:
                    DateTime dt = DateTime.MinValue;
                    DateTime.TryParse(operateValue, out dt);
                    operateObj = dt;
                    break;
                // Any other data type, such as text, keeps the raw string.
                default:
                    operateObj = operateValue;
                    break;
            }
            return operateObj;
        }

        /// <summary>
        /// 关闭控件
        /// </summary>
        /// <param name="location"></param>
        /// <param name="isForceClose"></param>
        public void CloseControl(Point location, bool isForceClose = false)
        {
            GarmeRia row = null;
            // The editors belong to the row at curRowIndex. When this is called from a new cell
            // click, that index still points to the previously selected row; an out-of-range index
            // commits nothing.
            if (curRowIndex >= 0 && curRowIndex < table.Rows.Count)
                row = table.Rows[curRowIndex];

            if (textBox != null && textBox.Visible)
            {
                // A forced close hides the text box without copying its text into the row.
                if (isForceClose)
                    textBox.Visible = false;
                else
                {
                    // A point inside the text box, such as the location of the value cell it
                    // covers, leaves it open; a point outside commits the text to the value cell
                    // and empties the box.
                    if (!(location.X >= textBox.Left && location.X <= textBox.Right
                                        && location.Y >= textBox.Top && location.Y <= textBox.Bottom))
                    {
                        if (row != null)
                            row.CellList[5].CellValue = textBox.Text;
                        textBox.Visible = false;
                        textBox.Text = "";
                    }
                }
            }
            if (emBeweenControl != null && emBeweenControl.Visible)
            {
                // A forced close hides the interval editor without committing its result.
                if (isForceClose)
                    emBeweenControl.Visible = false;
                else
                {
                    if (!(location.X >= emBeweenControl.Left && location.X <= emBeweenControl.Right
                                        && location.Y >= emBeweenControl.Top && location.Y <= emBeweenControl.Bottom))
                    {
                        emBeweenControl.Visible = false;
                        if (row != null)
                        {
                            string input = "";
                            // Result holds one object for single-value editing and two for an
                            // interval; any count that matches neither case leaves input empty,
                            // which clears the value cell.
                            List<object> list = emBeweenControl.Result;
                            if (row.IndicatorDataType == DataType.DateTime)
                            {
                                string operation = row.CellList[3].CellValue;
                                if (operation == "介于（区间）" && list.Count == 2)
                                {
                                    // Dates are written as yyyy-MM-dd, and an interval joins the
                                    // start and end with the full-width separator.
                                    input = Convert.ToDateTime(list[0]).ToString("yyyy-MM-dd") + splitStr + Convert.ToDateTime(list[1]).ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    if (list.Count == 1)
                                    {
                                        input = Convert.ToDateTime(list[0].ToString()).ToString("yyyy-MM-dd");
                                    }
                                }
                            }
                            else
                            {
                                string operation = row.CellList[3].CellValue;
                                if (operation == "介于（区间）" && list.Count == 2)
                                {
                                    // Two empty ends clear the value; otherwise each end is
                                    // formatted with two decimals, so 1.5 and 3 give "1.50；3.00",
                                    // with group separators following the current culture.
                                    if (list[0] == null && list[1] == null)
                                        input = "";
                                    else
                                        input = Convert.ToDouble(list[0]).ToString("N2") + splitStr + Convert.ToDouble(list[1]).ToString("N2");
                                }
                                else
                                {
                                    if (list.Count == 1)
                                    {
                                        // A TOP count keeps only the text before the first '.',
                                        // for example "12.7" gives "12"; other single numbers are
                                        // formatted with two decimals.
                                        if (operation.ToLower() == "top")
                                        {
                                            string pv = list[0].ToString();
                                            int xIndex = pv.IndexOf('.');
                                            input = xIndex > -1 ? pv.Substring(0, xIndex) : pv;
                                        }
                                        else
                                        {
                                            input = Convert.ToDouble(list[0]).ToString("N2");
                                        }
                                    }
                                }
                            }
                            row.CellList[5].CellValue = input;
                        }
                    }
                }
            }

            // Focus goes back to the parent through Invoke, which runs the call on the thread that
            // owns the parent's handle; the redraw afterwards makes committed values visible.
            ParentControlFocusHandler handler = new ParentControlFocusHandler(ParentControlFocus);
            ParentControl.Invoke(handler);
            InvalidateRegion(this);
        }

        /// <summary>
        /// 当前控件的焦点
        /// </summary>
        private void ParentControlFocus()
        {
            ParentControl.Focus();
        }

        /// <summary>
        /// 删除筛选
        /// </summary>
        /// <param name="seniorKeyList">需要删除的选股指标渲染唯一键值</param>
        public void DeleteRowBySeniorKey(List<int> seniorKeyList)
        {
            // Rows are matched by RowNumber. After a removal the index is stepped back, so the row
            // that moved into the freed slot is also checked.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                GarmeRia row = table.Rows[i];
                if (!seniorKeyList.Contains(row.RowNumber))
                    continue;
                DeleteRows(row);
                i--;
            }
            // A single redraw follows all the removals.
            newBroadTable.Update();
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // Clears the helper's filters, all rows and both dictionaries, but leaves the
            // cancelled-row list unchanged.
            filterHelper.ClearFileter();
            table.Rows.Clear();
            if (dictFilterReport != null)
                dictFilterReport.Clear();
            if (dictFilterValue != null)
                dictFilterValue.Clear();
            if (newBroadTable != null)
                newBroadTable.Update();
        }

        #endregion 公共方法

        #region 私有方法

        /// <summary>
        /// 获取控件
        /// </summary>
        private void IniControl()
        {
            // The text box and the interval editor are created once, hidden, and parented to
            // ParentControl; SetShowControl later moves them over the value cell and shows them.
            textBox = new TextBox();
            textBox.Visible = false;
            if (!ParentControl.Controls.Contains(textBox))
                ParentControl.Controls.Add(textBox);

            emBeweenControl = new BetweenUserControl();
            emBeweenControl.Visible = false;
            if (!ParentControl.Controls.Contains(emBeweenControl))
                ParentControl.Controls.Add(emBeweenControl);

            // One menu is reused for operators, units and compare targets, and each caller
            // replaces its ItemList and size before showing it.
            operateMenu = new DropContextMenu();
            operateMenu.IsDrawTopLine = true;
            operateMenu.IconBackground = BrushManager.Brush_222_222_222;
            operateMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            operateMenu.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(operateMenu_SelectedItemChanged);
        }

        /// <summary>
        /// 配置表格环境信息
        /// </summary>
        private void IniTable()
        {
            table = new EMTable();
            table.IsDataFilter = true;
            table.AllowSelectedColumn = false;//允许table表行选中
            //筛选表格背景色
            table.EmTableStyle.ColumnHeaderBackground = BrushManager.Brush_255_255_255;
            table.EmTableStyle.RowEvenBackground = BrushManager.Brush_255_255_255;
            table.EmTableStyle.RowOddBackground = BrushManager.Brush_255_255_255;
            // Columns are created in order, so the cell indexes are fixed: 0 name, 1 parameter
            // button, 2 spacer, 3 operator, 4 spacer, 5 value, 6 spacer, 7 unit, 8 spacer, 9
            // delete, where every -3 column is a narrow unlabeled spacer. Adding or reordering a
            // column shifts every hard-coded index in this class.
            CyviRa cyviRa = table.AddColumn(-1, "指标名称");
            cyviRa.Width = 190;
            cyviRa = table.AddColumn(-2, "参数设置", null,true, ColumnMode.ButtonColumn);
            cyviRa.Width = 270;
            cyviRa.IsDrawBorder = true;
            cyviRa = table.AddColumn(-3, "", null, false);
            cyviRa.Width = 20;

            cyviRa = table.AddColumn(-4, "运算符", null, true, ColumnMode.ComboxColumn);
            cyviRa.Width = 100;
            cyviRa.IsDrawBorder = true;
            cyviRa = table.AddColumn(-3, "", null, false);
            cyviRa.Width = 30;

            cyviRa = table.AddColumn(-5, "数值",null,false);
            cyviRa.Width = 250;
            cyviRa.IsDrawBorder = true;
            cyviRa = table.AddColumn(-3, "", null, false);
            cyviRa.Width = 30;
            cyviRa = table.AddColumn(-6, "单位", null, true, ColumnMode.ComboxColumn);
            cyviRa.Width = 100;
            cyviRa.IsDrawBorder = true;
            cyviRa = table.AddColumn(-3, "", null, false);
            cyviRa.Width = 30;

            cyviRa = table.AddColumn(-7, "删除", null, false, ColumnMode.ButtonColumn);
            cyviRa.Width = 80;
            cyviRa.Image = ImageIconManager.Filter_Reset_Image;
            cyviRa.HoverImage = ImageIconManager.Filter_Reset_Click_Image;
            cyviRa.ClickImage = ImageIconManager.Filter_Reset_Click_Image;
            // The table becomes the view's data source only after all of its columns exist.
            newBroadTable.DataSource = table;
            table.TempColumnHeight = 30;

            IniTableEvent();
        }

        /// <summary>
        /// 设置表格天健
        /// </summary>
        private void IniTableEvent()
        {
            // Cell clicks and wheel events come from the table view; each of these handlers is
            // detached again in Dispose.
            newBroadTable.SelectedCellChanged += new NewBroadTable.SelectedCellChangedHandler(newBroadTable_SelectedCellChanged);
            newBroadTable.MouseWheel += new NewBroadTable.MouseWheelHandler(newBroadTable_MouseWheel);
            DataCore.CreateInstance().CustomerIndicatorEntityGenerated += new EventHandler<IndicatorEntityEventArgs>(NewBroadFilter_CustomerIndicatorEntityGenerated);
        }

        /// <summary>
        /// 鼠标滚轮事件
        /// </summary>
        void newBroadTable_MouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel events from the table view are raised again through this control's own
            // MouseWheel event.
            if (MouseWheel != null)
                MouseWheel(sender, e);
        }

        /// <summary>
        /// 筛选table选择项发生变化
        /// </summary>
        /// <param name="colIndex">列号</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="point">鼠标位置</param>
        private void newBroadTable_SelectedCellChanged(int colIndex, int rowIndex, Point point)
        {
            // TableMouseDown is raised on every selection before the index check, including clicks
            // that hit no cell.
            if (TableMouseDown != null)
                TableMouseDown(point);
            if (colIndex < 0 || rowIndex < 0)
                return;

            // rowIndex is a position in table.Rows, not a RowNumber.
            GarmeRia row = table.Rows[rowIndex];
            CyviRa column = table.Columns[colIndex];

            // CloseControl runs before curRowIndex changes, so an open editor commits into the
            // previously selected row. The clicked cell's own text location counts as inside an
            // editor placed there, so clicking the cell being edited keeps its editor open.
            CloseControl(row.CellList[colIndex].TextRect.Location);
            curColIndex = colIndex;
            curRowIndex = rowIndex;


            switch (colIndex)
            {
                // The parameter editor opens only when ParameterManagerNew reports a parameter UI
                // for the indicator. It receives ChartID and RowNumber, the same pair that
                // NewBroadFilter_CustomerIndicatorEntityGenerated checks when results arrive.
                case 1://参数设置
                    IndicatorEntity indEntity = CalveTor.Data.DataCore.DataCore.CreateInstance().
                        GetIndicatorEntityByCustomerId(row.IndicatorId);
                    column.IsParamterShow = ParameterManagerNew.Intance.IsShowParamUi(indEntity);
                    if (column.IsParamterShow)
                        ParameterManagerNew.Intance.ModifySingleParameter(ChartID,
                            indEntity, null, ParameterManagerNew.ParamIn.Table, row.RowNumber);
                    break;
                case 3://运算符
                    SetOperater();
                    break;
                case 5://数值
                    // With a compare operator the value cell lists the other compatible rows, and
                    // the menu is shown only when it has at least one item; other operators open
                    // the text box or the interval editor.
                    if (row.CellList[3].CellValue == "大于指标"||
                        row.CellList[3].CellValue == "小于指标")
                    {
                        SetIndicatorCompare(row);
                        if (operateMenu.ItemList != null && operateMenu.ItemList.Count > 0)
                            operateMenu.Show(ParentControl, new Point(row.CellList[colIndex].TextRect.Left, row.CellList[colIndex].TextRect.Bottom), "");
                    }
                    else
                        SetShowControl();
                    break;
                case 7://单位
                    SetUnitCombox();
                    break;
                // Column 9 is the delete button: the row's filter and the row are removed, the
                // view is redrawn, and DeleteRowClick receives the RowNumber.
                case 9:
                    DeleteRows(row);
                    newBroadTable.Update();
                    if (DeleteRowClick != null)
                        DeleteRowClick(row.RowNumber);
                    break;
            }
        }

        /// <summary>
        /// 运算符菜单单击事件
        /// </summary>
        /// <param name="item"></param>
        void operateMenu_SelectedItemChanged(Item item)
        {
            // Items named "ci_" plus "indicatorId|rowNumber" come from SetIndicatorCompare; the
            // prefix is stripped and the rest is stored in the value cell's Tag, so "ci_1203|4"
            // gives "1203|4".
            if (item.Name.StartsWith("ci_"))//大于指标或者小于指标参数值
            {
                GarmeRia row = table.Rows[curRowIndex];
                row.CellList[5].CellValue = item.ItemText;
                row.CellList[5].Tag = item.Name.Replace("ci_","");
            }
            else
            {
                // Choosing an operator opens the value editor at once; choosing a unit does not.
                ItemClick(item);
                if (!item.Name.StartsWith("unit"))
                    SetShowControl();
            }
        }

        /// <summary>
        /// 自定义指标结果后触发
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">传值参数</param>
        void NewBroadFilter_CustomerIndicatorEntityGenerated(object sender, IndicatorEntityEventArgs e)
        {
            // Only results for this control's ChartID are handled.
            if (e.ChartId != ChartID)
                return;

            List<IndicatorEntityEx> list = e.IndicatorExList;
            if (list == null || list.Count == 0)
                return;

            foreach (IndicatorEntityEx ex in list)
            {
                // ex.IndicatorIndex is matched against RowNumber; the matching row takes the new
                // customer indicator id, and its parameter and unit cells are rebuilt from the new
                // entity.
                foreach (GarmeRia row in table.Rows)
                {
                    if (row.RowNumber != ex.IndicatorIndex)
                        continue;
                    row.IndicatorId = ex.CustomerIndicatorId;
                    string unit = "";
                    IndicatorEntity entity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(row.IndicatorId);
                    row.CellList[1].CellValue = GetParamterString(entity,out unit);
                    row.CellList[7].CellValue =unit;
                    row.CellList[7].IsHasUnit = !string.IsNullOrEmpty(unit);
                }
            }
            newBroadTable.Update();
        }

        /// <summary>
        /// 参数列自定义指标参数串生成
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        private string GetParamterString(IndicatorEntity indicator,out string unit)
        {
            unit = "";
            // An indicator without parameters shows an empty parameter cell and no unit.
            if (indicator.ParameterList == null || indicator.ParameterList.Count == 0)
                return "";
            string param = IndicatorParamUtil.GetParaCaption(indicator);
            string[] paras = param.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder builder = new StringBuilder();
            // A line starting with "[单位]" supplies the unit with that tag removed, a line equal to
            // CategoryName is skipped, and every other line contributes the text after its first
            // ']'; lines "[N]5" and "[M]10" give "5;10".
            for (int i = 0; i < paras.Length; i++)
            {
                string line = paras[i];
                if (line.StartsWith("[单位]"))
                {
                    unit = line.Replace("[单位]", "");
                    continue;
                }
                if (line == indicator.CategoryName)
                    continue;
                string[] ps = line.Split(new char[] { ']' });
                builder.Append(ps[1]).Append(";");
            }
            string strParam = builder.ToString();
            if (strParam.EndsWith(";"))
                strParam = strParam.Substring(0, strParam.Length - 1);

            return strParam;
        }

        /// <summary>
        /// 单击操作符
        /// </summary>
        private void SetOperater()
        {
            // The menu offers the operators for the row's data-type group; it is sized to the
            // operator column and shown one row height below the cell.
            GarmeRia row = table.Rows[curRowIndex];
            MenuMode mode = table.GetMenuMode(row.IndicatorDataType);
            List<Item> itemList = CreateOperate(mode);
            // The height is the item count times the first item's height plus 4; with 11 numeric
            // operators and an item height of 20, that would be 224.
            int height = itemList.Count * itemList[0].ItemHeight + 4;
            operateMenu.ItemList.Clear();
            operateMenu.MenuItemHeight = height;
            operateMenu.Size = new Size(table.Columns[curColIndex].Width, height);
            operateMenu.ItemList = itemList;
            Point point = row.CellList[curColIndex].TextRect.Location;
            operateMenu.Show(ParentControl, new Point(point.X, point.Y + table.RowHeight), "");
        }

        /// <summary>
        /// 创建运行符
        /// </summary>
        /// <param name="mmMode"></param>
        private List<Item> CreateOperate(MenuMode mmMode)
        {
            // Item names are what ItemClick switches on, and captions become the operator cell
            // text that StringToItemMode and GetIndicatorEntityDict read back. Each group starts
            // with an empty "all" item that removes the filter. Date rows offer no "<>" and no
            // TOP, and a mode that is not listed yields an empty list.
            List<Item> result = new List<Item>();
            switch (mmMode)
            {
                case MenuMode.String:
                    result.Add(CreateItem("", "all"));
                    result.Add(CreateItem("=", "eq"));
                    result.Add(CreateItem("<>", "noteq"));
                    result.Add(CreateItem("包含", "contain"));
                    result.Add(CreateItem("不包含", "notcontain"));
                    break;
                case MenuMode.Numerical:
                    result.Add(CreateItem("", "all"));
                    result.Add(CreateItem(">", "gl"));
                    result.Add(CreateItem(">=", "gle"));
                    result.Add(CreateItem("<", "lt"));
                    result.Add(CreateItem("<=", "lte"));
                    result.Add(CreateItem("=", "eq"));
                    result.Add(CreateItem("<>", "noteq"));
                    result.Add(CreateItem("介于（区间）", "beween"));
                    result.Add(CreateItem("TOP", "top"));
                    result.Add(CreateItem("大于指标", "glIndicator"));
                    result.Add(CreateItem("小于指标", "ltIndicator"));
                    break;
                case MenuMode.DateTime:
                    result.Add(CreateItem("", "all"));
                    result.Add(CreateItem(">", "gl"));
                    result.Add(CreateItem(">=", "gle"));
                    result.Add(CreateItem("<", "lt"));
                    result.Add(CreateItem("<=", "lte"));
                    result.Add(CreateItem("=", "eq"));
                    result.Add(CreateItem("介于（区间）", "beween"));
                    result.Add(CreateItem("大于指标", "glIndicator"));
                    result.Add(CreateItem("小于指标", "ltIndicator"));
                    break;
            }
            return result;
        }

        /// <summary>
        /// 创建菜单项
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private Item CreateItem(string caption, string name)
        {
            return new Item()
            {
                ItemText = caption,
                Name = name,
                Item_Type = Item.ItemType.Text,
            };
        }

        /// <summary>
        /// 设置显示部件
        /// </summary>
        private void SetShowControl()
        {
            // Reads the row at curRowIndex, so it must follow a cell click or menu choice that set
            // that index.
            GarmeRia row = table.Rows[curRowIndex];
            string operation = row.CellList[3].CellValue;
            string value = row.CellList[5].CellValue;
            // Without an operator there is nothing to edit, so the value is cleared and no editor
            // opens.
            if (string.IsNullOrEmpty(operation))
            {
                row.CellList[5].CellValue = "";
                newBroadTable.Refresh();
                return;
            }
            Point point = row.CellList[5].TextRect.Location;
            MenuMode mode = table.GetMenuMode(row.IndicatorDataType);
            switch (mode)
            {
                // Text rows are edited in the plain text box, which is laid over the value cell,
                // pre-filled with the current value and given a caret at the end.
                case MenuMode.String:
                    if (!string.IsNullOrEmpty(operation))
                    {
                        textBox.Visible = true;
                        textBox.Focus();
                        textBox.Width = table.Columns[5].Width;
                        textBox.Location = point;
                        textBox.Text = value;
                        textBox.SelectionStart = textBox.TextLength;
                    }
                    break;
                case MenuMode.DateTime:
                    if (!string.IsNullOrEmpty(operation))
                    {
                        // A stored interval such as "1；5" is not passed to a single-value editor,
                        // so switching from an interval to a single operator starts empty.
                        if (!operation.StartsWith("介于")&&value!=null&&value.Contains(splitStr))
                            value = null;

                        // Compare operators show the menu that SetIndicatorCompare has already
                        // filled, instead of an editor.
                        if (operation == "大于指标" || operation == "小于指标")
                        {
                            if (operateMenu.ItemList != null && operateMenu.ItemList.Count > 0)
                                operateMenu.Show(ParentControl, new Point(point.X, point.Y + table.RowHeight), "");
                        }
                        else
                        {
                            emBeweenControl.Location = point;
                            emBeweenControl.Visible = true;
                            emBeweenControl.SetControlType(
                                operation.StartsWith("介于") ? BetweenUserControl.ShowControlType.BetweenDatetime
                                : BetweenUserControl.ShowControlType.SingleDateTime, value);
                        }
                    }
                    break;
                case MenuMode.Numerical:
                    if (!string.IsNullOrEmpty(operation))
                    {
                        if (!operation.StartsWith("介于") && value != null && value.Contains(splitStr))
                            value = null;

                        if (operation == "大于指标" || operation == "小于指标")
                        {
                            if (operateMenu.ItemList != null && operateMenu.ItemList.Count > 0)
                                operateMenu.Show(ParentControl, new Point(point.X, point.Y + table.RowHeight), "");
                        }
                        else
                        {
                            emBeweenControl.Location = point;
                            emBeweenControl.Visible = true;
                            emBeweenControl.SetControlType(
                                operation.StartsWith("介于") ? BetweenUserControl.ShowControlType.BetweenNuber
                                : BetweenUserControl.ShowControlType.SingleNumber, value);
                            // The TOP flag switches the numeric editor into its mode for entering
                            // the count.
                            emBeweenControl.SetNumericUpForTop(operation.ToLower().Trim() == "top");
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// 设置单位下拉框
        /// </summary>
        private void SetUnitCombox()
        {
            GarmeRia row = table.Rows[curRowIndex];
            // Units come from ParameterManagerNew for the row's indicator, and with none the click
            // does nothing. Each item is named "unit", so the menu handler routes it to the unit
            // branch of ItemClick.
            List<UnitNameValue> unitList = ParameterManagerNew.Intance.GetUnitItemList(row.IndicatorId);
            if (unitList == null || unitList.Count == 0)
                return;
            operateMenu.ItemList.Clear();
            List<Item> itemList = new List<Item>();
            foreach (UnitNameValue unit in unitList)
            {
                itemList.Add(CreateItem(unit.Name, "unit"));
            }
            int height = itemList.Count * itemList[0].ItemHeight + 4;
            operateMenu.MenuItemHeight = height;
            operateMenu.Size = new Size(table.Columns[curColIndex].Width, height);
            operateMenu.ItemList = itemList;
            operateMenu.Show(ParentControl, new Point(row.CellList[curColIndex].TextRect.X,
                row.CellList[curColIndex].TextRect.Y + table.RowHeight), "");
        }

        /// <summary>
        /// 选择可以比对的指标
        /// </summary>
        private void SetIndicatorCompare(GarmeRia row)
        {
            operateMenu.ItemList.Clear();
            List<Item> itemList = new List<Item>();
            // Offers every other row with the same data type; the item text is the name followed
            // by the parameters in parentheses, and the item name encodes
            // "ci_indicatorId|rowNumber".
            foreach (GarmeRia erow in table.Rows)
            {
                if (erow == row)
                    continue;
                if (erow.IndicatorDataType != row.IndicatorDataType)
                    continue;

                string itemText = erow.CellList[0].CellValue + "(" + erow.CellList[1].CellValue+")";
                itemList.Add(CreateItem(itemText, "ci_" + erow.IndicatorId.ToString()+"|"+erow.RowNumber.ToString()));
            }

            // Each item adds its height plus a fixed 3 to the menu height, which is 0 when no
            // other row qualifies; callers show the menu only when it has items.
            int height = itemList.Count > 0 ? itemList.Count * itemList[0].ItemHeight + 3 : 0;
            operateMenu.MenuItemHeight = height;
            operateMenu.Size = new Size(row.CellList[5].TextRect.Width, height);
            operateMenu.ItemList = itemList;

            // If the value cell already holds a choice, the first item whose text starts with that
            // choice sets the Tag that GetIndicatorEntityDict reads; with no match the Tag is left
            // unchanged.
            string selValue = row.CellList[5].CellValue;
            if (string.IsNullOrEmpty(selValue))
                return;
            foreach (Item item in itemList)
            {
                if (!item.ItemText.StartsWith(selValue))
                    continue;
                row.CellList[5].Tag = item.Name.Replace("ci_", "");
                break;
            }
        }

        /// <summary>
        /// 运算符菜单单击事件
        /// </summary>
        /// <param name="item"></param>
        private void ItemClick(Item item)
        {
            GarmeRia row = table.Rows[curRowIndex];

            // Choosing a unit asks ParameterManagerNew for the indicator id that carries that unit
            // and replaces the row's IndicatorId, so later lookups use that indicator.
            if (item.Name.StartsWith("unit"))
            {
                row.IndicatorId = ParameterManagerNew.Intance.GetNewIndicatorId(row.IndicatorId, item.ItemText);
                row.CellList[7].CellValue = item.ItemText;
            }
            else
            {
                // Any operator change clears the compare Tag. TOP pre-fills a count of 10, compare
                // operators rebuild the target list, and every other operator clears the value.
                row.CellList[3].CellValue = item.ItemText;
                row.CellList[5].Tag = "";
                switch (item.Name)
                {
                    case "top":
                        row.CellList[5].CellValue = "10";
                        break;
                    case "glIndicator":
                    case "ltIndicator":
                        SetIndicatorCompare(row);
                        break;
                    default:
                        row.CellList[5].CellValue = "";
                        break;
                }
            }
            InvalidateRegion(this);
            newBroadTable.Refresh();
        }

        /// <summary>
        /// 删除行
        /// </summary>
        private void DeleteRows(GarmeRia row)
        {
            // Filters are keyed by "#" plus RowNumber, the same key GetIndicatorEntityDict checks.
            if (filterHelper.DictFilter.ContainsKey("#" + row.RowNumber.ToString()))
                filterHelper.RemoveFileterByColNo(row.RowNumber);
            table.Rows.Remove(row);
            // After any removal, curRowIndex moves back by one whenever it is not negative.
            if (curRowIndex > -1)
                curRowIndex--;
        }

        /// <summary>
        /// 大小发生变化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the table view covering this control after a size change.
            newBroadTable.ClientRectangle = new Rectangle(
                Left, Top, Width, Height);
            InvalidateRegion(this);
        }

        /// <summary>
        /// 鼠标滚轮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            // The base result is returned unchanged; MouseWheel listeners are notified after the
            // base handling.
            bool result = base.OnMouseWheel(sender, e);
            if (MouseWheel != null)
                MouseWheel(sender, e);
            return result;
        }

        /// <summary>
        /// 委托函数，改变父窗口FOCSUS
        /// </summary>
        private delegate void ParentControlFocusHandler();

        #endregion 私有方法

        #region 事件
        /// <summary>
        ///  Table表选中事件委托
        /// </summary>
        /// <param name="location">鼠标位置</param>
        public delegate void TableMouseDownHandler(Point location);

        /// <summary>
        /// 单击选择项时触发
        /// </summary>
        public event TableMouseDownHandler TableMouseDown;

        /// <summary>
        /// 删除行的处理
        /// </summary>
        /// <param name="seniorKey">行号</param>
        public delegate void DeleteRowHandler(int seniorKey);

        /// <summary>
        /// 删除选股指标事件
        /// </summary>
        public event DeleteRowHandler DeleteRowClick;

        /// <summary>
        /// 滚轮操作事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void MouseWheelHandler(object sender, MouseEventArgs e);

        /// <summary>
        /// 表格滚动时触发
        /// </summary>
        public event MouseWheelHandler MouseWheel;

        #endregion

        #region 释放资源
        /// <summary>
        /// 析构
        /// </summary>
        public override void Dispose()
        {
            // Each handler attached in IniTableEvent and IniControl is detached here.
            newBroadTable.SelectedCellChanged -= new NewBroadTable.SelectedCellChangedHandler(newBroadTable_SelectedCellChanged);
            newBroadTable.MouseWheel -= new NewBroadTable.MouseWheelHandler(newBroadTable_MouseWheel);
            CalveTor.Data.DataCore.DataCore.CreateInstance().CustomerIndicatorEntityGenerated -= new EventHandler<IndicatorEntityEventArgs>(NewBroadFilter_CustomerIndicatorEntityGenerated);

            operateMenu.SelectedItemChanged -= new DropContextMenu.SelectedItemChangedHandler(operateMenu_SelectedItemChanged);

            // Clearing the events drops outside listeners; canFilterRowNoList becomes null, so
            // CancelFilterRowNoList returns null afterwards.
            TableMouseDown = null;
            DeleteRowClick = null;
            canFilterRowNoList = null;
            MouseWheel = null;
            base.Dispose();
            // The menu is disposed only after the base Dispose has run.
            operateMenu.Dispose();
        }
        #endregion 
    }
}
