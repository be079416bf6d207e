/*
 * Hosts a tabbed filter panel above a thin horizontal splitter and relays calls and events between
 * the table view and the panels inside the tabs. The constructor builds a 'filter' tab holding a
 * FilterUIChart and a 'RankingCondition' tab holding a RankingCondition. For stock browsing with a
 * visible tab header it also adds a 'BackTestAnalysis' tab, whose panel is built only when that
 * tab is first selected. Public calls such as AddRow, SetSource and UpdateParam go to both panels,
 * each told whether it is the current tab, and events from the panels are re-raised through this
 * class's own events. Changing tabs decides whether the splitter shows, and SetClientRect lays out
 * the tab area and splitter again whenever the size or that flag changes.
 */
#region using

using System;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using System.Drawing;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.Analysis;
using EmCore.Utils;
using Newtonsoft.Json.Linq;
using TabPage = CalveTor.UI.Controls.TabPage;

#endregion

namespace CalveTor.UI.Module.BackAnalysis
{
    public class BackAnalysisContainer : ChartBase
    {
        #region 委托

        /// <summary>
        /// 指标排名分栏添加Ra或Rd栏位事件
        /// </summary>
        /// <param name="raRdList"></param>
        /// <param name="nullTypeDict"></param>
        public delegate void AddRaOrRdColumnHandler(List<RaRdExpress> raRdList, Dictionary<string, NullValueType> nullTypeDict);

        /// <summary>
        /// 筛选条件指标对比关系
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="indicatorId"></param>
        /// <returns></returns>
        public delegate Dictionary<string, string> FilterIndicatorCompareHandler(DataType dataType, int indicatorId, bool isMapChart = false);

        /// <summary>
        /// Filter筛选条件表格界面删除行时事件
        /// </summary>
        /// <param name="colNumber"></param>
        public delegate void FilterDeleteRowHandler(int colNumber);

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void FilterExcuteHandler(object sender, EventArgs e);

        /// <summary>
        /// 表达式条件框高度改变
        /// </summary>
        /// <param name="changedHeight"></param>
        public delegate void FilterExpressHeightChangeHandler(int changedHeight);
        /// <summary>
        /// 表达式条件框高度改变
        /// </summary>
        /// <param name="changedHeight"></param>
        public event FilterExpressHeightChangeHandler FilterExpressHeightChange;

        /// <summary>
        /// 筛选条件指标对比关系
        /// </summary>
        public event FilterIndicatorCompareHandler FilterIndicatorCompare;

        /// <summary>
        /// 筛选条件界面删除行时事件
        /// </summary>
        public event FilterDeleteRowHandler FilterDeleteRow;

        /// <summary>
        /// 点击「执行」
        /// </summary>
        public event FilterExcuteHandler FilterExcute;

        /// <summary>
        /// 是否全屏状态改变时事件
        /// </summary>
        public event IsFillScreenChangedHandler IsFillScreenChanged;

        /// <summary>
        /// The flag passed is the inverse of IsShowSplit: true means the splitter is hidden and the
        /// tab area takes the full height.
        /// </summary>
        public delegate void IsFillScreenChangedHandler(bool isFill);
        public delegate void TabPageSelectedChangedHandler(string id);
        /// <summary>
        /// 选项卡切换时触发
        /// </summary>
        public event TabPageSelectedChangedHandler TabPageSelectedChanged;

        public delegate void MouseDownHandler();
        public event MouseDownHandler BackAnalysisMouseDown;

        /// <summary>
        /// Answered to the BackTestAnalysis panel through BackTestAnalysis_GetFilter, which returns
        /// an empty dictionary when nobody subscribes.
        /// </summary>
        public delegate Dictionary<string, StockFilter> GetFilterHandler();
        public event GetFilterHandler GetFilter;
        #endregion

        #region 声明变量


        /// <summary>
        /// The Ids of its pages ('filter', 'RankingCondition', 'BackTestAnalysis') decide every
        /// tab-dependent branch in this class.
        /// </summary>
        TabPageChart tabPageChart;

