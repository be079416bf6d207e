/*
 * Handles the events raised by the main indicator tree, the collected/custom indicator tree and
 * the template tree inside the stock browser container. Adding, collecting or describing an
 * indicator first looks it up in the local DataCore cache. On a miss it sends a request packet
 * through ConnectManager and keeps that packet in a shared field, where a later request overwrites
 * an earlier one. Indicators that are found but have no trace-back type are gathered into one
 * extra list request. Deletions and collect changes go through the CollectIndicator singleton, and
 * each kind of change is uploaded only when auto sync is on. Opening a template loads its data
 * hashtable, sets up the sheet and checkboxes, and feeds the template's indicator codes back
 * through AddIndicatorForTree in template mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using EmCore;
using CalveTor.DataInterface;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.IndexMgr;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.BlockSequenceBrowser;
using CalveTor.UI.ChartModel;
using CalveTor.UI.Module.Analysis.Tree;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;
namespace CalveTor.UI.Module.Analysis
{
    public partial class StockBrowserContainer : ChartBase
    {
        #region ==============================各事件处理=====================================

        /// <summary>
        /// 外部事件注册
        /// </summary>
        private void SubscribeOutterEvent()
        {
            // The two singletons keep delegates to this container's handlers, so each call here
            // must be matched by UnSubscribeOutterEvent before the container goes away; calling
            // this twice without unsubscribing attaches every handler twice.
            Global.CollectIndicator.Intance.CollectIndicatorChanged += IntanceCollectIndicatorChanged;
            CalveTor.Global.UserTemplate.Instance.UserTemplateChanged += Instance_UserTemplateChanged;
        }

        /// <summary>
        /// 取消外部事件
        /// </summary>
        private void UnSubscribeOutterEvent()
        {
            // Removes exactly the delegates added in SubscribeOutterEvent; in C# removing a
            // handler that was never added does nothing, so an unmatched call here is harmless.
            Global.CollectIndicator.Intance.CollectIndicatorChanged -= IntanceCollectIndicatorChanged;
            CalveTor.Global.UserTemplate.Instance.UserTemplateChanged -= Instance_UserTemplateChanged;
        }

        /// <summary>
        /// 主指标双击节点:添加收藏项和对应的数据项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _mainIndexTree_OnContainerNodeDoubleClick(object sender, EventArgs e)
        {
            // The sender is the double-clicked tree node itself, not the tree control; any other
            // sender type is ignored.
            var node = sender as TreeNode;
            if (node == null) return;
            // In the stock browser, adding an indicator leaves filter and test-analysis mode: both
            // button flags are cleared and the filter panel is hidden first; the custom tree
            // double-click and OpenTemplate repeat the same three steps.
            if (browser_type == BrowserType.STOCK)
            {
                _hbuttons.IsFilterCommunity = false;
                _hbuttons.IsTestAnaly = false;
                _tableContainer.HideFilterCommunity();
            }
            // The node id is used as the indicator code and the parent node id as its category
            // code.
            ClickAddIndicator(node.Id, node.GetParentNodeId());
        }

        /// <summary>
        /// 主指标拖拽：添加收藏项
        /// </summary>
        /// <param name="treeNodeList"></param>
        private void _mainIndexTree_OnCollect(List<TreeNode> treeNodeList)
        {
            // Only the first dragged node is collected; any further nodes in the list are ignored.
            if (treeNodeList == null || treeNodeList.Count == 0) return;
            var node = treeNodeList[0];
            // The cache is consulted first (second argument false); a hit lets the indicator be
            // collected at once without a server round trip.
            var indicator = DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(node.Id, false);
            if (indicator != null)
            {
                CollectIndicator(indicator);
            }
            else
            {
                // On a cache miss the entity is requested with a LeftClick tag and ReserveFlag 1,
                // replacing whatever packet the shared field held before.
                _indicatorEntityDataPacket = new IndicatorEntityDataPacket(node.Id, CommonEnumerators.MouseClickType.LeftClick,node.GetParentNodeId());
                _indicatorEntityDataPacket.ReserveFlag = 1;
                ConnectManager.CreateInstance().Request(_indicatorEntityDataPacket);
            }
        }

        /// <summary>
        /// 主指标拖拽:添加数据项
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="pNodeList"></param>
        private void _mainIndexTree_OnAddIndicator(List<string> nodeList, List<string> pNodeList)
        {
            // A drag-add uses AddIndicatorForTree's defaults: the parameter UI is shown and
            // template mode is off.
            AddIndicatorForTree(nodeList, pNodeList);
         }

        /// <summary>
        /// 主指标按下F1
        /// </summary>
        /// <param name="treeNode"></param>
        private void _mainIndexTree_OnShowIndicatorDesc(TreeNode treeNode)
        {
            // F1 on a null node does nothing.
            if (treeNode == null) return;
            var indicator = DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(treeNode.Id, false);
            if (indicator == null)
            {
                // On a miss the request built here matches the one in _mainIndexTree_OnCollect
                // except for its RightClick tag; on a hit the description is shown directly.
                _indicatorEntityDataPacket = new IndicatorEntityDataPacket(treeNode.Id, CommonEnumerators.MouseClickType.RightClick, treeNode.GetParentNodeId());
                _indicatorEntityDataPacket.ReserveFlag = 1;
                ConnectManager.CreateInstance().Request(_indicatorEntityDataPacket);
            }
            else
            {
                ShowIndicatorDesc(indicator);
            }
        }

        /// <summary>
        /// Resolves tree codes to indicator entities and adds them. nodeList and pNodeList are
        /// parallel, so pNodeList[i] is the category of nodeList[i]. The single-item path reads
        /// pNodeList[0] on a cache miss, so pNodeList must not be empty then. isTemplate turns the
        /// parameter UI off in the single path and sets ReserveFlag to 0 instead of 1 on requests.
        /// </summary>
        private void AddIndicatorForTree(List<string> nodeList, List<string> pNodeList, bool isShowParamUI = true,bool isTemplate=false)
        {
            // A null or empty list returns before any lookup or request.
            if (nodeList == null || nodeList.Count == 0) return;
            // These two parallel lists are filled only from cache hits whose TraceBackType is
            // still unknown; they drive the extra request at the end.
            var traceCodeList = new List<string>();
            var traceCategoryCodeList = new List<string>();
            if (nodeList.Count == 1)
            {
                string indicatorCode = nodeList[0];
                // The stopwatch starts before the lookup and is handed to
                // AfterReceivedIndicatorEntity.
                var tempWatch = Stopwatch.StartNew();
                var indicator = DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(indicatorCode, false);
                if (indicator != null)
                {
                    // In template mode the parameter UI is suppressed whatever isShowParamUI says.
                    if (isTemplate)
                        AfterReceivedIndicatorEntity(indicator, tempWatch, false);
                    else
                        AfterReceivedIndicatorEntity(indicator, tempWatch,isShowParamUI);
                    // A missing trace-back type is taken from DataCore's traceCodeTypeDict when
                    // that dictionary knows the code. Otherwise the code is queued. Example: if A
                    // is in the dictionary and B is not, A is filled in place and only B, with its
                    // category, goes to the trace request.
                    if (string.IsNullOrEmpty(indicator.TraceBackType))
                    {
                        if (DataCore.CreateInstance().traceCodeTypeDict.ContainsKey(indicator.IndicatorCode))
                            indicator.TraceBackType = DataCore.CreateInstance().traceCodeTypeDict[indicator.IndicatorCode];
                        else
                        {
                            if (!traceCodeList.Contains(indicator.IndicatorCode))
                            {
                                traceCodeList.Add(indicator.IndicatorCode);
                                traceCategoryCodeList.Add(indicator.PCategoryCode);
                            }
                        }
                    }
                }
                else
                {
                    // The cache missed, so the entity is requested with a DoubleClick tag and the
                    // category taken from pNodeList[0].
                    _indicatorEntityDataPacket = new IndicatorEntityDataPacket(indicatorCode, CommonEnumerators.MouseClickType.DoubleClick, pNodeList[0]);
                    // The flag is 0 for template loads and 1 for user actions.
                    _indicatorEntityDataPacket.ReserveFlag = (byte)((isTemplate)?0:1);
                    ConnectManager.CreateInstance().Request(_indicatorEntityDataPacket);
                }
            }
            else
            {
                // Batch lookup. A null dictionary is treated as a miss for the whole batch, and
                // the entire nodeList is then requested.
                var indicatorDict = DataCore.CreateInstance().GetIndicatorEntityListByCategoryCodes(nodeList);
                if (indicatorDict != null)
                {
                    var list = new List<IndicatorEntity>();
                    // The order of the entity list comes from the dictionary's enumeration order.
                    foreach (KeyValuePair<string, IndicatorEntity> keyValue in indicatorDict)
                    {
                        list.Add(keyValue.Value);
                        // Each entity gets the same trace-back resolution as the single path; the
                        // Contains check keeps each unknown code queued only once.
                        if (string.IsNullOrEmpty(keyValue.Value.TraceBackType))
                        {
                            if (DataCore.CreateInstance().traceCodeTypeDict.ContainsKey(keyValue.Value.IndicatorCode))
                                keyValue.Value.TraceBackType = DataCore.CreateInstance().traceCodeTypeDict[keyValue.Value.IndicatorCode];
                            else
                            {
                                if (!traceCodeList.Contains(keyValue.Value.IndicatorCode))
                                {
                                    traceCodeList.Add(keyValue.Value.IndicatorCode);
                                    traceCategoryCodeList.Add(keyValue.Value.PCategoryCode);
                                }
                            }
                        }
                    }
                    // The multi path always passes true as the second argument and forwards
                    // isShowParamUI unchanged, even in template mode.
                    AfterReceivedIndicatorEntityList(list, true, isShowParamUI);
                }
                else
                {
                    // Both parallel lists are sent whole, with the same template-dependent flag as
                    // the single path.
                    _indicatorEntityListDataPacket = new IndicatorEntityListDataPacket(nodeList, pNodeList);
                    _indicatorEntityListDataPacket.ReserveFlag = (byte)((isTemplate) ? 0 : 1);
                    ConnectManager.CreateInstance().Request(_indicatorEntityListDataPacket);
                }
            }
            // The trace lists fill only on cache hits, while a multi-item miss uses the list
            // packet field above. So within one call the two uses of
            // _indicatorEntityListDataPacket never both happen. This request uses ReserveFlag 3.
            if (traceCodeList.Count > 0)
            {
                _indicatorEntityListDataPacket = new IndicatorEntityListDataPacket(traceCodeList, traceCategoryCodeList);
                _indicatorEntityListDataPacket.ReserveFlag = 3;
                ConnectManager.CreateInstance().Request(_indicatorEntityListDataPacket);
            }
        }


        /// <summary>
        /// 收藏的指标树按下Delete键
        /// </summary>
        /// <param name="nodeList"></param>
        private void _customTree_OnDeleteNodeEvent(List<TreeNode> nodeList)
        {
            // A null or empty selection returns before the user-data tip form appears.
            if (nodeList == null || !(nodeList.Count > 0)) return;
            // The tip form is shown before any deletion.
            UpDownFile.Intance.ShowUserDataTipForm();
            var customNodeList = new List<TreeNode>();
            var collectNodeList = new List<TreeNode>();
            foreach (var node in nodeList)
            {
                // Nodes are split by Mark: a mark in CollectRootidList means a collected
                // indicator, and anything else is treated as custom.
                if (CollectIndicatorConst.CollectRootidList.Contains(node.Mark))
                    collectNodeList.Add(node);
                else
                    customNodeList.Add(node);
            }
            if (collectNodeList.Count > 0)
            {
                // The list DeleteNode returns for collected nodes is passed to BatchCollectForUI
                // with false only when it is non-empty.
                var list = DeleteNode(collectNodeList);
                if (list.Count > 0)
                    BatchCollectForUI(list, false);
                // Collected and custom data are uploaded separately, and only for a kind that had
                // nodes in this deletion.
                if (UpDownFile.Intance.IsAutoSync) UpDownFile.Intance.UpLoadCollectInfoSync();
            }
            if (customNodeList.Count > 0)
            {
                // The result of DeleteNode is not needed for custom nodes.
                DeleteNode(customNodeList);
                if (UpDownFile.Intance.IsAutoSync)
                    UpDownFile.Intance.UpLoadCustomerInfoSync();
            }
        }

        /// <summary>
        /// 收藏的指标树边框拖拽指标(弹出)
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="isNodeOut">是否是节点拖拽</param>
        private void _customTree_DOnIndicatorOutEvent(TreeNode treeNode, bool isNodeOut)
        {
            // A multi-selection in the custom tree takes precedence over the single dragged node.
            List<TreeNode> customerNodeList = _customTree.GetSelectedNodes();
            if (customerNodeList != null && customerNodeList.Count > 0)
            {
                var indicatorDict = new Dictionary<string, string>();
                foreach (TreeNode selectedNode in customerNodeList)
                {
                    // Only non-root customer-indicator nodes are exported. The dictionary maps Id
                    // to Text, so a repeated id keeps its last text.
                    if (selectedNode.Mark != CollectIndicatorConst.CustomerIndicator_Id || selectedNode.Depth == 0)
                        continue;
                    indicatorDict[selectedNode.Id] = selectedNode.Text;
                }
                // isNodeOut chooses node-level export or plain batch export; both get the same
                // dictionary, which may be empty if no selected node qualified.
                if (isNodeOut)
                    Global.CollectIndicator.Intance.BatchExportCustomerIndicatorNode(browser_type, indicatorDict);
                else
                    Global.CollectIndicator.Intance.BatchExportCustomerIndicator(browser_type, indicatorDict);
            }
            else
            {
                // With no selection, the dragged node is exported alone, looked up by id and mark.
                if (treeNode == null) return;
                IndicatorEntity indicator = IndexDataManager.Instance.GetItem(browser_type, treeNode.Id, treeNode.Mark);
                Global.CollectIndicator.Intance.ExportIndicator(browser_type, indicator, treeNode.Text);
            }
        }

        /// <summary>
        /// 收藏的指标树边框拖拽指标(进入)
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="isNodeIn"></param>
        private void _customTree_DOnIndicatorInEvent(TreeNode treeNode, bool isNodeIn)
        {
            // The import target is the drop node's id only when that node is a catalog; otherwise
            // an empty string is passed.
            string nodeId = "";
            if (isNodeIn)
                nodeId = Global.CollectIndicator.Intance.BatchImportCustomerIndicatorNode(browser_type, ((treeNode != null && treeNode.IsCatalog)? treeNode.Id : ""));
            else
                nodeId = Global.CollectIndicator.Intance.BatchImportCustomerIndicator(browser_type, ((treeNode != null && treeNode.IsCatalog) ? treeNode.Id : ""));
            // An empty id means nothing was imported that can be focused.
            if (string.IsNullOrEmpty(nodeId)) return;
            _customTree.FoucusNode(nodeId, false);
        }

        private void _mainIndexTree_DoLoadTreeComplete()
        {
            // The loaded flag is set before FixTreeNode runs.
            isIndtreeLoaded = true;
            FixTreeNode();
        }


        /// <summary>
        /// 取消收藏指标
        /// </summary>
        /// <param name="treeNodeList"></param>
        private void _customTree_OnCancelCollect(List<TreeNode> treeNodeList)
        {
            // Each node is resolved through IndexDataManager. Nodes without an entity are skipped,
            // so the code list and entity list stay the same length.
            UpDownFile.Intance.ShowUserDataTipForm();
            var traceCodeList = new List<string>();
            var indicatorList = new List<IndicatorEntity>();
            foreach (var node in treeNodeList)
            {
                var indicator = IndexDataManager.Instance.GetItem(browser_type, node.Id);
                if (indicator == null) continue;
                traceCodeList.Add(indicator.IndicatorCode);
                indicatorList.Add(indicator);
            }
            // Data-side removal runs first, then the UI is updated by indicator code, then an
            // upload follows when auto sync is on.
            BatchCollect(indicatorList,false);
            BatchCollectForUI(traceCodeList,false);
            if (UpDownFile.Intance.IsAutoSync) UpDownFile.Intance.UpLoadCollectInfoSync();
        }

        /// <summary>
        /// 收藏的指标树双击：添加数据项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _customTree_OnContainerNodeDoubleClick(object sender, EventArgs e)
        {
            var node = sender as TreeNode;
            if (node == null) return;
            if (browser_type == BrowserType.STOCK)
            {
                _hbuttons.IsFilterCommunity = false;
                _hbuttons.IsTestAnaly = false;
                _tableContainer.HideFilterCommunity();
            }
            var tempWatch = Stopwatch.StartNew();
            // The node's Mark decides which kind of item was double-clicked.
            var type = Global.CollectIndicator.Intance.GetIndicatorType(node.Mark);
            switch (type)
            {
                case Global.CollectIndicator.IndicatorType.CustomerIndicator:
                {
                    // A customer indicator is looked up by both id and mark; if nothing is found
                    // the double-click does nothing.
                    IndicatorEntity indicatorEntity = IndexDataManager.Instance.GetItem(browser_type, node.Id, node.Mark);
                    if (indicatorEntity != null)
                    {
                        var traceCodeList = new List<string>();
                        var traceCategoryCodeList = new List<string>();
                        // For a composite customer indicator, NO is cleared and each component
                        // gets the same trace-back resolution as AddIndicatorForTree.
                        if (indicatorEntity.CustomIndicator != null && indicatorEntity.CustomIndicator.IndicatorList.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(indicatorEntity.NO))
                                indicatorEntity.NO = "";
                            foreach (var temp in indicatorEntity.CustomIndicator.IndicatorList)
                            {
                                if (string.IsNullOrEmpty(temp.TraceBackType))
                                {
                                    if (DataCore.CreateInstance().traceCodeTypeDict.ContainsKey(temp.IndicatorCode))
                                        temp.TraceBackType = DataCore.CreateInstance().traceCodeTypeDict[temp.IndicatorCode];
                                    else
                                    {
                                        if (!traceCodeList.Contains(temp.IndicatorCode))
                                        {
                                            traceCodeList.Add(temp.IndicatorCode);
                                            traceCategoryCodeList.Add(temp.PCategoryCode);
                                        }
                                    }
                                }
                                // CustomerId is recomputed for every component, whether or not its
                                // trace type was already known.
                                temp.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(temp);
                            }
                        }
                        // The entity is added with the parameter UI first; any component codes
                        // with unknown trace types are requested afterwards with ReserveFlag 3.
                        AfterReceivedIndicatorEntity(indicatorEntity, tempWatch, true);
                        if (traceCodeList.Count > 0)
                        {
                            _indicatorEntityListDataPacket = new IndicatorEntityListDataPacket(traceCodeList, traceCategoryCodeList);
                            _indicatorEntityListDataPacket.ReserveFlag = 3;
                            LogUtility.LogTableMessage("数据中心关键点：右击添加多个指标请求 RequestId:");
                            ConnectManager.CreateInstance().Request(_indicatorEntityListDataPacket);
                        }
                    }
                }
                    break;
                case Global.CollectIndicator.IndicatorType.CollectIndicator:
                    // Collected indicators pass InnerCode as the category, where the main tree
                    // passes the parent node id.
                    ClickAddIndicator(node.Id, node.InnerCode);
                    break;
                // User and system templates both open through OpenTemplate; any other kind is
                // ignored.
                case Global.CollectIndicator.IndicatorType.Template:
                    OpenTemplate(node);
                    break;
                case Global.CollectIndicator.IndicatorType.SystemTemplate:
                    OpenTemplate(node);
                    break;
            }
        }

        /// <summary>
        /// Opens a system template's description page. info is used only when, after trimming and
        /// lower-casing, it starts with "http".
        /// </summary>
        void _templateTree_SystemTempalteDes(string text, string info)
        {
            try
            {
                if (string.IsNullOrEmpty(info)|| !info.Trim().ToLower().StartsWith("http")) return;
                // With no parent control, a zero handle is passed as the owner window.
                IntPtr parent = ParentControl != null ? ParentControl.Handle : IntPtr.Zero;
                // The page title is the template text followed by a fixed suffix; the app service
                // is looked up on each call.
                EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>().OpenPage(text + "模板说明",info, false,parent);
            }
            catch (Exception ex)
            {
                // Any failure is logged with its stack trace and swallowed.
                LogUtility.LogTableMessage("数据中心-系统模板说明：" + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// 删除模板
        /// </summary>
        /// <param name="nodeList"></param>
        private void _templateTree_OnDeleteNodeEvent(List<TreeNode> nodeList)
        {
            UpDownFile.Intance.ShowUserDataTipForm();
            var catalogList = new List<string>();
            // deleteList groups node texts by Mark for deletion by name, and tempIdDictList is
            // used as a set of the template ids being deleted.
            var deleteList = new Dictionary<int, List<string>>();
            // Templates for this browser type; when the key is missing an empty list is used, so
            // the reference check below finds nothing.
            Dictionary<BrowserType, List<CollectIndicatorItem>> templateDict = Global.CollectIndicator.Intance.GetItemDict(browser_type,Global.CollectIndicator.IndicatorType.Template);
            List<CollectIndicatorItem> templateList = templateDict.ContainsKey(browser_type) ? templateDict[browser_type] : new List<CollectIndicatorItem>();
            var tempIdDictList = new Dictionary<string,string>();
            foreach (var node in nodeList)
            {
                if (node.IsCatalog)
                    catalogList.Add(node.Id);
                else
                {
                    if (deleteList.ContainsKey(node.Mark))
                        deleteList[node.Mark].Add(node.Text);
                    else
                        deleteList[node.Mark] = new List<string> { node.Text };

                    tempIdDictList[node.Id] = node.Id;
                }
            }
            var tempNameList = new List<string>();
            // Every value of each item's Dict is scanned. Templates that are being deleted and
            // have RelaType Quote are gathered as referenced elsewhere.
            foreach (CollectIndicatorItem item in templateList)
            {
                foreach (object obj in item.Dict.Values)
                {
                    if (obj is Template)
                    {
                        var template = obj as Template;
                        if (!tempIdDictList.ContainsKey(template.Id)) continue;
                        if(template.RelaType==RelationType.Quote)
                            tempNameList.Add(template.Id);
                    }
                }
            }
            // Referenced templates need confirmation, with a singular or plural message.
            // Cancelling returns before anything is deleted.
            if (tempNameList.Count > 0)
            {
                string mes = (tempNameList.Count > 1) ? "含有被其他地方引用的模板，确定要删除吗？" :
                    "该模板被其他地方引用，确定要删除吗？";
                DialogResult result = MessageHelper.MessageShow("提示", mes, ButtonControlExChart.ButtonType.OKANDCANCEL);
                if (result != DialogResult.OK)
                    return;
            }
            // Catalogs are deleted first, then individual items by mark and name.
            foreach (string catalogId in catalogList)
            {
                Global.CollectIndicator.Intance.DeleteCatalog(browser_type, 4, catalogId);
            }
            foreach (int mark in deleteList.Keys)
            {
                foreach (string name in deleteList[mark])
                {
                    // The mark is passed as its decimal string.
                    Global.CollectIndicator.Intance.DeleteItem(browser_type, 4, mark + "", name);
                }
            }
            var isContainsSystem = false;
            // The template list is uploaded with false whenever auto sync is on.
            if (UpDownFile.Intance.IsAutoSync) UpDownFile.Intance.UpLoadTemplateListSync(isContainsSystem);
            // After deletion, the ids of referenced templates are sent as a change notification
            // through _templateTree_OnEditTemplateEvent.
            if (tempNameList.Count > 0)
                _templateTree_OnEditTemplateEvent(tempNameList);
        }

        private void _templateTree_OnEditTemplateEvent(List<string> templateIdList)
        {
            // Forwards the changed template ids to DataCenterService.
            DataCenterService.TemplateChangeNotify(templateIdList);
        }

        /// <summary>
        /// Loads a template and applies it to the current browser. Nodes without Info are ignored,
        /// and every exception is logged instead of thrown.
        /// </summary>
        private void OpenTemplate(TreeNode treeNode)
        {
            try
            {
                if (treeNode == null) return;
                if (string.IsNullOrEmpty(treeNode.Info)) return;
                if (browser_type == BrowserType.STOCK)
                {
                    _hbuttons.IsFilterCommunity = false;
                    _hbuttons.IsTestAnaly = false;
                    _tableContainer.HideFilterCommunity();
                }
                // The checked-nodes flag is reset on every open and recomputed only in the
                // LocalDebt branch.
                isHasTemplateCheckedNodes = false;
                Global.CollectIndicator.IndicatorType type = Global.CollectIndicator.Intance.GetIndicatorType(treeNode.Mark);
                // The node's Mark decides whether the template is loaded as a system or a user
                // template.
                Template template = Global.CollectIndicator.Intance.GetTemplate(browser_type, treeNode.Id, type == Global.CollectIndicator.IndicatorType.SystemTemplate);
                var hashtable = new Hashtable();
                // LocalDebt reuses the current view. Any open UI is closed and relaid out, the
                // buttons and table are reset, and block-tree checks are cleared before the data
                // loads.
                if (browser_type == BrowserType.LocalDebt)
                {
                    if (_tableContainer.UIOpenType != UIType.None)
                    {
                        CloseUI(_tableContainer.UIOpenType);
                        LayOut();
                        InvalidateAll();
                    }
                    SetButtonState(false);
                    _tableContainer.Reset();
                    _mainBlockTree.ClearCheckedNodeStatus();
                    hashtable = CalveTor.Global.UserTemplate.Instance.GetTemplateData(template.DataFile,template.IsNew, type == Global.CollectIndicator.IndicatorType.SystemTemplate,template.IsFromStockFilter,template.OldCodeFile);

                    // Macro-chart updates are posted with BeginInvoke to ParentControl's thread,
                    // so they run after this method, not in line with it.
                    string marcoData = CalveTor.Global.UserTemplate.Instance.GetTemplateMacroShapeData(template.MacroDataFile);
                    if (!string.IsNullOrEmpty(marcoData))
                    {
                        ParentControl.BeginInvoke(new System.Windows.Forms.MethodInvoker(()=>
                        {
                            isOpenShape = true;
                            // isnull is read before GetMacroChart is called; layout and a full
                            // invalidate run only when the macroChart field was null at that
                            // point.
                            bool isnull = macroChart == null;
                            GetMacroChart().MacroDefalutDataOut = EmCore.JSONHelper.DeserializeObject<MacroDefalutData>(marcoData);
                            if (isnull)
                            {
                                LayOut();
                                InvalidateAll();
                            }
                        }));
                    }
                    else
                    {
                        // Without macro shape data, the chart is marked as a template and its
                        // default data is cleared.
                        ParentControl.BeginInvoke(new System.Windows.Forms.MethodInvoker(()=>
                        {
                            isOpenShape = true;
                            bool isnull = macroChart == null;
                            GetMacroChart().IsTemplate = true;
                            GetMacroChart().MacroDefalutDataOut = null;
                            if (isnull)
                            {
                                LayOut();
                                InvalidateAll();
                            }
                        }));
                    }

                    // A non-empty checked code list in the template sets
                    // isHasTemplateCheckedNodes, which later decides isExtraDateed.
                    if (hashtable != null && hashtable.ContainsKey(ModuleDataType.CheckedCodeList))
                    {
                        var browserCheckedCodeList = hashtable[ModuleDataType.CheckedCodeList] as List<string>;
                        isHasTemplateCheckedNodes = browserCheckedCodeList.Count > 0;
                    }
                }
                else
                {
                    // The current tab is reused only when its caption starts with "Sheet" and the
                    // template name does not. Block always gets a new sheet, and BLOCKSEQUENCE
                    // gets one when the current sheet already has blocks or indicators; any other
                    // case just renames the tab. When the tab cannot be reused, a new sheet is
                    // always created.
                    if (_hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption.StartsWith("Sheet") && !treeNode.Text.StartsWith("Sheet"))
                    {//当前窗口是"Sheet"，模板名称不是"Sheet",则修改Sheeet名称为模板名称
                        if (browser_type == BrowserType.Block)
                        {
                            CreateSheet(treeNode.Text);
                        }
                        else if (browser_type == BrowserType.BLOCKSEQUENCE && (_blockSequenceBrowser.IsHasBlock || _blockSequenceBrowser.IsHasIndicator))
                        {
                            CreateSheet(treeNode.Text);
                        }
                        else
                        {
                            _hTabSheet.SetCaption(_hTabSheet.CurrentIndex, treeNode.Text);
                        }
                        // The table's sheet title is synced from the tab caption after the rename
                        // or the new sheet.
                        _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
                    }
                    else
                    {
                        CreateSheet(treeNode.Text);
                    }
                        // Block sequence templates use the block-specific loader; every other type
                        // uses the general loader.
                        hashtable = browser_type == BrowserType.BLOCKSEQUENCE
                            ? CalveTor.Global.UserTemplate.Instance.GetTemplateDataForBlock(template.DataFile)
                            : CalveTor.Global.UserTemplate.Instance.GetTemplateData(template.DataFile,template.IsNew, type == Global.CollectIndicator.IndicatorType.SystemTemplate,template.IsFromStockFilter,template.OldCodeFile);
                }
                // A null hashtable stops here, so no frequency notification is sent.
                if (hashtable == null) return;
                if (browser_type == BrowserType.BLOCKSEQUENCE)
                {
                    //处理块序列模板
                    blockTemplateInfo = hashtable[ModuleDataType.BlockTemplate] as Global.BlockTemplateInfo;
                    var traceCodeList = new List<string>();
                    var traceCategoryCodeList = new List<string>();
                    if (blockTemplateInfo != null)
                    {
                        if (blockTemplateInfo.IndicatorList != null)
                        {
                             // The indicator button state follows whether the template holds any
                             // indicators; each indicator's code and category are queued and its
                             // CustomerId is recomputed.
                             _hbuttons.IsHasIndicator= blockTemplateInfo.IndicatorList.Count>0;
                                 foreach (var indicator in blockTemplateInfo.IndicatorList)
                                 {
                                     traceCodeList.Add(indicator.IndicatorCode);
                                     traceCategoryCodeList.Add(indicator.PCategoryCode);
                                     indicator.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);
                                 }
                          }
                        // The block button state follows whether the template holds any stock
                        // codes.
                        if(blockTemplateInfo.StockCodeNameDict!=null) 
                            _hbuttons.IsHasBlock=blockTemplateInfo.StockCodeNameDict.Count>0;
                    }
                    // Indicators are re-added in template mode with the parameter UI off.
                    if (traceCodeList.Count > 0) AddIndicatorForTree(traceCodeList, traceCategoryCodeList, false,true);
                }
                else
                {
                    var stockCategoryCodeList = hashtable[ModuleDataType.StockCategoryCode] as List<string>;
                    bool isIntersection = false;
                    // Intersection defaults to false when the template has no such entry.
                    if (hashtable.ContainsKey(ModuleDataType.Intersection)) isIntersection = (bool)hashtable[ModuleDataType.Intersection];
                    _tableContainer.IsIntersection = isIntersection;
                    checkBox.IsChecked = isIntersection;
                    // The add-to-current-page box is off for intersection templates; otherwise it
                    // is checked only with more than one stock category code, e.g. two codes and
                    // no intersection gives checked.
                    if (isIntersection)
                        _cbAddCurrentPage.IsChecked = false;
                    else
                        _cbAddCurrentPage.IsChecked = (stockCategoryCodeList != null && stockCategoryCodeList.Count > 1);
                    if (hashtable.ContainsKey(ModuleDataType.BlockName) )
                    {
                        if(hashtable[ModuleDataType.BlockName]!=null)
                        _tableContainer.BlockNameList = hashtable[ModuleDataType.BlockName] as List<String>;
                    }

                    // Without an indicator list the method returns before templateHt is stored or
                    // the frequency is notified.
                    var temp = hashtable[ModuleDataType.IndicatorEntity] as List<IndicatorEntity>;
                    if (temp == null) return;
                    // The hashtable is kept in templateHt for TemlpateBlockReceived.
                    templateHt = hashtable;
                    var successQueryList = new List<string>(0);
                    var successQueryTypeList = new List<string>(0);
                    var queryList = new List<IndicatorEntity>();
                    // A plain indicator contributes its own code. A custom one contributes its
                    // direct components that are not themselves custom. Codes are deduplicated,
                    // and the category list stays parallel.
                    foreach (var indicator in temp)
                    {
                        if (indicator.CustomIndicator == null)
                        {
                            if (!successQueryList.Contains(indicator.IndicatorCode))
                            {
                                successQueryList.Add(indicator.IndicatorCode);
                                successQueryTypeList.Add(indicator.PCategoryCode);
                            }
                        }
                        else
                        {                         
                            foreach (var subIndicator in indicator.CustomIndicator.IndicatorList)
                            {
                                if (subIndicator.CustomIndicator == null)
                                {
                                    if (!successQueryList.Contains(subIndicator.IndicatorCode))
                                    {
                                        if(!successQueryList.Contains(subIndicator.IndicatorCode))
                                        {
                                            successQueryList.Add(subIndicator.IndicatorCode);
                                            successQueryTypeList.Add(subIndicator.PCategoryCode);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // With codes to query, they go through AddIndicatorForTree in template mode.
                    // With none, isExtraDateed is cleared when the template had no checked nodes,
                    // and TemlpateBlockReceived is called directly with templateHt and false.
                    if (successQueryList.Count > 0)
                        AddIndicatorForTree(successQueryList, successQueryTypeList, false, true);
                    else
                    {
                        if (!isHasTemplateCheckedNodes)
                        {//没有股票数据
                            isExtraDateed = false;//未拓展，需要拓展
                        }
                    }

                    //若无表格指标，则直接拓展
                    if (successQueryList == null || successQueryList.Count == 0)
                        TemlpateBlockReceived(templateHt, false);
                }
                // Template usage is reported only when the method gets this far without an early
                // return.
                TemplateInface.NotifyTemplateFrequency(treeNode.Id, browser_type);
            }
            catch (Exception e)
            {
                // Exceptions are logged with the stack trace and not rethrown.
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 本地交集模板一级拓展
        /// </summary>
        private void LocalDebtTemplateExtra()
        {
            try
            {
                // "GetData" is triggered as a button click only when both the template column map
                // and the indicator column map are non-empty.
                if (_tableContainer.TemplateColumnDict != null && _tableContainer.TemplateColumnDict.Count > 0 && _tableContainer.IndicatorColNoDict != null && _tableContainer.IndicatorColNoDict.Count > 0)
                {
                    LogUtility.LogTableMessage("数据中心：LocalDebtTemplateExtra ");
                    //发请求拉取排名数据
                    HbuttonsBtnClick("GetData");
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 创建新表
        /// </summary>
        /// <param name="text"></param>
        private void CreateSheet(string text)
        {
            // The id returned by AddSheet becomes the current sheet, and only the tab strip region
            // is repainted.
            currentSheetId = _hTabSheet.AddSheet(text);
            InvalidateRegion(_hTabSheet);
        }

        /// <summary>
        /// 模版树边框拖拽指标(弹出)
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="isNodeOut">是否节点拖拽</param>
        private void _templateTree_DOnTemplateOutEvent(TreeNode treeNode, bool isNodeOut)
        {
            // Mirrors the indicator export: from a selection, only non-root nodes whose Mark
            // equals Template_Id are exported, with parallel id and name lists.
            List<TreeNode> customerNodeList = _templateTree.GetSelectedNodes();
            if (customerNodeList != null && customerNodeList.Count > 0)
            {
                var templateIdList = new List<string>(customerNodeList.Count);
                var templateNameList = new List<string>(customerNodeList.Count);
                foreach (TreeNode templateNode in customerNodeList)
                {
                    if (templateNode.Mark != CollectIndicatorConst.Template_Id || templateNode.Depth == 0)
                        continue;
                    templateIdList.Add(templateNode.Id);
                    templateNameList.Add(templateNode.Text);
                }
                // isNodeOut chooses node-level export (ids only) or plain batch export (ids and
                // names).
                if (isNodeOut)
                    Global.CollectIndicator.Intance.BatchExportTemplateNode(browser_type, templateIdList);
                else
                    Global.CollectIndicator.Intance.BatchExportTemplate(browser_type, templateIdList, templateNameList);
            }
            else
            {
                if (treeNode == null) return;
                if (string.IsNullOrEmpty(treeNode.Info)) return;
                // Info must split on '_' into at least two parts. The second must parse with
                // Convert.ToBoolean, which throws FormatException on any text other than true or
                // false.
                var infos = treeNode.Info.Split('_');
                Global.CollectIndicator.IndicatorType type = Global.CollectIndicator.Intance.GetIndicatorType(treeNode.Mark);
                Global.CollectIndicator.Intance.ExportTemplate(browser_type, treeNode.Id, infos[0], Convert.ToBoolean(infos[1]), type == Global.CollectIndicator.IndicatorType.SystemTemplate, treeNode.Text);
            }
        }

        /// <summary>
        /// 模板树边框拖拽指标(进入)
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="isNodeIn">是否节点进入</param>
        private void _templateTree_DOnTemplateInEvent(TreeNode treeNode, bool isNodeIn)
        {
            // The import goes into the drop node's catalog when it is one; otherwise an empty id
            // is passed.
            ImportTemplate(((treeNode != null && treeNode.IsCatalog) ? treeNode.Id : ""), isNodeIn);
        }

        #endregion
    }
}
