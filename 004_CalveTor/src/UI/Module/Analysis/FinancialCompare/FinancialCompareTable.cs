/*
 * Builds a financial comparison grid and a line chart that sits below it. The grid has two header
 * levels over stocks, report dates, indicators and block (sector) groups, arranged in one of four
 * styles. Adding or removing stocks, indicators, dates or block filters rebuilds the columns for
 * the current Style and then calls RequestData and FillData. Requests leave through events, and
 * ReceiveData later writes the returned values into the shared IndicatorTableDataCore stores.
 * FillTable, the sorts, CtrlC and the spreadsheet export all read back the report date, stock,
 * indicator and block marker that each column carries in Tag, OutId and Data. All of these
 * settings can be written to a Hashtable template and restored from one.
 */
using CalveTor.Data.Define;
using CalveTor.UI.Module.Parameter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.UI.Base;
using EmCore.Utils;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataCore.Analysis.Entity;
using System.Data;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.Global;
using CalveTor.Data.DataPacket;
using System.Drawing;
using EmHost;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    /// <summary>
    /// Owns one TableChart and one FinancialEmChart, both registered in Charts. Most checkbox
    /// properties only forward to the chart. The Block* flags are kept both here and in the chart.
    /// LayOut gives the table whatever height the chart does not reserve.
    /// </summary>
    public class FinancialCompareTable : ChartBase
    {
        #region 构造函数
        /// <summary>
        /// Order matters here. The frozen columns and the first merge entries must exist before any
        /// Style method runs, and emChart must exist before BlockSumChecked and Style1 are used,
        /// because those read and write emChart.
        /// </summary>
        public FinancialCompareTable(BrowserType browserType, Control pcon)
        {
            // Passed with every statistics call, template save and export so the host can tell
            // which browser mode produced them.
            browser_type = browserType;

            // Start year for the default report dates; the loop below counts it down once per
            // entry.
            int nYear = DateTime.Now.Year;
            ReportDateList = new List<string>(5);

            // Defaults to 1; SaveTemplate writes this value as the first field of the "anysis"
            // string.
            this.ReportType = 1;
            // Counts the fixed left columns added below and ends at 3. Every loop over data
            // columns, and every DataRow column offset (index - frozenColumnCount + 1), starts
            // from this value.
            frozenColumnCount = 0;
            ParentControl = pcon;
            stock_ind_shape_height = 0;
            // The lists and dictionaries are created empty so that AddIndicator, AddStockList and
            // the Style methods can run before any data arrives.
            indicatorList = new List<IndicatorEntity>();
            indicatorDict = new Dictionary<string, IndicatorEntity>();
            cusIndDict = new Dictionary<string, List<string>>();
            stockList = new List<string>();
            stockDict = new Dictionary<string, StockEntity>();
            indicatorUnitValueDict = new Dictionary<string, double>();
            indicatorFormat = new Dictionary<string, string>();
            indicatorUnitStringDict = new Dictionary<string, string>();

            // Kept apart from stockDict: SaveTemplate looks up template stocks in StockDict, which
            // callers fill, while the grid itself uses stockDict.
            StockDict = new Dictionary<string, StockEntity>();

            // The table draws inside the same parent control as the chart; LayOut later assigns
            // both their rectangles.
            table = new TableChart(pcon);

            #region 设置table属性
            // Odd-row shading, cell borders and multi-row selection; multi-selection feeds
            // table.SelectedCodeList, which the delete and copy actions use.
            table.Property.IsDistinguishOddRow = true;
            table.Property.IsDrawCellBorder = true;
            table.Property.IsDrawBoder = true;
            table.Property.IsMultiSelectRows = true;

            table.Property.IsHasFrozenLine = true;
            table.Property.IsAllowEditColumnWidth = true;
            table.Property.IsHasNullDefaultValue = true;

            // Header heights are scaled through DPIHelper, so on a high-DPI screen the 23-pixel
            // base grows accordingly.
            table.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(23);
            table.Property.HeadMinHeight = table.Property.HeadHeight;

            // Two header levels. Each MergeMergeColumnList entry (upper row) gives its start and
            // end as positions in MergeColumnList. Each MergeColumnList entry (lower row) gives
            // its start and end as table column indexes. Style2 walks an upper entry's range to
            // index MergeColumnList, which confirms this pairing.
            table.Property.IsMutiHead = true;
            table.Property.IsDoubleMergeColumn = true;
            table.Property.MergeColumnHeight = DPIHelper.Instance.GetDPIValue(23 * 2);
            table.Property.IsHideParamter = true;
            table.Property.MergeColumnList = new List<MergeColumn>();
            table.Property.MergeMergeColumnList = new List<MergeColumn>();

            // The table is added to Charts before the chart, so it comes first in that collection.
            Charts.Add(table);
            #endregion

            // Hidden sequence column (width 0). FillData writes the 1-based row number into cell 0
            // of each visible row.
            var col = table.AddColumn("序号", null, true, ColumnMode.NumberColumn, false, -1, true);
            col.Width = 0;
            frozenColumnCount++;
            col.ShowParam = false;


            // Hidden key column. FillData puts each row's code (indicator code, report date or
            // stock/block code) into cell 1, and FillTable reads it back from there.
            col = table.AddColumn("code", null, true, ColumnMode.TextColumn, false, -1, true);
            col.Width = 0;
            frozenColumnCount++;
            col.ShowParam = false;

            // Label column, shown as cell 2. SwapStyle later renames its header to match the row
            // type of the chosen style.
            col = table.AddColumn("指标名称", null, true, ColumnMode.TextColumn, false, -1, true);//最重要的指标放最左边
            frozenColumnCount++;

            col.ShowParam = false;
            col.DataType = DataType.STRING;

            //添加表头两个表头中，为左边报告期的表头
            var merge = new MergeColumn() { Header = "", MergeColumnCount = frozenColumnCount, StartColumnIndex = 0, EndColumnIndex = frozenColumnCount };
            // Lower merge entry 0 covers the three frozen columns (0 to 3). DeleteClolumn keeps
            // this entry and drops every later one.
            table.Property.MergeColumnList.Add(merge);

            // Upper merge entry 0 spans one lower entry, the frozen group. SetMergeColumnIndex and
            // AddStatical* start counting from its end.
            var merMerCol = new MergeColumn() { Header = "", MergeColumnCount = 1, StartColumnIndex = 0, EndColumnIndex = 0, IsUpDownMerge = true };
            table.Property.MergeMergeColumnList.Add(merMerCol);


            #region 从最新的报告期获取后4个报告期
            // Two lists of the same five year-end dates. ReportDateList keeps them newest first
            // (for current year Y: Y-12-31 down to (Y-4)-12-31) and drives the columns and
            // requests. The local copy is sorted ascending for the chart.
            List<string> reportDateList = new List<string>();
            for (int i = 0; i < 5; i++)
            {
                // Each entry is the year followed by "-12-31", so every default period is a
                // year-end date.
                string rp = nYear + "-12-31";
                ReportDateList.Add(rp);
                reportDateList.Add(rp);
                nYear--;
            }
            #endregion

            //添加折线图
            reportDateList.Sort();
            // The chart is created here, before the BlockSumChecked assignment below, because that
            // setter also writes to emChart.
            emChart = new FinancialEmChart(this.ParentControl);
            emChart.ReportDateList = reportDateList;
            Charts.Add(emChart);

            //默认获取“合计”
            this.BlockSumChecked = true;

            // Builds the default S1 columns from the five dates. No stocks exist yet, so each date
            // gets one placeholder stock group.
            Style1();

            // Scrolling and resizing go through FillDataChanged, which caches the visible window
            // and refills it. Key, mouse-up and mouse-down give copy/delete, header sorting and
            // the context menu.
            table.FillDataChanged += new TableChart.FillDataChangedHandler(Table_FillDataChanged);
            table.TableKeyDown += new TableChart.TableKeyDownHandler(Table_TableKeyDown);
            table.TableMouseUp += new TableChart.TableMouseUpHandler(Table_TableMouseUp);
            table.TableMouseDown += new TableChart.TableMouseDownHandler(Table_TableMouseDown);

            // Subscribes to the application-wide ConnectManager instance. Dispose removes the same
            // handler, so a disposed table stops reacting to replies.
            ConnectManager.CreateInstance().DataPacketReceived += new System.EventHandler<CalveTor.Data.Define.DataPacketEventArgs>(FinancialCompareTable_DataPacketReceived);
        }

        /// <summary>
        /// Finishes OpenTemplate's asynchronous path. When the indicator entities a template needs
        /// were not cached, OpenTemplate sends a list request; this handler adds the entities once
        /// the reply arrives.
        /// </summary>
        void FinancialCompareTable_DataPacketReceived(object sender, CalveTor.Data.Define.DataPacketEventArgs e)
        {
            try
            {
                // A reply for a single IndicatorEntity is ignored. Only list replies are
                // processed.
                switch (e.DataPacket.RequestId)
                {
                    case CalveTor.Data.DataPacket.RequestType.IndicatorEntity:
                        break;
                    case CalveTor.Data.DataPacket.RequestType.IndicatorEntityList:
                        // ConnectManager is shared, so a reply is processed only if its MsgId
                        // matches the packet this table sent last. Replies for other views, or
                        // arriving when no request is pending, return here.
                        if (!(e.DataPacket != null && _indicatorEntityListDataPacket != null && e.DataPacket.MsgId == _indicatorEntityListDataPacket.MsgId))
                            return;
                        // The reply has filled DataCore, so the entities are now read from there
                        // by the category codes of the sent packet. The second argument is true
                        // here, unlike the lookup in OpenTemplate.
                        Dictionary<string, CalveTor.Data.Define.IndicatorEntity> indEntityDict = DataCore.CreateInstance().GetIndicatorEntityListByCategoryCodes(_indicatorEntityListDataPacket.CategoryCodeList, true);
                        // If DataCore still has nothing for those codes, the event is logged and
                        // no indicator is added.
                        if(indEntityDict == null)
                        {
                            LogUtility.LogTableMessage("数据中心关键点：右击添加多个指标，DataPacketReceived 无数据！请求返回 RequestId:" + e.DataPacket.RequestId.ToString());
                            return;
                        }
                        List<IndicatorEntity> addIndList = new List<IndicatorEntity>();
                        foreach (CalveTor.Data.Define.IndicatorEntity ind in indEntityDict.Values)
                        {
                            CalveTor.Data.Define.IndicatorEntity indicator = ind;
                            // Records the indicator's trace-back type in DataCore only the first
                            // time the code is seen; an existing entry is left as it is.
                            if(!DataCore.CreateInstance().traceCodeTypeDict.ContainsKey(indicator.IndicatorCode))
                                DataCore.CreateInstance().traceCodeTypeDict[indicator.IndicatorCode] = indicator.TraceBackType;
                            //根据模板来检查单位
                            if (!string.IsNullOrEmpty(templateMoeny))
                                CalveTor.UI.Module.Parameter.ParameterManagerNew.Intance.SetIndicatorMoeny(indicator, templateMoeny);

                            // CustomerId comes from DataCore for each entity before it is added.
                            indicator.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);

                            addIndList.Add(indicator);

                        }
                        // Cleared before adding, so later additions that do not come from a
                        // template do not pick up the template's unit.
                        templateMoeny = "";
                        if(addIndList.Count>0)
                            this.AddIndicator(addIndList,true);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception err)
            {
                // Every exception here is caught and logged, so a bad reply cannot escape into
                // ConnectManager's event dispatch.
                LogUtility.LogTableMessage("数据中心：" + err.Message+ err.StackTrace);
            }
        }
        #endregion

        #region 变量
        /// <summary>
        /// Shown in place of a value that formats as "0001-01-01" (see FillTable).
        /// </summary>
        const string strNull = "--";

        TableChart table;
        /// <summary>
        /// Row objects for the currently visible rows only, handed over by the table in
        /// Table_FillDataChanged. Entry 0 is grid row firstRowIndex.
        /// </summary>
        List<GarmeRia> rowList;
        /// <summary>
        /// The visible column and row window from the last FillDataChanged. FillData and CtrlC use
        /// it to touch only on-screen cells.
        /// </summary>
        int firstColIndex;
        int lastColIndex;
        int firstRowIndex;
        int lastRowIndex;

        /// <summary>
        /// stockList holds the display order of stock codes; stockDict maps the same codes to their
        /// entities. The Add, Delete and Sort methods keep both in step.
        /// </summary>
        Dictionary<string, StockEntity> stockDict;
        List<string> stockList;
        /// <summary>
        /// indicatorList is the display and request order; indicatorDict looks an indicator up by
        /// code. Row building, formatting and sorting use both.
        /// </summary>
        List<IndicatorEntity> indicatorList;
        Dictionary<string, IndicatorEntity> indicatorDict;
        /// <summary>
        /// Divisor per indicator code. A value is divided by it for display unless it is 0 or 1 or
        /// the column holds a rate, share or rank (see IsOriginalData).
        /// </summary>
        Dictionary<string, double> indicatorUnitValueDict;
        /// <summary>
        /// .NET numeric format string per indicator code, from FunctionHelper.GetIndicatorFormat.
        /// GetDateValue and GetUnitValue use it when no user format is set.
        /// </summary>
        Dictionary<string, string> indicatorFormat;
        /// <summary>
        /// Unit text per indicator code, such as "101:元:亿元". GetIndicatorName uses it to build the
        /// label shown for an indicator.
        /// </summary>
        Dictionary<string, string> indicatorUnitStringDict;
        Dictionary<string, List<string>> cusIndDict;

        int frozenColumnCount;
        /// <summary>
        /// Created on the first right-click that reaches the end of Table_TableMouseDown and reused
        /// afterwards.
        /// </summary>
        TableContextMenu tableMenu;
        BrowserType browser_type;

        /// <summary>
        /// Chart height in unscaled pixels. OpenShape scales it with DPIHelper when opening;
        /// OnMouseMove uses the raw value as the smallest height allowed while dragging.
        /// </summary>
        const int emChartHeight = 240;
        FinancialEmChart emChart = null;
        /// <summary>
        /// Pixels reserved for the chart below the table. 0 means the chart is closed and LayOut
        /// gives the table the full height.
        /// </summary>
        int stock_ind_shape_height = 0;

        /// <summary>
        /// The list request OpenTemplate sent last. Its MsgId is how the packet handler recognises
        /// the reply.
        /// </summary>
        private CalveTor.Data.DataPacket.IndicatorEntityListDataPacket _indicatorEntityListDataPacket = null;

        /// <summary>
        /// Base-period year, base-period month and base block chosen in the UI. Their setters also
        /// push derived values into emChart.
        /// </summary>
        Item baseYear;
        Item baseYearMonth;
        Item baseBlock;
        /// <summary>
        /// Local copies of the block-compare checkboxes. They are also written to emChart, and
        /// GetAnysisCount, the Style methods and SetStyle4RowCount read them.
        /// </summary>
        bool blockSumChecked;
        bool blockAvgChecked;
        bool blockRateChecked;
        bool blockRankingChekced;
        /// <summary>
        /// Starts at S1 to match the Style1 layout built in the constructor.
        /// </summary>
        Style style = Style.S1;

        #endregion

        #region 属性
        /// <summary>
        /// 勾选的年份类型 为200：年报 202: 一季报 204 半年报 206 三季报

        /// </summary>
        public string TimeSpan { get; set; }

        /// <summary>
        /// 查询的起始年份
        /// </summary>
        public int StartYear { get; set; }

        /// <summary>
        /// 查询的结束年份
        /// </summary>
        public int EndYear { get; set; }

        /// <summary>
        /// 查询的季度字符串 多个用“，”分开
        /// </summary>
        public string QuarterSelected { get; set; }

        /// <summary>
        /// 执行按钮是否可用
        /// </summary>
        public bool ExcuteButtonStatus { get; set; }

        /// <summary>
        /// Backing field for ReportDateList. OpenTemplate hands this same list object to the chart.
        /// </summary>
        List<string> reList;
        /// <summary>
        /// 报告期集合
        /// </summary>
        public List<string> ReportDateList
        {
            get { return reList; }

            set { reList = value; }
        }

        
        /// <summary>
        /// 指标对象集合
        /// </summary>
        public Dictionary<string, IndicatorEntity> IndicatorDict
        {
            get { return indicatorDict; }
        }

        /// <summary>
        /// 指标单位值数据集合
        /// </summary>
        public Dictionary<string, double> IndicatorUnitValueDict
        {
            get { return indicatorUnitValueDict; }
        }
        /// <summary>
        /// 指标单位字符串数据集合
        /// </summary>
        public Dictionary<string, string> IndicatorUnitStringDict
        {
            get { return indicatorUnitStringDict; }
        }
        /// <summary>
        /// 指标集合
        /// </summary>
        public List<IndicatorEntity> IndicatorList
        {
            get { return indicatorList; }
        }

        /// <summary>
        /// 报告期类型 ： 1 为年报，2为半年报，4为季报
        /// </summary>
        public int ReportType { get; set; }

        /// <summary>
        /// 升序或降序， true 升序， false 降序
        /// </summary>
        public bool IsAsc { get; set; }

        /// <summary>
        /// 板块对比中的Item集合
        /// </summary>
        public List<Item> ItemList { get; set; }
        /// <summary>
        /// 标的Code与Name的映射关系
        /// </summary>
        public Dictionary<string, StockEntity> StockDict { get; set; }

        /// <summary>
        /// 报表样式类型 s1,s2,s3,s4
        /// </summary>
        public string StyleType
        {
            // Returns the same "s1".."s4" strings that SwapStyle accepts, so the current style can
            // be fed back into it.
            get
            {
                string styleType = "s1";
                switch (this.style)
                {
                    case Style.S2:
                        styleType = "s2";
                        break;
                    case Style.S3:
                        styleType = "s3";
                        break;
                    case Style.S4:
                        styleType = "s4";
                        break;
                }
                return styleType;
            }
        }

        /// <summary>
        /// Unit string taken from a template. It is applied to each template indicator before it is
        /// added and is cleared by the packet handler after use.
        /// </summary>
        string templateMoeny = "";
        /// <summary>
        /// 当前选择的单位   万\万元\元
        /// </summary>
        public string Money
        {
            // Re-applies a money unit to every loaded indicator and requests fresh data for those
            // ParameterManagerNew.SetIndicatorMoeny returns true for. System and custom indicators
            // go through separate request paths.
            set
            {
                List<IndicatorEntity> sysIndList = new List<IndicatorEntity>();
                List<IndicatorEntity> cusIndList = new List<IndicatorEntity>();
                foreach (IndicatorEntity item in indicatorDict.Values)
                {
                    // Only indicators the manager reports as changed are collected, so untouched
                    // ones are not requested again.
                    if (CalveTor.UI.Module.Parameter.ParameterManagerNew.Intance.SetIndicatorMoeny(item, value))
                    {
                        if (item.CustomIndicator == null)
                            sysIndList.Add(item);
                        else
                            cusIndList.Add(item);
                    }
                }

                // Requests are sent only when stocks and report dates exist; otherwise the new
                // unit just waits for the next request.
                if (sysIndList.Count > 0 && this.stockList.Count > 0 && ReportDateList.Count > 0)
                    this.RequestData(sysIndList, "");
                if (cusIndList.Count > 0 && this.stockList.Count > 0 && ReportDateList.Count > 0)
                    RequestCustomerData(cusIndList, "");
                // Raised even when nothing was requested, so the host always learns that a request
                // round has finished.
                if (AllReqeustData != null)
                    AllReqeustData();
            }
        }

        /// <summary>
        /// 折线图是否显示
        /// </summary>
        public bool IsOpenShape
        {
            // Reading this property also sets the chart's visibility: it becomes visible only when
            // a positive height is reserved.
            get { return emChart.Visible = stock_ind_shape_height > 0; }
        }

        /// <summary>
        /// 标的Code与 StockEntity映射
        /// </summary>
        public Dictionary<string, CalveTor.Data.Define.StockEntity> TableStockDict
        {
            get { return this.stockDict; }
        }

        /// <summary>
        /// 勾选的“同期”checkbox区域中的显示线条
        /// </summary>
        public bool IsShowCompare
        {
            // Like the other plain checkbox properties below, this keeps no local copy and reads
            // and writes the chart directly.
            get { return emChart.IsShowCompare; }
            set { emChart.IsShowCompare = value; }
        }

        /// <summary>
        /// 勾选的“板块对比”checkbox区域中的显示线条
        /// </summary>
        public bool IsShowBlockCompare
        {
            get { return emChart.IsShowBlockCompare; }
            set
            {
                // The old value is captured first so that the chart is refreshed only when the
                // setting actually changes.
                bool oldIsShowBlockCompare = emChart.IsShowBlockCompare;
                emChart.IsShowBlockCompare = value;
                // A refresh also needs at least one block filter item; with none there is nothing
                // block-related to redraw.
                if (oldIsShowBlockCompare != value && FilterItemList != null && FilterItemList.Count > 0)
                {
                    //当切换时才触发
                    emChart.FilterItemList = FilterItemList;
                    // Sends every stock in stockDict plus the current unit divisors to the chart.
                    RefreshEmChartData();
                }
            }
        }

        /// <summary>
        /// “同期”勾选“同期”
        /// </summary>
        public bool SameChecked
        {
            get { return emChart.SameChecked; }
            set { emChart.SameChecked = value; }
        }
        /// <summary>
        /// “同期”勾选“增长率”
        /// </summary>
        public bool SameRateChecked
        {
            get { return emChart.SameRateChecked; }
            set { emChart.SameRateChecked = value; }
        }
        /// <summary>
        /// “环期”勾选“同期”
        /// </summary>
        public bool HuanChecked
        {
            get { return emChart.HuanChecked; }
            set { emChart.HuanChecked = value; }
        }
        /// <summary>
        /// “环期”勾选“增长率”
        /// </summary>
        public bool HuanRateChecked
        {
            get { return emChart.HuanRateChecked; }
            set { emChart.HuanRateChecked = value; }
        }
        /// <summary>
        /// “基期”勾选“同期”
        /// </summary>
        public bool BaseChecked
        {
            get { return emChart.BaseChecked; }
            set { emChart.BaseChecked = value; }
        }
        /// <summary>
        /// “基期”勾选“增长率”
        /// </summary>
        public bool BaseRateChecked
        {
            get { return emChart.BaseRateChecked; }
            set { emChart.BaseRateChecked = value; }
        }
        /// <summary>
        /// 勾选“合计”
        /// </summary>
        public bool SumChecked
        {
            get { return emChart.SumChecked; }
            set
            {
                emChart.SumChecked = value;
            }
        }
        /// <summary>
        /// 勾选“平均”
        /// </summary>
        public bool AvgChecked
        {
            get { return emChart.AvgChecked; }
            set
            {
                emChart.AvgChecked = value;
            }
        }
        /// <summary>
        /// 勾选显示“占比”
        /// </summary>
        public bool RateChecked
        {
            get { return emChart.RateChecked; }
            set
            {
                emChart.RateChecked = value;
            }
        }
        /// <summary>
        /// 勾选显示“排名”
        /// </summary>
        public bool RankingChecked
        {
            get { return emChart.RankingChecked; }
            set
            {
                emChart.RankingChecked = value;
            }
        }
        /// <summary>
        /// 基期年份
        /// </summary>
        public Item BaseYear
        {
            get { return baseYear; }
            set
            {
                baseYear = value;
                // The chart's base date is the year text followed by the month name. If the month
                // is not set yet, the year text is used alone, and BaseYearMonth completes it
                // later.
                string month = baseYearMonth == null ? "" : baseYearMonth.Name;
                if (baseYear != null)
                    emChart.BaseDateTime = baseYear.ItemText + month;
            }
        }
        /// <summary>
        /// 基期月份
        /// </summary>
        public Item BaseYearMonth
        {
            get { return baseYearMonth; }
            set
            {
                baseYearMonth = value;
                // Mirror of the BaseYear setter: the missing year counts as empty text, and the
                // chart value is updated only when the new month is not null.
                string year = baseYear == null ? "" : baseYear.ItemText;
                if (baseYearMonth != null)
                    emChart.BaseDateTime = year + baseYearMonth.Name;
            }
        }
        /// <summary>
        /// 基期对比所勾选的板块
        /// </summary>
        public Item BaseBlock
        {
            get { return baseBlock; }
            set
            {
                baseBlock = value;
                // The chart receives the block name, or "" when cleared. GetValue also uses
                // BaseBlock.Name to build the lookup keys for the stock "占比" and "排名" cells.
                emChart.BaseBlockName = baseBlock == null ? "" : this.baseBlock.Name;
            }
        }

        //板块对比每个区域每次勾选的Checkbox
        /// <summary>
        /// 板块对比区域勾选的“合计”
        /// </summary>
        public bool BlockSumChecked
        {
            get { return blockSumChecked; }
            set
            {
                // Kept locally and in the chart: GetAnysisCount and the Style methods read the
                // local value, while the chart uses its own.
                blockSumChecked = value;
                emChart.BlockSumChecked = value;
            }
        }
        /// <summary>
        /// 板块对比区域勾选的“平均”
        /// </summary>
        public bool BlockAvgChecked
        {
            get { return blockAvgChecked; }
            set
            {
                blockAvgChecked = value;
                emChart.BlockAvgChecked = value;
            }
        }
        /// <summary>
        /// 板块对比区域勾选的“占比”
        /// </summary>
        public bool BlockRateChecked
        {
            get { return blockRateChecked; }
            set
            {
                blockRateChecked = value;
                emChart.BlockRateChecked = value;
            }
        }
        /// <summary>
        /// 板块对比区域勾选的“排名”
        /// </summary>
        public bool BlockRankingChecked
        {
            get { return blockRankingChekced; }
            set
            {
                blockRankingChekced = value;
                emChart.BlockRankingChecked = value;
            }
        }
        /// <summary>
        /// 记录上一次操作，如果想原由选择的股票，记下当时所选的股票
        /// </summary>
        public StockEntity BlockStock { get; set; }
        /// <summary>
        /// 板块对比全部所有集合
        /// </summary>
        public List<Item> BlockAllList { get; set; }
        /// <summary>
        /// 板块对比所勾中的Item对象是团
        /// </summary>
        public List<Item> FilterItemList { get; set; }
        /// <summary>
        /// 板块对比所有勾选Item
        /// </summary>
        public Dictionary<string, string> BlockIdNameDict { get; set; }
        #endregion

        #region 方法
        /// <summary>
        /// 添加指标
        /// </summary>
        /// <param name="indList"></param>
        /// <param name="isFormTemplate"></param>
        public void AddIndicator(List<IndicatorEntity> indList, bool isFormTemplate = false)
        {
            // Adds indicators that are not loaded yet, sets up their unit and format entries,
            // updates the rows or columns for the current style, and requests data for the new
            // ones only.
            try
            {
                // Seeded with every loaded code, so duplicates within indList are skipped as well
                // as codes already in the table.
                Dictionary<string, int> addedIdDict = new Dictionary<string, int>();
                indicatorList.ForEach(t => { addedIdDict[t.IndicatorCode] = 0; });

                List<IndicatorEntity> cusIndExcuteList = new List<IndicatorEntity>();
                List<IndicatorEntity> sysIndExcuteList = new List<IndicatorEntity>();

                //只是查询所有已添加的指标
                foreach (IndicatorEntity ind in indList)
                {
                    if (addedIdDict.ContainsKey(ind.IndicatorCode))
                        continue;

                    addedIdDict[ind.IndicatorCode] = 0;

                    // An indicator with a CustomIndicator object goes through the custom request
                    // path; all others are system indicators.
                    if (ind.CustomIndicator == null)
                        sysIndExcuteList.Add(ind);
                    else
                    {
                        cusIndExcuteList.Add(ind);
                    }
                    // Registered by code before the unit dictionaries are filled, because the
                    // later lookups and GetIndicatorName depend on it.
                    indicatorDict[ind.IndicatorCode] = ind;

                    if (isFormTemplate)
                    {
                        // On the template path each unit, divisor and format entry is filled only
                        // if missing. The entries OpenTemplate restored from the saved
                        // dictionaries therefore win over freshly computed ones.
                        if (!indicatorUnitStringDict.ContainsKey(ind.IndicatorCode))
                            indicatorUnitStringDict[ind.IndicatorCode] = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorUnit(ind.ParameterList);

                        if (!indicatorUnitValueDict.ContainsKey(ind.IndicatorCode))
                            indicatorUnitValueDict[ind.IndicatorCode] =
                                ind.CustomIndicator != null && this.indicatorUnitStringDict[ind.IndicatorCode].EndsWith("%") //加上 ind.CustomIndicator != null 是为了之前保存的模板中没有这个属性
                                ? 1 //是自定义指标且单位是 % 时 UnitValue = 1，而不是 0.01，因为在文件上传的时候会被除以 100
                                : ind.UnitValue;
                        //不单独取UnitValue，是因为模板文件需要在IndicatorEntity序列化，在DataCore缓存的IndicatorEntity不能被改变。
                        if (!indicatorFormat.ContainsKey(ind.IndicatorCode))
                            indicatorFormat[ind.IndicatorCode] = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorFormat(ind);
                    }
                    else
                    {
                        // Outside templates the unit, divisor and format are always recomputed
                        // from the indicator's parameters, replacing any older entry for the code.
                        indicatorUnitStringDict[ind.IndicatorCode] = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorUnit(ind.ParameterList);
                        indicatorUnitValueDict[ind.IndicatorCode] =  //是自定义指标且单位是 % 时 UnitValue = 1，而不是 0.01，因为在文件上传的时候会被除以 100
                            ind.CustomIndicator != null && this.indicatorUnitStringDict[ind.IndicatorCode].EndsWith("%") ? 1 : ind.UnitValue;
                        indicatorFormat[ind.IndicatorCode] = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorFormat(ind);

                        //单位需要扩大1亿倍
                        if (indicatorUnitStringDict[ind.IndicatorCode] == "101:元:元")
                        {
                            indicatorUnitStringDict[ind.IndicatorCode] = "101:元:亿元";
                            indicatorUnitValueDict[ind.IndicatorCode] = 100000000;
                        }
                        else if (indicatorUnitStringDict[ind.IndicatorCode] == "102:股:股")
                        {
                            indicatorUnitStringDict[ind.IndicatorCode] = "102:股:亿股";
                            indicatorUnitValueDict[ind.IndicatorCode] = 100000000;
                        }
                    }

                    // New indicators are appended, so they appear as the last rows in S1/S2 and
                    // the last groups in S3/S4.
                    indicatorList.Add(ind);

                    // Records an "add" statistics event for every newly accepted indicator.
                    ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.Add, ind);
                }
                // If every indicator was already present, nothing is rebuilt or requested.
                if (cusIndExcuteList.Count == 0 && sysIndExcuteList.Count == 0)
                    return;

                // In S1 and S2 indicators are rows, so only the row code list and count change;
                // the columns stay as they are.
                if (this.style == Style.S1 || style == Style.S2)
                {
                    List<string> codeList = new List<string>(indicatorList.Count);
                    indicatorList.ForEach(t => codeList.Add(t.IndicatorCode));
                    table.CodeList = codeList;

                    if (table.RowCount != codeList.Count)
                        table.RowCount = codeList.Count;
                }
                else if (this.style == Style.S3)
                {
                    // In S3 and S4 indicators are column groups, so all columns are rebuilt and
                    // the horizontal scrollbar reset.
                    Style3();
                    if (cusIndExcuteList.Count > 0 || sysIndExcuteList.Count > 0)
                        table.SetHScrollBar(true);
                }
                else if (this.style == Style.S4)
                {
                    Style4();
                    if (cusIndExcuteList.Count > 0 || sysIndExcuteList.Count > 0)
                        table.SetHScrollBar(true);
                }

                // On first use the chart gets this same dictionary object, so unit changes made
                // here are visible to the chart.
                if (emChart.IndicatorUnitDict == null)
                    this.emChart.IndicatorUnitDict = indicatorUnitValueDict;

                // The chart receives the whole input list, including indicators that were already
                // present.
                emChart.AddIndicator(indList, indicatorUnitStringDict, indicatorUnitValueDict);
                bool IsOnlyFillData = true;
                if (sysIndExcuteList.Count > 0)
                {
                    IsOnlyFillData = false;
                    // Only the newly accepted indicators are requested; data for indicators
                    // already in the table stays in the stores.
                    RequestData(sysIndExcuteList, "");
                }
                if (cusIndExcuteList.Count > 0)
                {
                    IsOnlyFillData = false;
                    RequestCustomerData(cusIndExcuteList, "");
                }
                
                if (IsOnlyFillData)
                {
                    this.FillData();
                }
                else
                {
                    // After the requests are sent, AllReqeustData lets the host react, for example
                    // by showing progress.
                    if (AllReqeustData != null)
                        AllReqeustData();
                }
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 删除某一个标的或报告期，根据风格刷新不同的子表头
        /// </summary>
        /// <param name="delStockList"></param>
        public void DeleteStockList(List<string> delStockList)
        {
            try
            {
                // Removes the codes from both the order list and the lookup. Codes that are not
                // present are ignored.
                delStockList.ForEach(t =>
                {
                    stockList.Remove(t);
                    if (stockDict != null)
                        stockDict.Remove(t);
                });

                // Stocks are column groups in S1–S3 and rows in S4, so every style rebuilds its
                // columns; S4 also rebuilds its row list.
                switch (style)
                {
                    case Style.S1:
                        Style1();
                        break;
                    case Style.S2:
                        Style2();
                        break;
                    case Style.S3:
                        Style3();
                        break;
                    case Style.S4:
                        Style4();
                        SetStyle4RowCount();
                        break;
                }

                // Resets the horizontal scrollbar after the column count has changed.
                table.SetHScrollBar(false);

                // The chart gets the shortened list and drops the deleted codes' lines.
                emChart.StockList = stockList;
                emChart.DeleteStockCode(delStockList);

                // No new request is needed; the remaining cells are refilled from the stores.
                this.FillData();
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 告诉MTable新添加的StockList对象
        /// </summary>
        /// <param name="addStockList"></param>
        /// <param name="isBatchAdd"></param>
        public void AddStockList(List<StockEntity> addStockList, bool isBatchAdd)
        {
            try
            {
                // With isBatchAdd the argument is the complete new set: every current stock
                // missing from it is removed first, then new ones are added.
                if (isBatchAdd)
                {
                    Dictionary<string, StockEntity> dict = new Dictionary<string, StockEntity>();
                    addStockList.ForEach(t =>
                    {
                        dict[t.StockCode] = t;
                    });

                    List<string> deleList = new List<string>();
                    foreach (string code in this.stockList)
                    {
                        if (dict.ContainsKey(code))
                            continue;

                        deleList.Add(code);
                    }

                    deleList.ForEach(t =>
                    {
                        stockList.Remove(t);
                        stockDict.Remove(t);
                    });
                }

                // New codes are appended in input order. Codes already in stockDict, or repeated
                // within the input, are skipped.
                addStockList.ForEach(t =>
                {
                    if (!stockDict.ContainsKey(t.StockCode))
                    {
                        stockList.Add(t.StockCode);
                        stockDict[t.StockCode] = t;
                    }
                });



                // Rebuilds the columns, or for S4 also the rows, so that they include the new
                // stocks.
                switch (this.style)
                {
                    case Style.S1:
                        Style1();
                        break;
                    case Style.S2:
                        Style2();
                        break;
                    case Style.S3:
                        Style3();
                        break;
                    case Style.S4:
                        Style4();
                        SetStyle4RowCount();
                        break;
                }
                table.SetHScrollBar(false);


                emChart.StockList = stockList;

                // Requests all indicators for all stocks. FillData then shows what is already
                // cached, and the rest arrives through ReceiveData.
                this.RequestData("");
                this.FillData();
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 进行标的排序
        /// </summary>
        /// <param name="sortedCodeList"></param>
        public void SortStockList(List<string> sortedCodeList)
        {
            try
            {
                // Only the order changes; stockDict is left as it is.
                stockList.Clear();
                stockList.AddRange(sortedCodeList);

                switch (this.style)
                {
                    case Style.S1:
                        Style1();
                        break;
                    case Style.S2:
                        Style2();
                        break;
                    case Style.S3:
                        Style3();
                        break;
                    // In S4 stocks are rows, so only the row code list is rebuilt; the columns do
                    // not depend on stock order.
                    case Style.S4:
                        SetStyle4RowCount();
                        break;
                }

                table.SetHScrollBar(false);

                // The chart gets the reordered list so that its order matches the grid.
                emChart.StockList = stockList;

                this.FillData();
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 设置表格滚动条位置
        /// </summary>
        /// <param name="pos"></param>
        public void SetHScrollBarPostion(int pos)
        {
            // Passes straight to the table.
            table.SetHScrollBarPostion(pos);
        }
        /// <summary>
        /// 更新指标
        /// </summary>
        /// <param name="delIndList"></param>
        /// <param name="updateUnitDict"></param>
        /// <param name="sortedIndicatorList"></param>
        public void UpdateIndicator(List<string> delIndList, Dictionary<string, string> updateUnitDict, List<IndicatorEntity> sortedIndicatorList)
        {
            // Applies up to three optional changes: unit overrides, deletions and a new order.
            // Passing null skips that kind of change.
            bool isUpdate = false;
            if (updateUnitDict != null)
            {
                // Each overridden unit also sets its divisor through DataCore.GetUnitValue, so the
                // label and the displayed value stay consistent.
                foreach (string indId in updateUnitDict.Keys)
                {
                    isUpdate = true;
                    string unit = updateUnitDict[indId];
                    this.IndicatorUnitStringDict[indId] = unit;
                    this.IndicatorUnitValueDict[indId] = DataCore.CreateInstance().GetUnitValue(unit);
                }
            }
            bool isDel = false;
            if (delIndList != null)
            {
                // A deleted code leaves the list, the lookup, the custom map and both unit
                // dictionaries. A code not in indicatorDict is still removed from the unit
                // dictionaries.
                delIndList.ForEach(t =>
                {
                    isDel = true;
                    isUpdate = true;

                    if (indicatorDict.ContainsKey(t))
                    {
                        IndicatorEntity delInd = indicatorDict[t];
                        indicatorList.Remove(delInd);
                        cusIndDict.Remove(delInd.IndicatorCode);
                        indicatorDict.Remove(t);

                    }

                    IndicatorUnitValueDict.Remove(t);
                    IndicatorUnitStringDict.Remove(t);

                });
            }

            // The caller's list becomes the new display and request order.
            if (sortedIndicatorList != null)
            {
                isUpdate = true;
                indicatorList.Clear();
                indicatorList.AddRange(sortedIndicatorList);
            }

            // With all three arguments null, only the grid and chart are refreshed.
            if (!isUpdate)
            {
                FillData();
                emChart.UpdateIndicator(delIndList, updateUnitDict, sortedIndicatorList, indicatorDict, indicatorUnitValueDict);
                return;
            }


            switch (this.style)
            {
                case Style.S1:
                case Style.S2:
                    // FillData reads S1/S2 rows from indicatorList by index, so a new order shows
                    // without touching CodeList; only a deletion changes the row codes and count.
                    if (isDel)  //只有删除时 CodeList 才改变数值
                    {
                        List<string> codeList = new List<string>(indicatorList.Count);
                        indicatorList.ForEach(t => codeList.Add(t.IndicatorCode));
                        table.CodeList = codeList;
                        if (table.RowCount != codeList.Count)
                            table.RowCount = codeList.Count;
                    }
                    break;
                // In S3 and S4 indicators are column groups, so their headers and columns are
                // rebuilt for any change.
                case Style.S3:
                    Style3();
                    break;
                case Style.S4:
                    Style4();
                    break;
            }

            table.SetHScrollBar(false);

            if (isUpdate)
            {
                this.emChart.UpdateIndicator(delIndList, updateUnitDict, sortedIndicatorList, indicatorDict, indicatorUnitValueDict);
                FillData();
            }

        }

        /// <summary>
        /// 告知MTable自定义指标数据更新
        /// </summary>
        public void UpdateCustomerData(List<IndicatorEntity> indList)
        {
            // Refreshes indicator headers after custom data has changed; the headers include unit
            // text. In S3 they are upper headers and in S4 lower headers, and OutId holds the
            // indicator code in both.
            if (style == Style.S3)
            {
                table.Property.MergeMergeColumnList.ForEach(t =>
                {
                    if (!string.IsNullOrEmpty(t.OutId) && indicatorDict.ContainsKey(t.OutId))
                        t.Header = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorName(indicatorDict[t.OutId], IndicatorUnitStringDict);
                });
            }

            if (style == Style.S4)
            {
                table.Property.MergeColumnList.ForEach(t =>
                {
                    if (!string.IsNullOrEmpty(t.OutId) && indicatorDict.ContainsKey(t.OutId))
                        t.Header = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorName(indicatorDict[t.OutId], IndicatorUnitStringDict);
                });
            }
            // FillData then shows the updated values.
            FillData();
        }

        /// <summary>
        /// 根据报告期设置，更改报告期类型
        /// </summary>
        /// <param name="dateList"></param>
        /// <param name="reportType"></param>
        /// <param name="isAsc"></param>
        public void UpdateReportDate(List<string> dateList, int reportType, bool isAsc)
        {
            try
            {
                // Changes the report periods, the period type or the order. A new request is sent
                // only if one of them actually changed; otherwise the cells are just refilled.
                bool isModifyReportValue = false;

                if (isAsc != IsAsc)
                {
                    isModifyReportValue = true;
                    IsAsc = isAsc;
                }

                if (reportType != ReportType)
                {
                    isModifyReportValue = true;
                    ReportType = reportType;
                }

                // "合计" and "平均" are summary rows, not dates, so they are removed before the list
                // is stored and requested.
                dateList.Remove("合计");
                dateList.Remove("平均");

                // This compares list objects, not contents, so any different list instance counts
                // as a change and triggers a request.
                if (ReportDateList != dateList)
                {
                    isModifyReportValue = true;
                    ReportDateList = dateList;
                }

                switch (this.style)
                {
                    case Style.S1:
                        Style1();
                        break;
                    case Style.S2:
                        Style2();
                        break;
                    case Style.S3:
                        // In S3 report dates are rows: the row codes are the dates, plus "合计"/"平均"
                        // summary rows when those options are on.
                        table.CodeList = ReportDateList;
                        if (SumChecked)
                        {
                            table.CodeList.Add("合计");                            
                        }
                        if (AvgChecked)
                        {
                            table.CodeList.Add("平均");
                        }
                        if (table.RowCount != ReportDateList.Count)
                            table.RowCount = ReportDateList.Count;
                        break;
                    case Style.S4:
                        Style4();
                        break;
                }

                table.SetHScrollBar(false);

                // The chart receives a sorted copy, so the grid's ordering (which may be
                // descending) does not reorder the chart's axis.
                List<string> refreshList= new List<string>();
                if (ReportDateList!=null)
                    refreshList.AddRange(ReportDateList);                
                refreshList.Sort();
                emChart.ReportDateList = refreshList;

                if (isModifyReportValue)
                    RequestData("");

                FillData();
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }
        
        /// <summary>
        /// 纵比数据分析
        /// </summary>
        public void VerticalAnalysis()
        {
            // Rebuilds the columns for the current analysis checkboxes and requests data for
            // everything.
            switch (this.style)
            {
                case Style.S1:
                    Style1();
                    break;
                case Style.S2:
                    Style2();
                    break;
                case Style.S3:
                    Style3();
                    // The summary labels are removed before the list is used as S3 row codes, then
                    // added back only for the options that are on.
                    ReportDateList.Remove("合计");
                    ReportDateList.Remove("平均");

                    table.CodeList = ReportDateList;
                    if (SumChecked)
                    {
                        table.CodeList.Add("合计");
                    }
                    if (AvgChecked)
                    {
                        table.CodeList.Add("平均");
                    }
                    if (table.RowCount != ReportDateList.Count)
                        table.RowCount = ReportDateList.Count;



                    break;
                case Style.S4:
                    Style4();
                    break;
            }

            table.SetHScrollBar(false);
            // Always requests. When there are no system or custom indicators, RequestData("") only
            // raises AllReqeustData.
            RequestData("");
        }

        /// <summary>
        /// 进行板块对比
        /// </summary>
        /// <param name="fItemList"></param>
        public void BlockCompare(List<Item> fItemList)
        {
            try
            {
                // The items are copied into a list this table owns, so later changes to the
                // caller's list do not affect the columns.
                if (FilterItemList == null)
                    FilterItemList = new List<Item>();

                if (FilterItemList.Count > 0)
                    FilterItemList.Clear();

                if (fItemList != null && fItemList.Count > 0)
                    FilterItemList.AddRange(fItemList);

                // Block items add column groups in S1–S3 and summary rows in S4, so the layout is
                // rebuilt; S4 also rebuilds its rows.
                switch (style)
                {
                    case Style.S1:
                        Style1();
                        break;
                    case Style.S2:
                        Style2();
                        break;
                    case Style.S3:
                        Style3();
                        break;
                    case Style.S4:
                        Style4();
                        SetStyle4RowCount();
                        break;
                }
                table.SetHScrollBar(false);

                //画图
                this.emChart.FilterItemList = FilterItemList;
                this.emChart.StockList = stockList;

                // Block results are requested for all indicators; FillData shows whatever is
                // already cached.
                RequestData("");
                this.FillData();
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("财务纵比：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 子窗体的可见性影响折线图显示
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetOtherUIVisible(bool isVisible)
        {
            // The chart is shown only when the host allows it and a height is reserved; LayOut
            // then splits the space.
            if (emChart != null)
                emChart.Visible = isVisible && this.stock_ind_shape_height > 0;
            LayOut();
        }

        /// <summary>
        /// 推折线图显示打开或关闭
        /// </summary>
        /// <param name="isOpen"></param>
        public void OpenShape(bool isOpen)
        {
            if (isOpen)
            {
                // Reopening keeps a height the user dragged earlier; only a closed chart gets the
                // default DPI-scaled height.
                if (this.stock_ind_shape_height <= 0)
                    this.stock_ind_shape_height = DPIHelper.Instance.GetDPIValue(emChartHeight);
            }
            else
            {
                this.stock_ind_shape_height = 0;
            }

            this.emChart.Visible = isOpen;
            LayOut();

            // Chart data is refreshed only after LayOut has given the chart its rectangle.
            if (isOpen)
                this.emChart.RefreshData();
        }

        /// <summary>
        /// 获得查询的自定义指标集合
        /// </summary>
        /// <returns></returns>
        public List<string> GetCustomerIndicatorCodeList()
        {
            // Returns the codes of custom indicators only, or an empty list when no indicators are
            // loaded.
            List<string> list = new List<string>();
            if (indicatorDict == null || indicatorDict.Count == 0)
                return list;
            else
            {
                foreach (string indCode in indicatorDict.Keys)
                {
                    if (indicatorDict[indCode].CustomIndicator == null || list.Contains(indCode))
                        continue;
                    else
                        list.Add(indCode);
                }
                return list;
            }
        }

        /// <summary>
        /// 保存成模板
        /// </summary>
        /// <param name="title"></param>
        /// <param name="money"></param>
        /// <param name="sortItemList"></param>
        /// <param name="quarterSelected"></param>
        public void SaveTemplate(string title, string money, List<Item> sortItemList, string quarterSelected)
        {
            try
            {
                // Keys are plain strings that OpenTemplate reads back by the same names, so a
                // renamed key here needs the same change there.
                Hashtable ht = new Hashtable();
                ht.Add(ModuleDataType.BrowserMode, browser_type);
                ht.Add("indList", indicatorList);

                ht.Add("style", style);

                ht.Add("reportdate", ReportDateList);

                //需要进行分析的类型 多个用，分开
                string anysisValue = ReportType + "," + IsAsc + "," + GetAnysis();

                ht.Add("anysis", anysisValue);
                ht.Add("BaseYear", BaseYear);
                ht.Add("BaseYearMonth", BaseYearMonth);
                ht.Add("BaseBlock", BaseBlock);
                // Saved as open when the chart currently has a positive height.
                ht.Add("isOpenShowEmChart", emChart.Height > 0);
                ht.Add("isOpenShowEmChart_IsShowCompare", this.IsShowCompare);
                ht.Add("isOpenShowEmChart_IsShowBlockCompare", this.IsShowBlockCompare);
                ht.Add("quarterSelected", quarterSelected);
                ht.Add("TimeSpan", TimeSpan);

                List<StockEntity> sortStockList = new List<StockEntity>();
                List<StockEntity> stockEntityList = new List<StockEntity>();
                if (StockDict == null)
                    StockDict = new Dictionary<string, StockEntity>();

                // Template stocks come from the caller's items matched by Name in StockDict.
                // Checked items go into both lists, unchecked ones only into the full ordered
                // list, and names missing from StockDict are dropped.
                if (sortItemList != null)
                {
                    foreach (Item item in sortItemList)
                    {
                        if (!StockDict.ContainsKey(item.Name))
                            continue;
                        StockEntity entity = StockDict[item.Name];
                        if (item.Checked)
                        {
                            stockEntityList.Add(entity);
                        }

                        sortStockList.Add(entity);
                    }
                }
                ht.Add("stockEntityList", stockEntityList);
                ht.Add("allstockEntityList", sortStockList);

                ht.Add("money", money);

                //板块对比所有勾选集团
                ht.Add("blockSum", BlockSumChecked);
                ht.Add("blockAvg", BlockAvgChecked);
                ht.Add("blockRate", BlockRateChecked);
                ht.Add("blockRanking", BlockRankingChecked);
                ht.Add("blockStock", BlockStock);
                ht.Add("blockAllList", BlockAllList);
                ht.Add("filterItemList", FilterItemList);
                ht.Add("blockIdNameDict", BlockIdNameDict);
                // The unit, divisor and format dictionaries are saved, so a reopened template
                // shows the same units even if the defaults change.
                ht.Add("indicatorUnitValueDict", this.indicatorUnitValueDict);
                ht.Add("indicatorFormat", this.indicatorFormat);
                ht.Add("indicatorUnitStringDict", this.indicatorUnitStringDict);
                ht.Add("templateName", title);

                // FunctionHelper handles writing the template.
                FunctionHelper.SaveTemplateForFinancial(browser_type, title, ht);
            }
            catch (Exception err)
            {
                // Failures are logged; the caller is not told that saving failed.
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 从模板中打开菜单
        /// </summary>
        /// <param name="ht"></param>
        public string OpenTemplate(Hashtable ht)
        {
            // Restores state in a fixed order: base period, dates, analysis flags, units, style,
            // then indicators, and finally block filters. The template must contain "style",
            // "anysis" and "indList"; the casts and Split below assume they are present, and this
            // method catches nothing.
            templateMoeny = "";
            Style styleType = (Style)ht["style"];
            if (ht["BaseYear"] != null)
                BaseYear = ht["BaseYear"] as Item;

            if (ht["BaseYearMonth"] != null)
                BaseYearMonth = ht["BaseYearMonth"] as Item;

            if (ht["BaseBlock"] != null)
                BaseBlock = ht["BaseBlock"] as Item;

            if (ht["reportdate"] != null)
            {
                // The template's list object becomes ReportDateList and is also given unsorted to
                // the chart.
                ReportDateList = ht["reportdate"] as List<string>;
                emChart.ReportDateList = reList;
            }
            string aa = ht["anysis"] as string;
            string[] anysisArray = aa.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Sets ReportType, IsAsc and every analysis flag named in the string, before the
            // style's columns are built.
            SetAnysis(anysisArray);

            if (ht["money"] != null)
                templateMoeny = ht["money"].ToString();
            bool isSum_t = false;
            bool isAvg_t = false;
            bool isRate_t = false;
            bool isRanking_t = false;
            // Each block flag defaults to false when its key is missing or does not parse as a
            // boolean.
            if (ht["blockSum"] != null)
                bool.TryParse(ht["blockSum"].ToString(), out isSum_t);

            if (ht["blockAvg"] != null)
                bool.TryParse(ht["blockAvg"].ToString(), out isAvg_t);

            if (ht["blockRate"] != null)
                bool.TryParse(ht["blockRate"].ToString(), out isRate_t);

            if (ht["blockRanking"] != null)
                bool.TryParse(ht["blockRanking"].ToString(), out isRanking_t);

            // Applied after SetAnysis, so these keys decide the final block flags even if "anysis"
            // named them as well.
            BlockSumChecked = isSum_t;
            BlockAvgChecked = isAvg_t;
            BlockRateChecked = isRate_t;
            BlockRankingChecked = isRanking_t;


            List<Item> tempFilterItemList = new List<Item>();
            if (ht["blockStock"] != null)
                BlockStock = ht["blockStock"] as StockEntity;
            if (ht["blockAllList"] != null)
                BlockAllList = ht["blockAllList"] as List<Item>;
            // Kept aside and applied only after the indicators are added, so that the block
            // columns are built with them.
            if (ht["filterItemList"] != null)
                tempFilterItemList = ht["filterItemList"] as List<Item>;

            if (ht["blockIdNameDict"] != null)
                BlockIdNameDict = ht["blockIdNameDict"] as Dictionary<string, string>;

            // The restored dictionaries replace the current ones, and AddIndicator's template path
            // then keeps their entries.
            if (ht["indicatorUnitValueDict"] != null)
                this.indicatorUnitValueDict = ht["indicatorUnitValueDict"] as Dictionary<string, double>;
            if (ht["indicatorFormat"] != null)
                this.indicatorFormat = ht["indicatorFormat"] as Dictionary<string, string>;
            if (ht["indicatorUnitStringDict"] != null)
                this.indicatorUnitStringDict = ht["indicatorUnitStringDict"] as Dictionary<string, string>;

            string styleValue = "s1";

            // Converts the stored enum back to the "s1".."s4" string that SwapStyle expects; "s1"
            // is the fallback.
            switch (styleType)
            {
                case Style.S1:
                    styleValue = "s1";
                    break;
                case Style.S2:
                    styleValue = "s2";
                    break;
                case Style.S3:
                    styleValue = "s3";
                    break;
                case Style.S4:
                    styleValue = "s4";
                    break;
            }
            // isUpdate true forces a rebuild even when the template's style equals the current
            // one, because flags and dates have changed.
            SwapStyle(styleValue,true);
            

            List<IndicatorEntity> indList = ht["indList"] as List<IndicatorEntity>;

            List<string> indCodeList = new List<string>();

            bool isHasCusInd = false;
            // Only the codes of system indicators are collected; a single custom indicator sends
            // the whole template down the custom path.
            if (indList.Count > 0)
            {
                indList.ForEach(t =>
                {
                    if (t.CustomIndicator == null)
                        indCodeList.Add(t.IndicatorCode);
                    else
                    {
                        isHasCusInd = true;
                    }
                });
            }

            // With any custom indicator present, the saved entities themselves are added, after
            // the template unit has been applied to each.
            if (isHasCusInd)
            {
                indList.ForEach(t =>
                {
                    //根据模板来检查单位
                    if (!string.IsNullOrEmpty(templateMoeny))
                        CalveTor.UI.Module.Parameter.ParameterManagerNew.Intance.SetIndicatorMoeny(t, templateMoeny);
                });
                if (indList.Count > 0)
                    this.AddIndicator(indList,true);
            }
            else
            {
                // For system indicators only, fresh entities are read from DataCore. When DataCore
                // does not have them yet, a list request is sent and the packet handler adds them
                // later.
                Dictionary<string, IndicatorEntity> indEntityDict = DataCore.CreateInstance().GetIndicatorEntityListByCategoryCodes(indCodeList);
                if (indEntityDict == null)
                {
                    // The packet is kept in a field so that the handler can match the reply by
                    // MsgId.
                    _indicatorEntityListDataPacket = new CalveTor.Data.DataPacket.IndicatorEntityListDataPacket(indCodeList, null);
                    _indicatorEntityListDataPacket.ReserveFlag = 0;
                    ConnectManager.CreateInstance().Request(_indicatorEntityListDataPacket);
                }
                else
                {
                    List<IndicatorEntity> addIndList = new List<IndicatorEntity>();
                    foreach (CalveTor.Data.Define.IndicatorEntity indicator in indEntityDict.Values)
                    {
                        //根据模板来检查单位
                        if (!string.IsNullOrEmpty(templateMoeny))
                            CalveTor.UI.Module.Parameter.ParameterManagerNew.Intance.SetIndicatorMoeny(indicator, templateMoeny);

                        addIndList.Add(indicator);
                    }
                    if (addIndList.Count > 0)
                        this.AddIndicator(addIndList,true);
                }
            }
            // Block comparison runs last, so its rebuild and request cover the indicators just
            // added. On the asynchronous path the indicators are not loaded yet at this point.
            if (tempFilterItemList.Count > 0)
                this.BlockCompare(tempFilterItemList);
            // Returns the template's unit to the caller. On the asynchronous path the handler
            // clears the field later.
            return templateMoeny;

        }

        /// <summary>
        /// 根据开关进行统计
        /// </summary>
        /// <returns></returns>
        private string GetAnysis()
        {
            // Builds the comma-separated flag list in a fixed order; each label is one of the
            // cases SetAnysis recognises. It returns "" when nothing is checked.
            string value = "";
            if (SameChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "同比增长";
            }
            if (SameRateChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "同比增长率(%)";
            }
            if (HuanChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "环比增长";
            }
            if (HuanRateChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "环比增长率(%)";
            }
            if (BaseChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "定基比增长";
            }
            if (BaseRateChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "定基比增长率(%)";
            }
            if (SumChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "合计";
            }
            if (AvgChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "平均";
            }
            if (RateChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "占比";
            }
            if (RankingChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "排名";
            }

            // The block flags use ASCII tokens ("block_sum" and so on) rather than the Chinese
            // labels used above.
            if (BlockSumChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "block_sum";
            }


            if (BlockAvgChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "block_avg";
            }
            if (BlockRateChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "block_rate";
            }
            if (BlockRankingChecked)
            {
                if (!string.IsNullOrEmpty(value))
                    value += ",";
                value += "block_ranking";
            }
            return value;
        }

        /// <summary>
        /// 解析模板的分析行为，给分析行为赋值
        /// </summary>
        /// <param name="arr"></param>
        private void SetAnysis(string[] arr)
        {
            // The first entry is the period type, the second the ascending flag, and the rest are
            // flag labels. Unknown labels are ignored.
            if (arr.Length == 0)
                return;

            if (arr.Length >= 1)
                ReportType = int.Parse(arr[0]);

            if (arr.Length >= 2)
                IsAsc = bool.Parse(arr[1]);

            // Each matching label only switches its flag on. A flag that is absent from the list
            // keeps its current value.
            for (int i = 2; i < arr.Length; i++)
            {
                switch (arr[i])
                {
                    case "同比增长":
                        SameChecked = true;
                        break;
                    case "同比增长率(%)":
                        SameRateChecked = true;
                        break;
                    case "环比增长":
                        HuanChecked = true;
                        break;
                    case "环比增长率(%)":
                        HuanRateChecked = true;
                        break;
                    case "定基比增长":
                        BaseChecked = true;
                        break;
                    case "定基比增长率(%)":
                        BaseRateChecked = true;
                        break;
                    case "合计":
                        SumChecked = true;
                        break;
                    case "平均":
                        AvgChecked = true;
                        break;
                    case "占比":
                        RateChecked = true;
                        break;
                    case "排名":
                        RankingChecked = true;
                        break;
                    case "block_sum":
                        BlockSumChecked = true;
                        break;
                    case "block_avg":
                        BlockAvgChecked = true;
                        break;
                    case "block_rate":
                        BlockRateChecked = true;
                        break;
                    case "block_ranking":
                        BlockRankingChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// excel导出，title为excel标题，即sheetName
        /// </summary>
        /// <param name="title"></param>
        public void Excel(string title)
        {
            try
            {
                // Exports the current style: the header comes from the table as HTML, and one
                // DataTable row is built per grid row, with one column per non-frozen grid column.
                string header = FunctionHelper.TableHeaderToHtml(table);
                DataTable dt = new DataTable();
                // Column 0 holds the row label; its name depends on what the rows are in each
                // style.
                switch (this.style)
                {
                    case Style.S1:
                        dt.Columns.Add("指标名称", typeof(string));
                        break;
                    case Style.S2:
                        dt.Columns.Add("指标名称", typeof(string));
                        break;
                    case Style.S3:
                        dt.Columns.Add("报告期", typeof(string));
                        break;
                    case Style.S4:
                        dt.Columns.Add("股票名称", typeof(string));
                        break;
                }

                // Each column name gets the column index appended, because many columns share a
                // header such as "本期数据" and DataTable column names must be unique. Two "本期数据"
                // columns at indexes 3 and 8 become "本期数据3" and "本期数据8".
                for (int i = frozenColumnCount; i < table.ColumnList.Count; i++)
                {
                    CyviRa col = table.ColumnList[i];
                    dt.Columns.Add(col.Header + i, typeof(double));
                }

                switch (this.style)
                {
                    case Style.S1:
                        FillDataTableStyle(dt);
                        break;
                    case Style.S2:
                        FillDataTableStyle2(dt);
                        break;
                    case Style.S3:
                        FillDataTableStyle3(dt);
                        break;
                    case Style.S4:
                        FillDataTableStyle4(dt);
                        break;
                }

                // The chart image goes into the file only when the chart is open and there are
                // stocks and indicators to show.
                ImageData imgData = (emChart != null && emChart.Height > 0) ? new ImageData(emChart.Image, 0, new Point(6, table.ColumnList.Count)) : null;
                if (stockList == null || stockList.Count == 0 || indicatorList == null || indicatorList.Count == 0)
                    imgData = null;

                // Writes the file as title + ".xls".
                CalveTor.Data.DataCore.DataCore.CreateInstance().ExportDataToExcel(browser_type, dt, header, imgData, title + ".xls");
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
            finally
            {
                // In finally, so an export event is recorded for every loaded indicator even when
                // the export threw.
                if (indicatorDict != null)
                {
                    foreach (String indicatorCode in indicatorDict.Keys)
                    {
                        IndicatorEntity indicator = indicatorDict[indicatorCode];
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.Export, indicator);
                    }
                }
            }
        }

        /// <summary>
        /// 填充风格一下的datatable
        /// </summary>
        /// <param name="dt"></param>
        private void FillDataTableStyle(DataTable dt)
        {
            // S1 export: one row per indicator in display order, and each column contributes one
            // cell.
            foreach (IndicatorEntity ind in indicatorList)
            {
                DataRow row = dt.NewRow();
                row[0] = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorName(ind, IndicatorUnitStringDict);

                for (int i = frozenColumnCount; i < table.ColumnList.Count; i++)
                {
                    CyviRa col = table.ColumnList[i];
                    // In S1 a column's Tag holds the report date and its OutId the stock or block
                    // code.
                    string reportDate = col.Tag.ToString();
                    string code = col.OutId;
                    FillDataRowValue(row, i, reportDate, ind.IndicatorCode, code);
                }
                dt.Rows.Add(row);
            }
        }

        /// <summary>
        /// 填充风格二下的datatable
        /// </summary>
        /// <param name="dt"></param>
        private void FillDataTableStyle2(DataTable dt)
        {
            // S2 export: rows are indicators as in S1, but the column fields swap roles.
            foreach (IndicatorEntity ind in indicatorList)
            {
                DataRow row = dt.NewRow();
                row[0] = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorName(ind, IndicatorUnitStringDict);

                for (int i = frozenColumnCount; i < table.ColumnList.Count; i++)
                {
                    CyviRa col = table.ColumnList[i];
                    // In S2 a column's Tag holds the stock code and its OutId the report date, so
                    // these locals are named the other way round and are passed crosswise below to
                    // reach the right parameters.
                    string reportDate = col.Tag.ToString();
                    string code = col.OutId;
                    FillDataRowValue(row, i, code, ind.IndicatorCode, reportDate);
                }
                dt.Rows.Add(row);
            }
        }

        /// <summary>
        /// 填充风格三下的datatable
        /// </summary>
        /// <param name="dt"></param>
        private void FillDataTableStyle3(DataTable dt)
        {
            // S3 export: one row per ReportDateList entry, labelled with that entry.
            foreach (String reportDate in ReportDateList)
            {
                DataRow row = dt.NewRow();
                row[0] = reportDate;
                for (int i = frozenColumnCount; i < table.ColumnList.Count; i++)
                {
                    CyviRa col = table.ColumnList[i];
                    // In S3 Tag holds the indicator code and OutId the stock or block code. The
                    // crosswise call below passes them as indicatorCode and code.
                    string code = col.Tag.ToString();
                    string indicatorCode = col.OutId;
                    FillDataRowValue(row, i, reportDate, code, indicatorCode);
                }
                dt.Rows.Add(row);
            }
        }

        /// <summary>
        /// 填充风格四下的datatable
        /// </summary>
        /// <param name="dt"></param>
        private void FillDataTableStyle4(DataTable dt)
        {
            try
            {
                // S4 export: rows follow table.CodeList, which holds stock codes followed by block
                // summary codes; a block code is the item name plus a statistic suffix.
                if (table.CodeList != null)
                {
                    Dictionary<string, string> itemDict = new Dictionary<string, string>();
                    if (FilterItemList == null)
                        FilterItemList = new List<Item>();

                    foreach (Item item in FilterItemList)
                    {
                        itemDict[item.Name] = item.ItemText;
                    }

                    for (int i = 0; i < table.CodeList.Count; i++)
                    {
                        string code = table.CodeList[i];

                        string stockName = "";
                        string block_id = "";
                        string name = "";
                        string header = "";//合计，平均，占比，排名
                        // A code containing "." is taken as a stock and named from stockDict. Any
                        // other code is read as a block summary row.
                        if (code.Contains("."))
                        {
                            block_id = code;
                            stockName = stockDict[block_id].StockName;
                        }
                        else
                        {
                            // The suffix picks the block marker ("s", "a", "r", "ra"), the block
                            // id (the code without the suffix) and the label; for example, "B平均"
                            // gives marker "a", id "B" and label ItemText + "平均".
                            if (code.EndsWith("合计"))
                            {
                                name = "s";
                                block_id = code.Replace("合计", "");
                                stockName = itemDict[block_id] + "合计";
                                header = "合计";
                            }
                            if (code.EndsWith("平均"))
                            {
                                name = "a";
                                block_id = code.Replace("平均", "");
                                stockName = itemDict[block_id] + "平均";
                                header = "平均";
                            }
                            if (code.EndsWith("占比"))
                            {
                                name = "r";
                                block_id = code.Replace("占比", "");
                                stockName = itemDict[block_id] + "占比";
                                header = "占比";
                            }
                            if (code.EndsWith("排名"))
                            {
                                name = "ra";
                                block_id = code.Replace("排名", "");
                                stockName = itemDict[block_id] + "排名";
                                header = "排名";
                            }
                        }
                        DataRow row = dt.NewRow();
                        row[0] = stockName;
                        // The row is added before its cells are set; the values written afterwards
                        // still end up in that row.
                        dt.Rows.Add(row);
                        for (int j = frozenColumnCount; j < table.ColumnList.Count; j++)
                        {
                            CyviRa col = table.ColumnList[j];
                            string reportDate = col.Tag.ToString();
                            string indicatorCode = col.OutId;
                            bool isDouble = IsDouble(indicatorCode);

                            // Maps grid column j to DataRow column j - frozenColumnCount + 1; with
                            // 3 frozen columns, grid column 3 becomes column 1 and column 0 keeps
                            // the label.
                            int column = j - frozenColumnCount + 1;
                            if (isDouble)
                            {
                                header = col.Header;

                                double unitValue = indicatorUnitValueDict[indicatorCode];
                                double douValue = double.MinValue;

                                if (string.IsNullOrEmpty(header))
                                {
                                    string header2 = col.Data == null ? "" : col.Data.ToString();
                                    douValue = GetValue(reportDate, indicatorCode, block_id, col.Header, header2, style == Style.S4 && col.Header != "本期数据");
                                }
                                else
                                {
                                    douValue = GetValue(reportDate, indicatorCode, block_id, col.Header == "本期数据" ? header : col.Header, name, style == Style.S4 && col.Header != "本期数据");
                                }


                                // Sentinel values mean no data, so the cell is left empty.
                                if (douValue == double.MinValue || douValue == double.MaxValue)
                                    continue;

                                // Uses the user's digit count when a user format is on, otherwise
                                // 4 ("N4"). For example, 1234.5 becomes "1,234.5000".
                                int weiShu = CalveTor.Data.DataCore.DataCore.CreateInstance().IsUserFormatString ? CalveTor.Data.DataCore.DataCore.CreateInstance().WeiShu : 4;
                                string strFormat = "N" + weiShu;
                                // Rates, shares and ranks, and indicators with divisor 0 or 1, are
                                // written as stored; everything else is divided by the unit
                                // divisor first.
                                if (unitValue == 1 || unitValue == 0 || IsOriginalData(header, name))
                                    row[column] = douValue.ToString(strFormat);
                                else
                                    row[column] = (douValue / unitValue).ToString(strFormat);
                            }
                            else
                            {
                                // Non-numeric indicators are written as the stored string.
                                row[column] = GetValue(reportDate, indicatorCode, block_id, col.Header);
                            }
                        }
                    }
                }

            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("财务纵比：" + err.ToString());
            }
        }

        /// <summary>
        /// 指标是否是数值类型
        /// </summary>
        /// <param name="indicatorCode"></param>
        /// <returns></returns>
        private bool IsDouble(string indicatorCode)
        {
            // Codes missing from indicatorDict count as numeric. String, date, integer and the
            // enum's default type count as non-numeric.
            bool isDobule = true;
            if (!indicatorDict.ContainsKey(indicatorCode))
                return isDobule;
            switch (indicatorDict[indicatorCode].IndDataType)
            {
                case default(DataType):
                case DataType.STRING:
                case DataType.DATE:
                case DataType.INT:
                    isDobule = false;
                    break;
            }
            return isDobule;
        }

        /// <summary>
        /// 给某表格中某个单元格进行赋值
        /// </summary>
        /// <param name="row"></param>
        /// <param name="colIndex"></param>
        /// <param name="reportDate"></param>
        /// <param name="indicatorCode"></param>
        /// <param name="code"></param>
        private void FillDataRowValue(DataRow row, int colIndex, string reportDate, string indicatorCode, string code)
        {
            // Writes one export cell; it does nothing when the indicator or row code is empty or
            // the indicator is not loaded.
            if (string.IsNullOrEmpty(indicatorCode) || string.IsNullOrEmpty(code))
                return;
            //专门处理data的数值
            bool IsDouble = true;
            if (!indicatorDict.ContainsKey(indicatorCode))
                return;

            switch (indicatorDict[indicatorCode].IndDataType)
            {
                case default(DataType):
                case DataType.STRING:
                case DataType.DATE:
                case DataType.INT:
                    IsDouble = false;
                    break;
            }

            CyviRa col = table.ColumnList[colIndex];

            if (IsDouble)
            {
                // The column's Data is its block marker ("" for stock columns); it selects the
                // block lookup in GetValue and the no-divide rule in IsOriginalData.
                string colHeader = col.Data == null ? "" : col.Data.ToString();
                double douValue = GetValue(reportDate, indicatorCode, code, col.Header, colHeader, style == Style.S4 && col.Header != "本期数据");
                if(douValue==double.MinValue || douValue==double.MaxValue)
                    return;
                int weiShu = CalveTor.Data.DataCore.DataCore.CreateInstance().IsUserFormatString ? CalveTor.Data.DataCore.DataCore.CreateInstance().WeiShu : 4;
                string strFormat = "N" + weiShu;
                
                // For example, a stored 250000000 with divisor 100000000 in a "本期数据" column is
                // written as "2.5000" under the default 4 digits.
                double unitValue = indicatorUnitValueDict[indicatorCode];
                //excel输出时，字符类型的数据不需要除以单位
                if (unitValue == 1 || unitValue == 0 || IsOriginalData(col.Header, colHeader))
                    row[colIndex - frozenColumnCount + 1] = douValue.ToString(strFormat);
                else
                    row[colIndex - frozenColumnCount + 1] = (douValue / unitValue).ToString(strFormat);
            }
            else
            {
                // Numeric-type checks above failed, so the stored string goes in unchanged.
                row[colIndex - frozenColumnCount + 1] = GetValue(reportDate, indicatorCode, code, col.Header);
            }
        }

        private bool IsOriginalData(string header,string block_id)
        {
            // Tells whether a value is already a ratio, share or rank and must not be divided by
            // the unit divisor. Growth-rate headers, "占比" and "排名" always qualify.
            bool isOriginal = false;

            // Absolute growth headers qualify only for share or ranking block rows (marker "r" or
            // "ra"); for example, "同比增长" with marker "s" is divided, with "r" it is not. The block
            // share and ranking growth headers qualify whenever a marker is present.
            if (!string.IsNullOrEmpty(block_id))
            {
                switch (header)
                {
                    case "同比增长":
                    case "环比增长":
                    case "定基比增长":
                        if (block_id == "r" || block_id == "ra")
                        {
                            isOriginal = true;
                        }
                        break;
                    case "同比增长(占比)":
                    case "同比增长(排名)":
                    case "环比增长(占比)":
                    case "环比增长(排名)":
                    case "定基增长(占比)":
                    case "定基增长(排名)":
                        isOriginal = true;
                        break;
                }
            }

            switch (header)
            {
                case "同比增长率(%)":
                case "同比增长率(合计)":
                case "同比增长率(平均)":
                case "同比增长率(占比)":
                case "同比增长率(排名)":
                case "环比增长率(%)":
                case "环比增长率(合计)":
                case "环比增长率(平均)":
                case "环比增长率(占比)":
                case "环比增长率(排名)":
                case "定基比增长率(%)":
                case "定基增长率(合计)":
                case "定基增长率(平均)":
                case "定基增长率(占比)":
                case "定基增长率(排名)":
                case "占比":
                case "排名":
                    isOriginal = true;
                    break;
            }

            return isOriginal;
        }
        /// <summary>
        /// 填充风格四的合计或平均数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="name"></param>
        /// <param name="block_id"></param>
        /// <param name="code"></param>
        /// <param name="header"></param>
        private void FillDataRowValueForSytle4(DataTable dt, string name, string block_id, string code, string header)
        {
            DataRow row = dt.NewRow();
            row[0] = name + header;
            for (int i = frozenColumnCount; i < table.ColumnList.Count; i++)
            {
                CyviRa col = table.ColumnList[i];
                string reportDate = col.Tag.ToString();
                string indicatorCode = col.OutId;
                bool isDouble = true;
                switch (indicatorDict[indicatorCode].IndDataType)
                {
                    case DataType.STRING:
                    case DataType.DATE:
                    case DataType.INT:
                        isDouble = false;
                        break;
                }
                if (isDouble)
                {
                    double unitValue = indicatorUnitValueDict[indicatorCode];


                    double douValue = GetValue(reportDate, indicatorCode, code, col.Header == "本期数据" ? header : col.Header, block_id, style == Style.S4 && col.Header != "本期数据");
                    if (douValue == double.MinValue || douValue == double.MaxValue)
                        continue;
                    int weiShu = CalveTor.Data.DataCore.DataCore.CreateInstance().IsUserFormatString ? CalveTor.Data.DataCore.DataCore.CreateInstance().WeiShu : 4;
                    string strFormat = "N" + weiShu;
                    if (unitValue == 1 || unitValue == 0 || IsOriginalData(header,block_id))
                        row[i - frozenColumnCount + 1] = douValue.ToString(strFormat);
                    else
                        row[i - frozenColumnCount + 1] = (douValue / unitValue).ToString(strFormat);


                }
                else
                {
                    row[i - frozenColumnCount + 1] = GetValue(reportDate, indicatorCode, code, col.Header);
                }
            }
            dt.Rows.Add(row);
        }

        /// <summary>
        /// 更换显示风格
        /// </summary>
        /// <param name="styleType"></param>
        public void SwapStyle(string styleType,bool isUpdate=false)
        {
            // The sort column is cleared and the summary labels are removed from ReportDateList
            // before any rebuild, so stale sorting and summary rows do not carry over.
            ClearSort();
            ReportDateList.Remove("合计");
            ReportDateList.Remove("平均");
            switch (styleType)
            {
                case "s1":
                    // Rebuilds only when the style changes, or always when isUpdate is true, as
                    // OpenTemplate requests.
                    if (this.style != Style.S1 || isUpdate)
                    {
                        // Frozen column 2 is the row label column; its header names what the rows
                        // are in the new style.
                        table.ColumnList[2].Header = "指标名称";
                        style = Style.S1;
                        Style1();

                        // In S1 and S2 the rows are the indicator codes in display order.
                        List<string> indCodeList = new List<string>(indicatorList.Count);
                        indicatorList.ForEach(t => indCodeList.Add(t.IndicatorCode));
                        table.CodeList = indCodeList;
                        if (table.RowCount != indCodeList.Count)
                            table.RowCount = indCodeList.Count;
                    }
                    break;
                case "s2":
                    if (this.style != Style.S2 || isUpdate)
                    {
                        table.ColumnList[2].Header = "指标名称";
                        style = Style.S2;
                        Style2();

                        List<string> indCodeList = new List<string>(indicatorList.Count);
                        indicatorList.ForEach(t => indCodeList.Add(t.IndicatorCode));
                        table.CodeList = indCodeList;
                        if (table.RowCount != indCodeList.Count)
                            table.RowCount = indCodeList.Count;
                    }
                    break;
                case "s3":
                    if (this.style != Style.S3 || isUpdate)
                    {
                        table.ColumnList[2].Header = "报告期";
                        style = Style.S3;
                        Style3();

                        // In S3 the rows are the report dates plus the enabled summary rows.
                        table.CodeList = ReportDateList;
                        if (SumChecked)
                        {
                            table.CodeList.Add("合计");
                        }
                        if (AvgChecked)
                        {
                            table.CodeList.Add("平均");
                        }
                        if (table.RowCount != ReportDateList.Count)
                            table.RowCount = ReportDateList.Count;


                    }
                    break;
                case "s4":
                    if (this.style != Style.S4 || isUpdate)
                    {
                        table.ColumnList[2].Header = "股票名称";
                        style = Style.S4;
                        Style4();

                        // In S4 the rows are stocks and block summary codes, built by
                        // SetStyle4RowCount.
                        SetStyle4RowCount();
                    }
                    break;
                default:
                    break;

            }
            // Runs for every call, even an unknown style string that changes nothing.
            table.SetHScrollBar(false);
            this.FillData();
        }

        private void SetStyle4RowCount()
        {
            // Row codes for S4 are the stocks in order, then for each block item one code per
            // enabled statistic. For example, stocks A and B with block X, sum and ranking on,
            // give A, B, "X合计", "X排名", so RowCount is 4.
            List<string> tempCodeList = new List<string>();
            tempCodeList.AddRange(stockList);
            if (FilterItemList != null)
            {
                FilterItemList.ForEach(t =>
                {
                    string code = "";
                    if (BlockSumChecked)
                    {
                        code = t.Name + "合计";
                        tempCodeList.Add(code);
                    }
                    if (BlockAvgChecked)
                    {
                        code = t.Name + "平均";
                        tempCodeList.Add(code);
                    }
                    if (BlockRateChecked)
                    {
                        code = t.Name + "占比";
                        tempCodeList.Add(code);
                    }
                    if (BlockRankingChecked)
                    {
                        code = t.Name + "排名";
                        tempCodeList.Add(code);
                    }
                });
            }
            table.CodeList = tempCodeList;
            if (table.RowCount != tempCodeList.Count)
                table.RowCount = tempCodeList.Count;
        }
        private void Style1()
        {
            // S1 layout: one upper group per report date, with stock and block groups below it,
            // then optional "合计"/"平均" groups. Merge spans are computed by SetMerColumnCount only
            // after all columns exist.
            DeleteClolumn();

            //添加子表头
            if (ReportDateList.Count == 0)
            {
                // With no dates a single empty-headed group is built, so the header rows still
                // have content.
                AddReportStyle1("");
            }
            else
            {
                foreach (String t in ReportDateList)
                {
                    AddReportStyle1(t);
                }
            }

            SetMerColumnCount();

            // The summary groups are added after the spans are set, because AddStaticalStyle1
            // chains its start from the last entries' end indexes.
            if (SumChecked)
                AddStaticalStyle1("合计", "sum");
            if (AvgChecked)
                AddStaticalStyle1("平均", "avg");
        }

        private void AddStaticalStyle1(string name, string outId)
        {
            // Appends one summary group at the end of the header. Its upper entry spans one lower
            // entry, and the lower entry spans one column per stock. Each column's Tag is "sum" or
            // "avg", which reaches GetValue as the report date and selects the sum or average
            // path.
            int upDownMerCount = table.Property.MergeMergeColumnList.Count;
            var merMerCol = new MergeColumn() { Header = name, OutId = outId, MergeColumnCount = 1, IsUpDownMerge = true };
            table.Property.MergeMergeColumnList.Add(merMerCol);
            // Starts where the previous upper entry ends; upper entry 0 always exists, so the
            // lookup has something to read.
            merMerCol.StartColumnIndex = table.Property.MergeMergeColumnList[upDownMerCount - 1].EndColumnIndex;
            merMerCol.EndColumnIndex = merMerCol.StartColumnIndex + merMerCol.MergeColumnCount;


            int colMerCount = table.Property.MergeColumnList.Count;
            var merCol = new MergeColumn() { Header = name, OutId = outId, MergeColumnCount = stockList.Count };
            table.Property.MergeColumnList.Add(merCol);
            // Chained from the last lower entry in the same way, in column units.
            merCol.StartColumnIndex = table.Property.MergeColumnList[colMerCount - 1].EndColumnIndex;

            foreach (String code in stockList)
            {
                // Every code in stockList must also be in stockDict to get a header name here.
                AddColumn(stockDict[code].StockName, merMerCol.OutId, code);
            }

            merCol.EndColumnIndex = merCol.StartColumnIndex + merCol.MergeColumnCount;
        }

        //指标样式时所附加的报告期表头
        private void AddReportStyle1(string report)
        {
            // The span set here is provisional; SetMergeColumnIndex overwrites it with the
            // stock-plus-block count.
            var merMerCol = new MergeColumn() { Header = report, OutId = report, MergeColumnCount = stockList.Count };
            table.Property.MergeMergeColumnList.Add(merMerCol);

            int anysisCount = GetAnysisCount(false);
            // With no stocks and no blocks, one empty stock group is built so the date header
            // still has columns under it.
            if (stockList.Count == 0 && (FilterItemList == null || FilterItemList.Count == 0))
            {
                string code = "";
                AddAnysisColumnStyle1(code, anysisCount, merMerCol);
            }
            else
            {
                foreach (string code in stockList)
                {
                    AddAnysisColumnStyle1(code, anysisCount, merMerCol);
                }
            }
            //添加板块对比
            AddBlockCompareStyle1(merMerCol);
        }

        /// <summary>
        /// Adds one stock group: a lower entry headed by the stock name, then "本期数据" and the
        /// enabled analysis columns. Each column gets Tag = the upper entry's OutId and OutId = the
        /// stock code.
        /// </summary>
        private void AddAnysisColumnStyle1(string code, int anysisCount, MergeColumn merMerCol)
        {
            //添加多列表头
            string name = stockDict.ContainsKey(code) ? stockDict[code].StockName : "";
            // The span given here is replaced later by SetMergeColumnIndex or SetMerColumnCount.
            MergeColumn merCol = new MergeColumn() { Header = name, OutId = code, MergeColumnCount = anysisCount };
            table.Property.MergeColumnList.Add(merCol);

            //添加每个证券里面的分析数据
            AddColumn("本期数据", merMerCol.OutId, code);
            AddAnysisColumn(merMerCol, code, false);
        }

        /// <summary>
        /// Adds the growth columns. A stock gets one column per enabled growth option, plus
        /// "占比"/"排名". A block gets one column per growth option for each enabled block statistic,
        /// and its Data marker tells GetValue which block result to read. With year-on-year growth,
        /// block sum and block share on, a block gets "同比增长(合计)" with "ss" and "同比增长(占比)" with
        /// "rs".
        /// </summary>
        private void AddAnysisColumn(MergeColumn merMerCol, string code, bool isBlock)
        {
            //添加每个证券里面的分析数据
            if (SameChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked)
                        AddColumn("同比增长(合计)", merMerCol.OutId, code, "ss");
                    if (BlockAvgChecked)
                        AddColumn("同比增长(平均)", merMerCol.OutId, code, "as");
                    if (BlockRateChecked)
                        AddColumn("同比增长(占比)", merMerCol.OutId, code, "rs");
                    if (BlockRankingChecked)
                        AddColumn("同比增长(排名)", merMerCol.OutId, code, "ras");
                }
                else
                    AddColumn("同比增长", merMerCol.OutId, code);
            }
            if (SameRateChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked)
                        AddColumn("同比增长率(合计)", merMerCol.OutId, code, "ssr");
                    if (BlockAvgChecked)
                        AddColumn("同比增长率(平均)", merMerCol.OutId, code, "asr");
                    if (BlockRateChecked)
                        AddColumn("同比增长率(占比)", merMerCol.OutId, code, "rsr");
                    if (BlockRankingChecked)
                        AddColumn("同比增长率(排名)", merMerCol.OutId, code, "rasr");
                }
                else
                    AddColumn("同比增长率(%)", merMerCol.OutId, code);
            }
            if (HuanChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked)
                        AddColumn("环比增长(合计)", merMerCol.OutId, code, "sh");
                    if (BlockAvgChecked)
                        AddColumn("环比增长(平均)", merMerCol.OutId, code, "ah");
                    if (BlockRateChecked)
                        AddColumn("环比增长(占比)", merMerCol.OutId, code, "rh");
                    if (BlockRankingChecked)
                        AddColumn("环比增长(排名)", merMerCol.OutId, code, "rah");
                }
                else
                    AddColumn("环比增长", merMerCol.OutId, code);
            }
            if (HuanRateChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked)
                        AddColumn("环比增长率(合计)", merMerCol.OutId, code, "shr");
                    if (BlockAvgChecked)
                        AddColumn("环比增长率(平均)", merMerCol.OutId, code, "ahr");
                    if (BlockRateChecked)
                        AddColumn("环比增长率(占比)", merMerCol.OutId, code, "rhr");
                    if (BlockRankingChecked)
                        AddColumn("环比增长率(排名)", merMerCol.OutId, code, "rahr");
                }
                else
                    AddColumn("环比增长率(%)", merMerCol.OutId, code);
            }
            if (BaseChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked)
                        AddColumn("定基增长(合计)", merMerCol.OutId, code, "sb");
                    if (BlockAvgChecked)
                        AddColumn("定基增长(平均)", merMerCol.OutId, code, "ab");
                    if (BlockRateChecked)
                        AddColumn("定基增长(占比)", merMerCol.OutId, code, "rb");
                    if (BlockRankingChecked)
                        AddColumn("定基增长(排名)", merMerCol.OutId, code, "rab");
                }
                else
                    AddColumn("定基比增长", merMerCol.OutId, code);
            }
            if (BaseRateChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked)
                        AddColumn("定基增长率(合计)", merMerCol.OutId, code, "sbr");
                    if (BlockAvgChecked)
                        AddColumn("定基增长率(平均)", merMerCol.OutId, code, "abr");
                    if (BlockRateChecked)
                        AddColumn("定基增长率(占比)", merMerCol.OutId, code, "rbr");
                    if (BlockRankingChecked)
                        AddColumn("定基增长率(排名)", merMerCol.OutId, code, "rabr");
                }
                else
                    AddColumn("定基比增长率(%)", merMerCol.OutId, code);
            }

            // Share and ranking of a single stock have no block form here; block items get those
            // through AddBlockCompareColumn instead.
            if (isBlock)
                return;

            if (RateChecked)
                AddColumn("占比", merMerCol.OutId, code);
            if (RankingChecked)
                AddColumn("排名", merMerCol.OutId, code);
        }
        //添加板块对比的代码
        private void AddBlockCompareStyle1(MergeColumn merMerCol)
        {
            // Adds one lower group per block filter item under the given upper entry: statistic
            // columns first, then the block growth columns.
            if (FilterItemList == null)
                return;
            // Widens the upper entry by one lower group per block item; S1 and S3 then recompute
            // it in SetMerColumnCount.
            merMerCol.MergeColumnCount += FilterItemList.Count;
            FilterItemList.ForEach(t =>
            {
                MergeColumn merCol = new MergeColumn() { Header = t.ItemText, OutId = t.Name };
                table.Property.MergeColumnList.Add(merCol);

                // Starts at 1 and is increased once per added statistic column through the ref
                // parameter.
                int count = 1;
                //合计，平均数据
                AddBlockCompareColumn(merMerCol, t.Name, ref count);

                AddAnysisColumn(merMerCol, t.Name, true);
                merCol.MergeColumnCount = count;
            });
        }

        /// <summary>
        /// Adds the block statistic columns ("合计", "平均", "占比", "排名"), each with its marker in Data
        /// ("s", "a", "r", "ra"), and raises count once per column.
        /// </summary>
        private void AddBlockCompareColumn(MergeColumn merMerCol, string code, ref int count)
        {
            //板块对比证券里每个指标显示的所有项目
            if (BlockSumChecked)
            {
                count = count + 1;
                AddColumn("合计", merMerCol.OutId, code, "s");
            }
            if (BlockAvgChecked)
            {
                count = count + 1;
                AddColumn("平均", merMerCol.OutId, code, "a");
            }
            if (BlockRateChecked)
            {
                count = count + 1;
                AddColumn("占比", merMerCol.OutId, code, "r");
            }
            if (BlockRankingChecked)
            {
                count = count + 1;
                AddColumn("排名", merMerCol.OutId, code, "ra");
            }
        }
        private void SetMerColumnCount()
        {
            // Sets S1 and S3 spans in two passes. First every lower group gets 1 + analysis
            // columns and every upper group spans stocks plus blocks, counting at least one
            // placeholder. Then block groups are re-spanned to their own column count and all
            // lower index ranges are walked again in order.
            int blockCount = stockList.Count;
            if (blockCount == 0 && (FilterItemList == null || FilterItemList.Count == 0))
                blockCount++;
            int anysisBlockCount = 0;
            List<string> blockIdList = new List<string>();
            if (FilterItemList != null && FilterItemList.Count > 0)
            {
                FilterItemList.ForEach(t => blockIdList.Add(t.Name));
                blockCount += FilterItemList.Count;
                if (BlockSumChecked)
                    anysisBlockCount++;
                if (BlockAvgChecked)
                    anysisBlockCount++;
                if (BlockRateChecked)
                    anysisBlockCount++;
                if (BlockRankingChecked)
                    anysisBlockCount++;
            }
            int anysisCount = GetAnysisCount(false);

            // For example, with 2 stocks, 1 block and year-on-year growth on, stock groups get 2
            // columns and each upper entry spans 3 lower groups.
            SetMergeColumnIndex(blockCount, 1 + anysisCount);

            if (blockIdList.Count == 0)
                return;
            // A block group's width is the number of its statistic columns plus the block growth
            // columns. With block sum and year-on-year growth on it is 1 + 1 = 2.
            anysisBlockCount += GetAnysisCount(true);
            MergeColumn merCol = table.Property.MergeColumnList[0];
            int columnIndex = merCol.EndColumnIndex;
            // Walks the lower entries in list order from the end of the frozen group, so each
            // group starts where the previous one ended.
            for (int i = 1; i < table.Property.MergeColumnList.Count; i++)
            {
                MergeColumn myMerCol = table.Property.MergeColumnList[i];
                if (!blockIdList.Contains(myMerCol.OutId))
                {
                    myMerCol.StartColumnIndex = columnIndex;
                    myMerCol.EndColumnIndex = columnIndex + myMerCol.MergeColumnCount;
                    columnIndex = myMerCol.EndColumnIndex;
                }
                else
                {
                    myMerCol.MergeColumnCount = anysisBlockCount;//板块对比合计（平均，占比，排名）的数量
                    myMerCol.StartColumnIndex = columnIndex;
                    myMerCol.EndColumnIndex = columnIndex + myMerCol.MergeColumnCount;
                    columnIndex = myMerCol.EndColumnIndex;
                }
            }
        }
        private void Style2()
        {
            // S2 layout: one upper group per stock, with per-date groups and optional "合计"/"平均"
            // columns below it, then the block groups. Spans are fixed after all columns have been
            // added.
            DeleteClolumn();

            //添加子表头
            int count = 0;
            // count is the number of summary columns each stock gets after its date groups.
            if (SumChecked)
                count++;
            if (AvgChecked)
                count++;

            if (stockList.Count == 0)
            {
                AddStockStyle2("", count);
            }
            else
            {
                foreach (String code in stockList)
                {
                    AddStockStyle2(code, count);
                }
            }



            int anysisCount = GetAnysisCount(false);
            //添加板块对比
            AddBlockCompareStyle2(anysisCount);

            int anysisBlockCount = 0;
            List<string> blockIdList = new List<string>();
            if (FilterItemList != null && FilterItemList.Count > 0)
            {
                FilterItemList.ForEach(t => blockIdList.Add(t.Name));
                if (BlockSumChecked)
                    anysisBlockCount++;
                if (BlockAvgChecked)
                    anysisBlockCount++;
                if (BlockRateChecked)
                    anysisBlockCount++;
                if (BlockRankingChecked)
                    anysisBlockCount++;
                // Stock upper entries span dates + summaries lower groups; block upper entries
                // span one lower group per date.
                SetMergeColumnIndex(ReportDateList.Count + count, 1 + anysisCount, true, blockIdList);
            }
            else
            {
                SetMergeColumnIndex(ReportDateList.Count + count, 1 + anysisCount, true);
                return;
            }
            // The width of each block date group: its statistic columns plus its block growth
            // columns.
            anysisBlockCount += GetAnysisCount(true);

            int columnIndex = 0;
            bool isOk = false;
            // Walks the upper entries and re-spans the lower entries they cover. From the first
            // block upper entry on (isOk), ranges are chained in order. The k bound check stops at
            // the end of MergeColumnList.
            for (int j = 1; j < table.Property.MergeMergeColumnList.Count; j++)
            {
                MergeColumn merMerCol = table.Property.MergeMergeColumnList[j];
                if (!blockIdList.Contains(merMerCol.OutId))
                {
                    if (isOk)
                    {
                        for (int k = merMerCol.StartColumnIndex; k < merMerCol.EndColumnIndex; k++)
                        {
                            if (k > table.Property.MergeColumnList.Count - 1)
                            {
                                break;
                            }
                            MergeColumn merCol = table.Property.MergeColumnList[k];
                            merCol.MergeColumnCount = anysisBlockCount;
                            merCol.StartColumnIndex = columnIndex;
                            merCol.EndColumnIndex = columnIndex + merCol.MergeColumnCount;
                            columnIndex = merCol.EndColumnIndex;
                        }
                    }
                }
                else
                {

                    for (int k = merMerCol.StartColumnIndex; k < merMerCol.EndColumnIndex; k++)
                    {
                        if (k > table.Property.MergeColumnList.Count - 1)
                        {
                            break;
                        }
                        MergeColumn merCol = table.Property.MergeColumnList[k];
                        if (!isOk)
                            columnIndex = merCol.StartColumnIndex;
                        merCol.MergeColumnCount = anysisBlockCount;//板块对比合计（平均，占比，排名）的数量
                        merCol.StartColumnIndex = columnIndex;
                        merCol.EndColumnIndex = columnIndex + merCol.MergeColumnCount;
                        columnIndex = merCol.EndColumnIndex;

                        //只找到第一个出现板块对比的序列
                        isOk = true;
                    }
                }

            }
        }
        private void AddStockStyle2(string code, int count)
        {
            // The stock name stays "" for the placeholder or an unknown code.
            string name = "";
            if (stockDict != null && stockDict.ContainsKey(code))
                name = stockDict[code].StockName;
            // Spans one lower group per date plus one per enabled summary.
            var merMerCol = new MergeColumn() { Header = name, OutId = code, MergeColumnCount = ReportDateList.Count + count };
            table.Property.MergeMergeColumnList.Add(merMerCol);

            //添加多列表头
            int anysisCount = GetAnysisCount(false);
            // Like S1, one empty date group is built when there are no dates and no blocks.
            if (ReportDateList.Count == 0 && (FilterItemList == null || FilterItemList.Count == 0))
            {
                string report = "";
                AddColumnStyle2(report, anysisCount, merMerCol);
            }
            else
            {
                foreach (string report in ReportDateList)
                {
                    AddColumnStyle2(report, anysisCount, merMerCol);
                }
            }

            if (SumChecked)
            {
                // Summary groups have IsUpDownMerge set, so their header fills both rows.
                // SetMergeColumnIndex keeps such "合计"/"平均" groups one column wide.
                MergeColumn merCol1 = new MergeColumn() { Header = "合计", OutId = code, MergeColumnCount = 1, IsUpDownMerge = true };
                table.Property.MergeColumnList.Add(merCol1);
                AddColumn("合计", merCol1.OutId, code);
            }
            if (AvgChecked)
            {
                MergeColumn merCol2 = new MergeColumn() { Header = "平均", OutId = code, MergeColumnCount = 1, IsUpDownMerge = true };
                table.Property.MergeColumnList.Add(merCol2);
                AddColumn("平均", merCol2.OutId, code);
            }
        }
        private void AddColumnStyle2(string report, int anysisCount, MergeColumn merMerCol)
        {
            //添加多列表头
            MergeColumn merCol = new MergeColumn() { Header = report, OutId = report, MergeColumnCount = anysisCount };
            // In S2 each column's Tag is the stock code (upper OutId) and its OutId the report
            // date, the reverse of S1.
            table.Property.MergeColumnList.Add(merCol);
            //添加每个证券里面的分析数据
            AddColumn("本期数据", merMerCol.OutId, report);
            if (SameChecked)
                AddColumn("同比增长", merMerCol.OutId, report);
            if (SameRateChecked)
                AddColumn("同比增长率(%)", merMerCol.OutId, report);
            if (HuanChecked)
                AddColumn("环比增长", merMerCol.OutId, report);
            if (HuanRateChecked)
                AddColumn("环比增长率(%)", merMerCol.OutId, report);
            if (BaseChecked)
                AddColumn("定基比增长", merMerCol.OutId, report);
            if (BaseRateChecked)
                AddColumn("定基比增长率(%)", merMerCol.OutId, report);
            if (RateChecked)
                AddColumn("占比", merMerCol.OutId, report);
            if (RankingChecked)
                AddColumn("排名", merMerCol.OutId, report);
        }
        private void AddBlockCompareStyle2(int count)
        {
            // Adds one upper group per block item and, under it, one lower group per date holding
            // the statistic and block growth columns.
            if (FilterItemList == null)
                return;
            FilterItemList.ForEach(t =>
            {
                // Starts with one lower group per date; Style2 re-spans the lower groups
                // afterwards.
                var merMerCol = new MergeColumn() { Header = t.ItemText, OutId = t.Name, MergeColumnCount = ReportDateList.Count };
                table.Property.MergeMergeColumnList.Add(merMerCol);
                int anysisCount = GetAnysisCount(true);
                if (ReportDateList.Count == 0)
                {
                    string report = "";
                    MergeColumn merCol = new MergeColumn() { Header = report, OutId = report, MergeColumnCount = anysisCount };
                    table.Property.MergeColumnList.Add(merCol);
                    AddBlockCompareColumn(merMerCol, report, ref count);

                    merCol.MergeColumnCount = count;
                }
                else
                {
                    foreach (string report in ReportDateList)
                    {
                        MergeColumn merCol = new MergeColumn() { Header = report, OutId = report, MergeColumnCount = anysisCount };
                        table.Property.MergeColumnList.Add(merCol);
                        AddBlockCompareColumn(merMerCol, report, ref count);

                        //板块对比证券里每个指标显示的所有项目
                        AddAnysisColumn(merMerCol, report, true);

                        merCol.MergeColumnCount = count;
                    }
                }
            });
        }
        private void Style3()
        {
            // S3 layout: one upper group per indicator, with stock and block groups below it. The
            // final spans come from SetMerColumnCount, as in S1.
            DeleteClolumn();
            //添加子表头
            if (indicatorList.Count == 0)
            {
                AddIndicatorStyle3(null);
            }
            else
            {
                foreach (IndicatorEntity ind in indicatorList)
                {
                    AddIndicatorStyle3(ind);
                }
            }

            // Counts stocks plus one slot per block item and enabled block statistic.
            int blockCount = stockList.Count;
            if (FilterItemList != null)
            {
                if (BlockSumChecked )
                    blockCount += FilterItemList.Count;
                if (BlockAvgChecked)
                    blockCount += FilterItemList.Count;
                if (BlockRateChecked)
                    blockCount += FilterItemList.Count;
                if (BlockRankingChecked)
                    blockCount += FilterItemList.Count;
            }

            SetMergeColumnIndex(blockCount, 1 + GetAnysisCount(false));


            SetMerColumnCount();
        }
        private void AddIndicatorStyle3(IndicatorEntity indicator)
        {
            // With a null indicator (no indicators loaded) a placeholder group is built with code
            // "". The header text comes from GetIndicatorName.
            string header = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorName(indicator, this.IndicatorUnitStringDict);
            string code = indicator == null ? "" : indicator.IndicatorCode;

            MergeColumn merCol = new MergeColumn() { Header = header, OutId = code, MergeColumnCount = stockList.Count };
            table.Property.MergeMergeColumnList.Add(merCol);


            if (stockList.Count == 0 && (FilterItemList == null || FilterItemList.Count == 0))
            {
                string stock = "";
                // The analysis count passed here is 0 because the spans are recomputed later.
                AddAnysisColumnStyle1(stock, 0, merCol);

            }
            else
            {
                foreach (string stock in stockList)
                {
                    AddAnysisColumnStyle1(stock, 0, merCol);
                }
            }
            //添加板块对比
            AddBlockCompareStyle1(merCol);
        }
        private void Style4()
        {
            // S4 layout: one upper group per report date, one lower group per indicator under it,
            // then optional "合计"/"平均" groups with one column per indicator.
            DeleteClolumn();

            //添加子表头
            if (ReportDateList.Count == 0)
            {
                AddReportStyle4("");
            }
            else
            {
                foreach (String t in ReportDateList)
                {
                    AddReportStyle4(t);
                }
            }

            // Each date spans one lower group per indicator, and each indicator group spans "本期数据"
            // plus the analysis columns.
            SetMergeColumnIndex(indicatorList.Count, 1 + GetAnysisCount(false));

            if (SumChecked)
                AddStaticalStyle4("合计", "sum");
            if (AvgChecked)
                AddStaticalStyle4("平均", "avg");
        }

        private void AddStaticalStyle4(string name, string outId)
        {
            // Like AddStaticalStyle1, but the summary group has one column per indicator. Each
            // column has Tag "sum"/"avg" and OutId the indicator code, which FillTable reads as
            // the report date and the indicator.
            int upDownMerCount = table.Property.MergeMergeColumnList.Count;
            var merMerCol4 = new MergeColumn() { Header = name, OutId = outId, MergeColumnCount = 1, IsUpDownMerge = true };
            table.Property.MergeMergeColumnList.Add(merMerCol4);
            merMerCol4.StartColumnIndex = table.Property.MergeMergeColumnList[upDownMerCount - 1].EndColumnIndex;
            merMerCol4.EndColumnIndex = merMerCol4.StartColumnIndex + merMerCol4.MergeColumnCount;


            int colMerCount = table.Property.MergeColumnList.Count;
            var merCol4 = new MergeColumn() { Header = name, OutId = outId, MergeColumnCount = indicatorList.Count };
            table.Property.MergeColumnList.Add(merCol4);
            merCol4.StartColumnIndex = table.Property.MergeColumnList[colMerCount - 1].EndColumnIndex;

            foreach (IndicatorEntity ind in indicatorList)
            {
                string name1 = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorName(ind, this.IndicatorUnitStringDict);
                AddColumn(name1, merMerCol4.OutId, ind.IndicatorCode);
            }

            merCol4.EndColumnIndex = merCol4.StartColumnIndex + merCol4.MergeColumnCount;
        }

        //指标样式时所附加的报告期表头
        private void AddReportStyle4(string report)
        {
            // The upper span starts as the indicator count; SetMergeColumnIndex sets it again.
            var merMerCol = new MergeColumn() { Header = report, OutId = report, MergeColumnCount = indicatorList.Count };
            table.Property.MergeMergeColumnList.Add(merMerCol);

            //添加多列表头
            if (indicatorList.Count == 0)
            {
                string name = "";
                // With no indicators an unnamed group with an empty code is added, so the date
                // header still has a column.
                AddColumnStyle4(name, "", merMerCol);
            }
            else
            {
                foreach (IndicatorEntity ind in indicatorList)
                {
                    string name = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorName(ind, this.IndicatorUnitStringDict);
                    AddColumnStyle4(name, ind.IndicatorCode, merMerCol);
                }
            }
        }
        private void AddColumnStyle4(string text, string indicatorCode, MergeColumn merMerCol)
        {
            //添加多列表头
            MergeColumn merCol = new MergeColumn() { Header = text, OutId = indicatorCode };
            // In S4 each column's Tag is the report date and its OutId the indicator code. No span
            // is set here; SetMergeColumnIndex assigns it.
            table.Property.MergeColumnList.Add(merCol);
            //添加每个证券里面的分析数据
            AddColumn("本期数据", merMerCol.OutId, indicatorCode);
            if (SameChecked)
                AddColumn("同比增长", merMerCol.OutId, indicatorCode);
            if (SameRateChecked)
                AddColumn("同比增长率(%)", merMerCol.OutId, indicatorCode);
            if (HuanChecked)
                AddColumn("环比增长", merMerCol.OutId, indicatorCode);
            if (HuanRateChecked)
                AddColumn("环比增长率(%)", merMerCol.OutId, indicatorCode);
            if (BaseChecked)
                AddColumn("定基比增长", merMerCol.OutId, indicatorCode);
            if (BaseRateChecked)
                AddColumn("定基比增长率(%)", merMerCol.OutId, indicatorCode);
            if (RateChecked)
                AddColumn("占比", merMerCol.OutId, indicatorCode);
            if (RankingChecked)
                AddColumn("排名", merMerCol.OutId, indicatorCode);
        }

        /// <summary>
        /// 删除列
        /// </summary>
        private void DeleteClolumn()
        {
            // The sort is cleared first because the sorted column is one of the columns about to
            // be deleted.
            ClearSort();
            List<CyviRa> list = new List<CyviRa>();
            List<int> colIndexList = new List<int>();
            for (int i = frozenColumnCount; i < table.ColumnList.Count; i++)
            {
                CyviRa col = table.ColumnList[i];
                list.Add(col);
                colIndexList.Add(i);
            }
            // Deletes every column after the frozen ones in one call, passing the columns and
            // their indexes.
            table.DeleteColumn(list, colIndexList);
            // Keeps merge entry 0 on both levels (the frozen group) and drops the rest, so the
            // Style methods start from a clean header.
            table.Property.MergeColumnList.RemoveRange(1, table.Property.MergeColumnList.Count - 1);
            table.Property.MergeMergeColumnList.RemoveRange(1, table.Property.MergeMergeColumnList.Count - 1);
        }

        private void SetMergeColumnIndex(int blockCount, int colCount, bool isSysle2 = false, List<string> blockIdList = null)
        {
            // Sets spans and chained index ranges on both levels: each upper entry after 0 spans
            // blockCount lower entries (or one per date for S2 block entries), and each lower
            // entry spans colCount columns, except "合计"/"平均" groups, which span 1. Zero counts
            // become 1.
            if (blockCount == 0)
                blockCount = 1;

            // For example, frozen group of 3, blockCount 2, colCount 3: upper 1 spans lower
            // entries 1–3, and lower entries 1 and 2 cover columns 3–6 and 6–9.
            var upper = table.Property.MergeMergeColumnList[0];
            upper.StartColumnIndex = 0;
            upper.EndColumnIndex = upper.MergeColumnCount;
            int columnIndex = upper.EndColumnIndex;
            for (int i = 1; i < table.Property.MergeMergeColumnList.Count; i++)
            {
                MergeColumn myMerCol = table.Property.MergeMergeColumnList[i];

                // In S2 an upper entry for a block item spans one lower group per report date
                // rather than blockCount.
                if (isSysle2 && blockIdList != null && blockIdList.Contains(myMerCol.OutId))
                {
                    myMerCol.MergeColumnCount = ReportDateList.Count;
                }
                else
                {
                    myMerCol.MergeColumnCount = blockCount;
                }
                myMerCol.StartColumnIndex = columnIndex;
                myMerCol.EndColumnIndex = columnIndex + myMerCol.MergeColumnCount;
                columnIndex = myMerCol.EndColumnIndex;
            }

            if (colCount == 0)
                colCount = 1;
            MergeColumn mainCol = table.Property.MergeColumnList[0];
            mainCol.StartColumnIndex = 0;
            mainCol.EndColumnIndex = mainCol.MergeColumnCount;
            int index = mainCol.EndColumnIndex;
            for (int i = 1; i < table.Property.MergeColumnList.Count; i++)
            {
                MergeColumn myCol = table.Property.MergeColumnList[i];
                myCol.MergeColumnCount = myCol.Header == "合计" || myCol.Header == "平均" ? 1 : colCount;
                myCol.StartColumnIndex = index;
                myCol.EndColumnIndex = index + myCol.MergeColumnCount;
                index = myCol.EndColumnIndex;
            }
        }

        private void AddColumn(string header, string tag, string outId, string block_id = "")
        {
            // Tag, OutId and Data are read back by every fill, sort and copy path, with a meaning
            // that depends on the style (see FillTable). Data is the block marker and defaults to
            // "".
            var col = table.AddColumn(header);

            col.ShowParam = false;
            col.Tag = tag;
            col.OutId = outId;
            col.Data = block_id;
        }

        /// <summary>
        /// 判断是否包含自定义指标
        /// </summary>
        /// <returns></returns>
        bool IsHasCustomerIndicator()
        {
            bool result = false;
            if (indicatorList == null || indicatorList.Count == 0)
                return result;

            foreach (IndicatorEntity entity in indicatorList)
            {
                if (entity.CustomIndicator == null)
                    continue;
                result = true;
                break;
            }
            return result;

        }
        /// <summary>
        /// 更新折线图数据
        /// </summary>
        public void RefreshEmChartData()
        {
            // Sends every code in stockDict, not only stockList, to the chart.
            List<string> codeList = new List<string>(stockDict.Count);
            foreach(string code in stockDict.Keys)
            {
                codeList.Add(code);
            }
            this.emChart.RefreshData(codeList, stockDict, indicatorUnitValueDict);
        }
        public void RefreshData()
        {
            // Refills the visible cells from the stores without sending a request.
            FillData();
        }
        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="tableDict"></param>
        public void ReceiveData(Dictionary<string, DataTable> tableDict, Dictionary<string, List<IndicatorEntity>> requestIndDict)
        {
            try
            {
                // Stores returned tables in the shared value stores, then repaints the grid and
                // the chart. Each row's first cell plus the table name forms the store key;
                // GetValue looks values up by code + reportDate + indicatorCode.
                if (tableDict == null)
                    return;

                foreach (DataTable dt in tableDict.Values)
                {
                    // The indicator code is the part of the table name before the first
                    // underscore, minus its first 10 characters.
                    string[] arr = dt.TableName.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                    string indicatorCode = arr[0].Remove(0, 10);
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Tables for indicators that are no longer loaded are skipped entirely.
                        if (indicatorDict == null || !indicatorDict.ContainsKey(indicatorCode))
                        {
                            break;
                        }
                        string reportDate = dr[0].ToString() + dt.TableName;
                        if (dr[1] != null)
                        {
                            switch (indicatorDict[indicatorCode].IndDataType)
                            {
                                case DataType.INT:
                                case DataType.DATE:
                                    // Date and integer indicators are stored as "yyyy-MM-dd"
                                    // strings when they parse as dates; values that do not parse
                                    // are not stored.
                                    DateTime date = new DateTime();

                                    if (DateTime.TryParse(dr[1].ToString(), out date))
                                    {
                                        IndicatorTableDataCore.StrIndicatorDict[reportDate] = date.ToString("yyyy-MM-dd");
                                    }
                                    break;
                                case DataType.STRING:
                                    IndicatorTableDataCore.StrIndicatorDict[reportDate] = dr[1].ToString();
                                    break;
                                // Other types are stored as doubles when they parse; the
                                // double.MinValue/MaxValue sentinels are skipped so they keep
                                // meaning "no data".
                                default:
                                    double douValue = 0;
                                    if (double.TryParse(dr[1].ToString(), out douValue))
                                    {
                                        if (douValue == double.MinValue || douValue == double.MaxValue)
                                            continue;
                                        else
                                        {
                                            IndicatorTableDataCore.DoubleDataDict[reportDate] = douValue;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }

                // Collects each requested indicator code once across all request groups, so the
                // chart refreshes each line only once.
                var counteredInd = new List<string>();
                foreach(var pair in requestIndDict)
                {
                    foreach(var ind in pair.Value)
                    {
                        if (counteredInd.Contains(ind.IndicatorCode))
                            continue;
                        counteredInd.Add(ind.IndicatorCode);
                    }
                }


                // The grid is refilled before the chart is refreshed with the collected codes.
                this.FillData();
                emChart.RefreshData(counteredInd, stockDict, indicatorUnitValueDict);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("财务纵比：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 点击表头进行排序
        /// </summary>
        public void SortAndFillData()
        {
            // Applies the current sort column again, for example after new data changed the
            // values.
            if (sortCol == null)
                return;

            Sort();

            RefreshData();
        }

        /// <summary>
        /// 点击执行，执行请求
        /// </summary>
        public void ExcuteData()
        {
            // Checks the inputs before requesting: it needs at least one indicator, and at least
            // one stock or block item.
            if (indicatorList == null || indicatorList.Count == 0)
            {
                MessageHelper.MessageShow("提示", "请在左边指标树上双击指标或指标上右键添加指标，再提取数据！");
            }
            else if ((stockList == null || stockList.Count == 0) && (FilterItemList == null || FilterItemList.Count == 0))
            {
                MessageHelper.MessageShow("提示", "请在左下角添加标的证券，再提取数据！");
            }
            else
                RequestData("");
        }
        /// <summary>
        /// 请求数据
        /// </summary>
        public void RequestData(string block="")
        {
            // Splits the loaded indicators into system and custom ones and requests both for all
            // stocks and periods.
            List<IndicatorEntity> sysIndList = new List<IndicatorEntity>();
            List<IndicatorEntity> cusIndList = new List<IndicatorEntity>();
            Dictionary<string, int> sysIndCodeDict = new Dictionary<string, int>();
            indicatorList.ForEach(t =>
            {
                if (t.CustomIndicator == null)
                {
                    if (!sysIndCodeDict.ContainsKey(t.IndicatorCode))
                    {
                        sysIndCodeDict[t.IndicatorCode] = 0;
                        if (!sysIndList.Contains(t))
                            sysIndList.Add(t);
                    }
                }
                else
                {
                    cusIndList.Add(t);
                }
            });

            if (sysIndList.Count > 0)
            {
                // When DataCore.IsHasFlow returns false for the parent control, the method returns
                // at once, and the custom request and AllReqeustData are skipped too.
                if (!DataCore.CreateInstance().IsHasFlow(ParentControl))
                    return;
                bool state = RequestData(sysIndList, block);
                // On success DataCore is told how many values to expect: stocks × indicators ×
                // report dates, for example 2 × 3 × 5 = 30.
                if (state)
                    DataCore.CreateInstance().SetSumNum(stockList.Count * (sysIndList.Count) * ReportDateList.Count);
            }
            if (cusIndList.Count > 0)
            {
                if (!DataCore.CreateInstance().IsHasFlow(ParentControl))
                    return;
                bool state = RequestCustomerData(cusIndList, "");
                if (state)
                    DataCore.CreateInstance().SetSumNum(stockList.Count * cusIndList.Count * ReportDateList.Count);
            }
            // Reached only when no flow check stopped the method.
            if (AllReqeustData != null)
                AllReqeustData();
        }

        /// <summary>
        /// 请求系统指标数据
        /// </summary>
        public bool RequestData(List<IndicatorEntity> indList, string block)
        {
            try
            {
                // Splits a system-indicator request into batches and raises
                // RequestCompareIndicatorData once per batch. It returns false when there are no
                // dates or indicators, or when an exception was caught.
                if (ReportDateList == null || ReportDateList.Count == 0
                    || indList == null || indList.Count == 0)
                    return false;

                // The stock list comes from stockDict, so its order follows the dictionary, not
                // stockList.
                List<StockEntity> stockEntityList = new List<StockEntity>(stockList.Count);
                Dictionary<string, int> stockIdDict = new Dictionary<string, int>();
                if (stockDict != null)
                {
                    foreach (string stockId in stockDict.Keys)
                    {
                        if (stockIdDict.ContainsKey(stockId))
                            continue;
                        stockEntityList.Add(stockDict[stockId]);
                        stockIdDict[stockId] = 1;
                    }
                }
                // Batch size 1, so a list of more than one indicator is requested one indicator at
                // a time.
                int indicatorRequestedRow = 1;
                int indRequestCount = indList.Count / indicatorRequestedRow;
                if (indList.Count % indicatorRequestedRow > 0)
                    indRequestCount++;

                // The request periods include each report date's same period a year earlier and
                // its previous period, which the growth columns need.
                List<string> rpDateList = GetRequestReportDateList();
                if (BaseChecked || BaseRateChecked)
                {
                    // Base-period comparisons also need the base date: base year Id plus month
                    // Name. Both must be set here; otherwise the exception is caught and false is
                    // returned.
                    string baseDateTime = baseYear.Id.ToString() + baseYearMonth.Name;
                    if (!rpDateList.Contains(baseDateTime))
                        rpDateList.Add(baseDateTime);
                }
                // At most 6 dates per request. For example, 3 indicators and 8 dates give 2 date
                // slices (0–5 and 6–7) per indicator, so 6 events in all.
                int reportDateRequestedCol = 6;

                // A single indicator skips the per-indicator loop; only the dates are sliced.
                if (indRequestCount <= 1)
                {
                    int needUpdateCount = rpDateList.Count / reportDateRequestedCol;
                    if (rpDateList.Count % reportDateRequestedCol > 0)
                        needUpdateCount++;
                    if (needUpdateCount <= 1)
                    {
                        //直接请求
                        Dictionary<string, List<IndicatorEntity>> reportIndciatorDict = new Dictionary<string, List<IndicatorEntity>>();
                        foreach (string date in rpDateList)
                        {
                            reportIndciatorDict[date] = indList;
                        }
                        if (reportIndciatorDict.Count > 0)
                            RequestCompareIndicatorData(stockEntityList, reportIndciatorDict, block);
                    }
                    else
                    {
                        //分时间段请求
                        for (int i = 0; i < needUpdateCount; i++)
                        {
                            // The end of the slice is clamped, so the last slice holds the
                            // remainder.
                            int count = (i + 1) * reportDateRequestedCol;
                            if (count > rpDateList.Count)
                                count = rpDateList.Count;
                            Dictionary<string, List<IndicatorEntity>> reportIndciatorDict = new Dictionary<string, List<IndicatorEntity>>();

                            for (int k = i * reportDateRequestedCol; k < count; k++)
                            {
                                reportIndciatorDict[rpDateList[k]] = indList;
                            }

                            if (reportIndciatorDict.Count > 0)
                                RequestCompareIndicatorData(stockEntityList, reportIndciatorDict, block);
                        }
                    }
                }
                else
                {
                    // One batch per indicator, each with the same date slicing as above.
                    for (int i = 0; i < indRequestCount; i++)
                    {
                        List<IndicatorEntity> cusIndList = new List<IndicatorEntity>();
                        int nIndCount = (i + 1) * indicatorRequestedRow;
                        if (nIndCount > indList.Count)
                            nIndCount = indList.Count;
                        for (int j = i * indicatorRequestedRow; j < nIndCount; j++)
                        {
                            cusIndList.Add(indList[j]);
                        }

                        int needUpdateCount = rpDateList.Count / reportDateRequestedCol;
                        if (rpDateList.Count % reportDateRequestedCol > 0)
                            needUpdateCount++;

                        if (needUpdateCount <= 1)
                        {
                            //直接请求
                            Dictionary<string, List<IndicatorEntity>> reportIndciatorDict = new Dictionary<string, List<IndicatorEntity>>();
                            foreach (string date in rpDateList)
                            {
                                reportIndciatorDict[date] = cusIndList;
                            }
                            if (reportIndciatorDict.Count > 0)
                                RequestCompareIndicatorData(stockEntityList, reportIndciatorDict, block);
                        }
                        else
                        {
                            for (int m = 0; m < needUpdateCount; m++)
                            {
                                int count = (m + 1) * reportDateRequestedCol;
                                if (count > rpDateList.Count)
                                    count = rpDateList.Count;
                                Dictionary<string, List<IndicatorEntity>> reportIndciatorDict = new Dictionary<string, List<IndicatorEntity>>();
                                for (int k = m * reportDateRequestedCol; k < count; k++)
                                {
                                    if (k > rpDateList.Count - 1)
                                    {
                                        break;
                                    }
                                    reportIndciatorDict[rpDateList[k]] = cusIndList;
                                }

                                if (reportIndciatorDict.Count > 0)
                                    RequestCompareIndicatorData(stockEntityList, reportIndciatorDict, block);
                            }
                        }
                        cusIndList = null;
                    }
                }

                return true;
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 请求自定义指标数据
        /// </summary>
        public bool RequestCustomerData(List<IndicatorEntity> indList, string block)
        {
            try
            {
                // Same batching as RequestData for custom indicators, except that the base date is
                // not added and RequestCustomerIndicatorData receives plain date lists.
                if (ReportDateList == null || ReportDateList.Count == 0
                    || indList == null || indList.Count == 0)
                    return false;
                List<StockEntity> stockEntityList = new List<StockEntity>(stockList.Count);
                Dictionary<string, int> stockIdDict = new Dictionary<string, int>();
                if (stockDict != null)
                {
                    foreach (string stockId in stockDict.Keys)
                    {
                        if (stockIdDict.ContainsKey(stockId))
                            continue;
                        stockEntityList.Add(stockDict[stockId]);
                        stockIdDict[stockId] = 1;
                    }
                }

                int indicatorRequestedRow = 1;
                int indRequestCount = indList.Count / indicatorRequestedRow;
                if (indList.Count % indicatorRequestedRow > 0)
                    indRequestCount++;

                List<string> rpDateList = GetRequestReportDateList();
                int reportDateRequestedCol = 6;

                if (indRequestCount <= 1)
                {
                    int needUpdateCount = rpDateList.Count / reportDateRequestedCol;
                    if (rpDateList.Count % reportDateRequestedCol > 0)
                        needUpdateCount++;
                    // Up to 6 dates in total go out as a single request.
                    if (needUpdateCount <= 1)
                    {
                        //直接请求
                        RequestCustomerIndicatorData(stockEntityList, rpDateList, indList);
                    }
                    else
                    {
                        //分时间段请求
                        for (int i = 0; i < needUpdateCount; i++)
                        {
                            int count = (i + 1) * reportDateRequestedCol;
                            if (count > rpDateList.Count)
                                count = rpDateList.Count;
                            List<string> rdList = new List<string>();

                            for (int k = i * reportDateRequestedCol; k < count; k++)
                            {
                                rdList.Add(rpDateList[k]);
                            }

                            if (rdList.Count > 0)
                                RequestCustomerIndicatorData(stockEntityList, rdList, indList);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < indRequestCount; i++)
                    {
                        List<IndicatorEntity> cusIndList = new List<IndicatorEntity>();
                        int nIndCount = (i + 1) * indicatorRequestedRow;
                        if (nIndCount > indList.Count)
                            nIndCount = indList.Count;
                        for (int j = i * indicatorRequestedRow; j < nIndCount; j++)
                        {
                            cusIndList.Add(indList[j]);
                        }

                        int needUpdateCount = rpDateList.Count / reportDateRequestedCol;
                        if (rpDateList.Count % reportDateRequestedCol > 0)
                            needUpdateCount++;

                        if (needUpdateCount <= 1)
                        {
                            //直接请求
                            RequestCustomerIndicatorData(stockEntityList, rpDateList, cusIndList);
                        }
                        else
                        {
                            for (int m = 0; m < needUpdateCount; m++)
                            {
                                int count = (m + 1) * reportDateRequestedCol;
                                if (count > rpDateList.Count)
                                    count = rpDateList.Count;
                                List<string> rdList = new List<string>();
                                for (int k = m * reportDateRequestedCol; k < count; k++)
                                {
                                    if (k > rpDateList.Count - 1)
                                    {
                                        break;
                                    }
                                    rdList.Add(rpDateList[k]);
                                }

                                if (rdList.Count > 0)
                                    RequestCustomerIndicatorData(stockEntityList, rdList, cusIndList);
                            }
                        }
                        cusIndList = null;

                    }
                }
                return true;
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 获取请求的报告期时间集合
        /// </summary>
        /// <returns></returns>
        List<string> GetRequestReportDateList()
        {
            // For each report date that parses as a date, adds the date itself, the same date a
            // year earlier and the previous period from AnaysisConst.GetHuanDateTime, each once.
            // Entries that do not parse, such as summary labels, are skipped.
            List<string> rpDateList = new List<string>();
            foreach (string rpDate in ReportDateList)
            {
                DateTime outDateTime;
                if (DateTime.TryParse(rpDate, out outDateTime))
                {
                    if (!rpDateList.Contains(rpDate))
                        rpDateList.Add(rpDate);
                    // For example, Y-12-31 adds (Y-1)-12-31, in "yyyy-MM-dd" form.
                    string yearDate = outDateTime.AddYears(-1).ToString("yyyy-MM-dd");
                    if (!rpDateList.Contains(yearDate))
                        rpDateList.Add(yearDate);

                    string monthDate = AnaysisConst.GetHuanDateTime(outDateTime).ToString("yyyy-MM-dd");
                    if (!rpDateList.Contains(monthDate))
                        rpDateList.Add(monthDate);
                }
            }

            return rpDateList;
        }

        void ClearSort()
        {
            // Clears the sort mark on the column and forgets it.
            if (sortCol != null)
            {
                sortCol.IsSort = false;
                sortCol = null;
            }
        }
        /// <summary>
        /// The header column the user last clicked, or null when there is no active sort.
        /// </summary>
        CyviRa sortCol = null;

        /// <summary>
        /// Reorders the row source of the current style by the sort column: indicators in S1/S2,
        /// report dates in S3, row codes in S4.
        /// </summary>
        void Sort()
        {
            if (sortCol == null)
                return;

            //找到指标
            switch (this.style)
            {
                case Style.S1:
                    // In S1 the column's Tag is the report date and its OutId the stock or block.
                    string header = sortCol.Tag == null ? "" : sortCol.Tag.ToString();
                    string outId = sortCol.OutId;
                    SortInidicator(header, outId);
                    break;
                case Style.S2:
                    // In S2 the same two fields hold those values the other way round, so they are
                    // swapped before the call.
                    string header1 = sortCol.OutId;
                    string outId1 = sortCol.Tag == null ? "" : sortCol.Tag.ToString();
                    SortInidicator(header1, outId1);
                    break;
                case Style.S3:
                    SortReportDate();
                    break;
                case Style.S4:
                    SortCodeList();
                    break;
            }

        }

        /// <summary>
        /// 判断某一列是否是数值数据单元
        /// </summary>
        /// <param name="indicatorCode"></param>
        /// <returns></returns>
        bool IsDoubleColumn(string indicatorCode)
        {
            // Unlike IsDouble, the code must be in indicatorDict; a missing code throws
            // KeyNotFoundException.
            bool isDouble = true;
            switch (indicatorDict[indicatorCode].IndDataType)
            {
                case default(DataType):
                case DataType.DATE:
                case DataType.INT:
                case DataType.STRING:
                    isDouble = false;
                    break;
            }
            return isDouble;

        }

        /// <summary>
        /// 根据double集合进行排序
        /// </summary>
        /// <param name="isAsc"></param>
        /// <param name="fieldDoubleList"></param>
        /// <returns></returns>
        List<string> GetDoubleSortResult(bool isAsc, List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<double>> fieldDoubleList)
        {
            // Sorts with FieldValueEntity's own ordering, then reads the codes forwards for
            // ascending or backwards for descending.
            List<string> resultList = new List<string>();
            fieldDoubleList.Sort();
            if (isAsc)
            {
                for (int i = 0; i < fieldDoubleList.Count; i++)
                {
                    resultList.Add(fieldDoubleList[i].FieldCode);
                }
            }
            else
            {
                for (int i = fieldDoubleList.Count - 1; i >= 0; i--)
                {
                    resultList.Add(fieldDoubleList[i].FieldCode);
                }
            }
            return resultList;
        }

        /// <summary>
        /// 根据String集合进行排序
        /// </summary>
        /// <param name="isAsc"></param>
        /// <param name="fieldStringList"></param>
        /// <returns></returns>
        List<string> GetDoubleSortResult(bool isAsc, List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<string>> fieldStringList)
        {
            // Same as the double overload but for string values; it shares the name.
            List<string> resultList = new List<string>();
            fieldStringList.Sort();
            if (isAsc)
            {
                for (int i = 0; i < fieldStringList.Count; i++)
                {
                    resultList.Add(fieldStringList[i].FieldCode);
                }
            }
            else
            {
                for (int i = fieldStringList.Count - 1; i >= 0; i--)
                {
                    resultList.Add(fieldStringList[i].FieldCode);
                }
            }
            return resultList;
        }

        /// <summary>
        /// 对报告期进行排序
        /// </summary>
        void SortReportDate()
        {
            // Reorders ReportDateList in place (Clear and AddRange), so every holder of this list
            // object sees the new order.
            string indicatorName = sortCol.Header;//不能通过indicatorName排序
            string block_id = sortCol.Data == null ? "" : sortCol.Data.ToString();

            if (ReportDateList != null && ReportDateList.Count > 0)
            {
                List<string> reportDateList = new List<string>();
                reportDateList.AddRange(ReportDateList);

                // The frozen label column sorts the dates as text.
                if (sortCol.Frozen)
                {
                    reportDateList.Sort();

                    ReportDateList.Clear();
                    if (sortCol.IsAsc)
                    {
                        ReportDateList.AddRange(reportDateList);
                    }
                    else
                    {
                        for (int i = reportDateList.Count-1; i >=0; i--)
                        {
                            ReportDateList.Add(reportDateList[i]);
                        }
                    }
                    return;
                }
                
                // In S3 the column's Tag is the indicator code and its OutId the stock or block
                // code.
                string header = sortCol.Tag == null ? "" : sortCol.Tag.ToString();
                string outId = sortCol.OutId;
                if (IsDoubleColumn(header))
                {
                    List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<double>> fieldDoubleList = new List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<double>>();

                    foreach (string reportDate in reportDateList)
                    {
                        double douValue = GetValue(reportDate, header, outId, indicatorName, block_id, false);
                        // Missing values (double.MinValue) sort as 0.
                        fieldDoubleList.Add(new CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<double>(douValue == double.MinValue ? 0 : douValue, reportDate));
                    }
                    ReportDateList.Clear();
                    // The sorted dates go back into the same list object, which table.CodeList
                    // also holds in S3.
                    ReportDateList.AddRange(GetDoubleSortResult(sortCol.IsAsc, fieldDoubleList));
                }
                else
                {
                    List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<string>> fieldStringList = new List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<string>>();
                    foreach (string reportDate in reportDateList)
                    {
                        string value = GetValue(reportDate, header, outId, indicatorName);
                        fieldStringList.Add(new CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<string>(value, reportDate));
                    }
                    ReportDateList.Clear();
                    ReportDateList.AddRange(GetDoubleSortResult(sortCol.IsAsc, fieldStringList));
                }
            }
        }

        void SortInidicator(string reportDate, string code)
        {
            // Rebuilds indicatorList in the order of the clicked column's values.
            string indicatorName = sortCol.Header;//不能通过indicatorName排序
            string block_id = sortCol.Data == null ? "" : sortCol.Data.ToString();


            List<string> indCodeList = new List<string>();

            if(indicatorList != null)
                indicatorList.ForEach(t => indCodeList.Add(t.IndicatorCode));

            // The frozen label column sorts by CategoryName text.
            if (sortCol.Frozen)
            {
                List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<string>> fieldStringList = new List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<string>>();

                foreach (string indCode in indCodeList)
                {
                    fieldStringList.Add(new CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<string>(indicatorDict[indCode].CategoryName, indCode));
                }
                indCodeList = GetDoubleSortResult(sortCol.IsAsc, fieldStringList);
            }
            else
            {
                List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<double>> fieldDoubleList = new List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<double>>();
                foreach (string indCode in indCodeList)
                {
                    // Sorts by the value as displayed: divided by the unit and rounded to the
                    // display format (see GetUnitValue).
                    double douValue = GetValue(reportDate, indCode, code, indicatorName, block_id, false);
                    double unitValue = GetUnitValue(douValue, indCode, indicatorName, block_id);
                    fieldDoubleList.Add(new CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<double>(unitValue, indCode));
                }
                indCodeList = GetDoubleSortResult(sortCol.IsAsc, fieldDoubleList);
            }
            // Every code comes from indicatorList, so the lookup back into indicatorDict finds
            // them all.
            indicatorList.Clear();
            foreach (string indCode in indCodeList)
            {
                indicatorList.Add(indicatorDict[indCode]);
            }
        }


        /// <summary>
        /// 对板块里的codeList进行排序
        /// </summary>
        void SortCodeList()
        {
            // S4: sorts the row codes by the clicked column. In S4 the column's Tag is the report
            // date and its OutId the indicator.
            string indicatorName = sortCol.Header;//不能通过indicatorName排序
            string block_id = sortCol.Data == null ? "" : sortCol.Data.ToString();
            string header = sortCol.Tag == null ? "" : sortCol.Tag.ToString();
            string outId = sortCol.OutId;

            if (table.CodeList == null)
                table.CodeList = new List<string>();

            Dictionary<string, string> itemDict = new Dictionary<string, string>();
            if (FilterItemList == null)
                FilterItemList = new List<Item>();

            foreach (Item item in FilterItemList)
            {
                itemDict[item.Name] = item.ItemText;
            }

            List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<string>> fieldStringList = new List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<string>>();
            List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<double>> fieldDouList = new List<CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<double>>();

            for (int i = 0; i < table.CodeList.Count; i++)
            {
                string stockName = "";
                string code = table.CodeList[i];
                string blockCode = "";
                // For block rows indicatorName is replaced by the statistic name below; it is
                // reset to the column header at the start of each row.
                indicatorName = sortCol.Header;
                bool isStyle4NoPeriod = indicatorName != "本期数据";
                // Stock rows get an empty marker; block rows get the marker and statistic name
                // from their suffix, as in FillData.
                if (code.Contains("."))
                {
                    block_id = "";
                    blockCode = code;
                    stockName = stockDict[blockCode].StockName;
                }
                else
                {
                    if (code.EndsWith("合计"))
                    {
                        block_id = "s";
                        blockCode = code.Replace("合计", "");
                        indicatorName = "合计";
                    }
                    if (code.EndsWith("平均"))
                    {
                        block_id = "a";
                        blockCode = code.Replace("平均", "");
                        indicatorName = "平均";
                    }
                    if (code.EndsWith("占比"))
                    {
                        block_id = "r";
                        blockCode = code.Replace("占比", "");
                        indicatorName = "占比";
                    }
                    if (code.EndsWith("排名"))
                    {
                        block_id = "ra";
                        blockCode = code.Replace("排名", "");
                        indicatorName = "排名";
                    }
                    if (itemDict.ContainsKey(blockCode))
                        stockName = itemDict[blockCode] + indicatorName;
                }


                // The frozen column sorts by row label; any other column sorts by value, with
                // missing values as 0.
                if (sortCol.Frozen)
                {
                    fieldStringList.Add(new CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<string>(stockName, table.CodeList[i]));
                }
                else
                {
                    double douValue = GetValue(header, outId, blockCode, indicatorName, block_id, isStyle4NoPeriod);
                    fieldDouList.Add(new CalveTor.Data.DataCore.Analysis.Entity.FieldValueEntity<double>(douValue == double.MinValue ? 0 : douValue, table.CodeList[i]));
                }
            }
            // A non-empty string list means the label sort ran; otherwise the value list is used.
            List<string> tempCodeList = fieldStringList.Count > 0 ? GetDoubleSortResult(sortCol.IsAsc, fieldStringList) : GetDoubleSortResult(sortCol.IsAsc, fieldDouList);
            table.CodeList = tempCodeList;
        }
        /// <summary>
        /// 获得指标单位的值
        /// </summary>
        /// <param name="douValue"></param>
        /// <param name="indicatorCode"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        double GetUnitValue(double douValue, string indicatorCode, string header, string block_Id)
        {
            // Returns the value rounded exactly as it would be shown, so sorting matches the
            // displayed order. For example, 250000000 with divisor 100000000 and format "0.00"
            // becomes "2.50", which is parsed back to 2.5.
            if (douValue == double.MinValue || douValue == double.MaxValue)
                return double.MinValue;

            string strResult = "";
            double unitValue = indicatorUnitValueDict[indicatorCode];
            string stringFormat = indicatorFormat[indicatorCode];
            if (unitValue == 1 || unitValue == 0 || IsOriginalData(header, block_Id))
            {
                if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsUserFormatString)
                {
                    strResult = douValue.ToString(CalveTor.Data.DataCore.DataCore.CreateInstance().userFormatString);
                }
                else
                {
                    if (CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.IsNum(indicatorDict[indicatorCode].IndDataType)
                        || header=="排名")
                    {
                        strResult = douValue.ToString("#,##0");
                    }
                    else
                    {
                        strResult = douValue.ToString(stringFormat);
                    }
                }
            }
            else
            {
                if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsUserFormatString)
                {
                    strResult = (douValue / unitValue).ToString(CalveTor.Data.DataCore.DataCore.CreateInstance().userFormatString);
                }
                else
                {
                    if (header == "排名")
                        strResult = (douValue / unitValue).ToString("#,##0");
                    else
                        strResult = (douValue / unitValue).ToString(stringFormat);
                }
            }
            // double.Parse accepts thousands separators by default, so formats such as "#,##0"
            // parse back.
            return double.Parse(strResult); 
            
        }

        /// <summary>
        /// 根据板块分析结果列头
        /// </summary>
        /// <param name="header"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        string GetHeader(string header, string text)
        {
            // Maps a row label suffix to the statistic name; for example, "X占比" gives "占比".
            // Without a matching suffix the header is returned unchanged.
            string result = header;
            if (text.EndsWith("合计"))
                result = "合计";
            if (text.EndsWith("平均"))
                result = "平均";
            if (text.EndsWith("占比"))
                result = "占比";
            if (text.EndsWith("排名"))
                result = "排名";
            return result;
        }

        /// <summary>
        /// 右键菜单的点击事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="rowIndex"></param>
        private void Table_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            // Opens the context menu only for right-clicks inside the used area: within the
            // clicked column's header width and above the bottom of the last visible row.
            if (e.Button != MouseButtons.Right)
                return;
            //排除表头标记了事件
            if (e.Location.X > table.ColumnList[colIndex].HeaderRect.Right)
                return;
            if (rowList != null && rowList.Count > 0)
            {
                // Index of the last visible row, clamped to the rows actually present.
                int rowIndex1 = lastRowIndex - firstRowIndex - 1;
                if (rowIndex1 > rowList.Count - 1)
                    rowIndex1 = rowList.Count - 1;
                if (e.Location.Y > rowList[rowIndex1].CellList[0].TextRect.Bottom)
                    return;
            }
            else
            {
                if (e.Location.Y > table.ColumnList[colIndex].HeaderRect.Bottom)
                    return;
            }

            // The menu and its handler are created once and reused.
            if (tableMenu == null)
            {
                tableMenu = new TableContextMenu();
                tableMenu.MenuItemClick += new TableContextMenu.MenuItemClickChanged(TableMenu_MenuItemClick);
            }
            tableMenu.ShowFinancialMenu(ParentControl, e.Location);
        }

        /// <summary>
        /// 右键菜单的点击事件
        /// </summary>
        /// <param name="itemMode"></param>
        /// <param name="text"></param>
        private void TableMenu_MenuItemClick(TableContextMenu.MenuItemMode itemMode, bool text)
        {
            try
            {
                // Runs the menu command for the current style. Delete removes what the rows stand
                // for: indicators in S1/S2, dates in S3, stocks in S4.
                switch (itemMode)
                {
                    case TableContextMenu.MenuItemMode.DeleteSelectedRow:
                        switch (this.style)
                        {
                            case Style.S1:
                            case Style.S2:
                                // S1/S2 rows are indicator codes, so the selection is deleted
                                // through UpdateIndicator.
                                if (table.SelectedCodeList != null)
                                {
                                    UpdateIndicator(table.SelectedCodeList, null, null);
                                }
                                break;
                            case Style.S3:
                                if (table.SelectedCodeList != null)
                                {
                                    // Report-date rows are removed from ReportDateList only; no
                                    // new request is sent.
                                    table.SelectedCodeList.ForEach(t =>
                                    {
                                        ReportDateList.Remove(t);
                                    });
                                    if (table.RowCount != ReportDateList.Count)
                                        table.RowCount = ReportDateList.Count;
                                    table.SetVSrollBar();
                                    FillData();
                                }
                                break;
                            case Style.S4:
                                if (table.SelectedCodeList != null)
                                {
                                    // The selection is copied into a new list before
                                    // DeleteStockList receives it.
                                    List<string> deleStockList = new List<string>(table.SelectedCodeList.Count);
                                    deleStockList.AddRange(table.SelectedCodeList);
                                    DeleteStockList(deleStockList);
                                }
                                break;
                        }
                        break;
                    case TableContextMenu.MenuItemMode.Clear:
                        //清空
                        List<string> delIndList = new List<string>();
                        // Clear resets indicators, stocks, block settings and all analysis flags,
                        // removes the data columns and raises Clear.
                        if (indicatorDict != null)
                            indicatorDict.Clear();
                        if (indicatorList != null)
                        {
                            indicatorList.ForEach(t => delIndList.Add(t.IndicatorCode));
                            indicatorList.Clear();
                        }

                        if (stockList != null)
                        {
                            // The chart drops the stock lines before the list is emptied.
                            emChart.DeleteStockCode(stockList);
                            stockList.Clear();
                            emChart.StockList = stockList;
                        }

                        if (stockDict != null)
                            stockDict.Clear();

                        if (cusIndDict != null)
                            cusIndDict.Clear();

                        if (BlockAllList != null)
                            BlockAllList.Clear();
                        if (FilterItemList != null)
                            FilterItemList.Clear();
                        if (BlockIdNameDict != null)
                            BlockIdNameDict.Clear();
                        if (BlockStock != null)
                            BlockStock = null;

                        SameChecked = false;
                        SameRateChecked = false;
                        HuanChecked = false;
                        HuanRateChecked = false;
                        BaseChecked = false;
                        BaseRateChecked = false;
                        SumChecked = false;
                        AvgChecked = false;
                        RateChecked = false;
                        RankingChecked = false;

                        // Only the frozen columns remain, with no rows.
                        DeleteClolumn();
                        table.CodeList = new List<string>();
                        table.RowCount = 0;

                        emChart.UpdateIndicator(delIndList, null, null, indicatorDict, indicatorUnitValueDict);

                        if (Clear != null)
                            Clear();
                        break;

                    case TableContextMenu.MenuItemMode.SaveBlock:
                        // Save, export and parameter edits are handed to the host as
                        // "savetemplate", "export" and "modifyind".
                        if (RightMenu != null)
                            RightMenu("savetemplate");
                        break;
                    case TableContextMenu.MenuItemMode.ExcelExport:
                        if (RightMenu != null)
                            RightMenu("export");
                        break;
                    case TableContextMenu.MenuItemMode.ModifyParam:
                        if (RightMenu != null)
                            RightMenu("modifyind");
                        break;
                }
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("财务纵比：" + err.Message + err.StackTrace);
            }
        }
        private bool Table_TableKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C copies the selection; Delete runs the same action as the menu's delete. The
            // method always returns false.
            bool handle = false;

            if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.C)
            {
                CtrlC();
            }
            if (e.KeyData == Keys.Delete)
            {
                TableMenu_MenuItemClick(TableContextMenu.MenuItemMode.DeleteSelectedRow, false);
            }
            return handle;
        }

        private void CtrlC()
        {
            try
            {
                // Copies the selected rows as HTML table text: the table header, one <tr> per row,
                // and a closing "</table>". Nothing is copied without a selection.
                if (table.SelectedCodeList == null || table.SelectedCodeList.Count == 0)
                    return;

                Clipboard.Clear();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // The header HTML from FunctionHelper opens the copied text.
                string header0 = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.TableHeaderToHtml(table) + "\t";
                sb.AppendLine(header0);
                // pos is computed from the visible window and advanced once per copied column.
                int pos = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, frozenColumnCount);


                for (int i = 0; i < table.SelectedCodeList.Count; i++)
                {
                    string row = "<tr>";
                    string report_date = "";
                    string indicatorCode = "";
                    string block_id = "";
                    bool isStyle4NoPeriod = false;
                    switch (style)
                    {
                        case Style.S1:
                        case Style.S2:
                            indicatorCode = table.SelectedCodeList[i];
                            row += "<td>" + CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorName(indicatorDict[indicatorCode],indicatorUnitStringDict) + "</td>";
                            break;
                        case Style.S3:
                            report_date = table.SelectedCodeList[i];
                            row += "<td>" + report_date + "</td>";
                            break;
                        case Style.S4:
                            // In S4 only stock rows get a label cell here.
                            block_id = table.SelectedCodeList[i];
                            if (stockDict.ContainsKey(block_id))
                                row += "<td>" + stockDict[block_id].StockName + "</td>";
                            break;
                    }


                    for (int j = frozenColumnCount; j < table.ColumnList.Count; j++)
                    {
                        CyviRa col = table.ColumnList[j];
                        string header = col.Header;
                        string header2 = col.Data == null ? "" : col.Data.ToString();
                        switch (style)
                        {
                            case Style.S1:
                                report_date = col.Tag.ToString();
                                block_id = col.OutId;
                                break;
                            case Style.S2:
                                report_date = col.OutId;
                                block_id = col.Tag.ToString();
                                break;
                            case Style.S3:
                                indicatorCode = col.Tag.ToString();
                                block_id = col.OutId;
                                break;
                            case Style.S4:
                                report_date = col.Tag.ToString();
                                indicatorCode = col.OutId;
                                // For block rows, the item whose name starts the row code supplies
                                // the block id and a marker taken from the code's suffix, and a
                                // "本期数据" column is relabelled to the statistic.
                                string code = table.SelectedCodeList[i];
                                if (FilterItemList != null)
                                {
                                    foreach (Item item in FilterItemList)
                                    {
                                        if (code.StartsWith(item.Name))
                                        {
                                            if (code.EndsWith("合计"))
                                                header2 = "s";
                                            if (code.EndsWith("平均"))
                                                header2 = "a";
                                            if (code.EndsWith("占比"))
                                                header2 = "r";
                                            if (code.EndsWith("排名"))
                                                header2 = "ra";
                                            block_id = item.Name;
                                            if (col.Header == "本期数据")
                                                header = GetHeader(col.Header, code);
                                            break;
                                        }
                                    }
                                }
                                isStyle4NoPeriod = col.Header != "本期数据";
                                break;
                        }
                        pos++;


                        // Percent-like results (growth rates, shares, ranks) are not divided by
                        // the unit, as in the grid and the export.
                        double unitValue = this.indicatorUnitValueDict[indicatorCode];
                        string strFormat = indicatorFormat[indicatorCode];

                        // Values are copied unformatted; a missing value becomes "--".
                        double douValue = GetValue(report_date, indicatorCode, block_id, header, header2, isStyle4NoPeriod);
                        double value = 0;
                        if (douValue == double.MinValue || douValue == double.MaxValue)
                        {
                            row += "<td>--</td>";
                        }
                        else
                        {
                            if (unitValue == 1 || unitValue == 0 || IsOriginalData(header, header2))
                            {
                                value = douValue;
                            }
                            else
                            {
                                value = douValue / unitValue;
                            }


                            row += "<td>" + value.ToString() + "</td>";
                        }

                    }
                    row += "</tr>";
                    if (!string.IsNullOrEmpty(row))
                        sb.AppendLine(row);
                }
                // Closes the table text that the header HTML opened.
                sb.Append("</table>");
                Clipboard.SetDataObject(sb.ToString());
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 右键单击鼠标一些左键操作
        /// </summary>
        /// <param name="e"></param>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        private void Table_TableMouseUp(MouseEventArgs e, int colIndex, int rowIndex, bool isSwap)
        {
            // Raised on every mouse-up, before the button is checked.
            if (StopHscollBar != null)
                StopHscollBar();
            if (e.Button == MouseButtons.Left)
            {
                if (colIndex < 0 || colIndex > table.ColumnList.Count - 1)
                    return;
                CyviRa col = table.ColumnList[colIndex];
                if (!col.HeaderRect.Contains(e.Location))
                    return;


                // The previous sort column loses its mark, so only one column is marked as sorted
                // at a time.
                if (sortCol != null)
                    sortCol.IsSort = false;
                col.IsSort = true;
                // Each click on the same header flips the direction. A column whose IsAsc starts
                // false sorts ascending on the first click.
                col.IsAsc = !col.IsAsc;
                sortCol = col;


                Sort();                

                FillData();
            }
        }

        /// <summary>
        /// 赋值datatable
        /// </summary>
        /// <param name="rowList"></param>
        /// <param name="firstRowIndex"></param>
        /// <param name="lastRowIndex"></param>
        /// <param name="firstFrozenColumnIndex"></param>
        /// <param name="lastFrozenColumnIndex"></param>
        /// <param name="firstColumnIndex"></param>
        /// <param name="lastColumnIndex"></param>
        /// <param name="chartId"></param>
        private void Table_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // The table calls this when the visible window changes. The rows and indexes are
            // cached for FillData, FillTable, CtrlC and the context-menu hit test.
            this.rowList = rowList;
            firstColIndex = firstColumnIndex;
            lastColIndex = lastColumnIndex;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;

            FillData();
        }

        void FillData()
        {
            try
            {
                // Fills the frozen cells of each visible row (number, code, label), then every
                // visible data column through FillTable. Only on-screen cells are written.
                int rowCount = lastRowIndex - firstRowIndex;
                int index = firstRowIndex;
                Dictionary<string, string> itemDict = new Dictionary<string, string>();
                // Created empty when missing, so block labels can be looked up by item name.
                if (FilterItemList == null)
                    FilterItemList = new List<Item>();

                foreach (Item item in FilterItemList)
                {
                    itemDict[item.Name] = item.ItemText;
                }
                for (int i = 0; i < rowCount; i++)
                {
                    if (i > rowList.Count - 1)
                    {
                        break;
                    }
                    // Row number is the 1-based grid index.
                    rowList[i].CellList[0].CellValue = (index + 1).ToString();
                    string code = "";
                    switch (this.style)
                    {
                        case Style.S1:
                        case Style.S2:
                            if (index > indicatorList.Count - 1)
                            {
                                break;
                            }
                            // S1/S2: the row code is the indicator code at that position in
                            // indicatorList.
                            code = indicatorList[index].IndicatorCode;

                            rowList[i].CellList[2].CellValue = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorName(indicatorList[index], indicatorUnitStringDict);
                            break;
                        case Style.S3:
                            if (index > ReportDateList.Count - 1)
                            {
                                break;
                            }
                            code = ReportDateList[index];
                            rowList[i].CellList[2].CellValue = code;
                            break;
                        case Style.S4:
                            if (i > table.CodeList.Count - 1)
                            {
                                break;
                            }
                            // S4: the row code is a stock code or a block summary code. Block rows
                            // keep the item name as code, get their marker in cell 1's Tag, and
                            // get ItemText plus the statistic as label.
                            string blockCode = table.CodeList[index];

                            string block_id = "";
                            string name = "";


                            if (blockCode.Contains("."))
                            {
                                code = blockCode;
                                name = stockDict[code].StockName;
                            }
                            else
                            {

                                if (blockCode.EndsWith("合计"))
                                {
                                    block_id = "s";
                                    code = blockCode.Replace("合计", "");
                                    name = itemDict[code] + "合计";
                                }
                                if (blockCode.EndsWith("平均"))
                                {
                                    block_id = "a";
                                    code = blockCode.Replace("平均", "");
                                    name = itemDict[code] + "平均";
                                }
                                if (blockCode.EndsWith("占比"))
                                {
                                    block_id = "r";
                                    code = blockCode.Replace("占比", "");
                                    name = itemDict[code] + "占比";
                                }
                                if (blockCode.EndsWith("排名"))
                                {
                                    block_id = "ra";
                                    code = blockCode.Replace("排名", "");
                                    name = itemDict[code] + "排名";
                                }
                            }

                            rowList[i].CellList[1].Tag = block_id;
                            rowList[i].CellList[2].CellValue = name;
                            break;
                    }

                    // FillTable reads the row's key back from cell 1.
                    rowList[i].CellList[1].CellValue = code;

                    index++;
                }
                // Without indicators there are no values to fill, so only the frozen cells are
                // drawn.
                if (indicatorList == null || indicatorList.Count == 0)
                {
                    table.Refresh();
                    return;
                }
                int pos = 0;
                // The cell index is computed by FunctionHelper from the visible window and
                // advanced once per column.
                pos = CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, frozenColumnCount);

                for (int i = firstColIndex; i <= lastColIndex; i++)
                {
                    if (rowCount <= 0 || i > table.ColumnList.Count - 1)
                    {
                        break;
                    }
                    CyviRa col = table.ColumnList[i];
                    pos++;
                    col.IsExtraData = true;
                    FillTable(col, pos);
                }
                table.Refresh();
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 具体的单元格填充过程
        /// </summary>
        /// <param name="col"></param>
        /// <param name="cellIndex"></param>
        void FillTable(CyviRa col, int cellIndex)
        {
            try
            {
                // Fills one column for every visible row. Some keys come from the column and the
                // rest from each row's cell 1: S1 Tag=date, OutId=stock; S2 Tag=stock, OutId=date;
                // S3 Tag=indicator, OutId=stock; S4 Tag=date, OutId=indicator.
                string report_date = "";
                string indicatorCode = "";
                string outId = "";
                bool isStyle4NoPeriod = false;
                switch (this.style)
                {
                    case Style.S1:
                        report_date = col.Tag.ToString();
                        outId = col.OutId;
                        break;
                    case Style.S2:
                        report_date = col.OutId;
                        outId = col.Tag.ToString();
                        break;
                    case Style.S3:
                        indicatorCode = col.Tag.ToString();
                        outId = col.OutId;
                        break;
                    case Style.S4:
                        report_date = col.Tag.ToString();
                        indicatorCode = col.OutId;
                        break;
                }
                for (int i = 0; i < lastRowIndex - firstRowIndex; i++)
                {
                    if (i > rowList.Count - 1 || cellIndex > rowList[i].CellList.Count - 1)
                    {
                        break;
                    }
                    // Rows without a code (placeholders) are skipped.
                    string code = rowList[i].CellList[1].CellValue;

                    if (string.IsNullOrEmpty(code))
                        continue;

                    string header = col.Header;
                    string header2 = col.Data == null ? "" : col.Data.ToString();
                    switch (this.style)
                    {
                        case Style.S1:
                        case Style.S2:
                            indicatorCode = rowList[i].CellList[1].CellValue;
                            break;
                        case Style.S3:
                            report_date = rowList[i].CellList[1].CellValue;
                            break;
                        case Style.S4:
                            string blockId_t = rowList[i].CellList[1].CellValue;
                            outId = blockId_t;
                            // Stock codes contain "." and use no marker; block rows take the
                            // marker saved in cell 1's Tag. Non-"本期数据" columns set
                            // isStyle4NoPeriod, which makes GetValue append a growth suffix to the
                            // marker.
                            header2 = outId.Contains(".") ? "" : rowList[i].CellList[1].Tag;
                            if (header == "本期数据")
                            {
                                string type_t = rowList[i].CellList[2].CellValue;
                                header = GetHeader(header, type_t);
                            }
                            else
                            {
                                isStyle4NoPeriod = true;
                            }
                            break;
                    }


                    double unitValue = this.indicatorUnitValueDict[indicatorCode];
                    string strFormat = indicatorFormat[indicatorCode];
                    string value = GetDateValue(report_date, indicatorCode, outId, strFormat, unitValue, header, header2,isStyle4NoPeriod);
                    // "0001-01-01" is how the default DateTime formats, so that value is shown as
                    // "--".
                    if (value == "0001-01-01")
                        value = strNull;
                    rowList[i].CellList[cellIndex].CellValue = value;
                }
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 获取日期样式的字符串，需要根据不同的指标格式转化其值
        /// </summary>
        /// <param name="reportDate"></param>
        /// <param name="indicatorCode"></param>
        /// <param name="code"></param>
        /// <param name="strFormat"></param>
        /// <param name="unitValue"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        string GetDateValue(string reportDate, string indicatorCode, string code, string strFormat, double unitValue, string header, string block_Id,bool isStyle4NoPeriod)
        {
            // Formats one cell. Non-numeric types return the stored string; missing numbers give
            // "". Otherwise the value is divided by the unit where IsOriginalData allows and
            // formatted with the user format, "#,##0" for integer types and ranks, or the
            // indicator's format.
            string value = "";
            bool isDouble = true;
            switch (indicatorDict[indicatorCode].IndDataType)
            {
                case default(DataType):
                case DataType.STRING:
                case DataType.DATE:
                case DataType.INT:
                    isDouble = false;
                    break;
            }

            if (!isDouble)
            {
                return value = GetValue(reportDate, indicatorCode, code, header);
            }

            double douValue = GetValue(reportDate, indicatorCode, code, header, block_Id, isStyle4NoPeriod);
            if (douValue == double.MinValue || douValue == double.MaxValue)
                return value;
            if (unitValue == 1 || unitValue == 0 || IsOriginalData(header, block_Id))
            {
                if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsUserFormatString)
                {
                    value = douValue.ToString(CalveTor.Data.DataCore.DataCore.CreateInstance().userFormatString);
                }
                else
                {
                    // For example, a rank of 3.0 is shown as "3" and an integer-typed value of
                    // 1234567 as "1,234,567".
                    if (CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.IsNum(indicatorDict[indicatorCode].IndDataType) 
                        || header=="排名")
                    {
                        value = douValue.ToString("#,##0");
                    }
                    else
                    {
                        value = douValue.ToString(strFormat);
                    }
                }
            }
            else
            {
                
                if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsUserFormatString)
                {
                    value = (douValue / unitValue).ToString(CalveTor.Data.DataCore.DataCore.CreateInstance().userFormatString);
                }
                else
                {
                    if (header == "排名")
                        value = (douValue / unitValue).ToString("#,##0");
                    else
                        value = (douValue / unitValue).ToString(strFormat);
                }
            }
            return value;
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="reportDate"></param>
        /// <param name="indicatorCode"></param>
        /// <param name="code"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        string GetValue(string reportDate, string indicatorCode, string code, string header)
        {
            //排序时需要判断字段类型
            string value = "";
            // Returns the stored string for non-numeric indicators. Computed columns (growth,
            // share, rank, summary) have no string form and give "".
            switch (header)
            {
                case "同比增长":
                case "同比增长率(%)":
                case "环比增长":
                case "环比增长率(%)":
                case "定基比增长":
                case "定基比增长率(%)":
                case "占比":
                case "排名":
                case "合计":
                case "sum":
                case "平均":
                case "avg":
                    break;
                default:
                    // Store keys are code + report date + indicator code concatenated; for
                    // example, code "A", date "D" and indicator "I" give "ADI".
                    string key = code + reportDate + indicatorCode;
                    if (IndicatorTableDataCore.StrIndicatorDict.ContainsKey(key))
                        value = IndicatorTableDataCore.StrIndicatorDict[key];
                    break;
            }
            return value;
        }

        /// <summary>
        /// 获取double
        /// </summary>
        /// <param name="reportDate"></param>
        /// <param name="indicatorCode"></param>
        /// <param name="code"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        double GetValue(string reportDate, string indicatorCode, string code, string header, string block_Id,bool isStyle4NoPeriod)
        {
            // Returns the numeric value for one cell, or double.MinValue when there is none. The
            // report date selects the summary paths; otherwise the header selects raw, growth,
            // share, rank or summary data. A non-empty block marker switches to the block results.
            string key = code + reportDate + indicatorCode;
            double douValue = double.MinValue;
            switch (reportDate)
            {
                case "合计":
                case "sum":
                    // In S3 the "合计"/"平均" rows have no growth, share or rank values; those cells
                    // stay empty.
                    if (this.style == Style.S3)
                    {
                        switch (header)
                        {
                            case "同比增长":
                            case "同比增长率(%)":
                            case "环比增长":
                            case "环比增长率(%)":
                            case "定基比增长":
                            case "定基比增长率(%)":
                            case "占比":
                            case "排名":
                                break;
                            default:
                                douValue = AnaysisConst.GetSumOrAvg(indicatorCode, code, false, ReportDateList);
                                break;
                        }
                    }
                    else
                    {
                        douValue = AnaysisConst.GetSumOrAvg(indicatorCode, code, false, ReportDateList);
                    }

                    break;
                case "平均":
                case "avg":
                    if (this.style == Style.S3)
                    {
                        switch (header)
                        {
                            case "同比增长":
                            case "同比增长率(%)":
                            case "环比增长":
                            case "环比增长率(%)":
                            case "定基比增长":
                            case "定基比增长率(%)":
                            case "占比":
                            case "排名":
                                break;
                            default:
                                douValue = AnaysisConst.GetSumOrAvg(indicatorCode, code, true, ReportDateList);
                                break;
                        }
                    }
                    else
                    {
                        douValue = AnaysisConst.GetSumOrAvg(indicatorCode, code, true, ReportDateList);
                    }

                    break;
                default:
                    switch (header)
                    {
                        case "同比增长":
                        case "同比增长(合计)":
                        case "同比增长(平均)":
                        case "同比增长(占比)":
                        case "同比增长(排名)":
                            double temp;
                            // Stocks compare the report date with the same period a year earlier.
                            // Block cells read the block result under their marker; in S4 the row
                            // marker gets a suffix ("s" for this group), so "a" becomes "as", the
                            // same marker S1/S2 give "同比增长(平均)".
                            if (string.IsNullOrEmpty(block_Id))
                                douValue = AnaysisConst.GetAnysisData(reportDate
                                , AnaysisConst.GetSameDateTime(reportDate)
                                , indicatorCode, code, out temp);
                            else
                                douValue = AnaysisConst.GetAnysisDataForBlock(key, isStyle4NoPeriod ? block_Id + "s" : block_Id);
                            break;
                        case "同比增长率(%)":
                        case "同比增长率(合计)":
                        case "同比增长率(平均)":
                        case "同比增长率(占比)":
                        case "同比增长率(排名)":
                            // Rate variants take the growth rate from the out parameter and ignore
                            // the return value.
                            if (string.IsNullOrEmpty(block_Id))
                                AnaysisConst.GetAnysisData(reportDate
                                , AnaysisConst.GetSameDateTime(reportDate)
                                , indicatorCode, code, out douValue);
                            else
                                douValue = AnaysisConst.GetAnysisDataForBlock(key, isStyle4NoPeriod ? block_Id + "sr" : block_Id);
                            break;
                        case "环比增长":
                        case "环比增长(合计)":
                        case "环比增长(平均)":
                        case "环比增长(占比)":
                        case "环比增长(排名)":
                            if (string.IsNullOrEmpty(block_Id))
                                douValue = AnaysisConst.GetAnysisData(reportDate
                                , AnaysisConst.GetHuanDateTime(reportDate)
                                , indicatorCode, code, out temp);
                            else
                                douValue = AnaysisConst.GetAnysisDataForBlock(key, isStyle4NoPeriod? block_Id + "h" : block_Id);
                            break;
                        case "环比增长率(%)":
                        case "环比增长率(合计)":
                        case "环比增长率(平均)":
                        case "环比增长率(占比)":
                        case "环比增长率(排名)":
                            if (string.IsNullOrEmpty(block_Id))
                                AnaysisConst.GetAnysisData(reportDate
                                , AnaysisConst.GetHuanDateTime(reportDate)
                                , indicatorCode, code, out douValue);
                            else
                                douValue = AnaysisConst.GetAnysisDataForBlock(key, isStyle4NoPeriod ? block_Id + "hr" : block_Id);
                            break;
                        case "定基比增长":
                        case "定基增长(合计)":
                        case "定基增长(平均)":
                        case "定基增长(占比)":
                        case "定基增长(排名)":
                            // Base-period comparisons use the chart's BaseDateTime, composed by
                            // the BaseYear and BaseYearMonth setters.
                            if (string.IsNullOrEmpty(block_Id))
                                douValue = AnaysisConst.GetAnysisData(reportDate
                                , emChart.BaseDateTime
                                , indicatorCode, code, out temp);
                            else
                                douValue = AnaysisConst.GetAnysisDataForBlock(key, isStyle4NoPeriod ? block_Id + "b" : block_Id);
                            break;
                        case "定基比增长率(%)":
                        case "定基增长率(合计)":
                        case "定基增长率(平均)":
                        case "定基增长率(占比)":
                        case "定基增长率(排名)":
                            if (string.IsNullOrEmpty(block_Id))
                                AnaysisConst.GetAnysisData(reportDate
                                , emChart.BaseDateTime
                                , indicatorCode, code, out douValue);
                            else
                                douValue = AnaysisConst.GetAnysisDataForBlock(key, isStyle4NoPeriod ? block_Id + "br" : block_Id);
                            break;
                        case "占比":
                            if (string.IsNullOrEmpty(block_Id))
                            {
                                // A stock's share is stored under key + base block name + "r", so
                                // BaseBlock must be set for this path.
                                string codeSelected = key + BaseBlock.Name + "r";
                                if (IndicatorTableDataCore.DoubleDataDict.ContainsKey(codeSelected))
                                    douValue = IndicatorTableDataCore.DoubleDataDict[codeSelected];
                            }
                            else
                            {
                                // In S4 growth columns have no share or rank value, so those cells
                                // stay empty.
                                if (isStyle4NoPeriod)
                                    break;
                                else
                                    douValue = AnaysisConst.GetAnysisDataForBlock(key, block_Id);
                            }
                            break;
                        case "排名":
                            if (string.IsNullOrEmpty(block_Id))
                            {
                                string codeSelected = key + BaseBlock.Name + "ra";
                                if (IndicatorTableDataCore.DoubleDataDict.ContainsKey(codeSelected))
                                    douValue = IndicatorTableDataCore.DoubleDataDict[codeSelected];
                            }
                            else
                            {
                                if (isStyle4NoPeriod)
                                    break;
                                else
                                    douValue = AnaysisConst.GetAnysisDataForBlock(key, block_Id);
                            }
                            break;
                        case "合计":
                        case "sum":
                            if (string.IsNullOrEmpty(block_Id))
                                douValue = AnaysisConst.GetSumOrAvg(indicatorCode, code, false, ReportDateList);
                            else
                                douValue = AnaysisConst.GetAnysisDataForBlock(key, block_Id);
                            break;
                        case "平均":
                        case "avg":
                            if (string.IsNullOrEmpty(block_Id))
                                douValue = AnaysisConst.GetSumOrAvg(indicatorCode, code, true, ReportDateList);
                            else
                                douValue = AnaysisConst.GetAnysisDataForBlock(key, block_Id);
                            break;
                        // "本期数据" and any other header read the raw stored value.
                        default:
                            if (IndicatorTableDataCore.DoubleDataDict.ContainsKey(key))
                                douValue = IndicatorTableDataCore.DoubleDataDict[key];
                            break;
                    }
                    break;

            }

            return douValue;
        }

        int GetAnysisCount(bool isBlock)
        {
            // Counts the analysis columns of one group. A stock gets one per enabled growth option
            // plus share and rank. A block gets one per growth option for each enabled block
            // statistic. For example, year-on-year growth, sequential growth rate and share with
            // block sum and average give 3 for a stock and 2 × 2 = 4 for a block.
            int count = 0;
            if (SameChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked) count++;
                    if (BlockAvgChecked) count++;
                    if (BlockRateChecked) count++;
                    if (BlockRankingChecked) count++;
                }
                else
                {
                    count++;
                }
            }
            if (SameRateChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked) count++;
                    if (BlockAvgChecked) count++;
                    if (BlockRateChecked) count++;
                    if (BlockRankingChecked) count++;
                }
                else
                {
                    count++;
                }
            }
            if (HuanChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked) count++;
                    if (BlockAvgChecked) count++;
                    if (BlockRateChecked) count++;
                    if (BlockRankingChecked) count++;
                }
                else
                {
                    count++;
                }
            }
            if (HuanRateChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked) count++;
                    if (BlockAvgChecked) count++;
                    if (BlockRateChecked) count++;
                    if (BlockRankingChecked) count++;
                }
                else
                {
                    count++;
                }
            }
            if (BaseChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked) count++;
                    if (BlockAvgChecked) count++;
                    if (BlockRateChecked) count++;
                    if (BlockRankingChecked) count++;
                }
                else
                {
                    count++;
                }
            }
            if (BaseRateChecked)
            {
                if (isBlock)
                {
                    if (BlockSumChecked) count++;
                    if (BlockAvgChecked) count++;
                    if (BlockRateChecked) count++;
                    if (BlockRankingChecked) count++;
                }
                else
                {
                    count++;
                }
            }
            // Share and rank count only for stock groups.
            if (isBlock)
                return count;

            if (RateChecked) count++;
            if (RankingChecked) count++;
            return count;
        }

        #region 鼠标一些操作
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            try
            {
                // While the splitter is being dragged, the chart height follows the mouse, kept
                // between the unscaled minimum and the control height.
                int y = e.Y;

                if (y < Top + StockBrowserContainer.SplitHeight)
                {
                    y = Top + 3;
                }

                bool isUpdate = false;
                if (emChart != null && emChart.IsSplitMouseDown)
                {
                    isUpdate = true;

                    // The chart reports how far the splitter moved; the reserved height shrinks or
                    // grows by that amount.
                    this.stock_ind_shape_height -= emChart.ModifySize(y);
                    if (stock_ind_shape_height > Height)
                        stock_ind_shape_height = Height;
                    if (stock_ind_shape_height < emChartHeight)
                        stock_ind_shape_height = emChartHeight;

                    this.ParentControl.Cursor = Cursors.SizeNS;
                }

                if (!isUpdate)
                    return;
                LayOut();

            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            // Ends a splitter drag and restores the default cursor.
            if (emChart != null && emChart.IsSplitMouseDown)
                emChart.CancelModifySize(e.Location);
            ParentControl.Cursor = Cursors.Default;
        }
        #endregion

        #region 重画事件
        protected override void OnSizeChanged(EventArgs e)
        {
            // Every resize recomputes how the space is shared between table and chart.
            base.OnSizeChanged(e);
            LayOut();
        }

        void LayOut()
        {
            try
            {
                // The table gets the full height minus the chart's share; the chart sits one pixel
                // below the table. A hidden chart reserves nothing.
                int shape_height = emChart.Visible && Height > 0 ? stock_ind_shape_height : 0;

                table.ClientRectangle = new System.Drawing.Rectangle(Left, Top, Width, Height > 0 ? Height - shape_height : 0);
                emChart.ClientRectangle = new System.Drawing.Rectangle(Left, table.Bottom + 1, Width, Height > 0 ? shape_height : 0);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("财务纵比：" + err.Message + err.StackTrace);
            }
        }
        #endregion

        public override void Dispose()
        {
            try
            {
                // The shared ConnectManager handler is removed first, so replies stop reaching
                // this table; then the events and collections are released.
                ConnectManager.CreateInstance().DataPacketReceived -= new System.EventHandler<CalveTor.Data.Define.DataPacketEventArgs>(FinancialCompareTable_DataPacketReceived);
            
                RequestCompareIndicatorData = null;
                base.Dispose();
                RightMenu = null;
                ReportDateList = null;
                indicatorDict = null;
                indicatorUnitValueDict = null;
                indicatorUnitStringDict = null;
                cusIndDict = null;
                StopHscollBar = null;
                Clear = null;
                tableMenu = null;
                indicatorFormat = null;
                indicatorList = null;
                stockDict = null;
                ItemList = null;
                StockDict = null;
                BaseBlock = null;
                BaseYear = null;
                BaseYearMonth = null;
                BlockStock = null;
                BlockAllList = null;
                FilterItemList = null;
                BlockIdNameDict = null;
                AllReqeustData = null;
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Raised by RequestData once per batch of dates and indicators; the host sends the request
        /// and later calls ReceiveData.
        /// </summary>
        public event RequestCompareIndicatorDataHandler RequestCompareIndicatorData;
        /// <summary>
        /// The custom-indicator counterpart, raised by RequestCustomerData with plain date lists.
        /// </summary>
        public event RequestCustomerIndicatorDataHandler RequestCustomerIndicatorData;
        public event StopHscollBarHanlder StopHscollBar;
        public event ClearHandler Clear;
        public event RightMenuHandler RightMenu;
        public event AllReqeustDataHandler AllReqeustData;
        /// <summary>
        /// Delegate types for the events above; the RightMenu string is one of "savetemplate",
        /// "export" or "modifyind".
        /// </summary>
        public delegate void AllReqeustDataHandler();
        public delegate void ClearHandler();
        public delegate void RequestCompareIndicatorDataHandler(List<StockEntity> stockEntityList, Dictionary<string, List<IndicatorEntity>> reportIndciatorDict, string block);
        public delegate void RequestCustomerIndicatorDataHandler(List<StockEntity> stockEntityList, List<string> reportDateList, List<IndicatorEntity> indicatorList);
        public delegate void RightMenuHandler(string type);
        public delegate void StopHscollBarHanlder();

        #region
        /// <summary>
        /// Rows and header levels per style. S1: indicator rows, date over stock. S2: indicator
        /// rows, stock over date. S3: date rows, indicator over stock. S4: stock and block rows,
        /// date over indicator. SaveTemplate stores the value in the template.
        /// </summary>
        [Serializable]
        public enum Style
        {
            S1,
            S2,
            S3,
            S4,
        }
        #endregion
    }
}
