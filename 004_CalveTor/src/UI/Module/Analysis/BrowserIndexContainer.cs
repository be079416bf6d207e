/*
 * Shows an indicator catalog as a tree inside a chart container and fills it on demand, either
 * from the shared data cache or by sending requests to the server. At construction the tree is
 * configured, node and data events are hooked up, and the top-level categories are loaded. If the
 * cache has them they are used directly; otherwise a category request is sent and its message id
 * is remembered. Expanding a node loads its leaf nodes the same way, and double-clicking a node
 * requests its indicator detail. Replies arrive through the connection manager's
 * DataPacketReceived event and are matched against the remembered ids, so replies to requests not
 * sent here are ignored. A right-click menu turns the selection into help, add or collect events
 * for the owner, and Dispose detaches from the connection manager and clears all state.
 */
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Analysis.Tree;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.Global;
using System.Threading;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

namespace CalveTor.UI.Module.Analysis
{
    using MenuMode = CalveTor.UI.CommonChart.MenuMode;
    #region 类BrowserIndexContainer: 指标浏览器
    //-------------------------------------------------------
    /// <summary>
    /// 类BrowserIndexContainer: 指标浏览器
    /// </summary>
    //-------------------------------------------------------
    public class BrowserIndexContainer : ChartBase
    {
        #region 实例变量
        //-----------------------------------------------------
        //树容器
        private CalveTorTreeChart _IndexTree = null;
        /// <summary>
        /// Read by ShowRightMenu; when false, right-clicking an indicator node opens no menu.
        /// </summary>
        private Boolean isShowRightMenu=true;
        // 加载树完成委托
        public delegate void LoadTreeComplete();
        /// <summary>
        /// Called at the end of every successful LoadCatalogNodes, after the category tree has been
        /// redrawn; it can only be set through the constructor.
        /// </summary>
        private LoadTreeComplete doLoadTreeComplete = null;
        /// <summary>
        /// Held while category data is rewritten and handed to the tree, so two loads cannot
        /// interleave their changes.
        /// </summary>
        private object loadObj = new object();
        /// <summary>
        /// Guards categoryMsgIdList, which SendRequestCatalogNodes fills (possibly from the worker
        /// loop in RepeatSendRequestCatalogNodes) and the data handler drains.
        /// </summary>
        private object categoryMsgIdLock = new object();

        #endregion
        #region 外部访问接口、属性
        public Boolean IsShowRightMenu
        {
            get
            {
                return this.isShowRightMenu;
            }
            set
            {
                this.isShowRightMenu = value;
            }
        }
        /// <summary>
        /// 获取树窗口
        /// </summary>
        public CalveTorTreeChart TreeChart
        {
            get { return _IndexTree; }
        }

        /// <summary>
        /// Unlike the setters below, this does not check for a cleared tree, so it must only be
        /// called before Dispose.
        /// </summary>
        public void SetDrawRightLine(bool isDraw)
        {
            this._IndexTree.IsDrawRightLine = isDraw;
        }