        FilterUIChart filterUiChart;
        RankingCondition condition;
        BackTestAnalysis backTestAnalysis;
        /// <summary>
        /// Splitter height in pixels when shown; SetClientRect keeps 3 more pixels of gap, so a
        /// visible splitter costs the tab area 8 pixels.
        /// </summary>
        private const int splitHeight = 5;
        /// <summary>
        /// Built only the first time a tab with Id 'FilterCommunity' is selected and null until
        /// then, so each use checks for null first.
        /// </summary>
        FilterCommunity filterCommunity;

        #endregion

        #region 变量属性


        /// <summary>
        /// 浏览器的模式：商品、沪港通
        /// </summary>
        private BrowserType browserMode = BrowserType.STOCK;

        /// <summary>
        /// Passes straight through to the filter panel's helper; this class keeps no helper of its
        /// own.
        /// </summary>
        public StockFilterHelper FilterHelper
        {
            get
            {
                return filterUiChart.stockFilterHelper;
            }
            set
            {
                filterUiChart.stockFilterHelper = value;
            }
        }


        /// <summary>
        /// 更改筛选表达式高度
        /// </summary>
        public int ExpandHeight
        {
            get
            {
                return filterUiChart.ExpandHeight;
            }
        }

        /// <summary>
        /// Set once filterCommunity has been built, so later selections of that tab reuse the same
        /// panel.
        /// </summary>
        private bool isCreateFilterCommunity;

        /// <summary>
        /// 表达式框中的内容
        /// </summary>
        public string ExpressContext
        {
            get
            {
                return filterUiChart.ExpressContext;
            }
        }

        private HSplit hs_split = null;

        /// <summary>
        /// Read by callers to tell whether a splitter drag is under way before they call ModifySize
        /// or CancelModifySize.
        /// </summary>
        public bool IsSplitMouseDown
        {
            get
            {
                return hs_split.IsMouseDown;
            }
        }

        /// <summary>
        /// Set once the BackTestAnalysis panel exists and never cleared, so the urlPramter it was
        /// built with stays fixed afterwards.
        /// </summary>
        private bool isCreate = false;

        private bool isShowSplit = false;

        /// <summary>
        /// Parameter text handed to the BackTestAnalysis constructor; FixBackAnalysis fills it, and
        /// it counts only if set before the panel is first built.
        /// </summary>
        private string urlPramter = "";

        public bool IsShowSplit
        {
            get
            {
                return isShowSplit;
            }
            set
            {
                // Leaving early on an unchanged value stops repeated tab switches from laying out
                // again and raising IsFillScreenChanged again.
                if (isShowSplit == value)
                    return;
                isShowSplit = value;
                SetClientRect();
                // Subscribers get the full-screen state, which is the opposite of the new split
                // flag.
                if (IsFillScreenChanged != null)
                    IsFillScreenChanged(!isShowSplit);
            }
        }

        #endregion

        #region 构造函数

