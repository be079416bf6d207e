/*
 * Builds and wires up the stock browser container: the constructor creates its lists and
 * dictionaries, sizes tabs for DPI, adds a header label, and calls its setup helpers in a fixed
 * order. It then queues image and saved-setting loading to run later on the parent control's UI
 * thread. Depending on its arguments, it preloads stocks and indicators on a thread-pool worker,
 * renames the current sheet for a fund manager, or opens a template node. The visibility handler
 * starts and stops the quote data packet for stock browsers. The macro chart is created lazily
 * under a lock, and its events toggle, persist and re-lay-out its window state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Diagnostics;
using CalveTor.Data.DataCore;
using DataCore = CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Parameter.DataService;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.Define;
using CalveTor.Data.DataPacket;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Base;
using CalveTor.UI.ChartModel;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.Statistics;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Controls.BC;
using CalveTor;
using CalveTor.Global;
using CalveTor.DataInterface;

namespace CalveTor.UI.Module.Analysis
{
    public partial class StockBrowserContainer : ChartBase
    {
        #region 字段和构造方法访问属性
        private StockBrowserContainer.AfterReceivedIndicatorEntityEventHandler afterReceivedIndicatorEntityEventHandler = null;
        private StockBrowserContainer.AfterReceivedIndicatorEntityListEventHandler afterReceivedIndicatorEntityListEventHandler = null;
        /// <summary>
        /// Used only by GetMacroChart, so that at most one macro chart instance is created when
        /// several callers race on first use.
        /// </summary>
        private object lockMacroChartObj = new object();

        private Dictionary<string, ChartBase> _dicTabTree = new Dictionary<string, ChartBase>();
        private string _currentTabTree = "mainindex";

        #region 模板参数

        private Hashtable templateHt = null;
        private BlockTemplateInfo blockTemplateInfo = null;  //板块指标配色
        private List<int> blockIndMsgIdList = new List<int>();   //板块指标返回消息Id

        #endregion
        #region 构造方法属性

        private string _searchRequestId = Guid.NewGuid().ToString();    //搜索请求Id
        private bool isLayoutOver = false;   //是否完成布局
        private bool isIndtreeLoaded = false;    //是否已经加载了指标树的newstockbrowser版本

        #endregion

        private bool isShowFilterUi = false;                //初始化时数据是否过滤，判断是否需要展示过滤UI
        private bool isDefualtParam = false;                //默认参数属性
        private bool isShowParamName = false;               //指标名称展示方式属性
        private bool isHideParam = false;                   //是否隐藏指标参数
        /// <summary>
        /// Starts false. IniBaseInfo copies it into item_blockCrossMarked.IsDisabled, and only for
        /// BOND browsers.
        /// </summary>
        private bool isBlockCrossMarked = false;           //是否展示板块跨市场内容
        private bool isSarrow = false;                      //调整列宽变化后，是否记住
        /// <summary>
        /// Set once from the constructor argument of the same name.
        /// </summary>
        private string backAnalysisPatam = "";
        /// <summary>
        /// Copied from the constructor's isFilterOpen argument. When true, the guide overlay check
        /// for STOCK browsers is skipped.
        /// </summary>
        private bool isOpenFilter = false;
        private CommonChart.HScrollBar hScrollBar = null;

        private PanlChart panel_chart = null;

        private SearchTextBoxChart search_box_chart = null;             //树结构化查询框控件
        private SearchTextBox searchIndicatorTextBox = null;             //搜索框控件——首次发版
        private SearchTextBoxChart securityCode_box_chart = null;
        private bool isFirst = true;
        List<CalveTorTreeChart> treeCharts = null;

        private BrowserTableContainer _tableContainer = null;           //表格容器控件s
        public Dictionary<string, BrowserTableContainer> _tableCollection = null;
        private GroupStatisticForm groupStatisticForm = null;           //数据分析窗口变量
        /// <summary>
        /// Created only for STOCK browsers by IniQuoteDataPacket, so it stays null for every other
        /// type; the visibility and quote handlers check it for null.
        /// </summary>
        private QuoteIndicatorDataPacket quoteDataPacket = null;        //报价数据包请求
        private List<int> _indicatorIdTList = null;                     //表格窗口内指标id
        private List<string> _customerRequestGuidList = null;           //请求guid列表
        private List<int> _refIndicatorIdList = null;                   //专家指标参考值列表
        private List<int> _authorityIndTdList = null;                   //权限内指标id列表
        private List<int> _authorityReefIndList = null;                 //权限内专家参考值指标id列表
        private List<int> _blockCrossMarkedIndList = null;              //板块跨市场权限内指标id列表
        private List<IndicatorDataPacket> indDataPacketList = null;     //专家指标数据包列表
        private List<RefIndicatorDataPacket> refIndDataPacketList = null;     //专家参考值指标数据包列表
        private List<BlockExcludingCrossMarketDataPacket> blockCrossMarkedDataPacket = null;    //板块跨市场请求数据包
        private Dictionary<int, Stopwatch> requestTimeDict = null;      //请求列表
        private Dictionary<string, string> quoteIndCodeNoDict = null;
        private bool isExtraDateed = false;                             //是否已经执行过前复权
        /// <summary>
        /// 稍等滚动条滚动位置
        /// </summary>
        private int scrollWidth = 353;
        #endregion

        #region 窗体变量
        private bool isHsplitDrap = false;
        private bool isMax = false;
        /// <summary>
        /// Loaded from saved settings on first macro chart creation, inverted by
        /// MacroChart_MaxRestoreChanged, and written back to settings after each toggle.
        /// </summary>
        private bool isShapeMax = false;

        private bool isOpenShape = false;
        #endregion

        #region 构造方法
        /// <summary>
        /// Stock浏览器构造方法
        /// </summary>
        /// <param name="parentControl">父窗体</param>
        /// <param name="browserType">浏览器类型</param>
        /// <param name="pathCode">板块code</param>
        /// <param name="templateid">模板Id</param>
        /// <param name="isFilterOpen">模板参数 </param>
        /// <param name="backAnalysisPatam">模板参数</param>
        /// <param name="code">模板股票指标参数</param>
        public StockBrowserContainer(Control parentControl, BrowserType browserType, string pathCode, string templateid, bool isFilterOpen, string backAnalysisPatam, string code, string indId, bool isFundManager, string fundName)
        {
            // Any exception during construction is written to the log with its message and stack
            // trace and then swallowed, so the instance is returned even if some setup steps did
            // not run.
            try
            {
                // Times the whole initialization. The elapsed milliseconds are logged at the end,
                // which is reached only when no exception was thrown.
                Stopwatch sw = Stopwatch.StartNew();

                // isClear must be false here because the background preload further down only runs
                // while it is still false.
                this.isClear = false;
                // Every list and dictionary is created before the setup helpers run, so none of
                // these fields is null once construction gets past this block.
                this._indicatorIdTList = new List<int>();
                this._customerRequestGuidList = new List<string>();
                this._refIndicatorIdList = new List<int>();
                this._authorityIndTdList = new List<int>();
                this._authorityReefIndList = new List<int>();
                this._blockCrossMarkedIndList = new List<int>();
                indDataPacketList = new List<IndicatorDataPacket>();
                refIndDataPacketList = new List<RefIndicatorDataPacket>();
                blockCrossMarkedDataPacket = new List<BlockExcludingCrossMarketDataPacket>();
                requestTimeDict = new Dictionary<int, Stopwatch>();
                quoteIndCodeNoDict = new Dictionary<string, string>();

                this.backAnalysisPatam = backAnalysisPatam;

                // An empty path code is one of the conditions for the code/indId preload near the
                // end of the constructor.
                this.strPathCode = pathCode;
                //默认指标树高度
                indexTreeHeight = DPIHelper.Instance.GetDPIValue(360);
                //默认指标页签宽度
                _widthTabLeft = DPIHelper.Instance.GetDPIValue(280);
                // Sheet height and tab button size are given in base units (22 and 33) and scaled
                // by the DPI helper in the same way as the tree height and tab width above.
                _heightSheet = DPIHelper.Instance.GetDPIValue(22);
                _tabButton = DPIHelper.Instance.GetDPIValue(33);
                // Must be set before the STOCK guide check below, which reads isOpenFilter.
                this.isOpenFilter = isFilterOpen;
                this.ParentControl = parentControl;
                // browser_type has to be set before IniQuoteDataPacket runs, because that method
                // returns early and creates no packet unless the type is STOCK.
                browser_type = browserType;
                // The header label is built on the parent control and added to Charts, with a
                // right line and a top line and centred text.
                this.lblInfo = new LableChart(parentControl);
                this.lblInfo.Text = "当前添加板块";
                this.lblInfo.BorderPen = PenManager.Pen_153_153_153;
                this.lblInfo.Background = BrushManager.Brush_194_194_194;
                this.lblInfo.IsDrawRightLine = true;
                this.lblInfo.IsDrawLeftLine = false;
                this.lblInfo.IsDrawBottomLine = false;
                this.lblInfo.IsDrawTop2 = true;
                this.lblInfo.IsDrawBorder = true;
                this.lblInfo.FontPadding = 0;
                this.lblInfo.BorderTopPen = PenManager.Pen_221_221_221;
                this.lblInfo.FontAnthor = StringFormatManager.StringFormat_VCenter_HCenter;
                this.Charts.Add(this.lblInfo);
                // Records the browser type on the shared UpDownFile instance so it matches this
                // browser.
                DataInterface.UpDownFile.Intance.BrowserType = browserType;
                //初始化报价表数据包
                IniQuoteDataPacket();

                //new一个滚动条，不添加重绘事件
                IniHScrollBar();
                //初始化左侧指标窗口
                InitTab();
                //初始化复选框
                InitCheckBox();
                //初始化历史版复选框
                IniHistoryCheckBox();
                //初始化按钮（添加模板）
                IniButtons();
                //初始化表格与绘图窗口之间的分割条
                InitSplit();
                //初始化搜索栏
                IniSearchBox();
                //初始化表格
                InitTable();
                //初始化火狐的新搜索条
                IniNewSearchTextBox();
                //初始化左侧指标树
                InitTree();
                // BeginInvoke only queues IniImageAndParamter on the parent control's UI thread;
                // it runs after the constructor returns. Button images, saved parameter settings
                // and the fund code request are therefore not in place during the rest of the
                // constructor.
                ParentControl.BeginInvoke((MethodInvoker)delegate { IniImageAndParamter(); });

                //注册事件
                RegisterEventNew();
                // The operation guide overlay is considered only for STOCK browsers that were not
                // opened with the filter flag, and the saved show-guide setting decides whether it
                // is shown.
                if (browserType == BrowserType.STOCK)
                {
                    if (!isOpenFilter)
                    {
                        //是否弹出操作指南菜单
                        isFirstStep = SerializeFormatHelper.GetShowGuide();
                        //是否显示操作指南层
                        SetHasMengCeng(isFirstStep);
                    }
                }

                IniTreadDateTime();
                DataCore.DataCore.CreateInstance().IniDeplace();

                sw.Stop();
                LogUtility.LogTableMessage("数据中心关键点|浏览器初始化：" + sw.ElapsedMilliseconds.ToString()+"毫秒");
                
                // For a fund manager, the current sheet tab's caption becomes fundName. The same
                // caption is copied to the table container's sheet title, and the tab strip is
                // redrawn.
                if(isFundManager==true)
                {
                    _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption = fundName;
                    this._tableContainer.CurrentSheetTitle =_hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
                   _hTabSheet.Refresh();
                }

                // Either a stock code or an indicator id string starts the preload, but only when
                // there is no path code and isClear is still false.
                if (!string.IsNullOrEmpty(code) || !string.IsNullOrEmpty(indId))
                {
                    if (string.IsNullOrEmpty(strPathCode) && !isClear)
                    {
                        // The lookups and table additions run on a thread-pool thread. The
                        // constructor does not wait for them, so the table fills in after the
                        // browser is already shown.
                        ThreadPool.QueueUserWorkItem(delegate
                            {
                                //加载个股
                                List<StockEntity> stockList = DataCore.DataCore.CreateInstance().GetStockEntityList(code);
                                // A block is added to the table only when the code lookup found at
                                // least one stock.
                                if (stockList.Count > 0)
                                    _tableContainer.AddBlock(stockList, "", false);

                                //加载指标
                                string[] arrayTemp = (indId ?? string.Empty).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                List<IndicatorEntity> indList = new List<IndicatorEntity>();
                                foreach (string s in arrayTemp)
                                {
                                    // A part that is not a number is skipped.
                                    int i;
                                    if (!int.TryParse(s, out i))
                                        continue;
                                    // Each id is resolved as a customer indicator id. A lookup
                                    // that returns null is dropped, so the batch holds only the
                                    // entities that were found.
                                    IndicatorEntity indicatorEntity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(i, false);
                                    if (indicatorEntity != null)
                                        indList.Add(indicatorEntity);
                                }
                                if (indList.Count > 0)
                                {
                                    // Indicators are added in one batch. ExtractionDate is called
                                    // only when both stocks and indicators were loaded.
                                    _tableContainer.BatchAddIndicator(indList, false);
                                    if (stockList.Count > 0)
                                        _tableContainer.ExtractionDate(false);
                                }
                            });
                    }
                }
                // With a template id, the index tab's CurrentId is set and a mouse down is
                // simulated on the last tab item, before the tree focuses the template node.
                if (!string.IsNullOrEmpty(templateid))
                {
                    _hTabIndex.CurrentId = StrTemplateIndex;
                    Rectangle r = _hTabIndex._itemList[_hTabIndex._itemList.Count - 1].ClientRectangle;
                    // The click point sits one pixel inside the item's top-left corner; an item at
                    // Left 100 and Top 0 is clicked at (101, 1), so the hit test falls inside the
                    // item.
                    Point p = new Point(r.Left + 1, r.Top + 1);
                    _hTabIndex.MouseDown(p);
                    _templateTree.FoucusNode(templateid, true);
                }



            }
            catch (Exception ex)
            {
                LogUtility.LogMessage("数据中心：初始化--" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 浏览器显示隐藏切换
        /// </summary>
        private void StockBrowserContainer_VisibleChanged(object sender, EventArgs e)
        {
            // Block and BLOCKSEQUENCE browsers ignore visibility changes. Every other type closes
            // the table's filter menu on each change.
            switch (browser_type)
            {
                case BrowserType.BLOCKSEQUENCE:
                    break;
                case BrowserType.Block:
                    break;
                default:
                    _tableContainer.CloseFileterMenu(default(Point), true);
                    if (browser_type == BrowserType.STOCK)
                    {
                        // For STOCK browsers, becoming visible restarts the quote packet and
                        // refreshes the test analysis, and hiding calls Quit, so quote updates
                        // pause while the browser is hidden.
                        if (Visible)
                        {
                            if (quoteDataPacket != null)
                                quoteDataPacket.Action();
                            _tableContainer.RefreshTestAnalysis();
                        }
                        else
                        {
                            if (quoteDataPacket != null)
                                quoteDataPacket.Quit();
                        }
                    }
                    // When the browser is hidden and the search text box is open, CloseControl is
                    // called with the origin point.
                    if (!Visible)
                    {
                        if (searchIndicatorTextBox != null && searchIndicatorTextBox.Visible)
                            CloseControl(new Point(0, 0));
                    }
                    break;
            }
        }

        #endregion

        #region 加载图片

        /// <summary>
        /// 加载图片
        /// </summary>
        private void IniImageAndParamter()
        {
            // Runs on the UI thread through the BeginInvoke in the constructor. Saved settings are
            // read first, then the button images are assigned, then events are registered.
            IniBaseInfo();
            IniImage();
            RegisterEvent();
            // FUND and REITS browsers request the full fund main code list only when the cached
            // list is empty, so an already filled cache is not requested again.
            if ((this.browser_type == BrowserType.FUND || this.browser_type == BrowserType.REITS) && DataCore.DataCore.CreateInstance().GetAllFundMainCode().Count == 0)
            {
                ConnectManager.CreateInstance().Request(new AllFundMainCodeDataPacket());
            }
            // Fetches the newest trade date for every browser type.
            DataServiceHelper.Instance.GetNewTradeDate();
        }
        /// <summary>
        /// 为当前电脑加载相应的图片（使用不同的系数）
        /// </summary>
        private void IniImage()
        {
            // item_extra_data gets its images for every browser type; the items below depend on
            // the type.
            item_extra_data.Icon = ImageIconManager.ButtonRun_icon_Image;
            item_extra_data.DisabledImage = ImageIconManager.ButtonRun_Disable_Image;
            item_extra_data.DisabledImageHover = ImageIconManager.ButtonRun_Disable_Image_Hover;
            item_extra_data.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
            item_extra_data.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;

            // Two background images are taken from the same menu_button.png with points (99,0) and
            // (0,0). The pair is reused by the save-template, delete-indicator, edit-param,
            // clear-filter, statistics and calculation items.
            Image saveDonw = ImageIconManager.GetImage(PathUtility.ImagePath + "menu_button.png", 99, new Point(99, 0), 99, 20);
            Image saveMove = ImageIconManager.GetImage(PathUtility.ImagePath + "menu_button.png", 99, new Point(0, 0), 99, 20);
            item_save_template.Icon = ImageIconManager.Menu_ButtonSaveModel_Image;
            item_save_template.Icon_Hover = ImageIconManager.Menu_ButtonSaveModel_Image_Hover;
            item_save_template.Back_Down_Image = saveDonw;
            item_save_template.Back_Moving_Image = saveMove;
            item_save_template.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
            item_save_template.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;


            item_export.Icon = ImageIconManager.Menu_ButtonExcel_Image;
            item_export.Icon_Hover = ImageIconManager.Menu_ButtonExcel_Image_Hover;
            // The export item builds its own pair from the same file, with a different second
            // argument from the shared pair above.
            item_export.Back_Down_Image = ImageIconManager.GetImage(PathUtility.ImagePath + "menu_button.png", 115, new Point(99, 0), 99, 20);
            item_export.Back_Moving_Image = ImageIconManager.GetImage(PathUtility.ImagePath + "menu_button.png", 115, new Point(0, 0), 99, 20);
            item_export.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;
            item_export.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;

            item_del_indicator.Icon = ImageIconManager.Menu_ButtonDeleteIndicator_Image;
            item_del_indicator.Icon_Hover = ImageIconManager.Menu_ButtonDeleteIndicator_Image_Hover;
            item_del_indicator.Back_Down_Image = saveDonw;
            item_del_indicator.Back_Moving_Image = saveMove;
            item_del_indicator.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;
            item_del_indicator.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;


            item_edit_param.Icon = ImageIconManager.Menu_ButtonEditParam_Image;
            item_edit_param.Icon_Hover = ImageIconManager.Menu_ButtonEditParam_Image_Hover;
            item_edit_param.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
            item_edit_param.Back_Down_Image = saveDonw;
            item_edit_param.Back_Moving_Image = saveMove;
            item_edit_param.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;

            // Block browsers get filter, clear filter, statistics, delete block and calculation
            // images. BLOCKSEQUENCE gets chart, block template and delete block. Every other type
            // gets filter, calculation, statistics, help, shape and quote-set images.
            switch (browser_type)
            {
                case BrowserType.Block:
                    item_filter.Icon = ImageIconManager.Menu_ButtonFilter_Image;
                    item_filter.DisabledImage = ImageIconManager.Menu_ButtonFilter_No_Image;
                    item_filter.DisabledImageHover = ImageIconManager.Menu_ButtonFilter_No_Image_Hover;
                    item_filter.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
                    item_filter.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;

                    item_clear_filter.Icon = ImageIconManager.Menu_ButtonCancelFilter_Image;
                    item_clear_filter.DisabledImage = ImageIconManager.Menu_ButtonCancel_No_Filter_Image;
                    item_clear_filter.DisabledImageHover = ImageIconManager.Menu_ButtonCancel_No_Filter_Image_Hover;
                    item_clear_filter.Back_Down_Image = saveDonw;
                    item_clear_filter.Back_Moving_Image = saveMove;
                    item_clear_filter.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
                    item_clear_filter.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;

                    item_data_statistics.Icon = ImageIconManager.Menu_ButtonStatical_Image;
                    item_data_statistics.Icon_Hover = ImageIconManager.Menu_ButtonStatical_Image_Hover;
                    item_data_statistics.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
                    item_data_statistics.Back_Down_Image = saveDonw;
                    item_data_statistics.Back_Moving_Image = saveMove;
                    item_data_statistics.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;

                    item_del_block.Icon = ImageIconManager.Block_Image;
                    item_del_block.Icon_Hover = ImageIconManager.Block_Image_Hover;
                    item_del_block.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
                    item_del_block.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;

                    item_indicator_calculation.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
                    item_indicator_calculation.Back_Down_Image = saveDonw;
                    item_indicator_calculation.Back_Moving_Image = saveMove;
                    item_indicator_calculation.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;
                    item_indicator_calculation.Icon = ImageIconManager.Menu_ButtonIndicatorCa_Image;
                    item_indicator_calculation.Icon_Hover = ImageIconManager.Menu_ButtonIndicatorCa_Image_Hover;
                    break;
                case BrowserType.BLOCKSEQUENCE:
                    item_Shap.Icon = ImageIconManager.Showchart_Image;
                    item_Shap.Icon_Hover = ImageIconManager.Showchart_Image_Hover;
                    item_Shap.DisabledImage = ImageIconManager.ButtonRun_Disable_Image;
                    item_Shap.DisabledImageHover = ImageIconManager.ButtonRun_Disable_Image_Hover;
                    item_Shap.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
                    item_Shap.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;
                    item_blocktemplate.Icon = ImageIconManager.Menu_ButtonSaveModel_Image;
                    item_blocktemplate.Icon_Hover = ImageIconManager.Menu_ButtonSaveModel_Image_Hover;
                    item_blocktemplate.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
                    item_blocktemplate.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;
                    item_del_block.Icon = ImageIconManager.Block_Image;
                    item_del_block.Icon_Hover = ImageIconManager.Block_Image_Hover;
                    item_del_block.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
                    item_del_block.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;
                    break;
                default:
                    // Only BOND browsers get the cross-market item images, cut from the same
                    // sprite file with a width of 85 instead of 99.
                    if (browser_type == BrowserType.BOND)
                    {
                        item_blockCrossMarked.Icon = ImageIconManager.Block_cross_marked_image;

                        item_blockCrossMarked.Back_Down_Image = ImageIconManager.GetImage(PathUtility.ImagePath + "menu_button.png", 110, new Point(99, 0), 85, 20);
                        item_blockCrossMarked.Back_Moving_Image = ImageIconManager.GetImage(PathUtility.ImagePath + "menu_button.png", 110, new Point(0, 0), 85, 20);
                    }
                    item_filter.Icon = ImageIconManager.Menu_ButtonFilter_Image;
                    item_filter.DisabledImage = ImageIconManager.Menu_ButtonFilter_No_Image;
                    item_filter.DisabledImageHover = ImageIconManager.Menu_ButtonFilter_No_Image_Hover;
                    item_filter.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
                    item_filter.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;

                    item_clear_filter.Icon = ImageIconManager.Menu_ButtonCancelFilter_Image;
                    item_clear_filter.DisabledImage = ImageIconManager.Menu_ButtonCancel_No_Filter_Image;
                    item_clear_filter.DisabledImageHover = ImageIconManager.Menu_ButtonCancel_No_Filter_Image_Hover;
                    item_clear_filter.Back_Down_Image = saveDonw;
                    item_clear_filter.Back_Moving_Image = saveMove;
                    item_clear_filter.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
                    item_clear_filter.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;
                    item_indicator_calculation.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
                    item_indicator_calculation.Back_Down_Image = saveDonw;
                    item_indicator_calculation.Back_Moving_Image = saveMove;
                    item_indicator_calculation.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;
                    item_indicator_calculation.Icon = ImageIconManager.Menu_ButtonIndicatorCa_Image;
                    item_indicator_calculation.Icon_Hover = ImageIconManager.Menu_ButtonIndicatorCa_Image_Hover;


                    item_data_statistics.Icon = ImageIconManager.Menu_ButtonStatical_Image;
                    item_data_statistics.Icon_Hover = ImageIconManager.Menu_ButtonStatical_Image_Hover;
                    item_data_statistics.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
                    item_data_statistics.Back_Down_Image = saveDonw;
                    item_data_statistics.Back_Moving_Image = saveMove;
                    item_data_statistics.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;


                    item_help.Icon = ImageIconManager.Menu_Help_Normal_Image;
                    item_help.Back_Down_Image = ImageIconManager.Menu_Help_Down_Image;
                    item_help.Back_Moving_Image = ImageIconManager.Menu_Help_Moving_Image;

                    item_stock_ind_shape.Icon = ImageIconManager.Stock_Ind_Shape_Image;
                    item_stock_ind_shape.Icon_Hover = ImageIconManager.Stock_Ind_Shape_Image_Hover;
                    item_stock_ind_shape.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
                    item_stock_ind_shape.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;

                    item_quote_ind_set.Icon = ImageIconManager.Quote_int_set_Image;
                    item_quote_ind_set.Back_Down_Image = ImageIconManager.Quote_int_set_Image_Hover;
                    item_quote_ind_set.Back_Moving_Image = ImageIconManager.Quote_int_set_Image_Down;
                    break;


            }
        }

        /// <summary>
        /// [初始化相应的参数]
        /// </summary>
        private void IniBaseInfo()
        {
            //是否显示指标参数
            isHideParam = SerializeFormatHelper.GetHideParamProperty();
            // Reads the default-parameter, parameter-name and column-width settings from saved
            // settings, next to the hide-parameter flag above.
            isDefualtParam = SerializeFormatHelper.GetDefualtParamProperty();
            isShowParamName = SerializeFormatHelper.GetShowParmNameProperty();
            isSarrow = SerializeFormatHelper.GetSallowColWidth();

            // The cross-market item exists in this flow only for BOND browsers, so its disabled
            // state is set only there.
            if (browser_type == BrowserType.BOND)
            {
                item_blockCrossMarked.IsDisabled = isBlockCrossMarked;
            }
        }

        /// <summary>
        /// 初始化报价表数据包
        /// </summary>
        private void IniQuoteDataPacket()
        {
            // Non-stock browsers return here and keep quoteDataPacket null, which is why the
            // visibility and quote paths check for null.
            if (this.browser_type != BrowserType.STOCK) return;
            quoteDataPacket = new QuoteIndicatorDataPacket();
            // The refresh type comes from saved settings, and the receive handler is subscribed
            // once, when the packet is created.
            quoteDataPacket.RefreshType = SerializeFormatHelper.GetQuoteFefreshType();
            quoteDataPacket.QuoteReceiveData += new QuoteIndicatorDataPacket.ReceiveDataHandler(QuoteDataPacket_QuoteReceiveData);
        }
        /// <summary>
        /// 报价数据包新指标返回消息
        /// </summary>
        /// <param name="chartId"></param>
        /// <param name="indIdList"></param>
        /// <param name="updateStockIndCodeList"></param>
        private void QuoteDataPacket_QuoteReceiveData(uint chartId, List<int> indIdList, List<string> updateStockIndCodeList)
        {
            // Setitem1 is called only while item_extra_data is disabled, before the quote update
            // is passed on.
            if (this.item_extra_data.IsDisabled)
            {
                Setitem1();
            }
            // The table container may be null, so the chart id and updated stock/indicator codes
            // are forwarded only when it exists.
            if (_tableContainer != null)
                _tableContainer.RefreshQuoteData(chartId, updateStockIndCodeList);

        }
        #endregion
        #region 绘图窗口
         private MacroChartContainter GetMacroChart()
        {
            // Double-checked lazy creation: the outer check skips the lock once the chart exists.
            // The inner check stops a second caller that passed the outer check from creating
            // another chart and wiring its events twice.
            if (this.macroChart == null)
            {
                lock (lockMacroChartObj)
                {
                    if (this.macroChart != null) return this.macroChart;

                    this.macroChart = new MacroChartContainter(ParentControl, EmChart.ChartControl.Source.AllData);
                    this.macroChart.Export += new MacroChartContainter.ExportHandler(this.MacroChart_Export);
                    this.macroChart.Save += new MacroChartContainter.SaveHandler(this.MacroChart_Save);
                    this.macroChart.MaxRestoreChanged += new MacroChartContainter.MaxRestoreChangedHandler(this.MacroChart_MaxRestoreChanged);
                    this.macroChart.ReturnDataEvent += new MacroChartContainter.ReturnDataHandler(this.MacroChart_ReturnDataEvent);
                    this.macroChart.SaveImageWidthAndHeight += new MacroChartContainter.SaveImageWidthAndHeightHandler(this.MacroChart_SaveImageWidthAndHeight);
                    // The chart starts at the table container's left, top and width, but with zero
                    // height.
                    this.macroChart.ClientRectangle = new Rectangle(_tableContainer.Left, _tableContainer.Top, _tableContainer.Width, 0);
                    // Image size and maximized state are restored from saved settings, the same
                    // values MacroChart_SaveImageWidthAndHeight and MacroChart_MaxRestoreChanged
                    // write back.
                    this.macroChart.ImageWidth = SerializeFormatHelper.GetChartImageWidth();
                    this.macroChart.ImageHeight = SerializeFormatHelper.GetChartImageHeight();

                    this.isShapeMax = SerializeFormatHelper.GetLocalDebetDrawState();
                    this.macroChart.SetWindowState(isShapeMax);
                }
            }

            return this.macroChart;
        }

         /// <summary>
         /// 扩展栏最大化最小化
         /// </summary>
        private void MacroChart_MaxRestoreChanged()
        {
            // The flag is flipped first, and then its negation is passed to SetWindowState. Going
            // from false to true calls SetWindowState(false). The new flag is saved before the
            // layout is redone.
            this.isShapeMax = !this.isShapeMax;
            this.GetMacroChart().SetWindowState(!isShapeMax);
            SerializeFormatHelper.SaveLoacalDebetDrawState(isShapeMax);
            LayOut();
        }
        /// <summary>
        /// 指标拓展栏保存
        /// </summary>
        /// <param name="saveType"></param>
        private void MacroChart_Save(int saveType)
        {
            // Routed through the same handler as the SaveModel button, so saveType has no effect
            // here.
            HbuttonsBtnClick("SaveModel");
        }

        /// <summary>
        /// 指标拓展栏导出到excel
        /// </summary>
        private void MacroChart_Export()
        {
            // Does nothing until the chart has been created. Otherwise the chart's current image
            // is exported to an Excel file with a fixed name.
            if (this.macroChart == null) return;
            DataCore.DataCore.CreateInstance().ExportImageToExcel(this.macroChart.Image, "地方债务数据浏览器.xls");
        }

        /// <summary>
        /// 指标拓展栏返回数据
        /// </summary>
        private void MacroChart_ReturnDataEvent()
        {
            // Switches the sheet back to "data", reapplies the window state from isShapeMax as
            // stored, and lays out again.
            _hTabSheet.SheetCurrentId = "data";
            GetMacroChart().SetWindowState(isShapeMax);
            LayOut();
        }

        //保存CHART图形显示宽高
        private void MacroChart_SaveImageWidthAndHeight(int imageWidth, int imageHeight)
        {
            // Persists the size so the next macro chart creation in GetMacroChart starts with it.
            SerializeFormatHelper.SetChartImageWidth(imageWidth);
            SerializeFormatHelper.SetChartImageHeight(imageHeight);
        }
        #endregion
    }
}