        #endregion
        #region 构造/初始化/析构
        //----------------------------------------------------
        /// <summary>
        /// 创建对象
        /// </summary>
        /// <param name="rootNodeParentId"></param>
        public BrowserIndexContainer(BrowserType browserType, string rootNodeParentId = "101", LoadTreeComplete treeComplete = null)
            : base()
        {
            // REITS trees always start from parent id "0", whatever was passed, matching the
            // re-rooting done in CheckNodeDataParentId.
            if (browserType == BrowserType.REITS)
                rootNodeParentId = "0";
            if (treeComplete != null)
                this.doLoadTreeComplete = treeComplete;
            this.isShowRightMenu = true;
            this._currentBrowserType = browserType;

            // The tree is the container's only chart; it is sized to the container here and
            // resized again in OnSizeChanged.
            this._IndexTree = new CalveTorTreeChart();
            this._IndexTree.ShowCheckBox = false;
            this._IndexTree.MouseWheelStep = 5;
            this._IndexTree.RootNodeParentId = rootNodeParentId;
            this._IndexTree.Location = new System.Drawing.Point(this.Left, this.Top);
            this._IndexTree.Size = new System.Drawing.Size(this.Width, this.Height);
            this._IndexTree.StyleInfo.ExpandCollapseImageSize = new Size(20, 20);
            this._IndexTree.StyleInfo.CheckBoxImageSize = new Size(19, 19);
            this._IndexTree.ExpandWaitForData = true;
            this._IndexTree.ShowExtraButton = false;
            this._IndexTree.SelectMode = ESelectMode.Multi;
            this._IndexTree.Name = "指标树";
            // Indicator that a LocalDebt tree double-clicks on its own the first time its leaves
            // contain it (see AddLeafNodes); isDefaultAddIndicatorId limits this to once.
            this.DefaultAddIndicatorId = "100000000041517";
            isDefaultAddIndicatorId = true;
            this.Charts.Add(this._IndexTree);

            //如果是指标树,代入指标数据
            this._IndexTree.OnNodeExpanding += new CalveTorTreeChart.DOnNodeExpanding(this.OnNodeExpanding);
            // Two double-click handlers are registered. This one requests the indicator detail for
            // a node whose data has not been fetched yet. The one below passes the node itself
            // straight to OnContainerNodeDoubleClick.
            this._IndexTree.OnNodeDoubleClickEvent += new CalveTorTreeChart.DOnNodeDoubleClickEvent(this.OnBlockTreeNodeDoubleClickEvent);
            this._IndexTree.OnNodeRightClick += new CalveTorTreeChart.DOnNodeRightClick(this._IndexTree_OnNodeRightClick);
            this._IndexTree.OnNodeDoubleClickEvent += new CalveTorTreeChart.DOnNodeDoubleClickEvent(this._IndexTree_OnNodeDoubleClickEvent);
            // 注册接收数据中断接口
            CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().DataPacketReceived +=
                new System.EventHandler<DataPacketEventArgs>(this.BrowserBlockContainerDataPacketReceived);
            // The data handler is subscribed before this first request is sent, so the category
            // reply has a listener when it arrives.
            this.SendRequestCatalogNodes();
            this.InitContextMenu();
        }

        public void SetVisible(Boolean value)
        {
            if (_IndexTree != null)
                _IndexTree.Visible = value;
        }


        /// <summary>
        /// Sets all four border flags and redraws once; the single-edge setters below change flags
        /// without redrawing.
        /// </summary>
        public void SetDrawLine(Boolean top, Boolean bottom, Boolean left, Boolean right)
        {
            if (_IndexTree != null)
            {
                _IndexTree.IsDrawTopLine = top;
                _IndexTree.IsDrawBottomLine = bottom;
                _IndexTree.IsDrawLeftLine = left;
                _IndexTree.IsDrawRightLine = right;
                _IndexTree.RefreshTree();
            }
        }

        public void CancelFocusNode()
        {
            _IndexTree.CancelFocusNode();
        }

        /// <summary>
        /// This and the setters below silently do nothing once Dispose has cleared the tree.
        /// </summary>
        public Pen TreeRightLineColor
        {
            set
            {
                if (_IndexTree != null)
                {
                    _IndexTree.StyleInfo.RightLineColor = value;
                }
            }
        }

        public Pen TreeBottomLineColor
        {
            set
            {
                if (_IndexTree != null)
                {
                    _IndexTree.StyleInfo.BottomLineColor = value;
                }
            }
        }

        public Boolean BShowBottomLine
        {
            set
            {
                if (_IndexTree != null)
                {
                    _IndexTree.IsDrawBottomLine = value;
                }
            }
        }

        public Boolean BShowLeftLine
        {
            set
            {
                if (_IndexTree != null)
                {
                    _IndexTree.IsDrawLeftLine = value;
                }
            }
        }

        public Boolean BShowRightLine
        {
            set
            {
                if (_IndexTree != null)
                {
                    _IndexTree.IsDrawRightLine = value;
                }
            }
        }

