/*
 * Shows a block tree for one browser type and fills it in stages. SendRequestBlockList loads the
 * category level, either through an asynchronous DataCore call or, for LocalDebt, through a
 * BlockTreeData packet answered in BrowserBlockContainer_DataPacketReceived; GetBlockTreeCallback
 * then replaces or extends the tree. The members of a category are loaded only when needed:
 * expanding, double-clicking or focusing a node goes through RequestCatalogLeaf, and the data
 * arrives in AddLeafNodes, which can continue a queue of pending nodes before it raises the
 * double-click event. A separate template chain (GetTemplateLeafData, AddLeafNodesForTemplate,
 * ReqeustTemplateLeafData) loads the members a template refers to and then restores check states.
 * Fields such as treeNodeForBlock, nodeQueueList, isMoreRequest and searchNodeId carry state
 * across these asynchronous replies, so they are set before each request is sent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EmAppBase;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.Global;
using ScintillaNET;
using EmBlockService;
using CalveTor.UI.Module.Analysis.Table;
using EmHost;
using EmCore;

namespace CalveTor.UI.Module.Analysis
{
    using MenuMode = CalveTor.UI.CommonChart.MenuMode;
    /// <summary>
    /// Chart container that wraps a single CalveTorTreeChart registered in Charts. The browser type
    /// given to the constructor fixes which category ids are requested and whether the
    /// LocalDebt-only behaviour is on, meaning check boxes and loading through packets.
    /// </summary>
    public class BrowserBlockContainer : ChartBase
    {
        /// <summary>
        /// Comes from ServiceHelper. Its tree-update and element-update events both cause a full
        /// reload through SendRequestBlockList, and Dispose detaches both handlers.
        /// </summary>
        private IBlockService blockService;
        /// <summary>
        /// Set to null in Dispose. Of the public members, only UpDateRootChildNode and
        /// GetNodesByParentId test it for null first.
        /// </summary>
        private CalveTorTreeChart _blockTree = null;
        /// <summary>
        /// Nodes still waiting to be loaded after a Block-type double-click. TestNodeList fills the
        /// queue, and AddLeafNodes takes one node per reply, so only one request from this chain is
        /// outstanding at a time.
        /// </summary>
        private Queue<TreeNode> nodeQueueList;
        /// <summary>
        /// 右键菜单的容器
        /// </summary>
        private TreeContextMenu treeMenu;
        /// <summary>
        /// 当前右键点击的树节点
        /// </summary>
        private TreeNode currentTreeNode = null;
        /// <summary>
        /// 请求成功，更新树时，值为真时VsbarMaxpostion=ture
        /// </summary>
        private bool isVsBarMaxPostion = false;

        /// <summary>
        /// 数据包对象
        /// </summary>
        private BlockTreeDataDataPacket blockTreeDataDataPacket = null;

        /// <summary>
        /// SendRequestBlockList sets this to true before each reload. It makes GetBlockTreeCallback
        /// replace the data source with SetDataSource instead of appending with AddDataSource, and
        /// it is also passed to UpdateSingleNodes in SearchCombinationNode.
        /// </summary>
        private bool bFirstLoad = false;
        /// <summary>
        /// Id of a node to focus once its parent's leaves arrive. The three-argument FoucusNode
        /// sets it, and AddLeafNodes clears it after focusing.
        /// </summary>
        private string searchNodeId = "";
        /// <summary>
        /// 板块展开点击执行的操作
        /// </summary>
        private TreeNode treeNodeForBlock = null;
        /// <summary>
        /// True while a Block-type double-click is loading a queue of descendants. In that state
        /// AddLeafNodes does not expand each reply's parent, and the double-click event waits until
        /// the queue yields nothing more to request.
        /// </summary>
        private bool isMoreRequest = false;
        /// <summary>
        /// Nodes from a LocalDebt check change whose notification waits for leaf data. The packet
        /// handler raises OnNodeCheckedChangedEvent with them once the leaves arrive, then clears
        /// the list.
        /// </summary>
        private List<TreeNode> nodeListCheckedChanged;
        /// <summary>
        /// The checked state that belongs to nodeListCheckedChanged. TemplateNodeCheckedStatus also
        /// passes it on.
        /// </summary>
        private bool isCheckedChanged;
        /// <summary>
        /// Node ids to check once template leaf data is present. TemplateNodeCheckedStatus removes
        /// each id whose node it finds, so ids whose nodes are not loaded yet stay in the list for
        /// a later leaf reply.
        /// </summary>
        private List<string> templateCheckedCodeList;
        /// <summary>
        /// This item and itemClassifyDoc are created on the first right-click of FUND node 518 and
        /// reused afterwards, so AddItem and RemoveItem always work with the same two instances.
        /// </summary>
        private Item lineItem = null;
        private Item itemClassifyDoc = null;
        /// <summary>
        /// Description of the right-clicked node. _blockTree_OnNodeRightClick fetches it, and it is
        /// handed to OnShowBlockDesc when the description menu item is chosen.
        /// </summary>
        private string blockInfo = string.Empty;
        private BrowserType _currrentBrowserType;

        /// <summary>
        /// Message ids of every leaf packet sent by RequestBlockLeafData. Leaf replies are handled
        /// only when their MsgId is in this list. Ids are added here but never removed.
        /// </summary>
        private List<int> blockLeafMsgIdList = new List<int>();
        public delegate void BlockCompleteHandler();
        public delegate void DOnContainerNodeDoubleClick(object sender, BrowserType browserType);
        public delegate void DOnContainerNodeRightClick(object sender, EventArgs e);
        public delegate void DShowBlockDesc(TreeNode treeNode,string info);
        /// <summary>
        /// isTemplate is true only when TemplateNodeCheckedStatus raises the event, and in that
        /// case the node list is always empty.
        /// </summary>
        public delegate void DoOnNodeCheckedChangedEvent(List<TreeNode> nodeList, bool isChecked, bool isTemplate);
        /// <summary>
        /// For a self block this fires at once. For other nodes it fires only after any leaf
        /// loading started by the double-click has finished.
        /// </summary>
        public event DOnContainerNodeDoubleClick OnContainerNodeDoubleClick;
        public event DOnContainerNodeRightClick OnContainerNodeRightClick;
        public event BlockCompleteHandler BlockComplete;
        /// <summary>
        /// Raised with templateInfoDict as the sender once the template chain has nothing more to
        /// load. The EventArgs argument is always null.
        /// </summary>
        public event EventHandler TemplateRequestLeafComplate;
        public event DShowBlockDesc OnShowBlockDesc;
        public event DoOnNodeCheckedChangedEvent OnNodeCheckedChangedEvent;
        public CalveTorTreeChart TreeChart
        {
            get { return _blockTree; }
        }
        public BrowserType CurrentBrowserType
        {
            get { return _currrentBrowserType; }
        }

        /// <summary>
        /// Queue for the template chain. Each GetTemplateLeafData call rebuilds it, and
        /// AddLeafNodesForTemplate drains it. It is kept apart from nodeQueueList, which belongs to
        /// the double-click chain.
        /// </summary>
        private Queue<TreeNode> nodeQuTemplateList;
        /// <summary>
        /// 模板信息，templateInfoDict[0]：模板信息；templateInfoDict[1]：删除的成分信息，为null
        /// </summary>
        private Dictionary<int, List<string>> templateInfoDict;
        /// <summary>
        /// Only LocalDebt gets check boxes, an empty RootNodeParentId, the check-change handler and
        /// the ConnectManager packet subscription. Only BOND, FUND and FundManager get the
        /// block-description context menu.
        /// </summary>
        public BrowserBlockContainer(BrowserType browserType)
        { 
            nodeQueueList = new Queue<TreeNode>();
            _blockTree = new CalveTorTreeChart();
            _blockTree.SelectMode = ESelectMode.Single;
            _blockTree.MouseWheelStep = 5;
            _blockTree.ShowCheckBox = (browserType == BrowserType.LocalDebt);
            _blockTree.Name = "板块树";
            _blockTree.StyleInfo.ExpandCollapseImageSize = new Size(20, 20);
            _blockTree.StyleInfo.CheckBoxImageSize = new Size(19, 19);
            _blockTree.EnableCatalogClick = true;
            _blockTree.StyleInfo.CategoryNodeFont = FontHelper.GetCurrentFont(true, false, false);
            _currrentBrowserType = browserType;
            // OnSizeChanged keeps this tree's ClientRectangle equal to the container's bounds.
            Charts.Add(_blockTree);

            _blockTree.OnNodeDoubleClickEvent += _blockTree_OnNodeDoubleClickEvent;
            _blockTree.OnNodeRightClick += _blockTree_OnNodeRightClick;
            _blockTree.OnNodeExpanding += _blockTree_OnNodeExpanding;
            //地方债务展开方式不同，根节点的父ID置为空
            if (browserType == BrowserType.LocalDebt)
            {
                _blockTree.RootNodeParentId = "";
                _blockTree.OnNodeCheckedChangedEvent += _blockTree_OnNodeCheckedChangedEvent;
                // LocalDebt receives both its category replies and its leaf replies through this
                // packet event, not through DataCore callbacks.
                ConnectManager.CreateInstance().DataPacketReceived += BrowserBlockContainer_DataPacketReceived;
            }

            blockService = ServiceHelper.GetService<IBlockService>();
            // Both block service events reload every category. The changed ids they pass in are
            // not used to narrow the reload.
            blockService.OnBlockElementUpdated += new BlockElementUpdateEventHandle(blockService_OnBlockElementUpdated);
            blockService.OnBlockTreeUpdated += new BlockTreeUpdateEventHandle(blockService_OnBlockTreeUpdated);
            
            if (browserType == BrowserType.BOND || browserType == BrowserType.FUND || browserType == BrowserType.FundManager)
            {
                // For every other browser type treeMenu stays null, and
                // _blockTree_OnNodeRightClick uses that to skip the menu.
                treeMenu = new TreeContextMenu(MenuMode.BlockDesc, "", browserType);
                treeMenu.OnMenuItemSelected += TreeMenu_OnMenuItemSelected;
            }
        }

        /// <summary>
        /// Handles ConnectManager packets for LocalDebt. Packets are matched by MsgId, so replies
        /// to requests this container did not send, or to category requests it has since replaced,
        /// are ignored. Any exception is logged and the packet is dropped.
        /// </summary>
        private void BrowserBlockContainer_DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            try
            {
                switch (e.DataPacket.RequestId)
                {
                    case RequestType.BlockTreeData:

                        // Only the reply to the latest category request counts. The category nodes
                        // are then read from DataCore rather than from the packet.
                        if (blockTreeDataDataPacket != null && blockTreeDataDataPacket.MsgId == e.DataPacket.MsgId)
                        {
                            List<NodeData> treeNodeList = DataCore.CreateInstance().GetBlockTreeCategory(_currrentBrowserType);
                            GetBlockTreeCallback(treeNodeList);
                        }
                        break;
                    case RequestType.BlockTreeLeafData:
                        {
                            // A leaf reply lists the codes that were requested, and each code's
                            // leaves are read from DataCore and added. For example, a reply for
                            // codes A and B where only A has data adds A's leaves and still counts
                            // as a success.
                            if (blockLeafMsgIdList != null && blockLeafMsgIdList.Contains(e.DataPacket.MsgId))
                            {
                                LogUtility.LogTableMessage("地方债务-接收到叶子节点.....");
                                bool isSuccess = false;
                                BlockTreeLeafDataDataPacket packetNew = e.DataPacket as BlockTreeLeafDataDataPacket;
                                foreach (string stockCode in packetNew.StockCodeList)
                                {
                                    var treeNodeList = DataCore.CreateInstance().GetBlockTreeLeafData(stockCode);
                                    if (treeNodeList != null && treeNodeList.Count > 0)
                                    {
                                        isSuccess = true;
                                        // AddLeafNodes also advances the double-click queue and
                                        // the pending search focus, so a LocalDebt leaf reply can
                                        // complete those as well.
                                        AddLeafNodes(treeNodeList);
                                    }
                                }
                                if (templateCheckedCodeList!=null)
                                    LogUtility.LogTableMessage("数据中心 模板勾选的成分  templateCheckedCodeList："+ templateCheckedCodeList.Count.ToString());
                                // Restoring template checks comes first. While template ids are
                                // pending, a held check-change notification is not raised in this
                                // pass.
                                if (templateCheckedCodeList != null && templateCheckedCodeList.Count > 0)
                                {
                                    TemplateNodeCheckedStatus();
                                }
                                else
                                {
                                    if (nodeListCheckedChanged != null && nodeListCheckedChanged.Count > 0)
                                    {
                                        // For a check, the children of each changed node, which
                                        // may only just have been added, are marked Checked before
                                        // subscribers are told.
                                        if (isCheckedChanged)
                                        {
                                            foreach (TreeNode item in nodeListCheckedChanged)
                                            {
                                                if (item.ChildNodes != null && item.ChildNodes.Count > 0)
                                                {
                                                    foreach (TreeNode nodeItem in item.ChildNodes)
                                                    {
                                                        if (isCheckedChanged)
                                                            nodeItem.CheckType = ECheckType.Checked;
                                                        else
                                                            nodeItem.CheckType = ECheckType.UnChecked;
                                                    }
                                                }
                                            }
                                        }
                                        if (OnNodeCheckedChangedEvent != null)
                                            OnNodeCheckedChangedEvent(nodeListCheckedChanged, isCheckedChanged, false);
                                        // Clearing the list stops the next leaf reply from raising
                                        // the same notification again.
                                        nodeListCheckedChanged.Clear();
                                        nodeListCheckedChanged.TrimExcess();
                                    }
                                }
                                // The tree is redrawn only if at least one code had leaves in
                                // DataCore.
                                if (isSuccess)
                                    _blockTree.RefreshTree();
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：板块树 " + ex.ToString());
                return;
            }
            
        }
        /// <summary>
        /// CyreLix组合树不是自含式的  重复代码 需要隔离
        /// </summary>
        public void SearchCombinationNode()
        {
            try
            {
                List<PortfolioEntry> portfolioEntryList = PublicInterfaceForModel.GetProtfolioList();
                portfolioEntryList = DataCore.CreateInstance().GetCombina(portfolioEntryList);
                if (portfolioEntryList == null || portfolioEntryList.Count == 0) return;

                switch (CurrentBrowserType)
                {
                    case BrowserType.STOCK:
                    case BrowserType.SplitCombination:
                        //统计组合拆分
                        List<NodeData> BlockSplitCombination = DataCore.CreateInstance().SplitCombinaForBlock(portfolioEntryList, false);
                        // For STOCK and SplitCombination the split portfolios go under one fixed
                        // parent id, and bFirstLoad is passed on to UpdateSingleNodes.
                        _blockTree.UpdateSingleNodes("-1000E", BlockSplitCombination, bFirstLoad);
                        break;
                    case BrowserType.Combination:
                        List<NodeData> list = DataCore.CreateInstance().SplitCombina(portfolioEntryList);
                        // For Combination the split list becomes the tree's whole data source, and
                        // the tree is redrawn.
                        list = _blockTree.SetDataSourceCombina(list);
                        _blockTree.RefreshTree();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("长连接搜索SearchCombinationNode：" + ex.Message + ex.StackTrace);
                return;
            }
        }
        /// <summary>
        /// Passes straight through to the tree; once the container is disposed and the tree is
        /// null, it does nothing.
        /// </summary>
        public void UpDateRootChildNode(string Id, List<NodeData> nodelist)
        {
            if (null != _blockTree)
                _blockTree.UpDateRootChildNode(Id, nodelist);
        }
        /// <summary>
        /// 栏目获取树节点
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public List<TreeNode> GetNodesByParentId(string parentId)
        {
            if (_blockTree == null)
                return null;
            else
                return _blockTree.GetChildNodes(parentId);
        }
        /// <summary>
        /// Reloads the category level of the tree. LocalDebt uses the cached DataCore categories if
        /// any exist, and otherwise sends a BlockTreeData packet. Other types build a list of
        /// category ids and ask DataCore asynchronously. Either way the data ends up in
        /// GetBlockTreeCallback.
        /// </summary>
        public void SendRequestBlockList()
        {
            if (CurrentBrowserType == BrowserType.LocalDebt)
            {
                // Set before either path so that the callback replaces the whole data source.
                bFirstLoad = true;
               List<NodeData> nodeList = DataCore.CreateInstance().GetBlockTreeCategory(_currrentBrowserType);
                if (nodeList == null || nodeList.Count == 0)
                {
                    // The packet is kept so its MsgId can be matched against the reply. A newer
                    // request replaces it, and the packet handler then ignores replies to the
                    // older one.
                    blockTreeDataDataPacket = new BlockTreeDataDataPacket(_currrentBrowserType);
                    ConnectManager.CreateInstance().Request(blockTreeDataDataPacket);
                }
                else
                {
                    GetBlockTreeCallback(nodeList);
                }
                return;
            }
            // Category ids per browser type. SPOT adds none in the switch but still gets the
            // shared ids below, so its list is not empty.
            List<string> categoryList = new List<string>();
            switch (CurrentBrowserType)
            {
                #region
                case BrowserType.STOCK:
                    categoryList.Add("1");//行业分类
                    categoryList.Add("2");//概念分类
                    categoryList.Add("4");//地区分类
                    categoryList.Add("-1000.E");//自定义分类
                    break;
                case BrowserType.BLOCKSEQUENCE:
                    categoryList.Add("1");
                    break;
                case BrowserType.New3Board:
                    categoryList.Add("1");
                    categoryList.Add("2");
                    categoryList.Add("4");
                    categoryList.Add("0");   //挂牌公司分类
                    break;
                case BrowserType.INDEX:
                    categoryList.Add("9");
                    break;
                case BrowserType.Option:
                    categoryList.Add("12");
                    break;
                case BrowserType.SPOT:
                    break;
                case BrowserType.FUTURE:
                    categoryList.Add("7");
                    break;
                case BrowserType.BOND:
                    categoryList.Add("6");
                    break;
                case BrowserType.FUND:
                    categoryList.Add("13");      //投资类型
                    categoryList.Add("3");      //证监会分类
                    categoryList.Add("5");      //基金管理人
                    categoryList.Add("19");//m基金分析
                    categoryList.Add("-1000.E");//自定义分类
                    break;
                case BrowserType.REITS:
                    categoryList.Add("5");
                    break;
                case BrowserType.BankFinancial:
                case BrowserType.BrokerageFinancial:
                case BrowserType.InsuranceFinancial:
                case BrowserType.SunshinePrivate:
                case BrowserType.TrustFinancial:
                    categoryList.Add("3");
                    break;
                case BrowserType.Pensions:
                    categoryList.Add("19");
                    break;
                case BrowserType.Block:
                    categoryList.Add("1");
                    break;
                case BrowserType.Broker:
                case BrowserType.BrokerFinancialCompare:
                    categoryList.Add("14");                    
                    break;
                case BrowserType.Issuer:
                    categoryList.Add("15");
                    break;
                case BrowserType.FundManager:
                    categoryList.Add("16");   //基金规模类
                    break;
                case BrowserType.LocalDebt:
                    categoryList.Add("1");    // 行业分类
                    categoryList.Add("2");    // 地域
                    break;
                #endregion
            }
            bFirstLoad = true;
            // Every type except Broker, BrokerFinancialCompare, Combination, FundManager and
            // LocalDebt gets shared ids: BOND and Issuer get one, every other type gets three. For
            // example, STOCK ends with seven ids: 1, 2, 4, -1000.E, 0.D, -100.U, -10.C.
            if (CurrentBrowserType != BrowserType.Broker && CurrentBrowserType != BrowserType.BrokerFinancialCompare && CurrentBrowserType != BrowserType.Combination &&
                CurrentBrowserType != BrowserType.FundManager && CurrentBrowserType != BrowserType.LocalDebt)
            {
                if (CurrentBrowserType == BrowserType.BOND ||
                    CurrentBrowserType == BrowserType.Issuer)
                {
                    categoryList.Add("-100.U");
                }
                else
                {
                      categoryList.Add("0.D");  
                      categoryList.Add("-100.U");
                      categoryList.Add("-10.C");
                }
            }
            // Combination has no case in the switch and is excluded from the shared ids, so its
            // list is empty and nothing is sent; SearchCombinationNode sets its tree instead.
            if (categoryList.Count == 0) return;
            
            BlockCatRequestEntity blockCatRequestEntity = new BlockCatRequestEntity();
            blockCatRequestEntity.CategoryList = categoryList;
            blockCatRequestEntity.Browser = CurrentBrowserType;
            // DataCore calls GetBlockTreeCallback with the resulting node list when the request
            // completes.
            DataCore.CreateInstance().GetBlockTreeListAsyncNew(blockCatRequestEntity, GetBlockTreeCallback);
                        
        }
        /// <summary>
        /// 板块树数据返回后更新树
        /// </summary>
        /// <param name="nodeList"></param>
        private void GetBlockTreeCallback(List<NodeData> nodeList)
        {
            try
            {
                if (nodeList == null)
                {
                    isVsBarMaxPostion = false;
                    return;
                }
                if (bFirstLoad)
                {
                    // SetDataSource has to run before the lookups below, because FindNodeById
                    // searches the newly set data.
                    _blockTree.SetDataSource(nodeList);
                    switch (_currrentBrowserType)
                    {
                        case BrowserType.Issuer:
                            _blockTree.ExpandNode("18");
                            _blockTree.ExpandNode("181");
                            break;
                        case BrowserType.FundManager:
                            // The node is expanded and its leaves requested only when it exists
                            // and is not already expanded. The same holds for the REITS node and
                            // the node looked up after the switch.
                            TreeNode managerNode = FindNodeById("191");
                            if (managerNode != null && !managerNode.IsExpanded)
                            {
                                _blockTree.ExpandNode("19");
                                _blockTree.ExpandNode(managerNode.Id);
                                RequestCatalogLeaf(managerNode);
                            }
                            break;
                        case BrowserType.REITS:
                            TreeNode reitsNode = FindNodeById("171");
                            if (reitsNode != null && !reitsNode.IsExpanded)
                            {
                                _blockTree.ExpandNode("17");
                                _blockTree.ExpandNode("171");
                                RequestCatalogLeaf(reitsNode);
                            }
                            break;
                        // LocalDebt starts with this node expanded and checked. The check handler
                        // is then called directly, so leaf loading and the change notification run
                        // just as if the user had checked the node.
                        case BrowserType.LocalDebt:
                            _blockTree.ExpandNode("231");
                            TreeNode debtNode = FindNodeById("231");
                            if (debtNode != null)
                            {
                                List<TreeNode> checkNodeList = new List<TreeNode>();
                                debtNode.NodeCheck(ref checkNodeList);
                                _blockTree_OnNodeCheckedChangedEvent(new List<TreeNode> { debtNode }, true);
                            }
                            break;
                    }
                    // This lookup runs for every browser type, and it acts only when a node with
                    // this id exists in the data just loaded.
                    TreeNode bondNode = FindNodeById("642");
                    if (bondNode != null && !bondNode.IsExpanded)
                    {
                        _blockTree.ExpandNode("6");
                        _blockTree.ExpandNode(bondNode.Id);
                        RequestCatalogLeaf(bondNode);
                    }
                }
                else
                {
                    // Appending keeps the nodes and leaves already loaded in the tree.
                    _blockTree.AddDataSource(nodeList);
                }
                // RefreshTree and BlockComplete run after both first loads and later ones.
                _blockTree.RefreshTree();
                if (BlockComplete != null)
                    BlockComplete();
                //更新前滚动条在最底端，则更新后仍置于最底端
                if (isVsBarMaxPostion)
                {
                    // The flag is cleared before scrolling, so a later reload that no update
                    // preceded does not scroll again.
                    isVsBarMaxPostion = false;
                    _blockTree.UpdateVscrollBarPostion();
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Does the same as FoucusNode(nodeId, false), except that the id is not trimmed.
        /// </summary>
        public void SelectNode(string nodeId)
        {
            _blockTree.FoucusNode(nodeId,false);
        }
        /// <summary>
        /// 根据树节点ID查找树节点 BrowserSearchSumContainer调用
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public TreeNode FindNodeById(string nodeId)
        {
            return _blockTree.FindNodeById(nodeId);
        }
        /// <summary>
        /// Trims surrounding whitespace from the id before focusing.
        /// </summary>
        public void FoucusNode(string nodeId, bool isInvokeDoubleClickAction)
        {
            _blockTree.FoucusNode(nodeId.Trim(), isInvokeDoubleClickAction);
        }
        /// <summary>
        /// Focuses a node that may not be loaded yet. If the node is missing but its parent pid
        /// exists, the parent is expanded, the id is stored in searchNodeId and the leaves are
        /// requested; AddLeafNodes focuses the stored id when they arrive, always passing false for
        /// the double-click action. For LocalDebt with cached leaves, RequestCatalogLeaf adds them
        /// at once and returns true, so focus happens immediately.
        /// </summary>
        public void FoucusNode(string nodeId, bool isInvokeDoubleClickAction, string pid)
        {
            TreeNode node = FindNodeById(nodeId.Trim());
            if (node == null)
            {
                node = FindNodeById(pid.Trim());
                if (node != null)
                {
                    searchNodeId = nodeId.Trim();
                    node.IsExpanded = true;
                    bool sign = RequestCatalogLeaf(node);
                    if (_currrentBrowserType == BrowserType.LocalDebt & sign)
                        _blockTree.FoucusNode(nodeId.Trim(), isInvokeDoubleClickAction);
                }
            }
            else
            {
                _blockTree.FoucusNode(nodeId.Trim(), isInvokeDoubleClickAction);
            }
        }
        /// <summary>
        /// Receives leaf data from DataCore and from LocalDebt packets. It appends the leaves,
        /// expands their parent unless a queued load is running or the type is LocalDebt, and
        /// focuses a pending search node. It then either requests the next queued node or, when the
        /// queue yields nothing, ends the double-click chain by raising OnContainerNodeDoubleClick
        /// for treeNodeForBlock.
        /// </summary>
        public void AddLeafNodes(List<NodeData> nodeSource)
        {
            try
            {
                // Null or empty data appends nothing. But when a double-click chain is active and
                // its queue is empty, the event is still raised here and the chain state is reset.
                if (!(_blockTree != null && nodeSource != null) || nodeSource.Count == 0)
                {
                    if (treeNodeForBlock != null && (nodeQueueList == null || nodeQueueList.Count == 0))
                    {
                        if (OnContainerNodeDoubleClick != null)
                            OnContainerNodeDoubleClick(treeNodeForBlock, _currrentBrowserType);
                        treeNodeForBlock = null;
                        isMoreRequest = false;
                    }
                    return;
                }
                // The parent id comes from the first entry only, so only that parent is expanded
                // even if the reply holds leaves of other parents.
                string parentId = nodeSource[0].ParentId;
                //将叶子节点数据加载到数据源
                _blockTree.AddDataSource(nodeSource);

                //加载叶子节点后，展开页节点
                if (!isMoreRequest && CurrentBrowserType != BrowserType.LocalDebt)
                    _blockTree.ExpandNode(parentId);
                _blockTree.RefreshTree();
                //搜索节点
                if (!string.IsNullOrEmpty(searchNodeId))
                {
                    // The search focus passes false, so the double-click action is not invoked.
                    _blockTree.FoucusNode(searchNodeId, false);
                    searchNodeId = "";
                }
               //展开板块节点
                if (treeNodeForBlock != null)
                {
                    bool requested = false;
                    // Each reply takes the next node that still needs loading and requests it. For
                    // types other than LocalDebt, the reply to that request comes back into this
                    // method, which continues the chain.
                    if (nodeQueueList != null && nodeQueueList.Count > 0)
                    {
                        var newNode = nodeQueueList.Dequeue();
                        bool nodeSign = (!newNode.IsGetDataBrefore && newNode.HasLeaf);
                        // Skips queued nodes that have been loaded since they were queued. If
                        // every node is skipped, nothing is requested and the chain ends below.
                        while (!nodeSign && nodeQueueList.Count > 0)
                        {
                            newNode = nodeQueueList.Dequeue();
                            nodeSign = (!newNode.IsGetDataBrefore && newNode.HasLeaf);
                        }
                        requested = nodeSign;
                        if (requested)
                            RequestCatalogLeaf(newNode);
                    }
                    // With nothing left to request, the chain finishes: after a multi-node load
                    // the node that was double-clicked is expanded, and then the event fires for
                    // it.
                    if (!requested)
                    {
                        if (isMoreRequest)
                        {
                            isMoreRequest = false;
                            if (CurrentBrowserType != BrowserType.LocalDebt)
                                _blockTree.ExpandNode(treeNodeForBlock.Id);
                        }
                        if (OnContainerNodeDoubleClick != null)
                        {
                            OnContainerNodeDoubleClick(treeNodeForBlock, _currrentBrowserType);
                            treeNodeForBlock = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Clearing treeNodeForBlock on failure lets expand and double-click handling run
                // again, since both return early while it is set.
                treeNodeForBlock = null;
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// LocalDebt path for cached leaves. It appends and redraws but does not expand, focus or
        /// continue any queue.
        /// </summary>
        private void AddLeafNodeListForDebt(List<NodeData> nodeList)
        {
            //将叶子节点数据记载到数据源
            _blockTree.AddDataSource(nodeList);
            _blockTree.RefreshTree();
        }
        #region  风险提示所用函数
        /// <summary>
        /// 获取模板重的成分数据
        /// </summary>
        public bool ReqeustTemplateLeafData(List<string> pidCodeList, List<string> checkedCodeList)
        {
            //先清空所有选中状态
            ClearCheckedNodeStatus();
            // Returns true only when a leaf packet was sent, in which case the packet handler
            // restores the check states later. False means they were applied now or that there was
            // nothing to do.
            bool sign = false;
            // ClearCheckedNodeStatus has already run, so an empty list leaves nothing checked and
            // leaves templateCheckedCodeList unchanged.
            if (pidCodeList == null || pidCodeList.Count == 0)
            {
                return sign;
            }
            // The caller's list is stored by reference, not copied, and TemplateNodeCheckedStatus
            // removes entries from it.
            templateCheckedCodeList = checkedCodeList;
            List<string> reqeustCodeList = new List<string>();
            foreach (string stockCode in pidCodeList)
            {
                TreeNode tempTreeNode = FindNodeById(stockCode);//根据pid查找节点，可能是板块，可能是层级
                if (tempTreeNode==null)
                {
                    continue;
                }
                bool isContinue = false;
                var treeListOld =DataCore.CreateInstance().GetBlockTreeLeafData(stockCode);
                // A node with leaves needs a server request unless it was loaded before and
                // DataCore still holds a non-empty leaf list for it. For example, a node that was
                // loaded before but whose cached list is now empty is still requested.
                if (tempTreeNode.HasLeaf)
                {
                    if (!(tempTreeNode.IsGetDataBrefore && treeListOld != null) || treeListOld.Count == 0)
                    {
                        reqeustCodeList.Add(stockCode);
                        isContinue = true;
                    }
                }                
                if (isContinue)
                {
                    //需要从服务请求数据的节点停止遍历，因为数据是异步回调
                    continue;
                }             
                //当本地有数据时，直接添加
                AddLeafNodes(treeListOld);
            }
            
            //先遍历树，得到取树的信息（风险提示的list不为空），找到需要发送请求的板块id，
            //根据板块请求成分数据，在AddLeafNodes函数中需要重新判断节点，是否是目标节点

            if (reqeustCodeList.Count > 0)
            {
                sign = true;
                // All the codes that need loading go out in one packet.
                RequestBlockLeafData(reqeustCodeList);
            }
            else  //属于没有子节点
            {
                if (templateCheckedCodeList != null && templateCheckedCodeList.Count > 0)
                {
                    //设置从模板勾选的节点中的勾选状态
                    TemplateNodeCheckedStatus();
                }
            }

            return sign;
        }
        /// <summary>
        /// 数据中心获取树叶子节点数据
        /// </summary>
        private  void RequestBlockLeafData(List<string> reqeustCodeList)
        {
            // The MsgId is recorded before the request is sent, so the reply is recognised
            // whenever it arrives.
            var reqPacket = new BlockTreeLeafDataDataPacket(_currrentBrowserType,reqeustCodeList);
            if (blockLeafMsgIdList == null) blockLeafMsgIdList = new List<int>();
            blockLeafMsgIdList.Add(reqPacket.MsgId);
            ConnectManager.CreateInstance().Request(reqPacket);
        }
        /// <summary>
        /// 风险提示的
        /// </summary>
        private  void TemplateNodeCheckedStatus()
        {
            // Checks each template id whose node is now in the tree and removes that id from the
            // list. The index steps back after each removal so the element that moved into slot i
            // is not skipped. For example, with ids [a, b] where only b exists, a is passed over
            // at i=0, b is checked and removed, and [a] remains for a later reply.
            List<TreeNode> checkNodeList = new List<TreeNode>();
            for (int i = 0; i < templateCheckedCodeList.Count; i++)
            {
                string codeNodeId = templateCheckedCodeList[i];
                TreeNode tempTreeNode = FindNodeById(codeNodeId);//根据pid查找节点，可能是板块，可能是层级
                if (tempTreeNode == null)
                {
                    continue;
                }
                tempTreeNode.NodeCheck(ref checkNodeList);
                templateCheckedCodeList.Remove(codeNodeId);
                i--;
            }
            // The notification carries an empty list; the checked nodes themselves can be read
            // through GetAllCheckedNode.
            if (OnNodeCheckedChangedEvent != null)
                OnNodeCheckedChangedEvent(new List<TreeNode>(), isCheckedChanged, true);
             
        }
        /// <summary>
        /// 根据节点ID和证券代码ID，请求成分数据
        /// </summary>
        /// <param name="treeNode"></param>
        /// <returns></returns>
        private bool RequestCatalogLeaf(TreeNode treeNode)
        {
            // Loads the members of one node. A null node or a self block is rejected, which also
            // cancels a pending double-click chain. Other types fetch asynchronously into
            // AddLeafNodes. LocalDebt uses cached DataCore leaves if there are any, and otherwise
            // sends a leaf packet. Returns true only when LocalDebt leaves were added
            // synchronously.
            if (treeNode == null || DataCore.CreateInstance().IsSelf(treeNode.Id))
            {
                treeNodeForBlock = null;
                return false;
            }
            // Nodes that were already loaded, or that have no leaves, need no request, and the
            // method returns false for them.
            if (!treeNode.IsGetDataBrefore && treeNode.HasLeaf)
            {
                if (_currrentBrowserType == BrowserType.LocalDebt)//地方债务的成分数据请求
                {
                    var treeListOld = DataCore.CreateInstance().GetBlockTreeLeafData(treeNode.Id);
                    if (treeListOld == null || treeListOld.Count == 0)
                    {
                        LogUtility.LogTableMessage("数据中心： 请求板块 name="+treeNode.Text+" id="+treeNode.Id);
                        RequestBlockLeafData(new List<string> { treeNode.Id });
                        return false;
                    }
                    AddLeafNodeListForDebt(treeListOld);
                    return true;
                }
                DataCore.CreateInstance().GetBlockCatalogLeaf(treeNode.InnerCode, AddLeafNodes);      //获得具体的基金列表
            }
            return false;

        }
        /// <summary>
        /// Starts leaf loading for a double-clicked node. For the Block type it stores the node in
        /// treeNodeForBlock and queues every descendant with unloaded leaves, setting
        /// isMoreRequest. It then requests the first queued node that still needs loading, and
        /// AddLeafNodes carries on with the rest. Nodes at depth 0 are ignored.
        /// </summary>
        private void TestNodeList(TreeNode treeNode)
        {
            if (treeNode == null || treeNode.Depth == 0) return;
            if (_currrentBrowserType == BrowserType.Block)
            {
                if (!treeNode.IsGetDataBrefore && treeNode.HasLeaf)
                {
                    // treeNodeForBlock is set before the request, so the double-click handler sees
                    // a chain in progress and leaves the event to AddLeafNodes.
                    treeNodeForBlock = treeNode;
                    RequestCatalogLeaf(treeNode);
                }
                if (treeNode.ChildNodes != null && treeNode.ChildNodes.Count > 0)
                {
                    treeNodeForBlock = treeNode;
                    if(nodeQueueList==null) nodeQueueList = new Queue<TreeNode>();
                    AddNodeToQueue(treeNode, nodeQueueList);
                    if (nodeQueueList.Count > 0) isMoreRequest = true;
                    // If nothing was queued the chain is dropped, so the double-click handler can
                    // raise its event straight away.
                    if (!isMoreRequest) treeNodeForBlock = null;
                }
            }
            if (nodeQueueList != null && nodeQueueList.Count > 0)
            {
                var newNode = nodeQueueList.Dequeue();
                bool nodeSign = (!newNode.IsGetDataBrefore && newNode.HasLeaf);
                while (!nodeSign && nodeQueueList.Count > 0)
                {
                    newNode = nodeQueueList.Dequeue();
                    nodeSign = (!newNode.IsGetDataBrefore && newNode.HasLeaf);
                }
                RequestCatalogLeaf(newNode);
            }
            
        }
        public bool GetTemplateLeafData(List<string> innerCodeList, List<string> delStockCodeList)
        {
            // Loads the leaves a template needs before its state is applied. Each id is resolved
            // to a tree node, or, if it is not in the tree, to a loaded ancestor found by dropping
            // three characters at a time. Loadable nodes are queued and fetched one by one through
            // AddLeafNodesForTemplate. Returns true if a fetch was started; otherwise
            // TemplateRequestLeafComplate fires at once.
            bool sign = false;
            try
            {
                //因为只传过来一个需要设置状态的模板ID(innerCodeList[0])，删除的也是这个模板ID
                if (innerCodeList == null || innerCodeList.Count == 0) return sign;
                // Replaced on every call; TemplateRequestLeafComplate later passes it as its
                // sender.
                templateInfoDict = new Dictionary<int, List<string>>();
                templateInfoDict[0] = innerCodeList;
                templateInfoDict[1] = delStockCodeList;

                nodeQuTemplateList = new Queue<TreeNode>();
                foreach (string itemInnerCode in innerCodeList)
                {
                    TreeNode treeNode = FindNodeById(itemInnerCode);
                    if (treeNode == null)
                    {
                        // The first shortened id is always looked up. Shortening then continues
                        // only while more than three characters would remain, and the last
                        // shortened value is not looked up. For example, 123456789 tries 123456
                        // and then stops. An id shorter than three characters makes Remove throw,
                        // and the catch below logs it and returns false.
                        string pid = itemInnerCode.Remove(itemInnerCode.Length - 3);
                        bool flag = true;
                        while (flag)
                        {
                            treeNode = FindNodeById(pid);
                            if (treeNode != null)
                            {
                                // An ancestor that is found is queued only if it still needs
                                // loading and is not a self block. Unlike a node found directly,
                                // its descendants are not walked.
                                if (!DataCore.CreateInstance().IsSelf(treeNode.Id) && !treeNode.IsGetDataBrefore && treeNode.HasLeaf)
                                    nodeQuTemplateList.Enqueue(treeNode);
                            }
                            else
                            {
                                if (pid.Length > 3)
                                    pid = pid.Remove(pid.Length - 3);
                            }
                            if (pid.Length <= 3 || treeNode != null)
                                flag = false;
                        }
                    }
                    else
                    {
                        if (DataCore.CreateInstance().IsSelf(treeNode.Id))
                            continue;
                        // A node found directly that has children is queued together with every
                        // descendant that has unloaded leaves; a childless node is queued on its
                        // own.
                        if (treeNode.ChildNodes != null && treeNode.ChildNodes.Count > 0)
                        {
                            AddNodeToQueue(treeNode, nodeQuTemplateList);
                        }
                        else
                        {
                            if (!DataCore.CreateInstance().IsSelf(treeNode.Id) && !treeNode.IsGetDataBrefore && treeNode.HasLeaf)
                                nodeQuTemplateList.Enqueue(treeNode);
                        }
                    }
                }
                // Only the first loadable node is fetched here. AddLeafNodesForTemplate requests
                // each following node when the previous reply arrives.
                if (nodeQuTemplateList.Count > 0)
                {
                    var newNode = nodeQuTemplateList.Dequeue();
                    bool nodeSign = (!newNode.IsGetDataBrefore && newNode.HasLeaf);
                    while (!nodeSign && nodeQuTemplateList.Count > 0)
                    {
                        newNode = nodeQuTemplateList.Dequeue();
                        nodeSign = (!newNode.IsGetDataBrefore && newNode.HasLeaf);
                    }
                    DataCore.CreateInstance().GetBlockCatalogLeaf(newNode.InnerCode, AddLeafNodesForTemplate);      //获得具体的基金列表
                    sign = true;
                }
                else
                {
                    if (TemplateRequestLeafComplate != null)
                        TemplateRequestLeafComplate(templateInfoDict, null);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
                return sign;
            }
            return sign;
        }
        /// <summary>
        /// 递归树，将特定树的节点添加到队列中
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nodeQuTemplateList"></param>
        private void AddNodeToQueue(TreeNode node, Queue<TreeNode> nodeQuTemplateList)
        {
            // Depth-first walk that adds the given node, and its descendants, to the queue passed
            // in when they have leaves not yet loaded. The parameter shares its name with the
            // template-queue field, but the walk fills whichever queue the caller passes;
            // TestNodeList passes nodeQueueList.
            if (node == null) return;
            if (!node.IsGetDataBrefore && node.HasLeaf)
                nodeQuTemplateList.Enqueue(node);
            if (node.ChildNodes != null && node.ChildNodes.Count > 0)
            {
                foreach (var childNode in node.ChildNodes)
                {
                    if (!childNode.IsGetDataBrefore && childNode.HasLeaf)
                        nodeQuTemplateList.Enqueue(childNode);
                    //递归，直到遍历到所有没有成分的树结束
                    if (childNode.ChildNodes != null && childNode.ChildNodes.Count > 0)
                        AddNodeToQueue(childNode, nodeQuTemplateList);
                }
            }
        }
        private void AddLeafNodesForTemplate(List<NodeData> nodeSource)
        {
            try
            {
                // Next step of the template chain: appends the reply, then either fetches the next
                // queued node or, once the queue is empty, expands the reply's parent and raises
                // TemplateRequestLeafComplate. A null or empty reply returns without doing either,
                // so that chain ends without the completion event.
                if (!(_blockTree != null && nodeSource != null && nodeSource.Count != 0) || nodeQuTemplateList == null)
                {
                    return;
                }
                string parentId = nodeSource[0].ParentId;
                _blockTree.AddDataSource(nodeSource);
                _blockTree.RefreshTree();
                if (nodeQuTemplateList.Count > 0)
                {
                    var newNode = nodeQuTemplateList.Dequeue();
                    bool nodeSign = (!newNode.IsGetDataBrefore && newNode.HasLeaf);
                    while (!nodeSign && nodeQuTemplateList.Count > 0)
                    {
                        newNode = nodeQuTemplateList.Dequeue();
                        nodeSign = (!newNode.IsGetDataBrefore && newNode.HasLeaf);
                    }
                    DataCore.CreateInstance().GetBlockCatalogLeaf(newNode.InnerCode, AddLeafNodesForTemplate);      //获得具体的基金列表
                    return;
                }
                else if (nodeQuTemplateList.Count == 0)
                {
                    _blockTree.ExpandNode(parentId);
                    if (TemplateRequestLeafComplate != null)
                        TemplateRequestLeafComplate(templateInfoDict, null);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
            }
        }
              
        #endregion

        /// <summary>
        /// The LocalDebt check handler uses this to find every checked node, not only the nodes
        /// that just changed.
        /// </summary>
        public List<TreeNode> GetAllCheckedNode()
        {
            return _blockTree.GetAllCheckedNode();
        }
        /// <summary>
        /// ReqeustTemplateLeafData calls this first, so template checks are applied to a tree with
        /// nothing checked.
        /// </summary>
        public void ClearCheckedNodeStatus()
        {
            _blockTree.ClearCheckedNodeStatus();
        }
        /// <summary>
        /// 成分股双击选择本次"板块-证券"，地方债务
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="isChecked"></param>
        void _blockTree_OnNodeCheckedChangedEvent(List<TreeNode> nodeList, bool isChecked)
        {
           // Handles a LocalDebt check change. It scans every checked node in the tree and
           // collects those whose leaves were never loaded. If there are any, one leaf packet is
           // sent and the notification is held until the reply arrives; otherwise subscribers are
           // told at once. For example, checking a parent whose two child nodes have unloaded
           // leaves sends one packet carrying both codes.
           var checkedNodeList =GetAllCheckedNode();
           List<string> leafCodeList = new List<string>();
           foreach (var item in checkedNodeList)
           {
               //统计是证券,先进行还数据请求
               if (item.HasLeaf)
               {
                   if (item.IsGetDataBrefore)
                   {
                       //已请求过
                       continue;
                   }
                   else
                   {
                       //未请求过
                       leafCodeList.Add(item.InnerCode);
                   }
               } 
           }
           if (leafCodeList.Count > 0)
           {
               // A second change before the reply overwrites these fields, so only the latest
               // nodes and state are reported.
               nodeListCheckedChanged = nodeList;
               isCheckedChanged = isChecked;
               RequestBlockLeafData(leafCodeList);
           }
           else
            {
                if (OnNodeCheckedChangedEvent != null)
                    OnNodeCheckedChangedEvent(nodeList, isChecked,false);
            }
        }

        /// <summary>
        /// 处理点击右键之后的操作
        /// </summary>
        /// <param name="menuMode"></param>
        /// <param name="mark"></param>
        /// <param name="itemText"></param>
        void TreeMenu_OnMenuItemSelected(MenuMode menuMode, string mark, string itemText)
        {
            try
            {
                // Only the BlockDesc menu is handled. One item passes the right-clicked node and
                // its stored description to OnShowBlockDesc; the other opens a fixed page under
                // the community address through IApp.
                if (menuMode == MenuMode.BlockDesc)
                {
                    switch (itemText)
                    {
                        case "板块说明":
                            // currentTreeNode and blockInfo were set by the right-click that
                            // opened this menu.
                            if (OnShowBlockDesc != null)
                                OnShowBlockDesc(currentTreeNode, blockInfo);
                            break;
                        case "分类说明文档":
                            IApp app = ServiceHelper.GetService<IApp>();
                            app.OpenPage("用户社区", ConnectManager.CreateInstance().CommunityUrl +"/#/articleDetail/9134", false);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
            }
        }        
        /// <summary>
        /// The scroll position is recorded before the reload; GetBlockTreeCallback reads the flag
        /// after the new data is drawn.
        /// </summary>
        void blockService_OnBlockTreeUpdated(string addBlocks, string modifyBlocks, string deleteBlocks)
        {
            //记录板块树更新之前，滚动条是否在最底端，在请求成功后再进行处理、
            isVsBarMaxPostion = _blockTree.GetVscrollIsMaxposition();
            SendRequestBlockList();
        }
        /// <summary>
        /// Runs the same full reload as a tree update.
        /// </summary>
        void blockService_OnBlockElementUpdated(string blockCd, List<string> lstUpdCodes, List<string> lstDelCodes)
        {
            isVsBarMaxPostion = _blockTree.GetVscrollIsMaxposition();
            SendRequestBlockList();
        }

        #region 叶子节点的请求
        /// <summary>
        /// 展开节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void _blockTree_OnNodeExpanding(object sender, EventArgs eventArgs)
        {
            // While a double-click chain is running, expanding a node does not load leaves, so the
            // chain's queue is then the only source of requests.
            if (treeNodeForBlock !=null)
                return;
            var treeNode = sender as TreeNode;
            // RequestCatalogLeaf does nothing for a null node, a self block or a node that is
            // already loaded.
            RequestCatalogLeaf(treeNode); 
        }
        #endregion
        #region 右键菜单
        private void _blockTree_OnNodeRightClick(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            // Subscribers are told about every right-click; the menu part below runs only when
            // treeMenu exists.
            if (OnContainerNodeRightClick != null)
            {
                OnContainerNodeRightClick(sender, eventArgs);
            }
           if (treeMenu != null)
           {
               var treeNode = sender as TreeNode;
               if (treeNode == null) return;
               currentTreeNode = treeNode;
               if (_currrentBrowserType == BrowserType.BOND || 
                   _currrentBrowserType == BrowserType.FUND || _currrentBrowserType ==BrowserType.FundManager)
               {
                   if (_currrentBrowserType == BrowserType.FUND)
                   {
                       // For FUND, node 518 gets the separator and the documentation item added,
                       // and every other node has both removed, so the extra entries appear only
                       // for that node.
                       if (string.Equals(treeNode.Id.Trim(), "518", StringComparison.OrdinalIgnoreCase))
                       {
                           if (lineItem == null)
                           {
                               lineItem = new Item { Name = string.Empty, ItemText = string.Empty, Item_Type = Item.ItemType.Line };

                           }
                           if (itemClassifyDoc == null)
                           {
                               itemClassifyDoc = new Item { Name = "分类说明文档", ItemText = "分类说明文档", Item_Type = Item.ItemType.Text };
                           }
                           treeMenu.AddItem(lineItem);
                           treeMenu.AddItem(itemClassifyDoc);
                       }
                       else
                       {
                           treeMenu.RemoveItem(itemClassifyDoc);
                           treeMenu.RemoveItem(lineItem);
                       }
                   }
                   // Self blocks get no menu, and neither does any node without a description.
                   if (Data.DataCore.DataCore.CreateInstance().IsSelf(treeNode.Id) )
                       return;
                   if (CurrentBrowserType == BrowserType.FUND ||
                       CurrentBrowserType == BrowserType.BOND ||
                       CurrentBrowserType == BrowserType.FundManager)
                   {
                       blockInfo = Data.DataCore.DataCore.CreateInstance().GetBlockDesc(treeNode.Id);
                       if (string.IsNullOrEmpty(blockInfo)) return;
                   }
                   treeMenu.SetEnableList(new[] { true});
                   treeMenu.Show(ParentControl, eventArgs.Location);

               }
           }
            
        }
        #endregion
        /// <summary>
        /// 当前仅二级池在用   用于点击进入二级池详情页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void _blockTree_OnNodeDoubleClickEvent(object sender, EventArgs eventArgs)
        {
                   // While a chain is loading, further double-clicks are ignored. Self blocks
                   // raise the event at once. Other nodes go through TestNodeList, and the event
                   // fires here only if no chain was started; otherwise AddLeafNodes raises it
                   // when loading ends.
                   if (treeNodeForBlock != null)
                return;
            var treeNode = sender as TreeNode;
            if (treeNode == null) return;
            if (Data.DataCore.DataCore.CreateInstance().IsSelf(treeNode.Id))
            {

                if (OnContainerNodeDoubleClick != null)
                {
                    OnContainerNodeDoubleClick(sender, _currrentBrowserType);
                }
            }
            else
            {
                TestNodeList(treeNode);
                if (OnContainerNodeDoubleClick != null && !isMoreRequest && treeNodeForBlock == null)
                {
                    OnContainerNodeDoubleClick(sender, _currrentBrowserType);
                }
            }

        }
        
        

        /// <summary>
        /// Keeps the tree filling the container's bounds whenever its size changes.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_blockTree != null)
            {
                _blockTree.ClientRectangle = new Rectangle(Left, Top, Width, Height);
            }
        }
        /// <summary>
        /// base.Dispose runs first. Then the block service, tree and menu handlers are detached,
        /// every public event is cleared, and the tree and menu fields are set to null.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                if (blockService != null)
                {
                    blockService.OnBlockElementUpdated -= blockService_OnBlockElementUpdated;
                    blockService.OnBlockTreeUpdated -= blockService_OnBlockTreeUpdated;
                }
                OnContainerNodeDoubleClick = null;
                OnContainerNodeRightClick = null;
                blockService = null;
                BlockComplete = null;
                TemplateRequestLeafComplate = null;
                OnShowBlockDesc = null;

                lineItem = null;
                itemClassifyDoc = null;

                OnNodeCheckedChangedEvent = null;
                if (nodeListCheckedChanged != null)
                {
                    nodeListCheckedChanged.Clear();
                    nodeListCheckedChanged.TrimExcess();
                    nodeListCheckedChanged = null;
                }
                
                if (_blockTree != null)
                {
                    _blockTree.OnNodeDoubleClickEvent -= _blockTree_OnNodeDoubleClickEvent;
                    _blockTree.OnNodeRightClick -= _blockTree_OnNodeRightClick;
                    _blockTree.OnNodeExpanding -= _blockTree_OnNodeExpanding;

                    // The check-change handler was attached only for LocalDebt, the only type with
                    // ShowCheckBox on, so this test matches the constructor.
                    if (_blockTree.ShowCheckBox)
                    {
                        _blockTree.OnNodeCheckedChangedEvent -= _blockTree_OnNodeCheckedChangedEvent;
                    }
                    _blockTree = null;
                }
                if (treeMenu != null)
                {
                    treeMenu.OnMenuItemSelected -= TreeMenu_OnMenuItemSelected;
                    treeMenu.Dispose();
                    treeMenu = null;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
