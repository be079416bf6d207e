/*
 * Shows an editable grid made of three parts. An EMTable holds the columns and rows, and an
 * EMTableChart added to ControlBases paints it and reports clicks. Three hidden child editors sit
 * on top: a TextBox, a DateTimePicker and a ComboxControlEx. On a cell click,
 * table_chart_CellSelectedEvent picks an editor by column type and row flags and places it over
 * the cell. Edits are written into the cell's CellValue and announced through
 * CellValueChangeHandler, and ControlVisibleChanged reports editors shown or hidden.
 * currentRowIndex and currentColIndex, shared by all handlers, name the cell that commits use.
 * Selecting another cell, or clicking the control's own surface, commits and hides the open
 * editor.
 */
using System;
using System.Windows.Forms;
using CalveTor.UI.Module.Analysis.Table;
using System.Drawing;
using System.Collections.Generic;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Controls
{
    [System.ComponentModel.DesignerCategory("Code")]
    public partial class TableControl : UI.Base.CtrlCommon
    {
        /// <summary>
        /// The chart receives this table only through UpdateTable, so rows and columns added or a
        /// table swapped in via DataSource show after that call.
        /// </summary>
        private EMTable table;
        private EMTableChart table_chart;
        private ComboxControlEx combox_control;
        private TextBox text_box;
        private DateTimePicker date_time_picker;
        private Global.BrowserType browserType;
        /// <summary>
        /// When true, TreeColumn cells open the text box. The IsAllowEditText setter can also open
        /// or close the box directly.
        /// </summary>
        private bool isAllowEditText;

        /// <summary>
        /// Row and column of the last accepted cell click, both -1 until the first one. They are
        /// set together, and every commit path indexes the table with them.
        /// </summary>
        private int currentColIndex = -1;
        private int currentRowIndex = -1;

        /// <summary>
        /// 构造表格
        /// 
        /// </summary>
        public TableControl()
        {
            this.InitializeComponent();
            this.table = new EMTable();
            // The chart is built with this control as owner but has no data until UpdateTable
            // assigns DataSource.
            this.table_chart = new EMTableChart(this, browserType);
            this.IsInstanceCreated = true;
            this.Ini();
        }

        /// <summary>
        /// Styles the table, wires the chart events and adds the three editors as hidden children.
        /// After this, editors are shown only by table_chart_CellSelectedEvent or the
        /// IsAllowEditText setter.
        /// </summary>
        private void Ini()
        {
            this.table.EmTableStyle.TableBorderPen = PenManager.Pen_171_171_171;
            this.table.IsHideParamter = true;
            this.table.IsDrawBoder = true;
            this.table.AllowSelectedColumn = false;
            this.table.IsForbiddenColMenu = true;
            this.table.EmTableStyle.BoldBorderPen = PenManager.Pen_153_153_153;

            // The header height is taken from HideParamterColHeight, matching IsHideParamter set
            // above.
            this.table.TempColumnHeight = this.table.HideParamterColHeight;

            this.table_chart.EditClickEvent += new EMTableChart.EditClickEventHanlder(table_chart_EditClickEvent);
            this.table_chart.DeleteClickEvent += new EMTableChart.DeleteClickEventHanlder(table_chart_DeleteClickEvent);
            this.table_chart.CellSelectedEvent += new EMTableChart.CellSelectedEventHandler(table_chart_CellSelectedEvent);
            this.table_chart.DoubleClickEvent += new EMTableChart.DoubleClickHandler(table_chart_DoubleClickEvent);
            this.table_chart.SelectedRowChanged += new EMTableChart.SelectedRowChangedHandler(table_chart_SelectedRowChanged);
            this.table_chart.CellSectedBeforeEvent += new EMTableChart.CellSectedBeforeEventHandler(table_chart_CellSectedBeforeEvent);
            // The chart is handed to the CtrlCommon base through ControlBases rather than added to
            // Controls like the editors.
            this.ControlBases.Add(this.table_chart);

            this.text_box = new TextBox();
            this.text_box.Visible = false;
            this.text_box.TextChanged += new EventHandler(text_box_TextChanged);
            this.text_box.VisibleChanged += new EventHandler(text_box_VisibleChanged);
            this.Controls.Add(this.text_box);

            this.date_time_picker = new DateTimePicker();
            this.date_time_picker.Visible = false;
            this.date_time_picker.CustomFormat = "yyyy-MM-dd";
            this.date_time_picker.Format = DateTimePickerFormat.Custom;
            this.date_time_picker.ValueChanged += new EventHandler(date_time_picker_ValueChanged);
            this.Controls.Add(this.date_time_picker);

            this.combox_control = new ComboxControlEx();
            this.combox_control.Visible = false;
            this.combox_control.SelectedItemChanged += new ComboxControlEx.SelectedItemChangedHandler(combox_control_SelectedItemChanged);
            this.Controls.Add(this.combox_control);
        }

        /// <summary>
        /// Every show or hide clears the box's target cell. A new target is attached only after the
        /// box is visible and loaded.
        /// </summary>
        private void text_box_VisibleChanged(object sender, EventArgs e)
        {
            text_box.Tag = null;
        }

        /// <summary>
        /// Tag holds {row, column} of the target cell, and each text change stores the trimmed text
        /// there, e.g. " 12 " is saved as "12". Any exception, such as an index outside the table,
        /// is caught and ignored.
        /// </summary>
        private void text_box_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (text_box.Tag == null) return;
                int[] index = text_box.Tag as int[];
                if (index == null) return;
                table.Rows[index[0]].CellList[index[1]].CellValue = text_box.Text.Trim();
                this.Refresh();
                if (CellValueChangeHandler != null)
                    CellValueChangeHandler(index[0], index[1], text_box.Text.Trim());
            }
            catch { }
        }

        /// <summary>
        /// Every value change writes the date into the target cell as yyyy-MM-dd, whatever
        /// CustomFormat shows. Each change also raises ControlVisibleChanged, not only showing or
        /// hiding. A null Tag means no target, and nothing is written.
        /// </summary>
        private void date_time_picker_ValueChanged(object sender, EventArgs e)
        {
            int[] index = date_time_picker.Tag as int[];
            if (index == null) return;
            table.Rows[index[0]].CellList[index[1]].CellValue = date_time_picker.Value.ToString("yyyy-MM-dd");
            if (ControlVisibleChanged != null)
                ControlVisibleChanged(index[0], index[1], date_time_picker);
            if (CellValueChangeHandler != null)
                CellValueChangeHandler(index[0], index[1], table.Rows[index[0]].CellList[index[1]].CellValue);
        }

        private void table_chart_CellSectedBeforeEvent(int colIndex)
        {
            if (CellSectedBeforeEventHandler != null)
                CellSectedBeforeEventHandler(colIndex);
        }

        /// <summary>
        /// The item is relayed with currentColIndex even when no cell is current. The cell stores
        /// item.ItemText, but CellValueChangeHandler receives the whole item, whereas the text
        /// editors pass strings.
        /// </summary>
        private void combox_control_SelectedItemChanged(BC.Item item)
        {
            if (ComboxItemSelected != null)
            {
                ComboxItemSelected(item, this.currentColIndex);
            }
            if (this.currentColIndex > -1 && this.currentRowIndex > -1)
            {
                table.Rows[this.currentRowIndex].CellList[this.currentColIndex].CellValue = item.ItemText;
                this.Refresh();
                if (CellValueChangeHandler != null)
                {
                    CellValueChangeHandler(this.currentRowIndex, this.currentColIndex, item);
                }
            }
            this.combox_control.Visible = false;
        }

        private void table_chart_SelectedRowChanged(GarmeRia row)
        {
            if (this.SelectedRowChanged != null) SelectedRowChanged(row);
        }

        /// <summary>
        /// The clicked column is not passed on; subscribers receive only the row.
        /// </summary>
        private void table_chart_DoubleClickEvent(GarmeRia row, CyviRa col)
        {
            if (this.DoubleClickEvent != null)
            {
                DoubleClickEvent(row);
            }
        }

        /// <summary>
        /// Runs on each cell click reported by the chart. It commits the editor left open on the
        /// previous cell, makes the clicked cell current and opens the editor for its column type.
        /// </summary>
        void table_chart_CellSelectedEvent(int rowIndex, int colIndex, Point mousePosition)
        {
            // A click outside the cell's text rectangle is ignored entirely, leaving the current
            // cell and any open editor as they are.
            if (!table.Rows[rowIndex].CellList[colIndex].TextRect.Contains(mousePosition)) return;
            Point p = table.Rows[rowIndex].CellList[colIndex].TextRect.Location;
            // The combo box is hidden on every accepted click, and nothing from it is committed
            // here.
            this.combox_control.Visible = false;
            // && binds tighter than ||, so this is true when a previous cell exists and differs in
            // column or row. For example, current (2,1) and a click on (2,3) qualifies, while a
            // repeated click on (2,1) does not.
            if ((currentColIndex != colIndex && currentColIndex > -1) || currentRowIndex > -1 && currentRowIndex != rowIndex)
            {
                if (text_box.Visible)
                {
                    text_box.Visible = false;
                    // A blank box is not stored again here; TextChanged has already written each
                    // edit while its Tag was set.
                    if (!String.IsNullOrEmpty(this.text_box.Text.Trim()))
                    {
                        table.Rows[currentRowIndex].CellList[currentColIndex].CellValue = text_box.Text.Trim();
                        this.Refresh();
                        if (CellValueChangeHandler != null)
                            CellValueChangeHandler(currentRowIndex, currentColIndex, text_box.Text.Trim());
                    }
                }
                // The picker commits its date as yyyy-MM-dd even if the user never changed it,
                // then raises CellValueChangeHandler.
                if (date_time_picker.Visible)
                {
                    table.Rows[currentRowIndex].CellList[currentColIndex].CellValue = date_time_picker.Value.ToString("yyyy-MM-dd");
                    date_time_picker.Visible = false;
                    date_time_picker.Tag = null;
                    this.Refresh();
                    if (CellValueChangeHandler != null)
                        CellValueChangeHandler(currentRowIndex, currentColIndex, table.Rows[currentRowIndex].CellList[currentColIndex].CellValue);
                }
            }

            // The cell becomes current even in a frozen column, so a later commit targets it.
            currentColIndex = colIndex;
            currentRowIndex = rowIndex;

            // Frozen columns never open an editor.
            if (table.Columns[colIndex].Frozen) return;

            switch (table.Columns[colIndex].ColumnType)
            {
                case ColumnMode.ComboxColumn:
                    {
                        // Options come only from this subscriber; with none, or with a null or
                        // empty list, no editor opens.
                        if (ComboxItemsInitialize != null)
                        {
                            List<BC.Item> dataSource = ComboxItemsInitialize(combox_control, colIndex);
                            if (dataSource != null && dataSource.Count > 0)
                            {
                                // The first item whose ItemText equals the cell's value is
                                // preselected.
                                int selectionIndex = -1;
                                for (int i = 0; i < dataSource.Count; i++)
                                {
                                    if (dataSource[i].ItemText == table.Rows[rowIndex].CellList[colIndex].CellValue)
                                    {
                                        selectionIndex = i;
                                        break;
                                    }
                                }
                                this.combox_control.Visible = true;
                                // The first item's height stands for all items: 5 items of height
                                // 20 give 5*20+3 = 103.
                                int height = dataSource[0].ItemHeight * dataSource.Count + 3;
                                this.combox_control.MenuItemHeight = height;
                                this.combox_control.Size = new Size(
                                    table.Columns[colIndex].Width,
                                    table.RowHeight);
                                this.combox_control.Location = p;
                                this.combox_control.ItemList = dataSource;
                                // With no matching item the caption is blanked, so a value not in
                                // the list is not shown.
                                if (selectionIndex > -1)
                                    this.combox_control.SelectedItem = this.combox_control.ItemList[selectionIndex];
                                else
                                    this.combox_control.Caption = "";
                                if (ControlVisibleChanged != null)
                                    ControlVisibleChanged(currentRowIndex, currentColIndex, combox_control);

                                combox_control.comboxExChartNew.MouseClick();
                            }
                        }
                        break;
                    }
                case ColumnMode.TextBoxColumn:
                    {
                        string str = table.Rows[rowIndex].CellList[colIndex].CellValue as string;
                        //如果是编辑时间列
                        if (table.Rows[rowIndex].IsDateTime)
                        {
                            DateTime dt = DateTime.Now;
                            // A value that cannot be parsed leaves the picker at the current time.
                            if (!String.IsNullOrEmpty(str) && !DateTime.TryParse(str, out dt)) dt = DateTime.Now;
                            date_time_picker.Value = dt;
                            date_time_picker.Visible = true;
                            date_time_picker.Size = new Size(
                                table.Columns[colIndex].Width,
                                table.RowHeight);
                            date_time_picker.Location = p;
                            // Tag is set after Value, so if the picker arrived hidden with its Tag
                            // cleared, the Value assignment above wrote nothing.
                            date_time_picker.Tag = new int[] { currentRowIndex, currentColIndex };
                            if (ControlVisibleChanged != null)
                                ControlVisibleChanged(currentRowIndex, currentColIndex, date_time_picker);
                        }
                        //如果该行为选择行
                        else if (table.Rows[rowIndex].IsCombox)
                        {
                            // For IsCombox rows the subscriber must leave at least one item in
                            // combox_control.ItemList, because the height below reads ItemList[0].
                            if (CellComboxItemsInitializeHandler != null)
                                CellComboxItemsInitializeHandler(currentRowIndex, currentColIndex, combox_control, str);
                            this.combox_control.Visible = true;
                            int height = this.combox_control.ItemList[0].ItemHeight * this.combox_control.ItemList.Count + 3;
                            this.combox_control.MenuItemHeight = height;
                            combox_control.Size = new Size(
                                table.Columns[colIndex].Width,
                                table.RowHeight);
                            combox_control.Location = p;
                            // The selection handler ignores this Tag and writes to currentRowIndex
                            // and currentColIndex instead.
                            combox_control.Tag = new int[] { currentRowIndex, currentColIndex };
                            if (ControlVisibleChanged != null)
                                ControlVisibleChanged(currentRowIndex, currentColIndex, combox_control);
                        }
                        else
                        {
                            text_box.Visible = true;
                            // Tag is still null here, cleared by VisibleChanged one line up, so
                            // loading the cell's value does not write it back through TextChanged.
                            text_box.Text = str;
                            text_box.SelectionStart = text_box.TextLength;
                            text_box.Focus();
                            text_box.Size = new Size(
                                table.Columns[colIndex].Width,
                                table.RowHeight);
                            text_box.Location = p;
                            // Only from this point are keystrokes stored into the cell.
                            text_box.Tag = new int[] { currentRowIndex, currentColIndex };
                            text_box.Tag = new int[] { currentRowIndex, currentColIndex };
                            if (ControlVisibleChanged != null)
                                ControlVisibleChanged(currentRowIndex, currentColIndex, text_box);
                        }
                        break;
                    }
                // This path sets no Tag, so typing is not written to the cell; the text is read
                // back through EditTextForBlockTreeCol.
                case ColumnMode.TreeColumn:
                    {
                        if (this.IsAllowEditText)
                        {
                            //树控件
                            EllaDex cell = table.Rows[rowIndex].CellList[colIndex];
                            Rectangle arrawRect = cell.ArrawRect;
                            // The box moves right past the tree arrows and narrows by the same
                            // amount. For example, an icon 9 pixels wide at Level 2 shifts it 18
                            // pixels.
                            int arrawWidth = ImageIconManager.Tree_Expand_Image.Width * cell.Level;
                            text_box.Visible = true;
                            text_box.Text = cell.CellValue;
                            text_box.SelectionStart = text_box.TextLength;
                            text_box.Focus();
                            text_box.Size = new Size(
                                cell.TextRect.Width - arrawWidth,
                                table.RowHeight);
                            text_box.Location = new Point(
                                cell.TextRect.Left + arrawWidth,
                                cell.TextRect.Top);
                        }
                        break;
                    }
            }
        }

        void table_chart_DeleteClickEvent(GarmeRia row)
        {
            if (this.DeleteClickEvent != null)
            {
                DeleteClickEvent(row);
            }
        }

        /// <summary>
        /// As with DoubleClickEvent, colIndex is dropped and only the row is relayed.
        /// </summary>
        void table_chart_EditClickEvent(UI.Module.Analysis.Table.GarmeRia row, int colIndex)
        {
            if (this.EditClickEvent != null)
            {
                EditClickEvent(row);
            }
        }

        /// <summary>
        /// Called on each click on this control's own surface. Each open editor whose
        /// ClientRectangle does not contain the point is hidden, and the text box and picker commit
        /// as they close.
        /// </summary>
        private void SetControlVisible(Point locationPoint)
        {
            if (!text_box.ClientRectangle.Contains(locationPoint) && text_box.Visible)
            {
                // With tree editing on, EditTextForBlockTreeColumn decides: true closes the box,
                // false keeps it open. Without a subscriber the box closes. This path writes no
                // cell.
                if (this.isAllowEditText)
                {
                    //如果允许编辑
                    if (this.EditTextForBlockTreeColumn != null)
                    {
                        bool result = this.EditTextForBlockTreeColumn();
                        if (result) text_box.Visible = false;
                    }
                    else
                    {
                        text_box.Visible = false;
                    }
                }
                else
                {
                    text_box.Visible = false;
                    // As in the cell-switch path, a blank box commits nothing, but
                    // ControlVisibleChanged still fires.
                    if (!String.IsNullOrEmpty(text_box.Text.Trim()))
                    {
                        table.Rows[currentRowIndex].CellList[currentColIndex].CellValue = text_box.Text.Trim();
                        if (CellValueChangeHandler != null)
                            CellValueChangeHandler(currentRowIndex, currentColIndex, text_box.Text.Trim());
                    }
                    if (ControlVisibleChanged != null)
                        ControlVisibleChanged(currentRowIndex, currentColIndex, text_box);
                }
            }
            if (!date_time_picker.ClientRectangle.Contains(locationPoint) && date_time_picker.Visible)
            {
                // The picker always commits its date as it closes, even when unchanged.
                table.Rows[currentRowIndex].CellList[currentColIndex].CellValue = date_time_picker.Value.ToString("yyyy-MM-dd");
                date_time_picker.Visible = false;
                date_time_picker.Tag = null;
                if (ControlVisibleChanged != null)
                    ControlVisibleChanged(currentRowIndex, currentColIndex, date_time_picker);
                if (CellValueChangeHandler != null)
                    CellValueChangeHandler(currentRowIndex, currentColIndex, table.Rows[currentRowIndex].CellList[currentColIndex].CellValue);
            }
            // Closing the combo box commits nothing; its value is stored only when an item is
            // selected.
            if (!combox_control.ClientRectangle.Contains(locationPoint) && combox_control.Visible)
            {
                combox_control.Visible = false;
                if (ControlVisibleChanged != null)
                    ControlVisibleChanged(currentRowIndex, currentColIndex, combox_control);
            }
        }

        /// <summary>
        /// 为列表添加列
        /// </summary>
        /// <param name="header"></param>
        /// <param name="isFrozen"></param>
        /// <param name="cMode"></param>
        public CyviRa AddColumn(int indicatorId, string header, List<String> paramContext,
            bool isFrozen = false, ColumnMode cMode = ColumnMode.TextColumn)
        {
            // All three overloads pass false as the table's last argument and then apply SetCol.
            // The overloads without indicatorId pass 0.
            CyviRa col = this.table.AddColumn(indicatorId, header, paramContext, isFrozen, cMode, false);
            this.SetCol(col);
            return col;
        }

        public CyviRa AddColumn(String header, List<String> paramContext,
            bool isFrozen = false, ColumnMode cMode = ColumnMode.TextColumn)
        {
            CyviRa col = this.table.AddColumn(0, header, paramContext, isFrozen, cMode, false);
            this.SetCol(col);
            return col;
        }

        public CyviRa AddColumn(String header,
            bool isFrozen = false, ColumnMode cMode = ColumnMode.TextColumn)
        {
            CyviRa col = this.table.AddColumn(0, header, null, isFrozen, cMode, false);
            this.SetCol(col);
            return col;
        }

        /// <summary>
        /// Every column added through this control has user collect, filter, sort and parameter
        /// editing turned off.
        /// </summary>
        private void SetCol(CyviRa col)
        {
            col.AllowUserCollect = false;
            col.AllowUserFileter = false;
            col.AllowUserSort = false;
            col.AllowUserEditParam = false;
        }

        /// <summary>
        /// 为列表添加行
        /// </summary>
        public GarmeRia NewRow()
        {
            return this.table.NewRow();
        }

        /// <summary>
        /// 更新列表
        /// </summary>
        public void UpdateTable()
        {
            // Reassigning the table is what makes new columns and rows, or a DataSource swap,
            // reach the chart.
            this.table_chart.DataSource = this.table;
        }

        /// <summary>
        /// 滚动到最前面
        /// </summary>
        public void ScrollToUp()
        {
            this.table_chart.ScrollToUpForTree();
        }

        /// <summary>
        /// 滚动到最后面
        /// </summary>
        public void ScrollToDown()
        {
            this.table_chart.ScrollToDownForTree();
        }
        /// <summary>
        /// 最小高度
        /// </summary>
        public int VscrollBarMinHeight
        {
            get
            {
                return this.table_chart.VscrollBarMinHeight;
            }
            set
            {
                this.table_chart.VscrollBarMinHeight = value;
            }
        }
        /// <summary>
        /// 获取或设置列表数据源
        /// </summary>
        public EMTable DataSource
        {
            get
            {
                return table;
            }
            set
            {
                // Of the settings from Ini, only the bold border pen is applied to the new table.
                table = value;
                table.EmTableStyle.BoldBorderPen = PenManager.Pen_153_153_153;
            }
        }
        /// <summary>
        /// 获取或设置时间控件的显示格式、
        /// </summary>
        public string CustomFormat
        {
            get
            {
                return this.date_time_picker.CustomFormat;
            }
            set
            {
                // This changes only what the picker displays; cells still receive yyyy-MM-dd.
                this.date_time_picker.CustomFormat = value;
            }
        }
        /// <summary>
        /// 获取或设置时间控件的值
        /// </summary>
        public DateTime DateTimeValue
        {
            get
            {
                return this.date_time_picker.Value;
            }
            set
            {
                this.date_time_picker.Value = value;
            }
        }
        /// <summary>
        /// 获取行绘制器
        /// </summary>
        public EMTableChart Chart
        {
            get
            {
                return this.table_chart;
            }
        }
        /// <summary>
        /// 获取文本编辑框
        /// </summary>
        public TextBox TextBox
        {
            get
            {
                return this.text_box;
            }
            set
            {
                this.text_box = value;
            }
        }
        /// <summary>
        /// 获取或设置浏览器类型
        /// </summary>
        public Global.BrowserType BrowserMode
        {
            get { return this.browserType; }
            set { this.browserType = value; }
        }

        /// <summary>
        /// 获取编辑的文本
        /// </summary>
        public string EditTextForBlockTreeCol { get { return text_box.Text.Trim(); } }

        /// <summary>
        /// 设置允许可以编辑树类型的板块指标列
        /// </summary>
        public bool IsAllowEditText
        {
            get { return this.isAllowEditText; }
            // Stores the flag, then looks for the first BlockTreeColumn. true opens the text box
            // over that column's cell in the selected row, indented as in the TreeColumn case.
            // false hides an open box without writing a cell.
            set
            {
                isAllowEditText = value;
                int columnIndex = -1;
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    var col = table.Columns[i];
                    if (col.ColumnType != ColumnMode.BlockTreeColumn) continue;
                    columnIndex = i;
                    break;
                }
                // With no BlockTreeColumn or no selected row, only the flag changes.
                if (columnIndex < 0 || table.SelectedRow == null) return;
                if (value)
                {
                    //树控件
                    EllaDex cell = table.SelectedRow.CellList[columnIndex];
                    Rectangle arrawRect = cell.ArrawRect;
                    int arrawWidth = ImageIconManager.Tree_Expand_Image.Width * cell.Level;
                    text_box.Visible = true;
                    text_box.Text = cell.CellValue;
                    text_box.SelectionStart = text_box.TextLength;
                    text_box.Focus();
                    text_box.Size = new Size(
                        cell.TextRect.Width - arrawWidth,
                        table.RowHeight);
                    text_box.Location = new Point(
                        cell.TextRect.Left + arrawWidth,
                        cell.TextRect.Top);
                }
                else
                {
                    // The chart is refreshed only if the box held non-blank text. Tag is cleared
                    // before Text is emptied, so TextChanged writes nothing.
                    if (text_box.Visible)
                    {
                        if (!string.IsNullOrEmpty(text_box.Text.Trim()))
                            table_chart.Refresh();
                        // Tag is cleared before Text, so TextChanged writes nothing into a cell.
                        text_box.Tag = null;
                        text_box.Text = "";
                        text_box.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Clicks on child editors do not arrive here, so only clicks elsewhere on the control
        /// close editors.
        /// </summary>
        protected override void OnMouseClick (MouseEventArgs e)
        {
            base.OnMouseClick(e);
            SetControlVisible(e.Location);
            Refresh();
        }

        /// <summary>
        /// Each mouse move here, and each leave, button release and key press below, repaints
        /// through Refresh.
        /// </summary>
        protected override void OnMouseMove (MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.Refresh();
        }

        protected override void OnMouseLeave (EventArgs e)
        {
            base.OnMouseLeave(e);
            this.Refresh();
        }

        protected override void OnMouseUp (MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.Refresh();
        }

        protected override void OnKeyDown (KeyEventArgs e)
        {
            base.OnKeyDown(e);
            this.Refresh();
        }


        protected override void OnSizeChanged (EventArgs e)
        {
            base.OnSizeChanged(e);
            if (table_chart != null)
            {
                // The chart covers Width-1 by Height-1, e.g. 399 by 299 for a 400 by 300 control.
                table_chart.ClientRectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            }
            Refresh();
        }


        /// <summary>
        /// base.DoDispose runs first. Each part is then unhooked from its handlers and disposed,
        /// and every public event is cleared so no subscriber is called afterward.
        /// </summary>
        protected override void DoDispose ()
        {
            base.DoDispose();
            if (this.table != null)
            {
                table.Dispose();
                table = null;
            }
            if (this.table_chart != null)
            {
                table_chart.EditClickEvent -= new EMTableChart.EditClickEventHanlder(table_chart_EditClickEvent);
                table_chart.DeleteClickEvent -= new EMTableChart.DeleteClickEventHanlder(table_chart_DeleteClickEvent);
                table_chart.CellSelectedEvent -= new EMTableChart.CellSelectedEventHandler(table_chart_CellSelectedEvent);
                table_chart.SelectedRowChanged -= new EMTableChart.SelectedRowChangedHandler(table_chart_SelectedRowChanged);
                table_chart.DoubleClickEvent -= new EMTableChart.DoubleClickHandler(table_chart_DoubleClickEvent);
                table_chart.CellSectedBeforeEvent -= new EMTableChart.CellSectedBeforeEventHandler(table_chart_CellSectedBeforeEvent);
                table_chart.Dispose();
                table_chart = null;
            }
            if (this.combox_control != null)
            {
                combox_control.SelectedItemChanged -= new ComboxControlEx.SelectedItemChangedHandler(combox_control_SelectedItemChanged);
                combox_control.Dispose();
                combox_control = null;
            }
            if (this.text_box != null)
            {
                text_box.TextChanged -= new EventHandler(text_box_TextChanged);
                text_box.VisibleChanged -= new EventHandler(text_box_VisibleChanged);
                text_box.Dispose();
                text_box = null;
            }
            if (this.date_time_picker != null)
            {
                date_time_picker.ValueChanged -= new EventHandler(date_time_picker_ValueChanged);
                date_time_picker.Dispose();
                date_time_picker = null;
            }
            EditClickEvent = null;
            DeleteClickEvent = null;
            DoubleClickEvent = null;
            SelectedRowChanged = null;
            ComboxItemsInitialize = null;
            CellComboxItemsInitializeHandler = null;
            ComboxItemSelected = null;
            ControlVisibleChanged = null;
            CellValueChangeHandler = null;
            CellSectedBeforeEventHandler = null;
            EditTextForBlockTreeColumn = null;
        }

        /// <summary>
        /// Inside this class, this private Refresh is used instead of Control.Refresh. It repaints
        /// only through InvalidateAll, and only once IsInstanceCreated is set.
        /// </summary>
        private void Refresh()
        {
            if (this.IsInstanceCreated) this.InvalidateAll();
        }
    }
}