        public ESelectMode SelectMode
        {
            set
            {
                this._IndexTree.SelectMode = value;
            }
        }

        public string DefaultAddIndicatorId { get; set; }

        /// <summary>
        /// Requests detail only for a node that has leaves and has not loaded data yet. The reply
        /// comes back in the IndicatorEntity branch of BrowserBlockContainerDataPacketReceived,
        /// which raises OnContainerNodeDoubleClick with the entity as sender.
        /// </summary>
        private void OnBlockTreeNodeDoubleClickEvent(object sender, MouseEventArgs eventArgs)
        {
            TreeNode leafNode = sender as TreeNode;
            if (leafNode == null)
                return;

            String nodeID = leafNode.Id;
            if (!leafNode.IsGetDataBrefore)
            {
                if (leafNode.HasLeaf)
                {
                    SendRequestIndicateEntity(nodeID, leafNode.GetParentNodeId());
                }
            }
        }

        /// <summary>
        /// Public so AddDefalutNode and the owner can trigger loading; leaves are fetched only
        /// while IsGetDataBrefore is false and HasLeaf is true.
        /// </summary>
        public void OnNodeExpanding(object sender, EventArgs e)
        {
            TreeNode treeNode = sender as TreeNode;
            if (treeNode == null)
                return;

            if (!treeNode.IsGetDataBrefore)
                if (treeNode.HasLeaf)
                    this.SendRequestLeafNodes(treeNode.Id);
        }

        public delegate void DOnContainerNodeDoubleClick(object sender, EventArgs e);
        /// <summary>
        /// Subscribers receive three kinds of call: the clicked TreeNode with mouse args, the
        /// default TreeNode with null args from AddLeafNodes, and an IndicatorEntity with null args
        /// when a detail reply arrives. They must therefore check the sender's type and allow null
        /// args.
        /// </summary>
        public event DOnContainerNodeDoubleClick OnContainerNodeDoubleClick = null;
        void _IndexTree_OnNodeDoubleClickEvent(object sender, MouseEventArgs eventArgs)
        {
            if(OnContainerNodeDoubleClick!=null)
            {
                OnContainerNodeDoubleClick(sender, eventArgs);
            }
        }

        public delegate void DOnContainerNodeRightClick(object sender, EventArgs e);

        /// <summary>
        /// The node is remembered even when it is a category, so menu actions use whichever node
        /// was right-clicked last; the menu itself opens only for indicator nodes.
        /// </summary>
        void _IndexTree_OnNodeRightClick(object sender, MouseEventArgs eventArgs)
        {
            TreeNode leafNode = sender as TreeNode;
            if (leafNode == null)
                return;
            this._currentNode = leafNode;
            if (!leafNode.IsCatalog)
                ShowRightMenu(this.ParentControl, eventArgs.Location);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this._IndexTree != null)
            {
                // Uses the container's Left and Top as the tree's origin, so the tree covers the
                // same area as the container.
                this._IndexTree.ClientRectangle = new System.Drawing.Rectangle(this.Left, this.Top, Width, Height);
            }
        }

        public void SetTreeChartsFocus(Boolean status = true)
        {
            this._IndexTree.SetControlFocus(status);
        }