        public BackAnalysisContainer(Control pControl, uint parentChartId, BrowserType browserType, Analysis.BrowserTableContainer browserTableContainer)
        {
            ParentControl = pControl;
            // The field is set directly rather than through IsShowSplit, so no layout runs and no
            // event fires before the child charts exist.
            isShowSplit = true;
            browserMode = browserType;

            tabPageChart = new TabPageChart(pControl);
            tabPageChart.Header_NormalBrush = BrushManager.Brush_215_215_215;
            tabPageChart.Header_SelectedBrush = BrushManager.Brush_240_240_240;
            tabPageChart.HeaderPadding = 0;
            tabPageChart.IsDrawLeftLine = false;
            // Each tab header is 150 by 24 logical pixels, scaled for the screen DPI.
            tabPageChart.ItemSize = new Size(DPIHelper.Instance.GetDPIValue(150), DPIHelper.Instance.GetDPIValue(24));
            tabPageChart.IsDrawBottomLineForCurrentTabPage = true;
            // The tab strip is added to Charts before the splitter; SetClientRect then places the
            // splitter 2 pixels below the strip's bottom edge.
            Charts.Add(tabPageChart);

            hs_split = new HSplit();
            hs_split.BottomLine = true;
            hs_split.TopLine = false;
            hs_split.ParentControl = ParentControl;
            Charts.Add(hs_split);

            // Room for four tabs, though at most three are added here.
            List<CalveTor.UI.Controls.TabPage> tabList = new ChartList<TabPage>(4);
            TabPage tab = CreateTabPage("筛选条件", "filter");

            filterUiChart = new FilterUIChart(ParentControl, parentChartId, browserMode);
            filterUiChart.Browser_Container = browserTableContainer;
            filterUiChart.IsShowSplit = false;
            tab.TabPageControl.AddChart(filterUiChart, tab.TabPageControl.ClientRectangle);
            tabList.Add(tab);


            // 指标排名
            tab = CreateTabPage("指标排名", "RankingCondition");
            condition = new RankingCondition(ParentControl, parentChartId);
            // The ranking panel's height-change, delete and mouse-down events share the filter
            // panel's forwarders, so subscribers cannot tell which panel raised them; its execute
            // event goes to Condition_ExcuteEvent instead.
            condition.ExpressHeightChange += new RankingCondition.ExpressHeightChangeHandler(FilterUiChart_ExpressHeightChange);
            condition.Delete += new RankingCondition.DeleteHandler(FilterUiChart_DeleteRowEvent);
            condition.ExcuteEvent += new RankingCondition.ExcuteHandler(Condition_ExcuteEvent);
            condition.RankingMouseDown += new RankingCondition.MouseDownHandler(FilterUiChart_FilterMouseDown);
            var clientRect = tab.TabPageControl.ClientRectangle;
            tab.TabPageControl.AddChart(condition, clientRect);
            tabList.Add(tab);



            //主界面和新闻界面不需要做此项显示
            if (browserType == BrowserType.STOCK && tabPageChart.IsShowHeader)
            {
                // The tab is added empty; TabPageChart_TabPageSelectedChanged attaches the
                // BackTestAnalysis panel on first selection.
                tab = CreateTabPage("回测分析", "BackTestAnalysis"); ;

                tabList.Add(tab);

            }

            // The selection handler is attached only after the first tab is made current, so that
            // initial choice does not run TabPageChart_TabPageSelectedChanged.
            tabPageChart.BatchAddTabPage(tabList);
            tabPageChart.CurrentTabPage = tabPageChart.TabPages[0];
            tabPageChart.TabPageSelectedChanged += new TabPageChart.TabPageSelectedChangedHandler(TabPageChart_TabPageSelectedChanged);

            filterUiChart.ExcuteEvent += new EventHandler(FilterUiChart_ExcuteEvent);
            filterUiChart.DeleteRowEvent += new FilterUIChart.DeleteRowHandler(FilterUiChart_DeleteRowEvent);
            filterUiChart.ExpressHeightChange += new FilterUIChart.ExpressHeightChangeHandler(FilterUiChart_ExpressHeightChange);
            filterUiChart.FilterMouseDown += new FilterUIChart.MouseDownHandler(FilterUiChart_FilterMouseDown);


        }

        #endregion

        #region 方法
        /// <summary>
        /// 创建TabPage
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private CalveTor.UI.Controls.TabPage CreateTabPage(string name, string id)
        {
            CalveTor.UI.Controls.TabPage tab = new CalveTor.UI.Controls.TabPage(ParentControl);
            tab.Text = name;
            tab.Id = id;
            tab.TabPageControl.IsFill = true;
            return tab;
        }

        /// <summary>
        /// Returns an empty string when there is no current tab or its Id is empty, so callers
        /// comparing against 'filter' or 'RankingCondition' get false.
        /// </summary>
        private string GetCurrentId()
        {
            string id = "";
            if (tabPageChart.CurrentTabPage != null && !string.IsNullOrEmpty(tabPageChart.CurrentTabPage.Id))
                id = tabPageChart.CurrentTabPage.Id;
            return id;
        }


