/*
 * Shows the funds a manager has run in a sortable table, with a chart of the selected fund's
 * history either beside the table or below it, and exports the table to Excel or the chart to an
 * image. SetTitle requests the fund list. The FundDetail reply fills fundDetailDict and
 * stockCodeList, which drive the table. Selecting a row calls Request for trend, size or asset
 * data; that reply is copied into dataTable, given series and a tenure shading, then drawn.
 * Replies come through the ConnectManager singleton and are matched by MsgId against the last
 * packet sent. Table column positions 2 to 18 are hard-wired into sorting, filling, copying and
 * export.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EmAppBase;
using EmChart.ChartControl;
using EmCore;
using EmCore.Utils;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.DataPacket;
using CalveTor.Data.DataPacket.funmanaager;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.CommonChart;
using EmHost;

namespace CalveTor.UI.Module.Analysis.FundManager
{
    /// <summary>
    /// 基金历任曲线图
    /// </summary>
    public class ManagerChart : ChartBase
    {

        /// <summary>
        /// Outer splitter above the title bar. ModifySize and CancelModifySize drive it from
        /// outside, and LayOut gives it zero height while the view is maximised.
        /// </summary>
        private HSplit hSplit = null;               //拖框

        /// <summary>
        /// Created on the parent's thread in IniEmChart. Its Chart is a real child control of
        /// ParentControl, so its bounds are only changed through SetEmChartRect run with Invoke.
        /// </summary>
        private EmChart.ChartControl.EmChart emChart = null;

        private ManagerTitle managerTitle = null;

        /// <summary>
        /// One context menu shared by the table and the chart. Its single item is relabelled before
        /// each show, and the item's Name decides in RightMenu_SelectedItemChanged whether data or
        /// an image is exported.
        /// </summary>
        private DropContextMenu rightMenu;

        /// <summary>
        /// Source table bound to emChart in IniEmChart. Each data reply clears and rebuilds its
        /// columns to match the series being drawn, and END_DATE is the x-axis field.
        /// </summary>
        private DataTable dataTable = new DataTable();

        private TableChart tableChart;

        /// <summary>
        /// Row objects for the rows currently on screen, as last handed over by FillDataChanged.
        /// FillData writes into them by position, and TableChart_TableMouseDown reads the last
        /// one's text rectangle.
        /// </summary>
        private List<GarmeRia> rowList;

        /// <summary>
        /// First and last visible column positions from FillDataChanged. FillData fills only
        /// columns in this range.
        /// </summary>
        private int firstColIndex;
        private int lastColIndex;

        /// <summary>
        /// Window of stockCodeList shown on screen. The lastRowIndex - firstRowIndex rows in view
        /// map to stockCodeList entries starting at firstRowIndex.
        /// </summary>
        private int firstRowIndex;
        private int lastRowIndex;

        /// <summary>
        /// sortCol is the header currently marked as sorted, and sortColIndex is its table column
        /// position. The value -1 means no sort, which makes Sort return at once.
        /// </summary>
        private CyviRa sortCol;
        private int sortColIndex;

        /// <summary>
        /// vSplit separates table and chart when they sit side by side, and hsplit1 separates them
        /// when stacked. LayOut gives the inactive one an empty rectangle.
        /// </summary>
        private VSplit vSplit;
        private HSplit hsplit1 = null;
        private BrowserType browser_Type;
        /// <summary>
        /// Sizes set by dragging the inner splitters. A value of 0 means no drag yet, so
        /// OnMouseMove and LayOut fall back to the table's current or default size. The updown
        /// button resets both to 0.
        /// </summary>
        private int tableHeight;
        private int tableWidth;
        /// <summary>
        /// Code last passed to SetTitle. A repeat of the same code is ignored, so the fund list is
        /// not requested twice.
        /// </summary>
        private string titleCode;
        /// <summary>
        /// Fund rows from the last FundDetail reply, keyed by code. stockCodeList holds the same
        /// codes in display order and is reordered by Sort, so table row n shows
        /// fundDetailDict[stockCodeList[n]].
        /// </summary>
        private Dictionary<string, FunDetail> fundDetailDict;
        private List<string> stockCodeList;
        /// <summary>
        /// Fund of the first selected table row. Request does nothing while it is null, and its
        /// start and end dates bound the tenure shading in CreateAreaShadow.
        /// </summary>
        private FunDetail slectedFundDetail;
        /// <summary>
        /// Export table with seventeen columns, positions 0 to 16 matching table columns 2 to 18 in
        /// order. ExportDataTable refills it by position, so both orders must change together.
        /// </summary>
        private DataTable excelDt;
        /// <summary>
        /// Last packet sent of each kind. Each one is kept so the reply can be matched by MsgId. A
        /// new request replaces the field, so replies to older requests no longer match and are
        /// dropped.
        /// </summary>
        private IndicatorEntityListDataPacket _indicatorEntityListDataPacket;
        private FundTrendDataPacket fundTrend;
        private FundSizeDataPacket fundSize;
        private FundAssetsDataPacket fundAsset;
        private FundDetailDataPacket fundDetail;
        /// <summary>
        /// Series handed to emChart. Each CreateSeriesFor method clears it and adds its own lines,
        /// then CreateAreaShadow appends the tenure shading as the last entry.
        /// </summary>
        private List<SeriesInfo> seriesInfoList = new List<SeriesInfo>();
        private List<string> indicatorCodeList = null;
        /// <summary>
        /// Customer indicator ids built by SetIndiatorParatmer, one per entry of indicatorCodeList.
        /// ToBrowser joins them with "|" into the page address.
        /// </summary>
        private List<string> indIdList = new List<string>();
        /// <summary>
        /// Set when a reply arrives while Height is 0 or less, so drawing is postponed. LayOut
        /// draws and clears the flag once the control has height again.
        /// </summary>
        private bool isReDraw = false;

        /// <summary>
        /// Sets up children in a fixed order: the chart control through Invoke, then the splitters,
        /// the title, the table with its columns, the export table and the menu. The subscription
        /// to incoming packets comes last, so a reply cannot reach the handler before the fields it
        /// uses are set.
        /// </summary>
        public ManagerChart(Control pControl, BrowserType browserType)
        {
            ParentControl = pControl;
            browser_Type = browserType;

            fundDetailDict = new Dictionary<string, FunDetail>();
            stockCodeList = new List<string>();

            // No sort column at start, so Sort is a no-op until a header is clicked.
            sortColIndex = -1;
            sortCol = null;

            // IniEmChart adds a WinForms control to ParentControl, so it runs on the parent's
            // thread through Invoke.
            AddControlDelegate addControlDelegate = new AddControlDelegate(IniEmChart);
            ParentControl.Invoke(addControlDelegate);

            VisibleChanged += ManagerChart_VisibleChanged;

            // Charts is filled in this order: hSplit, vSplit, hsplit1, title, then table. LayOut
            // later positions each one from the Bottom or Right of those above it.
            hSplit = new HSplit() { BottomLine = true };
            hSplit.ParentControl = ParentControl;
            Charts.Add(hSplit);
            vSplit = new VSplit() { ParentControl=ParentControl,IsHasMinWidth=false};
            Charts.Add(vSplit);
            hsplit1 = new HSplit() { BottomLine = true,ParentControl=ParentControl };
            Charts.Add(hsplit1);

            // The title bar owns the maximise and stacking state, the date range and the selected
            // indicator. The handlers wired here turn its buttons and its indicator list into
            // requests, exports and layout changes.
            managerTitle = new ManagerTitle(pControl,browserType);
            managerTitle.ExportExcelClick +=ManagerTitle_ExportExcelClick;
            managerTitle.ButtonClick += ManagerTitle_ButtonClick;
            managerTitle.IndicatorSelectedChanged +=ManagerTitle_IndicatorSelectedChanged;
            Charts.Add(managerTitle);          

            // Table options: alternate row shading, single-row selection, column selection,
            // resizable but not draggable columns, and hidden column parameters.
            tableChart = new TableChart(ParentControl);
            tableChart.Property.IsDistinguishOddRow = true;
            tableChart.Property.IsAllowSelectedColumn = true;
            tableChart.Property.IsDrawCellBorder = true;
            tableChart.Property.IsDrawBoder = true;
            tableChart.Property.IsHasFrozenLine = true;
            tableChart.Property.IsMultiSelectRows = false;
            tableChart.Property.IsHideParamter = true;
            tableChart.Property.IsAllowDropColumn = false;
            tableChart.Property.IsAllowEditColumnWidth = true;
            tableChart.Property.IsAllowSelectedRow = true;

            tableChart.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);
            tableChart.Property.HeadMinHeight = DPIHelper.Instance.GetDPIValue(26);
            // The fund code and fund name columns take their IndicatorId values -1 and -2 from
            // this counter.
            int initIndicatorId = -1;
            // Columns 0 and 1 have zero width. FillData writes a row number into cell 0 and the
            // fund code key into cell 1, so visible data starts at column 2. Every switch in this
            // class counts column positions from there.
            CyviRa c= tableChart.AddColumn("序号",null, true, ColumnMode.NumberColumn, false, -1);
            c.Width = 0;
            c.ShowParam = false;

            c = tableChart.AddColumn("序号",null, true, ColumnMode.NumberColumn, false, -1);
            c.Width = 0;
            c.ShowParam = false;


            // Column 2 holds the fund code and column 3 the fund name. Both are text and sort as
            // strings in Sort.
            c = tableChart.AddColumn("基金代码",null, true, ColumnMode.TextColumn, false, -1);
            c.ShowParam = false;
            c.Width =DPIHelper.Instance.GetDPIValue(95);
            c.DataType = DataType.text;
            c.IndicatorId = initIndicatorId;
            initIndicatorId--;

            c = tableChart.AddColumn("基金简称",null, true, ColumnMode.TextColumn, false, -1);
            c.ShowParam = false;
            c.Width = DPIHelper.Instance.GetDPIValue(125);
            c.DataType = DataType.text;
            c.IndicatorId = initIndicatorId;
            initIndicatorId--;          

            int defaultWidth = DPIHelper.Instance.GetDPIValue(100);                     

            // Columns 4 to 18 are added in this order. Sort, FillData and GetCtrlC switch on these
            // positions: dates are at 4, 5 and 15, the classification text is at 18, and numbers
            // are everywhere else.
            AddColumn("任职日期", DataType.date, defaultWidth);
            initIndicatorId--;
            AddColumn("离职日期", DataType.date, defaultWidth);
            initIndicatorId--;
            AddColumn("任职回报", DataType.number, defaultWidth);
            initIndicatorId--;
            AddColumn("任职年化回报", DataType.number, defaultWidth);
            initIndicatorId--;
            AddColumn("基金规模(亿元)", DataType.number, DPIHelper.Instance.GetDPIValue(110));
            initIndicatorId--;
            AddColumn("近一周回报", DataType.number, defaultWidth);
            initIndicatorId--;
            AddColumn("近一月回报", DataType.number, defaultWidth);
            initIndicatorId--;
            AddColumn("近三月回报", DataType.number, defaultWidth);
            initIndicatorId--;
            AddColumn("今年以来回报", DataType.number, defaultWidth);
            initIndicatorId--;
            AddColumn("近三年回报", DataType.number, defaultWidth);
            initIndicatorId--;
            AddColumn("成立以来年化回报", DataType.number, DPIHelper.Instance.GetDPIValue(120));
            initIndicatorId--;
            AddColumn("成立日期", DataType.date, defaultWidth);
            initIndicatorId--;
            AddColumn("近一年最大回撤", DataType.number, DPIHelper.Instance.GetDPIValue(110));
            initIndicatorId--;
            AddColumn("近一年年化波动率", DataType.number, DPIHelper.Instance.GetDPIValue(120));
            initIndicatorId--;
            AddColumn("东财分类", DataType.text, defaultWidth);

            // FillDataChanged supplies the visible window, and the mouse and key events handle
            // sorting, the menu, copy and double-click navigation. Selection changes load the
            // chart.
            tableChart.FillDataChanged += TableChart_FillDataChanged;
            tableChart.TableMouseDoubleClick += TableChart_TableMouseDoubleClick;
            tableChart.TableMouseUp += TableChart_TableMouseUp;
            tableChart.TableSelectRowChange += TableChart_TableSelectRowChange;
            tableChart.TableMouseDown += TableChart_TableMouseDown;          
            tableChart.TableKeyDown += TableChart_TableKeyDown;
            Charts.Add(tableChart);
            // Typed export table. ExportDataTable leaves a cell unset when its value is missing,
            // so that cell stays DBNull instead of holding a placeholder.
            excelDt = new DataTable();
            excelDt.Columns.Add("基金代码", typeof(string));
            excelDt.Columns.Add("基金简称", typeof(string));
            excelDt.Columns.Add("任职日期", typeof(DateTime));
            excelDt.Columns.Add("离职日期", typeof(DateTime));
            excelDt.Columns.Add("任职回报", typeof(double));
            excelDt.Columns.Add("任职年化回报", typeof(double));
            excelDt.Columns.Add("基金规模(亿元)", typeof(double));
            excelDt.Columns.Add("近一周回报", typeof(double));
            excelDt.Columns.Add("近一月回报", typeof(double));
            excelDt.Columns.Add("近三月回报", typeof(double));
            excelDt.Columns.Add("今年以来回报", typeof(double));
            excelDt.Columns.Add("近三年回报", typeof(double));
            excelDt.Columns.Add("成立以来年化回报", typeof(double));
            excelDt.Columns.Add("成立日期", typeof(DateTime));
            excelDt.Columns.Add("近一年最大回撤", typeof(double));
            excelDt.Columns.Add("近一年年化波动率", typeof(double));
            excelDt.Columns.Add("东财分类", typeof(string));

            IniContextMenu();

            // Eleven indicator category codes used for the data browser. SetIndiatorParatmer edits
            // parameters by position in this list (0, 6, 8 and 9), so the order matters. The count
            // also scales the SetSumNum call after a fund list arrives.
            indicatorCodeList = new List<string>() { "100000000002480",
                         "100000000040289",
                         "100000000040311",
                         "100000000040312",
                         "100000000040319",
                         "100000000040316",
                         "100000000040320",
                         "100000000002501",
                         "100000000020873",
                         "100000000003107",
                         "100000000040180"};  

            // Subscribes to the process-wide ConnectManager. Dispose removes this handler;
            // otherwise the singleton would keep calling into this object after its fields are
            // cleared.
            ConnectManager.CreateInstance().DataPacketReceived += ManagerChart_DataPacketReceived;          
        }

        /// <summary>图表控件</summary>
        private void IniEmChart()
        {
            // The chart starts at size 0 and stays invisible until LayOut sizes it through
            // SetEmChartRect. The legend sits on the right, and the x axis reads the END_DATE
            // column that each reply fills with yyyy-MM-dd strings.
            emChart = new EmChart.ChartControl.EmChart();
            emChart.LegendPos = EmChart.LegendPos.Right;
            emChart.XAxisType = EmChart.AxisType.Enumerator;
            emChart.ShowY2ZeroLine = false;
            emChart.DataTable = dataTable;
            emChart.XAxisFiledName = "END_DATE";
            emChart.IsY2LegendNameAddFont = false;
            emChart.IsTooltipShowTitle = true;
            emChart.SetAllParamsFontColor(ColorThemeManager.CurrentColorTheme.Color_73_73_73);
            emChart.Chart.Size = new System.Drawing.Size(0, 0);
            ParentControl.Controls.Add(emChart.Chart);
            // Right-clicks on the chart open the shared menu, relabelled for image export.
            emChart.Chart.MouseDown += Chart_MouseDown;
        }

        /// <summary>右键菜单</summary>
        private void IniContextMenu()
        {
            // The menu holds a single item. Chart_MouseDown and TableChart_TableMouseDown rewrite
            // its text and Name before each show.
            List<Item> normalList = new List<Item>();
            Item item = new Item()
            {
                ItemText = "导出EXCEL",
                Name = "excel",
                Item_Type = Item.ItemType.Text
            };
            normalList.Add(item);           


            rightMenu = new DropContextMenu();
            rightMenu.IsDrawTopLine = true;
            rightMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            // Height is the item count times the item height plus 1. With one item of height 24
            // this gives 25.
            int height = (normalList.Count * normalList[0].ItemHeight) + 1;
            rightMenu.Size = new Size(DPIHelper.Instance.GetDPIValue(98), height);
            rightMenu.ItemList = normalList;
            rightMenu.SelectedItemChanged += RightMenu_SelectedItemChanged;
        }      

        /// <summary>
        /// Pass-through to the title bar's state. While true, LayOut collapses hSplit to zero
        /// height and OnMouseUp also ends an hsplit1 drag.
        /// </summary>
        public bool IsMax
        {
            get
            {
                return managerTitle.IsMax;
            }

            set
            {
                managerTitle.IsMax = value;
            }
        }

        /// <summary>
        /// True when the table is stacked above the chart; false when they sit side by side.
        /// LayOut, SetEmChartRect and OnMouseMove all branch on it.
        /// </summary>
        public bool IsUpdown
        {
            get
            {
                return managerTitle.IsUpdown;
            }
        }

        /// <summary>
        /// Drags the outer splitter to y, repaints, and returns the splitter's DrapSplit result to
        /// the caller.
        /// </summary>
        public int ModifySize(int y)
        {
            int ySize = hSplit.DrapSplit(y);
            InvalidateRegion(this);
            return ySize;
        }

        public bool IsSplitMouseDown
        {
            get
            {
                return hSplit.IsMouseDown;
            }
        }

        /// <summary>
        /// Ends an outer-splitter drag. The location argument is not used.
        /// </summary>
        public void CancelModifySize(Point location)
        {
            hSplit.CancelDrapSplit();
        }

        /// <summary>
        /// Adds one data column with hidden parameters and IndicatorId -2. Only the header, width
        /// and DataType differ between the columns it adds.
        /// </summary>
        private void AddColumn(string name, DataType dataType, int width)
        {
            CyviRa c = tableChart.AddColumn(name,null, false, ColumnMode.TextColumn, false, -1);
            c.ShowParam = false;
            c.Width = width;
            c.DataType = dataType;
            c.IndicatorId = -2;           
        }

        /// <summary>
        /// Rebuilds excelDt from stockCodeList in its current order, so the export matches the
        /// table's sort. A missing code in fundDetailDict throws KeyNotFoundException, which is
        /// logged, and excelDt then holds only the rows added before it.
        /// </summary>
        private void ExportDataTable()
        {
            try
            {
                excelDt.Rows.Clear();
                for (int i = 0; i < stockCodeList.Count; i++)
                {
                    string code = stockCodeList[i];
                    FunDetail fd = fundDetailDict[code];
                    DataRow dr = excelDt.NewRow();
                    dr[0] = fd.Code;
                    dr[1] = fd.Name;
                    // DateTime.MinValue and double.MinValue mark missing values. Those cells are
                    // left unset.
                    if (fd.StartDateTime != DateTime.MinValue)
                        dr[2] = fd.StartDateTime.ToString("yyyy-MM-dd");
                    if (fd.EndDateTime != DateTime.MinValue)
                        dr[3] = fd.EndDateTime.ToString("yyyy-MM-dd");
                    if (fd.Incumbent_return!=double.MinValue)
                        dr[4]=fd.Incumbent_return;
                    if (fd.Incumbent_Anun_return != double.MinValue)
                        dr[5]=fd.Incumbent_Anun_return;
                    if (fd.Nav != double.MinValue)
                        dr[6]=fd.Nav;
                    if (fd.Week != double.MinValue)
                        dr[7] = fd.Week;
                    if (fd.Month != double.MinValue)
                        dr[8]= fd.Month;
                    if (fd.Quarter != double.MinValue)
                        dr[9]=fd.Quarter;
                    if (fd.Year != double.MinValue)
                        dr[10] = fd.Year;
                    if (fd.ThreeYear != double.MinValue)
                        dr[11] = fd.ThreeYear;
                    if (fd.Fonnd != double.MinValue)
                        dr[12] = fd.Fonnd;
                    if (fd.FoundDateTime != DateTime.MinValue)
                        dr[13] = fd.FoundDateTime.ToString("yyyy-MM-dd");
                    if (fd.YearMaxBack != double.MinValue)
                        dr[14] = fd.YearMaxBack;
                    if (fd.Rate != double.MinValue)
                        dr[15] = fd.Rate;
                    dr[16] = fd.EmType;

                    excelDt.Rows.Add(dr);
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心-基金一览导出：" + e.StackTrace + e.Message);
            }
        }

        private void CreateSeriesForTrend(string codeLegendName,string indexLegendName,bool isOnlyOne)
        {
            // Resets the axes left by the other views. YAxixMax goes back to Double.MinValue after
            // the asset view set it to 100, and the second axis and the titles are cleared.
            emChart.YAxixMax = Double.MinValue;
            emChart.ShowY2Axis = false;
            emChart.YAxisTitle = "";
            emChart.Y2AxisTitle = "";
            emChart.YAxisUnit = "";
            seriesInfoList.Clear();

            // isOnlyOne is true when the reply has exactly one row; both series then use Area_Line
            // instead of Line. Colour indices 0 and 1 keep the fund and comparison series
            // distinct.
            CreateSequenceLine(codeLegendName, "DAY_ADJNAV_GR", 0, isOnlyOne?ChartType.Area_Line:ChartType.Line, false);
            CreateSequenceLine(indexLegendName, "PCT_CHANGE_JZ", 1, isOnlyOne ? ChartType.Area_Line : ChartType.Line, false);

            emChart.SeriesInfoList = seriesInfoList;
        }

        private void CreateSeriesForSize()
        {
            emChart.YAxixMax = Double.MinValue;
            // Size uses both axes: NAV as columns on the left, END_FUND_SHARE as a line on the
            // right.
            emChart.ShowY2Axis = true;
            emChart.YAxisTitle = "规模";
            emChart.Y2AxisTitle = "份额";
            emChart.YAxisUnit = "";
            seriesInfoList.Clear();

            CreateSequenceLine("规模", "NAV", 0, ChartType.Column, false);
            CreateSequenceLine("份额", "END_FUND_SHARE", 1, ChartType.Line, false);
            // Index 1 is the share series only because it was added second. Reordering the two
            // calls would put the wrong series on the second axis.
            seriesInfoList[1].IsY2Axis = true;

            emChart.SeriesInfoList = seriesInfoList;
        }

        private void CreateSeriesForAssets()
        {
            // The five ratios are drawn as percent columns on a 0 to 100 axis. The reply handler
            // multiplies each raw ratio by 100 so the values fit this scale.
            emChart.ShowY2Axis = false;
            emChart.YAxisTitle = "";
            emChart.Y2AxisTitle = "";
            emChart.YAxisUnit = "%";
            emChart.YAxixMax = 100;
            seriesInfoList.Clear();

            CreateSequenceLine("股票占总值比", "RIGHT_IMC_R", 0, ChartType.Column_Percent, false);
            CreateSequenceLine("基金占总值比", "TOTAL_FUND_IMC_R", 1, ChartType.Column_Percent, false);
            CreateSequenceLine("债券占总值比", "TOTAL_BOND_MARKETCAP_R", 2, ChartType.Column_Percent, false);
            CreateSequenceLine("现金占总值比", "TOTAL_MF_R", 3, ChartType.Column_Percent, false);
            CreateSequenceLine("其他占总值比", "OTHER_IMC_R", 4, ChartType.Column_Percent, false);

            emChart.SeriesInfoList = seriesInfoList;
        }      

        /// <summary>
        /// Finds the tenure range as positions in the sorted date list. sIndex is the first date on
        /// or after the start; eIndex is the first date on or after the end, and only when an end
        /// date is set. Example: dates Jan 31, Feb 28, Mar 31, Apr 30 with tenure Feb 15 to Mar 20
        /// give sIndex 1 and eIndex 2. Int32.MinValue stays wherever no match is found. These
        /// positions line up with chart rows when the reply's rows are already in ascending date
        /// order.
        /// </summary>
        private void CreateAreaShadow(List<DateTime> dTimeList, bool isHasBar, SolidBrush brush)
        {
            dTimeList.Sort();
            int sIndex = Int32.MinValue;
            int eIndex = Int32.MinValue;
            if (dTimeList.Count > 0)
            {
                // With fewer than two dates, both indices stay at Int32.MinValue.
                if (dTimeList.Count < 2)
                {
                    if (slectedFundDetail.StartDateTime < dTimeList[0])
                        sIndex = Int32.MinValue;
                    if (slectedFundDetail.EndDateTime > dTimeList[dTimeList.Count - 1])
                        eIndex = Int32.MinValue;
                }
                else
                {
                    // Scanning is skipped when both tenure dates are unset, so both indices stay
                    // Int32.MinValue.
                    if (slectedFundDetail.StartDateTime != DateTime.MinValue
                    || slectedFundDetail.EndDateTime != DateTime.MinValue)
                    {
                        bool isStarSet = false;

                        for (int i = 0; i < dTimeList.Count; i++)
                        {
                            // isStarSet keeps the first match, so later dates on or after the
                            // start do not move sIndex.
                            if (dTimeList[i] >= slectedFundDetail.StartDateTime && !isStarSet)
                            {
                                sIndex = i;
                                isStarSet = true;
                            }
                            // A still-serving manager has EndDateTime MinValue, so eIndex is never
                            // set and the loop runs to the end.
                            if (dTimeList[i] >= slectedFundDetail.EndDateTime
                                && slectedFundDetail.EndDateTime != DateTime.MinValue)
                            {
                                eIndex = i;
                                break;
                            }
                        }
                    }
                }               
            }

            SeriesInfo areaShadowInfo = new SeriesInfo();
            areaShadowInfo.LegendName = "在任区间";
            areaShadowInfo.Visible = true;
            areaShadowInfo.ChartType = ChartType.AreaShadow;
            areaShadowInfo.AreaShadowBrush = brush;
            areaShadowInfo.AreaShadowsStartIndex = sIndex;
            areaShadowInfo.AreaShadowsEndIndex = eIndex;
            areaShadowInfo.IsHasBar = isHasBar;
            seriesInfoList.Add(areaShadowInfo);
        }

        /// <summary>
        /// Same shading entry as the overload above, but with the start and end positions supplied
        /// directly instead of searched from dates.
        /// </summary>
        private void CreateAreaShadow(bool isHasBar, SolidBrush brush,int startDateIndex,int endDateIndex)
        {
            SeriesInfo areaShadowInfo = new SeriesInfo();
            areaShadowInfo.LegendName = "在任区间";
            areaShadowInfo.Visible = true;
            areaShadowInfo.ChartType = ChartType.AreaShadow;
            areaShadowInfo.AreaShadowBrush = brush;
            areaShadowInfo.AreaShadowsStartIndex = startDateIndex;
            areaShadowInfo.AreaShadowsEndIndex = endDateIndex;
            areaShadowInfo.IsHasBar = isHasBar;
            seriesInfoList.Add(areaShadowInfo);
        }

        /// <summary>
        /// Appends one plotted series. colorIndex becomes the series Index. Callers pass isY2Axis
        /// false and switch an entry to the second axis afterwards where needed.
        /// </summary>
        private void CreateSequenceLine(string legendName, string filedName, int colorIndex, ChartType chartType,bool isY2Axis=false)
        {
            //线
            SeriesInfo seriesInfo = new SeriesInfo();
            seriesInfo.LegendName = legendName;
            seriesInfo.FiledName = filedName;
            seriesInfo.Visible = true;
            seriesInfo.Index = colorIndex;
            seriesInfo.ChartType = chartType;
            seriesInfo.IsY2Axis=isY2Axis;
            seriesInfoList.Add(seriesInfo);
        }

        /// <summary>
        /// Double.MinValue and Double.MaxValue both mean no value and show as "--". Any other value
        /// is formatted with the given format string.
        /// </summary>
        private string GetValue(double dou,string format)
        {
            if (dou == Double.MinValue || dou == Double.MaxValue)
                return "--";
            else
                return dou.ToString(format);
        }

        /// <summary>
        /// Runs on the parent's thread through Invoke. Drawing is skipped at zero height, and the
        /// reply handler sets isReDraw for that case. Exceptions are logged along with emChart's
        /// text.
        /// </summary>
        private void DrawChart()
        {
            try
            {
                if (Height > 0)
                    emChart.DrawChart(); 
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：基金一览 " + e.Message + e.StackTrace+"__"+emChart?.ToString());
            }
        }

        /// <summary>
        /// Positions 6 to 17 except 15 sort by their double values. Positions 2 to 5, 15 and 18
        /// sort as strings. Dates compare as yyyy-MM-dd text, which orders the same as the dates:
        /// "2019-03-01" comes before "2020-01-15". A missing date formats as "0001-01-01" and comes
        /// first ascending, and a missing number (double.MinValue) also comes first. The result
        /// replaces stockCodeList, so callers must refill the table afterwards.
        /// </summary>
        private void Sort(bool isAsc)
        {
            if (sortColIndex < 0)
                return;

            // Columns 15 and 18 fall inside the numeric range but hold a date and text, so they
            // are sent to the string branch.
            if (sortColIndex >= 6 && sortColIndex != 15 && sortColIndex != 18)
            {
                List<FieldValueEntity<Double>> doubleFieldList = new List<FieldValueEntity<Double>>(stockCodeList.Count);
                foreach (string stockCode in stockCodeList)
                {
                    double value = 0;
                    switch (sortColIndex)
                    {
                        case 6:
                            value = fundDetailDict[stockCode].Incumbent_return;
                            break;
                        case 7:
                            value = fundDetailDict[stockCode].Incumbent_Anun_return;
                            break;
                        case 8:
                            value = fundDetailDict[stockCode].Nav;
                            break;
                        case 9:
                            value = fundDetailDict[stockCode].Week;
                            break;
                        case 10:
                            value = fundDetailDict[stockCode].Month;
                            break;
                        case 11:
                            value = fundDetailDict[stockCode].Quarter;
                            break;
                        case 12:
                            value = fundDetailDict[stockCode].Year;
                            break;
                        case 13:
                            value = fundDetailDict[stockCode].ThreeYear;
                            break;
                        case 14:
                            value = fundDetailDict[stockCode].Fonnd;
                            break;
                        case 16:
                            value = fundDetailDict[stockCode].YearMaxBack;
                            break;
                        case 17:
                            value = fundDetailDict[stockCode].Rate;
                            break;
                    }
                    doubleFieldList.Add(new FieldValueEntity<double>(value, stockCode));
                }
                stockCodeList = ResultSort(doubleFieldList, isAsc);
            }
            else
            {
                List<FieldValueEntity<string>> stringFieldList = new List<FieldValueEntity<string>>(stockCodeList.Count);
                foreach (string stockCode in stockCodeList)
                {
                    string value = "";
                    switch (sortColIndex)
                    {
                        case 2:
                            value = fundDetailDict[stockCode].Code;
                            break;
                        case 3:
                            value = fundDetailDict[stockCode].Name;
                            break;
                        case 4:
                            value = fundDetailDict[stockCode].StartDateTime
                                .ToString("yyyy-MM-dd");
                            break;
                        case 5:
                            value = fundDetailDict[stockCode].EndDateTime
                                .ToString("yyyy-MM-dd");
                            break;
                        case 15:
                            value = fundDetailDict[stockCode].FoundDateTime
                                .ToString("yyyy-MM-dd");
                            break;
                        case 18:
                            value = fundDetailDict[stockCode].EmType;
                            break;
                    }
                    stringFieldList.Add(new FieldValueEntity<string>(value, stockCode));
                }
                stockCodeList = ResultSort(stringFieldList, isAsc);
            }
        }

        /// <summary>
        /// Sorts by FieldValueEntity's own ordering and returns the codes. Descending order reads
        /// the ascending list backwards. Example: values 3, 1, 2 for codes A, B, C give B, C, A
        /// ascending and A, C, B descending.
        /// </summary>
        private List<string> ResultSort(List<FieldValueEntity<string>> stringFieldList, bool isAsc)
        {
            List<string> list = new List<string>();
            stringFieldList.Sort();
            if (isAsc)
            {
                for (int i = 0; i < stringFieldList.Count; i++)
                {
                    list.Add(stringFieldList[i].FieldCode);
                }
            }
            else
            {
                for (int i = stringFieldList.Count - 1; i >= 0; i--)
                {
                    list.Add(stringFieldList[i].FieldCode);
                }
            }
            return list;
        }

        /// <summary>
        /// Same procedure as the string overload, applied to numeric values.
        /// </summary>
        private List<string> ResultSort(List<FieldValueEntity<Double>> stringFieldList, bool isAsc)
        {
            List<string> list = new List<string>();
            stringFieldList.Sort();
            if (isAsc)
            {
                for (int i = 0; i < stringFieldList.Count; i++)
                {
                    list.Add(stringFieldList[i].FieldCode);
                }
            }
            else
            {
                for (int i = stringFieldList.Count - 1; i >= 0; i--)
                {
                    list.Add(stringFieldList[i].FieldCode);
                }
            }
            return list;
        }

        /// <summary>
        /// Builds two tab-separated lines for the clipboard: the headers of columns 2 to 18 and the
        /// values of the first selected fund, formatted as FillData shows them. It returns an empty
        /// string when nothing is selected.
        /// </summary>
        private string GetCtrlC()
        {
            if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0)
                return "";
            FunDetail current = fundDetailDict.ContainsKey(tableChart.SelectedCodeList[0]) ? fundDetailDict[tableChart.SelectedCodeList[0]] : null;

            // The user's format string is used only when DataCore's flag is on and the browser
            // type is one of those listed; otherwise DataCore's default FormatString is used.
            // FillData repeats this expression, so keep the two in step.
            string Format = DataCore.CreateInstance().IsUserFormatString
                && (browser_Type == BrowserType.Block
                || browser_Type == BrowserType.BOND
                || browser_Type == BrowserType.STOCK
                || browser_Type == BrowserType.FUND
                || browser_Type == BrowserType.REITS
                || browser_Type == BrowserType.InsuranceFinancial
                || browser_Type == BrowserType.BrokerageFinancial
                || browser_Type == BrowserType.Pensions
                || browser_Type == BrowserType.SunshinePrivate
                || browser_Type == BrowserType.TrustFinancial
                || browser_Type == BrowserType.BankFinancial
            ) ? DataCore.CreateInstance().userFormatString : DataCore.CreateInstance().FormatString;

            StringBuilder sb = new StringBuilder();
            string param = "";
            string content = "";
            for (int j = 2; j < tableChart.ColumnList.Count; j++)
            {
                CyviRa column = tableChart.ColumnList[j];
                // A header is either the column's Header or its ParamContext pieces joined
                // together. A trailing newline on the text built so far is removed before the tab.
                if (column.ParamContext == null || column.ParamContext.Count == 0)
                    param += column.Header + "\t";
                else
                {
                    for (int z = 0; z < column.ParamContext.Count; z++)
                    {
                        param += column.ParamContext[z];
                    }
                    if (param.EndsWith("\n"))
                        param = param.Substring(0, param.Length - 1);
                    param += "\t";
                }
                switch (j)
                {
                    case 2:
                        content += current.Code + "\t";
                        break;
                    case 3:
                        content += current.Name + "\t";
                        break;
                    case 4:
                        // Dates are formatted directly, while numbers go through GetValue so
                        // missing values copy as "--".
                        content += current.StartDateTime.ToString("yyyy-MM-dd") + "\t";
                        break;
                    case 5:
                        content += current.EndDateTime == DateTime.MinValue
                            ? "--\t" : current.EndDateTime.ToString("yyyy-MM-dd") + "\t";
                        break;
                    case 6:
                        content += GetValue(current.Incumbent_return, Format) + "\t";
                        break;
                    case 7:
                        content += GetValue(current.Incumbent_Anun_return, Format) + "\t";
                        break;
                    case 8:
                        content += GetValue(current.Nav, Format) + "\t";
                        break;
                    case 9:
                        content += GetValue(current.Week, Format) + "\t";
                        break;
                    case 10:
                        content += GetValue(current.Month, Format) + "\t";
                        break;
                    case 11:
                        content += GetValue(current.Quarter, Format) + "\t";
                        break;
                    case 12:
                        content += GetValue(current.Year, Format) + "\t";
                        break;
                    case 13:
                        content += GetValue(current.ThreeYear, Format) + "\t";
                        break;
                    case 14:
                        content += GetValue(current.Fonnd, Format) + "\t";
                        break;
                    case 15:
                        content += current.FoundDateTime.ToString("yyyy-MM-dd") + "\t";
                        break;
                    case 16:
                        content += GetValue(current.YearMaxBack, Format) + "\t";
                        break;
                    case 17:
                        content += GetValue(current.Rate, Format) + "\t";
                        break;
                    case 18:
                        content += current.EmType + "\t";
                        break;
                }               
            }
            sb.AppendLine(param);
            sb.AppendLine(content);
            return sb.ToString();
        }

        private void ToBrowser()
        {
            // Fund codes are collected in the table's current order and joined with commas into
            // the page address.
            List<string> codes = new List<string>();
            for (int i = 0; i < stockCodeList.Count; i++)
            {
                codes.Add((fundDetailDict[stockCodeList[i]]).Code);
            }            

            // The page's fund name is the title text, or "Sheet1" when the title is empty.
            string tile = string.IsNullOrEmpty(managerTitle.Title) ? "Sheet1" : managerTitle.Title;
            string url = "EM://stockdatacenter?type=browser&modType=FUND&isFundManager=true&fundName=" + tile;
            url += "&code=" + string.Join(",", codes.ToArray());

            // Indicator ids are added only when SetIndiatorParatmer has produced some.
            if (indIdList != null && indIdList.Count > 0)
                url += "&indId=" + string.Join("|", indIdList.ToArray());
            // The page is opened owned by the parent window's handle when a parent exists,
            // otherwise by IntPtr.Zero.
            ServiceHelper.GetService<IApp>().OpenPage("基金数据浏览器",
                url, false,
                ParentControl == null ? IntPtr.Zero : ParentControl.Handle);
        }       

        /// <summary>接收联动</summary>
        public void SetTitle(string code, string title)
        {
            if (titleCode == code)
                return;

            titleCode = code;
            managerTitle.Title = title;
            fundDetail = new FundDetailDataPacket(titleCode);
            ConnectManager.CreateInstance().Request(fundDetail);
        }

        #region 表格事件
        /// <summary>表格选中行变更</summary>
        private void TableChart_TableSelectRowChange()
        {
            if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0)
                return;
            string selectedCode = tableChart.SelectedCodeList[0];
            slectedFundDetail = fundDetailDict.ContainsKey(selectedCode) ? fundDetailDict[selectedCode] : null;
            if(slectedFundDetail==null)
                return;

            managerTitle.SetUI(slectedFundDetail.FoundDateTime, 
                slectedFundDetail.EndDateTime==DateTime.MinValue?DateTime.Now:slectedFundDetail.EndDateTime,
                "");
            Request();

        }

        /// <summary>
        /// Ctrl+Home and Ctrl+End jump to the first or last row and return true. Ctrl+C copies
        /// GetCtrlC's text but returns false, so that keystroke is not reported as handled.
        /// </summary>
        private bool TableChart_TableKeyDown(object sender, KeyEventArgs e)
        {
            bool eventHandle = false;
            if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.Home)
            {
                tableChart.Home();
                return true;
            }
            else if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.End)
            {
                tableChart.End();
                return true;
            }
            else if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.C)
            {
                Clipboard.SetDataObject(GetCtrlC());
            }            
            return eventHandle;
        }

        /// <summary>
        /// A left click on a header sorts by that column. Each click flips the column's IsAsc and
        /// clears the mark on the previously sorted column. Mouse-ups that end a column swap are
        /// ignored.
        /// </summary>
        private void TableChart_TableMouseUp(MouseEventArgs e, int colIndex, int rowIndex, bool isSwap)
        {
            if (isSwap)
                return;
            if (e.Button == MouseButtons.Left)
            {
                if (colIndex < 0 || colIndex > tableChart.ColumnList.Count - 1)
                    return;
                CyviRa ecol = tableChart.ColumnList[colIndex];
                if (ecol.HeaderRect.Contains(e.Location))
                {
                    if (sortCol != null)
                        sortCol.IsSort = false;
                    ecol.IsSort = true;
                    // Direction is stored per column, so returning to a column continues from that
                    // column's last direction.
                    ecol.IsAsc = !ecol.IsAsc;
                    sortCol = ecol;
                    sortColIndex = colIndex;
                    Sort(ecol.IsAsc);
                    FillData();
                }
            }
        }

        /// <summary>
        /// Shows the Excel menu only for right-clicks inside the table's used area. Clicks right of
        /// the clicked column's header or below the last shown row are ignored; with no rows,
        /// anything below the header is ignored.
        /// </summary>
        private void TableChart_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            if (e.Button != MouseButtons.Right)
                return;
            if (e.Location.X > tableChart.ColumnList[colIndex].HeaderRect.Right)
                return;

            if (rowList != null && rowList.Count > 0)
            {
                // The last on-screen row is clamped to rowList's size. Example: firstRowIndex 0,
                // lastRowIndex 10 and 8 row objects give lastIndex 9, which is cut to 7.
                int lastIndex = lastRowIndex - firstRowIndex - 1;
                if (lastIndex > rowList.Count - 1)
                    lastIndex = rowList.Count - 1;
                if (e.Location.Y > rowList[lastIndex].CellList[0].TextRect.Bottom)
                    return;
            }
            else
            {
                if (e.Location.Y > tableChart.ColumnList[colIndex].HeaderRect.Bottom)
                    return;
            }

            // The chart's right-click renames the shared item, so it is set back to the Excel
            // entry here.
            rightMenu.ItemList[0].ItemText = "导出EXCEL";
            rightMenu.ItemList[0].Name = "excel";
            
            rightMenu.Show(ParentControl, e.Location, "");
        }

        /// <summary>
        /// A left double-click below the header opens depth data for the selected fund's code.
        /// </summary>
        private void TableChart_TableMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            CyviRa ecol = tableChart.ColumnList[2];
            if (e.Location.Y <= ecol.HeaderRect.Bottom)
                return;
            if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0)
                return;
            FunDetail current = fundDetailDict.ContainsKey(tableChart.SelectedCodeList[0]) ? fundDetailDict[tableChart.SelectedCodeList[0]] : null;
            if (fundDetail == null)
                return;

            ExternalInterface.DepthData(current.Code);
        }

        /// <summary>接收数据回来后的刷新</summary>
        private void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex
            , int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            this.rowList = rowList;
            firstColIndex = firstColumnIndex;
            lastColIndex = lastColumnIndex;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            FillData();
        }

        private void FillData()
        {
            try
            {
                string format = DataCore.CreateInstance().IsUserFormatString
                && (browser_Type == BrowserType.Block
                || browser_Type == BrowserType.BOND
                || browser_Type == BrowserType.STOCK
                || browser_Type == BrowserType.FUND
                || browser_Type == BrowserType.REITS
                || browser_Type == BrowserType.InsuranceFinancial
                || browser_Type == BrowserType.BrokerageFinancial
                || browser_Type == BrowserType.Pensions
                || browser_Type == BrowserType.SunshinePrivate
                || browser_Type == BrowserType.TrustFinancial
                || browser_Type == BrowserType.BankFinancial
            ) ? DataCore.CreateInstance().userFormatString : DataCore.CreateInstance().FormatString;

                // Example: firstRowIndex 20 and lastRowIndex 35 give 15 rows, and row object 0
                // shows stockCodeList[20].
                int count = lastRowIndex - firstRowIndex;
                for (int i = 0; i < count; i++)
                {
                    GarmeRia row = rowList[i];
                    //序号位不填自动
                    row.CellList[0].CellValue = (i + 1).ToString();

                    string stockCode = stockCodeList[i + firstRowIndex];
                    // Cell 1 is the hidden key column. It holds the fund code used to look the row
                    // up.
                    row.CellList[1].CellValue = stockCode;

                    FunDetail current = fundDetailDict.ContainsKey(stockCode) ? fundDetailDict[stockCode] : null;
                    if (current != null)
                    {
                        row.CellList[2].CellValue = current.Code;
                        row.CellList[3].CellValue = current.Name;
                    }

                    // FunctionHelper.FirstVisibleCellIndex gives the starting cell position. It is
                    // incremented before each write, so the cells of the columns from
                    // firstColIndex to lastColIndex follow on in order.
                    int visibleIndex = FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, 3);
                    for (int j = firstColIndex; j <= lastColIndex; j++)
                    {
                        if (visibleIndex > row.CellList.Count - 1)
                        {
                            break;
                        }
                        visibleIndex++;
                        switch (j)
                        {
                            case 4:
                                row.CellList[visibleIndex].CellValue = current.StartDateTime.ToString("yyyy-MM-dd");
                                break;
                            case 5:
                                // A missing tenure end means the manager is still serving, shown
                                // as "--".
                                row.CellList[visibleIndex].CellValue = current.EndDateTime == DateTime.MinValue
                                    ? "--" : current.EndDateTime.ToString("yyyy-MM-dd");
                                break;
                            case 6:
                                row.CellList[visibleIndex].CellValue = GetValue(current.Incumbent_return, format);
                                break;
                            case 7:
                                row.CellList[visibleIndex].CellValue = GetValue(current.Incumbent_Anun_return, format);
                                break;
                            case 8:
                                row.CellList[visibleIndex].CellValue = GetValue(current.Nav, format);
                                break;
                            case 9:
                                row.CellList[visibleIndex].CellValue = GetValue(current.Week, format);
                                break;
                            case 10:
                                row.CellList[visibleIndex].CellValue = GetValue(current.Month, format);
                                break;
                            case 11:
                                row.CellList[visibleIndex].CellValue = GetValue(current.Quarter, format);
                                break;
                            case 12:
                                row.CellList[visibleIndex].CellValue = GetValue(current.Year, format);
                                break;
                            case 13:
                                row.CellList[visibleIndex].CellValue = GetValue(current.ThreeYear, format);
                                break;
                            case 14:
                                row.CellList[visibleIndex].CellValue = GetValue(current.Fonnd, format);
                                break;
                            case 15:
                                row.CellList[visibleIndex].CellValue = current.FoundDateTime.ToString("yyyy-MM-dd");
                                break;
                            case 16:
                                row.CellList[visibleIndex].CellValue = GetValue(current.YearMaxBack, format);
                                break;
                            case 17:
                                row.CellList[visibleIndex].CellValue = GetValue(current.Rate, format);
                                break;
                            case 18:
                                row.CellList[visibleIndex].CellValue = current.EmType;
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Right-click on the chart relabels the shared item for image export. The chart-local
        /// point is shifted by the chart's Left and Top so the menu opens at the right spot in
        /// ParentControl.
        /// </summary>
        private void Chart_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            rightMenu.ItemList[0].ItemText = "导出图片";
            rightMenu.ItemList[0].Name = "data";
            rightMenu.Show(ParentControl, new Point(emChart.Chart.Left + e.Location.X, emChart.Chart.Top + e.Location.Y), "");
        }

        /// <summary>
        /// The Name "excel" maps to a data export. Any other Name, including the chart's "data",
        /// maps to an image export.
        /// </summary>
        private void RightMenu_SelectedItemChanged(Item item)
        {
            ManagerTitle_ExportExcelClick(item.Name == "excel"?ManagerTitle.ExportType.Data: ManagerTitle.ExportType.Image);
           
        }

        /// <summary>按钮点击事件</summary>
        private void ManagerTitle_ButtonClick(string id)
        {
            switch (id)
            {
                case "ok":
                    Request();
                    break;
                case "browser":
                    // Indicator entities already known to DataCore are used at once. If they are
                    // not known, they are requested, and the IndicatorEntityList reply finishes
                    // the job by calling ToBrowser on the parent's thread.
                    Dictionary<string, IndicatorEntity> dict
                        = DataCore.CreateInstance().GetIndicatorEntityListByCategoryCodes(indicatorCodeList, false);
                    if (dict == null)
                    {
                        _indicatorEntityListDataPacket = new IndicatorEntityListDataPacket(indicatorCodeList);
                        ConnectManager.CreateInstance().Request(_indicatorEntityListDataPacket);
                    }
                    else
                    {
                        SetIndiatorParatmer(dict);
                        ToBrowser();
                    }                    
                    break;
                case "updown":
                    // Stacking changes the layout, so dragged sizes are dropped and LayOut falls
                    // back to defaults.
                    tableWidth = 0;
                    tableHeight = 0;
                    if (ButtonClick != null)
                        ButtonClick(id);
                    LayOut();
                    break;
                case "restore":
                case "close":
                    if (ButtonClick != null)
                        ButtonClick(id);
                    break;
            }           
        }

        /// <summary>图表导出事件</summary>
        private void ManagerTitle_ExportExcelClick(ManagerTitle.ExportType exportType = ManagerTitle.ExportType.DataAndImage)
        {
            switch (exportType)
            {
                case ManagerTitle.ExportType.Image:
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "Image Files|*.jpg;*.jpeg;*.jpe";//保存文件的格式
                    // The suggested name is the selected code and the indicator type; with no
                    // selection it starts with "_".
                    saveFileDialog.FileName = slectedFundDetail?.Code + "_"+managerTitle.IndSelectedType+".jpg";
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (!string.IsNullOrEmpty(saveFileDialog.FileName))
                        {
                            try
                            {
                                // After saving, the file is started as a process with the image
                                // viewer arguments. Save or start failures are logged only.
                                Image image2 = emChart.GetImage();
                                image2.Save(saveFileDialog.FileName);
                                System.Diagnostics.Process p = new System.Diagnostics.Process();
                                p.StartInfo.FileName = saveFileDialog.FileName;
                                p.StartInfo.Arguments = @"rundll32.exe C://WINDOWS//system32//shimgvw.dll,ImageView_Fullscreen";
                                p.Start();
                            }
                            catch (Exception e)
                            {
                                LogUtility.LogTableMessage("数据中心-基金一览：" + e.Message + e.StackTrace);
                            }

                        }
                    }
                    break;

                case ManagerTitle.ExportType.Data:                    
                    ExportDataTable();
                    DataCore.CreateInstance().ExportDataToExcel(browser_Type, excelDt,managerTitle.Title+"_历任基金.xls");
                    break;
                default:
                    ExportDataTable();
                    DataTableData dt = new DataTableData(excelDt, new Point(0, 0));
                    // The image is placed at a point whose second coordinate is three past the
                    // column count: with 17 columns it is (2, 20).
                    ImageData image = new ImageData(emChart.GetImage(), 0, new Point(2, excelDt.Columns.Count+3));
                    DataCore.CreateInstance().ExportDataToExcel(browser_Type, new List<DataTableData>() { dt },new List<ImageData>() { image }, managerTitle.Title + "_基金一览.xls");

                    break;
            }
        }
        /// <summary>
        /// Indicator chosen in the title bar. It stays null until the user picks one, and Request
        /// then reads managerTitle.SelectedInd.
        /// </summary>
        private string indType;
        /// <summary>切换指标下拉框</summary>
        private void ManagerTitle_IndicatorSelectedChanged(string id)
        {
           
            indType = id;
            Request();
        }

        /// <summary>请求数据</summary>
        private void Request()
        {
            if (slectedFundDetail == null)
                return;

            if (indType == null)
                indType = managerTitle.SelectedInd;
            if (!DataCore.CreateInstance().IsHasFlow(ParentControl))
            {
                return;
            }
            switch (indType)
            {
                case "performance":
                    fundTrend = new FundTrendDataPacket(slectedFundDetail.Code,
                        managerTitle.StartDateTime, managerTitle.EndDateTime);
                    ConnectManager.CreateInstance().Request(fundTrend);
                    break;
                case "size":
                    fundSize = new FundSizeDataPacket(slectedFundDetail.Code,
                        managerTitle.StartDateTime, managerTitle.EndDateTime);
                    ConnectManager.CreateInstance().Request(fundSize);
                    break;
                case "asset":
                    fundAsset = new FundAssetsDataPacket(slectedFundDetail.Code,
                        managerTitle.StartDateTime, managerTitle.EndDateTime);
                    ConnectManager.CreateInstance().Request(fundAsset);
                    break;
            }
        }

        /// <summary>接收数据</summary>
        private void ManagerChart_DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            try
            {
                switch (e.DataPacket.RequestId)
                {
                    case RequestType.IndicatorEntityList:
                        if (e.DataPacket != null && _indicatorEntityListDataPacket != null
                                    && e.DataPacket.MsgId == _indicatorEntityListDataPacket.MsgId)
                        {
                            // Entity data is read back from DataCore once the reply arrives, then
                            // ToBrowser runs on the parent's thread.
                            Dictionary<string, IndicatorEntity> dict = DataCore.CreateInstance().GetIndicatorEntityListByCategoryCodes(_indicatorEntityListDataPacket.CategoryCodeList, true);
                            if (dict == null)
                                return;
                            SetIndiatorParatmer(dict);
                            AddControlDelegate ToBrowserDelegate = new AddControlDelegate(ToBrowser);
                            ParentControl.Invoke(ToBrowserDelegate);
                        }
                        break;
                    case RequestType.FundDetail:
                        if (e.DataPacket != null && fundDetail != null && e.DataPacket.MsgId==fundDetail.MsgId)
                        {
                            // New collections are created so an empty reply clears the table. A
                            // non-empty reply's dictionary is used as is, and its codes are copied
                            // into the new list, which Sort may later replace.
                            fundDetailDict = new Dictionary<string, FunDetail>();
                            stockCodeList = new List<string>();
                            if (fundDetail.FunDetailDict != null && fundDetail.FunDetailDict.Count > 0)
                                fundDetailDict = fundDetail.FunDetailDict;
                            if (fundDetail.StockCodeList != null && fundDetail.StockCodeList.Count > 0)
                                stockCodeList.AddRange(fundDetail.StockCodeList);

                            tableChart.CodeList = stockCodeList;
                            tableChart.RowCount = stockCodeList.Count;
                            tableChart.SetHScrollBar(false);
                            if (stockCodeList != null && stockCodeList.Count > 0)
                            {
                                // An active sort is reapplied in its current direction before the
                                // first row is selected, so the top row after sorting is the one
                                // selected.
                                if(sortCol!=null)
                                {
                                    Sort(sortCol.IsAsc);
                                    tableChart.SetSelectedCode(stockCodeList[0]);
                                }
                                else
                                {
                                    tableChart.SetSelectedCode(stockCodeList[0]);
                                }                               
                            }
                            FillData();
                            // With no funds, the chart is emptied and its axes reset, deferring
                            // the draw if there is no height.
                            if (stockCodeList.Count == 0)
                            {
                                dataTable.Rows.Clear();
                                emChart.YAxixMax = Double.MinValue;
                                emChart.ShowY2Axis = false;
                                emChart.YAxisTitle = "";
                                emChart.Y2AxisTitle = "";
                                emChart.YAxisUnit = "";
                                seriesInfoList.Clear();

                                emChart.SeriesInfoList = seriesInfoList;
                                if (Height <= 0)
                                {
                                    isReDraw = true;
                                    return;
                                }

                                ParentControl.Invoke(new DrawSequenceChartDelegate(DrawChart));
                            }
                            if (tableChart.RowCount > 0)
                                DataCore.CreateInstance().SetSumNum(tableChart.RowCount*indicatorCodeList.Count);
                        }
                        break;
                    case RequestType.FundTrend:
                        if (e.DataPacket != null && fundTrend != null && e.DataPacket.MsgId == fundTrend.MsgId)
                        {
                            if (stockCodeList.Count == 0)
                                return;

                            Stopwatch sw = Stopwatch.StartNew();

                            // Columns are rebuilt because the size and asset views leave different
                            // ones behind.
                            dataTable.Rows.Clear();
                            dataTable.Columns.Clear();
                            dataTable.Columns.Add("END_DATE", typeof(String));
                            dataTable.Columns.Add("DAY_ADJNAV_GR", typeof(double));
                            dataTable.Columns.Add("PCT_CHANGE_JZ", typeof(double));
                            string code = "";
                            string name = "";
                            List<DateTime> dTimeList = new List<DateTime>();
                            int dataCount = fundTrend.dt.Rows.Count;
                            foreach (DataRow row in fundTrend.dt.Rows)
                            {
                                // Legend names come from the first row with non-empty values in
                                // SECURITY_NAME_ABBR and SECURITY_NAME.
                                if (String.IsNullOrEmpty(code))
                                    code = row["SECURITY_NAME_ABBR"].ToString();
                                if (String.IsNullOrEmpty(name))
                                    name = row["SECURITY_NAME"].ToString();

                                DataRow dr = dataTable.NewRow();
                                DateTime date;
                                // A row whose END_DATE does not parse is still added, but its date
                                // is missing from dTimeList.
                                if (DateTime.TryParse(row["END_DATE"].ToString(), out date))
                                {
                                    dr["END_DATE"] = date.ToString("yyyy-MM-dd");
                                    dTimeList.Add(date);
                                }                                    
                                dr["DAY_ADJNAV_GR"] = row["DAY_ADJNAV_GR"];
                                dr["PCT_CHANGE_JZ"] = row["PCT_CHANGE_JZ"];
                                dataTable.Rows.Add(dr);
                            }
                            CreateSeriesForTrend(code, name, dataTable.Rows.Count == 1);
                            CreateAreaShadow(dTimeList, false, BrushManager.Brush_75_154_181_228);

                            if (Height <= 0)
                            {
                                isReDraw = true;
                                return;
                            }

                            ParentControl.Invoke(new DrawSequenceChartDelegate(DrawChart));
                            LogUtility.LogTableMessage("fundTrend  处理数据并绘制 耗时：" + sw.ElapsedMilliseconds + "ms");
                            // Example: 40 rows pass 120 to SetSumNum, the row count times the
                            // three columns.
                            if (dataCount > 0)
                                DataCore.CreateInstance().SetSumNum(dataCount*3);
                        }
                        break;
                    case RequestType.FundSize:
                        if (e.DataPacket != null && fundSize != null && e.DataPacket.MsgId == fundSize.MsgId)
                        {
                            if (stockCodeList.Count == 0)
                                return;

                            dataTable.Rows.Clear();
                            dataTable.Columns.Clear();
                            dataTable.Columns.Add("END_DATE", typeof(String));
                            dataTable.Columns.Add("NAV", typeof(double));
                            dataTable.Columns.Add("END_FUND_SHARE", typeof(double));
                            int dataCount = fundSize.dt.Rows.Count;
                            List<DateTime> dTimeList = new List<DateTime>();
                            foreach (DataRow row in fundSize.dt.Rows)
                            {
                                DataRow dr = dataTable.NewRow();
                                DateTime date;
                                // Same parsing as the trend case. The dates feed the shading,
                                // which here spans bars.
                                if (DateTime.TryParse(row["END_DATE"].ToString(), out date))
                                {
                                    dr["END_DATE"] = date.ToString("yyyy-MM-dd");
                                    dTimeList.Add(date);
                                }
                                dr["NAV"] = row["NAV"];
                                dr["END_FUND_SHARE"] = row["END_FUND_SHARE"];
                                dataTable.Rows.Add(dr);
                            }
                            CreateSeriesForSize();
                            CreateAreaShadow(dTimeList, true, BrushManager.Brush_75_154_181_228);

                            if (Height <= 0)
                            {
                                isReDraw = true;
                                return;
                            }

                            ParentControl.Invoke(new DrawSequenceChartDelegate(DrawChart));
                            if (dataCount > 0)
                                DataCore.CreateInstance().SetSumNum(dataCount*3);
                        }
                        break;
                    case RequestType.FundAssets:
                        if (e.DataPacket != null && fundAsset != null && e.DataPacket.MsgId == fundAsset.MsgId)
                        {
                            if (stockCodeList.Count == 0)
                                return;

                            dataTable.Rows.Clear();
                            dataTable.Columns.Clear();
                            dataTable.Columns.Add("END_DATE", typeof(String));
                            dataTable.Columns.Add("RIGHT_IMC_R", typeof(double));
                            dataTable.Columns.Add("TOTAL_FUND_IMC_R", typeof(double));
                            dataTable.Columns.Add("TOTAL_BOND_MARKETCAP_R", typeof(double));
                            dataTable.Columns.Add("TOTAL_MF_R", typeof(double));
                            dataTable.Columns.Add("OTHER_IMC_R", typeof(double));
                            int dataCount = fundAsset.dt.Rows.Count;
                            List<DateTime> dTimeList = new List<DateTime>();
                            foreach (DataRow row in fundAsset.dt.Rows)
                            {
                                DataRow dr = dataTable.NewRow();
                                DateTime date;
                                if (DateTime.TryParse(row["END_DATE"].ToString(), out date))
                                {
                                    dr["END_DATE"] = date.ToString("yyyy-MM-dd");
                                    dTimeList.Add(date);
                                }
                                // Ratios are scaled to percent: 0.253 becomes 25.3. Values that do
                                // not parse leave the cell empty.
                                double RIGHT_IMC_R;
                                if (double.TryParse(row["RIGHT_IMC_R"].ToString(), out RIGHT_IMC_R))
                                { 
                                    dr["RIGHT_IMC_R"] = RIGHT_IMC_R*100;
                                }
                                double TOTAL_FUND_IMC_R;
                                if (double.TryParse(row["TOTAL_FUND_IMC_R"].ToString(), out TOTAL_FUND_IMC_R))
                                {
                                    dr["TOTAL_FUND_IMC_R"] = TOTAL_FUND_IMC_R*100;
                                }
                                double TOTAL_BOND_MARKETCAP_R;
                                if (double.TryParse(row["TOTAL_BOND_MARKETCAP_R"].ToString(), out TOTAL_BOND_MARKETCAP_R))
                                {
                                    dr["TOTAL_BOND_MARKETCAP_R"] = TOTAL_BOND_MARKETCAP_R*100;
                                }
                                double TOTAL_MF_R;
                                if (double.TryParse(row["TOTAL_MF_R"].ToString(), out TOTAL_MF_R))
                                {
                                    dr["TOTAL_MF_R"] = TOTAL_MF_R*100;
                                }                                   
                                double OTHER_IMC_R;
                                if (double.TryParse(row["OTHER_IMC_R"].ToString(), out OTHER_IMC_R))
                                {                                   
                                    dr["OTHER_IMC_R"] = OTHER_IMC_R*100;
                                }                                                                  
                                dataTable.Rows.Add(dr);
                            }                            
                            CreateSeriesForAssets();
                            CreateAreaShadow(dTimeList, true, BrushManager.Brush_40_249_59_59);

                            if (Height <= 0)
                            {
                                isReDraw = true;
                                return;
                            }

                            ParentControl.Invoke(new DrawSequenceChartDelegate(DrawChart));
                            // Six columns, so 40 rows pass 240 to SetSumNum.
                            if (dataCount > 0)
                                DataCore.CreateInstance().SetSumNum(dataCount*6);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：基金一览数据返回 " + ex.ToString());
            }
        }

        /// <summary>指标指定参数</summary>
        private void SetIndiatorParatmer(Dictionary<string, IndicatorEntity> indDict)
        {
            indIdList.Clear();
            if (indDict == null || indDict.Count == 0)
                return;
            for (int i = 0; i < indicatorCodeList.Count; i++)
            {
                string code = indicatorCodeList[i];
                switch (i)
                {
                    case 0:
                        IndicatorEntity basic_info = indDict[code];
                        List<ParamterObject> basic_info_param = basic_info.ParameterList;
                        foreach (ParamterObject param in basic_info_param)
                        {
                            if (param.Type != "261")
                                continue;
                            // Example: a default of "a:b:c" becomes "a:b:亿元". Only the first
                            // parameter of that type is changed.
                            string[] vs = param.DefaultValue.ToString().Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                            vs[vs.Length - 1] = "亿元";
                            param.DefaultValue = string.Join(":", vs);
                            break;
                        }
                        basic_info.Parameters = JSONHelper.SerializeObject(basic_info_param);
                        int basic_info_id = DataCore.CreateInstance().GetIndicatorCusotmerId(basic_info);
                        indIdList.Add(basic_info_id.ToString());
                        break;
                    case  6:
                        IndicatorEntity isreal = indDict[code];
                        List<ParamterObject> isreal_param = isreal.ParameterList;
                        foreach (ParamterObject param in isreal_param)
                        {
                            if (param.Type != "594")
                                continue;                          
                            // Only the first parameter of that type is changed, then the loop
                            // stops.
                            param.DefaultValue =1;
                            break;
                        }
                        isreal.Parameters = JSONHelper.SerializeObject(isreal_param);
                        int isreal_id = DataCore.CreateInstance().GetIndicatorCusotmerId(isreal);
                        indIdList.Add(isreal_id.ToString());
                        break;
                    case 8:
                        IndicatorEntity net_value_growth_rate_n = indDict[code];
                        List<ParamterObject> net_value_growth_rate_n_param = net_value_growth_rate_n.ParameterList;
                        foreach (ParamterObject param in net_value_growth_rate_n_param)
                        {
                            if (param.Type != "101")
                                continue;
                            param.DefaultValue = "GetOneYearDateBeforeClosingDate";
                            break;
                        }
                        net_value_growth_rate_n.Parameters = JSONHelper.SerializeObject(net_value_growth_rate_n_param);
                        int net_value_growth_rate_n_id = DataCore.CreateInstance().GetIndicatorCusotmerId(net_value_growth_rate_n);
                        indIdList.Add(net_value_growth_rate_n_id.ToString());
                        break;
                    case 9:
                        IndicatorEntity yield_rate_of_year = indDict[code];
                        List<ParamterObject> yield_rate_of_year_param = yield_rate_of_year.ParameterList;
                        foreach (ParamterObject param in yield_rate_of_year_param)
                        {
                            // There is no break here, so every parameter of either type in this
                            // entity is set.
                            if (param.Type == "101")
                            {
                                param.DefaultValue = "GetOneYearDateBeforeClosingDate";
                            }                               
                            if (param.Type == "292")
                            {
                                param.DefaultValue = 1;
                            }                               
                        }
                        yield_rate_of_year.Parameters = JSONHelper.SerializeObject(yield_rate_of_year_param);
                        int yield_rate_of_year_id = DataCore.CreateInstance().GetIndicatorCusotmerId(yield_rate_of_year);
                        indIdList.Add(yield_rate_of_year_id.ToString());
                        break;
                    default:
                        indIdList.Add(indDict[code].CustomerId.ToString());
                        break;
                }              
            }
        }

        /// <summary>
        /// Paints the grey frame below the title bar: strips 6 px wide on the left, top and bottom
        /// and 8 px on the right, plus a border line. Nothing is drawn when Height is negative.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            if (Height < 0)
                return;          
            base.DrawBackground(graphics);
            int top = managerTitle.Bottom;
            Rectangle rect = new Rectangle(Left, top, 6, Height);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);
            rect = new Rectangle(Left + 6, top, Width - 6, 6);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);

            rect = new Rectangle(Right - 8, top + 6, 8, Height - 6);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);

            rect = new Rectangle(Left + 6, Bottom - 6, Width - 14, 6);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);

            graphics.DrawLine(PenManager.Pen_171_171_171, tableChart.Left, top + 4, Right - 8, top + 4);
            graphics.DrawLine(PenManager.Pen_171_171_171, Left + 6, top + 4, Left + 6, Bottom - 6);
            graphics.DrawLine(PenManager.Pen_171_171_171, Right - 8, top + 4, Right - 8, Bottom - 6);
            graphics.DrawLine(PenManager.Pen_171_171_171, tableChart.Left, Bottom - 6, Right - 8, Bottom - 6);
        }

        /// <summary>
        /// Handles splitter drags. When stacked, hsplit1's return value is added to the table
        /// height, limited to at least 60 dpi and at most (Height - title height - 17 dpi) - 40
        /// dpi: at 100% scale, Height 600 with a 30-high title gives a limit of 513. Side by side,
        /// vSplit's return value becomes the table width, limited to 400 dpi and Width - 360 dpi:
        /// Width 1000 gives a limit of 640. LayOut then repositions everything.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            try
            {
                if (managerTitle != null && managerTitle.IsUpdown)
                {
                    if (!hsplit1.IsMouseDown)
                        return;
                    ParentControl.Cursor = Cursors.SizeNS;
                    int ySize = hsplit1.DrapSplit(e.Y);
                    tableHeight = (tableHeight > 0 ? tableHeight : tableChart.Height) + ySize;
                    int minTableHeight = DPIHelper.Instance.GetDPIValue(60);
                    if (tableHeight < minTableHeight)
                        tableHeight = minTableHeight;
                    int mixChartHeight = Height - managerTitle.Height - DPIHelper.Instance.GetDPIValue(17);
                    if (tableHeight > mixChartHeight - DPIHelper.Instance.GetDPIValue(40))
                        tableHeight = mixChartHeight - DPIHelper.Instance.GetDPIValue(40);
                }
                else
                {
                    if (!vSplit.IsMouseDown)
                        return;
                    ParentControl.Cursor = Cursors.SizeWE;
                    int xSize = vSplit.DrapSplit(e.X, tableWidth > 0 ? tableWidth : tableChart.Width);
                    tableWidth = xSize;
                    int minTableWidth = DPIHelper.Instance.GetDPIValue(400);
                    if (tableWidth < minTableWidth)
                        tableWidth = minTableWidth;
                    if (tableWidth > Width - DPIHelper.Instance.GetDPIValue(360))
                        tableWidth = Width - DPIHelper.Instance.GetDPIValue(360);
                }              
                LayOut();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心-基金一览：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores the cursor and ends any vSplit drag. hsplit1's drag is ended only when the view
        /// is both maximised and stacked.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);           
            ParentControl.Cursor = Cursors.Default;
            vSplit.CancelDrapSplit();
            if (managerTitle != null && managerTitle.IsMax && managerTitle.IsUpdown)
                hsplit1.CancelDrapSplit();
        }

        private void ManagerChart_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Every resize re-runs LayOut, which also draws a chart postponed while Height was 0.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
        }

        /// <summary>
        /// Places hSplit, the title, the table, the active inner splitter and the chart from top to
        /// bottom. When stacked, the table takes the dragged height or half the remaining space.
        /// Side by side, it takes the dragged width, at least 400 dpi, and the chart fills the
        /// rest. A postponed draw runs here once Height is positive.
        /// </summary>
        private void LayOut()
        {
            int splitHeight = DPIHelper.Instance.GetDPIValue(5);
            int yHeight = Height <= 0 ? 0 : splitHeight;
            // This local is a 2 dpi gap between the table and vSplit. It hides the field of the
            // same name, which is reached through this.tableWidth.
            int tableWidth = DPIHelper.Instance.GetDPIValue(2);
            hSplit.ClientRectangle = new Rectangle(Left, Top + DPIHelper.Instance.GetDPIValue(1),
                Width, (Height <= 0||IsMax) ? 0 : yHeight);
            managerTitle.ClientRectangle = new Rectangle(Left, hSplit.Bottom + DPIHelper.Instance.GetDPIValue(1),
               Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
            int leftWidth = DPIHelper.Instance.GetDPIValue(7);
            int rightWidth = DPIHelper.Instance.GetDPIValue(14);
            vSplit.ClientRectangle = new Rectangle(0, 0, 0, 0);
            hsplit1.ClientRectangle = new Rectangle(0, 0, 0, 0);
            // Example at 100% scale: Height 600, a 5-high splitter, a 30-high title and a 14
            // margin leave 551, so a stacked table with no drag gets 275.
            int mixChartHeight = Height - yHeight - managerTitle.Height - rightWidth;
            if (IsUpdown)
            {
                int tableH = tableHeight > 0 ? tableHeight : mixChartHeight / 2;
                tableChart.ClientRectangle = new Rectangle(Left + leftWidth, 
                    managerTitle.Bottom + splitHeight,
                    Width - DPIHelper.Instance.GetDPIValue(16), Height > 0 ? tableH : 0);
                hsplit1.ClientRectangle = new Rectangle(tableChart.Left, tableChart.Bottom + DPIHelper.Instance.GetDPIValue(1),
                    tableChart.Width, Height > 0 ? yHeight : 0);
               
            }
            else
            {
                // Any width under 400 dpi, including the unset 0, is raised to 400 dpi before use.
                int minTableWidth = DPIHelper.Instance.GetDPIValue(400);
                if (this.tableWidth < minTableWidth)
                    this.tableWidth = minTableWidth;
                tableChart.ClientRectangle = new Rectangle(Left + leftWidth, managerTitle.Bottom + splitHeight,
                    this.tableWidth > 0 ? this.tableWidth : (Width - rightWidth) / 3, Height > 0 ? mixChartHeight : 0);
                vSplit.ClientRectangle = new Rectangle(tableChart.Right + tableWidth, tableChart.Top,
                    yHeight, tableChart.Height);
            }

            // The chart is a WinForms control, so its bounds are set on the parent's thread.
            if (ParentControl != null && emChart != null)
            {
                emchartRegion = new SetEmchartClient(SetEmChartRect);
                ParentControl.Invoke(emchartRegion);
            }           

            if (isReDraw && Height>0)
            {
                isReDraw = false;
                ParentControl.Invoke(new DrawSequenceChartDelegate(DrawChart));
            }

            InvalidateRegion(this);
        }


        private SetEmchartClient emchartRegion;       

        /// <summary>
        /// Stacked: the chart sits under hsplit1 at the table's width and runs to 8 dpi above the
        /// bottom. Side by side: it starts right of vSplit at the table's top and runs to 10 dpi
        /// short of the right edge. Zero width or height gives a zero size.
        /// </summary>
        private void SetEmChartRect()
        {
            if (IsUpdown)
            {
                emChart.Chart.Location = new Point(tableChart.Left, hsplit1.Bottom + DPIHelper.Instance.GetDPIValue(1));
                emChart.Chart.Size = new System.Drawing.Size(tableChart.Width, 
                    Height>0 ? Bottom - hsplit1.Bottom - DPIHelper.Instance.GetDPIValue(8):0);
            }
            else
            {
                emChart.Chart.Location = new Point(vSplit.Right + DPIHelper.Instance.GetDPIValue(1), tableChart.Top + DPIHelper.Instance.GetDPIValue(1));
                emChart.Chart.Size = new System.Drawing.Size(Width > 0 ?
                    Right - vSplit.Right - DPIHelper.Instance.GetDPIValue(10) : 0, Height > 0 ? tableChart.Height - DPIHelper.Instance.GetDPIValue(1) : 0);
            }
            emchartRegion = null;            
        }

        /// <summary>
        /// Carries the title bar's "updown", "restore" and "close" ids to the owner of this
        /// control.
        /// </summary>
        public delegate void ButtonClickHandler(string id);

        public event ButtonClickHandler ButtonClick;

        /// <summary>
        /// Unsubscribes from ConnectManager first, so no reply reaches the fields cleared
        /// afterwards. It then detaches the menu, removes the chart control from the parent and
        /// disposes it, and releases the lists. Errors are logged.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                ConnectManager.CreateInstance().DataPacketReceived -= ManagerChart_DataPacketReceived;
                VisibleChanged -= ManagerChart_VisibleChanged;
                base.Dispose();
                sortColIndex = -1;
                sortCol = null;
                ButtonClick = null;
                emchartRegion = null;
                hSplit = null;
                vSplit = null;
                hsplit1 = null;
                managerTitle = null;
                tableChart = null;
                sortCol = null;
                if (rowList != null)
                {
                    rowList.Clear();
                    rowList.TrimExcess();
                    rowList = null;
                }
                dataTable = null;
                if (fundDetailDict != null)
                    fundDetailDict = null;
                if (stockCodeList != null)
                {
                    stockCodeList.Clear();
                    stockCodeList.TrimExcess();
                    stockCodeList = null;
                }
                indicatorCodeList = null;
                indIdList = null;
                _indicatorEntityListDataPacket = null;         
                fundTrend = null;
                fundSize = null;
                fundAsset = null;
                fundDetail = null;
                slectedFundDetail = null;
                if (rightMenu != null)
                {
                    rightMenu.SelectedItemChanged -= RightMenu_SelectedItemChanged;
                    rightMenu.Dispose();
                    rightMenu = null;
                }
                if (emChart != null)
                {
                    if (ParentControl != null && ParentControl.Contains(emChart.Chart))
                        ParentControl.Controls.Remove(emChart.Chart);
                    if (emChart.Chart != null)
                    {
                        emChart.Chart.Visible = false;
                        emChart.Chart.Dispose();
                    }
                    emChart = null;
                }
                if (seriesInfoList != null)
                {
                    seriesInfoList.Clear();
                    seriesInfoList.TrimExcess();
                    seriesInfoList = null;
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Parameterless delegates used to run methods on ParentControl's thread through Invoke.
        /// </summary>
        private delegate void AddControlDelegate();
        private delegate void DrawSequenceChartDelegate();
        private delegate void SetEmchartClient();
    }
}
