/*
 * Handles portfolio push messages, refreshes trade dates on a timer, wires control events, and
 * lays out the left tree panel, the right table area and the bottom sheet row. A resize runs
 * OnSizeChanged, which sets scrollWidth and _widthTabLeft and calls LayOut; LayOut runs
 * TreeClientRectangle, then RightClientRectangle, which ends in SetSheetAndHScollBar. That order
 * matters because the right and bottom rectangles start at _vSplit.Right, which the tree layout
 * sets. IniTreadDateTime starts a ten-minute timer whose handler rolls the daily time windows over
 * with UpdateTime and then calls UpdateTradeDate, which may refresh every table's date under obj1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.UI.CommonChart;
using CalveTor.Global;
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.Data.DataCore;
using CalveTor.UI.Module.Analysis.Tree;
using System.Drawing;
using EmHost;
using PortfolioNodeType = EmHost.PortfolioNodeType;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Parameter;
using System.Threading;
using CalveTor.Data.DataCore.Parameter.DataService;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.UI.ChartModel;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.BlockSequenceBrowser;
using System.Linq;
using CalveTor.UI.Module.Analysis.TableNew;

namespace CalveTor.UI.Module.Analysis
{
    /// <summary>
    ///     行情界面
    /// </summary>
    public partial class StockBrowserContainer : ChartBase
    {
        #region 推送

        /// <summary>
        ///     推送板块消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _IPortfoliosService_OnReceiveData(object sender, PortfoliosEventArgs e)
        {
            // Two kinds of push are handled: list changes for portfolio list types 1 and 2, and
            // hold-stock changes that carry this container's own subscription id. Any other
            // message is ignored.
            if (e is PortfoliosListChangedEventArgs)
            {
                var protfoliosChangedEventArgs = (PortfoliosListChangedEventArgs)e;
                int protfolioListType = protfoliosChangedEventArgs.PortfoliosListType;
                if (protfolioListType == 1 || protfolioListType == 2)
                {
                    try
                    {
                        // Both values default to the managed group. The switch below may replace
                        // them, and typeStates is the string form of the group id, used as the
                        // tree parent id.
                        int groupId = EmHost.PublicInterfaceForModel.MyManageGroupId;
                        string typeStates = (EmHost.PublicInterfaceForModel.MyManageGroupId).ToString();
                        // Type 1 maps to the managed group and type 2 to the followed group. After
                        // the switch, protfolioListType holds a group id rather than the list
                        // type, and that id is what GetNodesByIdForCombina receives.
                        switch (protfolioListType)
                        {
                            case 1:
                                protfolioListType = EmHost.PublicInterfaceForModel.MyManageGroupId;
                                groupId = EmHost.PublicInterfaceForModel.MyManageGroupId;
                                typeStates = (EmHost.PublicInterfaceForModel.MyManageGroupId).ToString();
                                break;
                            case 2:
                                protfolioListType = EmHost.PublicInterfaceForModel.MyFollowGroupId;
                                groupId = EmHost.PublicInterfaceForModel.MyFollowGroupId;
                                typeStates = (EmHost.PublicInterfaceForModel.MyFollowGroupId).ToString();
                                break;
                            default:
                                break;
                        }
                        // The portfolio list is read fresh from the host on every push.
                        List<PortfolioEntry> protfolios = EmHost.PublicInterfaceForModel.GetProtfolioList();
                        var mycomInfo = DataCore.CreateInstance().SplitCombinaForBlock(protfolios, true);
                        var comList = DataCore.CreateInstance().GetNodesByIdForCombina(protfolioListType, protfolios);
                        // If the group has no nodes, the handler returns before touching the tree
                        // or the table.
                        if (comList == null || comList.Count == 0) return;
                        var comInfo = DataCore.CreateInstance().SplitCombina(comList);
                        // holdStocks leaves out the group's own root entry, whose Id equals
                        // typeStates.
                        var holdStocks = comInfo.FindAll(t => t.Id != typeStates);
                        if (browser_type == BrowserType.Combination)
                        {
                            // Ids of the root's current children, and the children of those
                            // children (bknodes), are gathered before UpDateRootChildNode replaces
                            // the root's children. The table update then uses that earlier
                            // snapshot.
                            var BlockTreeNodeNode = _mainBlockTree.GetNodesByParentId(typeStates);
                            var bknodes = new List<CalveTor.UI.Module.Analysis.Tree.TreeNode>();
                            var idStringList = new List<string>();
                            foreach (var item in BlockTreeNodeNode)
                            {
                                idStringList.Add(item.Id);
                                var it = _mainBlockTree.GetNodesByParentId(item.Id);
                                if (it != null && it.Count > 0) bknodes.AddRange(it);
                            }
                            _mainBlockTree.UpDateRootChildNode(typeStates, holdStocks);
                            if (_tableContainer != null)
                            {
                                // Rows are limited to entries whose parent is one of the root's
                                // descendants that existed before the update.
                                holdStocks = comInfo.FindAll(t => idStringList.Contains(t.ParentId));
                                _tableContainer.UpdateRow(holdStocks, bknodes);
                            }
                        }
                        else if (browser_type == BrowserType.SYSTEM || browser_type == BrowserType.FUND)
                        {
                            if (_mainBlockTree == null) return;
                            comInfo.ForEach(t =>
                            {
                                if (t.ParentId == "0") t.ParentId = "-1000E" + t.ParentId;
                                t.IsCombina = true;
                            });
                            _mainBlockTree.UpDateRootChildNode(typeStates, comInfo);
                            var result = _mainBlockTree.GetNodesByParentId(typeStates);
                            _tableContainer.DelPortRow(holdStocks, result);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from list-change handling are logged with their stack trace
                        // and not rethrown, so they do not leave this event handler.
                        LogUtility.LogTableMessage("长连接推送板块：" + ex.Message + ex.StackTrace);
                    }
                }
            }
            else if (e.MsgId == _HoldStockSubscribeMsgId && e is PortfoliosHoldStockChangedEventArgs)
            {
                try
                {
                    var eventArgs = (PortfoliosHoldStockChangedEventArgs)e;
                    // Pushes for the all-share group are ignored.
                    if (eventArgs.PortfoliosId == EmHost.PublicInterfaceForModel.AllShareGroupId) return;
                    PortfolioEntry by = EmHost.PublicInterfaceForModel.GetProtfolioList().Find(t => t.id == eventArgs.PortfoliosId);
                    string nodeType = by.nodeType.ToString();
                    // The node type is passed on as a string. Portfolios and Account get fixed
                    // literals, and every other value uses the enum's name.
                    if (by.nodeType == PortfolioNodeType.Portfolios)
                    {
                        nodeType = "Portfolios";
                    }
                    else if (by.nodeType == PortfolioNodeType.Account)
                    {
                        nodeType = "Account";
                    }
                    // Reloads the portfolio's elements for this chart and block string, then
                    // refreshes only that portfolio's table row, keyed by its id as a string.
                    DataCore.CreateInstance()._GetCombinaElement(eventArgs.PortfoliosId, nodeType, ChartID, BlockStr);
                    if (_tableContainer != null) _tableContainer.UpdatePortRow(eventArgs.PortfoliosId.ToString());
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("初始化长连接推送板块：" + ex.Message + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Builds today's two update windows, 07:00–09:00 and 15:10–19:00. It then starts a timer
        /// that fires every 1000*60*10 = 600000 ms. No SynchronizingObject is set on this
        /// System.Timers.Timer, so Elapsed runs on a thread-pool thread rather than the UI thread.
        /// </summary>
        private void IniTreadDateTime()
        {
            var now = DateTime.Now;
            fStartTime = new DateTime(now.Year, now.Month, now.Day, 7, 0, 0);
            fEndTime = new DateTime(now.Year, now.Month, now.Day, 9, 0, 0);

            timeStarTime = new DateTime(now.Year, now.Month, now.Day, 15, 10, 0);
            timeEnDateTime = new DateTime(now.Year, now.Month, now.Day, 19, 0, 0);
            tradeDateTimer = new System.Timers.Timer();
            //设置时间间隔
            tradeDateTimer.Interval = 1000 * 60 * 10;
            //设置触发事件
            tradeDateTimer.Elapsed += new System.Timers.ElapsedEventHandler(TradeDateTimer_Elapsed);
            //开始执行
            tradeDateTimer.Start();
        }

        private void UpdateTime()
        {
            // Only the day-of-month is compared. While it still matches fStartTime, the windows
            // and cache are left alone.
            if (fStartTime.Day == DateTime.Now.Day) return;
            var now = DateTime.Now;
            fStartTime = new DateTime(now.Year, now.Month, now.Day, 7, 0, 0);
            fEndTime = new DateTime(now.Year, now.Month, now.Day, 9, 0, 0);

            timeStarTime = new DateTime(now.Year, now.Month, now.Day, 15, 10, 0);
            timeEnDateTime = new DateTime(now.Year, now.Month, now.Day, 19, 0, 0);
            // Clearing the cached trade dates makes the currDate comparisons in UpdateTradeDate
            // fail, so the first update of a new day fetches again.
            if (DataServiceHelper.Instance.tradeDateDict != null && DataServiceHelper.Instance.tradeDateDict.Count > 0)
                DataServiceHelper.Instance.tradeDateDict.Clear();

        }


        /// <summary>
        ///     更新日期处理
        /// </summary>
        private void TradeDateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // UpdateTime runs first so that the window checks below use today's bounds.
            UpdateTime();
            // UpdateTradeDate reads TypeCodeList without a null check, so a null list stops here.
            if (ParameterManagerNew.Intance.TypeCodeList == null) return;
            // Work runs only inside the morning or afternoon window, and the bounds count as
            // inside. For example, 08:30 and exactly 09:00 proceed, 12:00 returns at the second
            // check, and 19:05 returns at the third.
            if (DateTime.Now < fStartTime) return;
            if (DateTime.Now > fEndTime && DateTime.Now < timeStarTime) return;
            if (DateTime.Now > timeEnDateTime) return;
            UpdateTradeDate();
        }

        private void UpdateTradeDate()
        {
            try
            {
                bool updateTradeDate = false;
                // A trade-date fetch is considered only when one of the type codes 260, 121 or 284
                // is in use.
                if (ParameterManagerNew.Intance.TypeCodeList.Contains("260") ||
                   ParameterManagerNew.Intance.TypeCodeList.Contains("121") ||
                   ParameterManagerNew.Intance.TypeCodeList.Contains("284"))
                {
                    // The date is formatted as yyyy-MM-dd and compared as a string with the values
                    // cached in tradeDateDict.
                    string currDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
                    switch (browser_type)
                    {
                        // Bond and future browsers each check their own cached key. If it already
                        // holds today's date, the whole method returns, so the 535 and 544 checks
                        // below are skipped too.
                        case BrowserType.BOND:
                            if (DataServiceHelper.Instance.tradeDateDict.ContainsKey(DataServiceHelper.NewTradeDateType.ZhaiQuan))
                            {
                                if (DataServiceHelper.Instance.tradeDateDict[DataServiceHelper.NewTradeDateType.ZhaiQuan] == currDate)
                                {
                                    return;
                                }
                            }
                            break;
                        case BrowserType.FUTURE:
                            if (DataServiceHelper.Instance.tradeDateDict.ContainsKey(DataServiceHelper.NewTradeDateType.QiHuo))
                            {
                                if (DataServiceHelper.Instance.tradeDateDict[DataServiceHelper.NewTradeDateType.QiHuo] == currDate)
                                {
                                    return;
                                }
                            }
                            break;
                        // Other browsers skip only when both the Other and GangGuMeiGu entries
                        // equal today. A missing key yields "", which never matches, so a fetch
                        // follows.
                        default:
                            string dateOther = DataServiceHelper.Instance.tradeDateDict.ContainsKey(DataServiceHelper.NewTradeDateType.Other)
                                ? DataServiceHelper.Instance.tradeDateDict[DataServiceHelper.NewTradeDateType.Other] : "";
                            string dateGG = DataServiceHelper.Instance.tradeDateDict.ContainsKey(DataServiceHelper.NewTradeDateType.GangGuMeiGu)
                                ? DataServiceHelper.Instance.tradeDateDict[DataServiceHelper.NewTradeDateType.GangGuMeiGu] : "";
                            if (dateOther == currDate && dateGG == currDate)
                            {
                                return;
                            }

                            break;
                    }
                    // GetNewTradeDate's result becomes one of the three flags that decide whether
                    // tables are refreshed.
                    updateTradeDate = DataServiceHelper.Instance.GetNewTradeDate();
                }

                // Codes 535 and 544 are checked on their own, whether or not the trade-date fetch
                // above ran.
                bool trading = false;
                if (ParameterManagerNew.Intance.TypeCodeList.Contains("535"))
                {
                    trading = DataServiceHelper.Instance.GetTradingDateBeforeClosingDate();
                }

                bool updateCommandStrWithoutBeforAfter = false;
                if (ParameterManagerNew.Intance.TypeCodeList.Contains("544"))
                {
                    updateCommandStrWithoutBeforAfter = DataServiceHelper.Instance.GetLatestTradeDateCommandStrNoBeforeAfter();
                }

                // If none of the three calls reports a change, no table is touched.
                if (!updateTradeDate && !updateCommandStrWithoutBeforAfter && !trading) return;
                // Tables are refreshed under obj1. Block and BLOCKSEQUENCE browsers skip the
                // refresh, and every other browser asks each table in _tableCollection to update
                // to the new date for its own ChartID.
                lock (obj1)
                {
                    switch (browser_type)
                    {
                        case BrowserType.Block:
                        case BrowserType.BLOCKSEQUENCE:
                            break;
                        default:
                            foreach (var table in _tableCollection.Values)
                            {
                                table.UpdateNewDate(table.ChartID);
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions whose message contains the given text are dropped without logging,
                // and all others are logged with their stack trace.
                if (e.Message.Contains("集合已修改"))
                {
                }
                else
                    LogUtility.LogTableMessage("数据中心：更新日期--" + e.Message + e.StackTrace);
            }
        }
        #endregion 推送

        #region 事件

        /// <summary>
        /// Each += adds a new subscription, so calling this more than once makes every handler run
        /// once per call.
        /// </summary>
        private void RegisterEventNew()
        {
            //右侧表格滚动条
            hScrollBar.PositionChanged += hScrollBar_PositionChanged;
            hScrollBar.VisibleChanged += hScrollBar_VisibleChanged;
            //上Tab
            _hTabIndex.SelectChanged += HTabIndexSelectChanged;
            _hTabIndex.ShowErrorInfo += _hTabIndex_ShowErrorInfo;
            //下Tab
            _hTabSheet.AddSheetUpdateHScrollBar += _hTabSheet_AddSheetUpdateHScrollBar;
            _hTabSheet.SelectChanged += _hTabSheet_SelectChanged;
            _hTabSheet.DeleteChanged += _hTabSheet_DeleteChanged;
            _hTabSheet.SheetMouseUp += _tableContainer_TableMouseDown;
            _hTabSheet.BeforeSlelectedChanged += _hTabSheet_BeforeSlelectedChanged;

            timer.Tick += Timer_Tick;

            historyCheckBoxChart.CheckBoxCheckedChanged += HistoryCheckBoxChart_CheckBoxCheckedChanged;


            _hbuttons.ButtonClick += HbuttonsBtnClick;
            _hbuttons.DropContextMenuSelectedItem += _hbuttons_DropContextMenuSelectedItem;

            //新的搜索字框
            searchIndicatorTextBox.TreeNodeFocusEvent += searchIndicatorManager_TreeNodeFocusEvent;
            // The object returned by DataCore.CreateInstance() keeps a delegate to this container
            // once this line runs.
            DataCore.CreateInstance().SearchIndicatorDataReceived += StockBrowserContainer_SearchIndicatorDataReceived;

            newSearchTextBoxControl.BlockTreeNodeFocus += newSearchTextBoxControl_BlockTreeNodeFocus;
            newSearchTextBoxControl.AddBlockEvent += securityCode_box_AddBlockEvent;

            // Tree events and outer events are subscribed in their own methods, after the controls
            // in this method.
            SubscribeTreeEvent();
            SubscribeOutterEvent();
            this.VisibleChanged += StockBrowserContainer_VisibleChanged;
        }
        #endregion 事件

        #region 更改布局

        /// <summary>
        ///     收放(滚动条、排序按钮、搜索框、证券搜索框)之间高度
        /// </summary>
        public static int SplitHeight
        {
            // A fixed 5, not scaled through DPIHelper like the other sizes here.
            get { return 5; }
        }

        /// <summary>
        ///     布局
        /// </summary>
        private void LayOut()
        {
            try
            {
                // FunctionHelper.ColumnCount only grows to Width/60 and never shrinks. For
                // example, width 1250 sets it to 20, and a later width of 600 (giving 10) leaves
                // it at 20.
                if (Width > 0)
                {
                    int count = Width / 60;
                    if (FunctionHelper.ColumnCount < count)
                        FunctionHelper.ColumnCount = count;

                }
                // Unless the horizontal splitter has been dragged, the index tree takes 55% of the
                // height below the tab bar. With Height 800 and _tabButton 30, 770*0.55 = 423.5,
                // which Convert.ToInt32 rounds to the even value 424.
                if (!isHsplitDrap)
                {
                    if (Height > 0) indexTreeHeight = Convert.ToInt32((Height - _tabButton) * 0.55);
                }
                // The tree must be laid out first, because RightClientRectangle positions
                // everything from _vSplit.Right.
                TreeClientRectangle();
                RightClientRectangle();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        ///     树型的布局
        /// </summary>
        private void TreeClientRectangle()
        {
            if (_hTabIndex == null) return;
            // o is true when the macro-shape sheet is maximised; together with isMax, it collapses
            // left-side controls to zero height.
            var strShape = _currentSheetId == "macroshape";
            var o = strShape && isShapeMax;
            // When nothing is maximised, the left panel defaults to DPI 280 and shrinks so that a
            // shown time-data chart keeps 750 px. With Width 1000 and Left 0, 1000-750 = 250 <
            // 280, so _widthTabLeft becomes 250. This step uses isMax from the previous layout,
            // because isMax is recomputed only on the next line.
            if (!isMax && !o)
            {
                if (_widthTabLeft < 0) _widthTabLeft = DPIHelper.Instance.GetDPIValue(280);
                if ((Width - 750) < (Left + _widthTabLeft) && Width > 0 && _tableContainer != null && _tableContainer.TimeDataChartShow)
                {
                    _widthTabLeft = Width - Left - 750;
                }
            }
            isMax = browser_type != BrowserType.BLOCKSEQUENCE && _tableContainer != null && ((_tableContainer.TimeDataChartIsMax || _tableContainer.StockIndicatorShapeIsMax || _tableContainer.BondsInChartIsMax) || _tableContainer.FundManagerChartIsMax);
            _hTabIndex.ClientRectangle = new Rectangle(Left, Top, _widthTabLeft, isMax | o ? 0 : _tabButton);//上部Tab 高度 
            if (_vSplit != null)
            {
                // The vertical splitter sits on the right edge of the left panel, split_width
                // wide, just below the top tab bar.
                _vSplit.ClientRectangle = new Rectangle(Left + _widthTabLeft - split_width, _hTabIndex.Bottom + 1, split_width, isMax | o ? 0 : Height);
            }
            // Tree controls span the left panel minus the splitter and one pixel.
            int width = _widthTabLeft - split_width - 1;
            if (_mainIndexTree == null) return;
            // On the main index tab, the tree is shortened by _heightSheet, which makes room for
            // search_box_chart placed directly below it with that height.
            int newHeight = _currentTabTree == StrMainIndex ? indexTreeHeight - _heightSheet : indexTreeHeight;
            if (isMax | o) newHeight = 0;
            _mainIndexTree.ClientRectangle = new Rectangle(Left, _hTabIndex.Bottom + 1, width, newHeight);//主指标树
            if (_customTree != null) _customTree.ClientRectangle = new Rectangle(Left, _hTabIndex.Bottom + 1, width, isMax | o ? 0 : indexTreeHeight);
            if (_templateTree != null) _templateTree.ClientRectangle = new Rectangle(Left, _hTabIndex.Bottom + 1, width, isMax | o ? 0 : indexTreeHeight);
            if (searchIndicatorTextBox != null)
            {
                searchIndicatorTextBox.Location = new Point(Left + 2, isMax | o ? 0 : _mainIndexTree.Bottom + 3);
                var beginWidth = DPIHelper.Instance.GetDPIValue(21);
                // The search text box is DPI 21 narrower than the tree, and its width becomes 0
                // when the tree is narrower than that.
                searchIndicatorTextBox.Width = width < beginWidth ? 0 : width - beginWidth;//搜索文本框
            }
            if (search_box_chart != null) search_box_chart.ClientRectangle = new Rectangle(Left, _mainIndexTree.Bottom + 1, width > 1 ? width - 1 : 0, _currentTabTree == StrMainIndex && !isMax && !o ? _heightSheet : 0);//指标搜索配置框
            if (_hSplit == null) return;
            // The horizontal splitter lies 2 px below the index-tree area and is 5 px high.
            _hSplit.ClientRectangle = new Rectangle(Left, _hTabIndex.Bottom + 1 + indexTreeHeight + 2, width, isMax | o ? 0 : 5);//左右高度调节杆
            if (_cbAddCurrentPage == null) return;
            // Combination and Block browsers hide the current-page filter box by giving it zero
            // width and height; LocalDebt and maximised states give it zero height.
            var isCom = browser_type == BrowserType.Combination | browser_type == BrowserType.Block;
            _cbAddCurrentPage.ClientRectangle = new Rectangle(Left, _hSplit.Bottom + 1, isCom ? 0 : width,
                isCom || isMax | o || browser_type == BrowserType.LocalDebt ? 0 : DPIHelper.Instance.GetDPIValue(16));//显示当前页面筛选指标
            // checkBox copies the filter box's size and stacks below it, and the fund box, for
            // FUND only, stacks below checkBox.
            checkBox.ClientRectangle = new Rectangle(Left, _cbAddCurrentPage.Bottom, _cbAddCurrentPage.Width, _cbAddCurrentPage.Height);//显示当前页面筛选指标
            if (browser_type == BrowserType.FUND) fundMainBoxChart.ClientRectangle = new Rectangle(Left, checkBox.Bottom, _cbAddCurrentPage.Width, _cbAddCurrentPage.Height);//显示当前页面筛选指标
            if (_mainBlockTree != null)
            {
                // maxCount becomes the block tree's height: the space from its top
                // (checkBox.Bottom, or fundMainBoxChart.Bottom for FUND) down to Bottom -
                // _heightSheet - 2. For example, Bottom 800, _heightSheet 24 and checkBox.Bottom
                // 500 give 274. Block subtracts a further DPI 26 for the history check box.
                int maxCount = Bottom - _heightSheet - 2;//主板块树顶部高度
                int maxBottom = checkBox.Bottom + 1;//主板块树底部高度
                if (browser_type == BrowserType.FUND)
                {
                    maxCount -= fundMainBoxChart.Bottom;
                    maxBottom = fundMainBoxChart.Bottom + 1;
                }
                else
                    maxCount -= checkBox.Bottom;
                if (browser_type == BrowserType.Block)
                    maxCount -= DPIHelper.Instance.GetDPIValue(26);
                _mainBlockTree.ClientRectangle = new Rectangle(Left, maxBottom, width, isMax | o ? 0 : maxCount);//主板块树
            }
            // The security search dropdown is DPI 52 wide, capped at the space left of _vSplit. It
            // is zero for Combination, Block or maximised layouts.
            int leftwidth = 0;
            if (isCom || isMax | o) leftwidth = 0;
            else
            {
                leftwidth = DPIHelper.Instance.GetDPIValue(52);
                if (_vSplit.Left - Left < leftwidth) leftwidth = _vSplit.Left - Left;
            }
            comBlockSearch.ClientRectangle = new Rectangle(Left - 1, _mainBlockTree.Bottom, browser_type == BrowserType.LocalDebt ? 0 : leftwidth, _heightSheet + 2); //证券搜索下拉框
            if (securityCode_box_chart != null) securityCode_box_chart.ClientRectangle = new Rectangle(comBlockSearch.Right, _mainBlockTree.Bottom + 1, width - comBlockSearch.Width, isMax | o ? 0 : _heightSheet);//证券搜索框
            // The new search box starts 3 px right of the dropdown and is DPI 85 narrower than the
            // tree.
            newSearchTextBoxControl.Location = new Point(comBlockSearch.Right + 3, _mainBlockTree.Bottom + DPIHelper.Instance.GetDPIValue(5));
            newSearchTextBoxControl.Size = new Size(width - DPIHelper.Instance.GetDPIValue(85), isMax | o ? 0 : _heightSheet);
            // The history-data check box takes height only for the Block browser when nothing is
            // maximised.
            historyCheckBoxChart.ClientRectangle = new Rectangle(Left, securityCode_box_chart.Bottom + 1, width, browser_type != BrowserType.Block || isMax | o ? 0 : DPIHelper.Instance.GetDPIValue(24));//历史数据选项
        }

        /// <summary>
        ///     表格(右侧)的布局
        /// </summary>
        private void RightClientRectangle()
        {
            // The right side has three layouts: block sequence, local debt with data or
            // macro-shape sheets, and the general table. Content height is Height - _heightSheet -
            // _tabButton - 2, leaving room for the button row above and the sheet row below. For
            // example, 800 - 24 - 30 - 2 = 744.
            switch (browser_type)
            {
                // In the block-sequence layout, the buttons never collapse for a maximised state.
                case BrowserType.BLOCKSEQUENCE:
                    if (_hbuttons != null)
                    {
                        _hbuttons.ClientRectangle = new Rectangle(_vSplit.Right, Top, Width - _vSplit.Right + 1, _tabButton);//排序按钮
                    }
                    if (_blockSequenceBrowser != null)
                    {
                        _blockSequenceBrowser.ClientRectangle = new Rectangle(_vSplit.Right + 1, _hbuttons.Bottom + 1,
                        Width - _vSplit.Right, Height - _heightSheet - _tabButton - 2);//板块序列显示
                    }
                    break;
                case BrowserType.LocalDebt:
                    var strShape = _currentSheetId == "macroshape";
                    var o = strShape && isShapeMax;
                    if (_hbuttons != null)
                    {
                        _hbuttons.ClientRectangle = new Rectangle(_vSplit.Right + 1, Top, Right - _vSplit.Right, isMax | o ? 0 : _tabButton);//排序按钮
                    }
                    // The "data" sheet shows the table and collapses the macro chart. "macroshape"
                    // collapses the table and shows the chart, covering the whole control when
                    // isShapeMax is set. Any other sheet id sizes only the buttons.
                    switch(_currentSheetId)
                    {
                        case "data":
                            if (macroChart != null) macroChart.ClientRectangle = new Rectangle(_hbuttons.Left, _hbuttons.Bottom + 1, _hbuttons.Width, 0);
                            // ParentRect receives the container's full rectangle before the table
                            // gets its own.
                            _tableContainer.ParentRect = ClientRectangle;
                            _tableContainer.ClientRectangle = isMax ? new Rectangle(Left, Top, Width, Height) : new Rectangle(_hbuttons.Left, _hbuttons.Bottom + 1, _hbuttons.Width, Height - _heightSheet - _tabButton - 2);//宏观经济
                            break;
                        case "macroshape":
                            _tableContainer.ClientRectangle = new Rectangle(_hbuttons.Left, _hbuttons.Bottom + 1, _hbuttons.Width, 0);
                            if (isShapeMax)
                            {
                                GetMacroChart().ClientRectangle = new Rectangle(Left, Top, Width, Height);
                            }
                            else
                            {
                                GetMacroChart().ClientRectangle = new Rectangle(_hbuttons.Left, _hbuttons.Bottom + 1, _hbuttons.Width, Height - _heightSheet - _tabButton - 2);//宏观经济
                            }
                            break;
                    }
                    break;
                default:
                    if (_hbuttons != null)
                    {
                        _hbuttons.ClientRectangle = new Rectangle(_vSplit.Right + 1,Top, Right - _vSplit.Right, isMax ? 0 : _tabButton);//排序按钮
                    }
                    if (_tableContainer != null)
                    {
                        _tableContainer.ParentRect = ClientRectangle;
                        // When maximised, the table covers the whole control; otherwise it fills
                        // the space under the sort buttons.
                        if (isMax)
                        {
                            _tableContainer.ClientRectangle = new Rectangle(Left, Top, Width, Height);
                        }
                        else
                        {
                            _tableContainer.ClientRectangle = new Rectangle(_hbuttons.Left, _hbuttons.Bottom + 1, _hbuttons.Width, Height - _heightSheet - _tabButton - 2);
                        }
                    }
                    break;
            }
            // Every layout branch ends by placing the bottom sheet row and the scroll bar.
            SetSheetAndHScollBar();
        }
        #endregion 更改布局

        #region 下面顶部Tab

        #region 更改布局

        private void SetSheetAndHScollBar(bool isRightColWidth = false)
        {
            try
            {
                var strShape = _currentSheetId == "macroshape";
                var o = strShape && isShapeMax;
                int left = Left;
                int tempWidth = 0;
                // The listed browser types reserve DPI 88 for lblInfo and draw a grey left line on
                // panel_chart. All others give lblInfo zero width and remove the line.
                if (browser_type == BrowserType.STKINDI ||
                    browser_type == BrowserType.INDEX ||
                    browser_type == BrowserType.BOND ||
                    browser_type == BrowserType.FUND ||
                    browser_type == BrowserType.BankFinancial ||
                    browser_type == BrowserType.BrokerageFinancial ||
                    browser_type == BrowserType.InsuranceFinancial ||
                    browser_type == BrowserType.REITS ||
                    browser_type == BrowserType.SunshinePrivate ||
                    browser_type == BrowserType.TrustFinancial||browser_type == BrowserType.Pensions)
                {
                    tempWidth = DPIHelper.Instance.GetDPIValue(88);
                    panel_chart.LeftLinePen = PenManager.Pen_153_153_153;
                   

                }
                else
                {
                    panel_chart.LeftLinePen = null;
                }
                if (_vSplit != null)
                {
                    if (_hTabSheet != null)
                    {
                        // For Issuer, the sheet tabs do not leave room for scrollWidth and
                        // collapse only on isMax. The other types subtract scrollWidth and also
                        // collapse when the macro shape is maximised. For example, Width 1200,
                        // _vSplit.Right 281, scrollWidth 353 and tempWidth 88 give tabs 478 wide.
                        if (browser_type == BrowserType.Issuer)
                        {
                            _hTabSheet.ClientRectangle = new Rectangle(_vSplit.Right + 1, Bottom - _heightSheet + 1, Width - _vSplit.Right - tempWidth,
                                isMax ? 0 : _heightSheet);
                        }
                        else
                        {
                            _hTabSheet.ClientRectangle = new Rectangle(_vSplit.Right + 1, Bottom - _heightSheet + 1, Width - _vSplit.Right - scrollWidth - tempWidth,
                        isMax | o ? 0 : _heightSheet);
                        }
                        // Visible tab indexes are recomputed after each resize, and lblInfo starts
                        // just right of the tabs.
                        _hTabSheet.UpdateSetVisibleIndex();
                        left = _hTabSheet.Right + 1;
                    }
                   

                }

                lblInfo.ClientRectangle = new Rectangle(left, _hTabSheet.Top, tempWidth, _heightSheet);
                // panel_chart and hScrollBar share the same rectangle, scrollWidth wide, directly
                // after lblInfo.
                if (panel_chart != null)
                    panel_chart.ClientRectangle = new Rectangle(lblInfo.Right, Bottom - _heightSheet + 1, scrollWidth, isMax | o ? 0 : _heightSheet);
                if (hScrollBar == null) return;
                hScrollBar.ClientRectangle = new Rectangle(lblInfo.Right, Bottom - _heightSheet + 1, scrollWidth, isMax | o ? 0 : _heightSheet);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        #endregion 更改布局

        #endregion 下面顶部Tab

        #region 收放

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            try
            {
                // Only widths strictly between 609 and 829 choose the narrow 133 px scroll area
                // and set the left panel to Width - 609, so 700 gives 91. Widths above 829 use
                // 353, and widths of 609 or less, or exactly 829, keep the previous values.
                if (Width > 0)
                {
                    if (Width <= 829 && Width > 0)
                    {
                        if (Width < 829 && Width > 609)
                        {
                            scrollWidth = 133;
                            _widthTabLeft = Width - 609;
                        }
                        else if (Width > 829)
                        {
                            scrollWidth = 353;
                            _widthTabLeft = Width - 829;
                        }
                    }
                    else
                    {
                        scrollWidth = 353;
                    }


                }
                LayOut();
                // A pending filter request is served once, after layout; the flag is cleared
                // before the call.
                if (isOpenFilter)
                {
                    isOpenFilter = false;
                    HbuttonsBtnClick("DataFilter");
                }
                // isLayoutOver is set, and tree nodes are fixed, only once both dimensions are
                // positive.
                if (Width > 0 && Height > 0)
                {
                    isLayoutOver = true;
                    FixTreeNode();
                }
            }
            catch (Exception exception)
            {
                LogUtility.LogMessage(exception.Message);
            }
            // InvalidateAll sits outside the try, so the control repaints even when layout throws.
            InvalidateAll();
        }

        /// <summary>
        /// 供其他界面操作：打开筛选
        /// </summary>
        public void OpenFilterForOther()
        {
            HbuttonsBtnClick("DataFilter");
        }

        #endregion 收放

        #region 取消订阅

        /// <summary>
        ///     取消订阅板块中持仓个股
        /// </summary>
        private void CancelSubscribePorfoliosHoldStock()
        {
            // An id of 0 means there is no subscription. Resetting it after cancelling makes a
            // second call do nothing.
            if (_HoldStockSubscribeMsgId > 0)
            {
                _IPortfoliosService.CancelSubscribePortfoliosHoldStock(_HoldStockSubscribeMsgId);
                _HoldStockSubscribeMsgId = 0;
            }
        }

        #endregion 取消订阅

        #region 其他

        private void _vSplit_DoubleClick()
        {
            // A left width of 5 means the panel is collapsed. Double-clicking saves the current
            // width and collapses to 5, or restores the saved width, falling back to 280 when none
            // is saved. For example, 300 collapses to 5 and later returns to 300. The caption is
            // drawn only while the panel is expanded.
            if (_widthTabLeft == 5)
            {
                if (_widthTabLeftTemp == 0) _widthTabLeftTemp = 280;
                _widthTabLeft = _widthTabLeftTemp;
                defaultItem.IsDrawCaption = true;
            }
            else
            {
                _widthTabLeftTemp = _widthTabLeft;
                _widthTabLeft = 5;
                defaultItem.IsDrawCaption = false;
            }
            LayOut();
            InvalidateAll();
        }
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // The scroll bar state is cancelled for the click location before the base handler
            // runs.
            CancelHsCrollBar(e.Location);
            base.OnMouseDown(sender, e);
        }
        #endregion 其他
    }
}
