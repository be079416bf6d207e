/*
 * Draws and drives a virtualized grid on ChartBase: columnList keeps its first frozenColumnCount
 * columns pinned left, and rowList holds only the rows on screen, whose cells handlers fill
 * through FillDataChanged. Scrolling is stored as pixel offsets, vsMovingWitdh and hsMovingWitdh,
 * which SetVSrollBar and SetHScrollBar keep in step with the two bars before SetVisibleRowIndex
 * and SetVisibleColumnIndex recompute the visible window and call FillRows. DrawBackground paints
 * headers, merged bands and cells; DrawForeground overlays hover images and drag feedback. Mouse
 * and key overrides change selection, widths, header height and order, reporting through events.
 * Rows are identified by their second cell's value, matched against CodeList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using EmCore.Utils;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.Data.Define;
using CalveTor.UI.Module.Parameter;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using CalveTor.UI.Module.Analysis.Table;
using VScrollBar = CalveTor.UI.CommonChart.VScrollBar;
using HScrollBar = CalveTor.UI.CommonChart.HScrollBar;


namespace CalveTor.UI.Module.Analysis.TableNew
{
    /// <summary>
    /// 表格基类
    /// </summary>
    public class TableChart : ChartBase
    {
        #region 属性

       
        /// <summary>
        /// 是否存在蒙层
        /// </summary>
        public bool IsHasMengCeng { get; set; }

        /// <summary>
        /// 树形列头的状态
        /// </summary>
        public bool IsHalfChecked { get; set; }
        /// <summary>
        /// Active flag for the table. Setting it repaints at once, because DrawCell picks the
        /// selected-row background and font from it.
        /// </summary>
        public bool IsAction 
        {
            get { return isAction; }
            set { isAction = value; Refresh(); } 
        }
        /// <summary>
        /// 第一个显示的行索引
        /// </summary>
        private int firstRowIndex;
        /// <summary>
        /// 最后一个显示的行索引
        /// </summary>
        private int lastRowIndex;
        /// <summary>
        /// 第一个显示的列索引
        /// </summary>
        private int firstColumnIndex = 0;
        /// <summary>
        /// 最后一个显示的列索引
        /// </summary>
        private int lastColumnIndex = 0;
        /// <summary>
        /// 被冻结的列数
        /// </summary>
        private int frozenColumnCount = 0;
        /// <summary>
        /// 垂直滚动条移动
        /// </summary>
        private int vsMovingWitdh = 0;
        /// <summary>
        /// 水平滚动条移动
        /// </summary>
        private int hsMovingWitdh = 0;
        /// <summary>
        /// 列表集合
        /// </summary>
        private List<CyviRa> columnList = null;
        /// <summary>
        /// 行列表
        /// </summary>
        private List<GarmeRia> rowList = null;
        /// <summary>
        /// 垂直滚动条
        /// </summary>
         VScrollBar vScrollBar = null;
        /// <summary>
        /// 水平滚动条
        /// </summary>
         HScrollBar hScrollBar = null;
        /// <summary>
        /// 确定纵向滚动条的显示或隐藏
        /// </summary>
        private bool isVsBarVisible = false;

        /// <summary>
        /// Width reserved for the vertical bar. SetVSrollBar sets it to vscrollBarWidth while the
        /// bar is shown and to 0 otherwise, and DrawCell passes it on to TableTools.DrawCell.
        /// </summary>
        private int wsWidth = 0;

        /// <summary>
        /// 滚动条宽度
        /// </summary>
        public int vscrollBarWidth { get; set; }

        /// <summary>
        /// 禁止滚动条滚轮滚动
        /// </summary>
        public bool IsProhibitHsrcollWheel
        {
            // Write-only. The flag is stored on the horizontal scroll bar itself, not on the
            // table.
            set { hScrollBar.IsProhibitWheel = value; }
        }
        /// <summary>
        /// 是否是鼠标移动
        /// </summary>
        private bool isMouseMoving = false;
        /// <summary>
        /// 鼠标是否按下
        /// </summary>
        private bool isMouseDown = false;
        private const int extendButtonPading = 3;
        // 方法移动
        private bool isMovingColHeader = false;
        /// <summary>
        /// 修改列宽
        /// </summary>
        private bool isModifyColWidth = false;
        /// <summary>
        /// 修改列头的高度
        /// </summary>
        private bool isModifyColHeight = false;
        /// <summary>
        /// 列宽更新的列索引
        /// </summary>
        private int updateColWidthColIndex;
        /// <summary>
        /// 鼠标按下的点
        /// </summary>
        private int mouseDownPointX = 0;
        /// <summary>
        ///鼠标移动时的Y坐标
        /// </summary>
        private int mouseMovingY = 0;
        /// <summary>
        /// Last X during a press-drag, floored at Left + 5 in OnMouseMove and clamped to the chart
        /// in MovingRow. The column ghost and the row drop image are drawn from it.
        /// </summary>
        private int mouseMovingX = 0;
        /// <summary>
        /// One tooltip serves header ellipses, merge-group info icons, and cell ellipsis or error
        /// text. OnMouseHover and HoverStatus switch its Active flag on and off.
        /// </summary>
        private ToolTip toolTip = null;
        /// <summary>
        /// 在选中单元格中绘制标记的单元格
        /// </summary>
        private EllaDex seqCell = null;
        /// <summary>
        /// Row code whose checkbox cell counts as hovered. DrawCell compares it with each row's
        /// code, and plain mouse moves empty it.
        /// </summary>
        private string checkBoxHoverCode;
        /// <summary>
        /// When true, DrawCell stacks rows by a counter of drawn rows, and SetVSrollBar leaves the
        /// total row height at 0.
        /// </summary>
        private bool isHasTreeColumn = false;
        /// <summary>
        /// hoverColIndex is a columnList index and hoverRowIndex is a window-relative rowList
        /// index. Both come from the hover pass, and DrawForeground reads them to find the hovered
        /// cell.
        /// </summary>
        private int hoverColIndex;
        private int hoverRowIndex;
        /// <summary>
        /// Column and row hit at the last press, -1 when missed. OnMouseUp reports them again
        /// through TableMouseUp.
        /// </summary>
        private int mouseColIndex;
        private int mouseRowIndex;
        /// <summary>
        /// Set in OnMouseMove when a press on a row turns into a drag, and cleared on release.
        /// While it is set, OnMouseLeave keeps the press state.
        /// </summary>
        private bool isMovingRow = false;

        /// <summary>
        /// colIsExpand marks a press on the header expand toggle, so that both press and release
        /// repaint and the release reports a change.
        /// </summary>
        private bool colIsExpand = false;
        /// <summary>
        /// Header height to return to when the expanded header collapses.
        /// </summary>
        private int curHeadHeight = 0;
        /// <summary>
        /// 鼠标按下时，选中列的索引
        /// </summary>
        private int mouseDownColIndex;
        /// <summary>
        /// 当前的横向列
        /// </summary>
        private CyviRa cyviRa = null;
        /// <summary>
        /// 背景改变
        /// </summary>
        private bool isNeddChangeFill = false;
        /// <summary>
        /// 当前选中的证券代码
        /// </summary>
        private string currentSelect;
        /// <summary>
        /// 列表集合
        /// </summary>
        public List<CyviRa> ColumnList { get { return columnList; } }
        /// <summary>
        /// Data row count. rowList only holds enough row objects for the visible window.
        /// </summary>
        private int rowCount = 0;
        /// <summary>
        /// 行数
        /// </summary>
        public int RowCount
        {
            get { return rowCount; }
            set
            {
                // Cleared first and set again only if the window end has to be clamped below.
                // SetVisibleRowIndex reads it to force a FillDataChanged even when the window
                // indexes look unchanged.
                isNeddChangeFill = false;
                rowCount = value;
                if (rowCount > 0)
                {
                    // The first positive count creates a pool with a single empty row. Later steps
                    // grow the pool to the window size.
                    if (rowList == null) rowList = new List<GarmeRia>() { new GarmeRia() };
                }
                else
                {
                    // A negative count is treated as 0.
                    rowCount = 0;
                }
        
                // Trims the pool to at most rowCount rows, removing from the front. With 20 pooled
                // rows and a new count of 5, fifteen are removed and the last five row objects
                // stay.
                while (rowList != null && rowList.Count > rowCount) { rowList.RemoveAt(0); }
               
                // If the old window end lies past the new count, the end is pulled back and a
                // refill is requested.
                if (lastRowIndex > value) 
                {
                    lastRowIndex = value;
                    isNeddChangeFill = true;
                }
                // Recomputes bar visibility and range, then the row window through
                // SetVisibleRowIndex, which may already grow the pool and raise FillDataChanged.
                SetVSrollBar();
                // max is the visible span after SetVSrollBar. It is compared with the pool size to
                // decide whether rows must be added.
                int max = lastRowIndex - firstRowIndex;
                int currentCount = rowList.Count;
 
                // Rows never hold more cells than FunctionHelper.ColumnCount, even when there are
                // more columns. FillRows and AddColumn use the same cap.
                int cellCount = columnList.Count > FunctionHelper.ColumnCount ? FunctionHelper.ColumnCount : columnList.Count;
 
                // A window wider than the pool gets rows appended from the current pool size up to
                // and including max. For a span of 25 and a pool of 10, rows 10 through 25 are
                // added, 26 in total, each with cellCount cells tagged with the column's and row's
                // numbers.
                if (max > rowList.Count)
                {
                    for (int i = currentCount; i < (max + 1); i++)
                    {
                        GarmeRia row = new GarmeRia();
                        for (int j = 0; j < cellCount; j++)
                        {
                            CyviRa col = columnList[j];
                            EllaDex cell = new EllaDex() { ColumnNumber = col.ColumnNumber, RowNumber = row.RowNumber };
                            row.CellList.Add(cell);
                        }
                        rowList.Add(row);
                    }
                }
                else if (max == rowList.Count && rowList.Count > 0)
                {
                    // When the span equals the pool size, existing rows are only padded up to
                    // cellCount cells, for example after columns were added. Surplus cells are
                    // left alone.
                    rowList.ForEach(t =>
                    {
                        if (t.CellList.Count != cellCount)
                        {
                            for (int j = t.CellList.Count; j < cellCount; j++)
                            {
                                CyviRa col = columnList[j];
                                EllaDex cell = new EllaDex() { ColumnNumber = col.ColumnNumber, RowNumber = t.RowNumber };
                                t.CellList.Add(cell);
                            }
                        }
                    });
                }
 
                // The rest widens a leading index column. It runs only when the first column is a
                // NumberColumn.
                bool  isHasIndex = columnList != null && columnList.Count > 0 && columnList[0].ColumnType == ColumnMode.NumberColumn;
                if (!isHasIndex) return;
                // A hidden index column, with width 0, is not resized.
                if (columnList[0].Width == 0) return;
                // The index column is 40 DPI-scaled pixels wide. Past 9999 rows it is sized to the
                // measured text of value + 1 plus one pixel, then DPI-scaled; for 12000 rows the
                // string "12001" is measured.
                int width = DPIHelper.Instance.GetDPIValue(40);
                if (value > 9999)
                {
                    width =(int) FontHelper.GetMessString(false, (value + 1).ToString()).Width + 1;
                    width = DPIHelper.Instance.GetDPIValue(width);
                }
                // Headers are re-laid only when the width actually changes, each at its current
                // left edge, skipping zero-width columns. SetHScrollBar then recomputes the range
                // and calls SetVisibleColumnIndex, which shifts the later columns to follow.
                if (columnList[0].Width != width)
                {
                    columnList[0].Width = width;
                    for (int i = 0; i < columnList.Count; i++)
                    {
                        CyviRa col = columnList[i];
                        if (col.Width == 0) continue;
                        SetColumnHeadRect(col, col.HeaderRect.Left);
                    }
                }
                // Reached only on the index-column path; the earlier returns skip the horizontal
                // relayout.
                SetHScrollBar();
            }
        }
        /// <summary>
        /// 表格属性
        /// </summary>
        private TableProperty property = null;
        /// <summary>
        /// 表格属性
        /// </summary>
        public TableProperty Property { get { return property; } }
        /// <summary>
        /// 表格样式
        /// </summary>
        private TableStyle style = null;
        /// <summary>
        /// 表格样式对象
        /// </summary>
        public TableStyle Style { get { return style; } }
        /// <summary>
        /// 选中行的证券代码集合
        /// </summary>
        private List<string> selectedCodeList = null;
        /// <summary>
        /// 选中行的证券代码集合
        /// </summary>
        public List<string> SelectedCodeList { get { return selectedCodeList; } }
        /// <summary>
        /// 选中的其他行的证券代码集合
        /// </summary>
        public List<string> CheckedCodeList { get; set; }

        /// <summary>
        /// 表格中存在蒙层以外的控件，如：浮层指标设置列表，浮层输入框
        /// </summary>
        private bool otherControlShowing = false;
        /// <summary>
        /// 表格中存在蒙层以外的控件，如：浮层指标设置列表，浮层输入框
        /// </summary>
        public bool OtherControlShowing
        {
            get { return otherControlShowing; }
            set
            {
                otherControlShowing = value;
                // Setting this also clears the flag on the selected column's menu. The field is
                // assigned before MouseLeave runs, because MouseLeave returns at once while
                // otherControlShowing is true. Turning the flag off therefore resets every
                // column's hover and menu state.
                if (property.SelectedColumn != null)
                {
                    if (property.SelectedColumn.ColMenu.OtherControlShowing)
                        property.SelectedColumn.ColMenu.OtherControlShowing = false;
                }
                if (otherControlShowing == false)
                    MouseLeave();
            }
        }
        /// <summary>
        /// 行集合
        /// </summary>
        public List<GarmeRia> RowList { get { return rowList; } }

        /// <summary>
        /// 是否隐藏参数行
        /// </summary>
        public bool IsHideParamter
        {
            // GetHeaderHeight switches between HeadMinHeight and HeadHeight on this flag, so every
            // header rectangle is recomputed and non-forbidden menus are hidden. The vertical bar
            // and row window follow because the body height changes.
            get { return property.IsHideParamter; }
            set
            {
                property.IsHideParamter = value;
                foreach (CyviRa col in columnList)
                {
                    SetColumnHeadRect(col, col.HeaderRect.Left);
                    if (col.ColMenu != null && col.ColMenu.IsForbidden == false)
                        col.ColMenu.Visible = false;
                }
                SetVSrollBar();
                SetVisibleRowIndex();
            }
        }

        /// <summary>
        /// Only repaints. Column widths are not recalculated for the changed parameter names here.
        /// </summary>
        public bool IsShowParamterName
        {
            get { return property.IsShowParamterName; }
            set
            {
                property.IsShowParamterName = value;
                Refresh();
            }
        }
        /// <summary>
        /// 本地股票列表
        /// </summary>
        List<string> _codeList = null;

        /// <summary>
        /// 本地股票列表
        /// </summary>
        public List<string> CodeList
        {
            get { return _codeList; }
            set
            {
                try
                {
                    // The list is stored first. If a selection already exists, it is left as is.
                    _codeList = value;
                    if (selectedCodeList != null && selectedCodeList.Count > 0) return;
                    string code = (selectedCodeList != null && selectedCodeList.Count > 0) ? selectedCodeList[0] : "";
                    // An empty or null list changes nothing. Otherwise, with no selection yet, the
                    // first code is selected and the table repaints.
                    if (value == null || value.Count == 0) return;
                    if (String.IsNullOrEmpty(code))
                    {
                        selectedCodeList.Add(value[0]);
                        Refresh();
                        return;
                    }
                    bool isExist = false;
                    int max = value.Count > lastRowIndex ? lastRowIndex : value.Count;
                    for (int i = firstRowIndex; i < max; i++)
                    {
                        if (String.IsNullOrEmpty(code))
                        {
                            isExist = true;
                            selectedCodeList.Add(code);
                            break;
                        }
                        if (code == value[i])
                        {
                            selectedCodeList.Add(code);
                            isExist = true;
                            break;
                        }
                    }
                    if (!isExist) selectedCodeList.Add(value[0]);
                    Refresh();
                }
                catch (Exception ex)
                {
                    // Failures are logged, not rethrown, so the setter never throws to its caller.
                    Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// 树形节点
        /// </summary>
        public List<Node> NodeList { get; set; }
        /// <summary>
        /// 可见节点的Id集合
        /// </summary>
        private List<string> nodeIdList = null;
        /// <summary>
        /// 可见节点的Id集合
        /// </summary>
        public List<string> NodeIdList
        {
            // Filled by SetTreeColumnRowIndex with the ids of tree nodes counted as visible.
            get { return nodeIdList; }
        }
        /// <summary>
        /// 水平滚动条移动
        /// </summary>
        public int HsMovingWitdh
        {
            get { return hsMovingWitdh; }
            set { hsMovingWitdh = value; }
        }

        #region 列的顺序必须与服务器列表的顺序一致

        /// <summary>
        /// 隔列取码，列字典
        /// </summary>
        private Dictionary<int, List<string>> colNoCodeSeqDcit = null;
        /// <summary>
        /// 隔列取码，代码域的客户端列序
        /// 如果冻结列的数目大于1，则按照每一行冻结列的最后一个序号加1
        /// </summary>
        public Dictionary<int, List<string>> ColNoCodeSeqDcit
        {
            // Created lazily, although the constructor already creates it. The map goes from
            // column number to the codes whose cell in that column shows an active sequence;
            // DrawCell and DrawForeground accept a match in either this map or CodeColNoSeqDict.
            get
            {
                if (colNoCodeSeqDcit == null)
                    colNoCodeSeqDcit = new Dictionary<int, List<string>>();
                return colNoCodeSeqDcit;
            }
        }
        /// <summary>
        /// 隔代取列，代码字典
        /// </summary>
        private Dictionary<string, List<int>> codeColNoSeqDict = null;
        /// <summary>
        /// 隔代取列，代码域的客户端列序
        /// 如果冻结列的数目大于1，则按照每一行冻结列的最后一个序号加1
        /// </summary>
        public Dictionary<string, List<int>> CodeColNoSeqDict
        {
            // The reverse map, from code to column numbers. Either map listing a (column, code)
            // pair marks that cell's sequence as active.
            get
            {
                if (codeColNoSeqDict == null)
                    codeColNoSeqDict = new Dictionary<string, List<int>>();
                return codeColNoSeqDict;
            }
        }

        #endregion

        /// <summary>
        /// 历史证券代码信息(有端口的)
        /// </summary>
        List<string> historyCodeList = null;
        /// <summary>
        /// 历史证券代码信息(有端口的)
        /// </summary>
        public List<string> HistoryCodeList
        {
            // DrawCell shows the block port image on cells whose row code is in this list. Setting
            // the list repaints.
            get { return historyCodeList; }
            set
            {
                historyCodeList = value;
                Refresh();
            }
        }
        /// <summary>
        /// 是否是窄状态
        /// </summary>
        private bool isSarrowColWidth = false;
        /// <summary>
        /// 纵向滚动条是否正在显示
        /// </summary>
        public bool VscrollBarVisible
        {
            // True only when the bar exists, is visible and has a positive width, since a hidden
            // bar is also collapsed to width 0.
            get
            {
                return vScrollBar != null && vScrollBar.Visible && vScrollBar.Width > 0;
            }
        }
        /// <summary>
        /// 是否处在滚动条移动时
        /// </summary>
        public bool IsThumbMoving { get { return vScrollBar.IsThumbMoving || hScrollBar.IsThumbMoving; } }

        /// <summary>
        /// 是否是移动行状态
        /// </summary>
        public bool IsMovingRow { get { return isMovingRow; } }

        /// <summary>
        /// 是否是窄状态
        /// </summary>
        public bool IsSarrowColWidth { get { return isSarrowColWidth; } }

        /// <summary>
        /// 鼠标不是停留在表格中的一行上，而是停留在表格空白处
        /// </summary>
        private bool isMouseOnRow = false;
        /// <summary>
        /// 鼠标没有移到行上（-1）,移到的行的索引（从0开始计数）
        /// </summary>
        private int mouseOnRowIndexStatus = -1;
        /// <summary>
        /// 树形列的索引
        /// </summary>
        private int treeColumnIndex = -1;
        /// <summary>
        /// 纵向滚动条对象
        /// </summary>
        public VScrollBar VScrollBarT
        {
            get { return vScrollBar; }
        }

        /// <summary>
        /// Default is true. DrawCell uses it to choose between the two selected-row backgrounds,
        /// and any press sets it again.
        /// </summary>
        private bool isAction = true;//默认主动被操作
        #endregion
        /// <summary>
        /// 方向键按下
        /// </summary>
        public bool IsStartLeftRightKeyDown = true;

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        ///<param name="pControl">父控件</param>
        public TableChart(Control pControl)
        {
            // Thickness used for both scroll bars, taken from the DPI helper.
            vscrollBarWidth = DPIHelper.Instance.ScrollBarSize;
            CheckedCodeList = new List<string>();
            selectedCodeList = new List<string>();
            columnList = new List<CyviRa>();
            ParentControl = pControl;
            property = new TableProperty();
            style = new TableStyle();
            property.IsAllowSelectedRow = true;//默认是支持行选中
            // The tooltip appears after 50 ms, hides after 2 s and reshows without delay.
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 2000;
            toolTip.InitialDelay = 50;
            toolTip.ReshowDelay = 0;
            // The sequence maps start empty, so the lookups in DrawCell never see null.
            colNoCodeSeqDcit = new Dictionary<int, List<string>>();
            codeColNoSeqDict = new Dictionary<string, List<int>>();
            otherControlShowing = false;
            // The scroll bars copy ParentControl, so they are created only after it is set.
            IniScrollBar();
            // Subscribes to the shared parameter manager. Dispose removes the same handler.
            ParameterManagerNew.Intance.ParamFrmClosed += new ParameterManagerNew.ParamFrmClosedHanlder(Intance_ParamFrmClosed);
        }

        /// <summary>
        /// A closed parameter form clears the field directly, which skips the MouseLeave reset that
        /// the property setter would run.
        /// </summary>
        private void Intance_ParamFrmClosed()
        {
            otherControlShowing = false;
        }
        /// <summary>
        /// 初始化滚动条
        /// </summary>
        private void IniScrollBar()
        {
            // Both bars are added to Charts next to the table. Each bar's visibility change
            // re-runs the other bar's layout, because a vertical bar narrows the width left for
            // columns and a horizontal bar shortens the body.
            vScrollBar = new VScrollBar() { ParentControl = ParentControl };
            Charts.Add(vScrollBar);
            vScrollBar.VisibleChanged += new System.EventHandler(vScrollBar_VisibleChanged);
            vScrollBar.PositionChanged += new VScrollBar.PositionChangedHandle(vScrollBar_PositionChanged);

            hScrollBar = new HScrollBar() { ParentControl = ParentControl };
            Charts.Add(hScrollBar);
            hScrollBar.VisibleChanged += new System.EventHandler(hScrollBar_VisibleChanged);
            hScrollBar.PositionChanged += new HScrollBar.PositionChangedHandle(hScrollBar_PositionChanged);
        }
        /// <summary>
        /// 横向滚动条的显示状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void hScrollBar_VisibleChanged(object sender, System.EventArgs e)
        {
            // 重置纵向滚动条的状态
            if (vScrollBar != null) SetVSrollBar();
        }
        /// <summary>
        /// 纵向滚动条的显示状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void vScrollBar_VisibleChanged(object sender, EventArgs e)
        {
            // 重置横向滚动条的状态
            if (hScrollBar != null) SetHScrollBar();
        }
        /// <summary>
        /// 横向滚动条的位置改变时
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="isArrowAction"></param>
        void hScrollBar_PositionChanged(int pos, bool isArrowAction)
        {
            // Horizontal positions are pixel offsets. SetVisibleColumnIndex shifts every
            // scrollable column left by this amount.
            hsMovingWitdh = pos;
            SetVisibleColumnIndex();
            if (HScrollBarPositionChanged != null)
                HScrollBarPositionChanged(pos);
        }
        /// <summary>
        /// 纵向滚动条位置改变时
        /// </summary>
        /// <param name="pos"></param>
        void vScrollBar_PositionChanged(int pos)
        {
            // With no rows the position change is ignored.
            if (RowCount == 0) return;
            // Vertical positions count rows, so the offset is pos * RowHeight; 12 rows of 24 px
            // give 288. The window is recomputed with the scroll flag set for FillDataChanged.
            vsMovingWitdh = pos * property.RowHeight;
            SetVisibleRowIndex(true);
            if (VScrollBarPositionChanged != null)
            {
                VScrollBarPositionChanged(pos);
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 设置列表横向滚动条
        /// </summary>
        public void SetHScrollBar(bool isAdd = false)
        {
            // Without a size or a bar, only the column layout is recomputed.
            if (Width <= 0 || Height <= 0 || hScrollBar == null)
            {
                SetVisibleColumnIndex();
                return;
            }

            int clientWidth = Width;

            // The total sums every column's width, frozen and zero-width ones included. It is
            // compared with the chart width less the vertical bar when SetVSrollBar decided to
            // show that bar.
            int columnWidth = 0;
            foreach (CyviRa col in columnList)
            {
                columnWidth += col.Width;
            }
            // 纵向滚动条是否也显示了
            if (isVsBarVisible && vScrollBar.Width > 0)
                clientWidth -= vScrollBar.Width;
            // The bar is needed when the columns overflow. It runs along the bottom, shortened by
            // the vertical bar, and a forbidden horizontal bar gets height 0 while its range is
            // still kept.
            bool newVisable = columnWidth > clientWidth;
            if (newVisable)
            {
                hScrollBar.MovingOffeset = columnWidth / 2;
                hScrollBar.ClientRectangle = new Rectangle(Left,
                                                           Bottom - vscrollBarWidth + 1,
                                                           vScrollBar.Visible ? Width - vscrollBarWidth : Width,
                                                           property.IsForbiddenHScrollBar ? 0 : vscrollBarWidth);
            }
            else
            {
                // When the columns fit, the bar collapses and the offset goes back to 0, so
                // scrollable columns start right at the frozen edge.
                if (hScrollBar.Height > 0)
                    hScrollBar.Height = 0;
                if (hsMovingWitdh != 0)
                    hsMovingWitdh = 0;
            }
            // The range is set in pixels: the page is the visible width and the total is the
            // column width.
            hScrollBar.SetScrollData(clientWidth, columnWidth);
            hScrollBar.Visible = newVisable;
            // 当由0向右展开的时候，position左面的数字会自动后退1位，只将pageSize，max，position发送过去，导致滚动条错位
            //（当赋值为横向滚动条的最大值时，滚动条定位错位符）
            bool isRight2 = newVisable && hScrollBar.Position == hScrollBar.MaxPos && hScrollBar.Position > 0;
            // The non-short-circuit or checks three cases: at or past the end, an appended column
            // (isAdd), or an already-maxed position. Each pins the thumb at MaxPos, and the offset
            // change is reported only when it differs.
            if (hScrollBar.Position >= hScrollBar.MaxPos | isAdd | isRight2)
            {
                // 要在最后加一列，如果没有该位置，那么最后一行不能显示
                hScrollBar.SetPostion(hScrollBar.MaxPos);
                if (hsMovingWitdh != hScrollBar.MaxPos)
                {
                    hsMovingWitdh = hScrollBar.MaxPos;
                    if (HScrollBarPositionChanged != null)
                    {
                        HScrollBarPositionChanged(hsMovingWitdh);
                    }
                }
            }
            // Columns are laid out for the final offset, and then HScrollBarStatusChanged reports
            // page, total and position.
            SetVisibleColumnIndex();
            // 触发变化事件，竖向与横向ScrollBar相关
            if (HScrollBarStatusChanged != null)
                HScrollBarStatusChanged(hScrollBar.PageSize, hScrollBar.Total,
                    hScrollBar.Position);
        }
        /// <summary>
        /// 设置纵向滚动条
        /// </summary>
        public void SetVSrollBar()
        {

            try
            {
                // Returns early when the chart has no height, the bar is missing or vertical
                // scrolling is forbidden. The row window is still recomputed from the current
                // offset, but the bar is left untouched.
                if (Height <= 0 || vScrollBar == null || property.IsForbiddenVScrollBar)
                {
                    SetVisibleRowIndex();
                    return;
                }


                // Body height excludes the horizontal bar when it is shown and allowed, and the
                // merged header band when IsMutiHead.
                int clientHeight = (hScrollBar.Visible && (!property.IsForbiddenHScrollBar) )
                    ? (Height - vscrollBarWidth) : Height;

                #region 计算两个合并列所有的高度
                if (property.IsMutiHead) clientHeight -= property.MergeColumnHeight;
                #endregion

                int rowsHeight = 0;
                int rowHeight = property.RowHeight;
                // Total row height is computed only without a tree column. With one it stays 0, so
                // the test below never shows the bar.
                if (!isHasTreeColumn)
                {
                    rowsHeight = rowCount * rowHeight;
                }

                // A zero body height hides the bar and makes the window cover all rows. This path
                // returns without SetVisibleRowIndex, so no FillDataChanged is raised.
                if (clientHeight == 0)
                {
                    if (vScrollBar.Visible) vScrollBar.Visible = false;
                    firstRowIndex = 0;
                    lastRowIndex = RowCount;
                    return;
                }
                // 临时ScrollBar，是否要根据行的情况来显示
                isVsBarVisible = rowsHeight > (clientHeight - GetHeaderHeight());
                // The bar is needed when all rows need more pixels than the body below the header;
                // 100 rows of 24 px need 2400 px against a 480 px body. MovingOffeset is then set
                // to half the rows in pixels.
                if (isVsBarVisible && RowCount > 0)
                {
                    vScrollBar.MovingOffeset = (RowCount / 2) * rowHeight;
                }

                // 设置滚动条显示范围
                if (isVsBarVisible)
                {
                    // titleLeft is a Y coordinate. The bar starts one pixel below the header, and
                    // below the merged band when there is one, and reaches the body bottom.
                    int titleLeft = Top + GetHeaderHeight();
                    if (property.IsMutiHead)
                    {
                        titleLeft += property.MergeColumnHeight;
                    }
                    int vstatusHeight = clientHeight - GetHeaderHeight();
                    // Without arrow buttons the bar is made two pixels shorter.
                    if (vScrollBar.IsShowArrow == false) //如果右边的行上下箭头都沒有，那么滚动条需要下移两个像素。
                    {
                        vstatusHeight -= 2;
                    }
                    vScrollBar.ClientRectangle = new Rectangle(Right-vscrollBarWidth, titleLeft + 1, vscrollBarWidth, vstatusHeight + 1);
                    // The reserved width mirrors whether the bar is shown, so DrawCell can keep
                    // text clear of it.
                    wsWidth = vscrollBarWidth;
                }
                else
                {
                    vScrollBar.Height = 0;
                    vScrollBar.ClientRectangle = new Rectangle(0, 0, 0, 0);
                    wsWidth = 0;
                }
                
                // Raised on every layout pass with the bar's current width, which is 0 when the
                // bar was collapsed above.
                if (VscrollBarSizeChanged != null) VscrollBarSizeChanged(vScrollBar.Width);
                vScrollBar.Visible = isVsBarVisible;
                // pageSize counts whole rows that fit, for example (524 - 44) / 24 = 20. The
                // vertical range is in rows, unlike the horizontal range, which is in pixels.
                int pageSize = (clientHeight - GetHeaderHeight()) / rowHeight;
                vScrollBar.SetScrollData(pageSize, rowCount);
                // After rows are removed, the thumb can sit at or past the new MaxPos. It is
                // pulled back, but only when the bar has height, and the pixel offset becomes
                // MaxPos rows.
                if (vScrollBar.Position >= vScrollBar.MaxPos)
                {
                    if (vScrollBar.Height > 0) vScrollBar.SetPostion(vScrollBar.MaxPos);
                    vsMovingWitdh = rowHeight * vScrollBar.MaxPos;
                }
                // Keeps thumb and offset in agreement by deriving the position from the offset.
                // Integer division drops a partial row, so an offset of 300 with 24 px rows gives
                // position 12.
                if (vScrollBar.Position * rowHeight != vsMovingWitdh)
                {
                    int pos = vsMovingWitdh / rowHeight;
                    vScrollBar.SetPostion(pos);
                }

                // The row window is recomputed from the final offset, which calls FillRows.
                SetVisibleRowIndex();
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：设置纵向滚动条 " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 向上
        /// </summary>
        private void ScrollToUp()
        {
            try
            {
                // The current row is the CodeList index of the first selected code.
                if (rowCount == 0 || selectedCodeList == null) return;
                int index = GetRowIndex(selectedCodeList[0]);
                index--;
                // If the row above is still inside the window, only the selection moves. FillRows
                // still re-raises FillDataChanged and repaints.
                if (index >= firstRowIndex)
                {
                    SetSelectedCode(CodeList[index]);
                    FillRows(true);
                    return;
                }
                // Nothing happens at the very top. Otherwise the window slides up one row.
                if (firstRowIndex == 0) return;
                firstRowIndex--;
                if (firstRowIndex < 0)
                {
                    index = 0;
                    firstRowIndex = 0;
                    lastRowIndex = rowList.Count;
                }
                else { lastRowIndex--; }
                // The offset and thumb follow the new first row, so a later SetVisibleRowIndex
                // agrees with this window.
                vsMovingWitdh = property.RowHeight * firstRowIndex;
                vScrollBar.SetPostion(firstRowIndex);
                // The target index is clamped to the end of CodeList before it is selected.
                if (index > CodeList.Count - 1) index = CodeList.Count - 1;
                SetSelectedCode(CodeList[index]);
                FillRows(true);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("垂直滚动条移动|向上移动：" + ex.StackTrace + ex.Message);
            }
        }
        /// <summary>
        /// 向上，在拖动行时使用
        /// </summary>
        private void ScrollToUpForDropRow()
        {
            try
            {
                // Used while a row is dragged above the header. It slides the window up one row
                // without touching the selection.
                if (rowCount == 0 || selectedCodeList == null) return;
                if (firstRowIndex == 0) return;
                firstRowIndex--;
                lastRowIndex--;
                // The offset and thumb follow the new first row.
                vsMovingWitdh = property.RowHeight * firstRowIndex;
                vScrollBar.SetPostion(firstRowIndex);
                FillRows(true);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("垂直滚动条移动|向上移动：" + ex.StackTrace + ex.Message);
            }
        }
        /// <summary>
        /// 向下
        /// </summary>
        private void ScrollToDown()
        {
            try
            {
                // Same source row as ScrollToUp: the CodeList index of the first selected code.
                if (rowCount == 0 || selectedCodeList == null) return;
                int index = GetRowIndex(selectedCodeList[0]);
                index++;
                // lastRowIndex is exclusive. While the next index is below it, the row is on
                // screen, possibly only partly, and just the selection moves.
                if (index < lastRowIndex)
                {
                    SetSelectedCode(CodeList[index]);
                    FillRows(true);
                    return;
                }
                // Otherwise the window slides down one row. If that passes the end of CodeList,
                // the end is clamped, and with a bar shown the start is placed so the pool reaches
                // the last code; 100 codes and a pool of 22 give a start of 79.
                lastRowIndex++;
                if (lastRowIndex > CodeList.Count)
                {
                    lastRowIndex = CodeList.Count;
                    if (vScrollBar.Width > 0)
                        firstRowIndex = lastRowIndex - rowList.Count + 1;
                }
                else
                {
                    firstRowIndex++;
                }
                // The offset and thumb follow the new first row.
                vsMovingWitdh = property.RowHeight * firstRowIndex;
                vScrollBar.SetPostion(firstRowIndex);
                // The target index is clamped to the end of CodeList before it is selected.
                if (index > CodeList.Count - 1) index = CodeList.Count - 1;
                SetSelectedCode(CodeList[index]);
                FillRows(true);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("垂直滚动条移动|向下移动：" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// 向下，在拖动行时使用
        /// </summary>
        private void ScrollToDownForDropRow()
        {
            try
            {
                // Used while a row is dragged below the chart. It uses the same window slide as
                // ScrollToDown but keeps the selection.
                if (rowCount == 0 || selectedCodeList == null) return;
                lastRowIndex++;
                if (lastRowIndex > CodeList.Count)
                {
                    lastRowIndex = CodeList.Count;
                    if (vScrollBar.Width > 0)
                        firstRowIndex = lastRowIndex - rowList.Count + 1;
                }
                else
                {
                    firstRowIndex++;
                }
                vsMovingWitdh = property.RowHeight * firstRowIndex;
                vScrollBar.SetPostion(firstRowIndex);
                FillRows(true);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("垂直滚动条移动|向下移动：" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// 向上一页
        /// </summary>
        private void PageUp()
        {
            // Paging needs rows, a visible bar and a window that is not already at the top.
            if (rowCount == 0) return;
            if (firstRowIndex == 0) return;
            if (!vScrollBar.Visible) return;
            // 如果竖向滚动条显示，需要＋1，这样幻灯片效果更好
            int maxRow = lastRowIndex - firstRowIndex;
            // When the thumb sits at MaxPos, the step grows by one row, so the partial bottom row
            // counts.
            int position = vScrollBar.Position;
            if ((position > 0) && vScrollBar.Position == vScrollBar.MaxPos) maxRow++;
            // The window and position both move up by the step, floored at 0. With a window of
            // 40..61 at MaxPos 40, the step is 22, the window becomes 18..40 and the position 18.
            firstRowIndex = (firstRowIndex - maxRow) > 0 ? firstRowIndex - maxRow : 0;

            lastRowIndex = firstRowIndex + maxRow;
            position -= maxRow;
            if (position < 0) position = 0;
            vsMovingWitdh = property.RowHeight * position;
            vScrollBar.SetPostion(position);
            FillRows(true);
            InvalidateRegion(this);
        }
        /// <summary>
        /// 向下一页
        /// </summary>
        private void PageDown()
        {
            // Paging down stops when the window already ends at the last row.
            if (rowCount == 0) return;

            if (lastRowIndex == rowCount) return;
            if (!vScrollBar.Visible) return;

            // The window end advances by the current span, capped at rowCount.
            int maxRow = lastRowIndex - firstRowIndex;
            lastRowIndex = (lastRowIndex + maxRow) > rowCount ? rowCount : lastRowIndex + maxRow;
            int position = vScrollBar.Position;
            // The position advances by the same span, capped at MaxPos, and the window start takes
            // that value. A window of 0..21 over 100 rows becomes 21..42.
            position += maxRow;
            if (position > vScrollBar.MaxPos) position = vScrollBar.MaxPos;
            firstRowIndex = position;
            vsMovingWitdh = property.RowHeight * position;
            vScrollBar.SetPostion(position);
            FillRows(true);
            InvalidateRegion(this);
        }
        /// <summary>
        /// 向右
        /// </summary>
        private void ScrollToRight()
        {
            try
            {
                // Right-arrow handling moves the column selection and scrolls only as much as
                // needed to show the selected column.
                if (property.SelectedColumn == null) return;
                int colIndex = GetColumnIndex(property.SelectedColumn.ColumnNumber);
                if (colIndex < 0) return;
                // rect is the last frozen header, whose right edge is the boundary scrolled
                // columns slide under. At least one frozen column must exist.
                Rectangle rect = columnList[frozenColumnCount - 1].HeaderRect;
                // startx is the right edge available to columns: the vertical bar's left when it
                // is positive, otherwise the chart's right edge.
                int startx = vScrollBar.Left > 0 ? vScrollBar.Left : Right;

                // While the selected column is not the last in the window, the selection moves one
                // column right. The menu highlight is switched off on the old column and on for
                // the new one.
                if (colIndex < lastColumnIndex)
                {
                    property.SelctedColumnIndex = colIndex + 1;
                    if (property.SelectedColumn != null)
                        FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, false);
                    property.SelectedColumn = columnList[property.SelctedColumnIndex];
                    FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, true);
                    // If the new column overflows the chart's right edge, the offset grows by the
                    // overflow; a right edge of 830 against 800 adds 30 px. Columns are then laid
                    // out right to left from startx until one starts left of the frozen boundary,
                    // and that column becomes the first visible one.
                    if (property.SelectedColumn.HeaderRect.Right > Right)
                    {

                        if ((lastColumnIndex) < columnList.Count - 1) lastColumnIndex++;
                        int width = property.SelectedColumn.HeaderRect.Right - Right;
                        hsMovingWitdh += width;
                        hScrollBar.SetPostion(hsMovingWitdh);
                        int left = rect.Right;
                        int x = startx;
                        int lastFirstColumn = firstColumnIndex;
                        for (int i = lastColumnIndex; i >= firstColumnIndex; i--)
                        {
                            if (i > columnList.Count - 1) continue;
                            Rectangle rect2 = columnList[i].HeaderRect;
                            x -= rect2.Width;
                            SetColumnHeadRect(columnList[i], x);
                            if (columnList[i].HeaderRect.Left < left)
                            {
                                firstColumnIndex = i;
                                break;
                            }
                        }
                        // Columns that scrolled out on the left are stacked further left of the
                        // new first column, so their rectangles stay contiguous.
                        int lastLeft = columnList[firstColumnIndex].HeaderRect.Left;
                        for (int i = firstColumnIndex - 1; i >= lastFirstColumn; i--)
                        {
                            Rectangle rect2 = columnList[i].HeaderRect;
                            lastLeft -= rect2.Width;
                            SetColumnHeadRect(columnList[i], lastLeft);
                        }

                        FillRows(true);
                    }
                    else
                    {
                        // Without overflow, and only when the window already shows the last column
                        // and the bar is scrolled, the thumb is pushed to MaxPos so the final
                        // column sits flush. Otherwise the table just repaints.
                        if (hScrollBar != null && hScrollBar.Position > 0)
                        {
                            if (lastColumnIndex == columnList.Count - 1 && hScrollBar.Position != hScrollBar.MaxPos)
                            {
                                hsMovingWitdh = hScrollBar.MaxPos;
                                hScrollBar.SetPostion(hsMovingWitdh);
                            }
                        }
                        Refresh();
                    }
                }
                else
                {
                    //滚动条不需要左右移动，但是右边需要增加一列
                    if (colIndex < columnList.Count - 1)
                    {
                        // The selected column is the last one in the window. If another column
                        // exists, it becomes selected, the window grows when needed and the offset
                        // grows by its width; once the window reaches the last two columns, the
                        // offset jumps to MaxPos.
                        property.SelctedColumnIndex = colIndex + 1;
                        property.SelectedColumn = columnList[property.SelctedColumnIndex];
                        if (property.SelctedColumnIndex > lastColumnIndex)
                            lastColumnIndex++;
                        int width = columnList[property.SelctedColumnIndex].HeaderRect.Width;
                        hsMovingWitdh += width;
                        if (lastColumnIndex>=columnList.Count-2)
                        {
                            hsMovingWitdh = hScrollBar.MaxPos;
                        }
                        hScrollBar.SetPostion(hsMovingWitdh);
                        int left = rect.Right;
                        int x = startx;
                        int lastFirstColumn = firstColumnIndex;
                        for (int i = lastColumnIndex; i >= firstColumnIndex; i--)
                        {
                            if (i > columnList.Count - 1) continue;
                            Rectangle rect2 = columnList[i].HeaderRect;
                            x -= rect2.Width;
                            SetColumnHeadRect(columnList[i], x);
                            if (columnList[i].HeaderRect.Left < left)
                            {
                                firstColumnIndex = i;
                                break;
                            }
                        }
                        // Off-screen left columns are re-stacked only when the new first column
                        // lies past the frozen ones.
                        if (firstColumnIndex > frozenColumnCount)
                        {
                            int lastLeft = columnList[firstColumnIndex].HeaderRect.Left;
                            for (int i = firstColumnIndex - 1; i >= lastFirstColumn; i--)
                            {
                                Rectangle rect2 = columnList[i].HeaderRect;
                                lastLeft -= rect2.Width;
                                SetColumnHeadRect(columnList[i], lastLeft);
                            }
                        }
                        FillRows(true);
                    }
                }
                // 触发变化事件，竖向与横向ScrollBar相关
                if (HScrollBarStatusChanged != null)
                    HScrollBarStatusChanged(hScrollBar.PageSize, hScrollBar.Total, hScrollBar.Position);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("水平滚动条移动|向右移动：" + ex.StackTrace + ex.Message);
            }
        }
        /// <summary>
        /// 向左
        /// </summary>
        private void ScrollToLeft()
        {
            try
            {
                // Left-arrow counterpart of ScrollToRight, working against the frozen boundary.
                if (property.SelectedColumn == null) return;
                int colIndex = GetColumnIndex(property.SelectedColumn.ColumnNumber);
                if (colIndex < 0) return;
                // The last frozen header gives the boundary again, so at least one frozen column
                // must exist.
                Rectangle rect = columnList[frozenColumnCount - 1].HeaderRect;

                // While the selected column is right of the first visible one, the selection moves
                // one column left, and the menu highlight moves with it.
                if (colIndex > firstColumnIndex)
                {
                    property.SelctedColumnIndex = colIndex - 1;
                    if (property.SelectedColumn != null)
                        FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, false);
                    property.SelectedColumn = columnList[property.SelctedColumnIndex];
                    FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, true);
                    int left = rect.Right;
                    // If that column starts under the frozen area, the offset shrinks by the
                    // hidden amount, a negative value. Columns are laid out left to right from the
                    // boundary until one crosses the right edge, which becomes the last visible
                    // column.
                    if (property.SelectedColumn.HeaderRect.Left < left)
                    {
                        int width = property.SelectedColumn.HeaderRect.Left - left;
                        hsMovingWitdh += width;
                        hScrollBar.SetPostion(hsMovingWitdh);
                        int lastLeft = rect.Right;
                        for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                        {
                            if (i > columnList.Count - 1) break;
                            Rectangle rect2 = columnList[i].HeaderRect;
                            SetColumnHeadRect(columnList[i], lastLeft);
                            lastLeft += rect2.Width;
                            if (columnList[i].HeaderRect.Right > Right)
                            {
                                lastColumnIndex = i;
                                break;
                            }
                        }
                        FillRows(true);
                    }
                    else Refresh();
                }
                else
                {
                    // The selection is already the first visible column. When a scrollable column
                    // lies to its left, it is selected and the offset drops by its width.
                    if (colIndex > frozenColumnCount)
                    {
                        if (property.SelectedColumn != null)
                            FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, false);
                        property.SelctedColumnIndex = colIndex - 1;
                        property.SelectedColumn = columnList[property.SelctedColumnIndex];
                        FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, true);

                        int width = columnList[colIndex - 1].HeaderRect.Width;
                        hsMovingWitdh -= width;
                        // The offset is forced to 0 when the newly selected column is the first
                        // scrollable one, so it lines up exactly with the frozen edge.
                        if (colIndex - 1 == frozenColumnCount)
                            hsMovingWitdh = 0;
                        hScrollBar.SetPostion(hsMovingWitdh);

                        // The window gains that column on the left.
                        firstColumnIndex--;

                        #region 由于界面需要向右滚动，所以需要将右边的列隐藏掉

                        // The former last index is kept. Columns from the new first one are
                        // re-laid from the boundary, and the window ends at the first column that
                        // crosses the right edge.
                        int lastColumnIndex2 = lastColumnIndex;
                        int left2 = rect.Right;
                        for (int i = firstColumnIndex; i <= lastColumnIndex2; i++)
                        {
                            Rectangle rect2 = columnList[i].HeaderRect;
                            SetColumnHeadRect(columnList[i], left2);
                            left2 += rect2.Width;
                            if (columnList[i].HeaderRect.Right > Right)
                            {
                                lastColumnIndex = i;
                                break;
                            }
                        }
                        // 补齐右边的表格
                        if (lastColumnIndex < columnList.Count - 1)
                        {
                            // Columns that dropped off the right are laid out after the new last
                            // column, so their rectangles stay continuous.
                            left2 = columnList[lastColumnIndex].HeaderRect.Right;
                            for (int i = lastColumnIndex + 1; i <= lastColumnIndex2; i++)
                            {
                                try
                                {
                                    if (i > columnList.Count - 1) break;
                                    Rectangle rect2 = columnList[i].HeaderRect;
                                    SetColumnHeadRect(columnList[i], left2);
                                    left2 += rect2.Width;
                                }
                                catch { continue; }
                            }
                        }

                        #endregion

                        FillRows(true);
                    }
                }
                // 触发变化事件，竖向与横向ScrollBar相关
                if (HScrollBarStatusChanged != null)
                    HScrollBarStatusChanged(hScrollBar.PageSize, hScrollBar.Total, hScrollBar.Position);
            }

            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("水平滚动条移动|向左移动：" + ex.StackTrace + ex.Message);
            }
        }
        /// <summary>
        /// 取消滚动条在拖动过程中的状态
        /// </summary>
        public void ScrollBarStop()
        {
            // Cancels a thumb drag on either bar. It is called at press and release so a table
            // click ends a drag that is still active.
            if (vScrollBar != null && vScrollBar.Visible && vScrollBar.IsThumbMoving)
                vScrollBar.Cancel();
            if (hScrollBar != null && hScrollBar.Visible && hScrollBar.IsThumbMoving)
                hScrollBar.Cancel();
        }
        #region 滚动条控制表格移动
        /// <summary>
        /// 向上
        /// </summary>
        public void Up()
        {
            // Moves the window and thumb up one row. Only the bar position is floored at 0.
            firstRowIndex--;
            lastRowIndex--;
            int pos = vScrollBar.Position;
            pos--;
            if (pos < 0) pos = 0;
            vsMovingWitdh = pos * property.RowHeight;
            vScrollBar.SetPostion(pos);
            FillRows(true);
        }
        /// <summary>
        /// 向下
        /// </summary>
        public void Down()
        {
            firstRowIndex++;
            lastRowIndex++;
        }
        /// <summary>
        /// 定位到最开始行
        /// </summary>
        public void Home()
        {
            // Whole rows fit in the body below the header, less the horizontal bar when it is
            // shown; (524 - 44) / 24 gives 20.
            int bodyHeight = (hScrollBar != null && hScrollBar.Visible) ? Height - hScrollBar.Height : Height;
            int rangeHeight = bodyHeight - GetHeaderHeight();
            int rowHeight = property.RowHeight;
            int pageSize = rangeHeight / rowHeight;

            // Only acts when the table is scrolled.
            if (firstRowIndex > 0)
            {
                firstRowIndex = 0;
                // The window spans pageSize + 1 rows so a partly visible bottom row is included,
                // the same way SetVisibleRowIndex counts.
                lastRowIndex = pageSize + firstRowIndex + 1;
                vsMovingWitdh = 0;
                vScrollBar.SetPostion(0);
                FillRows(true);
            }
        }
        /// <summary>
        /// 定位到最末行
        /// </summary>
        public void End()
        {
            int bodyHeight = (hScrollBar != null && hScrollBar.Visible) ? Height - hScrollBar.Height : Height;
            int rangeHeight = bodyHeight - GetHeaderHeight();
            int rowHeight = property.RowHeight;
            int pageSize = rangeHeight / rowHeight;

            // Only acts when the window does not already reach the last row.
            if (lastRowIndex < rowCount)
            {
                lastRowIndex = rowCount;
                // The window ends at the last row and starts pageSize rows earlier; for 100 rows
                // and 20 per page, rows 80 to 99 show.
                firstRowIndex = lastRowIndex - pageSize;
                // The offset is taken from MaxPos so the next SetVisibleRowIndex produces the same
                // window.
                vsMovingWitdh = vScrollBar.MaxPos * property.RowHeight;
                vScrollBar.SetPostion(vScrollBar.MaxPos);
                FillRows(true);
            }
        }

        #endregion

        #endregion

        #region 绘图

        public override void DrawForeground(Graphics graphics)
        {
            // The foreground holds overlays for the hovered cell from HoverStatus and the drag
            // feedback, drawn over the background pass.
            if (Height <= 0) return;
            base.DrawForeground(graphics);
            try
            {
                if (seqCell != null)
                {
                    // A stale hover column index ends the overlay pass.
                    if (hoverColIndex > columnList.Count - 1) return;
                    CyviRa col = columnList[hoverColIndex];
                    // Checkbox cells redraw their box with the hover state.
                    if (col.ColumnType == ColumnMode.CheckBoxColumn)
                    {
                        TableTools.DrawCheckBox(graphics, style, seqCell.TextRect, seqCell.IsChecked, false, seqCell.IsMouseHover, false);
                        return;
                    }
                    else
                    {
                        // Other types need a valid window row, because the overlay depends on the
                        // row's code in its second cell.
                        if (!(rowList != null && hoverRowIndex <= rowList.Count - 1)) return;
                        if (hoverRowIndex < 0) return;
                        string code = rowList[hoverRowIndex].CellList[1].CellValue;
                        bool isSelected = selectedCodeList != null && selectedCodeList.Contains(code);
                        // Button cells that are not sums and not forbidden get their state image.
                        if (col.ColumnType == ColumnMode.ButtonColumn && !seqCell.IsSum && !seqCell.IsForbid)
                        {
                            Image img = col.Image;
                            // A clicked or hovered button uses the column's click or hover image,
                            // or SelectedImage on a selected row. Other states keep the column's
                            // normal Image.
                            if (seqCell.IsMouseClickEdit)
                                img = isSelected ? col.SelectedImage : col.ClickImage;
                            else if (seqCell.IsMouseHoverEdit)
                                img = isSelected ? col.SelectedImage : col.HoverImage;
                            // Nothing is drawn without an image.
                            if(img!=null)
                            {
                                Rectangle rect = seqCell.TextRect;
                                // The image sits 4 px inside the right edge, or is centered when
                                // the cell text is empty, and is vertically centered plus one
                                // pixel. A cell at x 100, 80 wide, with a 16 px image puts it at
                                // 160, or at 132 when centered.
                                int left = rect.Right - img.Width - 4;
                                if (String.IsNullOrEmpty(seqCell.CellValue))
                                    left = rect.Left + (rect.Width - img.Width) / 2;
                                rect = new Rectangle(left, rect.Top + (rect.Height - img.Height) / 2 +1, img.Width, img.Height);
                                graphics.DrawImage(img, rect);
                            }
                            return;
                        }
                        else if (col.ColumnType == ColumnMode.MoreButtonColumn)
                        {
                            // More-button cells draw through TableTools with the row's selection
                            // state.
                            TableTools.DrawMoreButton(graphics, seqCell, isSelected);
                            return;
                        }
                        else if (seqCell.IsHasSequence)
                        {
                            //绘制排序所需要的副文本框
                            Rectangle rect = seqCell.TextRect;
                            // The left 24 px of the cell become ArrawRect. OnMouseDown and
                            // HoverStatus test this same area to decide whether the sequence
                            // button is hit.
                            seqCell.ArrawRect = new Rectangle(rect.Left, rect.Top, 24, rect.Height);
                            int colNo = columnList[hoverColIndex].ColumnNumber;
                            Image img = seqCell.ButtonImage;
                            // A (column number, code) pair is active when either map lists it.
                            bool isSeqCode = (colNoCodeSeqDcit != null && colNoCodeSeqDcit.Count > 0
                                && colNoCodeSeqDcit.ContainsKey(colNo) && colNoCodeSeqDcit[colNo] != null
                                && colNoCodeSeqDcit[colNo].Contains(code))
                                || (codeColNoSeqDict != null && codeColNoSeqDict.Count > 0
                                && codeColNoSeqDict.ContainsKey(code) && codeColNoSeqDict[code] != null
                                && codeColNoSeqDict[code].Contains(colNo));
                            // Active cells keep the button image DrawCell chose. Others fall back
                            // to the normal sequence image for selected or unselected rows.
                            if (!isSeqCode)
                                img = isSelected ? ImageIconManager.Seq_Selected_Normal_Image : ImageIconManager.Se_Normal_Image;

                            // The image shows only while hovered, clicked or flagged to show,
                            // never on forbidden cells, and is centered in the 24 px strip.
                            if (img != null && (seqCell.IsMouseHoverEdit || seqCell.IsMouseClickEdit || seqCell.IsShowSequence)
                                && !seqCell.IsForbid)
                            {
                                rect = new Rectangle(rect.Left + (seqCell.ArrawRect.Width - img.Width) / 2,
                                                     rect.Top + (rect.Height - img.Height) / 2,
                                                     img.Width, img.Height);
                                // Cells starting below the chart bottom are not drawn.
                                if (rect.Top > Bottom) return;//加此条件是因为，当是单元格的顶格非常接近显示区的底时，依然会绘制在显示区域外
                                graphics.DrawImage(img, rect);
                            }
                        }
                    }
                }

                // A red guide line follows the mouse while header height is dragged. The height
                // itself snaps only on release.
                if (isModifyColHeight && property.IsAllowEditColumnHeight)
                {
                    graphics.DrawLine(Pens.Red, Left, mouseMovingY, Right - 1, mouseMovingY);
                }
                // A column drag draws its ghost and ends the pass, so row drag feedback is
                // skipped.
                if (isMovingColHeader)
                {
                    DrawMovingColumn(graphics);
                    return;
                }
                
                    // Checks for a row drag itself and draws nothing otherwise.
                    DrawMovingRow(graphics);
                
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 绘制行移动
        /// </summary>
        /// <param name="graphics">画板对象</param>
        private void DrawMovingRow(Graphics graphics)
        {
            // Only during a row drag. Row_Drop_Image is drawn at the current drag point, which
            // OnMouseMove and MovingRow keep inside the chart.
            if(isMovingRow)
            {
                if (style.Row_Drop_Image != null)
                {
                    int topY = mouseMovingY;
                    if (topY + style.Row_Drop_Image.Height > Bottom)
                    {
                        topY = Bottom - style.Row_Drop_Image.Height;
                    }
                    if (topY < columnList[0].HeaderRect.Bottom)
                    {
                        topY = columnList[0].HeaderRect.Bottom;
                    }

                    int leftpos = mouseMovingX - 4 ;
                    if (leftpos < Left) leftpos = Left;
                    if (leftpos + style.Row_Drop_Image.Width > Right)
                    {
                        if (vScrollBar.MaxPos > 0 )
                        leftpos = Right - vScrollBar.Width - style.Row_Drop_Image.Width;
                        else
                            leftpos = Right - style.Row_Drop_Image.Width;
                    }
                    graphics.DrawImage(style.Row_Drop_Image
                        , new Rectangle(mouseMovingX, mouseMovingY, style.Row_Drop_Image.Width, style.Row_Drop_Image.Height));
                }
            }
        }
        /// <summary>
        /// 绘制移动中的列
        /// </summary>
        /// <param name="g">图形对象</param>
        private void DrawMovingColumn(Graphics g)
        {
            try
            {

                // A ghost is drawn only for a selected column while column drops are allowed.
                if (property.SelectedColumn == null || !property.IsAllowDropColumn) return;
                Rectangle rect = property.SelectedColumn.HeaderRect;
                // 防止移动到冻结列上面
                int pos = mouseMovingX - rect.Right + mouseDownPointX;
                // The ghost's left edge is mouseMovingX - header Right + mouseDownPointX, floored
                // at Left + 5. A header ending at 300, pressed at 280 and now at 350, gives 330.
                if (pos < Left + 5) pos = Left + 5;
                Rectangle hearderRect = new Rectangle(pos, rect.Top, rect.Width, rect.Height);
                g.DrawLine(style.BorderPen, hearderRect.X, hearderRect.Y, hearderRect.X + hearderRect.Width, hearderRect.Y);

                // The ghost header gets the selected-column background and header content.
                SolidBrush brush = TableTools.GetColBackSolidBrush(property.SelectedColumn, style, property.IsAllowSelectedColumn, true, false);
                if (brush != null) g.FillRectangle(brush, hearderRect);

                TableTools.DrawColumn(g, style, property, property.SelectedColumn, hearderRect);
                // Cells are drawn for the window rows, one fewer when the vertical bar is shown.
                int lastIndex = vScrollBar != null && vScrollBar.Visible ? lastRowIndex - 1 : lastRowIndex;
                // A row's cell order differs from column order once columns scroll, so
                // GetCellIndex maps the selected column index to a position in each CellList.
                int selectedIndex = FunctionHelper.GetCellIndex(firstColumnIndex, lastColumnIndex, frozenColumnCount, property.SelctedColumnIndex);
                for (int i = 0; i < lastIndex - firstRowIndex; i++)
                {
                    // Each ghost cell keeps its own row's top and height but takes the ghost's
                    // left edge.
                    EllaDex cell = rowList[i].CellList[selectedIndex];
                    Rectangle textRect = new Rectangle(hearderRect.Left, cell.TextRect.Top, cell.TextRect.Width, cell.TextRect.Height);
                    if (cell.BackgroundTransparent == null)
                    {
                        // Transparent backgrounds are assigned once per cell, alternating by
                        // window row, and reused on later drags.
                        cell.BackgroundTransparent = i % 2 == 0 ? style.RowEvenTransparentBackground : style.RowOddTransparentBackground;
                    }
                    g.FillRectangle(cell.BackgroundTransparent, textRect);
                    // Strings are left-aligned and other types right-aligned, drawn with the
                    // transparent font brush.
                    TableTools.DrawCell(g, style, property, textRect, cell, property.SelectedColumn,
                        property.SelectedColumn.DataType == DataType.String ? FontHelper.Anthor.Left : FontHelper.Anthor.Right,
                        style.RowTransparentFontBrush, false, false, 0, false, 0);
                    g.DrawLine(style.BorderPen, hearderRect.Left, hearderRect.Top, hearderRect.Left, hearderRect.Bottom);
                    g.DrawLine(style.BorderPen, hearderRect.Left, hearderRect.Top, hearderRect.Right, hearderRect.Top);
                    g.DrawLine(style.BorderPen, hearderRect.Right, hearderRect.Top, hearderRect.Right, hearderRect.Bottom);
                    g.DrawLine(style.BorderPen, hearderRect.Left, hearderRect.Bottom, hearderRect.Right, hearderRect.Bottom);
                }
                // The column menu is redrawn 28 px from the ghost's right edge, the same width
                // SetColMenuRect gives menus.
                property.SelectedColumn.ColMenu.RefreshForeground(hearderRect.Right - 28);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        public override void DrawBackground(Graphics graphics)
        {
            try
            {
                // Nothing is drawn without height or columns.
                if (Height <= 0) return;
                base.DrawBackground(graphics);
                if (columnList == null || columnList.Count == 0) return;
                // The graphics state is saved so clipping and smoothing are restored at the end.
                GraphicsState gState = graphics.Save();
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.FillRectangle(style.TableBackground, ClientRectangle);
                // The clip is one pixel wider and taller than the chart, so borders on the right
                // and bottom edges stay visible.
                graphics.SetClip(new Rectangle(Left, Top, Width + 1, Height + 1));

                // Headers come before rows. DrawCell stores each cell's TextRect, which hit tests
                // read later.
                DrawColumn(graphics);
                DrawRows(graphics);
                // Where both bars show, the square between them is filled grey with a top edge.
                if (vScrollBar != null && vScrollBar.Visible && hScrollBar.Visible)
                {
                    Rectangle r = new Rectangle(hScrollBar.Right - 1, hScrollBar.Top, vScrollBar.Width+1, hScrollBar.Height);
                    graphics.DrawLine(PenManager.Pen_153_153_153, r.Left, r.Top,r.Left, r.Top);
                    graphics.DrawLine(PenManager.Pen_153_153_153, r.Left, r.Top,  r.Right, r.Top);
                    graphics.FillRectangle(BrushManager.Brush_235_235_235, r);
                }

                // The strip between the last visible header and the right edge is filled in header
                // grey. With a merged header the fill also covers the merged band, and lines mark
                // the lower header row.
                if (lastColumnIndex < columnList.Count)
                {
                    int width = Right - columnList[lastColumnIndex].HeaderRect.Right;
                    Rectangle rect = new Rectangle(Right - width, Top, width, GetHeaderHeight());
                    if (property.IsMutiHead)
                    {
                        Rectangle rect2 = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height + property.MergeColumnHeight);
                        graphics.FillRectangle(BrushManager.Brush_235_235_235, rect2);
                        rect = new Rectangle(Right - width, Top + property.MergeColumnHeight, width, GetHeaderHeight());
                        graphics.DrawLine(PenManager.Pen_153_153_153, rect.Left, rect.Top, rect.Right, rect.Top);
                        graphics.DrawLine(PenManager.Pen_153_153_153, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                    }
                    else
                    { 
                        graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);
                        graphics.DrawLine(PenManager.Pen_153_153_153, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                    }
                }
                // The outer border is optional.
                if (property.IsDrawBoder)
                    graphics.DrawRectangle(style.TableBorderPen, ClientRectangle);
                graphics.Restore(gState);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
       
        private void DrawColumn(Graphics g)
        {
            try
            {
                // With headers hidden nothing is drawn, but frozen columns are still scanned so
                // treeColumnIndex is known to hover and button handling.
                if (!property.IsShowHeader)
                {
                    for (int i = 0; i < frozenColumnCount; i++)
                    {
                        CyviRa col = columnList[i];
                        if (col.Width == 0) continue;
                        if (col.ColumnType == ColumnMode.TreeColumn) treeColumnIndex = i;
                    }
                    return;
                }
                int left = property.IsMutiHead ? Top + property.MergeColumnHeight : Top;
                // Only the window columns are drawn; zero-width columns are skipped.
                for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                {
                    CyviRa col = columnList[i];
                    if (col.Width == 0) continue;
                    // Collected or filtered columns keep their menu visible so their state icons
                    // stay on screen.
                    if (col.IsCollected || col.IsHasFilter) col.ColMenu.Visible = true;
                    if (property.IsShowColumnMenu)
                    {
                        // Menus learn their column index here, and SwapColumn updates it after
                        // moves.
                        col.ColMenu.ColumnIndex = i;
                    }
                    // The tree column index is recorded while drawing; OnMouseMove, OnMouseUp and
                    // MouseLeave read it.
                    if (col.ColumnType == ColumnMode.TreeColumn) treeColumnIndex = i;

                    // The background depends on column selection when selection is allowed.
                    SolidBrush brush = TableTools.GetColBackSolidBrush(col, style, property.IsAllowSelectedColumn, col.Selected, false);
                    if (brush != null) g.FillRectangle(brush, col.HeaderRect);

                    DrawColumnLine(g, i, false);
                    // Checkbox headers draw a checkbox and compute ControlRect; others draw header
                    // text through TableTools.
                    if (col.ColumnType == ColumnMode.CheckBoxColumn)
                    {
                        DrawCheckBox(g,col);
                    }
                    else TableTools.DrawColumn(g, style, property, col, col.HeaderRect);
                }
                // Frozen headers are drawn after the scrollable ones, so a column partly scrolled
                // under the frozen area is covered.
                DrawFrozenColumn(g);
                // Merged headers come last and may draw the frozen headers again.
                DrawMergeColumn(g);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 绘制不参与改变的部分
        /// </summary>
        /// <param name="g">图形对象</param>
        private void DrawFrozenColumn(Graphics g)
        {
            #region 绘制不参与改变的部分
            for (int i = 0; i < frozenColumnCount; i++)
            {
                CyviRa col = columnList[i];
                if (col.Width == 0) continue;
                SolidBrush brush = TableTools.GetColBackSolidBrush(col, style, property.IsAllowSelectedColumn, col.Selected, false);
                if (brush != null) g.FillRectangle(brush, col.HeaderRect);
                DrawColumnLine(g, i, false);
                if (col.ColumnType == ColumnMode.CheckBoxColumn)
                {
                    DrawCheckBox(g, col);
                }
                else TableTools.DrawColumn(g, style, property, col, col.HeaderRect);
            }
            #endregion
        }
        /// <summary>
        /// 绘制合并列
        /// </summary>
        /// <param name="g">图形对象</param>
        private void DrawMergeColumn(Graphics g)
        {
            try
            {
                // Runs only for multi-level headers with columns.
                if (!(property.IsMutiHead && columnList != null) || columnList.Count == 0) return;
                #region 初始化值

                // index is the last merge group that ends within the frozen columns.
                // EndColumnIndex is exclusive, so with groups [0,2) and [2,5) and 2 frozen
                // columns, index is 0. These groups never move.
                int index = -1;
                for (int i = 0; i < property.MergeColumnList.Count; i++)
                {
                    MergeColumn mCol = property.MergeColumnList[i];
                    if (mCol.EndColumnIndex > frozenColumnCount) break;
                    index = i;
                }
                //此下标的合并列不需别移动。所以需要根据起始，终止位置进行判断绘制

                int firstIndex = GetFirstMercolumnIndex(firstColumnIndex, property.MergeColumnList);
                // firstIndex and lastIndex are the groups that contain the first and last visible
                // columns, or -1.
                int lastIndex = GetLastMercolumnIndex(lastColumnIndex, property.MergeColumnList);

                // The last frozen header's right edge is the boundary a straddling group is tested
                // against.
                Rectangle lastFrozenColumn = columnList[frozenColumnCount - 1].HeaderRect;
                #endregion

                #region  绘制没有冻结的合并列

                //绘制没冻结的合并列
                SolidBrush headBgBrush = TableTools.GetColBackSolidBrush(columnList[0], style,
                    property.IsAllowSelectedColumn, false, false);
                int titleHeight = 0;
                bool isDrawFrozonCol = false;
                if (firstIndex > -1)
                {

                    // Groups covering the visible columns are drawn, and titleHeight keeps the
                    // height of the last one for the second level. An up-down merged group that
                    // straddles the frozen boundary makes the frozen headers draw again over it.
                    for (int i = firstIndex; i <= lastIndex; i++)
                    {
                        MergeColumn mCol = property.MergeColumnList[i];
                        if (mCol.StartColumnIndex > columnList.Count - 1) break;
                        SetMergeRect(g, mCol, true, false);
                        titleHeight = mCol.Rect.Height;
                        if (mCol.IsUpDownMerge && mCol.Rect.Left < lastFrozenColumn.Right && mCol.Rect.Right >
                            lastFrozenColumn.Right)
                            isDrawFrozonCol = true;
                    }
                    // Groups after the visible ones only get their Rect recomputed without
                    // drawing, so the rectangles OnMouseHover tests stay current.
                    if (lastIndex > index)
                    {
                        for (int i = lastIndex + 1; i < property.MergeColumnList.Count; i++)
                        {
                            MergeColumn mCol = property.MergeColumnList[i];
                            if (mCol.StartColumnIndex > columnList.Count - 1) break;
                            SetMergeRect(g, mCol, false, false);
                        }
                    }
                }
                #endregion

                #region 绘制冻结列
                // Frozen groups are drawn last, over any scrolled group, and the final one gets
                // the bold right border that marks the frozen edge.
                for (int i = 0; i <= index; i++)
                {
                    bool flag = i == index;
                    MergeColumn mCol = property.MergeColumnList[i];
                    if (mCol.StartColumnIndex > columnList.Count - 1) break;
                    SetMergeRect(g, mCol, true, flag);
                }
                #endregion

                // Frozen headers are redrawn over a straddling up-down merged group.
                if (isDrawFrozonCol)
                {
                    DrawFrozenColumn(g);
                }

                #region 绘制双表头

                // Second-level groups use StartColumnIndex and EndColumnIndex as positions in
                // MergeColumnList, not columnList, and are laid out from the first level's
                // rectangles.
                if (property.IsDoubleMergeColumn)
                {
                    if (property.MergeMergeColumnList == null || property.MergeMergeColumnList.Count == 0) return;
                    //绘制一级表头
                    int firstIndex1 = 0;
                    // The second-level range is found from the first-level group indexes.
                    int lastIndex2 = 0;
                    if (firstIndex > -1)
                    {
                        firstIndex1 = GetFirstMercolumnIndex(firstIndex, property.MergeMergeColumnList);
                    }
                    if (lastIndex > -1)
                    {
                        lastIndex2 = GetLastMercolumnIndex(lastIndex, property.MergeMergeColumnList);
                    }
                    // Width is the sum of the member groups' rectangles, stopping at the end of
                    // the list.
                    for (int i = firstIndex1; i <= lastIndex2; i++)
                    {
                        MergeColumn mCol = property.MergeMergeColumnList[i];
                        if (mCol.StartColumnIndex > property.MergeColumnList.Count - 1) break;
                        MergeColumn mm = property.MergeColumnList[mCol.StartColumnIndex];
                        int width = mm.Rect.Width;
                        for (int j = mCol.StartColumnIndex + 1; j < mCol.EndColumnIndex; j++)
                        {
                            if (j > property.MergeColumnList.Count - 1) break;
                            width += property.MergeColumnList[j].Rect.Width;
                        }
                        int left = mm.Rect.Left;

                        int emd = 0;
                        // emd is the right edge of the last member group when that group exists.
                        if (mCol.EndColumnIndex > 1 && mCol.EndColumnIndex <= property.MergeColumnList.Count)
                            emd = property.MergeColumnList[mCol.EndColumnIndex - 1].Rect.Right;
                        // When scrolled, the first visible top group is right-aligned to its last
                        // member, so it moves with the partly hidden group below. Members ending
                        // at 420 with a total width of 300 put its left edge at 120.
                        if (hsMovingWitdh > 0 && firstIndex1 == i)
                            left = emd - width;
                        // Height comes from the first member group, or from titleHeight when that
                        // is 0, and is doubled for up-down merged groups.
                        int height = mm.Rect.Height == 0 ? titleHeight : mm.Rect.Height;
                        if (mCol.IsUpDownMerge) height *= 2;
                        mCol.Rect = new Rectangle(left, Top, width, height);
                        g.FillRectangle(headBgBrush, mCol.Rect);
                        g.DrawLine(style.BorderPen, mCol.Rect.Right, mCol.Rect.Top, mCol.Rect.Right, mCol.Rect.Bottom);
                        if (!mCol.IsUpDownMerge)
                            g.DrawLine(style.BorderPen, mCol.Rect.Left, mCol.Rect.Bottom, mCol.Rect.Right, mCol.Rect.Bottom);
                        g.DrawString(mCol.Header, FontHelper.GetCurrentFont(true, true, false), 
                            style.ColumnHeaderFontBrush, mCol.Rect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                    }

                    // Frozen top-level groups are drawn last, counted by the first-level frozen
                    // index, and the last one gets the bold border.
                    for (int i = 0; i <= index; i++)
                    {
                        bool flag = i == index;
                        MergeColumn mCol = property.MergeMergeColumnList[i];
                        if (mCol.StartColumnIndex > property.MergeColumnList.Count - 1) break;
                        SetMergeMergeRect(g, mCol, flag);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：绘制合并列--" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the first group whose half-open range [StartColumnIndex, EndColumnIndex)
        /// contains the column, or -1. With groups [0,2) and [2,5), column 3 gives 1.
        /// </summary>
        private int GetFirstMercolumnIndex(int firstVisibleIndex, List<MergeColumn> merColList)
        {
            int returnIndex = -1;
            #region 计算第一个显示的合并列的下标
            for (int i = 0; i < merColList.Count; i++)
            {
                MergeColumn mCol = merColList[i];
                if (firstVisibleIndex >= mCol.StartColumnIndex
                    && firstVisibleIndex < mCol.EndColumnIndex)
                {
                    returnIndex = i;
                    break;
                }
            }
            #endregion
            return returnIndex;
        }

        /// <summary>
        /// Same test scanned from the end, so the last matching group wins. Returns -1 when no
        /// group contains the column.
        /// </summary>
        private int GetLastMercolumnIndex(int lastVisibleIndex, List<MergeColumn> merColList)
        {
            int returnIndex = -1;
            #region 计算最后一个显示的合并列的下标
            for (int i = merColList.Count - 1; i >= 0; i--)
            {
                MergeColumn mCol = merColList[i];
                if (lastVisibleIndex >= mCol.StartColumnIndex
                    && lastVisibleIndex < mCol.EndColumnIndex)
                {
                    returnIndex = i;
                    break;
                }
            }
            #endregion
            return returnIndex;
        }

        /// <summary>
        /// 为合并列设置rect
        /// </summary>
        /// <param name="g">图形对象</param>
        /// <param name="mCol">合并列</param>
        /// <param name="isDrawLine">是否绘制线条</param>
        /// <param name="isLastFrozenCol">是否需要绘制冻结列的右侧加粗线条</param>
        private void SetMergeRect(Graphics g, MergeColumn mCol, bool isDrawLine, bool isLastFrozenCol)
        {
            // Group headers use column 0's unselected header background.
            SolidBrush headBgBrush = TableTools.GetColBackSolidBrush(columnList[0], style,
                property.IsAllowSelectedColumn, false, false);

            // The group's geometry follows its first member column.
            CyviRa mm = columnList[mCol.StartColumnIndex];//合并列的包含的起始列
            // Width is the sum of the member column widths, stopping at the end of columnList.
            int width = mm.Width;
            bool isMerge = mm.IsSort;
            CyviRa sortedCol = null;
            if (isMerge) sortedCol = mm;
            // The last sorted member, if any, supplies the sort arrow for an up-down merged group.
            for (int j = mCol.StartColumnIndex + 1; j < mCol.EndColumnIndex; j++)
            {
                if (j > columnList.Count - 1) break;
                width += columnList[j].Width;
                if (columnList[j].IsSort)
                {
                    isMerge = true;
                    sortedCol = columnList[j];
                }
            }
            // The group sits one header height above its first column's header, and up-down merged
            // groups get twice that height.
            int oneTitleHeight = mm.HeaderRect.Height;
            int height = oneTitleHeight;
            if (mCol.IsUpDownMerge) height *= 2;
            int top = mm.HeaderRect.Top - oneTitleHeight;
            // When the first column's header has zero height, MergeColumnHeight is used for both
            // the height and the offset.
            if (oneTitleHeight == 0)
            {
                height = property.MergeColumnHeight;
                top = mm.HeaderRect.Top - property.MergeColumnHeight;
            }
            // Rect is stored on the group because hover tests and the second level read it.
            mCol.Rect = new Rectangle(mm.HeaderRect.Left, top, width, height);
            // With isDrawLine false only Rect is updated. Otherwise the group is filled, bordered
            // and labelled centered, with a bold right border when it is the last frozen group.
            if (isDrawLine)
            {
                g.FillRectangle(headBgBrush, mCol.Rect);
                g.DrawLine(isLastFrozenCol ? style.BoldBorderPen : style.BorderPen,
                    mCol.Rect.Right, mCol.Rect.Top, mCol.Rect.Right, mCol.Rect.Bottom);
                g.DrawLine(style.BorderPen, mCol.Rect.Left, mCol.Rect.Bottom,
                    mCol.Rect.Right, mCol.Rect.Bottom);
                g.DrawString(mCol.Header, FontHelper.GetCurrentFont(true, true, false), style.ColumnHeaderFontBrush,
                             mCol.Rect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                // The info icon sits 6 px in from the top-right corner; OnMouseHover tests the
                // same spot.
                if (mCol.IsShowMsg && mCol.MsgImage != null)
                {
                    Rectangle msgRect = new Rectangle(mCol.Rect.Right - mCol.MsgImage.Width - 6,
                        mCol.Rect.Top + 1, mCol.MsgImage.Width, mCol.MsgImage.Height);
                    g.DrawImage(mCol.MsgImage, msgRect);
                }
                // Up-down merged groups with a sorted member draw the sort arrow.
                if (isMerge && mCol.IsUpDownMerge) TableTools.DrawSortImage(g, sortedCol, mCol.Rect, property);
            }
        }
        /// <summary>
        /// 为双表头合并列设置rect
        /// </summary>
        /// <param name="g"></param>
        /// <param name="mCol"></param>
        /// <param name="isLastFrozenCol"></param>
        private void SetMergeMergeRect(Graphics g, MergeColumn mCol, bool isLastFrozenCol)
        {
            // Works like SetMergeRect one level up.
            SolidBrush headBgBrush = TableTools.GetColBackSolidBrush(columnList[0], style,
                property.IsAllowSelectedColumn, false, false);

            // Geometry comes from the first member group's Rect and the summed member widths.
            MergeColumn mm = property.MergeColumnList[mCol.StartColumnIndex];
            int width = mm.Rect.Width;
            for (int j = mCol.StartColumnIndex + 1; j < mCol.EndColumnIndex; j++)
            {
                if (j > property.MergeColumnList.Count - 1) break;
                width += property.MergeColumnList[j].Rect.Width;
            }
            int height = mm.Rect.Height;
            if (mCol.IsUpDownMerge) height *= 2;

            // Top-level groups start at the chart's Top. Up-down merged ones skip the bottom
            // border because they continue into the level below.
            mCol.Rect = new Rectangle(mm.Rect.Left, Top, width, height);

            g.FillRectangle(headBgBrush, mCol.Rect);
            g.DrawLine(isLastFrozenCol ? style.BoldBorderPen : style.BorderPen,
                mCol.Rect.Right, mCol.Rect.Top, mCol.Rect.Right, mCol.Rect.Bottom);
            if (!mCol.IsUpDownMerge)
                g.DrawLine(style.BorderPen, mCol.Rect.Left, mCol.Rect.Bottom,
                    mCol.Rect.Right, mCol.Rect.Bottom);
            g.DrawString(mCol.Header, FontHelper.GetCurrentFont(true, true, false), style.ColumnHeaderFontBrush,
                         mCol.Rect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
        }
        /// <summary>
        /// 绘制checkBox
        /// </summary>
        /// <param name="g">画板对象</param>
        /// <param name="col">列对象</param>
        private void DrawCheckBox(Graphics g, CyviRa col)
        {
            // Nothing is drawn without a checkbox image.
            if (style.CheckBoxImage != null)
            {
                // ControlRect is the header's click area: the full column width, the DPI-scaled
                // image height plus 6 px, centered and raised 3 px. A header at y 20, 44 high,
                // with a 16 px image gives y 31 and height 22. FixColumn and ColumnHeaderStatus
                // test it.
                int ctrlLeft = DPIHelper.Instance.GetDPIValue(style.CheckBoxImage.Height);
                col.ControlRect = new Rectangle(col.HeaderRect.Left, col.HeaderRect.Top + (col.HeaderRect.Height - ctrlLeft) / 2 - 3,
                            col.HeaderRect.Width, ctrlLeft + 6);
                TableTools.DrawCheckBox(g, style, col.HeaderRect, col.IsChecked, IsHalfChecked, col.IsMouseHover, false);
            }
        }
        /// <summary>
        /// 绘制列线条
        /// </summary>
        /// <param name="g">画板对象</param>
        /// <param name="colIndex">列的索引</param>
        /// <param name="isTransparent"></param>
        private void DrawColumnLine(Graphics g, int colIndex, bool isTransparent)
        {
            // Draws the borders of one header.
            CyviRa ec = columnList[colIndex];
            // A hovered, non-frozen column with an enabled menu gets a separator at the menu's
            // left edge. While dragging, the separator is drawn only in the transparent pass.
            if (ec.IsMouseHover && !ec.Frozen && property.IsShowColumnMenu && ec.ColMenu.IsForbidden == false)
            {
                int x = ec.HeaderRect.Right - ec.ColMenu.ClientRectangle.Width - 1;
                if (isMouseDown && isMouseMoving)
                {
                    if (isTransparent) g.DrawLine(PenManager.Pen_255_255_255, x, ec.HeaderRect.Top, x, ec.HeaderRect.Bottom);
                }
                else
                {
                    g.DrawLine(ec.Selected ? PenManager.Pen_160_160_160 : PenManager.Pen_255_255_255, x, ec.HeaderRect.Top, x, ec.HeaderRect.Bottom);
                }
            }

            // The top line is darker for selected columns when selection is allowed.
            Pen pen = style.TableBorderPen;
            if (property.IsAllowSelectedColumn && ec.Selected) pen = style.BorderPen;
            g.DrawLine(pen, ec.HeaderRect.Left, ec.HeaderRect.Top, ec.HeaderRect.Right, ec.HeaderRect.Top);
            if (property.IsHasFrozenLine)
            {
                // The bold separator goes on the last frozen column, or on the one before it when
                // the last frozen column is a zero-width checkbox column. With 3 frozen columns
                // and a hidden checkbox as the third, column 1 gets it.
                bool isBoldLine = colIndex == frozenColumnCount - 1;
                CyviRa frozenCol =columnList[frozenColumnCount - 1];
                if (frozenCol.ColumnType == ColumnMode.CheckBoxColumn && frozenCol.Width==0)
                    isBoldLine = colIndex == frozenColumnCount - 2;
                g.DrawLine(isBoldLine ?
                    style.BoldBorderPen : style.BorderPen, ec.HeaderRect.Right, ec.HeaderRect.Top, ec.HeaderRect.Right, ec.HeaderRect.Bottom);
            }
            else
            {
                g.DrawLine(style.BorderPen, ec.HeaderRect.Right, ec.HeaderRect.Top, ec.HeaderRect.Right, ec.HeaderRect.Bottom);
            }
            g.DrawLine(style.BorderPen, ec.HeaderRect.Left, ec.HeaderRect.Bottom, ec.HeaderRect.Right, ec.HeaderRect.Bottom);
        }
        /// <summary>
        /// 绘制行
        /// </summary>
        /// <param name="g">画板对象</param>
        void DrawRows(Graphics g)
        {
            // With no rows, a previously reported selection is cleared once through
            // SelectRowChange, and currentSelect is emptied so the event is not repeated.
            if (rowCount == 0 || rowList.Count == 0)
            {
                if (!String.IsNullOrEmpty(currentSelect))
                    if (SelectRowChange != null) SelectRowChange(string.Empty, string.Empty);
                currentSelect = String.Empty;
                return;
            }
            // 计算为了得到正确的 序号的 客户端表格的索引
            int visibleColIndex = FunctionHelper.FirstVisibleCellIndex(firstColumnIndex, lastColumnIndex, frozenColumnCount);
            // The running cell index starts at FirstVisibleCellIndex and is incremented before
            // each call, so the first scrollable column reads the cell one past that value.
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                visibleColIndex++;
                DrawCell(g, i, visibleColIndex);
            }
            // 将冻结的单元格重新绘制一遍，保证其内容不覆盖冻结行
            for (int frozenColumnIndex = 0; frozenColumnIndex < frozenColumnCount; frozenColumnIndex++)
            {
                // Frozen columns read cells at their own index. They are drawn after the
                // scrollable ones so scrolled cells do not cover them.
                DrawCell(g, frozenColumnIndex, frozenColumnIndex);
            }

            //绘制右面可能会存在的最后一个蒙层
            if (vScrollBar.Visible && hScrollBar.Visible && property.IsShowHeader)
            {
                // Fills the corner under the vertical bar and beside the horizontal bar.
                Rectangle rect = new Rectangle(Right - hScrollBar.Right, Bottom - hScrollBar.Height,
                vScrollBar.Width, hScrollBar.Height);
                g.FillRectangle(BrushManager.Brush_255_255_255, rect);
            }
        }
        /// <summary>
        /// 绘制单元格
        /// </summary>
        /// <param name="g">画板对象</param>
        /// <param name="colIndex">列数据集合的索引</param>
        /// <param name="cellIndex">单元格集合的索引</param>
        void DrawCell(Graphics g, int colIndex, int cellIndex)
        {

            try
            {
                // Paints one column down the window rows.
                if (rowList == null || rowList.Count == 0) return;
                CyviRa col = columnList[colIndex];

                bool isHasBlockPort = col.IsHasBlockPort;
                int headerHeight = GetHeaderHeight(); //title区的高度
                int totalNodes = 0; //是否展开前所有条号
                int rowHeight = property.RowHeight;

                //绘制行
                for (int i = 0; i < lastRowIndex - firstRowIndex; i++)
                {
                    // i is a window row: rowList[i] shows data row firstRowIndex + i. Rows past
                    // the pool or marked invisible are skipped.
                    Rectangle selectRect = new Rectangle();
                    if (i > rowList.Count - 1 || !rowList[i].Visible) continue;
                    //  仅绘制合并列内的数据，添加标题行
                    int top = Top + headerHeight;
                    // Row tops start below the header and merged band. With a tree column they
                    // stack by a counter of drawn rows, otherwise by i; Top 0, a 44 px header and
                    // 24 px rows put row 3 at 116.
                    if (property.IsMutiHead) top += property.MergeColumnHeight;
                    if (isHasTreeColumn)
                    {
                        top += rowHeight * totalNodes;
                        totalNodes++;
                    }
                    else
                    {
                        top += rowHeight * i;
                    }
                    // Rows with fewer cells than this index are skipped.
                    if (cellIndex >= rowList[i].CellList.Count) continue;
                    EllaDex cell = rowList[i].CellList[cellIndex];
                    Rectangle textRect = new Rectangle(col.HeaderRect.Left, top, col.Width,
                                        rowHeight);
                    // The rectangle is cached on the cell. FixRow, HoverStatus, DropMovingRow and
                    // OnMouseDown hit-test against it, so they see the layout from the last paint.
                    cell.TextRect = textRect;

                    // The row's identity is the value of its second cell.
                    string code = rowList[i].CellList[1].CellValue;
                    // isForbit is true when the row is not in ForbitSelectedRowId, meaning it may
                    // show as selected.
                    bool isForbit = property.ForbitSelectedRowId == null || !property.ForbitSelectedRowId.Contains(code);
                    
                    bool isSelected = (selectedCodeList != null && selectedCodeList.Contains(code)) && isForbit;
                    #region 添加状态栏加粗功能
                    // This runs for every cell, so SelectRowChange is raised only when the first
                    // selected code differs, case-insensitively, from currentSelect, which is then
                    // updated. An empty selection reports empty strings once.
                    if (selectedCodeList != null)
                    {
                        if (selectedCodeList.Count == 0)
                        {
                            if (!String.IsNullOrEmpty(currentSelect))
                                if (SelectRowChange != null) SelectRowChange(string.Empty, string.Empty);
                            currentSelect = String.Empty;
                        }
                        else
                        {
                            if (String.Equals(currentSelect, selectedCodeList[0], StringComparison.OrdinalIgnoreCase) == false
                                    )
                            {
                                if (SelectRowChange != null) SelectRowChange(selectedCodeList[0], string.Empty);
                            }
                            currentSelect = selectedCodeList[0];
                        }
                    }
                    else
                    {
                        currentSelect = String.Empty;
                    }
                    
                    #endregion

                    // Selected rows use LostActionBackground while isAction is true and
                    // RowSelectedBackground otherwise. Unselected rows stripe by window position,
                    // so the stripes stay on screen rows while data scrolls.
                    if (property.IsAllowSelectedRow && isSelected) cell.BackgroundBursh = isAction ? style.LostActionBackground : style.RowSelectedBackground;
                    else
                    {
                        if (property.IsDistinguishOddRow)
                            cell.BackgroundBursh = i % 2 == 0 ? style.RowEvenBackground : style.RowOddBackground;
                        else cell.BackgroundBursh = style.RowBackground;
                    }

                    // The hover-row background recorded by OnMouseMove replaces whichever
                    // background was chosen.
                    if (property.IsMouseHoverRowBackground && mouseOnRowIndexStatus == i) cell.BackgroundBursh = style.MouseOnRowBackground;
                    // Index columns get the row-header background. Other columns use the per-cell
                    // background when both table and column allow it, and the row background
                    // otherwise.
                    if (col.ColumnType == ColumnMode.NumberColumn)
                    {
                        Brush brush = isSelected ? style.RowHeaderSelectedBackground :
                        style.RowHeaderBackground;
                        if (brush != null) g.FillRectangle(brush, textRect);
                    }
                    else
                    {
                        if (property.IsAllowSetCellBackBrush && col.IsAllowSetCellBackBrush)
                        {
                            if (cell.CellBackground != null)
                                g.FillRectangle(cell.CellBackground, textRect);
                        }
                        else
                        {
                            if (cell.BackgroundBursh != null) g.FillRectangle(cell.BackgroundBursh, textRect);
                        }
                    }
                    // QuoteBackground is painted over either of them.
                    if (cell.QuoteBackground != null) g.FillRectangle(cell.QuoteBackground, textRect);
                    // Content, borders and images are drawn only for visible columns.
                    if (col.Visible)
                    {
                        // The selected-cell frame goes on the first selected row in the selected
                        // non-frozen column, inset one pixel, and is drawn after the cell.
                        if (property.SelectedColumn == col
                            && selectedCodeList.Count > 0 && selectedCodeList[0] == code
                            && !col.Frozen)
                        {
                            selectRect = new Rectangle(textRect.X + 1, textRect.Y + 1, textRect.Width - 2,
                                                           textRect.Height - 2);
                        }
                        // Strings align left and other data right, unless the cell sets its own
                        // anchor.
                        FontHelper.Anthor anthor = col.DataType == DataType.String ? FontHelper.Anthor.Left :
                            FontHelper.Anthor.Right;
                        if (cell.FontAnthor != FontHelper.Anthor.None) anthor = cell.FontAnthor;

                        #region 绘制一个像素的只有右边与下边的线条
                        // With cell borders on, the last frozen column gets the bold right line
                        // when frozen lines are used.
                        if (property.IsDrawCellBorder)
                        {
                            if (cell.IsDrawRightLine)
                            {
                                if (property.IsHasFrozenLine)
                                {
                                    bool isForzen = colIndex == frozenColumnCount - 1;
                                    g.DrawLine(isForzen ?
                                        style.BoldBorderPen : style.BorderPen, textRect.Right, textRect.Y, textRect.Right, textRect.Bottom);
                                }
                                else
                                {
                                    g.DrawLine(style.BorderPen, textRect.Right, textRect.Top, textRect.Right, textRect.Bottom);
                                }
                            }
                            // The last window row gets a BorderPen bottom line; other rows use
                            // TableBorderPen.
                            g.DrawLine(i == lastRowIndex - firstRowIndex - 1 ? style.BorderPen : style.TableBorderPen, textRect.Left,
                                textRect.Bottom, textRect.Right, textRect.Bottom);
                        }
                        #endregion

                        //default颜色
                        SolidBrush fontBrush = property.IsAllowSelectedRow && isSelected&&isAction ? style.RowSelectedFontBrush :
                           style.RowFontBrush;
                        // Selected rows in the active state use the selected font brush, and a
                        // column that allows custom cell brushes lets the cell override it.
                        if (col.IsAllowSetCellBackBrush && cell.FontBrush != null) fontBrush = cell.FontBrush;
                        // Button cells pick the click, hover or normal image, with SelectedImage
                        // on selected rows.
                        if (col.ColumnType == ColumnMode.ButtonColumn)
                        {
                            cell.IsParamterCell = col.IsParamterCol;
                            if (cell.IsMouseClickEdit) cell.ButtonImage = isSelected ? col.SelectedImage : col.ClickImage;
                            else if (cell.IsMouseHoverEdit) cell.ButtonImage = isSelected ? col.SelectedImage : col.HoverImage;
                            else cell.ButtonImage = isSelected ? col.SelectedImage : col.Image;
                        }
                        // A sequence cell shows its active image when either map lists its (column
                        // number, code) pair.
                        if (col.IsHasSequence)
                        {
                            string idstr = rowList[i].CellList[1].CellValue;
                            if (colNoCodeSeqDcit.Count > 0 && colNoCodeSeqDcit.ContainsKey(col.ColumnNumber)
                                && colNoCodeSeqDcit[col.ColumnNumber] != null && colNoCodeSeqDcit[col.ColumnNumber].Contains(idstr))
                            {
                                cell.IsShowSequence = true;
                                cell.ButtonImage = isSelected ? ImageIconManager.Se_Click_Image :
                                    ImageIconManager.Seq_Selected_Click_Image;
                            }
                            else if (codeColNoSeqDict.Count > 0 && codeColNoSeqDict.ContainsKey(idstr)
                                && codeColNoSeqDict[idstr] != null && codeColNoSeqDict[idstr].Contains(col.ColumnNumber))
                            {
                                cell.IsShowSequence = true;
                                cell.ButtonImage = isSelected ? ImageIconManager.Se_Click_Image :
                                    ImageIconManager.Seq_Selected_Click_Image;
                            }
                            else
                            {
                                // Otherwise the hover, click and down states are tested in that
                                // order, and the last matching one sets the image.
                                cell.IsShowSequence = false;
                                if (cell.IsMouseHoverEdit) cell.ButtonImage = isSelected ? ImageIconManager.Seq_Selected_Normal_Image :
                                    ImageIconManager.Se_Normal_Image;
                                if (cell.IsMouseClickEdit) cell.ButtonImage = isSelected ? ImageIconManager.Seq_Selected_Hover_Image :
                                    ImageIconManager.Se_Hover_Image;
                                if (cell.IsMouseDown) cell.ButtonImage = isSelected ? ImageIconManager.Seq_Selected_Click_Image :
                                    ImageIconManager.Se_Click_Image;
                            }
                        }
                        #region 锁定端口
                        // Block port cells show their active image for codes in historyCodeList.
                        // Otherwise hover, click and down images follow the same last-match order.
                        cell.IsHasBlockPort = isHasBlockPort;
                        if (isHasBlockPort)
                        {
                            string idstr = rowList[i].CellList[1].CellValue;
                            cell.IsShowBlockPort = historyCodeList != null && historyCodeList.Contains(idstr);
                            if (cell.IsShowBlockPort)
                                cell.ButtonImage = isSelected ? ImageIconManager.Port_Click_Image :
                                    ImageIconManager.Port_Selected_Click_Image;
                            else
                            {
                                if (cell.IsMouseHoverEdit) cell.ButtonImage = isSelected ? ImageIconManager.Port_Selected_Normal_Image :
                                    ImageIconManager.Port_Normal_Image;
                                if (cell.IsMouseClickEdit) cell.ButtonImage = isSelected ? ImageIconManager.Port_Selected_Hover_Image :
                                    ImageIconManager.Port_Hover_Image;
                                if (cell.IsMouseDown) cell.ButtonImage = isSelected ? ImageIconManager.Port_Selected_Click_Image :
                                    ImageIconManager.Port_Click_Image;
                            }
                        }
                        #endregion

                        // Checkbox cells count as hovered when their row code equals
                        // checkBoxHoverCode.
                        if (col.ColumnType == ColumnMode.CheckBoxColumn)
                        {
                            cell.IsMouseHover = checkBoxHoverCode == code;
                        }
                        // Empty rectangles are skipped. The bar width is passed only when the bar
                        // has height, and the hover flag holds for the row OnMouseMove recorded.
                        // The selected-cell frame follows when borders are on and the cell allows
                        // it.
                        if (textRect.Width > 0 && textRect.Height > 0)
                            TableTools.DrawCell(g, style, property, textRect, cell, col, anthor, fontBrush, isSelected,
                            col.IsExtraData, wsWidth, property.IsMouseHoverRowBackground && mouseOnRowIndexStatus == i,
                                vScrollBar.Height > 0 ? vScrollBar.Width : 0);
                    }
                    //SelectedCodeList选中的行
                    if (cell != null && isSelected && col.Selected && property.IsDrawCellBorder && cell.IsDrawSeletedCellBorder)
                        TableTools.DrawSelectedCell(g, selectRect, property);
                }
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("DrawRow:" + ex.Message + ex.StackTrace);

            }

        }
        private int GetHeaderHeight()
        {
            // Header band height: 0 when headers are hidden, HeadMinHeight when parameters are
            // hidden, otherwise HeadHeight. Layout, hit tests and paging all subtract it from the
            // chart height.
            if (property.IsShowHeader == false) return 0;
            return property.IsHideParamter ? property.HeadMinHeight : property.HeadHeight;
        }


        #endregion

        #region 鼠标键盘事件
        
        /// <summary>
        ///设置可见行的索引
        /// </summary>
        private void SetVisibleRowIndex(bool isScroll=false)
        {
            // The old window is kept so the finally block can tell FillRows whether anything
            // moved.
            int firstIndex = firstRowIndex;
            int lastIndex = lastRowIndex;
            try
            {
                // Body height is the chart height less the horizontal bar, the header and the
                // merged band.
                int bodytop = hScrollBar != null && hScrollBar.Visible ? Height - hScrollBar.Height : Height;
                int clientHeight = bodytop - GetHeaderHeight();

                #region 计算两个合并列所有的高度
                if (property.IsMutiHead) clientHeight -= property.MergeColumnHeight;
                #endregion

                int rowHeight = property.RowHeight;
                bool isVertical = false;
                // The window is reset to all rows before it is narrowed; with no rows it ends as
                // 0..0.
                firstRowIndex = 0;
                lastRowIndex = rowCount;
                if (rowCount <= 0) return;
                try
                {
                    if (isVertical)
                    {
                        SetTreeColumnRowIndex(rowHeight, clientHeight);
                    }
                    else
                    {
                        // The window starts at the number of whole rows scrolled.
                        if (vsMovingWitdh > 0) firstRowIndex = vsMovingWitdh / rowHeight;
                        if (rowCount > 0)
                        {
                            // The window end is exclusive and adds one row for a partial bottom
                            // row, then is capped at rowCount. An offset of 288 with 24 px rows
                            // and a 470 px body gives 12 and 12 + 19 + 1 = 32, capped to 30 when
                            // there are 30 rows.
                            lastRowIndex = firstRowIndex + clientHeight / rowHeight;
                            if (clientHeight % rowHeight > 0) lastRowIndex++;
                        }
                    }
                    // 确保最后一行不能超出结束
                    if (lastRowIndex >= rowCount) lastRowIndex = rowCount;
                }
                catch (Exception ex)
                {
                    Global.LogUtility.LogTableMessage("数据中心:" + ex.Message + ex.StackTrace);
                }
            }
            finally
            {
                // FillRows runs even after the early return. update is true when the window moved
                // or RowCount asked for a refill, and isScroll tells FillDataChanged handlers that
                // scrolling caused the change. The refill request is consumed here.
                FillRows(firstIndex != firstRowIndex || lastIndex != lastRowIndex || isNeddChangeFill,isScroll);
                isNeddChangeFill = false;
            }

        }
        /// <summary>
        /// 设置树形结构的索引
        /// </summary>
        /// <param name="rowHeight">行的高度</param>
        /// <param name="rowAreaHeight">行区域的高度</param>
        private void SetTreeColumnRowIndex(int rowHeight, int rowAreaHeight)
        {
            try
            {
                // Rebuilds nodeIdList: the first walk counts nodes scrolled past the top, and the
                // second collects those that fit below.
                if (nodeIdList == null) nodeIdList = new List<string>(10);
                if (nodeIdList.Count > 0) nodeIdList.Clear();
                List<string> fNodeIdList = new List<string>(10);
                if (vsMovingWitdh > 0)
                {
                    int visibleRowCount = firstRowIndex;
                    SetTreeFirstRowIndex(ref visibleRowCount, rowHeight, NodeList, ref fNodeIdList);
                }
                int visibleRowCount2 = firstRowIndex;
                SetTreeLastRowIndex(ref visibleRowCount2, rowHeight, rowAreaHeight, NodeList, ref fNodeIdList);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 设置树形开始行的索引
        /// </summary>
        /// <param name="visibleRowCount">可见条形的计数</param>
        /// <param name="rowHeight">每行的高度</param>
        /// <param name="nList">节点集合</param>
        /// <param name="nodeIdList">可见节点的Id集合</param>
        /// <returns></returns>
        private Node SetTreeFirstRowIndex(ref int visibleRowCount, int rowHeight, List<Node> nList, ref List<string> nodeIdList)
        {
            // Walks nodes depth first, entering only expanded nodes, and counts each as one row
            // until the count reaches the number of rows scrolled. Passed ids are recorded, and
            // firstRowIndex is set when the target is reached.
            int index = vsMovingWitdh / rowHeight;

            foreach (Node node in nList)
            {
                if (visibleRowCount == index) break;
                if (!nodeIdList.Contains(node.Id)) nodeIdList.Add(node.Id);
                visibleRowCount++;
                if (visibleRowCount == index)
                {
                    firstRowIndex = visibleRowCount;
                    return node;
                }
                else
                {
                    if (node.IsExpand && node.ChildNodeList.Count > 0) SetTreeFirstRowIndex(ref visibleRowCount, rowHeight, node.ChildNodeList, ref nodeIdList);
                }
            }
            return null;
        }

        /// <summary>
        /// 设置树形结束行的索引
        /// </summary>
        /// <param name="visibleRowCount">可见条形的计数</param>
        /// <param name="rowHeight">每行的高度</param>
        /// <param name="rowAreaHeight">可见条形的高度作用域</param>
        /// <param name="nList">节点集合</param>
        /// <param name="fNodeIdList">固定节点的Id集合</param>
        private void SetTreeLastRowIndex(ref int visibleRowCount, int rowHeight, int rowAreaHeight, List<Node> nList, ref List<string> fNodeIdList)
        {
            foreach (Node node in nList)
            {
                // Skips nodes recorded by the first walk and adds each further node while its row
                // still starts inside the body. lastRowIndex is set once the next row would end
                // past the body.
                if (!fNodeIdList.Contains(node.Id))
                {
                    int y = (visibleRowCount - firstRowIndex) * rowHeight;
                    if (y > rowAreaHeight) break;
                    if (!nodeIdList.Contains(node.Id)) nodeIdList.Add(node.Id);
                    visibleRowCount++;
                    y = (visibleRowCount - firstRowIndex) * rowHeight;
                    if (y > rowAreaHeight)
                    {
                        lastRowIndex = visibleRowCount;
                        break;
                    }
                }
                if (node.IsExpand && node.ChildNodeList.Count > 0) SetTreeLastRowIndex(ref visibleRowCount, rowHeight,
                                            rowAreaHeight, node.ChildNodeList, ref fNodeIdList);
            }
        }
        /// <summary>
        /// 设置列显示范围
        /// </summary>
        public void SetVisibleColumnIndex()
        {
            // The old window is kept so the finally block raises FillDataChanged only when it
            // moved.
            int fIndex = firstColumnIndex;
            int lIndex = lastColumnIndex;
            try
            {
                if (columnList == null || columnList.Count <= 0) return;
                // Window menus are collapsed first, so menus of columns that leave the window do
                // not keep old rectangles.
                SetVisibleColumnMenuRect(true);
                // The default window is every scrollable column; the passes below narrow it.
                firstColumnIndex = frozenColumnCount;
                lastColumnIndex = columnList.Count - 1;
                int x = Left;
                #region 冻结列
                // Frozen columns are laid out from Left. Invisible ones keep their old rectangle
                // and take no space.
                for (int i = 0; i < frozenColumnCount; i++)
                {
                    CyviRa col = columnList[i];
                    if (!col.Visible) continue;
                    SetHeaderRect(col, x);
                    x += col.Width;
                }
                #endregion
                // Scrollable columns start at the frozen edge shifted left by the offset. Frozen
                // widths of 40 and 80 with an offset of 150 start them at -30.
                x -= hsMovingWitdh;

                #region 解冻的列
                // When scrolled, columns that end left of the frozen edge are skipped. The first
                // one that reaches it is laid out again by the next loop and stays partly under
                // the frozen area, which DrawFrozenColumn covers.
                if (hsMovingWitdh > 0)
                {
                    for (int i = frozenColumnCount; i < columnList.Count; i++)
                    {
                        CyviRa col = columnList[i];
                        if (!col.Visible) continue;
                        SetHeaderRect(col, x);
                        x += col.Width;
                        if (col.HeaderRect.Right < columnList[frozenColumnCount - 1].HeaderRect.Right)
                        {
                            firstColumnIndex = i + 1;
                            continue;
                        }
                        // x is stepped back so the next loop places this column at the same spot.
                        x -= col.Width;
                        break;
                    }
                }
                #endregion
                // Every remaining column gets a rectangle, not only the visible ones.
                for (int i = firstColumnIndex; i < columnList.Count; i++)
                {
                    CyviRa col = columnList[i];
                    if (!col.Visible) continue;
                    SetHeaderRect(col, x);
                    x += col.Width;
                    // The window end becomes one past the last column that starts before the right
                    // edge, then is capped at the final column, so the window includes one extra
                    // column when one exists.
                    if (col.HeaderRect.Left < Right) lastColumnIndex = i + 1;
                }
                if (lastColumnIndex > columnList.Count - 1) lastColumnIndex = columnList.Count - 1;
                // Menus are recomputed for the new window.
                SetVisibleColumnMenuRect(false);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心:" + ex.Message + ex.StackTrace);
            }
            finally { FillRows(fIndex != firstColumnIndex || lIndex != lastColumnIndex); }
        }
        /// <summary>
        /// 设置列的矩形区域
        /// </summary>
        /// <param name="col">列对象</param>
        /// <param name="left">左边界</param>
        private void SetColumnHeadRect(CyviRa col, int left)
        {
            // A header rectangle and its menu rectangle are always updated together.
            SetHeaderRect(col, left);
            SetColMenuRect(col);
        }
        private void SetHeaderRect(CyviRa col, int left)
        {
            // Headers start MergeColumnHeight below Top, leaving room for the merged band. Up-down
            // merged columns get MergeColumnHeight added to their height when merge groups exist.
            int height = GetHeaderHeight();
            if (col.IsUpDownMerge && property.MergeColumnList.Count > 0)
                height += property.MergeColumnHeight;
            col.HeaderRect = new Rectangle(left, Top + property.MergeColumnHeight, col.Width, height);
        }
        /// <summary>
        /// 设置列菜单的矩形区域
        /// </summary>
        /// <param name="col">列对象</param>
        private void SetColMenuRect(CyviRa col)
        {
            // Menus exist only for non-frozen columns, with menus shown and allowed.
            if (property.IsShowColumnMenu == false || col.ColMenu.IsForbidden || col.Frozen) return;
            if (col.ColMenu.IsForbidden) col.ColMenu.ClientRectangle = new Rectangle(0, 0, 0, 0);
            else
            {
                // The menu is 28 px wide at the header's right end. It narrows when less than 28
                // px of the column shows past the frozen boundary, so a column ending 10 px past
                // it gets a 10 px menu. Its height is HeadMinHeight - 1 when parameters are
                // hidden.
                int width = 28;
                //列头的右边减去冻结列的右边的域，
                int hearderRemainderWidth = col.HeaderRect.Right - columnList[frozenColumnCount - 1].HeaderRect.Right;
                if (28 > hearderRemainderWidth) width = hearderRemainderWidth;
                int left = col.HeaderRect.Right - width;
                int height = property.IsHideParamter ? property.HeadMinHeight-1 : col.HeaderRect.Height - 1;
                col.ColMenu.ClientRectangle = new Rectangle(left, Top + 1, width, height);
            }
        }
        /// <summary>
        /// With isZero the window's menus collapse to empty rectangles; otherwise they are
        /// recomputed. The loop stops at the end of the list.
        /// </summary>
        private void SetVisibleColumnMenuRect(bool isZero)
        {
            Rectangle rect = new Rectangle(0, 0, 0, 0);
            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                if (i > columnList.Count - 1) return;
                CyviRa col = columnList[i];
                if (isZero) col.ColMenu.ClientRectangle = rect;
                else SetColMenuRect(col);
            }
        }
        /// <summary>
        /// 获取指定证券的索引
        /// </summary>
        /// <param name="code">证券代码</param>
        private int GetRowIndex(string code)
        {
            // First CodeList index holding the code, or -1, found by a linear search over the
            // list.
            int index = -1;
            for (int i = 0; i < CodeList.Count; i++)
            {
                if (CodeList[i] != code) continue;
                index = i;
                break;
            }
            return index;
        }
        /// <summary>
        /// 获取列的索引
        /// </summary>
        /// <param name="colNo">列号</param>
        public int GetColumnIndex(int colNo)
        {
            // First columnList index with the given column number, or -1, also when there is no
            // list.
            int returnIndex = -1;
            if (columnList == null) return returnIndex;
            for (int i = 0; i < columnList.Count; i++)
            {
                if (columnList[i].ColumnNumber != colNo) continue;
                returnIndex = i;
                break;
            }
            return returnIndex;
        }
        /// <summary>
        /// 选中标题栏中的列
        /// </summary>
        /// <param name="point">鼠标点击的坐标</param>
        /// <returns>选中列的下标</returns>
        private int FixColumn(Point point)
        {
            // Hit-tests the header row at a press and returns the column index, or -1.
            int colIndex = -1;
            try
            {
                mouseDownColIndex = -1;
                // titleY is the header's bottom edge, plus the merged band. A press within 3 px of
                // it starts header height resizing when that is allowed.
                int titleY = Top + GetHeaderHeight();
                if (property.IsMutiHead) titleY += property.MergeColumnHeight;
                // Points right of the last frozen header are tested against the scrollable window,
                // others against the frozen columns.
                if (point.X > columnList[frozenColumnCount - 1].HeaderRect.Right)
                {
                    #region 可移动列
                    for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                    {
                        CyviRa col = columnList[i];
                        // Stale pressed flags are cleared as the loop passes each column.
                        if (col.IsMouseDown) col.IsMouseDown = false;
                        // Within 5 px of a column's left edge, the resize target is the previous
                        // column unless that column is frozen. Within 5 px of its right edge, the
                        // target is this column.
                        if (point.X < col.HeaderRect.Left + 3 + 2)
                        {
                            if (!columnList[i - 1].Frozen)
                                updateColWidthColIndex = i - 1;
                        }
                        else if (point.X > col.HeaderRect.Right - 3 - 2)
                        {
                            updateColWidthColIndex = i;
                        }
                        // A column is hit up to 3 px past its right edge, so a press on a border
                        // selects the left column. IsMouseDown is set only for a press inside the
                        // header proper, and later columns lose stale hover and pressed state.
                        if (point.X < col.HeaderRect.Left ||
                            point.X > col.HeaderRect.Right + 3) continue;

                        colIndex = i;
                        mouseDownColIndex = i;
                        col.IsMouseDown = col.HeaderRect.Contains(point);
                        for (int j = i + 1; j <= lastColumnIndex; j++)
                        {
                            CyviRa col2 = columnList[j];
                            if (!col2.IsMouseDown && !col2.IsMouseHover) continue;
                            col2.IsMouseHover = false;
                            col2.IsMouseDown = false;
                        }
                        break;
                    }
                    // A partly hidden clicked column is scrolled fully into view. Right overflow
                    // is measured against the vertical bar's left when it shows; 820 against a
                    // right edge of 800 with a 16 px bar gives 36. A column starting under the
                    // frozen area gives a negative move.
                    int move = 0;
                    if (vScrollBar.Visible)
                    {
                        if (columnList[colIndex].HeaderRect.Right > Right - vScrollBar.Width)
                            move = columnList[colIndex].HeaderRect.Right - Right + vScrollBar.Width;
                    }
                    else
                    {
                        if (columnList[colIndex].HeaderRect.Right > Right)
                            move = columnList[colIndex].HeaderRect.Right - Right;
                    }
                    //如果第一个展示列点击冻结列则将第一个可动列移动到最左侧
                    if (columnList[colIndex].HeaderRect.Left < columnList[frozenColumnCount - 1].HeaderRect.Right)
                        move = columnList[colIndex].HeaderRect.Left - columnList[frozenColumnCount - 1].HeaderRect.Right;
                    //点击区域点击的列没有被完全展开
                    if (move != 0)
                    {
                        // Columns from the first visible one up to the clicked one shift now.
                        // SetHScrollBarPostion then runs the normal position handler, which lays
                        // out everything from the new offset.
                        hsMovingWitdh += move;
                        for (int i = firstColumnIndex; i <= colIndex; i++)
                        {
                            Rectangle rect = columnList[i].HeaderRect;
                            SetColumnHeadRect(columnList[i], rect.Left - move);
                        }
                        SetHScrollBarPostion(hsMovingWitdh);
                    }
                    // FunctionHelper.SelectedColumn applies the column selection for the hit
                    // index.
                    FunctionHelper.SelectedColumn(this, colIndex);
                    // Height resizing starts only from this press; hover passes never leave it on.
                    if (point.Y > titleY - 3 && point.Y < titleY + 3 && property.IsAllowEditColumnHeight)
                    {
                        ParentControl.Cursor = Cursors.SizeNS;
                        isModifyColHeight = true;
                    }
                    #endregion
                }
                else
                {
                    #region 冻结列
                    // On the frozen side the hit column also becomes the width resize target.
                    for (int i = 0; i < frozenColumnCount; i++)
                    {
                        CyviRa col = columnList[i];
                        if (point.X < col.HeaderRect.Left || point.X > col.HeaderRect.Right) continue;
                        colIndex = i;
                        updateColWidthColIndex = i;
                        switch (col.ColumnType)
                        {
                            case ColumnMode.TreeColumn:
                                break;
                            case ColumnMode.CheckBoxColumn:
                                // A press inside a checkbox header's ControlRect turns the
                                // half-checked state into checked, or otherwise flips the checked
                                // state.
                                if (col.ControlRect.Contains(point))
                                {
                                    if (IsHalfChecked) { IsHalfChecked = false; col.IsChecked = true; }
                                    else
                                    {
                                        bool flag= col.IsChecked; 
                                        col.IsChecked = !flag;
                                    }

                                    // The change is reported with isCell false and an empty id.
                                    // Row states are left to the handler.
                                    if (CheckBoxColumnCheckedChange != null)
                                        CheckBoxColumnCheckedChange(false, col.IsChecked, "");
                                }
                                break;
                            case ColumnMode.TextColumn:
                                break;
                        }
                        break;
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return colIndex;
        }
        /// <summary>
        /// 选中行
        /// </summary>
        /// <param name="point">鼠标点击的坐标</param>
        /// <returns>选中行的下标</returns>
        private int FixRow(Point point)
        {
            // Returns the hit window row, or -1.
            int selectedRowIndex = -1;
            try
            {
                // The hit row is the window row whose first cell spans the Y. Both edges count, so
                // a shared border belongs to the upper row, and invisible rows are skipped.
                for (int i = 0; i < lastRowIndex - firstRowIndex; i++)
                {
                    GarmeRia row = rowList[i];
                    if (!row.Visible) continue;
                    if (point.Y >= row.CellList[0].TextRect.Top &&
                        point.Y <= row.CellList[0].TextRect.Bottom)
                    {
                        selectedRowIndex = i;
                        break;
                    }
                }
                if (selectedRowIndex > -1)
                {
                    GarmeRia row = rowList[selectedRowIndex];
                    string code = row.CellList[1].CellValue;
                    // Rows in ForbitSelectedRowId are hit but not selected. SelectedRow gets the
                    // window index and the absolute index firstRowIndex + i.
                    bool isForbit = property.ForbitSelectedRowId == null || !property.ForbitSelectedRowId.Contains(code);
                    //判断是否允许选中行
                    if (isForbit) SelectedRow(selectedRowIndex, selectedRowIndex + firstRowIndex);
                }
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return selectedRowIndex;
        }
        /// <summary>
        /// 选中的行
        /// </summary>
        /// <param name="curRowIndex">点击行的索引</param>
        /// <param name="rowIndex">行集合的索引</param>
        public void SelectedRow(int curRowIndex, int rowIndex)
        {
            // curRowIndex indexes the row pool and rowIndex the full row order.
            if (curRowIndex < 0) return;
            GarmeRia erow = rowList[curRowIndex];
            string code = erow.CellList[1].CellValue;

            // Control.ModifierKeys must equal a single modifier; Ctrl+Shift falls through to plain
            // single selection. Without IsMultiSelectRows, Ctrl and Shift clicks change nothing.
            switch (Control.ModifierKeys)
            {
                case Keys.Control:
                    #region Ctrl键按下
                    if (property.IsMultiSelectRows)
                    {
                        // Ctrl toggles the row while more than one row is selected. With one or
                        // none it only adds, so Ctrl cannot remove the last selected row.
                        if (selectedCodeList.Count > 1)
                        {
                            if (selectedCodeList.Contains(code))
                                selectedCodeList.Remove(code);
                            else selectedCodeList.Add(code);
                        }
                        else
                        {
                            if (!selectedCodeList.Contains(code)) selectedCodeList.Add(code);
                        }
                    }
                    #endregion
                    break;
                case Keys.Shift:
                    #region Shift键按下产生banner的效果
                    // Shift selects the inclusive CodeList range between the anchor, which is the
                    // first selected code, and the clicked absolute index.
                    if (property.IsMultiSelectRows)
                    {
                        //获取新下标
                        int newIndex = -1;
                        int curIndex = rowIndex;
                        string curCode = selectedCodeList[0];
                        selectedCodeList.Clear();
                        // The anchor's position is looked up after the list is cleared. An anchor
                        // missing from CodeList leaves the selection empty.
                        for (int i = 0; i < CodeList.Count; i++)
                        {
                            if (curCode != CodeList[i]) continue;
                            newIndex = i;
                            break;
                        }
                        if (newIndex < 0) return;
                        // The range is rebuilt from low to high, so clicking above the anchor
                        // makes the top row the first entry. Anchor 10 and click 5 select 5 to 10
                        // with 5 first.
                        if (newIndex > curIndex)
                        {
                            int temp = newIndex;
                            newIndex = curIndex;
                            curIndex = temp;
                        }
                        for (int i = newIndex; i <= curIndex; i++)
                        {
                            if (!selectedCodeList.Contains(CodeList[i]))
                                selectedCodeList.Add(CodeList[i]);
                        }
                    }
                    #endregion
                    break;
                default:
                    #region 没有物理键按下，直接选中
                    // A plain click selects just this row through SetSelectedCode.
                    SetSelectedCode(code);
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// 设置证券选中
        /// </summary>
        ///<param name="code">证券代码</param>
        public void SetSelectedCode(string code)
        {
            // Replaces the selection with one code and raises TableSelectRowChange. It does not
            // repaint, so the callers here follow with FillRows or Refresh.
            selectedCodeList.Clear();
            selectedCodeList.Add(code);
            if (TableSelectRowChange != null) TableSelectRowChange();
        }
        /// <summary>
        /// 清除行选择
        /// </summary>
        public void ClearSelectedCode()
        {
            // Empties the selection and repaints without raising TableSelectRowChange. DrawCell's
            // next pass reports the change through SelectRowChange.
            selectedCodeList.Clear();
            Refresh();
        }
        private void MouseLeave()
        {
            // IsSaveImg is cleared even while another control is showing. Everything else is
            // skipped then, so hover state under an open floating control survives.
            IsSaveImg = false;
            if (otherControlShowing) return;
            bool isChanged = false;
            // Every column's hover, pressed and menu flags are cleared, and non-frozen menus are
            // restyled. Columns that are neither collected nor filtered always count as changed,
            // so a repaint follows whenever such a column exists.
            for (int i = 0; i < columnList.Count; i++)
            {
                CyviRa col = columnList[i];
                if (col.IsMouseHover)
                {
                    isChanged = true;
                    col.IsMouseHover = false;
                }
                if (col.IsMouseDown)
                {
                    isChanged = true;
                    col.IsMouseDown = false;
                }
                if (col.ColMenu.Visible)
                {
                    isChanged = true;
                    col.ColMenu.Visible = false;
                }
                if (col.ColMenu.IsMouseOnCloumn)
                {
                    isChanged = true;
                    col.ColMenu.IsMouseOnCloumn = false;
                }
                if (col.IsCollected == false)
                {
                    isChanged = true;
                    col.ColMenu.IsCollectVisible = false;
                }
                if (col.IsHasFilter == false)
                {
                    isChanged = true;
                    col.ColMenu.IsFilterVisible = false;
                }
                if (col.ColMenu.IsEditVisible)
                {
                    isChanged = true;
                    col.ColMenu.IsEditVisible = false;
                }
                if (!col.Frozen) FunctionHelper.SetColumnMenu(col, property, style, col.Selected);

                #region 隐藏树形列的复选框

                // For the tree column, checkbox hover flags in the window rows are cleared,
                // stopping at the end of the pool.
                if (col.ColumnType == ColumnMode.TreeColumn)
                {
                    int count = lastRowIndex - firstRowIndex;
                    for (int j = 0; j < count; j++)
                    {
                        if (treeColumnIndex < 0 || j > rowList.Count - 1) break;
                        EllaDex cell = rowList[j].CellList[treeColumnIndex];
                        if (cell.IsShowCheckedBox)
                        {
                            if (cell.IsMouseHoverEdit)
                            {
                                cell.IsMouseHoverEdit = false;
                                isChanged = true;
                            }
                        }
                    }
                }

                #endregion
            }
            // Repaints only when some flag changed.
            if (isChanged) Refresh();
        }
        /// <summary>
        /// 更新选中列的宽度
        /// </summary>
        /// <param name="movingPoint">鼠标移动的终点</param>
        void UpdateColWidth(Point movingPoint)
        {
            // The target comes from FixColumn or hover and must lie inside the window.
            if (updateColWidthColIndex < 0 || updateColWidthColIndex > lastColumnIndex) return;
            // The change is measured from the previous move, not from the press, and
            // mouseDownPointX advances afterwards, so each move adds only its own step; going from
            // 300 to 320 adds 20 px.
            int moving = movingPoint.X - mouseDownPointX;
            CyviRa col = columnList[updateColWidthColIndex];
            if (!property.IsAllowEditColumnWidth) return;
            // Frozen columns resize only when frozen width editing is allowed.
            if (col != null && col.Frozen && !property.IsAllowEditFrozenColumnWidth) return;
            col.Width += moving;
            // Widths never go below 60 px.
            if (col.Width < 60) col.Width = 60;
            if (EditColumnWidth != null) EditColumnWidth(updateColWidthColIndex, col.Width);
            // The new width is reported through EditColumnWidth, and SetHScrollBar re-lays the
            // columns and the range.
            mouseDownPointX = movingPoint.X;
            SetHScrollBar();
        }
        /// <summary>
        /// 树形列头中选中列可以扩展
        /// </summary>
        /// <param name="col">列对象</param>
        /// <returns></returns>
        private bool IsOperateCol(CyviRa col)
        {
            // Tree, text and combo columns get expand menus and width-resize zones; other column
            // types do not.
            return col.ColumnType == ColumnMode.TreeColumn || col.ColumnType == ColumnMode.TextColumn
                || col.ColumnType == ColumnMode.ComboxColumn;
        }
        /// <summary>
        /// 显示扩展菜单
        /// </summary>
        /// <param name="col">列对象</param>
        private void ShowExpandMenu(CyviRa col)
        {
            // The menu is shown with the filter icon and the column's selection state.
            if (col.ColMenu.Visible == false)
            {
                col.ColMenu.Visible = true;
            }
            col.ColMenu.IsFilterVisible = true;
            col.ColMenu.IsMouseOnCloumn = true;
            col.ColMenu.IsColumnSelected = col.Selected;
            // Custom and calculated indicator columns hide the collect icon.
            col.ColMenu.IsCollectVisible = !col.IsCalculateIndicator && !col.IsCustomerIndicator;
            // The edit icon needs a non-calculated column with a non-empty parameter list and
            // IsParamterShow.
            if (col.IsCalculateIndicator) col.ColMenu.IsEditVisible = false;
            else col.ColMenu.IsEditVisible = col.ParamContext != null && col.ParamContext.Count > 0 && col.IsParamterShow;
            FunctionHelper.SetColumnMenu(col, property, style, col.Selected);
        }
        /// <summary>
        /// 隐藏扩展菜单
        /// </summary>
        /// <param name="col">列对象</param>
        private void HideExpandMenu(CyviRa col)
        {

            try
            {
                // Collected or filtered columns keep the menu visible with only their state icons;
                // other columns hide it.
                if (col.IsHasFilter || col.IsCollected)
                {
                    col.ColMenu.IsCollectVisible = col.IsCollected;
                    col.ColMenu.IsFilterVisible = col.IsHasFilter;
                    col.ColMenu.IsEditVisible = false;
                    col.ColMenu.IsMouseOnCloumn = false;
                }
                else
                {
                    if (col.ColMenu.Visible)
                    {
                        col.ColMenu.Visible = false;
                        col.ColMenu.IsMouseOnCloumn = false;
                    }
                }
                // The menu background is taken again from the column's selection state in either
                // case.
                col.ColMenu.BackSolidBrush = TableTools.GetColBackSolidBrush(col, style, property.IsAllowSelectedColumn, col.Selected, false);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心:" + ex.Message + ex.StackTrace);
            }
        }
        private void SwapColumn(int index)
        {
            // Moves the selected column to index, in every row's cells and in columnList. Nothing
            // happens for the same index or when no column is selected.
            if (property.SelctedColumnIndex != index && property.SelctedColumnIndex > -1)
            {
                // Cell positions come from GetCellIndex for the current window, because cell order
                // differs from column order once columns scroll.
                int firstIndex = FunctionHelper.GetCellIndex(firstColumnIndex, lastColumnIndex, frozenColumnCount, property.SelctedColumnIndex);
                int secondIndex = FunctionHelper.GetCellIndex(firstColumnIndex, lastColumnIndex, frozenColumnCount, index);
                int colIndex = property.SelctedColumnIndex;
                // Each pooled row moves its cell from the old position to the new one.
                foreach (GarmeRia row in rowList)
                {
                    EllaDex cell = row.CellList[firstIndex];
                    row.CellList.Remove(cell);
                    row.CellList.Insert(secondIndex, cell);
                }
                // The window is re-laid from the first visible column's old left edge, and menus
                // receive their new column indexes.
                int lastleft = columnList[firstColumnIndex].HeaderRect.Left;
                columnList.RemoveAt(colIndex);
                columnList.Insert(index, property.SelectedColumn);
                property.SelctedColumnIndex = index;
                for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                {
                    CyviRa col = columnList[i];
                    SetColumnHeadRect(col, lastleft);
                    if (col.ColMenu != null && col.ColMenu.IsForbidden == false) col.ColMenu.ColumnIndex = i;
                    lastleft += col.Width;
                }
                // SwapColumnEvent gets positions counted from 1 among the scrollable columns; with
                // 2 frozen columns, a move from 5 to 3 reports 4 and 2.
                if (SwapColumnEvent != null) SwapColumnEvent(colIndex - frozenColumnCount + 1, index - frozenColumnCount + 1);
            }
        }
        /// <summary>
        /// 刷新前景区
        /// </summary>
        public void Refresh()
        {
            // Invalidates the whole chart through InvalidateRegion. Most state changes in this
            // class end here.
            InvalidateRegion(this);
        }
        /// <summary>
        /// 添加列
        /// </summary>
        ///<param name="browserType">浏览类型</param>
        ///<param name="indicator">指标对象</param>
        /// <param name="isFrozen">是否冻结</param>
        ///<param name="cMode">列的类型</param>
        ///<param name="isInsert">是否插入列</param>
        ///<param name="insertIndex">插入的位置</param>
        public CyviRa AddColumn(Global.BrowserType browserType, IndicatorEntity indicator, bool isFrozen = false,
                            ColumnMode cMode = ColumnMode.TextColumn, bool isInsert = false, int insertIndex = -1)
        {
            // Builds a column from an indicator: header from CategoryName, parameters from
            // TableTools.GetParamList for the browser type, and data type, format and unit from
            // the indicator.
            CyviRa column = new CyviRa()
            {
                Visible = true,
                Frozen = isFrozen,
                ShowParam = true,
                ColumnType = cMode,
                Header = indicator.CategoryName,
                ParamContext = TableTools.GetParamList(indicator, browserType)
            };
            column.IndicatorId = indicator.CustomerId;
            column.DataType = indicator.IndDataType;
            column.IsParamterShow = ParameterManagerNew.Intance.IsShowParamUi(indicator);
            column.IsCustomerIndicator = indicator.CustomIndicator != null;
            column.IsCalculateIndicator = column.IsCustomerIndicator && indicator.CustomIndicator.IsCalculateIndicator;
            column.IsTemporalSeq = indicator.IsTemporalSeq;
            // The sequence button appears when the temporal sequence is anything other than None.
            column.IsHasSequence = column.IsTemporalSeq != TemporalSequence.None;
            column.FormatString = TableTools.GetFormatString(browserType, indicator);
            FunctionHelper.UpdateColumnUnit(column);
            // A filter key of 0 leaves the column's own value.
            if (indicator.FilterKey != 0) column.FilterKey = indicator.FilterKey;
            // The shared overload handles layout, selection and scroll state.
            AddColumn(column, isInsert, insertIndex);
            return column;
        }
        /// <summary>
        /// 添加列
        /// </summary>
        /// <param name="header">列名</param>
        /// <param name="paramList">参数项</param>
        ///<param name="isFrozen">是否冻结</param>
        ///<param name="cMode">列的类型</param>
        ///<param name="isInsert">是否插入列</param>
        ///<param name="insertIndex">插入的位置</param>
        ///<param name="isSelectedColumn">是否选中该列</param>
        public CyviRa AddColumn(string header, List<string> paramList, bool isFrozen = false, ColumnMode cMode = ColumnMode.TextColumn,
            bool isInsert = false, int insertIndex = -1, bool isSelectedColumn = true)
        {
            CyviRa column = new CyviRa()
            {
                Visible = true,
                Frozen = isFrozen,
                ShowParam = true,
                ColumnType = cMode,
                Header = header,
                ParamContext = paramList
            };
            // With isSelectedColumn false only SelectedColumn stays unchanged; the selected index
            // still moves to the new column.
            AddColumn(column, isInsert, insertIndex, isSelectedColumn);
            return column;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="col"></param>
        /// <param name="isInsert"></param>
        /// <param name="insertIndex"></param>
        /// <param name="isSelectedColumn"></param>
        public void AddColumn(CyviRa col, bool isInsert = false, int insertIndex = -1, bool isSelectedColumn = true)
        {
            try
            {
                // Frozen columns hide their parameters and raise frozenColumnCount. The rest of
                // the class treats the first frozenColumnCount entries as the frozen ones.
                if (col.Frozen)
                {
                    col.ShowParam = false;
                    frozenColumnCount++;
                }
                int index = -1;
                // Insertion goes after insertIndex, and only when insertIndex is before the last
                // column. With 6 columns, insertIndex 2 inserts at 3, while 5 or -1 appends.
                if (isInsert && insertIndex > -1 && insertIndex < columnList.Count - 1)
                {
                    index = insertIndex + 1;
                    columnList.Insert(index, col);
                }
                else columnList.Add(col);
                // Existing rows get an empty cell only while the column count stays within
                // FunctionHelper.ColumnCount, at the same index as the column.
                if (rowCount > 0 && columnList.Count <= FunctionHelper.ColumnCount)
                {
                    if (rowList == null) rowList = new List<GarmeRia>();
                    rowList.ForEach(t =>
                    {
                        EllaDex cell = new EllaDex() { ColumnNumber = col.ColumnNumber, RowNumber = t.RowNumber };
                        if (index > -1) t.CellList.Insert(index, cell);
                        else t.CellList.Add(cell);
                    });
                }
                // Width comes from the header and parameters, in narrow or normal style.
                col.Width = isSarrowColWidth
                                ? TableTools.CalculationIndicatorNameWidth(col.Header, col.ParamContext,
                                                        property.IsHideParamter,property.IsShowParamterName)
                                : TableTools.CalculationColumnWidth(col.Header, col.ParamContext,
                                                        property.IsHideParamter, property.IsShowParamterName);
                // A column taller than any before raises both the maximum and the current header
                // height.
                col.ColumnHeight = TableTools.CalculationColumnHeight(col.Header, col.ParamContext);
                bool isChangedHeight = false;
                if (property.DropHeadMaxHeight < col.ColumnHeight)
                {
                    isChangedHeight = true;
                    property.DropHeadMaxHeight = col.ColumnHeight;
                    property.HeadHeight = col.ColumnHeight;
                }
                // More than 7 parameters set the header to 7 minimum header heights plus 10 px.
                if (col.ParamContext != null && col.ParamContext.Count > 7)
                {
                    //标题从上到下文字
                    isChangedHeight = true;
                    property.HeadHeight = property.HeadMinHeight * 7 + 10;
                }
                // A non-frozen column clears multi-column selection, moves the menu highlight to
                // itself and takes the selected index where it landed.
                if (!col.Frozen)
                {
                    if (property.SelectedColumnList != null)
                        property.SelectedColumnList.Clear();
                    if (property.SelectedColumnIndexList != null)
                        property.SelectedColumnIndexList.Clear();
                    FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, false);
                    if (isSelectedColumn) property.SelectedColumn = col;
                    FunctionHelper.SetColumnMenu(col, property, style, true);
                    property.SelctedColumnIndex = (isInsert && index > -1) ? index : columnList.Count - 1;
                }

                #region 列移动时会出问题
                // Its menu is registered as a child chart and stays hidden until hover.
                if (property.IsShowColumnMenu && !col.ColMenu.IsForbidden && !col.Frozen)
                {
                    Charts.Add(col.ColMenu);
                    col.ColMenu.Visible = false;
                }
                #endregion

                // Appending passes isAdd, so the horizontal bar jumps to the end and the new
                // column shows; inserts keep the position. The vertical bar is redone only when
                // header height changed.
                bool isAdd = isInsert ? false : true;
                SetHScrollBar(isAdd);
                if (isChangedHeight) SetVSrollBar();
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 添加列（添加参数）
        /// </summary>
        /// <param name="header">列名</param>
        /// <returns>列对象></returns>
        public CyviRa AddColumn(string header)
        {
            CyviRa column = null;
            try
            {
                // Lighter variant: always appends a non-frozen column without parameters, and
                // leaves the scroll bars alone.
                CyviRa col = new CyviRa() { Visible = true, Header = header };
                columnList.Add(col);
                // Rows get a matching cell under the same ColumnCount cap as the main overload.
                if (rowCount > 0 && columnList.Count <= FunctionHelper.ColumnCount)
                {
                    if (rowList == null) rowList = new List<GarmeRia>();
                    rowList.ForEach(t =>
                    {
                        EllaDex cell = new EllaDex() { ColumnNumber = col.ColumnNumber, RowNumber = t.RowNumber };
                        t.CellList.Add(cell);
                    });
                }
                col.Width = isSarrowColWidth
                                ? TableTools.CalculationIndicatorNameWidth(col.Header, col.ParamContext,property.IsHideParamter,
                                    property.IsShowParamterName)
                                : TableTools.CalculationColumnWidth(col.Header, col.ParamContext, property.IsHideParamter, property.IsShowParamterName);
                col.ColumnHeight = TableTools.CalculationColumnHeight(col.Header, col.ParamContext);
                if (property.DropHeadMaxHeight < col.ColumnHeight) property.DropHeadMaxHeight = col.ColumnHeight;
                // Header height is reset to the running maximum.
                property.HeadHeight = property.DropHeadMaxHeight;
                if (property.SelectedColumnList != null)
                    property.SelectedColumnList.Clear();
                if (property.SelectedColumnIndexList != null)
                    property.SelectedColumnIndexList.Clear();
                if (property.SelectedColumn != null) FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, false);
                // The new column always becomes the selected one.
                property.SelectedColumn = col;
                if (property.SelectedColumn != null) FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, true);
                property.SelctedColumnIndex = columnList.Count - 1;
                column = col;
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                column = null;
            }
            return column;
        }
        /// <summary>
        /// 批量添加列
        /// </summary>
        /// <param name="colList">列集合</param>
        public void BatchAddColumn(List<CyviRa> colList)
        {
            try
            {
                // Appended columns are laid out contiguously from the frozen edge minus the
                // offset. No row cells, header height or frozen count are touched. At least one
                // frozen column must exist.
                int left = columnList[frozenColumnCount - 1].HeaderRect.Right - hsMovingWitdh;
                for (int i = 0; i < colList.Count; i++)
                {
                    CyviRa col = colList[i];
                    columnList.Add(col);
                    SetColumnHeadRect(col, left);
                    left += col.Width;
                }
                // FillRows asks handlers to fill the new columns, then the chart repaints.
                FillRows();
                Refresh();
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 更新列
        /// </summary>
        ///<param name="dict">字典集合</param>
        ///<param name="browserType">浏览类型</param>
        /// <returns>对于列的信息</returns>
        public Dictionary<CyviRa, int> UpdateColumn(Dictionary<int, IndicatorEntity> dict, Global.BrowserType browserType)
        {
            // Maps each updated column to its previous IndicatorId.
            Dictionary<CyviRa, int> result = new Dictionary<CyviRa, int>();
            // Only scrollable columns whose number is a key in dict are updated.
            for (int i = frozenColumnCount; i < columnList.Count; i++)
            {
                CyviRa col = columnList[i];
                if (!dict.ContainsKey(col.ColumnNumber)) continue;
                // The old id is saved before header, parameters, width, height and unit are
                // replaced from the indicator.
                result[col] = col.IndicatorId;
                col.IndicatorId = dict[col.ColumnNumber].CustomerId;
                col.ParamContext = TableTools.GetParamList(dict[col.ColumnNumber], browserType);

                col.Header = dict[col.ColumnNumber].CategoryName;
                col.Width = isSarrowColWidth
                                ? TableTools.CalculationIndicatorNameWidth(col.Header, col.ParamContext,property.IsHideParamter,
                                    property.IsShowParamterName)
                                : TableTools.CalculationColumnWidth(col.Header, col.ParamContext, property.IsHideParamter, property.IsShowParamterName);
                col.ColumnHeight = TableTools.CalculationColumnHeight(col.Header, col.ParamContext);
                if (property.DropHeadMaxHeight < col.ColumnHeight) property.DropHeadMaxHeight = col.ColumnHeight;
                property.HeadHeight = property.DropHeadMaxHeight;
                if (col.ParamContext != null && col.ParamContext.Count > 7) property.HeadHeight = property.HeadMinHeight * 7 + 10;
                FunctionHelper.UpdateColumnUnit(col);
                // The header keeps its left edge until SetHScrollBar re-lays all columns.
                SetColumnHeadRect(col, col.HeaderRect.Left);
            }
            SetHScrollBar();
            return result;
        }
        /// <summary>
        /// 更新选中列
        /// </summary>
        ///<param name="colIndex">列的索引</param>
        public void UpdateSelectedColumn(int colIndex)
        {
            // Menu highlight moves from the old selected column to the new one.
            if (property.SelectedColumn != null)
                FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, false);
            // A frozen or out-of-range index clears SelectedColumn, but SelctedColumnIndex still
            // takes the value.
            if (colIndex < frozenColumnCount || colIndex > columnList.Count - 1) property.SelectedColumn = null;
            else property.SelectedColumn = columnList[colIndex];
            property.SelctedColumnIndex = colIndex;
            FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, true);
            Refresh();
        }

        /// <summary>
        /// 移除选中的列
        /// </summary>
        public void DeleteColumn()
        {
            try
            {
                // Removes every column in SelectedColumnList, together with its menu. Row cells
                // and frozenColumnCount are not touched here.
                foreach (CyviRa col in property.SelectedColumnList)
                {
                    if (property.IsShowColumnMenu && !col.ColMenu.IsForbidden) Charts.Remove(col.ColMenu);
                    columnList.Remove(col);
                }
                // The selection is repaired first, then header height, which also redoes the
                // vertical bar, and then the horizontal bar.
                SetSelectedColumn();
                UpdateColumnHeight();
                SetHScrollBar();
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 移除多列中的选中的列
        /// </summary>
        public void DeleteColumn(List<CyviRa> colList, List<int> colIndexList)
        {
            try
            {
                // Removes the given columns; colIndexList is not read.
                bool isChanged = false;
                for (int i = 0; i < colList.Count; i++)
                {
                    CyviRa col = colList[i];
                    if (property.IsShowColumnMenu && !col.ColMenu.IsForbidden) Charts.Remove(col.ColMenu);
                    columnList.Remove(col);
                    isChanged = true;
                }
                // The follow-up runs only when at least one column was given.
                if (isChanged)
                {
                    SetSelectedColumn();
                    SetHScrollBar();
                    UpdateColumnHeight();
                }
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        private void SetSelectedColumn()
        {
            // Keeps the selected index valid after removals.
            if (property.SelectedColumn != null)
                FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, false);
            property.SelectedColumnList.Clear();
            property.SelectedColumnIndexList.Clear();
            // An index past the end moves to the last column.
            if (property.SelctedColumnIndex >= columnList.Count)
            {
                property.SelctedColumnIndex = columnList.Count - 1;
                property.SelectedColumn = columnList[property.SelctedColumnIndex];
            }
            else if (property.SelctedColumnIndex < frozenColumnCount)
            {
                // An index inside the frozen range moves to the first visible scrollable column,
                // or clears the selection when only frozen columns remain.
                if (columnList.Count > frozenColumnCount)
                {
                    property.SelctedColumnIndex = firstColumnIndex;
                    property.SelectedColumn = columnList[property.SelctedColumnIndex];
                }
                else property.SelectedColumn = null;
            }
            else
            {
                // Otherwise the same index now names whichever column slid into that position.
                property.SelctedColumnIndex = property.SelctedColumnIndex;
                property.SelectedColumn = columnList[property.SelctedColumnIndex];
            }
            if (property.SelectedColumn != null)
                FunctionHelper.SetColumnMenu(property.SelectedColumn, property, style, true);
        }
        private void UpdateColumnHeight()
        {
            // Header height becomes the tallest column height, never below HeadMinHeight.
            int height = property.HeadMinHeight;
            foreach (CyviRa col in columnList)
            {
                if (col.ColumnHeight > height) height = col.ColumnHeight;
            }
            property.DropHeadMaxHeight = height;
            property.HeadHeight = height;
            // All headers are re-laid at their current left edges, and SetVSrollBar adjusts to the
            // new body height.
            foreach (CyviRa col in columnList)
            {
                SetColumnHeadRect(col, col.HeaderRect.Left);
            }
            SetVSrollBar();
        }
        /// <summary>
        /// 填充行
        /// </summary>
        private void FillRows(bool update = true, bool isScroll = false)
        {
            // rows is the window size. The pool grows to it here but never shrinks.
            int rows = lastRowIndex - firstRowIndex;

            if (rowList == null) rowList = new List<GarmeRia>();
            bool isChanged = false;
            // Existing rows are padded to colCount cells, and new rows are created with colCount
            // cells, each tagged with its row and column numbers. Only newly created rows count as
            // a change.
            if (rowList.Count < rows)
            {
                int colCount = columnList.Count > FunctionHelper.ColumnCount ? FunctionHelper.ColumnCount : columnList.Count;
                for (int i = 0; i < rows; i++)
                {
                    if (rowList.Count > i)
                    {
                        GarmeRia row = rowList[i];
                        for (int j = 0; j < colCount; j++)
                        {
                            if (row.CellList.Count >= colCount) break;
                            EllaDex cell = new EllaDex()
                            {
                                RowNumber = row.RowNumber,
                                ColumnNumber = columnList[j].ColumnNumber
                            };
                            row.CellList.Add(cell);
                        }
                    }
                    else
                    {
                        GarmeRia row = new GarmeRia();
                        for (int j = 0; j < colCount; j++)
                        {
                            if (row.CellList.Count >= colCount) break;
                            EllaDex cell = new EllaDex()
                            {
                                RowNumber = row.RowNumber,
                                ColumnNumber = columnList[j].ColumnNumber
                            };
                            row.CellList.Add(cell);
                        }
                        rowList.Add(row);
                        isChanged = true;
                    }
                }
            }
            // Handlers get the pool, the window (end exclusive), the frozen range
            // 0..frozenColumnCount - 1, the visible column range, this chart's id and the scroll
            // flag, and fill the cells. The event fires when asked or when rows were added, and a
            // repaint always follows.
            if (FillDataChanged != null && rowList.Count>=0 && (update || isChanged))
                FillDataChanged(rowList, firstRowIndex, lastRowIndex, 0, frozenColumnCount - 1,
                    firstColumnIndex, lastColumnIndex, ChartID,isScroll);
            Refresh();
        }
        /// <summary>
        /// 设置横向滚动条位置
        /// </summary>
        /// <param name="pos">移动的值</param>
        public void SetHScrollBarPostion(int pos)
        {
            // Moves the thumb and runs the position handler directly, so offset, column layout and
            // HScrollBarPositionChanged follow as for a user drag.
            hScrollBar.SetPostion(pos);
            hScrollBar_PositionChanged(pos,false);
        }
        /// <summary>
        /// 定位证券代码所在的行
        /// </summary>
        /// <param name="index">行的索引</param>
        /// <param name="code">证券代码</param>
        public void FixRow(int index, string code)
        {
            try
            {
                // Scrolls only as needed to show the row.
                if (property.IsForbiddenVScrollBar) return;
                if (index < 0) index = 0;
                int bodytop = hScrollBar != null && hScrollBar.Visible ? Height - hScrollBar.Height : Height;
                int clientHeight = bodytop - GetHeaderHeight();
                int rowHeight = property.RowHeight;
                // pageSize counts whole rows in the body, for example 480 / 24 = 20.
                int pageSize = clientHeight / rowHeight;
                // A row above the window becomes the top row.
                if (index < firstRowIndex)
                {
                    firstRowIndex = index;
                    lastRowIndex = firstRowIndex + pageSize + 1;
                    vsMovingWitdh = firstRowIndex * property.RowHeight;
                    vScrollBar.SetPostion(firstRowIndex);
                    SetSelectedCode(code);
                }
                else if (index > lastRowIndex)
                {
                    // A row past the window end becomes the bottom row; index 50 with 20 rows per
                    // page gives the window 31..51.
                    lastRowIndex = index + 1;
                    if (lastRowIndex > rowCount) lastRowIndex = rowCount;
                    firstRowIndex = lastRowIndex - pageSize;
                    if (firstRowIndex < 0) firstRowIndex = 0;
                    vsMovingWitdh = firstRowIndex * property.RowHeight;
                    vScrollBar.SetPostion(firstRowIndex);
                    SetSelectedCode(code);
                }
                // The code is selected only when scrolling happened, but FillRows runs in every
                // case.
                FillRows(true);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：定位行 " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 定位证券代码所在的行到首行
        /// </summary>
        /// <param name="index">行的索引</param>
        /// <param name="code">证券代码</param>
        public void FixRowToFirst(int index, string code)
        {
            try
            {
                if (property.IsForbiddenVScrollBar) return;
                if (index < 0) index = 0;
                int bodytop = hScrollBar != null && hScrollBar.Visible ? Height - hScrollBar.Height : Height;
                int clientHeight = bodytop - GetHeaderHeight();
                int rowHeight = property.RowHeight;
                int pageSize = clientHeight / rowHeight;
                // Puts the row at the top unless it is already there.
                if (index == firstRowIndex) return;
                firstRowIndex = index;
                lastRowIndex = firstRowIndex + pageSize + 1;
                // Near the end the window is pulled back to a full page; 100 rows, 20 per page and
                // index 90 give 80..100.
                if (lastRowIndex >= rowCount)
                {
                    lastRowIndex = rowCount;
                    firstRowIndex = lastRowIndex - pageSize;
                    if (firstRowIndex < 0) firstRowIndex = 0;
                }
                vsMovingWitdh = firstRowIndex * property.RowHeight;
                vScrollBar.SetPostion(firstRowIndex);
                SetSelectedCode(code);
                FillRows(true);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：定位行 " + ex.Message + ex.StackTrace);
            }

        }
        public bool SetIndicatorColumnWidth(bool isNarrow)
        {
            // Records narrow mode for later AddColumn and UpdateColumn calls and recomputes the
            // widths of scrollable columns. Header rectangles and the scroll range are left for a
            // later layout pass.
            isSarrowColWidth = isNarrow;
            bool isChanged = false;
            for (int i = frozenColumnCount; i < ColumnList.Count; i++)
            {
                isChanged = true;
                CyviRa col = ColumnList[i];
                col.Width = isSarrowColWidth
                                ? TableTools.CalculationIndicatorNameWidth(col.Header, col.ParamContext,property.IsHideParamter,
                                    property.IsShowParamterName)
                                : TableTools.CalculationColumnWidth(col.Header, col.ParamContext, property.IsHideParamter, property.IsShowParamterName);
            }
            // True when at least one scrollable column exists.
            return isChanged;
        }

        /// <summary>
        /// 定位到最末位置
        /// </summary>
        public void FixRowAndMaxPostion()
        {
            if (vScrollBar == null) return;
            // Moves the thumb to the end and runs the position handler directly, so the offset and
            // window follow.
            vScrollBar.SetPostion(vScrollBar.MaxPos);
            vScrollBar_PositionChanged(vScrollBar.MaxPos);
        }
        /// <summary>
        /// 当表格被鼠标双击时触发
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">消息</param>
        public override void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Ignored under the guide layer, while a floating control shows, or while a thumb
                // is dragged.
                if (IsHasMengCeng || otherControlShowing || IsThumbMoving) return;
                base.OnMouseDoubleClick(sender, e);
                if (TableMouseDoubleClick != null)
                    TableMouseDoubleClick(sender, e);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">消息</param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Any press makes the table active, which changes selected-row colors in DrawCell.
                isAction = true;
                // Under the guide layer, the press goes only to GuideMouseDown.
                if (IsHasMengCeng)
                {
                    if (GuideMouseDown != null) GuideMouseDown(e.Location);
                    return;
                }
                // Any thumb drag stops before hit-testing.
                ScrollBarStop();
                base.OnMouseDown(sender, e);
                // lastColumnIndex can be stale after removals, so it is clamped before use.
                if (lastColumnIndex >= columnList.Count) lastColumnIndex = columnList.Count - 1;
                
                // Presses right of the last visible header plus 3 px, or below the last window
                // row, are ignored.
                if (e.Location.X > columnList[lastColumnIndex].HeaderRect.Right + 3
                    || rowList.Count > 0 && lastRowIndex > firstRowIndex && e.Location.Y >
                    rowList[lastRowIndex - firstRowIndex - 1].CellList[0].TextRect.Bottom)
                    return;

                // Header hit-testing runs for every button. Row selection runs only for the left
                // button, which also arms dragging.
                int colIndex = FixColumn(e.Location);
                int rowIndex = -1;
                if (e.Button == MouseButtons.Left)
                {
                    rowIndex = FixRow(e.Location);
                    if (rowIndex > -1) isMouseOnRow = true;
                    isMouseDown = true;
                    if (colIndex >= 0)
                    {
                        Rectangle rect = columnList[colIndex].HeaderRect;
                        // IsSaveImg is set for left presses inside the hit column's header band.
                        if (rect.Bottom > e.Location.Y && rect.Top < e.Location.Y) IsSaveImg = true;
                    }
                }
                mouseColIndex = colIndex;
                mouseRowIndex = rowIndex;
                // The press X, floored at Left + 5 like the drag X, is the base for width steps
                // and for the column ghost.
                mouseDownPointX = e.Location.X;
                if (mouseDownPointX < Left + 5) mouseDownPointX = Left + 5;
                string code = "";
                bool isSeq = false;
                if (rowIndex > -1)
                {
                    // The row code and the column type choose the cell action.
                    code = rowList[rowIndex].CellList[1].CellValue;
                    switch (columnList[colIndex].ColumnType)
                    {
                        #region  树形表格列--用于平台排序等
                        // Checkbox cells report the wanted state, checked when the code is not in
                        // CheckedCodeList, with isCell true. The handler owns CheckedCodeList.
                        case ColumnMode.CheckBoxColumn:
                        if (CheckBoxColumnCheckedChange != null)
                        CheckBoxColumnCheckedChange(true, !CheckedCodeList.Contains(code), code);
                        Refresh();
                            break;
                        case ColumnMode.TreeColumn:
                            EllaDex cell = rowList[rowIndex].CellList[colIndex];
                            //可能会修改树型列
                            if (TreeNodeClick != null)
                            {
                                // lockRect is the block port icon area at the cell's right end,
                                // the icon width plus 6 px. TreeNodeClick returns true when the
                                // tree changed, and the bar and window are then recomputed.
                                int imgHeight = ImageIconManager.Port_Click_Image.Height;
                                int imgWidth = ImageIconManager.Port_Click_Image.Width;
                                Rectangle lockRect = new Rectangle(cell.TextRect.Right - imgWidth - 6,
                                                          cell.TextRect.Top + (cell.TextRect.Height - imgHeight) / 2,
                                                          imgWidth + 6, imgHeight);
                                bool isTriggerPortUpdateEvent = cell.IsHasBlockPort && lockRect.Contains(e.Location);
                                if (TreeNodeClick(isTriggerPortUpdateEvent, cell.ArrawRect.Contains(e.Location), code, cell.CheckboxRect.Contains(e.Location)))
                                {
                                    SetVSrollBar();
                                    SetVisibleRowIndex();
                                }
                            }

                            // The expand/check handler receives the arrow and checkbox hits and
                            // triggers the same recompute when it returns true.
                            if (TreeNodeExpandCheckedStatusClick != null)
                            {
                                if (TreeNodeExpandCheckedStatusClick(cell.ArrawRect.Contains(e.Location), code, cell.CheckboxRect.Contains(e.Location)))
                                {
                                    SetVSrollBar();
                                    SetVisibleRowIndex();
                                }
                            }

                            // A custom image in the tree cell reports the row code through
                            // ImageClick.
                            if (cell.IsHasCustomerImage && cell.PortRect.Contains(e.Location))
                            {
                                if (ImageClick != null)
                                    ImageClick(code);
                            }

                            //当表格中存在按钮时，需要处理
                            if (property.IsMouseHoverRowBackground && cell.ImageList != null && cell.IsShowButton)
                            {
                                // For hover-highlighted tree rows with buttons, the index of the
                                // pressed image is stored. OnMouseUp reports it through
                                // CellImageClick.
                                cell.ImageClickIndex = -1;
                                for (int i = 0; i < cell.ImageList.Count; i++)
                                {
                                    if (cell.ImageRectDict == null) continue;
                                    if (cell.ImageRectDict[i].Contains(e.Location))
                                    {
                                        cell.ImageClickIndex = i;
                                        break;
                                    }
                                }
                                if (cell.ImageClickIndex > 0)
                                    Refresh();
                            }
                            break;
                        #endregion
                        default:
                        // In a sequence column, the cell index uses the same mapping as
                        // HoverStatus: FirstVisibleCellIndex plus the offset from firstColumnIndex
                        // plus 1.
                        if (colIndex > frozenColumnCount - 1 && columnList[colIndex].IsHasSequence)
                        {
                            //为了得到正确的 序号的 客户端表格的索引
                            int visibleColIndex = FunctionHelper.FirstVisibleCellIndex
                                (firstColumnIndex, lastColumnIndex, frozenColumnCount);
                            visibleColIndex = visibleColIndex + colIndex - firstColumnIndex + 1;
                            // isSeq tells TableMouseDown whether the sequence button, the cell's
                            // ArrawRect, was hit.
                            isSeq = rowList[rowIndex].CellList[visibleColIndex].ArrawRect.Contains(e.Location);
                        }
                        Refresh();
                       break;
                    }
                }

                else
                {
                    // Presses on headers or empty space repaint when a column is selected.
                    if (property.SelectedColumn != null) Refresh();
                }
                // Columns with at least 7 parameters have an expand toggle, active from the toggle
                // image height plus 5 px above the header bottom down to 2 px below it.
                if (colIndex > frozenColumnCount - 1)
                {
                    if (columnList[colIndex].ParamContext != null && columnList[colIndex].ParamContext.Count >= 7)
                    {
                        Rectangle colRect = columnList[colIndex].HeaderRect;
                        if (e.Y < colRect.Bottom + 2 && e.Y > colRect.Bottom - style.Col_Expand_Click_Image.Height - 5)
                        {
                            colIsExpand = true;
                            // Only presses above bottom - 4 flip property.IsExpand.
                            if (e.Y < colRect.Bottom - 4)
                            {
                                // Expanding saves the current height in curHeadHeight and opens to
                                // DropHeadMaxHeight, and collapsing restores it; 70 expands to
                                // 150, then returns to 70. SetHScrollBar re-lays the columns.
                                property.IsExpand = !property.IsExpand;
                                if (property.IsExpand)
                                {
                                    curHeadHeight = property.HeadHeight;
                                    property.HeadHeight = property.DropHeadMaxHeight;
                                }
                                else
                                {
                                    property.HeadHeight = curHeadHeight;
                                    curHeadHeight = property.DropHeadMaxHeight;
                                }
                                SetHScrollBar();
                            }
                        }
                    }
                }
                // TableMouseDown gets the hit column and row (-1 when missed), the row code and
                // the sequence hit.
                if (TableMouseDown != null)
                    TableMouseDown(e, colIndex, rowIndex, code, isSeq);
                if (colIsExpand) Refresh();
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 当表格上的按键事件被触发时触发
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">消息</param>
        public override bool OnKeyDown(object sender, KeyEventArgs e)
        {

            // The base handler runs first. Arrow and page keys are handled here and reported as
            // consumed; Left and Right are consumed only when IsStartLeftRightKeyDown is set.
            bool returnValue = base.OnKeyDown(sender, e);
            try
            {
                // KeyData is compared whole, so keys with modifiers go to TableKeyDown.
                switch (e.KeyData)
                {
                    case Keys.Up:
                        ScrollToUp();
                        returnValue = true;
                        break;
                    case Keys.Down:
                        ScrollToDown();
                        returnValue = true;
                        break;
                    case Keys.Left:
                        ScrollToLeft();
                        if (IsStartLeftRightKeyDown)
                            returnValue = true;
                        break;
                    case Keys.Right:
                        ScrollToRight();
                        if (IsStartLeftRightKeyDown)
                            returnValue = true;
                        break;
                    case Keys.PageUp:
                        PageUp();
                        returnValue = true;
                        break;
                    case Keys.PageDown:
                        PageDown();
                        returnValue = true;
                        break;
                    default:
                        if (TableKeyDown != null)
                            returnValue = TableKeyDown(sender, e);
                        break;
                }
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return returnValue;
        }
        /// <summary>
        /// 鼠标弹起
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">消息</param>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // The menu's foreground-refresh flag is cleared even under the guide layer.
                if (property.SelectedColumn != null
                    && property.SelectedColumn.ColMenu != null
                    && property.SelectedColumn.ColMenu.IsRefreshForeground)
                    property.SelectedColumn.ColMenu.IsRefreshForeground = false;
                if (IsHasMengCeng) return;
                // Any resize or hand cursor is reset to the default.
                if (ParentControl.Cursor != Cursors.Default) ParentControl.Cursor = Cursors.Default;
                ScrollBarStop();
                base.OnMouseUp(sender, e);
                bool isChago = false;
                // isChago tells TableMouseUp that the press became a drag or changed the layout.
                if (isMouseDown)
                {
                    if (isMouseMoving) isChago = true;

                    // Header height snaps to whole HeadMinHeight steps, measured toward the
                    // release point y.
                    if (isModifyColHeight && isMouseMoving && property.IsAllowEditColumnHeight)
                    {
                        isChago = true;
                        int y = mouseMovingY - Top;
                        // The step count rounds up when the remainder exceeds 80% of a step. With
                        // a minimum of 20, a height of 60 and y at 103, the difference is 43,
                        // giving 2 steps with remainder 3, so the height becomes 100.
                        int diffHeight = Math.Abs(property.HeadHeight - y);
                        if (diffHeight < property.HeadMinHeight)
                        {
                            diffHeight = property.HeadMinHeight;
                        }
                        else
                        {
                            int mult = property.HeadMinHeight == 0 ? 0 : diffHeight / property.HeadMinHeight;
                            if (property.HeadMinHeight > 0 && diffHeight % property.HeadMinHeight > 0)
                            {
                                if (diffHeight - property.HeadMinHeight * mult > property.HeadMinHeight * 0.8)
                                    mult++;
                            }
                            diffHeight = mult * property.HeadMinHeight;
                        }
                        // 移动参数高度
                        if (property.HeadHeight > y) property.HeadHeight -= diffHeight;
                        else if (property.HeadHeight < y) property.HeadHeight += diffHeight;
                        // The result is clamped to the drop limits.
                        if (property.HeadHeight > property.DropHeadMaxHeight) property.HeadHeight = property.DropHeadMaxHeight;
                        if (property.HeadHeight < property.DropHeadMinHeight) property.HeadHeight = property.DropHeadMinHeight;
                        // All headers are re-laid for the new height, and the vertical bar is
                        // recomputed.
                        for (int i = 0; i < columnList.Count; i++)
                        {
                            CyviRa col = columnList[i];
                            SetColumnHeadRect(col, col.HeaderRect.Left);
                        }
                        SetVSrollBar();
                    }
                    // A column dropped over the frozen area moves to the first visible scrollable
                    // position.
                    if (isMovingColHeader && property.SelectedColumn != null)
                    {
                        if (e.Location.X < columnList[frozenColumnCount - 1].HeaderRect.Right && property.IsAllowDropColumn)
                        {
                            isChago = true;
                            SwapColumn(firstColumnIndex);
                        }
                        else
                        {
                            //定位当前点击的列
                            int clickIndex = 0;
                            // Otherwise the target column is found in the window, skipping frozen
                            // ones, and first is true on its left half.
                            bool first = false;
                            for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                            {
                                CyviRa col = columnList[i];
                                if (e.Location.X < col.HeaderRect.Left || e.Location.X > col.HeaderRect.Right
                                    ||col.Frozen) continue;
                                clickIndex = i;
                                first = e.Location.X < col.HeaderRect.Left + col.Width / 2;

                                break;
                            }
                            // A drop on the left half lands before the target, otherwise on it,
                            // and no hit means the last column. Moves into the frozen range are
                            // refused.
                            if (property.SelctedColumnIndex != clickIndex && property.IsAllowDropColumn)
                            {
                                isChago = true;
                                //当前位置相对拖入位置，在右侧
                                if (clickIndex == 0) clickIndex = columnList.Count - 1;
                                int index = first ? clickIndex - 1 : clickIndex;
                                //为了防止移动列索引越界
                                if (index >= frozenColumnCount) SwapColumn(index);
                            }
                        }
                    }
                    // Row drops outside the vertical bounds go to DropMovingRow1, inside ones to
                    // DropMovingRow. Both report only through DropRowSwap.
                    if (isMovingRow && DropRowSwap != null)
                    {
                        if (e.Location.Y < Top || e.Location.Y > Bottom)
                        {
                            DropMovingRow1(e.Location);
                        }
                        else
                        {
                            DropMovingRow(e.Location);
                        }
                    }

                    // For tree cell buttons, the image index stored at press time is reported for
                    // the pressed row.
                    if (property.IsMouseHoverRowBackground && treeColumnIndex > -1)
                    {
                        if (mouseRowIndex >= 0 && mouseRowIndex < rowList.Count)
                        {
                            GarmeRia row = rowList[mouseRowIndex];
                            EllaDex cell = rowList[mouseRowIndex].CellList[treeColumnIndex];
                            string code = rowList[mouseRowIndex].CellList[1].CellValue;
                            if (CellImageClick != null && cell.IsShowButton)
                                CellImageClick(code, cell.ImageClickIndex);
                        }
                    }
                }
                // All press and drag state is reset before TableMouseUp, which receives the
                // indices recorded at press time.
                if (property.SelectedColumnList != null)
                {
                    property.SelectedColumnList.ForEach(t => t.IsMouseDown = false);
                }
                isMouseOnRow = false;
                isMouseDown = false;
                isMouseMoving = false;
                isMovingColHeader = false;
                isModifyColWidth = false;
                isModifyColHeight = false;
                isMovingRow = false;
                IsSaveImg = false;
                Refresh();
                // A header expand toggle counts as a change.
                if (colIsExpand)
                {
                    colIsExpand = false;
                    isChago = true;
                }
                if (TableMouseUp != null)
                    TableMouseUp(e, mouseColIndex, mouseRowIndex, isChago);
            }
            catch (Exception ex)
            {
                // A failed release still leaves height resizing off.
                isModifyColHeight = false;
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Drop移动的行
        /// </summary>
        /// <param name="point">Drop的点</param>
        private void DropMovingRow(Point point)
        {
            // The source row is the first selected code's index in CodeList.
            int selectedIndex = -1;
            string selectedCode = "";
            if (selectedCodeList != null && selectedCodeList.Count > 0)
            {
                selectedCode = selectedCodeList[0];
                for (int i = 0; i < CodeList.Count; i++)
                {
                    if (CodeList[i] != selectedCode) continue;
                    selectedIndex = i;
                    break;
                }
            }
            if (selectedIndex > -1)
            {
                int dropIndex = -1;
                // Drops above the header bottom go to row 0. Otherwise the target is the absolute
                // row whose cached rectangle spans the Y.
                if (point.Y < columnList[0].HeaderRect.Bottom + 1)
                {
                    dropIndex = 0;
                }
                else
                {
                    for (int i = 0; i < lastRowIndex - firstRowIndex; i++)
                    {
                        if (i > rowList.Count - 1) break;
                        Rectangle textRect = rowList[i].CellList[0].TextRect;
                        if (point.Y < textRect.Top || point.Y > textRect.Bottom) continue;
                        dropIndex = firstRowIndex + i;
                        break;
                    }
                }
                if (selectedIndex != dropIndex && dropIndex >= 0)
                {
                    // Moving down targets one past the drop row, moving up the drop row itself; 3
                    // dropped onto 7 reports (3, 8), and 7 onto 3 reports (7, 3).
                    int swapIndex = selectedIndex < dropIndex ? dropIndex + 1 : dropIndex;
                    DropRowSwap(selectedIndex, swapIndex);
                }
            }
        }

        /// <summary>
        /// Drop移动的行（拖出表格区域时）
        /// </summary>
        /// <param name="point">Drop的点</param>
        private void DropMovingRow1(Point point)
        {
            int selectedIndex = -1;
            string selectedCode = "";
            if (selectedCodeList != null && selectedCodeList.Count > 0)
            {
                selectedCode = selectedCodeList[0];
                for (int i = 0; i < CodeList.Count; i++)
                {
                    if (CodeList[i] != selectedCode) continue;
                    selectedIndex = i;
                    break;
                }
            }
            if (selectedIndex > -1)
            {
                int dropIndex = -1;
                // Above the table the target is the top window row, or 0 when already scrolled to
                // the top.
                if (point.Y < Top)
                {
                    if (vScrollBar.Position != 0)
                        dropIndex = firstRowIndex;
                    else
                    {
                        dropIndex = 0;
                    }
                }
                // Below the table the target is lastRowIndex, or the list length when scrolled to
                // the bottom.
                if (point.Y > Bottom)
                {
                    if (vScrollBar.Position != vScrollBar.MaxPos )
                        dropIndex = lastRowIndex;
                    else
                    {
                        dropIndex = CodeList.Count;
                    }
                }
                // The target index goes to DropRowSwap unchanged.
                if (selectedIndex != dropIndex && dropIndex >= 0)
                {
                    int swapIndex = selectedIndex < dropIndex ? dropIndex + 1 : dropIndex;
                    DropRowSwap(selectedIndex, dropIndex);
                }
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">消息</param>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Ignored under the guide layer, during thumb drags and while a floating control
                // shows.
                if (IsHasMengCeng || IsThumbMoving || otherControlShowing) return;

                base.OnMouseMove(sender, e);
                // With a button held, each move feeds one drag mode: row drag, header height,
                // column width or column move.
                if (isMouseDown)
                {
                    #region 拖拽相关
                    isMouseMoving = true;
                    mouseMovingY = e.Location.Y;
                    mouseMovingX = e.Location.X;
                    // The drag X is floored at Left + 5, the same as the press X.
                    if (mouseMovingX < Left + 5) mouseMovingX = Left + 5;
                    // Row dragging needs IsAllowDropRow and a press on a row. MovingRow may scroll
                    // the table.
                    if (property.IsAllowDropRow && isMouseOnRow)
                    {
                        isMovingRow = true;
                        MovingRow(e.Location);
                        return;
                    }
                    // Header height dragging only repaints the guide line; the height snaps on
                    // release.
                    if (isModifyColHeight)
                    {
                        Refresh();
                        return;
                    }
                    // Width dragging applies each step as it happens.
                    if (isModifyColWidth)
                    {
                        if (property.IsAllowEditColumnWidth) UpdateColWidth(e.Location);
                        return;
                    }
                    // Column moves start only from a scrollable column and only while the mouse is
                    // in the header band; once started, they continue below it.
                    if (mouseDownColIndex < frozenColumnCount) return;
                    if (mouseMovingY > columnList[0].HeaderRect.Bottom && !isMovingColHeader) return;
                    isMovingColHeader = true;
                    InvalidateForeground(this);
                    #endregion
                }
                else
                {
                    // Without a button held, the body band tracks row hover and tree checkboxes,
                    // and the header band sets cursors and menus.
                    mouseMovingY = 0;
                    if (!String.IsNullOrEmpty(checkBoxHoverCode)) checkBoxHoverCode = "";

                    #region 光标选中相关
                    if (otherControlShowing) return;
                    if (vScrollBar != null && vScrollBar.IsThumbMoving) return;
                    if (hScrollBar != null && hScrollBar.IsThumbMoving) return;
                    // The body band applies only while parameters are shown; with them hidden,
                    // moves below the header do nothing.
                    if ((!property.IsHideParamter && e.Location.Y > columnList[0].HeaderRect.Bottom + 3))
                    {
                        if (property.IsMouseHoverRowBackground)
                        {
                            bool isBool = false;
                            int count = lastRowIndex - firstRowIndex;
                            // The hover row is the window row whose tree cell spans the Y. Its
                            // image index is reset and then set to the last image whose rectangle
                            // contains the point.
                            if (treeColumnIndex > -1)
                            {
                                for (int j = 0; j < count; j++)
                                {
                                    EllaDex cell = rowList[j].CellList[treeColumnIndex];
                                    if (e.Location.Y > cell.TextRect.Bottom || e.Location.Y < cell.TextRect.Top) continue;
                                    mouseOnRowIndexStatus = j;
                                    isBool = true;
                                    cell.ImageIndex = -1;
                                    cell.ImageClickIndex = -1;
                                    if (cell.ImageList != null)
                                    {
                                        for (int i = 0; i < cell.ImageList.Count; i++)
                                        {
                                            if (cell.ImageRectDict != null && cell.ImageRectDict[i].Contains(e.Location))
                                            {
                                                cell.ImageIndex = i;
                                            }
                                        }
                                    }
                                }
                            }
                            // No hit resets the hover row to -1, and a repaint follows.
                            if (!isBool)
                            {
                                mouseOnRowIndexStatus = -1;
                            }
                            Refresh();
                        }
                        // Tree checkbox hover follows the pointer on each window row.
                        if (property.IsCustomerShowCheckedBox && treeColumnIndex > -1)
                        {
                            int count = lastRowIndex - firstRowIndex;
                            for (int j = 0; j < count; j++)
                            {
                                EllaDex cell = rowList[j].CellList[treeColumnIndex];
                                if (cell.IsShowCheckedBox)
                                {
                                    cell.IsMouseHoverEdit = cell.CheckboxRect.Contains(e.Location);
                                }
                            }
                            Refresh();
                        }
                    }
                    else if (e.Location.Y <= columnList[0].HeaderRect.Bottom + 3)
                    {
                        // ColumnHeaderStatus sets the cursor, and a resize cursor arms width
                        // resizing.
                        ColumnHeaderStatus(e.Location);
                        isModifyColWidth = property.IsAllowEditColumnWidth && ParentControl.Cursor == Cursors.SizeWE;
                        isModifyColHeight = ParentControl.Cursor == Cursors.SizeNS;
                        Refresh();
                    }
                    // Height resizing is cleared after every hover pass, so only FixColumn at
                    // press time turns it on.
                    isModifyColHeight = false;
                    #endregion

                }
            }
            catch (Exception ex)
            {
                isModifyColHeight = false;
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 开始移动行
        /// </summary>
        /// <param name="location">点</param>
        public void MovingRow(Point location)
        {

            // Clamps the drag point to the chart. Above the header bottom it scrolls up one row
            // per move event, below the chart bottom down one row; otherwise it only repaints the
            // drop image.
            if (mouseMovingX < Left) mouseMovingX = Left;
            if (mouseMovingX > Right) mouseMovingX = Right;
            if (mouseMovingY < Top) mouseMovingY = Top;
            if (mouseMovingY > Bottom) mouseMovingY = Bottom;
            if (selectedCodeList != null && selectedCodeList.Count > 0)
            {
                if (location.Y < columnList[0].HeaderRect.Bottom)
                {
                    ScrollToUpForDropRow();
                }
                else if (location.Y > Bottom)
                {
                    ScrollToDownForDropRow();
                }
                else
                {
                    Refresh();
                }
            }
        }
        /// <summary>
        /// 设置表头状态
        /// </summary>
        /// <param name="location">鼠标点</param>
        private void ColumnHeaderStatus(Point location)
        {
            // Sets cursors, hover flags and expand menus for a pointer in the header band.
            bool upDown = false;
            bool leftRight = false;
            CyviRa ec = null;

            // Within 3 px of the selected header's bottom, with parameters shown, vertical
            // resizing is offered when the header height can vary.
            if (property.SelectedColumn != null && location.Y < property.SelectedColumn.HeaderRect.Bottom + 3
                && location.Y > property.SelectedColumn.HeaderRect.Bottom - 3
                && !property.IsHideParamter)
            {
                if (property.DropHeadMinHeight != property.DropHeadMaxHeight) upDown = true;
            }
            else
            {
                // Otherwise resize cursors left from an earlier pass are reset.
                if (ParentControl.Cursor == Cursors.SizeNS || ParentControl.Cursor == Cursors.SizeWE)
                    ParentControl.Cursor = Cursors.Default;

                #region 设置可编辑列宽的列的leftRight值为true
                // On the frozen side, tree, text and combo columns offer width resizing from 2 px
                // inside to 3 px past their right edge.
                if (location.X < columnList[frozenColumnCount - 1].HeaderRect.Right)
                {
                    for (int i = 0; i < frozenColumnCount; i++)
                    {
                        CyviRa col = columnList[i];
                        if (location.X < col.HeaderRect.Left || location.X > col.HeaderRect.Right) continue;
                        ec = col;
                        if (!IsOperateCol(col)) continue;
                        if (location.X > col.HeaderRect.Right - 2 && location.X < col.HeaderRect.Right + 3)
                        {
                            leftRight = true;
                        }
                    }
                }
                #endregion

                #region 设置隐藏参数的点击的列
                for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                {
                    CyviRa col = columnList[i];
                    // Each window column's hover is refreshed, off while the width cursor shows,
                    // and its menu is hidden before it may show again.
                    col.IsMouseHover = ParentControl.Cursor != Cursors.SizeWE && col.HeaderRect.Contains(location);
                    if (col.IsMouseHover) ec = col;
                    HideExpandMenu(col);

                    if (location.X < col.HeaderRect.Left || location.X > col.HeaderRect.Right + 3) continue;
                    if (!IsOperateCol(col)) continue;
                    // Inside a header past its first 5 px, the expand menu shows, except over the
                    // header itself while parameters are hidden.
                    if (location.X > col.HeaderRect.Left + 5 && location.X < col.HeaderRect.Right)
                    {
                        //当参数隐藏时不需要
                        if (location.Y < col.HeaderRect.Bottom && property.IsHideParamter) continue;
                        ShowExpandMenu(col);
                        continue;
                    }
                    else if (i == columnList.Count - 1)
                    {
                        // The last column offers resizing at either edge; other columns only up to
                        // 3 px past their right edge.
                        if (location.X > col.HeaderRect.Right - 1 && location.X < col.HeaderRect.Right + 3
                            || location.X > col.HeaderRect.Left && location.X < col.HeaderRect.Left + 5)
                            leftRight = true;
                    }
                    else if (location.X > col.HeaderRect.Right - 1 && location.X < col.HeaderRect.Right + 3)
                        leftRight = true;
                }
                #endregion
            }
            // With parameters hidden, cyviRa remembers the column whose menu was stretched. Once
            // the pointer leaves that menu, it shrinks back to HeadMinHeight - 1 and its expanded
            // icons hide.
            if (cyviRa != null && property.IsHideParamter)
            {
                Rectangle r = cyviRa.ColMenu.ClientRectangle;
                if (!r.Contains(location))
                {
                    cyviRa.ColMenu.ClientRectangle = new Rectangle(r.Left, r.Top, r.Width, property.HeadMinHeight - 1);
                    HideExpandMenu(cyviRa);
                    cyviRa = null;
                }
            }
            if (ec != null)
            {
                // Checkbox headers show a hand cursor over ControlRect. Other columns drop a hand
                // cursor once the pointer is left of the menu.
                if (ec.ColumnType == ColumnMode.CheckBoxColumn)
                {
                    ParentControl.Cursor = ec.ControlRect.Contains(location) ? Cursors.Hand : Cursors.Default;
                }
                else
                {
                    //区域划分为三个部分：列头区，表格区，下菜单区
                    if (ec.ColMenu.Visible)
                    {
                        if ((location.X < ec.HeaderRect.Right - ec.ColMenu.Width
                            && ParentControl.Cursor == Cursors.Hand))
                        {
                            ParentControl.Cursor = Cursors.Default;
                        }
                    }
                    else ParentControl.Cursor = Cursors.Default;
                }
                // With parameters hidden, hovering a menu stretches it to DropHeadMinHeight and
                // shows the expanded icons.
                if (property.IsHideParamter)
                {
                    Rectangle r = ec.ColMenu.ClientRectangle;
                    if (r.Contains(location))
                    {
                        //除了Frozen的列，当需要修改参数时，左下角的标识会增长为DropMinHeight的高度
                        cyviRa = (!(ec.Frozen || ec.ColMenu == null || ec.ColMenu.IsForbidden)) 
                            ? ec : null;
                        cyviRa.ColMenu.ClientRectangle = new Rectangle(r.Left, r.Top, r.Width,
                                                                  property.DropHeadMinHeight);
                        ShowExpandMenu(cyviRa);
                    }
                }
            }
            // Resize cursors need width editing allowed, and frozen columns also need frozen width
            // editing.
            if (!property.IsAllowEditColumnWidth) return;
            if (ec != null && ec.Frozen && !property.IsAllowEditFrozenColumnWidth) return;
            if (upDown) ParentControl.Cursor = Cursors.SizeNS;
            if (leftRight) ParentControl.Cursor = Cursors.SizeWE;
        }

        #region 鼠标悬停事件

        /// <summary>
        /// 鼠标悬停时触发
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">消息</param>
        public override void OnMouseHover(object sender, MouseEventArgs e)
        {
            try
            {
                // Ignored under the guide layer, while a floating control shows, or during thumb
                // drags.
                if (IsHasMengCeng || otherControlShowing || IsThumbMoving) return;
                base.OnMouseHover(sender, e);
                // Hovers in the body go to HoverStatus. Header hovers clear the hovered cell and
                // manage the tooltip.
                if (e.Location.Y > columnList[0].HeaderRect.Bottom + 3)
                {
                    HoverStatus(e.Location);
                    
                }
                else
                {
                    if (seqCell != null)
                    {
                        seqCell.IsShowSequence = false;
                        seqCell.IsMouseHoverEdit = false;
                        seqCell.IsMouseHoveDelte = false;
                        seqCell = null;
                    }
                    string msg = "";
                    // A header drawn with an ellipsis shows its full text.
                    for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                    {
                        CyviRa col = columnList[i];
                        if (col.HeaderRect.Contains(e.Location)
                            && col.IsShowEllipsis)
                        {
                            msg = col.Header;
                            break;
                        }
                    }

                    #region 合并列表头
                    // A merge group's info icon, at the place SetMergeRect draws it, shows a fixed
                    // explanatory text.
                    if (property.MergeColumnList != null)
                    {
                        for (int i = 0; i < property.MergeColumnList.Count; i++)
                        {
                            MergeColumn mCol = property.MergeColumnList[i];
                            if (!mCol.IsShowMsg || !mCol.Rect.Contains(e.Location)) continue;
                            Rectangle msgRect = new Rectangle(mCol.Rect.Right - mCol.MsgImage.Width - 6,
                                                              mCol.Rect.Top + 1,
                                                              mCol.MsgImage.Width, mCol.MsgImage.Height);
                            if (!msgRect.Contains(e.Location)) continue;
                            msg = "欧式期权采用Black-Scholes计算；\r\n美式期权采用二叉树模型计算";
                            break;
                        }
                    }
                    #endregion
                    // The tooltip turns off when there is nothing to show.
                    if (String.IsNullOrEmpty(msg))
                    {
                        if (toolTip.Active) toolTip.Active = false;
                    }
                    else
                    {
                        toolTip.SetToolTip(ParentControl, msg);
                        toolTip.Active = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 判段鼠标是否悬浮在列上
        /// </summary>
        /// <param name="location"></param>
        /// <returns>true当前列对象发生了变化，false没变</returns>
        private bool GetColumnIndexForMouse(Point location)
        {
            #region 判段鼠标是否悬浮在列上
            // Clears the previous hover column's flag before searching.
            if (hoverColIndex > -1 && hoverColIndex < columnList.Count)
                columnList[hoverColIndex].IsMouseHover = false;
            hoverColIndex = -1;
            bool isSetColumnNotNull = false;
            // On the scrollable side, every window column loses hover and any open menu, the hit
            // one included. The method returns true when a menu closed.
            if (location.X > columnList[frozenColumnCount - 1].HeaderRect.Right)
            {
                for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
                {
                    CyviRa col = columnList[i];
                    if (col.IsMouseHover) col.IsMouseHover = false;

                    if (col.ColMenu.Visible)
                    {
                        HideExpandMenu(col);
                        col.ColMenu.Visible = false;
                        col.ColMenu.IsMouseOnCloumn = false;
                        isSetColumnNotNull = true;
                    }
                    // The first window column spanning X becomes the hover column.
                    if (location.X < col.HeaderRect.Left || location.X > col.HeaderRect.Right) continue;
                    hoverColIndex = i;
                    break;
                }
                if(hoverColIndex>-1)
                for (int i = hoverColIndex + 1; i <= lastColumnIndex; i++)
                {
                    CyviRa col = columnList[i];
                    if (col.IsMouseHover) col.IsMouseHover = false;
                    if (col.ColMenu.Visible)
                    {
                        HideExpandMenu(col);
                        col.ColMenu.Visible = false;
                        col.ColMenu.IsMouseOnCloumn = false;
                        isSetColumnNotNull = true;
                    }
                }
            }
            else
            {
                // On the frozen side only the index is found, and no menus are touched.
                for (int i = 0; i < frozenColumnCount; i++)
                {
                    CyviRa col = columnList[i];
                    if (location.X < col.HeaderRect.Left || location.X > col.HeaderRect.Right) continue;
                    hoverColIndex = i;
                    break;
                }
            }
            #endregion
            return isSetColumnNotNull;
        }
        /// <summary>
        /// 设置列头悬浮状态
        /// </summary>
        /// <param name="location">鼠标点</param>
        private void HoverStatus(Point location)
        {
            try
            {
                // Does nothing while a button is held.
                if (isMouseDown) return;
                bool isHasChange = GetColumnIndexForMouse(location);
                // Missing every column drops the hovered cell and repaints when anything changed.
                if (hoverColIndex < 0)
                {
                    if (seqCell != null)
                    {
                        seqCell.IsMouseHoverEdit = false;
                        seqCell.IsMouseHoveDelte = false;
                        seqCell.IsShowSequence = false;
                        seqCell = null;
                        InvalidateForeground(this);
                        if (toolTip.Active) toolTip.Active = false;
                    }
                    if (isHasChange) Refresh();
                    return;
                }
                // The hover row is found from first-cell rectangles in the window.
                hoverRowIndex = -1;
                int count = lastRowIndex - firstRowIndex;
                for (int i = 0; i < count; i++)
                {
                    EllaDex cell = rowList[i].CellList[0];
                    if (location.Y > cell.TextRect.Bottom || location.Y < cell.TextRect.Top) continue;
                    hoverRowIndex = i;
                    break;
                }

                // Missing every row also drops the hovered cell.
                if (hoverRowIndex < 0)
                {
                    if (seqCell != null)
                    {
                        isHasChange = true;
                        seqCell.IsMouseHoverEdit = false;
                        seqCell.IsMouseHoveDelte = false;
                        seqCell.IsShowSequence = false;
                        seqCell = null;
                        InvalidateForeground(this);
                        if (toolTip.Active) toolTip.Active = false;
                    }
                    if (isHasChange) Refresh();
                    return;
                }

                //计算为了得到正确的 序号 的 客户端表格的索引
                int cCol = FunctionHelper.FirstVisibleCellIndex(firstColumnIndex, lastColumnIndex, frozenColumnCount);
                int firstIndex = hoverColIndex - firstColumnIndex;
                // The cell index uses the same mapping as DrawRows and OnMouseDown, and a negative
                // result stops here.
                int cellIndex = cCol + firstIndex + 1;

                //代码中会出现-1
                if (cellIndex < 0) return;
                EllaDex ecell = rowList[hoverRowIndex].CellList[cellIndex];
                // The tooltip shows the full value of an ellipsized cell, else its error text,
                // else it hides.
                if (ecell.IsShowEllipsis)
                {
                    toolTip.SetToolTip(ParentControl, ecell.CellValue);
                    toolTip.Active = true;
                }
                else if (ecell.IsShowErrorInfo && !String.IsNullOrEmpty(ecell.ErrorInfo))
                {
                    toolTip.SetToolTip(ParentControl, ecell.ErrorInfo);
                    toolTip.Active = true;
                }
                else
                {
                    if (toolTip.Active == true) toolTip.Active = false;
                }

                #region 序号
                bool flag = false;
                CyviRa hoverColumn = columnList[hoverColIndex];

                if (hoverColumn.IsHasSequence)
                {
                    // Sequence cells under the frozen area are ignored. Otherwise the hand cursor
                    // appears only over ArrawRect.
                    if (ecell.TextRect.Left + 4 < columnList[frozenColumnCount - 1].HeaderRect.Right) return;
                    flag = ecell.ArrawRect.Contains(location);
                }
                else
                {
                    if (seqCell != null)
                    {
                        isHasChange = true;
                        seqCell.IsHasSequence = false;
                    }
                }
                // Moving to another cell clears the old cell's hover flags.
                if (ecell != seqCell)
                {
                    if (seqCell != null)
                    {
                        isHasChange = true;
                        seqCell.IsMouseHoverEdit = false;
                        seqCell.IsMouseHoveDelte = false;
                        seqCell.IsShowSequence = false;
                    }
                }
                // SeqCellBottomRefresh fires when the old cell straddled the chart bottom.
                if (seqCell != null)
                {
                    if (seqCell.TextRect.Bottom > Bottom && seqCell.TextRect.Top < Bottom && SeqCellBottomRefresh != null)
                        SeqCellBottomRefresh();
                }
                // The hovered cell becomes seqCell, which DrawForeground overlays.
                seqCell = ecell;
                switch (hoverColumn.ColumnType)
                {
                    case ColumnMode.CheckBoxColumn:
                        seqCell.IsMouseHover =true;
                        flag = true;
                        break;
                    case ColumnMode.ButtonColumn:
                        // Button hover is off for custom and calculated indicator columns.
                        seqCell.IsMouseHoverEdit = !hoverColumn.IsCalculateIndicator && !hoverColumn.IsCustomerIndicator && seqCell.TextRect.Contains(location);
                        break;
                    case ColumnMode.MoreButtonColumn:
                        if (seqCell.TextRect.Contains(location))
                        {
                            flag = true;
                            // More-button cells split at half the width minus 4 px: the left part
                            // hovers edit and the right part hovers delete.
                            if (location.X < seqCell.TextRect.Left + seqCell.TextRect.Width / 2-4)
                            {
                                seqCell.IsMouseHoverEdit = true;
                                seqCell.IsMouseHoveDelte = false;
                            }
                            else
                            {
                                seqCell.IsMouseHoverEdit = false;
                                seqCell.IsMouseHoveDelte = true;
                            }
                        }
                        break;
                    // Tree cells show a hand over the arrow or port area. Block port and
                    // custom-image cells get edit hover.
                    case ColumnMode.TreeColumn:
                        if (seqCell.ArrawRect.Contains(location) || seqCell.PortRect.Contains(location))
                        {
                            flag = true;
                        }
                        if (hoverColumn.IsHasBlockPort)
                        {
                            seqCell.IsMouseHoverEdit = seqCell.TextRect.Contains(location);
                        }
                        if (ecell.IsHasCustomerImage)
                        {
                            ecell.IsMouseHoverEdit = true ;
                        }
                        break;
                }
                // Sequence columns always show the hover image. InvalidateForeground redraws the
                // overlay, and the cursor becomes a hand when flag is set.
                seqCell.IsHasSequence = columnList[hoverColIndex].IsHasSequence;
                if (seqCell.IsHasSequence) seqCell.IsMouseHoverEdit = true;
                if (isHasChange)
                {
                    Refresh();
                }
                InvalidateForeground(this);
                ParentControl.Cursor = flag ? Cursors.Hand : Cursors.Default;
                #endregion
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        /// <summary>
        /// 鼠标离开表格区域
        /// </summary>
        /// <param name="e">消息</param>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                // Row hover is cleared. The press state survives only during a row drag, so a drop
                // outside the table is still reported on release.
                mouseOnRowIndexStatus = -1;
                if (!isMovingRow) isMouseDown = false;
                if (IsHasMengCeng) return;
                base.OnMouseLeave(e);
                // The hovered cell and tooltip are cleared, and every drag mode except row drag
                // stops.
                if (seqCell != null)
                {
                    seqCell.IsMouseClickEdit = false;
                    seqCell.IsMouseClickDelete = false;
                    seqCell.IsMouseHoveDelte = false;
                    seqCell.IsMouseHoverEdit = false;
                    seqCell.IsShowSequence = false;
                    seqCell = null;
                }
                toolTip.Active = false;
                isMovingColHeader = false;
                isModifyColWidth = false;
                isModifyColHeight = false;
                // MouseLeave resets the column hover and menu state.
                MouseLeave();
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 鼠标滚动
        /// </summary>
        /// <param name="sender">发送消息的对象</param>
        /// <param name="e">消息堆</param>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            // The base handler runs first, and its result is returned.
            bool returnValue = base.OnMouseWheel(sender, e);
            try
            {
                // Without rows, or under the guide layer, the wheel is ignored.
                if (RowCount == 0 || rowList.Count == 0)  return returnValue;
                if (IsHasMengCeng) return returnValue;
                if (TableMouseWheel != null)
                    TableMouseWheel(sender, e);
                // Wheel up moves the thumb up by WheelStep rows, wheel down moves it down, clamped
                // to 0..MaxPos; position 10 with step 3 goes to 7 or 13.
                int pos = e.Delta > 0
                              ? vScrollBar.Position - vScrollBar.WheelStep
                              : vScrollBar.Position + vScrollBar.WheelStep;
                if (pos < 0) pos = 0;
                if (pos >= vScrollBar.MaxPos) pos = vScrollBar.MaxPos;
                // The offset follows the position in pixels, and the window is recomputed as a
                // scroll.
                vsMovingWitdh = pos * property.RowHeight;
                vScrollBar.SetPostion(pos);
                SetVisibleRowIndex(true);
                // The hovered cell is dropped because its row moved, and SeqCellBottomRefresh
                // fires if it straddled the bottom.
                if (seqCell != null)
                {
                    bool flag = seqCell.TextRect.Bottom > Bottom && seqCell.TextRect.Top < Bottom;
                    seqCell.IsShowSequence = false;
                    seqCell.IsMouseHoverEdit = false;
                    seqCell.IsMouseHoveDelte = false;
                    seqCell = null;
                    if (flag &&SeqCellBottomRefresh != null) SeqCellBottomRefresh();
                    
                }
                Refresh();

            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return returnValue;
        }
        /// <summary>
        /// 尺寸改变
        /// </summary>
        /// <param name="e">事件对象</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            try
            {
                base.OnSizeChanged(e);
                // Horizontal first: it uses the vertical visibility from the previous pass, and
                // SetVSrollBar then uses the new horizontal visibility.
                SetHScrollBar();
                SetVSrollBar();
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 事件

        /// <summary>
        /// code is the row's code, and clickImageIndex is the image pressed in its tree cell.
        /// </summary>
        public delegate void CellImageClickHandler(string code, int clickImageIndex);
        /// <summary>
        /// isCell is false for the header checkbox, which passes an empty id.
        /// </summary>
        public delegate void CheckBoxColumnCheckedChangeHandler(bool isCell, bool isChecked, string id);
        /// <summary>
        /// Both indexes are CodeList positions. DropMovingRow adds one to the target when moving
        /// down.
        /// </summary>
        public delegate void DropRowSwapHandler(int rowIndex, int swapRowIndex);
        /// <summary>
        /// colIndex is a columnList index, and colWidth is the width after the 60 px floor.
        /// </summary>
        public delegate void EditColumnWidthHandler(int colIndex, int colWidth);
        /// <summary>
        /// Raised by FillRows with the row pool, the row window (end exclusive), the frozen and
        /// visible column ranges, this chart's id, and whether scrolling caused the change.
        /// </summary>
        public delegate void FillDataChangedHandler(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex,
            int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar);
        public delegate void GuideMouseDownHandler(Point location);
        public delegate void HScrollBarPositionChangedHandler(int pos);
        /// <summary>
        /// Page, total and position are in pixels.
        /// </summary>
        public delegate void HScrollBarStatusChangedHandler(int pageSize, int total, int pos);
        public delegate void ImageClickHandler(string id);
        /// <summary>
        /// Raised by DrawRows and DrawCell when the first selected code changes, with empty strings
        /// when the selection empties.
        /// </summary>
        public delegate void SelectRowChangeHandler(string id, string secCodeName);
        public delegate void SeqCellBottomRefreshHandler();
        public delegate void SequenceTriggerHandler(int colNo, string code);
        /// <summary>
        /// Positions are counted from 1 among the scrollable columns.
        /// </summary>
        public delegate void SwapColumnHandler(int startColIndex, int endColIndex);
        public delegate bool TableKeyDownHandler(object sender, KeyEventArgs e);
        public delegate void TableMouseDoubleClickHandler(object sender, MouseEventArgs e);
        public delegate void TableMouseDownHandler(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce);
        /// <summary>
        /// isSwap is true when the press became a drag or changed the layout.
        /// </summary>
        public delegate void TableMouseUpHandler(MouseEventArgs e, int colIndex, int rowIndex, bool isSwap);
        public delegate void TableSelectRowChangeHandler();
        /// <summary>
        /// Handlers return true when the tree changed, and the table then recomputes its bar and
        /// window.
        /// </summary>
        public delegate bool TreeNodeClickHandler(bool isTriggerHistory, bool isTriggerNodeStatus, string nodeId, bool isClickCheckBox);
        public delegate bool TreeNodeExpandCheckedStatusClickHandler(bool isArrowClick, string nodeId, bool isClickCheckBox);
        public delegate void VscrollBarSizeChangedHandler(int width);

        /// <summary>
        /// 蒙层事件（删除后需置空）
        /// </summary>
        public event GuideMouseDownHandler GuideMouseDown;
        /// <summary>
        /// 填充完成
        /// </summary>
        public event FillDataChangedHandler FillDataChanged;
        /// <summary>
        /// 被点击的单元格范围发生改变
        /// </summary>
        public event TableMouseDownHandler TableMouseDown;
        /// <summary>
        /// 表格中发生双击事件
        /// </summary>
        public event TableMouseDoubleClickHandler TableMouseDoubleClick;
        /// <summary>
        /// 当选择了列表下CheckBoxColumn中的选中列
        /// </summary>
        public event CheckBoxColumnCheckedChangeHandler CheckBoxColumnCheckedChange;
        /// <summary>
        /// 横向滚动条状态改变
        /// </summary>
        public event HScrollBarStatusChangedHandler HScrollBarStatusChanged;
        /// <summary>
        /// 树型节点被点击
        /// </summary>
        public event TreeNodeClickHandler TreeNodeClick;
        /// <summary>
        /// 树型节点被点击
        /// </summary>
        public event TreeNodeExpandCheckedStatusClickHandler TreeNodeExpandCheckedStatusClick;

        /// <summary>
        /// 序号触发
        /// </summary>
        public event SequenceTriggerHandler SequenceTrigger;
        /// <summary>
        /// 编辑列宽度
        /// </summary>
        public event EditColumnWidthHandler EditColumnWidth;
        /// <summary>
        /// 列交换事件
        /// </summary>
        public event SwapColumnHandler SwapColumnEvent;
        /// <summary>
        /// 横向滚动条位置改变
        /// </summary>
        public event HScrollBarPositionChangedHandler HScrollBarPositionChanged;
        /// <summary>
        /// 纵向滚动条位置改变
        /// </summary>
        public event HScrollBarPositionChangedHandler VScrollBarPositionChanged;

        /// <summary>
        /// 表格中鼠标弹起
        /// </summary>
        public event TableMouseUpHandler TableMouseUp;
        /// <summary>
        /// 表格中发生快捷键事件
        /// </summary>
        public event TableKeyDownHandler TableKeyDown;
        /// <summary>
        /// 拖拽交换行
        /// </summary>
        public event DropRowSwapHandler DropRowSwap;
        /// <summary>
        /// 鼠标滚轮
        /// </summary>
        public event EventHandler TableMouseWheel;

        /// <summary>
        /// Raised on every full SetVSrollBar pass with the bar width, 0 when the bar is collapsed.
        /// </summary>
        public event VscrollBarSizeChangedHandler VscrollBarSizeChanged;

        /// <summary>
        /// 当表格中的图片被点击时触发
        /// </summary>
        public event ImageClickHandler ImageClick;


        /// <summary>
        /// 选中的证券发生改变
        /// </summary>
        public event SelectRowChangeHandler SelectRowChange;

        ///<summary>
        ///表格中的选中行发生改变时
        ///</summary>
        public event TableSelectRowChangeHandler TableSelectRowChange;

        /// <summary>
        /// 单元格中的图片被点击时
        /// </summary>
        public event CellImageClickHandler CellImageClick;

        /// <summary>
        /// Raised when the previously hovered cell straddled the chart bottom, on hover change or
        /// wheel scroll.
        /// </summary>
        public event SeqCellBottomRefreshHandler SeqCellBottomRefresh;
        #endregion
        #region 释放
        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            // The parameter-manager subscription is removed first, so the shared manager stops
            // referencing this table.
            try
            {
                //卸载参数变化事件
                ParameterManagerNew.Intance.ParamFrmClosed -= new ParameterManagerNew.ParamFrmClosedHanlder(Intance_ParamFrmClosed);
                base.Dispose();
                // Event fields are cleared after the base disposal.
                CellImageClick = null;
                FillDataChanged = null;
                TableMouseDown = null;
                TableMouseDoubleClick = null;
                CheckBoxColumnCheckedChange = null;
                HScrollBarStatusChanged = null;
                SequenceTrigger = null;
                TreeNodeClick = null;
                GuideMouseDown = null;
                DropRowSwap = null;
                TableMouseWheel = null;
                HScrollBarPositionChanged = null;
                VScrollBarPositionChanged = null;
                VscrollBarSizeChanged = null;
                EditColumnWidth = null;
                SwapColumnEvent = null;
                TableMouseUp = null;
                TableKeyDown = null;
                cyviRa = null;
                hScrollBar = null;
                vScrollBar = null;
                ImageClick = null;
                SelectRowChange = null;
                TableSelectRowChange = null;
                TreeNodeExpandCheckedStatusClick = null;
                SeqCellBottomRefresh = null;
                // String lists are cleared and trimmed in place.
                StringDispose(nodeIdList);
                StringDispose(selectedCodeList);
                StringDispose(CheckedCodeList);
                StringDispose(_codeList);
                StringDispose(nodeIdList);
                StringDispose(historyCodeList);

                if (NodeList != null)
                {
                    NodeList.Clear();
                    NodeList.TrimExcess();
                    NodeList = null;
                }
                if (toolTip != null)
                {
                    toolTip.Dispose(); toolTip = null;
                }
                if (rowList != null)
                {
                    rowList.Clear();
                    rowList.TrimExcess();
                    rowList = null;
                }
                if (columnList != null)
                {
                    columnList.Clear();
                    columnList.TrimExcess();
                    columnList = null;
                }
                codeColNoSeqDict = null;
                colNoCodeSeqDcit = null;
                // Style and property are disposed and then released, together with the remaining
                // references.
                if (style != null)
                {
                    style.Dispose();
                    style = null;
                }
                if (property != null)
                {
                    property.Dispose();
                    property = null;
                }
                seqCell = null;
                ParentControl = null;
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 清空列表中的内容
        /// </summary>
        /// <param name="strList">要清空的列表</param>
        private void StringDispose(List<string> strList)
        {
            // Empties and trims the list in place; a null list is ignored.
            if (strList == null) return;
            strList.Clear();
            strList.TrimExcess();
            strList = null;
        }
        #endregion

    }
}
