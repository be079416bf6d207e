/*
 * Draws and manages a statistics panel under a data table: a grid of eleven summary rows (sum,
 * max, min, count, mean, median, variances, deviations, weighted mean) with one column per
 * indicator column of the host table, above a control band of buttons, check boxes and a weighting
 * combo box. The host keeps the grid in step by calling the column methods (add, insert, delete,
 * reorder, resize) as its own columns change, and pushes calculated values in through
 * SetColumnValue and UpdateWeightValue. Check boxes toggle row visibility through the shared
 * dicRow map, which painting, GetHeight, copying and row selection all read. Mouse and keyboard
 * input select rows and show tooltips for truncated cells, using cell rectangles recorded during
 * the last paint, and most user actions are raised outward as events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using EmCore.Utils;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using BC = CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.Analysis.Statistics
{
    /// <summary>
    /// Child widgets are added to the inherited Charts list and built with ParentControl so they
    /// paint on the same host surface; the statistics grid itself is not a child widget but is
    /// painted directly from DrawBackground.
    /// </summary>
    public class StatisticsChart : ChartBase
    {
        #region UI Controls Out Define

        /// <summary>
        /// 指标列加权chart按钮点击事件
        /// </summary>
        public event ButtonClickEventHandler ButtonClickEvent;

        /// <summary>
        /// 行可见性发生改变事件
        /// </summary>
        public event RowVisibleChangedHandler RowVisibleChanged;

        /// <summary>
        /// 加权选中事件
        /// </summary>
        public event WeightedSelectedHandler WeightedSelectedChanged;

        /// <summary>
        /// 统计表鼠标抬起事件
        /// </summary>
        public event EventHandler StatisticsMouseUp;

        /// <summary>
        /// 键盘按下事件
        /// </summary>
        public event KeyDownEvent StaticalKeyDown;

        /// <summary>
        /// 复制事件
        /// </summary>
        public event CopyDataHandler CopyData;

        #endregion UI Controls Out Define

        #region Sets And Gets

        /// <summary>
        /// 统计表指标列宽
        /// </summary>
        public int FirstTableColumnWidth
        {
            // Write-only; sets the width of the label column (index 0), which also sets where the
            // scrolled value columns begin when painted.
            set { table.Columns[0].Width = value; }
        }

        /// <summary>
        /// 统计表指标水平滚动条滚动条值
        /// </summary>
        public int HsMovingWidth
        {
            // Horizontal scroll offset in pixels, subtracted from the x position of every value
            // column but not from the fixed label column.
            get { return this.hsMovingWidth; }
            set
            {
                // Repaints only on a real change, so repeated scroll notifications with the same
                // value cost nothing.
                if (this.hsMovingWidth == value) return;
                this.hsMovingWidth = value;
                this.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 新值：增加后返回
        /// </summary>
        public CyviRa NewColumn
        {
            // The column most recently created by AddColumn or InsertColumn; it stays null until
            // one of them runs.
            get { return newColumn; }
        }

        /// <summary>
        /// 表明为方块状
        /// </summary>
        public bool IsBlock { get; set; }

        #endregion

        #region Private Members

        /// <summary>
        /// Row-action buttons; their IDs ("allSelected", "allSelectedReverse", "upEliminate",
        /// "downEliminate", "close") are what ButtonClickEvent hands to subscribers.
        /// </summary>
        private ButtonExChart btnAllSelcted;
        private ButtonExChart btnAllReverse;
        private ButtonExChart btnUpEliminate;
        private ButtonExChart btnDownEliminate;
        private ButtonExChart close_button_control;
        /// <summary>
        /// One check box per statistics row; each ID is mapped to a StatitcalRowMode in
        /// checkBoxControl_CheckedChanged.
        /// </summary>
        private CheckBoxExChart chSum;
        private CheckBoxExChart chAverage;
        private CheckBoxExChart chWeightedAverage;
        private CheckBoxExChart chMax;
        private CheckBoxExChart chStandardDev;
        private CheckBoxExChart chVariance;
        private CheckBoxExChart chCount;
        private CheckBoxExChart chMiddle;
        private CheckBoxExChart chMin;
        private CheckBoxExChart chAllStandardDev;
        private CheckBoxExChart chAllVariance;

        /// <summary>
        /// Weighting factor last picked in the combo box; its Name holds a column number as text,
        /// which is how UpdateWeighted and DeleteWeighted recognise it.
        /// </summary>
        private BC.Item weightedSelectedItem = null;//加权平均选择项
        private ComboxExChart combox_chart;

        /// <summary>
        /// Height of the control band drawn along the bottom edge, scaled for DPI in the
        /// constructor; GetHeight adds the visible rows on top of it.
        /// </summary>
        private int tempHeight; //圆角区域高度
        /// <summary>
        /// Maps each row mode to its single row in table; every mode except MinAboveZero and None
        /// gets an entry in IniTable.
        /// </summary>
        private Dictionary<StatitcalRowMode, GarmeRia> dicRow = null; //统计指标行字典
        private EMTable table; //统计列表格对象
        private int hsMovingWidth = 0; //水平滚动条值
        private ToolTip toolTip;

        /// <summary>
        /// Holds the same object returned by the table's AddColumn or InsertColumn, published
        /// through NewColumn.
        /// </summary>
        private CyviRa newColumn;//新创建且被加进去的指标列

        #endregion

        #region Contructor And Initial

        /// <summary>
        /// The table is built before the widgets because the check-box handlers read dicRow; the
        /// widgets are created through Invoke so they are made on the parent's UI thread. With a
        /// null parent only the table exists and the buttons, check boxes, combo box and tooltip
        /// stay null.
        /// </summary>
        public StatisticsChart(Control pControl)
        {
            ParentControl = pControl;
            tempHeight = DPIHelper.Instance.GetDPIValue(80);
            dicRow = new Dictionary<StatitcalRowMode, GarmeRia>();
            IniTable();
            if (ParentControl != null)
                ParentControl.Invoke(new IniDelegate(IniAll));
        }

        private delegate void IniDelegate();

        /// <summary>
        /// IniCombox must run after IniCheckBox, since it reads chWeightedAverage.IsChecked to set
        /// whether the combo box starts enabled.
        /// </summary>
        private void IniAll()
        {
            IniButton();
            IniCheckBox();
            IniCombox();
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 100;
            toolTip.ReshowDelay = 0;
        }


        /// <summary>
        /// 初始化按钮
        /// </summary>
        private void IniButton()
        {
            // Creation order is also the order the buttons enter Charts; their positions come
            // later from OnSizeChanged, not from this order.
            btnAllSelcted = CreatButton("全部选中", "allSelected");
            Charts.Add(btnAllSelcted);
            btnAllReverse = CreatButton("全部反选", "allSelectedReverse");
            Charts.Add(btnAllReverse);
            btnUpEliminate = CreatButton("向上剔除", "upEliminate");
            Charts.Add(btnUpEliminate);
            btnDownEliminate = CreatButton("向下剔除", "downEliminate");
            Charts.Add(btnDownEliminate);

            //关闭按钮
            close_button_control = CreatButton("", "close");
            close_button_control.BackImage = ImageIconManager.Close_Image;
            close_button_control.MouseClickImage = ImageIconManager.Close_Click_Image;
            close_button_control.MouseHoverImage = ImageIconManager.Close_Click_Image;
            Charts.Add(close_button_control);
        }

        /// <summary>
        /// Every button shares the same three images and the same click, mouse-up and key-down
        /// handlers, so outside code tells them apart only by ID.
        /// </summary>
        private ButtonExChart CreatButton(string caption, string id)
        {
            ButtonExChart button_chart = new ButtonExChart(ParentControl)
            {
                Caption = caption,
                ID = id,
                BackImage = ImageIconManager.Statcal_Btn_Image,
                MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image,
                MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image
            };
            button_chart.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonContainer_ButtonClick);
            button_chart.MouseUp += new EventHandler(buttonContainer_MouseUp);
            button_chart.KeyDown += new KeyEventHandler(CheckBoxControl_KeyDown);
            return button_chart;
        }

        private void buttonContainer_MouseUp(object sender, EventArgs e)
        {
            if (StatisticsMouseUp != null)
                StatisticsMouseUp(sender, e);
        }

        /// <summary>
        /// Forwards only the button ID; subscribers decide what each action does.
        /// </summary>
        private void buttonContainer_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart button = sender as ButtonExChart;
            if (ButtonClickEvent != null)
                ButtonClickEvent(button.ID);
        }

        /// <summary>
        /// Each check box both shows and hides its row and, through RowVisibleChanged, tells
        /// subscribers which statistic was toggled.
        /// </summary>
        private void IniCheckBox()
        {
            chSum = CreateCheckBox("总和", "Sum");
            Charts.Add(chSum);

            chAverage = CreateCheckBox("算术平均", "Average");
            Charts.Add(chAverage);

            chWeightedAverage = CreateCheckBox("加权平均(从下拉框中选择加权因子)", "WeightedAverage");
            Charts.Add(chWeightedAverage);

            chMax = CreateCheckBox("最大", "Max");
            Charts.Add(chMax);

            chStandardDev = CreateCheckBox("标准差", "StandardDeviation");
            Charts.Add(chStandardDev);

            chVariance = CreateCheckBox("方差", "Variance");
            Charts.Add(chVariance);

            chCount = CreateCheckBox("计数", "Count");
            Charts.Add(chCount);

            chMiddle = CreateCheckBox("中位数", "Middle");
            Charts.Add(chMiddle);

            chMin = CreateCheckBox("最小", "Min");
            Charts.Add(chMin);

            chAllStandardDev = CreateCheckBox("总体标准差", "AllStandardDeviation");
            Charts.Add(chAllStandardDev);

            chAllVariance = CreateCheckBox("总体方差", "AllVariance");
            Charts.Add(chAllVariance);
        }

        /// <summary>
        /// All check boxes route key presses and mouse-ups to the same forwarding handlers as the
        /// buttons, so keyboard shortcuts work wherever focus is in the band.
        /// </summary>
        private CheckBoxExChart CreateCheckBox(string caption, string id)
        {
            CheckBoxExChart checkBox = new CheckBoxExChart(ParentControl)
            {
                Caption = caption,
                ID = id,
                BackColorBrush = BrushManager.Brush_235_235_235
            };
            checkBox.ParentControl = ParentControl;
            checkBox.CheckBoxCheckedChanged += new CheckBoxExChart.CheckBoxCheckedChangedHandler(checkBoxControl_CheckedChanged);
            checkBox.MouseUp += new EventHandler(buttonContainer_MouseUp);
            checkBox.KeyDown += new KeyEventHandler(CheckBoxControl_KeyDown);
            return checkBox;
        }

        private void CheckBoxControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (StaticalKeyDown != null)
                StaticalKeyDown(sender, e);
        }

        #region 控制选择行操作

        /// <summary>
        /// 统计行选项控件选择状态发生改变事件
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isChecked"></param>
        private void checkBoxControl_CheckedChanged(string id, bool isChecked)
        {
            // The weighting combo box is usable only while the weighted-average row is checked.
            if (id == "WeightedAverage")
                combox_chart.Enable = isChecked;

            // Picks the first weighting factor automatically when nothing is chosen yet, the combo
            // box is disabled, the box was just checked and at least one factor exists.
            if (string.IsNullOrEmpty(combox_chart.Caption)
                && (!combox_chart.Enable)
                && isChecked
                && (combox_chart.ItemList.Count > 0))
                combox_chart.SetComboxSelectedItemIndex(0);

            // id must be one of the eleven check-box IDs; anything else leaves None, which has no
            // entry in dicRow.
            StatitcalRowMode rowModel = StatitcalRowMode.None;
            switch (id)
            {
                case "Sum":
                    rowModel = StatitcalRowMode.Sum;
                    break;
                case "Count":
                    rowModel = StatitcalRowMode.Count;
                    break;
                case "Average":
                    rowModel = StatitcalRowMode.Average;
                    break;
                case "Middle":
                    rowModel = StatitcalRowMode.Middle;
                    break;
                case "WeightedAverage":
                    rowModel = StatitcalRowMode.WeightedAverage;
                    break;
                case "Max":
                    rowModel = StatitcalRowMode.Max;
                    break;
                case "Min":
                    rowModel = StatitcalRowMode.Min;
                    break;
                case "StandardDeviation":
                    rowModel = StatitcalRowMode.StandardDeviation;
                    break;
                case "AllStandardDeviation":
                    rowModel = StatitcalRowMode.AllStandardDeviation;
                    break;
                case "Variance":
                    rowModel = StatitcalRowMode.Variance;
                    break;
                case "AllVariance":
                    rowModel = StatitcalRowMode.AllVariance;
                    break;
            }
            // Hiding a row also clears its selection, so a hidden row cannot stay part of the
            // selection.
            dicRow[rowModel].Visible = isChecked;
            if (!isChecked)
            {
                if (dicRow[rowModel].Selected)
                    dicRow[rowModel].Selected = false;
            }
            // The repaint comes before the event so that subscribers which read GetHeight see the
            // new visible row count.
            this.InvalidateRegion(this);
            if (RowVisibleChanged != null)
                RowVisibleChanged(id, isChecked);
        }

        #endregion

        /// <summary>
        /// 初始化指标列加权下拉框
        /// </summary>
        private void IniCombox()
        {
            // Items are added later by AddWeighted, one per numeric-like indicator column, so the
            // list starts empty.
            combox_chart = new ComboxExChart(ParentControl);
            combox_chart.Enable = chWeightedAverage.IsChecked;
            combox_chart.IsShowNo = true;
            combox_chart.MenuItemHeight = 100;//用于入库指标备注显示
            combox_chart.VscrollBarMinHeight = 15;//用于控制指标备注竖向条
            combox_chart.SelectedItemChanged += new ComboxExChart.SelectedItemChangedHandler(combox_chart_SelectedItemChanged);
            combox_chart.MouseUp += new EventHandler(buttonContainer_MouseUp);
            combox_chart.KeyDown += new KeyEventHandler(CheckBoxControl_KeyDown);
            Charts.Add(combox_chart);
        }

        /// <summary>
        /// 项目选择，更新
        /// 【列-加权指标】发生改变事件
        /// </summary>
        /// <param name="item"></param>
        private void combox_chart_SelectedItemChanged(BC.Item item)
        {
            // A null item is ignored; any other item is remembered even when its Id is not
            // positive, but only a positive Id is passed on through WeightedSelectedChanged.
            if (item == null) return;
            weightedSelectedItem = item;
            if (WeightedSelectedChanged != null && item.Id > 0)
                WeightedSelectedChanged(item.Id);
        }

        /// <summary>
        /// 初始化表表头行
        /// </summary>
        private void IniTable()
        {
            // Builds the label column and the fixed set of statistics rows; all rows start hidden
            // and become visible only through the check boxes.
            table = new EMTable();
            if ((this.dicRow != null) && (this.dicRow.Count > 0))
                this.dicRow.Clear();
            // Column 0 is the label column with indicator id -1; every value column added later
            // starts at index 1, which is why loops over value columns start at 1.
            table.AddColumn(-1, "", null, false, ColumnMode.TextColumn, false);

            #region
            // Rows are added in this order and painted in it, so 总体方差 is the top row and 总和 the
            // bottom row; GetCtrlC and copied text follow the same order.
            GarmeRia row = table.NewRow();
            row.CellList[0].CellValue = "总体方差";
            dicRow.Add(StatitcalRowMode.AllVariance, row);
            row.Visible = false;
            table.Rows.Add(row);

            row = table.NewRow();
            row.CellList[0].CellValue = "方差";
            dicRow.Add(StatitcalRowMode.Variance, row);
            row.Visible = false;
            table.Rows.Add(row);

            row = table.NewRow();
            row.CellList[0].CellValue = "总体标准差";
            dicRow.Add(StatitcalRowMode.AllStandardDeviation, row);
            row.Visible = false;
            table.Rows.Add(row);

            row = table.NewRow();
            row.CellList[0].CellValue = "标准差";
            dicRow.Add(StatitcalRowMode.StandardDeviation, row);
            row.Visible = false;
            table.Rows.Add(row);

            row = table.NewRow();
            row.CellList[0].CellValue = "最小";
            dicRow.Add(StatitcalRowMode.Min, row);
            row.Visible = false;
            table.Rows.Add(row);

            row = table.NewRow();
            row.CellList[0].CellValue = "最大";
            dicRow.Add(StatitcalRowMode.Max, row);
            row.Visible = false;
            table.Rows.Add(row);

            row = table.NewRow();
            row.CellList[0].CellValue = "加权平均";
            dicRow.Add(StatitcalRowMode.WeightedAverage, row);
            row.Visible = false;
            table.Rows.Add(row);

            row = table.NewRow();
            row.CellList[0].CellValue = "中位数";
            dicRow.Add(StatitcalRowMode.Middle, row);
            row.Visible = false;
            table.Rows.Add(row);

            row = table.NewRow();
            row.CellList[0].CellValue = "计数";
            dicRow.Add(StatitcalRowMode.Count, row);
            row.Visible = false;
            table.Rows.Add(row);
            row = table.NewRow();
            row.CellList[0].CellValue = "算术平均";
            dicRow.Add(StatitcalRowMode.Average, row);
            row.Visible = false;
            table.Rows.Add(row);
            row = table.NewRow();
            row.CellList[0].CellValue = "总和";
            dicRow.Add(StatitcalRowMode.Sum, row);
            row.Visible = false;
            table.Rows.Add(row);
            #endregion
        }

        #endregion

        #region Draw

        /// <summary>
        /// 绘制背景图
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            // Nothing of the panel is drawn for a zero or negative height, which is also when
            // OnSizeChanged gives every widget zero height.
            base.DrawBackground(graphics);

            if (this.Height <= 0) return;

            // The control band fills the bottom tempHeight pixels; the table is drawn above it,
            // and the two lines after it give a dark-then-light edge at the top of the band.
            Rectangle rect = new Rectangle(Left, Bottom - tempHeight + 1, Width, tempHeight);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);
            DrawStaticalTable(graphics);// 绘制表

            graphics.DrawLine(PenManager.Pen_189_189_189, Left, rect.Top + 1, Right, rect.Top + 1);
            graphics.DrawLine(PenManager.Pen_255_255_255, Left, rect.Top + 2, Right, rect.Top + 2);
        }

        /// <summary>
        /// 绘制表内部
        /// </summary>
        /// <param name="graphics"></param>
        private void DrawStaticalTable(Graphics graphics)
        {
            // Paints the value columns first and the label column last, so columns scrolled left
            // by hsMovingWidth slide under the fixed label column instead of over it.
            try
            {
                GraphicsState transState = graphics.Save();
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                if (this.table == null) return;

                // Running x position: starts at the label column width and grows by each value
                // column width, so each column's left edge is the sum of all earlier widths.
                int lbWidth = this.table.Columns[0].Width;
                int tbTop, j, m;
                //绘制统计指标列（非第一列）
                for (int i = 1; i < this.table.Columns.Count; i++)
                {
                    int rowIndex = 0;
                    int tbTop1 = Top + 2;
                    // Example: label width 100, scroll offset 30, column 1 width 80 gives column 1
                    // at Left+70 and column 2 at Left+150.
                    int row_left = Left + lbWidth - this.hsMovingWidth;
                    lbWidth += this.table.Columns[i].Width;
                    for (j = 0; j < this.table.Rows.Count; j++)
                    {
                        // Hidden rows take no space; the next visible row moves up to fill the
                        // gap.
                        if (!this.table.Rows[j].Visible) continue;
                        Rectangle rect = new Rectangle(row_left, tbTop1, table.Columns[i].Width, table.RowHeight);
                        // Stripes alternate by visible-row count, not by row index, so hiding a
                        // row never leaves two same-coloured rows next to each other; a selected
                        // row is orange instead.
                        SolidBrush brush = rowIndex % 2 == 0 ? BrushManager.Brush_255_255_255 : BrushManager.Brush_243_243_243;
                        if (this.table.Rows[j].Selected)
                            brush = BrushManager.Brush_249_107_39;
                        DrawStaticalTableRow(graphics, rect, i, j, brush);
                        tbTop1 += table.RowHeight;
                        rowIndex++;
                    }
                }

                //绘制第一列
                tbTop = Top + 2;
                // The top border is drawn only when at least one row is visible.
                bool hasRow = false;
                for (m = 0; m < this.table.Rows.Count; m++)
                {
                    GarmeRia row = this.table.Rows[m];
                    if (!row.Visible) continue;
                    hasRow = true;
                    Rectangle rect = new Rectangle(Left, tbTop, table.Columns[0].Width, table.RowHeight);
                    DrawStaticalTableRow(graphics, rect, 0, m, row.Selected ? BrushManager.Brush_249_107_39 : BrushManager.Brush_223_223_223);
                    tbTop += table.RowHeight;
                }

                if (hasRow)
                    graphics.DrawLine(PenManager.Pen_101_101_101, Left, Top + 1, Right, Top + 1);
                graphics.Restore(transState);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("绘制统计表：" + ex.StackTrace + ex.Message);
            }

        }

        /// <summary>
        /// 单表格统计数据行绘制
        /// </summary>
        /// <param name="graphics">graphics</param>
        /// <param name="rect">对应单元格</param>
        /// <param name="i">列</param>
        /// <param name="j">行</param>
        /// <param name="brush">画刷对象</param>
        private void DrawStaticalTableRow(Graphics graphics, Rectangle rect, int i, int j, SolidBrush brush)
        {
            // Paints one cell, records its rectangle for later hit testing and decides whether its
            // text is cut off.
            graphics.FillRectangle(brush, rect);
            // Label cells get a bottom line and a heavier right divider to mark the fixed column;
            // value cells get only a right divider.
            if (i == 0)
            {
                graphics.DrawLine(PenManager.Pen_223_223_223, rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                graphics.DrawLine(PenManager.Pen_153_153_153_2, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
            }
            else
            {
                graphics.DrawLine(PenManager.Pen_153_153_153, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
            }
            // Label text is inset 10 pixels from the right edge; value text uses the full cell.
            Rectangle textRect = (i == 0) ? new Rectangle(rect.Left, rect.Top, rect.Width - 10, rect.Height) : rect;
            EllaDex cell = this.table.Rows[j].CellList[i];

            // The full cell rectangle is stored, not the inset text rectangle; SetCurrentRow and
            // OnMouseMove hit-test against these stored rectangles, so they reflect the last
            // paint.
            cell.TextRect = rect;//记录文字坐标

            string cellValue = cell.CellValue;
            // An empty value is shown as "--", and that placeholder is also what gets measured
            // below.
            if (string.IsNullOrEmpty(cellValue))
                cellValue = "--";
            bool flag = FontHelper.IsContainsCharacters(cellValue);
            Font font = FontHelper.GetCurrentFont(false, flag, false);
            // When the measured text is wider than the text rectangle the cell is flagged, and
            // OnMouseMove shows its full value in a tooltip.
            cell.IsShowEllipsis = (FontManager.CurrentFont.MeasureString(cellValue, font).Width > textRect.Width);//记录是否省略
            // Text is white on selected (orange) rows and dark grey elsewhere; it is aligned
            // bottom-right.
            SolidBrush brush2 = (this.table.Rows[j].Selected ? BrushManager.Brush_255_255_255 : BrushManager.Brush_73_73_73);
            graphics.DrawString(cellValue, FontHelper.GetCurrentFont(i == 0, false, false), brush2, textRect, StringFormatManager.StringFormat_VBottom_HRight);
        }

        #endregion

        #region Get Height

        /// <summary>
        /// 获取指标统计计算基本信息整体高度
        /// </summary>
        /// <returns></returns>
        public int GetHeight()
        {
            // Example: band 80, three visible rows of height 20 gives 80 + 60 + 2 = 142; with no
            // visible rows only the band height 80 is returned.
            int totalHeight = GetTableHeight();
            return (totalHeight > 0) ? tempHeight + totalHeight + 2 : tempHeight;
        }

        #endregion

        /// <summary>
        /// 通过Entity添加用于复制行
        /// </summary>
        /// <param name="dt"></param>
        public void EmTableRowToDataRow(DataTable dt)
        {
            // Appends one DataRow per visible statistics row; dt must have at least one more
            // column than the row has cells, since cell i goes to column i+1 and column 0 stays
            // empty.
            try
            {
                foreach (StatitcalRowMode mode in this.dicRow.Keys)
                {
                    GarmeRia row = this.dicRow[mode];
                    if (!row.Visible) continue;

                    DataRow dtRow = dt.NewRow();
                    // The label comes from the row mode rather than from the cell, so it matches
                    // RowModeToString even if the label text changes.
                    dtRow[1] = this.RowModeToString(mode); //0列为没有按钮那列
                    for (int i = 1; i < row.CellList.Count; i++)
                    {
                        // Example: cell 1 goes to dt column 2, cell 2 to column 3. Any failure,
                        // such as too few columns in dt, is logged and stops the loop, leaving the
                        // rows added so far.
                        dtRow[i + 1] = row.CellList[i].CellValue;
                    }
                    dt.Rows.Add(dtRow);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        #region 统计列操作

        //在前台增加新的统计列
        public void AddColumn(CyviRa col, int hsWidth)
        {
            // The offset is set on the field directly, bypassing the property check, since the
            // method repaints at the end anyway.
            this.hsMovingWidth = hsWidth; //自动聚焦滚动条到移动范围最大值
            // The new column copies the source column's indicator id, header and parameters; OutId
            // stores the source ColumnNumber as text, and IndicatorSort later matches columns
            // through it.
            CyviRa newColmn = table.AddColumn(col.IndicatorId, col.Header, col.ParamContext, false, ColumnMode.TextColumn, false);
            newColmn.Width = col.Width;
            newColmn.Tag = col.Tag;
            newColmn.OutId = col.ColumnNumber.ToString();
            this.newColumn = newColmn;
            // Also offers the column as a weighting factor when its type qualifies.
            AddWeighted(col);
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// 在指定索引列前插入列
        /// </summary>
        /// <param name="col">待插入的列对象</param>
        /// <param name="hsWidth"></param>
        /// <param name="indicator">指标列里那个指标</param>
        /// <param name="colIndex"></param>
        /// <param name="colIndexAndWidth">列索引对应列宽</param>
        public void InsertColumn(CyviRa col, int hsWidth, IndicatorEntity indicator, int colIndex,
            Dictionary<int, int> colIndexAndWidth)
        {
            this.hsMovingWidth = hsWidth;
            CyviRa newColmn;
            // An index at or beyond the column count appends; otherwise the new column goes in
            // relative to the column currently at colIndex.
            if (colIndex >= table.Columns.Count)
            {
                newColmn = table.AddColumn(col.IndicatorId, col.Header, col.ParamContext, false, ColumnMode.TextColumn, false);
            }
            else
            {
                newColmn = table.InsertColumn(indicator, table.Columns[colIndex].ColumnNumber, true);
            }
            newColmn.Width = col.Width;
            newColmn.Tag = col.Tag;
            newColmn.OutId = col.ColumnNumber.ToString();
            this.newColumn = newColmn;
            AddWeighted(col);//将新增列添加到统计列弹出表
            //设置统计列列宽
            try
            {
                // Widths are reapplied from colIndex to the end because every column after the
                // insertion point has shifted. Example: 4 columns, insert at 2, so indices 2, 3
                // and 4 are reset and colIndexAndWidth must contain those keys.
                for (int i = colIndex; i < table.Columns.Count; i++)
                {
                    table.Columns[i].Width = colIndexAndWidth[i];
                }
            }
            catch (Exception ex)
            {
                // A missing key stops the width loop and is logged; the inserted column itself
                // stays in place.
                LogUtility.LogTableMessage("统计列宽:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }

            this.InvalidateRegion(this);
        }

        /// <summary>
        /// colIndexList gives table positions to remove and colNumberList gives column numbers
        /// whose weighting factors to drop; the two lists are used independently.
        /// </summary>
        public void DeleteColumn(List<int> colIndexList, List<int> colNumberList)
        {
            try
            {
                // Column objects are collected before anything is deleted, because deleting by
                // position would shift later positions. Example: removing 1 and 2 by index would,
                // after the first deletion, hit the old column 3.
                List<CyviRa> colList = new List<CyviRa>(colIndexList.Count);
                int length = colIndexList.Count;
                for (int i = 0; i < length; i++)
                {
                    int colIndex = colIndexList[i];
                    // Indices outside the current column range are skipped silently.
                    if (colIndex > table.Columns.Count - 1 || colIndex < 0) continue;
                    colList.Add(table.Columns[colIndex]);
                }

                foreach (CyviRa col in colList)
                {
                    this.table.DeleteColumn(col); //从表格中删除
                }

                foreach (int colNumber in colNumberList)
                {
                    DeleteWeighted(colNumber); //从加权列表中移除
                }

                this.InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reorders value columns to follow colList: each colList entry is matched to a grid column
        /// whose OutId equals its ColumnNumber, the matches are removed and then appended again in
        /// colList order.
        /// </summary>
        public void IndicatorSort(List<CyviRa> colList)
        {
            try
            {
                if (colList == null || colList.Count == 0) return;
                Dictionary<int, CyviRa> dicTemp = new Dictionary<int, CyviRa>(); //key为列编号
                List<CyviRa> delList = new List<CyviRa>();
                foreach (CyviRa col in colList)
                {
                    // The search starts at 1 so the label column is never moved; only the first
                    // match is taken per entry.
                    for (int i = 1; i < table.Columns.Count; i++)
                    {
                        CyviRa columnNow = table.Columns[i];
                        if (columnNow.OutId != col.ColumnNumber.ToString()) continue;
                        dicTemp[col.ColumnNumber] = columnNow;
                        delList.Add(columnNow);
                        break;
                    }

                }

                foreach (CyviRa col in delList)
                {
                    table.Columns.Remove(col);

                }

                // Grid columns with no entry in colList keep their relative order and end up ahead
                // of the reordered ones. Every colList entry must have a match, or the dictionary
                // lookup throws and is logged.
                for (int index = 0; index < colList.Count; index++)
                {
                    CyviRa col = colList[index];
                    //当前行加入统计区域
                    table.Columns.Add(dicTemp[col.ColumnNumber]);
                }
                Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 设置列值(cp函数计算以后)
        /// </summary>
        /// <param name="dict">key：指标编号ID；value：单行计算值集合，一般有十项计算值</param>
        /// <param name="colNoColIndexDict">key：指标编号ID；value：列索引</param>
        public void SetColumnValue(Dictionary<int, List<string>> dict, Dictionary<int, int> colNoColIndexDict)
        {
            // dict holds one result list per indicator and colNoColIndexDict maps the same key to
            // a grid column index; a key missing from colNoColIndexDict throws out of this method,
            // as the lookup is outside the try.
            foreach (int columnIndicatorId in dict.Keys)
            {
                int columnIndex = colNoColIndexDict[columnIndicatorId];
                List<string> calcResult_List = dict[columnIndicatorId];
                try
                {
                    // A 12-item list is a numeric result laid out as the inline comment shows;
                    // item 11 is not shown in any row.
                    if (calcResult_List.Count == 12)
                    {   //0总和,1最大,2最小,3计数,4算术平均,5中位数,6方差,7标准差,8总体方差,9总体标准差,10加权计算结果,11最小值(大于0)
                        dicRow[StatitcalRowMode.Sum].CellList[columnIndex].CellValue = calcResult_List[0];
                        dicRow[StatitcalRowMode.Max].CellList[columnIndex].CellValue = calcResult_List[1];
                        dicRow[StatitcalRowMode.Min].CellList[columnIndex].CellValue = calcResult_List[2];
                        dicRow[StatitcalRowMode.Count].CellList[columnIndex].CellValue = calcResult_List[3];
                        dicRow[StatitcalRowMode.Average].CellList[columnIndex].CellValue = calcResult_List[4];
                        dicRow[StatitcalRowMode.Middle].CellList[columnIndex].CellValue = calcResult_List[5];
                        dicRow[StatitcalRowMode.Variance].CellList[columnIndex].CellValue = calcResult_List[6];
                        dicRow[StatitcalRowMode.StandardDeviation].CellList[columnIndex].CellValue = calcResult_List[7];
                        dicRow[StatitcalRowMode.AllVariance].CellList[columnIndex].CellValue = calcResult_List[8];
                        dicRow[StatitcalRowMode.AllStandardDeviation].CellList[columnIndex].CellValue = calcResult_List[9];
                        dicRow[StatitcalRowMode.WeightedAverage].CellList[columnIndex].CellValue = calcResult_List[10];
                    }
                    else
                    { //字符串类型：0总数，1计数
                        // Any other length is treated as a text column: item 0 is shown in every
                        // row except Count, which shows item 1.
                        dicRow[StatitcalRowMode.Sum].CellList[columnIndex].CellValue = calcResult_List[0];
                        dicRow[StatitcalRowMode.Max].CellList[columnIndex].CellValue = calcResult_List[0];
                        dicRow[StatitcalRowMode.Min].CellList[columnIndex].CellValue = calcResult_List[0];
                        dicRow[StatitcalRowMode.Count].CellList[columnIndex].CellValue = calcResult_List[1];
                        dicRow[StatitcalRowMode.Average].CellList[columnIndex].CellValue = calcResult_List[0];
                        dicRow[StatitcalRowMode.Middle].CellList[columnIndex].CellValue = calcResult_List[0];
                        dicRow[StatitcalRowMode.Variance].CellList[columnIndex].CellValue = calcResult_List[0];
                        dicRow[StatitcalRowMode.StandardDeviation].CellList[columnIndex].CellValue = calcResult_List[0];
                        dicRow[StatitcalRowMode.AllVariance].CellList[columnIndex].CellValue = calcResult_List[0];
                        dicRow[StatitcalRowMode.AllStandardDeviation].CellList[columnIndex].CellValue = calcResult_List[0];
                        dicRow[StatitcalRowMode.WeightedAverage].CellList[columnIndex].CellValue = calcResult_List[0];
                    }
                }
                catch (Exception e)
                {
                    // Errors for one column are swallowed so the remaining columns still get their
                    // values.
                    string str = e.Message;
                }
            }
            this.InvalidateRegion(this);
        }

        public void EditColumnWidth(int colIndex, int colWidth)
        {
            // Out-of-range indices are ignored; index 0 resizes the label column.
            if (colIndex < 0 || !(colIndex < table.Columns.Count)) return;
            table.Columns[colIndex].Width = colWidth;
            this.InvalidateRegion(this);

        }

        /// <summary>
        /// The two lists are parallel: colWidthList[i] is the width for colIndexList[i], so the
        /// width list must be at least as long. Indices are not range-checked here.
        /// </summary>
        public void BatchEditColumnWidth(List<int> colIndexList, List<int> colWidthList)
        {
            if (colIndexList == null || colIndexList.Count == 0) return;
            for (int i = 0; i < colIndexList.Count; i++)
            {
                table.Columns[colIndexList[i]].Width = colWidthList[i];
            }
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// Rebinding a column to another indicator matters because UpdateWeightValue finds columns
        /// by IndicatorId.
        /// </summary>
        public void UpdateColumnIndicatorId(int colIndex, int colWidth, int indicatorId)
        {
            try
            {
                if (colIndex > table.Columns.Count - 1 || colIndex < 0) return;
                table.Columns[colIndex].Width = colWidth;
                table.Columns[colIndex].IndicatorId = indicatorId;
                this.InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 交换位置
        /// </summary>
        /// <param name="startColIndex"></param>
        /// <param name="endColIndex"></param>
        /// <param name="isInsertAfter"></param>
        public void SwapColumn(int startColIndex, int endColIndex, bool isInsertAfter)
        {
            // Moving is delegated to the table; only the repaint happens here.
            this.table.InsertColumn(startColIndex, endColIndex, isInsertAfter);
            this.InvalidateRegion(this);
        }


        #endregion

        #region 统计行操作

        /// <summary>
        /// Labels match those written into the label cells by IniTable; MinAboveZero and None have
        /// no label and give an empty string.
        /// </summary>
        private string RowModeToString(StatitcalRowMode rMode)
        {
            switch (rMode)
            {
                case StatitcalRowMode.Sum:
                    return "总和";
                case StatitcalRowMode.Max:
                    return "最大";
                case StatitcalRowMode.Min:
                    return "最小";
                case StatitcalRowMode.Middle:
                    return "中位数";
                case StatitcalRowMode.Count:
                    return "计数";
                case StatitcalRowMode.Average:
                    return "算术平均";
                case StatitcalRowMode.WeightedAverage:
                    return "加权平均";
                case StatitcalRowMode.StandardDeviation:
                    return "标准差";
                case StatitcalRowMode.AllStandardDeviation:
                    return "总体标准差";
                case StatitcalRowMode.Variance:
                    return "方差";
                case StatitcalRowMode.AllVariance:
                    return "总体方差";
                default:
                    return "";
            }
        }

        #endregion


        /// <summary>
        /// Finds the weighting item for the column by its column number and gives it the column's
        /// current indicator id.
        /// </summary>
        public void UpdateWeighted(CyviRa col)
        {
            foreach (BC.Item item in combox_chart.ItemList)
            {
                if (item.Name == col.ColumnNumber.ToString())
                {
                    item.Id = col.IndicatorId;
                    // When that item is the current weighting choice, the selection handler runs
                    // again so WeightedSelectedChanged reports the new id.
                    if ((weightedSelectedItem != null) && weightedSelectedItem.Name == item.Name)
                        combox_chart_SelectedItemChanged(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Refreshes only the weighted-average row; an empty dict returns early without a repaint.
        /// </summary>
        public void UpdateWeightValue(Dictionary<int, List<string>> dict)
        {
            if (dict.Count == 0) return;
            GarmeRia row = dicRow[StatitcalRowMode.WeightedAverage];
            for (int i = 1; i < table.Columns.Count; i++)
            {
                // Columns are matched by IndicatorId, so a column whose id is not in dict keeps
                // its old value.
                int indicatorId = table.Columns[i].IndicatorId;
                if (!dict.ContainsKey(indicatorId)) continue;
                List<string> valueList = dict[indicatorId];
                // For a 12-item numeric list, Count - 2 is item 10, the weighted result; for a
                // text list, item 0 is used, matching SetColumnValue.
                row.CellList[i].CellValue = (valueList.Count == 12) ? valueList[valueList.Count - 2] : valueList[0];
            }
            this.InvalidateRegion(this);
        }

        public void Refresh()
        {
            this.InvalidateRegion(this);
        }

        #region Copy

        /// <summary>
        /// 得到复制内容
        /// </summary>
        /// <returns></returns>
        public string GetCtrlC()
        {
            // Copying needs selected rows; RowCollection holds the rows selected by mouse or
            // keyboard.
            if (table.RowCollection == null || table.RowCollection.Count == 0) return ""; ;
            StringBuilder builder = new StringBuilder();
            if (CopyData != null)
            {
                // The callback must return exactly three items: results by column number, a
                // column-number-to-index map (only checked for null), and the column numbers in
                // the order to copy.
                List<object> list = CopyData();
                if (list == null || list.Count != 3) return builder.ToString();

                Dictionary<int, List<string>> calcDict = list[0] as Dictionary<int, List<string>>;
                Dictionary<int, int> dictColumnNumber2ColumnIndex = list[1] as Dictionary<int, int>;
                List<int> colNumberList = list[2] as List<int>;
                if (!(calcDict != null && dictColumnNumber2ColumnIndex != null) || colNumberList == null)
                    return builder.ToString();

                // Selected rows are collected by label, then the table is walked in display order,
                // so copied lines follow the panel's order rather than the order rows were
                // selected.
                List<string> rowList = new List<string>();
                foreach (GarmeRia row in table.RowCollection)
                {
                    string rowName = row.CellList[0].CellValue;
                    rowList.Add(rowName);
                }

                foreach (GarmeRia row in table.Rows)
                {
                    string rowName = row.CellList[0].CellValue;
                    if (!row.Visible || !rowList.Contains(rowName)) continue;

                    string lineText = rowName + "\t";
                    // Values come from the callback's fresh results, not from the painted cells;
                    // every number in colNumberList must be a key in calcDict.
                    for (int i = 0; i < colNumberList.Count; i++)
                    {
                        int colNumber = colNumberList[i];
                        List<string> dataList = calcDict[colNumber];
                        string cellValue = "";
                        // Picks the same list items as SetColumnValue: the 12-item layout for
                        // numeric results, and item 0 (or item 1 for 计数) for text results.
                        switch (rowName)
                        {
                            case "总体方差":
                                cellValue = (dataList.Count == 12) ? dataList[8] : dataList[0];
                                break;
                            case "方差":
                                cellValue = (dataList.Count == 12) ? dataList[6] : dataList[0];
                                break;
                            case "计数":
                                cellValue = (dataList.Count == 12) ? dataList[3] : dataList[1];
                                break;
                            case "总体标准差":
                                cellValue = (dataList.Count == 12) ? dataList[9] : dataList[0];
                                break;
                            case "标准差":
                                cellValue = (dataList.Count == 12) ? dataList[7] : dataList[0];
                                break;
                            case "最小":
                                cellValue = (dataList.Count == 12) ? dataList[2] : dataList[0];
                                break;
                            case "最大":
                                cellValue = (dataList.Count == 12) ? dataList[1] : dataList[0];
                                break;
                            case "加权平均":
                                cellValue = (dataList.Count == 12) ? dataList[10] : dataList[0];
                                break;
                            case "中位数":
                                cellValue = (dataList.Count == 12) ? dataList[5] : dataList[0];
                                break;
                            case "算术平均":
                                cellValue = (dataList.Count == 12) ? dataList[4] : dataList[0];
                                break;
                            case "总和":
                                cellValue = dataList[0];
                                break;
                        }

                        lineText = lineText + cellValue + "\t";
                    }
                    // Every line after the first starts with a tab. Example: selected 最大 and 最小
                    // over two columns gives "最大\t9\t7\t" and then "\t最小\t1\t2\t".
                    if (builder.Length > 0)
                        lineText = "\t" + lineText;

                    builder.AppendLine(lineText);
                }
            }
            return builder.ToString();
        }

        #endregion

        /// <summary>
        /// 获取统计表高度
        /// </summary>
        /// <returns></returns>
        private int GetTableHeight()
        {
            // Only visible rows count, each adding RowHeight; with every row hidden the result is
            // 0.
            int height = 0;
            foreach (GarmeRia row in table.Rows)
            {
                if (!row.Visible) continue;
                height += table.RowHeight;
            }
            return height;
        }

        #region Cell Mouse Operate

        /// <summary>
        /// 拖拽选择
        /// </summary>
        /// <param name="point">鼠标点击坐标</param>
        /// <param name="isMouseRightDown">是否鼠标右击</param>
        private void SetCurrentRow(Point point, bool isMouseRightDown)
        {
            // Selects rows by the vertical position of the pointer, checked against the label cell
            // rectangles from the last paint.
            if (table.RowCollection == null) table.RowCollection = new List<GarmeRia>();
            if (table.Rows.Count == 0) return;
            for (var i = 0; i < table.Rows.Count; i++)
            {
                var row = table.Rows[i];
                if (!row.Visible) continue;
                var cell = row.CellList[0];
                // Only y is compared, so a click anywhere across the row, in any column, hits it;
                // a hidden row has no current rectangle and is skipped.
                if (point.Y >= cell.TextRect.Top && point.Y <= cell.TextRect.Bottom)
                    MultiSelected(i, isMouseRightDown);
            }
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// 多行选中操作
        /// </summary>
        /// <param name="rowIndex">选中行序名</param>
        /// <param name="isMouseRightDown">是否鼠标右击</param>
        private void MultiSelected(int rowIndex, bool isMouseRightDown)
        {
            int beginIndex;
            int endIndex;
            // Shift selects a range, Control toggles one row, and a plain click replaces the
            // selection. The match is exact, so Ctrl+Shift falls to the plain-click case.
            switch (Control.ModifierKeys)
            {
                case Keys.Shift:
                    // The range runs from the anchor row (SelectedRow, or row 0 when there is
                    // none) to the clicked row in either direction. Example: anchor at 2, click at
                    // 5 selects 2 to 5; click at 0 selects 0 to 2. Hidden rows inside the range
                    // are skipped.
                    beginIndex = table.SelectedRow == null ? 0 : table.GetRowIndex(table.SelectedRow.RowNumber);
                    endIndex = rowIndex;
                    if (beginIndex > rowIndex)
                    {
                        beginIndex = rowIndex;
                        endIndex = table.GetRowIndex(table.SelectedRow.RowNumber);
                    }
                    ClearMutiRowCollection();
                    for (int i = beginIndex; i <= endIndex; i++)
                    {
                        if (!table.Rows[i].Visible) continue;
                        table.Rows[i].Selected = true;
                    }
                    break;
                case Keys.Control:
                    table.Rows[rowIndex].Selected = !table.Rows[rowIndex].Selected;
                    break;
                default:
                    // A right-click on a row that is already selected leaves the selection
                    // unchanged, so a context action can act on the current multi-row selection.
                    if (isMouseRightDown)
                    {
                        bool isSelected = false;
                        for (int i = 0; i < table.RowCollection.Count; i++)
                        {
                            if (table.Rows[rowIndex].RowNumber != table.RowCollection[i].RowNumber) continue;
                            isSelected = true;
                            break;
                        }
                        if (isSelected) return;
                    }
                    ClearMutiRowCollection();
                    // Clearing may just have deselected the clicked row when it is already the
                    // anchor, so its Selected flag is set again before it is stored as the anchor.
                    if (table.SelectedRow != null &&
                        table.SelectedRow.RowNumber == table.Rows[rowIndex].RowNumber)
                    {
                        table.SelectedRow.Selected = true;
                    }
                    table.SelectedRow = table.Rows[rowIndex];
                    break;
            }
        }

        /// <summary>
        /// 多选中行清空
        /// </summary>
        public void ClearMutiRowCollection()
        {
            // Stepping i back keeps every pass on position 0, so the loop ends only once
            // RowCollection is empty; each deselection must shrink the collection.
            for (int i = 0; i < table.RowCollection.Count; i++)
            {
                table.RowCollection[i].Selected = false;
                i--;
            }
        }
        #endregion

        #region Events

        public override bool OnKeyDown(object sender, KeyEventArgs e)
        {
            bool result = base.OnKeyDown(sender, e);


            // Ctrl+A selects every visible row and is not forwarded; the exact modifier match
            // means Ctrl+Shift+A is not handled here.
            if ((Control.ModifierKeys == Keys.Control) && (e.KeyCode == Keys.A))
            {
                if (table == null) return result;

                foreach (GarmeRia row in table.Rows)
                {
                    if (row.Selected) continue;
                    if (!row.Visible) continue;
                    row.Selected = true;
                }


                Refresh();

                return result;
            }

            // Other keys go to StaticalKeyDown; when it has a subscriber, true is returned to mark
            // the key as handled.
            if (StaticalKeyDown == null) return result;
            StaticalKeyDown(sender, e);
            return true;
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            // A right-button press is flagged so MultiSelected can keep an existing selection.
            SetCurrentRow(e.Location, (e.Button == MouseButtons.Right));
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);

            // Finds the column under the pointer once, then looks for the visible row whose cell
            // in that column holds the pointer and has truncated text.
            if (table.Rows.Count == 0) return;

            int index = -1;
            bool isOK = false;
            foreach (GarmeRia row in table.Rows)
            {
                if (!row.Visible) continue;
                if (index < 0)
                {
                    // Cells are tried from column 0, so over the fixed label column the label cell
                    // wins even when a scrolled value column lies beneath it.
                    for (int j = 0; j < row.CellList.Count; j++)
                    {
                        EllaDex cellPosition = row.CellList[j];
                        if ((e.X < cellPosition.TextRect.Left) || (e.X > cellPosition.TextRect.Right))
                            continue;

                        index = j;
                        break;
                    }
                }

                // index stays -1 until some visible row has a cell spanning the pointer's x, so
                // rows before that are skipped.
                if (index <= -1) continue;
                EllaDex cell = row.CellList[index];
                if (!cell.TextRect.Contains(e.Location) || !cell.IsShowEllipsis) continue;

                // The tooltip is attached to the parent control, because the panel is drawn on it
                // and is not a control of its own.
                toolTip.SetToolTip(ParentControl, cell.CellValue);
                toolTip.Active = true;
                isOK = true;
                break;//一行只能有一个选项
            }

            // Hides the tooltip once the pointer is over no truncated cell, so stale text does not
            // linger.
            if (!isOK) toolTip.Active = false;
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                if (toolTip != null) toolTip.Active = false;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("StatisticsChart-OnMouseLeave " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Does not call the base handler; it only forwards the event.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (StatisticsMouseUp != null)
                StatisticsMouseUp(sender, e);
        }

        /// <summary>
        /// 大小发生改变事件
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Lays the widgets out in two rows inside the bottom band, all measured up from Bottom
            // and scaled for DPI. Row one holds the select and reverse buttons and the Sum,
            // Average, WeightedAverage, Max, StandardDeviation and Variance boxes; row two, 34
            // units lower, holds the two eliminate buttons and the boxes and combo aligned under
            // them.
            try
            {
                int btnLeftMagin = DPIHelper.Instance.GetDPIValue(20);
                int btnWidth = DPIHelper.Instance.GetDPIValue(80);
                int btnHeight = DPIHelper.Instance.GetDPIValue(24);
                int chkHieght = DPIHelper.Instance.GetDPIValue(22);
                base.OnSizeChanged(e);

                #region 统计行选择区域

                //全部选中按钮
                if (this.btnAllSelcted != null)
                    this.btnAllSelcted.ClientRectangle = new Rectangle(Left + btnLeftMagin, Bottom - DPIHelper.Instance.GetDPIValue(69), IsBlock ? 0 : btnWidth, Height > 0 ? btnHeight : 0);
                //全部反选按钮
                if (this.btnAllReverse != null)
                    this.btnAllReverse.ClientRectangle = new Rectangle(this.btnAllSelcted.Right + btnLeftMagin, this.btnAllSelcted.Top, IsBlock ? 0 : btnWidth, Height > 0 ? btnHeight : 0);

                #region 统计行选择区，选择框

                // In block mode the four buttons get zero width and the check boxes start where
                // the reverse button begins, taking up the space the buttons leave.
                if (chSum != null)
                    chSum.ClientRectangle = new Rectangle(IsBlock ? btnAllReverse.Left : btnAllReverse.Right + btnLeftMagin, this.btnAllSelcted.Top + DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(60), Height > 0 ? chkHieght : 0);
                if (chAverage != null)
                    chAverage.ClientRectangle = new Rectangle(chSum.Right + DPIHelper.Instance.GetDPIValue(3), chSum.Top, btnWidth, Height > 0 ? chkHieght : 0);
                if (chWeightedAverage != null)
                    chWeightedAverage.ClientRectangle = new Rectangle(chAverage.Right + DPIHelper.Instance.GetDPIValue(10), chSum.Top, DPIHelper.Instance.GetDPIValue(241), Height > 0 ? chkHieght : 0);
                if (chMax != null)
                    chMax.ClientRectangle = new Rectangle(chWeightedAverage.Right, chSum.Top, DPIHelper.Instance.GetDPIValue(60), Height > 0 ? chkHieght : 0);
                if (chStandardDev != null)
                    chStandardDev.ClientRectangle = new Rectangle(chMax.Right + DPIHelper.Instance.GetDPIValue(3), chSum.Top, DPIHelper.Instance.GetDPIValue(78), Height > 0 ? chkHieght : 0);
                if (chVariance != null)
                    chVariance.ClientRectangle = new Rectangle(chStandardDev.Right + DPIHelper.Instance.GetDPIValue(23), chSum.Top, DPIHelper.Instance.GetDPIValue(60), Height > 0 ? chkHieght : 0);
                #endregion

                #region 统计行选择区，剔除按钮
                //向上剔除按钮
                if (this.btnUpEliminate != null)
                    this.btnUpEliminate.ClientRectangle = new Rectangle(btnAllSelcted.Left, this.btnAllSelcted.Top + DPIHelper.Instance.GetDPIValue(34), IsBlock ? 0 : btnWidth, Height > 0 ? btnHeight : 0);

                //向下剔除按钮
                if (this.btnDownEliminate != null)
                    this.btnDownEliminate.ClientRectangle = new Rectangle(this.btnAllReverse.Left, this.btnUpEliminate.Top, IsBlock ? 0 : btnWidth, Height > 0 ? btnHeight : 0);
                #endregion

                #region 统计行选择区，右边行选项框
                // Second-row items take their left edges from the first-row items above them, so
                // the first row must be laid out first.
                if (chCount != null)
                    chCount.ClientRectangle = new Rectangle(chSum.Left, this.btnAllSelcted.Top + DPIHelper.Instance.GetDPIValue(36), DPIHelper.Instance.GetDPIValue(60), Height > 0 ? chkHieght : 0);
                if (chMiddle != null)
                    chMiddle.ClientRectangle = new Rectangle(chAverage.Left, chCount.Top, DPIHelper.Instance.GetDPIValue(78), Height > 0 ? chkHieght : 0);
                if (this.combox_chart != null)
                    this.combox_chart.ClientRectangle = new Rectangle(chWeightedAverage.Left, btnUpEliminate.Top + DPIHelper.Instance.GetDPIValue(1), DPIHelper.Instance.GetDPIValue(224), Height > 0 ? DPIHelper.Instance.GetDPIValue(22) : 0);
                if (chMin != null)
                    chMin.ClientRectangle = new Rectangle(chMax.Left, chCount.Top, DPIHelper.Instance.GetDPIValue(60), Height > 0 ? chkHieght : 0);
                if (chAllStandardDev != null)
                    chAllStandardDev.ClientRectangle = new Rectangle(chStandardDev.Left, chCount.Top, DPIHelper.Instance.GetDPIValue(100), Height > 0 ? chkHieght : 0);
                if (chAllVariance != null)
                    chAllVariance.ClientRectangle = new Rectangle(chVariance.Left, chCount.Top, DPIHelper.Instance.GetDPIValue(100), Height > 0 ? chkHieght : 0);
                // The close button sits one margin in from the right edge but is pushed right of
                // the variance box when the panel is narrow. Example with unscaled values: Left 0,
                // Width 600 gives 580; with chVariance.Right at 570, 580 < 570 + 24, so it moves
                // to 590.
                int closeLeft = Left + Width - btnLeftMagin;
                if (chVariance != null && closeLeft < chVariance.Right + btnHeight) closeLeft = chVariance.Right + btnLeftMagin;
                #endregion

                #region 关闭按钮
                //关闭按钮
                if (this.close_button_control != null)
                    this.close_button_control.ClientRectangle = new Rectangle(closeLeft, Bottom - DPIHelper.Instance.GetDPIValue(76), DPIHelper.Instance.GetDPIValue(15), Height > 0 ? DPIHelper.Instance.GetDPIValue(15) : 0);
                #endregion
                #endregion

                #region 统计表区域

                // A zero height gives every widget zero height, which hides the whole band without
                // removing anything.
                this.InvalidateRegion(this);

                #endregion

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);

            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// 删除指标列加权列表中的指定Item
        /// </summary>
        /// <param name="colNumber"></param>
        private void DeleteWeighted(int colNumber)
        {
            // Clears the remembered weighting choice first when it is the column being removed, so
            // UpdateWeighted cannot fire for a removed column.
            if (weightedSelectedItem != null && weightedSelectedItem.Name == colNumber.ToString())
                weightedSelectedItem = null;
            combox_chart.DeleteByName(colNumber.ToString());
        }

        /// <summary>
        /// 添加加权列表
        /// </summary>
        /// <param name="col"></param>
        private void AddWeighted(CyviRa col)
        {
            // Only columns with a positive indicator id and a numeric, time, boolean or byte type
            // become weighting factors; other types are left out of the combo box.
            if (col.IndicatorId < 1) return;
            switch (col.DataType)
            {
                case DataType.Int:
                case DataType.Short:
                case DataType.Long:
                case DataType.Float:
                case DataType.Double:
                case DataType.Decimal:
                case DataType.TimeSpan:
                case DataType.Bool:
                case DataType.Byte:
                case DataType.DateTime:
                    // Name holds the column number as text and is the key used by UpdateWeighted
                    // and DeleteWeighted; Index is the 1-based position in the list.
                    var item = new BC.Item
                    {
                        Id = col.IndicatorId,
                        Name = col.ColumnNumber.ToString(),
                        Index = combox_chart.ItemList.Count + 1,
                        ItemText = col.Header,
                    };
                    combox_chart.AddItem(item);

                    // When weighted average is on and nothing is chosen yet, the first factor is
                    // picked automatically.
                    if (chWeightedAverage.IsChecked
                        && string.IsNullOrEmpty(combox_chart.Caption))
                        combox_chart.SetComboxSelectedItemIndex(0);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // Clears all event subscribers so the host's handlers are no longer referenced,
                // disposes the tooltip and table, and drops references to every widget.
                base.Dispose();
                ButtonClickEvent = null;
                RowVisibleChanged = null;
                WeightedSelectedChanged = null;
                StatisticsMouseUp = null;
                StaticalKeyDown = null; //键盘按下事件
                CopyData = null; //复制事件

                this.dicRow = null;

                if (toolTip != null)
                {
                    this.toolTip.Dispose();
                    toolTip = null;
                }
                if (table != null)
                {
                    table.Dispose();
                    table = null;
                }
                chStandardDev = null;
                btnAllSelcted = null;
                btnAllReverse = null;
                btnUpEliminate = null;
                btnDownEliminate = null;
                close_button_control = null;
                chSum = null;
                chAverage = null;
                chWeightedAverage = null;
                chMax = null;
                chVariance = null;
                chCount = null;
                chMiddle = null;
                chMin = null;
                chAllStandardDev = null;
                chAllVariance = null;
                this.weightedSelectedItem = null;
                this.combox_chart = null;
                this.newColumn = null;

                this.ParentControl = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }

        #region Sets And Gets

        /// <summary>
        /// 统计表行类型
        /// </summary>
        public enum StatitcalRowMode
        {
            /// <summary>
            /// The first eleven values follow IniTable's row order from top to bottom; MinAboveZero
            /// and None have no row in dicRow.
            /// </summary>
            AllVariance, Variance, AllStandardDeviation, StandardDeviation, Min, Max, WeightedAverage, Middle, Count, Average, Sum, MinAboveZero, None
        }

        #endregion

        #region 自定义委托类型

        public delegate void KeyDownEvent(object sender, KeyEventArgs e);

        /// <summary>
        /// Receives the indicator id of the chosen weighting factor, and only when it is positive.
        /// </summary>
        public delegate void WeightedSelectedHandler(int customerIndicatorId);

        /// <summary>
        /// Receives the ID of the clicked button, such as "upEliminate" or "close".
        /// </summary>
        public delegate void ButtonClickEventHandler(string btnType);

        /// <summary>
        /// Receives the check-box ID, such as "Sum", and whether its row is now shown.
        /// </summary>
        public delegate void RowVisibleChangedHandler(string mode, bool isVisible);

        //复制定义
        public delegate List<object> CopyDataHandler();
        #endregion
    }
}