        /// <summary>
        /// 筛选条件指标对比关系
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="indicatorId"></param>
        /// <returns></returns>
        private Dictionary<string, string> FilterUiChart_IndicatorCompareEvent(DataType dataType, int indicatorId, bool isMapChart = false)
        {
            // With no subscriber the answer is an empty dictionary rather than null.
            if (FilterIndicatorCompare == null)
                return new Dictionary<string, string>();
            else
                return FilterIndicatorCompare(dataType, indicatorId, isMapChart);
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilterUiChart_ExcuteEvent(object sender, EventArgs e)
        {
            if (FilterExcute != null)
                FilterExcute(sender, e);
        }

        /// <summary>
        /// 关闭控件
        /// </summary>
        public void CloseControl(Point location, bool isForceClose = false)
        {
            filterUiChart.CloseControl(location, isForceClose);
        }

        /// <summary>
        /// 更新当前表头（用于「添加到表头」功能）（无弹窗的）
        /// </summary>
        /// <param name="col"></param>
        public void UpdateFilter(CyviRa col)
        {
            filterUiChart.UpdateFilter(col, true);
        }

        /// <summary>
        /// 设置isAction为true（用于临界点破裂）
        /// </summary>
        public void SetIsAction()
        {
            // Only the panel of the current tab is flagged; on any other tab nothing changes.
            // CurrentTabPage is read without a null check.
            if (tabPageChart.CurrentTabPage.Id == "filter")
                filterUiChart.SetIsAction();
            if (tabPageChart.CurrentTabPage.Id == "RankingCondition")
                condition.SetIsAction();
        }

        /// <summary>
        /// 表格界面两个筛选条件分栏被清空（筛选条件框为空，指标排名单元格为空）
        /// </summary>
        public void Clear(bool isClearOperate = true)
        {
            filterUiChart.Clear(isClearOperate);
        }

        /// <summary>
        /// 保存模板前先执行筛选条件框的操作，使滤网是最新的
        /// </summary>
        /// <param name="isOk"></param>
        public void SaveTemplateExcute(out bool isOk)
        {
            filterUiChart.SaveTemplateExcute(out isOk);
        }

        public void FilterRefresh()
        {
            filterUiChart.Refresh();
        }

        #region 新的方法
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="browserType"></param>
        public void ExcuteNew(BrowserType browserType, bool saveTemplate = false)
        {

            // The filter panel runs before the ranking panel.
            filterUiChart.ExcuteNew(browserType, saveTemplate);
            condition.Excute();
        }
        #endregion

        /// <summary>
        /// 获取筛选条件分栏下的所有字段及筛选结果值
        /// </summary>
        /// <returns>key为columnId，value为该结果集</returns>
        public Dictionary<int, Object> GetFilterInfo()
        {
            return filterUiChart.GetFilterInfo();
        }

        /// <summary>
        /// 获取指标排名分栏下的所有字段及筛选结果值
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, Object> GetRankingInfo()
        {
            return condition.GetRankingInfo();
        }

        /// <summary>
        /// 隐藏筛选社区和回测分析
        /// </summary>
        public void HideFilterCommunity()
        {
            // Acts only while one of the two overlay tabs is current: it hides both overlay panels
            // that exist and returns to the first tab.
            if (tabPageChart.CurrentTabPage.Id == "FilterCommunity" || tabPageChart.CurrentTabPage.Id == "BackTestAnalysis")
            {
                if (filterCommunity != null)
                    filterCommunity.SetVisible(false, filterUiChart.Browser_Container.ClientRectangle);
                if (backTestAnalysis != null)
                    backTestAnalysis.SetVisible(false, filterUiChart.Browser_Container.ClientRectangle);
                tabPageChart.CurrentTabPage = tabPageChart.TabPages[0];
            }
        }

        /// <summary>
        /// 设置筛选条件分栏下的所有字段及筛选结果值
        /// </summary>
        /// <param name="dict">key为columnId，value为该结果集</param>
        /// <param name="oldNoNewNoDict">key为旧字段编号，value为新字段编号</param>
        public void SetFilterInfo(Dictionary<int, Object> dict, Dictionary<int, int> oldNoNewNoDict)
        {
            filterUiChart.SetFilterInfo(dict, oldNoNewNoDict);
        }

        /// <summary>
        /// 设置指标排名分栏下的所有字段及筛选结果值
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="oldNoNewNoDict"></param>
        public void SetRankingInfo(Dictionary<int, Object> dict, Dictionary<int, int> oldNoNewNoDict)
        {
            condition.SetRankingInfo(dict, oldNoNewNoDict);
        }
        #endregion

        #region 外部事件

        /// <summary>
        /// 切换到回测分析分栏并记录参数
        /// </summary>
        public void FixBackAnalysis(string paramContent)
        {
            // Needs at least three tabs, since the backtest tab sits at index 2; with only two
            // tabs the call does nothing, and urlPramter stays unchanged.
            if (tabPageChart == null || tabPageChart.TabPages == null || tabPageChart.TabPages.Count < 3)
                return;
            // Stored before the switch because the selection handler passes urlPramter to the
            // BackTestAnalysis constructor when it first builds the panel.
            urlPramter = paramContent;
            tabPageChart.CurrentTabPage = tabPageChart.TabPages[2];
        }


        #endregion


        private void FilterUiChart_FilterMouseDown()
        {
            if (BackAnalysisMouseDown != null)
                BackAnalysisMouseDown();
        }

        /// <summary>
        /// 设置选项卡分栏名称为「筛选条件」
        /// </summary>
        public void SetCurrentTabPage()
        {
            // Returns to the first ('filter') tab; it does nothing if there are no tabs.
            if (tabPageChart == null || tabPageChart.TabPages == null || tabPageChart.TabPages.Count == 0)
                return;
            tabPageChart.CurrentTabPage = tabPageChart.TabPages[0];
        }

        /// <summary>
        /// 筛选条件分区卡界面删除行
        /// </summary>
        /// <param name="colNumer"></param>
        /// <param name="str"></param>
        private void FilterUiChart_DeleteRowEvent(int colNumer, string str)
        {
            // Keeps the two panels in step: a row deleted in the filter panel is deleted in the
            // ranking panel, and the reverse. Any other source string deletes nothing here.
            switch (str)
            {
                case "filter":
                    //同时去删除指标排名分栏中对应的行
                    string id = GetCurrentId();
                    condition.DeleteRow(new List<int>() { colNumer });
                    break;
                case "condition":
                    filterUiChart.DeleteRow(new List<int>() { colNumer });
                    break;
            }
            // Raised once per deletion, after the other panel has been updated.
            if (FilterDeleteRow != null)
                FilterDeleteRow(colNumer);
        }

        /// <summary>
        /// Removes the columns from both panels directly; unlike FilterUiChart_DeleteRowEvent it
        /// raises no FilterDeleteRow.
        /// </summary>
        public void DeleteRow(List<int> colNumberList)
        {
            string id = GetCurrentId();
            filterUiChart.DeleteRow(colNumberList);
            condition.DeleteRow(colNumberList);
        }

        public void AddRow(CyviRa col)
        {
            string id = GetCurrentId();
            // Both panels get the column; each is told whether it is the tab now shown.
            filterUiChart.AddRow(col, id == "filter");
            condition.AddRow(col, id == "RankingCondition");
        }

        public void SetSource(List<CyviRa> colList, string express, List<RaRdExpress> expressList, Dictionary<string, NullValueType> nullTypeDict)
        {
            // Moving to the first tab first means the current Id is 'filter', so the ranking panel
            // always receives false as its current-tab flag here.
            if (tabPageChart.CurrentTabPage != tabPageChart.TabPages[0])
                tabPageChart.CurrentTabPage = tabPageChart.TabPages[0];
            string id = GetCurrentId();
            filterUiChart.SetSource(colList, express);
            condition.SetSource(colList, expressList, nullTypeDict, id == "RankingCondition");

        }

        public void UpdateParam(List<CyviRa> colList, bool isClear = false, bool isSetText = false)
        {
            string id = GetCurrentId();
            // Each panel is told whether it is current, so only the visible one needs to show the
            // change at once.
            filterUiChart.UpdateParam(colList, isClear, id == "filter", isSetText);
            condition.UpdateParam(colList, isClear, id == "RankingCondition");
        }


        private void FilterUiChart_ExpressHeightChange(int changedHeight)
        {
            if (FilterExpressHeightChange != null)
                FilterExpressHeightChange(changedHeight);
        }

        /// <summary>
        /// 分区卡切换
        /// </summary>
        /// <param name="newTab"></param>
        /// <param name="oldTab"></param>
        private void TabPageChart_TabPageSelectedChanged(TabPage newTab, TabPage oldTab)
        {
            // SetEmChartVisible calls this with null arguments, so the handler reads only
            // CurrentTabPage and never the passed tabs.
            if (tabPageChart.CurrentTabPage == null)
                return;
            // Overlay panels are shown or hidden only in stock mode, sized to the table
            // container's client area.
            if (browserMode == BrowserType.STOCK)
            {
                if (filterCommunity != null)
                    filterCommunity.SetVisible(tabPageChart.CurrentTabPage.Id == "FilterCommunity", filterUiChart.Browser_Container.ClientRectangle);
                if (backTestAnalysis != null)
                    backTestAnalysis.SetVisible(tabPageChart.CurrentTabPage.Id == "BackTestAnalysis", filterUiChart.Browser_Container.ClientRectangle);
            }


            switch (tabPageChart.CurrentTabPage.Id)
            {
                case "BackTestAnalysis":
                    IsShowSplit = false;
                    if (!isCreate)
                    {
                        // Built once with the current urlPramter; GetFilter is a static event on
                        // the BackTestAnalysis type, so this container stays subscribed until
                        // Dispose removes the handler.
                        backTestAnalysis = new BackTestAnalysis(ParentControl, filterUiChart.Browser_Container, urlPramter);
                        BackTestAnalysis.GetFilter += BackTestAnalysis_GetFilter;
                        tabPageChart.CurrentTabPage.TabPageControl.AddChart(backTestAnalysis, tabPageChart.CurrentTabPage.TabPageControl.ClientRectangle);
                        isCreate = true;
                        // SetVisible above skipped the panel while it was still null;
                        // SetClientRect calls it again now that the panel exists.
                        SetClientRect();
                    }

                    break;
                case "FilterCommunity":
                    IsShowSplit = false;
                    if (!isCreateFilterCommunity)
                    {
                        filterCommunity = new FilterCommunity(ParentControl);
                        tabPageChart.CurrentTabPage.TabPageControl.AddChart(filterCommunity, filterUiChart.Browser_Container.ClientRectangle);
                        isCreateFilterCommunity = true;
                        // Re-run for the same reason as the backtest panel: the earlier visibility
                        // step ran while filterCommunity was null.
                        SetClientRect();
                    }
                    break;
                case "RankingAnalysis":
                    IsShowSplit = false;
                    break;
                case "filter":
                    // The filter and ranking tabs show the splitter and give focus back to the
                    // table.
                    IsShowSplit = true;
                    SetFocuse(filterUiChart.Browser_Container.Table);
                    break;
                case "RankingCondition":
                    IsShowSplit = true;
                    SetFocuse(filterUiChart.Browser_Container.Table);
                    break;
                // Any other tab Id shows the splitter.
                default:
                    IsShowSplit = true;
                    break;
            }
            // Raised after layout and visibility are settled, with the Id of the new tab.
            if (TabPageSelectedChanged != null)
                TabPageSelectedChanged(tabPageChart.CurrentTabPage.Id);
        }

        private Dictionary<string, StockFilter> BackTestAnalysis_GetFilter()
        {
            if (GetFilter != null)
                return GetFilter();
            else
                return new Dictionary<string, StockFilter>();
        }

        /// <summary>
        /// Does nothing outside stock mode; exceptions are logged and not rethrown.
        /// </summary>
        public void SetEmChartVisible(bool isVisible)
        {
            try
            {
                if (browserMode != BrowserType.STOCK)
                    return;
                if (isVisible)
                {
                    // Showing replays the tab-selection logic, so the splitter and overlay panels
                    // match the current tab again.
                    TabPageChart_TabPageSelectedChanged(null, null);
                }
                else
                {
                    // Hiding only removes the splitter, which also raises
                    // IsFillScreenChanged(true).
                    IsShowSplit = false;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        #region OperTabPage  add update delete配置表操作



        #region data id


        #region 回测

        public void RefreshTestAnalysis()
        {
        }


        #endregion
        #endregion

        #endregion


        /// <summary>
        /// 条件选股和指标排名下拉菜单值替换
        /// </summary>
        /// <param name="expressList"></param>
        /// <param name="nullTypeDict"></param>
        public void UpdateFilterFormTemplates(List<RaRdExpress> expressList, Dictionary<string, NullValueType> nullTypeDict)
        {
            string id = GetCurrentId();
            condition.UpdateFilter(expressList, nullTypeDict, id == "RankingCondition");
        }

        /// <summary>
        /// 清空指标排名分栏
        /// </summary>
        public void ClearCondition()
        {
            condition.Clear();
        }

        /// <summary>
        /// A ranking-panel execute does not raise FilterExcute; it asks subscribers to add the Ra
        /// or Rd columns instead.
        /// </summary>
        private void Condition_ExcuteEvent(List<RaRdExpress> raRdList, Dictionary<string, NullValueType> nullTypeDict)
        {
            if (AddRaOrRdColumn != null)
                AddRaOrRdColumn(raRdList, nullTypeDict);
        }
        #region 指标排名分栏 添加Ra Rd

        /// <summary>
        /// 添加Ra栏位
        /// </summary>
        public event AddRaOrRdColumnHandler AddRaOrRdColumn;

        #endregion



        #region SplitModifySize


        /// <summary>
        /// The splitter works out the new height from the pointer's y position; the container is
        /// repainted before that height is returned.
        /// </summary>
        public int ModifySize(int y)
        {
            int targetHeight = hs_split.DrapSplit(y);
            InvalidateRegion(this);
            return targetHeight;
        }



        public void CancelModifySize()
        {
            hs_split.CancelDrapSplit();
        }

        #endregion


        #region Size


        /// <summary>
        /// Layout follows every size change, after the base class has updated the bounds.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetClientRect();
        }


        /// <summary>
        /// 设置ClientRect
        /// </summary>
        private void SetClientRect()
        {
            try
            {
                // Example: with Height 200 and the splitter shown, the tab area is 200 - 5 - 3 =
                // 192 high and the splitter sits at Top + 194 with height 5. With the splitter
                // hidden, the tab area takes all 200 pixels and the splitter height is 0.
                int tabHeight = Height > 0 ? Height : 0;
                if (isShowSplit == true)
                    tabHeight = Height - splitHeight - 3;
                tabPageChart.ClientRectangle = new Rectangle(Left, Top, Width, tabHeight);
                hs_split.ClientRectangle = new Rectangle(Left, tabPageChart.Bottom + 2, Width, Height > 0 && isShowSplit == true ? splitHeight : 0);
                // Overlay panels follow the table container's rectangle, so they are resized here
                // and kept visible only for their own tab.
                if (browserMode == BrowserType.STOCK)
                {
                    if (filterCommunity != null)
                        filterCommunity.SetVisible(tabPageChart.CurrentTabPage.Id == "FilterCommunity", filterUiChart.Browser_Container.ClientRectangle);
                    if (backTestAnalysis != null)
                        backTestAnalysis.SetVisible(tabPageChart.CurrentTabPage.Id == "BackTestAnalysis", filterUiChart.Browser_Container.ClientRectangle);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }



        #endregion

        /// <summary>
        /// The base class is disposed first, then the child charts. Every error is logged with a
        /// prefix and not rethrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                if (tabPageChart != null)
                {
                    tabPageChart.Dispose();
                    tabPageChart = null;
                }
                if (condition != null)
                {
                    condition.Dispose();
                    condition = null;
                }
                // Removes the handler added to the static event when the backtest panel was built;
                // without this the static event would keep this container alive.
                BackTestAnalysis.GetFilter -= BackTestAnalysis_GetFilter;
                filterUiChart = null;
                backTestAnalysis = null;
                filterCommunity = null;
                // Clearing every event drops references to outside subscribers.
                FilterExpressHeightChange = null;
                FilterIndicatorCompare = null;
                FilterDeleteRow = null;
                FilterExcute = null;
                IsFillScreenChanged = null;
                AddRaOrRdColumn = null;
                TabPageSelectedChanged = null;
                BackAnalysisMouseDown = null;
                GetFilter = null;
                ParentControl = null;

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }



}
