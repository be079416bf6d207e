/*
 * Draws an EMTable as an owner-drawn grid inside a ChartBase area, and turns mouse, wheel and key
 * input into selection, checking, sorting, column resizing, column moving and scrolling. Columns
 * below startColumnIndex stay fixed at the left. The other columns shift by hsMovingWidth, rows
 * shift by vsMovingHeight, and dicColumnWidth holds each column's left offset. SetHScrollBar and
 * SetVSrollBar size the two scroll bar charts, then SetVisibleColumnIndex and VisibleRowIndex set
 * the index windows that painting and hit tests share. Painting stores the header and cell
 * rectangles that the next mouse event reads, so layout must run before drawing, and drawing
 * before hit testing.
 */
using EmCore.Utils;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Parameter;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.Table
{
    public partial class EMTableChart : ChartBase
    {

        #region 变量

        #region 公有变量

        /// <summary>
        /// OnMouseDown raises this with the click location instead of doing its normal handling
        /// while IsHasMengCeng is true. The other mouse overrides simply return in that state.
        /// </summary>
        public new event GuideMouseDownHandler GuideMouseDown;

        public delegate void GuideMouseDownHandler(Point location);

        public delegate void TableMouseDownHandler(MouseEventArgs e);

        /// <summary>
        /// Raised from OnMouseUp when the release lands in the button strip at the right of the
        /// selected column's header. The strip is the button image width plus 10 pixels. Only
        /// columns with IsHasColumnHeaderButton and a non-null Image qualify.
        /// </summary>
        public event ColumnHeaderButtonClickHandler ColumnHeaderButtonClick;

        public delegate void ColumnHeaderButtonClickHandler(CyviRa col);

        /// <summary>
        /// Raised on a right-button press with the press location. A press in the header band
        /// (merge row included on multi headers) always raises it; a press below the header raises
        /// it only when the table has rows. StockFilter tables never raise it.
        /// </summary>
        public event ShowTableRightMenuEventHandler ShowTableRightMenuEvent;

        public delegate void ShowTableRightMenuEventHandler(Point location);

        /// <summary>
        /// Raised with the newly selected row in three cases: a click moves the single selection to
        /// a row with a different RowNumber, a plain click in multi-select mode picks a row, or the
        /// Up or Down key moves to another row.
        /// </summary>
        public event SelectedRowChangedHandler SelectedRowChanged;

        public delegate void SelectedRowChangedHandler(GarmeRia row);

        /// <summary>
        /// MovingColumnWidth raises this twice per width change. The first call passes the raw
        /// column index with isStatic false. For most browser types a second call passes an index
        /// shifted so the first scrolled column is 1, with isStatic true; a frozen column is
        /// reported as index 0 with the summed frozen width. UpdateColWidth raises only the shifted
        /// form.
        /// </summary>
        public event EditColumnWidthHandler EditColumnWidth;

        public delegate void EditColumnWidthHandler(int colIndex, int colWidth, bool isStatic);

        /// <summary>
        /// Raised from OnMouseUp after a column drag with the dragged and target column indexes and
        /// whether to insert after the target. It is raised once with raw indexes and, outside
        /// BLOCKSEQUENCE, again with indexes shifted by startColumnIndex - 1 and isStatic true. The
        /// chart does not move the column itself; it only re-places the menu boxes afterwards.
        /// </summary>
        public event ColumnInsertHandler ColumnInsert;

        public delegate void ColumnInsertHandler(int startColIndex, int endColIndex, bool isInsertAfter, bool isStatic);

        /// <summary>
        /// Carries the horizontal pixel offset. The HsMovingWidth setter raises it when the value
        /// changes. OnMouseDown raises it with isHalfColumn true after it scrolled a partly hidden
        /// column fully into view.
        /// </summary>
        public event HScrollBarPostionChangedHandler HScrollBarPostionChanged;

        public delegate void HScrollBarPostionChangedHandler(int pos, bool isHalfColumn = false);

        /// <summary>
        /// MovingColumnWidth raises this after a drag resize with the drag direction and true;
        /// UpdateColWidth raises it with false, false. Listeners can then re-check whether the
        /// horizontal bar is still needed.
        /// </summary>
        public event ColumnWidthChangedHscrollBarVisibleHandler ColumnWidthChangedHscrollBarVisible;

        public delegate void ColumnWidthChangedHscrollBarVisibleHandler(bool isRightMoving, bool isMoving);

        /// <summary>
        /// Raised after the vertical bar's thumb moves, once vsMovingHeight and the visible row
        /// window have been recomputed.
        /// </summary>
        public event VscrollBarPostionChangedHandler VscrollBarPostionChanged;

        public delegate void VscrollBarPostionChangedHandler();

        /// <summary>
        /// Forwards the vertical bar's new visibility, after the horizontal bar has been resized to
        /// account for it.
        /// </summary>
        public event VscrollBarVisibleChangedHandler VscrollBarVisibleChanged;

        public delegate void VscrollBarVisibleChangedHandler(bool isVisible);

        /// <summary>
        /// Carries the selected row index, the clicked column index and the mouse point.
        /// SetCurrentCell raises it for every browser type except Block, and only when both indexes
        /// are non-negative. SetTreeColumnStatus also raises it after a press in a tree column.
        /// </summary>
        public event CellSelectedEventHandler CellSelectedEvent;

        public delegate void CellSelectedEventHandler(int rowIndex, int colIndex, Point mousePosition);

        /// <summary>
        /// Raised at the start of a left press, before FixColAndRow changes the selection. It
        /// carries the index of the column that was selected until now, or -1 when none was.
        /// </summary>
        public event CellSectedBeforeEventHandler CellSectedBeforeEvent;

        public delegate void CellSectedBeforeEventHandler(int colIndex);

        /// <summary>
        /// Raised with the selected row and the column index in two cases: a ButtonColumn cell is
        /// pressed inside its button image and is not IsCalculateIndicator, or the left half of a
        /// MoreButtonColumn cell is pressed.
        /// </summary>
        public event EditClickEventHanlder EditClickEvent;

        public delegate void EditClickEventHanlder(GarmeRia row, int colIndex);

        /// <summary>
        /// Raised with the selected row when the right half of a MoreButtonColumn cell is pressed.
        /// </summary>
        public event DeleteClickEventHanlder DeleteClickEvent;

        public delegate void DeleteClickEventHanlder(GarmeRia row);

        /// <summary>
        /// A double click on the header passes a null row and the selected column, provided the
        /// point lies in that column's HeaderRect. A double click on the selected row's band passes
        /// the row and a null column. BLOCKSEQUENCE tables ignore header double clicks.
        /// </summary>
        public event DoubleClickHandler DoubleClickEvent;

        public delegate void DoubleClickHandler(GarmeRia row, CyviRa col);

        /// <summary>
        /// Raised after a wheel notch has already moved the vertical bar by one row and the visible
        /// rows have been recomputed.
        /// </summary>
        public event MouseWheelHandler MouseWheel;

        public delegate void MouseWheelHandler(object sender, MouseEventArgs e);

        public event SearchKeywordHandler SearchKeywordEvent;

        public delegate void SearchKeywordHandler(string keyword);

        /// <summary>
        /// When table.Tag is set, IndicatorSort hands the sort column to this event instead of
        /// reordering rows itself. The sort direction and the IsAsc flag are already updated at
        /// that point.
        /// </summary>
        public event SequenceSortHandler SequenceSortEvent;

        public delegate void SequenceSortHandler(CyviRa col);

        /// <summary>
        /// Raised after the Up or Down key has moved the selection and scrolled.
        /// </summary>
        public event VscrollKeyDownHandler VscrollKeyDownEvent;

        public delegate void VscrollKeyDownHandler();

        /// <summary>
        /// 单元格选中状态改变
        /// </summary>
        public event CellCheckedChangedHandler CellCheckedChanged;

        /// <summary>
        /// Carries the row index and column index of a toggled cell. SetCurrentRow raises it for
        /// StockFilter check box clicks. SetTreeColumnStatus raises it for tree check box clicks,
        /// but never on StockFilter tables.
        /// </summary>
        public delegate void CellCheckedChangedHandler(int rowIndex, int colIndex);

        /// <summary>
        /// Forwarded at the end of OnMouseDown with the original arguments, after selection and
        /// scrolling are applied. It is not reached when the press falls right of the last drawn
        /// header or below the last drawn row.
        /// </summary>
        public event TableMouseDownHandler MouseDown;
        /// <summary>
        /// MouseUp and MouseClick are raised first in their overrides, before the chart clears its
        /// own press state.
        /// </summary>
        public new event EventHandler MouseUp;
        public new event EventHandler MouseClick;
        /// <summary>
        /// Receives every key the chart did not consume, and its return value becomes the result of
        /// OnKeyDown. Ctrl+A and Ctrl+F also reach it, because neither one returns early from the
        /// navigation handling.
        /// </summary>
        public new event KeyDownEvent KeyDown;
        public event BlockSequecSortHandler BlockSequecSort;
        /// <summary>
        /// Carries hScrollBar.Visible whenever the horizontal bar's visibility changes, after the
        /// vertical bar has been resized for the new row area.
        /// </summary>
        public event HScrollBarVisibleHandler HScrollBarVisible;


        public delegate List<string> BlockSequecSortHandler(CyviRa col, List<string> codeList, CommonEnumerators.SortMode sortMode);



        /// <summary>
        /// Raised by SetVSrollBar with the vertical bar's height, which is 0 while the bar is
        /// hidden.
        /// </summary>
        public event VscrollBarSizeHandler VscrollBarSizeChanged;

        public delegate void VscrollBarSizeHandler(int height);

        public delegate void CheckedStateEventHandler(int sumCount, List<string> codeList);

        /// <summary>
        /// Raised with the total row count and checkedCodeList after the header check box toggles
        /// all rows or a single row check changes. The list passed is the live field itself.
        /// </summary>
        public event CheckedStateEventHandler CheckedStateEvent;

        public delegate void HScrollBarVisibleHandler(bool isVisible);

        public delegate bool KeyDownEvent(object sender, KeyEventArgs e);

        /// <summary>
        /// Maps IndicatorId to the last sort direction. IndicatorSort and CheckBoxColumnSort toggle
        /// the entry; a missing entry means the next click sorts ascending. The sort routines read
        /// the entry for the sort column, so it must exist before ColumnSortStateUpdate runs for
        /// that column.
        /// </summary>
        public Dictionary<int, CommonEnumerators.SortMode> DicIndicatorSort
        {
            get { return dicIndicatorSort; }
            set { dicIndicatorSort = value; }
        }
        /// <summary>
        /// 获得焦点时的样式变更
        /// </summary>
        public bool IsAction
        {
            // Every mouse press sets the flag true. While it is true, DrawRowCell paints selected
            // rows with LostActionBackground and RowSelectedFontBrush; otherwise it uses
            // RowSelectedBackground and the normal row font.
            get { return isAction; }
            set { isAction = value; }
        }

        /// <summary>
        /// Ctrl+A sets this after marking every row selected. The next left click in SetCurrentRow
        /// clears it and unselects all rows before applying the click; a right click keeps the
        /// selection.
        /// </summary>
        public bool IsAllSelected
        {
            get { return isAllSelected; }
            set { isAllSelected = value; }
        }

        /// <summary>
        /// Horizontal scroll offset in pixels, applied to every non-frozen column: a column's
        /// screen left is Left + dicColumnWidth[i] - HsMovingWidth. Frozen columns ignore it.
        /// </summary>
        public int HsMovingWidth
        {
            get => hsMovingWidth; set
            {
                // Setting the same value only recomputes the visible column window and repaints.
                // Callers can use this to force a relayout without raising
                // HScrollBarPostionChanged.
                if (hsMovingWidth == value)
                {
                    SetVisibleColumnIndex();
                    Refresh();
                    return;
                }
                hsMovingWidth = value;
                if (!table.IsForbiddenColMenu)
                {
                    // Re-fits each scrolled column's menu box to the part of the column still
                    // right of the frozen block. A column with no ColMenu ends the whole setter at
                    // that point, so no event and no invalidation follow.
                    for (int i = startColumnIndex; i < table.Columns.Count; i++)
                    {
                        CyviRa col = table.Columns[i];
                        if (col.ColMenu == null) return;

                        if (!dicColumnWidth.ContainsKey(i))
                            EditColWidth(i);

                        // x is the column's right edge on screen, and width is how much of the
                        // column shows right of the frozen block. Example: frozen edge 200,
                        // dicColumnWidth[i] 300, column width 100 and offset 180 give width 20. A
                        // collected or filtered column then gets a 20-pixel menu ending at its
                        // edge instead of the normal box.
                        int x = Left + dicColumnWidth[i] - hsMovingWidth + col.Width;
                        int width = dicColumnWidth[i] - hsMovingWidth + col.Width - dicColumnWidth[startColumnIndex];
                        if (width < 28 && width >= 0 && (col.ColMenu.IsCollected || col.ColMenu.IsFiltered))
                        {
                            col.ColMenu.ClientRectangle = new Rectangle(x - width, Top + 1, width, ColumnHeaderHeight - 1);
                        }
                        else
                        {
                            SetExpandMenuClient(i, ColumnHeaderHeight);
                        }
                    }
                }
                // The event and the visible-column recomputation both happen only when a handler
                // is attached. The invalidation below always happens.
                if (HScrollBarPostionChanged != null)
                {
                    HScrollBarPostionChanged(hsMovingWidth);
                    SetVisibleColumnIndex();
                }
                InvalidateRegion(this); // Refresh
            }
        }

        /// <summary>
        /// Width available for cells: the full width, minus DPIHelper's scroll bar size while the
        /// vertical bar shows.
        /// </summary>
        public int CurrentWidth
        {
            get
            {
                return vScrollBar.Visible ? Width - DPIHelper.Instance.ScrollBarSize : Width;
            }
        }
        /// <summary>
        /// 滚动条最小高度
        /// </summary>
        public int VscrollBarMinHeight { get => vScrollBar.LeastLength; set => vScrollBar.LeastLength = value; }

        /// <summary>
        /// 滚动条是否显示
        /// </summary>
        public bool VscrollBarVisible => vScrollBar.Visible;

        /// <summary>
        /// 滚动条是否显示
        /// </summary>
        public bool HscrollBarVisible => hScrollBar.Visible;

        /// <summary>
        /// 滚动条高度
        /// </summary>
        public int HscrollBarHeight => hScrollBar.Visible ? hScrollBar.Height : 0;

        /// <summary>
        /// 浏览器类型
        /// </summary>
        public BrowserType BrowserMode { get => browserType; set => browserType = value; }

        /// <summary>
        /// 是否需要显示选中行
        /// </summary>
        public bool IsShowSelectedRow { get => isShowSelectedRow; set => isShowSelectedRow = value; }

        public bool OtherControlShowing
        {
            get => otherControlShowing;
            // Setting the flag also clears the selected column's menu flag of the same name. When
            // the value becomes false, MouseLeave clears hover, press and menu states as if the
            // pointer had left.
            set
            {
                otherControlShowing = value;
                // 失去焦点时恢复传参中心状态
                if (table.SelectedColumn != null)
                {
                    if (table.SelectedColumn.ColMenu.OtherControlShowing)
                        table.SelectedColumn.ColMenu.OtherControlShowing = false;
                }

                if (!otherControlShowing)
                    MouseLeave();
            }
        }

        /// <summary>
        /// Vertical scroll offset in pixels, normally vScrollBar.Position * table.RowHeight.
        /// VisibleRowIndex derives the first drawn row from it, and DrawRowCell subtracts it from
        /// each row's y.
        /// </summary>
        public int VsMovingHeight { get => vsMovingHeight; set => vsMovingHeight = value; }

        public void SetScrollBarStyle(ScrollBarStyle scrollBarStyle)
        {
            if (vScrollBar != null)
                vScrollBar.ScrollBarStyle = scrollBarStyle;
            if (hScrollBar != null)
                hScrollBar.ScrollBarStyle = scrollBarStyle;
        }

        /// <summary>
        /// While true, every mouse override except the press returns at once, and a press only
        /// raises GuideMouseDown with its location.
        /// </summary>
        public bool IsHasMengCeng { get; set; }

        /// <summary>
        /// 是否显示列头的multiCheck
        /// </summary>
        public bool IsShowMiddleCheck { get; set; }
        #endregion

        /// <summary>
        /// 鼠标移动位置
        /// </summary>
        private Point movingPoint;

        private const int extendButtonPading = 3;

        /// <summary>
        /// DrawColumnHeader uses this when narrowing the header area for a header button image.
        /// </summary>
        private const int padding = 5;

        /// <summary>
        /// Shared tooltip for truncated headers and cells. SetMovingStatus sets its text on
        /// ParentControl and toggles Active, and OnMouseLeave deactivates it.
        /// </summary>
        private ToolTip toolTip;

        /// <summary>
        /// The cell whose hover-edit state SetMovingStatus last switched on. The next hover move,
        /// or the pointer leaving the chart, switches that state off again.
        /// </summary>
        private EllaDex seqCell;

        /// <summary>
        /// Row window computed by VisibleRowIndex and reused by drawing and hit testing.
        /// firstRowIndex is inclusive and lastRowIndex is exclusive; both index into table.Rows.
        /// </summary>
        private int firstRowIndex;

        private int lastRowIndex;

        /// <summary>
        /// Window of scrolled columns to draw, both ends inclusive, set by SetVisibleColumnIndex.
        /// firstColumnIndex never drops below startColumnIndex.
        /// </summary>
        private int firstColumnIndex;

        private int lastColumnIndex;

        /// <summary>
        /// 当前排序列
        /// </summary>
        private CyviRa sortColumn;

        private bool isAllSelected;

        /// <summary>
        /// Public field behind IsShowSelectedRow. When false, DrawRowCell paints selected rows like
        /// any other row.
        /// </summary>
        public bool isShowSelectedRow;

        /// <summary>
        /// True while another control such as the parameter window is open. Hover handling and
        /// MouseLeave leave the menus alone until the setter or ParamFrmClosed clears it.
        /// </summary>
        private bool otherControlShowing;

        /// <summary>
        /// 鼠标是否按下
        /// </summary>
        private bool isMouseDown = false;

        /// <summary>
        /// 是否正在拖动列
        /// </summary>
        private bool isMoving = false;

        /// <summary>
        /// 纵向移动的距离，用于隐藏行
        /// </summary>
        private int vsMovingHeight = 0;

        /// <summary>
        /// 变更宽度的列索引
        /// </summary>
        private int updateWidthColNo = 0;

        /// <summary>
        /// 鼠标按下时在单元格的偏移量
        /// </summary>
        private int xOffsetMouseDown = 0;

        /// <summary>
        /// 鼠标按下时在单元格的偏移量
        /// </summary>
        private int yOffsetMousedonw = 0;

        /// <summary>
        /// 列交换方式
        /// </summary>
        private TransferColumnMode transerColumnMode = TransferColumnMode.None;

        /// <summary>
        /// 列坐标
        /// </summary>
        private Dictionary<int, int> dicColumnWidth = new Dictionary<int, int>();

        /// <summary>
        /// 垂直滚动条
        /// </summary>
        private CalveTor.UI.CommonChart.VScrollBar vScrollBar = null;

        /// <summary>
        /// 水平滚动条
        /// </summary>
        private CalveTor.UI.CommonChart.HScrollBar hScrollBar = null;

        /// <summary>
        /// 冻结列个数
        /// </summary>
        private int startColumnIndex = 3;

        public uint browserChartId = 0;

        /// <summary>
        /// Drag mode armed on mouse down. LastColumn and CurrentColumn resize column
        /// updateWidthColNo. InsertBefore and InsertAfter move the selected column next to the
        /// column under the pointer. None makes pointer moves do nothing. OnMouseUp always resets
        /// the mode to None.
        /// </summary>
        private enum TransferColumnMode
        {
            CurrentColumn = 0,
            LastColumn,
            InsertBefore,
            InsertAfter,
            None
        }

        /// <summary>
        /// 浏览器类型
        /// </summary>
        private BrowserType browserType = BrowserType.STOCK;

        /// <summary>
        /// 可见行个数
        /// </summary>
        public int visibleRowCount = 0;

        /// <summary>
        /// 各个指标的排序状态
        /// </summary>
        private Dictionary<int, CommonEnumerators.SortMode> dicIndicatorSort = new Dictionary<int, CommonEnumerators.SortMode>();

        /// <summary>
        /// checkbox鼠标是否按下
        /// </summary>
        private bool isCheckColMouseDown = false;

        /// <summary>
        /// 是否正在拖动调整列头高度
        /// </summary>
        private bool isMovingRow = false;

        /// <summary>
        /// 按钮列索引
        /// </summary>
        private int btnColIndex = -1;
        /// <summary>
        /// Header height to swap back in when the expand button toggles. ExpandColumnParamter
        /// exchanges it with table.TempColumnHeight.
        /// </summary>
        private int currentColHeaderHeight = 63;

        /// <summary>
        /// Tri-state of the header check box. It is set when some but not all rows are checked, and
        /// cleared when the header box is clicked or a row click leaves all rows or no rows
        /// checked.
        /// </summary>
        public bool IsHalfChecked = false;
        /// <summary>
        /// X position, relative to Left, from which the next width-drag delta is measured.
        /// UpdateColumnWidth advances it after each step it applies.
        /// </summary>
        private int currentMovingX = 0;
        /// <summary>
        /// Absolute x of the last left press. Pointer moves must get more than 8 pixels away from
        /// it before a column move starts, and presses left of the frozen block's right edge skip
        /// auto-scrolling.
        /// </summary>
        private int mouseDownX = 0;
        #endregion

        /// <summary>
        /// Index of the right-most header drawn in the last paint. Presses more than 3 pixels
        /// beyond its right edge are ignored.
        /// </summary>
        private int lastVisibleColumnIndex = -1;
        /// <summary>
        /// 表格是否包含树形列
        /// </summary>
        public bool isHasTreeColumn = false;
        /// <summary>
        /// 是否显示横向滚动条
        /// </summary>
        private bool IsShowHsScrollBar = false;

        private bool isAction = true;

        /// <summary>
        /// Backs HsMovingWidth. Some paths, such as SetHscrollBarMaxPos, write it directly to avoid
        /// the setter's event and menu refit.
        /// </summary>
        private int hsMovingWidth = 0;

        /// <summary>
        /// The table being shown. DataSource replaces it as a whole, and Dispose disposes and nulls
        /// it.
        /// </summary>
        private EMTable table = new EMTable();

        /// <summary>
        /// The check box cell last under the pointer. Its hover flag is cleared at the start of
        /// each hover pass, so only one check box shows hover at a time.
        /// </summary>
        private EllaDex rowCheckboxCell = null;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="parentControl"></param>
        public EMTableChart(Control parentControl, BrowserType browserMode)
        {
            // ParentControl must be set before IniScrollBar, because the bars copy it. The
            // ParamFrmClosed subscription on the shared ParameterManagerNew instance is removed
            // again in Dispose.
            ParentControl = parentControl;
            browserType = browserMode;
            isShowSelectedRow = true;
            otherControlShowing = false;
            toolTip = new ToolTip();
            // Tooltips appear after 100 ms, stay up for 5 seconds, and reappear at once when the
            // pointer moves to another item.
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 100;
            toolTip.ReshowDelay = 0;
            IsShowMiddleCheck = true;
            IniScrollBar();
            ParameterManagerNew.Intance.ParamFrmClosed += Intance_ParamFrmClosed;
        }
        /// <summary>
        /// 参数玻璃快关闭
        /// </summary>
        private void Intance_ParamFrmClosed()
        {
            // Clears the field directly rather than through the property, so no MouseLeave cleanup
            // runs.
            otherControlShowing = false;
        }

        /// <summary>
        /// 
        /// </summary>
        private void IniScrollBar()
        {
            // Both bars become child charts through Charts.Add, so the base class paints them and
            // routes input to them. Their visibility and position events feed back into the layout
            // methods of this chart.
            vScrollBar = new CalveTor.UI.CommonChart.VScrollBar();
            vScrollBar.ParentControl = ParentControl;
            Charts.Add(vScrollBar);
            vScrollBar.VisibleChanged += new EventHandler(vScrollBar_VisibleChanged);
            vScrollBar.PositionChanged += vScrollBar_PositionChanged;

            hScrollBar = new CalveTor.UI.CommonChart.HScrollBar();
            hScrollBar.ParentControl = ParentControl;
            Charts.Add(hScrollBar);
            hScrollBar.VisibleChanged += hScrollBar_VisibleChanged;
            hScrollBar.PositionChanged += hScrollBar_PositionChanged;
        }

        #region 水平滚动条

        /// <summary>
        /// Showing or hiding the horizontal bar changes the height left for rows. The vertical bar
        /// is therefore recomputed first, and listeners are told afterwards.
        /// </summary>
        void hScrollBar_VisibleChanged(object sender, EventArgs e)
        {
            if (vScrollBar != null)
                SetVSrollBar(); // 垂直滚动条高度改变，再对显示行产生影响
            // 通知表格，横向滚动条高度发生变更，是否需要加上横向滚动条高度
            if (HScrollBarVisible != null)
                HScrollBarVisible(hScrollBar.Visible);
        }

        /// <summary>
        /// The vertical bar takes width away from the columns, so the horizontal bar is recomputed
        /// before the visibility is forwarded.
        /// </summary>
        void vScrollBar_VisibleChanged(object sender, EventArgs e)
        {
            if (hScrollBar != null)
                SetHScrollBar();
            if (VscrollBarVisibleChanged != null)
            {
                VscrollBarVisibleChanged(vScrollBar.Visible);
            }
        }

        /// <summary>
        /// pos is a pixel offset. Assigning HsMovingWidth refits the menus and raises the position
        /// event; then the column window is recomputed and the chart repainted.
        /// </summary>
        void hScrollBar_PositionChanged(int pos, bool isArrowAction)
        {
            this.HsMovingWidth = pos;
            SetVisibleColumnIndex();
            Refresh();
        }
        #endregion

        #region 垂直滚动条
        void vScrollBar_PositionChanged(int pos)
        {
            // pos counts rows: with RowHeight 24, position 3 hides 72 pixels of rows. An empty
            // table ignores thumb moves.
            if (table.Rows.Count == 0) return;
            // 修改隐藏行的距离
            vsMovingHeight = pos * table.RowHeight;
            VisibleRowIndex();
            Refresh();
            if (VscrollBarPostionChanged != null)
                VscrollBarPostionChanged();
        }
        #endregion

        /// <summary>
        /// 绘制表格
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            // Paints the background, then the headers and cells through Draw, the corner where
            // both bars meet, the filler right of the last column, and the outer border.
            // Exceptions are logged, not thrown.
            base.DrawBackground(graphics);
            try
            {
                // 没有列时不绘制
                if (table == null || table.Columns == null || table.Columns.Count == 0)
                    return;

                // The graphics state is saved so that the smoothing mode and clip set here do not
                // leak into later chart painting.
                GraphicsState state = graphics.Save();
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.FillRectangle(table.EmTableStyle.TableBackground, ClientRectangle);
                // 边框占1个像素
                graphics.SetClip(new Rectangle(Left, Top, Width + 1, Height + 1));
                Draw(graphics);
                // When both bars show, the square where they meet gets a top and left border line
                // and the bar background.
                if (vScrollBar != null && vScrollBar.Visible && hScrollBar.Visible)
                {
                    Rectangle recVerScrollBar = new Rectangle(hScrollBar.Right, hScrollBar.Top, vScrollBar.Width, hScrollBar.Height);
                    graphics.DrawLine(PenManager.Pen_153_153_153, recVerScrollBar.Left, recVerScrollBar.Top, recVerScrollBar.Left, recVerScrollBar.Top);
                    graphics.DrawLine(PenManager.Pen_153_153_153, recVerScrollBar.Left, recVerScrollBar.Top, recVerScrollBar.Right, recVerScrollBar.Top);
                    graphics.FillRectangle(hScrollBar.ScrollBarStyle.BackgroundBrush, recVerScrollBar);
                }

                // Fills the header strip right of the last column. The dictionary's last key holds
                // the table's right edge, so the filler width is Width minus that edge plus the
                // offset. Example: edge 800, offset 0 and Width 1000 give a 200-pixel strip.
                if (dicColumnWidth.Count > 0 && dicColumnWidth.ContainsKey(dicColumnWidth.Count - 1) && dicColumnWidth[dicColumnWidth.Count - 1] - HsMovingWidth < Width)
                {
                    if (table.ColumnHeaderVisible)
                    {
                        int width = this.Width - dicColumnWidth[dicColumnWidth.Count - 1] + HsMovingWidth;
                        Rectangle rect = new Rectangle(Right - width, Top, width, ColumnHeaderHeight);
                        // With a merge row, the filler spans both header rows and gets lines at
                        // the top and bottom of the lower row.
                        if (table.IsMultiHeader)
                        {
                            Rectangle mergeRect = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height + table.MergeColumnHeight);
                            graphics.FillRectangle(BrushManager.Brush_235_235_235, mergeRect);
                            rect = new Rectangle(Right - width, Top + table.MergeColumnHeight, width, ColumnHeaderHeight);
                            graphics.DrawLine(PenManager.Pen_153_153_153, rect.Left, rect.Top, rect.Right, rect.Top);
                            graphics.DrawLine(PenManager.Pen_153_153_153, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                        }
                        else
                        {
                            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);
                            graphics.DrawLine(PenManager.Pen_153_153_153, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                        }
                    }
                }

                if (table.IsDrawBoder)
                    graphics.DrawRectangle(table.EmTableStyle.TableBorderPen, ClientRectangle);
                graphics.Restore(state);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 绘制表格
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawForeground(Graphics graphics)
        {
            // Paints drag feedback over everything else. While the header height is dragged it
            // draws a red horizontal line at the pointer. While a column is being moved it draws a
            // floating copy of the selected column. StockFilter tables show neither.
            base.DrawForeground(graphics);

            if (browserType == BrowserType.StockFilter)
                return;
            if (isMoving && isMouseDown)
            {
                if (isMovingRow)
                {
                    graphics.DrawLine(Pens.Red, Left, movingPoint.Y, Right - 1, movingPoint.Y);
                }

                switch (transerColumnMode)
                {
                    case TransferColumnMode.InsertAfter:
                    case TransferColumnMode.InsertBefore:
                        DrawMovingColumn(graphics);
                        break;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void Draw(Graphics graphics)
        {
            // Headers are drawn first, then the cells of the scrolled window, then the frozen
            // cells on top. Scrolled cells sliding under the frozen block are painted over.
            try
            {
                DrawColumns(graphics);
                if (table.Rows.Count > 0)
                {
                    for (int j = firstColumnIndex; j <= lastColumnIndex; j++)
                    {
                        DrawRowCell(graphics, j, this.Left + dicColumnWidth[j] - HsMovingWidth);
                    }
                    // 绘制冻结列
                    for (int j = 0; j < startColumnIndex; j++)
                    {
                        // Frozen cells use their unshifted offsets; the scroll offset is not
                        // subtracted.
                        DrawRowCell(graphics, j, this.Left + dicColumnWidth[j]);
                    }
                }
                if (vScrollBar.Visible && hScrollBar.Visible && table.ColumnHeaderVisible)
                {
                    Rectangle rect = new Rectangle(Right - hScrollBar.Right, Bottom - hScrollBar.Height, vScrollBar.Width, hScrollBar.Height);
                    graphics.FillRectangle(BrushManager.Brush_255_255_255, rect);
                }

                // Keeps one extra key, equal to Columns.Count, that holds the right edge of the
                // last column. Example: widths 50, 60 and 70 give keys 0:0, 1:50 and 2:110, plus
                // this key 3:180. DrawBackground and GetColumnbyPoint treat that last key as the
                // table's right edge.
                if (!dicColumnWidth.ContainsKey(table.Columns.Count))
                    dicColumnWidth.Add(table.Columns.Count, dicColumnWidth[dicColumnWidth.Count - 1] + table.Columns[table.Columns.Count - 1].Width);
                else
                    dicColumnWidth[table.Columns.Count] = dicColumnWidth[dicColumnWidth.Count - 2] + table.Columns[table.Columns.Count - 1].Width;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("绘制统计表：" + ex.StackTrace + ex.Message);
            }

        }

        /// <summary>
        /// 绘制列头
        /// </summary>
        /// <param name="g"></param>
        private void DrawColumns(Graphics g)
        {
            try
            {
                // Reset on every paint. The loops below set it when they meet a tree column, and
                // DrawRowCell, called later in the same pass, reads it to place rows.
                isHasTreeColumn = false;
                int y = this.Location.Y;
                // On multi headers the column headers start one MergeColumnHeight lower, under the
                // merge row.
                if (table.IsMultiHeader)
                    y += table.MergeColumnHeight;

                // Without horizontal overflow every column is in the window, whatever an earlier
                // scroll computation left in lastColumnIndex.
                if (!IsShowHsScrollBar)
                    lastColumnIndex = table.Columns.Count - 1;

                for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                {
                    if (!dicColumnWidth.ContainsKey(i))
                        continue;
                    CyviRa col = table.Columns[i];
                    if (col.ColumnType == ColumnMode.TreeColumn || col.ColumnType == ColumnMode.BlockTreeColumn)
                        isHasTreeColumn = true;

                    // A column whose right edge has scrolled left of the frozen block's edge is
                    // hidden: its menu is hidden and its HeaderRect emptied, so header hit tests
                    // skip it. Example: frozen edge 200 and offset 250; a column at 300 with width
                    // 100 ends at 150 and is skipped.
                    if (dicColumnWidth[i] - hsMovingWidth + col.Width < dicColumnWidth[startColumnIndex])
                    {
                        if (col.ColMenu.Visible)
                            col.ColMenu.Visible = false;
                        col.HeaderRect = new Rectangle();
                        continue;
                    }

                    // Collected or filtered columns keep their menu visible as a marker.
                    if (col.IsCollected || col.IsHasFilter)
                        col.ColMenu.Visible = true;

                    int x = this.Left + dicColumnWidth[i] - HsMovingWidth;
                    // The first header that starts right of Right ends the loop, is not counted as
                    // visible, and has its HeaderRect emptied.
                    lastVisibleColumnIndex = i;
                    if (x > Right)
                    {
                        lastVisibleColumnIndex--;
                        col.HeaderRect = new Rectangle();
                        break;
                    }
                    int t = y;
                    int height = ColumnHeaderHeight;
                    // Columns marked IsUpDownMerge grow upward over the merge row, so their header
                    // spans both rows.
                    if (col.IsUpDownMerge && table.MergeColumnList.Count > 0)
                    {
                        height = height + table.MergeColumnHeight;
                        t = t - table.MergeColumnHeight;
                    }
                    Rectangle rect = new Rectangle(x, t, col.Width, height);
                    col.HeaderRect = rect;
                    if (table.ColumnHeaderVisible)
                        DrawColumnHeader(g, rect, col, i);
                }

                // The merge row is painted after the scrolled headers and before the frozen ones,
                // so the frozen headers cover its scrolled part.
                DrawMergeColumn(g);

                // Frozen headers are drawn last at unshifted positions. Invisible frozen columns
                // keep their previous HeaderRect.
                for (int i = 0; i < startColumnIndex; i++)
                {
                    if (!table.Columns[i].Visible)
                        continue;
                    CyviRa col = table.Columns[i];
                    if (col.ColumnType == ColumnMode.TreeColumn || col.ColumnType == ColumnMode.BlockTreeColumn)
                        isHasTreeColumn = true;

                    int t = y;
                    int height = ColumnHeaderHeight;


                    if (col.IsUpDownMerge && table.MergeColumnList.Count > 0)
                    {
                        height = height + table.MergeColumnHeight;
                        t = t - table.MergeColumnHeight;
                    }

                    Rectangle rect = new Rectangle(this.Left + dicColumnWidth[i], t, col.Width, height);
                    col.HeaderRect = rect;
                    if (table.ColumnHeaderVisible)
                        DrawColumnHeader(g, rect, col, i);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心:" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 绘制合并列
        /// </summary>
        /// <param name="g"></param>
        private void DrawMergeColumn(Graphics g)
        {
            try
            {
                // Only tables with a merge row have anything to paint here.
                if (!table.IsMultiHeader)
                    return;
                SolidBrush brush = table.EmTableStyle.ColumnHeaderFontBrush;
                int y = table.IsDrawBoder ? Location.Y + 1 : Location.Y;
                // x starts at the shifted left edge and then adds the frozen widths, which makes
                // it the screen left of the first scrolled column.
                int x = Left - HsMovingWidth;

                //滤空左侧冻结列宽度
                for (int i = 0; i < startColumnIndex; i++)
                {
                    if (i > table.Columns.Count - 1)
                    {
                        break;
                    }
                    x = x + table.Columns[i].Width;
                }

                int colIndex = startColumnIndex;
                // MergeColumnList shares its leading indexes with the frozen columns. Each later
                // entry spans MergeColumnCount consecutive columns starting at colIndex. Example:
                // startColumnIndex 3 and an entry with count 2 over columns 3 and 4 (widths 80 and
                // 90) give a 170-pixel cell, and colIndex moves on to 5.
                for (int i = startColumnIndex; i < table.MergeColumnList.Count; i++)
                {
                    if (x > Right)
                    {
                        break;
                    }

                    MergeColumn col = table.MergeColumnList[i];
                    if (colIndex > table.Columns.Count - 1)
                    {
                        break;
                    }
                    int width = table.Columns[colIndex].Width;

                    for (int j = colIndex + 1; j < colIndex + col.MergeColumnCount; j++)
                    {
                        if (j > table.Columns.Count - 1)
                        {
                            break;
                        }
                        width = width + table.Columns[j].Width;
                    }
                    // A count of 0 still consumes one column, so the walk always advances.
                    colIndex = colIndex + (col.MergeColumnCount == 0 ? 1 : col.MergeColumnCount);
                    Rectangle rect = new Rectangle(x, y, width, table.MergeColumnHeight);
                    col.Rect = rect;
                    g.FillRectangle(BrushManager.Brush_235_235_235, col.Rect);
                    // 是否需要绘制参数
                    if (col.IsShowParam)
                    {
                        // When the entry has parameters, DrawParam stacks the header and its
                        // parameter lines. Otherwise the header is centered on one line.
                        DrawParam(g, col.ParamList, col.Header, col.Rect, FontHelper.Anthor.Center);
                    }
                    else
                    {
                        g.DrawString(col.Header, FontHelper.GetCurrentFont(true, true, false), brush, col.Rect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                    }
                    g.DrawLine(table.EmTableStyle.BorderPen, col.Rect.Right, col.Rect.Top, col.Rect.Right, col.Rect.Bottom);
                    if (!(col.Rect.Left < x))
                        g.DrawLine(table.EmTableStyle.BorderPen, col.Rect.Left, col.Rect.Bottom, col.Rect.Right, col.Rect.Bottom);

                    x = x + table.MergeColumnList[i].Rect.Width;
                }

                // Frozen merge cells are redrawn at unshifted offsets over any scrolled cells. A
                // frozen entry with an empty Header gets only its bottom and right lines.
                x = this.Left;
                //绘制左侧冻结列
                for (int i = 0; i < startColumnIndex; i++)
                {
                    MergeColumn col = table.MergeColumnList[i];
                    col.Rect = new Rectangle(this.Left + dicColumnWidth[i], y, table.Columns[i].Width, table.MergeColumnHeight);
                    if (!string.IsNullOrEmpty(col.Header))
                    {
                        g.FillRectangle(BrushManager.Brush_235_235_235, col.Rect);
                        g.DrawString(col.Header, FontHelper.GetCurrentFont(true, true, false), brush, col.Rect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                        g.DrawLine(table.EmTableStyle.BorderPen, col.Rect.Left, col.Rect.Bottom, col.Rect.Right, col.Rect.Bottom);
                    }
                    g.DrawLine(PenManager.Pen_235_235_235, col.Rect.Left, col.Rect.Bottom, col.Rect.Right, col.Rect.Bottom);
                    g.DrawLine(table.EmTableStyle.BorderPen, col.Rect.Right, col.Rect.Top, col.Rect.Right, col.Rect.Bottom);
                    x = x + table.MergeColumnList[i].Rect.Width;
                }

                //右侧空白补填
                int index = table.MergeColumnList.Count;
                // Fills the merge row right of the last merge cell, up to the chart's right edge.
                if (index > 0 && table.MergeColumnList[index - 1].Rect.Right < Right)
                {
                    Rectangle temp = table.MergeColumnList[index - 1].Rect;
                    Rectangle rect = new Rectangle(temp.Right, temp.Top, Right - temp.Right, temp.Height);
                    g.FillRectangle(BrushManager.Brush_235_235_235, rect);
                }

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：绘制合并列--" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 设置固定列宽度
        /// </summary>
        private void IniFrozenColumnWidth()
        {
            // Fills dicColumnWidth for the frozen columns with running sums of widths. Example:
            // widths 40, 80 and 60 give offsets 0, 40 and 120. Later offsets are built on top of
            // these.
            for (int i = 0; i < startColumnIndex; i++)
            {
                if (i == 0)
                    dicColumnWidth[i] = 0;
                else
                    dicColumnWidth[i] = dicColumnWidth[i - 1] + table.Columns[i - 1].Width;
            }
        }

        /// <summary>
        /// 绘制列头
        /// </summary>
        /// <param name="col"></param>
        private void DrawColumnHeader(Graphics g, Rectangle rect, CyviRa col, int currentColIndex, bool isTransparent = false)
        {
            // Paints one header into rect in this order: background, hover separator, borders,
            // header check box, sort arrow, then the title with its parameter lines or on a single
            // line. isTransparent draws the floating copy used during a column drag. The method
            // also sets IsShowEllipsis and UnitString, which SetMovingStatus reads for tooltips.
            try
            {
                SolidBrush backSolidBrush = table.GetColBackSolidBrush(col);
                if (isTransparent)
                    backSolidBrush = table.EmTableStyle.ColumnHeaderTransparentBackground;
                if (backSolidBrush != null)
                {
                    g.FillRectangle(backSolidBrush, rect);
                    // While the header is hovered, a line marks the left edge of the menu box at
                    // its right. During a drag the line is drawn only on the floating copy.
                    if (col.IsMouseHover && !col.Frozen && table.AllowShowColMenu && !table.IsForbiddenColMenu)
                    {
                        int colMenuLeft = rect.Left + rect.Width - col.ColMenu.ClientRectangle.Width - 1;
                        if (isMoving && isMouseDown)
                        {
                            if (isTransparent)
                            {
                                g.DrawLine(PenManager.Pen_255_255_255, colMenuLeft, rect.Top, colMenuLeft, rect.Bottom);
                            }
                        }
                        else
                        {
                            g.DrawLine(col.Selected ? PenManager.Pen_160_160_160 : PenManager.Pen_255_255_255, colMenuLeft, rect.Top, colMenuLeft, rect.Bottom);
                        }
                    }
                }
                Pen borderPen = PenManager.Pen_235_235_235;
                // A selected column gets a darker top border when column selection is allowed.
                if (table.AllowSelectedColumn && col.Selected)
                    borderPen = PenManager.Pen_135_135_135;
                g.DrawLine(borderPen, rect.X, rect.Y, rect.X + rect.Width, rect.Y);
                // With IsHasFrozenLine, the right border of the last frozen column uses the bold
                // pen.
                if (table.IsHasFrozenLine)
                {
                    g.DrawLine(currentColIndex == startColumnIndex - 1 ? table.EmTableStyle.BoldBorderPen : table.EmTableStyle.BorderPen, rect.Right, rect.Y, rect.Right, rect.Bottom);
                }
                else
                {
                    g.DrawLine(table.EmTableStyle.BorderPen, rect.Right, rect.Y, rect.Right, rect.Bottom);
                }
                g.DrawLine(table.EmTableStyle.BorderPen, rect.X, rect.Bottom, rect.Right, rect.Bottom);
                SolidBrush fontBrush = table.EmTableStyle.ColumnHeaderFontBrush;
                if (col.Selected && table.AllowSelectedColumn && !col.Frozen)
                    fontBrush = table.EmTableStyle.ColumnHeaderSelectedFontBrush;

                // Keeps each scrolled column's menu index in step with its current position. The
                // floating copy skips this, so a drag does not change the index.
                if (!col.Frozen)
                {
                    if (table.AllowShowColMenu && !isTransparent)
                    {
                        col.ColMenu.ColumnIndex = currentColIndex;
                    }
                }

                #region 绘制勾选框
                // ControlRect is the band around the check image that SetCurrentColumn tests for
                // the check-all toggle. IsHalfChecked selects the partial image.
                if (col.ColumnType == ColumnMode.CheckBoxColumn && browserType != BrowserType.StockFilter)
                {
                    if (ImageIconManager.CheckBox_Image != null)
                    {
                        col.ControlRect = new Rectangle(rect.Left, rect.Y + (rect.Height - ImageIconManager.CheckBox_Image.Height) / 2 - 3, rect.Width, ImageIconManager.CheckBox_Image.Height + 6);
                        DrawCheckBox(g, rect, col.IsChecked, IsHalfChecked, col.IsMouseHover);
                    }
                }
                #endregion

                // 绘制排序样式
                bool isSort = false;
                // The arrow is centered at the header's top edge. A selected frozen column uses
                // the non-selected arrow image.
                if (col.IsSort && col.AllowUserSort)
                {
                    isSort = true;
                    Rectangle arrawRect = new Rectangle(rect.Left + (rect.Width - ImageIconManager.Up_Arrow_Image.Width) / 2, rect.Top - 2, ImageIconManager.Up_Arrow_Image.Width, ImageIconManager.Up_Arrow_Image.Height);
                    Image image = null;
                    if (col.IsAsc)
                    {
                        image = col.Selected ? ImageIconManager.Up_Arrow_Selected_Image : ImageIconManager.Up_Arrow_Image;
                        if (col.Frozen && col.Selected)
                            image = ImageIconManager.Up_Arrow_Image;
                    }
                    else
                    {
                        image = col.Selected ? ImageIconManager.Down_Arrow_Selected_Image : ImageIconManager.Down_Arrow_Image;
                        if (col.Frozen && col.Selected)
                            image = ImageIconManager.Down_Arrow_Image;
                    }
                    g.DrawImage(image, arrawRect);
                }
                bool isContainsCharacters = FontHelper.IsContainsCharacters(col.Header);
                Font currentFont = FontHelper.GetCurrentFont(false, isContainsCharacters);
                // Parameters show unless they are hidden, and always on multi headers.
                bool isShowParam = !table.IsHideParamter || table.IsMultiHeader;

                int paramHeaderHeight = DPIHelper.Instance.GetDPIValue(21);
                // 绘制标题
                if ((col.ShowParam && col.ParamContext != null && !col.IsCalculateIndicator) & isShowParam)
                {
                    // With parameter text, the title and the parameter lines are stacked from near
                    // the top of the header. Each line is a DPI-scaled 21 pixels tall, and
                    // consecutive lines overlap by 4 pixels.
                    if (col.ParamContext.Count > 0)
                    {
                        string header = col.Header;
                        string unit = "";
                        if (!table.IsShowParamName)
                        {
                            // When parameter names are hidden, the unit comes from the last entry
                            // containing "单位": the text after its first ']' is appended in
                            // parentheses. Example: "[单位]x" splits into "[单位" and "x", so the
                            // header becomes Name(x), and that entry is skipped when the lines are
                            // drawn.
                            for (int j = col.ParamContext.Count - 1; j >= 0; j--)
                            {
                                if (col.ParamContext[j].Contains("单位"))
                                {
                                    string[] array = col.ParamContext[j].Split(']');
                                    if (array.Length > 1)
                                        unit = array[1];
                                    break;
                                }
                            }
                            col.UnitString = string.IsNullOrEmpty(unit) ? "" : "(" + unit + ")";
                            header = header + col.UnitString;
                        }

                        int paramTop = rect.Y;
                        // A hidden unit line is left out of the height. Example: three 21-pixel
                        // lines need 63 pixels, so in an 84-pixel header the block starts 10
                        // pixels down. If the block does not fit, it starts 4 pixels down.
                        int paramCount = col.ParamContext.Count;
                        if (!table.IsShowParamName && !string.IsNullOrEmpty(unit))
                            paramCount--;
                        int paramHeight = paramCount * paramHeaderHeight;
                        int offset = paramHeight < rect.Height ? (rect.Height - paramHeight) / 2 : 4;
                        paramTop = paramTop + offset;
                        Rectangle paramRect = new Rectangle(rect.X + FontHelper.Padding, paramTop, col.Width - FontHelper.Padding, paramHeaderHeight);

                        FontHelper.Anthor anthor = table.IsMultiHeader ? FontHelper.Anthor.Left : FontHelper.Anthor.Center;

                        // textWidth ends up as the widest of the title and the parameter lines,
                        // and it decides IsShowEllipsis.
                        float textWidth = FontManager.CurrentFont.MeasureString(header, currentFont).Width;

                        // 绘制列头
                        g.DrawString(header, FontHelper.GetCurrentFont(true, false, false), fontBrush,
                            paramRect, FontHelper.GetStringFormat(anthor));

                        paramRect.Y = paramRect.Y + paramHeaderHeight - 4;
                        // Caps the number of drawn lines at one more than the whole 21-pixel lines
                        // TempColumnHeight holds. It is also capped at the number of entries,
                        // minus one when a unit entry is hidden.
                        int minRect = table.TempColumnHeight / paramHeaderHeight + 1;


                        if (table.IsShowParamName)
                        {
                            if (minRect > col.ParamContext.Count)
                                minRect = col.ParamContext.Count;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(unit))
                            {
                                if (minRect > col.ParamContext.Count - 1)
                                    minRect = col.ParamContext.Count - 1;
                            }
                            else
                            {
                                if (minRect > col.ParamContext.Count)
                                    minRect = col.ParamContext.Count;
                            }
                        }
                        paramRect = new Rectangle(paramRect.Left, paramRect.Top, paramRect.Width, paramHeaderHeight);

                        // Entries are read from index 1 on, so entry 0 is not drawn here. The unit
                        // entry is skipped when names are hidden.
                        for (int j = 0; j < minRect; j++)
                        {
                            int x = j + 1;
                            if (x >= col.ParamContext.Count)
                                break;
                            string content = col.ParamContext[j + 1];
                            if (content.Contains("单位") && !table.IsShowParamName)
                                continue;
                            string param = "";
                            if (!table.IsShowParamName)
                            {
                                // Without names, everything up to and including the first ']' is
                                // removed.
                                string[] arrary = content.Split(']');
                                param = content.Replace(arrary[0] + "]", "");
                            }
                            else
                            {
                                param = content;
                            }

                            isContainsCharacters = FontHelper.IsContainsCharacters(param);
                            float currentWidth = FontManager.CurrentFont.MeasureString(param, currentFont).Width;
                            if (textWidth < currentWidth)
                                textWidth = currentWidth;

                            // 绘制参数
                            g.DrawString(param, FontHelper.GetCurrentFont(false, isContainsCharacters), fontBrush,
                                paramRect, FontHelper.GetStringFormat(anthor));
                            paramRect.Y = paramRect.Y + paramRect.Height - 4;
                        }

                        // The widest line is compared against the text area minus padding on both
                        // sides.
                        col.IsShowEllipsis = textWidth > paramRect.Width - FontHelper.Padding * 2;

                        // 绘制扩展/收缩按钮
                        if (!col.IsHasExpandHideBtn)
                            return;
                        // The expand button is centered horizontally, 4 pixels above the bottom
                        // edge. ExpandColumnParamter tests the same band when it is clicked.
                        Rectangle btnRect = new Rectangle(rect.Left + (rect.Width - table.EmTableStyle.Col_Expand_Image.Width) / 2,
                            rect.Bottom - 4 - table.EmTableStyle.Col_Expand_Image.Height,
                            table.EmTableStyle.Col_Expand_Image.Width, table.EmTableStyle.Col_Expand_Image.Height);
                        Image image = col.Selected ? table.EmTableStyle.Col_Expand_Image : table.EmTableStyle.Col_Expand_Click_Image;

                        if (table.IsExpand)
                            image = col.Selected ? table.EmTableStyle.Col_NotExpand_Image : table.EmTableStyle.Col_Expand_Click_Image;
                        g.DrawImage(image, btnRect);
                    }
                    else
                    {
                        // A column that shows parameters but has no entries reserves 33 pixels at
                        // the right for the column menu and centers its title vertically.
                        if ((col.AllowUserFileter || col.AllowUserEditParam || col.AllowUserSort || col.AllowUserCollect) && !table.IsForbiddenColMenu)
                            rect.Width = rect.Width - 33;

                        int top = rect.Top + (rect.Height - paramHeaderHeight) / 2;
                        Rectangle paramRect = new Rectangle(rect.X + FontHelper.Padding, top, rect.Width - FontHelper.Padding, paramHeaderHeight);
                        col.IsShowEllipsis = FontManager.CurrentFont.MeasureString(col.Header, currentFont).Width - FontHelper.Padding * 2 > paramRect.Width;
                        g.DrawString(col.Header, FontHelper.GetCurrentFont(true, isContainsCharacters), fontBrush,
                            paramRect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                    }
                }
                else
                {
                    // Number, check box and frozen columns keep their full width. Other columns
                    // give up 33 pixels for the menu unless column menus are forbidden.
                    if ((col.ColumnType == ColumnMode.NumberColumn || col.ColumnType == ColumnMode.CheckBoxColumn))
                    {

                    }
                    else if (col.Frozen)
                    {

                    }
                    else if (!table.IsForbiddenColMenu)
                        rect.Width = rect.Width - 33;

                    int sortOffset = 0;
                    // A visible sort arrow pushes the title down 5 pixels.
                    if (ImageIconManager.Up_Arrow_Image != null & isSort)
                        sortOffset = 5;

                    int paramRectHeight = rect.Height - sortOffset;
                    int top = rect.Top + FontHelper.Padding - 4 + sortOffset;

                    Rectangle paramRect = new Rectangle(rect.X + FontHelper.Padding, top, rect.Width - FontHelper.Padding, paramRectHeight);

                    // A header button image swaps to its hover or pressed image, and the title
                    // rectangle is cut short at the button's left edge.
                    if (col.IsHasColumnHeaderButton)
                    {
                        if (col.Image != null)
                        {
                            rect.Width = rect.Width - col.Image.Width + padding + 1;

                            Image image = col.Image;
                            if (col.IsMouseHover)
                                image = col.HoverImage;
                            if (col.IsMouseDown)
                                image = col.ClickImage;

                            if (image != null)
                            {
                                Rectangle btnRect = new Rectangle(rect.Right - 10, rect.Top + (rect.Height - image.Height) / 2,
                                    image.Width, image.Height);
                                paramRect = new Rectangle(paramRect.Left, paramRect.Top, btnRect.Left - paramRect.Left, paramRect.Height);
                                g.DrawImage(image, btnRect);
                            }
                        }
                    }
                    // SetMovingStatus later reads IsShowEllipsis to show the full header as a
                    // tooltip.
                    col.IsShowEllipsis = FontManager.CurrentFont.MeasureString(col.Header, currentFont).Width - FontHelper.Padding * 2 > paramRect.Width;
                    g.DrawString(col.Header, FontHelper.GetCurrentFont(true, isContainsCharacters), fontBrush,
                        paramRect, FontHelper.GetStringFormat(col.IsCalculateIndicator ? FontHelper.Anthor.Center : FontHelper.Anthor.Left));
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("绘制列头：" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// 绘制合并列参数
        /// </summary>
        /// <param name="g"></param>
        /// <param name="paramList"></param>
        /// <param name="rect"></param>
        private void DrawParam(Graphics g, List<string> paramList, string header1, Rectangle rect, FontHelper.Anthor anthor = FontHelper.Anthor.Left)
        {
            // Merge-row version of the header parameter layout: the title with its unit, then the
            // entries from index 1 on. Each line is a DPI-scaled 21 pixels tall, with 4 pixels of
            // overlap. It only paints; no column state is changed.
            string header = header1;
            string unit = "";

            if (!table.IsShowParamName)
            {
                for (int j = paramList.Count - 1; j >= 0; j--)
                {
                    if (paramList[j].Contains("单位"))
                    {
                        string[] array = paramList[j].Split(']');
                        if (array.Length > 1)
                            unit = array[1];
                        break;
                    }
                }

                // An empty header gets no unit suffix.
                if (!string.IsNullOrEmpty(header))
                    header = header + (string.IsNullOrEmpty(unit) ? "" : "(" + unit + ")");
            }

            Font currentFontName = FontHelper.GetCurrentFont(false, true);
            int paramTop = rect.Y;
            int paramCount = paramList.Count;
            if (!table.IsShowParamName && !string.IsNullOrEmpty(unit))
                paramCount--;
            int paramHeaderHeight = DPIHelper.Instance.GetDPIValue(21);
            int paramHeight = paramCount * paramHeaderHeight;
            // Here the block is also centered when it fits exactly, with 1 extra pixel. Example:
            // two lines (42 pixels) in a 60-pixel cell start 10 pixels down.
            int offset = paramHeight <= rect.Height ? (rect.Height - paramHeight) / 2 + 1 : 4;
            paramTop = paramTop + offset;

            Rectangle paramRect = new Rectangle(rect.X + FontHelper.Padding, paramTop, rect.Width - FontHelper.Padding, paramHeaderHeight);

            float textWidth = FontManager.CurrentFont.MeasureString(header, currentFontName).Width;

            g.DrawString(header, FontHelper.GetCurrentFont(true, false, false), table.EmTableStyle.ColumnHeaderFontBrush,
                paramRect, FontHelper.GetStringFormat(anthor));

            paramRect.Y = paramRect.Y + paramHeaderHeight - 4;
            // Same line cap as in DrawColumnHeader.
            int minRect = table.TempColumnHeight / paramHeaderHeight + 1;


            if (table.IsShowParamName)
            {
                if (minRect > paramList.Count)
                    minRect = paramList.Count;
            }
            else
            {
                if (!string.IsNullOrEmpty(unit))
                {
                    if (minRect > paramList.Count - 1)
                        minRect = paramList.Count - 1;
                }
                else
                {
                    if (minRect > paramList.Count)
                        minRect = paramList.Count;
                }
            }
            paramRect = new Rectangle(paramRect.Left, paramRect.Top, paramRect.Width, paramHeaderHeight);

            for (int j = 0; j < minRect; j++)
            {
                int x = j + 1;
                if (x >= paramList.Count)
                    break;
                string content = paramList[x];
                if (content.Contains("单位") && !table.IsShowParamName)
                    continue;
                // Without names, only the text after the first ']' is kept, and only when the
                // entry contains a ']'.
                if (!table.IsShowParamName)
                {
                    string[] arrary = content.Split(']');
                    if (arrary.Length > 1)
                        content = arrary[1];
                }

                float currentWidth = FontManager.CurrentFont.MeasureString(content, currentFontName).Width;
                if (textWidth < currentWidth)
                    textWidth = currentWidth;

                g.DrawString(content, FontHelper.GetCurrentFont(false, true, false), table.EmTableStyle.ColumnHeaderFontBrush,
                    paramRect, FontHelper.GetStringFormat(anthor));
                paramRect.Y = paramRect.Y + paramRect.Height - 4;
            }
        }

        /// <summary>
        /// 绘制移动列
        /// </summary>
        private void DrawMovingColumn(Graphics g)
        {
            // Draws the dragged column floating at the pointer: its header in transparent style,
            // then its cells for the drawn row window. Everything is shifted by the grab offset,
            // so the column stays under the point where it was picked up.
            if (table.SelectedColumn == null || !table.AllowUserMovingColumn)
                return;

            // The selected column must still be in the table; -1 means it is gone and nothing is
            // drawn.
            int col = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);
            if (col == -1)
                return;

            Rectangle rectColumn = new Rectangle(movingPoint.X - xOffsetMouseDown + Left, this.Top, table.SelectedColumn.Width, ColumnHeaderHeight);
            g.DrawLine(table.EmTableStyle.BorderPen, rectColumn.X, rectColumn.Y, rectColumn.X + rectColumn.Width, rectColumn.Y);
            DrawColumnHeader(g, rectColumn, table.SelectedColumn, 0, true);
            // With the vertical bar visible, one row fewer is drawn.
            int endIndex = vScrollBar != null && vScrollBar.Visible ? lastRowIndex - 1 : lastRowIndex;
            for (int i = firstRowIndex; i < endIndex; i++)
            {
                int y = Top + table.RowHeight * i - vsMovingHeight + ColumnHeaderHeight;
                Rectangle rect = new Rectangle(movingPoint.X - xOffsetMouseDown + Left, y, table.SelectedColumn.Width, table.RowHeight);
                EllaDex cell = table.Rows[i].CellList[col];
                // The transparent background is chosen once per cell, alternating by row index,
                // and cached on the cell.
                if (cell.BackgroundTransparent == null)
                {
                    cell.BackgroundTransparent = i % 2 == 0 ? table.EmTableStyle.RowEvenTransparentBackground : table.EmTableStyle.RowOddTransparentBackground;
                }
                g.FillRectangle(cell.BackgroundTransparent, rect);
                g.DrawLine(table.EmTableStyle.BorderPen, rectColumn.X, rectColumn.Y, rectColumn.X, rectColumn.Y + rectColumn.Height);
                g.DrawLine(table.EmTableStyle.BorderPen, rectColumn.X, rectColumn.Y, rectColumn.X + rectColumn.Width, rectColumn.Y);
                g.DrawLine(table.EmTableStyle.BorderPen, rectColumn.X + rectColumn.Width, rectColumn.Y, rectColumn.X + rectColumn.Width, rectColumn.Y + rectColumn.Height);
                g.DrawLine(table.EmTableStyle.BorderPen, rectColumn.X, rectColumn.Y + rectColumn.Height, rectColumn.X + rectColumn.Width, rectColumn.Y + rectColumn.Height);
                DrawCell(g, rect, cell, table.SelectedColumn, table.SelectedColumn.DataType == DataType.PUREPERCENT ? FontHelper.Anthor.Center : FontHelper.Anthor.Right, table.EmTableStyle.RowTransparentFontBrush);
                g.DrawLine(table.EmTableStyle.BorderPen, rect.X, rect.Y, rect.X, rect.Y + rect.Height);
                g.DrawLine(table.EmTableStyle.BorderPen, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
            }

            // The column menu follows the right 28 pixels of the floating header.
            table.SelectedColumn.ColMenu.RefreshForeground(movingPoint.X - xOffsetMouseDown + Left + table.SelectedColumn.Width - 28);
        }

        /// <summary>
        /// 绘制复选框
        /// </summary>
        /// <param name="g"></param>
        private void DrawCheckBox(Graphics g, Rectangle rect, bool isChecked, bool isHalfChecked = false, bool isMouseHover = false)
        {
            // The image is centered in rect, shifted 1 pixel right. The half-checked image takes
            // precedence over checked and unchecked.
            int width = ImageIconManager.CheckBox_Image.Width;
            int height = ImageIconManager.CheckBox_Image.Height;
            Rectangle checkedRect = new Rectangle(rect.X + (rect.Width - width) / 2 + 1, rect.Y + (rect.Height - height) / 2, width, height);
            Image image;
            if (isChecked)
            {
                image = isMouseHover ? ImageIconManager.CheckBox_Checked_Image_Hover : ImageIconManager.CheckBox_Checked_Image;
            }
            else
            {
                image = isMouseHover ? ImageIconManager.CheckBox_Image_Hover : ImageIconManager.CheckBox_Image;
            }
            if (isHalfChecked)
                image = isMouseHover ? ImageIconManager.CheckBox_Half_Image_Hover : ImageIconManager.CheckBox_Half_Image;
            g.DrawImage(image, checkedRect);
        }

        /// <summary>
        /// 设置可见列下表位置
        /// </summary>
        public void SetVisibleColumnIndex()
        {
            // Rebuilds dicColumnWidth and sets firstColumnIndex and lastColumnIndex from
            // hsMovingWidth, so drawing knows which scrolled columns cross the visible width.
            try
            {
                if (!(table.Columns.Count > 0))
                    return;

                int cWidth = vScrollBar != null && vScrollBar.Visible ? Width - vScrollBar.Width : Width;
                // Starts from the full range; the loops below narrow it when the table is
                // scrolled.
                firstColumnIndex = startColumnIndex;
                lastColumnIndex = table.Columns.Count - 1;

                bool isInvalidate = false;
                // More keys than columns plus the edge key means columns were removed. The map is
                // then rebuilt from scratch, and at the end the offsets past the window are filled
                // too.
                if (dicColumnWidth.Count > table.Columns.Count + 1)
                {
                    dicColumnWidth.Clear();
                    isInvalidate = true;
                }

                IniFrozenColumnWidth();

                GetHsScrollBarStatus(cWidth);

                // Without overflow every offset is refreshed and the window stays the full range.
                if (!IsShowHsScrollBar)
                {
                    for (int i = startColumnIndex; i < table.Columns.Count; i++)
                    {
                        EditColWidth(i);
                    }
                    return;
                }

                int width = 0;
                int tmpMoving = hsMovingWidth;

                // Skips scrolled columns that lie entirely left of the offset. Example: scrolled
                // widths 100, 120 and 80 with offset 150. The first column ends at 100 < 150, so
                // the window starts at the next one with 50 pixels of it hidden (tmpMoving). The
                // second ends at 220, which stops the loop.
                if (hsMovingWidth > 0)
                {
                    for (int i = startColumnIndex; i < table.Columns.Count; i++)
                    {
                        CyviRa col = EditColWidth(i);
                        width += col.Width;
                        if (this.hsMovingWidth > width)
                        {
                            firstColumnIndex = i + 1;
                            tmpMoving = hsMovingWidth - width;
                        }
                        else
                            break;
                    }
                }

                // Grows the window while the widths from firstColumnIndex, minus the hidden part,
                // still fit in the width right of the frozen block. lastColumnIndex is set one
                // past each fitting column so the partly shown column is included. Example: 450
                // pixels free, tmpMoving 50, widths 120, 80, 200 and 150. The sums 70, 150 and 350
                // fit, 500 does not, so the window ends three columns after its start.
                int tempWidth = 0;
                for (int i = firstColumnIndex; i < table.Columns.Count; i++)
                {
                    CyviRa col = EditColWidth(i);
                    tempWidth += col.Width;
                    int lWidth = 0;
                    // lWidth is the frozen block's width, that is, the right edge of the last
                    // frozen column.
                    if (startColumnIndex > 0)
                        lWidth = dicColumnWidth.Count <= 0 ? 0 : dicColumnWidth[startColumnIndex - 1] + table.Columns[startColumnIndex - 1].Width;

                    if (cWidth - lWidth >= tempWidth - tmpMoving)
                    {
                        lastColumnIndex = i + 1 >= table.Columns.Count ? table.Columns.Count - 1 : i + 1;
                    }
                    else
                        break;
                }

                if (isInvalidate)
                {
                    for (int i = lastColumnIndex; i < table.Columns.Count; i++)
                    {
                        EditColWidth(i);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心:" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets offset i to offset i - 1 plus the previous column's width, so callers must fill
        /// offsets in ascending order. Returns the column at index i.
        /// </summary>
        private CyviRa EditColWidth(int i)
        {
            CyviRa col = table.Columns[i];
            if (i > 0)
                dicColumnWidth[i] = dicColumnWidth[i - 1] + table.Columns[i - 1].Width;
            else
                dicColumnWidth[0] = 0;
            return col;
        }

        /// <summary>
        /// Sets IsShowHsScrollBar once the running total of all column widths, frozen ones
        /// included, reaches tempWidth, and clears it while the total stays below. With no columns
        /// the flag keeps its previous value.
        /// </summary>
        private void GetHsScrollBarStatus(int tempWidth)
        {
            int width = 0;
            foreach (CyviRa col in table.Columns)
            {
                width = width + col.Width;
                if (width >= tempWidth)
                {
                    IsShowHsScrollBar = true;
                    break;
                }
                IsShowHsScrollBar = false;
            }
        }

        /// <summary>
        /// 绘制某一列
        /// </summary>
        /// <param name="j"></param>
        /// <param name="currentRectLeft"></param>
        private void DrawRowCell(Graphics g, int j, int currentRectLeft)
        {
            // Paints column j for each row in the drawn window at x = currentRectLeft. It stores
            // each cell's TextRect for later hit tests and picks backgrounds, borders and button
            // images by selection and hover state.
            try
            {
                CyviRa col = table.Columns[j];
                bool isCol1 = col.IsHasSequence;
                bool is7 = col.IsHasBlockPort;
                // currentRowCount starts at the visible-row count VisibleRowIndex left; only tree
                // tables use it.
                int currentRowCount = visibleRowCount;
                for (int i = firstRowIndex; i < lastRowIndex; i++)
                {
                    Rectangle rect1 = new Rectangle();
                    if (i >= table.Rows.Count)
                        break;
                    if (!table.Rows[i].Visible)
                        continue;
                    // Rows start just below the header (and the merge row), moved up by the
                    // vertical offset.
                    int y = Top - vsMovingHeight + ColumnHeaderHeight;
                    if (table.IsMultiHeader)
                        y += table.MergeColumnHeight;
                    // With a tree column, hidden rows take no space, so y counts only drawn rows,
                    // starting from visibleRowCount. Without one, y follows the row index
                    // directly. Example: row 10 with RowHeight 24 and offset 120 lands 120 pixels
                    // below the header.
                    if (isHasTreeColumn)
                    {
                        y = y + table.RowHeight * currentRowCount;
                        currentRowCount++;
                    }
                    else
                    {
                        y = y + table.RowHeight * i;
                    }

                    EllaDex cell;
                    int cellListCount = table.Rows[i].CellList.Count;
                    if (j < cellListCount)
                        cell = table.Rows[i].CellList[j];
                    else
                    {
                        System.Threading.Thread.Sleep(1);
                        cell = table.Rows[i].CellList[j];
                    }
                    Rectangle rect = new Rectangle(currentRectLeft, y, col.Width, table.RowHeight);

                    // SetCurrentRow, SetCurrentCell, OnMouseDown and the button handlers test
                    // against TextRect, so it always reflects the last paint.
                    cell.TextRect = rect;

                    // Selected rows get the selection brush only when IsShowSelectedRow is on.
                    // Other rows alternate the even and odd brushes when IsDistinguishOddRow is
                    // set.
                    bool isSelectedRow = isShowSelectedRow && table.Rows[i].Selected;
                    if (isSelectedRow)
                        cell.BackgroundBursh = isAction ? table.EmTableStyle.LostActionBackground : table.EmTableStyle.RowSelectedBackground;
                    else
                    {
                        if (!table.IsDistinguishOddRow)
                            cell.BackgroundBursh = table.EmTableStyle.RowBackground;
                        else
                            cell.BackgroundBursh = i % 2 == 0 ? table.EmTableStyle.RowEvenBackground : table.EmTableStyle.RowOddBackground;
                    }
                    // A leading number column uses the row header brushes instead of the cell
                    // background.
                    if (j == 0 && table.Columns[0].ColumnType == ColumnMode.NumberColumn)
                    {
                        Brush background = isSelectedRow ? table.EmTableStyle.RowHeaderSelectedBackground : table.EmTableStyle.RowHeaderBackground;
                        if (background != null)
                            g.FillRectangle(background, rect);
                    }
                    else if (cell.BackgroundBursh != null)
                        g.FillRectangle(cell.BackgroundBursh, rect);
                    if (col.Visible)
                    {
                        // rect1 is the inset rectangle for the dashed border around the selected
                        // cell. It stays empty for every other cell.
                        if (table.SelectedColumn == col && table.SelectedRow == table.Rows[i] && !col.Frozen)
                        {
                            rect1 = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
                        }
                        // Percent values are centered and other values right-aligned; data-filter
                        // tables align everything left.
                        FontHelper.Anthor anthor = col.DataType == DataType.PUREPERCENT ? FontHelper.Anthor.Center : FontHelper.Anthor.Right;

                        if (table.IsDataFilter)
                            anthor = FontHelper.Anthor.Left;

                        if (table.IsDrawCellBorder)
                        {
                            //绘制右侧竖线
                            if (table.IsHasFrozenLine)
                            {
                                g.DrawLine(j == startColumnIndex - 1 ? table.EmTableStyle.BoldBorderPen : table.EmTableStyle.BorderPen, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                            }
                            else
                            {
                                g.DrawLine(table.EmTableStyle.BorderPen, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                            }

                            //绘制底部横线
                            if (i == lastRowIndex - 1)
                                g.DrawLine(table.EmTableStyle.BorderPen, rect.X, rect.Bottom, rect.X + rect.Width, rect.Bottom);
                            else
                                g.DrawLine(PenManager.Pen_235_235_235, rect.X, rect.Bottom, rect.X + rect.Width, rect.Bottom);
                        }

                        SolidBrush fontBrush = isSelectedRow && isAction ? table.EmTableStyle.RowSelectedFontBrush : table.EmTableStyle.RowFontBrush;
                        // A button cell shows its click image while pressed and its hover image
                        // while hovered. On a selected row both cases use the selected image.
                        if (col.ColumnType == ColumnMode.ButtonColumn)
                        {
                            cell.IsParamterCell = col.IsParamterCol;
                            if (cell.IsMouseClickEdit)
                                cell.ButtonImage = isSelectedRow ? col.SelectedImage : col.ClickImage;
                            else
                                if (cell.IsMouseHoverEdit)
                                cell.ButtonImage = isSelectedRow ? col.SelectedImage : col.HoverImage;
                            else
                                cell.ButtonImage = col.Image;
                        }

                        // A sequence cell shows its state image when IsShowSequence is set.
                        // Otherwise hover, click and press each override the previous choice, so
                        // the last true state wins.
                        cell.IsHasSequence = isCol1;
                        if (isCol1)
                        {
                            if (cell.IsShowSequence)
                                cell.ButtonImage = isSelectedRow ? ImageIconManager.Se_Click_Image : ImageIconManager.Seq_Selected_Click_Image;
                            else
                            {
                                if (cell.IsMouseHoverEdit)
                                    cell.ButtonImage = isSelectedRow ? ImageIconManager.Seq_Selected_Normal_Image : ImageIconManager.Se_Normal_Image;
                                if (cell.IsMouseClickEdit)
                                    cell.ButtonImage = isSelectedRow ? ImageIconManager.Seq_Selected_Hover_Image : ImageIconManager.Se_Hover_Image;
                                if (cell.IsMouseDown)
                                    cell.ButtonImage = isSelectedRow ? ImageIconManager.Seq_Selected_Click_Image : ImageIconManager.Se_Click_Image;
                            }
                        }

                        // Block-port cells follow the same state order as sequence cells, using
                        // port images.
                        cell.IsHasBlockPort = is7;
                        if (is7)
                        {
                            if (cell.IsShowBlockPort)
                                cell.ButtonImage = isSelectedRow ? ImageIconManager.Port_Click_Image : ImageIconManager.Port_Selected_Click_Image;
                            else
                            {
                                if (cell.IsMouseHoverEdit)
                                    cell.ButtonImage = isSelectedRow ? ImageIconManager.Port_Selected_Normal_Image : ImageIconManager.Port_Normal_Image;
                                if (cell.IsMouseClickEdit)
                                    cell.ButtonImage = isSelectedRow ? ImageIconManager.Port_Selected_Hover_Image : ImageIconManager.Port_Hover_Image;
                                if (cell.IsMouseDown)
                                    cell.ButtonImage = isSelectedRow ? ImageIconManager.Port_Selected_Click_Image : ImageIconManager.Port_Click_Image;
                            }
                        }
                        DrawCell(g, rect, cell, table.Columns[j], anthor, fontBrush, isSelectedRow, col.IsExtraData);
                    }

                    if (cell != null && cell.IsSelected && table.IsDrawCellBorder)
                        DrawSelectedCell(g, rect1);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("DrawRow:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 绘制单元格
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        /// <param name="cell"></param>
        /// <param name="col"></param>
        private void DrawCell(Graphics g, Rectangle rect, EllaDex cell, CyviRa col, FontHelper.Anthor anthor, SolidBrush fontBrush, bool isSelectedRow = false, bool isColExtraData = false)
        {
            try
            {
                bool isContainsCharacters = false;
                // Date columns are treated as plain text, so they always get the regular font and
                // offset.
                if (col.DataType == DataType.LONGDATE || col.DataType == DataType.SHORTDATE)
                    isContainsCharacters = false;
                else
                    isContainsCharacters = FontHelper.IsContainsCharacters(cell.CellValue);

                // Text with wide characters moves down by Padding - 3. Right-aligned text moves 3
                // pixels left and gains 1 pixel of width; other alignments move 2 pixels right and
                // lose 2 pixels of width.
                int top = isContainsCharacters ? rect.Top + FontHelper.Padding - 3 : rect.Top;
                int textLeft = anthor == FontHelper.Anthor.Right ? rect.Left - 3 : rect.Left + 2;
                int textWidth = anthor == FontHelper.Anthor.Right ? rect.Width + 1 : rect.Width - 2;
                Rectangle cellTextRect = new Rectangle(textLeft, top, textWidth, rect.Height);
                Font cellFont = FontHelper.GetCurrentFont(false, isContainsCharacters);
                switch (col.ColumnType)
                {
                    case ColumnMode.NumberColumn:
                        g.DrawString(cell.CellValue, cellFont, fontBrush, rect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                        break;
                    case ColumnMode.TextColumn:
                    case ColumnMode.ComboxColumn:
                    case ColumnMode.TextBoxColumn:
                        // A combo cell on the selected row is framed and shows a drop button at
                        // its right. Unit cells show the button only when they have a unit.
                        if (isSelectedRow && col.ColumnType == ColumnMode.ComboxColumn)
                        {
                            g.DrawRectangle(PenManager.Pen_114_114_114, new Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 2, rect.Height - 2));
                            Rectangle btnRect = new Rectangle(rect.Right - 15, rect.Top + (rect.Height - ImageIconManager.Combox_Normal_Image.Height) / 2,
                                ImageIconManager.Combox_Normal_Image.Width, ImageIconManager.Combox_Normal_Image.Height);

                            if (cell.IsUnitCell)
                            {
                                if (cell.IsHasUnit)
                                {
                                    g.DrawImage(cell.IsMouseDown ? ImageIconManager.Combox_Click_Image : ImageIconManager.Combox_Normal_Image, btnRect);
                                }
                            }
                            else
                            {
                                g.DrawImage(cell.IsMouseDown ? ImageIconManager.Combox_Click_Image : ImageIconManager.Combox_Normal_Image, btnRect);
                            }
                        }
                        string cellString = cell.CellValue;
                        if (table.IsDataFilter)
                        {
                            g.DrawString(cellString, cellFont, fontBrush,
                            cellTextRect, FontHelper.GetStringFormat(anthor));
                        }
                        else
                        {
                            // Sequence cells reserve a 24-pixel arrow area (ArrawRect) at the
                            // left. While its image shows, the text starts 10 pixels before the
                            // right edge of that area.
                            if (cell.IsHasSequence)
                            {
                                cell.ArrawRect = new Rectangle(rect.Left, rect.Top, 24, rect.Height);
                                if (cell.ButtonImage != null && (cell.IsMouseHoverEdit || cell.IsMouseClickEdit || cell.IsShowSequence))
                                {
                                    cellTextRect = new Rectangle(cell.ArrawRect.Right - 10, cellTextRect.Top, cellTextRect.Right - cell.ArrawRect.Right + 10, cellTextRect.Height);
                                    Rectangle btnRect = new Rectangle(rect.Left + (cell.ArrawRect.Width - cell.ButtonImage.Width) / 2, rect.Top + (rect.Height - cell.ButtonImage.Height) / 2,
                                        cell.ButtonImage.Width, cell.ButtonImage.Height);
                                    g.DrawImage(cell.ButtonImage, btnRect);
                                }
                            }
                            // Extra-data columns show "--" for empty values when
                            // IsHasNullDefaultValue is set.
                            if (isColExtraData)
                                cellString = string.IsNullOrEmpty(cell.CellValue) && table.IsHasNullDefaultValue ? "--" : cell.CellValue;
                            else
                                cellString = cell.CellValue;

                            SizeF stringSize = FontManager.CurrentFont.MeasureString(cellString, cellFont);
                            // IsShowEllipsis is set when the measured text is wider or taller than
                            // the text area. SetMovingStatus then shows the full value as a
                            // tooltip.
                            cell.IsShowEllipsis = stringSize.Width > cellTextRect.Width || stringSize.Height > cellTextRect.Height;
                            g.DrawString(cellString, FontHelper.GetCurrentFont(false, isContainsCharacters), fontBrush,
                             cellTextRect, FontHelper.GetStringFormat(anthor));
                        }
                        // Block-port cells put their button at the right, centered in a 24-pixel
                        // slot. PortRect is kept for hover and click tests.
                        if (cell.IsHasBlockPort)
                        {
                            cell.ArrawRect = new Rectangle(rect.Left, rect.Top, 24, rect.Height);
                            if (cell.ButtonImage != null && (cell.IsMouseHoverEdit || cell.IsMouseClickEdit || cell.IsShowBlockPort))
                            {
                                cellTextRect = new Rectangle(cell.ArrawRect.Right - 10, cellTextRect.Top, cellTextRect.Right - cell.ArrawRect.Right + 10, cellTextRect.Height);
                                Rectangle btnRect = new Rectangle(rect.Right - cell.ButtonImage.Width - (cell.ArrawRect.Width - cell.ButtonImage.Width) / 2, rect.Top + (rect.Height - cell.ButtonImage.Height) / 2,
                                    cell.ButtonImage.Width, cell.ButtonImage.Height);
                                cell.PortRect = btnRect;
                                g.DrawImage(cell.ButtonImage, btnRect);
                            }
                        }

                        break;
                    case ColumnMode.ButtonColumn:
                        if (cell.ButtonImage != null)
                        {
                            // CheckboxRect holds the button image area, 4 pixels from the right
                            // edge. BtnClickEvent raises EditClickEvent only for presses inside
                            // it.
                            Rectangle btnRect = new Rectangle(rect.Right - cell.ButtonImage.Width - 4, rect.Top + (rect.Height - cell.ButtonImage.Height) / 2 + 1,
                                cell.ButtonImage.Width, cell.ButtonImage.Height);
                            cell.CheckboxRect = btnRect;

                            // In StockFilter tables, a parameter cell shows its button only when
                            // the cell has a parameter.
                            if (browserType == BrowserType.StockFilter)
                            {
                                if (cell.IsParamterCell)
                                {
                                    if (cell.IsHasParamter)
                                    {
                                        g.DrawImage(cell.ButtonImage, btnRect);
                                    }
                                }
                                else
                                    g.DrawImage(cell.ButtonImage, btnRect);
                            }
                            else
                                g.DrawImage(cell.ButtonImage, btnRect);
                        }
                        if (!string.IsNullOrEmpty(cell.CellValue))
                        {
                            cellString = string.IsNullOrEmpty(cell.CellValue) && table.IsHasNullDefaultValue ? "--" : cell.CellValue;
                            g.DrawString(cellString, cellFont, fontBrush,
                                cellTextRect, FontHelper.GetStringFormat(anthor));
                        }
                        break;
                    case ColumnMode.CheckBoxColumn:
                        DrawCheckBox(g, rect, cell.IsChecked, false, cell.IsMouseHover);
                        break;
                    case ColumnMode.BlockTreeColumn:
                        // Block tree text is indented one arrow width per Level; example: level 2
                        // with a 12-pixel arrow starts the text 24 pixels in. Parent rows draw an
                        // expand or collapse arrow at the left and can use a bold font.
                        int treeImageWidth = ImageIconManager.Tree_Expand_Image.Width;
                        int treeImageHeight = ImageIconManager.Tree_Expand_Image.Height;
                        if (cell.IsHasChild)
                        {
                            Rectangle arrawRect = new Rectangle(rect.X, rect.Y + (rect.Height - treeImageHeight) / 2, treeImageWidth, treeImageHeight);
                            if (isSelectedRow)
                                g.DrawImage(cell.IsExpand ? ImageIconManager.Tree_ExpandHot_Image : ImageIconManager.Tree_CollapseHot_Image, arrawRect);
                            else
                                g.DrawImage(cell.IsExpand ? ImageIconManager.Tree_Expand_Image : ImageIconManager.Tree_Collapse_Image, arrawRect);

                            cell.ArrawRect = arrawRect;
                        }
                        string blockCellString = cell.CellValue;
                        int rectLeft = rect.X + treeImageWidth * cell.Level;
                        int rectWidth = rect.Width - treeImageWidth * cell.Level;
                        bool isBold = cell.IsHasChild && table.IsBlockTreeColumnBold;
                        Font currentFont = FontHelper.GetCurrentFont(isBold, isContainsCharacters);
                        Rectangle blockRect = new Rectangle(rectLeft, cellTextRect.Top, rectWidth, cellTextRect.Height);
                        g.DrawString(blockCellString, currentFont, fontBrush,
                                blockRect, FontHelper.GetStringFormat(table.BlockTreeColumnFontAnthor));
                        break;
                    case ColumnMode.TreeColumn:
                        if (table.EmTableStyle.Tree_Expand_Image != null)
                        {
                            bool isHasChild = cell.IsHasChild;
                            bool isExpand = cell.IsExpand;
                            // Tree cells indent the arrow by Level - 1 arrow widths, or center it
                            // when the cell has no text. ArrawRect is stored only for parents, and
                            // SetTreeColumnStatus tests it to toggle them.
                            int level = cell.Level - 1;
                            int imageWidth = table.EmTableStyle.Tree_Expand_Image.Width;
                            int imageHeight = table.EmTableStyle.Tree_Expand_Image.Height;

                            int arrawLeft = rect.X + imageWidth * level;
                            if (string.IsNullOrEmpty(cell.CellValue))
                                arrawLeft = rect.X + (rect.Width - imageWidth) / 2;

                            Rectangle arrawRect = new Rectangle(arrawLeft, rect.Y + (rect.Height - imageHeight) / 2, imageWidth, imageHeight);

                            if (isHasChild)
                            {
                                cell.ArrawRect = arrawRect;
                                Image arrawImage = isExpand ? table.EmTableStyle.Tree_Expand_Hover_Image : table.EmTableStyle.Tree_Collapse_Hover_Image;
                                if (isSelectedRow)
                                {
                                    if (arrawImage != null)
                                        g.DrawImage(arrawImage, arrawRect);
                                }
                                else
                                {
                                    arrawImage = isExpand ? table.EmTableStyle.Tree_Expand_Image : table.EmTableStyle.Tree_Collapse_Image;
                                    if (arrawImage != null)
                                        g.DrawImage(arrawImage, arrawRect);
                                }
                            }

                            int treecolumnCheckboxLeft = arrawRect.Right;
                            int checkboxLeft = treecolumnCheckboxLeft;
                            // Leaves always get a check box, parents only when IsShowMiddleCheck
                            // is set. The text starts after the box, or right after the arrow slot
                            // when there is no box.
                            if (col.ShowCheckedBox && table.EmTableStyle.CheckBoxImage != null)
                            {
                                if ((isHasChild && IsShowMiddleCheck) || !isHasChild)
                                {
                                    Rectangle checkboxRect = new Rectangle(treecolumnCheckboxLeft, rect.Top, table.EmTableStyle.CheckBoxImage.Width, rect.Height);
                                    cell.CheckboxRect = checkboxRect;
                                    checkboxLeft = checkboxRect.Right;
                                    DrawCheckBox(g, checkboxRect, cell.IsChecked, cell.IsHalfCheck);
                                }
                            }

                            int width = rect.Right - checkboxLeft;
                            Rectangle textRect = new Rectangle(checkboxLeft, top, width, rect.Height);

                            // A port button, when shown, takes its width from the right of the
                            // text area.
                            if (cell.IsHasBlockPort)
                            {
                                if (cell.ButtonImage != null && (cell.IsMouseHoverEdit || cell.IsMouseClickEdit || cell.IsShowBlockPort))
                                {
                                    Rectangle rect1 = new Rectangle(rect.Right - cell.ButtonImage.Width - 4, rect.Top + (rect.Height - cell.ButtonImage.Height) / 2,
                                        cell.ButtonImage.Width, cell.ButtonImage.Height);
                                    cell.PortRect = rect1;
                                    g.DrawImage(cell.ButtonImage, rect1);
                                    textRect = new Rectangle(checkboxLeft, textRect.Top, textRect.Width - rect1.Width, rect.Height);
                                }
                            }


                            if (!string.IsNullOrEmpty(cell.CellValue))
                                g.DrawString(cell.CellValue, cellFont, fontBrush,
                                    textRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
                        }

                        break;
                    case ColumnMode.MoreButtonColumn:
                        // The edit image sits left of the center and the delete image right of it,
                        // each replaced by its pressed or hovered image. BtnClickEvent splits
                        // clicks at the center minus 4 pixels to match.
                        Image editImage = isSelectedRow ? ImageIconManager.Tree_Edit_Nomal_Image : ImageIconManager.Tree_Edit_Focus_Image;
                        if (cell.IsMouseClickEdit)
                            editImage = ImageIconManager.Tree_Edit_Clicked_Image;
                        if (cell.IsMouseHoverEdit)
                            editImage = ImageIconManager.Tree_Edit_Focus_Image;

                        Rectangle editRect = new Rectangle(rect.Left + rect.Width / 2 - editImage.Width - 4, rect.Top + (rect.Height - editImage.Height) / 2,
                            editImage.Width, editImage.Height);

                        g.DrawImage(editImage, editRect);

                        Image deleteImage = isSelectedRow ? ImageIconManager.Tree_Delete_Nomal_Image : ImageIconManager.Tree_Delete_Focus_Image;
                        if (cell.IsMouseClickDelete)
                            deleteImage = ImageIconManager.Tree_Delete_Clicked_Image;
                        if (cell.IsMouseHoveDelte)
                            deleteImage = ImageIconManager.Tree_Delete_Focus_Image;

                        Rectangle deleteRect = new Rectangle(rect.Left + rect.Width / 2 + 6, rect.Top + (rect.Height - deleteImage.Height) / 2,
                            deleteImage.Width, deleteImage.Height);

                        g.DrawImage(deleteImage, deleteRect);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("绘制单元格：" + ex);
            }
        }

        /// <summary>
        /// 绘制选中行
        /// </summary>
        /// <param name="g"></param>
        private void DrawSelectedCell(Graphics g, Rectangle rect)
        {
            // The dashed outline uses a dash of 1 and a gap of 0.2 times the pen width.
            Pen blackDashPen = new Pen(BrushManager.Brush_84_30_1);
            float[] parrent = { 1, 0.2f };
            blackDashPen.DashPattern = parrent;
            g.DrawRectangle(blackDashPen, rect);
        }


        /// <summary>
        /// 计算可见行
        /// </summary>
        private void VisibleRowIndex()
        {
            // Sets firstRowIndex, lastRowIndex and, for tree tables, visibleRowCount. It works
            // from vsMovingHeight and the height below the header, minus the horizontal bar when
            // shown.
            int cHeight = hScrollBar != null && hScrollBar.Visible ? Height - hScrollBar.Height : Height;

            int rowHeight = cHeight - ColumnHeaderHeight;

            bool isContainsCol = false;
            // Tree tables contain hidden collapsed rows, so they need the slower walk that counts
            // only visible rows.
            foreach (CyviRa col in table.Columns)
            {
                if (col.ColumnType != ColumnMode.TreeColumn && col.ColumnType != ColumnMode.BlockTreeColumn)
                    continue;
                isContainsCol = true;
                break;
            }

            visibleRowCount = 0;
            firstRowIndex = 0;
            lastRowIndex = table.Rows.Count;

            // With no rows the window stays 0 to 0.
            if (!(table.Rows.Count > 0))
                return;

            if (isContainsCol)
            {
                // firstVisibleCount rows are scrolled off. The walk stops at the row where the
                // visible count reaches that number and starts drawing there, leaving
                // visibleRowCount at that count for DrawRowCell.
                if (vsMovingHeight > 0)
                {
                    int firstVisibleCount = vsMovingHeight / table.RowHeight;

                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        GarmeRia row = table.Rows[i];
                        if (!row.Visible)
                            continue;
                        visibleRowCount = visibleRowCount + 1;
                        if (visibleRowCount != firstVisibleCount)
                            continue;
                        firstRowIndex = visibleRowCount > i ? visibleRowCount : i;
                        break;
                    }
                }
                // lastRowIndex moves past each visible row while the summed height still fits the
                // area, so it ends one past the last row that fits.
                int sumHeight = 0;

                for (int i = firstRowIndex; i < table.Rows.Count; i++)
                {
                    GarmeRia row = table.Rows[i];
                    if (!row.Visible)
                        continue;
                    sumHeight = sumHeight + table.RowHeight;
                    if (sumHeight > rowHeight)
                    {
                        break;
                    }
                    else
                    {
                        lastRowIndex = i + 1;
                    }
                }
            }
            else
            {
                // Flat tables map pixels to rows directly and add one partly shown row. Example:
                // offset 120, RowHeight 24 and 300 pixels of area give first 5 and last 5 + 12 + 1
                // = 18, which is then capped at the row count.
                if (vsMovingHeight > 0)
                    firstRowIndex = vsMovingHeight / table.RowHeight;
                if (table.Rows.Count > 0)
                {
                    lastRowIndex = firstRowIndex + (rowHeight / table.RowHeight) + 1;
                }
            }

            if (!(lastRowIndex < table.Rows.Count))
            {
                lastRowIndex = table.Rows.Count;
            }
        }

        /// <summary>
        /// 定位当前列
        /// </summary>
        /// <param name="point"></param>
        private int SetCurrentColumn(Point point)
        {
            // Hit-tests a press against the headers and returns the index of the column whose
            // header contains the point, or -1. Along the way it sets the selected column, arms a
            // drag mode, toggles the header check box, starts sorts and sets the cursor. Frozen
            // and scrolled columns are tested in separate loops, chosen by the frozen block's
            // right edge.
            int selectedColIndex = -1;
            isCheckColMouseDown = false;

            // 当前鼠标正在选中单元格或拖动列时退出
            if (isMouseDown && isMoving)
                return selectedColIndex;

            try
            {
                isCheckColMouseDown = false;
                // If there are too few columns for the frozen count, the selected column is
                // cleared.
                if (!(table.Columns.Count > startColumnIndex - 1))
                    table.SelectedColumn = null;

                // labHeight is the y of the header bottom; points above it are on the header.
                int labHeight = Top + ColumnHeaderHeight;
                if (table.IsMultiHeader)
                    labHeight += table.MergeColumnHeight;

                if (dicColumnWidth.Count == 0)
                    return selectedColIndex;
                if (dicColumnWidth.ContainsKey(startColumnIndex) && point.X < dicColumnWidth[startColumnIndex] + Left)
                {
                    // 定位冻结列
                    for (int i = 0; i < startColumnIndex; i++)
                    {
                        CyviRa col = table.Columns[i];

                        // A press within 3 pixels of the header bottom starts a header-height
                        // drag: isMovingRow is set and the cursor becomes SizeNS. This does not
                        // happen when parameters are hidden or when the maximum height is the
                        // 63-pixel minimum.
                        if (point.Y < labHeight + 3 && point.Y > labHeight - 3)
                        {
                            if (table.IsHideParamter)
                                return selectedColIndex;
                            if (table.MovingColumnMaxHeight <= 63)
                                return selectedColIndex;
                            ParentControl.Cursor = Cursors.SizeNS;
                            isMovingRow = true;
                            return selectedColIndex;
                        }

                        // SetCurrentConditions also updates the column's pressed state before
                        // deciding whether to skip it.
                        if (SetCurrentConditions(i, point))
                            continue;
                        if (point.X > col.HeaderRect.Left && point.X < col.HeaderRect.Right)
                        {
                            selectedColIndex = i;
                            // Grab offsets used to draw the floating column while dragging.
                            // movingPoint.Y already includes the vertical offset.
                            xOffsetMouseDown = point.X - col.HeaderRect.Left;
                            yOffsetMousedonw = movingPoint.Y - Top;
                            if (col.Frozen)
                            {
                                // In a frozen check box column, a press on the header's check band
                                // toggles all rows through CheckedState and clears the half state.
                                // A press elsewhere on that header sorts by check state when not
                                // all rows are checked. isCheckColMouseDown also tells
                                // SetCurrentRow to toggle the pressed row's box.
                                if (col.ColumnType == ColumnMode.CheckBoxColumn)
                                {
                                    isCheckColMouseDown = true;
                                    if (point.Y < labHeight && browserType != BrowserType.StockFilter)
                                    {
                                        if (col.ControlRect.Contains(point))
                                        {
                                            bool isChecked = col.IsChecked;
                                            col.IsChecked = !isChecked;
                                            IsHalfChecked = false;
                                            CheckedState(col.IsChecked);
                                        }
                                        else
                                        {
                                            // 定位到全选列则进行排序
                                            if (table.SelectedColumn != null && !col.IsChecked)
                                                CheckBoxColumnSort(i);
                                        }
                                    }

                                }
                                // Presses on other frozen headers sort by that column, except in
                                // the header's right 5 pixels, which belong to width resizing.
                                if (point.Y <= labHeight && col.ColumnType != ColumnMode.ButtonColumn && col.ColumnType != ColumnMode.NumberColumn && !isCheckColMouseDown)
                                {
                                    if (point.X < col.HeaderRect.Right - 5)
                                        IndicatorSort(col);
                                }
                            }
                        }
                        // 调整列宽和高度
                        if (point.Y > labHeight)
                        {
                            transerColumnMode = TransferColumnMode.None;
                            return selectedColIndex;
                        }
                        // On the header, a press at a column edge arms width resizing.
                        ChangeColWidth(point, col, i);

                        break;
                    }
                }
                else
                {
                    for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                    {
                        CyviRa col = table.Columns[i];
                        if (point.Y < labHeight + 3 && point.Y > labHeight - 3)
                        {
                            if (table.IsHideParamter)
                                return selectedColIndex;
                            if (table.MovingColumnMaxHeight <= 63)
                                return selectedColIndex;

                            ParentControl.Cursor = Cursors.SizeNS;

                            isMovingRow = true;
                            return selectedColIndex;
                        }

                        if (SetCurrentConditions(i, point))
                            continue;
                        if (point.X > col.HeaderRect.Left && point.X < col.HeaderRect.Right)
                        {
                            selectedColIndex = i;
                            xOffsetMouseDown = point.X - col.HeaderRect.Left;
                            yOffsetMousedonw = movingPoint.Y - this.Top;
                            // A scrolled column becomes the selected column, and its menu, if
                            // shown, is marked selected.
                            if (!col.Frozen)
                            {
                                table.SelectedColumn = col;
                                if (table.SelectedColumn.ColMenu.Visible)
                                    table.SelectedColumn.ColMenu.IsColumnSelected = true;
                                // 财务对比只能单击选中不能拖动
                                if (browserType == BrowserType.FinancialCompare || browserType == BrowserType.StockFilter)
                                {
                                    transerColumnMode = TransferColumnMode.None;
                                    return selectedColIndex;
                                }
                                if (point.Y > labHeight)
                                {
                                    return selectedColIndex;
                                }

                                // A press on the expand button changes the header height and ends
                                // processing.
                                if (!table.IsHideParamter)
                                {
                                    try
                                    {
                                        if (ExpandColumnParamter(movingPoint.Y))
                                            return selectedColIndex;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogUtility.LogTableMessage("数据中心：定位列 " + ex.Message + ex.StackTrace);
                                    }
                                }

                                // A press in the middle of the header, excluding 5 pixels at the
                                // left and the menu area at the right, arms a column move. The
                                // half of the column under the pointer picks InsertBefore or
                                // InsertAfter.
                                int x = col.HeaderRect.Right - 3 - 28;
                                if (point.X < x && point.X > col.HeaderRect.Left + 5)
                                {
                                    if (point.Y > labHeight)
                                        return selectedColIndex;
                                    int middleX = dicColumnWidth[i] + col.Width / 2;
                                    transerColumnMode = point.X > middleX ? TransferColumnMode.InsertAfter : TransferColumnMode.InsertBefore;
                                    return selectedColIndex;
                                }
                            }
                        }
                        // 调整列宽和高度
                        if (point.Y > labHeight)
                        {
                            transerColumnMode = TransferColumnMode.None;
                            return selectedColIndex;
                        }
                        ChangeColWidth(point, col, i);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("定位列：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return selectedColIndex;
        }

        private bool SetCurrentConditions(int i, Point point)
        {
            // Marks the column pressed when its header (merge row included on multi headers)
            // contains the point. Returns true, meaning skip this column, when its offset or the
            // next one is missing, when it is a number column, or when the point is at least 3
            // pixels outside its header horizontally.
            bool isContinue = false;
            CyviRa col = table.Columns[i];
            if (GetColumnHeaderRect(col).Contains(point))
            {
                col.IsMouseDown = true;
                if (!col.Frozen)
                    col.ColMenu.BackSolidBrush = table.GetColBackSolidBrush(col);
            }
            else if (col.IsMouseDown)
                col.IsMouseDown = false;

            if (!dicColumnWidth.ContainsKey(i) || !dicColumnWidth.ContainsKey(i + 1))
                isContinue = true;

            if (col.ColumnType == ColumnMode.NumberColumn)
                isContinue = true;
            if (point.X <= col.HeaderRect.Left - 3 || point.X >= col.HeaderRect.Right + 3)
                isContinue = true;
            return isContinue;
        }

        /// <summary>
        /// 变更列宽和行高
        /// </summary>
        /// <param name="curCol"></param>
        /// <param name="i"></param>
        private void ChangeColWidth(Point point, CyviRa curCol, int i)
        {
            // Within 5 pixels of the left edge the previous column is resized; within 5 pixels of
            // the right edge this column is. Example: header left 300 and a press at 303 pick
            // column i - 1. Resizing is armed only when that column is visible, and the SizeWE
            // cursor appears only when IsOperateCol allows it. Check box and number columns never
            // start a resize.
            if (curCol.ColumnType != ColumnMode.CheckBoxColumn && curCol.ColumnType != ColumnMode.NumberColumn)
            {
                if (point.X < curCol.HeaderRect.Left + 3 + 2)
                {
                    updateWidthColNo = i - 1;
                    transerColumnMode = table.Columns[updateWidthColNo].Visible ? TransferColumnMode.LastColumn : TransferColumnMode.None;
                    if (IsOperateCol(table.Columns[updateWidthColNo]) && table.Columns[updateWidthColNo].Visible)
                        ParentControl.Cursor = Cursors.SizeWE;
                }
                else if (point.X > curCol.HeaderRect.Right - 3 - 2)
                {
                    updateWidthColNo = i;
                    transerColumnMode = table.Columns[updateWidthColNo].Visible ? TransferColumnMode.LastColumn : TransferColumnMode.None;
                    if (IsOperateCol(table.Columns[updateWidthColNo]) && table.Columns[updateWidthColNo].Visible)
                        ParentControl.Cursor = Cursors.SizeWE;
                }
            }
        }


        /// <summary>
        /// 类设置当前行
        /// </summary>
        /// <param name="mousePoint"></param>
        private int SetCurrentRow(bool isMouseRightDown, Point mousePoint)
        {
            // Finds the drawn row whose band holds the point, using the cell rectangles from the
            // last paint, and applies the press: check box toggles first, then single or multiple
            // selection. Returns the row index from MultiSelected, or -1 otherwise.
            int selectedRowIndex = -1;
            try
            {
                if (this.isAllSelected && !isMouseRightDown)
                {
                    this.isAllSelected = false;
                    foreach (GarmeRia row in table.Rows)
                    {
                        if (!row.Selected)
                            continue;
                        row.Selected = false;
                    }
                }

                // RowCollection is created here when missing, because ClearMutiRowCollection and
                // SetTreeColumnStatus walk it.
                if (table.RowCollection == null)
                    table.RowCollection = new List<GarmeRia>();

                // An empty table, or a window that starts past the row count, selects nothing.
                if (table.Rows.Count < firstRowIndex || table.Rows.Count == 0)
                    return selectedRowIndex;

                for (int i = firstRowIndex; i < lastRowIndex; i++)
                {
                    if (i >= table.Rows.Count)
                        break;
                    GarmeRia row = table.Rows[i];
                    if (!row.Visible)
                        continue;

                    // The band is tested against cell 0's TextRect with exclusive edges, so a
                    // press exactly on a row border matches no row.
                    if (mousePoint.Y <= row.CellList[0].TextRect.Top || mousePoint.Y >= row.CellList[0].TextRect.Bottom)
                        continue;

                    bool isCheckListChanged = false;
                    // StockFilter tables toggle this row's box in the selected check box column
                    // and report the cell.
                    if (browserType == BrowserType.StockFilter && table.SelectedColumn != null && table.SelectedColumn.ColumnType == ColumnMode.CheckBoxColumn)
                    {
                        int currentColumnIndex = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);

                        bool isChecked = table.Rows[i].CellList[currentColumnIndex].IsChecked;
                        table.Rows[i].CellList[currentColumnIndex].IsChecked = !isChecked;
                        if(CellCheckedChanged != null)
                            CellCheckedChanged(i, currentColumnIndex);
                    }
                    else
                    {
                        if (isCheckColMouseDown)
                        {
                            // A press in the frozen check box column toggles this row's box, read
                            // from the last frozen column. The row's code from cell 1 is added to
                            // or removed from checkedCodeList.
                            IsHalfChecked = false;
                            // 点击checkbox选中
                            bool isChecked = table.Rows[i].CellList[startColumnIndex - 1].IsChecked;
                            table.Rows[i].CellList[startColumnIndex - 1].IsChecked = !isChecked;

                            string code = table.Rows[i].CellList[1].CellValue;
                            if (table.Rows[i].CellList[startColumnIndex - 1].IsChecked)
                            {
                                // After checking, the header box becomes checked when every row is
                                // checked and half-checked otherwise. After unchecking, the header
                                // box clears and shows half-checked if any row stays checked;
                                // unchecking the last checked row leaves IsHalfChecked false.
                                bool isAllChecked = true;
                                foreach (GarmeRia nrow in table.Rows)
                                {
                                    if (!nrow.CellList[startColumnIndex - 1].IsChecked)
                                    {
                                        isAllChecked = false;
                                        break;
                                    }
                                }
                                if (!isAllChecked)
                                    IsHalfChecked = true;
                                table.Columns[startColumnIndex - 1].IsChecked = isAllChecked;
                                if (!checkedCodeList.Contains(code))
                                    checkedCodeList.Add(code);
                            }
                            else
                            {
                                if (checkedCodeList.Contains(code))
                                    checkedCodeList.Remove(code);

                                if (table.Columns[startColumnIndex - 1].IsChecked)
                                    table.Columns[startColumnIndex - 1].IsChecked = false;

                                foreach (GarmeRia nrow in table.Rows)
                                {
                                    if (nrow.CellList[startColumnIndex - 1].IsChecked)
                                    {
                                        IsHalfChecked = true;
                                        break;
                                    }
                                }
                            }
                            isCheckListChanged = true;
                        }
                    }
                    if (table.MultiSelect)
                        selectedRowIndex = MultiSelected(i, isMouseRightDown);
                    else
                    {
                        ClearMutiRowCollection();
                        // Comparing RowNumbers keeps SelectedRowChanged from firing when the same
                        // row is pressed again.
                        int temp = table.SelectedRow == null ? -1 : table.SelectedRow.RowNumber;
                        table.SelectedRow = table.Rows[i];

                        if (table.SelectedRow.RowNumber != temp)
                        {
                            if (SelectedRowChanged != null)
                                SelectedRowChanged(table.SelectedRow);
                        }
                    }
                    // CheckedStateEvent fires once per press, after selection, when a row check
                    // changed.
                    if (isCheckListChanged && CheckedStateEvent != null)
                        CheckedStateEvent(table.Rows.Count, checkedCodeList);
                    break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("定位行：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return selectedRowIndex;
        }

        /// <summary>
        /// 设置当前单元格
        /// </summary>
        /// <param name="ePoint"></param>
        private void SetCurrentCell(Point ePoint, int selColIndex)
        {
            try
            {
                // Presses above the first drawn row or below the last are ignored, using the
                // rectangles stored by the last paint.
                if (table.Rows.Count == 0 || ePoint.Y > table.Rows[lastRowIndex - 1].CellList[0].TextRect.Bottom || ePoint.Y < table.Rows[firstRowIndex].CellList[0].TextRect.Top)
                    return;

                int selectedRowIndex = table.SelectedRow == null ? -1 : table.GetRowIndex(table.SelectedRow.RowNumber);

                // Without both a selected column and a selected row, only the notification is
                // raised.
                if (table.SelectedColumn == null || table.SelectedRow == null)
                {
                    if (selectedRowIndex > -1 && CellSelectedEvent != null && browserType != BrowserType.Block && selColIndex > -1)
                    {
                        CellSelectedEvent(selectedRowIndex, selColIndex, ePoint);
                    }
                    return;
                }

                if (selectedRowIndex > -1 && CellSelectedEvent != null && browserType != BrowserType.Block && selColIndex > -1)
                {
                    CellSelectedEvent(selectedRowIndex, selColIndex, ePoint);
                }

                // Frozen columns have no selected cell.
                if (table.SelectedColumn.Frozen)
                    return;

                int currentColumnIndex = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);
                EllaDex cell = table.SelectedRow.CellList[currentColumnIndex];
                table.SelectedCell = cell;

                if (table.SelectedColumn == null || table.SelectedCell == null)
                    return;
                // A combo cell enters the pressed state so its drop button draws pressed;
                // OnMouseUp clears that state.
                if (table.SelectedColumn.ColumnType == ColumnMode.ComboxColumn)
                    table.SelectedCell.IsMouseDown = true;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("选中单元格：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 多选行
        /// </summary>
        /// <returns></returns>
        private int MultiSelected(int rowIndex, bool isMouseRightDown)
        {
            // Applies a row press in multi-select mode according to the modifier keys. Only a
            // plain left press returns the row index; the other cases return -1.
            int selectIndex = -1;
            switch (Control.ModifierKeys)
            {
                // Shift selects every visible row between the anchor (the selected row, or row 0
                // when there is none) and the pressed row, both included, without moving the
                // anchor. Example: anchor 7 and a press on row 3 select rows 3 to 7.
                case Keys.Shift:
                    int minRowIndex = table.SelectedRow == null ? 0 : table.GetRowIndex(table.SelectedRow.RowNumber);
                    int maxRowIndex = rowIndex;
                    if (minRowIndex > rowIndex)
                    {
                        minRowIndex = rowIndex;
                        maxRowIndex = table.GetRowIndex(table.SelectedRow.RowNumber);
                    }
                    ClearMutiRowCollection();
                    for (int i = minRowIndex; i <= maxRowIndex; i++)
                    {
                        if (table.Rows[i].Visible)
                            table.Rows[i].Selected = true;
                    }
                    break;
                // Ctrl toggles only the pressed row.
                case Keys.Control:
                    table.Rows[rowIndex].Selected = !table.Rows[rowIndex].Selected;
                    break;
                default:
                    // 右键不能清除选中记录
                    if (!isMouseRightDown)
                    {
                        ClearMutiRowCollection();
                        // When the pressed row is already the anchor, its flag is set again after
                        // the clear.
                        if (table.SelectedRow != null && table.SelectedRow.RowNumber == table.Rows[rowIndex].RowNumber)
                        {
                            table.SelectedRow.Selected = true;
                        }
                        table.SelectedRow = table.Rows[rowIndex];
                        selectIndex = rowIndex;

                        if (SelectedRowChanged != null)
                            SelectedRowChanged(table.SelectedRow);
                    }
                    break;
            }

            return selectIndex;
        }

        public void ClearMutiRowCollection()
        {
            // Deselects and removes every row in RowCollection. After each step the index is moved
            // back, so a selected row is unselected on one pass and removed on the next. The
            // collection always ends empty.
            if (table.RowCollection == null || table.RowCollection.Count == 0)
                return;
            for (int i = 0; i < table.RowCollection.Count; i++)
            {
                if (table.RowCollection[i].Selected)
                {
                    table.RowCollection[i].Selected = false;
                }
                else
                    table.RowCollection.Remove(table.RowCollection[i]);
                i--;
            }
        }

        /// <summary>
        /// 刷新行号
        /// </summary>
        private void UpdateNum(int i, int currentNo)
        {
            // Renumbers the number column of every visible row after index i, counting on from
            // currentNo. Example: i 4 and currentNo 5 number the next visible rows 6, 7 and so on;
            // hidden rows keep their old text.
            int rowCount = ++i;
            while (rowCount < table.Rows.Count)
            {
                if (!table.Rows[rowCount].Visible)
                {
                    rowCount++;
                    continue;
                }

                table.Rows[rowCount].CellList[0].CellValue = (currentNo++ + 1).ToString();
                rowCount++;
            }
        }

        /// <summary>
        /// 设置子节点可见性
        /// </summary>
        private void SetChildStatus(EllaDex currentCell, int colIndex, bool isExpand, bool isVisible)
        {
            // Walks the subtree of a tree cell recursively. Once a collapse request or a collapsed
            // node is met, isVisible turns false for everything below it. Expanding a parent
            // therefore shows its children but keeps the rows under a collapsed child hidden.
            if (currentCell.IsHasChild)
            {
                foreach (GarmeRia row in currentCell.ChildRowList)
                {
                    if (!isExpand || !currentCell.IsExpand)
                        isVisible = false;
                    row.Visible = isVisible;
                    SetChildStatus(row.CellList[colIndex], colIndex, isExpand, isVisible);
                }
            }
        }

        private void UpdateParentCheckedState(int rowIndex, int colIndex, string pid)
        {
            // Searches upward from the row above rowIndex for the cell whose Id equals pid, and
            // derives that cell's state from its children. Some checked and some not gives
            // half-checked; all checked gives checked. It then repeats for that cell's own parent.
            for (int i = rowIndex - 1; i >= 0; i--)
            {
                EllaDex cell = table.Rows[i].CellList[colIndex];

                if (cell.Id == pid)
                {
                    bool isExistCheck = false;
                    bool isExistNotChecked = false;
                    if (cell.ChildRowList != null)
                    {
                        foreach (GarmeRia row in cell.ChildRowList)
                        {
                            bool isChecked = row.CellList[colIndex].IsChecked;
                            if (!isExistCheck)
                            {
                                if (isChecked)
                                    isExistCheck = true;
                            }
                            if (!isExistNotChecked)
                            {
                                if (!isChecked)
                                    isExistNotChecked = true;
                            }
                            if (isExistCheck & isExistNotChecked)
                            {
                                break;
                            }
                        }
                    }

                    cell.IsHalfCheck = isExistCheck & isExistNotChecked;
                    cell.IsChecked = isExistCheck && !isExistNotChecked;
                    UpdateParentCheckedState(i, colIndex, cell.Pid);
                }
            }
        }

        /// <summary>
        /// 设置列交换位置
        /// </summary>
        private CyviRa GetColumnbyPoint(int x)
        {
            // Maps a content x (scroll offset included) to the drop target of a column move and
            // sets the insert mode. Past the table's right edge, the last visible column is
            // returned with InsertAfter. Otherwise the column containing x is returned, with
            // InsertAfter for its right half and InsertBefore for its left half, and always
            // InsertBefore for frozen columns. Returns null when no column contains x.
            if (x > dicColumnWidth[dicColumnWidth.Count - 1])
            {
                for (int i = table.Columns.Count - 1; i >= 0; i--)
                {
                    if (!table.Columns[i].Visible)
                        continue;
                    transerColumnMode = TransferColumnMode.InsertAfter;
                    return table.Columns[i];
                }
            }

            for (int i = 0; i < table.Columns.Count; i++)
            {
                CyviRa col = table.Columns[i];
                if (x < dicColumnWidth[i] || x > dicColumnWidth[i] + col.Width)
                    continue;
                int middleX = dicColumnWidth[i] + col.Width / 2;
                transerColumnMode = x > middleX ? TransferColumnMode.InsertAfter : TransferColumnMode.InsertBefore;
                if (table.Columns[i].Frozen)
                    transerColumnMode = TransferColumnMode.InsertBefore;
                return col;
            }
            return null;
        }

        /// <summary>
        /// Sets the SizeWE cursor when the pointer is on a resizable column edge, and returns true
        /// only for the right edge of the last column. Column 0 is not examined. Combination tables
        /// consider only visible columns, and StockFilter tables never show it.
        /// </summary>
        private bool ShowCursorWe(Point point)
        {
            bool result = false;
            if (browserType == BrowserType.StockFilter)
                return result;
            List<CyviRa> columns = browserType == BrowserType.Combination ? table.Columns.FindAll(t => t.Visible) : table.Columns;
            for (int i = 1; i < columns.Count; i++)
            {
                CyviRa col = columns[i];
                // The right edge of the last column, from 1 pixel inside to 3 pixels outside, is a
                // resize handle.
                if (i == columns.Count - 1)
                {
                    if (point.X > col.HeaderRect.Right - 1 && point.X < col.HeaderRect.Right + 3)
                    {
                        result = true;
                        ParentControl.Cursor = Cursors.SizeWE;
                    }
                    else
                    {
                        if (ParentControl.Cursor == Cursors.SizeWE)
                            ParentControl.Cursor = Cursors.Default;
                    }
                }

                if (table.IsMultiHeader)
                {
                    if (!GetColumnHeaderRect(col).Contains(point) || !IsOperateCol(col))
                        continue;
                }
                else
                {
                    if (!col.HeaderRect.Contains(point) || !IsOperateCol(col))
                        continue;
                }


                // Inside a hovered operable header, the left 5 pixels resize the previous column
                // if that one is operable too.
                bool isShowSizeWe = false;
                if (!(point.X > col.HeaderRect.Left + 5 && point.X < col.HeaderRect.Right))
                    isShowSizeWe = IsOperateCol(columns[i - 1]);

                if (!isShowSizeWe)
                    continue;

                if (i == columns.Count - 1)
                {
                    if (point.X > col.HeaderRect.Right - 1 && point.X < col.HeaderRect.Right + 3)
                    {
                        result = true;
                        ParentControl.Cursor = Cursors.SizeWE;
                    }
                    else
                    {
                        if (point.X < col.HeaderRect.Left + 5 && point.X > col.HeaderRect.Left)
                            ParentControl.Cursor = Cursors.SizeWE;
                        else
                        {
                            if (ParentControl.Cursor == Cursors.SizeWE)
                                ParentControl.Cursor = Cursors.Default;
                        }
                    }
                }
                else
                {
                    ParentControl.Cursor = Cursors.SizeWE;
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// 列是否可操作
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        public bool IsOperateCol(CyviRa col)
        {
            // The expression is true for TreeColumn, NumberColumn and ComboxColumn and false for
            // every other column type.
            return !(col.ColumnType != ColumnMode.TreeColumn && col.ColumnType != ColumnMode.NumberColumn) || col.ColumnType == ColumnMode.ComboxColumn;
        }

        private int ColumnHeaderHeight
        {
            get
            {
                // Uses the compact height when parameters are hidden and TempColumnHeight
                // otherwise, DPI-scaled. With hidden headers it is 0, so rows start at Top.
                int height = table.IsHideParamter ? table.HideParamterColHeight : table.TempColumnHeight;
                return table.ColumnHeaderVisible ? DPIHelper.Instance.GetDPIValue(height) : 0;
            }
        }

        public void FixedBlock(string blockCode)
        {
            // Selects the first row whose cell 1 text equals blockCode and scrolls it into view;
            // an unknown code changes nothing.
            int selectedRowIndex = -1;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (table.Rows[i].CellList[1].CellValue != blockCode)
                    continue;
                selectedRowIndex = i;
                break;
            }
            if (selectedRowIndex < 0)
                return;
            table.SelectedRow = table.Rows[selectedRowIndex];

            FixRow(selectedRowIndex);
            VisibleRowIndex();
            Refresh();
        }

        /// <summary>
        /// 定位行列
        /// </summary>
        /// <param name="location"></param>
        private void FixColAndRow(Point location, bool isMouseRightDown)
        {
            // The column is resolved first because SetCurrentColumn sets the selected column and
            // isCheckColMouseDown, which the row, cell and button steps read. Header presses stop
            // after this step.
            int selectedColIndex = SetCurrentColumn(location);

            if (location.Y < Top + ColumnHeaderHeight)
                return;

            //定位行和单元格
            int selectedRowIndex = SetCurrentRow(isMouseRightDown, location);
            SetCurrentCell(location, selectedColIndex);
            //设置树型列的状态改变
            SetTreeColumnStatus(location, selectedColIndex, selectedRowIndex);

            // Block and Combination tables recompute the vertical bar, because the press may have
            // expanded or collapsed tree rows.
            if (browserType == BrowserType.Block || browserType == BrowserType.Combination)
                //刷新垂直滚动条
                SetVSrollBar();

            //处理按钮列
            BtnColumnClick(location);
        }

        private void SetTreeColumnStatus(Point location, int selectedColIndex, int selectedRowIndex)
        {
            // Handles presses in a tree column, or in any column for Block tables. The arrow
            // toggles expansion, and the check box or the text next to it toggles the check state.
            // Only the first row in RowCollection whose band holds the point is processed.
            if (selectedColIndex < 0)
                return;
            CyviRa treeCol = table.Columns[selectedColIndex];
            if (browserType == BrowserType.Block)
            {

            }
            else
            if (table.Columns[selectedColIndex].ColumnType != ColumnMode.TreeColumn)
                return;
            if (location.X <= treeCol.HeaderRect.Left || location.X >= treeCol.HeaderRect.Right)
                return;
            GarmeRia selectRow = null;
            //先定位树状结构
            foreach (GarmeRia row in table.RowCollection)
            {
                if (location.Y <= row.CellList[0].TextRect.Top || location.Y >= row.CellList[0].TextRect.Bottom)
                    continue;
                EllaDex cell = row.CellList[selectedColIndex];

                if (cell.ArrawRect.Contains(location))
                {
                    if (cell.IsHasChild)
                    {
                        // Toggling expansion updates child visibility, renumbers the visible rows
                        // after this one when column 0 is a number column, and recomputes the
                        // vertical bar.
                        bool isExpand = cell.IsExpand = !cell.IsExpand;
                        bool isVisible = true;
                        SetChildStatus(cell, selectedColIndex, isExpand, isVisible);

                        int treeRowIndex = table.GetRowIndex(row.RowNumber);
                        if (table.Columns[0].ColumnType == ColumnMode.NumberColumn && treeRowIndex > -1)
                        {
                            UpdateNum(treeRowIndex, int.Parse(table.Rows[treeRowIndex].CellList[0].CellValue));
                        }
                        int count = 0;
                        for (int i = selectedColIndex + 1; i < table.Rows.Count; i++)
                        {
                            GarmeRia currentRow = table.Rows[i];
                            EllaDex seqCell = currentRow.CellList[0];
                            if (currentRow.Visible)
                            {
                                count++;
                                seqCell.ArrawRect = new Rectangle(cell.ArrawRect.Left, cell.ArrawRect.Top + count * table.RowHeight, cell.ArrawRect.Width, cell.ArrawRect.Height);
                                seqCell.CheckboxRect = new Rectangle(cell.CheckboxRect.Left, cell.CheckboxRect.Top + count * table.RowHeight, cell.CheckboxRect.Width, cell.CheckboxRect.Height);
                                seqCell.TextRect = new Rectangle(cell.TextRect.Left, cell.TextRect.Top + count * table.RowHeight, cell.TextRect.Width, cell.TextRect.Height);
                            }
                            else
                            {
                                seqCell.ArrawRect = new Rectangle(0, 0, 0, 0);
                                seqCell.CheckboxRect = new Rectangle(0, 0, 0, 0);
                                seqCell.TextRect = new Rectangle(0, 0, 0, 0);
                            }
                        }

                        //刷新垂直滚动条
                        SetVSrollBar();
                    }
                }

                // In columns with check boxes, a press on the box or on the text to its right
                // toggles the check.
                if (table.Columns[selectedColIndex].ShowCheckedBox)
                {
                    Rectangle paramRect = new Rectangle(cell.CheckboxRect.Right, cell.TextRect.Top,
                        cell.TextRect.Right - cell.CheckboxRect.Right, cell.TextRect.Height);
                    if (cell.CheckboxRect.Contains(location) || paramRect.Contains(location))
                    {
                        // Checking a parent gives its direct children the same state; checking a
                        // leaf recomputes its ancestors through UpdateParentCheckedState.
                        cell.IsChecked = !cell.IsChecked;
                        cell.IsHalfCheck = false;
                        selectRow = row;
                        if (cell.IsHasChild)
                        {
                            foreach (GarmeRia childRow in cell.ChildRowList)
                            {
                                childRow.CellList[selectedColIndex].IsChecked = cell.IsChecked;
                            }
                        }
                        else
                        {
                            int selectedIndex = table.GetRowIndex(cell.RowNumber);
                            UpdateParentCheckedState(selectedIndex, selectedColIndex, cell.Pid);
                        }
                    }
                }

                break;
            }

            if (selectedRowIndex > -1 && selectedRowIndex > -1 && CellSelectedEvent != null)
                CellSelectedEvent(selectedRowIndex, selectedColIndex, location);

            // CellCheckedChanged reports the toggled row by its current index, except on
            // StockFilter tables.
            if (selectRow != null)
            {
                if (CellCheckedChanged != null && browserType != BrowserType.StockFilter)
                {
                    int rowIndex = table.GetRowIndex(selectRow.RowNumber);
                    CellCheckedChanged(rowIndex, selectedColIndex);
                }
            }

        }

        private Rectangle GetColumnHeaderRect(CyviRa col)
        {
            // On multi headers the hit area extends up over the merge row.
            return table.IsMultiHeader ? new Rectangle(col.HeaderRect.Left, col.HeaderRect.Top - table.MergeColumnHeight, col.HeaderRect.Width, col.HeaderRect.Height + table.MergeColumnHeight) : col.HeaderRect;
        }

        /// <summary>
        /// 选中复选框的代码
        /// </summary>
        private List<string> checkedCodeList = new List<string>();
        public List<string> CheckedCodeList
        {
            get { return checkedCodeList; }
        }
        /// <summary>
        /// Sets every row's box in the last frozen column. Checking adds each row's code from cell
        /// 1 once; unchecking empties the whole list. CheckedStateEvent then reports the row count
        /// and the list.
        /// </summary>
        private void CheckedState(bool isChecked)
        {
            foreach (GarmeRia row in table.Rows)
            {
                row.CellList[startColumnIndex - 1].IsChecked = isChecked;
                if (!isChecked)
                    continue;
                if (!checkedCodeList.Contains(row.CellList[1].CellValue))
                    checkedCodeList.Add(row.CellList[1].CellValue);
            }
            if (!isChecked)
                checkedCodeList.Clear();
            if (CheckedStateEvent != null)
                CheckedStateEvent(table.Rows.Count, checkedCodeList);
        }

        #region 指标排序

        /// <summary>
        /// 指标排序
        /// </summary>
        /// <param name="col"></param>
        /// <param name="isClickSort"></param>
        private void IndicatorSort(CyviRa col, bool isClickSort = true)
        {
            // A click toggles the column's direction, starting ascending. With isClickSort false
            // the stored direction is reused, as DataSource does. The previous sort column loses
            // its marker. Tables with a Tag hand the sort to SequenceSortEvent and return without
            // reordering; other tables reorder rows here.
            if (col == null || !col.AllowUserSort)
                return;
            if (table.Rows.Count == 0)
                return;

            try
            {
                // A column no longer in the table is ignored.
                if (!table.Columns.Contains(col))
                    return;

                if (isClickSort)
                {
                    if (dicIndicatorSort.ContainsKey(col.IndicatorId))
                    {
                        dicIndicatorSort[col.IndicatorId] = dicIndicatorSort[col.IndicatorId] == CommonEnumerators.SortMode.Asc ? CommonEnumerators.SortMode.Desc : CommonEnumerators.SortMode.Asc;
                    }
                    else
                        dicIndicatorSort[col.IndicatorId] = CommonEnumerators.SortMode.Asc;

                    col.IsAsc = dicIndicatorSort[col.IndicatorId] == CommonEnumerators.SortMode.Asc;
                }

                if (sortColumn != null)
                    sortColumn.IsSort = false;
                col.IsSort = true;
                sortColumn = col;

                if (table.Tag != null)
                {
                    if (SequenceSortEvent != null)
                        SequenceSortEvent(col);
                    return;
                }

                ColumnSortStateUpdate(col);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：排序 " + ex.Message + ex.StackTrace);
            }
        }

        public void ColumnSortStateUpdate(CyviRa col)
        {
            try
            {
                // Reorders table.Rows by the sort column and renumbers a leading number column. It
                // restores the selected row by SelectRowNumber, falling back to the first row, and
                // scrolls to it when the vertical bar shows.
                int selectedRowIndex = -1;
                // Frozen columns sort rows with GarmeRiaSort; a tree keeps children under their
                // parents.
                if (col.Frozen)
                {
                    int colIndex = table.GetColumnIndex(col.ColumnNumber);
                    if (isHasTreeColumn)
                    {
                        TreeSort(col.IndicatorId, colIndex, ref selectedRowIndex);
                    }
                    else
                    {
                        table.Rows.Sort(new GarmeRiaSort(dicIndicatorSort[col.IndicatorId], colIndex));
                        selectedRowIndex = ReSetNo();
                    }
                }
                else if (col.Tag is FilterManager.RaRdExpress)
                {
                    // For RaRdExpress columns, rows are keyed by code (cell 1 text, or its Tag for
                    // Block) and ordered by their parsed numeric value. FieldValueEntity's own
                    // ordering sorts ascending, and Desc reads the list backwards. A duplicate
                    // code makes dict.Add throw before the rows are cleared, so the table keeps
                    // its order and the error is logged.
                    int colIndex = table.GetColumnIndex(col.ColumnNumber);
                    if (colIndex < 0 || colIndex > table.Columns.Count - 1)
                        return;
                    Dictionary<string, GarmeRia> dict = new Dictionary<string, GarmeRia>();
                    List<FieldValueEntity<double>> list = new List<FieldValueEntity<double>>(table.Rows.Count);
                    foreach (GarmeRia row in table.Rows)
                    {
                        string code = row.CellList[1].CellValue;
                        if (browserType == BrowserType.Block)
                            code = row.CellList[1].Tag;
                        dict.Add(code, row);

                        double value = 0;
                        if (Double.TryParse(row.CellList[colIndex].CellValue, out value))
                        {
                            list.Add(new FieldValueEntity<double>(value, code));
                        }
                    }
                    list.Sort();
                    List<string> codeList = new List<string>(table.Rows.Count);

                    if (dicIndicatorSort[col.IndicatorId] == CommonEnumerators.SortMode.Desc)
                    {
                        if (list != null)
                        {
                            for (int i = list.Count - 1; i >= 0; i--)
                                codeList.Add(list[i].FieldCode);
                        }
                    }
                    else
                    {
                        if (list != null)
                        {
                            for (int i = 0; i < list.Count; i++)
                                codeList.Add(list[i].FieldCode);
                        }
                    }
                    table.Rows.Clear();

                    bool isNoCol = table.Columns[0].ColumnType == ColumnMode.NumberColumn;
                    for (int i = 0; i < codeList.Count; i++)
                    {
                        GarmeRia row = dict[codeList[i]];
                        table.Rows.Add(row);

                        // Remembers where the previously selected row landed.
                        if (row.RowNumber == table.SelectRowNumber)
                            selectedRowIndex = i;

                        if (isNoCol)
                            row.CellList[0].CellValue = (table.Rows.Count).ToString() ?? "";
                    }

                    if (selectedRowIndex > -1)
                        table.SelectedRow = table.Rows[selectedRowIndex];
                    else
                    {
                        table.SelectedRow = table.Rows.Count > 0 ? table.Rows[0] : null;
                    }
                }
                else
                {
                    // Other columns need a positive IndicatorId. Rows are keyed by the code in
                    // column 1 when column 0 is a number column, otherwise column 0, and ordered
                    // through SortBlockCode.
                    if (col.IndicatorId <= 0)
                        return;

                    if (isHasTreeColumn)
                    {
                        TreeSort(col, ref selectedRowIndex);
                    }
                    else
                    {
                        List<string> codeList = new List<string>();
                        Dictionary<string, GarmeRia> dict = new Dictionary<string, GarmeRia>();
                        int seqColIndex = table.Columns[0].ColumnType == ColumnMode.NumberColumn ? 1 : 0;
                        foreach (GarmeRia row in table.Rows)
                        {
                            string code = row.CellList[seqColIndex].CellValue;
                            if (browserType == BrowserType.Block)
                                code = row.CellList[seqColIndex].Tag;

                            codeList.Add(code);
                            dict.Add(code, row);
                        }

                        List<string> sortCodeList = SortBlockCode(col, codeList);

                        table.Rows.Clear();

                        bool isNoCol = table.Columns[0].ColumnType == ColumnMode.NumberColumn;
                        for (int i = 0; i < sortCodeList.Count; i++)
                        {
                            GarmeRia row = dict[sortCodeList[i]];
                            table.Rows.Add(row);

                            if (row.RowNumber == table.SelectRowNumber)
                                selectedRowIndex = i;

                            if (isNoCol)
                                row.CellList[0].CellValue = (table.Rows.Count).ToString() ?? "";
                        }

                        if (selectedRowIndex > -1)
                            table.SelectedRow = table.Rows[selectedRowIndex];
                        else
                        {
                            table.SelectedRow = table.Rows.Count > 0 ? table.Rows[0] : null;
                        }
                    }
                }
                // Without a vertical bar every row is visible, so no scrolling is needed.
                if (!vScrollBar.Visible)
                    return;
                FixRow(selectedRowIndex);
                VisibleRowIndex();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        private void TreeSort(CyviRa col, ref int selectedRowIndex)
        {
            // Collects the top-level rows (Level 1, or each level of SelectLevelList in list
            // order), keyed by code. It then clears the table and re-adds the rows through
            // AddRowForNoForze, numbering from 1. Combination tables read the level from cell 2,
            // others from cell 1.
            List<string> codeList = new List<string>();
            Dictionary<string, GarmeRia> rowDict = new Dictionary<string, GarmeRia>();
            if (table.SelectLevelList == null || table.SelectLevelList.Count <= 0)
            {
                table.Rows.ForEach(t =>
                {
                    if ((browserType == BrowserType.Combination ? t.CellList[2].Level != 1 : t.CellList[1].Level != 1))
                        return;
                    codeList.Add(browserType == BrowserType.Block ? t.CellList[1].Tag : t.CellList[1].CellValue);
                    rowDict[browserType == BrowserType.Block ? t.CellList[1].Tag : t.CellList[1].CellValue] = t;
                });
            }
            else
            {
                table.SelectLevelList.ForEach(m => {
                    table.Rows.ForEach(t =>
                    {
                        if ((browserType == BrowserType.Combination ? t.CellList[2].Level != m : t.CellList[1].Level != m))
                            return;
                        codeList.Add(browserType == BrowserType.Block ? t.CellList[1].Tag : t.CellList[1].CellValue);
                        rowDict[browserType == BrowserType.Block ? t.CellList[1].Tag : t.CellList[1].CellValue] = t;
                    });
                });
            }
            table.Rows.Clear();
            int currentSelectedRowIndex = 1;
            AddRowForNoForze(col, codeList, rowDict, ref selectedRowIndex, ref currentSelectedRowIndex);
        }

        private void AddRowForNoForze(CyviRa col, List<string> codeList, Dictionary<string, GarmeRia> rowDict, ref int selectedRowIndex, ref int index)
        {
            // Re-adds rows in the order SortBlockCode returns and numbers the visible ones.
            // Without a level filter, each parent's children follow it directly, ordered by a
            // recursive call on its ChildRowList.
            if (codeList.Count == 0)
                return;
            List<string> sortCodeList = SortBlockCode(col, codeList);
            foreach (string code in sortCodeList)
            {
                GarmeRia parentRow = rowDict[code];
                table.Rows.Add(parentRow);
                if (parentRow.Visible)
                {
                    parentRow.CellList[0].CellValue = index.ToString();
                    index++;
                }

                if (table.SelectedRow != null && parentRow.RowNumber == table.SelectedRow.RowNumber)
                    selectedRowIndex = index;

                if (table.SelectLevelList != null && table.SelectLevelList.Count > 0)
                    continue;

                if (browserType == BrowserType.Combination ? !parentRow.CellList[2].IsHasChild : !parentRow.CellList[1].IsHasChild)
                {
                    continue;
                }

                List<string> cList = new List<string>();
                Dictionary<string, GarmeRia> rDict = new Dictionary<string, GarmeRia>();

                if (browserType == BrowserType.Combination)
                {
                    parentRow.CellList[2].ChildRowList.ForEach(t =>
                    {
                        cList.Add(browserType == BrowserType.Block ? t.CellList[1].Tag : t.CellList[1].CellValue);
                        rDict[browserType == BrowserType.Block ? t.CellList[1].Tag : t.CellList[1].CellValue] = t;
                    });
                }
                else
                {
                    parentRow.CellList[1].ChildRowList.ForEach(t =>
                    {
                        cList.Add(browserType == BrowserType.Block ? t.CellList[1].Tag : t.CellList[1].CellValue);
                        rDict[browserType == BrowserType.Block ? t.CellList[1].Tag : t.CellList[1].CellValue] = t;
                    });
                }

                AddRowForNoForze(col, cList, rDict, ref selectedRowIndex, ref index);
            }
        }

        private void TreeSort(int indicatorId, int colIndex, ref int selectedRowIndex)
        {
            // Sorts the top-level rows with GarmeRiaSort on the given column and, without a level
            // filter, every ChildRowList below them. It then flattens the tree depth-first into
            // table.Rows, numbering visible rows from 1.
            List<GarmeRia> rootRowList = new List<GarmeRia>();
            if (table.SelectLevelList == null || table.SelectLevelList.Count <= 0)
            {
                rootRowList = browserType == BrowserType.Combination ? table.Rows.FindAll(t => t.CellList[2].Level == 1) : table.Rows.FindAll(t => t.CellList[1].Level == 1);
            }
            else
            {
                table.SelectLevelList.ForEach(m =>
                {
                    List<GarmeRia> parRowList = browserType == BrowserType.Combination ? table.Rows.FindAll(t => t.CellList[2].Level == m) : table.Rows.FindAll(t => t.CellList[1].Level == m);
                    rootRowList.AddRange(parRowList);
                });
            }

            rootRowList.Sort(new GarmeRiaSort(dicIndicatorSort[indicatorId], colIndex));

            if (table.SelectLevelList == null || table.SelectLevelList.Count <= 0)
                ChildTreeSort(rootRowList, dicIndicatorSort[indicatorId], colIndex);

            table.Rows.Clear();
            int currentSelectedRowIndex = 1;
            for (int i = 0; i < rootRowList.Count; i++)
            {
                GarmeRia parentRow = rootRowList[i];
                table.Rows.Add(parentRow);

                if (table.SelectedRow != null && parentRow.RowNumber == table.SelectedRow.RowNumber)
                    selectedRowIndex = currentSelectedRowIndex;
                if (parentRow.Visible)
                {
                    parentRow.CellList[0].CellValue = currentSelectedRowIndex.ToString();
                    currentSelectedRowIndex++;
                }

                if (!(browserType == BrowserType.Combination ? !parentRow.CellList[2].IsHasChild : !parentRow.CellList[1].IsHasChild))
                {
                    TreeSortAddRow(browserType == BrowserType.Combination ? parentRow.CellList[2].ChildRowList : parentRow.CellList[1].ChildRowList, ref currentSelectedRowIndex, ref selectedRowIndex);
                }
            }
        }

        /// <summary>
        /// 添加排序后的子行
        /// </summary>
        /// <param name="rowList"></param>
        private void TreeSortAddRow(List<GarmeRia> rowList, ref int index, ref int selectedRowIndex)
        {
            // Appends rowList and, recursively, each row's children, continuing the shared
            // numbering through index.
            for (int i = 0; i < rowList.Count; i++)
            {
                GarmeRia row = rowList[i];
                table.Rows.Add(row);
                if (row.Visible)
                {
                    row.CellList[0].CellValue = index.ToString();
                    index++;
                }
                if (table.SelectedRow != null && row.RowNumber == table.SelectedRow.RowNumber)
                    selectedRowIndex = index;

                if (table.SelectLevelList != null && table.SelectLevelList.Count > 0)
                    continue;

                if (browserType == BrowserType.Combination ? !row.CellList[2].IsHasChild : !row.CellList[1].IsHasChild)
                {
                    continue;
                }

                TreeSortAddRow(browserType == BrowserType.Combination ? row.CellList[2].ChildRowList : row.CellList[1].ChildRowList, ref index, ref selectedRowIndex);
            }
        }

        /// <summary>
        /// 子节点排序
        /// </summary>
        /// <param name="rootRowList"></param>
        /// <param name="sortMode"></param>
        /// <param name="colIndex"></param>
        private void ChildTreeSort(List<GarmeRia> rootRowList, CommonEnumerators.SortMode sortMode, int colIndex)
        {
            // Sorts each ChildRowList in place, so the new order also stays in the lists the tree
            // cells hold.
            foreach (GarmeRia row in rootRowList)
            {
                if (browserType == BrowserType.Combination ? !row.CellList[2].IsHasChild : !row.CellList[1].IsHasChild)
                    continue;
                List<GarmeRia> children = browserType == BrowserType.Combination ? row.CellList[2].ChildRowList : row.CellList[1].ChildRowList;
                children.Sort(new GarmeRiaSort(sortMode, colIndex));
                ChildTreeSort(children, sortMode, colIndex);
            }
        }

        private void CheckBoxColumnSort(int colIndex)
        {
            // Sorts by check state. The direction toggles as in IndicatorSort, and rows split into
            // checked and unchecked groups by the code in cell 1, keeping table order within each
            // group. Ascending puts checked rows first. With no checked rows only the header
            // marker changes.
            CyviRa col = table.Columns[colIndex];
            if (dicIndicatorSort.ContainsKey(col.IndicatorId))
            {
                dicIndicatorSort[col.IndicatorId] = dicIndicatorSort[col.IndicatorId] == CommonEnumerators.SortMode.Asc ? CommonEnumerators.SortMode.Desc : CommonEnumerators.SortMode.Asc;
            }
            else
                dicIndicatorSort[col.IndicatorId] = CommonEnumerators.SortMode.Asc;

            //设置列头显示的标签样式
            if (sortColumn != null)
                sortColumn.IsSort = false;
            col.IsAsc = dicIndicatorSort[col.IndicatorId] == CommonEnumerators.SortMode.Asc;
            col.IsSort = true;
            sortColumn = col;

            Dictionary<string, GarmeRia> checkDict = new Dictionary<string, GarmeRia>();
            Dictionary<string, GarmeRia> unCheckDict = new Dictionary<string, GarmeRia>();
            List<string> checkCodeList = new List<string>();
            List<string> unCheckCodeList = new List<string>();
            foreach (GarmeRia row in table.Rows)
            {
                string code = row.CellList[1].CellValue;
                if (row.CellList[colIndex].IsChecked)
                {
                    if (checkDict.ContainsKey(code))
                        continue;
                    checkDict.Add(code, row);
                    checkCodeList.Add(code);
                }
                else
                {
                    if (unCheckDict.ContainsKey(code))
                        continue;
                    unCheckDict.Add(code, row);
                    unCheckCodeList.Add(code);
                }
            }

            if (checkDict.Count == 0)
                return;

            table.Rows.Clear();

            bool isNoCol = table.Columns[0].ColumnType == ColumnMode.NumberColumn;
            if (col.IsAsc)
            {
                AddSortRow(checkCodeList, checkDict, isNoCol);
                AddSortRow(unCheckCodeList, unCheckDict, isNoCol);
            }
            else
            {
                AddSortRow(unCheckCodeList, unCheckDict, isNoCol);
                AddSortRow(checkCodeList, checkDict, isNoCol);
            }

            checkDict.Clear();
            unCheckDict.Clear();
            checkCodeList.Clear();
            unCheckCodeList.Clear();

            if (!vScrollBar.Visible)
                return;
            int selectedRowIndex = table.GetRowIndex(table.SelectedRow.RowNumber);
            FixRow(selectedRowIndex);
            VisibleRowIndex();
        }

        /// <summary>
        /// 按代码顺序添加行
        /// </summary>
        /// <param name="blockCodeList"></param>
        /// <param name="dict"></param>
        /// <param name="isNoCol"></param>
        private void AddSortRow(List<string> blockCodeList, Dictionary<string, GarmeRia> dict, bool isNoCol)
        {
            // Appends rows in the given code order and, when column 0 is a number column, numbers
            // each one by the new row count.
            for (int i = 0; i < blockCodeList.Count; i++)
            {
                GarmeRia row = dict[blockCodeList[i]];
                table.Rows.Add(row);
                if(isNoCol)
                    row.CellList[0].CellValue = (table.Rows.Count).ToString() ?? "";
            }
        }

        private void FixRow(int index)
        {
            // Scrolls the vertical bar for row index. Example: 480 pixels, RowHeight 24, 100 rows
            // and index 30: the 70 rows from there need 1680 pixels, so the position becomes 30,
            // or MaxPos if that is smaller.
            if (table.IsForbiddenVScrollBar)
                return;
            if (index < 0)
                index = 0;
            if((hScrollBar.Visible ? Height - hScrollBar.Height : Height) < (table.Rows.Count - index) * table.RowHeight)
            {
                vScrollBar.SetPostion(index > vScrollBar.MaxPos ? vScrollBar.MaxPos : index);
                vsMovingHeight = (index > vScrollBar.MaxPos ? vScrollBar.MaxPos : index) * table.RowHeight;
            }
            else
            {
                // When the rows from index fit, the position becomes the number of whole rows in
                // the area if more rows remain beyond that, and MaxPos otherwise.
                int count = (hScrollBar.Visible ? Height - hScrollBar.Height : Height) / table.RowHeight;
                if(table.Rows.Count > index + count)
                {
                    vScrollBar.SetPostion(count);
                    vsMovingHeight = count * table.RowHeight;
                }
                else
                {
                    vScrollBar.SetPostion(vScrollBar.MaxPos);
                    vsMovingHeight = vScrollBar.MaxPos * table.RowHeight;
                }
            }
        }

        /// <summary>
        /// 板块列表排序
        /// </summary>
        /// <returns></returns>
        private List<string> SortBlockCode(CyviRa col, List<string> sortCodeList)
        {
           return new List<string>();
        }

        /// <summary>
        /// 重新设置序号列
        /// </summary>
        private int ReSetNo()
        {
            // Numbers the visible rows 1, 2, 3 in column 0 and restores SelectedRow by
            // SelectRowNumber, falling back to the first drawn row, then returns its index.
            // Without a number column rowCount stays 0 and the method returns -1. Exceptions are
            // swallowed.
            int selectedRowIndex = 0;
            int rowCount = 0;
            try
            {
                bool isNo = table.Columns[0].ColumnType == ColumnMode.NumberColumn;
                if (isNo)
                {
                    bool isExists = false;
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        if (!table.Rows[i].Visible)
                            continue;

                        table.Rows[i].CellList[0].CellValue = (++rowCount).ToString();

                        if (table.Rows[i].RowNumber == table.SelectRowNumber)
                        {
                            selectedRowIndex = i;
                            isExists = true;
                            table.SelectedRow = table.Rows[i];
                        }
                    }
                    if (!isExists && table.SelectedRow != null)
                        table.SelectedRow = null;
                    // Above 9999 rows, column 0 widens to fit the next number; it never goes below
                    // 40 pixels.
                    if (rowCount > 9999)
                    {
                        SizeF size = FontHelper.GetMessString(false, (rowCount + 1).ToString());
                        table.Columns[0].Width = (int)size.Width + 1 < 40 ? 40 : (int)size.Width + 1;
                        dicColumnWidth[1] = table.Columns[0].Width;
                    }
                    else
                        table.Columns[0].Width = table.Columns[0].Width < 40 ? 40 : table.Columns[0].Width;
                }
                if (rowCount > 0)
                {
                    if (table.SelectedRow == null)
                    {
                        if (firstRowIndex < table.Rows.Count)
                        {
                            selectedRowIndex = firstRowIndex;
                            table.SelectedRow = table.Rows[firstRowIndex];
                        }
                    }
                }
                else
                {
                    selectedRowIndex = -1;
                }
            }
            catch { }
            return selectedRowIndex;
        }
        #endregion

        /// <summary>
        /// 显示扩展
        /// </summary>
        private void ShowExpand(int x, int y)
        {
            // Shows the menu of the scrolled column under the pointer in the header. x is in
            // content coordinates, and a point that lies left of the frozen edge once the offset
            // is removed is ignored.
            if (isMouseDown && isMoving)
                return;
            if (browserType == BrowserType.StockFilter || !table.AllowShowExpandMenu)
                return;
            if (!(dicColumnWidth.ContainsKey(startColumnIndex) && x - hsMovingWidth >= dicColumnWidth[startColumnIndex]))
                return;
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                CyviRa col = table.Columns[i];
                if (x <= dicColumnWidth[i] || x >= dicColumnWidth[i] + col.Width)
                    continue;

                // With hidden parameters, a pointer below the compact header and left of the menu
                // area leaves the menu state alone. Otherwise the menu shows once its height
                // matches the compact height.
                if (table.IsHideParamter)
                {
                    if (x < dicColumnWidth[i] + col.Width - 28 && y > Top + table.HideParamterColHeight)
                    {
                        if (col.ColMenu.Visible)
                            return;
                        col.ColMenu.Visible = false;
                        col.ColMenu.IsColumnSelected = col.Selected;
                        return;
                    }
                    if (col.ColMenu.Height == table.HideParamterColHeight)
                    {
                        SetColMenuVisible(col, i);
                    }
                }
                else
                {
                    // Headers of at most 63 pixels show the menu as soon as the pointer is left of
                    // the menu area.
                    if (table.TempColumnHeight <= 63)
                    {
                        if (x < dicColumnWidth[i] + col.Width - 28)
                        {
                            SetColMenuVisible(col, i);
                            return;
                        }
                    }
                }
                SetColMenuVisible(col, i);

                break;
            }
        }

        private void SetColMenuVisible(CyviRa col, int index)
        {
            // Shows the menu with the collect and edit buttons the column allows. Calculated
            // indicators get no edit button, and the edit button needs parameters that are shown.
            if (!col.ColMenu.Visible)
            {
                col.ColMenu.Visible = true;
            }
            col.ColMenu.IsFilterVisible = true;
            col.ColMenu.IsMouseOnCloumn = true;
            col.ColMenu.IsColumnSelected = col.Selected;
            col.ColMenu.IsCollectVisible = !col.IsCalculateIndicator && !col.IsCustomerIndicator;

            // 扩展列关掉传参按钮
            if (col.IsCalculateIndicator)
            {
                col.ColMenu.IsEditVisible = false;
            }
            else
            {
                col.ColMenu.IsEditVisible = col.ParamContext != null && col.ParamContext.Count > 0 && col.IsParamterShow;
            }

            col.ColMenu.IsColumnSelected = col.Selected;
            col.ColMenu.BackSolidBrush = table.GetColBackSolidBrush(col);
            // The menu height is 63 while parameters are hidden.
            SetExpandMenuClient(index, table.IsHideParamter ? 63 : ColumnHeaderHeight);
        }

        /// <summary>
        /// 隐藏扩展菜单
        /// </summary>
        private void HideExpandMenu()
        {
            try
            {
                // Menus of collected or filtered columns stay visible but drop to their marker
                // buttons; other menus are hidden. This runs on every hover move, before
                // ShowExpand reopens the hovered menu.
                for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                {
                    CyviRa col = table.Columns[i];

                    if (col.IsHasFilter || col.IsCollected)
                    {
                        col.ColMenu.IsCollectVisible = col.IsCollected;
                        col.ColMenu.IsFilterVisible = col.IsHasFilter;
                        col.ColMenu.IsEditVisible = false;
                        col.ColMenu.IsMouseOnCloumn = false;
                        if (table.IsHideParamter)
                            SetExpandMenuClient(i, table.HideParamterColHeight);
                    }
                    else
                    {
                        if (col.ColMenu.Visible)
                        {
                            col.ColMenu.Visible = false;
                            col.ColMenu.IsMouseOnCloumn = false;
                        }
                    }
                    col.ColMenu.BackSolidBrush = table.GetColBackSolidBrush(col);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心:" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 设置客户区
        /// </summary>
        private void SetExpandMenuClient(int colIndex, int expandHeight)
        {
            if (table.IsForbiddenColMenu)
                return;
            // Places the column's 28-pixel menu box at its right edge and narrows it so it never
            // reaches left of the frozen block. Example: frozen edge 200 and column right edge 215
            // give a 15-pixel box.
            CyviRa col = table.Columns[colIndex];
            int left = dicColumnWidth[colIndex] - hsMovingWidth + col.Width;
            int width = 28;
            if (left - 28 < dicColumnWidth[startColumnIndex])
            {
                width = left - dicColumnWidth[startColumnIndex];
            }
            col.ColMenu.ColumnIndex = colIndex;
            int x = Left + left - width;
            col.ColMenu.ClientRectangle = new Rectangle(x, Top + 1, width, expandHeight - 1);
        }

        /// <summary>
        /// 展开指标参数
        /// </summary>
        public void SetExpandMenuPostion(bool isHideParamter)
        {
            // Switching the hidden-parameter mode recomputes widths, header height and the visible
            // rows; setting the same mode does nothing.
            if (table.IsHideParamter == isHideParamter)
                return;
            table.IsHideParamter = isHideParamter;
            UpdateColWidth();
            VisibleRowIndex();
            Refresh();
        }

        /// <summary>
        /// 更新表格列宽
        /// </summary>
        public void UpdateColWidth()
        {
            // Resets the maximum header height to 63 and lets the table set each scrolled column's
            // width and height for the current mode. Offsets are rebuilt from startColumnIndex on,
            // so the offset for startColumnIndex - 1 must exist. Widths are reported with the
            // first scrolled column as 1, and the resulting maximum becomes the header height.
            table.MovingColumnMaxHeight = 63;
            for (int colIndex = startColumnIndex; colIndex < table.Columns.Count; colIndex++)
            {
                CyviRa col = table.Columns[colIndex];
                int height = table.SetColumnWidth(col, table.IsHideParamter);
                table.SetColumnHeaderHeight(col, height);
                dicColumnWidth[colIndex] = dicColumnWidth[colIndex - 1] + table.Columns[colIndex - 1].Width;
                col.ColMenu.SetShowType(table.IsHideParamter);
                if (EditColumnWidth != null)
                    EditColumnWidth(colIndex - startColumnIndex + 1, table.Columns[colIndex].Width, true);
            }
            table.TempColumnHeight = table.MovingColumnMaxHeight;

            for (int i = startColumnIndex; i < table.Columns.Count; i++)
            {
                SetExpandMenuClient(i, table.IsHideParamter ? table.HideParamterColHeight : ColumnHeaderHeight - 1);
            }

            SetVSrollBar();
            if (ColumnWidthChangedHscrollBarVisible != null)
                ColumnWidthChangedHscrollBarVisible(false, false);
        }

        /// <summary>
        /// 更新扩展按钮的位置
        /// </summary>
        public void UpdateExpandMenuLeft(bool isSizeUpdate = false)
        {
            // Rebuilds the offsets of the scrolled columns and moves every menu box. The frozen
            // offsets are rebuilt first when the map has fewer keys than there are frozen columns.
            if (table.Columns.Count == 0)
                return;
            if (dicColumnWidth.Count < startColumnIndex)
            {
                // dicColumnWidth重置 导致width出错
                IniFrozenColumnWidth();
            }

            for (int i = startColumnIndex; i < table.Columns.Count; i++)
            {
                dicColumnWidth[i] = dicColumnWidth[i - 1] + table.Columns[i - 1].Width;
                SetExpandMenuClient(i, ColumnHeaderHeight);
            }
        }

        /// <summary>
        /// 添加列标签
        /// </summary>
        /// <param name="col"></param>
        /// <param name="isInsertCol"></param>
        public void AddColMenu(CyviRa col, bool isInsertCol)
        {
            // Registers a new column's menu as a hidden child chart and routes the column's
            // mouse-up click into OnMouseUp. Offsets are refreshed first so the last column's menu
            // can be placed.
            int colIndex = table.Columns.Count - 1;
            if (dicColumnWidth.Count < startColumnIndex)
                IniFrozenColumnWidth();

            for (int i = startColumnIndex; i < table.Columns.Count; i++)
            {
                dicColumnWidth[i] = dicColumnWidth[i - 1] + table.Columns[i - 1].Width;
            }
            if (dicColumnWidth.ContainsKey(colIndex))
            {
                col.ColMenu.ColumnIndex = colIndex;
                col.ColMenu.SetShowType(table.IsHideParamter);
                SetExpandMenuClient(colIndex, ColumnHeaderHeight - 1);
            }

            // The handler is removed again only by BatchDeleteColMenu.
            col.MouseUpClick += col_MouseUpClick;
            Charts.Add(col.ColMenu);
            col.ColMenu.Visible = false;
            if (isInsertCol)
            {
                UpdateExpandMenuLeft();
            }
        }

        void col_MouseUpClick()
        {
            OnMouseUp(null, null);
        }

        /// <summary>
        /// 删除列菜单
        /// </summary>
        public void DeleteColMenu()
        {
            // Removes the menus of the columns in ColumnCollection from the child charts and
            // re-places the remaining ones.
            if (table.ColumnCollection == null || table.ColumnCollection.Count == 0)
                return;
            foreach (CyviRa col in table.ColumnCollection)
            {
                Charts.Remove(col.ColMenu);
            }
            UpdateExpandMenuLeft();
        }

        /// <summary>
        /// 批量删除列标签
        /// </summary>
        /// <param name="colList"></param>
        public void BatchDeleteColMenu(List<CyviRa> colList)
        {
            foreach (CyviRa col in colList)
            {
                // Removes the mouse-up handler as well as each menu.
                col.MouseUpClick -= col_MouseUpClick;
                Charts.Remove(col.ColMenu);
            }
            UpdateExpandMenuLeft();
        }

        public void DeleteColMenu(CyviRa col)
        {
            Charts.Remove(col.ColMenu);
            UpdateExpandMenuLeft();
        }

        #region 业务方法
        public EMTable DataSource
        {
            set
            {
                // Swaps in a new table. The selected column is kept by ColumnNumber; if it is gone
                // and scrolled columns exist, the last column is selected. Frozen columns are
                // counted into startColumnIndex, and the column marked IsSort is remembered. Both
                // bars are recomputed, then the stored sort is reapplied without toggling, or the
                // rows are renumbered.
                CyviRa col = table.SelectedColumn;
                table.SelectedColumn = null;
                table = value;
                if (table != null)
                {
                    int index = 0;
                    foreach (CyviRa tCol in table.Columns)
                    {
                        if (tCol.Frozen)
                            index++;
                        if (tCol.IsSort)
                            sortColumn = tCol;
                    }

                    startColumnIndex = index;
                    if (col != null)
                    {
                        int restIndex = table.GetColumnIndex(col.ColumnNumber);
                        if (restIndex > -1)
                            table.SelectedColumn = table.Columns[restIndex];

                        else if (table.Columns.Count > startColumnIndex)
                        {
                            table.SelectedColumn = table.Columns[table.Columns.Count - 1];
                        }
                    }
                }
                SetHScrollBar();
                SetVSrollBar();
                if (sortColumn == null)
                    ReSetNo();
                else
                {
                    IndicatorSort(sortColumn, false);
                }
                Refresh();
            }

            get
            {
                return table;
            }
        }

        public void Update(bool isAddIndicator = false, bool isRefresh = true)
        {
            // Recomputes both bars unless they are forbidden. HsMovingWidth takes SetHScrollBar's
            // overflow width, the largest offset. With isAddIndicator the bar also jumps to its
            // end so a new column is in view. Without overflow the offset goes back to 0.
            if (!table.IsForbiddenVScrollBar)
                SetVSrollBar();
            if (!table.IsForbiddenHScrollBar)
            {
                HsMovingWidth = SetHScrollBar();
                if (hScrollBar.Visible)
                {
                    if (isAddIndicator)
                        hScrollBar.SetPostion(hScrollBar.MaxPos);
                }
                else
                    HsMovingWidth = 0;
            }
            ReSetNo();
            if (isAddIndicator)
            {
                for (int i = startColumnIndex; i < table.Columns.Count; i++)
                {
                    SetColMenuClient(table.Columns[i]);
                }
            }
            if (isRefresh)
                Refresh();
        }

        public void SetColMenuClient(CyviRa col)
        {
            if (table.IsForbiddenColMenu)
                return;
            // Only the height changes, to follow the current header height.
            Rectangle rect = col.ColMenu.ClientRectangle;
            col.ColMenu.ClientRectangle = new Rectangle(rect.Left, rect.Top, rect.Width, ColumnHeaderHeight - 1);
        }

        /// <summary>
        /// Refreshes after rows are appended. A table already scrolled to the bottom stays there,
        /// with one more row height added to the offset.
        /// </summary>
        public void AddBlockRefresh()
        {
            //设置滚动条 使滚动到底部
            bool isMaxPosition = vScrollBar.Position == vScrollBar.MaxPos;
            SetHScrollBar();
            SetVSrollBar();
            VisibleRowIndex();
            if (isMaxPosition)
            {
                vScrollBar.SetPostion(vScrollBar.MaxPos);
                if (vScrollBar.Visible && vScrollBar.MaxPos > 0)
                    vsMovingHeight += table.RowHeight;
            }
            Refresh();
        }
        #endregion

        public void Refresh()
        {
            InvalidateRegion(this);
        }

        /// <summary>
        /// Top of the horizontal bar, or 0 when it is hidden.
        /// </summary>
        public int HscrollHeight => hScrollBar.Visible ? hScrollBar.Top : 0;

        public int SelectedIndicatorIndex()
        {
            // Returns the selected column's position counted from the first scrolled column: -1
            // without a selection, and negative for frozen columns.
            if (table.SelectedColumn == null)
                return -1;
            return table.GetColumnIndex(table.SelectedColumn.ColumnNumber) - startColumnIndex;
        }

        public void SetHscrollBarMaxPos()
        {
            // Jumps to the right end, writing the field directly so that no position event fires.
            if (!hScrollBar.Visible || table.IsForbiddenHScrollBar)
                return;
            if (hScrollBar.Position == hScrollBar.MaxPos)
                return;
            hScrollBar.SetPostion(hScrollBar.MaxPos);
            hsMovingWidth = hScrollBar.MaxPos;
            SetVisibleColumnIndex();
        }

        /// <summary>
        /// 重置垂直滚动条
        /// </summary>
        public void SetVsCrollStart()
        {
            if (!vScrollBar.Visible)
            {
                Refresh();
                return;
            }
            SetVSrollBar();
            Refresh();
        }

        /// <summary>
        /// 水平滚动条Sb_Horizontal
        /// </summary>
        public int SetHScrollBar()
        {
            // Sizes the horizontal bar from the summed column widths and returns the overflow in
            // pixels, which is the largest useful offset. Example: Width 1000, total 1400 and a
            // 17-pixel vertical bar: the bar shows, its view is 983 pixels, and the method returns
            // 417.
            if (table.IsForbiddenHScrollBar && Width > 0 && Height > 0 && hsMovingWidth == 0)
            {
                SetVisibleColumnIndex();
            }
            if (Width <= 0 || table.IsForbiddenHScrollBar || Height <= 0 || hScrollBar == null)
                return 0;

            int w = Width;
            int sumWidth = 0;
            foreach (CyviRa col in table.Columns)
            {
                sumWidth += col.Width;
            }
            //滚动条显示上限
            hScrollBar.Visible = sumWidth > w;
            if (hScrollBar.Visible)
            {
                w = w - vScrollBar.Width;
                hScrollBar.MovingOffeset = sumWidth / 2;
                hScrollBar.ClientRectangle = new Rectangle(Left + 1, Bottom - DPIHelper.Instance.ScrollBarSize + 1,
                    vScrollBar.Visible ? Width - vScrollBar.Width : Width, DPIHelper.Instance.ScrollBarSize);
            }
            else
            {
                // A hidden bar takes no height and resets the offset to 0.
                if (hScrollBar.Height > 0)
                    hScrollBar.Height = 0;
                if (hsMovingWidth != 0)
                    HsMovingWidth = 0;
            }
            hScrollBar.SetScrollData(w, sumWidth);
            // A position at or past MaxPos is pinned there, so shrinking the table does not leave
            // blank space.
            if (hScrollBar.Position >= hScrollBar.MaxPos)
            {
                hScrollBar.SetPostion(hScrollBar.MaxPos);
                if (hsMovingWidth != hScrollBar.MaxPos)
                    HsMovingWidth = hScrollBar.MaxPos;
            }
            SetVisibleColumnIndex();

            int v = sumWidth - w;
            return v > 0 ? v : 0;
        }

        /// <summary>
        /// 垂直滚动条Sb_Vertical
        /// </summary>
        public void SetVSrollBar()
        {
            try
            {
                // Sizes the vertical bar from the visible rows. Without height, or with the bar
                // forbidden, it only recomputes the row window.
                if (Height <= 0 || vScrollBar == null || table.IsForbiddenVScrollBar)
                {
                    VisibleRowIndex();
                    return;
                }

                int h = hScrollBar.Visible ? Height - DPIHelper.Instance.ScrollBarSize : Height;
                if (table.IsMultiHeader)
                    h = h - table.MergeColumnHeight;
                // Hidden rows take no height. The local count shadows the visibleRowCount field,
                // which is left unchanged here.
                int rowSumHeight = 0;
                int visibleRowCount = 0;
                foreach (GarmeRia row in table.Rows)
                {
                    if (!row.Visible)
                        continue;
                    rowSumHeight += table.RowHeight;// 隐藏行不计入高度
                    visibleRowCount++;
                }

                // With no height left, the bar hides and the window covers all rows.
                if (h == 0)
                {
                    if (vScrollBar.Visible)
                        vScrollBar.Visible = false;
                    firstRowIndex = 0;
                    lastRowIndex = table.Rows.Count;
                    return;
                }
                // The bar shows when the rows are taller than the height under the header.
                vScrollBar.Visible = rowSumHeight > h - ColumnHeaderHeight;

                if (vScrollBar.Visible && table.Rows.Count > 0)
                {
                    vScrollBar.MovingOffeset = (table.Rows.Count / 2) * table.RowHeight;
                }

                SetVscrollBarClient();//set height
                if (!vScrollBar.Visible)
                {
                    vScrollBar.Height = 0;
                    vsMovingHeight = 0;
                }
                if (VscrollBarSizeChanged != null)
                    VscrollBarSizeChanged(vScrollBar.Height);

                if (!(table.Rows.Count > 0))
                {
                    firstRowIndex = 0;
                    lastRowIndex = table.Rows.Count;
                    return;
                }

                // The bar scrolls in rows. Example: 500 pixels, a 63-pixel header and RowHeight 24
                // give 18 rows per view; with 40 visible rows the bar gets 18 and 40.
                int maxRowNumber = (h - ColumnHeaderHeight) / table.RowHeight;
                vScrollBar.SetScrollData(maxRowNumber, visibleRowCount);
                if (vScrollBar.Position >= vScrollBar.MaxPos)
                {
                    if (vScrollBar.Height > 0)
                        vScrollBar.SetPostion(vScrollBar.MaxPos);
                    vsMovingHeight = table.RowHeight * vScrollBar.MaxPos;
                }

                // When offset and position disagree, the position is reset to the offset's row.
                if (vScrollBar.Position * table.RowHeight != vsMovingHeight)
                {
                    int index = vsMovingHeight / table.RowHeight;
                    vScrollBar.SetPostion(index);
                }

                VisibleRowIndex();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：设置纵向滚动条 " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 向上滚动
        /// </summary>
        private void ScrollToUp()
        {
            // Moves the selection one row up, scrolling one row when the selected row is the first
            // drawn. At row 0 it stays there and scrolls to the top. The selected cell follows the
            // selected column.
            try
            {
                if (table.Rows.Count == 0 || table.SelectedRow == null)
                    return;

                int selectedRowIndex = table.GetRowIndex(table.SelectedRow.RowNumber);
                if (selectedRowIndex < 0)
                    return;
                // The bar position counts rows, not pixels.
                int scrollMoveingHeight = vScrollBar.Position;

                GarmeRia row = null;

                if (selectedRowIndex > 0)
                {
                    if (selectedRowIndex == firstRowIndex)
                    {

                        scrollMoveingHeight--;
                        if (scrollMoveingHeight < 0)
                            scrollMoveingHeight = 0;
                        // 修改隐藏行的距离
                        vsMovingHeight = scrollMoveingHeight * table.RowHeight;
                    }
                    row = table.Rows[selectedRowIndex - 1];
                }
                else
                {
                    row = table.Rows[0];
                    scrollMoveingHeight = 0;
                    vsMovingHeight = table.RowHeight * scrollMoveingHeight;
                }
                // hasChange is true when the target row is already the selected one, and then
                // SelectedRowChanged is not raised.
                bool hasChange = false;
                if (table.SelectedRow != null)
                    hasChange = table.SelectedRow.RowNumber == row.RowNumber;

                table.SelectedRow = row;

                if (table.SelectedColumn != null)
                {
                    int selectedColumnIndex = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);
                    table.SelectedCell = table.SelectedRow.CellList[selectedColumnIndex];
                }

                vScrollBar.SetPostion(scrollMoveingHeight);
                VisibleRowIndex();
                Refresh();
                if (hasChange)
                    return;
                if (SelectedRowChanged != null)
                    SelectedRowChanged(table.SelectedRow);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("垂直滚动条移动|向上移动：" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// 向下滚动
        /// </summary>
        private void ScrollToDown()
        {
            // Mirror of ScrollToUp. It moves one row down, scrolling when at the last drawn row,
            // clamped to MaxPos; on the last row the selection stays.
            try
            {
                if (table.Rows.Count == 0 || table.SelectedRow == null)
                    return;

                int selectedRowIndex = table.GetRowIndex(table.SelectedRow.RowNumber);
                if (selectedRowIndex < 0)
                    return;
                int scrollMoveingHeight = vScrollBar.Position;

                GarmeRia row = null;

                if (selectedRowIndex < table.Rows.Count - 1)
                {

                    if (selectedRowIndex == lastRowIndex - 1)
                    {

                        scrollMoveingHeight++;
                        if (scrollMoveingHeight > vScrollBar.MaxPos)
                            scrollMoveingHeight = vScrollBar.MaxPos;
                        // 修改隐藏行的距离
                        vsMovingHeight = scrollMoveingHeight * table.RowHeight;
                    }
                    row = table.Rows[selectedRowIndex + 1];
                }
                else
                {
                    row = table.Rows[table.Rows.Count - 1];
                    scrollMoveingHeight = vScrollBar.MaxPos;
                    vsMovingHeight = table.RowHeight * scrollMoveingHeight;
                }
                bool hasChange = false;
                if (table.SelectedRow != null)
                    hasChange = table.SelectedRow.RowNumber == row.RowNumber;

                table.SelectedRow = row;

                if (table.SelectedColumn != null)
                {
                    int selectedColumnIndex = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);
                    table.SelectedCell = table.SelectedRow.CellList[selectedColumnIndex];
                }

                vScrollBar.SetPostion(scrollMoveingHeight);
                VisibleRowIndex();
                Refresh();
                if (hasChange)
                    return;
                if (SelectedRowChanged != null)
                    SelectedRowChanged(table.SelectedRow);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("垂直滚动条移动|向下移动：" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// 对于树形截面数据,进行向上选择:
        /// 当选择其子节点，且不在可见区域内时，进行垂直滚动
        /// </summary>
        public void ScrollToUpForTree()
        {
            // Tree variant of ScrollToUp: it skips hidden rows when picking the previous row and
            // raises no event.
            try
            {
                if (table.Rows.Count == 0 || table.SelectedRow == null)
                    return;

                int selectedRowIndex = table.GetRowIndex(table.SelectedRow.RowNumber);
                if (selectedRowIndex < 0)
                    return;
                int scrollMoveingHeight = vScrollBar.Position;


                if (selectedRowIndex > 0)
                {
                    //假如在可见区域内 说明不需要改变
                    if (selectedRowIndex == firstRowIndex)
                    {

                        scrollMoveingHeight--;
                        if (scrollMoveingHeight < 0)
                            scrollMoveingHeight = 0;
                        // 修改隐藏行的距离
                        vsMovingHeight = scrollMoveingHeight * table.RowHeight;
                    }
                    int nextRowIndex = selectedRowIndex - 1;
                    // Row 0 is not examined. When no visible row is found above, the row just
                    // above is taken.
                    for (int i = nextRowIndex; i > 0; i--)
                    {
                        if (!table.Rows[i].Visible)
                            continue;
                        nextRowIndex = i;
                        break;
                    }
                    table.SelectedRow = table.Rows[nextRowIndex];
                }
                else
                {
                    scrollMoveingHeight = 0;
                    vsMovingHeight = table.RowHeight * scrollMoveingHeight;
                    table.SelectedRow = table.Rows[0];
                }

                vScrollBar.SetPostion(scrollMoveingHeight);
                Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("垂直滚动条移动|向上移动：" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// 对于树形截面数据,进行向下选择:
        /// 当选择其子节点，且不在可见区域内时，进行垂直滚动
        /// </summary>
        public void ScrollToDownForTree()
        {
            // Tree variant of ScrollToDown: it skips hidden rows when picking the next row and
            // raises no event.
            try
            {
                if (table.Rows.Count == 0 || table.SelectedRow == null)
                    return;

                int selectedRowIndex = table.GetRowIndex(table.SelectedRow.RowNumber);
                if (selectedRowIndex < 0)
                    return;
                int scrollMoveingHeight = vScrollBar.Position;


                if (selectedRowIndex < table.Rows.Count - 1)
                {
                    if (selectedRowIndex == lastRowIndex - 1)
                    {

                        scrollMoveingHeight++;
                        if (scrollMoveingHeight > vScrollBar.MaxPos)
                            scrollMoveingHeight = vScrollBar.MaxPos;
                        // 修改隐藏行的距离
                        vsMovingHeight = scrollMoveingHeight * table.RowHeight;
                    }
                    int nextRowIndex = selectedRowIndex + 1;
                    for (int i = nextRowIndex; i < table.Rows.Count; i++)
                    {
                        if (!table.Rows[i].Visible)
                            continue;
                        nextRowIndex = i;
                        break;
                    }
                    table.SelectedRow = table.Rows[nextRowIndex];

                }
                else
                {
                    scrollMoveingHeight = vScrollBar.MaxPos;
                    vsMovingHeight = table.RowHeight * scrollMoveingHeight;
                    table.SelectedRow = table.Rows[table.Rows.Count - 1];
                }

                vScrollBar.SetPostion(scrollMoveingHeight);
                Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("垂直滚动条移动|向下移动：" + ex.StackTrace + ex.Message);
            }
        }


        /// <summary>
        /// 向右滚动
        /// </summary>
        private void ScrollToRight()
        {
            // Moves the selected column one to the right, scrolling so its right edge lines up
            // with the view's right edge. Example: right edge 1300, view 1000 and offset 100 grow
            // the offset by 200 to 300. At the last column it scrolls to the end unless horizontal
            // scrolling is forbidden.
            try
            {
                if (table.SelectedColumn == null)
                    return;
                int selectedColIndex = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);

                if (selectedColIndex < 0)
                    return;
                // rHeight is the view width, minus the vertical bar when shown.
                int rHeight = vScrollBar.Visible ? Width - vScrollBar.Width : Width;

                if (selectedColIndex < table.Columns.Count - 1)
                {
                    if (dicColumnWidth[selectedColIndex + 1] + table.Columns[selectedColIndex + 1].Width > rHeight)
                    {
                        int width = dicColumnWidth[selectedColIndex + 1] + table.Columns[selectedColIndex + 1].Width - rHeight - hsMovingWidth;
                        HsMovingWidth += width;
                    }
                    table.SelectedColumn = table.Columns[selectedColIndex + 1];
                    table.SelectedCell = table.SelectedRow.CellList[selectedColIndex + 1];
                }
                else
                {
                    if (!table.IsForbiddenHScrollBar)
                        HsMovingWidth = hScrollBar.MaxPos;
                    table.SelectedColumn = table.Columns[selectedColIndex];
                    table.SelectedCell = table.SelectedRow.CellList[selectedColIndex];
                }

                if (!table.IsForbiddenHScrollBar)
                    hScrollBar.SetPostion(HsMovingWidth);
                Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("水平滚动条移动|向右移动：" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// 向左滚动
        /// </summary>
        private void ScrollToLeft()
        {
            // Moves the selection one column left, scrolling back when that column starts left of
            // the frozen edge. Example: column at 400, offset 300 and frozen edge 150: 400 < 450,
            // so the offset drops by 50 and the column starts at the edge. From the first scrolled
            // column or a frozen one, the selection goes to the first scrolled column and the
            // offset to 0.
            try
            {
                if (table.SelectedColumn == null)
                    return;
                int selectedColIndex = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);
                if (selectedColIndex > startColumnIndex)
                {
                    if (dicColumnWidth[selectedColIndex - 1] > hsMovingWidth + dicColumnWidth[startColumnIndex])
                    {
                        table.SelectedColumn = table.Columns[selectedColIndex - 1];
                    }
                    else
                    {
                        if (dicColumnWidth[selectedColIndex - 1] < hsMovingWidth + dicColumnWidth[startColumnIndex])
                        {
                            int width = hsMovingWidth + dicColumnWidth[startColumnIndex] - dicColumnWidth[selectedColIndex - 1];
                            HsMovingWidth -= width;
                        }
                        table.SelectedColumn = table.Columns[selectedColIndex - 1];
                    }
                    table.SelectedCell = table.SelectedRow.CellList[selectedColIndex - 1];
                }
                else
                {
                    if (table.Columns.Count >= startColumnIndex)
                    {
                        table.SelectedColumn = table.Columns[startColumnIndex];
                        if (!table.SelectedColumn.Frozen)
                            table.SelectedCell = table.SelectedRow.CellList[startColumnIndex];
                    }
                    HsMovingWidth = 0;
                }
                hScrollBar.SetPostion(HsMovingWidth);
                Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("水平滚动条移动|向右移动：" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// 减速移动
        /// </summary>
        private void ScrollBarStop()
        {
            // Stops any running scroll bar motion; presses and releases call this first.
            if (vScrollBar != null && vScrollBar.Visible)
                vScrollBar.Cancel();
            if (hScrollBar != null && hScrollBar.Visible)
                hScrollBar.Cancel();
        }

        /// <summary>
        /// PageUp
        /// </summary>
        private void PageUp()
        {
            // Scrolls back by the number of rows currently drawn. Example: with rows 40 to 60
            // drawn it goes 20 rows back, and the position drops by 20, clamped at 0.
            if (table.Rows.Count == 0 || firstRowIndex == 0 || !vScrollBar.Visible)
                return;
            // 每减去当前可见行，提示不足减去行数
            int currentRowCount = lastRowIndex - firstRowIndex;
            firstRowIndex = firstRowIndex - currentRowCount > 0 ? firstRowIndex - currentRowCount : 0;
            lastRowIndex = firstRowIndex + currentRowCount;
            int y = vScrollBar.Position;
            y -= currentRowCount;
            if (y < 0)
                y = 0;
            // 修改隐藏行的距离
            vsMovingHeight = table.RowHeight * y;
            vScrollBar.SetPostion(y);
            InvalidateRegion(this);
        }

        /// <summary>
        /// PageDown
        /// </summary>
        private void PageDown()
        {
            // Scrolls forward by the drawn row count, clamped at MaxPos; the new position also
            // becomes firstRowIndex.
            if (table.Rows.Count == 0 || lastRowIndex == table.Rows.Count || !vScrollBar.Visible)
                return;
            int currentRowCount = lastRowIndex - firstRowIndex;
            lastRowIndex = lastRowIndex + currentRowCount > table.Rows.Count ? table.Rows.Count : lastRowIndex + currentRowCount;
            int y = vScrollBar.Position;
            y += currentRowCount;
            if (y > vScrollBar.MaxPos)
                y = vScrollBar.MaxPos;
            firstRowIndex = y;
            // 修改隐藏行的距离
            vsMovingHeight = table.RowHeight * y;
            vScrollBar.SetPostion(y);
            InvalidateRegion(this);
        }

        /// <summary>
        /// 新闻广播启动时，更改列表高度
        /// </summary>
        /// <param name="movingHeight"></param>
        public void SetVsMovingHeightforNewBroad(int movingHeight,int rowCount)
        {
            // Sets the offset from outside, together with the number of rows to show. Example: 50
            // rows, 20 shown and an offset of 40 rows would end the window at 60, so it is clamped
            // to rows 30 to 50 and the offset to 30 rows.
            vsMovingHeight = movingHeight;
            if (table.Rows.Count == 0)
            {
                if (vScrollBar.Position > 0)
                    vScrollBar.SetPostion(0);
                if (firstRowIndex > 0)
                    firstRowIndex = 0;
            }
            else
            {
                firstRowIndex = vsMovingHeight / table.RowHeight;
                lastRowIndex = firstRowIndex + rowCount;
                if (!(lastRowIndex < table.Rows.Count))
                {
                    lastRowIndex = table.Rows.Count;
                    if (table.Rows.Count > rowCount)
                    {
                        firstRowIndex = lastRowIndex - rowCount;
                    }
                    else
                        firstRowIndex = 0;
                    vsMovingHeight = firstRowIndex * table.RowHeight;
                }
                vScrollBar.SetPostion(firstRowIndex);
            }

        }

        /// <summary>
        /// 按钮列鼠标点击
        /// </summary>
        /// <param name="location"></param>
        private void BtnColumnClick(Point location)
        {
            // Sends a press to the button columns of the frozen block or of the drawn scrolled
            // window, depending on which side of the frozen edge it lands.
            if (table.Rows.Count == 0 || table.SelectedRow == null)
                return;
            if (location.X < dicColumnWidth[startColumnIndex] + Left)
            {
                for (int i = 0; i < startColumnIndex; i++)
                {
                    BtnClickEvent(location, i);
                }
            }
            else
            {
                for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                {
                    BtnClickEvent(location, i);
                }
            }
        }

        private void BtnClickEvent(Point location, int i)
        {
            switch (table.Columns[i].ColumnType)
            {
                // btnColIndex is remembered so OnMouseUp can clear the pressed state.
                case ColumnMode.ButtonColumn:
                    btnColIndex = i;
                    EllaDex currentCell = table.SelectedRow.CellList[i];
                    if (currentCell.TextRect.Contains(location))
                    {
                        if (!currentCell.IsCalculateIndicator)
                        {
                            currentCell.IsMouseClickEdit = true;
                            if (EditClickEvent != null && currentCell.CheckboxRect.Contains(location))
                                EditClickEvent(table.SelectedRow, i);
                        }
                    }
                    break;
                case ColumnMode.MoreButtonColumn:
                    btnColIndex = i;
                    if (table.SelectedRow.CellList[i].TextRect.Contains(location))
                    {
                        if (location.X < table.SelectedRow.CellList[i].TextRect.Left + table.SelectedRow.CellList[i].TextRect.Width / 2 - 4)
                        {
                            table.SelectedRow.CellList[i].IsMouseClickEdit = true;
                            if (EditClickEvent != null)
                                EditClickEvent(table.SelectedRow, i);
                        }
                        else
                        {
                            table.SelectedRow.CellList[i].IsMouseClickDelete = true;
                            if (DeleteClickEvent != null)
                                DeleteClickEvent(table.SelectedRow);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Updates hover state for headers and for the cells under the pointer, one column at a
        /// time, in the frozen block or in the drawn window.
        /// </summary>
        private void BtnColumnMouseMoving(Point locatoin)
        {
            try
            {
                if (rowCheckboxCell != null)
                {
                    if (rowCheckboxCell.IsMouseHover)
                        rowCheckboxCell.IsMouseHover = false;
                }
                if (table.Rows.Count == 0 || table.SelectedRow == null)
                    return;
                if (locatoin.X < dicColumnWidth[startColumnIndex] + Left)
                {
                    for (int i = 0; i < startColumnIndex; i++)
                    {
                        SetMovingStatus(locatoin, i);
                    }
                }
                else
                {
                    for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                    {
                        SetMovingStatus(locatoin, i);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Header hover shows the full header and unit as a tooltip when the header is truncated
        /// and the pointer is not on the menu. Body hover updates per-type hover flags, tooltips
        /// and the Hand cursor over clickable parts. Columns not under the pointer are left alone.
        /// </summary>
        private void SetMovingStatus(Point locatoin, int i)
        {
            CyviRa col = table.Columns[i];
            if (locatoin.X < col.HeaderRect.Left || locatoin.X > col.HeaderRect.Right)
                return;
            bool isSetCursor = false;//是否设置Hand
            bool isShowToolTip = false;//是否显示toolTip
            if (col.HeaderRect.Contains(locatoin))
            {
                if (col.IsShowEllipsis && !col.ColMenu.ClientRectangle.Contains(locatoin))
                {
                    toolTip.SetToolTip(ParentControl, col.Header + col.UnitString);
                    toolTip.Active = true;
                }
                else
                {
                    toolTip.Active = false;
                }
            }
            else
            {
                switch (col.ColumnType)
                {
                    case ColumnMode.MoreButtonColumn:
                        // The left half of an action cell hovers edit and the right half delete,
                        // split at the center minus 4 pixels as in BtnClickEvent.
                        for (int j = firstRowIndex; j < lastRowIndex; j++)
                        {
                            GarmeRia row = table.Rows[j];
                            if (row.CellList[i].TextRect.Contains(locatoin))
                            {
                                isSetCursor = true;
                                if (locatoin.X < row.CellList[i].TextRect.Left + row.CellList[i].TextRect.Width / 2 - 4)
                                {
                                    row.CellList[i].IsMouseHoverEdit = true;
                                    row.CellList[i].IsMouseHoveDelte = false;
                                }
                                else
                                {
                                    row.CellList[i].IsMouseHoverEdit = false;
                                    row.CellList[i].IsMouseHoveDelte = true;
                                }
                            }
                            else
                            {
                                row.CellList[i].IsMouseHoverEdit = false;
                                row.CellList[i].IsMouseHoveDelte = false;
                            }
                        }
                        break;
                    case ColumnMode.ButtonColumn:
                        // A button cell hovers while the pointer is in it. The Hand cursor needs
                        // the button area, and any pressed state is cleared.
                        for (int j = firstRowIndex; j < lastRowIndex; j++)
                        {
                            EllaDex cell = table.Rows[j].CellList[i];
                            cell.IsMouseHoverEdit = !cell.IsCalculateIndicator && cell.TextRect.Contains(locatoin);
                            if (locatoin.Y > cell.TextRect.Top && locatoin.Y < cell.TextRect.Bottom)
                            {
                                if (cell.CheckboxRect.Contains(locatoin))
                                    isSetCursor = true;
                                if (table.IsDataFilter)
                                {
                                    isShowToolTip = true;
                                    toolTip.SetToolTip(ParentControl, cell.CellValue);
                                    toolTip.Active = true;
                                }
                            }
                            cell.IsMouseClickEdit = false;
                        }
                        if (!isShowToolTip)
                            toolTip.Active = false;
                        break;
                    case ColumnMode.ComboxColumn:
                        for (int j = firstRowIndex; j < lastRowIndex; j++)
                        {
                            EllaDex cell = table.Rows[j].CellList[i];
                            // Combo cells show their full value as a tooltip when truncated.
                            if (cell.TextRect.Contains(locatoin))
                            {
                                if (cell.IsShowEllipsis)
                                {
                                    isShowToolTip = true;
                                    toolTip.SetToolTip(ParentControl, cell.CellValue);
                                    toolTip.Active = true;
                                }
                                break;
                            }
                        }
                        if (!isShowToolTip)
                            toolTip.Active = false;
                        break;
                    case ColumnMode.CheckBoxColumn:
                        // The check box cell under the pointer becomes rowCheckboxCell, so its
                        // hover can be cleared on the next move.
                        for (int j = firstRowIndex; j < lastRowIndex; j++)
                        {
                            EllaDex cell = table.Rows[j].CellList[i];
                            cell.IsMouseHover = cell.TextRect.Contains(locatoin);
                            if (cell.TextRect.Contains(locatoin))
                            {
                                isSetCursor = true;
                                rowCheckboxCell = cell;
                            }
                        }
                        break;

                    case ColumnMode.TreeColumn:
                        // Tree cells show the Hand cursor over their arrow or port button; the
                        // first match ends the scan.
                        for (int j = firstRowIndex; j < lastRowIndex; j++)
                        {
                            GarmeRia row = table.Rows[j];
                            if (!row.Visible)
                                continue;
                            EllaDex cell = row.CellList[i];
                            cell.IsMouseHover = cell.TextRect.Contains(locatoin);
                            if (cell.ArrawRect.Contains(locatoin))
                            {
                                isSetCursor = true;
                                break;
                            }
                            else if (cell.IsHasBlockPort && cell.TextRect.Contains(locatoin))
                            {
                                cell.IsMouseHoverEdit = true;
                                cell.IsMouseClickEdit = cell.PortRect.Contains(locatoin);
                                if (cell.PortRect.Contains(locatoin))
                                    isSetCursor = true;
                                seqCell = cell;
                                break;
                            }

                        }
                        break;

                    default:
                        bool isValid = col.ColumnType == ColumnMode.CheckBoxColumn && locatoin.X > col.HeaderRect.Left && locatoin.X < col.HeaderRect.Right;

                        for (int j = firstRowIndex; j < lastRowIndex; j++)
                        {
                            try
                            {
                                GarmeRia currentRow = table.Rows[j];
                                if (!currentRow.Visible)
                                    continue;
                                EllaDex cell = currentRow.CellList[i];

                                if (locatoin.Y < cell.TextRect.Top || locatoin.Y > cell.TextRect.Bottom)
                                    continue;

                                if (locatoin.X > cell.TextRect.Left && locatoin.X < cell.TextRect.Right)
                                {
                                    if (cell.IsShowEllipsis || (table.IsDataFilter && col.ColumnType == ColumnMode.TextBoxColumn))
                                    {
                                        isShowToolTip = true;
                                        toolTip.SetToolTip(ParentControl, cell.CellValue);
                                        toolTip.Active = true;
                                    }

                                    if (!isValid && !cell.IsHasBlockPort)
                                    {
                                        if (cell.ArrawRect.Contains(locatoin) || cell.CheckboxRect.Contains(locatoin))
                                            isSetCursor = true;
                                    }
                                    // Sequence hover applies only to cells right of the frozen
                                    // block.
                                    if (cell.IsHasSequence && cell.TextRect.Contains(locatoin))
                                    {
                                        if (startColumnIndex >= 1 && table.Columns.Count > 0)
                                        {
                                            int lastColRight = table.Columns[startColumnIndex - 1].HeaderRect.X + table.Columns[startColumnIndex - 1].Width;
                                            if (cell.TextRect.X >= lastColRight)
                                            {
                                                cell.IsMouseHoverEdit = true;
                                                cell.IsMouseClickEdit = cell.ArrawRect.Contains(locatoin);
                                                seqCell = cell;
                                            }
                                        }
                                    }
                                    if (cell.IsHasBlockPort && cell.TextRect.Contains(locatoin))
                                    {
                                        cell.IsMouseHoverEdit = true;
                                        cell.IsMouseClickEdit = cell.PortRect.Contains(locatoin);
                                        if (cell.PortRect.Contains(locatoin))
                                            isSetCursor = true;
                                        seqCell = cell;
                                        break;
                                    }

                                }
                                else
                                {
                                    isSetCursor = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtility.LogTableMessage("错误11：" + ex.Message + ex.StackTrace + "行数：" + table.Rows.Count.ToString() + "：当前行：" + j.ToString() + " 可见行：" + lastRowIndex.ToString() + " 列：" + i.ToString() + " 列个数：" + table.Columns.Count.ToString() + "--------");
                            }
                            break;
                        }

                        if (!isShowToolTip)
                            toolTip.Active = false;
                        break;
                }
                // Only body hover sets the cursor; header hover returns before this point.
                ParentControl.Cursor = isSetCursor ? Cursors.Hand : Cursors.Default;
            }
        }

        /// <summary>
        /// 设置列头缩进
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool ExpandColumnParamter(int y)
        {
            // Toggles the header height when y, with the vertical offset removed, hits the expand
            // button band just above the header bottom; only STOCK tables do this. Expanding saves
            // the current height and switches to MovingColumnMaxHeight, and collapsing restores
            // the saved height.
            if (browserType != BrowserType.STOCK || browserType == BrowserType.New3Board)
                return false;
            int minY = Top + ColumnHeaderHeight - table.EmTableStyle.Col_Expand_Image.Height - 4;
            int maxY = Top + ColumnHeaderHeight - 4;
            if (y - vsMovingHeight < maxY && y - vsMovingHeight > minY)
            {
                if (table.IsExpand)
                {
                    table.IsExpand = false;
                    table.TempColumnHeight = currentColHeaderHeight;
                    currentColHeaderHeight = table.MovingColumnMaxHeight;
                }
                else
                {
                    table.IsExpand = true;
                    currentColHeaderHeight = table.TempColumnHeight;
                    table.TempColumnHeight = table.MovingColumnMaxHeight;
                }

                UpdateExpandMenuLeft();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 重载双击事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
                return;
            base.OnMouseDoubleClick(sender, e);
            // A header double click needs the selected column's HeaderRect to contain the point; a
            // row double click must land in the selected row's band.
            if (e.Y >= Top && e.Y <= Top + ColumnHeaderHeight)
            {
                if (browserType == BrowserType.BLOCKSEQUENCE)
                    return;
                if (DoubleClickEvent != null && table.SelectedColumn != null)
                    if (table.SelectedColumn.HeaderRect.Contains(e.Location))
                        DoubleClickEvent(null, table.SelectedColumn);
            }
            else if (e.Y > Top + ColumnHeaderHeight && table.Rows.Count > 0)
            {
                if (DoubleClickEvent != null && table.SelectedRow != null)
                {
                    EllaDex cell = table.SelectedRow.CellList[0];
                    if (e.Y > cell.TextRect.Top && e.Y < cell.TextRect.Bottom)
                        DoubleClickEvent(table.SelectedRow, null);
                }
            }
        }

        /// <summary>
        /// 重载单击事件
        /// </summary>
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
                return;
            base.OnMouseClick(sender, e);
            try
            {
                if (MouseClick != null)
                    MouseClick(sender, e);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("MouseClick：" + ex);
            }
        }

        /// <summary>
        /// 重载鼠标按下事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Handles a press: guide mode first, then it stops scrolling, ignores presses beyond
            // the table, records the press point, selects through FixColAndRow and does the
            // per-button follow-up.
            try
            {
                if (IsHasMengCeng)
                {
                    if (GuideMouseDown != null)
                        GuideMouseDown(e.Location);
                    return;
                }

                ScrollBarStop();
                base.OnMouseDown(sender, e);
                // Presses more than 3 pixels right of the last drawn header are ignored.
                if (lastVisibleColumnIndex > -1)
                {
                    if (table.Columns.Count > 0 && table.Columns.Count > lastVisibleColumnIndex)
                    {
                        if (e.X > table.Columns[lastVisibleColumnIndex].HeaderRect.Right + 3)
                            return;
                    }
                }
                //表格没有数据时
                int lastRowNum = lastRowIndex - 1;
                // Presses below the last visible drawn row are ignored; hidden rows at the end are
                // skipped to find that row.
                if (table.Rows.Count > 0 && lastRowIndex <= table.Rows.Count && lastRowIndex > 0)
                {
                    if (!table.Rows[lastRowNum].Visible)
                    {
                        for (int i = lastRowIndex - 2; i >= 0; i--)
                        {
                            if (!table.Rows[i].Visible)
                                continue;
                            lastRowNum = i;
                            break;
                        }
                    }
                    if (e.Y > table.Rows[lastRowNum].CellList[0].TextRect.Bottom)
                        return;
                }

                // movingPoint holds content coordinates at press time: x plus the horizontal
                // offset and y plus the vertical offset. currentMovingX is relative to Left and is
                // the base for width drags.
                movingPoint.X = e.X - Left + HsMovingWidth;
                currentMovingX = e.X - Left;
                movingPoint.Y = e.Y + vsMovingHeight;

                isAction = true;
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        isMouseDown = true;
                        mouseDownX = e.X;
                        if (this.CellSectedBeforeEvent != null)
                            this.CellSectedBeforeEvent(table.SelectedColumn == null ? -1 : table.GetColumnIndex(table.SelectedColumn.ColumnNumber));

                        FixColAndRow(e.Location, false);
                        Refresh();

                        // A width resize skips auto-scrolling.
                        if (transerColumnMode == TransferColumnMode.LastColumn || transerColumnMode == TransferColumnMode.CurrentColumn)
                        {
                            break;
                        }
                        // 定位列数据后，调整数据在可见区域

                        if (table.SelectedColumn != null && !isCheckColMouseDown)
                        {
                            // Presses inside the frozen block do not auto-scroll.
                            if (startColumnIndex >= 1 && table.Columns.Count > 0)
                            {
                                int lastColRight = table.Columns[startColumnIndex - 1].HeaderRect.X + table.Columns[startColumnIndex - 1].Width;
                                if (mouseDownX < lastColRight)
                                    return;
                            }
                            int colIndex = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);
                            if (colIndex > -1)
                            {
                                bool isHorizationlMove = false;
                                // A selected column cut by the frozen edge or the right edge is
                                // scrolled fully into view. Example: frozen edge 200, offset 180
                                // and a column at 350 with width 100: its left is at 170, so the
                                // offset drops by 30.
                                int width = dicColumnWidth[colIndex] - HsMovingWidth;
                                if (width < dicColumnWidth[startColumnIndex] && width + table.Columns[colIndex].Width > dicColumnWidth[startColumnIndex])
                                {
                                    //左移
                                    isHorizationlMove = true;
                                    int t = dicColumnWidth[startColumnIndex] - width;
                                    HsMovingWidth -= t;

                                }
                                else if (width < Width && width + table.Columns[colIndex].Width > Width)
                                {
                                    //右移
                                    isHorizationlMove = true;
                                    int t = width + table.Columns[colIndex].Width - Width;
                                    HsMovingWidth += t;

                                }
                                if (HScrollBarPostionChanged != null && isHorizationlMove)
                                    HScrollBarPostionChanged(hsMovingWidth, true);

                                SetVscrollBarClient();
                            }
                        }

                        break;
                    case MouseButtons.Right:
                        // A right press selects without clearing a multi-selection, then may raise
                        // the context menu.
                        FixColAndRow(e.Location, true);
                        if (browserType == BrowserType.StockFilter)
                            return;
                        if (e.Y > Top && e.X > Left)
                        {
                            int colHeaderBottom = Top + ColumnHeaderHeight;
                            if (table.IsMultiHeader)
                                colHeaderBottom += table.MergeColumnHeight;
                            if (e.Y < colHeaderBottom)
                            {
                                if (e.X > Left && ShowTableRightMenuEvent != null)
                                {
                                    ShowTableRightMenuEvent(e.Location);
                                }
                            }
                            else if (table.Rows.Count > 0 && ShowTableRightMenuEvent != null)
                            {
                                ShowTableRightMenuEvent(e.Location);
                            }
                        }

                        Refresh();
                        if (VscrollBarVisible)
                        {
                            // A right press cancels a thumb drag of the vertical bar.
                            if (vScrollBar.IsThumbMouseClick && vScrollBar.IsThumbMoving)
                            {
                                vScrollBar.Cancel();
                            }
                        }
                        break;
                }

                if (MouseDown != null)
                    MouseDown(e);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("MouseDown" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 重载键盘按下事件
        /// </summary>
        /// <param name="e"></param>
        public override bool OnKeyDown(object sender, KeyEventArgs e)
        {
            // isDone starts as the base result, so a key the base already handled returns without
            // reaching KeyDown.
            bool isDone = base.OnKeyDown(sender, e);
            try
            {
                // Ctrl+A selects all rows. Ctrl+F skips the navigation keys and goes on to
                // KeyDown.
                if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.A)
                {
                    CtrlA();
                }
                else if (!(Control.ModifierKeys == Keys.Control && e.KeyData == Keys.F))
                {
                    // Navigation keys are consumed here; other keys fall through to KeyDown.
                    switch (e.KeyData)
                    {
                        case Keys.Up:
                            ScrollToUp();
                            if (VscrollKeyDownEvent != null)
                                VscrollKeyDownEvent();
                            isDone = true;
                            break;
                        case Keys.Down:
                            ScrollToDown();
                            if (VscrollKeyDownEvent != null)
                                VscrollKeyDownEvent();
                            isDone = true;
                            break;
                        case Keys.Left:
                            ScrollToLeft();
                            isDone = true;
                            break;
                        case Keys.Right:
                            ScrollToRight();
                            isDone = true;
                            break;
                        case Keys.PageUp:
                            PageUp();
                            isDone = true;
                            break;
                        case Keys.PageDown:
                            PageDown();
                            isDone = true;
                            break;
                        default:

                            break;
                    }
                    if (isDone)
                        return isDone;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + Environment.NewLine + ex.StackTrace);
            }
            // Keys not consumed above reach KeyDown, including any key whose handling threw and
            // was logged.
            if (KeyDown != null)
            {
                isDone = KeyDown(sender, e);
            }
            return isDone;
        }

        /// <summary>
        /// CTRL + A选中所有行
        /// </summary>
        private void CtrlA()
        {
            // Marks every row selected and sets isAllSelected, so the next left click can undo it.
            foreach (GarmeRia row in table.Rows)
            {
                row.Selected = true;
            }
            this.isAllSelected = true;
            Refresh();
        }

        /// <summary>
        /// 重载鼠标移动事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            // While a button is held, moves drive the armed drag; otherwise they update hover,
            // menus, tooltips and cursors.
            if (IsHasMengCeng)
                return;

            base.OnMouseMove(sender, e);
            try
            {
                if (isMouseDown)
                {
                    // While dragging, movingPoint switches to x relative to Left without the
                    // offset, and to raw y. OnMouseUp adds the offset back where it needs content
                    // coordinates.
                    movingPoint.X = e.X - Left;
                    movingPoint.Y = e.Y;
                    isMoving = true;
                    // A header-height drag clamps the guide line between Top + 63 and Top +
                    // MovingColumnMaxHeight and repaints only the foreground.
                    if (!table.IsHideParamter && isMovingRow)
                    {
                        if (movingPoint.Y > Top + table.MovingColumnMaxHeight)
                            movingPoint.Y = Top + table.MovingColumnMaxHeight;
                        if (movingPoint.Y < Top + 63)
                            movingPoint.Y = Top + 63;
                        InvalidateForeground(this);
                        return;
                    }

                    // With no armed mode, moves are ignored until release.
                    if (transerColumnMode == TransferColumnMode.None)
                    {
                        return;
                    }
                    switch (transerColumnMode)
                    {
                        // 调整列宽
                        case TransferColumnMode.CurrentColumn:
                        case TransferColumnMode.LastColumn:
                            MovingColumnWidth();
                            break;
                        // 列交换
                        case TransferColumnMode.InsertBefore:
                        case TransferColumnMode.InsertAfter:
                            // A column move starts only after the pointer is more than 8 pixels
                            // away from the press.
                            if (Math.Abs(e.X - mouseDownX) > 8)
                            {
                                // Keeps the floating column inside the chart horizontally, leaving
                                // room for the vertical bar when it shows, and not left of its
                                // grab offset.
                                if (movingPoint.X > dicColumnWidth[dicColumnWidth.Count - 1])
                                {
                                    if (dicColumnWidth[dicColumnWidth.Count - 1] > Right)
                                        movingPoint.X = Right;
                                    else if (movingPoint.X + table.SelectedColumn.Width - xOffsetMouseDown + Left > Right)
                                    {
                                        if (vScrollBar.Visible)
                                            movingPoint.X = Right + xOffsetMouseDown - table.SelectedColumn.Width - Left - vScrollBar.Width;
                                        else
                                            movingPoint.X = Right + xOffsetMouseDown - table.SelectedColumn.Width - Left;
                                    }
                                }
                                else if (movingPoint.X < xOffsetMouseDown)
                                    movingPoint.X = xOffsetMouseDown;

                                // Keeps the floating column from rising above where it was grabbed
                                // or, with its full row height, from passing the bottom.
                                if (movingPoint.Y < this.yOffsetMousedonw + Top)
                                    movingPoint.Y = this.yOffsetMousedonw + Top;
                                else
                                {
                                    int height = ColumnHeaderHeight;
                                    if (table.Rows.Count > 0)
                                        height = height + table.RowHeight * table.Rows.Count;

                                    if (movingPoint.Y + height > Height)
                                        movingPoint.Y = Height - height;
                                    if (movingPoint.Y < Top + yOffsetMousedonw)
                                        movingPoint.Y = Top + yOffsetMousedonw;
                                }
                                InvalidateForeground(this);
                            }
                            break;
                    }
                }
                else
                {
                    // Clears the sequence hover from the previous move before recomputing.
                    if (seqCell != null)
                    {
                        seqCell.IsMouseHoverEdit = false;
                        seqCell.IsMouseClickEdit = false;
                    }

                    if (otherControlShowing)
                        return;

                    // 基金知识页点击滚动停止时会引起颤动
                    if (vScrollBar != null && vScrollBar.IsThumbMoving)
                        return;
                    if (hScrollBar != null && hScrollBar.IsThumbMoving)
                        return;

                    // All menus are reset first; ShowExpand then reopens the hovered one.
                    HideExpandMenu();

                    BtnColumnMouseMoving(e.Location);
                    // Header band height for hover: the compact 63 when parameters are hidden,
                    // plus the merge row.
                    int isHideParamterHeigth = table.IsHideParamter ? 63 : ColumnHeaderHeight;
                    if (table.IsMultiHeader)
                        isHideParamterHeigth = isHideParamterHeigth + table.MergeColumnHeight;

                    if (e.Y < isHideParamterHeigth + Top + 3 && e.Y > Top)
                    {
                        // x is converted to content coordinates for ShowExpand.
                        int x = e.X - ClientRectangle.X + HsMovingWidth;
                        ShowExpand(x, e.Y);
                        bool isShowSizeWe = ShowCursorWe(e.Location);
                        // Near the header bottom, the SizeNS cursor appears when
                        // MovingColumnMaxHeight differs from 63; otherwise a leftover resize
                        // cursor is reset.
                        if (e.Y > Top + ColumnHeaderHeight - 3 && e.Y < Top + ColumnHeaderHeight + 3
                            && !table.IsHideParamter)
                        {
                            if (63 != table.MovingColumnMaxHeight)
                                ParentControl.Cursor = Cursors.SizeNS;
                            else
                            {
                                if (ParentControl.Cursor == Cursors.SizeWE & isShowSizeWe)
                                {
                                    ParentControl.Cursor = Cursors.Default;
                                }
                                if (ParentControl.Cursor == Cursors.SizeNS)
                                    ParentControl.Cursor = Cursors.Default;
                            }
                        }
                        else
                        {
                            if (ParentControl.Cursor == Cursors.SizeNS)
                                ParentControl.Cursor = Cursors.Default;
                        }
                    }
                    else
                    {
                        if (ParentControl.Cursor == Cursors.SizeWE)
                            ParentControl.Cursor = Cursors.Default;
                    }
                    foreach (CyviRa col in table.Columns)
                    {
                        // Hover flags are cleared while the resize cursor shows, so headers do not
                        // highlight during edge hover.
                        col.IsMouseHover = ParentControl.Cursor != Cursors.SizeWE ? col.HeaderRect.Contains(e.Location) : false;
                    }
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + Environment.NewLine + ex.StackTrace);
            }

        }

        /// <summary>
        /// Applies the pointer's movement since currentMovingX to column updateWidthColNo, with 60
        /// pixels as the minimum width. Returns whether the move went right. Example: width 100 and
        /// a move of -50 is limited to -40, leaving 60.
        /// </summary>
        private bool UpdateColumnWidth()
        {
            int x = movingPoint.X + hsMovingWidth;
            bool isRight = false;
            CyviRa col = table.Columns[updateWidthColNo];
            int v = movingPoint.X - currentMovingX;
            isRight = v >= 0;
            if (col.Width + v < 60)
                v = 60 - col.Width;
            if (table.IsMultiHeader)
            {
                int mergeHeight = Top + ColumnHeaderHeight;
                if (table.IsMultiHeader)
                    mergeHeight = mergeHeight + table.MergeColumnHeight;
                // On multi headers, a drag in the merge row resizes the whole merged group. The
                // merge cell whose right edge matches the column's is found, and the delta is
                // split among its columns; example: +30 over 3 columns adds 10 to each. When the
                // pointer is left of the column's start, every column in the group becomes 60.
                if (movingPoint.Y - vsMovingHeight < Top + table.MergeColumnHeight)
                {
                    int selectedIndex = table.GetColumnIndex(col.ColumnNumber);
                    LogUtility.LogTableMessage("UpdateColumnWidth调整列宽：updateWidthColNo=" + updateWidthColNo.ToString() + " endIndex=" + selectedIndex.ToString());
                    MergeColumn mergeCol = null;
                    foreach (MergeColumn i in table.MergeColumnList)
                    {
                        if (i.Rect.Right != col.HeaderRect.Right)
                            continue;
                        mergeCol = i;
                        break;
                    }
                    if (selectedIndex > -1 && mergeCol != null)
                    {
                        int newWidth = 60;
                        int xx = 0;
                        bool isChange = false;
                        if (x > dicColumnWidth[updateWidthColNo])
                        {
                            newWidth = movingPoint.X - currentMovingX;
                            isRight = newWidth >= 0;
                            if (mergeCol.Rect.Width + newWidth < 60)
                                newWidth = 60 - mergeCol.Rect.Width;
                            xx = mergeCol.MergeColumnCount > 0 ? newWidth / mergeCol.MergeColumnCount : newWidth;
                        }
                        else
                        {
                            isChange = true;
                        }

                        // 修改合并列下的所有列
                        for (int i = selectedIndex; i > selectedIndex - mergeCol.MergeColumnCount; i--)
                        {
                            if (isChange)
                                table.Columns[i].Width = newWidth;
                            else
                                table.Columns[i].Width += xx;
                            if (table.Columns[i].Width < 60)
                                table.Columns[i].Width = 60;
                        }
                    }
                    currentMovingX = movingPoint.X;
                }
                else if (movingPoint.Y - vsMovingHeight < mergeHeight)
                {
                    // Below the merge row, and on plain headers, dragging left of the column's
                    // start snaps it to 60. Otherwise the delta is applied and the base moves
                    // along.
                    if (x <= dicColumnWidth[updateWidthColNo])
                        col.Width += 60 - col.Width;
                    else
                    {
                        col.Width += v;
                        currentMovingX = movingPoint.X;
                    }
                }
            }
            else
            {
                if (x <= dicColumnWidth[updateWidthColNo])
                    col.Width += 60 - col.Width;
                else
                {
                    col.Width += v;
                    currentMovingX = movingPoint.X;
                }


            }

            return isRight;
        }

        /// <summary>
        /// 列宽变化
        /// </summary>
        private void MovingColumnWidth()
        {
            // Runs one step of a width drag: it updates the width, rebuilds offsets and menu boxes
            // from that column on, reports the new width, recomputes the horizontal bar and
            // repaints.
            if (transerColumnMode != TransferColumnMode.LastColumn && transerColumnMode != TransferColumnMode.CurrentColumn)
                return;
            if (!IsOperateCol(table.Columns[updateWidthColNo]) || !isMoving)
                return;
            if (ParentControl.Cursor != Cursors.SizeWE)
                ParentControl.Cursor = Cursors.SizeWE;

            bool isRight = UpdateColumnWidth();

            for (int i = updateWidthColNo; i < table.Columns.Count; i++)
            {
                if (i > 0)
                    dicColumnWidth[i] = dicColumnWidth[i - 1] + table.Columns[i - 1].Width;
                SetExpandMenuClient(i, table.IsHideParamter ? 63 : ColumnHeaderHeight - 1);
            }

            if (EditColumnWidth != null)
            {
                EditColumnWidth(updateWidthColNo, table.Columns[updateWidthColNo].Width, false);
                // Besides the raw report, most table types also get the shifted index. A frozen
                // column reports index 0 with the total frozen width.
                if (browserType != BrowserType.StockFilter && browserType != BrowserType.FinancialCompare && browserType != BrowserType.None)
                {
                    if (updateWidthColNo >= startColumnIndex)
                        EditColumnWidth(updateWidthColNo - startColumnIndex + 1, table.Columns[updateWidthColNo].Width, true);
                    else
                    {
                        int w = 0;
                        for (int i = 0; i < startColumnIndex; i++)
                        {
                            w += table.Columns[i].Width;
                        }
                        EditColumnWidth(0, w, true);
                    }
                }
            }
            SetHScrollBar();
            Refresh();
            if (ColumnWidthChangedHscrollBarVisible != null)
                ColumnWidthChangedHscrollBarVisible(isRight, true);
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            // Clears hover states and the tooltip when the pointer leaves, unless guide mode is
            // on.
            try
            {
                if (IsHasMengCeng)
                    return;
                base.OnMouseLeave(e);
                if (seqCell != null)
                {
                    if (seqCell.IsMouseHoverEdit)
                        seqCell.IsMouseHoverEdit = false;
                }
                toolTip.Active = false;

                MouseLeave();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("EMTableChart-OnMouseLeave " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears hover, press and menu states for every column and repaints when a flag was
        /// touched. Nothing happens while another control is showing.
        /// </summary>
        private void MouseLeave()
        {
            if (otherControlShowing)
                return;

            bool isChange = false;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                CyviRa col = table.Columns[i];
                if (col.IsMouseHover)
                {
                    isChange = true;
                    col.IsMouseHover = false;
                }
                if (col.IsMouseDown)
                {
                    isChange = true;
                    col.IsMouseDown = false;
                }
                if (col.ColMenu.Visible)
                {
                    isChange = true;
                    col.ColMenu.Visible = false;
                }
                if (col.ColMenu.IsMouseOnCloumn)
                {
                    isChange = true;
                    col.ColMenu.IsMouseOnCloumn = false;
                }
                if (!col.IsCollected)
                {
                    isChange = true;
                    col.ColMenu.IsCollectVisible = false;
                }
                if (!col.IsHasFilter)
                {
                    isChange = true;
                    col.ColMenu.IsFilterVisible = false;
                }
            }
            if (isChange)
                Refresh();
        }

        /// <summary>
        /// 重载鼠标松开事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Finishes a press: it forwards MouseUp, clears pressed cell states, commits a column
            // move or snaps a header-height drag, resets the drag state and fires the header
            // button click.
            if (IsHasMengCeng)
                return;
            ScrollBarStop();
            base.OnMouseUp(sender, e);
            try
            {
                if (MouseUp != null)
                    MouseUp(sender, e);
                // 对单元格清除鼠标状态
                if (table.SelectedCell != null)
                {
                    if (table.SelectedCell.ArrawRect.Contains(e.Location))
                        table.SelectedCell.IsMouseClickEdit = false;
                    table.SelectedCell.IsMouseDown = false;
                }

                if (table.SelectedRow != null && btnColIndex > -1)
                {
                    if (btnColIndex < table.SelectedRow.CellList.Count)
                    {
                        if (table.SelectedRow.CellList[btnColIndex].IsMouseClickEdit)
                            table.SelectedRow.CellList[btnColIndex].IsMouseClickEdit = false;
                        if (table.SelectedRow.CellList[btnColIndex].IsMouseClickDelete)
                            table.SelectedRow.CellList[btnColIndex].IsMouseClickDelete = false;
                    }
                }


                if (isMouseDown)
                {
                    switch (transerColumnMode)
                    {
                        case TransferColumnMode.InsertAfter:
                        case TransferColumnMode.InsertBefore:
                            if (table.SelectedColumn != null)
                            {
                                if (!table.SelectedColumn.Frozen && isMoving)
                                {
                                    // After a drag, movingPoint.X is relative to Left, so adding
                                    // the offset gives the content x that GetColumnbyPoint
                                    // expects. Dropping on the same column does nothing, and a
                                    // frozen target inserts at the first scrolled position.
                                    CyviRa col = GetColumnbyPoint(movingPoint.X + HsMovingWidth);
                                    if (table.SelectedColumn.ColumnNumber == col.ColumnNumber || table.SelectedColumn.Frozen)
                                        break;
                                    int selectedIndex = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);
                                    int endIndex = table.GetColumnIndex(col.ColumnNumber);
                                    if (col.Frozen)
                                        endIndex = startColumnIndex;
                                    if (ColumnInsert != null)
                                    {
                                        ColumnInsert(selectedIndex, endIndex, transerColumnMode == TransferColumnMode.InsertAfter, false);

                                        if (browserType != BrowserType.BLOCKSEQUENCE)
                                        {
                                            ColumnInsert(selectedIndex - startColumnIndex + 1, endIndex - startColumnIndex + 1, transerColumnMode == TransferColumnMode.InsertAfter, true);
                                        }
                                        UpdateExpandMenuLeft();
                                    }
                                }
                                else if (table.SelectedColumn.ColumnType != ColumnMode.NumberColumn)
                                {
                                    IndicatorSort(table.SelectedColumn);
                                }
                            }
                            break;
                        case TransferColumnMode.None:
                            break;
                        default:
                            break;
                    }

                    // Snaps the dragged header height to whole compact-row steps, rounding up when
                    // the remainder is more than 80 percent of a step. Example: step 21, height
                    // 126 and a release 80 pixels below Top: the difference 46 is 2 steps plus 4,
                    // so the height drops by 42 to 84. The result is then clamped to the range 63
                    // to MovingColumnMaxHeight.
                    if (isMovingRow)
                    {
                        int chaHeight = Math.Abs(table.TempColumnHeight - (movingPoint.Y - Top));
                        if (chaHeight < table.HideParamterColHeight)
                        {
                            chaHeight = table.HideParamterColHeight;
                        }
                        else
                        {
                            int beishu = chaHeight / table.HideParamterColHeight;
                            if (chaHeight % table.HideParamterColHeight > 0)
                            {
                                if ((chaHeight - (table.HideParamterColHeight * beishu)) > (table.HideParamterColHeight * 0.8)) //8/10
                                {
                                    beishu = beishu + 1;
                                }
                            }
                            chaHeight = beishu * table.HideParamterColHeight;
                        }

                        if ((table.TempColumnHeight) > (movingPoint.Y - Top))
                        {
                            table.TempColumnHeight = table.TempColumnHeight - chaHeight;
                        }
                        else if ((table.TempColumnHeight) < (movingPoint.Y - Top))
                        {
                            table.TempColumnHeight = table.TempColumnHeight + chaHeight;
                        }

                        //修正大于最大值的问题
                        if (table.TempColumnHeight > table.MovingColumnMaxHeight)
                        {
                            table.TempColumnHeight = table.MovingColumnMaxHeight;
                        }

                        //修正小于最小值的问题
                        if (table.TempColumnHeight < 63)
                        {
                            table.TempColumnHeight = 63;
                        }

                        // Menus and the vertical bar follow the new header height.
                        for (int i = startColumnIndex; i < table.Columns.Count; i++)
                        {
                            SetColMenuClient(table.Columns[i]);
                        }

                        SetVscrollBarClient();
                    }
                }
                // Resets the selected column's pressed state and menu colours and re-places its
                // menu box.
                if (table.SelectedColumn != null)
                {
                    table.SelectedColumn.IsMouseDown = false;
                    table.SelectedColumn.ColMenu.IsRefreshForeground = false;
                    table.SelectedColumn.ColMenu.BackSolidBrush = table.GetColBackSolidBrush(table.SelectedColumn);
                    int colIndex = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);
                    if (colIndex > -1)
                        SetExpandMenuClient(colIndex, ColumnHeaderHeight);
                }

                // Drag state is always reset, whatever mode was armed.
                isMovingRow = false;
                isMouseDown = false;
                isMoving = false;
                updateWidthColNo = 0;
                xOffsetMouseDown = 0;
                yOffsetMousedonw = 0;
                if (transerColumnMode != TransferColumnMode.None)
                    transerColumnMode = TransferColumnMode.None;

                Refresh();
                if (table.SelectedColumn == null)
                    return;
                Rectangle rect = table.SelectedColumn.HeaderRect;
                if (rect.Contains(e.Location))
                {
                    if (!table.SelectedColumn.IsHasColumnHeaderButton)
                        return;
                    if (table.SelectedColumn.Image == null)
                        return;

                    // The header button area is the image width plus 10 pixels at the header's
                    // right.
                    Rectangle btnRect = new Rectangle(rect.Right - 10 - table.SelectedColumn.Image.Width,
                        rect.Top, 10 + table.SelectedColumn.Image.Width, rect.Height);
                    if (!btnRect.Contains(e.Location))
                        return;
                    if (ColumnHeaderButtonClick != null)
                        ColumnHeaderButtonClick(table.SelectedColumn);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 重载鼠标滚轮事件
        /// </summary>
        /// <param name="e"></param>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            bool isDone = base.OnMouseWheel(sender, e);
            try
            {
                if (IsHasMengCeng)
                    return isDone;
                if (table.Rows.Count == 0)
                    return isDone;

                // Each notch scrolls one row whatever the delta's size, clamped to 0 and MaxPos.
                int scrollMoveingHeight = e.Delta > 0 ? vScrollBar.Position - 1 : vScrollBar.Position + 1;
                if (scrollMoveingHeight < 0)
                    scrollMoveingHeight = 0;
                if (scrollMoveingHeight >= vScrollBar.MaxPos)
                    scrollMoveingHeight = vScrollBar.MaxPos;
                // 修改隐藏行的距离
                vsMovingHeight = scrollMoveingHeight * table.RowHeight;
                vScrollBar.SetPostion(scrollMoveingHeight);
                VisibleRowIndex();
                if (MouseWheel != null)
                    MouseWheel(sender, e);
                Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + Environment.NewLine + ex.StackTrace);
            }

            return isDone;
        }

        /// <summary>
        /// OnSizeChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // A resize re-places the menus, then sizes the horizontal bar before the vertical one,
            // because SetVSrollBar reads the horizontal bar's visibility.
            try
            {
                base.OnSizeChanged(e);
                UpdateExpandMenuLeft(true);
                SetHScrollBar();
                SetVSrollBar();
                InvalidateRegion(this); // Refresh
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 设置纵向滚动条位置
        /// </summary>
        public void SetVscrollBarClient()
        {
            // Places the vertical bar at the right edge, from just below the header (and merge
            // row) down to the bottom, minus the border.
            if (vScrollBar == null || !vScrollBar.Visible || table.IsForbiddenVScrollBar)
                return;
            int h = table.IsMultiHeader ? Height - table.MergeColumnHeight : Height;
            if (hScrollBar != null && hScrollBar.Visible && !table.IsForbiddenHScrollBar)
                h = hScrollBar.Visible ? Height - vScrollBar.Width : Height;

            if (table.IsDrawBoder)
                h = h - 1;
            int topY = Top + ColumnHeaderHeight + 1;
            if (table.IsMultiHeader)
            {
                topY = topY + table.MergeColumnHeight;
            }
            vScrollBar.ClientRectangle = new Rectangle(Right - DPIHelper.Instance.ScrollBarSize, topY, DPIHelper.Instance.ScrollBarSize, h - ColumnHeaderHeight);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            // Unsubscribes from ParamFrmClosed, drops every event handler and both dictionaries,
            // and disposes the table and the tooltip. Errors here are swallowed.
            base.Dispose();
            try
            {
                ParameterManagerNew.Intance.ParamFrmClosed -= Intance_ParamFrmClosed;
                ColumnHeaderButtonClick = null;
                ShowTableRightMenuEvent = null;
                SelectedRowChanged = null;
                EditColumnWidth = null;
                ColumnInsert = null;
                HScrollBarPostionChanged = null;
                ColumnWidthChangedHscrollBarVisible = null;
                VscrollBarPostionChanged = null;
                VscrollBarVisibleChanged = null;
                CellSelectedEvent = null;
                CellSectedBeforeEvent = null;
                EditClickEvent = null;
                DeleteClickEvent = null;
                DoubleClickEvent = null;
                MouseWheel = null;
                SearchKeywordEvent = null;
                SequenceSortEvent = null;
                VscrollKeyDownEvent = null;
                CellCheckedChanged = null;
                MouseDown = null;
                MouseUp = null;
                MouseClick = null;
                KeyDown = null;
                BlockSequecSort = null;
                dicIndicatorSort = null;
                dicColumnWidth = null;
                HScrollBarVisible = null;
                GuideMouseDown = null;
                VscrollBarSizeChanged = null;
                if (table != null)
                {
                    table.Dispose();
                    table = null;
                }

                checkedCodeList = null;
                if (toolTip != null)
                    toolTip.Dispose();
                toolTip = null;

                ParameterManagerNew.Intance.Dispose();
            }
            catch
            {
            }
        }
    }
}