        /// <summary>
        /// Unsubscribing comes first because the connection manager is a shared instance: otherwise
        /// it would keep calling this handler, and keep this object reachable, after disposal.
        /// Removing with a new delegate works because delegates with the same target and method
        /// compare equal.
        /// </summary>
        public override void Dispose()
        {
            try
            {

                // 注销接收数据中断接口
                CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().DataPacketReceived -=
                    new System.EventHandler<DataPacketEventArgs>(this.BrowserBlockContainerDataPacketReceived);
                base.Dispose();
                // From here on, methods that check _IndexTree or the id lists for null return
                // without doing anything.
                this._IndexTree = null;
                this.OnContainerNodeDoubleClick = null;
                this.doLoadTreeComplete = null;
                this.OnShowIndicatorDesc = null;
                this.OnAddIndicator = null;
                this.OnCollect = null;
                this._currentNode = null;
                this._dataPacketIndicateEntity = null;
                if (this._contextMenu != null)
                {
                    this._contextMenu.OnMenuItemSelected -= new TreeContextMenu.DMenuItemSelected(_contextMenu_OnMenuItemSelected);
                    this._contextMenu.Dispose();
                    this._contextMenu = null;
                }
                if (this.leafMsgIdList != null)
                {
                    this.leafMsgIdList.Clear();
                    this.leafMsgIdList.TrimExcess();
                    this.leafMsgIdList = null;
                }
                if (this.categoryMsgIdList != null)
                {
                    this.categoryMsgIdList.Clear();
                    this.categoryMsgIdList.TrimExcess();
                    this.categoryMsgIdList = null;
                }
                this.ParentControl = null;
            }
            catch (Exception ee)
            {
                // A failure during teardown is logged and swallowed, so the steps after the
                // failing one are skipped.
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：dispose " + ee.Message + ee.StackTrace);
            }
        }

        #endregion

