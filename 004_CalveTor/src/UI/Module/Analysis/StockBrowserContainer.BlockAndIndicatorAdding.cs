/*
 * Adds blocks, securities, combinations and indicators to the stock browser's table or
 * block-sequence browser when the user works with the trees. A tree double click resolves the
 * node's code, checks its depth against rules for each browser type, sets or opens a sheet tab,
 * and asks DataCore for the node's elements. Indicator entities arrive through
 * AfterReceivedIndicatorEntity or AfterReceivedIndicatorEntityList, which hand off to the UI
 * thread via ParentControl.BeginInvoke. There each entity either opens a parameter dialog or is
 * batch-added. If a template is pending in templateHt, its stored indicators are merged with the
 * received entities first, and the template is then applied once and cleared. While custom
 * indicators are resolved, SetIndicatorId fills quoteIndCodeNoDict, and the list handler later
 * uses it to give quote indicators their missing NO values.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CalveTor.Data;
using CalveTor.Data.DataCore;
using DataCore = CalveTor.Data.DataCore;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using static CalveTor.Data.Define.CommonEnumerators;
using CalveTor.Data.Define.CustomIndicator;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.DataCore.IndexMgr;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.Parameter;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.BlockSequenceBrowser;
using EmAppBase;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

namespace CalveTor.UI.Module.Analysis
{
    public partial class StockBrowserContainer : ChartBase
    {
        #region 模板指标
        /// <summary>
        /// Asks CollectIndicator to import either a single template node or a whole template by id.
        /// A null result means nothing was imported, and the tabs are left as they are.
        /// </summary>
        private void ImportTemplate(string id, bool isNodeIn)
        {
            Template template = null;
            if (isNodeIn)
                template = CalveTor.Global.CollectIndicator.Intance.BatchImportTemplateNode(browser_type, id);
            else
                template = CalveTor.Global.CollectIndicator.Intance.BatchImportTemplate(browser_type, id);
            if (template == null)
                return;
            else
            {
                // Tab index 2 and StrTemplateIndex are set together so the template tree becomes
                // the visible tab before FoucusNode looks up the imported template by its Id.
                _hTabIndex.SetCurrentIndex(2);
                _hTabIndex.CurrentId = StrTemplateIndex;
                _templateTree.FoucusNode(template.Id, false);
            }
        }
        #endregion

        //stock tree double click
        void _blockContainer_OnContainerNodeDoubleClick(object sender, BrowserType browserType)
        {
            // Any exception is logged with its stack trace and not rethrown, so a failure leaves
            // the sheet in whatever state it had reached.
            try
            {
                //地方债务
                if (this.browser_type == BrowserType.LocalDebt) return;
                // Only TreeNode senders are handled; any other sender ends the handler silently.
                var node = sender as TreeNode;
                if (node == null) return;

                // Usage is recorded before any depth check, so a click is counted even when a
                // later rule rejects the node.
                ModuleStatical.Instance.BrowserPoint(browserType, ModuleEventType.Add, node);
                // Self-defined nodes (IsSelf on Id) are keyed by their Id, all others by
                // InnerCode. This code is both what gets requested and what is stored on the sheet
                // tab.
                var innerCode = DataCore.DataCore.CreateInstance().IsSelf(node.Id) ? node.Id : node.InnerCode;
                #region 板块
                // In the block browser, a self-defined root (depth 0) is rejected. A node whose
                // code equals its Id is then added at any remaining depth, and any other node
                // needs depth above 0.
                if (browserType == BrowserType.Block)
                {
                    if (DataCore.DataCore.CreateInstance().IsSelf(node.Id))
                    {
                        if (node.Depth < 1) return;
                    }
                    if (innerCode == node.Id)
                    {
                        _tableContainer.AddBlock(node);
                        // The table receives the current tab caption as its sheet title, and the
                        // buttons mirror whether the table now holds a block.
                        _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;

                        _hbuttons.IsHasBlock = _tableContainer.IsHasBlock;
                    }
                    else if (node.Depth > 0)
                    {
                        _tableContainer.AddBlock(node);
                        _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;

                        _hbuttons.IsHasBlock = _tableContainer.IsHasBlock;
                    }
                }
                else if (browserType == BrowserType.BLOCKSEQUENCE)//定制序列
                {
                    // The block-sequence browser takes the code, text and parent id directly,
                    // without any depth rule.
                    _blockSequenceBrowser.AddBlock(innerCode, node.Text, node.GetParentNodeId());
                    _blockSequenceBrowser.CurrentSheetCaption = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
                }
                else if (browserType == BrowserType.Combination && node.Depth >= 1)
                {
                    _tableContainer.AddBlock(node);
                    _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
                }
                else if (node.Depth >= 1)
                {
                    // Non-self nodes need depth 2 outside the pensions browser. For example, a
                    // depth-1 grouping node in the stock tree returns here, and only its children
                    // load.
                    if (!DataCore.DataCore.CreateInstance().IsSelf(node.Id))
                    {
                        if (this.browser_type==BrowserType.Pensions)
                        {
                            if (node.Depth < 1) return;
                        }
                        else
                        {
                            if (node.Depth < 2) return;
                        }
                    }
                    // In the stock and fund browsers, combination nodes must be at least depth 3.
                    if (browser_type == BrowserType.STOCK || browser_type == BrowserType.FUND)
                    {
                        if (node.IsCombina)
                        {
                            if (node.Depth < 3)
                                return;
                        }
                    }
                    // Any earlier portfolio holding subscription is dropped before a new node
                    // loads. A combination node subscribes again below and stores the new message
                    // id.
                    CancelSubscribePorfoliosHoldStock();

                    // Loading new stock content switches off the filter-community and
                    // test-analysis buttons and hides the filter community panel.
                    if (browser_type == BrowserType.STOCK)
                    {
                        _hbuttons.IsFilterCommunity = false;
                        _hbuttons.IsTestAnaly = false;
                        _tableContainer.HideFilterCommunity();
                    }
                    if (browser_type == BrowserType.FUND)
                        _tableContainer.IsCrossFundCode = fundMainBoxChart.IsChecked;

                    // A single-entry list holds the code for the element request at the end.
                    var list = new List<string>();
                    list.Add(innerCode);
                    // Tab naming has three cases. When adding to the current page, the tab is
                    // renamed only if it still has a default "Sheet" caption. An empty table takes
                    // over the current tab. Otherwise a default tab is reused, or a new tab is
                    // opened for a different code.
                    if (_cbAddCurrentPage.IsChecked || checkBox.IsChecked)//添加到当前页
                    {
                        if (_hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption.StartsWith("Sheet"))
                        {
                            _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption = node.Text;
                            _hTabSheet._itemList[_hTabSheet.CurrentIndex].InnerCode = innerCode;
                            _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
                            _hTabSheet.Refresh();
                        }
                    }
                    else if(!_tableContainer.IsHasStockCode)
                    {
                        _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption = node.Text;
                        _hTabSheet._itemList[_hTabSheet.CurrentIndex].InnerCode = innerCode;
                        _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
                        _hTabSheet.Refresh();
                    }
                    else
                    {
                        // A tab still named "Sheet…" is reused for the node, with filtering and
                        // test analysis switched off.
                        if (_hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption.StartsWith("Sheet"))//新开子页
                        {
                            //关掉了筛选
                            _hbuttons.IsFilterCommunity = false;
                            _hbuttons.IsTestAnaly = false;
                            _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption = node.Text;
                            _hTabSheet._itemList[_hTabSheet.CurrentIndex].InnerCode = innerCode;
                            _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
                            _hTabSheet.Refresh();
                        }
                        else if (_hTabSheet._itemList[_hTabSheet.CurrentIndex].InnerCode != innerCode)
                        {
                            // Columns, filters, ranking and group statistics are captured before
                            // AddSheet and reapplied after it, so the new sheet starts with the
                            // same layout. Each indicator's FilterKey is set to its column number.
                            var indList = new List<IndicatorEntity>();
                            Dictionary<int, int> colWidth = new Dictionary<int, int>();//列宽记录，用于设置table列宽
                            foreach (var key in _tableContainer.IndicatorColNoDict.Keys) 
                            {
                                var ind = _tableContainer.IndicatorColNoDict[key];
                                ind.FilterKey = key;
                                indList.Add(ind);
                            }

                            Dictionary<int, object> filterInfos = _tableContainer.GetFilterInfo();
                            Dictionary<int, object> rankingInfos = _tableContainer.GetRankingInfo();
                            Data.DataCore.Analysis.Entity.GroupStatisEntity groupStatisEntity = _tableContainer.GroupStatisEntity;

                            // The new tab stores the node's code, so a later double click on the
                            // same node fails the InnerCode check and does not open another sheet.
                            currentSheetId = _hTabSheet.AddSheet(node.Text);
                            _hTabSheet._itemList[_hTabSheet.CurrentIndex].InnerCode = innerCode;

                            _tableContainer.GroupStatisEntity = groupStatisEntity;
                            // BatchAddIndicator returns the column widths that ShowFilterUI needs.
                            // If there are no indicators, or item_extra_data is disabled, colWidth
                            // stays an empty dictionary.
                            if (indList.Count > 0 && !item_extra_data.IsDisabled)
                                colWidth = _tableContainer.BatchAddIndicator(indList);

                            //添加筛选
                            if (filterInfos != null)
                            {
                                ShowFilterUI(filterInfos, colWidth, rankingInfos);
                            }
                        }
                    }

                    // Block names accumulate only while adding to the current page; otherwise the
                    // list restarts with this node.
                    if (!checkBox.IsChecked && !_cbAddCurrentPage.IsChecked)
                    {
                        _tableContainer.BlockNameList.Clear();
                    }
                    // A combination node's Id is converted with Convert.ToInt32, so a non-numeric
                    // Id throws into the catch above. The returned subscription id is kept so
                    // CancelSubscribePorfoliosHoldStock can drop it next time.
                    if (node.IsCombina)
                    {
                        if (!_tableContainer.BlockNameList.Contains(node.Text))
                            _tableContainer.BlockNameList.Add(node.Text);
						var code = Convert.ToInt32(node.Id);
                        //调用基金服务订阅组合持仓信息
                        _HoldStockSubscribeMsgId = _IPortfoliosService.SubscribePortfoliosHoldStock(code);
						//添加基金到表格
                        DataCore.DataCore.CreateInstance()._GetCombinaElement(code, node.Info, this.ChartID, BlockStr);
                    }
                    else
                    {
                        // Self-defined nodes record their name. Elements are requested
                        // asynchronously under a fresh Guid request id, and self-defined codes use
                        // the call that also carries browserType.
                        if (DataCore.DataCore.CreateInstance().IsSelf(node.Id))
                        {
                            if (!_tableContainer.BlockNameList.Contains(node.Text))
                                _tableContainer.BlockNameList.Add(node.Text);
                        }
                        //增加判断，自定义板块展开
                        if (DataCore.DataCore.CreateInstance().IsSelf(innerCode))
                            DataCore.DataCore.CreateInstance().GetBlockElementSelfsAsync(list, this.ChartID, Guid.NewGuid().ToString(), browserType);
                        else
                            DataCore.DataCore.CreateInstance().GetBlockElementsAsync(list, this.ChartID, Guid.NewGuid().ToString());
                    }
                }
                #endregion

            }
            catch (Exception ex) { CalveTor.Global.LogUtility.LogTableMessage("数据中心：双击板块树--" + ex.Message + ex.StackTrace); }
        }
        //当指标录入成功后触发事件
        private void IntanceCollectIndicatorChanged(CollectIndicator.OperatorType oType, CollectIndicator.IndicatorType itemType)
        {
            // Only the tree that is currently visible is reloaded: template changes reload the
            // template tree, and all other changes reload the custom tree. A hidden or unbuilt
            // tree is skipped.
            if(itemType== CalveTor.Global.CollectIndicator.IndicatorType.Template)
            {//刷新模板
                if (_currentTabTree != StrTemplateIndex || _templateTree == null) return;
                _templateTree.LoadData(false);
            }
            else{
                if (StrMyIndex != _currentTabTree || _customTree == null) return;
                _customTree.LoadData(false);
            }
            
        }

        //当用户模板发生改变时，刷新自定义页签
        void Instance_UserTemplateChanged()
        {
            // The template tree reloads only while its tab is shown, and then its region is
            // repainted.
            if (_currentTabTree != StrTemplateIndex || _templateTree == null) return;
            _templateTree.LoadData(false);
            this.InvalidateRegion(_templateTree);
        }

        #region 指标参数
        /// <summary>
        /// Looks up the indicator by category code; an unknown code ends silently. Double clicks
        /// add the indicator only when isDoubleCLick is true.
        /// </summary>
        private void SingleIndicatorEntity(IndicatorEntityDataPacket indicatorEntityData, bool isDoubleCLick, bool isShowParamUI = true)
        {
            try
            {
                var indicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(indicatorEntityData.CategoryCode, false);
                if (indicator == null)
                    return;
                switch (indicatorEntityData.ClickType)
                {
                    case MouseClickType.DoubleClick:
                        if (isDoubleCLick)
                        {
                            // A stopwatch started here is carried through the parameter dialog or
                            // the add, so it times the whole operation.
                            AfterReceivedIndicatorEntity(indicator, Stopwatch.StartNew(), isShowParamUI);
                        }
                        break;
                    // A right click shows the description and sets the packet's ClickType to
                    // DoubleClick, so the same packet is afterwards treated as a double click.
                    case MouseClickType.RightClick:
                        // 右击为双击的类型
                        indicatorEntityData.ClickType = MouseClickType.DoubleClick;
                        ShowIndicatorDesc(indicator);
                        break;
                    case MouseClickType.LeftClick:
                        // A left click hands the indicator to CollectIndicator and adds no column.
                        CollectIndicator(indicator);
                        break;
                }
            }
            catch (System.Exception ex) { CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace); }
        }

        /// <summary>
        /// 根据指标代码查询指标信息
        /// </summary>
        /// <param name="indicatorCode">指标唯一标识，目前客户端可能只存指标唯一标识或指标编号</param>
        private void ClickAddIndicator(string indicatorCode, string pCateoryCode)
        {
            // A cached entity is added at once. Otherwise a request packet marked with ReserveFlag
            // 1 is sent and kept in _indicatorEntityDataPacket, and nothing is added in this call.
            var indEntity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(indicatorCode, false);
            if (indEntity != null)
            {
                AfterReceivedIndicatorEntity(indEntity, Stopwatch.StartNew());
            }
            else
            {
                _indicatorEntityDataPacket = new IndicatorEntityDataPacket(indicatorCode, MouseClickType.DoubleClick, pCateoryCode);
                _indicatorEntityDataPacket.ReserveFlag = 1; // 预约标记， 1- 使用此返回函数回调
                CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().Request(_indicatorEntityDataPacket);
            }
        }
        #endregion

        #region  领导自定义指标
        /// <summary>
        /// Deletes each node through CollectIndicator: catalogs by Mark and Id, items by Mark and
        /// text. The returned code lists are merged without duplicates, so [a,b] and [b,c] give
        /// [a,b,c].
        /// </summary>
        private List<string> DeleteNode(List<TreeNode> nodeList)
        {
            List<string> customList = new List<string>();
            foreach (TreeNode node in nodeList)
            {
                List<string> delList = node.IsCatalog ? CalveTor.Global.CollectIndicator.Intance.DeleteCatalog(browser_type, node.Mark,node.Id) : CalveTor.Global.CollectIndicator.Intance.DeleteItem(browser_type,node.Mark, node.Mark.ToString() ?? "" , node.Text);

                for (int i = 0; i < delList.Count; i++)
                {
                    string item = delList[i];
                    if (!customList.Contains(item))
                        customList.Add(item);
                }
            }
            return customList;
        }
        #endregion
        #region 指标描述
        private void ShowIndicatorDesc(IndicatorEntity indicator)
        {
            // Skips descriptions that are null, empty, or only the four empty section headings, so
            // no blank dialog opens.
            if (indicator.IndicatorDesc == null || !(indicator.IndicatorDesc.Length > 0)) return;
            if (indicator.IndicatorDesc == "【释义】\r\n\r\n【算法】\r\n\r\n【参数】\r\n\r\n【来源】")
            return;
            MessageHelper.ShowDes(indicator.CategoryName, indicator.IndicatorDesc, ParentControl);
        }

        #endregion

        /// <summary>
        /// Opens the custom-indicator editor for the node, together with the custom indicators
        /// currently in use.
        /// </summary>
        void _customTree_OnEditCustomIndicatorEvent(TreeNode treeNode)
        {
            var list = GetUsingCustomerIndicator();
            ParameterManagerNew.Intance.IndicatorM(browser_type, list, treeNode);
        }

        /// <summary>
        /// Does nothing when ParentControl is null. Otherwise the handler is stored in a field and
        /// invoked asynchronously on ParentControl's thread; the event method clears it in its
        /// finally block.
        /// </summary>
        private void AfterReceivedIndicatorEntity(IndicatorEntity indicatorEntity, Stopwatch sw,bool isShowParamUI=true)
        {
            if (ParentControl != null)
            {
                this.afterReceivedIndicatorEntityEventHandler = this.AfterReceivedIndicatorEntityEvent;
                ParentControl.BeginInvoke(this.afterReceivedIndicatorEntityEventHandler, new object[] { indicatorEntity, sw, isShowParamUI });
            }
        }
        private void AfterReceivedIndicatorEntityEvent(IndicatorEntity indicatorEntity, Stopwatch sw,bool isShowParamUI)
        {
            try
            {
                try
                {
                    // The tree's default indicator never opens the parameter dialog.
                    if (_mainIndexTree.DefaultAddIndicatorId == indicatorEntity.IndicatorCode)
                    {
                        isShowParamUI = false;
                    }

                    // The dialog opens only if the manager wants it for this entity, default
                    // parameters are off, and the caller allows it. The stopwatch then passes to
                    // the dialog path.
                    if ((ParameterManagerNew.Intance.IsShowParamUi(indicatorEntity) && !isDefualtParam) & isShowParamUI)
                    {
                        ModifySingleParameter(indicatorEntity, sw);
                    }
                    else
                    {
                        sw.Stop();
                        // With a pending template, each system indicator whose code matches the
                        // received entity takes the received parameters. Custom indicators are
                        // re-resolved. System indicators that do not match are left out of
                        // newList.
                        if (templateHt != null && templateHt.Contains(ModuleDataType.IndicatorEntity))
                        {
                            bool isReplace = false;
                            var templateList = templateHt[ModuleDataType.IndicatorEntity] as List<IndicatorEntity>;
                            
                            var newList = new List<IndicatorEntity>();
                            foreach (var ind in templateList)
                            {
                                if (ind.CustomIndicator == null)
                                {
                                    if (ind.IndicatorCode == indicatorEntity.IndicatorCode)
                                    {
                                        var filterKey = ind.FilterKey;
                                        // IndicatorParamMatch combines the template's stored
                                        // parameter and parameter-info lists with the received
                                        // entity's lists.
                                        ind.Parameters = FunctionHelper.IndicatorParamMatch(ind.ParameterList, indicatorEntity.ParameterList);
                                        ind.ParaInfo = FunctionHelper.IndicatorParamMatch(ind.ParaInfoList, indicatorEntity.ParaInfoList);
                                        IndicatorEntity newInd = ind;
                                        newInd.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(newInd);//重置客户id
                                        // The received entity takes the template column's
                                        // FilterKey, so filters bound to that column still apply.
                                        indicatorEntity.FilterKey = filterKey;
                                        isReplace = true;

                                        newList.Add(newInd);
                                    }
                                }
                                else
                                {
                                    if (ind.CustomIndicator.IndicatorList != null)
                                    {
                                        CustomerIndicatorDataHelper.Intance.SetIndicatorParam(ind);
                                        SetIndicatorId(ind.CustomIndicator.IndicatorList);
                                    }
                                    ind.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(ind);//重置客户id
                                    newList.Add(ind);
                                }
                            }
                            // Column widths come from the template when present. The
                            // block-sequence browser and the table each add through their own
                            // BatchAddIndicator.
                            if (newList.Count > 0)
                            {
                                Dictionary<int, int> colWidth = null;
                                //处理列宽
                                if (templateHt != null && templateHt.ContainsKey(ModuleDataType.ColWidthInfo))
                                    colWidth = templateHt[ModuleDataType.ColWidthInfo] as Dictionary<int, int>;
                                if (browser_type == BrowserType.BLOCKSEQUENCE)
                                    _blockSequenceBrowser.BatchAddIndicator(newList, isReplace);
                                else
                                    _tableContainer.BatchAddIndicator(newList, isReplace, colWidth);
                                CalveTor.Global.LogUtility.LogTableMessage("地方债务： 单个添加指标 ");
                                LocalDebtTemplateExtra();
                            }
                        }
                        else
                        {
                            // Without a template, the entity is refreshed from the parameter cache
                            // and handed to DataCore with -1 and this ChartID.
                            ParameterManagerNew.Intance.UpdateIndicatorEntityFromCache(indicatorEntity);
                            DataCore.DataCore.CreateInstance().SetCustomerIndicatorEntity(indicatorEntity, -1, ChartID);
                        }
                    }
                    // A pending template is applied once with TemlpateBlockReceived and then
                    // cleared, so later indicator arrivals do not reapply it.
                    if (templateHt == null)
                        return;
                    TemlpateBlockReceived(templateHt,true);
                    templateHt = null;
                }
                catch (Exception ex) { CalveTor.Global.LogUtility.LogTableMessage("弹出参数面板：" + ex.Message + Environment.NewLine + ex.StackTrace); }
            }
            finally
            {
                // Runs even after an exception, so the stored handler never outlives the call.
                this.afterReceivedIndicatorEntityEventHandler = null;
            }
        }

        /// <summary>
        /// 收到指标实体
        /// </summary>
        /// <param name="indicatorEntity"></param>
        private void AfterReceivedIndicatorEntityList(List<IndicatorEntity> indEntityList, bool isAddIndicator, bool isShowParamUI = true)
        {
            // Marshals the list through a MethodInvoker closure to ParentControl's thread; nothing
            // happens if ParentControl is null.
            if (ParentControl != null)
            {
                ParentControl.BeginInvoke(new MethodInvoker(() =>
                {
                    AfterReceivedIndicatorEntityListEvent(indEntityList, isAddIndicator, isShowParamUI);
                }));

            }
        }
        private void AfterReceivedIndicatorEntityListEvent(List<IndicatorEntity> indicatorEntityList, bool isAddIndicator, bool isShowParamUI=true)
        {
            try
            {
                try
                {
                    if (isShowParamUI)
                    {
                        // With the dialog allowed, the whole list goes to the multi-parameter
                        // editor and nothing is added here.
                        ModifyMutiParamete(indicatorEntityList, isAddIndicator);
                    }
                    else
                    {
                        // Without blockTemplateInfo, every received entity is added with a reset
                        // CustomerId. With it, the template's order is kept and only template
                        // indicators whose code appears in the received list are added, once each.
                        if (browser_type == BrowserType.BLOCKSEQUENCE)
                        {
                            var newList = new List<IndicatorEntity>();
                            if (blockTemplateInfo == null)
                            {
                                foreach (var ind in indicatorEntityList)
                                {
                                    ind.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(ind);
                                    newList.Add(ind);
                                }
                            }
                            else
                            {
                                if (blockTemplateInfo.IndicatorList != null)
                                {
                                    foreach (var ind in blockTemplateInfo.IndicatorList)
                                    {
                                        foreach (var item in indicatorEntityList)
                                        {
                                            if (ind.IndicatorCode != item.IndicatorCode) continue;
                                            IndicatorEntity newInd = ind;
                                            newInd.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(newInd);//重置客户id
                                            newList.Add(newInd);
                                            break;
                                        }
                                    }
                                }
                            }
                            if (newList.Count > 0)
                            {
                                _blockSequenceBrowser.AddTemplateData(blockTemplateInfo, newList);
                            }

                        }
                        else
                        {
                            // Table path: the stopwatch times merging and template application.
                            // Each template system indicator is merged with the first received
                            // entity of the same code.
                            Stopwatch sw = Stopwatch.StartNew();
                            var newList = new List<IndicatorEntity>();
                            bool isReplace = false;
                            if (templateHt != null && templateHt.Contains(ModuleDataType.IndicatorEntity))
                            {
                                var templateList = templateHt[ModuleDataType.IndicatorEntity] as List<IndicatorEntity>;
                                // A fresh dictionary per template lets SetIndicatorId, reached
                                // through SetCustomerIndicator, record NO values of quote
                                // indicators for the step after the filters.
                                quoteIndCodeNoDict = new Dictionary<string, string>();
                                var caljcNolist = new List<IndicatorEntity>();//计算基础保存的指标
                                foreach (var ind in templateList)
                                {
                                    if (ind.CustomIndicator == null)
                                    {
                                        foreach (var item in indicatorEntityList)
                                        {
                                            if (item.IndicatorCode != ind.IndicatorCode)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                var filterKey = ind.FilterKey;
                                                var newInd = SetIndicator(ind, item);
                                                // Quote indicators still missing NO after merging
                                                // are set aside, to be completed from
                                                // quoteIndCodeNoDict.
                                                if (newInd.IsQuoteIndicator && String.IsNullOrEmpty(newInd.NO))
                                                {
                                                    caljcNolist.Add(newInd);//add 计算基础保存的指标。
                                                }

                                                // When item_extra_data is disabled, merged
                                                // indicators are resolved but not added, and
                                                // isReplace stays false.
                                                if (!item_extra_data.IsDisabled) 
                                                {
                                                    isReplace = true;
                                                    newInd.FilterKey = filterKey;
                                                    newList.Add(newInd);
                                                }
                                                break;
                                            }
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        SetCustomerIndicator(ind);
                                        newList.Add(ind);
                                    }
                                }

                                //添加筛选后的指标
                                var filterObj = templateHt[ModuleDataType.Filter];
                                // Indicators behind the template's filters go through the same
                                // resolution as columns, but they are not added to newList.
                                if (filterObj is StockFilterHelper)
                                {
                                    var filterHelper = filterObj as StockFilterHelper;
                                    if (filterHelper.FilterDict != null)
                                    {
                                        foreach (var indKey in filterHelper.FilterDict.Keys)
                                        {
                                            //筛选的指标列;
                                            var ind = filterHelper.FilterDict[indKey].Indicator;
                                            if (ind.CustomIndicator == null)
                                            {
                                                //为系统指标
                                                foreach (var item in indicatorEntityList)
                                                {
                                                    if (item.IndicatorCode != ind.IndicatorCode)
                                                    {
                                                        continue;
                                                    }
                                                    else
                                                    {
                                                        var filterKey = ind.FilterKey;
                                                        var newInd = SetIndicator(ind, item);
                                                        newInd.FilterKey = filterKey;
                                                        break;
                                                    }
                                                }
                                                continue;
                                            }
                                            else
                                            {
                                                SetCustomerIndicator(ind);
                                            }
                                        }
                                    }

                                }

                                //update 计算基础保存的指标。
                                if (caljcNolist.Count > 0 && quoteIndCodeNoDict.Count > 0)
                                {
                                    // For example, a quote indicator X with empty NO, where a
                                    // custom indicator's sub-entry recorded X → "n1", gets NO "n1"
                                    // and is saved. The dictionary is then cleared.
                                    foreach (var item in caljcNolist)
                                    {
                                        if (!quoteIndCodeNoDict.ContainsKey(item.IndicatorCode)) continue;
                                        item.NO = quoteIndCodeNoDict[item.IndicatorCode];
                                        DataCore.DataCore.CreateInstance().SaveIndicatorEntityCustomer(item);
                                    }
                                    quoteIndCodeNoDict.Clear();
                                }
                            }
                            else
                            {
                                // Without a template, every received entity gets a reset
                                // CustomerId and is added unless item_extra_data is disabled.
                                foreach (var ind in indicatorEntityList)
                                {
                                    ind.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(ind);
                                    if (!item_extra_data.IsDisabled) newList.Add(ind);
                                }
                            }
                            Dictionary<int, int> colWidth = null;
                            //处理列宽
                            if (templateHt != null && templateHt.ContainsKey(ModuleDataType.ColWidthInfo))
                                colWidth = templateHt[ModuleDataType.ColWidthInfo] as Dictionary<int, int>;
                            if (newList.Count > 0) _tableContainer.BatchAddIndicator(newList, isReplace, colWidth);
                            // Without a template this returns early after LocalDebtTemplateExtra;
                            // the finally block below still runs.
                            if (templateHt == null)
                            {
                                CalveTor.Global.LogUtility.LogTableMessage("地方债务： 批量添加指标 ");
                                LocalDebtTemplateExtra();
                                return;
                            }
                            // Elapsed time covers merging, adding and template application, and is
                            // logged in milliseconds.
                            TemlpateBlockReceived(templateHt,true);
                            templateHt = null;
                            sw.Stop();
                            CalveTor.Global.LogUtility.LogTableMessage("数据中心：添加模板板块耗时：" + sw.ElapsedMilliseconds.ToString() + "毫秒");

                        }
                    }
                }
                catch (Exception ex) { CalveTor.Global.LogUtility.LogTableMessage("弹出参数面板：" + ex.Message + Environment.NewLine + ex.StackTrace); }
            }
            finally
            {
                if (this.afterReceivedIndicatorEntityListEventHandler != null)
                    this.afterReceivedIndicatorEntityListEventHandler = null;
            }
        }

        /// <summary>
        /// Wraps the single indicator and its code in one-item lists, for BatchCollect and then
        /// BatchCollectForUI.
        /// </summary>
        private void CollectIndicator(IndicatorEntity indicatorEntity)
        {
            var indList = new List<IndicatorEntity>() { indicatorEntity };
            var indCodeList = new List<string>() { indicatorEntity.IndicatorCode };
            BatchCollect(indList, true);
            BatchCollectForUI(indCodeList, true);
        }

        /// <summary>
        /// Takes the column map from whichever browser is active and converts it into reference
        /// parameter info for the single-parameter dialog. The final flag marks the index browser.
        /// </summary>
        private void ModifySingleParameter(IndicatorEntity indicatorEntity, Stopwatch sw)
        {
            Dictionary<int, IndicatorEntity> IdIndicatorNoDict=new Dictionary<int, IndicatorEntity>();
            if (browser_type == BrowserType.BLOCKSEQUENCE)
                IdIndicatorNoDict= _blockSequenceBrowser.IdIndicatorNoDict;
            else
               IdIndicatorNoDict = _tableContainer.IndicatorColNoDict;

            var indInfos = ReferenceIndicatorParamManager.ConvertToReferenceParamInfo(IdIndicatorNoDict,indicatorEntity);

            ParameterManagerNew.Intance.ModifySingleParameter(ChartID, indicatorEntity, sw, ParameterManagerNew.ParamIn.Tree, -1, false, indInfos,
                browser_type == BrowserType.INDEX);
        }
        /// <summary>
        /// Delegates to the parameter manager with this chart and browser type.
        /// </summary>
        private void ModifyMutiParamete(List<IndicatorEntity> indicatorEntityList, bool isAddIndicator)
        {
            ParameterManagerNew.Intance.ModifyMutiParamete(ChartID, indicatorEntityList, isAddIndicator, browser_type);
        }

        /// <summary>
        /// Fills the shared api and eoifunction dictionaries only when the template indicator lacks
        /// that value and no entry exists yet. So the first received value for a code stays.
        /// </summary>
        private IndicatorEntity SetIndicator(IndicatorEntity indicator, IndicatorEntity entity)
        {
            //面板数据指标没有存的话，替换api接口
            if (String.IsNullOrEmpty(indicator.EngName_Api) &&
                !DataCore.DataCore.CreateInstance().apiDict.ContainsKey(indicator.IndicatorCode))
                DataCore.DataCore.CreateInstance().apiDict[indicator.IndicatorCode] = entity.EngName_Api;
            if (String.IsNullOrEmpty(indicator.Eoifunction) &&
                !DataCore.DataCore.CreateInstance().eoifunctionDict.ContainsKey(indicator.IndicatorCode))
                DataCore.DataCore.CreateInstance().eoifunctionDict[indicator.IndicatorCode] = entity.Eoifunction;

            indicator.Parameters = FunctionHelper.IndicatorParamMatch(indicator.ParameterList, entity.ParameterList);
            indicator.ParaInfo = FunctionHelper.IndicatorParamMatch(indicator.ParaInfoList, entity.ParaInfoList);
            indicator.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);//重置客户id， 此方法已预先加载指标集合进行转化
            // Returns the entity DataCore holds for the recomputed CustomerId, not the template
            // object. If that entity has no NO but the template has one, the NO is copied to it
            // and saved.
            var newInd = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicator.CustomerId, true);
            if (String.IsNullOrEmpty(newInd.NO) && !string.IsNullOrEmpty(indicator.NO))
            {
                newInd.NO = indicator.NO;
                DataCore.DataCore.CreateInstance().SaveIndicatorEntityCustomer(newInd);
            }
            return newInd;
        }

        /// <summary>
        /// Resolves nested custom indicators depth first. Leaf system sub-indicators get
        /// CustomerIds, and inner custom indicators recurse before SetIndicatorParam and
        /// SetIndicatorId run on this level. The indicator's own CustomerId is set last.
        /// </summary>
        private void SetCustomerIndicator(IndicatorEntity indicator)
        {
            if (indicator.CustomIndicator.IndicatorList != null)
            {
                for (int i = 0; i < indicator.CustomIndicator.IndicatorList.Count; i++)
                {
                    IndicatorEntity subIndicator = indicator.CustomIndicator.IndicatorList[i];
                    if (subIndicator.CustomIndicator == null)
                    {
                        subIndicator.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(subIndicator);
                    }
                    else
                    {
                        SetCustomerIndicator(subIndicator);
                    }
                }
                CustomerIndicatorDataHelper.Intance.SetIndicatorParam(indicator);
                SetIndicatorId(indicator.CustomIndicator.IndicatorList);
            }
            indicator.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);//重置客户id， 此方法已预先加载指标集合进行转化
        }

        /// <summary>
        /// For each sub-indicator, recomputes CustomerId and fetches DataCore's entity. That entity
        /// replaces the list slot only when it has no NO and the sub has one, taking the sub's NO.
        /// </summary>
        private void SetIndicatorId(List<IndicatorEntity> indicatorList)
        {
            for (int i = 0; i < indicatorList.Count; i++)
            {
                IndicatorEntity subIndicator = indicatorList[i];
                subIndicator.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(subIndicator);
                var newInd = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(subIndicator.CustomerId,false);
                if (!string.IsNullOrEmpty(subIndicator.NO) && string.IsNullOrEmpty(newInd.NO))
                {
                    newInd.NO = subIndicator.NO;
                    indicatorList[i] = newInd;
                }
                // Quote indicators with a NO are recorded by code in quoteIndCodeNoDict, so the
                // dictionary must exist before this runs.
                if (!string.IsNullOrEmpty(newInd.NO) && newInd.IsQuoteIndicator)
                {//处理计算基础保存的指标
                    quoteIndCodeNoDict[newInd.IndicatorCode]=newInd.NO;
                }
                //dbc=1 本身有子对象特殊处理
                if (subIndicator.CustomIndicator != null && subIndicator.CustomIndicator.IndicatorList != null && subIndicator.CustomIndicator.IndicatorList.Count>0)
                {
                    // Recursion follows the original sub-indicator's nested list, even when its
                    // list slot was replaced above.
                    SetIndicatorId(subIndicator.CustomIndicator.IndicatorList);
                }
            }
        }
    }
}
