/*
 * Shows grouped statistics for the rows of a browser table as a toolbar band above a
 * two-frozen-column table. The toolbar holds calculation-mode radio buttons, weight and sort combo
 * boxes, and sort, Excel export, group-settings and close buttons. Changing the mode or the weight
 * indicator calls GetData, which collects indicator ids from table columns 2 onward and asks
 * DataCore.StatisticWithGroup for a DataTable. AddRows then stores that table, syncs the radios
 * and sets the table's codes and row count. FillData writes only the visible window of rows into
 * the row objects that the table hands over through FillDataChanged. Column edits keep
 * indicatorDict, the two combo item lists and the data table's column names in step, and
 * Browser_Container must be set before data is fetched or exported.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.Data.DataCore;
using CalveTor.UI.Controls;
using CalveTor.Data.Define;
using System.Data;
using System.Text;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using EmCore.Utils;
using CalveTor.UI.Controls.BC;
using CalveTor.Global;
using CalveTor.UI.CommonChart;
using System.Drawing.Drawing2D;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.Analysis;

namespace CalveTor.UI.Module.Analysis.Statistics
{
    public class GroupStatisticChart : ChartBase
    {
        // 关闭事件
        public delegate void CloseHandler();
        /// <summary>
        /// Raised only from the close button's click, through the shared button handler.
        /// </summary>
        public event CloseHandler CloseEvent;

        /// <summary>
        /// Raised by OnMouseUp; the toolbar controls forward their own MouseUp to it with null
        /// event arguments.
        /// </summary>
        public event EventHandler StatisticsMouseUp;

        public delegate void GroupKeyDownHandler(KeyEventArgs e);
        /// <summary>
        /// Receives every table key press except Ctrl+A; with no subscriber the key handler reports
        /// the key as not handled.
        /// </summary>
        public event GroupKeyDownHandler GroupKeyDown;

        public delegate void GroupSetHandler();
        /// <summary>
        /// Raised by the group-settings button so the owner can open its grouping dialog.
        /// </summary>
        public event GroupSetHandler GroupSet;

        /// <summary>
        /// DPI-scaled height of the toolbar band that sits between the splitter and the table;
        /// layout and background drawing both offset from the splitter bottom by this amount.
        /// </summary>
        private int titleHeight;
        /// <summary>
        /// Five pixels tall at the top of the panel; its Bottom is the anchor for every other
        /// rectangle set in OnSizeChanged.
        /// </summary>
        private HSplit hs_split = null;//分离拖动条

        private ButtonExChart buttonSort = null;//排序按钮
        private ButtonExChart buttonExcel = null;//excel按钮
        private ButtonExChart buttonClose = null;//关闭按钮
        private ButtonExChart buttonSet = null;//分组设置按钮

        private ComboxExChart weight_combox_chart;//加权下拉框
        private ComboxExChart sort_combox_chart;//排序下拉框
        /// <summary>
        /// Computed in OnSizeChanged between the weight and sort combos, and used by DrawBackground
        /// to draw the sort label, so it is empty until the first resize.
        /// </summary>
        private Rectangle sortStrRect = new Rectangle();

        private RadioButtonChart rbSumChart;//求和按钮
        private RadioButtonChart rbCountChart;//计数按钮
        private RadioButtonChart rbAverageChart;//平均按钮
        private RadioButtonChart rbWeightedAverageChart;//加权平均按钮

        /// <summary>
        /// Used as a set of indicator ids that already have entries in the combo lists; key and
        /// value are always the same id, and it stops a second column with the same indicator from
        /// adding duplicate items.
        /// </summary>
        private Dictionary<int, int> indicatorDict = null;
        List<Item> weightItemList = new List<Item>();//权数的下拉框选项
        List<Item> sortItemList = new List<Item>();//排序的下拉框选项
        /// <summary>
        /// Sort direction is kept per indicator id, so switching back to an indicator sorted
        /// earlier continues toggling from its last direction.
        /// </summary>
        private Dictionary<int, CommonEnumerators.SortMode> sortDict = null;//记录排序指标及排序方式
        private GroupStatisEntity groupStatisEntity = null;//数据实体
        private DataTable groupDataTable = null;//数据
        /// <summary>
        /// Zero until a sort item is chosen and -1 after its column is deleted; the sort button
        /// acts only while this is positive.
        /// </summary>
        private int sortIndicatorId;//排序指标
        /// <summary>
        /// Chooses the number format in FillData and whether Ctrl+C output starts at the row-number
        /// cell.
        /// </summary>
        private BrowserType browserType; 
        private TableChart tableChart;
        /// <summary>
        /// Row objects currently on screen, as last reported by FillDataChanged; FillData writes
        /// into them and GetCtrlC reads from them, so both see only visible rows.
        /// </summary>
        private List<GarmeRia> rowList;
        /// <summary>
        /// The four window indices come from FillDataChanged; row indices index into groupDataTable
        /// rows, column indices into tableChart.ColumnList.
        /// </summary>
        private int firstColIndex;// 当前显示第一个列
        private int lastColIndex; // 当前显示最后一个列
        private int firstRowIndex; // 当前显示第一个行
        private int lastRowIndex; // 当前显示最后一个行
        /// <summary>
        /// Set together with groupStatisEntity in AddRows; FillData reads its calculation type to
        /// decide whether values are formatted.
        /// </summary>
        private GroupStatisEntity gsEntity;
        //左边固定列数
        private int frozenColumnCount;
        //新增列
        private CyviRa newColumn;

        /// <summary>
        /// The column most recently created by AddColumn or InsertColumn.
        /// </summary>
        public CyviRa NewColumn
        {
            get { return newColumn; }
        }

        /// <summary>
        /// The entity whose CalcType and weight indicator the radios and weight combo edit before
        /// each refetch.
        /// </summary>
        public GroupStatisEntity GroupStatisEntity
        {
            get { return groupStatisEntity; }
        }

        /// <summary>
        /// Builds the fixed layout that the rest of the class relies on: column 0 is the row number
        /// and column 1 the group code, so indicator columns start at index 2 and callers' column
        /// indices are shifted by one.
        /// </summary>
        public GroupStatisticChart(Control pControl, BrowserType browserType)
        {
            ParentControl = pControl;
            this.browserType = browserType;
            indicatorDict = new Dictionary<int, int>();
            sortDict = new Dictionary<int, CommonEnumerators.SortMode>();
            // Scaled through DPIHelper so the toolbar band keeps its proportion on high-DPI
            // screens.
            titleHeight = DPIHelper.Instance.GetDPIValue(30);

            tableChart = new TableChart(ParentControl);
            tableChart.Property.IsDistinguishOddRow = true;
            tableChart.Property.IsAllowSelectedColumn = true;
            tableChart.Property.IsDrawCellBorder = true;
            tableChart.Property.IsDrawBoder = true;
            tableChart.Property.IsHasFrozenLine = true;
            tableChart.Property.IsShowHeader = false;
            tableChart.Property.IsForbiddenHScrollBar = true;
            tableChart.Property.IsMultiSelectRows = true;
            // Row-number column, frozen and 40 wide; FillData fills it with one-based positions.
            CyviRa cyviRa = tableChart.AddColumn("序号", null, true, ColumnMode.NumberColumn, false, -1, true);
            cyviRa.Width = 40;
            cyviRa.ShowParam = false;
            frozenColumnCount = 1;
            // Frozen code column; FillData fills it from the first column of the data table, and
            // GetCtrlC matches selected codes against it.
            cyviRa = tableChart.AddColumn("", null, true, ColumnMode.TextColumn, false, -1, true);
            cyviRa.ShowParam = false;
            cyviRa.Width = 80;
            // 填充首列数据类型为代码（因为前端不显示字母代码）
            cyviRa.DataType = DataType.STOCK_CODE_SETCODE;
            // -1 keeps this column from being read as an indicator.
            cyviRa.IndicatorId = -1;
            frozenColumnCount++;
            // 表格数据变化
            tableChart.FillDataChanged += new TableChart.FillDataChangedHandler(TableChart_FillDataChanged);
            // 键盘按下事件
            tableChart.TableKeyDown += new TableChart.TableKeyDownHandler(TableChart_TableKeyDown);

            // The table and every toolbar control are added to Charts; the control fields are also
            // kept so OnSizeChanged can place them.
            Charts.Add(tableChart);

            hs_split = new HSplit();
            hs_split.BottomLine = true;
            hs_split.ParentControl = ParentControl;
            Charts.Add(hs_split);

            buttonSort = new ButtonExChart(ParentControl);
            buttonSort.ID = "sort";
            buttonSort.BackImage = ImageIconManager.Group_Sort_Image_Asc;
            buttonSort.MouseClickImage = ImageIconManager.Group_Sort_Click_Image_Asc;
            buttonSort.MouseHoverImage = ImageIconManager.Group_Sort_Moving_Image_Asc;
            // All four buttons share one click handler that dispatches on ID, so each ID string
            // must match a case in buttonClose_ButtonClick.
            buttonSort.ButtonClick += buttonClose_ButtonClick;
            buttonSort.MouseUp += em_table_chart_TableMouseUp;
            Charts.Add(buttonSort);

            buttonExcel = new ButtonExChart(ParentControl);
            buttonExcel.ID = "excel";
            buttonExcel.Caption = "导出EXCEL";
            buttonExcel.BackImage = ImageIconManager.Statcal_Btn_Image;
            buttonExcel.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            buttonExcel.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            buttonExcel.ButtonClick += buttonClose_ButtonClick;
            buttonExcel.MouseUp += em_table_chart_TableMouseUp;
            Charts.Add(buttonExcel);

            buttonSet = new ButtonExChart(ParentControl);
            buttonSet.ID = "set";
            buttonSet.Caption = "分组设置";
            buttonSet.BackImage = ImageIconManager.Statcal_Btn_Image;
            buttonSet.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            buttonSet.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            buttonSet.ButtonClick += buttonClose_ButtonClick;
            Charts.Add(buttonSet);

            buttonClose = new ButtonExChart(pControl);
            buttonClose.ID = "close";
            buttonClose.BackImage = ImageIconManager.Close_Image;
            buttonClose.MouseClickImage = ImageIconManager.Close_Click_Image;
            buttonClose.MouseHoverImage = ImageIconManager.Close_Click_Image;
            buttonClose.ButtonClick += buttonClose_ButtonClick;
            buttonClose.MouseUp += em_table_chart_TableMouseUp;
            Charts.Add(buttonClose);

            weight_combox_chart = new ComboxExChart(ParentControl);
            weight_combox_chart.MenuItemHeight = 100;
            weight_combox_chart.VscrollBarMinHeight = 15;
            weight_combox_chart.SelectedItemChanged += weight_combox_chart_SelectedItemChanged;
            weight_combox_chart.MouseUp += em_table_chart_TableMouseUp;
            Charts.Add(weight_combox_chart);

            sort_combox_chart = new ComboxExChart(ParentControl);
            sort_combox_chart.MenuItemHeight = 100;
            sort_combox_chart.VscrollBarMinHeight = 15;
            sort_combox_chart.SelectedItemChanged += sort_combox_chart_SelectedItemChanged;
            sort_combox_chart.MouseUp += em_table_chart_TableMouseUp;
            Charts.Add(sort_combox_chart);

            rbSumChart = new RadioButtonChart(ParentControl);
            rbSumChart.Text = "求和";
            rbSumChart.ID = "sum";
            rbSumChart.MouseUp += em_table_chart_TableMouseUp;
            // All four radios share one handler that dispatches on the radio's ID and rebuilds the
            // checked state itself.
            rbSumChart.CheckedChanged += rbSumChart_CheckedChanged;
            Charts.Add(rbSumChart);

            rbCountChart = new RadioButtonChart(ParentControl);
            rbCountChart.Text = "计数";
            rbCountChart.ID = "count";
            rbCountChart.MouseUp += em_table_chart_TableMouseUp;
            rbCountChart.CheckedChanged += rbSumChart_CheckedChanged;
            Charts.Add(rbCountChart);

            rbAverageChart = new RadioButtonChart(ParentControl);
            rbAverageChart.Text = "算术平均";
            rbAverageChart.ID = "average";
            rbAverageChart.MouseUp += em_table_chart_TableMouseUp;
            rbAverageChart.CheckedChanged += rbSumChart_CheckedChanged;
            Charts.Add(rbAverageChart);

            rbWeightedAverageChart = new RadioButtonChart(ParentControl);
            rbWeightedAverageChart.Text = "加权平均";
            rbWeightedAverageChart.ID = "weight";
            rbWeightedAverageChart.MouseUp += em_table_chart_TableMouseUp;
            rbWeightedAverageChart.CheckedChanged += rbSumChart_CheckedChanged;
            Charts.Add(rbWeightedAverageChart);

            // The weight combo is usable only while weighted average is checked; the shared radio
            // handler reapplies this on every change.
            weight_combox_chart.Enable = rbWeightedAverageChart.Checked;
        }

        /// <summary>
        /// 键盘按下事件
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool TableChart_TableKeyDown(Object sender, KeyEventArgs e)
        {
            // Returns true only when the key was passed to GroupKeyDown; Ctrl+A is handled here by
            // selecting every code in CodeList and repainting.
            if (tableChart == null)
                return false;
            else if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.A)
            {
                // ctrl + a
                if (tableChart.SelectedCodeList != null)
                    tableChart.SelectedCodeList.Clear();

                if (tableChart.CodeList == null)
                    return false;

                tableChart.SelectedCodeList.AddRange(tableChart.CodeList);
                tableChart.Refresh();
                return false;
            }
            else if (GroupKeyDown == null)
                return false;

            GroupKeyDown(e);
            return true;
        }

        // 表格数据变化
        void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, UInt32 chartId, bool isScrollBar)
        {
            // The table reports its new visible window here after scrolling or resizing; the
            // indices are stored first because FillData reads them.
            this.rowList = rowList;
            this.firstColIndex = firstColumnIndex;
            this.firstRowIndex = firstRowIndex;
            this.lastColIndex = lastColumnIndex;
            this.lastRowIndex = lastRowIndex;
            FillData();
        }

        // 统计平均类选择
        void rbSumChart_CheckedChanged(string id, bool isChecked)
        {
            // Unchecks all four radios and checks only the one matching id, so they act as one
            // exclusive group, then records the new calculation type and refetches through
            // GetData.
            try
            {
                // Done before the entity check so the combo's enabled state follows the radios
                // even before any data is loaded.
                weight_combox_chart.Enable = rbWeightedAverageChart.Checked;
                if (groupStatisEntity == null)
                    return;
                rbSumChart.Checked = false;
                rbCountChart.Checked = false;
                rbAverageChart.Checked = false;
                rbWeightedAverageChart.Checked = false;
                switch (id)
                {
                    case "sum":
                        groupStatisEntity.CalcType = CommonEnumerators.CalculateType.Sum;
                        rbSumChart.Checked = true;
                        break;
                    case "count":
                        groupStatisEntity.CalcType = CommonEnumerators.CalculateType.Count;
                        rbCountChart.Checked = true;
                        break;
                    case "average":
                        groupStatisEntity.CalcType = CommonEnumerators.CalculateType.Average;
                        rbAverageChart.Checked = true;
                        break;
                    case "weight":
                        rbWeightedAverageChart.Checked = true;
                        groupStatisEntity.CalcType = CommonEnumerators.CalculateType.RightAverage;
                        // With no weight indicator chosen yet the fetch is skipped; selecting an
                        // item in the weight combo sets RightIndicatorId and then fetches.
                        if (groupStatisEntity.RightIndicatorId == 0)
                            return;
                        break;
                }
                GetData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：统计分组数据请求--" + ex.Message + ex.StackTrace);
            }            
        }

        /// <summary>
        /// Lets the toolbar controls report mouse-up through the same path as the panel itself.
        /// </summary>
        private void em_table_chart_TableMouseUp(Object sender, EventArgs e)
        {
            OnMouseUp(sender, null);
        }

        // 绘制背景
        public override void DrawBackground(Graphics graphics)
        {
            // Paints the light-gray area below the splitter, a divider line at the bottom of the
            // toolbar band, and the sort label in sortStrRect.
            base.DrawBackground(graphics);

            if (Height <= 0) return;
            // 表格区域背景
            Rectangle recBack = new Rectangle(Left, hs_split.Bottom + 1, Right, Height - hs_split.Height - titleHeight - 1);
            // The rectangle starts one pixel below the splitter, and its height subtracts the
            // splitter and the toolbar band.
            graphics.FillRectangle(BrushManager.Brush_235_235_235, recBack);
            // 分割线
            graphics.DrawLine(PenManager.Pen_189_189_189, Left, hs_split.Bottom + titleHeight, Right, hs_split.Bottom + titleHeight);
            //排序字
            graphics.DrawString("排序：", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_73_73_73, sortStrRect, StringFormatManager.StringFormat_VCenter_HRight);
        }

        /// <summary>
        /// Supplies the code dictionary, the rard and block dictionaries used by GetData, and the
        /// rard headers and sheet title used by ExportExcel.
        /// </summary>
        public BrowserTableContainer Browser_Container { get; set; }

        /// <summary>
        /// 分割拖动条是否按下过
        /// </summary>
        public bool IsSplitMouseDown { get { return hs_split.IsMouseDown; } }

        /// <summary>
        /// Passes the drag position to the splitter, repaints the panel and returns the height the
        /// splitter computed.
        /// </summary>
        public int ModifySize(int y)
        {
            int newHeight = hs_split.DrapSplit(y);
            InvalidateRegion(this);
            return newHeight;
        }

        /// <summary>
        /// Ends a splitter drag without applying a new height.
        /// </summary>
        public void CancelModifySize(Point location)
        {
            hs_split.CancelDrapSplit();
        }

        #region 列宽、表格列位置共通处理

        /// <summary>
        /// 设置初始列宽
        /// </summary>
        /// <param name="noColumnWidth"></param>
        /// <param name="frozenColumnWidth"></param>
        public void SetColumnWidth(int noColumnWidth, int frozenColumnWidth)
        {
            // Indexes 0 and 1 are the frozen row-number and code columns created in the
            // constructor.
            tableChart.ColumnList[0].Width = noColumnWidth;
            tableChart.ColumnList[1].Width = frozenColumnWidth;
        }

        /// <summary>
        /// Repaints the whole panel region, including the toolbar band, not only the table.
        /// </summary>
        public void Refresh()
        {
            InvalidateRegion(this);
        }

        /// <summary>
        /// 新增列
        /// </summary>
        /// <param name="col"></param>
        public void AddColumn(CyviRa col)
        {
            // 如果是自定义指标，经过辗转，table中的IndicatorId变为stock_backup表的列序号
            int indicatorId = (col.Tag is RaRdExpress) ? col.ColumnNumber : col.IndicatorId;

            // Appends a text column at the end, since the insert flag is false and the position is
            // -1. For columns whose Tag is RaRdExpress, IndicatorId holds the column number
            // instead of the indicator id.
            CyviRa cyviRa = this.tableChart.AddColumn(col.Header, col.ParamContext, false, ColumnMode.TextColumn, false, -1, true);
            cyviRa.IndicatorId = indicatorId;
            cyviRa.Width = col.Width;
            cyviRa.DataType = col.DataType;
            cyviRa.UnitValue = col.UnitValue;
            cyviRa.IsCustomerIndicator = col.IsCustomerIndicator;
            cyviRa.FormatString = col.FormatString;
            cyviRa.Tag = col.Tag;
            // OutId keeps the source column number as text; FillData builds the rard data column
            // name from it, IndicatorSort and UpdateColumnIndicatorId match on it, and ExportExcel
            // parses it.
            cyviRa.OutId = col.ColumnNumber.ToString();
            tableChart.Refresh();
            newColumn = cyviRa;

            // Combo items are created once per indicator id, and never for RaRdExpress columns.
            // For example, adding a second column with indicator 105 only creates the table
            // column.
            if (indicatorDict.ContainsKey(col.IndicatorId) || col.Tag is RaRdExpress)
                return;
            // For the columns that reach this line, cyviRa.IndicatorId equals col.IndicatorId, so
            // the key is the source indicator id.
            indicatorDict[cyviRa.IndicatorId] = cyviRa.IndicatorId;

            // The indicator entity supplies the item text, the id and the data type that
            // AddWeightOrSort uses to decide whether the item can serve as a weight.
            IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(cyviRa.IndicatorId, false);
            AddWeightOrSort(indicator, col.ColumnNumber);

        }

        /// <summary>
        /// 插入列
        /// </summary>
        /// <param name="col"></param>
        /// <param name="indicator"></param>
        /// <param name="colIndex"></param>
        /// <param name="colIndexAndWidth"></param>
        public void InsertColumn(CyviRa col, IndicatorEntity indicator, int colIndex, Dictionary<int, int> colIndexAndWidth)
        {
            // 如果是自定义指标，经过辗转，table中的IndicatorId变为stock_backup表的列序号
            int indicatorId = (col.Tag is RaRdExpress) ? col.ColumnNumber : col.IndicatorId;

            // Inserts at colIndex because the insert flag is true, then copies the same display
            // properties as AddColumn.
            CyviRa cyviRa = this.tableChart.AddColumn(col.Header, col.ParamContext, false, ColumnMode.TextColumn, true, colIndex, true);
            cyviRa.IndicatorId = indicatorId;
            cyviRa.Width = col.Width;
            cyviRa.DataType = col.DataType;
            cyviRa.UnitValue = col.UnitValue;
            cyviRa.FormatString = col.FormatString;
            cyviRa.Tag = col.Tag;
            cyviRa.OutId = col.ColumnNumber.ToString();
            newColumn = cyviRa;
            cyviRa.IsCustomerIndicator = col.IsCustomerIndicator;
            try
            {
                // Unlike AddColumn, any id not yet tracked gets combo items here, built from the
                // entity the caller passed in.
                if (!indicatorDict.ContainsKey(col.IndicatorId))
                {
                    indicatorDict[col.IndicatorId] = col.IndicatorId;
                    AddWeightOrSort(indicator, col.ColumnNumber);
                }

                // The caller's widths are keyed by table index minus one, because its indices
                // leave out the row-number column. For example, table column 3 takes the width
                // stored under key 2, and columns with no entry keep their width.
                for (int i = colIndex; i < tableChart.ColumnList.Count; i++)
                {
                    if (!colIndexAndWidth.ContainsKey(i - 1))
                        continue;
                    tableChart.ColumnList[i].Width = colIndexAndWidth[i - 1];
                }

                // Re-lays headers from the inserted column to the last, starting at the inserted
                // column's current left edge, so the columns after it shift by the new widths.
                SetColumnRect(colIndex, tableChart.ColumnList.Count - 1, tableChart.ColumnList[colIndex].HeaderRect.Left);
                tableChart.Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("分组统计列宽:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 批量删除列
        /// </summary>
        /// <param name="colIndexList"></param>
        public void DeleteColumn(List<int> colIndexList, List<int> colNumberList)
        {
            try
            {
                //统计组复权接口修改同步
                if (groupDataTable != null)
                {
                    // Removes data-table columns named like "12_rard" when their leading number,
                    // the text before the first underscore, is in colNumberList. The i-- keeps the
                    // next column from being skipped after the collection shrinks.
                    for (int i = 0; i < groupDataTable.Columns.Count; i++)
                    {
                        DataColumn column = groupDataTable.Columns[i];
                        if (column.ColumnName.EndsWith("rard"))
                        {
                            string[] columnNameSplit = column.ColumnName.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                            int colNumber = int.Parse(columnNameSplit[0]);
                            if (colNumberList.Contains(colNumber))
                            {
                                groupDataTable.Columns.Remove(column);
                                i--;
                            }
                        }
                    }
                }

                List<CyviRa> deleteList = new List<CyviRa>();
                List<int> deleteIndexList = new List<int>();
                for (int i = 0; i < colIndexList.Count; i++)
                {
                    // Caller indices leave out the row-number column, so each is shifted by one.
                    // For example, with 6 table columns, 4 maps to table column 5, and 5 or more
                    // is ignored.
                    if (colIndexList[i] >= tableChart.ColumnList.Count - 1)
                        continue;
                    int colIndex = colIndexList[i] + 1;
                    CyviRa column = this.tableChart.ColumnList[colIndex];
                    deleteList.Add(column);
                    deleteIndexList.Add(colIndex);

                    // Only tracked indicators have combo items. The item is removed from both
                    // lists, the lists are pushed back to the combos, and the sort indicator is
                    // reset to -1 if it was this column's.
                    if (!indicatorDict.ContainsKey(column.IndicatorId))
                        continue;
                    DeleteItem(column.IndicatorId, weightItemList);
                    weight_combox_chart.ItemList = weightItemList;
                    DeleteItem(column.IndicatorId, sortItemList);
                    sort_combox_chart.ItemList = sortItemList;
                    if (sortIndicatorId == column.IndicatorId)
                        sortIndicatorId = -1;
                    indicatorDict.Remove(column.IndicatorId);
                }
                // Columns are removed in one batch after the loop, so every mapped index refers to
                // the unchanged column list.
                this.tableChart.DeleteColumn(deleteList, deleteIndexList);

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 动态排序（走排序接口）
        /// </summary>
        /// <param name="colList"></param>
        public void IndicatorSort(List<CyviRa> colList)
        {
            try
            {
                // A null or empty request leaves the columns as they are.
                if (colList == null || colList.Count == 0)
                    return;

                // Each requested column's current table column, found by OutId equal to its column
                // number, is taken out. The search starts at 1 so the row-number column is never
                // removed.
                Dictionary<int, CyviRa> emDict = new Dictionary<int, CyviRa>();
                foreach (CyviRa sortCol in colList)
                {
                    for (int i = 1; i < tableChart.ColumnList.Count; i++)
                    {
                        CyviRa oldCol = tableChart.ColumnList[i];
                        if (oldCol.OutId != sortCol.ColumnNumber.ToString())
                            continue;
                        emDict[sortCol.ColumnNumber] = oldCol;
                        tableChart.ColumnList.RemoveAt(i);
                        break;
                    }
                }

                //从新添加列
                foreach (CyviRa column in colList)
                {
                    // Re-appending in colList order makes the table order follow that list;
                    // indicatorDict still holds these ids, so no combo items are duplicated.
                    AddColumn(column);
                }

                // Repaints the visible rows against the new column order without refetching.
                FillData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 编辑列宽
        /// </summary>
        public void EditColumnWidth(int colIndex, int colWidth)
        {
            // A negative index is ignored.
            if (colIndex < 0)
                return;
            tableChart.ColumnList[colIndex].Width = colWidth;

            //需要重新设置列的位置，已经起止线的位置
            int beginIndex = colIndex;
            beginIndex = colIndex = 1;
            if (beginIndex > tableChart.ColumnList.Count - 1)
                beginIndex = tableChart.ColumnList.Count - 1;

            // The start column's current left edge is the starting x, so that column stays in
            // place and each later header moves by the summed widths before it.
            int left = tableChart.ColumnList[beginIndex].HeaderRect.Left;

            SetColumnRect(colIndex, tableChart.ColumnList.Count - 1, left);
        }

        /// <summary>
        /// 批量
        /// </summary>
        /// <param name="colIndexList"></param>
        /// <param name="colWidthList"></param>
        public void BatchEditColumnWidth(List<int> colIndexList, List<int> colWidthList)
        {
            // A null or empty index list changes nothing.
            if (colIndexList == null)
                return;
            if (colIndexList.Count == 0)
                return;

            for (int j = 0; j < colIndexList.Count; j++)
            {
                // These indices are table indices, with no shift, and each is paired by position
                // with colWidthList.
                tableChart.ColumnList[colIndexList[j]].Width = colWidthList[j];
            }

            //需要重新设置列的位置，已经起止线的位置
            int beginIndex = colIndexList[0];
            // Re-layout starts at the first listed index from the right edge of the column before
            // it. For example, a first index of 3 starts at column 2's right edge, so the first
            // listed index should be the leftmost changed one.
            int left = tableChart.ColumnList[beginIndex - 1].HeaderRect.Right;

            SetColumnRect(beginIndex, tableChart.ColumnList.Count - 1, left);
        }

        /// <summary>
        /// 移动水平滚动条指定位置
        /// </summary>
        /// <param name="pos"></param>
        public void SetHScrollBarPostion(int pos)
        {
            // The scrollbar position is handled entirely by the table.
            tableChart.SetHScrollBarPostion(pos);
        }

        /// <summary>
        /// 交换数据列
        /// </summary>
        /// <param name="startColIndex"></param>
        /// <param name="endColIndex"></param>
        public void SwapColumn(int startColIndex, int endColIndex)
        {
            try
            {
                // Row cells and table columns are indexed differently, so
                // FunctionHelper.GetCellIndex converts both column indices using the visible
                // window and the frozen column count; cells move by the converted indices and
                // ColumnList moves by the raw ones.
                int beginIndex = FunctionHelper.GetCellIndex(firstColIndex, lastColIndex, frozenColumnCount, startColIndex);
                int endIndex = FunctionHelper.GetCellIndex(firstColIndex, lastColIndex, frozenColumnCount, endColIndex);

                // Taken before anything moves, so re-layout starts at the same x as the first
                // visible column.
                int templeft = tableChart.ColumnList[firstColIndex].HeaderRect.Left;

                if (rowList != null && rowList.Count > 0)
                {
                    foreach (GarmeRia row in rowList)
                    {
                        // Insert runs after Remove, on the shortened list. For example, cells
                        // [a,b,c,d] with begin 1 and end 3 become [a,c,d] and then [a,c,d,b].
                        EllaDex t = row.CellList[beginIndex];
                        row.CellList.Remove(t);
                        row.CellList.Insert(endIndex, t);
                    }
                }

                // The same move on ColumnList keeps each header above its cells.
                CyviRa tempCol = tableChart.ColumnList[startColIndex];
                tableChart.ColumnList.RemoveAt(startColIndex);
                tableChart.ColumnList.Insert(endColIndex, tempCol);

                SetColumnRect(firstColIndex, tableChart.ColumnList.Count - 1, templeft);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Places headers side by side from left. Each keeps its top, width and height, and the
        /// next starts at left plus the column's Width; for example, left 120 with widths 80 and 60
        /// gives 120, 200, then 260 for the next.
        /// </summary>
        private void SetColumnRect(int colIndex, int endColIndex, int left)
        {
            for (int j = colIndex; j <= endColIndex; j++)
            {
                CyviRa col = tableChart.ColumnList[j];
                Rectangle rect = col.HeaderRect;
                col.HeaderRect = new Rectangle(left, rect.Top, rect.Width, rect.Height);
                left += col.Width;
            }

            tableChart.Refresh();
        }

        /// <summary>
        /// 修改列指标
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="colWidth"></param>
        /// <param name="indicatorId"></param>
        public void UpdateColumnIndicatorId(int colIndex, int colWidth, int indicatorId)
        {
            try
            {
                // Caller indices leave out the row-number column, so the index is shifted by one.
                int index = colIndex + 1;
                tableChart.ColumnList[index].Width = colWidth;

                // When the replaced column is the sort column, its sort direction moves to the new
                // id, so the next toggle continues from the same direction.
                if (sortIndicatorId == tableChart.ColumnList[index].IndicatorId && sortDict != null && sortDict.ContainsKey(sortIndicatorId))
                {
                    CommonEnumerators.SortMode m = sortDict[sortIndicatorId];
                    sortDict.Remove(sortIndicatorId);
                    sortIndicatorId = indicatorId;
                    sortDict[sortIndicatorId] = m;
                }
                int oldIndicatorId = tableChart.ColumnList[index].IndicatorId;
                tableChart.ColumnList[index].IndicatorId = indicatorId;

                // Marks the new id as tracked so a later AddColumn with this indicator does not
                // add combo items again.
                indicatorDict[indicatorId] = indicatorId;
                // Recomputes the column's unit for its new indicator.
                FunctionHelper.UpdateColumnUnit(tableChart.ColumnList[index]);

                SetColumnRect(index, tableChart.ColumnList.Count - 1, tableChart.ColumnList[index].HeaderRect.Left);

                //循环更新下拉列表中的Id统一
                var outId = 0; int.TryParse(tableChart.ColumnList[index].OutId, out outId);
                // Combo items are matched by column number (OutId), which does not change when the
                // indicator does; setting their Id makes a later selection send the new indicator
                // id.
                if (sortItemList != null)
                {
                    foreach (Item item in sortItemList)
                    {
                        if (item.OutId != outId) continue;
                        item.Id = indicatorId;
                    }
                }
                if (weightItemList != null)
                {
                    foreach (Item item in weightItemList)
                    {
                        if (item.OutId != outId) continue;
                        item.Id = indicatorId;
                    }
                }
                // Renames the loaded data column from the old id to the new one, so the column
                // keeps matching by name until the refetch below replaces the table.
                if (groupDataTable != null)
                {
                    foreach (DataColumn column in groupDataTable.Columns)
                    {
                        if (column.ColumnName != oldIndicatorId.ToString()) continue;
                        column.ColumnName = indicatorId.ToString();
                        break;
                    }
                }

                // Refetches statistics for the new indicator when data is already loaded and the
                // panel has height.
                UpdateData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="groupEntity"></param>
        public void AddRows(DataTable dataTable, GroupStatisEntity groupEntity)
        {
            try
            {
                // Both entity fields and the data table are replaced before the radios are synced,
                // so the handlers fired afterwards see the new state.
                groupDataTable = dataTable;
                gsEntity = groupEntity;
                SetControlState(groupEntity);

                // The first data column holds the group code; CodeList drives selection, Ctrl+A
                // and the row restore after sorting, and RowCount sizes the table.
                List<string> codeList = new List<string>(dataTable.Rows.Count);
                foreach (DataRow dr in dataTable.Rows)
                {
                    codeList.Add(dr[0].ToString());// 第一列为代码
                }
                tableChart.CodeList = codeList;
                tableChart.RowCount = dataTable.Rows.Count;

                // Draws only the rows in the window last reported by the table.
                FillData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：添加分组统计数据：" + ex.Message + ex.StackTrace);
            }
        }

        // 填充数据
        private void FillData()
        {
            try
            {
                // Without loaded rows nothing is written, and the row cells keep their previous
                // values.
                if (groupDataTable == null || groupDataTable.Rows.Count == 0)
                    return;

                // The end index is exclusive. For example, first 10 and last 30 give 20 rows,
                // taken from data rows 10 to 29, and the loop stops early if fewer row objects
                // exist.
                int rowCount = lastRowIndex - firstRowIndex;//应该显示行数
                // 显示行序号
                int rowIndex = firstRowIndex;
                for (int i = 0; i < rowCount; i++)
                {
                    if (i > rowList.Count - 1)
                    {
                        break;
                    }
                    // 序号
                    rowList[i].CellList[0].CellValue = (rowIndex + 1).ToString();
                    // 代码
                    rowList[i].CellList[1].CellValue = groupDataTable.Rows[rowIndex][0].ToString();

                    // Data row and screen row advance together, so screen row i shows data row
                    // firstRowIndex + i.
                    rowIndex++;
                }

                // 冻结列个数
                int cellIndex = FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, frozenColumnCount);
                // Walks the visible column indices inclusively and stops past the last column or
                // when no rows are shown.
                for (int columnIndex = firstColIndex; columnIndex <= lastColIndex; columnIndex++)
                {
                    if (rowCount <= 0 || (columnIndex > tableChart.ColumnList.Count - 1)) // 列数大于指标数
                    {
                        break;
                    }

                    CyviRa col = tableChart.ColumnList[columnIndex];
                    // 列指标
                    string indicatorColumn = col.IndicatorId.ToString();
                    // The data column name is the indicator id as text, or for RaRdExpress columns
                    // the OutId with "_rard" appended; for example, OutId "7" reads column
                    // "7_rard".
                    if (col.Tag is RaRdExpress)
                    {
                        indicatorColumn = col.OutId + "_rard";
                    }
                    // Columns with nothing in the data table still take their cell, so later
                    // values stay under their own headers.
                    cellIndex++;
                    if (!groupDataTable.Columns.Contains(indicatorColumn))
                        continue;

                    // Each column starts again at the first visible data row.
                    rowIndex = firstRowIndex;
                    //指标是否为Double
                    bool isDouble = FunctionHelper.IsDouble(col.DataType);

                    for (int i = 0; i < rowCount && i < rowList.Count; i++)
                    {
                        // 列指标
                        string indicatorValue = groupDataTable.Rows[rowIndex][indicatorColumn].ToString();
                        // In count mode values are written exactly as returned, without number
                        // formatting.
                        if (gsEntity != null && gsEntity.CalcType == CommonEnumerators.CalculateType.Count)
                        {
                            rowList[i].CellList[cellIndex].CellValue = indicatorValue;
                            rowIndex++;
                            continue;
                        }

                        // An empty value clears the cell, so stale text from an earlier scroll
                        // does not remain.
                        if (string.IsNullOrEmpty(indicatorValue))
                            rowList[i].CellList[cellIndex].CellValue = string.Empty;
                        else
                        {
                            double indValue;
                            // Only double-type columns whose text parses are reformatted;
                            // everything else is shown as returned.
                            if (isDouble && double.TryParse(indicatorValue, out indValue))
                            {
                                // The user's format string applies only when it is enabled and the
                                // browser type is one of those listed; otherwise the global
                                // FormatString is used.
                                var formatStri = DataCore.CreateInstance().IsUserFormatString && (browserType == BrowserType.A
                                                 || browserType == BrowserType.FUND || browserType == BrowserType.REITS ||
                                                 browserType == BrowserType.InsuranceFinancial
                                                 || browserType == BrowserType.BrokerageFinancial || browserType == BrowserType.Pensions ||
                                                 browserType == BrowserType.SunshinePrivate
                                                 || browserType == BrowserType.TrustFinancial || browserType == BrowserType.BankFinancial
                                                 || browserType == BrowserType.BOND)
                                                 ? DataCore.CreateInstance().userFormatString : DataCore.CreateInstance().FormatString;
                                
                                rowList[i].CellList[cellIndex].CellValue = indValue.ToString(formatStri);
                            }
                            else
                                rowList[i].CellList[cellIndex].CellValue = indicatorValue;
                        }
                        rowIndex++;
                    }
                }

                // One repaint after all visible cells are written.
                tableChart.Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Skips the fetch when no data has been loaded or the panel has no height, so a hidden
        /// panel does not request statistics.
        /// </summary>
        public void UpdateData()
        {
            if (groupDataTable == null )
                return;
            if (Height <= 0)
                return;
            GetData();
        }

        /// <summary>
        /// 复制选中行
        /// </summary>
        /// <returns></returns>
        public string GetCtrlC()
        {
            // Returns an empty string when nothing is selected.
            if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0)
                return "";

            StringBuilder sb = new StringBuilder();
            // For block browsers the row-number cell is left out, so each line starts with the
            // code.
            int startIndex = browserType == BrowserType.Block ? 1 : 0;
            foreach (string code in tableChart.SelectedCodeList)
            {
                string line = "";
                // Rows are looked up among the visible rows by the code in cell 1, so a selected
                // code that is scrolled out of view gives an empty line. Each line ends with a
                // tab, and lines follow the selection order.
                foreach (GarmeRia row in rowList)
                {
                    if (row.CellList[1].CellValue != code)
                        continue;
                    for (int i = startIndex; i < row.CellList.Count; i++)
                    {
                        line = line + row.CellList[i].CellValue + "\t";
                    }
                    break;
                }
                sb.AppendLine(line);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Repaints from the loaded data without refetching.
        /// </summary>
        public void RefreshData()
        {
            FillData();
        }

        /// <summary>
        /// Builds one item from the indicator with its text, id and column number. Numeric and date
        /// types go into the weight list, and every indicator goes into the sort list, with the
        /// same Item instance in both. Both lists are then pushed to their combos.
        /// </summary>
        private void AddWeightOrSort(IndicatorEntity indicator, int colNo)          
        {
            Item item = new Item();
            item.ItemText = indicator.CategoryName;
            item.Id = indicator.CustomerId;
            item.OutId = colNo;
            item.Item_Type = Item.ItemType.Text;
            switch (indicator.IndDataType)
            {
                case DataType.STOCK_ALL_DATE:
                case DataType.DOUBLE:
                case DataType.INT:
                case DataType.LONG:
                case DataType.REAL:
                case DataType.REAL_FOUR:
                case DataType.REAL_ONE:
                case DataType.REAL_SEVEN:
                case DataType.REAL_THREE:
                case DataType.REAL_TWO:
                    weightItemList.Add(item);
                    break;
            }
            sortItemList.Add(item);
            weight_combox_chart.ItemList = weightItemList;
            sort_combox_chart.ItemList = sortItemList;
        }

        /// <summary>
        /// Removes only the first item with that id; nothing happens when none matches.
        /// </summary>
        private void DeleteItem(int indicatorId, List<Item> itemList)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].Id != indicatorId)
                    continue;
                itemList.RemoveAt(i);
                break;
            }
        }

        /// <summary>
        /// Stores the entity first, then checks only the radio matching its calculation type; with
        /// a null entity all radios stay unchecked.
        /// </summary>
        private void SetControlState(GroupStatisEntity groupEntity)
        {
            groupStatisEntity = groupEntity;
            rbSumChart.Checked = false;
            rbCountChart.Checked = false;
            rbAverageChart.Checked = false;
            rbWeightedAverageChart.Checked = false;
            if (groupStatisEntity == null)
                return;
            switch (groupStatisEntity.CalcType)
            {
                case CommonEnumerators.CalculateType.Sum:
                    rbSumChart.Checked = true;
                    break;
                case CommonEnumerators.CalculateType.Count:
                    rbCountChart.Checked = true;
                    break;
                case CommonEnumerators.CalculateType.Average:
                    rbAverageChart.Checked = true;
                    break;
                case CommonEnumerators.CalculateType.RightAverage:
                    rbWeightedAverageChart.Checked = true;
                    // For weighted average, selects the weight item whose id matches the entity's
                    // weight indicator, changing the selection only when none is set or a
                    // different item is selected.
                    foreach (Item item in weightItemList)
                    {
                        if (item.Id != groupStatisEntity.RightIndicatorId)
                            continue;
                        if (weight_combox_chart.SelectedItem == null)
                            weight_combox_chart.SelectedItem = item;
                        else
                        {
                            if (weight_combox_chart.SelectedItem != null)
                                if (weight_combox_chart.SelectedItem.Id != item.Id)
                                    weight_combox_chart.SelectedItem = item;
                        }
                        break;
                    }
                    break;
                default:
                    break;
            }
        }

        // 获取分组统计的数据
        private void GetData()
        {
            // Builds four index-aligned lists of ids, data types, format strings and entities. It
            // skips the two frozen columns, RaRdExpress columns and repeated ids, so the first
            // column with an id wins.
            try
            {
                //需要的指标列表
                List<int> indIdList = new List<int>();
                //需要的指标类型
                List<DataType> dataTypeList = new List<DataType>();
                List<string> FormatStringList = new List<string>();
                List<IndicatorEntity> targetList = new List<IndicatorEntity>();

                //设置需要额指标
                for (int i = 2; i < tableChart.ColumnList.Count; i++)
                {
                    CyviRa column = tableChart.ColumnList[i];
                    if (column.Tag is RaRdExpress)
                        continue;
                    if (indIdList.Contains(column.IndicatorId))
                        continue;
                    indIdList.Add(column.IndicatorId);
                    dataTypeList.Add(column.DataType);
                    FormatStringList.Add(column.FormatString);
                    IndicatorEntity entity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(column.IndicatorId, false);
                    targetList.Add(entity);
                }

                // The codes to be grouped come from the container's current table, so
                // Browser_Container must be set here.
                Dictionary<string, string> codeDict = Browser_Container.GetCodeDict();

                // The result goes straight to AddRows; if the request throws, the error is logged
                // and the previously loaded data stays displayed.
                DataTable dataTable = DataCore.CreateInstance().StatisticWithGroup(this.browserType, codeDict, indIdList, dataTypeList, FormatStringList,
                    this.groupStatisEntity, Browser_Container.ColIndexColNoRaRdDcit, Browser_Container.ColNoRaRdDataDict, targetList, Browser_Container.BlockDict); 
                AddRows(dataTable, groupStatisEntity);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：统计分组数据请求--" + ex.Message + ex.StackTrace);
            }
        }

        private void ExportExcel()
        {
            try
            {
                // Works on a copy of the loaded data, and the export table's first column takes
                // the same name as the data's code column.
                DataTable dt = groupDataTable.Copy();
                DataTable dtExport = new DataTable();
                dtExport.Columns.Add(dt.Columns[0].ColumnName, typeof(string));

                Dictionary<string, int> dic = new Dictionary<string, int>();
                //1、获取复权接口列的信息（序号+指标名称）
                //2、构造导出数据集
                //3、取出原始数据集
                Dictionary<int, string> raRdHeader = Browser_Container.GetRaRdHeader();
                // Builds one export column for each indicator column, following the table's column
                // order and using the upper-cased header as the caption.
                for (int i = 2; i < tableChart.ColumnList.Count; i++)
                {
                    CyviRa emCol = tableChart.ColumnList[i];
                    string colName = emCol.Header.ToUpper();//指标名称
                    //列序号
                    int no = 0;
                    int.TryParse(emCol.OutId, out no);

                    // A column counts as rard only if the container's rard header for its column
                    // number equals its header and the header contains "RA" or "RD"; such columns
                    // read the "<OutId>_rard" data column.
                    if (raRdHeader.Count > 0 && raRdHeader.ContainsKey(no) && raRdHeader[no] == colName && (colName.Contains("RA") || colName.Contains("RD")))
                    {
                        int columnNo = int.Parse(emCol.OutId);
                        DataColumn newColumn = dtExport.Columns.Add(emCol.OutId + "_rard", typeof(string));
                        newColumn.Caption = colName;
                    }
                    else
                    {
                        string indicatorId = emCol.IndicatorId.ToString();
                        // A repeated indicator id gets a unique name such as "105_9", built from
                        // id 105 and column number 9, and dic maps it back to the id so its values
                        // can still be found.
                        if (dtExport.Columns.Contains(indicatorId))
                        {
                            indicatorId = emCol.IndicatorId + "_" + emCol.ColumnNumber;
                            dic[indicatorId] = emCol.IndicatorId;
                        }

                        DataColumn dc = dtExport.Columns.Add(indicatorId, typeof(string));
                        dc.Caption = colName;
                    }
                }

                foreach (DataRow dr in dt.Rows)
                {
                    DataRow drExport = dtExport.NewRow();
                    foreach (DataColumn dcExport in dtExport.Columns)
                    {
                        string columnName = dcExport.ColumnName;
                        // Renamed columns read the data column named by the part before the
                        // underscore, and all other columns read the data column with their own
                        // name.
                        if (dic.Count > 0 && dic.ContainsKey(columnName))
                        {
                            string[] arr = columnName.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                            if (arr.Length == 2)
                            {
                                drExport[columnName] = dr[arr[0]];
                            }
                        }
                        else
                            drExport[columnName] = dr[columnName];
                    }

                    dtExport.Rows.Add(drExport);
                }

                // The file name is the sheet title with a fixed suffix; when the title contains
                // '*', both '*' and '/' are stripped from it.
                string title = Browser_Container.CurrentSheetTitle + "分组统计";
                if (title.Contains("*"))
                    title = title.Replace("*", "").Replace("/", "");
                DataCore.CreateInstance().ExportDataToExcel(this.browserType, dtExport, title + ".xls");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("导出Excel:" + ex.Message + ex.StackTrace);
            }
        }

        // 排序
        private void Sort()
        {
            // Toggles the direction for the current sort indicator. The first sort of an indicator
            // is ascending, and each later one flips it: Asc, Desc, Asc.
            if (sortDict.ContainsKey(sortIndicatorId))
            {
                if (sortDict[sortIndicatorId] == CommonEnumerators.SortMode.Asc)
                    sortDict[sortIndicatorId] = CommonEnumerators.SortMode.Desc;
                else
                    sortDict[sortIndicatorId] = CommonEnumerators.SortMode.Asc;
            }
            else
            {
                sortDict[sortIndicatorId] = CommonEnumerators.SortMode.Asc;
            }

            // The button images show the direction just chosen.
            switch (sortDict[sortIndicatorId])
            {
                case CommonEnumerators.SortMode.Asc:
                    buttonSort.BackImage = ImageIconManager.Group_Sort_Image_Asc;
                    buttonSort.MouseClickImage = ImageIconManager.Group_Sort_Click_Image_Asc;
                    buttonSort.MouseHoverImage = ImageIconManager.Group_Sort_Moving_Image_Asc;
                    break;
                case CommonEnumerators.SortMode.Desc:
                    buttonSort.BackImage = ImageIconManager.Group_Sort_Image_Desc;
                    buttonSort.MouseClickImage = ImageIconManager.Group_Sort_Click_Image_Desc;
                    buttonSort.MouseHoverImage = ImageIconManager.Group_Sort_Moving_Image_Desc;
                    break;
                default:
                    break;
            }

            // DataCore sorts the loaded table and returns it, and AddRows shows it without
            // refetching.
            groupDataTable = DataCore.CreateInstance().SortStatisticWithGroup(groupDataTable, sortIndicatorId, sortDict[sortIndicatorId]);

            AddRows(groupDataTable, groupStatisEntity);

            // After re-display, scrolls to the first code in the new order that is still selected;
            // with no selection the position is left as is.
            int index = -1;
            List<string> codeList = tableChart.CodeList;
            string code = codeList.Count > 0 ? codeList[0] : "";
            for (int i = 0; i < codeList.Count; i++)
            {
                if (!tableChart.SelectedCodeList.Contains(codeList[i]))
                    continue;
                index = i;
                code = codeList[index];
                break;
            }
            if (index >= 0)
                tableChart.FixRow(index, code);
        }

        // 排序指标下拉框选择
        void sort_combox_chart_SelectedItemChanged(Item item)
        {
            // Ignored before data is loaded; picking an item sorts at once, and picking the same
            // indicator again flips its direction.
            if (groupDataTable == null)
                return;
            sortIndicatorId = item.Id;
            Sort();
        }

        // 加权指标下拉框选择
        void weight_combox_chart_SelectedItemChanged(Item item)
        {
            // Stores the weight indicator's id and column number on the entity and refetches,
            // which is what finally loads data after weighted average is chosen.
            if (groupStatisEntity == null)
                return;
            groupStatisEntity.RightIndicatorId = item.Id;
            groupStatisEntity.RightIndicatorColNo = item.OutId;
            GetData();
        }

        // 按钮点击
        private void buttonClose_ButtonClick(object sender, MouseEventArgs e)
        {
            // Dispatches on the button ID set in the constructor. The sort button only works once
            // a sort indicator has been chosen and still exists.
            ButtonExChart buttonExChart = sender as ButtonExChart;
            if (buttonExChart == null)
                return;
            switch (buttonExChart.ID)
            {
                case "sort":
                    if (sortIndicatorId > 0)
                        Sort();
                    break;
                case "excel":
                    ExportExcel();
                    break;
                case "close":
                    if (CloseEvent != null)
                        CloseEvent();
                    break;
                case "set":
                    if (GroupSet != null)
                        GroupSet();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Forwards to StatisticsMouseUp; the toolbar controls reach this with null event
        /// arguments.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (StatisticsMouseUp != null)
                StatisticsMouseUp(sender, e);
        }

        // 大小设置
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The splitter is a 5-pixel strip just below the top edge, with zero height while the
            // panel is hidden.
            if (hs_split != null)
                hs_split.ClientRectangle = new System.Drawing.Rectangle(Left, Top + 1, Width, Height <= 0 ? 0 : 5);

            int space = DPIHelper.Instance.GetDPIValue(10);
            // The toolbar row starts at the splitter bottom plus half the band height, moved up by
            // the DPI-scaled spacing.
            int top = hs_split.Bottom + titleHeight / 2 - space;
            // The radios, weight combo, sort label, sort combo and buttons are chained left to
            // right, each starting at the previous Right plus spacing. Heights drop to 0 when the
            // panel has no height.
            rbSumChart.ClientRectangle = new Rectangle(Left + 20, top, DPIHelper.Instance.GetDPIValue(50), Height <= 0 ? 0 : DPIHelper.Instance.GetDPIValue(22));
            rbCountChart.ClientRectangle = new Rectangle(rbSumChart.Right + space, top, rbSumChart.Width, rbSumChart.Height);
            rbAverageChart.ClientRectangle = new Rectangle(rbCountChart.Right + space, top, DPIHelper.Instance.GetDPIValue(75), rbSumChart.Height);
            rbWeightedAverageChart.ClientRectangle = new Rectangle(rbAverageChart.Right + space, top, DPIHelper.Instance.GetDPIValue(75), rbSumChart.Height);

            int buttonWidth = DPIHelper.Instance.GetDPIValue(15);
            if (weight_combox_chart != null)
                weight_combox_chart.ClientRectangle = new Rectangle(rbWeightedAverageChart.Right + 5, top, DPIHelper.Instance.GetDPIValue(165), Height > 0 ? DPIHelper.Instance.GetDPIValue(22) : 0);

            sortStrRect = new Rectangle(weight_combox_chart.Right + space, top + DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(60), weight_combox_chart.Height);
            if (sort_combox_chart != null)
                sort_combox_chart.ClientRectangle = new Rectangle(sortStrRect.Right + DPIHelper.Instance.GetDPIValue(2), weight_combox_chart.Top, weight_combox_chart.Width, weight_combox_chart.Height);

            buttonSort.ClientRectangle = new Rectangle(sort_combox_chart.Right + space, weight_combox_chart.Top - DPIHelper.Instance.GetDPIValue(1), DPIHelper.Instance.GetDPIValue(25), Height > 0 ? DPIHelper.Instance.GetDPIValue(24) : 0);
            buttonExcel.ClientRectangle = new Rectangle(buttonSort.Right + space, weight_combox_chart.Top, DPIHelper.Instance.GetDPIValue(80), weight_combox_chart.Height);
            buttonSet.ClientRectangle = new Rectangle(buttonExcel.Right + space, buttonExcel.Top, buttonExcel.Width, buttonExcel.Height);
            // The close button sits 23 scaled pixels from the right edge, but is pushed right of
            // the settings button when the panel is too narrow.
            int tempRight = Left + Width - DPIHelper.Instance.GetDPIValue(23);
            if (tempRight < buttonSet.Right + DPIHelper.Instance.GetDPIValue(8))
                tempRight = buttonSet.Right + DPIHelper.Instance.GetDPIValue(8);
            buttonClose.ClientRectangle = new Rectangle(tempRight, top + DPIHelper.Instance.GetDPIValue(3), buttonWidth, Height > 0 ? buttonWidth : 0);

            // The table starts one pixel below the toolbar band and fills down to the panel's
            // bottom.
            int chartTop = hs_split.Bottom + titleHeight + DPIHelper.Instance.GetDPIValue(1);

            if (tableChart != null)
                tableChart.ClientRectangle = new Rectangle(Left, chartTop, Width, Height <= 0 ? 0  : (Bottom - chartTop));

            InvalidateRegion(this);
        }

        /// <summary>
        /// Drops the container, all event subscribers, controls and data after the base disposal;
        /// any exception is logged rather than thrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                Browser_Container = null;
                base.Dispose();
                CloseEvent = null;
                StatisticsMouseUp = null;
                GroupKeyDown = null;
                GroupSet = null;
                tableChart = null;
                hs_split = null;
                buttonSort = null;
                buttonExcel = null;
                buttonClose = null;
                buttonSet = null;
                weight_combox_chart = null;
                sort_combox_chart = null;
                rbSumChart = null;
                rbCountChart = null;
                rbAverageChart = null;
                rbWeightedAverageChart = null;
                indicatorDict = null;
                weightItemList = null;
                sortItemList = null;
                groupStatisEntity = null;
                groupDataTable = null;
                sortDict = null;
                gsEntity = null;
                rowList = null;
                newColumn = null;
                ParentControl = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
