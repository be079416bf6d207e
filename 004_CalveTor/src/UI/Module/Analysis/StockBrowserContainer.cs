/*
 * Builds and wires the left-hand side of an analysis browser: a tab strip that switches between a
 * built-in indicator tree, a "my indicators" tree and a template tree, with a block tree beside
 * them. InitTab creates the tab strip and sheet strip. InitTree creates the main indicator tree,
 * the block tree and the tree list they share. SubscribeTreeEvent attaches the handlers and then
 * requests the block list, and UnSubscribeTreeEvent detaches the handlers and disposes each tree
 * that exists. SwitchTabTree swaps the shown indicator tree in Charts through _dicTabTree and
 * _currentTabTree, building the custom and template trees on first use. Timer_Tick and
 * _hTabIndex_ShowErrorInfo read UpDownFile's upload and download status dictionaries to show error
 * icons on the user tabs and to offer a retry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.Data.DataPacket;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.Analysis.BlockSequenceBrowser;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.BackAnalysis;
using CalveTor.UI.Module.IndexMgr.form;
using CalveTor.UI.Module.IndexMgr;
using CalveTor.UI.ChartModel;
using CalveTor.UI.Module.Analysis.SearchControl;
using Newtonsoft.Json;
using EmBlockService;
using System.Timers;
namespace CalveTor.UI.Module.Analysis
{
    /// <summary>
    /// 浏览器container
    /// </summary>
    public partial class StockBrowserContainer : ChartBase
    {
        #region 变量定义
        /// <summary>
        /// Tab strip of tree choices. Timer_Tick addresses its items by position, so their order
        /// (main, my indicators, template) matters.
        /// </summary>
        private HtabInx _hTabIndex;
        private HTabSheet _hTabSheet;
        private HtabItem item_extra_data;
        private HtabItem item_edit_param;
        private HtabItem item_blockCrossMarked;
        private HtabItem item_filter;
        private HtabItem item_clear_filter;
        private HtabItem item_indicator_calculation;
        private HtabItem item_data_statistics;
        private HtabItem item_del_indicator;
        private HtabItem item_save_template;
        private HtabItem item_export;
        private HtabItem item_help;
        private HtabItem item_Shap;
        private HtabItem item_blocktemplate;
        private HtabItem item_del_block;
        private HtabItem item_stock_ind_shape;
        private HtabItem item_quote_ind_set;
        /// <summary>
        /// WinForms timer that InitTab creates and starts with a 500 ms interval. As a WinForms
        /// timer, its ticks run on the UI thread.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// The main-indicator tab item. The other tab items copy its DPI-scaled ClientWidth, so all
        /// tabs have the same width.
        /// </summary>
        private HtabItem defaultItem;

        #region 标签提示
        /// <summary>
        /// Retry prompts chosen by _hTabIndex_ShowErrorInfo. The chosen text is compared again to
        /// decide between upload and download, so each constant must stay distinct.
        /// </summary>
        private const string uploadmyMsg = "我的指标上传失败,是否重新上传";
        private const string downmyMsg = "我的指标下载失败,请重新下载.";
        private const string uploadTemplateMsg = "模板上传失败,是否重新上传";
        private const string downTemplateMsg = "模板下载失败,请重新下载.";
        #endregion
        /// <summary>
        /// _mainIndexTree and _mainBlockTree are made in InitTree. _customTree and _templateTree
        /// stay null until their tab is first selected.
        /// </summary>
        private BrowserIndexContainer _mainIndexTree;
        private BrowserBlockContainer _mainBlockTree;
        private BrowserCustomIndexContainer _customTree;
        private BrowserCustomIndexContainer _templateTree;
        /// <summary>
        /// These ids name the tab items, are the keys of _dicTabTree and are the values
        /// _currentTabTree takes.
        /// </summary>
        private const string StrMainIndex = "mainindex";
        private const string StrMyIndex = "myindex";
        private const string StrTemplateIndex = "templateindex";
        private IndicatorEntityDataPacket _indicatorEntityDataPacket;
        private IndicatorEntityListDataPacket _indicatorEntityListDataPacket;
        /// <summary>
        /// Created unsignaled in InitTree. An AutoResetEvent releases one waiting thread per Set
        /// and then resets itself.
        /// </summary>
        private AutoResetEvent addMainBlockTreeNodesEvent;
        /// <summary>
        /// Set to true by the LocalDebt check-change handler whenever a block node's check state
        /// changes.
        /// </summary>
        private bool isCheckedStatusBlockTreeChanged;
        private bool isHasTemplateCheckedNodes;

        private IndicatorCalculatorForm _calculateIndicatorForm;

        private CheckBoxExChart _cbAddCurrentPage;

        private CheckBoxExChart checkBox;  //板块序列时候添加的板块宽幅指数按钮
        private CheckBoxExChart historyCheckBoxChart;  //板块序列时候添加的大盘历史数据按钮
        private CheckBoxExChart fundMainBoxChart;//基金主力资金顶部按钮
        /// <summary>
        /// 板块序列浏览器
        /// </summary>
        private BlockSequenceBrowserContainer _blockSequenceBrowser;

        /// <summary>
        /// 用于存放各个板块序列浏览器控件的字典
        /// </summary>
        private Dictionary<string, BlockSequenceBrowserContainer> _blockSequenceBrowserDict;
        private BlockIndicatorDataPacket blockIndicatorDataPacket;
        #endregion

        #region 子控件

        private VSplit _vSplit;        //子Chart分割线
        private HSplit _hSplit;

        private NewSearchTextBoxControl newSearchTextBoxControl;   //外面的搜索框
        private ComboxExChart comBlockSearch;        //搜索框 列表

        /// <summary>
        /// When this is set, block-load completion only sets isBlockLoadComp and repaints.
        /// Otherwise a LocalDebt browser adds its default indicator node.
        /// </summary>
        private bool isHasMengCeng;         //有引导蒙层

        private bool isFirstStep = false;
        private bool isSecondStep = false;
        private bool isThirdStep = false;
        private bool isFourStep = false;
        private Rectangle mengCengCloseRect;

        private bool mouseHover = false;

        /// <summary>
        /// 标记板块加载是否完成
        /// </summary>
        private bool isBlockLoadComp = false;

        #endregion

        #region 页面切换相关的变量
        private string _currentSheetId;
        #endregion
        #region 多线程访问表格
        private object lockTable = new object();
        #endregion

        #region 获取板块条件专用
        private const string TemplateStr = "template"; //取模板所用字符串
        private const string BlockStr = "block"; //取板块所用字符串
        #endregion

        private CalveTor.Global.BrowserType browser_type;
        private IPortfoliosService _IPortfoliosService;
       
        private int _HoldStockSubscribeMsgId;

        private System.Timers.Timer tradeDateTimer;
        private DateTime timeStarTime;
        private DateTime timeEnDateTime;
        private DateTime fStartTime;
        private DateTime fEndTime;

        private String strPathCode;

        private bool isClear = false;

        private int buttonWidth;
        private HtabButtons _hbuttons;
        private MacroChartContainter macroChart;
        private LableChart lblInfo;
        private int _widthTabLeft;
        private int _heightSheet;
        private int _tabButton;
        private int indexTreeHeight;
        /// <summary>
        /// Pixels left for the splitter. Tree width is _widthTabLeft minus this minus one; for
        /// example, _widthTabLeft 200 gives 200 - 5 - 1 = 194.
        /// </summary>
        private const int split_width = 5;
        private int _widthTabLeftTemp;
        #region 函数
        #region 页面跳转
        /// <summary>
        /// Builds the tree-choice tabs, with "我的指标" left out for BLOCKSEQUENCE browsers. It also
        /// builds an empty sheet strip and adds both strips to Charts. Guide clicks from both
        /// strips go to _tableContainer_GuideMouseDown, the same handler the trees use.
        /// </summary>
        private void InitTab()
        {
            List<HtabItem> itemList = new List<HtabItem>();
            defaultItem = new HtabItem()
                {
                    Id = StrMainIndex,
                    Caption = "待选指标",
                    ClientWidth = DPIHelper.Instance.GetDPIValue(86)
                };
            // Both user tabs carry the error icon images from the start. Timer_Tick shows or hides
            // the icon by setting IsShowErrorIcon.
            HtabItem myIndicatorItem = new HtabItem()
            {
                Id = StrMyIndex,
                Caption = "我的指标",
                ClientWidth = defaultItem.ClientWidth,
                Icon = ImageIconManager.Normal_error_image,
                Icon_Hover = ImageIconManager.Hover_error_image
            };
            HtabItem templateItem = new HtabItem()
            {
                Id = StrTemplateIndex,
                Caption = "我的模板",
                ClientWidth = defaultItem.ClientWidth,
                Icon = ImageIconManager.Normal_error_image,
                Icon_Hover = ImageIconManager.Hover_error_image
            };
            itemList.Add(defaultItem);
            // Leaving this item out moves the template tab to index 1 and leaves two items. This
            // is why Timer_Tick returns unless there are exactly three.
            if (browser_type != CalveTor.Global.BrowserType.BLOCKSEQUENCE)
                itemList.Add(myIndicatorItem);
            itemList.Add(templateItem);
            _hTabIndex = new HtabInx(itemList);
            _hTabIndex.GuideMouseDown += new HtabInx.GuideMouseDownHandler(_tableContainer_GuideMouseDown);
            List<HtabItem> childList = new List<HtabItem>();

            // Only the local-debt browser gets the Macro sheet style (its 数据/图形 sheets). The sheet
            // itself is always created with BrowserType.STOCK, whatever browser_type is.
            HTabSheet.SheetStyleType style = browser_type == CalveTor.Global.BrowserType.LocalDebt ? HTabSheet.SheetStyleType.Macro : HTabSheet.SheetStyleType.Common;
            _hTabSheet = new HTabSheet(childList, ParentControl, CalveTor.Global.BrowserType.STOCK, style);
            _hTabSheet.GuideMouseDown += new HTabSheet.GuideMouseDownHandler(_tableContainer_GuideMouseDown);

          
            Charts.Add(_hTabIndex);
            Charts.Add(_hTabSheet);
            timer = new System.Windows.Forms.Timer();
            //设置Interval属性（以毫秒计）
            timer.Interval = 500;
            //启动定时器
            timer.Start(); 
        }
        /// <summary>
        /// Polls UpDownFile's status dictionaries, where a stored false means that transfer failed.
        /// It toggles the error icon on the template tab (index 2) and on the my-indicator tab
        /// (index 1). isSeriousError only records that some icon changed state, so RefreshError
        /// runs on a change rather than on every poll. Any exception is swallowed.
        /// </summary>
        private void Timer_Tick(object sender,EventArgs e)
        {
            try
            {
                // Positions 1 and 2 only name the user tabs when all three tabs exist. A two-item
                // strip is skipped entirely.
                if (_hTabIndex._itemList == null || _hTabIndex._itemList.Count != 3) return;
                #region 模板文件正常/异常
                bool isSeriousError = false;
                // Each flag starts at true (no failure) and keeps that value when its file type
                // has no entry in the dictionary yet.
                bool isTempateDownErrorIcon = true;
                bool isNew3BroadDownErrorIcon = true;
                bool isTempateUpErrorIcon = true;
                bool isNew3BroardUpErrorIcon = true;
                if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.Template)) isTempateDownErrorIcon = UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.Template];
                if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.New3BroadTemplate)) isNew3BroadDownErrorIcon = UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.New3BroadTemplate];
                if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.Template)) isTempateUpErrorIcon = UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.Template];
                if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.New3BroadTemplate)) isNew3BroardUpErrorIcon = UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.New3BroadTemplate];

                // One failed template transfer of either kind, standard or New3Board, upload or
                // download, turns the icon on; for example, only New3Board upload stored false
                // still shows it. The inner check flips the icon only if it was off, so repeated
                // polls with the same failure change nothing.
                if ((isTempateDownErrorIcon == false || isNew3BroadDownErrorIcon == false || isTempateUpErrorIcon == false || isNew3BroardUpErrorIcon == false))
                {
                    if (!_hTabIndex._itemList[2].IsShowErrorIcon)
                    {
                        _hTabIndex._itemList[2].IsShowErrorIcon = true;
                        isSeriousError = true;
                    }
                }
                else
                {
                    // Once every template entry is true or absent, a shown icon is cleared and the
                    // change is recorded.
                    if (_hTabIndex._itemList[2].IsShowErrorIcon )
                    {
                        isSeriousError = true;
                        _hTabIndex._itemList[2].IsShowErrorIcon = false;
                    }
                }
                #endregion
                #region 我的指标正常/异常
                // Same pattern for collected and custom indicators, driving the icon on tab index
                // 1.
                bool isCollectDownErrorIcon = true;
                bool isCustomDownErrorIcon = true;
                bool isCollectUpErrorIcon = true;
                bool isCustomUpErrorIcon = true;
                if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.CollectInd)) isCollectDownErrorIcon = UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.CollectInd];
                if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.CustomerInd)) isCustomDownErrorIcon = UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.CustomerInd];
                if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.CollectInd)) isCollectUpErrorIcon = UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.CollectInd];
                if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.CustomerInd)) isCustomUpErrorIcon = UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.CustomerInd];

                if ((isCollectDownErrorIcon == false || isCustomDownErrorIcon == false || isCollectUpErrorIcon == false || isCustomUpErrorIcon == false))
                {
                    if (!_hTabIndex._itemList[1].IsShowErrorIcon)
                    {
                        isSeriousError = true;
                        _hTabIndex._itemList[1].IsShowErrorIcon = true;
                    }
                }
                else
                {
                    if (_hTabIndex._itemList[1].IsShowErrorIcon )
                    {
                        isSeriousError = true;
                        _hTabIndex._itemList[1].IsShowErrorIcon = false;
                    }
                }
                #endregion
                // Redraw the error state only when at least one icon flipped during this tick.
                if (isSeriousError)
                    _hTabIndex.RefreshError();
            }
            catch { }
        }
        /// <summary>
        /// For a tab id, picks one retry prompt from the recorded failures and, if the user answers
        /// OK, starts the matching transfer. Ids other than the two user tabs do nothing. Download
        /// checks run after upload checks, so the download message wins when both failed; for
        /// example, custom upload false plus collect download false gives downmyMsg.
        /// </summary>
        private void _hTabIndex_ShowErrorInfo(string id)
        {
            string msg;
            switch (id)
            {
                case StrMyIndex:
                    msg = "";
                    // Only a key that is present with the value false counts as a failure. Absent
                    // keys leave msg unchanged.
                    if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.CollectInd) && !UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.CollectInd]) msg = uploadmyMsg;
                    if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.CustomerInd) && !UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.CustomerInd]) msg = uploadmyMsg;
                    if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.CollectInd) && !UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.CollectInd]) msg = downmyMsg;
                    if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.CustomerInd) && !UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.CustomerInd]) msg = downmyMsg;
                    // With no recorded failure there is nothing to ask, so no dialog is shown.
                    if (string.IsNullOrEmpty(msg)) return;
                    if (MessageHelper.MessageShow("提示", msg, ButtonControlExChart.ButtonType.OKANDCANCEL) == DialogResult.OK)
                    {
                        switch (msg)
                        {
                            case downmyMsg:
                                UpDownFile.Intance.DownMyIndicator();
                                break;
                            // A failed upload of either kind re-uploads both custom and collected
                            // indicators.
                            case uploadmyMsg:
                                UpDownFile.Intance.UpLoadCustomerInfoSync();
                                UpDownFile.Intance.UpLoadCollectInfoSync();
                                break;
                        }
                    }
                    break;
                case StrTemplateIndex:
                    string templateMsg = "";
                    if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.Template))
                    {
                        if (!UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.Template]) templateMsg = uploadTemplateMsg;
                    }
                    if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.New3BroadTemplate))
                    {
                        if (!UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.New3BroadTemplate]) templateMsg = uploadTemplateMsg;
                    }
                    if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.Template))
                    {
                        if (!UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.Template]) templateMsg = downTemplateMsg;
                    }
                    if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.New3BroadTemplate))
                    {
                        if (!UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.New3BroadTemplate]) templateMsg = downTemplateMsg;
                    }
                    if (string.IsNullOrEmpty(templateMsg)) return;
                    if (MessageHelper.MessageShow("提示", templateMsg, ButtonControlExChart.ButtonType.OKANDCANCEL) == DialogResult.OK)
                    {
                        // A download retry calls DownLoadTemplateSync(false) whichever template
                        // kind failed. An upload retry picks the New3Board or standard upload from
                        // browser_type, not from which entry failed.
                        if (templateMsg == downTemplateMsg)
                        {
                            UpDownFile.Intance.DownLoadTemplateSync(false);
                        }
                        else
                        {
                            if (browser_type == CalveTor.Global.BrowserType.New3Board)
                                UpDownFile.Intance.UpLoadNew3BroadSync();
                            else
                                UpDownFile.Intance.UpLoadTemplateSync();
                        }

                    }
                    break;
            }
        }
        /// <summary>
        /// 创建标签页面
        /// </summary>
        /// <param name="currentId">当前id</param>
        private void HTabIndexSelectChanged(string currentId)
        {
            // The tree is swapped before LayOut runs, so layout sees the new tree in Charts. A
            // layout exception is only logged, and the container is still invalidated.
            SwitchTabTree(currentId);
            try { LayOut(); }
            catch (Exception ex) { LogUtility.LogMessage(ex.Message); }
            InvalidateAll();
        }
        #endregion
        #region 初始化树
        /// <summary>
        /// Creates the main indicator tree, passing the category string for browser_type and a
        /// load-complete callback. It also creates the block tree and registers the main tree under
        /// StrMainIndex. This must run once, before the custom or template tree is built:
        /// Dictionary.Add throws ArgumentException on a repeated key, and those trees reuse the
        /// treeCharts list made here.
        /// </summary>
        private void InitTree()
        {
            string typeStr = FunctionHelper. GetIndicatorCategoryType(browser_type);
            _mainIndexTree = new BrowserIndexContainer(browser_type, typeStr, _mainIndexTree_DoLoadTreeComplete);

            _mainIndexTree.ParentControl = ParentControl;
            Charts.Add(_mainIndexTree);

            _mainBlockTree = new BrowserBlockContainer(browser_type);
            addMainBlockTreeNodesEvent = new AutoResetEvent(false);

            _mainBlockTree.ParentControl = ParentControl;
            // Only Combination, Index and FUND browsers fetch the portfolios service and listen to
            // its OnReceiveData.
            if (browser_type == CalveTor.Global.BrowserType.Combination|| browser_type == CalveTor.Global.BrowserType.Index|| browser_type==CalveTor.Global.BrowserType.FUND)
            {
                _IPortfoliosService = EmAppBase.ServiceHelper.GetService<EmAppBase.IPortfoliosService>();
                _IPortfoliosService.OnReceiveData += new EventHandler<PortfoliosEventArgs>(_IPortfoliosService_OnReceiveData);
            }
            _mainBlockTree.SearchCombinationNode();

            Charts.Add(_mainBlockTree);

            if (_dicTabTree == null) _dicTabTree = new Dictionary<string, ChartBase>();
            _dicTabTree.Add(StrMainIndex, _mainIndexTree);

            // One list is handed to every tree as its TreeChartFamily, including the custom and
            // template trees built later, so they all share the same family object.
            treeCharts =new  List<CalveTor.UI.Module.Analysis.Tree.CalveTorTreeChart> ();
            _mainIndexTree.TreeChart.TreeChartFamily = treeCharts;
            _mainBlockTree.TreeChart.TreeChartFamily = treeCharts;
        }
        #endregion
        #region  创建指标树
        /// <summary>
        /// 创建指标树
        /// </summary>
        private void InitCustomTree()
        {
            // The tree is built on the first selection of its tab; later calls return here and
            // reuse it.
            if (_customTree != null) return;

            // Constructed with 0 as the third argument, where InitTemplateTree passes 4. The three
            // trailing flags are false in both.
            _customTree = new BrowserCustomIndexContainer(browser_type,ParentControl, 0, false, false,false);
            _customTree.BShowRightLine = true;
            _customTree.TreeRightLineColor = PenManager.Pen_255_255_255;
            _customTree.ParentControl = ParentControl;
            _customTree.TreeChart.TreeChartFamily = treeCharts;
            // Registered under StrMyIndex before SwitchTabTree indexes _dicTabTree with that id,
            // which is why the switch builds the tree first.
            _dicTabTree.Add(StrMyIndex, _customTree);
            // Width leaves room for the splitter, e.g. 200 - 5 - 1 = 194. The tree sits one pixel
            // below the tab strip and is indexTreeHeight tall.
            int treeWidth = _widthTabLeft - split_width - 1;
            _customTree.ClientRectangle = new System.Drawing.Rectangle(base.Left, _hTabIndex.Bottom + 1, treeWidth, this.indexTreeHeight);
            if (_customTree != null)
            {
                _customTree.OnContainerNodeDoubleClick += new BrowserCustomIndexContainer.DOnContainerNodeDoubleClick(_customTree_OnContainerNodeDoubleClick);
                _customTree.OnCancelCollect += new BrowserCustomIndexContainer.DCancelCollect(_customTree_OnCancelCollect);
                _customTree.OnDeleteNodeEvent += new BrowserCustomIndexContainer.DOnDeleteNode(_customTree_OnDeleteNodeEvent);
                _customTree.OnEditCustomIndicatorEvent += new BrowserCustomIndexContainer.DOnEditCustomIndicator(_customTree_OnEditCustomIndicatorEvent);
                _customTree.DOnIndicatorInEvent += new BrowserCustomIndexContainer.DOnIndicatorIn(_customTree_DOnIndicatorInEvent);
                _customTree.DOnIndicatorOutEvent += new BrowserCustomIndexContainer.DOnIndicatorOut(_customTree_DOnIndicatorOutEvent);
            }
        }
        /// <summary>
        /// 设置tabvisible
        /// </summary>
        private void SwitchTabTree(string newTabTree)
        {
            // Hides the indicator search box and every index tree that exists, then shows only the
            // chosen tree, building it if needed. Afterwards the previous tree is taken out of
            // Charts and the new one added. Both ids must be keys of _dicTabTree for that swap; an
            // exception, such as KeyNotFoundException for an unknown id, is logged by the catch.
            try
            {
                if (searchIndicatorTextBox != null && searchIndicatorTextBox.Visible)
                    searchIndicatorTextBox.Visible = false;//切换指标树关闭搜索框
                _mainIndexTree.SetVisible(false);
                if (_customTree != null) _customTree.SetVisible(false);
                if (_templateTree != null) _templateTree.SetVisible(false);
                switch (newTabTree)
                {
                    case StrMainIndex:
                        _mainIndexTree.SetVisible(true);
                        _mainIndexTree.SetTreeChartsFocus(true);
                        break;
                    case StrMyIndex:
                        InitCustomTree();
                        _customTree.SetVisible(true);
                        // Each visit to this tab calls LoadData(true). The template-download
                        // handler reloads with false instead.
                        _customTree.LoadData(true);
                        break;
                    case StrTemplateIndex:
                        InitTemplateTree();
                        _templateTree.SetVisible(true);
                        _templateTree.LoadData(true);
                        break;
                }
                Charts.Remove(_dicTabTree[_currentTabTree]);
                _currentTabTree = newTabTree;
                Charts.Add(_dicTabTree[_currentTabTree]);
            }
            catch (Exception ex) { LogUtility.LogTableMessage("切换树：" + ex); }
        }

        /// <summary>
        /// Lazy construction like InitCustomTree, with its own delete, template in/out,
        /// system-template description and edit handlers. Double-click shares the custom tree's
        /// handler.
        /// </summary>
        private void InitTemplateTree()
        {
            if (_templateTree != null) return;
            _templateTree = new BrowserCustomIndexContainer(browser_type, ParentControl, 4, false, false,false);
            _templateTree.BShowRightLine = true;
            _templateTree.TreeRightLineColor = PenManager.Pen_255_255_255;
            _templateTree.ParentControl = ParentControl;
            _templateTree.TreeChart.TreeChartFamily = treeCharts;
            _dicTabTree.Add(StrTemplateIndex, _templateTree);
            // Same width rule as the custom tree: _widthTabLeft minus split_width minus one,
            // placed just under the tab strip.
            int treeWidth = _widthTabLeft - split_width - 1;
            _templateTree.ClientRectangle = new System.Drawing.Rectangle(base.Left, _hTabIndex.Bottom + 1, treeWidth, this.indexTreeHeight);
            if (_templateTree != null)
            {
                _templateTree.OnContainerNodeDoubleClick += new BrowserCustomIndexContainer.DOnContainerNodeDoubleClick(_customTree_OnContainerNodeDoubleClick);
                _templateTree.OnDeleteNodeEvent += new BrowserCustomIndexContainer.DOnDeleteNode(_templateTree_OnDeleteNodeEvent);
                _templateTree.DOnTemplateInEvent += new BrowserCustomIndexContainer.DOnTemplateIn(_templateTree_DOnTemplateInEvent);
                _templateTree.DOnTemplateOutEvent += new BrowserCustomIndexContainer.DOnTemplateOut(_templateTree_DOnTemplateOutEvent);
                _templateTree.SystemTempalteDes += new BrowserCustomIndexContainer.SystemTempalteDesHandler(_templateTree_SystemTempalteDes);
                _templateTree.OnEditTemplateEvent += new BrowserCustomIndexContainer.DonEditTemplate(_templateTree_OnEditTemplateEvent);

            }
        }
        #endregion
        #region 树事件
        /// <summary>
        /// 订阅树事件
        /// </summary>
        private void SubscribeTreeEvent()
        {
            // Attaches handlers only to trees that exist. The block list request is sent last, so
            // BlockComplete and the other block-tree handlers are attached before the request goes
            // out.
            if (_mainIndexTree != null)
            {
                _mainIndexTree.OnCollect += new BrowserIndexContainer.DCollect(_mainIndexTree_OnCollect);
                _mainIndexTree.OnContainerNodeDoubleClick += new BrowserIndexContainer.DOnContainerNodeDoubleClick(_mainIndexTree_OnContainerNodeDoubleClick);
                _mainIndexTree.OnShowIndicatorDesc += new BrowserIndexContainer.DShowIndicatorDesc(_mainIndexTree_OnShowIndicatorDesc);
                _mainIndexTree.OnAddIndicator += new BrowserIndexContainer.DAddIndicator(_mainIndexTree_OnAddIndicator);
                _mainIndexTree.TreeChart.GuideMouseDown += new CalveTor.UI.Module.Analysis.Tree.CalveTorTreeChart.GuideMouseDownHandler(_tableContainer_GuideMouseDown);
            }

            if (_mainBlockTree != null)
            {
                _mainBlockTree.OnContainerNodeDoubleClick += new BrowserBlockContainer.DOnContainerNodeDoubleClick(_blockContainer_OnContainerNodeDoubleClick);
                _mainBlockTree.TreeChart.GuideMouseDown += new CalveTor.UI.Module.Analysis.Tree.CalveTorTreeChart.GuideMouseDownHandler(_tableContainer_GuideMouseDown);
                _mainBlockTree.BlockComplete += new BrowserBlockContainer.BlockCompleteHandler(_mainBlockTree_BlockComplete);
                _mainBlockTree.TemplateRequestLeafComplate += new EventHandler(_mainBlockTree_TemplateRequestLeafComplate);
                _mainBlockTree.OnShowBlockDesc += new BrowserBlockContainer.DShowBlockDesc(_mainBlockTree_OnShowBlockDesc);
                #region 地方债务订阅
                // Check-state changes are handled only for LocalDebt, which matches the guard
                // inside the handler.
                if (browser_type == CalveTor.Global.BrowserType.LocalDebt)
                     _mainBlockTree.OnNodeCheckedChangedEvent += new BrowserBlockContainer.DoOnNodeCheckedChangedEvent(_mainBlockTree_OnNodeCheckedChangedEvent);
                #endregion
                _mainBlockTree.SendRequestBlockList();
            }
            // After a template download completes, CommonAnalysis_TemplateDownComplated reloads
            // whichever user tree is showing.
            CommonAnalysis.TemplateDownComplated+=new CommonAnalysis.TemplateDownComplatedHandler(CommonAnalysis_TemplateDownComplated);
        }

        /// <summary>
        /// Ignores other browser types and a null list. Any change marks the block tree's check
        /// state as changed, and only template nodes go on to LocalDebtTemplateExtra.
        /// </summary>
        void _mainBlockTree_OnNodeCheckedChangedEvent(List<CalveTor.UI.Module.Analysis.Tree.TreeNode> nodeList, bool isChecked, bool isTemplate)
        {
            if (browser_type != CalveTor.Global.BrowserType.LocalDebt || nodeList == null)
                return;

            isCheckedStatusBlockTreeChanged = true;

            if (isTemplate)
            {
                LogUtility.LogTableMessage("地方债务勾选事件");
                LocalDebtTemplateExtra();
            }
        }
        /// <summary>
        /// Reloads the user tree on display with LoadData(false). The main indicator tab has
        /// nothing to refresh.
        /// </summary>
        private void CommonAnalysis_TemplateDownComplated()
        {
            switch (_currentTabTree)
            {
                case StrMainIndex:
                    break;
                case StrMyIndex:
                    _customTree.LoadData(false);
                    break;
                case StrTemplateIndex:
                    _templateTree.LoadData(false);
                    break;
            }
        }

        /// <summary>
        /// A description dialog titled with the node text appears only when there is a node and its
        /// info text is non-empty.
        /// </summary>
        private void _mainBlockTree_OnShowBlockDesc(CalveTor.UI.Module.Analysis.Tree.TreeNode treeNode, string info)
        {
            if (treeNode == null)
                return;
            if (string.IsNullOrEmpty(info))
                return;
            MessageHelper.ShowDes(treeNode.Text, info, ParentControl);
        }

        /// <summary>
        /// With a guide overlay shown, completion is only recorded and the container repainted.
        /// Otherwise a LocalDebt browser sleeps 1 ms and then adds the default node to the main
        /// indicator tree.
        /// </summary>
        private void _mainBlockTree_BlockComplete()
        {
            if (isHasMengCeng)
            {
                isBlockLoadComp = true;
                InvalidateRegion(this);
            }
            else
            {
                #region 地方债务加载默认节点
                if (browser_type == CalveTor.Global.BrowserType.LocalDebt)
                {
                    System.Threading.Thread.Sleep(1);
                    _mainIndexTree.AddDefalutNode();
                }
                #endregion
            }
        }

        /// <summary>
        /// 取消订阅树事件
        /// </summary>
        private void UnSubscribeTreeEvent()
        {
            // Detaches handlers from each tree that exists, then disposes it and sets the field to
            // null. Removing with a freshly created delegate works because delegate removal
            // matches on target and method. TreeChart is null-checked before its GuideMouseDown
            // handler is removed.
            if (_mainIndexTree != null)
            {
                _mainIndexTree.OnCollect -= new BrowserIndexContainer.DCollect(_mainIndexTree_OnCollect);
                _mainIndexTree.OnContainerNodeDoubleClick -= new BrowserIndexContainer.DOnContainerNodeDoubleClick(_mainIndexTree_OnContainerNodeDoubleClick);
                _mainIndexTree.OnShowIndicatorDesc -= new BrowserIndexContainer.DShowIndicatorDesc(_mainIndexTree_OnShowIndicatorDesc);
                _mainIndexTree.OnAddIndicator -= new BrowserIndexContainer.DAddIndicator(_mainIndexTree_OnAddIndicator);
                if (_mainIndexTree.TreeChart != null) _mainIndexTree.TreeChart.GuideMouseDown -= new CalveTor.UI.Module.Analysis.Tree.CalveTorTreeChart.GuideMouseDownHandler(_tableContainer_GuideMouseDown);
                _mainIndexTree.Dispose();
                _mainIndexTree = null;
            }

            if (_customTree != null)
            {
                _customTree.OnContainerNodeDoubleClick -= new BrowserCustomIndexContainer.DOnContainerNodeDoubleClick(_customTree_OnContainerNodeDoubleClick);
                _customTree.OnCancelCollect -= new BrowserCustomIndexContainer.DCancelCollect(_customTree_OnCancelCollect);
                _customTree.OnDeleteNodeEvent -= new BrowserCustomIndexContainer.DOnDeleteNode(_customTree_OnDeleteNodeEvent);
                _customTree.DOnIndicatorInEvent -= new BrowserCustomIndexContainer.DOnIndicatorIn(_customTree_DOnIndicatorInEvent);
                _customTree.DOnIndicatorOutEvent -= new BrowserCustomIndexContainer.DOnIndicatorOut(_customTree_DOnIndicatorOutEvent);
                _customTree.Dispose();
                _customTree = null;
            }
            if (_templateTree != null)
            {
                _templateTree.OnContainerNodeDoubleClick -= new BrowserCustomIndexContainer.DOnContainerNodeDoubleClick(_customTree_OnContainerNodeDoubleClick);
                _templateTree.OnDeleteNodeEvent -= new BrowserCustomIndexContainer.DOnDeleteNode(_templateTree_OnDeleteNodeEvent);
                _templateTree.OnEditTemplateEvent -= new BrowserCustomIndexContainer.DonEditTemplate(_templateTree_OnEditTemplateEvent);
                _templateTree.DOnTemplateInEvent -= new BrowserCustomIndexContainer.DOnTemplateIn(_templateTree_DOnTemplateInEvent);
                _templateTree.DOnTemplateOutEvent -= new BrowserCustomIndexContainer.DOnTemplateOut(_templateTree_DOnTemplateOutEvent);
                _templateTree.Dispose();
                _templateTree = null;
            }
            if (_mainBlockTree != null)
            {
                _mainBlockTree.OnContainerNodeDoubleClick -= new BrowserBlockContainer.DOnContainerNodeDoubleClick(_blockContainer_OnContainerNodeDoubleClick);
                _mainBlockTree.BlockComplete -= new BrowserBlockContainer.BlockCompleteHandler(_mainBlockTree_BlockComplete);
                _mainBlockTree.TemplateRequestLeafComplate -= new EventHandler(_mainBlockTree_TemplateRequestLeafComplate);
                _mainBlockTree.OnShowBlockDesc -= new BrowserBlockContainer.DShowBlockDesc(_mainBlockTree_OnShowBlockDesc);
                if (_mainBlockTree.TreeChart != null) _mainBlockTree.TreeChart.GuideMouseDown -= new CalveTor.UI.Module.Analysis.Tree.CalveTorTreeChart.GuideMouseDownHandler(_tableContainer_GuideMouseDown);
                // Mirrors the LocalDebt-only subscription made in SubscribeTreeEvent.
                if (browser_type == CalveTor.Global.BrowserType.LocalDebt)
                    _mainBlockTree.OnNodeCheckedChangedEvent -= new BrowserBlockContainer.DoOnNodeCheckedChangedEvent(_mainBlockTree_OnNodeCheckedChangedEvent);
                _mainBlockTree.Dispose();
                _mainBlockTree = null;
            }
        }
        #endregion
        #endregion
    }
}
