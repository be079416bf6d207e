/*
 * Hosts the analysis browser's main table and the side panels that open around it:
 * security-indicator shape, statistics, group statistics, time sequence, bond embedded options,
 * filter and fund manager. Each panel has a height field, and the visibility properties treat a
 * height above zero as shown. The constructor creates every collection, the block history, the
 * table and a hidden indicator shape, and adds mode-specific pieces for Issuer and FundManager. It
 * also creates a one-second quote timer that stays stopped. The row set comes from blockDict minus
 * delStockCodeList; a non-empty filterStockCodeList replaces it wherever StockCodeList is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.Data.DataPacket;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Base;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore;
using CalveTor.UI.Module.Analysis.Table;
using System.Linq;
using CalveTor.UI.Module.Analysis.TimeData;
using CalveTor.UI.Module.Analysis.Statistics;
using System.Diagnostics;
using Newtonsoft.Json;
using CalveTor.UI.Module.Analysis.BondsIn;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.FilterManager.FilterForm;
using CalveTor.UI.Module.BackAnalysis;
using System.Timers;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using CalveTor.UI.Module.Analysis.FundManager;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.DataCore.Analysis;
namespace CalveTor.UI.Module.Analysis
{
    public partial class BrowserTableContainer : ChartBase
    {
        #region
        /// <summary>
        /// 是否填满窗口
        /// </summary>
        private bool isFillScreenForAnalysis = false;
        /// <summary>
        /// 证券_指标
        /// </summary>
        private int stock_ind_shape_height = 0;
        /// <summary>
        /// 时间序列
        /// </summary>
        private int sequenceHeight = 0;
        /// <summary>
        /// 债券内含期权分析
        /// </summary>
        private int bondsInHeight = 0;
        /// <summary>
        /// 统计
        /// </summary>
        private int statisticsHeight = 0;
        /// <summary>
        /// 分组统计
        /// </summary>
        private int groupstatisticsHeight = 0;
        /// <summary>
        /// 筛选
        /// </summary>
        private int filterUiHeight = 0;
        /// <summary>
        /// 筛选表达式编辑框高度
        /// </summary>
        private int filterUIExpandHeight = 0;
        /// <summary>
        /// 基金经理分析面板
        /// </summary>
        private int fundManagerHeight = 0;
        /// <summary>
        /// 当前打开界面
        /// </summary>
        private UIType uiType = UIType.None;
        /// <summary>
        /// 是否是第一次打开证券_指标面板
        /// </summary>
        private bool isFirstOpenStockIndicatorShape = true;
        /// <summary>
        /// 是否第一次打开统计面板
        /// </summary>
        private bool isFirstOpenStatical = true;
        /// <summary>
        /// 实时行情是否刷新
        /// </summary>
        private bool isQuotePush = false;
        /// <summary>
        /// 板块历史高度
        /// </summary>
        private int blockHistoryHeight = 0;
        /// <summary>
        /// 是否第一次请示实时指标
        /// </summary>
        private bool isFirstRequestQuoteInd = true;
        /// <summary>
        /// 是否置顶或置底
        /// </summary>
        private bool isTopOrBottomCancel = false;
        /// <summary>
        /// 加载板块时是否第一次添加
        /// </summary>
        private bool isFirstAddBlock = true;
        /// <summary>
        /// 筛选面板是否打开
        /// </summary>
        private bool isOpendFilterUi = false;
        /// <summary>
        /// 筛选面板操作模板
        /// </summary>
        private bool isOpreatorTemplate = false;
        /// <summary>
        /// Number of frozen columns at the left of the table, kept beside frozenColumnWidth for
        /// layout of the fixed area.
        /// </summary>
        private int frozenColumnCount = 0;//冻结列数量
        private int frozenColumnWidth;
        private StockFilterHelper stockFilterHelper = null;//筛选器
        private MapForms mForms = null;//回测执行后工具条按钮多选控制
        private string strNull = "--";//表格线下无对应的值为--
        private int firstColIndex;//第一列索引
        private int lastColIndex;//最后一列索引
        private int firstRowIndex;//第一行索引
        private int lastRowIndex;//最后一行索引
        private int templateColIndex;//模板排序列
        private bool isFirstRwoChange = true;//表格行信息第一次刷新
        /// <summary>
        /// The check-box column width is 30 passed through DPIHelper, so it follows display scaling
        /// and is not a fixed pixel count.
        /// </summary>
        private int checkedColumnWidth = DPIHelper.Instance.GetDPIValue(30);//选择框列宽
        private TableContextMenu tableRightMenu = null;
        private RankFilter rankFilter = null;
        private TableChart tableChart;
        private BackAnalysisContainer backAnalysisContainer;
        private BlockToolManager blockToolManager;
        private BlockHistory blockHistory;
        /// <summary>
        /// Set once by the constructor. It decides the Issuer bond-data subscription and whether
        /// the fund manager chart is built at construction. Only BOND mode lets
        /// IsRequestBlockCrossMarked react to changes.
        /// </summary>
        public BrowserType browserMode = BrowserType.STOCK;
        /// <summary>
        /// Id of the owning chart, stored as given to the constructor.
        /// </summary>
        private uint parentChartId = 0;
        /// <summary>
        /// Column the table is currently sorted by, or null if unsorted. The cross-market setter
        /// re-applies it after rebuilding the rows. A frozen column is sorted at its position in
        /// ColumnList, a column tagged with RaRdExpress goes through SortColumnForRaRd, and any
        /// other column is sorted with index 0.
        /// </summary>
        private CyviRa sortCol;
        private CyviRa templateSortCol;
        #region 分析浏览器请求
        /// <summary>
        /// Public delegate for indicator data requests; it stays null until a caller assigns a
        /// handler.
        /// </summary>
        public FunctionHelper.RequestIndicatorDataHandler RequestIndicatorData = null;
        #endregion 分析浏览器请求

        /// <summary>
        /// The panel charts start as null and may stay null until their panel is opened. The IsMax
        /// and UIVisible properties below report false for a null panel and never create one,
        /// except the filter container.
        /// </summary>
        private StatisticsChart statisticsChart = null;
        private StockIndicatorShape stockIndicatorShape = null;
        private GroupStatisticChart groupStatisticChart = null;
        private TimeDataChart timeDataChart = null;
        private BondsInChart bondsInChart = null;
        private ManagerChart managerChart = null;
        private bool isFrist = true;
        private IndicatorEntity weightedIndicator = null;//加权指标
        private GroupStatisEntity gs = null;//统计数据结构
        private List<StockFilter> stockFilterFormTemplate = null;//保存筛选面板条件人模板
        /// <summary>
        /// Every security of the loaded block, keyed by string. The constructor hands this same
        /// instance to stockIndicatorShape.stockEntityDict, so both see every later change.
        /// Rebuilding stockCodeList walks its values.
        /// </summary>
        private Dictionary<string, StockEntity> blockDict = null;
        private Dictionary<string, string> blockBondDict = null;
        private List<Node> nodeList = null;
        private Dictionary<int, CalveTor.Data.Define.StockEntity> innercodeStockDict = null;
        private Dictionary<int, List<Node>> depthNodeDict = null;
        private Dictionary<int, List<string>> depthCodeDict = null;
        private Dictionary<string, Node> nodeDict = null;
        private Dictionary<string, string> combineIdDict = null;
        private Dictionary<string, StockEntity> addStockCodeDict = null;//保存新加入板块成分、含代码、简称、市场
        public Dictionary<string, List<string>> combinaNodeAndStockEntity = null;//保存组合节点和组合节点下的stockcode
        /// <summary>
        /// Quote cells waiting for a background refresh. It is meant to be drained by the handler
        /// of quoteBackgroundTimer.
        /// </summary>
        private List<EllaDex> quoteBackgroundCellList = null;//行情列单元格，待更新单元格列表
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread that
        /// owns the table.
        /// </summary>
        private System.Timers.Timer quoteBackgroundTimer = null;//行情推送的定时器
        //计算器修改的指标集合
        private Dictionary<int, IndicatorEntity> modifyCalcIndDict = null;
        private Dictionary<string, StockFilter> urlDictFilter = null;
        /// <summary>
        /// Codes whose security-indicator rows need updating.
        /// </summary>
        private List<string> updateStockIndCodeList = null;//证券_指标股票代码集合；
        /// <summary>
        /// Quote-indicator request packet passed in by the constructor; it is kept as the caller's
        /// instance, not a copy.
        /// </summary>
        private QuoteIndicatorDataPacket quoteDataPacket;//行情_指标请求数据包
        private List<GarmeRia> rowList = null;//保存当前行中的所有EmRow。
        private List<string> collectedIndicatorCodeList = null;//收藏的指标,除行情指标
        private List<string> pCategoryCodeList = null;//收藏的指标分类,除行情指标
        private Dictionary<string, string> combinaAndTypeDict = null;//组合名称和类型（比如综合，汇总）
        private Dictionary<string, string> selfDict = null;
        private Dictionary<string, List<StockEntity>> selfStockEntityDict = null;
        private List<string> stockCodeList = null;
        /// <summary>
        /// Column numbers of quote columns, filled elsewhere; it starts empty.
        /// </summary>
        private List<int> quoteColNoList = null;       
        /// <summary>
        /// When this list is non-empty, StockCodeList returns it instead of stockCodeList, so
        /// calculations only see the filtered codes.
        /// </summary>
        private List<string> filterStockCodeList = null;//filter返回的stockCodeList
        private List<string> filterCheckedCodeList = null;
        /// <summary>
        /// Codes removed from the block. They are skipped each time stockCodeList is rebuilt from
        /// blockDict, but they stay in blockDict itself.
        /// </summary>
        private List<string> delStockCodeList = null;
        /// <summary>
        /// Column number mapped to per-code values of user-calculated indicators. Reaching these
        /// values from a column index goes through colIndexColNoRaRdDcit.
        /// </summary>
        private Dictionary<int, Dictionary<string, double>> colNoRaRdDataDict = null;
        private Dictionary<int, int> colIndexColNoRaRdDcit = null;
        /// <summary>
        /// Column number mapped to the indicator shown in that column. A non-empty map is what
        /// makes IsHasIndicator true.
        /// </summary>
        private Dictionary<int, IndicatorEntity> indicatorColNoDict = null;
        /// <summary>
        /// Indicator id mapped to its column number, the reverse direction of indicatorColNoDict,
        /// for expressions that name indicators by id.
        /// </summary>
        private Dictionary<int, int> indIdColNoDict = null;
        /// <summary>
        /// The cross-market candidate codes, with crossCheckedCodeList holding the subset the user
        /// ticked. Turning cross-marking off clears the ticked list.
        /// </summary>
        private List<string> crossMarketCodeList;//远期场外选择中的股票, crossCheckedCodeList为已点选股票
        private List<string> crossCheckedCodeList;        
        //combined indicator
        private List<int> zhongZhengIndIdList = null;
        private List<int> zhongZhaiIndIdList = null;
        private List<int> zhongZhaiCurrentIdList = null;
        private List<int> zhongZhaiFutureIdList = null;
        private List<int> zhongZhengRefIndIdList = null;
        private List<int> zhongZhaiRefIndIdList = null;
        private List<int> zhongZhaiCurrentRefIdList = null;
        private List<int> zhongZhaiFutureRefIdList = null;
        private List<int> quan3IdList = null;
        private List<int> quan3RefIdList = null;
        /// <summary>
        /// 是否是证券组合场外选择
        /// </summary
        private bool isBlockCrossMarked;
        /// <summary>
        /// Backing flag for IsHasMengCeng; its setter mirrors it into the table.
        /// </summary>
        private bool isHasMengCeng;
        /// <summary>
        /// Indicator ids exposed through RequestIndIdList. The constructor does not create it, so
        /// it is null until assigned elsewhere.
        /// </summary>
        private List<int> requestIndIdList;//回测用
        private HtabItem bondsInItem = null;
        private int sortCount = 0;
        #endregion
        /// <summary>
        /// Backing field of IsHistory, false by default.
        /// </summary>
        private bool isHistory;
        #region
        /// <summary>
        /// All dictionaries and lists are created before IniBlockHistory and IniTable run, so those
        /// calls and later events find them non-null. htabItem is only kept in Issuer mode and is
        /// ignored otherwise.
        /// </summary>
        public BrowserTableContainer(Control parentControl, uint parentChartId, BrowserType browserMode, QuoteIndicatorDataPacket quoteIndicatorPacket, HtabItem htabItem = null)
        {
            BlockNameList = new List<string>();
            if (browserMode == BrowserType.Issuer)
            {
                // In Issuer mode this container subscribes to the bond-data singleton's receive
                // event, so the singleton holds a reference to it through the handler.
                BondsInDataCore.CreateInstance().BondInDataReceive += BrowserTableContainer_BondInDataReceive;
                bondsInItem = htabItem;
            }
            ParentControl = parentControl;
            this.browserMode = browserMode;
            this.parentChartId = parentChartId;
            quoteDataPacket = quoteIndicatorPacket;
            indicatorColNoDict = new Dictionary<int, CalveTor.Data.Define.IndicatorEntity>();
            indIdColNoDict = new Dictionary<int, int>();
            colNoRaRdDataDict = new Dictionary<int, Dictionary<string, double>>();
            colIndexColNoRaRdDcit = new Dictionary<int, int>();
            innercodeStockDict = new Dictionary<int, StockEntity>();
            blockDict = new Dictionary<string, StockEntity>();
            selfDict = new Dictionary<string, string>();
            addStockCodeDict = new Dictionary<string, StockEntity>();
            combinaNodeAndStockEntity = new Dictionary<string, List<string>>();
            modifyCalcIndDict = new Dictionary<int, IndicatorEntity>();
            urlDictFilter = new Dictionary<string, StockFilter>();
            quoteBackgroundCellList = new List<EllaDex>();
            combinaAndTypeDict = new Dictionary<string, string>();
            quoteColNoList = new List<int>();
            zhongZhengIndIdList = new List<int>();
            zhongZhaiIndIdList = new List<int>();
            zhongZhaiCurrentIdList = new List<int>();
            zhongZhaiFutureIdList = new List<int>();
            zhongZhengRefIndIdList = new List<int>();
            zhongZhaiRefIndIdList = new List<int>();
            zhongZhaiCurrentRefIdList = new List<int>();
            zhongZhaiFutureRefIdList = new List<int>();
            quan3IdList = new List<int>();
            quan3RefIdList = new List<int>();
            collectedIndicatorCodeList = new List<string>();
            pCategoryCodeList = new List<string>();
            stockCodeList = new List<string>();
            filterStockCodeList = new List<string>();
            filterCheckedCodeList = new List<string>();
            delStockCodeList = new List<string>();
            crossMarketCodeList = new List<string>();
            crossCheckedCodeList = new List<string>();
            stockFilterHelper = new StockFilterHelper();
            // Block history comes before the table, and the table before the indicator shape,
            // which is created after the table exists.
            IniBlockHistory();
            IniTable();
            stockIndicatorShape = new StockIndicatorShape(ParentControl, browserMode);
            // Shares blockDict by reference instead of copying it, so entries added later reach
            // the shape without extra calls.
            stockIndicatorShape.stockEntityDict = blockDict;
            // The shape is registered with Charts but hidden. It becomes visible when
            // StockIndicatorShapeUIVisible is read while stock_ind_shape_height is above zero.
            Charts.Add(stockIndicatorShape);
            stockIndicatorShape.Visible = false;
            stockIndicatorShape.ButtonClick += StockIndicatorShape_ButtonClick;
            if (browserMode != BrowserType.STOCK)
            {
                // Each loop iteration constructs a CyviRa and discards it, adding nothing to any
                // collection.
                for (int i = 0; i < 5; i++)
                {
                    CyviRa col = new CyviRa();
                }
            }
            // Only FundManager mode builds its chart eagerly. For other modes managerChart stays
            // null, and FundManagerUIVisible and FundManagerChartIsMax report false.
            if (browserMode == BrowserType.FundManager)
            {
                GetFundManagerChart();
            }
            quoteBackgroundTimer = new System.Timers.Timer();
            // Interval of 1000 ms, so queued quote cells are handled at most about once per second
            // once the timer is started.
            quoteBackgroundTimer.Interval = 1000;
            quoteBackgroundTimer.Elapsed += QuoteBackgroundTimer_Elapsed;
            // Left stopped after construction; something else has to start it before Elapsed
            // fires.
            quoteBackgroundTimer.Stop();
        }
        /// <summary>
        /// Plain wrapper over uiType, which records the panel currently open and starts as
        /// UIType.None.
        /// </summary>
        public UIType UIOpenType
        {
            get
            {
                return uiType;
            }
            set
            {
                uiType = value;
            }
        }
        /// <summary>
        /// Inverts the table's IsForbiddenHScrollBar flag. With no table the getter returns false
        /// and the setter does nothing.
        /// </summary>
        public bool IsShowHScroll
        {
            get
            {
                if (tableChart != null)
                {
                    return !tableChart.Property.IsForbiddenHScrollBar;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (tableChart != null)
                {
                    tableChart.Property.IsForbiddenHScrollBar = !value;
                }
            }
        }
        /// <summary>
        /// 是否正交--因为之前已打开表格，当切换到其他浏览器时，因为有筛选参数存在，所以不会走解析代码流程。
        /// 如果不在待研究证券组合中打开，则不可能带筛选，因此不存在此问题。
        /// </summary
        public bool IsRequestBlockCrossMarked
        {
            get
            {
                return isBlockCrossMarked;
            }
            // Ignored outside BOND mode, and also when the value does not change. Setting true
            // hands off to RequestBlockCrossMarked; setting false restores the full block locally.
            set
            {
                if (browserMode != BrowserType.BOND)//只有组合算法调用才有效
                    return;
                if (isBlockCrossMarked == value)
                    return;
                isBlockCrossMarked = value;
                if (isBlockCrossMarked)
                {
                    RequestBlockCrossMarked();
                }
                else
                {
                    try
                    {
                        // All three lists are cleared before stockCodeList is rebuilt from
                        // blockDict, leaving out deleted codes. Example: blockDict holds A, B, C
                        // and delStockCodeList holds B, so stockCodeList becomes A, C in the order
                        // blockDict yields them.
                        stockCodeList.Clear();
                        filterCheckedCodeList.Clear();
                        crossCheckedCodeList.Clear();
                        foreach (StockEntity stockEntity in blockDict.Values)
                        {
                            if (delStockCodeList.Contains(stockEntity.StockCode))
                            {
                                continue;
                            }
                            stockCodeList.Add(stockEntity.StockCode);
                        }
                        // With active filters the row count comes from the filter result,
                        // otherwise from the full list. In both cases the first code of the chosen
                        // list is pinned as row 0, and only if that list has a code.
                        if (stockFilterHelper != null && stockFilterHelper.DictFilter.Count > 0)
                        {
                            SetFilterRowCount();
                            if (filterStockCodeList.Count > 0)
                            {
                                tableChart.FixRow(0, filterStockCodeList[0]);
                            }
                        }
                        else
                        {
                            SetDataSourceRowCount();
                            if (stockCodeList.Count > 0)
                            {
                                tableChart.FixRow(0, stockCodeList[0]);
                            }
                        }
                        // Re-sorts with the remembered column so the rebuilt rows keep the order
                        // the user chose before filling.
                        if (sortCol != null)
                        {
                            if (sortCol.Frozen)
                            {
                                // Position of sortCol in ColumnList, found by reference. If the
                                // column is no longer in the list, the index stays -1 and is
                                // passed on as -1.
                                int index = -1;
                                for (int i = 0; i < tableChart.ColumnList.Count; i++)
                                {
                                    if (tableChart.ColumnList[i] == sortCol)
                                    {
                                        index = i;
                                        break;
                                    }
                                }
                                SortColumn(sortCol, index);
                            }
                            else if (sortCol.Tag is RaRdExpress)//排序方式为涨跌校验
                            {
                                SortColumnForRaRd(sortCol);
                            }
                            else
                            {
                                SortColumn(sortCol, 0);
                            }
                        }
                        // Fills the table with the rebuilt rows, then redraws it.
                        FillData(true, false);
                        tableChart.Refresh();
                    }
                    catch (Exception ex)
                    {
                        // Any exception in this rebuild branch is logged with its message and
                        // stack trace and not rethrown. The setter does not throw from this
                        // branch, and isBlockCrossMarked has already been set to false.
                        LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                    }
                }
            }
        }
        /// <summary>
        /// 是否为回测url调用
        /// </summary>
        public string BackTestUrlParmter { get; set; }       

        /// <summary>
        /// This property and the similar getters below return the live field instance. Changes a
        /// caller makes go straight into this container's state.
        /// </summary>
        public Dictionary<string, string> CombinaAndTypeDict
        {
            get { return combinaAndTypeDict; }
        }
        /// <summary>
        /// 指标配套产品的PCategoryCode
        /// </summary
        public List<string> PCategoryCodeList
        {
            get { return pCategoryCodeList; }
        }
        /// <summary>
        /// 证券组合动态增加的证券
        /// </summary>
        public Dictionary<string, StockEntity> AddStockCodeDict
        {
            get { return addStockCodeDict; }
        }
        /// <summary>
        /// 证券组合已剔除的证券
        /// </summary>
        public List<string> DelStockCodeList
        {
            get { return delStockCodeList; }
        }
        /// <summary>
        /// 待研究证券组合上一层的节点和对应的证券
        /// </summary>
        public Dictionary<string, Node> NodeDict
        {
            get { return nodeDict; }
        }
        /// <summary>
        /// 通过用户自定义计算完成的指标其数据对应的列号、涨跌状态、涨跌幅
        /// </summary>
        public Dictionary<int, Dictionary<string, double>> ColNoRaRdDataDict
        {
            get { return colNoRaRdDataDict; }
        }
        /// <summary>
        /// 列索引与列号的对应关系，需要通过列号找数据时需要通过索引做中转
        /// </summary>
        public Dictionary<int, int> ColIndexColNoRaRdDcit
        {
            get { return colIndexColNoRaRdDcit; }
        }
        public bool IsHasMengCeng
        {
            get { return isHasMengCeng; }
            // Dereferences tableChart without a null check, so it may only be set after the table
            // has been created.
            set
            {
                isHasMengCeng = value;
                tableChart.IsHasMengCeng = isHasMengCeng;
            }
        }
        /// <summary>
        /// Counts blockDict including deleted codes. IsHasBlock instead counts stockCodeList, which
        /// leaves them out and is empty while cross-marking rebuilds it.
        /// </summary>
        public bool IsHasStockCode
        {
            get
            {
                return blockDict.Count > 0;
            }
        }
        /// <summary>
        /// 原始股票代码集合
        /// </summary>
        public List<string> AllStockCodeList
        {
            get { return stockCodeList; }
        }
        /// <summary>
        /// 用于计算的股票代码集合
        /// </summary>
        public List<string> StockCodeList
        {
            // Example: with five block codes and a filter that kept two, this returns those two.
            // With no filter result it returns all five.
            get
            {
                //筛选后股票代码集合
                return filterStockCodeList.Count > 0 ? filterStockCodeList : stockCodeList;
            }
        }
        public bool TimeDataChartIsMax
        {
            get
            {
                return timeDataChart != null && timeDataChart.IsMax;
            }
        }
        public bool BondsInChartIsMax
        {
            get
            {
                return bondsInChart != null && bondsInChart.IsMax;
            }
        }
        public bool StockIndicatorShapeIsMax
        {
            get
            {
                return stockIndicatorShape != null && stockIndicatorShape.IsMax;
            }
        }
        public bool FundManagerChartIsMax
        {
            get
            {
                return managerChart != null && managerChart.IsMax;
            }
        }
        /// <summary>
        /// 取每列指标的列号
        /// </summary>
        public Dictionary<int, IndicatorEntity> IndicatorColNoDict
        {
            get { return indicatorColNoDict; }
        }
        /// <summary>
        /// 组合算法常用指标IndId与列号的对应表，调用常用表达式用
        /// </summary>
        public Dictionary<int, int> IndIdColNoDict
        {
            get { return indIdColNoDict; }
        }
        /// <summary>
        /// 返回当前sheet标题
        /// </summary>
        public string CurrentSheetTitle { get; set; }
        /// <summary>
        /// 执行是否是调用执行按钮
        /// </summary>
        public bool ExcuteButtonStatus { get; set; }

        public bool IsHasIndicator
        {
            get
            {
                return indicatorColNoDict != null && indicatorColNoDict.Count > 0;
            }
        }
        public bool IsHasFilter
        {
            get
            {
                return stockFilterHelper != null && stockFilterHelper.DictFilter != null && stockFilterHelper.DictFilter.Count > 0;
            }
        }
        public bool IsHasBlock
        {
            get
            {
                return stockCodeList != null && stockCodeList.Count > 0;
            }
        }
        public Dictionary<string, StockEntity> BlockDict
        {
            get
            {
                // If blockDict is null, a new empty dictionary is returned each time and not
                // stored, so additions to it are lost.
                return blockDict ?? new Dictionary<string, StockEntity>();
            }
        }
        /// <summary>
        /// 正交默认窗口区域
        /// </summary
        public Rectangle ParentRect { get; set; }
        #endregion
        /// <summary>
        /// true 显示，false 隐藏
        /// </summary>
        public bool FilterUIVisible
        {
            get
            {
                // Reading this property creates the filter container on first use through
                // IniFilterUI. It then sets the container's Visible from filterUiHeight and
                // returns that value, so a read also changes what is shown.
                if (backAnalysisContainer == null) IniFilterUI();
                return backAnalysisContainer.Visible = filterUiHeight > 0;
            }
        }
        /// <summary>
        /// true 显示，false 隐藏
        /// </summary>
        public bool GroupStatisticUIVisible
        {
            get
            {
                // Same pattern as the filter property, but a missing panel just yields false and
                // is not created. A non-null panel has its Visible set to whether its height is
                // above zero.
                if (groupStatisticChart == null) return false;
                return groupStatisticChart.Visible = groupstatisticsHeight > 0;
            }
        }
        /// <summary>
        /// true 显示，false 隐藏
        /// </summary>
        public bool SequenceUIVisible
        {
            get
            {
                if (timeDataChart == null) return false;
                return timeDataChart.Visible = sequenceHeight > 0;
            }
        }
        /// <summary>
        /// true 显示，false 隐藏
        /// </summary>
        public bool BondsInUIVisible
        {
            get
            {
                if (bondsInChart == null) return false;
                return bondsInChart.Visible = bondsInHeight > 0;
            }
        }
        public bool TimeDataChartShow
        {
            get
            {
                // Same test as SequenceUIVisible, except it leaves timeDataChart.Visible
                // unchanged.
                return timeDataChart != null && sequenceHeight > 0;
            }
        }
        /// <summary>
        /// true 显示，false 隐藏
        /// </summary>
        public bool StockIndicatorShapeUIVisible
        {
            get
            {
                if (stockIndicatorShape == null) return false;
                return stockIndicatorShape.Visible = stock_ind_shape_height > 0;
            }
        }
        /// <summary>
        /// true 显示，false 隐藏
        /// </summary>
        public bool StatistalUIVisible
        {
            get
            {
                if (statisticsChart == null) return false;
                return statisticsChart.Visible = statisticsHeight > 0;
            }
        }
        /// <summary>
        /// 基金经理分析ui是否可见
        /// </summary>
        public bool FundManagerUIVisible
        {
            get
            {
                if (managerChart == null) return false;
                // Unlike the other visibility getters, this only checks fundManagerHeight and does
                // not set managerChart.Visible.
                return fundManagerHeight > 0;
            }
        }
        /// <summary>
        /// 表格
        /// </summary>
        public TableChart Table
        {
            get
            {
                // May be null if read before the constructor's IniTable call has assigned the
                // table.
                return tableChart;
            }
        }
        /// <summary>
        /// 筛选对象
        /// </summary>
        public StockFilterHelper FilterHelper
        {
            get
            {
                return stockFilterHelper;
            }
        }
        /// <summary>
        /// 排名筛选对象
        /// </summary>
        public RankFilter RankFilterInfo
        {
            get
            {
                return rankFilter;
            }
        }

        public GroupStatisEntity GroupStatisEntity { get; set; }
        /// <summary>
        /// 加自选股名称和代码
        /// </summary
        public Dictionary<string, string> SelfDict
        {
            get { return selfDict; }
        }
        /// <summary>
        /// 查看历史数据
        /// </summary>
        public bool IsHistory
        {
            // Flag for viewing historical data, held in isHistory and passed through as set.
            get { return isHistory; }
            set { isHistory = value; }
        }
        /// <summary>
        /// 回测用
        /// </summary>
        public List<int> RequestIndIdList
        {
            get { return requestIndIdList; }
        }        
        /// <summary>
        /// 交叉过滤
        /// </summary>
        public bool IsIntersection
        {
            get;
            set;
        }
        /// <summary>
        /// 是否是证券组合里的内嵌节点动态股池内使用基金代码
        /// </summary>
        public bool IsCrossFundCode
        {
            get;
            set;
        }
        /// <summary>
        /// 存放计划参数
        /// </summary>
        public string PlanPramterString
        {
            get;
            set;
        }
        /// <summary>
        /// 宏观经济看板
        /// </summary>
        public object MarcoShapeInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 模板里面需要替换的模板列和指标名称的字典
        /// </summary>
        public Dictionary<string, string> TemplateColumnDict { get; set; }
        /// <summary>
        /// 模板里需要替换的模板参数和实际指标id的字典
        /// </summary>
        public Dictionary<string, int> TemplateIndicatorDict { get; set; }
        /// <summary>
        /// 证券组合名称集合
        /// </summary>
        public List<string> BlockNameList { get; set; }
    }
}
