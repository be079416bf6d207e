/*
 * Shows a list of indicator columns in a table so the user can reorder them, then reports OK or
 * Cancel. The outer control fills its client area with one IndicatorSortContainer, passes ColList
 * through to it and forwards its CloseEvent. The container loads ColList into a five-column table
 * keyed by each column's ColumnNumber, and the table asks for visible rows through
 * FillDataChanged. Drag-and-drop and the up, down, first and last buttons reorder the shared
 * colList in place, and FillData repaints the rows that are on screen. Callers read the reordered
 * ColList after OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Table;
using EmCore.Utils;

namespace CalveTor.UI.Module.Analysis.CenterControl
{
    /// <summary>
    /// 指标排序界面
    /// </summary>
    public class IndicatorSortUserForm : CtrlCommon
    {
        //排序和编辑容器
        private IndicatorSortContainer sortContainer;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 指标排序界面
        /// </summary>
        public IndicatorSortUserForm()
        {
            // IsInstanceCreated is set before CreateControl. Resizes that come before it is set
            // skip InvalidateAll in OnSizeChanged.
            InitializeComponent();
            IsInstanceCreated = true;
            CreateControl();
            // The container draws onto this control and has no window of its own. Its CloseEvent
            // is forwarded so callers only subscribe here.
            sortContainer = new IndicatorSortContainer(this);
            //关闭事件
            sortContainer.CloseEvent += SortContainer_CloseEvent;
            ControlBases.Add(sortContainer);
        }

        private void SortContainer_CloseEvent(DialogResult result)
        {
            // Passes the container's OK or Cancel result through unchanged. Nothing is raised if
            // no one has subscribed.
            if (CloseEvent != null)
                CloseEvent(result);
        }

        /// <summary>
        /// 列集合
        /// </summary>
        public List<CyviRa> ColList
        {
            // Holds no list of its own. Reads and writes go straight to the container, so the
            // getter returns the same list the container reorders.
            set { sortContainer.ColList = value; }
            get { return sortContainer.ColList; }
        }

        /// <summary>
        /// 所有删除的列
        /// </summary>
        private List<CyviRa> DelList { get; set; }

        /// <summary>
        /// 重置大小
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            //所有
            sortContainer.ClientRectangle = new Rectangle(0, 0, Width, Height);
            if (IsInstanceCreated)
                InvalidateAll();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public event CloseHandler CloseEvent;

        /// <summary>
        /// 清理资源
        /// </summary>
        protected override void DoDispose()
        {
            try
            {
                base.DoDispose();
                // Clears subscribers after the base cleanup so a disposed form cannot raise
                // CloseEvent. Errors are logged, not rethrown.
                CloseEvent = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Standard designer pattern: the components container is disposed only on an explicit
            // dispose, then the base releases the control.
            if (disposing && components != null)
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

        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="result"></param>
        public delegate void CloseHandler(System.Windows.Forms.DialogResult result);
    }

    /// <summary>
    /// 指标容器
    /// </summary>
    public class IndicatorSortContainer : ChartBase
    {
        //标签
        private Controls.LableChart lbl;
        //按扭
        private Controls.ButtonControlExChart buttonControlEx;
        //上移下移最前最后按扭
        private Controls.ButtonExChart btnUp, btnDown, btnHome, btnEnd;
        //锚点表格
        private Module.Analysis.TableNew.TableChart table;
        //指标列表
        private Dictionary<int, CyviRa> colDict;
        //表格行
        private List<GarmeRia> rowList;
        //可见的首行索引
        private int firstRowIndex;
        //可见的末行索引
        private int lastRowIndex;
        //行列表
        private List<CyviRa> colList;
        /// <summary>
        /// 指标排序界面
        /// </summary>
        /// <param name="pControl"></param>
        public IndicatorSortContainer(System.Windows.Forms.Control pControl)
        {
            // Every child is built against the same parent control and added to Charts. The
            // table's events and the OK/Cancel bar are wired here, so ColList must be set after
            // construction.
            ParentControl = pControl;

            //现有指标
            lbl = new Controls.LableChart(ParentControl);
            lbl.Text = "现有指标：";
            lbl.IsBoldFont = true;
            lbl.Background = BrushManager.Brush_235_235_235;
            Charts.Add(lbl);

            //锚点表格
            table = new Module.Analysis.TableNew.TableChart(ParentControl);
            table.Property.IsDistinguishOddRow = true;
            table.Property.IsDrawCellBorder = true;
            table.Property.IsDrawBoder = true;
            table.Property.IsHasFrozenLine = true;
            table.Property.IsForbiddenHScrollBar = true;
            table.Property.IsHideParamter = true;
            table.Style.TableBorderPen = PenManager.Pen_171_171_171;
            table.Style.BoldBorderPen = PenManager.Pen_153_153_153;
            //列不可拖拉
            table.Property.IsAllowDropColumn = false;
            //表头高度
            table.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);
            table.Property.HeadMinHeight = DPIHelper.Instance.GetDPIValue(21);
            //行拖动
            table.Property.IsAllowDropRow = true;

            //增加列
            CyviRa col = table.AddColumn("序号", null, true, ColumnMode.NumberColumn, false, -1, true);
            // FillData writes CellList[0] to [4] in this column order: position, hidden column
            // number, name, parameters, unit.
            col.DataType = DataType.String;
            col.Width = DPIHelper.Instance.GetDPIValue(44);
            //隐藏的列号列
            col = table.AddColumn("", null, true, ColumnMode.TextColumn, false, -1, true);
            col.DataType = DataType.String;
            // Zero width keeps the ColumnNumber text in every row without showing it. This is the
            // same string that CodeList and SelectedCodeList use to identify a row.
            col.Width = 0;
            col = table.AddColumn("指标名称", null, true, ColumnMode.TextColumn, false, -1, true);
            col.DataType = DataType.String;
            col.Width = DPIHelper.Instance.GetDPIValue(190);
            col = table.AddColumn("参数", null, true, ColumnMode.TextColumn, false, -1, true);
            col.DataType = DataType.String;
            col.Width = DPIHelper.Instance.GetDPIValue(180);
            col = table.AddColumn("单位", null, true, ColumnMode.TextColumn, false, -1, true);
            col.DataType = DataType.String;
            col.Width = DPIHelper.Instance.GetDPIValue(80);

            // FillDataChanged supplies the visible row range to FillData. DropRowSwap reorders
            // after a drag. VscrollBarSizeChanged refits the widths.
            table.FillDataChanged += Table_FillDataChanged;
            table.DropRowSwap += Table_DropRowSwap;
            table.VscrollBarSizeChanged += Table_VscrollBarSizeChanged;
            Charts.Add(table);

            //按扭
            Image downImage = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", DPIHelper.Instance.GetDPIValue(80), new Point(62, 0), 62, 22);
            // Both images are regions of one strip of the same size. upImage is the normal face,
            // and downImage is shown on hover and click.
            Image upImage = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", DPIHelper.Instance.GetDPIValue(80), new Point(0, 0), 62, 22);
            btnUp = CreateButton("up", "上移", upImage, downImage);
            btnDown = CreateButton("down", "下移", upImage, downImage);
            btnHome = CreateButton("home", "最前", upImage, downImage);
            btnEnd = CreateButton("end", "最后", upImage, downImage);

            // OKANDCANCEL bar; its click handler maps the button id to a DialogResult.
            buttonControlEx = new Controls.ButtonControlExChart(ParentControl, Controls.ButtonControlExChart.ButtonType.OKANDCANCEL);
            buttonControlEx.ButtonClick += new Controls.ButtonControlExChart.ButtonCLickHandler(buttonControlEx_ButtonClick);
            Charts.Add(buttonControlEx);
        }
        /// <summary>
        /// 滚动条变化时调整列宽
        /// </summary>
        /// <param name="width"></param>
        private void Table_VscrollBarSizeChanged(int width)
        {
            // Refits the columns whenever the vertical scroll bar appears or disappears, starting
            // from 80 for the last column.
            SetTableColumnWidth(table, width, DPIHelper.Instance.GetDPIValue(80));
        }

        /// <summary>
        /// 设置表格列的宽度
        /// </summary>
        /// <param name="table"></param>
        /// <param name="width"></param>
        private void SetTableColumnWidth(TableNew.TableChart table, int width, int lastColWidth)
        {
            // The last column gives up the scroll bar width plus 6 when the bar shows, then takes
            // any spare table width. Example: widths 44, 0, 190, 180, a bar of 17 and lastColWidth
            // 80 give 57. The sum is 471, plus 17 is 488, so a 492-wide table adds 4, making 61.
            int colCount = table.ColumnList.Count;
            //最后一列加宽
            table.ColumnList[colCount - 1].Width = width > 0 ? (lastColWidth - DPIHelper.Instance.ScrollBarSize - 6) : lastColWidth;

            //计算所有列的宽度
            int allColsWidth = 0;
            for (int i = 0; i < table.ColumnList.Count; i++)
            {
                allColsWidth += table.ColumnList[i].Width;
            }

            // The visible scroll bar counts as used width so the leftover calculation does not
            // overlap it.
            if (width > 0)
                allColsWidth += DPIHelper.Instance.ScrollBarSize;
            //不够平均分配，宽度撑满
            if (table.Width > allColsWidth)
                table.ColumnList[colCount - 1].Width += (table.Width - allColsWidth);
        }

        /// <summary>
        /// 列集合
        /// </summary>
        public List<CyviRa> ColList
        {
            set
            {
                // The list is kept by reference, not copied, so reordering here changes the
                // caller's list.
                colList = value;
                if (value == null)
                {
                    // A null list empties the table and the lookup but leaves the previous
                    // CodeList in place.
                    table.RowCount = 0;
                    if (colDict != null)
                        colDict.Clear();
                }
                else
                {
                    if (colDict == null)
                        colDict = new Dictionary<int, CyviRa>();
                    List<string> list = new List<string>();
                    foreach (CyviRa item in value)
                    {
                        // If two entries share a ColumnNumber, the later one wins in colDict,
                        // while CodeList still holds both strings.
                        colDict[item.ColumnNumber] = item;
                        list.Add(item.ColumnNumber.ToString());
                    }
                    // CodeList maps each row to its column number. An existing selection is kept,
                    // and only an empty one falls back to the first column.
                    table.CodeList = list;
                    if (table.SelectedCodeList.Count == 0)
                        if (list.Count > 0)
                            table.SelectedCodeList.Add(list[0]);
                    // Setting RowCount makes the table request rows, which reaches FillData
                    // through FillDataChanged.
                    table.RowCount = value.Count;
                }
            }
            get { return colList; }
        }

        /// <summary>
        /// 所有删除的列
        /// </summary>
        private List<CyviRa> DelList { get; set; }

        /// <summary>
        /// 绘制容器背景
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);
            // Fills the whole container with the same grey used as the label background.
            graphics.FillRectangle(BrushManager.Brush_235_235_235, ClientRectangle);
        }

        /// <summary>
        /// 创建上移、下移、最前、最后按扭
        /// </summary>
        /// <param name="id"></param>
        /// <param name="caption"></param>
        /// <param name="backImage"></param>
        /// <param name="downImage"></param>
        /// <returns></returns>
        private Controls.ButtonExChart CreateButton(string id, string caption, Image backImage, Image downImage)
        {
            // Every move button shares ButtonEx_ButtonClick, which tells them apart by ID, so the
            // id strings here must match its switch cases.
            Controls.ButtonExChart btn = new Controls.ButtonExChart(ParentControl);
            btn.ID = id;
            btn.Caption = caption;
            btn.BackImage = backImage;
            btn.MouseClickImage = downImage;
            btn.MouseHoverImage = downImage;
            btn.FontSolidBrush = BrushManager.Brush_255_255_255;
            btn.ButtonClick += ButtonEx_ButtonClick;
            Charts.Add(btn);
            return btn;
        }

        /// <summary>
        /// 填充数据
        /// </summary>
        private void FillData()
        {
            try
            {
                // lastRowIndex is exclusive. rowList[i] shows colList[firstRowIndex + i], so rows
                // 3 to 8 fill rowList[0] to [4] from colList[3] to [7].
                int count = lastRowIndex - firstRowIndex;
                int firstColIndex = firstRowIndex;
                for (int i = 0; i < count; i++)
                {
                    //列号的指标
                    CyviRa column = colList[firstColIndex];
                    // The shown position is 1-based and follows the current list order, so it
                    // changes after every move.
                    rowList[i].CellList[0].CellValue = (firstColIndex + 1).ToString();
                    rowList[i].CellList[1].CellValue = column.ColumnNumber.ToString();
                    rowList[i].CellList[2].CellValue = column.Header;
                    //参数格式，示例：%@5,@10,@20,@60;0,0,0,0
                    if (column.ParamContext != null && column.ParamContext.Count > 0)
                        rowList[i].CellList[3].CellValue = (column.IsCalculateIndicator || column.IsCustomerIndicator)
                                                            ? ""
                                                            : TableNew.TableTools.GetParamContext(column.ParamContext, column.Header);
                    else
                        rowList[i].CellList[3].CellValue = "";
                    //单位
                    rowList[i].CellList[4].CellValue = "";
                    // The unit comes from the first ParamContext entry that starts with the unit
                    // marker, with the marker removed. If none matches, the cell stays empty.
                    if (column.ParamContext != null && column.ParamContext.Count > 0)
                    {
                        foreach (string str in column.ParamContext)
                        {
                            if (str.StartsWith("[单位]"))
                            {
                                rowList[i].CellList[4].CellValue = str.Replace("[单位]", "");
                                break;
                            }
                        }
                    }
                    firstColIndex++;
                }
                // Cell values are only drawn after the refresh. An exception in the loop is logged
                // and skips the refresh.
                table.Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取选择的行的索引
        /// </summary>
        /// <returns></returns>
        private int GetSelectedRowIndex()
        {
            // Maps the first selected code back to a list position by comparing ColumnNumber text.
            // The result is -1 when nothing is selected or the code is no longer in colList.
            int result = -1;
            if (table.SelectedCodeList == null || table.SelectedCodeList.Count == 0)
                return result;
            else
            {
                for (int i = 0; i < colList.Count; i++)
                {
                    if (colList[i].ColumnNumber.ToString() == table.SelectedCodeList[0])
                    {
                        result = i;
                        break;
                    }
                }
                return result;
            }
        }

        #region Table的界面操作事件

        //行数据填充时
        private void Table_FillDataChanged(System.Collections.Generic.List<GarmeRia> rowList, int firstRowIndex,
            int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex,
            int lastColumnIndex, uint chartId,bool isScrollBar)
        {
            // Caches the visible range so the button handlers can decide later whether a moved row
            // is on screen.
            this.rowList = rowList;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            FillData();
        }

        //行交换
        private void Table_DropRowSwap(int selectedRowIndex, int swapRowIndex)
        {
            try
            {
                // Negative indexes, an empty list or a drop onto the same row are ignored.
                if (colList == null || colList.Count == 0 || selectedRowIndex < 0 || swapRowIndex < 0)
                    return;
                if (selectedRowIndex == swapRowIndex)
                    return;
                CyviRa column = colList[selectedRowIndex];
                string colNumber = column.ColumnNumber.ToString();
                // Moving up removes first, then inserts: [A,B,C,D] from 3 to 1 gives [A,D,B,C].
                // Moving down inserts before removing, so selectedRowIndex still points at the
                // original: 1 to 3 gives [A,B,C,B,D], then [A,C,B,D].
                if (swapRowIndex < selectedRowIndex)
                {
                    colList.Remove(column);
                    colList.Insert(swapRowIndex, column);
                }
                else
                {
                    colList.Insert(swapRowIndex, column);
                    colList.RemoveAt(selectedRowIndex);
                }
                List<string> codeList = new List<string>();
                foreach (CyviRa item in colList)
                {
                    codeList.Add(item.ColumnNumber.ToString());
                }
                // CodeList is rebuilt so each row's code again matches the column now shown there,
                // and the selection follows the moved column.
                table.CodeList = codeList;
                FillData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 上移、下移、最前、最后和删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEx_ButtonClick(object sender, MouseEventArgs e)
        {
            // Every action works on the row found from the selected code. With no selection the
            // click does nothing.
            int selectedRowIndex = GetSelectedRowIndex();
            if (selectedRowIndex < 0)
                return;
            CyviRa column = colList[selectedRowIndex];
            Controls.ButtonExChart btnEx = sender as Controls.ButtonExChart;
            switch (btnEx.ID)
            {
                //上移
                case "up":
                    if (selectedRowIndex <= 0)
                        return;
                    else
                    {
                        // Swaps with the row above. When the selected row is at or above the first
                        // visible row, table.Up() is called. Otherwise only the visible rows are
                        // refilled.
                        colList[selectedRowIndex] = colList[selectedRowIndex - 1];
                        colList[selectedRowIndex - 1] = column;
                        if (selectedRowIndex <= firstRowIndex)
                        {
                            table.Up();
                        }
                        else
                        {
                            FillData();
                        }
                    }
                    break;
                //下移
                case "down":
                    if (selectedRowIndex >= (colList.Count - 1))
                        return;
                    else
                    {
                        // Swaps with the row below. When the selected row is at or past
                        // lastRowIndex, table.Down() is called. Otherwise the visible rows are
                        // refilled.
                        colList[selectedRowIndex] = colList[selectedRowIndex + 1];
                        colList[selectedRowIndex + 1] = column;
                        if (selectedRowIndex >= lastRowIndex)
                        {
                            table.Down();
                        }
                        else
                        {
                            FillData();
                        }
                    }
                    break;
                //最前
                case "home":
                    if (selectedRowIndex <= 0)
                        return;
                    else
                    {
                        // Moves the column to index 0. Every row from 0 up to its old position
                        // shifts down by one, and table.Home() runs before any refill.
                        colList.RemoveAt(selectedRowIndex);
                        colList.Insert(0, column);
                        table.Home();
                        if (selectedRowIndex > firstRowIndex && selectedRowIndex <= lastRowIndex)
                        {
                            FillData();
                        }
                    }
                    break;
                //最后
                case "end":
                    if (selectedRowIndex >= (colList.Count - 1))
                        return;
                    else
                    {
                        // Inserting at Count after the removal appends the column. Rows after its
                        // old position shift up by one, and table.End() runs before any refill.
                        colList.RemoveAt(selectedRowIndex);
                        colList.Insert(colList.Count, column);//从最后插入
                        table.End();
                        if (selectedRowIndex >= firstRowIndex && selectedRowIndex < lastRowIndex)
                        {
                            FillData();
                        }
                    }
                    break;
                //删除
                case "del":
                    {
                        if (DelList == null)
                            DelList = new List<CyviRa>();
                        DelList.Add(colList[selectedRowIndex]);
                        colList.Remove(colList[selectedRowIndex]);
                        //填充整个表格
                        if (selectedRowIndex >= firstRowIndex && selectedRowIndex <= lastRowIndex)
                        {
                            if (selectedRowIndex > colList.Count - 1) selectedRowIndex = colList.Count - 1;
                            if (selectedRowIndex < 0) selectedRowIndex = 0;
                            table.SelectedCodeList.Clear();
                            if (colList.Count > 0) table.SelectedCodeList.Add(colList[selectedRowIndex].ColumnNumber.ToString());
                        }
                        table.RowCount = colList.Count;
                        if (table.VscrollBarVisible)
                        {
                            FillData();
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 按扭事件

        private void buttonControlEx_ButtonClick(string id)
        {
            // Only the "ok" id gives DialogResult.OK. Any other id, including cancel, gives
            // Cancel.
            switch (id)
            {
                case "ok":
                    if (CloseEvent != null)
                        CloseEvent(DialogResult.OK);
                    break;
                default:
                    if (CloseEvent != null)
                        CloseEvent(DialogResult.Cancel);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 鼠标移动
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            // MovingRow is given the pointer position whenever its Y falls outside the table's
            // vertical span or outside the container's own span.
            base.OnMouseMove(sender, e);

            //当监听的本容器的FormOnMouseMove事件，影响了部分按扭的Hover，故通过位置判断
            if (!(e.Location.Y >= table.Top && e.Location.Y <= table.Bottom) ||
                !(e.Location.Y >= Top && e.Location.Y <= Bottom))
                table.MovingRow(e.Location);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Sizes are in DPI-scaled units. The label is at (10,10), and the table sits 10 below
            // it at 492 by 310.
            int margin10 = DPIHelper.Instance.GetDPIValue(10);
            lbl.ClientRectangle = new Rectangle(margin10, margin10, DPIHelper.Instance.GetDPIValue(120), DPIHelper.Instance.GetDPIValue(20));
            table.ClientRectangle = new Rectangle(lbl.Left, lbl.Bottom + margin10, DPIHelper.Instance.GetDPIValue(492), DPIHelper.Instance.GetDPIValue(310));
            //按扭
            btnUp.ClientRectangle = new Rectangle(table.Right + DPIHelper.Instance.GetDPIValue(10), table.Top + DPIHelper.Instance.GetDPIValue(40), DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(22));
            // The four buttons are stacked in one column, 10 right of the table and starting 40
            // below its top. Each is 80 by 22, with 20 between them.
            btnDown.ClientRectangle = new Rectangle(btnUp.Left, btnUp.Bottom + margin10 * 2, btnUp.Width, btnUp.Height);
            btnHome.ClientRectangle = new Rectangle(btnUp.Left, btnDown.Bottom + margin10 * 2, btnUp.Width, btnUp.Height);
            btnEnd.ClientRectangle = new Rectangle(btnUp.Left, btnHome.Bottom + margin10 * 2, btnUp.Width, btnUp.Height);

            int buttonControlHeight = DPIHelper.Instance.GetDPIValue(34);
            // The OK/Cancel bar is 34 high along the bottom edge, inset 1 on each side.
            buttonControlEx.ClientRectangle = new Rectangle(Left + 1, Bottom - buttonControlHeight, Width - DPIHelper.Instance.GetDPIValue(2), buttonControlHeight);
            InvalidateAll();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public event CloseHandler CloseEvent;

        /// <summary>
        /// 清理资源
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // Clears subscribers and cached row and lookup references after the base cleanup.
                // Errors are logged, not rethrown.
                base.Dispose();
                CloseEvent = null;
                rowList = null;
                colDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="result"></param>
        public delegate void CloseHandler(System.Windows.Forms.DialogResult result);
    }
}
