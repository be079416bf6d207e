/*
 * A grid control that draws through a TableChart and edits cells in place with three hidden child
 * editors: a text box, a date picker and a combo control. Each FillDataChanged from the chart
 * caches the row list, and the mouse-down handler indexes into that list. A press on a cell's text
 * area first writes any open text or date edit back to the previously current cell. It then
 * records the new current cell and, by column type and row flags, places the matching editor over
 * the cell. Combo choices are written back when the combo reports a selection. Chart events are
 * re-raised as this control's own public events, and DoDispose detaches handlers and disposes the
 * editors and the chart.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.UI;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using System.Drawing;
using CalveTor.Global;
using CalveTor.UI.Controls.BC;
using System.Diagnostics;
using CalveTor.UI.Module.Analysis.TableNew;

namespace CalveTor.UI.Controls
{
    public class TableNewControl : CtrlCommon
    {
        #region - 成员变量 -
        /// <summary>
        /// The chart holds the columns, layout properties and row data. Ini registers it in
        /// ControlBases and subscribes to its fill, mouse-down and double-click events.
        /// </summary>
        private TableChart tableChart;
        /// <summary>
        /// This is the list last reported by FillDataChanged. Mouse-down and double-click indices
        /// are applied to it directly, so it stays null until the chart has filled data once.
        /// </summary>
        private List<GarmeRia> rowList;
        /// <summary>
        /// These fields hold the column and row index range from the last FillDataChanged.
        /// </summary>
        private int firstColIndex;
        private int lastColIndex;
        private int firstRowIndex;
        private int lastRowIndex;
        private ComboxControlEx combox_control;
        private TextBox text_box;
        private DateTimePicker date_time_picker;
        /// <summary>
        /// A value of -1 means no cell has been pressed yet. Together with curColIndex it is set on
        /// each accepted mouse-down and read by the combo-selection and double-click handlers.
        /// </summary>
        private int curRowIndex = -1;
        private int curColIndex = -1;
        private System.ComponentModel.IContainer components = null;
        #endregion


        #region - 构造函数 -
        public TableNewControl()
        {
            InitializeComponent();

            // TableRefresh only invalidates once this flag is set.
            IsInstanceCreated = true;
            Ini();
        }

        private void Ini()
        {
            tableChart = new TableChart(this);
            tableChart.Property.IsDistinguishOddRow = true;
            tableChart.Property.IsDrawCellBorder = true;
            tableChart.Property.IsDrawBoder = true;
            tableChart.Property.IsHasFrozenLine = true;
            tableChart.Property.IsForbiddenHScrollBar = true;
            tableChart.Property.IsHideParamter = true;
            // The header height is 28 scaled through DPIHelper for the current display.
            tableChart.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);
            tableChart.Style.TableBorderPen = CalveTor.UI.Base.PenManager.Pen_171_171_171;
            tableChart.Style.BoldBorderPen = CalveTor.UI.Base.PenManager.Pen_153_153_153;

            tableChart.FillDataChanged += new TableChart.FillDataChangedHandler(TableChart_FillDataChanged);
            tableChart.TableMouseDown += new TableChart.TableMouseDownHandler(TableChart_TableMouseDown);
            tableChart.TableMouseDoubleClick += new TableChart.TableMouseDoubleClickHandler(TableChart_TableMouseDoubleClick);
            this.ControlBases.Add(tableChart);

            // Each editor is added as a hidden child. The mouse-down handler sizes it, moves it
            // and shows it over the pressed cell.
            text_box = new TextBox();
            text_box.Visible = false;
            text_box.TextChanged += new EventHandler(text_box_TextChanged);
            text_box.VisibleChanged += new EventHandler(text_box_VisibleChanged);
            this.Controls.Add(text_box);

            date_time_picker = new DateTimePicker();
            date_time_picker.Visible = false;
            // This display format matches the "yyyy-MM-dd" string written into the cell when a
            // date edit is committed.
            date_time_picker.CustomFormat = "yyyy-MM-dd";
            date_time_picker.Format = DateTimePickerFormat.Custom;
            date_time_picker.ValueChanged += new EventHandler(date_time_picker_ValueChanged);
            this.Controls.Add(date_time_picker);

            combox_control = new ComboxControlEx();
            combox_control.Visible = false;
            combox_control.SelectedItemChanged += new ComboxControlEx.SelectedItemChangedHandler(combox_control_SelectedItemChanged);
            this.Controls.Add(combox_control);
        }
        #endregion


        #region -- 类属性 --
        /// <summary>
        /// This only changes how the picker displays its value. A committed date is still written
        /// to the cell as yyyy-MM-dd.
        /// </summary>
        public string CustomFormat
        {
            get { return date_time_picker.CustomFormat; }
            set { date_time_picker.CustomFormat = value; }
        }

        public DateTime DateTimeValue
        {
            get { return date_time_picker.Value; }
            set { date_time_picker.Value = value; }
        }

        public int RowCount
        {
            get { return tableChart.RowCount; }
            set { tableChart.RowCount = value; }
        }

        public TableChart Table
        {
            get { return tableChart; }
        }
        #endregion

        #region -- 类方法 --
        #region - 事件处理 -
        private void text_box_VisibleChanged(object sender, EventArgs e)
        {
            // The tag is cleared on both hide and show. That is why the mouse-down handler sets
            // text_box.Tag only after making the box visible; in the reverse order the cell
            // indices would be lost.
            text_box.Tag = null;
        }


        private void text_box_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (text_box.Tag == null) return;
                int[] tags = text_box.Tag as int[];
                if (tags == null) return;
            }
            catch { }
        }
        private void date_time_picker_ValueChanged(object sender, EventArgs e)
        {
            int[] tag = date_time_picker.Tag as int[];
            if (tag == null) return;
        }
        private void combox_control_SelectedItemChanged(Item item)
        {
            // This runs only after a cell has been pressed. The chosen ItemText replaces the
            // current cell's value, the chart is redrawn, and subscribers get the column index
            // before the row index. The combo is hidden in every case.
            if (curRowIndex > -1 && curColIndex > -1)
            {
                rowList[curRowIndex].CellList[curColIndex].CellValue = item.ItemText;
                tableChart.Refresh();

                if (ComboxSelectedItemChanged != null) ComboxSelectedItemChanged(item, curColIndex, curRowIndex);
            }
            combox_control.Visible = false;
        }


        private void TableChart_TableMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The row is null when no cell has been pressed or the stored index is outside the
            // cached list, for example after a refill with fewer rows.
            GarmeRia row = (curRowIndex > -1 && curRowIndex < rowList.Count) ? rowList[curRowIndex] : null;
            if (this.DoubleClickEvent != null) this.DoubleClickEvent(row);
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="e"></param>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="code"></param>
        /// <param name="isTriggerSequce"></param>
        private void TableChart_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            try
            {
                // Negative indices mean the press hit no cell. The press must also land inside the
                // cell's TextRect, or nothing happens.
                if (rowIndex < 0 || colIndex < 0) return;
                if (!rowList[rowIndex].CellList[colIndex].TextRect.Contains(e.Location)) return;

                // 将当前需要显示的控件显示到 控件 需要显示的起点
                Point p = rowList[rowIndex].CellList[colIndex].TextRect.Location;
                // A new press always hides the combo without writing anything. Combo values reach
                // the cell only through the selection handler.
                combox_control.Visible = false;

                // 关闭编辑状态
                if ((curColIndex == colIndex || curColIndex <= -1) && (curRowIndex <= -1 || curRowIndex == rowIndex))
                {

                }
                else
                {
                    if (text_box.Visible)
                    {
                        text_box.Visible = false;
                        // The trimmed text is written back. Empty or whitespace-only text leaves
                        // the cell's previous value in place.
                        if (!string.IsNullOrEmpty(text_box.Text.Trim()))
                        {
                            rowList[curRowIndex].CellList[curColIndex].CellValue = text_box.Text.Trim();
                            tableChart.Refresh();
                        }
                    }
                    if (date_time_picker.Visible)
                    {
                        // A visible picker is always committed, even if its value is unchanged, as
                        // a yyyy-MM-dd string.
                        rowList[curRowIndex].CellList[curColIndex].CellValue = date_time_picker.Value.ToString("yyyy-MM-dd");
                        date_time_picker.Visible = false;
                        date_time_picker.Tag = null;
                        tableChart.Refresh();
                    }
                }

                // The current cell is updated before the column checks, so a press on a frozen
                // column also becomes the current cell.
                curColIndex = colIndex;
                curRowIndex = rowIndex;

                // 如果是冻结列则直接返回
                if (tableChart.ColumnList[colIndex].Frozen)
                {
                    // Frozen columns open no editor. The event is raised here and the method
                    // returns, so it is not raised a second time at the end.
                    if (this.TableMouseDown != null) this.TableMouseDown(e, colIndex, rowIndex, code, isTriggerSequce);
                    return;
                }

                switch (tableChart.ColumnList[colIndex].ColumnType)
                {
                    case ColumnMode.ComboxColumn:
                        // Items come from the ComboxItemsInitialize subscriber. With no
                        // subscriber, or a null or empty list, no combo is shown.
                        if (ComboxItemsInitialize != null)
                        {
                            List<Item> itemlist = ComboxItemsInitialize(combox_control, colIndex);
                            if (itemlist != null && itemlist.Count > 0)
                            {
                                int selectedindex = -1;
                                for (int i = 0; i < itemlist.Count; i++)
                                {
                                    if (itemlist[i].ItemText == rowList[rowIndex].CellList[colIndex].CellValue)
                                    {
                                        selectedindex = i;
                                        break;
                                    }
                                }

                                combox_control.Visible = true;
                                // The list height is one item's height times the item count plus
                                // 3. For example, 5 items of height 20 give 103.
                                int menuitemheight = itemlist[0].ItemHeight * itemlist.Count + 3;
                                combox_control.MenuItemHeight = menuitemheight;
                                // Every editor is sized to the column width by the row height and
                                // placed at the text area's top-left point p.
                                combox_control.Size = new Size(tableChart.ColumnList[colIndex].Width, tableChart.Property.RowHeight);
                                combox_control.Location = p;
                                combox_control.ItemList = itemlist;
                                combox_control.Caption = rowList[rowIndex].CellList[colIndex].CellValue;
                                // This opens the combo's list at once, so a single press shows the
                                // choices.
                                combox_control.comboxExChartNew.MouseClick();
                            }
                        }
                        break;

                    case ColumnMode.TextBoxColumn:
                        string value2 = rowList[rowIndex].CellList[colIndex].CellValue;
                        // In a TextBoxColumn the row flags choose the editor: IsDateTime gives the
                        // date picker, IsCombox gives the combo filled by a subscriber, and
                        // otherwise the text box is used.
                        if (rowList[rowIndex].IsDateTime)
                        {
                            DateTime dt = DateTime.Now;
                            // An empty value keeps DateTime.Now. A failed TryParse would leave dt
                            // at DateTime.MinValue, so it is reset to Now.
                            if (!string.IsNullOrEmpty(value2) && !DateTime.TryParse(value2, out dt)) dt = DateTime.Now;
                            date_time_picker.Value = dt;
                            date_time_picker.Visible = true;
                            date_time_picker.Size = new Size(tableChart.ColumnList[colIndex].Width, tableChart.Property.RowHeight);
                            date_time_picker.Location = p;
                            date_time_picker.Tag = new int[] { rowIndex, colIndex };
                        }
                        else if (rowList[rowIndex].IsCombox)
                        {
                            // The subscriber is expected to fill combox_control.ItemList. The
                            // height calculation below reads ItemList[0], so the list needs at
                            // least one item.
                            if (CellComboxItemsInitializeHandler != null) CellComboxItemsInitializeHandler(rowIndex, colIndex, combox_control, value2);
                            combox_control.Visible = true;
                            int menuitemheight = combox_control.ItemList[0].ItemHeight * combox_control.ItemList.Count + 3;
                            combox_control.MenuItemHeight = menuitemheight;
                            combox_control.Size = new Size(tableChart.ColumnList[colIndex].Width, tableChart.Property.RowHeight);
                            combox_control.Location = p;
                            combox_control.Tag = new int[] { rowIndex, colIndex };
                        }
                        else
                        {
                            text_box.Visible = true;
                            text_box.Text = value2;
                            // The caret is placed after the existing text so typing appends to it.
                            text_box.SelectionStart = text_box.TextLength;
                            text_box.Focus();
                            text_box.Size = new Size(tableChart.ColumnList[colIndex].Width, tableChart.Property.RowHeight);
                            text_box.Location = p;
                            text_box.Tag = new int[] { rowIndex, colIndex };
                            text_box.Tag = new int[] { rowIndex, colIndex };
                        }
                        break;
                    case ColumnMode.TreeColumn:
                        break;
                }



                // For non-frozen columns the event is raised after the editor has been set up. Any
                // exception in this method, including one from a subscriber, is caught and logged.
                if (this.TableMouseDown != null) this.TableMouseDown(e, colIndex, rowIndex, code, isTriggerSequce);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        private void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // The cached list is replaced on every fill. Later mouse-down indices refer to this
            // latest list.
            this.rowList = rowList;
            firstColIndex = firstColumnIndex;
            lastColIndex = lastColumnIndex;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;

            // The event is forwarded without chartId and isScrollBar.
            if (this.FillDataChanged != null) this.FillDataChanged(rowList, firstRowIndex, lastRowIndex, firstFrozenColumnIndex, lastFrozenColumnIndex, firstColIndex, lastColumnIndex);
        }

        /// <summary>
        /// 添加列
        /// </summary>
        /// <param name="header"></param>
        /// <param name="paramList"></param>
        /// <param name="isFrozen"></param>
        /// <param name="cMode"></param>
        /// <returns></returns>
        public CyviRa AddColumn(string header, List<string> paramList, bool isFrozen = false, ColumnMode cMode = ColumnMode.TextColumn)
        {
            // The remaining arguments of TableChart.AddColumn are fixed here, so callers choose
            // only the header, parameters, frozen flag and column mode.
            return tableChart.AddColumn(header, paramList, isFrozen, cMode, false, -1, true);
        }
        #endregion


        #region - 控件事件 -
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The chart's MovingRow is called only while the pointer is above or below the chart's
            // vertical bounds.
            if ((e.Location.Y < tableChart.Top || e.Location.Y > tableChart.Bottom))
            {
                tableChart.MovingRow(e.Location);
            }
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The null check covers size changes before Ini has created the chart or after
            // DoDispose has cleared it. The chart fills the control minus one pixel in width and
            // height.
            if (tableChart != null) tableChart.ClientRectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);

            TableRefresh();
        }
        /// <summary>
        /// Base cleanup runs first. Then the public events are cleared so no subscriber is called
        /// during teardown, each editor's handlers are detached before the editor is disposed, and
        /// the chart goes last. Fields are set to null so a repeated call skips them.
        /// </summary>
        protected override void DoDispose()
        {
            try
            {
                base.DoDispose();

                // 释放事件
                this.ComboxItemsInitialize = null;
                this.CellComboxItemsInitializeHandler = null;
                this.DoubleClickEvent = null;
                this.FillDataChanged = null;
                this.TableMouseDown = null;
                this.ComboxSelectedItemChanged = null;
                this.rowList = null;
                if (text_box != null)
                {
                    text_box.TextChanged -= new EventHandler(text_box_TextChanged);
                    text_box.VisibleChanged -= new EventHandler(text_box_VisibleChanged);
                    text_box.Dispose();
                    text_box = null;
                }
                if (date_time_picker != null)
                {
                    date_time_picker.ValueChanged -= new EventHandler(date_time_picker_ValueChanged);
                    date_time_picker.Dispose();
                    date_time_picker = null;
                }
                if (combox_control != null)
                {
                    combox_control.SelectedItemChanged -= new ComboxControlEx.SelectedItemChangedHandler(combox_control_SelectedItemChanged);
                    combox_control.Dispose();
                    combox_control = null;
                }
                if (tableChart != null) { tableChart.Dispose(); tableChart = null; }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #endregion

        #region -- 辅助方法 --
        private void TableRefresh()
        {
            // Invalidation is skipped until the constructor has set IsInstanceCreated.
            if (IsInstanceCreated) InvalidateAll();
        }
        #endregion


        // 声明一个事件代理

        public delegate List<Item> ComboxItemsInitializeHanlder(ComboxControlEx combox, int colIndex);

        /// <summary>
        /// 设置input box 下拉框 加载数据
        /// </summary>
        public delegate void CellComboxItemsInitialize(int rowIndex, int colInder, ComboxControlEx combox, string value);
        /// <summary>
        /// Raised for IsCombox rows in a TextBoxColumn with the row, column and current cell text.
        /// The subscriber fills the combo.
        /// </summary>
        public event CellComboxItemsInitialize CellComboxItemsInitializeHandler;
        /// <summary>
        /// Raised for ComboxColumn cells. The returned items become the combo's list, and its
        /// caption is the cell's current text.
        /// </summary>
        public event ComboxItemsInitializeHanlder ComboxItemsInitialize;

        public delegate void DoubleClickHandler(GarmeRia row);
        /// <summary>
        /// Raised on a chart double-click with the current row, or null when there is none.
        /// </summary>
        public event DoubleClickHandler DoubleClickEvent;

        public delegate void FillDataChangedHandler(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex);
        public event FillDataChangedHandler FillDataChanged;

        public delegate void TableMouseDownHandler(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce);
        /// <summary>
        /// Raised for every press that lands inside a cell's text area, including presses on frozen
        /// columns.
        /// </summary>
        public event TableMouseDownHandler TableMouseDown;

        public delegate void ComboxSelectedItemChangedHandler(Item item, int colIndex, int rowIndex);
        /// <summary>
        /// Raised after a combo choice has been written into the current cell.
        /// </summary>
        public event ComboxSelectedItemChangedHandler ComboxSelectedItemChanged;
  

        #region - 构造/析构 -

        /// <summary>
        /// Only the designer container is disposed here before base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
