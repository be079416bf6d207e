/*
 * Hosts a financial comparison screen made of an indicator tree, a personal tree of indicators and
 * templates, a report-date panel, a stock block list, a toolbar and one FinancialCompareTable per
 * sheet tab. Tree actions first look indicators up in the DataCore cache. On a miss they send a
 * request through ConnectManager, and the work finishes when DataPacketReceived matches the
 * reply's MsgId; additions reach the table on the UI thread through BeginInvoke. The table's
 * request events only queue packets in dataPacketList, and Table_AllReqeustData sends them one at
 * a time, each reply triggering the next, until SortAndFillData runs. Switching sheets swaps the
 * shared table field through currentSheetId and OnSheetChanged.
 */
#region
using CalveTor.Data.Define;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataPacket;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Tree;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Data.DataCore;
using DataCore = CalveTor.Data.DataCore;
using CalveTor.UI.CommonChart;
using CalveTor.Data.DataCore.IndexMgr;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.Global;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.DataInterface;
using CalveTor.UI.Module.Analysis.CenterControl;
using CalveTor.Data;
using CalveTor.UI.Module.Parameter;
using CalveTor.UI.Module.IndexMgr.form;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using EmAppBase;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;
#endregion
namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    /// <summary>
    /// 财务纵比主界面
    /// </summary>
    public class FinacialCompareContainer : ChartBase
    {
        /// <summary>
        /// Builds every part before wiring events, and the order matters. comparisonDrop and
        /// IniButtons must exist before IniBlock, because CreateTable reads the popup's first base
        /// year, month and block and the toolbar's compare switches. InitTab must run before
        /// IniBlock, because IniTable keys the first table by the sheet strip's current id, and
        /// IniImage needs the toolbar items from IniButtons. The date panel is created after the
        /// first table, so its initial choice is copied into the table afterwards.
        /// </summary>
        public FinacialCompareContainer(BrowserType browserType, Control pCon, string templateId)
        {
            ParentControl = pCon;
            browser_type = browserType;
            // Default sizes are scaled by DPIHelper; LayOut overwrites indexTreeHeight and
            // tempTreeHeight with a share of the height until a horizontal splitter has been
            // dragged.
            indexTreeHeight = DPIHelper.Instance.GetDPIValue(360);
            _widthTabLeft = DPIHelper.Instance.GetDPIValue(280);
            _heightSheet = DPIHelper.Instance.GetDPIValue(24);
            _tabButton = DPIHelper.Instance.GetDPIValue(33);

            // The personal-tree column starts at the same scaled width and tree height as the
            // indicator-tree column.
            _widthTabLeft1 = DPIHelper.Instance.GetDPIValue(280);
            tempTreeHeight = DPIHelper.Instance.GetDPIValue(360);

            // The vertical-comparison popup starts hidden; its buttons report through
            // Comparison_ButtonClick, which applies the choices only for "ok".
            comparisonDrop = new VerComparisonForm(browser_type);
            comparisonDrop.Visible = false;
            comparisonDrop.Comparison.ButtonClick += Comparison_ButtonClick;

            DataCore.DataCore.CreateInstance().IniDeplace();

            // The trees are built before InitSplit and InitTab, and InitCustomTree depends on the
            // treeCharts list that InitTree creates.
            IniButtons();
            InitTree();
            InitCustomTree();

            InitSplit();

            InitTab();

            IniBlock();

            // The report-date panel joins Charts like the other parts, so SetRectangle lays it out
            // and it is drawn with them.
            reportDateUI = new ReportDateUI(ParentControl, browser_type);
            Charts.Add(reportDateUI);

            IniIndSearch();

            IniImage();
            // Report type 1 is the default for FinancialCompare and 4 for every other browser
            // type; SetDefultReportDate and OnSheetChanged apply the same rule to later tables.
            if (browserType == BrowserType.FinancialCompare)
                table.ReportType = Convert.ToInt32("1");
            else
                table.ReportType = Convert.ToInt32("4");
            // Copies the panel's initial quarter, time span and year range into the first table so
            // that both start from the same selection.
            table.QuarterSelected = reportDateUI.QuarterSelected;
            table.TimeSpan = reportDateUI.TimeSpan;
            table.StartYear = reportDateUI.StartYear;
            table.EndYear = reportDateUI.EndYear;

            // A saved style, or "s1" when none is saved, is applied to the first table and marked
            // on the toolbar; CreateTable repeats the lookup for tables created later.
            string s = SerializeFormatHelper.GetStyle();
            if (string.IsNullOrEmpty(s))
                s = "s1";
            // 默认的颜色
            table.SwapStyle(s, false);
            _hbuttons.SetStyle(s);
            // 默认的列币种
            money = SerializeFormatHelper.GetMoney();
            if (string.IsNullOrEmpty(money))
                money = "1";
            _hbuttons.SetMoney(money);

            // These handlers attach to process-wide singletons and static events, and Dispose
            // detaches them, so a container that is never disposed keeps receiving packets and
            // change notices.
            ConnectManager.CreateInstance().DataPacketReceived += FinacialCompareContainer_DataPacketReceived;

            CollectIndicator.Intance.CollectIndicatorChanged += Intance_CollectIndicatorChanged;
            UserTemplate.Instance.UserTemplateChanged += Instance_UserTemplateChanged;
            CtrlCommon.OuterMouseDown += CtrlCommon_OuterMouseDown;

            // Date panel changes feed the current table: a new parameter keeps the table's dates,
            // and a new date list keeps its report type.
            reportDateUI.ParemterChanged += ReportDateUI_ParemterChanged;
            reportDateUI.ReportDateChanged += ReportDateUI_ReportDateChanged;

            // With a template id, the container opens on that template. It presses the last item
            // of the left tab strip by sending a mouse-down one pixel inside that item's
            // rectangle, then asks the personal tree to focus the template node with true as the
            // second argument.
            if (string.IsNullOrEmpty(templateId))
                return;
            System.Drawing.Rectangle rect = _hTabIndex._itemList[_hTabIndex._itemList.Count - 1].ClientRectangle;
            Point point = new System.Drawing.Point(rect.Left + 1, rect.Top + 1);
            _hTabIndex.MouseDown(point);
            _customTree.FoucusNode(templateId, true);
        }
        #region 树的定义
        /// <summary>
        /// treeCharts is shared with the personal tree through TreeChartFamily, so it must be
        /// created here before InitCustomTree runs.
        /// </summary>
        private void InitTree()
        {
            // 初始化树
            treeCharts = new List<CalveTorTreeChart>();
            // The indicator category type is derived from the browser type, so the tree loads the
            // catalogue that matches this screen.
            string catetoryType = FunctionHelper.GetIndicatorCategoryType(browser_type);
            _mainIndexTree = new BrowserIndexContainer(browser_type, catetoryType, null);
            _mainIndexTree.ParentControl = ParentControl;
            Charts.Add(_mainIndexTree);

            _mainIndexTree.TreeChart.TreeChartFamily = treeCharts;
            // Collect, double-click, show-description and add-from-menu actions of the indicator
            // tree are handled by the handlers below.
            _mainIndexTree.OnCollect += _mainIndexTree_OnCollect;
            _mainIndexTree.OnContainerNodeDoubleClick += _mainIndexTree_OnContainerNodeDoubleClick;
            _mainIndexTree.OnShowIndicatorDesc += _mainIndexTree_OnShowIndicatorDesc;
            _mainIndexTree.OnAddIndicator += _mainIndexTree_OnAddIndicator;
        }

        private void InitCustomTree()
        {
            _customTree = new BrowserCustomIndexContainer(browser_type, ParentControl, 0, false, false, true);
            _customTree.BShowRightLine = true;
            _customTree.TreeRightLineColor = PenManager.Pen_255_255_255;
            _customTree.ParentControl = ParentControl;
            _customTree.TreeChart.TreeChartFamily = treeCharts;
            // Double-click on this tree dispatches by node type in
            // _customTree_OnContainerNodeDoubleClick: it adds a custom indicator, fetches a
            // collected one, or opens a template.
            _customTree.OnContainerNodeDoubleClick += _customTree_OnContainerNodeDoubleClick;
            _customTree.OnCancelCollect += _customTree_OnCancelCollect;
            _customTree.OnDeleteNodeEvent += _customTree_OnDeleteNodeEvent;
            _customTree.OnEditCustomIndicatorEvent += _customTree_OnEditCustomIndicatorEvent;
            _customTree.DOnIndicatorInEvent += _customTree_DOnIndicatorInEvent;
            _customTree.DOnIndicatorOutEvent += _customTree_DOnIndicatorOutEvent;
            // Node deletion is subscribed a second time here, so one delete raises both the
            // customer-indicator delete helper and the template delete helper, each with the same
            // node list.
            _customTree.OnDeleteNodeEvent += _templateTree_OnDeleteNodeEvent;
            _customTree.DOnTemplateInEvent += _templateTree_DOnTemplateInEvent;
            _customTree.DOnTemplateOutEvent += _templateTree_DOnTemplateOutEvent;
            _customTree.SystemTempalteDes += _templateTree_SystemTempalteDes;
            Charts.Add(_customTree);
        }


        /// <summary>
        /// Two one-item tab strips head the two tree columns, and the sheet strip is given an empty
        /// list and holds one tab per table; IniTable later reads its current id.
        /// </summary>
        private void InitTab()
        {
            defaultItem = new HtabItem() { Id = "ind", Caption = "待选指标", ClientWidth = DPIHelper.Instance.GetDPIValue(86) };
            List<HtabItem> list = new List<HtabItem>(0);
            list.Add(defaultItem);

            _hTabIndex = new HtabInx(list);

            Charts.Add(_hTabIndex);

            // The personal tab carries the error icons; Timer_Tick turns them on and off, and a
            // click on them reaches _hTabIndex_ShowErrorInfo.
            myItem = new HtabItem() { Id = "cus", Caption = "我的指标和模板", ClientWidth = DPIHelper.Instance.GetDPIValue(110), Icon = ImageIconManager.Normal_error_image, Icon_Hover = ImageIconManager.Hover_error_image };
            _hTabIndex1 = new HtabInx(new List<HtabItem>() { myItem });
            Charts.Add(_hTabIndex1);
            _hTabIndex1.ShowErrorInfo += _hTabIndex_ShowErrorInfo;

            List<HtabItem> sheetItemList = new List<HtabItem>();
            _hTabSheet = new HTabSheet(sheetItemList, ParentControl, browser_type, HTabSheet.SheetStyleType.Common);
            Charts.Add(_hTabSheet);
            // Selecting a sheet switches the table through currentSheetId, and deleting sheets
            // disposes their tables.
            _hTabSheet.SelectChanged += _hTabSheet_SelectChanged;
            _hTabSheet.DeleteChanged += _hTabSheet_DeleteChanged;

            // A 500 ms WinForms timer polls the sync state of personal indicators and templates;
            // it ticks on the UI thread and Dispose stops it.
            timer = new Timer();
            timer.Interval = 500;
            timer.Start();
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Two splitter pairs. _vSplit and _hSplit size the indicator-tree column and the split
        /// between that tree and the stock block list, and _vSplit1 and _hSplit1 do the same for
        /// the personal tree and the date panel.
        /// </summary>
        private void InitSplit()
        {
            _vSplit = new VSplit() { ParentControl = ParentControl };
            _hSplit = new HSplit() { ParentControl = ParentControl, BottomLine = true };
            Charts.Add(_vSplit);
            Charts.Add(_hSplit);

            _vSplit1 = new VSplit() { ParentControl = ParentControl };
            _hSplit1 = new HSplit() { ParentControl = ParentControl, BottomLine = true };
            Charts.Add(_vSplit1);
            Charts.Add(_hSplit1);

            // Double-clicking a vertical splitter collapses or restores its column.
            _vSplit.DoubleClick += _vSplit_DoubleClick;
            _vSplit1.DoubleClick += _vSplit1_DoubleClick;
        }

        #endregion
        #region reportDateUI
        /// <summary>
        /// Copies the panel's selection into the table, then orders the new dates to match the
        /// table's direction. The caller's list is sorted in place as strings. Example: dates B, A,
        /// C sort to A, B, C, and with IsAsc false the table gets C, B, A.
        /// </summary>
        private void ReportDateUI_ReportDateChanged(List<string> reportDateList)
        {
            table.QuarterSelected = reportDateUI.QuarterSelected;
            table.TimeSpan = reportDateUI.TimeSpan;
            table.StartYear = reportDateUI.StartYear;
            table.EndYear = reportDateUI.EndYear;

            reportDateList.Sort();
            List<string> destList = new List<string>();
            if (table.IsAsc)
                destList.AddRange(reportDateList);
            else
            {
                for (int i = reportDateList.Count - 1; i >= 0; i--)
                {
                    destList.Add(reportDateList[i]);
                }
            }

            // The table's current report type is kept; only the dates change here.
            table.UpdateReportDate(destList, table.ReportType, table.IsAsc);
        }

        /// <summary>
        /// A new report parameter is applied with the table's existing dates and sort direction.
        /// </summary>
        private void ReportDateUI_ParemterChanged(int paremterId)
        {
            table.UpdateReportDate(table.ReportDateList, paremterId, table.IsAsc);
        }

        /// <summary>
        /// 动态比较弹出层
        /// </summary>
        /// <param name="id"></param>
        private void Comparison_ButtonClick(string id)
        {
            // The popup is hidden whatever button was pressed; only "ok" carries its choices into
            // the table.
            HideVerControl();
            if (id != "ok")
                return;
            // Each flag is written only when it differs, so the table's setters run only for real
            // changes; the base year, month and block are assigned unconditionally.
            if (table.SameChecked != comparisonDrop.Comparison.SameChecked)
                table.SameChecked = comparisonDrop.Comparison.SameChecked;
            if (table.SameRateChecked != comparisonDrop.Comparison.SameRateChecked)
                table.SameRateChecked = comparisonDrop.Comparison.SameRateChecked;

            if (table.HuanChecked != comparisonDrop.Comparison.HuanChecked)
                table.HuanChecked = comparisonDrop.Comparison.HuanChecked;
            if (table.HuanRateChecked != comparisonDrop.Comparison.HuanRateChecked)
                table.HuanRateChecked = comparisonDrop.Comparison.HuanRateChecked;

            if (table.BaseChecked != comparisonDrop.Comparison.BaseChecked)
                table.BaseChecked = comparisonDrop.Comparison.BaseChecked;
            if (table.BaseRateChecked != comparisonDrop.Comparison.BaseRateChecked)
                table.BaseRateChecked = comparisonDrop.Comparison.BaseRateChecked;

            if (table.SumChecked != comparisonDrop.Comparison.SumChecked)
                table.SumChecked = comparisonDrop.Comparison.SumChecked;

            if (table.AvgChecked != comparisonDrop.Comparison.AvgChecked)
                table.AvgChecked = comparisonDrop.Comparison.AvgChecked;

            if (table.RateChecked != comparisonDrop.Comparison.RateChecked)
                table.RateChecked = comparisonDrop.Comparison.RateChecked;

            if (table.RankingChecked != comparisonDrop.Comparison.RankingChecked)
                table.RankingChecked = comparisonDrop.Comparison.RankingChecked;

            table.BaseYear = comparisonDrop.Comparison.BaseYear;
            table.BaseYearMonth = comparisonDrop.Comparison.BaseYearMonth;
            table.BaseBlock = comparisonDrop.Comparison.BaseBlock;

            // VerticalAnalysis recomputes the comparison columns from the flags just set.
            table.VerticalAnalysis();
        }
        #endregion
        /// <summary>
        /// A click outside both the analysis button and the popup closes the popup; item_anysis is
        /// null only before IniButtons has run.
        /// </summary>
        private void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {
            if (item_anysis != null && !item_anysis.ClientRectangle.Contains(e.Location) && !comparisonDrop.ClientRectangle.Contains(e.Location))
                HideVerControl();
        }

        #region 块事件
        /// <summary>
        /// Copies the block dialog's statistics choices and selections into the table, then runs
        /// the block comparison on the dialog's filtered items. BlockAllList is created on first
        /// use and then cleared and refilled, so it mirrors the dialog's full list.
        /// </summary>
        private void BlockCompare_AddBlock(object sender, EventArgs e)
        {
            table.BlockSumChecked = blockCompare.IsHasSum;
            table.BlockAvgChecked = blockCompare.IsHasAvg;
            table.BlockRateChecked = blockCompare.IsHasRate;
            table.BlockRankingChecked = blockCompare.IsHasRanking;
            if (table.BlockAllList == null)
                table.BlockAllList = new List<Item>();
            table.BlockAllList.Clear();
            table.BlockAllList.AddRange(blockCompare.ItemList);
            table.BlockStock = blockCompare.Stock;
            table.BlockIdNameDict = blockCompare.IdNameDict;
            table.BlockCompare(blockCompare.FilterItemList);
        }

        /// <summary>
        /// The area dialog supplies only statistics flags and a filtered list; unlike the block
        /// dialog, it sets no stock list or name map.
        /// </summary>
        private void BlockAreaCompare_AddBlock(object sender, EventArgs e)
        {
            table.BlockSumChecked = blockAreaCompare.IsHasSum;
            table.BlockAvgChecked = blockAreaCompare.IsHasAvg;
            table.BlockRateChecked = blockAreaCompare.IsHasRate;
            table.BlockRankingChecked = blockAreaCompare.IsHasRanking;
            table.BlockCompare(blockAreaCompare.FilterItemList);
        }
        #endregion
        #region 树事件
        /// <summary>
        /// Works cache first: a known indicator is added at once; otherwise a request is sent and
        /// FinacialCompareContainer_DataPacketReceived handles the reply. Only the latest single
        /// request is kept in indicatorEntityDataPacket, so a reply to an earlier request no longer
        /// matches its MsgId and is dropped.
        /// </summary>
        private void _mainIndexTree_OnContainerNodeDoubleClick(object sender, EventArgs e)
        {
            TreeNode treeNode = sender as TreeNode;
            if (treeNode == null)
                return;

            IndicatorEntity indicatorEntity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(treeNode.Id);
            if (indicatorEntity != null)
            {
                this.AfterReceivedIndicatorEntity(indicatorEntity);
            }
            else
            {
                // ReserveFlag travels with the request; the receive handler here checks only the
                // value 3, and only on list replies.
                indicatorEntityDataPacket = new IndicatorEntityDataPacket(treeNode.Id, CommonEnumerators.MouseClickType.DoubleClick, treeNode.GetParentNodeId());
                indicatorEntityDataPacket.ReserveFlag = 1;
                ConnectManager.CreateInstance().Request(indicatorEntityDataPacket);
            }
        }

        private void _mainIndexTree_OnAddIndicator(List<string> nodeList, List<string> pNodeList)
        {
            AddIndicatorForTree(nodeList, pNodeList, false);
        }

        /// <summary>
        /// Adds indicators picked in a tree. For one node it uses the cached entity, or requests it
        /// with the first parent id, which pNodeList must therefore contain. For several nodes it
        /// uses the cached map when that map is not null, and otherwise requests the whole list.
        /// isTemplate only chooses ReserveFlag 0 instead of 1.
        /// </summary>
        private void AddIndicatorForTree(List<string> nodeList, List<string> pNodeList, bool isTemplate)
        {
            if (nodeList == null || nodeList.Count == 0)
                return;
            List<string> traceIndCodeList = new List<string>();
            List<string> traceIndParentList = new List<string>();
            if (nodeList.Count == 1)
            {
                string treeNodeId = nodeList[0];
                IndicatorEntity indicatorEntity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(treeNodeId);
                if (indicatorEntity != null)
                {
                    // The add is posted with BeginInvoke, so when this runs on the UI thread, the
                    // TraceBackType filled in below is already set by the time the table receives
                    // the entity.
                    this.AfterReceivedIndicatorEntity(indicatorEntity);
                    if (string.IsNullOrEmpty(indicatorEntity.TraceBackType))
                    {
                        // An empty TraceBackType is filled from the DataCore map; codes not in the
                        // map are queued once each, together with their parent category, for a
                        // follow-up request.
                        if (DataCore.DataCore.CreateInstance().traceCodeTypeDict.ContainsKey(indicatorEntity.IndicatorCode))
                            indicatorEntity.TraceBackType = DataCore.DataCore.CreateInstance().traceCodeTypeDict[indicatorEntity.IndicatorCode];
                        else
                        {
                            if (!traceIndCodeList.Contains(indicatorEntity.IndicatorCode))
                            {
                                traceIndCodeList.Add(indicatorEntity.IndicatorCode);
                                traceIndParentList.Add(indicatorEntity.PCategoryCode);
                            }
                        }
                    }
                }
                else
                {
                    indicatorEntityDataPacket = new IndicatorEntityDataPacket(treeNodeId, CommonEnumerators.MouseClickType.DoubleClick, pNodeList[0]);
                    indicatorEntityDataPacket.ReserveFlag = (byte)(isTemplate ? 0 : 1);
                    LogUtility.LogTableMessage("数据中心关键点：右击添加指标【" + treeNodeId + "】请求 RequestId:" + indicatorEntityDataPacket.RequestId);
                    ConnectManager.CreateInstance().Request(indicatorEntityDataPacket);
                }
            }
            else
            {
                Dictionary<string, IndicatorEntity> indicatorEntityDictByCategoryCodes = DataCore.DataCore.CreateInstance().GetIndicatorEntityListByCategoryCodes(nodeList);
                if (indicatorEntityDictByCategoryCodes != null)
                {
                    List<IndicatorEntity> indicatorForAddList = new List<IndicatorEntity>();
                    foreach (KeyValuePair<string, IndicatorEntity> item in indicatorEntityDictByCategoryCodes)
                    {
                        indicatorForAddList.Add(item.Value);
                    }
                    // All cached entities are added in one posted call.
                    AfterReceivedIndicatorEntityList(indicatorForAddList, true);
                }
                else
                {
                    indicatorEntityListDataPacket = new IndicatorEntityListDataPacket(nodeList, pNodeList);
                    indicatorEntityListDataPacket.ReserveFlag = (byte)(isTemplate ? 0 : 1);
                    LogUtility.LogTableMessage("数据中心关键点：右击添加多个指标请求 RequestId:");
                    ConnectManager.CreateInstance().Request(indicatorEntityListDataPacket);
                }
            }
            // Only the single cached path fills the trace lists. The follow-up uses ReserveFlag 3,
            // so its reply stamps CustomerId on the entities but adds nothing to the table.
            if (traceIndCodeList.Count > 0)
            {
                indicatorEntityListDataPacket = new IndicatorEntityListDataPacket(traceIndCodeList, traceIndParentList);
                indicatorEntityListDataPacket.ReserveFlag = 3;
                ConnectManager.CreateInstance().Request(indicatorEntityListDataPacket);
            }
        }
        /// <summary>
        /// Shows an indicator's description. On a cache miss the request is sent with RightClick,
        /// and SingleIndicatorEntity shows the description when the reply arrives.
        /// </summary>
        private void _mainIndexTree_OnShowIndicatorDesc(TreeNode treeNode)
        {
            if (treeNode == null)
                return;

            IndicatorEntity indicatorEntity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(treeNode.Id);
            if (indicatorEntity == null)
            {
                indicatorEntityDataPacket = new IndicatorEntityDataPacket(treeNode.Id, CommonEnumerators.MouseClickType.RightClick, treeNode.GetParentNodeId());
                indicatorEntityDataPacket.ReserveFlag = 1;
                ConnectManager.CreateInstance().Request(indicatorEntityDataPacket);
            }
            else
            {
                TreeEventOpreateHelper.ShowIndicatorDesc(indicatorEntity, ParentControl);
            }
        }

        /// <summary>
        /// Collects only the first selected node; on a cache miss the LeftClick request lets
        /// SingleIndicatorEntity finish the collect.
        /// </summary>
        private void _mainIndexTree_OnCollect(List<TreeNode> treeNodeList)
        {
            if (treeNodeList == null || treeNodeList.Count == 0)
                return;

            TreeNode treeNode = treeNodeList[0];
            IndicatorEntity indicatorEntity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(treeNode.Id);
            if (indicatorEntity != null)
            {
                TreeEventOpreateHelper.BatchCollect(browser_type, new List<IndicatorEntity>() { indicatorEntity }, true);
            }
            else
            {
                indicatorEntityDataPacket = new IndicatorEntityDataPacket(treeNode.Id, CommonEnumerators.MouseClickType.LeftClick, treeNode.GetParentNodeId());
                indicatorEntityDataPacket.ReserveFlag = 1;
                ConnectManager.CreateInstance().Request(indicatorEntityDataPacket);
            }
        }


        private void _templateTree_SystemTempalteDes(string text, string info)
        {
            TreeEventOpreateHelper.ShowSystemTemplateDesc(text, info, ParentControl);
        }

        /// <summary>
        /// Exports the personal tree's whole current selection, not only the node that raised the
        /// event.
        /// </summary>
        private void _templateTree_DOnTemplateOutEvent(TreeNode treeNode, bool isNodeOut)
        {
            List<TreeNode> templateNodeList = _customTree.GetSelectedNodes();
            TreeEventOpreateHelper.ExportOutTemplate(browser_type, templateNodeList, isNodeOut);
        }

        /// <summary>
        /// Imports into the clicked node when it is a catalog, and with an empty id otherwise.
        /// </summary>
        private void _templateTree_DOnTemplateInEvent(TreeNode treeNode, bool isNodeIn)
        {
            ImportTemplate(treeNode != null && treeNode.IsCatalog ? treeNode.Id : "", isNodeIn);
        }

        private void _templateTree_OnDeleteNodeEvent(List<TreeNode> nodeList)
        {
            TreeEventOpreateHelper.DeleteTemplate(browser_type, nodeList);
        }
        private void OpenTemplate(TreeNode treeNode)
        {
            // Opens a template in a new sheet tab. isDoubleTemplate is set before AddSheet,
            // because assigning currentSheetId runs OnSheetChanged; that method creates the new
            // table and, seeing the flag, skips copying the previous sheet's stocks and then
            // clears the flag. The template hashtable then sets the compare switches, chart state,
            // quarter, dates, style, currency and stocks on the new table. Any exception is
            // logged, and the rest of the template is not applied.
            try
            {
                if (treeNode == null)
                    return;
                isDoubleTemplate = true;
                currentSheetId = _hTabSheet.AddSheet(treeNode.Text);
                InvalidateRegion(_hTabSheet);

                // Info must hold at least two parts separated by '_': an id, and text that
                // Convert.ToBoolean accepts. Otherwise the exception goes to the catch below.
                string[] info = treeNode.Info.Split('_');
                CollectIndicator.IndicatorType iType = CollectIndicator.Intance.GetIndicatorType(treeNode.Mark);
                // A null result leaves the new, empty sheet in place.
                Hashtable ht = UserTemplate.Instance.GetTemplateData(info[0], Convert.ToBoolean(info[1]), iType == CollectIndicator.IndicatorType.SystemTemplate, false, "");
                if (ht == null) return;
                // isReset records whether either compare switch came from the template, so the
                // toolbar is refreshed only in that case.
                bool isReset = false;
                if (ht.Contains("isOpenShowEmChart_IsShowCompare"))
                {
                    bool isShowCompare = (bool)ht["isOpenShowEmChart_IsShowCompare"];
                    isReset = true;
                    table.IsShowCompare = isShowCompare;
                }
                if (ht.Contains("isOpenShowEmChart_IsShowBlockCompare"))
                {
                    bool isShowBlockCompare = (bool)ht["isOpenShowEmChart_IsShowBlockCompare"];
                    isReset = true;
                    table.IsShowBlockCompare = isShowBlockCompare;
                }
                if (isReset)
                    _hbuttons.SetAnysisAndBlockCom(table.IsShowCompare, table.IsShowBlockCompare);
                if (ht.Contains("isOpenShowEmChart"))// 打开图形
                {
                    bool isOpenShowEmChart = (bool)ht["isOpenShowEmChart"];
                    // Opening the chart goes through the toolbar handler, which flips the shape
                    // button's state and calls OpenShape with the new value.
                    if (isOpenShowEmChart)
                        _hbuttons_ButtonClick("stock_ind_shape");
                }
                // A stored quarter drives the date panel; without one, the table takes the panel's
                // current quarter.
                if (ht.ContainsKey("quarterSelected"))
                    reportDateUI.QuarterSelected = ht["quarterSelected"].ToString();
                else
                    table.QuarterSelected = reportDateUI.QuarterSelected;
                // table.OpenTemplate returns the template's currency. An empty result keeps the
                // current currency in both the button and the field money.
                string templateMoney = table.OpenTemplate(ht);
                if (!string.IsNullOrEmpty(templateMoney))
                    money = templateMoney;
                // A missing or empty TimeSpan makes SetDefultReportDate derive one from the
                // table's dates; otherwise the template's dates are shown with its stored span.
                table.TimeSpan = ht.ContainsKey("TimeSpan") ? ht["TimeSpan"].ToString() : "";
                if (string.IsNullOrEmpty(table.TimeSpan))
                {
                    SetDefultReportDate();
                }
                else
                {
                    SetReportDateFromTemplate();
                }
                if (!string.IsNullOrEmpty(table.StyleType))
                    _hbuttons.SetStyle(table.StyleType);
                if (!string.IsNullOrEmpty(money))
                    _hbuttons.SetMoney(money);
                // Hashtable returns null for a missing key, and as gives null for another type, so
                // these lists may reach AddStockEntityList as null.
                List<StockEntity> allstockEntityList = ht["allstockEntityList"] as List<StockEntity>;
                List<StockEntity> stockEntityList = ht["stockEntityList"] as List<StockEntity>;
                comBlock.AddStockEntityList(allstockEntityList, stockEntityList);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("财务纵比：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 批量引入
        /// </summary>
        /// <param name="isNodeIn"></param>
        /// <param name="id"></param>
        private void ImportTemplate(string id, bool isNodeIn)
        {
            // isNodeIn selects a node-level import. A null template means nothing was imported;
            // otherwise the new template is focused with false as the second argument.
            Template template = null;
            if (isNodeIn)
                template = CollectIndicator.Intance.BatchImportTemplateNode(browser_type, id);
            else
                template = CollectIndicator.Intance.BatchImportTemplate(browser_type, id);
            if (template == null) return;
            _customTree.FoucusNode(template.Id, false);
        }

        /// <summary>
        /// 上期设置报告期
        /// </summary>
        private void SetDefultReportDate()
        {
            // Derives TimeSpan for a table that has dates but no span. Five dates whose years,
            // taken newest first, run through the current year and each earlier year in turn give
            // "five"; three such dates give "three"; anything else gives "cus". Example with
            // current year Y: years Y, Y-1, Y-2 give "three", while Y-1, Y-2, Y-3 give "cus".
            // StartYear and EndYear become the lowest and the highest parsed year.
            if (string.IsNullOrEmpty(table.TimeSpan) && table.ReportDateList != null && table.ReportDateList.Count > 0)
            {
                if (browser_type == BrowserType.FinancialCompare)
                    table.ReportType = Convert.ToInt32("1");
                else
                    table.ReportType = Convert.ToInt32("4");
                List<string> reportList = new List<string>();
                // reportList is newest first: an ascending list is reversed, and a descending one
                // is used as is, without copying.
                if (table.IsAsc)
                {
                    for (int i = table.ReportDateList.Count - 1; i >= 0; i--)
                    {
                        reportList.Add(table.ReportDateList[i]);
                    }
                }
                else
                {
                    reportList = table.ReportDateList;
                }
                table.StartYear = 0;
                table.EndYear = 0;
                List<DateTime> dateList = new List<DateTime>();
                List<string> reportDateList = new List<string>();
                // Only strings that DateTime.TryParse accepts go into reportDateList and the year
                // range. dateList keeps distinct dates for the year check, so two dates in one
                // year break the run, because the second no longer equals the expected year.
                foreach (string reportDate in reportList)
                {
                    DateTime dd;
                    if (DateTime.TryParse(reportDate, out dd))
                    {
                        reportDateList.Add(reportDate);
                        if (!dateList.Contains(dd))
                            dateList.Add(dd);
                        if (table.StartYear == 0)
                            table.StartYear = dd.Year;
                        if (table.EndYear == 0)
                            table.EndYear = dd.Year;
                        if (table.StartYear > dd.Year)
                            table.StartYear = dd.Year;
                        if (table.EndYear < dd.Year)
                            table.EndYear = dd.Year;
                    }
                }
                // The count is taken from reportList, so strings that failed to parse still count
                // toward five or three.
                if (reportList.Count == 5)
                {
                    bool isFive = true;
                    int y = DateTime.Now.Year;
                    foreach (DateTime item in dateList)
                    {
                        if (item.Year == y)
                        {
                            y -= 1;
                        }
                        else
                        {
                            isFive = false;
                            break;
                        }
                    }
                    if (isFive) table.TimeSpan = "five";
                    else table.TimeSpan = "cus";
                }
                else if (reportList.Count == 3)
                {
                    bool isFive = true;
                    int y = DateTime.Now.Year;
                    foreach (DateTime item in dateList)
                    {
                        if (item.Year == y)
                        {
                            y -= 1;
                        }
                        else
                        {
                            isFive = false;
                            break;
                        }
                    }
                    if (isFive) table.TimeSpan = "three";
                    else table.TimeSpan = "cus";
                }
                else
                {
                    table.TimeSpan = "cus";
                }
                // The panel is rebuilt from the parsed dates and from the derived span and year
                // range.
                reportDateUI.SetUI(reportDateList, table.ReportType, table.TimeSpan, table.StartYear, table.EndYear);
            }
        }

        /// <summary>
        /// 模板里的报告期
        /// </summary>
        private void SetReportDateFromTemplate()
        {
            // Recomputes the year range from the template's dates but keeps its TimeSpan. With no
            // dates, StartYear and EndYear keep their earlier values and the panel gets an empty
            // list.
            List<string> reportDateList = new List<string>();
            if (table.ReportDateList != null && table.ReportDateList.Count > 0)
            {
                List<string> reportList = new List<string>();
                if (table.IsAsc)
                {
                    for (int i = table.ReportDateList.Count - 1; i >= 0; i--)
                    {
                        reportList.Add(table.ReportDateList[i]);
                    }
                }
                else
                {
                    reportList = table.ReportDateList;
                }
                table.StartYear = 0;
                table.EndYear = 0;
                foreach (string reportDate in reportList)
                {
                    DateTime dd;
                    if (DateTime.TryParse(reportDate, out dd))
                    {
                        reportDateList.Add(reportDate);

                        if (table.StartYear == 0)
                            table.StartYear = dd.Year;
                        if (table.EndYear == 0)
                            table.EndYear = dd.Year;
                        if (table.StartYear > dd.Year)
                            table.StartYear = dd.Year;
                        if (table.EndYear < dd.Year)
                            table.EndYear = dd.Year;
                    }
                }
            }
            reportDateUI.SetUI(reportDateList, table.ReportType, table.TimeSpan, table.StartYear, table.EndYear);
        }

        /// <summary>
        /// 批量导出
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="isNodeOut"></param>
        private void _customTree_DOnIndicatorOutEvent(TreeNode treeNode, bool isNodeOut)
        {
            // Exports every node selected in the personal tree.
            List<TreeNode> nodeList = _customTree.GetSelectedNodes();
            TreeEventOpreateHelper.ExportOutCustomerIndicator(browser_type, nodeList, isNodeOut);
        }

        /// <summary>
        /// 批量引入
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="isNodeIn"></param>
        private void _customTree_DOnIndicatorInEvent(TreeNode treeNode, bool isNodeIn)
        {
            // An empty id means nothing was imported; otherwise the imported node is focused.
            string id = TreeEventOpreateHelper.ExportInCustomerIndicator(browser_type, treeNode, isNodeIn);
            if (string.IsNullOrEmpty(id))
                return;
            _customTree.FoucusNode(id, false);
        }

        private void _customTree_OnEditCustomIndicatorEvent(TreeNode treeNode)
        {
            // The editor receives the customer-indicator codes that the current table holds.
            List<string> usingList = GetUsingCustomerIndicator();
            ParameterManagerNew.Intance.IndicatorM(browser_type, usingList, treeNode);
        }

        private List<String> GetUsingCustomerIndicator()
        {
            // Before the first table exists, the list is empty rather than null.
            if (table == null)
                return new List<string>();
            return table.GetCustomerIndicatorCodeList();
        }
        private void _customTree_OnDeleteNodeEvent(List<TreeNode> nodeList)
        {
            TreeEventOpreateHelper.DeleteCustomerIndicatorOrCollectionInd(browser_type, nodeList);
        }

        private void _customTree_OnCancelCollect(List<TreeNode> treeNodeList)
        {
            // The tip form is shown before the unmark. Nodes with no entity in IndexDataManager
            // are skipped, the rest are unmarked in one BatchCollect call, and the result is
            // uploaded when automatic sync is on.
            UpDownFile.Intance.ShowUserDataTipForm();
            List<string> indCodeList = new List<string>();
            List<IndicatorEntity> cancelIndicatorEntityList = new List<IndicatorEntity>();
            foreach (TreeNode item in treeNodeList)
            {
                IndicatorEntity indicatorEntity = IndexDataManager.Instance.GetItem(browser_type, item.Id);
                if (indicatorEntity == null)
                    continue;
                indCodeList.Add(indicatorEntity.IndicatorCode);
                cancelIndicatorEntityList.Add(indicatorEntity);
            }

            TreeEventOpreateHelper.BatchCollect(browser_type, cancelIndicatorEntityList, false);
            if (UpDownFile.Intance.IsAutoSync)
                UpDownFile.Intance.UpLoadCollectInfoSync();
        }

        private void _customTree_OnContainerNodeDoubleClick(object sender, EventArgs e)
        {
            // Dispatches on the node's Mark. Custom indicators come from IndexDataManager with
            // their components' trace types and customer ids filled in first. Collected indicators
            // are fetched from the server without a cache check. Both template kinds open in a new
            // sheet, and other types do nothing.
            TreeNode treeNode = sender as TreeNode;
            if (treeNode == null)
                return;
            CollectIndicator.IndicatorType iType = CollectIndicator.Intance.GetIndicatorType(treeNode.Mark);
            switch (iType)
            {
                case CollectIndicator.IndicatorType.CustomerIndicator:
                    IndicatorEntity entity = IndexDataManager.Instance.GetItem(browser_type, treeNode.Id, treeNode.Mark);
                    if (entity != null)
                    {
                        List<string> traceIndCodeList = new List<string>();
                        List<string> traceIndParentList = new List<string>();
                        // Each component's TraceBackType is filled from the DataCore map or queued
                        // for a ReserveFlag 3 request, and each component gets its CustomerId
                        // before the whole indicator is added.
                        if (entity.CustomIndicator != null && entity.CustomIndicator.IndicatorList.Count > 0)
                        {
                            foreach (IndicatorEntity item in entity.CustomIndicator.IndicatorList)
                            {
                                if (string.IsNullOrEmpty(item.TraceBackType))
                                {
                                    if (DataCore.DataCore.CreateInstance().traceCodeTypeDict.ContainsKey(item.IndicatorCode))
                                        item.TraceBackType = DataCore.DataCore.CreateInstance().traceCodeTypeDict[item.IndicatorCode];
                                    else
                                    {
                                        if (!traceIndCodeList.Contains(item.IndicatorCode))
                                        {
                                            traceIndCodeList.Add(item.IndicatorCode);
                                            traceIndParentList.Add(item.PCategoryCode);
                                        }
                                    }
                                }
                                item.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(item);
                            }
                        }
                        AfterReceivedIndicatorEntity(entity);
                        if (traceIndCodeList.Count > 0)
                        {
                            indicatorEntityListDataPacket = new IndicatorEntityListDataPacket(traceIndCodeList, traceIndParentList);
                            indicatorEntityListDataPacket.ReserveFlag = 3;
                            LogUtility.LogTableMessage("数据中心关键点：右击添加多个指标请求 RequestId:");

                            ConnectManager.CreateInstance().Request(indicatorEntityListDataPacket);
                        }
                    }
                    break;
                case CollectIndicator.IndicatorType.CollectIndicator:
                    string pId = treeNode.GetParentNodeId();
                    indicatorEntityDataPacket = new IndicatorEntityDataPacket(treeNode.Id, pId);
                    indicatorEntityDataPacket.ReserveFlag = 1;
                    ConnectManager.CreateInstance().Request(indicatorEntityDataPacket);
                    break;
                case CollectIndicator.IndicatorType.Template:
                    OpenTemplate(treeNode);
                    break;
                case CollectIndicator.IndicatorType.SystemTemplate:
                    OpenTemplate(treeNode);
                    break;
            }
        }

        /// <summary>
        /// Any collect change, whatever its operation or type, reloads the personal tree the same
        /// way a template change does.
        /// </summary>
        private void Intance_CollectIndicatorChanged(CollectIndicator.OperatorType oType, CollectIndicator.IndicatorType itemType)
        {
            Instance_UserTemplateChanged();
        }

        private void Instance_UserTemplateChanged()
        {
            _customTree.LoadDataForCustomAndTemplate(false);
        }

        #endregion
        #region 块
        private void IniBlock()
        {
            // The first table is created before the stock block, and the block is then wired so
            // that its events keep table.StockDict in step with its own.
            IniTable();

            comBlock = new CompareBlock(ParentControl, browser_type);
            comBlock.AddStock += ComBlock_AddStock;
            comBlock.DeleteStock += ComBlock_DeleteStock;
            comBlock.ItemSort += ComBlock_ItemSort;
            Charts.Add(comBlock);
        }

        /// <summary>
        /// Each stock event first hands the block's dictionary to the current table, so the table
        /// works on the block's stocks.
        /// </summary>
        private void ComBlock_ItemSort(List<string> sortedCodeList)
        {
            table.StockDict = comBlock.StockDict;
            table.SortStockList(sortedCodeList);
        }

        private void ComBlock_DeleteStock(List<string> delStockCodeList)
        {
            table.StockDict = comBlock.StockDict;
            table.DeleteStockList(delStockCodeList);
            // CheckedState receives the indicator count, the table's stock count (0 for a null
            // collection) and a constant 0; the same call follows every change to indicators or
            // stocks.
            _hTabSheet.CheckedState(table.IndicatorList == null ? 0 : table.IndicatorList.Count, table.TableStockDict == null ? 0 : table.TableStockDict.Count, 0);
        }

        private void ComBlock_AddStock(List<StockEntity> addStockList, bool isBatchAdd)
        {
            table.StockDict = comBlock.StockDict;
            table.AddStockList(addStockList, isBatchAdd);
            _hTabSheet.CheckedState(table.IndicatorList == null ? 0 : table.IndicatorList.Count, table.TableStockDict == null ? 0 : table.TableStockDict.Count, 0);
        }

        /// <summary>
        /// The first table is keyed by the sheet strip's current id. _currentSheetId is written
        /// directly, bypassing the property, so OnSheetChanged does not run at start-up.
        /// </summary>
        private void IniTable()
        {
            tableDict = new Dictionary<string, FinancialCompareTable>();
            CreateTable();
            _currentSheetId = _hTabSheet.SheetCurrentId;
            tableDict[_currentSheetId] = table;
            Charts.Add(table);
        }

        private void CreateTable()
        {
            // Replaces table with a fresh instance and lockTable with a new object; callers must
            // store the table in tableDict themselves. The new table takes the popup's first base
            // year, month and block, the saved style or "s1", and the toolbar's compare switches.
            lockTable = new object();
            table = new FinancialCompareTable(browser_type, ParentControl);
            table.RequestCompareIndicatorData += Table_RequestCompareIndicatorData;
            table.RequestCustomerIndicatorData += Table_RequestCustomerIndicatorData;
            table.AllReqeustData += Table_AllReqeustData;
            table.Clear += Table_Clear;
            table.BaseYear = comparisonDrop.Comparison.FirstBaseYear;
            table.BaseYearMonth = comparisonDrop.Comparison.FirstBaseMonth;
            table.BaseBlock = comparisonDrop.Comparison.FirstBaseBlock;
            table.RightMenu += Table_RightMenu;
            string s = SerializeFormatHelper.GetStyle();
            if (string.IsNullOrEmpty(s))
                s = "s1";
            table.SwapStyle(s, false);

            table.IsShowCompare = _hbuttons.IsShowZongBiFenxi;
            table.IsShowBlockCompare = _hbuttons.IsShowBlockCompare;
        }

        /// <summary>
        /// Handles the table's context menu with the same actions as the toolbar; the current
        /// sheet's caption names the saved template and the Excel export.
        /// </summary>
        private void Table_RightMenu(string type)
        {
            switch (type)
            {
                case "savetemplate":
                    table.SaveTemplate(_hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption, money, comBlock.ItemList, reportDateUI.QuarterSelected);
                    break;
                case "export":
                    table.Excel(_hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption);
                    break;
                case "modifyind":
                    ModifyIndicator();
                    break;
            }
        }

        /// <summary>
        /// Clearing the table also empties the stock block, then reapplies the table's dates and
        /// report type.
        /// </summary>
        private void Table_Clear()
        {
            comBlock.Clear();
            table.UpdateReportDate(table.ReportDateList, table.ReportType, table.IsAsc);
        }
        #endregion
        #region 搜索
        private void IniIndSearch()
        {
            // The search area is drawn as a chart. The real text box is a WinForms control, added
            // to ParentControl once and kept hidden until HideControl sees a click in that area.
            indSearchChart = new SearchTextBoxChart(ParentControl);
            indSearchChart.Context = "输入拼音查找指标：";
            Charts.Add(indSearchChart);

            indSearchTextBox = new SearchTextBox(ParentControl);
            indSearchTextBox.BrowserType = browser_type;
            if (!ParentControl.Contains(indSearchTextBox))
                ParentControl.Controls.Add(indSearchTextBox);
            indSearchTextBox.Visible = false;
            indSearchTextBox.TreeNodeFocusEvent += IndSearchTextBox_TreeNodeFocusEvent;
            DataCore.DataCore.CreateInstance().SearchIndicatorDataReceived += FinacialCompareContainer_SearchIndicatorDataReceived;
        }
        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="obj"></param>
        private void FinacialCompareContainer_SearchIndicatorDataReceived(Data.DataCore.Analysis.Entity.SearchIndicatorResultEntity obj)
        {
            try
            {
                // Results are used only when they carry this container's _searchRequestId, a
                // non-empty CategoryCodes and a node list; anything else is logged and dropped.
                if (obj == null || !obj.RequestId.Equals(_searchRequestId) || string.IsNullOrEmpty(obj.CategoryCodes) || obj.NodeList == null || obj.CategoryCodes.Length == 0)
                {
                    LogUtility.LogTableMessage("数据中心关键点|指标搜索请求数据：没有获取到数据！");
                    return;
                }
                LogUtility.LogTableMessage("数据中心关键点|指标搜索请求数据：获取到数据！");
                // CategoryCodes is a '/'-separated path, and its last part is the node to select:
                // "a/b/c" selects "c".
                string[] arr = obj.CategoryCodes.Split('/');
                string nodeId = arr.Length != 0 ? arr[arr.Length - 1] : "";
                IndSearchTextBox_TreeNodeFocusEvent(obj.NodeList, nodeId);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("指标搜索定位:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        delegate void SelectedNodeHandler(string nodeId);
        /// <summary>
        /// Created once per container; results with any other RequestId are ignored.
        /// </summary>
        private String _searchRequestId = Guid.NewGuid().ToString();
        /// <summary>
        /// Adds the result's leaf nodes to the indicator tree, empties the caller's list to release
        /// it, and selects the node through Invoke, which blocks until the UI thread has done it.
        /// An empty node id only adds the nodes.
        /// </summary>
        private void IndSearchTextBox_TreeNodeFocusEvent(List<NodeData> nodeSource, string nodeId)
        {
            try
            {
                _mainIndexTree.AddLeafNodes(nodeSource);
                if (nodeSource != null)
                {
                    nodeSource.Clear();
                    nodeSource.TrimExcess();
                }
                if (string.IsNullOrEmpty(nodeId))
                    return;
                ParentControl.Invoke(new SelectedNodeHandler(this.SelectedNode), new object[] { nodeId });

            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("指标搜索定位：" + ex.Message + ex.StackTrace);
            }
        }

        private void SelectedNode(string nodeId)
        {
            _mainIndexTree.SelectNode(nodeId);
        }
        #endregion

        #region 数据请求
        /// <summary>
        /// The latest packet of each kind is kept in these fields; the MsgId lists record which
        /// replies are still expected.
        /// </summary>
        private FinancialCompareDataPacket compareDataPacket;
        private FinanceCustomerIndicatorDataPactet customerCompareDataPacket;
        private VerticalComparisonDataPacket verComparionDataPacket;
        private BlockCompareDataPacket blockCompareDataPacket;
        private List<int> compareDataMsgIdList = new List<int>();
        private List<int> customerCompareDataMsgIdList = new List<int>();
        private List<int> verComparionDataDataMsgIdList = new List<int>();
        private List<int> blockCompareDataMsgIdList = new List<int>();
        /// <summary>
        /// Packets waiting to be sent; Table_AllReqeustData sends them one at a time from the
        /// front.
        /// </summary>
        private List<DataPacketBase> dataPacketList = new List<DataPacketBase>();

        /// <summary>
        /// 动态比较和块分析
        /// </summary>
        /// <param name="stockEntityList"></param>
        /// <param name="reportIndciatorDict"></param>
        private void RequestVerComporsionData(List<StockEntity> stockEntityList, Dictionary<string, List<IndicatorEntity>> reportIndciatorDict)
        {
            // Queues a vertical comparison only when a base block is chosen and rate or ranking is
            // checked. StaticalType is "1" for rate, "2" for ranking and "1,2" for both.
            if (table.BaseBlock == null)
                return;
            if (!table.RankingChecked && !table.RateChecked)
                return;
            // Stocks are sent by code only.
            List<string> stockList = new List<string>(stockEntityList.Count);
            stockEntityList.ForEach(t => stockList.Add(t.StockCode));
            verComparionDataPacket = new VerticalComparisonDataPacket(stockList, reportIndciatorDict, table.ReportType, money);
            verComparionDataPacket.BaseBlockType = table.BaseBlock.Name;
            if (table.RateChecked)
                verComparionDataPacket.StaticalType = "1";
            if (table.RankingChecked)
            {
                if (string.IsNullOrEmpty(verComparionDataPacket.StaticalType))
                    verComparionDataPacket.StaticalType = "2";
                else
                    verComparionDataPacket.StaticalType += ",2";
            }
            verComparionDataDataMsgIdList.Add(verComparionDataPacket.MsgId);
            dataPacketList.Add(verComparionDataPacket);
        }

        private void RequestBlockCompare(Dictionary<string, List<IndicatorEntity>> reportIndciatorDict)
        {
            // Queues a block comparison for the distinct filter-item names. Nothing is queued when
            // there are no names or when no block statistic is checked. The base date is the base
            // year's ItemText followed by the base month's Name, and it is set only when a base
            // comparison is checked and both parts exist.
            List<string> publishCodeList = GetPulishCode();
            if (publishCodeList.Count == 0) return;
            {
                blockCompareDataPacket = new BlockCompareDataPacket(publishCodeList, reportIndciatorDict, table.ReportType, money);
                blockCompareDataPacket.StaticalType = GetStaticalInfo();
                if (string.IsNullOrEmpty(blockCompareDataPacket.StaticalType))
                    return;
                blockCompareDataPacket.StaticalCompareType = GetCompare();
                if ((table.BaseChecked || table.BaseRateChecked) && table.BaseYear != null && table.BaseYearMonth != null)
                    blockCompareDataPacket.BaseDataTime = table.BaseYear.ItemText + table.BaseYearMonth.Name;
                blockCompareDataMsgIdList.Add(blockCompareDataPacket.MsgId);
                dataPacketList.Add(blockCompareDataPacket);
            }
        }

        /// <summary>
        /// 辖区对比：left - 已添加的辖区 right - 参与计算的辖区
        /// 板块对比：left-right
        /// </summary>
        /// <returns></returns>
        private List<string> GetPulishCode()
        {
            // Returns the distinct Name values of the table's filter items in first-seen order, or
            // an empty list when there are none.
            List<string> publishCodeList = new List<string>();
            if (table.FilterItemList == null) return publishCodeList;
            table.FilterItemList.ForEach(t =>
            {
                if (!publishCodeList.Contains(t.Name))
                    publishCodeList.Add(t.Name);
            });
            return publishCodeList;
        }

        /// <summary>
        /// Joins codes for the checked block statistics in a fixed order: sum 1, average 2, rate 3,
        /// ranking 4. Sum and rate give "1,3", and nothing checked gives an empty string.
        /// </summary>
        private string GetStaticalInfo()
        {
            string type = "";
            if (table.BlockSumChecked)
                type = "1";
            if (table.BlockAvgChecked)
            {
                if (!string.IsNullOrEmpty(type)) type += "," + "2";
                else type = "2";
            }
            if (table.BlockRateChecked)
            {
                if (!string.IsNullOrEmpty(type)) type += "," + "3";
                else type = "3";
            }
            if (table.BlockRankingChecked)
            {
                if (!string.IsNullOrEmpty(type)) type += "," + "4";
                else type = "4";
            }
            return type;
        }

        /// <summary>
        /// Joins codes for the checked comparisons in a fixed order: SameChecked 1, SameRateChecked
        /// 2, HuanChecked 3, HuanRateChecked 4, BaseChecked 5, BaseRateChecked 6. Same, Huan and
        /// BaseRate give "1,3,6".
        /// </summary>
        private string GetCompare()
        {
            string type = "";
            if (table.SameChecked) type = "1";
            if (table.SameRateChecked)
            {
                if (!string.IsNullOrEmpty(type)) type += "," + "2";
                else type = "2";
            }
            if (table.HuanChecked)
            {
                if (!string.IsNullOrEmpty(type)) type += "," + "3";
                else type = "3";
            }
            if (table.HuanRateChecked)
            {
                if (!string.IsNullOrEmpty(type)) type += "," + "4";
                else type = "4";
            }
            if (table.BaseChecked)
            {
                if (!string.IsNullOrEmpty(type)) type += "," + "5";
                else type = "5";
            }
            if (table.BaseRateChecked)
            {
                if (!string.IsNullOrEmpty(type)) type += "," + "6";
                else type = "6";
            }
            return type;
        }

        /// <summary>
        /// Queues the main data request and the vertical comparison when there are stocks; the
        /// block comparison is queued even with no stocks. Nothing is sent until the table raises
        /// AllReqeustData.
        /// </summary>
        private void Table_RequestCompareIndicatorData(List<StockEntity> stockEntityList, Dictionary<string, List<IndicatorEntity>> reportIndciatorDict, string block)
        {
            if (stockEntityList.Count > 0)
            {
                compareDataPacket = new FinancialCompareDataPacket(stockEntityList, reportIndciatorDict, table.ReportType, money);
                compareDataPacket.BlockId = block;
                compareDataMsgIdList.Add(compareDataPacket.MsgId);
                dataPacketList.Add(compareDataPacket);
                RequestVerComporsionData(stockEntityList, reportIndciatorDict);
            }
            RequestBlockCompare(reportIndciatorDict);
        }
        
        private void Table_RequestCustomerIndicatorData(List<StockEntity> stockEntityList, List<string> reportDateList, List<IndicatorEntity> indicatorList)
        {
            // Creates one packet per indicator, each carrying the base block's code, Tag text and
            // name, or empty strings when there is no base block.
            if (stockEntityList.Count > 0 && indicatorList.Count > 0)
            {
                foreach (IndicatorEntity iEnt in indicatorList)
                {
                    customerCompareDataPacket = new FinanceCustomerIndicatorDataPactet(stockEntityList, iEnt, reportDateList, table.ReportType, money);
                    customerCompareDataPacket.BaseBlockCode = table.BaseBlock == null ? "" : table.BaseBlock.Code;
                    customerCompareDataPacket.BaseBlockInd = table.BaseBlock == null ? "" : table.BaseBlock.Tag.ToString();
                    customerCompareDataPacket.BaseBlockName = table.BaseBlock == null ? "" : table.BaseBlock.Name;
                    customerCompareDataMsgIdList.Add(customerCompareDataPacket.MsgId);
                    dataPacketList.Add(customerCompareDataPacket);
                }
            }
        }

        private void Table_AllReqeustData()
        {
            // Sends the head of the queue. Each reply handler calls this method again, so requests
            // go out one at a time in queue order, and an empty queue makes the table sort and
            // fill. If IsHasFlow returns false for ParentControl, the queue is dropped and nothing
            // is filled.
            if (dataPacketList != null && dataPacketList.Count > 0)
            {
                if (!DataCore.DataCore.CreateInstance().IsHasFlow(ParentControl))
                {
                    dataPacketList.Clear();
                    return;
                }
                DataPacketBase dataBase = dataPacketList[0];
                dataPacketList.Remove(dataBase);
                ConnectManager.CreateInstance().Request(dataBase);
            }
            else
            {
                table.SortAndFillData();
            }
        }
        #endregion
        #region 数据接收
        /// <summary>
        /// Routes replies by RequestId. Each case checks the MsgId against what this container
        /// asked for and ignores everything else. Data replies remove their MsgId only on success,
        /// then send the next queued packet whatever the outcome. Exceptions are logged.
        /// </summary>
        private void FinacialCompareContainer_DataPacketReceived(object sender, Data.Define.DataPacketEventArgs e)
        {
            try
            {
                switch (e.DataPacket.RequestId)
                {
                    case RequestType.IndicatorEntity:
                        if (e.DataPacket == null)
                            return;
                        // Only a reply to the latest single request is handled, and the entity is
                        // read back from the DataCore cache rather than from the packet.
                        if (indicatorEntityDataPacket != null)
                        {
                            if (e.DataPacket.MsgId != indicatorEntityDataPacket.MsgId)
                                return;
                            SingleIndicatorEntity(indicatorEntityDataPacket, true);
                        }
                        break;
                    case RequestType.IndicatorEntityList:
                        if (e.DataPacket == null || indicatorEntityListDataPacket == null || e.DataPacket.MsgId != indicatorEntityListDataPacket.MsgId)
                            return;
                        // The entities are read back from the cache for the requested category
                        // codes and stamped with CustomerId; a ReserveFlag 3 reply stops there, so
                        // trace requests never add to the table.
                        Dictionary<string, IndicatorEntity> resultDict = DataCore.DataCore.CreateInstance().GetIndicatorEntityListByCategoryCodes(indicatorEntityListDataPacket.CategoryCodeList, true);
                        if (resultDict == null)
                        {
                            LogUtility.LogTableMessage("数据中心关键点：右击添加多个指标，DataPacketReceived 无数据！请求返回 RequestId:" + e.DataPacket.RequestId);
                            return;
                        }
                        else
                        {
                            LogUtility.LogTableMessage("数据中心关键点：右击添加多个指标，请求返回 RequestId:" + e.DataPacket.RequestId);
                            List<IndicatorEntity> indicatorEntityList = new List<IndicatorEntity>();
                            foreach (KeyValuePair<string, IndicatorEntity> item in resultDict)
                            {
                                item.Value.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(item.Value);
                                indicatorEntityList.Add(item.Value);
                            }
                            if (e.DataPacket.ReserveFlag == 3)
                                return;
                            this.AfterReceivedIndicatorEntityList(indicatorEntityList, true);
                        }
                        break;
                    case RequestType.FinanncialCompareData:
                        if (!compareDataMsgIdList.Contains(e.DataPacket.MsgId))
                            return;
                        // Any tracked reply, even a failed one, re-enables the GetData button and
                        // sets the table's ExcuteButtonStatus to false, the value OnSheetChanged
                        // copies back into that button.
                        item_extra_data.IsDisabled = false;
                        table.ExcuteButtonStatus = false;
                        if (e.Success)
                        {
                            FinancialCompareDataPacket packet = e.DataPacket as FinancialCompareDataPacket;
                            compareDataMsgIdList.Remove(packet.MsgId);
                            table.ReceiveData(packet.TableDict, packet.ReportIndciatorDict);
                        }
                        Table_AllReqeustData();
                        break;
                    case RequestType.BlockAnysis:
                        if (!verComparionDataDataMsgIdList.Contains(e.DataPacket.MsgId))
                            return;
                        if (e.Success)
                        {
                            verComparionDataDataMsgIdList.Remove(e.DataPacket.MsgId);
                            // Nothing is taken from the packet here; the table is only told to
                            // refresh.
                            table.RefreshData();
                        }
                        Table_AllReqeustData();
                        break;
                    case RequestType.BlockCompare:
                        if (!blockCompareDataMsgIdList.Contains(e.DataPacket.MsgId))
                            return;
                        if (e.Success)
                        {
                            blockCompareDataMsgIdList.Remove(e.DataPacket.MsgId);
                            table.RefreshData();
                            table.RefreshEmChartData();
                        }
                        Table_AllReqeustData();
                        break;
                    case RequestType.FinancelCustomerIndicatorData:
                        if (!customerCompareDataMsgIdList.Contains(e.DataPacket.MsgId))
                            return;
                        if (e.Success)
                        {
                            customerCompareDataMsgIdList.Remove(e.DataPacket.MsgId);
                            table.RefreshData();
                            table.RefreshEmChartData();
                        }
                        Table_AllReqeustData();
                        break;
                    // Block data replies are ignored by this screen.
                    case RequestType.BlockData:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Finishes a single-indicator request according to the click type it was sent with.
        /// Double-click adds the entity, but only when isDoubleCLick is true, as
        /// FinacialCompareContainer_DataPacketReceived passes it. Right-click shows the description
        /// and resets the packet to DoubleClick, and left-click collects the entity. A missing
        /// cache entry ends the method.
        /// </summary>
        private void SingleIndicatorEntity(IndicatorEntityDataPacket indicatorEntityData, bool isDoubleCLick)
        {
            try
            {
                IndicatorEntity indicatorEntity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(indicatorEntityData.CategoryCode);
                if (indicatorEntity == null)
                    return;
                switch (indicatorEntityData.ClickType)
                {
                    case CommonEnumerators.MouseClickType.DoubleClick:
                        if (isDoubleCLick)
                        {
                            AfterReceivedIndicatorEntity(indicatorEntity);
                        }
                        break;
                    case CommonEnumerators.MouseClickType.RightClick:
                        indicatorEntityData.ClickType = CommonEnumerators.MouseClickType.DoubleClick;
                        TreeEventOpreateHelper.ShowIndicatorDesc(indicatorEntity, ParentControl);
                        break;
                    case CommonEnumerators.MouseClickType.LeftClick:
                        TreeEventOpreateHelper.BatchCollect(browser_type, new List<IndicatorEntity>() { indicatorEntity }, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        delegate void AfterReceivedIndicatorEntityEventHandler(IndicatorEntity indicatorEntity);
        /// <summary>
        /// Posts the add to ParentControl's UI thread with BeginInvoke and returns at once; without
        /// a ParentControl the entity is dropped.
        /// </summary>
        private void AfterReceivedIndicatorEntity(IndicatorEntity indicatorEntity)
        {
            if (ParentControl != null)
                ParentControl.BeginInvoke(new AfterReceivedIndicatorEntityEventHandler(AfterReceivedIndicatorEntityEvent), new object[] { indicatorEntity });
        }

        /// <summary>
        /// Runs on the UI thread: stamps CustomerId, adds the one entity to the table and updates
        /// the sheet's counters. Errors are logged.
        /// </summary>
        private void AfterReceivedIndicatorEntityEvent(IndicatorEntity indicatorEntity)
        {
            try
            {
                indicatorEntity.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(indicatorEntity);
                table.AddIndicator(new List<IndicatorEntity>() { indicatorEntity }, false);
                _hTabSheet.CheckedState(table.IndicatorList == null ? 0 : table.IndicatorList.Count, table.TableStockDict == null ? 0 : table.TableStockDict.Count, 0);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("弹出参数面板：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        delegate void AfterReceivedIndicatorEntityListEventHandler(List<IndicatorEntity> indicatorEntity, bool isAddIndicator);
        /// <summary>
        /// List version of AfterReceivedIndicatorEntity; it also posts with BeginInvoke and does
        /// nothing without a ParentControl.
        /// </summary>
        private void AfterReceivedIndicatorEntityList(List<IndicatorEntity> indicatorEntity, bool isAddIndicator)
        {
            if (ParentControl != null)
                ParentControl.BeginInvoke(new AfterReceivedIndicatorEntityListEventHandler(AfterReceivedIndicatorEntityListEvent), new object[] { indicatorEntity, isAddIndicator });
        }

        /// <summary>
        /// Stamps CustomerId on every entity, adds the whole list to the table in one call, then
        /// updates the sheet's counters.
        /// </summary>
        private void AfterReceivedIndicatorEntityListEvent(List<IndicatorEntity> indicatorEntityList, bool isAddIndicator)
        {
            try
            {
                List<IndicatorEntity> setIndList = new List<IndicatorEntity>();
                foreach (IndicatorEntity iEntity in indicatorEntityList)
                {
                    iEntity.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(iEntity);
                    if (!item_extra_data.IsDisabled)
                        setIndList.Add(iEntity);
                }
                table.AddIndicator(indicatorEntityList, false);
                _hTabSheet.CheckedState(table.IndicatorList == null ? 0 : table.IndicatorList.Count, table.TableStockDict == null ? 0 : table.TableStockDict.Count, 0);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("弹出参数面板：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        #endregion

        #region 按钮
        /// <summary>
        /// The calculator form is created on demand and disposed after each use, so each opening
        /// starts fresh and the delete handler is detached before disposal.
        /// </summary>
        private void InitCalculateIndicatorForm()
        {
            if (_calculateIndicatorForm == null)
            {
                _calculateIndicatorForm = new IndicatorCalculatorForm(browser_type);
                _calculateIndicatorForm.DeleteCustomerIndicatorEvent += _calculateIndicatorForm_DeleteCustomerIndicatorEvent;
            }
        }

        private void DisposeCalculateIndicatorForm()
        {
            if (_calculateIndicatorForm != null)
            {
                _calculateIndicatorForm.DeleteCustomerIndicatorEvent -= _calculateIndicatorForm_DeleteCustomerIndicatorEvent;
                _calculateIndicatorForm.Dispose();
                _calculateIndicatorForm = null;
            }
        }

        /// <summary>
        /// Codes deleted in the calculator are removed from the table; an empty or null list
        /// changes nothing.
        /// </summary>
        private void _calculateIndicatorForm_DeleteCustomerIndicatorEvent(List<int> customerIndicatorIdList, List<string> delIndCodeList)
        {
            if (delIndCodeList == null || delIndCodeList.Count == 0)
                return;
            table.UpdateIndicator(delIndCodeList, null, null);
            _hTabSheet.CheckedState(table.IndicatorList == null ? 0 : table.IndicatorList.Count, table.TableStockDict == null ? 0 : table.TableStockDict.Count, 0);
        }

        /// <summary>
        /// Must run after IniButtons, because every item it decorates is created there; the Excel
        /// and back buttons take their backgrounds from image files in PathUtility.ImagePath.
        /// </summary>
        private void IniImage()
        {
            item_extra_data.Icon = ImageIconManager.ButtonRun_icon_Image;
            item_extra_data.DisabledImage = ImageIconManager.ButtonRun_Disable_Image;
            item_extra_data.DisabledImageHover = ImageIconManager.ButtonRun_Disable_Image_Hover;
            item_extra_data.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
            item_extra_data.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;

            item_anysis.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
            item_anysis.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;
            item_anysis.Icon = ImageIconManager.Anysis_Image;
            item_anysis.Icon_Hover = ImageIconManager.Anysis_Image_Hover;

            item_block_compare.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
            item_block_compare.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;
            item_block_compare.Icon = ImageIconManager.Compare_Image;
            item_block_compare.Icon_Hover = ImageIconManager.Compare_Image_Hover;

            item_ind_calc.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
            item_ind_calc.Back_Down_Image = ImageIconManager.Menu_ButtonExpand_Down_Image;
            item_ind_calc.Back_Moving_Image = ImageIconManager.Menu_ButtonExpand_Moving_Image;
            item_ind_calc.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;
            item_ind_calc.Icon = ImageIconManager.Menu_ButtonIndicatorCa_Image;
            item_ind_calc.Icon_Hover = ImageIconManager.Menu_ButtonIndicatorCa_Image_Hover;

            item_style.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
            item_style.Back_Down_Image = ImageIconManager.Menu_ButtonExpand_Down_Image;
            item_style.Back_Moving_Image = ImageIconManager.Menu_ButtonExpand_Moving_Image;
            item_style.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;
            item_style.Icon = ImageIconManager.Style_Image;
            item_style.Icon_Hover = ImageIconManager.Style_Image_Hover;

            item_stock_ind_shape.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
            item_stock_ind_shape.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;
            item_stock_ind_shape.Icon = ImageIconManager.Stock_Ind_Shape_Image;
            item_stock_ind_shape.Icon_Hover = ImageIconManager.Stock_Ind_Shape_Image_Hover;
            item_stock_ind_shape.Back_Down_Image = ImageIconManager.Menu_ButtonExpand_Down_Image;
            item_stock_ind_shape.Back_Moving_Image = ImageIconManager.Menu_ButtonExpand_Moving_Image;

            item_edit_ind.Icon = ImageIconManager.Menu_ButtonEditParam_Image;
            item_edit_ind.Icon_Hover = ImageIconManager.Menu_ButtonEditParam_Image_Hover;
            item_edit_ind.Back_Down_Image = ImageIconManager.Menu_Button_Down_Image;
            item_edit_ind.Back_Moving_Image = ImageIconManager.Menu_Button_Moving_Image;

            item_money.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
            item_money.Back_Down_Image = ImageIconManager.Menu_ButtonExpand_Down_Image;
            item_money.Back_Moving_Image = ImageIconManager.Menu_ButtonExpand_Moving_Image;
            item_money.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;
            item_money.Icon = ImageIconManager.Money_Image;
            item_money.Icon_Hover = ImageIconManager.Money_Image_Hover;

            item_template.Icon = ImageIconManager.Menu_ButtonSaveModel_Image;
            item_template.Icon_Hover = ImageIconManager.Menu_ButtonSaveModel_Image_Hover;
            item_template.Back_Down_Image = ImageIconManager.Menu_ButtonExpand_Down_Image;
            item_template.Back_Moving_Image = ImageIconManager.Menu_ButtonExpand_Moving_Image;
            item_template.Expand_Icon = ImageIconManager.Menu_ButtonExpand_Image;
            item_template.Expand_Right_Image = ImageIconManager.Menu_ButtonExpand_RightDown_Image;

            item_excel.Icon = ImageIconManager.Menu_ButtonExcel_Image;
            item_excel.Icon_Hover = ImageIconManager.Menu_ButtonExcel_Image_Hover;
            item_excel.Back_Down_Image = ImageIconManager.GetImage(PathUtility.ImagePath + "menu_button.png", 100, new Point(90, 0), 85, 22);
            item_excel.Back_Moving_Image = ImageIconManager.GetImage(PathUtility.ImagePath + "menu_button.png", 100, new Point(0, 0), 85, 22);

            item_help.Icon = ImageIconManager.Menu_Help_Normal_Image;
            item_help.Back_Down_Image = ImageIconManager.Menu_Help_Down_Image;
            item_help.Back_Moving_Image = ImageIconManager.Menu_Help_Moving_Image;

            item_old.Back_Moving_Image = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", 62, new Point(0, 0), 62, 22);
            item_old.Back_Down_Image = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", 62, new Point(124, 0), 62, 22);
        }

        private void IniButtons()
        {
            // Builds the toolbar in display order; widths and spacing are DPI-scaled, except the
            // separator lines' fixed 2 and 3 pixels.
            int w = DPIHelper.Instance.GetDPIValue(81);
            int padding = DPIHelper.Instance.GetDPIValue(10);
            int margon = DPIHelper.Instance.GetDPIValue(10);

            item_extra_data = new HtabItem() { Id = "GetData", Caption = "提取数据", Padding = DPIHelper.Instance.GetDPIValue(8), Margon = margon, Width = w };
            HtabItem item_line1 = new HtabItem() { ItemType = HtabItem.HabItemType.Line, Id = "f", Width = 2, Margon = 3 };
            item_anysis = new HtabItem() { Id = "anysis", Caption = "纵比分析", Padding = padding, Margon = margon, Width = w };
            // The block button reads "板块对比" for FinancialCompare and "辖区对比" for other types; both
            // go to the "compare" case.
            item_block_compare = new HtabItem() { Id = "compare", Caption = browser_type == BrowserType.FinancialCompare ? "板块对比" : "辖区对比", Padding = padding, Margon = margon, Width = w };
            item_ind_calc = new HtabItem() { Id = "IndicatorCalculation", Caption = "指标计算", Padding = padding, Margon = margon, Width = DPIHelper.Instance.GetDPIValue(92) };
            HtabItem item_line2 = new HtabItem() { ItemType = HtabItem.HabItemType.Line, Id = "s", Width = 2, Margon = 3 };

            item_style = new HtabItem() { Id = "style", Caption = "样式选择", Padding = padding, Margon = margon, Width = item_ind_calc.Width };
            item_stock_ind_shape = new HtabItem() { Id = "stock_ind_shape", Caption = "显示图形", Padding = padding, Margon = margon, Width = item_ind_calc.Width };
            item_edit_ind = new HtabItem() { Id = "editind", Caption = "修改指标", Padding = padding, Margon = margon, Width = w };
            item_money = new HtabItem() { Id = "money", Caption = "币种选择", Padding = padding, Margon = margon, Width = item_ind_calc.Width };
            HtabItem item_line3 = new HtabItem() { ItemType = HtabItem.HabItemType.Line, Id = "t", Width = 2, Margon = 3 };

            item_template = new HtabItem() { Id = "SaveModel", Caption = "保存模板", Padding = padding, Margon = margon, Width = item_ind_calc.Width };
            item_excel = new HtabItem() { Id = "excel", Caption = "导出EXCEL", Padding = padding, Margon = margon, Width = DPIHelper.Instance.GetDPIValue(104) };

            item_help = new HtabItem() { Id = "Helper", Caption = "使用帮助", Margon = margon, Width = DPIHelper.Instance.GetDPIValue(14) };
            // item_old has width 0 unless the type is FinancialCompare, and only that type puts it
            // in the list.
            item_old = new HtabItem() { Id = "RetuOld", Caption = "返回旧版", Padding = 3, Margon = 6, Width = browser_type == BrowserType.FinancialCompare ? DPIHelper.Instance.GetDPIValue(81) : 0 };

            // The hidden "+" item is as wide as two characters of the 10-point font.
            HtabItem comboxItem = new HtabItem() { Id = "combox", Caption = "+", IsHide = true, Width = (int)FontManager.CurrentFont.SzCharFont10.Width * 2 };
            List<HtabItem> list = new List<HtabItem>() { item_extra_data, item_line1, item_ind_calc, item_anysis, item_block_compare, item_line2, item_style, item_stock_ind_shape, item_edit_ind, item_money, item_line3, item_template, item_excel, item_help, comboxItem };
            // Inserting at Count - 2 places item_old before item_help and the hidden item.
            if (browser_type == BrowserType.FinancialCompare)
                list.Insert(list.Count - 2, item_old);

            // Broker screens have no currency button.
            if (browser_type == BrowserType.BrokerFinancialCompare)
                list.Remove(item_money);

            _hbuttons = new HtabButtons(list, browser_type);
            Charts.Add(_hbuttons);
            _hbuttons.ButtonClick += _hbuttons_ButtonClick;
            _hbuttons.DropContextMenuSelectedItem += _hbuttons_DropContextMenuSelectedItem;
        }
        /// <summary>
        /// Handles dropdown choices: "s1" to "s4" switch style, "1" to "4" switch currency, and two
        /// toggles switch the comparison columns. Style and currency are saved for later sessions
        /// but applied only to the current table; other tables get the currency when their sheet is
        /// selected.
        /// </summary>
        private void _hbuttons_DropContextMenuSelectedItem(Item item)
        {
            switch (item.Name)
            {
                // 样式
                case "s1":
                case "s2":
                case "s3":
                case "s4":
                    table.SwapStyle(item.Name, false);
                    SerializeFormatHelper.SaveStyle(item.Name);
                    _hbuttons.SetStyle(item, !item.Checked);
                    break;
                // 编辑指标和模板
                case "ind":
                    List<string> usingList = GetUsingCustomerIndicator();
                    ParameterManagerNew.Intance.IndicatorM(browser_type, usingList, null, ParentControl);
                    break;
                // 批量引入
                case "exporttemplate":
                    ImportTemplate("", false);
                    break;
                // 数据同步
                case "synctemplate":
                    UserDataSyncForm syncForm = new UserDataSyncForm();
                    syncForm.ShowDialog();
                    break;
                // 币种
                case "1":
                case "2":
                case "3":
                case "4":
                    SerializeFormatHelper.SaveMoney(item.Name);
                    _hbuttons.SetMoney(item, !item.Checked);
                    // money is the currency sent with every later data packet and template save.
                    money = item.Name;
                    table.Money = money;
                    break;
                case "zongbi_compare":
                    item.Checked = !item.Checked;
                    table.IsShowCompare = item.Checked;
                    break;
                case "block_compare":
                    item.Checked = !item.Checked;
                    table.IsShowBlockCompare = item.Checked;
                    break;
            }
        }
        private void _hbuttons_ButtonClick(string currentId)
        {
            // Every click first hides the comparison popup, and focus returns to the container
            // afterwards; exceptions are logged with the button id.
            try
            {
                HideVerControl();
                switch (currentId)
                {
                    case "GetData":
                        table.ExcuteData();
                        break;
                    // 纵比分析
                    case "anysis":
                        // The popup is loaded from the current table before it is shown, so it
                        // reflects this sheet, and it is placed under the analysis button in
                        // screen coordinates.
                        comparisonDrop.Comparison.SameChecked = table.SameChecked;
                        comparisonDrop.Comparison.SameRateChecked = table.SameRateChecked;
                        comparisonDrop.Comparison.HuanChecked = table.HuanChecked;
                        comparisonDrop.Comparison.HuanRateChecked = table.HuanRateChecked;
                        comparisonDrop.Comparison.BaseChecked = table.BaseChecked;
                        comparisonDrop.Comparison.BaseRateChecked = table.BaseRateChecked;
                        comparisonDrop.Comparison.SumChecked = table.SumChecked;
                        comparisonDrop.Comparison.AvgChecked = table.AvgChecked;
                        comparisonDrop.Comparison.RateChecked = table.RateChecked;
                        comparisonDrop.Comparison.RankingChecked = table.RankingChecked;
                        comparisonDrop.Comparison.BaseYear = table.BaseYear;
                        comparisonDrop.Comparison.BaseYearMonth = table.BaseYearMonth;
                        comparisonDrop.Comparison.BaseBlock = table.BaseBlock;
                        Point ptLocation = new System.Drawing.Point(item_anysis.ClientRectangle.Left, item_anysis.ClientRectangle.Bottom);
                        comparisonDrop.Visible = true;
                        comparisonDrop.Location = ParentControl.PointToScreen(ptLocation);
                        break;
                    //板块/辖区对比
                    case "compare":
                        // Both dialogs are modal; their choices reach the table through AddBlock
                        // while the dialog is open, and each dialog is disposed when it closes.
                        if (browser_type == BrowserType.FinancialCompare)
                        {
                            blockCompare = new BlockCompare(browser_type);
                            blockCompare.AddBlock += BlockCompare_AddBlock;
                            blockCompare.IsHasSum = table.BlockSumChecked;
                            blockCompare.IsHasAvg = table.BlockAvgChecked;
                            blockCompare.IsHasRate = table.BlockRateChecked;
                            blockCompare.IsHasRanking = table.BlockRankingChecked;
                            blockCompare.SetListItem(table.BlockAllList, table.FilterItemList, table.BlockStock, table.BlockIdNameDict);
                            if (blockCompare.ShowDialog() == DialogResult.OK)
                            {
                            }
                            blockCompare.Dispose1();
                        }
                        if (browser_type == BrowserType.BrokerFinancialCompare)
                        {
                            blockAreaCompare = new BrokerAreaCompare(browser_type);
                            blockAreaCompare.IsHasSum = table.BlockSumChecked;
                            blockAreaCompare.IsHasAvg = table.BlockAvgChecked;
                            blockAreaCompare.IsHasRate = table.BlockRateChecked;
                            blockAreaCompare.IsHasRanking = table.BlockRankingChecked;
                            blockAreaCompare.FilterItemList = table.FilterItemList;
                            blockAreaCompare.AddBlock += BlockAreaCompare_AddBlock;
                            if (blockAreaCompare.ShowDialog() == DialogResult.OK)
                            {
                            }
                            blockAreaCompare.Dispose();
                            blockAreaCompare = null;
                        }
                        break;
                    // 指标计算
                    case "IndicatorCalculation":
                        // The calculator gets the table's indicators keyed by position 0, 1, 2 and
                        // so on. The codes of existing custom indicators decide whether each
                        // returned indicator updates a column or is added. The button stays
                        // disabled while the modal form is open.
                        item_ind_calc.IsDisabled = true;
                        Dictionary<int, IndicatorEntity> indicatorDic = new Dictionary<int, IndicatorEntity>();
                        List<string> existIndicatorList = new List<string>();
                        if (table.IndicatorList != null)
                        {
                            int i = 0;
                            table.IndicatorList.ForEach(t =>
                            {
                                indicatorDic[i] = t;
                                i++;
                                if (t.CustomIndicator != null)
                                    existIndicatorList.Add(t.IndicatorCode);
                            });
                        }

                        if (indicatorDic.Count > 0)
                        {
                            InitCalculateIndicatorForm();
                            _calculateIndicatorForm.SetDataSouce(indicatorDic);
                            if (_calculateIndicatorForm.ShowDialog() == DialogResult.OK)
                            {
                                List<IndicatorEntity> indList = _calculateIndicatorForm.GetIndicators();
                                if (indList != null)
                                {
                                    List<IndicatorEntity> addIndList = new List<IndicatorEntity>();
                                    List<IndicatorEntity> updateIndList = new List<IndicatorEntity>();
                                    foreach (IndicatorEntity item in indList)
                                    {
                                        if (existIndicatorList.Contains(item.IndicatorCode))
                                        {
                                            updateIndList.Add(item);
                                        }
                                        else
                                        {
                                            addIndList.Add(item);
                                        }
                                    }
                                    if (addIndList.Count > 0)
                                        table.AddIndicator(addIndList, false);
                                    if (updateIndList.Count > 0)
                                        table.UpdateCustomerData(updateIndList);
                                }
                            }
                        }
                        DisposeCalculateIndicatorForm();
                        item_ind_calc.IsDisabled = false;
                        _hTabSheet.CheckedState(table.IndicatorList == null ? 0 : table.IndicatorList.Count, table.TableStockDict == null ? 0 : table.TableStockDict.Count, 0);
                        break;
                    case "style":
                        break;
                    case "stock_ind_shape":
                        // IsDisabled doubles as the chart-open state: each click flips it and
                        // passes the new value to OpenShape, and OnSheetChanged copies IsOpenShape
                        // back into it.
                        item_stock_ind_shape.IsDisabled = !item_stock_ind_shape.IsDisabled;
                        _hbuttons.Refresh();
                        table.OpenShape(item_stock_ind_shape.IsDisabled);
                        break;
                    // 指标编辑
                    case "editind":
                        ModifyIndicator();
                        break;
                    case "SaveModel":
                        // The save button is disabled only while the synchronous save runs.
                        item_template.IsDisabled = true;
                        table.SaveTemplate(_hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption, money, comBlock.ItemList, reportDateUI.QuarterSelected);
                        item_template.IsDisabled = false;
                        break;
                    case "excel":
                        table.Excel(_hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption);
                        break;
                    case "Helper":
                        // The help page address comes from the URL server list, with a different
                        // article for broker screens.
                        string url = EmHost.PublicInterfaceForModel.GetUrlFromUrlServerList("CLUBJG");
                        string helper = browser_type == BrowserType.BrokerFinancialCompare ? url + "/?/article/3024" : url + "/?/article/2873";
                        ServiceHelper.GetService<IApp>().OpenPage("使用说明", helper, false);
                        break;
                    case "RetuOld":
                        // The back button opens the older page, parented to ParentControl's handle
                        // when there is one.
                        IntPtr ptr = ParentControl != null ? ParentControl.Handle : IntPtr.Zero;
                        ServiceHelper.GetService<IApp>().OpenPage("财务纵比", "EM://FinancialCompare?modType=stock", false, ptr);
                        break;
                }
                SetFocuse(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("按钮事件：" + ex.Message + ex.StackTrace + " currentId=" + currentId);
            }
        }

        private void HideVerParisonForm()
        {
            if (comparisonDrop != null && comparisonDrop.Visible)
                comparisonDrop.Visible = false;
        }

        /// <summary>
        /// Each change is passed only when the form reports it; null means that aspect stays as it
        /// is.
        /// </summary>
        private void ModifyIndicator()
        {
            BatchEditIndicatorFinancialForm editForm = new BatchEditIndicatorFinancialForm();
            editForm.IndicatorUnitStringDict = table.IndicatorUnitStringDict;
            editForm.IndicatorUnitValueDict = table.IndicatorUnitValueDict;
            editForm.IndicatorList = table.IndicatorList;
            if (editForm.ShowDialog() == DialogResult.OK)
            {
                List<string> delIndCodeList = null;
                List<IndicatorEntity> indicatorEntityList = null;
                Dictionary<string, string> updateUnitDict = null;
                if (editForm.IsDeleteIndicator)
                    delIndCodeList = editForm.DeleteIndicator;
                if (editForm.IsSort)
                    indicatorEntityList = editForm.GetSortIndicator();
                if (editForm.IsUpdateUnit)
                    updateUnitDict = editForm.GetUpdateUnitInfo();
                table.UpdateIndicator(delIndCodeList, updateUnitDict, indicatorEntityList);
                _hTabSheet.CheckedState(table.IndicatorList == null ? 0 : table.IndicatorList.Count, table.TableStockDict == null ? 0 : table.TableStockDict.Count, 0);
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// The setter runs OnSheetChanged before storing the new id, and only when the id changes,
        /// so the handler still sees the old id.
        /// </summary>
        private string currentSheetId
        {
            get { return _currentSheetId; }
            set
            {
                if (value != _currentSheetId)
                {
                    OnSheetChanged(_currentSheetId, value);
                    _currentSheetId = value;
                }
            }
        }

        /// <summary>
        /// Called with a click location: the search text box shows when the click falls in the
        /// search area and hides otherwise, and the stock block hides its helper based on the same
        /// location.
        /// </summary>
        public void HideControl(Point location)
        {
            if (indSearchChart.ClientRectangle.Contains(location))
            {
                indSearchTextBox.Visible = true;
            }
            else
            {
                if (indSearchTextBox.Visible)
                    indSearchTextBox.Visible = false;
            }

            comBlock.HideSecuAsst(location);
        }

        /// <summary>
        /// Hides the popup through Invoke, which waits for the UI thread.
        /// </summary>
        private void HideVerControl()
        {
            if (comparisonDrop.Visible)
                ParentControl.Invoke(new HideVerParisonControl(HideVerParisonForm));
        }
        #endregion

        /// <summary>
        /// Offers a retry when the personal tab's error icon is clicked, where a dictionary value
        /// of false marks a failure. Later checks override earlier ones, so a download failure wins
        /// over an upload failure, and the chosen message also selects the action taken on OK.
        /// Template failures are then handled the same way in a second prompt.
        /// </summary>
        private void _hTabIndex_ShowErrorInfo(string id)
        {
            string str = "";
            if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.CollectInd))
            {
                if (!UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.CollectInd]) str = uploadmyMsg;
            }

            if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.CustomerInd))
            {
                if (!UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.CustomerInd]) str = uploadmyMsg;
            }

            if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.CollectInd))
            {
                if (!UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.CollectInd]) str = downmyMsg;
            }

            if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.CustomerInd))
            {
                if (!UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.CustomerInd]) str = downmyMsg;
            }

            if (string.IsNullOrEmpty(str)) return;

            if (DialogResult.OK == MessageHelper.MessageShow("提示", str, CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OKANDCANCEL))
            {
                switch (str)
                {
                    // The switch compares the message text, so the constants double as keys.
                    case downmyMsg:
                        UpDownFile.Intance.DownMyIndicator();
                        break;
                    case uploadmyMsg:
                        UpDownFile.Intance.UpLoadCustomerInfoSync();
                        UpDownFile.Intance.UpLoadCollectInfoSync();
                        break;
                }
            }

            string tempstr = "";
            if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.Template))
            {
                if (!UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.Template]) tempstr = uploadTemplateMsg;
            }

            if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.New3BroadTemplate))
            {
                if (!UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.New3BroadTemplate]) tempstr = uploadTemplateMsg;
            }

            if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.Template))
            {
                if (!UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.Template]) tempstr = downTemplateMsg;
            }

            if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.New3BroadTemplate))
            {
                if (!UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.New3BroadTemplate]) tempstr = downTemplateMsg;
            }

            if (string.IsNullOrEmpty(tempstr)) return;

            if (DialogResult.OK == MessageHelper.MessageShow("提示", tempstr, CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OKANDCANCEL))
            {
                if (tempstr == downTemplateMsg)
                {
                    UpDownFile.Intance.DownLoadTemplateSync(false);
                }
                else
                {
                    // New3Board screens upload templates through their own sync call.
                    if (browser_type == BrowserType.New3Board)
                        UpDownFile.Intance.UpLoadNew3BroadSync();
                    else
                        UpDownFile.Intance.UpLoadTemplateSync();
                }
            }
        }
        /// <summary>
        /// Polls the sync state for the error icon; see Timer_Tick.
        /// </summary>
        Timer timer;
        const string uploadmyMsg = "我的指标上传失败,是否重新上传";
        const string downmyMsg = "我的指标下载失败,请重新下载.";
        const string uploadTemplateMsg = "模板上传失败,是否重新上传";
        const string downTemplateMsg = "模板下载失败,请重新下载.";
        /// <summary>
        /// Keeps the error icon on the one tab of my indicators and templates in line with the
        /// sync state of both. Only a real change triggers RefreshError. A missing dictionary
        /// entry counts as success, and any exception is ignored.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The icon lives on the only item of the personal tab strip.
                if (_hTabIndex1._itemList == null || _hTabIndex1._itemList.Count != 1) return;

                bool isOK = false;
                // Each flag starts true, so a missing dictionary entry counts as success.
                bool b1 = true, b2 = true, b3 = true, b4 = true;

                if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.Template))
                    b1 = UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.Template];

                if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.New3BroadTemplate))
                    b2 = UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.New3BroadTemplate];

                if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.Template))
                    b3 = UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.Template];

                if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.New3BroadTemplate))
                    b4 = UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.New3BroadTemplate];

                // Templates share the tab with my indicators, so their failure joins the check below.
                bool isTemplateError = !b1 || b1 == false || b2 == false || !b3 || !b4;

                // The same flags are reused for the indicator checks.
                b1 = true; b2 = true; b3 = true; b4 = true;

                if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.CollectInd))
                    b1 = UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.CollectInd];

                if (UpDownFile.Intance.DownErrorDict.ContainsKey(UpDownFile.DownFileType.CustomerInd))
                    b2 = UpDownFile.Intance.DownErrorDict[UpDownFile.DownFileType.CustomerInd];

                if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.CollectInd))
                    b3 = UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.CollectInd];

                if (UpDownFile.Intance.UpLoadErrorDict.ContainsKey(UpDownFile.DownFileType.CustomerInd))
                    b4 = UpDownFile.Intance.UpLoadErrorDict[UpDownFile.DownFileType.CustomerInd];

                // Any failed indicator download or upload, or any template failure, sets the icon;
                // the icon changes only when its state differs.
                if (isTemplateError || !b1 || b1 == false || !b3 || b2 == false || b4 == false || !b2 || !b4)
                {
                    if (!_hTabIndex1._itemList[0].IsShowErrorIcon)
                    {
                        isOK = true;
                        _hTabIndex1._itemList[0].IsShowErrorIcon = true;
                    }
                }
                else
                {
                    if (_hTabIndex1._itemList[0].IsShowErrorIcon)
                    {
                        isOK = true;
                        _hTabIndex1._itemList[0].IsShowErrorIcon = false;
                    }
                }
                if (isOK) _hTabIndex1.RefreshError();
            }
            catch
            {
            }
        }

        #region 页签
        /// <summary>
        /// Each deleted sheet's table leaves Charts, is disposed and is dropped from tableDict; ids
        /// with no table are skipped.
        /// </summary>
        private void _hTabSheet_DeleteChanged(List<string> list)
        {
            foreach (string id in list)
            {
                if (!tableDict.ContainsKey(id))
                    continue;
                Charts.Remove(tableDict[id]);
                FinancialCompareTable delTable = tableDict[id];
                delTable.Dispose();
                tableDict.Remove(id);
            }
        }

        /// <summary>
        /// Routes through currentSheetId, which swaps tables, then redraws everything.
        /// </summary>
        private void _hTabSheet_SelectChanged(string currentid)
        {
            currentSheetId = currentid;
            InvalidateAll();
        }

        /// <summary>
        /// Swaps the shared table and stock block to sheet newId. The block's items and stocks are
        /// copied first, because the block is shared and loading the new sheet overwrites them; the
        /// copies go back to the old sheet's table at the end. A sheet without a table gets a new
        /// one from CreateTable, with defaults and, unless a template is opening, the previous
        /// sheet's stocks. Data is requested when the table's report type differs from the panel's.
        /// </summary>
        private void OnSheetChanged(string oldId, string newId)
        {
            lock (lockTable)
            {
                try
                {
                    if (tableDict == null)
                        return;
                    List<Item> oldItemList = new List<Item>();
                    if (comBlock.ItemList != null)
                        oldItemList.AddRange(comBlock.ItemList);
                    Dictionary<string, StockEntity> oldStockDict = new Dictionary<string, StockEntity>();
                    if (comBlock.StockDict != null)
                    {
                        foreach (string key in comBlock.StockDict.Keys)
                        {
                            oldStockDict[key] = comBlock.StockDict[key];
                        }
                    }
                    bool isRequest = false;
                    if (tableDict.ContainsKey(newId))
                    {
                        // For an existing sheet, its table, stocks and items are restored, and the
                        // date panel is rebuilt from its parseable dates.
                        table = tableDict[newId];
                        comBlock.StockDict = table.StockDict;
                        comBlock.ItemList = table.ItemList;
                        List<string> reportDateList = new List<string>();
                        foreach (string reportDate in table.ReportDateList)
                        {
                            DateTime dd;
                            if (DateTime.TryParse(reportDate, out dd))
                            {
                                reportDateList.Add(reportDate);
                            }
                        }
                        // Compared before SetUI changes the panel.
                        isRequest = table.ReportType != reportDateUI.ReportParamter;
                        reportDateUI.QuarterSelected = table.QuarterSelected;
                        reportDateUI.SetUI(reportDateList, table.ReportType, table.TimeSpan, table.StartYear, table.EndYear);
                    }
                    else
                    {
                        // For a new sheet, table still refers to the previous sheet's table here,
                        // so the block items are copied from it, or built from the old stocks when
                        // it has no items.
                        List<Item> comBlockItemList = new List<Item>();
                        if (table.ItemList != null)
                        {
                            table.ItemList.ForEach(t =>
                            {
                                Item newItem = new Item() { Id = t.Id, ItemText = t.ItemText, Item_Type = t.Item_Type, Name = t.Name };
                                comBlockItemList.Add(newItem);
                            });
                        }
                        else
                        {
                            if (oldStockDict.Count > 0)
                            {
                                foreach (string key in oldStockDict.Keys)
                                {
                                    StockEntity stock = oldStockDict[key];
                                    comBlockItemList.Add(new Item() { Checked = false, ItemText = stock.StockName, Item_Type = Item.ItemType.Text, Name = stock.StockCode });
                                }
                            }
                        }
                        CreateTable();
                        // A ReportType of 0 is replaced by 1 for FinancialCompare and by 4
                        // otherwise.
                        if (table.ReportType == 0)
                        {
                            table.ReportType = browser_type == BrowserType.FinancialCompare ? 1 : 4;
                        }
                        isRequest = table.ReportType != reportDateUI.ReportParamter;
                        reportDateUI.ReportParamter = table.ReportType;
                        // An empty quarter defaults to "4" in both the panel and the table.
                        if (string.IsNullOrEmpty(table.QuarterSelected))
                        {
                            reportDateUI.QuarterSelected = "4";
                            table.QuarterSelected = reportDateUI.QuarterSelected;
                        }
                        else
                        {
                            reportDateUI.QuarterSelected = table.QuarterSelected;
                        }
                        SetDefultReportDate();
                        // A template opening in this sheet supplies its own stocks, so the flag is
                        // consumed and the old stocks are not copied.
                        if (isDoubleTemplate)
                        {
                            isDoubleTemplate = false;
                        }
                        else
                        {
                            table.StockDict = oldStockDict;
                            table.ItemList = comBlockItemList;
                        }
                    }
                    tableDict[newId] = table;
                    // From here on, both paths make the toolbar and the stock block follow the
                    // selected table.
                    item_extra_data.IsDisabled = table.ExcuteButtonStatus;
                    item_stock_ind_shape.IsDisabled = table.IsOpenShape;
                    table.SetOtherUIVisible(true);
                    comBlock.ItemList = table.ItemList;
                    comBlock.StockDict = table.StockDict;
                    _hbuttons.SetStyle(table.StyleType);
                    table.Money = money;
                    _hbuttons.SetAnysisAndBlockCom(table.IsShowCompare, table.IsShowBlockCompare);
                    _hTabSheet.CheckedState(table.IndicatorList == null ? 0 : table.IndicatorList.Count, table.TableStockDict == null ? 0 : table.TableStockDict.Count, 0);
                    if (isRequest)
                        table.RequestData("");
                    Charts.Add(table);
                    SetFocuse(table);
                    // The old table is hidden by zero height and leaves Charts, and the new table
                    // takes its position; when there is no old table, a full layout runs.
                    if (!string.IsNullOrEmpty(oldId) && tableDict.ContainsKey(oldId))
                    {
                        tableDict[oldId].SetOtherUIVisible(false);
                        tableDict[oldId].ItemList = oldItemList;
                        tableDict[oldId].StockDict = oldStockDict;
                        Rectangle oldRect = tableDict[oldId].ClientRectangle;
                        tableDict[oldId].ClientRectangle = new Rectangle(oldRect.Left, oldRect.Top, oldRect.Width, 0);
                        Charts.Remove(tableDict[oldId]);
                        // isMax gives the full height; otherwise the heights of the toolbar and
                        // the sheet strip are subtracted.
                        table.ClientRectangle = new Rectangle(oldRect.Left, oldRect.Top, oldRect.Width, isMax ? Height : Height - _heightSheet - _tabButton - 2);
                    }
                    else
                    {
                        LayOut();
                    }
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("财务纵比：" + ex.Message + ex.StackTrace);
                }
            }
        }
        #endregion

        #region 布局
        /// <summary>
        /// Toggles the personal-tree column between collapsed at 5 pixels and its saved width, or
        /// an unscaled 280 when no width was saved; the tab caption is hidden while the column is
        /// collapsed.
        /// </summary>
        private void _vSplit1_DoubleClick()
        {
            if (_widthTabLeft1 == 5)
            {
                if (_widthTabLeftTemp1 == 0)
                    _widthTabLeftTemp1 = 280;
                _widthTabLeft1 = _widthTabLeftTemp1;
                myItem.IsDrawCaption = true;
            }
            else
            {
                _widthTabLeftTemp1 = _widthTabLeft1;
                _widthTabLeft1 = 5;
                myItem.IsDrawCaption = false;
            }
            LayOut();
        }

        /// <summary>
        /// Same toggle for the indicator-tree column.
        /// </summary>
        private void _vSplit_DoubleClick()
        {
            if (_widthTabLeft == 5)
            {
                if (_widthTabLeftTemp == 0)
                    _widthTabLeftTemp = 280;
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
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // While a splitter is held, its size follows the mouse. Column widths stop at 5, the
            // collapsed width, which also hides the tab caption, and HsplitMoving clamps the
            // heights. Any drag re-lays out and redraws.
            if (_vSplit.IsMouseDown)
            {
                _widthTabLeft = VsplitMoving(_vSplit, ref _widthTabLeft, e.X, _widthTabLeft1);
                if (_widthTabLeft < 5)
                    _widthTabLeft = 5;
                defaultItem.IsDrawCaption = _widthTabLeft != 5;
            }
            if (_vSplit1.IsMouseDown)
            {
                _widthTabLeft1 = VsplitMoving(_vSplit1, ref _widthTabLeft1, e.X, _widthTabLeft);
                if (_widthTabLeft1 < 5)
                    _widthTabLeft1 = 5;
                myItem.IsDrawCaption = _widthTabLeft1 != 5;
            }
            if (_hSplit.IsMouseDown)
            {
                // The indicator tree leaves at least 200 scaled pixels below it.
                int maxHeight = Height - DPIHelper.Instance.GetDPIValue(200);
                HsplitMoving(_hSplit, ref indexTreeHeight, DPIHelper.Instance.GetDPIValue(120), e.Y, maxHeight);
            }
            if (_hSplit1.IsMouseDown)
            {
                // The date panel keeps 330 scaled pixels on tall screens and 260 when Height is
                // below 600.
                int reportMinHeight = Height >= 600 ? DPIHelper.Instance.GetDPIValue(330) : DPIHelper.Instance.GetDPIValue(260);
                int maxHeight = Height - reportMinHeight;
                HsplitMoving(_hSplit1, ref tempTreeHeight, DPIHelper.Instance.GetDPIValue(120), e.Y, maxHeight);
            }
            if (_hSplit.IsMouseDown || _vSplit.IsMouseDown || _hSplit1.IsMouseDown || _vSplit1.IsMouseDown)
            {
                LayOut();
                InvalidateAll();
            }
        }

        /// <summary>
        /// Returns the new width of a tree column. maxWidth is half of what the main window leaves
        /// after the other column; for example, a 1600-pixel window with a 280-pixel other column
        /// gives 660. A drag under 5 pixels returns 0, which the caller raises to 5.
        /// </summary>
        private int VsplitMoving(VSplit split, ref int leftTabWidth, int mouseX, int otherWidth)
        {
            DPIHelper.RECT mainRect = DPIHelper.Instance.GetCurMainRect(ParentControl);
            int maxWidth = mainRect.Right - mainRect.Left - otherWidth;
            maxWidth /= 2;
            int width = split.DrapSplit(mouseX, leftTabWidth);
            if (width > 0)
            {
                _hTabSheet.isMoving = true;
                ParentControl.Cursor = Cursors.SizeWE;
                if (width < 5)
                    width = 0;
                int totalWidth = Width;
                int rightWidth = totalWidth - width;
                // When the space to the right would drop below maxWidth, the width is cut back.
                // Example: Width 1000, maxWidth 660, drag to 500 leaves 500, so the 600 to 819
                // branch sets scrollWidth to 193 and width to 340.
                if (rightWidth < maxWidth)
                {
                    if (maxWidth >= 820)
                    {
                        width = maxWidth;
                    }
                    else if (maxWidth >= 600)
                    {
                        scrollWidth = maxWidth - 467;
                        width = totalWidth - maxWidth;
                    }
                    else
                    {
                        scrollWidth = 133;
                        width = totalWidth - scrollWidth - 467;
                    }
                }
            }
            return width;
        }

        /// <summary>
        /// Adds the drag offset to tempHeight and clamps it between minHeight and maxHeight; the
        /// maximum is applied last, so it wins when the two cross. It also sets isHsplitDrap, which
        /// nothing here resets, so LayOut stops resetting the tree heights.
        /// </summary>
        private void HsplitMoving(HSplit split, ref int tempHeight, int minHeight, int mouseY, int maxHeight)
        {
            isHsplitDrap = true;
            int offset = split.DrapSplit(mouseY);
            tempHeight = tempHeight + offset;
            ParentControl.Cursor = Cursors.SizeNS;
            if (tempHeight < minHeight)
                tempHeight = minHeight;
            if (tempHeight > maxHeight)
                tempHeight = maxHeight;
        }

        /// <summary>
        /// Ends a drag: restores the cursor, clears the sheet strip's moving flag and cancels the
        /// splitter drags.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            _hTabSheet.isMoving = false;
            ParentControl.Cursor = Cursors.Default;
            _vSplit.CancelDrapSplit();
            _hSplit.CancelDrapSplit();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            try
            {
                base.OnSizeChanged(e);
                // Between 609 and 829 pixels exclusive, the indicator-tree column takes whatever
                // is left above 609, so Width 700 gives 91; above 829, scrollWidth returns to 353.
                // Widths of exactly 829, or of 609 and below, change nothing.
                if (Width > 0)
                {
                    if (Width <= 829)
                    {
                        if (Width < 829 && Width > 609)
                        {
                            scrollWidth = 133;
                            _widthTabLeft = Width - 609;
                        }
                    }
                    else
                    {
                        scrollWidth = 353;
                    }
                }
                LayOut();
                InvalidateAll();
                // The popup is positioned in screen coordinates, so it is closed on resize.
                HideVerControl();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("财务纵比：" + ex.Message + ex.StackTrace);
            }
        }

        private void LayOut()
        {
            try
            {
                if (Width > 0)
                {
                    // FunctionHelper.ColumnCount only grows: Width 1200 gives 20 columns, and a
                    // later, smaller width leaves it at 20.
                    int columnCount = Width / 60;
                    if (FunctionHelper.ColumnCount < columnCount)
                        FunctionHelper.ColumnCount = columnCount;
                }
                // Until a horizontal splitter is dragged, both tree heights are 55 percent of the
                // height below the tab row: Height 800 with a 33-pixel tab row gives 422.
                if (!isHsplitDrap)
                {
                    if (Height > 0)
                    {
                        indexTreeHeight = Convert.ToInt32((Height - _tabButton) * 0.55);
                        tempTreeHeight = indexTreeHeight;
                    }
                }
                if (Height > 0)
                {
                    // The personal tree shrinks when the date panel would drop below its minimum.
                    // split_width and 1 are the splitter and a gap.
                    int reportMinHeight = Height >= 600 ? DPIHelper.Instance.GetDPIValue(330) : DPIHelper.Instance.GetDPIValue(260);
                    int reportHeight = Height - tempTreeHeight - split_width - 1;
                    if (reportHeight < reportMinHeight)
                        tempTreeHeight = Height - reportMinHeight - split_width - 1;
                }
                SetRectangle();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("财务纵比：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Places three columns from left to right. The first holds the tab, indicator tree, search
        /// box, splitter and stock block; the second the tab, personal tree, splitter and date
        /// panel; the third the toolbar and table, with the sheet strip at the bottom. isMax
        /// collapses most parts to zero height, and the method returns early until the tab strip
        /// exists.
        /// </summary>
        private void SetRectangle()
        {
            if (_hTabIndex == null)
                return;
            try
            {
                // The tree leaves split_width pixels for its splitter and 1 for the gap.
                int treeWidth = _widthTabLeft - split_width - 1;
                _hTabIndex.ClientRectangle = new Rectangle(Left, Top, _widthTabLeft, isMax ? 0 : _tabButton);
                _hSplit.ClientRectangle = new Rectangle(Left, _hTabIndex.Bottom + 1 + indexTreeHeight + 2, treeWidth, isMax ? 0 : split_width);
                _vSplit.ClientRectangle = new Rectangle(Left + _widthTabLeft - split_width, _hTabIndex.Bottom + 1, split_width, isMax ? 0 : Height - _hTabIndex.Height);
                _mainIndexTree.ClientRectangle = new Rectangle(Left, _hTabIndex.Bottom + 1, treeWidth, isMax ? 0 : indexTreeHeight - _heightSheet);
                indSearchChart.ClientRectangle = new Rectangle(Left, _mainIndexTree.Bottom + 1, treeWidth - 1, isMax ? 0 : _heightSheet);
                indSearchTextBox.Location = new Point(Left + 2, isMax ? 0 : _mainIndexTree.Bottom + 3);
                indSearchTextBox.Width = treeWidth - 21;
                comBlock.ClientRectangle = new Rectangle(Left, _hSplit.Bottom + 1, _hSplit.Width, Height > 0 && !isMax ? Bottom - _hSplit.Bottom - 1 : 0);
                _hTabIndex1.ClientRectangle = new Rectangle(_vSplit.Right + 1, _hTabIndex.Top, _widthTabLeft1, _hTabIndex.Height);
                // The date panel gets the height left under the personal tree, never below 0.
                int reportHeight = Height - tempTreeHeight - split_width - 1;
                _customTree.ClientRectangle = new Rectangle(_hTabIndex1.Left, _hTabIndex.Bottom + 1, _widthTabLeft1 - split_width - 1, isMax ? 0 : tempTreeHeight);
                _hSplit1.ClientRectangle = new Rectangle(_customTree.Left, _customTree.Bottom + 1, _customTree.Width, isMax ? 0 : split_width);
                if (reportHeight < 0)
                    reportHeight = 0;
                _vSplit1.ClientRectangle = new Rectangle(_customTree.Right + 1, _customTree.Top, split_width, isMax ? 0 : Height - _hTabIndex.Height);
                reportDateUI.ClientRectangle = new Rectangle(_customTree.Left, _hSplit1.Bottom + 1, _customTree.Width, isMax ? 0 : reportHeight);
                _hbuttons.ClientRectangle = new Rectangle(_vSplit1.Right + 1, Top, Width - _widthTabLeft1 - _widthTabLeft - 2, isMax ? 0 : _tabButton);
                // The table fills the right column between the toolbar and the sheet strip.
                table.ClientRectangle = new Rectangle(_hbuttons.Left + 1, _hbuttons.Bottom + 1, _hbuttons.Width - 1, Height > 0 ? Height - _heightSheet - _tabButton - 2 : 0);
                _hTabSheet.ClientRectangle = new Rectangle(_hTabIndex1.Right, Bottom - _heightSheet + 1, Width - reportDateUI.Right, isMax ? 0 : _heightSheet);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("财务纵比：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 释放
        /// <summary>
        /// Detaches the singleton and static handlers, stops the timer, empties the packet queue
        /// and the MsgId lists, disposes the popup, toolbar items and area dialog, and drops
        /// references. Errors are logged, so a failure part-way leaves the remaining steps undone.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                ConnectManager.CreateInstance().DataPacketReceived -= FinacialCompareContainer_DataPacketReceived;
                CollectIndicator.Intance.CollectIndicatorChanged -= Intance_CollectIndicatorChanged;
                UserTemplate.Instance.UserTemplateChanged -= Instance_UserTemplateChanged;
                CtrlCommon.OuterMouseDown -= CtrlCommon_OuterMouseDown;
                if (comparisonDrop != null)
                {
                    comparisonDrop.verComparison.ButtonClick -= Comparison_ButtonClick;
                    comparisonDrop.Dispose();
                    comparisonDrop = null;
                }
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
                compareDataPacket = null;
                verComparionDataPacket = null;
                blockCompareDataPacket = null;
                indicatorEntityDataPacket = null;
                indicatorEntityListDataPacket = null;
                if (dataPacketList != null)
                {
                    dataPacketList.Clear();
                    dataPacketList.TrimExcess();
                    dataPacketList = null;
                }
                ListIntDispose(verComparionDataDataMsgIdList);
                ListIntDispose(blockCompareDataMsgIdList);
                ListIntDispose(compareDataMsgIdList);
                ListIntDispose(customerCompareDataMsgIdList);
                _mainIndexTree = null;
                treeCharts = null;
                _customTree = null;
                _hTabIndex = null;
                _hTabSheet = null;
                _vSplit = null;
                _hSplit = null;
                _hTabIndex1 = null;
                _vSplit1 = null;
                _hSplit1 = null;
                indSearchChart = null;
                indSearchTextBox = null;
                HtabItemDispose(item_extra_data);
                HtabItemDispose(item_anysis);
                HtabItemDispose(item_block_compare);
                HtabItemDispose(item_ind_calc);
                HtabItemDispose(item_style);
                HtabItemDispose(item_edit_ind);
                HtabItemDispose(item_template);
                HtabItemDispose(item_excel);
                HtabItemDispose(item_help);
                HtabItemDispose(item_old);
                HtabItemDispose(item_stock_ind_shape);
                HtabItemDispose(item_money);
                HtabItemDispose(defaultItem);
                HtabItemDispose(myItem);
                _hbuttons = null;
                comBlock = null;
                table = null;
                customerCompareDataPacket = null;
                blockCompare = null;
                if (blockAreaCompare != null)
                {
                    blockAreaCompare.Dispose();
                    blockAreaCompare = null;
                }
                tableDict = null;
                reportDateUI = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("财务纵比：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Dispose that accepts null, for toolbar items that may not exist.
        /// </summary>
        private void HtabItemDispose(HtabItem item)
        {
            if (item == null)
                return;
            item.Dispose();
        }

        /// <summary>
        /// Empties and trims a MsgId list; null is ignored.
        /// </summary>
        private void ListIntDispose(List<int> intList)
        {
            if (intList == null)
                return;
            intList.Clear();
            intList.TrimExcess();
        }
        #endregion

        private int _widthTabLeft;
        private int _heightSheet;
        private int _tabButton;
        /// <summary>
        /// Widths saved when a column collapses, so a double-click can restore them; 0 means no
        /// width has been saved.
        /// </summary>
        private int _widthTabLeftTemp;
        private int _widthTabLeftTemp1;
        private int indexTreeHeight;
        /// <summary>
        /// Width of every splitter; SetRectangle and LayOut subtract it, plus a one-pixel gap, from
        /// tree widths and heights.
        /// </summary>
        private const int split_width = 5;
        private VSplit _vSplit;
        private HSplit _hSplit;
        private HtabInx _hTabIndex;
        private HTabSheet _hTabSheet;
        private HtabInx _hTabIndex1;
        private VSplit _vSplit1;
        private HSplit _hSplit1;
        private int _widthTabLeft1;
        private HtabItem item_extra_data;
        private HtabItem item_anysis;
        private HtabItem item_block_compare;
        private HtabItem item_ind_calc;
        private HtabItem item_style;
        private HtabItem item_edit_ind;
        private HtabItem item_template;
        private HtabItem item_excel;
        private HtabItem item_help;
        private HtabItem item_old;
        private HtabItem item_stock_ind_shape;
        private HtabItem item_money;
        private HtabButtons _hbuttons;
        private CompareBlock comBlock;
        /// <summary>
        /// The table of the selected sheet; OnSheetChanged replaces it, so handlers act on
        /// whichever sheet is current.
        /// </summary>
        private FinancialCompareTable table;
        private int scrollWidth = 353;
        /// <summary>
        /// Set by the first horizontal drag; from then on LayOut keeps the dragged heights.
        /// </summary>
        private bool isHsplitDrap = false;
        private int tempTreeHeight;
        private IndicatorEntityDataPacket indicatorEntityDataPacket;
        private IndicatorEntityListDataPacket indicatorEntityListDataPacket;
        private VerComparisonForm comparisonDrop;
        private BlockCompare blockCompare;
        private BrokerAreaCompare blockAreaCompare;
        /// <summary>
        /// One table per sheet id; the selected table is also held in table.
        /// </summary>
        private Dictionary<string, FinancialCompareTable> tableDict;
        /// <summary>
        /// Set by OpenTemplate and cleared by OnSheetChanged when it creates the template's table.
        /// </summary>
        private bool isDoubleTemplate;
        /// <summary>
        /// Currency code shared by all sheets.
        /// </summary>
        private string money;
        private ReportDateUI reportDateUI;
        private SearchTextBoxChart indSearchChart = null;
        private SearchTextBox indSearchTextBox = null;
        private HtabItem defaultItem;
        private HtabItem myItem;

        private IndicatorCalculatorForm _calculateIndicatorForm;

        private string _currentSheetId;

        private BrowserType browser_type;
        private BrowserIndexContainer _mainIndexTree;
        private List<CalveTorTreeChart> treeCharts;
        private BrowserCustomIndexContainer _customTree;
        private bool isMax = false;
        private object lockTable;

        /// <summary>
        /// Used by HideVerControl to call HideVerParisonForm through Invoke.
        /// </summary>
        private delegate void HideVerParisonControl();
    }
}
