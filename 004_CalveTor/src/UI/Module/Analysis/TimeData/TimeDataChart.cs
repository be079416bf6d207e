/*
 * Shows the time-series view of a browser table: a grid of dated values for the cells the user
 * picked, a statistics strip under it, and an EmChart plot with a checkbox list that chooses up to
 * six series to draw. CompareDataTriggerNew records the chosen row codes and source columns in
 * codeColNoSeqDict, colNoCodeSeqDcit and seqColList, adds grid columns and list items, and
 * RequestSequenceData sends a quote or finance series request through ConnectManager.
 * BrowserTableContainer_DataPacketReceived accepts only replies whose MsgId this instance issued,
 * keeps the packet in seriesDataPacket, and rebuilds the chart DataTable, the grid and the
 * statistics from it. The comparison mode decides whether columns, list items and chart fields are
 * keyed by indicator id or by security code. Same and Huan tags add growth-rate columns beside
 * each value column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

using System.Drawing;
using CalveTor.Data.DataCore;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using EmChart.ChartControl;
using CalveTor.UI.Controls.BC;
using CalveTor.Data.DataPacket;
using CalveTor.UI.Module.Analysis.Table;
using static CalveTor.Data.Define.CommonEnumerators;
using CalveTor.Global;

using CalveTor.Data.Define;
using CalveTor.Data.ConnectManager;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.BlockBrowser;

using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Analysis.Statistics;
using CalveTor.UI.Module.IndexMgr;
using System.Diagnostics;

namespace CalveTor.UI.Module.Analysis.TimeData
{
    /// <summary>
    /// Every drawn part except the plot is a child chart added to Charts in IniAll. The plot is a
    /// real WinForms control inside ParentControl.Controls, so its size, position and visibility
    /// are set separately, through ParentControl.Invoke and VisibleChanged.
    /// </summary>
    public class TimeDataChart : ChartBase
    {
        /// <summary>
        /// CompareDataTriggerNew picks MarketSequence when the source column's IsTemporalSeq is 1
        /// and FinanceSequence otherwise. The choice decides the packet type requested, which
        /// parameter dictionary is sent, the default series type (Line for market, Bar for finance)
        /// and whether Same/Huan growth lists can be read from the packet.
        /// </summary>
        public enum SequenceType
        {
            MarketSequence,
            FinanceSequence
        }
        public enum FinaceDateType
        {
            Base = 0,
            Huan = 1,
            Same = 2
        }
        /// <summary>
        /// Vertical divider between the grid and the plot in side-by-side layout. SetClient gives
        /// it zero width in up-down layout, and OnMouseMove drags it to change leftWidth.
        /// </summary>
        VSplit vSplit;
        /// <summary>
        /// Thin strip above the title. SetClient gives it height GetDPIValue(5), or 0 when
        /// maximized; ModifySize and CancelModifySize drag it for the owner.
        /// </summary>
        HSplit hSplit = null;
        DropContextMenu rightMenu;
        /// <summary>
        /// Checkbox list to the right of the plot. Each item decides whether one grid column is
        /// drawn; it shares the itemList instance.
        /// </summary>
        ListControlChart listControlChart;
        /// <summary>
        /// Created on the UI thread by IniEmChart, and null before that. Most layout and drawing
        /// code dereferences it, so IniAll must have finished first.
        /// </summary>
        EmChart.ChartControl.EmChart emChart = null;
        TimeDataTitle timeDataTitle = null;
        /// <summary>
        /// Chart source table. Column 0 "dateTime" holds the formatted date. Every other column is
        /// named by an indicator id (comparison by indicator) or a security code (comparison by
        /// stock), optionally with a "_same" or "_huan" suffix, and GetEmchartDataByColumn parses
        /// that name back to fetch values.
        /// </summary>
        DataTable dataTable = new DataTable();
        /// <summary>
        /// Divider between the statistics strip and the plot in up-down layout. OnMouseMove drags
        /// it to change tableHeight; it gets zero height side-by-side.
        /// </summary>
        HSplit hsplit1 = null;
        /// <summary>
        /// Both dictionaries are supplied by the caller of CompareDataTriggerNew and stored by
        /// reference, so later edits here also change the caller's copies. Comparison by indicator
        /// and no comparison use this map (one row code to several source column numbers).
        /// </summary>
        Dictionary<string, List<int>> codeColNoSeqDict;//根据证券代码获取所选择的栏目编号
        /// <summary>
        /// Comparison by stock uses this map (one source column number to several row codes). Both
        /// maps stay null until CompareDataTriggerNew or RequestSequenceData creates or assigns
        /// them.
        /// </summary>
        Dictionary<int, List<string>> colNoCodeSeqDcit;//根据栏目编号获取所选择的证券代码

        /// <summary>
        /// Width of the grid area in side-by-side layout. GetLeftWidth clamps it between the
        /// minimum grid width and the view width.
        /// </summary>
        int leftWidth = 0;
        /// <summary>
        /// Plot height in up-down layout, worked out in SetClient. It never drops below
        /// emchartMinHeight there.
        /// </summary>
        int emchartHeight = 0;
        /// <summary>
        /// Grid plus statistics height. SetClient overwrites it whenever isFirst is set or it is 0,
        /// so this start value only lasts until the first layout.
        /// </summary>
        int tableHeight = 148;
        /// <summary>
        /// emchart区域最小高度
        /// </summary>
        int emchartMinHeight = UI.Base.DPIHelper.Instance.GetDPIValue(50);
        /// <summary>
        /// 右侧指标选择最小宽度
        /// </summary>
        int listBoxWidth = DPIHelper.Instance.GetDPIValue(200);
        /// <summary>
        /// 判断是否是第一次Size时给tableHeight赋值，方便移动分割线
        /// </summary>
        bool isFirst = true;
        /// <summary>
        /// The same list instance is assigned to listControlChart.ItemList. An item's Name is an
        /// indicator id string or a security code, and its Tag is "value", "same" or "huan"; the
        /// same pair builds the chart field name.
        /// </summary>
        List<Item> itemList = new List<Item>();//指标列表源数据
        /// <summary>
        /// MsgIds of market series requests sent by this view. Replies with other ids are ignored,
        /// and an id is removed only when its reply succeeds.
        /// </summary>
        List<int> _quoteSeriesIdList = new List<int>();//行情数据请求ID列表
        /// <summary>
        /// Same filter for finance series requests.
        /// </summary>
        List<int> _finaceSeriesIdList = new List<int>();//财务数据请求ID列表
        /// <summary>
        /// 序列类型
        /// </summary>
        SequenceType sequenceType = SequenceType.MarketSequence;
        /// <summary>
        /// Finance parameters that the title's "ok" button stores. They are sent unchanged with
        /// every finance request.
        /// </summary>
        Dictionary<string, object> sequenceDict = new Dictionary<string, object>();
        /// <summary>
        /// Market parameters from the title. While empty, RequestSequenceData fills them from the
        /// title defaults before the first market request.
        /// </summary>
        Dictionary<string, object> markedDict = new Dictionary<string, object>();
        /// <summary>
        /// Tag values for growth-rate columns. They are also the suffix of their chart field names,
        /// such as "1001_same".
        /// </summary>
        const string Same = "same";
        const string Huan = "huan";
        /// <summary>
        /// Last packet shown, either received or re-sorted. It stays null until the first reply;
        /// FillData, GetCopyData and FillDataTableColumn return early while it is null.
        /// </summary>
        SeriesDataPacket seriesDataPacket = null;
        /// <summary>
        /// Set from the clicked column's IsAsc in tableChart_SequenceSortEvent, which flips IsAsc
        /// afterwards, so the next click on that column reverses the order.
        /// </summary>
        SortMode sequenceSortMode = SortMode.Desc;
        /// <summary>
        /// Source columns of the outer table whose indicators are being charted. It is kept in step
        /// with seqColDict; RequestSequenceData takes its indicator ids from here.
        /// </summary>
        private List<CyviRa> seqColList = new List<CyviRa>();//序列列
        /// <summary>
        /// Keyed by CyviRa.ColumnNumber of the source column, not by its position in the table.
        /// </summary>
        private Dictionary<int, CyviRa> seqColDict = new Dictionary<int, CyviRa>();//按栏目编号属性
        /// <summary>
        /// Toolbar above the checkbox list with restore, line, bar and xy buttons;
        /// chartBarManage_ButtonClick handles them.
        /// </summary>
        ChartBarManage chartBarManage;
        /// <summary>
        /// Starts at None and is changed only by timeDataTitle_DataCompareClick. The constructor
        /// forces Indicator for LocalDebt.
        /// </summary>
        TimeDataTitle.DataCompareType seqDataCompareType = TimeDataTitle.DataCompareType.None;//同比、环比等数据类型的比较方式，个股、指标、行业
        public event ButtonClickHandler ButtonClick;
        public delegate void ButtonClickHandler(string id);
        public event WindownSizeChangedHandler WindownSizeChanged;
        public event ChartArrangePositionHandler ChartArrangePosition;
        public event StatiscalSelectItemChangedHandler StatiscalSelectItemChanged;
        /// <summary>
        /// One SeriesInfo per plotted dataTable column. FiledName matches the column name, and
        /// Index is a colour slot taken from leftColorIndexList.
        /// </summary>
        private List<SeriesInfo> seriesInfoList = new List<SeriesInfo>();//时序数据曲图数据源
        /// <summary>
        /// Browser kind given to the constructor. It selects id formats, title text, date format
        /// and which lookup dictionaries of TableContainer are used.
        /// </summary>
        BrowserType browserMode;
        public delegate void WindownSizeChangedHandler();
        public delegate void ChartArrangePositionHandler(bool isUpdown);
        public delegate void StatiscalSelectItemChangedHandler();
        private delegate void DrawSequenceChartDelegate();
        /// <summary>
        /// Free colour slots. Callers sort the list and take the smallest. Delete methods give a
        /// slot back, and Clear restores all six, so at most six series can hold a slot at once.
        /// </summary>
        List<int> leftColorIndexList = new List<int> { 0, 1, 2, 3, 4, 5 };//剩余颜色坐标
        /// <summary>
        /// Empty after restore, otherwise "line", "bar" or "xy". CreateSequenceLine forces new
        /// series to Line or Bar while "line" or "bar" is set.
        /// </summary>
        string barManageType = "";
        /// <summary>
        /// Set by GetAllData during export when DataCore rules out an indicator/code pair.
        /// timeDataTitle_ExportExcelClick clears it before each export and shows a notice
        /// afterwards if it was set.
        /// </summary>
        bool isForbidIndAndCode = false;
        /// <summary>
        /// Last maximize state reported by the title. timeDataTitle_ChartArrangePosition uses it to
        /// decide whether to lay out locally.
        /// </summary>
        bool isMaxWindow;
        /// <summary>
        /// Inner grid of this view. Column 0 is the date, column 1 is a hidden zero-width "bz"
        /// column, and data columns start at index 2.
        /// </summary>
        TableNew.TableChart tableChart;
        /// <summary>
        /// Visible rows handed over by FillDataChanged. rowList[k] shows date index firstRowIndex +
        /// k.
        /// </summary>
        List<GarmeRia> rowList;//数据区行集合
        /// <summary>
        /// Visible column window and row window from the last FillDataChanged; FillData writes only
        /// inside them.
        /// </summary>
        int firstColIndex = 0;
        int lastColIndex = 0;
        int firstRowIndex = 0;
        int lastRowIndex = 0;
        /// <summary>
        /// Column whose header was last clicked for sorting. Every received packet clears its sort
        /// mark.
        /// </summary>
        CyviRa sortCol = null;//排序列

        /// <summary>
        /// Statistics grid under the data grid. Its columns mirror the data grid's columns by
        /// position; it is null until IniDataStaitcal runs at the end of IniAll.
        /// </summary>
        Staistics dataStaisticsChart = null;//统计表

        /// <summary>
        /// 重置Emchart容器大小
        /// </summary>
        public void SetEmChartClient()
        {
            // While a comparison mode is active, the checkbox list takes listBoxWidth on the
            // right, so the plot is made narrower by that amount.
            bool isHasSequence = this.seqDataCompareType != TimeDataTitle.DataCompareType.None;
            // Up-down layout puts the plot under hsplit1 across the grid width. Side-by-side puts
            // it right of vSplit, as tall as the grid plus the statistics strip.
            if (timeDataTitle.IsUpdown)
            {
                emChart.Chart.Location = new Point(tableChart.Left + DPIHelper.Instance.GetDPIValue(1), hsplit1.Bottom + DPIHelper.Instance.GetDPIValue(1));
                emChart.Chart.Size = new Size(isHasSequence ? tableChart.Width - listBoxWidth - DPIHelper.Instance.GetDPIValue(2) : tableChart.Width - DPIHelper.Instance.GetDPIValue(2)
                    , this.Height <= 0 ? 0 : emchartHeight);

            }
            else
            {
                // Space from the divider to the right edge, less a GetDPIValue(7) margin for the
                // border drawn in DrawBackground.
                int emWidth = Right - this.vSplit.Right - DPIHelper.Instance.GetDPIValue(7);
                emChart.Chart.Location = new Point(vSplit.Right + DPIHelper.Instance.GetDPIValue(1), tableChart.Top + DPIHelper.Instance.GetDPIValue(1));
                emChart.Chart.Size = new Size(isHasSequence ? emWidth - listBoxWidth : emWidth
                    ,this.Height <= 0?0: tableChart.Height - DPIHelper.Instance.GetDPIValue(1) + dataStaisticsChart.Height);
            }
            // Drops the delegate that SetClient stored to marshal this call onto the UI thread.
            emChartClient = null;
        }
        /// <summary>
        /// Runs on the UI thread through Close's Invoke and shrinks the plot control to nothing.
        /// </summary>
        private void SetEmChartForClose()
        {
            emChart.Chart.Size = new Size(0,0);
            emChartForClose = null;
        }

        /// <summary>
        /// Subscribes to the ConnectManager singleton, which then holds a reference to this view
        /// until Dispose removes the handler.
        /// </summary>
        public TimeDataChart(Control pControl, BrowserType browserType)
        {
            this.browserMode = browserType;
            this.ParentControl = pControl;
            if (this.browserMode == BrowserType.LocalDebt)
                seqDataCompareType = TimeDataTitle.DataCompareType.Indicator;//地方债只支持指标比较，时序数据页面仅显示右侧指标名称
            // IniAll calls ParentControl.Invoke, so pControl must already have a window handle
            // when the view is built.
            IniAll();
            // Every packet from ConnectManager reaches the handler; it filters by request type and
            // its own MsgIds.
            ConnectManager.CreateInstance().DataPacketReceived += new EventHandler<DataPacketEventArgs>(BrowserTableContainer_DataPacketReceived);
            // Keeps the plot control's visibility in step with this view.
            this.VisibleChanged += new EventHandler(TimeDataChart_VisibleChanged);
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        private void IniAll()
        {
            // Builds the child charts in drawing order: splitters, title, grid, context menu,
            // checkbox list, toolbar, then the plot on the UI thread and the statistics strip
            // last. Because the statistics strip is created last, AddColumn skips the statistics
            // mirror for the first grid column added in IniTable.
            hSplit = new HSplit() { BottomLine = true };
            this.hSplit.ParentControl = this.ParentControl;
            this.Charts.Add(this.hSplit);
            this.vSplit = new VSplit() { ParentControl = this.ParentControl };
            this.Charts.Add(this.vSplit);
            this.hsplit1 = new HSplit() { BottomLine = true, ParentControl = ParentControl };
            this.Charts.Add(this.hsplit1);
            // dateTime is the plot's X field (see IniEmChart). baseData is a placeholder that
            // Reset and Clear remove along with every other column after index 0.
            this.dataTable.Columns.Add("dateTime", typeof(string));
            this.dataTable.Columns.Add("baseData", typeof(double));
            timeDataTitle = new TimeDataTitle(ParentControl,browserMode);

            // The title forwards its button, export, layout, maximize, compare, growth-checkbox,
            // statistics and display events to the handlers below.
            this.timeDataTitle.ButtonClick += new TimeDataTitle.ButtonClickHandler(timeDataTitle_ButtonClick);
            this.timeDataTitle.ExportExcelClick += new TimeDataTitle.ExportExcelHandler(timeDataTitle_ExportExcelClick);
            this.timeDataTitle.ChartArrangePosition += new TimeDataTitle.ButtonClickChangedHandler(timeDataTitle_ChartArrangePosition);
            this.timeDataTitle.MaxRestoreClick += new TimeDataTitle.ButtonClickChangedHandler(timeDataTitle_MaxRestoreClick);
            this.timeDataTitle.DataCompareClick += new TimeDataTitle.DataCompareClickHandler(timeDataTitle_DataCompareClick);
            timeDataTitle.CheckedChanged += new TimeDataTitle.CheckedChangedHandler(timeDataTitle_CheckedChanged);
            timeDataTitle.StatiscalSelectItem += new TimeDataTitle.StatiscalSelectItemHandler(TimeDataTitle_StatiscalSelectItem);
            timeDataTitle.ShowValueChanged += new TimeDataTitle.ShowValueChangedHandler(TimeDataTitle_ShowValueChanged);
            this.Charts.Add(this.timeDataTitle);
            IniTable();
            IniContextMenu();
            IniListBox();
            chartBarManage = new ChartBarManage(ParentControl);
            chartBarManage.ButtonClick += new ChartBarManage.ButtonClickHnader(chartBarManage_ButtonClick);
            chartBarManage.IsDrawTopLine = false;
            chartBarManage.IsDrawRightLine = false;
            Charts.Add(chartBarManage);
            // EmChart owns a WinForms control, so it is created through Invoke on the thread that
            // owns ParentControl.
            DrawSequenceChartDelegate DelegateEmch = new DrawSequenceChartDelegate(IniEmChart);
            this.ParentControl.Invoke(DelegateEmch);
            IniDataStaitcal();
        }

        /// <summary>
        /// 初始化控件右侧表格
        /// </summary>
        private void IniTable()
        {
            // Sets up the inner grid and its three fixed columns. It also wires the grid events
            // that keep FillData, sorting, copying and the statistics strip in step.
            tableChart = new TableNew.TableChart(ParentControl);
            tableChart.Property.IsDistinguishOddRow = true;
            tableChart.Property.IsAllowSelectedColumn = true;
            tableChart.Property.IsDrawCellBorder = true;
            tableChart.Property.IsDrawBoder = true;
            tableChart.Property.IsHasFrozenLine = true;
            tableChart.Property.IsMultiSelectRows = true;
            tableChart.Property.IsHideParamter = true;
            tableChart.Property.IsAllowDropColumn = false;
            tableChart.Property.IsAllowEditColumnWidth = true;
            tableChart.Property.IsAllowSelectedRow = true;
            tableChart.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);
            tableChart.Property.HeadMinHeight = DPIHelper.Instance.GetDPIValue(26);

            // Date column. IndicatorId -1 and the Tag "datetime" let the sort handler order rows
            // by date.
            CyviRa datetimeCol = tableChart.AddColumn("报告期", null, true, ColumnMode.TextColumn, false, -1, true);
            datetimeCol.Width =DPIHelper.Instance.GetDPIValue(90);
            datetimeCol.Tag = "datetime";
            datetimeCol.ShowParam = false;
            datetimeCol.IndicatorId = -1;
            // Hidden "bz" column, width 0, IndicatorId -2. FillData writes the date into it too,
            // so cell 1 always has a value. Loops that read data start at index 2 to step over it.
            CyviRa bzCol = tableChart.AddColumn("0", null, true, ColumnMode.TextColumn, false, -1, true);
            bzCol.Width = 0;
            bzCol.Tag = "bz";
            bzCol.ShowParam = false;
            bzCol.IndicatorId = -2;
            // Empty first value column at index 2. IndicatorName reads its header, and its empty
            // OutId makes the market loops in GetAllData, GetCopyData and FillData skip it until
            // real data replaces it.
            AddColumn("", "", "value", false, 0, "");
            tableChart.FillDataChanged += new TableNew.TableChart.FillDataChangedHandler(TableChart_FillDataChanged);
            tableChart.TableMouseDown += new TableNew.TableChart.TableMouseDownHandler(TableChart_TableMouseDown);
            tableChart.TableMouseUp += new TableNew.TableChart.TableMouseUpHandler(tableChart_TableMouseUp);
            tableChart.TableKeyDown += new TableNew.TableChart.TableKeyDownHandler(TableChart_TableKeyDown);
            tableChart.HScrollBarStatusChanged += new TableNew.TableChart.HScrollBarStatusChangedHandler(TableChart_HScrollBarStatusChanged);
            tableChart.HScrollBarPositionChanged += new TableNew.TableChart.HScrollBarPositionChangedHandler(TableChart_HScrollBarPositionChanged);
            tableChart.EditColumnWidth += new TableNew.TableChart.EditColumnWidthHandler(TableChart_EditColumnWidth);
            Charts.Add(tableChart);
        }
        /// <summary>
        /// 初始化图表
        /// </summary>
        private void IniEmChart()
        {
            // Creates the plot hidden, with a time X axis bound to dataTable's "dateTime" column.
            // The control is added to ParentControl, not to Charts.
            emChart = new EmChart.ChartControl.EmChart();
            emChart.Chart.Visible = false;
            emChart.LegendPos = EmChart.LegendPos.Title_right;
            emChart.XAxisType = EmChart.AxisType.TimeAxis;
            emChart.ShowY2ZeroLine = false;
            emChart.DataTable = dataTable;
            emChart.XAxisFiledName = "dateTime";
            emChart.SetAllParamsFontColor(ColorThemeManager.CurrentColorTheme.Color_73_73_73);
            ParentControl.Controls.Add(emChart.Chart);
        }
        /// <summary>
        /// 初始化右键
        /// </summary>
        private void IniContextMenu()
        {
            // One-entry context menu. Its height is the item count times the item height plus 3,
            // and choosing any entry exports the data.
            List<Item> itemList = new List<Item>();
            Item common = new Item() { ItemText = "导出EXCEL", Name = "excel", Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text };
            itemList.Add(common);

            rightMenu = new DropContextMenu();
            rightMenu.IsDrawTopLine = true;
            rightMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            int menuHeight = itemList.Count * itemList[0].ItemHeight + 3;
            rightMenu.Size = new Size(DPIHelper.Instance.GetDPIValue(98), menuHeight);
            rightMenu.ItemList = itemList;
            rightMenu.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(rightMenu_SelectedItemChanged);
        }

        /// <summary>
        /// 初始化指标选择列表
        /// </summary>
        private void IniListBox()
        {
            // Checkbox list without top, bottom or right border; its CheckedChanged event plots or
            // removes series.
            listControlChart = new ListControlChart(ParentControl);
            listControlChart.IsDrawBottomBorder =false;
            listControlChart.IsDrawTopBorder = false;
            listControlChart.IsDrawRightBorder = false;
            listControlChart.ListBoxsType = ListControlChart.ListBoxType.CheckBox;
            listControlChart.CheckedChanged += new ListControlChart.CheckedChangedHandler(listControlChart_CheckedChanged);
            Charts.Add(listControlChart);


        }

        /// <summary>
        /// 初始化统计表
        /// </summary>
        private void IniDataStaitcal()
        {
            // The statistics strip reports its own horizontal scrolling so the strip can be
            // brought back in line with the data grid, and Ctrl+C inside it copies the whole view.
            dataStaisticsChart = new Staistics(ParentControl, browserMode);
            Charts.Add(dataStaisticsChart);
            dataStaisticsChart.Tchart.HScrollBarPositionChanged += new TableNew.TableChart.HScrollBarPositionChangedHandler(Tchart_HScrollBarPositionChanged);
            dataStaisticsChart.CtrlCCopy += new Staistics.CtrlCHandler(DataStaisticsChart_CtrlCCopy);
        }

        /// <summary>
        /// Draws the 6-pixel grey frame under the title, the divider lines, and a 19-pixel note
        /// strip under the checkbox list. SetClient leaves GetDPIValue(21) below the list for that
        /// strip.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // A height of 0 still draws; only a negative height skips the frame.
            if (Height < 0)
                return;
            int y = timeDataTitle.Bottom;

            //左侧
            Rectangle leftBorder = new Rectangle(Left, y, 6, Height);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, leftBorder);
            //上
            leftBorder = new Rectangle(Left + 6, y, Width - 6, 6);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, leftBorder);
            //右
            leftBorder = new Rectangle(Right - 6, y + 6, 6, Height - 6);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, leftBorder);
            //下
            leftBorder = new Rectangle(Left + 6, Bottom - 6, Width - 12, 6);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, leftBorder);

            graphics.DrawLine(PenManager.Pen_171_171_171, tableChart.Left, y + 6, Right - 6, y + 6);
            graphics.DrawLine(PenManager.Pen_171_171_171, Left + 6, y + 6, Left + 6, Bottom - 6);


            Rectangle rt = new Rectangle(listControlChart.ClientRectangle.Left, listControlChart.ClientRectangle.Bottom + 1
                , listControlChart.ClientRectangle.Width, DPIHelper.Instance.GetDPIValue(19));


            graphics.FillRectangle(listControlChart.BackgroundBrush, rt);

            graphics.DrawLine(listControlChart.BorderPen, rt.Left, rt.Top, rt.Left, rt.Bottom);


            Rectangle srt = new Rectangle(rt.Left + 2, rt.Top + 2, rt.Width, rt.Height);
            graphics.DrawString("注：图上最多同时展示6个指标", FontHelper.GetCurrentFont(), listControlChart.FontBrush, srt, FontHelper.GetStringFormat(FontHelper.Anthor.Left));




            graphics.DrawLine(PenManager.Pen_171_171_171, Right - 6, y + 6, Right - 6, Bottom - 6);
            int x = tableChart.Right + 1;
            // In up-down layout there is no vertical divider, so a line is drawn down the left
            // edge from hsplit1 to the bottom border instead.
            if (timeDataTitle.IsUpdown)
            {
                x = tableChart.Left + 1;
                graphics.DrawLine(PenManager.Pen_171_171_171, hsplit1.Left, hsplit1.Bottom, hsplit1.Left, Bottom - 6);


            }

            graphics.DrawLine(PenManager.Pen_171_171_171, tableChart.Left, Bottom - 6, Right - 6, Bottom - 6);


        }
        /// <summary>
        /// Passes y to hSplit.DrapSplit, repaints, and returns what DrapSplit returned, so the
        /// owner can resize neighbouring views.
        /// </summary>
        public int ModifySize(int y)
        {
            int result = this.hSplit.DrapSplit(y);
            this.InvalidateRegion(this);
            return result ;
        }
        /// <summary>
        /// True while the owner is dragging the top strip.
        /// </summary>
        public bool IsSplitMouseDown
        {
            get
            {
                return hSplit.IsMouseDown;
            }
        }
        public void CancelModifySize(Point location)
        {
            hSplit.CancelDrapSplit();
        }
        /// <summary>
        /// Header of grid column 2, the first data column. Export file names are built from it
        /// after ':' is replaced.
        /// </summary>
        public string IndicatorName
        {
            get
            {
                return this.tableChart.ColumnList[2].Header;
            }
            set
            {
                tableChart.ColumnList[2].Header = value;
            }
        }
        /// <summary>
        /// Reads and writes the title's maximize state. SetClient uses it to move the title to the
        /// top and drop the top strip.
        /// </summary>
        public bool IsMax
        {
            get
            {
                return timeDataTitle.IsMax;
            }
            set
            {
                timeDataTitle.IsMax = value;
            }
        }
        /// <summary>
        /// True when the plot sits under the grid rather than beside it.
        /// </summary>
        public bool IsUpdown
        {
            get
            {
                return timeDataTitle.IsUpdown;
            }
        }
        /// <summary>
        /// Owner grid container. It provides the outer Table and the NodeDict, SelfDict and
        /// BlockDict lookups used to turn row keys into security codes; most data paths need it
        /// set.
        /// </summary>
        public BrowserTableContainer TableContainer
        {
            get;
            set;
        }
        /// <summary>
        /// The setter redraws through DrawChart only, which does not push the list into
        /// emChart.SeriesInfoList (DrawSequenceChart does). A null value is stored without a
        /// redraw.
        /// </summary>
        public List<EmChart.ChartControl.SeriesInfo> SeriesInfoList
        {
            get
            {
                return seriesInfoList;
            }
            set
            {
                seriesInfoList = value;
                if (value != null)
                    this.ParentControl.Invoke(new DrawSequenceChartDelegate(DrawChart));
            }
        }
        public BrowserType BrowserType
        {
            get;
            set;
        }
        /// <summary>
        /// Source columns keyed by their ColumnNumber; exposed so the owner can check which cells
        /// are charted.
        /// </summary>
        public Dictionary<int, CyviRa> SeqColDict
        {
            get
            {
                return seqColDict;
            }
        }
        /// <summary>
        /// 重置界面至初始状态
        /// </summary>
        public void Reset()
        {
            // Setting tableHeight to 0 makes the next SetClient work out the split again. The
            // outer table is refreshed first so its selection marks redraw.
            try
            {
                tableHeight = 0;

                GetTableChart().Refresh();
                seqColList.Clear();
                seqColDict.Clear();
                if (codeColNoSeqDict != null)
                    codeColNoSeqDict.Clear();
                if (colNoCodeSeqDcit != null)
                    colNoCodeSeqDcit.Clear();
                itemList.Clear();
                listControlChart.ItemList = itemList;
                dataTable.Rows.Clear();
                this.IsMax = false;
                // Removing at i and stepping back keeps i at 1, so every column after dateTime is
                // dropped, the placeholder included.
                if(dataTable.Columns.Count>1)
                {
                    for (int i = 1; i < dataTable.Columns.Count; i++)
                    {
                        dataTable.Columns.RemoveAt(i); 
                        i--;
                    }
                    // Statistics are recomputed only when columns were removed, and
                    // RefreshStaticalData returns early when no statistic is chosen.
                    RefreshStaticalData();
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Only side-by-side layout resets; in up-down layout the user's split from hsplit1 is
        /// kept.
        /// </summary>
        public void ResetHeight()
        {
            if (this.IsUpdown)
                return;
            isFirst = true;
        }
        /// <summary>
        /// Hides the plot by shrinking it to 0×0: once directly and once more on the UI thread
        /// through Invoke. An already zero-height plot returns at once.
        /// </summary>
        public void Close()
        {
            if (this.emChart == null)
                return;
            if (this.emChart.Chart.Size.Height == 0)
                return;
            this.emChart.Chart.Size = new Size(0, 0);
            if (this.ParentControl != null)
            {
                emChartForClose = new SetEmchartClient(this.SetEmChartForClose);
                this.ParentControl.Invoke(emChartForClose);
            }
        }
        /// <summary>
        /// Skips repainting while the view is collapsed to zero height.
        /// </summary>
        public void Refresh()
        {
            if (Height > 0)
                InvalidateRegion(this);
        }
        /// <summary>
        /// 刷新时序数据
        /// </summary>
        public void RefreshData()
        {
            // Writes the cached packet into the visible grid rows, then updates the statistics
            // strip only if at least one statistic is chosen.
            FillData();
            if (dataStaisticsChart != null && dataStaisticsChart.StatisticsDict != null && dataStaisticsChart.StatisticsDict.Count > 0)
                dataStaisticsChart.UpdateData();
        }

        /// <summary>
        /// 获取统计表高度
        /// </summary>
        /// <returns></returns>
        public int GetStaticalHeight()
        {
            // Extra height the owner must give when more than four statistics are chosen. For
            // example, six statistics with a RowHeight of 24 give (6 - 4) * 24 = 48; in up-down
            // layout emchartMinHeight + 26 is added so the plot keeps its minimum.
            if (this.dataStaisticsChart == null || this.dataStaisticsChart.StatisticsDict == null || this.dataStaisticsChart.StatisticsDict.Count <= 4)
                return 0;
            else
            {
                int height = (this.dataStaisticsChart.StatisticsDict.Count - 4) * this.tableChart.Property.RowHeight;
                if (this.IsUpdown)
                    height += emchartMinHeight + 26;
                return height;
            }
        }
        /// <summary>
        /// Returns the owner's outer table, not this view's own grid; refreshing it redraws the
        /// outer cells marked for charting.
        /// </summary>
        private TableNew.TableChart GetTableChart()
        {
            return TableContainer.Table;
        }

        /// <summary>
        /// 获取表格中数据
        /// </summary>
        /// <returns></returns>
        private DataTable ExportDataTable()
        {
            // Builds the export table with export checks on, so forbidden columns stay empty and
            // isForbidIndAndCode is raised. When statistics are chosen, dt and that flag are also
            // handed to the statistics strip's ExportExcel. Errors are logged, and whatever dt
            // holds is returned.
            DataTable dt = new DataTable();
            try
            {
                bool isHasStatical = this.dataStaisticsChart.StatisticsDict != null && this.dataStaisticsChart.StatisticsDict.Count > 0;
                dt = GetAllData(isHasStatical, true);
                if (isHasStatical)
                {
                    dataStaisticsChart.ExportExcel(dt,isForbidIndAndCode);
                }

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("时序数据导出：" + ex.StackTrace + ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// 获取所有时序数据
        /// </summary>
        /// <param name="isHasStatical">是否有统计项</param>
        private DataTable GetAllData(bool isHasStatical,bool isExport)
        {
            // Builds one row per date of seriesDataPacket and one double column per grid column
            // from index 2 (the hidden bz column has no counterpart). Values are rounded to wShu
            // places, and double.MaxValue becomes DBNull. Any exception is logged and the partly
            // filled table is returned.
            DataTable dt = new DataTable();
            try
            {
                DataTable staticalDt = dataStaisticsChart.StatistalTable;

                // The date column is typed string when statistics rows will be appended or for
                // LocalDebt's month dates, and DateTime otherwise.
                dt.Columns.Add(this.tableChart.ColumnList[0].Header, (isHasStatical || this.browserMode == BrowserType.LocalDebt) ? typeof(string) : typeof(DateTime));
                List<DateTime> dateTimeList = this.seriesDataPacket.DateList;
                for (int i = 0; i < dateTimeList.Count; i++)
                {
                    DataRow dr = dt.NewRow();
                    // LocalDebt dates are shown as year-month; all others as full dates, matching
                    // DateTimeToString.
                    dr[0] = browserMode == BrowserType.LocalDebt ? dateTimeList[i].ToString("yyyy-MM") : dateTimeList[i].ToString("yyyy-MM-dd");
                    dt.Rows.Add(dr);
                }
                // Decimal places: the user's setting for the listed product browsers when user
                // formatting is on, else 4.
                int wShu = (DataCore.CreateInstance().IsUserFormatString && (browserMode == BrowserType.FinancialDerivative || browserMode == BrowserType.FUND
                                                                             || browserMode == BrowserType.REITS || browserMode == BrowserType.InsuranceFinancial
                                                                             || browserMode == BrowserType.BrokerageFinancial || browserMode == BrowserType.Pensions
                                                                             || browserMode == BrowserType.SunshinePrivate || browserMode == BrowserType.TrustFinancial
                                                                             || browserMode == BrowserType.BankFinancial || browserMode == BrowserType.BOND)) ?
                                            DataCore.CreateInstance().WeiShu : 4;
                if (sequenceType == SequenceType.MarketSequence)
                {
                    // Maps a comparison key (security code in comparison by stock, indicator id
                    // otherwise) to the exported name of its value column, so growth columns can
                    // be named after it.
                    Dictionary<string,string> sameOrHuanDict = new Dictionary<string, string>();
                    for (int i = 2; i < tableChart.ColumnList.Count; i++)
                    {
                        CyviRa col = tableChart.ColumnList[i];
                        string outId = col.OutId;
                        if (string.IsNullOrEmpty(outId))
                            continue;
                        string tagStr = col.Tag == null ? "" : col.Tag.ToString();
                        string colName = col.Header;
                        // A repeated header gets its grid index appended, for example a second
                        // "Close" at index 5 becomes "Close5", because DataTable column names must
                        // be unique.
                        if (dt.Columns.Contains(colName))
                            colName += i;
                        string key = seqDataCompareType == TimeDataTitle.DataCompareType.Stock ? col.OutId : (col.IndicatorId.ToString() ?? "");
                        switch (tagStr)
                        {
                            case "value":
                                sameOrHuanDict[key] = colName;
                                break;
                            // This lookup needs the value column with the same key earlier in
                            // ColumnList; if it is missing the indexer throws and the catch
                            // returns the table built so far.
                            case Same:
                                colName = sameOrHuanDict[key] + "_同比增长率";
                                break;
                            case Huan:
                                colName = sameOrHuanDict[key] + "_环比增长率";
                                break;

                        }
                        dt.Columns.Add(colName, typeof(double));

                        // Outside comparison by stock every column belongs to one security, the
                        // first entry of the packet's CombinaIdList or StockList, so the column's
                        // own OutId is replaced.
                        if (seqDataCompareType != TimeDataTitle.DataCompareType.Stock)
                        {
                            
                            if(this.browserMode == BrowserType.Combination)
                            outId = seriesDataPacket.CombinaIdList[0];
                            else
                                outId = seriesDataPacket.StockList[0].StockCode;
                        }
                        else
                        {
                            // In block and combination browsers, column OutIds are node keys; they
                            // are mapped to the node's OutId, and self-defined block codes further
                            // through SelfDict.
                            if (browserMode == BrowserType.Block || browserMode == BrowserType.Combination)
                                if (TableContainer.NodeDict.ContainsKey(outId))
                                    outId = TableContainer.NodeDict[outId].OutId;
                            if (browserMode == BrowserType.Block && DataCore.CreateInstance().IsSelf(outId))
                                if (TableContainer.SelfDict.ContainsKey(outId))
                                    outId = TableContainer.SelfDict[outId];
                        }
                        // The non-short-circuit & evaluates the forbidden check even when not
                        // exporting. Only during export does a forbidden pair leave the column
                        // empty and raise the flag.
                        if (DataCore.CreateInstance().IsForbidIndicatorAndCode(col.IndicatorId, outId)&isExport)
                        {
                            this.isForbidIndAndCode = true;
                        }
                        else
                        {
                            bool isHasShowData = false;
                            // BlockDict is keyed by code, and IsFibbenShowData decides a flag
                            // passed into GetValueList for that security.
                            if (TableContainer.BlockDict.ContainsKey(outId))
                            {
                                isHasShowData = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, TableContainer.BlockDict[outId]);
                            }
                            List<double> valueList = seriesDataPacket.GetValueList(outId, col.IndicatorId, dateTimeList, isHasShowData);
                            // A value list that does not line up with the dates is not written. In
                            // comparison by stock an empty list falls back to the same column of
                            // the statistics strip's StatistalTable, row by row.
                            if (dateTimeList.Count != valueList.Count)
                            {
                                if (valueList.Count == 0 && seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
                                {
                                    if (staticalDt != null && staticalDt.Columns.Count > i - 1)
                                    {
                                        for (int j = 0; j < dateTimeList.Count; j++)
                                        {
                                            if (j > dt.Rows.Count - 1 || j > staticalDt.Rows.Count - 1)
                                            {
                                                break;
                                            }
                                            // Index i - 1 maps grid column i to dt column i - 1,
                                            // because dt has the date column but no bz column. For
                                            // example, grid column 2 goes to dt column 1.
                                            dt.Rows[j][i - 1] = staticalDt.Rows[j][i - 1];
                                        }
                                    }
                                }
                                continue;
                            }

                            for (int j = 0; j < dateTimeList.Count; j++)
                            {
                                if (j > dt.Rows.Count - 1 || j > valueList.Count - 1)
                                {
                                    break;
                                }
                                if (valueList[j] == double.MaxValue)
                                    dt.Rows[j][i - 1] = System.DBNull.Value;
                                else
                                {
                                    dt.Rows[j][i - 1] = Math.Round(valueList[j], wShu);
                                }
                            }



                        }
                    }
                }
                else
                {
                    // The finance path reads Same and Huan columns from the finance packet's
                    // growth lists instead of GetValueList; otherwise it matches the market path.
                    FinanceSeriesDataPacket fsdp = this.seriesDataPacket as FinanceSeriesDataPacket;
                    Dictionary<string, string> sameOrHuanDict = new Dictionary<string, string>();
                    for (int i = 2; i < tableChart.ColumnList.Count; i++)
                    {
                        CyviRa col = tableChart.ColumnList[i];
                        // The date and bz columns carry tags, so this only skips columns created
                        // without one.
                        if (col.Tag == null)
                            continue;
                        string tagStr = col.Tag == null ? "" : col.Tag.ToString();
                        string outId = col.OutId;
                        string colName = col.Header;
                        if (dt.Columns.Contains(colName))
                            colName += i;
                        string key = seqDataCompareType == TimeDataTitle.DataCompareType.Stock ? col.OutId : (col.IndicatorId.ToString() ?? "");
                        switch (tagStr)
                        {
                            case "value":
                                sameOrHuanDict[key] = colName;
                                break;
                            case Same:
                                colName = sameOrHuanDict[key] + "_同比增长率";
                                break;
                            case Huan:
                                colName = sameOrHuanDict[key] + "_环比增长率";
                                break;

                        }
                        dt.Columns.Add(colName, typeof(double));
                        if (seqDataCompareType != TimeDataTitle.DataCompareType.Stock)
                        {
                            
                            if(this.browserMode == BrowserType.Combination)
                            outId = seriesDataPacket.CombinaIdList[0];
                            else
                            outId = seriesDataPacket.StockList[0].StockCode;
                        }
                        else
                        {
                            // Node-key to code mapping, as in the market path, is applied only for
                            // combination and block browsers.
                            if (browserMode == BrowserType.Combination || browserMode == BrowserType.Block)
                            {
                                if (TableContainer.NodeDict.ContainsKey(outId))
                                    outId = TableContainer.NodeDict[outId].OutId;
                                if (browserMode == BrowserType.Block && DataCore.CreateInstance().IsSelf(outId))
                                    if (TableContainer.SelfDict.ContainsKey(outId))
                                        outId = TableContainer.SelfDict[outId];
                            }
                        }
                        if (DataCore.CreateInstance().IsForbidIndicatorAndCode(col.IndicatorId, outId) & isExport)
                        {
                            this.isForbidIndAndCode = true;
                        }
                        else
                        {
                            List<double> valueList = new List<double>();
                            string outIndType = col.Tag.ToString();
                            switch (outIndType)
                            {
                                case Same:
                                    valueList = fsdp.GetSameCompareList(outId, col.IndicatorId);
                                    break;
                                case Huan:
                                    valueList = fsdp.GetHuanCompareList(outId, col.IndicatorId);
                                    break;
                                default:
                                    bool isHasShowData = false;
                                    if (TableContainer.BlockDict.ContainsKey(outId))
                                    {
                                        isHasShowData = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, TableContainer.BlockDict[outId]);
                                    }
                                    valueList = seriesDataPacket.GetValueList(outId, col.IndicatorId, dateTimeList, isHasShowData);
                                    break;

                            }
                            if (dateTimeList.Count != valueList.Count)
                            {
                                if (valueList.Count == 0 && seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
                                {
                                    if (staticalDt != null && staticalDt.Columns.Count > i - 1)
                                    {
                                        for (int j = 0; j < dateTimeList.Count; j++)
                                        {
                                            if (j > dt.Rows.Count - 1 || j > staticalDt.Rows.Count - 1)
                                            {
                                                break;
                                            }
                                            dt.Rows[j][i - 1] = staticalDt.Rows[j][i - 1];
                                        }
                                    }
                                }
                                continue;
                            }
                            for (int j = 0; j < dateTimeList.Count; j++)
                            {

                                if (j > dt.Rows.Count - 1 || j > valueList.Count - 1)
                                {
                                    break;
                                }
                                if (valueList[j] == double.MaxValue)
                                    dt.Rows[j][i - 1] = System.DBNull.Value;
                                else
                                    dt.Rows[j][i - 1] = Math.Round(valueList[j], wShu);
                            }


                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return dt;
        }

        /// <summary>
        /// 设置列头按钮样式
        /// </summary>
        /// <param name="col">列</param>
        private void SetColumnHeaderButton(CyviRa col)
        {
            // Gives a column the close icon. TableChart_TableMouseDown measures this image to find
            // the click area that deletes the column.
            col.Image = ImageIconManager.Close_Image;
            col.HoverImage = ImageIconManager.Close_Click_Image;
            col.ClickImage = ImageIconManager.Close_Click_Image;
        }
        /// <summary>
        /// 创建曲图
        /// </summary>
        /// <param name="legendName">图例名称</param>
        /// <param name="filedName">字段名称</param>
        /// <param name="colorIndex">颜色索引</param>
        /// <param name="chartType">图形类型</param>
        /// <param name="isY2Axis">是否右轴</param>
        private void CreateSequenceLine(string legendName, string filedName, int colorIndex, EmChart.ChartControl.ChartType chartType, bool isY2Axis = false)
        {
            // A toolbar choice of line or bar overrides the requested series type, so newly
            // checked series match existing ones.
            switch (barManageType)
            {
                case "line":
                    if(chartType != EmChart.ChartControl.ChartType.Line)
                        chartType = EmChart.ChartControl.ChartType.Line;
                    break ;
                case "bar":
                    if(chartType != EmChart.ChartControl.ChartType.Bar)
                        chartType = EmChart.ChartControl.ChartType.Bar;
                    break;
               
            }
            // A field that is already plotted is not added again; the caller's colour slot is not
            // given back here.
            if (dataTable.Columns.Contains(filedName))
                return;
            SeriesInfo info = new SeriesInfo();
            info.LegendName = legendName;
            info.FiledName = filedName;
            info.Visible = true;
            info.Index = colorIndex;
            info.ChartType = chartType;
            info.IsY2Axis = isY2Axis;
            seriesInfoList.Add(info);
            // The new column starts empty. Callers fill it with FillDataTableColumn or rebuild all
            // rows with EmChartData.
            dataTable.Columns.Add(filedName, typeof(double));
        }
        /// <summary>
        /// 添加列表选择框
        /// </summary>
        /// <param name="code">编码</param>
        /// <param name="itemText">显示文本</param>
        private void AddListBoxItem(string code, string itemText, string tag = "value")
        {
            // An item is unique by Name plus Tag, so one code can have a value item and growth
            // items side by side. Reassigning ItemList makes the list pick up the addition.
            foreach (Item listbxoItem in listControlChart.ItemList)
            {
                if (listbxoItem.Name == code && (listbxoItem.Tag == null ? "" : listbxoItem.Tag.ToString()) == tag)
                    return;
            }

            Item item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.Name = code;
            item.ItemText = itemText;
            item.Tag = tag;
            itemList.Add(item);
            listControlChart.ItemList = itemList;
        }      
    
        /// <summary>
        /// 添加列头，添加数据前必须调用此函数，用于添加列
        /// </summary>
        /// <param name="header">列显示名称</param>
        /// <param name="outId">列对应的证券代码</param>
        /// <param name="tag">支持统计（same：同比、huan：环比、value：原始结果）</param>
        /// <param name="indicatorId">指标ID</param>
        /// <param name="data">数据区按钮</param>
        private CyviRa AddColumn(string header, string outId, string tag, bool isSort, int indicatorId, object data)
        {
            // Appends a data column with the close button. Data carries the source column number
            // as a string, which DeleteColAndSequenceState parses back. The statistics strip gets
            // a column of the same width at the same position.
            CyviRa col = tableChart.AddColumn(header, null, false, ColumnMode.TextColumn, false, -1, true);
            col.IsHasColumnHeaderButton = true;
            col.Tag = tag;
            col.IsSort = isSort;
            col.OutId = outId;
            col.IndicatorId = indicatorId;
            col.Data = data;
            SetColumnHeaderButton(col);
            if (dataStaisticsChart != null)
                dataStaisticsChart.AddColumn(header, col.Width);
            return col;
        }
        /// <summary>
        /// 在指定位置插入列头，添加数据前必须调用此函数，用于添加列
        /// </summary>
        /// <param name="header">列显示名称</param>
        /// <param name="outId">列对应的证券代码</param>
        /// <param name="tag">支持统计（same：同比、huan：环比、value：原始结果）</param>
        /// <param name="indicatorId">指标ID</param>
        /// <param name="data">数据区按钮</param>
        private CyviRa InsertColumn(string header, string outId, string tag, int indicatorId, int insertPostion, object data)
        {
            // Same as AddColumn, but the column is placed at insertPostion and never sortable, and
            // the statistics strip gets its column at the same index.
            CyviRa col = tableChart.AddColumn(header, null, false, ColumnMode.TextColumn, true, insertPostion, true);
            col.IsHasColumnHeaderButton = true;
            col.Tag = tag;
            col.IsSort = false;
            col.OutId = outId;
            col.IndicatorId = indicatorId;
            col.Data = data;
            SetColumnHeaderButton(col);
            if (dataStaisticsChart != null)
                dataStaisticsChart.AddColumn(header, col.Width, insertPostion);
            return col;
        }
        /// <summary>
        /// 删除多余的数据比较
        /// </summary>
        /// <param name="outId">同类型中存留的标的代币，不为空就只保留该比较项</param>
        /// <param name="indicatorId">同类型中保留的指标编号</param>
        private void DeleteDataCompare(string outId, int indicatorId)
        {
            // Removes every data column from index 2 except the one matching both outId and
            // indicatorId; an empty outId removes all of them, which is how Clear uses it. It also
            // narrows the selection maps to what remains and drops list items that no longer have
            // a column. Columns are collected first and deleted in one call, so the indices stay
            // valid while the loop runs.
            bool isRereshTable = false;
            List<CyviRa> delEmColList = new List<CyviRa>();
            List<int> delColIndexList = new List<int>();
            for (int i = 2; i < tableChart.ColumnList.Count; i++)
            {
                CyviRa col = tableChart.ColumnList[i];
                if (!string.IsNullOrEmpty(outId) && (col.OutId == outId && col.IndicatorId == indicatorId))
                    continue;
                switch (seqDataCompareType)
                {
                    case TimeDataTitle.DataCompareType.None:
                    case TimeDataTitle.DataCompareType.Indicator:
                        // Without comparison, or comparing by indicator, every chosen source
                        // column sharing this column's indicator is dropped from seqColList and
                        // seqColDict and from every row's column list. Stepping j back keeps the
                        // loop on the right entry after the removal.
                        for (int j = 0; j < seqColList.Count; j++)
                        {
                            CyviRa emCol = seqColList[j];
                            if (emCol.IndicatorId != col.IndicatorId)
                                continue;
                            seqColList.Remove(emCol);
                            seqColDict.Remove(emCol.ColumnNumber);
                        
                            foreach (string rowKey in codeColNoSeqDict.Keys)
                            {
                                if(!codeColNoSeqDict[rowKey].Contains(emCol.ColumnNumber))
                                    continue;
                                codeColNoSeqDict[rowKey].Remove(emCol.ColumnNumber);
                                isRereshTable = true;
                            }
                            j--;
                        }
                        break;
                    case TimeDataTitle.DataCompareType.Stock:
                        // Lists in these browsers hold node keys, so the node whose OutId equals
                        // the kept code is found, and each column's code list is cut down to that
                        // key.
                        if (browserMode == BrowserType.Combination||browserMode == BrowserType.Block)
                        {
                            string id = "";
                            foreach (int colNo in colNoCodeSeqDcit.Keys)
                            {
                                foreach (string rowKey in colNoCodeSeqDcit[colNo])
                                {
                                    if (TableContainer.NodeDict.ContainsKey(rowKey))
                                    {
                                        if (TableContainer.NodeDict[rowKey].OutId == outId)
                                        {
                                            id = rowKey;
                                            break;
                                        }
                                    }
                                }
                                if (!string.IsNullOrEmpty(id))
                                {
                                    colNoCodeSeqDcit[colNo].Clear();
                                    colNoCodeSeqDcit[colNo].Add(id);
                                    isRereshTable = true;
                                }
                            }
                        }
                        else
                        {
                            // Other browsers keep plain codes, so each column's list is reset to
                            // just the kept code.
                            foreach (int colNo in colNoCodeSeqDcit.Keys)
                            {
                                colNoCodeSeqDcit[colNo].Clear();
                                colNoCodeSeqDcit[colNo].Add(outId);
                                isRereshTable = true;
                            }
                                    
                        }
                        break;
                }
               
                
                delEmColList.Add(col);
                delColIndexList.Add(i);
            }
            // The statistics strip drops the same positions and, when statistics are chosen, is
            // recomputed.
            tableChart.DeleteColumn(delEmColList, delColIndexList);
            if (dataStaisticsChart != null)
            {
                dataStaisticsChart.DeleteColumn(delColIndexList);
                this.RefreshStaticalData();
            }
            // Clear passes 0, which empties the whole checkbox list. Checked items are unchecked
            // through the handler first, so modes that delete series on uncheck also clear the
            // chart.
            if (indicatorId == 0)
            {
                for (int i = 0; i < this.itemList.Count; i++)
                {

                    Item item1 = this.itemList[i];
                    if (item1.Checked)
                    {
                        item1.Checked = false;
                        listControlChart_CheckedChanged(item1);
                    }
                    itemList.RemoveAt(i);
                    i--;
                }
            }

            // Nothing else is done unless a selection map actually changed.
            if (!isRereshTable)
                return;
            GetTableChart().Refresh();
            // Items that survive are those named after the kept key: the indicator id when
            // comparing by indicator, otherwise the code.
            string id2 = seqDataCompareType == TimeDataTitle.DataCompareType.Indicator ? indicatorId.ToString() : outId;
            for (int i = 0; i < itemList.Count; i++)
            {
                Item item = itemList[i];
                if (item.Name == id2)
                    continue;
                if (item.Checked)
                {
                    item.Checked = false;
                    listControlChart_CheckedChanged(item);
                }
                itemList.RemoveAt(i);
                i--;
            }
        }
        /// <summary>
        /// 添加数据比较，指标比较
        /// </summary>
        private void AddSameOrHuanForIndicator(string strSameOrHuam)
        {
            // Adds one growth column of the requested kind next to each value column whose
            // indicator is chosen but does not have one yet. Each new column gets a list item, and
            // if the value item was checked the new series is checked and plotted as well.
            string columnHeader = (strSameOrHuam == Same ? "同比增长率" : "环比增长率");
            List<CyviRa> sameHushColList = new List<CyviRa>();
            //查看是否需删除多余的同比或环比数据，如，只保留了南华商品指数的同比，此时选择所有的同比，则仅需再添加沪深300的同比列
            List<CyviRa> existSameHushColList = tableChart.ColumnList.FindAll(t => t.Tag != null && t.Tag.ToString() == strSameOrHuam);
            // When some growth columns of this kind already exist, only chosen indicators without
            // one are added; otherwise every chosen indicator gets one.
            if (existSameHushColList.Count > 0)
            {
                foreach (CyviRa col in seqColList)
                {
                    bool isExist = false;
                    foreach (CyviRa existCol in existSameHushColList)
                    {
                        if (col.IndicatorId != existCol.IndicatorId)
                            continue;
                        isExist = true;
                        break;
                    }
                    if (!isExist)
                        sameHushColList.Add(col);
                }
            }
            else
                sameHushColList = seqColList;
            for (int j = 2; j < tableChart.ColumnList.Count; j++)
            {
                CyviRa col = tableChart.ColumnList[j];
                string colTagStr = col.Tag == null ? "" : col.Tag.ToString();
                bool isChcked = false;
                // The value item's check state is found by code in comparison by stock and by
                // indicator id otherwise; growth items are ignored.
                foreach (Item item in itemList)
                {
                    if ((item.Tag == null ? "" : item.Tag.ToString()) != "value")
                        continue;
                    if(seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
                    {
                        if(item.Name != col.OutId)
                            continue;
                    }
                    else
                    {
                        if(item.Name != col.IndicatorId.ToString())
                            continue;
                    }
                    isChcked = item.Checked;
                    break;
                }
                foreach (CyviRa emCol in sameHushColList)
                {
                    // Goes ahead only for a column of the same indicator whose tag is neither Same
                    // nor Huan, so growth columns are never used as a base.
                    if (!(emCol.IndicatorId == col.IndicatorId && colTagStr != Same) || colTagStr == Huan)
                        continue;
                    CyviRa sameEmCol = InsertColumn(columnHeader, col.OutId, strSameOrHuam, col.IndicatorId, j, col.Data);
                    string substitutionId = seqDataCompareType == TimeDataTitle.DataCompareType.Stock ? col.OutId : col.IndicatorId.ToString();
                    string itemText = strSameOrHuam == Same ? col.Header + "_同比增长率" : col.Header + "_环比增长率";
                    AddListBoxItem(substitutionId, itemText, strSameOrHuam);
                    if (isChcked)
                    {

                        // The newly appended item is checked only while fewer than six items are
                        // checked, matching the six-series limit in
                        // listControlChart_CheckedChanged.
                        List<Item> checkedItemList = itemList.FindAll(t => t.Checked);
                        bool isHasSelected = checkedItemList.Count == 6;
                        if (!isHasSelected)
                            itemList[itemList.Count - 1].Checked = true;
                        listControlChart.ItemList = itemList;
                        AddChartSameOrHuan(sameEmCol, strSameOrHuam, itemText);
                    }
                    // One inserted column per grid column is enough, so the inner loop stops after
                    // the first match.
                    break;
                }
            }
        }
        /// <summary>
        /// 添加数据比较，个股比较
        /// </summary>
        private void AddSameOrHuanForStock(string strSameOrHuam)
        {
            // Comparison-by-stock counterpart of AddSameOrHuanForIndicator. It collects every
            // selected row code that lacks a growth column of this kind and inserts one beside
            // each value column carrying that code.
            string columnHeader = (strSameOrHuam == Same ? "同比增长率" : "环比增长率");
            List<CyviRa> existSameOrHuanColList = tableChart.ColumnList.FindAll(t => t.Tag != null && t.Tag.ToString() == strSameOrHuam);
            List<string> seqStockCodeList = new List<string>();
            // Codes come from all column lists of colNoCodeSeqDcit, so a code chosen under several
            // columns appears more than once.
            foreach (int key in this.colNoCodeSeqDcit.Keys)
            {
                seqStockCodeList.AddRange(colNoCodeSeqDcit[key]);
            }
            List<string> existCodes = new List<string>();
            foreach (string code in seqStockCodeList)
            {
                bool isExist = false;
                foreach (CyviRa existCol in existSameOrHuanColList)
                {
                    if (existCol.OutId != code)
                        continue;
                    isExist = true;
                    break;
                }
                if (isExist)
                    continue;
                existCodes.Add(code);
            }

            for (int i = 1; i < tableChart.ColumnList.Count; i++)
            {
                CyviRa col = tableChart.ColumnList[i];
                string colTagStr = col.Tag == null ? "" : col.Tag.ToString();
                foreach (string code in existCodes)
                {
                    if (!(col.OutId == code && colTagStr != Same) || colTagStr == Huan)
                        continue;

                    CyviRa sameEmCol = InsertColumn(columnHeader, col.OutId, strSameOrHuam, col.IndicatorId, i, col.Data);
                    // With no comparison there is no checkbox list, so the growth series is
                    // plotted at once; otherwise only a list item is added and the user chooses.
                    if (seqDataCompareType == TimeDataTitle.DataCompareType.None)
                        AddChartSameOrHuan(sameEmCol, strSameOrHuam, code + "_" + columnHeader);
                    else
                    {
                        string data = (seqDataCompareType == TimeDataTitle.DataCompareType.Stock ? col.OutId : col.IndicatorId.ToString());
                        string itemText = strSameOrHuam == Same ? col.Header + "_同比增长率" : col.Header + "_环比增长率";
                        
                        AddListBoxItem(data, itemText, strSameOrHuam);
                    }

                }
            }
        }
        /// <summary>
        /// 添加同比或环比曲图
        /// </summary>
        /// <param name="col">数据列</param>
        /// <param name="sameorhuanStr">同比或环比</param>
        /// <param name="seriesLegendName">列表显示项文本</param>
        private void AddChartSameOrHuan(CyviRa col, string sameorhuanStr, string seriesLegendName)
        {
            // Field name example: indicator 1001 with Same gives "1001_same"; in comparison by
            // stock the code replaces the id. An existing field returns without change, and with
            // no free colour slot nothing is plotted.
            string filedName = seqDataCompareType == TimeDataTitle.DataCompareType.Stock ? col.OutId + "_" + sameorhuanStr : col.IndicatorId.ToString() + "_" + sameorhuanStr;//指标时filedName和code属性的值都为指标ID
            foreach (DataColumn dc in dataTable.Columns)
            {
                if (dc.ColumnName == filedName)//时序数据中存在，则直接返回
                    return;
            }
            if (this.leftColorIndexList.Count == 0)
                return;
            // Slots are sorted so the lowest free colour is reused first.
            this.leftColorIndexList.Sort();
            int colorIndex = this.leftColorIndexList[0];
            this.leftColorIndexList.Remove(colorIndex);
            // Growth rates go on the right axis as lines, apart from the base values.
            CreateSequenceLine(seriesLegendName, filedName, colorIndex, EmChart.ChartControl.ChartType.Line, true);
        }
        /// <summary>
        /// 取消比较
        /// </summary>
        /// <param name="sameorhuanStr"></param>
        private void DeleteSameOrHuan(string sameorhuanStr)
        {
            // Removes every grid column tagged with the given kind, together with its chart
            // series, dataTable column and list item. The grid and the statistics strip each
            // delete the collected columns in one call.
            List<CyviRa> delEmColList = new List<CyviRa>();
            List<int> delColIndexList = new List<int>();
            for (int i = 1; i < tableChart.ColumnList.Count; i++)
            {
                CyviRa col = tableChart.ColumnList[i];
                string colTagStr = col.Tag == null ? "" : col.Tag.ToString();
                if (colTagStr != sameorhuanStr)
                    continue;
                delEmColList.Add(col);
                delColIndexList.Add(i);
                string deleteId = seqDataCompareType == TimeDataTitle.DataCompareType.Stock ? col.OutId : col.IndicatorId.ToString();
                // DeleteChartSeriesInfo on "id_same" also matches "id_same_same" and
                // "id_same_huan", which cannot occur, so only the one series goes.
                DeleteChartSeriesInfo(deleteId + "_" + sameorhuanStr);
                DeleteItemByCodeAndTag(deleteId, colTagStr);
            }
            if (delColIndexList.Count > 0)
            {
                tableChart.DeleteColumn(delEmColList, delColIndexList);
                if (dataStaisticsChart != null)
                {
                    dataStaisticsChart.DeleteColumn(delColIndexList);
                    this.RefreshStaticalData();
                }
            }

        }
        /// <summary>
        /// 根据证券代码和数据类型和删除列表选择框
        /// </summary>
        /// <param name="code">证券编码</param>
        /// <param name="tag">类型（same/huan/value）</param>
        private void DeleteItemByCodeAndTag(string code, string tag)
        {
            // Removes only the first item matching the code; an empty tag matches any type.
            for (int i = 0; i < itemList.Count; i++)
            {
                Item listItem = itemList[i];
                if (listItem.Name != code)
                    continue;
                if (!string.IsNullOrEmpty(tag) && (listItem.Tag == null ? "" : listItem.Tag.ToString()) != tag)
                    continue;
                this.itemList.Remove(listItem);
                return;    
            }
        }
        /// <summary>
        /// 删除曲图中存在的元素
        /// </summary>
        /// <param name="filedName"></param>
        private void DeleteChartSeriesInfo(string filedName)
        {
            // Removes the field and its "_same" and "_huan" variants from both the series list and
            // dataTable, and returns their colour slots. For example "600000" also removes
            // "600000_same" and "600000_huan".
            for (int j = 0; j < seriesInfoList.Count; j++)
            {
                SeriesInfo info = seriesInfoList[j];
                if (info.FiledName != filedName && info.FiledName != (filedName + "_same") && info.FiledName != (filedName + "_huan"))
                    continue;
                if (!leftColorIndexList.Contains(info.Index))
                    leftColorIndexList.Add(info.Index);
                seriesInfoList.RemoveAt(j);
                j--;
            }
            // Starts at 1 so the dateTime column is never removed; stepping j back after RemoveAt
            // re-checks the column that moved into place.
            for (int j = 1; j < dataTable.Columns.Count; j++)
            {
                DataColumn dc = dataTable.Columns[j];
                if (dc.ColumnName != filedName && dc.ColumnName != (filedName + "_same") && dc.ColumnName != (filedName + "_huan"))
                    continue;
                dataTable.Columns.RemoveAt(j);
                j--;
            }
        }
        /// <summary>
        /// 删除曲图中存在的元素
        /// </summary>
        /// <param name="filedName"></param>
        private void DeleteSeriesInfo(string filedName)
        {
            // Exact-name variant of DeleteChartSeriesInfo, used when only one series of a group
            // should go.
            for (int j = 0; j < seriesInfoList.Count; j++)
            {
                SeriesInfo info = seriesInfoList[j];
                if (info.FiledName != filedName)
                    continue;
                if (!leftColorIndexList.Contains(info.Index))
                    leftColorIndexList.Add(info.Index);
                seriesInfoList.RemoveAt(j);
                j--;
            }
            for (int j = 1; j < dataTable.Columns.Count; j++)
            {
                DataColumn dc = dataTable.Columns[j];
                if (dc.ColumnName != filedName)
                    continue;
                dataTable.Columns.RemoveAt(j);
                j--;
            }
        }
        /// <summary>
        /// 删除列和清空时序相关对象
        /// </summary>
        /// <param name="col"></param>
        private void DeleteColAndSequenceState(CyviRa col)
        {
            // Removes the deleted column from the selection maps and then redraws the outer
            // table's marks. Without comparison or comparing by indicator, the source column
            // number is parsed from col.Data (0 when it cannot be parsed) and dropped from every
            // row and from seqColList/seqColDict.
            switch (seqDataCompareType)
            {
                case TimeDataTitle.DataCompareType.None:
                case TimeDataTitle.DataCompareType.Indicator:
                    string tag = col.Data == null ? "" : col.Data.ToString();
                    int key = 0;
                    int.TryParse(tag, out key);
                    foreach (string codeKey in codeColNoSeqDict.Keys)
                    {
                            codeColNoSeqDict[codeKey].Remove(key);
                    }
                    if (seqColDict.ContainsKey(key))
                    {
                        seqColList.Remove(seqColDict[key]);
                        seqColDict.Remove(key);
                        
                    }
                    break;
                case TimeDataTitle.DataCompareType.Stock:
                   
                    List<string> strCodeList = new List<string>();
                    // In comparison by stock, block and combination lists hold node keys while the
                    // column holds the node's OutId, so every key mapping to that OutId is removed
                    // from every column's list.
                    if (browserMode == BrowserType.Block || browserMode == BrowserType.Combination)
                    {
                        foreach (string key4 in TableContainer.NodeDict.Keys)
                        {
                            Node node = TableContainer.NodeDict[key4];
                            if (node.OutId != col.OutId)
                                continue;
                            strCodeList.Add(key4);
                        }
                        foreach (int key5 in colNoCodeSeqDcit.Keys)
                        {
                            strCodeList.ForEach(t => colNoCodeSeqDcit[key5].Remove(t));
                        }
                    }
                    else
                    {
                        foreach (int key3 in colNoCodeSeqDcit.Keys)
                        {
                            colNoCodeSeqDcit[key3].Remove(col.OutId);
                        }
                    }                        
                    

                    break;
            }
            GetTableChart().Refresh();
        }
        /// <summary>
        /// 判断是否加载了同或环数据
        /// </summary>
        private void SameHuanState()
        {
            // Sets the title's Same/Huan checkbox states for finance data by counting growth
            // columns. For example, comparing by indicator with three chosen indicators and two
            // Same columns sets IsSameHalf; three Same columns set IsHasSame, and none clears it.
            if (sequenceType != SequenceType.FinanceSequence)
                return;
            int samecategory = 0;
            int huancategory = 0;
            foreach (CyviRa col in tableChart.ColumnList)
            {
                string tag = (col.Tag == null ? "" : col.Tag.ToString() ?? "");
                if (tag == Same)
                    samecategory++;
                if (tag == Huan)
                    huancategory++;
            }
            switch (seqDataCompareType)
            {
                case TimeDataTitle.DataCompareType.Indicator:
                default:

                    if (samecategory == seqColList.Count)
                    {
                        timeDataTitle.IsHasSame = true;
                    }
                    else if (samecategory > 0)
                    {
                        timeDataTitle.IsSameHalf = true;
                    }
                    else
                    {
                        timeDataTitle.IsHasSame = false;
                    }
                    if (huancategory == seqColList.Count)
                    {
                        timeDataTitle.IsHasHuan = true;
                    }
                    else if (huancategory > 0)
                    {
                        timeDataTitle.IsHuanHalf = true;
                    }
                    else
                    {
                        timeDataTitle.IsHasHuan = false;
                    }
                    break;
                case TimeDataTitle.DataCompareType.Stock:
                    // In comparison by stock the count is compared with the number of chosen
                    // source columns in colNoCodeSeqDcit.
                    if (samecategory == colNoCodeSeqDcit.Count)
                    {
                        timeDataTitle.IsHasSame = true;
                    }
                    else if (samecategory > 0)
                    {
                        timeDataTitle.IsSameHalf = true;
                    }
                    else
                    {
                        timeDataTitle.IsHasSame = false;
                    }
                    if (huancategory == colNoCodeSeqDcit.Count)
                    {
                        timeDataTitle.IsHasHuan = true;
                    }
                    else if (huancategory > 0)
                    {
                        timeDataTitle.IsHuanHalf = true;
                    }
                    else
                    {
                        timeDataTitle.IsHasHuan = false;
                    }
                    break;
            }           
        }
        
        /// <summary>
        /// 获取合成证券代码如Node中OutId，如果获取不到，则返回传入的证券代码
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetCombineCode(string id)
        {
            // Maps a node key to the node's OutId when NodeDict has it. Any other id, and every id
            // while NodeDict is null, is returned unchanged.
            if (TableContainer.NodeDict == null)
                return id;
            if (TableContainer.NodeDict.ContainsKey(id))
                return TableContainer.NodeDict[id].OutId;
            return id;
        }
        /// <summary>
        /// 获取表格数据，用于Crtl+C复制
        /// </summary>
        /// <returns>返回复制后的数据字符串</returns>
        private string GetCtrlC()
        {
            // Builds tab-separated text: a header line, one line per selected grid row, then the
            // statistics strip's own copy text. With no selected rows it returns an empty string,
            // and errors are logged with the text built so far returned.
            if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0)
                return "";

            StringBuilder sb = new StringBuilder();
            try
            {
                string headers = "";
                for (int j = 1; j < tableChart.ColumnList.Count; j++)
                {
                    // At j == 1 the date column's header is used in place of the hidden bz column,
                    // so the date header comes first and bz is never written.
                    CyviRa colHeader = tableChart.ColumnList[(j == 1 ? 0 : j)];
                    if (!FunctionHelper.IsOperateCol(colHeader))
                        continue;
                    // Headers with parameter text use the concatenated parameter lines, minus one
                    // trailing newline, so each header stays in one tab cell.
                    if (colHeader.ParamContext != null && colHeader.ParamContext.Count > 0)
                    {
                        for (int k = 0; k < colHeader.ParamContext.Count; k++)
                        {
                            headers = headers + colHeader.ParamContext[k];
                        }
                        if (headers.EndsWith("\n"))
                            headers = headers.Substring(0, headers.Length - 1);
                        headers = headers + "\t";
                    }
                    else
                        headers = headers + colHeader.Header + "\t";
                }
                sb.AppendLine(headers);
                GetCopyData(ref sb);
                if (dataStaisticsChart != null)
                    sb.AppendLine(dataStaisticsChart.GetCtrlC());
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取Ctrl+C，复制的数据
        /// </summary>
        /// <param name="sb"></param>
        private void GetCopyData(ref StringBuilder sb)
        {
            // Selected row keys are date strings from DateTimeToString; each is parsed back and
            // matched to its index in the packet's date list. Keys that do not parse or match are
            // skipped, and lines follow the selection order.
            try
            {
                if (seriesDataPacket == null)
                    return;
                List<DateTime> dateTimeList = seriesDataPacket.DateList;
                if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0)
                    return;
                List<int> rowIndexList = new List<int>();
                foreach (string rowName in tableChart.SelectedCodeList)
                {
                    DateTime date = DateTime.Now;
                    if (!DateTime.TryParse(rowName, out date))
                        continue;
                    for (int i = 0; i < dateTimeList.Count; i++)
                    {
                        if (dateTimeList[i] != date)
                            continue;
                        rowIndexList.Add(i);
                        break;
                    }
                }
                foreach (int rowIndex in rowIndexList)
                {
                    string dateTimeStr = browserMode == BrowserType.LocalDebt ? dateTimeList[rowIndex].ToString("yyyy-MM") : dateTimeList[rowIndex].ToString("yyyy-MM-dd");
                    string data = dateTimeStr + "\t";
                    if (sequenceType == SequenceType.MarketSequence)
                    {
                        for (int colIndex = 2; colIndex < tableChart.ColumnList.Count; colIndex++)
                        {
                            CyviRa col = tableChart.ColumnList[colIndex];
                            string outId = col.OutId;
                            if (string.IsNullOrEmpty(outId))
                                continue;
                            if (seqDataCompareType != TimeDataTitle.DataCompareType.Stock)
                            {
                                if(this.browserMode == BrowserType.Combination)
                                outId = seriesDataPacket.CombinaIdList[0];
                                else
                                    outId = seriesDataPacket.StockList[0].StockCode;
                            }
                            bool isHasShowData = false;
                            if (TableContainer.BlockDict.ContainsKey(outId))
                            {
                                isHasShowData = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, TableContainer.BlockDict[outId]);
                            }
                            // Values are written with four decimals; a missing value
                            // (double.MaxValue) is written as "0.0000", unlike the "--" shown in
                            // the grid.
                            List<double> valueList = seriesDataPacket.GetValueList(outId, col.IndicatorId, dateTimeList, isHasShowData);
                            // Columns without aligned data add an empty cell, so later values stay
                            // under their headers.
                            if (dateTimeList.Count != valueList.Count)
                            {
                                data = data + "\t";
                                continue;
                            }
                            if(valueList[rowIndex] == double.MaxValue)
                                data = data + "0.0000" + "\t";
                            else
                                data = data + valueList[rowIndex].ToString("F4") + "\t";
                        }
                    }
                    else
                    {
                        FinanceSeriesDataPacket fsdp = this.seriesDataPacket as FinanceSeriesDataPacket;
                        for (int colIndex = 2; colIndex < tableChart.ColumnList.Count; colIndex++)
                        {
                            CyviRa col = tableChart.ColumnList[colIndex];
                            if (col.Tag == null)
                                continue;
                            string outId = col.OutId;
                            if (seqDataCompareType != TimeDataTitle.DataCompareType.Stock)
                            {
                                if (this.browserMode == BrowserType.Combination)
                                    outId = seriesDataPacket.CombinaIdList[0];
                                else
                                    outId = seriesDataPacket.StockList[0].StockCode;
                            }
                            else
                            {
                                // Comparison by stock in a combination browser reads NodeDict with
                                // the indexer, so a column OutId missing from it throws and ends
                                // the copy.
                                if (browserMode == BrowserType.Combination)
                                    outId = TableContainer.NodeDict[outId].OutId;
                            }

                            List<double> valueList = new List<double>();
                            string outIndType = col.Tag.ToString();
                            switch (outIndType)
                            {
                                case Same:
                                    valueList = fsdp.GetSameCompareList(outId, col.IndicatorId);
                                    break;
                                case Huan:
                                    valueList = fsdp.GetHuanCompareList(outId, col.IndicatorId);
                                    break;
                                default:
                                    bool isHasShowData = false;
                                    if (TableContainer.BlockDict.ContainsKey(outId))
                                    {
                                        isHasShowData = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, TableContainer.BlockDict[outId]);
                                    }
                                    valueList = seriesDataPacket.GetValueList(outId, col.IndicatorId, dateTimeList, isHasShowData);
                                    break;

                            }

                            if (dateTimeList.Count != valueList.Count)
                            {
                                data = data + "\t";
                                continue;
                            }
                            if (valueList[rowIndex] == double.MaxValue)
                                data = data + "0.0000" + "\t";
                            else
                                data = data + valueList[rowIndex].ToString("F4") + "\t";
                        }
                    }
                    sb.AppendLine(data);
                }

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 刷新统计数据
        /// </summary>
        private void RefreshStaticalData()
        {
            // Recomputes the statistics source table from all data without export filtering, but
            // only when at least one statistic is chosen.
            try
            {
                if (this.dataStaisticsChart == null || this.dataStaisticsChart.StatisticsDict == null || this.dataStaisticsChart.StatisticsDict.Count == 0)
                    return;
                this.dataStaisticsChart.StatistalTable = GetAllData(false,false);
                dataStaisticsChart.UpdateData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// The grid is never made shorter than five rows; with a RowHeight of 24 that is 120.
        /// </summary>
        private int GetMinTableHeight()
        {
            return this.tableChart.Property.RowHeight * 5;
        }
        /// <summary>
        /// The grid reports its visible window after scrolling or resizing; the window is cached
        /// for FillData, which fills only those cells.
        /// </summary>
        private void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            this.rowList = rowList;
            firstColIndex = firstColumnIndex;
            this.firstRowIndex = firstRowIndex;
            lastColIndex = lastColumnIndex;
            this.lastRowIndex = lastRowIndex;
            FillData();
        }

        private void TableChart_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right click anywhere opens the export menu at the pointer.
                rightMenu.Show(ParentControl, e.Location, "");
            }
            else
            {
                if (colIndex < 0)
                    return;
                CyviRa col = tableChart.ColumnList[colIndex];
                if (col.IsHasColumnHeaderButton&&col.Image!=null)
                {
                    Rectangle rect = col.HeaderRect;
                    // The close area is the icon width plus 10 at the header's right end. For
                    // example, a header ending at x = 300 with a 16-wide icon reacts from x = 274
                    // to 300.
                    Rectangle closeRect = new Rectangle(rect.Right - 10 - col.Image.Width, rect.Top, 10 + col.Image.Width, rect.Height);
                    if (closeRect.Contains(e.Location))
                    {
                        DeleteColumn(col);

                    }
                }
            }
        }
        private void tableChart_TableMouseUp(MouseEventArgs e, int colIndex, int rowIndex, bool isSwap)
        {
            try
            {
                // Releasing the mouse over the grid also ends any splitter drag, since the grid
                // takes the mouse-up.
                if (this.hsplit1.IsMouseDown)
                    this.hsplit1.CancelDrapSplit();
                if (this.vSplit.IsMouseDown)
                    this.vSplit.CancelDrapSplit();
                if (e.Button == MouseButtons.Left && !isSwap)
                {
                    // A left click that did not swap columns, on the header of a data column,
                    // starts a sort. The previous sort column loses its mark before the new one is
                    // stored.
                    if (colIndex >= tableChart.ColumnList.Count)
                        return;
                    CyviRa col = tableChart.ColumnList[colIndex];
                    if (col.ColumnType != ColumnMode.DataColumn)
                        return;
                    if (col.HeaderRect.Contains(e.Location))
                    {
                        if (sortCol != null)
                            sortCol.IsSort = false;
                        sortCol = col;
                        
                        this.tableChart_SequenceSortEvent(col);
                    }
                }
            }

            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 键盘绑定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool TableChart_TableKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects every date row. Ctrl+C copies, but only when DataCore allows export
            // for this browser. Only a completed copy returns true.
            if (tableChart == null)
                return false;
            if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.A)
            {
                if (tableChart.SelectedCodeList != null)
                    tableChart.SelectedCodeList.Clear();
                if (tableChart.CodeList == null)
                    return false;
                // CodeList holds the formatted dates, so selecting all means every row key.
                tableChart.SelectedCodeList.AddRange(tableChart.CodeList);
                tableChart.Refresh();
                return false;
            }
            else if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.C)
            {
                if (!DataCore.CreateInstance().IsExport(this.browserMode))
                {
                    MessageHelper.MessageShow("提示", "当前仅支持机构用户导出", ButtonControlExChart.ButtonType.OK);
                    return false;
                }

                FunctionHelper.CtrlC(GetCtrlC());
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// The statistics strip follows the grid's horizontal scroll position so their columns stay
        /// aligned.
        /// </summary>
        private void TableChart_HScrollBarStatusChanged(int pageSize, int total, int pos)
        {
            dataStaisticsChart.SetHsMovingWitdh(pos);
        }
        private void TableChart_HScrollBarPositionChanged(int pos)
        {
            dataStaisticsChart.SetHsMovingWitdh(pos);
        }
        //列宽度修改
        private void TableChart_EditColumnWidth(int colIndex,int colWidth)
        {
            // Column widths are passed to the statistics strip at the same index so the two grids
            // stay aligned.
            dataStaisticsChart.EditColumnWidth(colIndex, colWidth);
        }
        //指标列表排序
        private void tableChart_SequenceSortEvent(CyviRa col)
        {
            // Sorts the packet in DataCore by date, value, Same or Huan of the clicked column,
            // then pushes the packet through the same trigger used for replies so the plot and
            // grid are rebuilt in the new order. sortCol must already be set, as
            // tableChart_TableMouseUp does.
            if (this.seriesDataPacket == null)
                return;
            if(col.Tag == null)
                return;
            string tag = col.Tag.ToString();
            sequenceSortMode = col.IsAsc ? SortMode.Asc : SortMode.Desc;

            string outId = "";
            // The security to sort by is the packet's only one outside comparison by stock, and
            // the column's own code in it.
            switch (seqDataCompareType)
            {
                case TimeDataTitle.DataCompareType.None:
                case TimeDataTitle.DataCompareType.Indicator:
                    if(browserMode == BrowserType.Combination)
                    outId = seriesDataPacket.CombinaIdList[0];
                    else
                        outId = seriesDataPacket.StockList[0].StockCode;
                    break;
                case TimeDataTitle.DataCompareType.Stock:
                    outId = col.OutId;
                    break;
            }
            bool isHasDivision = false;
            if(TableContainer.BlockDict.ContainsKey(outId))
                isHasDivision = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, TableContainer.BlockDict[outId]);
            switch (tag)
            {
                case "datetime":
                    DataCore.CreateInstance().SortSeriesData(this.seriesDataPacket, outId, col.IndicatorId, SeriesDataSortType.Date, sequenceSortMode, isHasDivision);
                    break;
                case "value":
                    DataCore.CreateInstance().SortSeriesData(this.seriesDataPacket, outId, col.IndicatorId, SeriesDataSortType.Value, sequenceSortMode, isHasDivision);
                    break;
                case Same:
                    DataCore.CreateInstance().SortSeriesData(this.seriesDataPacket, outId, col.IndicatorId, SeriesDataSortType.Same, sequenceSortMode, isHasDivision);
                    break;
                case Huan:
                    DataCore.CreateInstance().SortSeriesData(this.seriesDataPacket, outId, col.IndicatorId, SeriesDataSortType.Cycle, sequenceSortMode, isHasDivision);
                    break;
            }
            switch(this.sequenceType)
            {
                case SequenceType.FinanceSequence:
                    FinanceSeriesDataPacket fData = this.seriesDataPacket as FinanceSeriesDataPacket;
                    TriggerFinaceSequenceBatchNew(fData);
                    break;
                case SequenceType.MarketSequence:
                    QuoteSeriesDataPacket qData = this.seriesDataPacket as QuoteSeriesDataPacket;
                    TriggerMarkedSequenceBatchNew(qData);
                    break;
            }
            // IsAsc is stored inverted: after an ascending sort it becomes false, so the next
            // click on this column sorts descending.
            sortCol.IsSort = true;
            sortCol.IsAsc = !(sequenceSortMode == SortMode.Asc ? true : false);
            tableChart.Refresh();

        }
        /// <summary>
        /// 删除列
        /// </summary>
        /// <param name="col"></param>
        private void DeleteColumn(CyviRa col)
        {
            // Deletes a data column after its close icon is clicked. Removing the last data column
            // closes the whole view instead: three columns means date, bz and one data column.
            try
            {
                if (tableChart.ColumnList.Count == 3)
                {
                    timeDataTitle_ButtonClick("close", null);
                    return;
                }
                // For finance data the view also closes when this is the last chosen source: one
                // source column, or in comparison by stock a single column list holding one code.
                if (sequenceType == SequenceType.FinanceSequence)
                {
                    switch (seqDataCompareType)
                    {
                        case TimeDataTitle.DataCompareType.None:
                        case TimeDataTitle.DataCompareType.Indicator:
                            if (seqColList.Count == 1)
                            {
                                timeDataTitle_ButtonClick("close", null);
                                return;
                            }
                            break;
                        case TimeDataTitle.DataCompareType.Stock:
                            if (colNoCodeSeqDcit.Count == 1)
                            {
                                int codecount = 0;
                                foreach (int key in colNoCodeSeqDcit.Keys)
                                {
                                    codecount = colNoCodeSeqDcit[key].Count;
                                }
                                if (codecount == 1)
                                {
                                    timeDataTitle_ButtonClick("close", null);
                                    return;
                                }
                            }
                            break;
                    }

                }
                // The list item to remove is keyed by indicator id when comparing by indicator and
                // by the column's OutId otherwise.
                string outId;
                if (seqDataCompareType == TimeDataTitle.DataCompareType.Indicator)
                    outId = col.IndicatorId.ToString();
                else
                    outId = col.OutId;

                //删除比较列
                if (col.Tag != null)
                {
                    List<CyviRa> delEmColList = new List<CyviRa>();
                    List<int> delColIndexList = new List<int>();
                    switch (col.Tag.ToString())
                    {
                        // Deleting a finance value column also deletes the Same and Huan columns
                        // that share its indicator or, in comparison by stock, its code.
                        case "value":
                            DeleteColAndSequenceState(col);
                            switch (this.sequenceType)
                            {
                                case SequenceType.FinanceSequence:
                                    switch (seqDataCompareType)
                                    {
                                        case TimeDataTitle.DataCompareType.None:
                                        case TimeDataTitle.DataCompareType.Indicator:
                                            for (int i = 1; i < tableChart.ColumnList.Count; i++)
                                            {
                                                CyviRa emCol = tableChart.ColumnList[i];
                                                if (emCol.IndicatorId != col.IndicatorId)
                                                    continue;
                                                if ((emCol.Tag.ToString() == Same || emCol.Tag.ToString() == Huan))
                                                {
                                                    delEmColList.Add(emCol);
                                                    delColIndexList.Add(i);
                                                }
                                            }
                                            break;
                                        case TimeDataTitle.DataCompareType.Stock:
                                            for (int i = 1; i < tableChart.ColumnList.Count; i++)
                                            {
                                                CyviRa emCol = tableChart.ColumnList[i];
                                                if (emCol.OutId != col.OutId)
                                                    continue;
                                                if ((emCol.Tag.ToString() == Same || emCol.Tag.ToString() == Huan))
                                                {
                                                    delEmColList.Add(emCol);
                                                    delColIndexList.Add(i);
                                                }
                                            }
                                            break;
                                    }                                    
                                    break;
                            }
                            break;                       
                    }
                    if (delEmColList.Count > 0)
                    {
                        tableChart.DeleteColumn(delEmColList, delColIndexList);
                        if(dataStaisticsChart != null)
                        {
                            dataStaisticsChart.DeleteColumn(delColIndexList);
                            this.RefreshStaticalData();
                        }
                        
                    }
                        

                }
                // If the deleted column was selected, selection moves one column to the left, or
                // is cleared when that would reach the date or bz column.
                if (tableChart.Property.SelectedColumn != null)
                {
                    if (tableChart.Property.SelectedColumn.ColumnNumber == col.ColumnNumber)
                    {
                        int index = tableChart.Property.SelctedColumnIndex;
                        if (index > 1 && index < tableChart.ColumnList.Count)
                            tableChart.Property.SelectedColumn = tableChart.ColumnList[index - 1];
                        else
                            tableChart.Property.SelectedColumn = null;
                    }
                }
                //删除列
                int colIndex = -1;
                // The column is found again by ColumnNumber, because removing its growth columns
                // may have shifted its index.
                for (int i = 0; i < tableChart.ColumnList.Count; i++)
                {
                    if (tableChart.ColumnList[i].ColumnNumber != col.ColumnNumber)
                        continue;
                    colIndex = i;
                    break;

                }

                if (colIndex > -1)
                {
                    List<int> colIndexList = new List<int> { colIndex };
                    tableChart.DeleteColumn(new List<CyviRa> { col }, colIndexList);
                    if (dataStaisticsChart != null)
                    {
                        dataStaisticsChart.DeleteColumn(colIndexList);
                        this.RefreshStaticalData();
                    }
                        
                }
                string id = outId;
                if (browserMode == BrowserType.Combination)
                    id = GetCombineCode(id);

                for (int i = 0; i < itemList.Count; i++)
                {
                    Item item = itemList[i];
                    if (item.Name != id || col.Tag == null)
                        continue;
                    switch (col.Tag.ToString())
                    {
                        // A value item removes its own series and the growth series derived from
                        // it.
                        case "value":
                            if (item.Checked)
                                item.Checked = false;
                            DeleteChartSeriesInfo(item.Name);
                            this.itemList.RemoveAt(i);
                            i--;

                            break;
                        default:
                            // For growth items only the one whose Tag matches the deleted column's
                            // is removed.
                            if (col.Tag != item.Tag)
                                continue;
                            DeleteSeriesInfo(item.Name + "_" + (col.Tag == null ? "" : col.Tag.ToString()));
                            this.itemList.RemoveAt(i);
                            i--;
                            break;
                    }

                }
                // The list is updated, the title's growth states recomputed, and the plot rows
                // rebuilt from the current packet.
                listControlChart.ItemList = itemList;
                SameHuanState();
                EmChartData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// checkbox选中状态改变
        /// </summary>
        /// <param name="item"></param>
        private void timeDataTitle_CheckedChanged(Item item)
        {
            
            // Reacts to the title's Same/Huan checkboxes: a check adds growth columns for every
            // chosen source, and an uncheck removes them unless the title reports a half state.
            // The layout is then redone and the finance packet pushed through again to fill the
            // new columns.
            try
            {
               
                // The right axis is shown whenever either growth kind is on, because growth series
                // are plotted on it.
                this.emChart.ShowY2Axis = timeDataTitle.IsHasSame || timeDataTitle.IsHasHuan;
                switch (item.Name)
                {
                    case Same:
                        if (item.Checked)
                        {
                            if (seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
                                AddSameOrHuanForStock(Same);
                            else
                                AddSameOrHuanForIndicator(Same);
                        }
                        else
                        {
                            if (!timeDataTitle.IsSameHalf)
                                DeleteSameOrHuan(Same);
                        }
                        break;
                    case Huan:
                        if (item.Checked)
                        {
                            if (seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
                                AddSameOrHuanForStock(Huan);
                            else
                                AddSameOrHuanForIndicator(Huan);
                        }
                        else
                        {
                            if (!timeDataTitle.IsHuanHalf)
                                DeleteSameOrHuan(Huan);
                        }
                        break;
                }
                this.SetClient();
                // The packet is cast to the finance type, since these checkboxes belong to finance
                // data.
                FinanceSeriesDataPacket fData = this.seriesDataPacket as FinanceSeriesDataPacket;
                TriggerFinaceSequenceBatchNew(fData);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }

        }
        void timeDataTitle_MaxRestoreClick(bool isMax)
        {
            // isFirst makes the next SetClient derive the split again for the new size; the owner
            // resizes the view through WindownSizeChanged.
            this.isMaxWindow = isMax;
            isFirst = true;
            if (this.WindownSizeChanged != null)
                this.WindownSizeChanged();
        }

        void timeDataTitle_ChartArrangePosition(bool isUpDown)
        {
            // When maximized the view lays itself out. Otherwise the owner is asked first, and if
            // that did not change the height (so OnSizeChanged will not fire), SetClient runs
            // here.
            isFirst = true;
            if (this.isMaxWindow)
                this.SetClient();
            else
            {
                int height = this.Height;
                if (this.ChartArrangePosition != null)
                    this.ChartArrangePosition(isUpDown);
                if (height == this.Height)
                    SetClient();
            }
        }
        /// <summary>
        /// Export needs permission from DataCore for this browser. isForbidIndAndCode is cleared
        /// before the table is built so the notice reflects this export only.
        /// </summary>
        void timeDataTitle_ExportExcelClick(TimeDataTitle.ExportType exportType)
        {

            if (!DataCore.CreateInstance().IsExport(this.browserMode))
            {
                MessageHelper.MessageShow("提示", "当前仅支持机构用户导出", ButtonControlExChart.ButtonType.OK);
                return;
            }

            this.isForbidIndAndCode = false;
            DataTable dt = ExportDataTable();
            string name = this.IndicatorName.Replace(":", "_");
            switch (exportType)
            {
                case TimeDataTitle.ExportType.DataAndImage:
                    if (this.isForbidIndAndCode)
                    {
                        MessageHelper.MessageShow("提示", "外汇交易中心相关证券品种不支持导出，已为您过滤！");
                    }
                    // The data table is placed at (0, 0) and the chart image at (2, 5) in the same
                    // workbook.
                    EmHost.DataTableData dtData = new EmHost.DataTableData(dt, new Point(0, 0));
                    EmHost.ImageData imgData = new EmHost.ImageData(emChart.GetImage(), 0, new Point(2, 5));
                    DataCore.CreateInstance().ExportDataToExcel(this.browserMode, new List<EmHost.DataTableData> { dtData }, new List<EmHost.ImageData> { imgData }, name + "_时序数据.xls");

                    break;
                case TimeDataTitle.ExportType.Data:
                    if (this.isForbidIndAndCode)
                    {
                        MessageHelper.MessageShow("提示", "外汇交易中心相关证券品种不支持导出，已为您过滤！");
                    }
                    DataCore.CreateInstance().ExportDataToExcel(this.browserMode, dt, name + "_时序数据.xls");
                    break;
                case TimeDataTitle.ExportType.Image:
                    // Saves the plot as a JPEG at the chosen path and then starts a process on
                    // that file; failures are only logged.
                    System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                    saveFileDialog.Filter = "Image Files|*.jpg;*.jpeg;*.jpe";
                    saveFileDialog.FileName = name + "时序图.jpg";
                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (!string.IsNullOrEmpty(saveFileDialog.FileName))
                        {
                            try
                            {
                                Image image = emChart.GetImage();
                                image.Save(saveFileDialog.FileName);
                                Process p1 = new Process();
                                p1.StartInfo.FileName = saveFileDialog.FileName;
                                p1.StartInfo.Arguments = "rundll32.exe C://WINDOWS//system32//shimgvw.dll,ImageView_Fullscreen";
                                p1.Start();

                            }
                            catch (Exception ex)
                            {
                                LogUtility.LogTableMessage("时序数据导出失败：" + ex.Message + ex.StackTrace);
                            }

                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// The menu holds only the export entry, so any selection exports the data.
        /// </summary>
        private void rightMenu_SelectedItemChanged(Item item)
        {
            timeDataTitle_ExportExcelClick(TimeDataTitle.ExportType.Data);
        }
        /// <summary>
        /// 时序数据界面标题栏按钮事件
        /// </summary>
        /// <param name="id">按钮ID</param>
        /// <param name="dict">参数集</param>
        void timeDataTitle_ButtonClick(string id, Dictionary<string, object> dict)
        {
            // The owner is told first; then "close" resets the view and "ok" stores the title's
            // parameters for the current data type and requests again.
            if (ButtonClick != null)
                ButtonClick(id);

            switch (id)
            {
                case "close":
                   
                    Reset();
                    break;
                case "ok":
                    if (sequenceType == SequenceType.FinanceSequence)
                    {
                        sequenceDict = dict;
                    }
                    else
                    {
                        markedDict = dict;
                    }
                    RequestSequenceData();
                    break;
            }
        }
        /// <summary>
        /// 同比，环比等数据比较
        /// </summary>
        /// <param name="dataCompareType">比较方式（无、指标、个股、行业）</param>
        private void timeDataTitle_DataCompareClick(TimeDataTitle.DataCompareType dataCompareType)
        {
            // Switches the comparison mode, keeping only the selected column (a column must be
            // selected, or nothing happens). Moving between stock and the other modes also
            // converts the single selection from one map to the other, rewrites column 2 and list
            // item 0 to the new key, sets the title and renames the plotted fields.
            try
            {
                if (seqDataCompareType == dataCompareType)
                    return;
           
                if (tableChart.Property.SelectedColumn == null)
                    return;

                string outId = tableChart.Property.SelectedColumn.OutId;
                int indicatorId = tableChart.Property.SelectedColumn.IndicatorId;
                DeleteDataCompare(outId, indicatorId);

                switch (dataCompareType)
                {
                    case TimeDataTitle.DataCompareType.None:
                    case TimeDataTitle.DataCompareType.Indicator:
                        // Leaving comparison by stock: the last column number and its first code
                        // become a one-row entry in codeColNoSeqDict. colNoCodeSeqDcit[key][0]
                        // throws on an empty list and the catch ends the switch.
                        if (seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
                        {
                            int colIndex = -1;
                            string rowKey = "";
                            foreach (int key in colNoCodeSeqDcit.Keys)
                            {
                                colIndex = key;
                                rowKey = colNoCodeSeqDcit[key][0];
                            }
                            colNoCodeSeqDcit.Clear();
                            if (codeColNoSeqDict.Count > 0)
                                codeColNoSeqDict.Clear();
                            codeColNoSeqDict[rowKey] = new List<int>() { colIndex };
                            // With a single chosen indicator, column 2 and the first item are
                            // rewritten to be keyed by indicator.
                            if (seqColList.Count == 1)
                            {
                                IndicatorEntity tempIndicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(seqColList[0].IndicatorId);
                                string header = GetCation(tempIndicator, seqColList[0].IsTemporalSeq == 1);
                                tableChart.ColumnList[2].Header = header;
                                tableChart.ColumnList[2].OutId = tempIndicator.IndicatorCode;
                                tableChart.ColumnList[2].IndicatorId = tempIndicator.CustomerId;
                                tableChart.ColumnList[2].Data = colIndex.ToString();
                                this.itemList[0].Name = tempIndicator.CustomerId.ToString();
                                this.itemList[0].ItemText = header;
                                ResetSeriesInfoForSwiftDataCompareType(header, tempIndicator.IndicatorCode, tempIndicator.CustomerId,dataCompareType);
                            }

                            if (browserMode == BrowserType.Combination || browserMode == BrowserType.Block)
                            {
                                if (TableContainer.NodeDict != null && TableContainer.NodeDict.ContainsKey(rowKey))
                                {
                                    if(browserMode == BrowserType.Block)
                                        this.timeDataTitle.Title = TableContainer.NodeDict[rowKey].Text;
                                    else
                                    this.timeDataTitle.Title =TableContainer.NodeDict[rowKey].Code + " "+ TableContainer.NodeDict[rowKey].Text;
                                }
                                else
                                    this.timeDataTitle.Title = "";
                            }
                            else
                            {
                                // Broker, issuer and fund manager titles show only the name;
                                // others show the code, a space, then the name from BlockDict.
                                this.timeDataTitle.Title = (browserMode == BrowserType.Broker || browserMode == BrowserType.Issuer || browserMode == BrowserType.FundManager) ? "" : (rowKey + " ");
                                if (TableContainer.BlockDict != null && TableContainer.BlockDict.ContainsKey(rowKey))
                                    this.timeDataTitle.Title += TableContainer.BlockDict[rowKey].StockName;
                            }

                        }
                        break;
                    case TimeDataTitle.DataCompareType.Stock:
                        // Entering comparison by stock from another mode with one chosen
                        // indicator: that indicator becomes the title, and column 2 and the first
                        // item are keyed by the row's security.
                        if (seqDataCompareType != TimeDataTitle.DataCompareType.Stock && seqColList.Count == 1)
                        {
                            IndicatorEntity tempIndicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(seqColList[0].IndicatorId);
                            int colIndex = -1;
                            string rowKey = "";
                            foreach (string key in codeColNoSeqDict.Keys)
                            {
                                rowKey = key;
                                colIndex = codeColNoSeqDict[key][0];
                            }
                            codeColNoSeqDict.Clear();
                            if (colNoCodeSeqDcit.Count > 0)
                                colNoCodeSeqDcit.Clear();


                            colNoCodeSeqDcit[colIndex] = new List<string> { rowKey };

                            string name = "";
                            if (browserMode == BrowserType.Combination || browserMode == BrowserType.Block)
                            {
                                if (TableContainer.NodeDict != null && TableContainer.NodeDict.ContainsKey(rowKey))
                                    name = TableContainer.NodeDict[rowKey].Text;
                            }
                            else
                            {
                                if (TableContainer.BlockDict != null && TableContainer.BlockDict.ContainsKey(rowKey))
                                    name = TableContainer.BlockDict[rowKey].StockName;
                            }

                            tableChart.ColumnList[2].Header = name;
                            tableChart.ColumnList[2].OutId = (browserMode == BrowserType.Combination || browserMode == BrowserType.Block) ? GetCombineCode(rowKey) : rowKey;
                            tableChart.ColumnList[2].IndicatorId = tempIndicator.CustomerId;
                            tableChart.ColumnList[2].Data = colIndex.ToString();
                            this.itemList[0].Name =  rowKey;
                            this.itemList[0].ItemText = name;
                            ResetSeriesInfoForSwiftDataCompareType(name, rowKey, tempIndicator.CustomerId, dataCompareType);
                            this.timeDataTitle.Title = GetCation(tempIndicator, seqColList[0].IsTemporalSeq == 1);
                        }
                        break;
                }
                this.listControlChart.ItemList = this.itemList;
                this.seqDataCompareType = dataCompareType;
                // With no comparison the checkbox list is hidden, so the grid is reset to its
                // minimum width.
                if (this.seqDataCompareType == TimeDataTitle.DataCompareType.None)
                    this.leftWidth = GetTableMinWidth();
                if (browserMode == BrowserType.Block)
                {

                }
                else
                {
                    this.TableContainer.Table.Refresh();
                }
                SetClient();
                // Finance data is requested again for the new mode; market data is not
                // re-requested here.
                if (sequenceType == SequenceType.FinanceSequence)
                    RequestSequenceData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
            }
        }
       /// <summary>
       /// 切换数据比较方式时修改时序数据比较列
       /// </summary>
       /// <param name="header"></param>
       /// <param name="outId"></param>
       /// <param name="indicatorId"></param>
       /// <param name="dataCompareType"></param>
        private void ResetSeriesInfoForSwiftDataCompareType(string header, string outId, int indicatorId, TimeDataTitle.DataCompareType dataCompareType)
        {
            // Renames plotted fields after a comparison-mode switch so existing chart columns keep
            // working under the new key. isHasSeries is true when nothing is plotted yet and
            // dataTable still has only dateTime and one placeholder. Field names without "_" are
            // value series, and those ending in a kind are growth series.
            bool isHasSeries = (seriesInfoList.Count == 0 && dataTable.Columns.Count == 2);
            string filedName = dataCompareType == TimeDataTitle.DataCompareType.Stock ? outId : indicatorId.ToString();
            if (dataCompareType == TimeDataTitle.DataCompareType.Stock)
            {
                if(browserMode == BrowserType.Combination || browserMode == BrowserType.Block)
                {
                    filedName = GetCombineCode(filedName);
                }
            }

            if (sequenceType == SequenceType.FinanceSequence)
            {
                // When growth columns exist, their OutId and IndicatorId are pointed at the new
                // key so FillData can fetch them.
                if (timeDataTitle.IsHasSame || timeDataTitle.IsHasHuan)
                {
                    for (int i = 2; i < tableChart.ColumnList.Count; i++)
                    {
                        CyviRa emCol = tableChart.ColumnList[i];
                        string colTypeTag = (emCol.Tag == null ? "" : emCol.Tag.ToString() ?? "");
                        if (colTypeTag != Same && colTypeTag != Huan)
                            continue;
                        emCol.OutId = outId;
                        emCol.IndicatorId = indicatorId;
                    }
                }

                for (int i = 0; i < itemList.Count; i++)
                {
                    Item item = itemList[i];
                    item.Name = filedName;
                    string colType = item.Tag == null ? "" : item.Tag.ToString();
                    bool isSwift = true;
                    // With nothing plotted yet, checked items get new series; a value item takes
                    // slot 0 as a bar.
                    if (isHasSeries)
                    {
                        if (item.Checked)
                        {
                            isSwift = false;
                            switch (colType)
                            {
                                case "value":
                                    leftColorIndexList.Remove(0);
                                    CreateSequenceLine(header, filedName, 0, EmChart.ChartControl.ChartType.Bar);
                                    break;
                                case Same:
                                    CreateSequenceLine(header + "_同比增长率", filedName, leftColorIndexList[0], EmChart.ChartControl.ChartType.Line, false);
                                    leftColorIndexList.Remove(0);
                                    break;
                                case Huan:
                                    CreateSequenceLine(header + "_环比增长率", filedName, leftColorIndexList[0], EmChart.ChartControl.ChartType.Line, false);
                                    leftColorIndexList.Remove(0);
                                    break;
                            }
                        }
                    }
                    if (isSwift)
                    {
                        switch (colType)
                        {
                            case "value":
                                for (int j = 1; j < dataTable.Columns.Count; j++)
                                {
                                    string colName = dataTable.Columns[j].ColumnName;
                                    if (colName.Contains("_"))
                                        continue;
                                    dataTable.Columns[j].ColumnName = filedName;
                                }
                                foreach (EmChart.ChartControl.SeriesInfo info in seriesInfoList)
                                {
                                    if (info.FiledName.Contains("_"))
                                        continue;
                                    info.FiledName = filedName;
                                    info.LegendName = header;
                                }
                                break;
                            case Same:
                            case Huan:
                                string itemText = colType == Same ? header + "_同比增长率" : header + "_环比增长率";
                                item.ItemText = itemText;
                                for (int j = 1; j < dataTable.Columns.Count; j++)
                                {
                                    string colName = dataTable.Columns[j].ColumnName;
                                    if (!colName.EndsWith(colType))
                                        continue;
                                    // Only the prefix before "_" is replaced. For example,
                                    // "1001_same" becomes "600000_same" when switching to
                                    // comparison by stock on code 600000.
                                    string[] colNames = colName.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (colNames.Length == 0)
                                        continue;
                                    colNames[0] = filedName;
                                    dataTable.Columns[j].ColumnName = string.Join("_", colNames);
                                }
                                foreach (EmChart.ChartControl.SeriesInfo info in seriesInfoList)
                                {
                                    if (!info.FiledName.EndsWith(colType))
                                        continue;
                                    string[] colNames = info.FiledName.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (colNames.Length == 0)
                                        continue;
                                    colNames[0] = filedName;
                                    info.FiledName = string.Join("_", colNames);
                                    info.LegendName = item.ItemText;
                                }
                                break;
                        }
                    }
                }
            }
            else
            {
                // Market data has only the first series to handle: it is created if checked and
                // nothing is plotted, otherwise column 1 and the first series are renamed and
                // redrawn.
                if (isHasSeries)
                {
                    if(itemList[0].Checked)
                    {
                        leftColorIndexList.Remove(0);
                        CreateSequenceLine(header, filedName, 0, EmChart.ChartControl.ChartType.Line);
                    }
                }
                else
                {
                    if(dataTable.Columns.Count > 1)
                    {
                        dataTable.Columns[1].ColumnName = filedName;
                        seriesInfoList[0].FiledName = dataTable.Columns[1].ColumnName;
                    }
                    seriesInfoList[0].LegendName = header;
                    ParentControl.Invoke(new DrawSequenceChartDelegate(DrawSequenceChart));
                }               
            }
        }
        /// <summary>
        /// Plots or removes the series for a checkbox. A seventh check is undone at once. Value
        /// series are lines for market data and bars for finance data; growth series are always
        /// lines on the right axis, named code_kind or id_kind.
        /// </summary>
        private void listControlChart_CheckedChanged(Item item)
        {

            try
            {
                List<Item> temitList = itemList.FindAll(t => t.Checked);
                if (temitList.Count > 6)
                {
                    item.Checked = false;
                    listControlChart.Refresh();
                    return;
                }
                EmChart.ChartControl.ChartType ct = (this.sequenceType == SequenceType.MarketSequence ? EmChart.ChartControl.ChartType.Line : EmChart.ChartControl.ChartType.Bar);
                string colName = "";
                string itemText = item.ItemText;
                bool isY2 = false;
                if (item.Tag.ToString() == "value")
                    colName = item.Name;
                else
                {
                    isY2 = true;
                    colName = item.Name + "_" + (item.Tag == null ? "" : item.Tag.ToString());
                    ct = EmChart.ChartControl.ChartType.Line;
                }
                switch (seqDataCompareType)
                {
                    case TimeDataTitle.DataCompareType.Indicator:
                        // A new series takes the lowest free colour and fills the column
                        // CreateSequenceLine has just appended, the last in dataTable.
                        if (item.Checked)
                        {
                            this.leftColorIndexList.Sort();
                            int index = this.leftColorIndexList[0];
                            leftColorIndexList.Remove(index);
                            CreateSequenceLine(itemText, colName, index, ct, isY2);
                            FillDataTableColumn(dataTable.Columns.Count - 1);
                        }
                        else
                        {
                            DeleteSeriesInfo(colName);
                        }
                        ParentControl.Invoke(new DrawSequenceChartDelegate(DrawSequenceChart));
                        
                        break;
                    case TimeDataTitle.DataCompareType.Stock:
                        if (item.Checked)
                        {
                            this.leftColorIndexList.Sort();
                            int index = this.leftColorIndexList[0];
                            leftColorIndexList.Remove(index);
                            CreateSequenceLine(itemText, colName, index, ct, isY2);
                            FillDataTableColumn(dataTable.Columns.Count - 1);
                        }
                        else
                        {
                            DeleteSeriesInfo(colName);
                        }
                        ParentControl.Invoke(new DrawSequenceChartDelegate(DrawSequenceChart));
                        break;
                    // With no comparison, unchecking does not remove a series here.
                    default:
                        if (item.Checked)
                        {
                            this.leftColorIndexList.Sort();
                            int index = this.leftColorIndexList[0];
                            leftColorIndexList.Remove(index);
                            CreateSequenceLine(itemText, colName, index, ct, isY2);
                            FillDataTableColumn(dataTable.Columns.Count - 1);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles the toolbar. Restore goes back to the default types and axes: market series
        /// become left-axis lines; finance growth series become right-axis lines and other finance
        /// series left-axis bars. "(右轴)" is removed from the legend of every series left on the
        /// left axis.
        /// </summary>
        void chartBarManage_ButtonClick(string id)
        {
            switch (id)
            {
                case "restore":
                    barManageType = "";
                    this.emChart.ShowY2Axis =timeDataTitle.IsHasSame||timeDataTitle.IsHasHuan;
                    foreach (SeriesInfo info in seriesInfoList)
                    {
                        if (sequenceType == SequenceType.MarketSequence)
                        {
                            info.IsY2Axis = false;
                            info.ChartType = EmChart.ChartControl.ChartType.Line;
                        }
                        else
                        {
                            if (info.FiledName.EndsWith(Huan) || info.FiledName.EndsWith(Same))
                                info.ChartType = EmChart.ChartControl.ChartType.Line;
                            else
                                info.ChartType = EmChart.ChartControl.ChartType.Bar;
                            if (info.FiledName.Contains(Huan) || info.FiledName.Contains(Same))
                                info.IsY2Axis = true;
                            else
                                info.IsY2Axis = false;
                        }
                        if(!info.IsY2Axis && info.LegendName.Contains("(右轴)"))
                            info.LegendName = info.LegendName.Replace("(右轴)","");
                    }
                    break;
                case "line":
                    barManageType = "line";
                    foreach (SeriesInfo info in seriesInfoList)
                    {
                        info.ChartType = EmChart.ChartControl.ChartType.Line;
                    }
                    break;
                case "bar":
                    barManageType = "bar";
                    foreach (SeriesInfo info in seriesInfoList)
                    {
                        info.ChartType = EmChart.ChartControl.ChartType.Bar;
                    }
                    break;
                // xy opens a dialog that edits the series' axes; the right axis is shown only if
                // some series ends up on it.
                case "xy":
                    barManageType = ("xy");
                    this.emChart.ShowY2Axis = true;
                    SetAxisForm axisFrm = new SetAxisForm();
                    axisFrm.SeriesInfoList = this.seriesInfoList;
                    if (axisFrm.ShowDialog() == DialogResult.OK)
                    {
                        this.seriesInfoList = axisFrm.SeriesInfoList;
                        bool isY2Axis = false;
                        foreach (SeriesInfo info in seriesInfoList)
                        {
                            if (info.IsY2Axis)
                                isY2Axis = true;
                        }
                        this.emChart.ShowY2Axis = isY2Axis;

                    }
                    break;
            }
            // Redraws without pushing seriesInfoList into the chart again; the SetAxisForm list
            // replaces the field, so emChart may still hold the old one.
            ParentControl.Invoke(new DrawSequenceChartDelegate(DrawChart));
        }
        /// <summary>
        /// 清空时序数据
        /// </summary>
        private void Clear()
        {
            // Drops all data columns and list items, every series and every dataTable column after
            // dateTime, then gives back all six colour slots.
            DeleteDataCompare("", 0);
            seriesInfoList.Clear();
            for (int i = 1; i < dataTable.Columns.Count; i++)
            {
                dataTable.Columns.RemoveAt(i);
                i--;
            }
            leftColorIndexList = new List<int> { 0, 1, 2, 3, 4, 5 };
        }
        /// <summary>
        /// 刷新时序选择状态
        /// </summary>
        /// <param name="row"></param>
        /// <param name="colIndex"></param>
        private void RefreshQuenceSataus(GarmeRia row, int colIndex)
        {
            // Marks a cell of the outer table as charted and pressed, then redraws the outer
            // table.
            row.CellList[colIndex].IsShowSequence = true;
            row.CellList[colIndex].IsMouseDown = true;
            GetTableChart().Refresh();
        }
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="header"></param>
        /// <param name="outId"></param>
        /// <param name="indicatorId"></param>
        /// <param name="isUpdateSelectedColumn"></param>
        /// <param name="data"></param>
        private void AddData(string header, string outId, int indicatorId, bool isUpdateSelectedColumn, string data)
        {
            // Adds a value column and its list item for one selection. In comparison by stock the
            // code goes through GetCombineCode, so block and combination node keys become the
            // node's OutId.
            string id = outId;
            if (seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
            {
                id = GetCombineCode(id);
            }
            AddColumn(header, id, "value", false, indicatorId, data);
            string itemCode = seqDataCompareType == TimeDataTitle.DataCompareType.Stock ? id : indicatorId.ToString();
            AddListBoxItem(itemCode, header, "value");

            // New items are checked automatically while fewer than six are checked. An item that
            // is already checked is plotted directly only when dataTable has just its date column.
            List<Item> temitList = itemList.FindAll(t => t.Checked);
            if (temitList == null || temitList.Count < 6)
            {
                if (itemList[itemList.Count - 1].Checked)
                {
                    if(dataTable.Columns.Count == 1)
                    listControlChart_CheckedChanged(itemList[itemList.Count - 1]);
                }
                else
                    listControlChart.SetChecked(itemList[itemList.Count - 1], true);
            }
        }
        /// <summary>
        /// 切换指标
        /// </summary>
        /// <param name="colDict"></param>
        public void UpdateIndicator(Dictionary<CyviRa,int> colDict)
        {
            // Each entry maps a new source column to the indicator id it replaces. After renaming
            // everything the view requests data again for the new indicators.
            foreach(CyviRa col in colDict.Keys)
            {
                UpdateIndicator(colDict[col], col);
            }
            tableChart.Refresh() ;
            listControlChart.Refresh();
            this.RequestSequenceData();
        }
        /// <summary>
        /// Replaces an old indicator id with the new one wherever it is a key. For example, with
        /// 1001 → 2002, "1001_huan" becomes "2002_huan" in dataTable, series and items, and value
        /// column headers take the new caption.
        /// </summary>
        private void UpdateIndicator(int oldIndicatorId, CyviRa newCol)
        {
            IndicatorEntity entity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(newCol.IndicatorId);
            string cation = GetCation(entity, newCol.IsTemporalSeq == 1);
            switch (seqDataCompareType)
            {
                case TimeDataTitle.DataCompareType.Indicator:
                default:
                    for (int i = 2; i < tableChart.ColumnList.Count; i++)
                    {
                        CyviRa col = tableChart.ColumnList[i];
                        if (col.IndicatorId != oldIndicatorId)
                            continue;
                        if (col.Tag.ToString() == "value")
                            col.Header = cation;
                        col.IndicatorId = newCol.IndicatorId;
                    }
                    for (int i = 1; i < dataTable.Columns.Count; i++)
                    {
                        DataColumn dc = dataTable.Columns[i];
                        if (dc.ColumnName == (oldIndicatorId.ToString() ?? ""))
                            dc.ColumnName = newCol.IndicatorId.ToString() ?? "";
                        if (dc.ColumnName == (oldIndicatorId.ToString() + "_same"))
                            dc.ColumnName = newCol.IndicatorId.ToString() + "_same";
                        if (dc.ColumnName == (oldIndicatorId.ToString() + "_huan"))
                            dc.ColumnName = newCol.IndicatorId.ToString() + "_huan";

                    }
                    foreach (SeriesInfo info in seriesInfoList)
                    {
                        if (info.FiledName == (oldIndicatorId.ToString() ?? ""))
                        {
                            info.FiledName = newCol.IndicatorId.ToString() ?? "";
                            info.LegendName = cation;
                        }
                        if (info.FiledName == (oldIndicatorId.ToString() + "_same"))
                            info.FiledName = newCol.IndicatorId.ToString() + "_same";
                        if (info.FiledName == (oldIndicatorId.ToString() + "_huan"))
                            info.FiledName = newCol.IndicatorId.ToString() + "_huan";
                    }
                    foreach (Item item in itemList)
                    {
                        if (item.Name == (oldIndicatorId.ToString() ?? ""))
                        {
                            item.Name = newCol.IndicatorId.ToString() ?? "";
                            item.ItemText = cation;
                        }
                        if (item.Name == (oldIndicatorId.ToString() + "_same"))
                            item.Name = newCol.IndicatorId.ToString() + "_same";
                        if (item.Name == (oldIndicatorId.ToString() + "_huan"))
                            item.Name = newCol.IndicatorId.ToString() + "_huan";

                    }
                    break;
                // In comparison by stock, fields and items are keyed by security code, so only the
                // columns' indicator ids change.
                case TimeDataTitle.DataCompareType.Stock:
                    for (int i = 1; i < tableChart.ColumnList.Count; i++)
                    {
                        CyviRa col = tableChart.ColumnList[i];
                        if (col.IndicatorId != oldIndicatorId)
                            continue;
                        else
                            col.IndicatorId = newCol.IndicatorId;
                    }                   
                    break;
            }
        }
        /// <summary>
        /// 请求时序数据
        /// </summary>
        public void RequestSequenceData()
        {
            // Sends one request for all chosen indicators and securities. Securities come from
            // colNoCodeSeqDcit when it has entries, otherwise from codeColNoSeqDict. Nothing is
            // sent without data flow for ParentControl, or when indicators or securities are
            // missing.
            try
            {
                if(!DataCore.CreateInstance().IsHasFlow(ParentControl))
                {
                    return;
                }
                List<int> indicatorIdList = new List<int>();
                foreach (CyviRa col in seqColList)
                {
                    indicatorIdList.Add(col.IndicatorId);
                }
                List<StockEntity> stockList = new List<StockEntity>();
                List<string> combinaIdList = new List<string>();
                // Both maps are created here if still null, so later code can assume they exist.
                if (colNoCodeSeqDcit == null)
                    colNoCodeSeqDcit = new Dictionary<int, List<string>>();
                if (codeColNoSeqDict == null)
                    codeColNoSeqDict = new Dictionary<string, List<int>>();
                if (colNoCodeSeqDcit.Count > 0)
                {
                    switch (browserMode)
                    {
                        case BrowserType.Block:
                            foreach (int key in colNoCodeSeqDcit.Keys)
                            {
                                foreach (string str in colNoCodeSeqDcit[key])
                                {
                                    if (!TableContainer.NodeDict.ContainsKey(str))
                                        continue;
                                    Node node = TableContainer.NodeDict[str];
                                    // Block nodes become StockEntity items with CategoryCode 1;
                                    // self-defined codes are replaced through SelfDict.
                                    string code = DataCore.CreateInstance().IsSelf(node.OutId) && TableContainer.SelfDict.ContainsKey(node.OutId) ? TableContainer.SelfDict[node.OutId] : node.OutId;
                                    stockList.Add(new StockEntity() { StockCode = code, CategoryCode = 1, StockName = node.Text });
                                }
                            }
                            break;
                        case BrowserType.Combination:
                            foreach (int key in colNoCodeSeqDcit.Keys)
                            {
                                foreach (string str in colNoCodeSeqDcit[key])
                                {
                                    if (!TableContainer.NodeDict.ContainsKey(str))
                                        continue;
                                    // Combination ids are sent as OutId-Plevel; GetCode later cuts
                                    // them at "-" back to the OutId.
                                    combinaIdList.Add(TableContainer.NodeDict[str].OutId + "-" + TableContainer.NodeDict[str].Plevel);
                                }
                            }
                            break;
                        default:
                            foreach (int key in colNoCodeSeqDcit.Keys)
                            {
                                foreach (string str in colNoCodeSeqDcit[key])
                                {
                                    if (!TableContainer.BlockDict.ContainsKey(str))
                                        continue;
                                    stockList.Add(TableContainer.BlockDict[str]);
                                }
                            }
                            break;
                    }
                }
                else
                {
                    if (codeColNoSeqDict.Count > 0)
                    {
                        switch (browserMode)
                        {
                            case BrowserType.Block:
                                foreach (string key in codeColNoSeqDict.Keys)
                                {
                                    if (!TableContainer.NodeDict.ContainsKey(key))
                                        continue;
                                    Node node = TableContainer.NodeDict[key];
                                    string code = DataCore.CreateInstance().IsSelf(node.OutId) && TableContainer.SelfDict.ContainsKey(node.OutId) ? TableContainer.SelfDict[node.OutId] : node.OutId;
                                    stockList.Add(new StockEntity() { StockCode = code, CategoryCode = 1, StockName = node.Text });
                                }
                                break;
                            case BrowserType.Combination:
                                foreach (string key in codeColNoSeqDict.Keys)
                                {
                                    if (!TableContainer.NodeDict.ContainsKey(key))
                                        continue;
                                    combinaIdList.Add(TableContainer.NodeDict[key].OutId + "-" + TableContainer.NodeDict[key].Plevel);
                                }
                                break;
                            default:
                                foreach (string key in codeColNoSeqDict.Keys)
                                {
                                    if (!TableContainer.BlockDict.ContainsKey(key))
                                        continue;
                                    stockList.Add(TableContainer.BlockDict[key]);
                                }
                                break;
                        }
                    }                   

                }
                if(browserMode == BrowserType.Combination)
                {
                    if (indicatorIdList.Count == 0 || combinaIdList.Count == 0)
                        return;
                }
                else
                {
                    if (indicatorIdList.Count == 0 || stockList.Count == 0)
                        return;
                }
                
                switch (sequenceType)
                {
                    case SequenceType.MarketSequence:
                        QuoteSeriesDataPacket quoteData = browserMode == BrowserType.Combination ? new QuoteSeriesDataPacket(IndicatorRequestType.Combina, combinaIdList, indicatorIdList,browserMode) : new QuoteSeriesDataPacket(IndicatorRequestType.Fun, stockList, indicatorIdList,browserMode);
                        _quoteSeriesIdList.Add(quoteData.MsgId);
                        // The first request takes the title's range and period: its default ones
                        // until the user sets others with 确定.
                        if (this.markedDict.Count == 0)
                        {
                            SetMarketDate(null);
                            this.markedDict = timeDataTitle.MarketParams();
                        }
                        quoteData.ParamDictionary = this.markedDict;
                        ConnectManager.CreateInstance().Request(quoteData);
                        break;
                    case SequenceType.FinanceSequence:
                        FinanceSeriesDataPacket fData = browserMode == BrowserType.Combination ? new FinanceSeriesDataPacket(IndicatorRequestType.Combina, combinaIdList, indicatorIdList, this.browserMode) : new FinanceSeriesDataPacket(IndicatorRequestType.Fun, stockList, indicatorIdList, this.browserMode);
                        // The MsgId is recorded before the request goes out so the reply handler
                        // accepts it.
                        _finaceSeriesIdList.Add(fData.MsgId);
                        fData.ParamDictionary = this.sequenceDict;
                        ConnectManager.CreateInstance().Request(fData);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 触发时序数据
        /// </summary>
        /// <param name="col"></param>
        /// <param name="rowCode"></param>
        /// <param name="rowName"></param>
        public void CompareDataTriggerNew(CyviRa col, string rowCode, string rowName,Dictionary<string,List<int>> codeColNoSeqDict,Dictionary<int,List<string>> colNoCodeSeqDcit)
        {
            // Handles a click on an outer table cell. It decides whether the cell is added to the
            // current selection, toggles it off, or starts a new selection, updates the maps and
            // columns, and requests data. The sequence type follows the clicked column's
            // IsTemporalSeq.
            try
            {
                this.codeColNoSeqDict = codeColNoSeqDict;
                this.colNoCodeSeqDcit = colNoCodeSeqDcit;
                bool isNeedClear = false;
                this.sequenceType = col.IsTemporalSeq == 1 ? SequenceType.MarketSequence : SequenceType.FinanceSequence;
                IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId);
                string cation = GetCation(indicator, col.IsTemporalSeq == 1);
                string outId = indicator.IndicatorCode;
                int indicatorId = indicator.CustomerId;
                switch (seqDataCompareType)
                {
                    case TimeDataTitle.DataCompareType.Indicator:
                        bool isCompare = false;
                        // Comparing by indicator: a row already selected whose columns all have
                        // the same IsTemporalSeq as the clicked one extends the selection; any
                        // other click clears and starts over with this cell.
                        if (codeColNoSeqDict.Count >= 0 && seqColList.Count >= 0)
                        {
                            if (codeColNoSeqDict.ContainsKey(rowCode))
                            {
                                bool isContinue = false;
                                foreach (int key in codeColNoSeqDict[rowCode])
                                {
                                    if (!seqColDict.ContainsKey(key) || seqColDict[key].IsTemporalSeq != col.IsTemporalSeq)
                                    {
                                        isContinue = true;
                                        break;
                                    }
                                }
                                if (!isContinue)
                                    isCompare = true;
                            }
                            if (isCompare)
                            {
                                // Clicking an already chosen cell removes its value column and
                                // unselects it.
                                if (codeColNoSeqDict[rowCode].Contains(col.ColumnNumber))
                                {
                                    foreach (CyviRa tableCol in tableChart.ColumnList)
                                    {
                                        if ((tableCol.Tag == null ? "" : tableCol.Tag.ToString()) != "value" || tableCol.IndicatorId != col.IndicatorId
                                            || (tableCol.Tag == null ? "" : tableCol.Tag.ToString()) == "bz")
                                            continue;
                                        DeleteColumn(tableCol);
                                        break;
                                    }

                                    if (codeColNoSeqDict.ContainsKey(rowCode))
                                        codeColNoSeqDict[rowCode].Remove(col.ColumnNumber);
                                    return;
                                }                               
                                else
                                {
                                    // Another column with the same indicator is already charted,
                                    // so the click is ignored.
                                    foreach (CyviRa emCol in seqColList)
                                    {
                                        if (emCol.IndicatorId != col.IndicatorId)
                                            continue;
                                        return;
                                    }
                                    codeColNoSeqDict[rowCode].Add(col.ColumnNumber);
                                }
                            }
                            else
                            {
                                isNeedClear = true;
                                Clear();
                                if (codeColNoSeqDict.Count > 0)
                                    codeColNoSeqDict.Clear();
                                codeColNoSeqDict[rowCode] = new List<int>() { col.ColumnNumber };
                            }
                        }
                        else
                        {
                            if (timeDataTitle.IsHasHuan)
                                timeDataTitle.IsHasHuan = false;
                            if (timeDataTitle.IsHasSame)
                                timeDataTitle.IsHasSame = false;
                        }
                        seqColDict[col.ColumnNumber] = col;
                        seqColList.Add(col);
                        break;
                    case TimeDataTitle.DataCompareType.Stock:
                        if (colNoCodeSeqDcit.Count >= 0)
                        {
                            // Comparing by stock: the clicked column keeps its code list; a code
                            // already in it is toggled off with its column, and a new code is
                            // added. A click on another column starts over.
                            if (colNoCodeSeqDcit.ContainsKey(col.ColumnNumber))
                            {
                                if (colNoCodeSeqDcit[col.ColumnNumber].Contains(rowCode))
                                {
                                    foreach (CyviRa tableCol in tableChart.ColumnList)
                                    {
                                        if ((tableCol.Tag == null ? "" : tableCol.Tag.ToString()) != "value"
                                            || (tableCol.Tag == null ? "" : tableCol.Tag.ToString()) == "bz")
                                            continue;
                                        if ((browserMode == BrowserType.Block || browserMode == BrowserType.Combination) && TableContainer.NodeDict != null && TableContainer.NodeDict.ContainsKey(rowCode))
                                        {
                                            string code = GetCombineCode(rowCode);
                                            if (code != tableCol.OutId)
                                                continue;
                                        }
                                        else
                                        {
                                            if (tableCol.OutId != rowCode)
                                                continue;
                                        }

                                        DeleteColumn(tableCol);
                                        break;
                                    }

                                    if (colNoCodeSeqDcit.ContainsKey(col.ColumnNumber))
                                        colNoCodeSeqDcit[col.ColumnNumber].Remove(rowCode);
                                    return;
                                }
                                else
                                    colNoCodeSeqDcit[col.ColumnNumber].Add(rowCode);
                            }
                            else
                            {
                                isNeedClear = true;
                                
                                Clear();
                                if (itemList.Count > 0)
                                    itemList.Clear();
                                if (colNoCodeSeqDcit.Count > 0)
                                    colNoCodeSeqDcit.Clear();
                                colNoCodeSeqDcit[col.ColumnNumber] = new List<string>() { rowCode };
                            }
                        }
                        else
                        {
                            if (timeDataTitle.IsHasHuan)
                                timeDataTitle.IsHasHuan = false;
                            if (timeDataTitle.IsHasSame)
                                timeDataTitle.IsHasSame = false;
                        }
                        // A column not yet chosen replaces the whole selection, so comparison by
                        // stock always charts one source column.
                        if (!seqColDict.ContainsKey(col.ColumnNumber))
                        {
                            Clear();
                            seqColList.Clear();
                            seqColDict.Clear();   
                            seqColDict[col.ColumnNumber] = col;
                            seqColList.Add(col);
                        }
                        string topRowCode = rowCode;
                        // In comparison by stock the column header and key are the row's name and
                        // code instead of the indicator's.
                        cation = rowName;
                        outId = topRowCode;
                        break;
                    default:
                        // Without comparison, any click other than a toggle clears everything,
                        // resets the title's growth checkboxes and hides the right axis.
                        if (codeColNoSeqDict.ContainsKey(rowCode))
                        {
                            if (codeColNoSeqDict[rowCode].Contains(col.ColumnNumber))
                            {
                                DeleteColumn(null);
                                if (codeColNoSeqDict.ContainsKey(rowCode))
                                    codeColNoSeqDict[rowCode].Remove(col.ColumnNumber);
                                return;
                            }
                        }
                        if (codeColNoSeqDict.Count > 0)
                            codeColNoSeqDict.Clear();
                        this.emChart.ShowY2Axis = false;
                        this.timeDataTitle.ResetSameHuanCompare();
                        Clear();
                        isNeedClear = true;
                        seqColDict[col.ColumnNumber] = col;
                        seqColList.Add(col);
                        codeColNoSeqDict[rowCode] = new List<int>() { col.ColumnNumber };
                        break;
                }

                AddData(cation, outId, indicatorId, isNeedClear, col.ColumnNumber.ToString());
                // Three columns means at least one data column, so the view is laid out for
                // showing.
                if (tableChart.ColumnList.Count >= 3)
                    SetClient();
                // If the click left nothing selected there is nothing to request.
                if (codeColNoSeqDict.Count == 0 && colNoCodeSeqDcit.Count == 0)
                    return;
                if (indicator.AuthorityType != null)
                    DataCore.CreateInstance().RequestCodePermisson(rowCode, indicator.AuthorityType.Value.ToString());
                this.RequestSequenceData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }



        }
        /// <summary>
        /// Shown in grid cells whose value is missing or whose list does not line up with the
        /// dates.
        /// </summary>
        const string strNull = "--";
        /// <summary>
        /// 填充表格数据区
        /// </summary>
        private void FillData()
        {
            // Writes dates and formatted values into the cached visible rows only. rowCount is the
            // visible row count, and columnIndex is the cell index of the first visible data cell
            // worked out by FunctionHelper.FirstVisibleCellIndex.
            try
            {
                if (tableChart.ColumnList.Count == 0 || seriesDataPacket == null)
                    return;
                tableChart.ColumnList[0].Header = "报告期";
                if (this.sequenceType == SequenceType.MarketSequence)
                {
                    // Market data labels the date column as trade date, or as time for LocalDebt;
                    // finance keeps the report-period label.
                    tableChart.ColumnList[0].Header = browserMode == BrowserType.LocalDebt ? "时间" : "交易日期";
                }
                int rowCount = lastRowIndex - firstRowIndex;
                int columnIndex = 1;
                columnIndex = FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, columnIndex);
                
                List<DateTime> dateTimeList = seriesDataPacket.DateList;
                // The listed product browsers use the user's number format when it is enabled; all
                // others use DataCore's general format.
                string format = ((browserMode == BrowserType.FinancialDerivative || browserMode == BrowserType.FUND
                                   || browserMode == BrowserType.REITS || browserMode == BrowserType.InsuranceFinancial
                                  || browserMode == BrowserType.BrokerageFinancial || browserMode == BrowserType.Pensions
                                  || browserMode == BrowserType.SunshinePrivate || browserMode == BrowserType.TrustFinancial
                                  || browserMode == BrowserType.BankFinancial || browserMode == BrowserType.BOND) && DataCore.CreateInstance().IsUserFormatString) ? DataCore.CreateInstance().userFormatString : DataCore.CreateInstance().FormatString;

                if (this.sequenceType == SequenceType.MarketSequence)
                {
                    for (int j = firstColIndex; j <= lastColIndex; j++)
                    {
                        // columnIndex moves on before the skip checks, so a skipped column still
                        // uses its cell slot and later values stay under their own headers.
                        columnIndex++;
                        if (rowCount <= 0||j>tableChart.ColumnList.Count-1)
                        {
                            break;
                        }
                        CyviRa col = tableChart.ColumnList[j];
                        string outId = col.OutId;
                        if (string.IsNullOrEmpty(outId))
                            continue;
                        bool isHasShowData = false;
                        if (seqDataCompareType != TimeDataTitle.DataCompareType.Stock)
                        {
                            if (this.browserMode == BrowserType.Combination)
                                outId = seriesDataPacket.CombinaIdList[0];
                            else
                                outId = seriesDataPacket.StockList[0].StockCode;
                        }
                        if (browserMode == BrowserType.Block && DataCore.CreateInstance().IsSelf(outId))
                        {
                            if (TableContainer.SelfDict.ContainsKey(outId))
                                outId = TableContainer.SelfDict[outId];
                        }
                        if (TableContainer.BlockDict.ContainsKey(outId))
                        {
                            isHasShowData = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, TableContainer.BlockDict[outId]);
                        }
                        List<double> valueList = seriesDataPacket.GetValueList(outId, col.IndicatorId, dateTimeList,isHasShowData);

                        // Visible row k shows date index firstRowIndex + k; rows past the end of
                        // the date list are left as they are.
                        int rowIndex = this.firstRowIndex;
                        for (int j2 = 0; j2 < rowCount; j2++)
                        {
                            if (rowIndex > dateTimeList.Count - 1)
                            {
                                break;
                            }
                            string dateTimeStr = browserMode == BrowserType.LocalDebt ? dateTimeList[rowIndex].ToString("yyyy-MM") : dateTimeList[rowIndex].ToString("yyyy-MM-dd");
                            // The date goes into both the date cell and the hidden bz cell.
                            rowList[j2].CellList[0].CellValue = dateTimeStr;
                            rowList[j2].CellList[1].CellValue = dateTimeStr;
                            if (browserMode == BrowserType.LocalDebt)
                            {
                                rowList[j2].CellList[0].FontAnthor = FontHelper.Anthor.Center;
                                
                            }

                            if (dateTimeList.Count != valueList.Count)
                            {
                                this.rowList[j2].CellList[columnIndex].CellValue = strNull;
                            }
                            else if (valueList[rowIndex] == double.MaxValue)
                                this.rowList[j2].CellList[columnIndex].CellValue = strNull;
                            else
                                this.rowList[j2].CellList[columnIndex].CellValue = valueList[rowIndex].ToString(format);


                            rowIndex++;
                        }
                    }
                }
                else
                {
                    FinanceSeriesDataPacket fsdp = this.seriesDataPacket as FinanceSeriesDataPacket;
                    for (int j = firstColIndex; j <= lastColIndex; j++)
                    {
                        columnIndex++;
                        if (rowCount <= 0 || j > tableChart.ColumnList.Count - 1)
                        {
                            break;
                        }
                        CyviRa col = tableChart.ColumnList[j];
                        if (col.Tag == null)
                            continue;
                        string outId = col.OutId;
                        bool isHasShowData = false;
                        if (seqDataCompareType != TimeDataTitle.DataCompareType.Stock)
                        {
                            if(this.browserMode == BrowserType.Combination)
                            outId = seriesDataPacket.CombinaIdList[0];
                            else
                                outId = seriesDataPacket.StockList[0].StockCode;
                        }
                        else
                        {
                            // In comparison by stock a combination column's OutId is read through
                            // NodeDict's indexer, so it must be a node key there.
                            if(browserMode == BrowserType.Combination)
                            outId = TableContainer.NodeDict[outId].OutId;
                            else if (browserMode == BrowserType.Block && DataCore.CreateInstance().IsSelf(outId))
                            {
                                if (TableContainer.SelfDict.ContainsKey(outId))
                                    outId = TableContainer.SelfDict[outId];
                            }
                        }
                        List<double> valueList = new List<double>();
                        string outIndType = col.Tag.ToString();
                        switch (outIndType)
                        {
                            case Same:
                                valueList = fsdp.GetSameCompareList(outId, col.IndicatorId);
                                break;
                            case Huan:
                                valueList = fsdp.GetHuanCompareList(outId, col.IndicatorId);
                                break;
                            default:
                                if (TableContainer.BlockDict.ContainsKey(outId))
                                {
                                    isHasShowData = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, TableContainer.BlockDict[outId]);
                                }
                                valueList = seriesDataPacket.GetValueList(outId, col.IndicatorId, dateTimeList, isHasShowData);
                                break;

                        }
                        int rowIndex = this.firstRowIndex;
                        for (int j2 = 0; j2 < rowCount; j2++)
                        {
                            if (rowIndex > dateTimeList.Count - 1)
                            {
                                break;
                            }
                            string dateTimeStr = browserMode == BrowserType.LocalDebt ? dateTimeList[rowIndex].ToString("yyyy-MM") : dateTimeList[rowIndex].ToString("yyyy-MM-dd");
                            rowList[j2].CellList[0].CellValue = dateTimeStr;
                            rowList[j2].CellList[1].CellValue = dateTimeStr;
                            if (valueList.Count != dateTimeList.Count)
                            {
                                this.rowList[j2].CellList[columnIndex].CellValue = strNull;
                            }
                            else if (valueList[rowIndex] == double.MaxValue)
                                this.rowList[j2].CellList[columnIndex].CellValue = strNull;
                            else
                                this.rowList[j2].CellList[columnIndex].CellValue = valueList[rowIndex].ToString(format);
                            rowIndex++;
                        }
                    }
                }
                tableChart.Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 根据指标获取设置的报告期类型
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="paramDict"></param>
        /// <returns></returns>
        private int GetFinaceReportType(IndicatorEntity indicator, Dictionary<string, object> paramDict)
        {
            // A "type" entry in the parameters wins when it is an int; any other type there gives
            // 0. Without that entry the indicator's report-type parameter string is mapped to 1 to
            // 4, and unknown strings give 0.
            int reportType = 0;
            if (paramDict.ContainsKey("type"))
            {
                reportType = paramDict["type"] is int ? (int)paramDict["type"] : 0;
            }
            else
            {
                string reportStr = SerializeFormatHelper.GetReportType(indicator.ParaInfoList);
                switch (reportStr)
                {
                    case "合并":
                        reportType = 1;
                        break;
                    case "母公司":
                        reportType = 2;
                        break;
                    case "合并调整":
                        reportType = 3;
                        break;
                    case "母公司调整":
                        reportType = 4;
                        break;
                }
            }
            return reportType;
        }

        /// <summary>
        /// 根据参数设置时间轴刻度
        /// </summary>
        /// <param name="dict"></param>
        private void SetMarketDate(Dictionary<string, object> dict)
        {
            // Defaults to the past year up to now with period 1. LocalDebt reads month strings and
            // parses them as the first day of that month; other browsers read start date, end date
            // and period. The result is passed to the title.
            int type = 1;
            DateTime startTime = DateTime.Now.AddYears(-1);
            DateTime endTime = DateTime.Now;
            if (dict != null)
            {
                if(browserMode == BrowserType.LocalDebt)
                {
                    if (dict.ContainsKey("startmonth"))
                    {
                        startTime = Convert.ToDateTime(dict["startmonth"].ToString()+ "-01");
                    }
                    if (dict.ContainsKey("endmonth"))
                    {
                        endTime = Convert.ToDateTime(dict["endmonth"].ToString() + "-01");
                    }
                }
                else
                {
                    if (dict.ContainsKey("startdate"))
                        startTime = Convert.ToDateTime(dict["startdate"]);
                    if (dict.ContainsKey("enddate"))
                        endTime = Convert.ToDateTime(dict["enddate"]);
                    if (dict.ContainsKey("period"))
                        type = Convert.ToInt32(dict["period"]);
                }
                
            }
            this.timeDataTitle.Marked(startTime, endTime, type);

        }
        /// <summary>
        /// Builds a header from the category name plus a unit in parentheses. For every caption
        /// line after the first that contains "单位", the text after its last ']' is appended; for
        /// example a line "[单位]元" adds "(元)".
        /// </summary>
        private string GetCation(IndicatorEntity indicator, bool isMarked)
        {
            string cation = indicator.CategoryName;
            string strCation = isMarked ? IndicatorParamUtil.GetTemporalSeqCation(indicator, true, false, "\r\n") : IndicatorParamUtil.GetTemporalSeqCation(indicator, false, true, "\r\n");
            string[] strCations = strCation.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 1; i < strCations.Length; i++)
            {
                string str = strCations[i];
                if (!str.Contains("单位"))
                    continue;
                string[] strs = str.Split(new char[] { ']' }, StringSplitOptions.RemoveEmptyEntries);
                if (strs.Length == 0)
                    continue;
                cation += "(" + strs[strs.Length - 1] + ")";
            }

            return cation;
        }
        /// <summary>
        /// Reorders series so bar series come first and all others after, each group keeping its
        /// order, then hands the list to the plot and draws. It runs on the UI thread through
        /// Invoke.
        /// </summary>
        private void DrawSequenceChart()
        {
            try
            {
                List<SeriesInfo> marketInfoList = new List<SeriesInfo>();
                List<SeriesInfo> financeInfoList = new List<SeriesInfo>();
                foreach(SeriesInfo info in seriesInfoList)
                {
                    if (info.ChartType == ChartType.Bar)
                        marketInfoList.Add(info);
                    else
                        financeInfoList.Add(info);
                }
                this.seriesInfoList.Clear();
                this.seriesInfoList.AddRange(marketInfoList);
                this.seriesInfoList.AddRange(financeInfoList);
                this.emChart.SeriesInfoList = seriesInfoList;
                this.DrawChart();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// LocalDebt always draws; other browsers draw only while the view has height. Drawing
        /// errors are ignored.
        /// </summary>
        private void DrawChart()
        {
            try
            {
                if (browserMode == BrowserType.LocalDebt)
                    this.emChart.DrawChart();
                else
                {
                    if (this.Height > 0)
                        this.emChart.DrawChart();
                }
                
            }
            catch
            {
            }
        }
        /// <summary>
        /// Every received packet clears the sort mark. A reply is used only if its MsgId was issued
        /// here and it succeeded; a failed reply leaves its id in the list.
        /// </summary>
        private void BrowserTableContainer_DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            try
            {
                if (sortCol != null)
                {
                    sortCol.IsSort = false;
                }
                switch (e.DataPacket.RequestId)
                {
                    case RequestType.QuoteSeriesData:
                    case RequestType.CombinaQuoteSeriesData:

                        if (!_quoteSeriesIdList.Contains(e.DataPacket.MsgId))
                        {
                            break;
                        }

                        if (e.Success)
                        {
                            QuoteSeriesDataPacket quoteData = e.DataPacket as QuoteSeriesDataPacket;
                            _quoteSeriesIdList.Remove(e.DataPacket.MsgId);
                            TriggerMarkedSequenceBatchNew(quoteData);

                        }
                        break;
                    case RequestType.FinanceSeriesData:

                        if (!_finaceSeriesIdList.Contains(e.DataPacket.MsgId))
                        {
                            break;
                        }
                        if (e.Success)
                        {
                            FinanceSeriesDataPacket finaceData = e.DataPacket as FinanceSeriesDataPacket;
                            _finaceSeriesIdList.Remove(finaceData.MsgId);
                            TriggerFinaceSequenceBatchNew(finaceData);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Fills one dataTable column from the current packet. Rows are matched by their formatted
        /// date key, dates without a row are skipped, and a list that does not line up with the
        /// dates writes nothing. Values are rounded to 4 places, and double.MaxValue becomes
        /// DBNull.
        /// </summary>
        private void FillDataTableColumn(int colIndex)
        {
            try
            {
                if (seriesDataPacket == null)
                    return;
                List<DateTime> dateTimeList = seriesDataPacket.DateList;
                List<double> valueList = GetEmchartDataByColumn(colIndex, dateTimeList);
                if (valueList.Count != dateTimeList.Count)
                    return;
                Dictionary<string, DataRow> rowDict = new Dictionary<string, DataRow>();
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow dr = dataTable.Rows[i];
                    rowDict[dr[0].ToString()] = dr;
                }

                for (int i = 0; i < dateTimeList.Count; i++)
                {
                    string drc;
                    DateTime date = dateTimeList[i];
                    drc = date.ToString(browserMode == BrowserType.LocalDebt ? "yyyy-MM" : "yyyy-MM-dd");
                    if (!rowDict.ContainsKey(drc))
                        continue;
                    if (valueList[i] == double.MaxValue)
                        rowDict[drc][colIndex] = System.DBNull.Value;
                    else
                        rowDict[drc][colIndex] = Math.Round(valueList[i], 4);
                }
                rowDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 获取曲图数据
        /// </summary>
        /// <param name="colIndex">曲图列索引</param>
        /// <param name="dateTimeList">时间序列</param>
        /// <returns></returns>
        private List<double> GetEmchartDataByColumn( int colIndex, List<DateTime> dateTimeList)
        {
            // Turns a dataTable column name back into what to fetch. In comparison by stock,
            // "600000_same" means code 600000 with its Same list and the packet's first indicator.
            // Otherwise "1001_huan" means indicator 1001 of the packet's only security. A name
            // without "_" fetches plain values.
            List<double> valueList = new List<double>();
            DataColumn colInfo = dataTable.Columns[colIndex];
            string outId = "";
            int indicatorId = 0;
            string outidType = "";
            if(seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
            {
                indicatorId = this.seriesDataPacket.IndicatorList[0].CustomerId;
                if (colInfo.ColumnName.Contains("_"))
                {
                    string[] infos = colInfo.ColumnName.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                    outId = infos[0];
                    outidType = infos[1].ToLower();
                }
                else
                {
                    // A self-defined block code that is missing from SelfDict leaves outId empty.
                    if (browserMode == BrowserType.Block && DataCore.CreateInstance().IsSelf(colInfo.ColumnName))
                    {
                        if (TableContainer.SelfDict.ContainsKey(colInfo.ColumnName))
                            outId = TableContainer.SelfDict[colInfo.ColumnName];
                    }
                    else
                        outId = colInfo.ColumnName;
                }
            }
            else
            {
                
                // Combination ids carry a "-level" suffix from RequestSequenceData, which GetCode
                // removes.
                outId = browserMode == BrowserType.Combination ? GetCode(this.seriesDataPacket.CombinaIdList[0]) : this.seriesDataPacket.StockList[0].StockCode;
                if (colInfo.ColumnName.Contains("_"))
                {
                    string[] infos = colInfo.ColumnName.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                    int.TryParse(infos[0], out indicatorId);

                    outidType = infos[1].ToLower();
                }
                else
                {
                    int.TryParse(colInfo.ColumnName, out indicatorId);
                }
            }
            switch (outidType)
            {
                case Same:
                    FinanceSeriesDataPacket fsdp = this.seriesDataPacket as FinanceSeriesDataPacket;
                    valueList = fsdp.GetSameCompareList(outId, indicatorId);
                    break;
                case Huan:
                    FinanceSeriesDataPacket fsdp1 = this.seriesDataPacket as FinanceSeriesDataPacket;
                    valueList = fsdp1.GetHuanCompareList(outId, indicatorId);
                    break;
                default:
                    bool isHasShowData = false;
                    if (TableContainer.BlockDict.ContainsKey(outId))
                    {
                        isHasShowData = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, TableContainer.BlockDict[outId]);
                    }
                    valueList = this.seriesDataPacket.GetValueList(outId, indicatorId, dateTimeList, isHasShowData);
                    break;

            } 
          
            return valueList;
        }
        /// <summary>
        /// Rebuilds every plot row from the current packet. A date is added only when at least one
        /// series has a real value there, so dates with no values at all leave a gap in the time
        /// axis. The values of each column are fetched again for every date.
        /// </summary>
        private void EmChartData()
        {
            try
            {
                dataTable.Rows.Clear();

              
                List<DateTime> dateTimeList = seriesDataPacket.DateList;
                for (int i = 0; i < dateTimeList.Count; i++)
                {
                    DataRow dr = dataTable.NewRow();
                    dr[0] = browserMode == BrowserType.LocalDebt ? dateTimeList[i].ToString("yyyy-MM") : dateTimeList[i].ToString("yyyy-MM-dd");
                    bool isHasValue = false;
                    for (int j = 1; j < dataTable.Columns.Count; j++)
                    {
                        List<double> valueList =GetEmchartDataByColumn(j, dateTimeList);
                        if (valueList.Count != dateTimeList.Count)
                            continue;
                        if (valueList[i] == double.MaxValue)
                            dr[j] = System.DBNull.Value;
                        else
                        {
                            isHasValue = true;
                            dr[j] = Math.Round(valueList[i], 4);
                        }
                    }
                    if (isHasValue)
                        dataTable.Rows.Add(dr);
                }
                ParentControl.Invoke(new DrawSequenceChartDelegate(DrawSequenceChart));
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows a market packet: sets the title for the comparison mode, syncs the title's date
        /// range with the packet's parameters, rebuilds the plot, sets the grid rows to the dates,
        /// reports the cell count, and fills the grid and statistics.
        /// </summary>
        private void TriggerMarkedSequenceBatchNew(QuoteSeriesDataPacket quote)
        {
            seriesDataPacket = quote;
            sequenceType = SequenceType.MarketSequence;
            this.timeDataTitle.Title = "";
            if (seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
                this.timeDataTitle.Title = GetCation(seriesDataPacket.IndicatorList[0], false);
            else
            {
                if (browserMode == BrowserType.Combination)
                {
                    string outId = GetCode(quote.CombinaIdList[0]);
                    string name = "";
                    foreach (string key in TableContainer.NodeDict.Keys)
                    {
                        if (TableContainer.NodeDict[key].OutId != outId)
                            continue;
                        name = TableContainer.NodeDict[key].Text;
                        outId = TableContainer.NodeDict[key].Code;
                        break;
                    }
                    this.timeDataTitle.Title = outId + " " + name;
                }
                else if (browserMode == BrowserType.Block)
                {
                    this.timeDataTitle.Title = quote.StockList[0].StockName ;
                }
                else
                    timeDataTitle.Title = (browserMode == BrowserType.Broker || browserMode == BrowserType.Issuer || browserMode == BrowserType.FundManager) ? quote.StockList[0].StockName : quote.StockList[0].StockCode + " " + quote.StockList[0].StockName;
            }
            SetMarketDate(seriesDataPacket.ParamDictionary);
            EmChartData();
            List<DateTime> dateTimeList = new List<DateTime>(seriesDataPacket.DateList);
            // For bond browsers the grid uses the longest date list among the chosen indicators'
            // per-security data, because the packet's shared date list can be shorter. Missing
            // keys in these dictionaries throw and are caught by the callers.
            if (browserMode == BrowserType.BOND)
            {
                if (seqDataCompareType == TimeDataTitle.DataCompareType.Indicator)
                {
                    foreach (string rowKey in codeColNoSeqDict.Keys)
                    {
                        Dictionary<int, Dictionary<DateTime, double>> indDict = seriesDataPacket.GetIndicatorIdDateTimeDataDict(rowKey);
                        foreach (int colNo in codeColNoSeqDict[rowKey])
                        {
                            int indId = seqColDict[colNo].IndicatorId;
                            Dictionary<DateTime, double> dateTimeDict = indDict[indId];
                            if (dateTimeDict.Count > dateTimeList.Count)
                            {
                                dateTimeList = new List<DateTime>(dateTimeDict.Keys);
                            }
                        }

                    }
                }
                else if (seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
                {
                    foreach (CyviRa col in seqColList)
                    {
                        int indId = col.IndicatorId;
                        foreach (string rowKey in colNoCodeSeqDcit[col.ColumnNumber])
                        {
                            Dictionary<int, Dictionary<DateTime, double>> indDict = seriesDataPacket.GetIndicatorIdDateTimeDataDict(rowKey);

                            Dictionary<DateTime, double> dateTimeDict = indDict[indId];
                            if (dateTimeDict.Count > dateTimeList.Count)
                            {
                                dateTimeList = new List<DateTime>(dateTimeDict.Keys);
                            }
                        }
                    }
                }
            }

            tableChart.CodeList = DateTimeToString(dateTimeList);
            tableChart.RowCount = dateTimeList.Count;
            // Data cells are rows times grid columns minus the date and bz columns; only a
            // positive count is reported to DataCore.
            int cellCount = tableChart.CodeList.Count * (tableChart.ColumnList.Count - 2);
            if (cellCount > 0)
                DataCore.CreateInstance().SetSumNum(cellCount);
            FillData();
            this.RefreshStaticalData();
        }
        /// <summary>
        /// Finance counterpart of TriggerMarkedSequenceBatchNew. The title gets the packet's report
        /// dates, report type and reference date, and the grid always uses the packet's own date
        /// list.
        /// </summary>
        private void TriggerFinaceSequenceBatchNew(FinanceSeriesDataPacket fsDataPacket)
        {
            seriesDataPacket = fsDataPacket;
            sequenceType = SequenceType.FinanceSequence;
            List<DateTime> dateTimeList = seriesDataPacket.DateList;
            // A missing "ReportDate" parameter gives an empty reference date.
            string refDateStr = fsDataPacket.ParamDictionary.ContainsKey("ReportDate") ? fsDataPacket.ParamDictionary["ReportDate"].ToString() : "";
            this.timeDataTitle.Title = "";
            if (seqDataCompareType == TimeDataTitle.DataCompareType.Stock)
                this.timeDataTitle.Title = GetCation(fsDataPacket.IndicatorList[0], false);
            else
            {
                if (browserMode == BrowserType.Combination)
                {
                    string outId = GetCode(fsDataPacket.CombinaIdList[0]);
                    string name = "";
                    foreach (string key in TableContainer.NodeDict.Keys)
                    {
                        if (TableContainer.NodeDict[key].OutId != outId)
                            continue;
                        name = TableContainer.NodeDict[key].Text;
                        outId = TableContainer.NodeDict[key].Code;
                        break;
                    }
                    this.timeDataTitle.Title = outId + " " + name;
                }
                else
                    timeDataTitle.Title = (browserMode == BrowserType.Broker || browserMode == BrowserType.Issuer || browserMode == BrowserType.FundManager) ? fsDataPacket.StockList[0].StockName : fsDataPacket.StockList[0].StockCode + " " + fsDataPacket.StockList[0].StockName;
            }
            int type = GetFinaceReportType(fsDataPacket.IndicatorList[0], fsDataPacket.ParamDictionary);

            timeDataTitle.SetFinceUI(dateTimeList.ToArray(), type, refDateStr);
            EmChartData();

            tableChart.CodeList = DateTimeToString(dateTimeList);
            tableChart.RowCount = dateTimeList.Count;
            int cellCount = dateTimeList.Count * (tableChart.ColumnList.Count - 2);
            if (cellCount > 0)
                DataCore.CreateInstance().SetSumNum(cellCount);
            FillData();
            this.RefreshStaticalData();
        }
        /// <summary>
        /// Returns the part before the first "-", for example "ABC-2" gives "ABC". Ids without "-"
        /// come back unchanged.
        /// </summary>
        private string GetCode(string stockCode)
        {
            string code = stockCode;
            if (stockCode.Contains("-"))
            {
                string[] strs = stockCode.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                code = strs[0];
            }
            return code;
        }
        /// <summary>
        /// Row keys for the grid. They use the same date formats as the plot rows, so GetCopyData
        /// can parse them and FillDataTableColumn can match them.
        /// </summary>
        private List<string> DateTimeToString(List<DateTime> dateTimeList)
        {
            List<string> codeList = new List<string>();
            if (dateTimeList == null)
                return codeList;
            dateTimeList.ForEach(t => codeList.Add(t.ToString(browserMode == BrowserType.LocalDebt ? "yyyy-MM" : "yyyy-MM-dd")));
            return codeList;
        }
        /// <summary>
        /// 统计项选择改变
        /// </summary>
        /// <param name="statitcalMode">统计项</param>
        /// <param name="isChecked">是否选中</param>
        private void TimeDataTitle_StatiscalSelectItem(StatisticsChart.StatitcalRowMode statitcalMode, bool isChecked)
        {
            // Adds or removes one statistic row and its label. Layout is redone before the
            // statistics are recomputed so the strip has room. More than four rows make the next
            // layout derive the split again, and the owner is told so it can resize.
            try
            {
                if (dataStaisticsChart == null)
                    return;
                if (dataStaisticsChart.StatisticsDict == null)
                    dataStaisticsChart.StatisticsDict = new List<StatisticsChart.StatitcalRowMode>(10);
                if (dataStaisticsChart.Tchart.CodeList == null)
                    dataStaisticsChart.Tchart.CodeList = new List<string>();
                string modeStr = dataStaisticsChart.GetModeString(statitcalMode);
                if (isChecked)
                {
                    if (!dataStaisticsChart.Tchart.CodeList.Contains(modeStr))
                        dataStaisticsChart.Tchart.CodeList.Add(modeStr);
                    dataStaisticsChart.StatisticsDict.Add(statitcalMode);
                    SetClient();
                    dataStaisticsChart.StatistalTable = GetAllData(false, false);
                }
                else
                {
                    dataStaisticsChart.Tchart.CodeList.Remove(modeStr);
                    dataStaisticsChart.StatisticsDict.Remove(statitcalMode);
                    SetClient();
                    dataStaisticsChart.RefreshData();
                }
                if (dataStaisticsChart.StatisticsDict.Count > 4)
                    isFirst = true;
                if (this.StatiscalSelectItemChanged != null)
                    this.StatiscalSelectItemChanged();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        private void TimeDataTitle_ShowValueChanged(bool showValue)
        {
        }
        /// <summary>
        /// The statistics strip is moved back to the data grid's scroll position whenever the two
        /// differ, so the data grid leads.
        /// </summary>
        private void Tchart_HScrollBarPositionChanged(int pos)
        {
            if (pos != tableChart.HsMovingWitdh)
                dataStaisticsChart.SetHsMovingWitdh(tableChart.HsMovingWitdh);
        }
        /// <summary>
        /// Ctrl+C in the statistics strip copies the whole view, under the same export permission
        /// as the data grid.
        /// </summary>
        private void DataStaisticsChart_CtrlCCopy()
        {
            if (!DataCore.CreateInstance().IsExport(this.browserMode))
            {
                MessageHelper.MessageShow("提示", "当前仅支持机构用户导出", ButtonControlExChart.ButtonType.OK);
                return;
            }
            FunctionHelper.CtrlC(GetCtrlC());
        }
        /// <summary>
        /// The plot is a separate control and does not follow this view's visibility by itself.
        /// </summary>
        private void TimeDataChart_VisibleChanged(object sender, EventArgs e)
        {
            emChart.Chart.Visible = Visible;
        }

        #region Mouse
        /// <summary>
        /// Handles splitter drags. In up-down layout hsplit1's movement is added to tableHeight,
        /// which keeps at least the statistics rows plus five grid rows plus GetDPIValue(2). In
        /// side-by-side layout vSplit gives the new grid width, which GetLeftWidth clamps. The view
        /// is then laid out again.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            try
            {
                if (timeDataTitle != null && timeDataTitle.IsUpdown)
                {
                    if (!hsplit1.IsMouseDown)
                        return;
                    this.ParentControl.Cursor = Cursors.SizeNS;
                    int divisionHeight = this.hsplit1.DrapSplit(e.Y);
                    this.tableHeight += divisionHeight;
                    // For example, three statistics at RowHeight 24 with GetDPIValue returning its
                    // argument give 72 + 120 + 2 = 194 as the smallest tableHeight.
                    int statisticalHeight = this.dataStaisticsChart.StatisticsDict == null ? 0 : this.dataStaisticsChart.StatisticsDict.Count * this.tableChart.Property.RowHeight;
                    int minHeight = statisticalHeight + GetMinTableHeight() + DPIHelper.Instance.GetDPIValue(2);
                    if (this.tableHeight < minHeight)
                        this.tableHeight = minHeight;
                }
                else
                {
                    if (!vSplit.IsMouseDown)
                        return;
                    this.ParentControl.Cursor = Cursors.SizeWE;
                    int left = vSplit.DrapSplit(e.X, this.leftWidth);
                    // A non-positive result from DrapSplit leaves the width unchanged.
                    if (left <= 0)
                        return;
                    this.leftWidth = left;
                    GetLeftWidth();
                }
                SetClient();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("TimeDataChart-OnMouseMove:" + ex.Message + ex.StackTrace);
            }
        }
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            this.ParentControl.Cursor = Cursors.Default;
            vSplit.CancelDrapSplit();
            // hsplit1 drags are ended here only when maximized in up-down layout; otherwise the
            // grid's mouse-up ends them.
            if (this.timeDataTitle != null && this.timeDataTitle.IsMax && this.timeDataTitle.IsUpdown)
                this.hsplit1.CancelDrapSplit();
        }
        #endregion
        /// <summary>
        /// Every resize recomputes the layout.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetClient();
        }
        /// <summary>
        /// Clamps leftWidth between the minimum grid width plus the divider and the view width less
        /// room for the divider. For example, a minimum of 410, a divider of 5 and GetDPIValue
        /// returning its argument give at least 417; a width of 1000 gives at most 985.
        /// </summary>
        private int GetLeftWidth()
        {
            int minSize = GetTableMinWidth();
            if (leftWidth < minSize + vSplit.Width + DPIHelper.Instance.GetDPIValue(2))
                leftWidth = minSize + vSplit.Width + DPIHelper.Instance.GetDPIValue(2);
            if (this.leftWidth > Width - vSplit.Width - DPIHelper.Instance.GetDPIValue(10))
                leftWidth = Width - vSplit.Width - DPIHelper.Instance.GetDPIValue(10);
            return this.leftWidth;
        }
        /// <summary>
        /// 获取左侧表格最小宽度
        /// </summary>
        /// <returns></returns>
        private int GetTableMinWidth()
        {
            // Sum of the first five column widths, or all of them if fewer, plus 20. For example,
            // date 90, bz 0 and three columns of 100 give 410.
            int minSize = 0;
            int colCount = tableChart.ColumnList.Count > 5 ? 5 : tableChart.ColumnList.Count;
            for (int i = 0; i < colCount; i++)
            {
                minSize += tableChart.ColumnList[i].Width;
            }
            return minSize + 20;
        }
        /// <summary>
        /// 设置表格和曲图区域
        /// </summary>
        private void SetClient()
        {
            
            // Lays out every part from top to bottom: top strip, title, grid, statistics, then
            // either the divider and a plot beside it or hsplit1 and a plot below it, then the
            // toolbar and checkbox list right of the plot. Plot placement goes through
            // ParentControl.Invoke.
            try
            {
                // For example, with Height 600 and GetDPIValue returning its argument, tableHeight
                // becomes 548, halved to 274 in up-down layout, or 554 when maximized
                // side-by-side.
                if (isFirst || tableHeight == 0)
                {
                    isFirst = false;
                    tableHeight = Height <= 0 ? 0 : Height - DPIHelper.Instance.GetDPIValue(52);
                    if (IsUpdown)
                        tableHeight /= 2;
                    else if (IsMax)
                        tableHeight += 6;
                }
                leftWidth = GetLeftWidth();
                int statircalHeight = Height <= 0 ? 0 : DPIHelper.Instance.GetDPIValue(5);
                if (timeDataTitle != null && IsMax)
                {
                    statircalHeight = 0;
                }
                if (this.hSplit != null)
                    this.hSplit.ClientRectangle = new Rectangle(Left, Top + DPIHelper.Instance.GetDPIValue(1), Width, Height > 0 ? statircalHeight : 0);
                if (this.timeDataTitle != null)
                    this.timeDataTitle.ClientRectangle = new Rectangle(Left, IsMax ? Top : hSplit.Bottom + DPIHelper.Instance.GetDPIValue(1)
                        , Width, Height <= 0 ? 0 : DPIHelper.Instance.GetDPIValue(33));
                int dataStaisticsHeight = 0;
                if (dataStaisticsChart != null)
                {
                    int rowHeight = tableChart.Property.RowHeight;
                    dataStaisticsHeight = dataStaisticsChart.StatisticsDict == null ? 0 : dataStaisticsChart.StatisticsDict.Count * rowHeight;
                }
                int tableWidth = tableChart.VscrollBarVisible ? leftWidth + DPIHelper.Instance.ScrollBarSize + DPIHelper.Instance.GetDPIValue(1) : leftWidth;
                if (IsUpdown)
                {
                    tableWidth = Width - DPIHelper.Instance.GetDPIValue(12);
                    if (Height > 0)
                    {
                        // In up-down layout the grid keeps at least its header, five rows and the
                        // statistics rows, and the plot gets the rest. For example, Height 600 and
                        // hsplit1 of 5 leave 533, so tableHeight 274 gives the plot 259; when less
                        // than emchartMinHeight would remain, the grid shrinks instead.
                        int tempHeight = dataStaisticsHeight + GetMinTableHeight() + tableChart.ColumnList[0].HeaderRect.Height;
                        if (tableHeight < tempHeight)
                            tableHeight = tempHeight;
                        int remainHeight = Height - hsplit1.Height - DPIHelper.Instance.GetDPIValue(62);
                        if (remainHeight - tableHeight < emchartMinHeight)
                        {
                            emchartHeight = emchartMinHeight;
                            tableHeight = remainHeight - emchartMinHeight;
                        }
                        else
                        {
                            emchartHeight = remainHeight - tableHeight;
                            if (emchartHeight < emchartMinHeight)
                                emchartHeight = emchartMinHeight;
                        }
                    }
                }
                else
                {
                    // Side-by-side layout does not use emchartHeight; the plot takes the grid plus
                    // statistics height in SetEmChartClient.
                    emchartHeight = tableHeight;
                }
                if (tableChart != null)
                    tableChart.ClientRectangle = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(7), timeDataTitle.Bottom + DPIHelper.Instance.GetDPIValue(7), tableWidth
                        , Height > 0 ? tableHeight - DPIHelper.Instance.GetDPIValue(2) - dataStaisticsHeight : 0);
                if (this.dataStaisticsChart != null)
                    this.dataStaisticsChart.ClientRectangle = new Rectangle(tableChart.Left, tableChart.Bottom + 1, tableChart.Width, tableChart.Height > 0 ? dataStaisticsHeight : 0);

                if (this.vSplit != null)
                {
                    //左右分割器
                    this.vSplit.ClientRectangle = new Rectangle(tableChart.Right + DPIHelper.Instance.GetDPIValue(2), tableChart.Top + DPIHelper.Instance.GetDPIValue(1),
                     timeDataTitle.IsUpdown ? 0 : DPIHelper.Instance.GetDPIValue(5), tableChart.Height - DPIHelper.Instance.GetDPIValue(1) + this.dataStaisticsChart.Height);
                }
                if (this.hsplit1 != null)
                {
                    this.hsplit1.ClientRectangle = new Rectangle(tableChart.Left, dataStaisticsChart.Bottom + DPIHelper.Instance.GetDPIValue(1), tableChart.Width, Height > 0 && timeDataTitle.IsUpdown ? DPIHelper.Instance.GetDPIValue(5) : 0);
                }
                if (this.emChart != null)
                {
                    if (this.ParentControl != null)
                    {
                        emChartClient = new SetEmchartClient(SetEmChartClient);
                        this.ParentControl.Invoke(emChartClient);
                    }
                }
                // The toolbar and list have zero width without comparison, so the checkbox list
                // disappears then. The list stops GetDPIValue(21) above the plot's bottom to leave
                // room for the note drawn in DrawBackground.
                chartBarManage.ClientRectangle = new Rectangle(emChart.Chart.Right, emChart.Chart.Top
                   , seqDataCompareType != TimeDataTitle.DataCompareType.None ? Right - emChart.Chart.Right - DPIHelper.Instance.GetDPIValue(6) : 0, Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                listControlChart.ClientRectangle = new Rectangle(emChart.Chart.Right, chartBarManage.Bottom + DPIHelper.Instance.GetDPIValue(1), chartBarManage.Width, emChart.Chart.Height - DPIHelper.Instance.GetDPIValue(21) - chartBarManage.Height);
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("时序数据："+ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// Delegates held only while SetClient or Close marshal a call through Invoke; the invoked
        /// methods set them back to null.
        /// </summary>
        SetEmchartClient emChartClient = null;
        SetEmchartClient emChartForClose = null;
        public delegate void SetEmchartClient();
        /// <summary>
        /// Removes the ConnectManager and VisibleChanged handlers, disposes the menu, toolbar and
        /// plot control, takes the plot control out of ParentControl, and drops every reference.
        /// Errors are logged and disposal stops at the failing step.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                ConnectManager.CreateInstance().DataPacketReceived -= new EventHandler<DataPacketEventArgs>(BrowserTableContainer_DataPacketReceived);
                this.VisibleChanged -= new EventHandler(TimeDataChart_VisibleChanged);
                base.Dispose();
                emChartClient = null;
                emChartForClose = null;
                if (rightMenu != null)
                {
                    rightMenu.SelectedItemChanged -= new DropContextMenu.SelectedItemChangedHandler(rightMenu_SelectedItemChanged);
                    rightMenu.Dispose();
                    rightMenu = null;
                }
                listControlChart = null;
                if (chartBarManage != null)
                {
                    chartBarManage.ButtonClick -= new ChartBarManage.ButtonClickHnader(chartBarManage_ButtonClick);

                    chartBarManage.Dispose();
                    chartBarManage = null;
                }
                seriesInfoList = null;
                seqColList = null;
                seqColDict = null;
                codeColNoSeqDict = null;
                colNoCodeSeqDcit = null;
                this.itemList = null;
                timeDataTitle = null;
                _quoteSeriesIdList = null;
                _finaceSeriesIdList = null;
                sequenceDict = null;
                markedDict = null;
                ButtonClick = null;
                leftColorIndexList = null;
                WindownSizeChanged = null;
                ChartArrangePosition = null;
                if (this.emChart != null)
                {
                    if (this.emChart.Chart != null)
                    {
                        if (this.ParentControl != null)
                            ParentControl.Controls.Remove(emChart.Chart);
                        emChart.Chart.Dispose();
                    }
                    emChart = null;
                }
                this.seriesDataPacket = null;
                dataTable = null;
                this.hsplit1 = null;
                this.hSplit = null;
                vSplit = null;
                TableContainer = null;
                this.tableChart = null;
                this.rowList = null;
                sortCol = null;
                if (dataStaisticsChart != null)
                {
                    dataStaisticsChart = null;
                }
                this.ParentControl = null;
            }
            catch (Exception ex) { LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace); }
        }
    }
}