        #region 内部函数
        /// <summary>
        /// Decides which cached category list is read, what the request packets carry, how roots
        /// are rewritten and which nodes start expanded.
        /// </summary>
        private BrowserType _currentBrowserType = BrowserType.STOCK;
        /// <summary>
        /// Message ids of leaf requests still awaiting a reply; each id is removed when its reply
        /// is handled, so a repeated reply is ignored.
        /// </summary>
        List<int> leafMsgIdList = new List<int>();
        List<int> categoryMsgIdList = new List<int>();
        /// <summary>
        /// Cleared the first time AddLeafNodes finds the default indicator, so the automatic
        /// double-click happens only once.
        /// </summary>
        bool isDefaultAddIndicatorId = true;
        //----------------------------------------------------
        /// <summary>
        /// 接收到数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BrowserBlockContainerDataPacketReceived(object sender, DataPacketEventArgs e)
        {
            try
            {
                // Every packet received by the connection manager reaches this handler; each
                // branch first checks that the reply answers a request made here.
                switch (e.DataPacket.RequestId)
                {
                    case RequestType.IndicatorCategory:
                        {
                            //指标分类数据
                            lock (categoryMsgIdLock)
                            {
                                // The check and the removal sit in one lock, so a reply is
                                // consumed only once. The data is then read from the cache, not
                                // from the packet, so the cache must already hold what the reply
                                // delivered.
                                if (e.DataPacket == null || !this.categoryMsgIdList.Contains(e.DataPacket.MsgId))
                                    return;
                                categoryMsgIdList.Remove(e.DataPacket.MsgId);
                            }
                            List<NodeData> dataPacket = CalveTor.Data.DataCore.DataCore.CreateInstance().GetCategoryList(_currentBrowserType);
                            if (dataPacket != null)
                            {
                                LoadCatalogNodes(dataPacket);
                            }
                        }
                        break;
                    case RequestType.IndicatorEntity:
                        {
                            //指标详情
                            if (e.DataPacket == null || this._dataPacketIndicateEntity == null)
                                return;
                            // Only the latest detail request is tracked; a reply to an earlier
                            // double-click whose packet has since been replaced has a different
                            // MsgId and is dropped.
                            if (e.DataPacket.MsgId != this._dataPacketIndicateEntity.MsgId)
                                return;
                            // Looked up by the CategoryCode stored in the remembered request
                            // packet.
                            CalveTor.Data.Define.IndicatorEntity entity = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(this._dataPacketIndicateEntity.CategoryCode, false);
                            if (OnContainerNodeDoubleClick != null)
                            {
                                this.OnContainerNodeDoubleClick(entity, null);
                            }
                        }
                        break;
                    case RequestType.IndicatorLeaf:
                        {
                            //指标树叶子节点
                            if (leafMsgIdList == null || !this.leafMsgIdList.Contains(e.DataPacket.MsgId))
                                return;
                            leafMsgIdList.Remove(e.DataPacket.MsgId);
                            // The catalog code comes from PCategoryCode, so a packet of another
                            // type is logged and dropped; its id has already been removed by then.
                            IndicatorLeafDataPacket packet = e.DataPacket as IndicatorLeafDataPacket;
                            if (packet == null)
                            {
                                LogUtility.LogTreeMessage("数据中心关键点|指标树叶子节点：msgId= " + e.DataPacket.MsgId.ToString() + " null");
                                return;
                            }
                            List<NodeData> dataPacket = CalveTor.Data.DataCore.DataCore.CreateInstance().GetCategoryLeafList(packet.PCategoryCode);
                            LogUtility.LogTreeMessage("数据中心关键点|指标树叶子节点：msgId= " + e.DataPacket.MsgId.ToString() + " 个数=" + dataPacket.Count.ToString());
                            AddLeafNodes(dataPacket);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ee)
            {
                // An exception in any branch, including one thrown by subscribers of
                // OnContainerNodeDoubleClick, is logged here and not passed back to the connection
                // manager.
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ee.Message + ee.StackTrace);
            }
        }

        /// <summary>
        /// Rewrites parent ids in place before the data reaches the tree. For BLOCKSEQUENCE, only
        /// the first node whose parent is "110" becomes a root and is renamed. For REITS, node
        /// "102009" becomes the single root and every former root moves under it: {Id 102009,
        /// ParentId X} and {Id A, ParentId 0} become {102009, 0} and {A, 102009}.
        /// </summary>
        private void CheckNodeDataParentId(List<NodeData> nodeDatas, BrowserType browserType)
        {
            if (nodeDatas == null)
                return;
            switch (browserType)
            {
                case BrowserType.BLOCKSEQUENCE:
                    foreach (NodeData node in nodeDatas)
                    {
                        if (node.ParentId == "110")
                        {
                            node.ParentId = "0";
                            node.Name = "序列指标";
                            // Later nodes with parent "110" keep it.
                            break;
                        }
                    }
                    break;
                case BrowserType.REITS:
                    foreach (NodeData node in nodeDatas)
                    {
                        if (node.Id == "102009")
                            node.ParentId = "0";
                        else if (node.ParentId == "0")
                            node.ParentId = "102009";
                    }
                    break;
                default:
                    break;
            }
        }
        //------------------------------------------------------
        /// <summary>
        /// 初始化请求大类节点
        /// </summary>
        private void SendRequestCatalogNodes()
        {
            // The cache is tried first; a request is sent only when it holds nothing for this
            // browser type.
            List<NodeData> dataSource = CalveTor.Data.DataCore.DataCore.CreateInstance().GetCategoryList(_currentBrowserType);
            if (dataSource != null && dataSource.Count > 0)
            {
                //更新界面数据
                LoadCatalogNodes(dataSource);
            }
            else
            {
                // Guards against a disposed container, since RepeatSendRequestCatalogNodes can
                // call this from its worker loop.
                if (this._IndexTree == null)
                    return;
                IndicatorCategoryDataPacket dataPacket = new IndicatorCategoryDataPacket(_currentBrowserType, _IndexTree.RootNodeParentId);
                // The id is registered before the request goes out, so the reply handler can
                // recognise it.
                lock (categoryMsgIdLock)
                {
                    categoryMsgIdList.Add(dataPacket.MsgId);
                }
                //发送请求
                CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().Request(dataPacket);
            }

        }
        //------------------------------------------------------
        /// <summary>
        /// 发送请求明细指标
        /// </summary>
        /// <param name="catalogId"></param>
        private void SendRequestLeafNodes(String catalogId)
        {
            List<NodeData> dataPacket = CalveTor.Data.DataCore.DataCore.CreateInstance().GetCategoryLeafList(catalogId);
            if (dataPacket != null && dataPacket.Count > 0)
            {
                LogUtility.LogTreeMessage("数据中心关键点|指标树叶子节点：SendRequestLeafNodes 加载叶子节点 catalogId= " + catalogId + " 个数=" + dataPacket.Count.ToString());
                // Set only on the cached path, right before AddLeafNodes expands the parent node.
                this._IndexTree.IsAllowResetNodeExpand = true;
                AddLeafNodes(dataPacket);
            }
            else
            {
                IndicatorLeafDataPacket requestPacket = new IndicatorLeafDataPacket(catalogId, this._currentBrowserType);
                // Registered before sending; the IndicatorLeaf branch of the data handler removes
                // it and adds the returned leaves.
                leafMsgIdList.Add(requestPacket.MsgId);
                LogUtility.LogTableMessage("数据中心：开始发送请求叶子节点 nodeId=" + catalogId + " MsgId=" + requestPacket.MsgId.ToString() + " chartId=" + this.ChartID.ToString());
                CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().Request(requestPacket);
            }

        }

        /// <summary>
        /// The detail request sent last; each double-click replaces it, so only the newest reply is
        /// used.
        /// </summary>
        private IndicatorEntityDataPacket _dataPacketIndicateEntity = null;
        /// <summary>
        /// 发送请求指标详情
        /// </summary>
        /// <param name="catalogCode"></param>
        /// <param name="pcatalogCode"></param>
        private void SendRequestIndicateEntity(String catalogCode, string pcatalogCode)
        {
            _dataPacketIndicateEntity = new IndicatorEntityDataPacket(catalogCode, pcatalogCode);
            CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().Request(_dataPacketIndicateEntity);
        }

        /// <summary>
        /// 展开大类节点
        /// </summary>
        /// <param name="nodeSource"></param>
        private void LoadCatalogNodes(List<NodeData> nodeSource)
        {
            if (this._IndexTree == null)
                return;

            if (nodeSource == null)
            {
                return;
            }
            else
            {
                // Root rewriting, default expansion flags and SetDataSource run under loadObj; the
                // redraw and the completion callback follow outside the lock.
                lock (loadObj)
                {
                    CheckNodeDataParentId(nodeSource, _currentBrowserType);
                    SetExpandingNodes(nodeSource);
                    this._IndexTree.SetDataSource(nodeSource);
                }
                this._IndexTree.RefreshTree();

                // Runs on every successful load, including reloads started by
                // RepeatSendRequestCatalogNodes.
                if (this.doLoadTreeComplete != null)
                    doLoadTreeComplete();
            }
        }

        /// <summary>
        /// 展开第一级大类节点
        /// </summary>
        /// <param name="nodes"></param>
        private void SetExpandingNodes(List<NodeData> nodes)
        {
            if (nodes == null)
                return;
            // Repeated ids in this list do not change the Contains checks below.
            List<string> defaultExpandingNodesList = new List<string>();
            defaultExpandingNodesList.Add("101004");
            defaultExpandingNodesList.Add("110009");
            defaultExpandingNodesList.Add("116001");
            defaultExpandingNodesList.Add("103001");
            defaultExpandingNodesList.Add("117001");
            defaultExpandingNodesList.Add("118001");
            defaultExpandingNodesList.Add("119001");
            defaultExpandingNodesList.Add("119001001");
            defaultExpandingNodesList.Add("119001001003");
            defaultExpandingNodesList.Add("119001");
            defaultExpandingNodesList.Add("119001001");
            defaultExpandingNodesList.Add("119001001003");

            List<string> defaultExpandingNodesList2 = new List<string>();
            defaultExpandingNodesList2.Add("119007");
            defaultExpandingNodesList2.Add("119007001");
            defaultExpandingNodesList2.Add("119007001001");

            // REITS replaces the first list with "102009" alone. LocalDebt keeps the first list
            // but ignores it, using the second list in the loop below.
            switch (_currentBrowserType)
            {
                case BrowserType.LocalDebt:
                    break;
                case BrowserType.REITS:
                    defaultExpandingNodesList.Clear();
                    defaultExpandingNodesList.Add("102009");
                    break;
            }

            // Most types mark only the first node, in data order, that is in the list, then stop.
            // For nodes ordered [103001, 101004], only 103001 is expanded. LocalDebt marks every
            // node in the second list.
            foreach (NodeData node in nodes)
            {
                if (_currentBrowserType == BrowserType.LocalDebt)
                {
                    if (defaultExpandingNodesList2.Contains(node.Id))
                    {
                        node.IsExpanding = true;
                    }
                }
                else
                {
                    if (defaultExpandingNodesList.Contains(node.Id))
                    {
                        node.IsExpanding = true;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// 请求叶子节点数据完成
        /// </summary>
        /// <param name="nodeSource"></param>
        public void AddLeafNodes( List<NodeData> nodeSource)
        {
            if (this._IndexTree == null)
                return;

            if (nodeSource == null || nodeSource.Count==0)
                return;
            // The parent to expand is taken from the first node, so all nodes passed in one call
            // are expected to share that parent.
            string catalogCode = nodeSource[0].ParentId;
            this._IndexTree.AddDataSource(nodeSource);
            this._IndexTree.ExpandNode(catalogCode);
            this._IndexTree.RefreshTree();

            // For LocalDebt the default indicator is looked for after every leaf load, since it
            // may arrive with any category's leaves. Once found, it is passed with null mouse args
            // to the same forwarding handler a real double-click uses.
            if (_currentBrowserType == BrowserType.LocalDebt)
            {
                TreeNode node = _IndexTree.FindNodeById(this.DefaultAddIndicatorId);
                if (node != null && isDefaultAddIndicatorId)
                {
                    isDefaultAddIndicatorId = false;
                    _IndexTree_OnNodeDoubleClickEvent(node, null);
                }
            }

        }

        /// <summary>
        /// Starts leaf loading for "119007001001", one of the nodes LocalDebt expands by default;
        /// nothing happens if that node is not in the tree yet.
        /// </summary>
        public void AddDefalutNode()
        {
            TreeNode tnode = this._IndexTree.FindNodeById("119007001001");
            if (tnode != null)
            {
                OnNodeExpanding(tnode, null);
            }
        }

        /// <summary>
        /// Retries the category load only while the tree has no root nodes. If no packets are
        /// pending in the connection manager, the request is simply sent again.
        /// </summary>
        public void RepeatSendRequestCatalogNodes()
        {
            if (_IndexTree.RootNodesCount > 0)
                return;
            if (CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().SendDataPacketCount <= 0)
            {
                this.SendRequestCatalogNodes();
            }
            if (CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().SendDataPacketCount > 0)
            {
                // With packets pending, a pool thread calls Exceute and then calls
                // SendRequestCatalogNodes every 3 ms until a root node appears or the container is
                // disposed. Each pass that finds nothing cached registers and sends a new request.
                // Any exception ends the loop silently.
                ThreadPool.QueueUserWorkItem(delegate(object data)
                {
                    int count = CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().Exceute();
                    try
                    {
                        while (_IndexTree != null && _IndexTree.RootNodesCount == 0)
                        {
                            LogUtility.LogTableMessage("数据中心：重新发送请求 ");
                            this.SendRequestCatalogNodes();
                            if (_IndexTree == null || _IndexTree.RootNodesCount > 0)
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(3);
                        }
                    }
                    catch
                    {
                    }
                });
            }
        }

        public void SelectNode(String nodeId)
        {
            var node = _IndexTree.FoucusNode(nodeId, true);
        }

        #endregion

        #region 菜单函数

        public delegate void DShowIndicatorDesc(TreeNode treeNode);
        /// <summary>
        /// Receives the right-clicked node when the help entry is chosen.
        /// </summary>
        public event DShowIndicatorDesc OnShowIndicatorDesc = null;

        public delegate void DAddIndicator(List<string> nodeList, List<string> pNodeList);
        /// <summary>
        /// The two lists run in parallel: index i holds a selected leaf's id and that leaf's parent
        /// id.
        /// </summary>
        public event DAddIndicator OnAddIndicator = null;

        /// <summary>
        /// 显示指标分量右键菜单
        /// </summary>
        /// <param name="control"></param>
        /// <param name="position"></param>
         void ShowRightMenu(Control control, Point position)
         {
             if (!isShowRightMenu)
                 return;
             if (_contextMenu != null)
             {
                 // With more than one node selected, only the middle of the three entries is
                 // enabled; otherwise all three are.
                 if (this._IndexTree.GetSelectedTreeNodes() != null && this._IndexTree.GetSelectedTreeNodes().Count>1)
                 {
                     _contextMenu.SetEnableList(new bool[]{ false,  true, false });
                 }
                 else
                 {
                     _contextMenu.SetEnableList(new bool[] { true, true, true });
                 }
                 _contextMenu.Show(control, position);
             }
         }

        public delegate void DCollect(List<TreeNode> treeNode);
        /// <summary>
        /// 收藏
        /// </summary>
        /// <param name="treeNode">收藏指标集合</param>
        public event DCollect OnCollect=null;

        TreeContextMenu _contextMenu = null;
        /// <summary>
        /// Set by the right-click handler; menu actions that find no selection act on this node.
        /// </summary>
        TreeNode _currentNode = null;

     /// <summary>
     /// 添加指标右键菜单
     /// </summary>
        public void InitContextMenu()
        {
            // Built once, for this container's browser type, with an empty mark string.
            _contextMenu = new TreeContextMenu(MenuMode.IndexTreeMenu, "", _currentBrowserType);

            _contextMenu.OnMenuItemSelected +=new TreeContextMenu.DMenuItemSelected(_contextMenu_OnMenuItemSelected);
        }

        void _contextMenu_OnMenuItemSelected(MenuMode menuMode, string mark, string itemText)
        {
            // No menu action runs until a node has been right-clicked.
            if (_currentNode == null)
                return;
            try
            {
                if (menuMode == MenuMode.IndexTreeMenu)
                {
                    // Entries are matched by their displayed text, so renaming a menu label
                    // requires changing the matching case here.
                    switch (itemText)
                    {
                        case "指标帮助":
                            if (this.OnShowIndicatorDesc != null)
                            {
                                this.OnShowIndicatorDesc(this._currentNode);
                            }
                            break;
                        case "添加指标":
                            // Uses the selected leaves, not the right-clicked node; with none
                            // selected, no event is raised.
                            List<TreeNode> cycleTreeNodes = TreeChart.GetSelectedLeafNodes();
                            if (cycleTreeNodes == null) return;
                            if (cycleTreeNodes.Count == 0) return;

                            List<string> pValues = new List<string>();
                            List<string> pValues2 = new List<string>();
                            foreach (TreeNode node in cycleTreeNodes)
                            {
                                pValues.Add(node.Id);
                                pValues2.Add(node.GetParentNodeId());
                            }
                            if (OnAddIndicator != null)
                            {
                                OnAddIndicator(pValues, pValues2);
                            }

                            break;
                        case "收藏指标":
                            List<TreeNode> tempNodes = new List<TreeNode>();
                            // Catalog nodes are dropped from the selection, so a selection of
                            // categories only raises the event with an empty list. The
                            // right-clicked node is used only when nothing is selected.
                            if (this._IndexTree.GetSelectedTreeNodes() != null && this._IndexTree.GetSelectedTreeNodes().Count>0)
                            {
                                foreach (TreeNode node in this._IndexTree.GetSelectedTreeNodes())
                                {
                                    if (!node.IsCatalog)
                                    {
                                        tempNodes.Add(node);
                                    }
                                }
                                if (OnCollect != null)
                                {
                                    OnCollect(tempNodes);
                                }
                            }
                            else
                            {
                                if (OnCollect != null)
                                {
                                    tempNodes.Add(_currentNode);
                                    OnCollect(tempNodes);
                                }
                            }
                            break;
                        default:

                            break;

                    }
                }
            }
            catch (Exception ee)
            {
                // Menu failures are logged with the mode and item text and not rethrown.
                CalveTor.Global.LogUtility.LogTableMessage("树右键菜单："+menuMode.ToString()+itemText+ee.ToString());
            }
        }

        #endregion

    }
    #endregion
}
