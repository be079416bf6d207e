/*
 * Shows one tree chart of indicator and template catalogs, fills it from IndexDataManager, and
 * turns the tree's clicks, Delete key presses, drags and context-menu choices into
 * IndexDataManager or CollectIndicator calls or into this class's own public events. The
 * constructor hooks the tree's event handlers, loads the node list (indicators only, templates
 * only, or both merged), and then builds the nine context menus that ShowRightMenu later shows
 * without null checks. _dicNodeExpandStatus is shared by the loaders and the expand and collapse
 * handlers, so a reload reopens the catalogs the user had open. _currentNode, set on left and
 * right click, is the node that the menu actions work on. Dispose clears subscribers, disposes the
 * menus and drops the tree reference.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Data;
using CalveTor.Data.DataCore.IndexMgr;
using CalveTor.Data.Define;
using static CalveTor.Data.Define.CommonEnumerators;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.IndexMgr.form;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis;
using CalveTor.Global;
using CalveTor.Data.DataPacket;
using CalveTor.Data.DataCore;
using System.Linq;
using CalveTor.DataInterface;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;
#endregion
namespace CalveTor.UI.Module.Analysis
{
    using MenuMode = CalveTor.UI.CommonChart.MenuMode;
    /// <summary>
    /// 自定义指标容器封装类
    /// </summary>
    public class BrowserCustomIndexContainer : ChartBase
    {
        /// <summary>
        /// Signature of OnCancelCollect; CancelCollectIndicator always raises it with a one-element
        /// list holding the node being removed.
        /// </summary>
        public delegate void DCancelCollect(List<TreeNode> treeNode);
        /// <summary>
        /// 右键取消收藏事件
        /// </summary>
        public event DCancelCollect OnCancelCollect;

        #region 变量
        /// <summary>
        /// The single chart this container wraps; it is registered in Charts in the constructor and
        /// set to null in Dispose. SetVisible, SetDrawLine and the line setters check it for null;
        /// CancelFocusNode, ExpandTreeNode, GetSelectedNodes and the other pass-throughs do not, so
        /// they expect a live instance.
        /// </summary>
        private CalveTorTreeChart _CustomIndexTree;
        /// <summary>
        /// Given to the tree as RootNodeParentId before any data source is set.
        /// </summary>
        private string _rootNodeParentId = "101";
        private BrowserType browser_type = BrowserType.STOCK;

        /// <summary>
        /// Keyed by node Id. LoadData1 adds only catalog ids (plus any id it force-expands), and
        /// RefreshNodeExpandStatusDic only updates keys that already exist, so only ids that
        /// arrived through LoadData1 are remembered.
        /// </summary>
        private Dictionary<string, bool> _dicNodeExpandStatus; //节点是否展开
        /// <summary>
        /// A value of 4 makes the loaders read the template list and sets the tree name and menu 0
        /// mode. 0 enables the blank-area menu 7. In LoadData1 its string form is always among the
        /// ids opened on a first load.
        /// </summary>
        private int _rootId = 0;
        /// <summary>
        /// When true, LoadData1 removes every non-catalog node before binding, so the tree shows
        /// folders only.
        /// </summary>
        private bool _bShowOnlyCatalog = false;
        /// <summary>
        /// Forwarded unchanged to GetNodeDataList.
        /// </summary>
        private bool _isIndicatorManager = false;
        /// <summary>
        /// Copy of the collect root ids. The right-click handler uses it to find nodes under a
        /// collect root, and ShowRightMenu case 0 uses it to test the node's mark.
        /// </summary>
        private List<string> collectRootIds = new List<string>(CollectIndicatorConst.CollectRootIdStringList);

        /// <summary>
        /// Menu N is built in InitContextMenu and shown by ShowRightMenu for type N. All nine share
        /// _contextMenu_OnMenuItemSelected, which tells items apart by display text. _contextMenu0
        /// may be rebuilt in ShowRightMenu for the financial compare browser types.
        /// </summary>
        private TreeContextMenu _contextMenu0;
        private TreeContextMenu _contextMenu1;
        private TreeContextMenu _contextMenu2;
        private TreeContextMenu _contextMenu3;
        private TreeContextMenu _contextMenu4;
        private TreeContextMenu _contextMenu5;
        private TreeContextMenu _contextMenu6;
        private TreeContextMenu _contextMenu7;
        private TreeContextMenu _contextMenu8;
        #endregion

        #region 属性
        /// <summary>
        /// Set by left click and right click and never cleared by a blank-area right click. After
        /// any node has been clicked, the blank menus' import items reach the node branch of the
        /// menu handler with that earlier node.
        /// </summary>
        private TreeNode _currentNode; //当前右键选择的节点

        /// <summary>
        /// Exposes the wrapped chart so callers can work with the tree directly.
        /// </summary>
        public CalveTorTreeChart TreeChart //作为treechart返回
        {
            get { return this._CustomIndexTree; }
        }

        #endregion

        #region 委托事件
        public delegate void DOnContainerNodeDoubleClick(object sender, EventArgs e);

        public delegate void DOnContainerNodeClick(object sender, EventArgs e);

        public delegate void DOnContainerNodeRightClick(object sender, MouseEventArgs e);

        /// <summary>
        /// Carries every node to delete. It gets the whole selection from the Delete key and the
        /// delete menu item, and a single node from the tree's delete action button.
        /// </summary>
        public delegate void DOnDeleteNode(List<TreeNode> nodeList);

        public delegate void DOnEditCustomIndicator(TreeNode treeNode);

        public delegate void DOnSystemTemplateHint(TreeNode treeNode);

        public delegate void DonEditTemplate(List<string> templateIdList);

        /// <summary>
        /// isNodeIn is true when the chosen item is the node-level import variant and false for the
        /// plain import item. The same pattern holds for the other three import and export
        /// delegates.
        /// </summary>
        public delegate void DOnTemplateIn(TreeNode treeNode, bool isNodeIn);

        public delegate void DOnTemplateOut(TreeNode treeNode, bool isNodeOut);

        public delegate void DOnIndicatorIn(TreeNode treeNode, bool isNodeIn);

        public delegate void DOnIndicatorOut(TreeNode treeNode, bool isNodeOut);

        public delegate void SystemTempalteDesHandler(string text, string info);
        #endregion

        #region 事件回掉
        public event DOnContainerNodeDoubleClick OnContainerNodeDoubleClick;

        public event DOnContainerNodeClick OnContainerNodeClick;

        /// <summary>
        /// _CustomIndexTree_OnDeleteActionEvent invokes this without a null check, so a subscriber
        /// is expected whenever the tree's delete button can be used.
        /// </summary>
        public event DOnDeleteNode OnDeleteNodeEvent;

        /// <summary>
        /// Raised from the edit action with a one-element list holding the id returned by
        /// EditTemplateName, only when that id is non-empty.
        /// </summary>
        public event DonEditTemplate OnEditTemplateEvent;

        /// <summary>
        /// When subscribed, the edit action hands custom-indicator leaves to this event instead of
        /// renaming them in place.
        /// </summary>
        public event DOnEditCustomIndicator OnEditCustomIndicatorEvent;

        public event DOnTemplateIn DOnTemplateInEvent;

        public event DOnTemplateOut DOnTemplateOutEvent;

        public event DOnIndicatorIn DOnIndicatorInEvent;

        public event DOnIndicatorOut DOnIndicatorOutEvent;
        #endregion

        #region Event
        /// <summary>
        /// Raised by the system-template description item with the node's Text and Info2, leaving
        /// display to the subscriber.
        /// </summary>
        public event SystemTempalteDesHandler SystemTempalteDes;
        #endregion

        #region 构造解析

        /// <summary>
        /// 构造新节点组
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="pCon"></param>
        /// <param name="rootId"></param>
        /// <param name="bShowOnlyCatalog"></param>
        /// <param name="isIndicatorManager"></param>
        public BrowserCustomIndexContainer(BrowserType browserType, Control pCon, int rootId = 0, bool bShowOnlyCatalog = false, bool isIndicatorManager = false, bool isCustomerAndTemplate = false)
        {
            // ParentControl is the owner used for every context menu and description popup shown
            // by this class.
            this.ParentControl = pCon;
            this.browser_type = browserType;

            _dicNodeExpandStatus = new Dictionary<string, bool>();
            this._rootId = rootId;
            this._bShowOnlyCatalog = bShowOnlyCatalog;
            this._isIndicatorManager = isIndicatorManager;
            browser_type = browserType;
            //初始化树形图
            _CustomIndexTree = new CalveTorTreeChart();
            // With no check boxes, selection comes only from the multi-select mode set below.
            // ShowRightMenu reads that selection to disable items when more than one node is
            // selected.
            _CustomIndexTree.ShowCheckBox = false; //没有复选框
            _CustomIndexTree.SelectMode = ESelectMode.Multi;
            _CustomIndexTree.MouseWheelStep = 5; //设置鼠标滚轮步长

            _CustomIndexTree.RootNodeParentId = this._rootNodeParentId; //根节点的父ID
            // The tree takes this container's Left, Top, Width and Height at construction time.
            // OnSizeChanged keeps them in step afterwards through ClientRectangle.
            _CustomIndexTree.Location = new System.Drawing.Point(this.Left, this.Top);
            _CustomIndexTree.Size = new Size(Width, Height);

            this._CustomIndexTree.StyleInfo.ExpandCollapseImageSize = new Size(20, 20);
            this._CustomIndexTree.StyleInfo.CheckBoxImageSize = new Size(19, 19);
            // Expanding a node shows its children at once instead of waiting for more data. BSort
            // false keeps nodes in the order of the source list.
            this._CustomIndexTree.ExpandWaitForData = false;
            _CustomIndexTree.BSort = false;

            _CustomIndexTree.ShowExtraButton = true;
            _CustomIndexTree.StyleInfo.ExtraButtonImageSize = new Size(16, 16);

            // Lets the user drag nodes, which raises OnNodeMoveEvent for one node and
            // OnNodeListMoveEvent for a multi-node drag.
            this._CustomIndexTree.EnableMoveNode = true;
            this._CustomIndexTree.IsMouseOnEnable = true;
            // A root id of 4 names the tree as the template tree. Any other root id gets the
            // indicator tree name.
            if (rootId == 4) _CustomIndexTree.Name = "我的模板树";
            else
                _CustomIndexTree.Name = "我的指标树";
            // Registers the tree with the base class's Charts collection.
            Charts.Add(_CustomIndexTree);
            //添加树形图Event监听
            _CustomIndexTree.OnNodeRightClick += CustomIndexTree_OnNodeRightClick;
            _CustomIndexTree.OnNodeDoubleClickEvent += CustomIndexTree_OnNodeDoubleClickEvent;
            _CustomIndexTree.OnNodeClickEvent += CustomIndexTree_OnNodeClickEvent;
            _CustomIndexTree.OnNodeExpanding += _CustomIndexTree_OnNodeExpanding;
            _CustomIndexTree.OnNodeCollapseing += _CustomIndexTree_OnNodeCollapseing;
            _CustomIndexTree.OnKeyDownEvent += _CustomIndexTree_OnKeyDownEvent;
            this._CustomIndexTree.OnNodeMoveEvent += CustomIndexTree_OnNodeMoveEvent;
            this._CustomIndexTree.OnNodeListMoveEvent += _CustomIndexTree_OnNodeListMoveEvent;
            _CustomIndexTree.OnBlankRightClick += CustomIndexTree_OnBlankRightClick;

            // These three come from the tree's extra buttons, shown because ShowExtraButton is
            // true, and reach the add, edit and delete action handlers.
            _CustomIndexTree.OnAddActionEvent += _CustomIndexTree_OnAddActionEvent;
            _CustomIndexTree.OnEditActionEvent += _CustomIndexTree_OnEditActionEvent;
            _CustomIndexTree.OnDeleteActionEvent += _CustomIndexTree_OnDeleteActionEvent;

            // Both branches load data first and build the menus second. InitContextMenu must
            // finish before the first right click, because ShowRightMenu uses the menu fields
            // without null checks.
            if (isCustomerAndTemplate)
            {
                LoadDataForCustomAndTemplate();
                InitContextMenu();
            }
            else
            {
                LoadData();
                InitContextMenu();
            }

        }
        #endregion

        #region 外部方法
        /// <summary>
        /// 设置显示或隐藏
        /// </summary>
        /// <param name="value">显示或隐藏</param>
        public void SetVisible(bool value)
        {
            // The null check lets callers toggle visibility even after Dispose has dropped the
            // tree.
            if (_CustomIndexTree != null)
                _CustomIndexTree.Visible = value;
        }
        /// <summary>
        /// 设置是否绘制边框
        /// </summary>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public void SetDrawLine(bool top, bool bottom, bool left, bool right)
        {
            if (_CustomIndexTree != null)
            {
                _CustomIndexTree.IsDrawTopLine = top;
                _CustomIndexTree.IsDrawBottomLine = bottom;
                _CustomIndexTree.IsDrawLeftLine = left;
                _CustomIndexTree.IsDrawRightLine = right;
                // Redraws at once so the new border setting shows. The single-line setters below
                // do not call RefreshTree.
                _CustomIndexTree.RefreshTree();
            }
        }
        /// <summary>
        /// 设置显示菜单按钮
        /// </summary>
        public bool BShowMoreButton
        {
            set
            {
                if (_CustomIndexTree == null)
                    return;
                // Shows or hides the tree's extra action buttons that raise the add, edit and
                // delete events, then redraws.
                _CustomIndexTree.ShowExtraButton = value;
                _CustomIndexTree.RefreshTree();
            }
        }

        public bool BShowBottomLine
        {
            set
            {
                if (_CustomIndexTree != null)
                {
                    // Only stores the flag. Unlike SetDrawLine, no RefreshTree is called here.
                    _CustomIndexTree.IsDrawBottomLine = value;
                }
            }
        }

        public bool BShowLeftLine
        {
            set
            {
                if (_CustomIndexTree != null)
                {
                    _CustomIndexTree.IsDrawLeftLine = value;
                }
            }
        }

        public bool BShowRightLine
        {
            set
            {
                if (_CustomIndexTree != null)
                {
                    _CustomIndexTree.IsDrawRightLine = value;
                }
            }
        }

        public Pen TreeRightLineColor
        {
            set
            {
                if (_CustomIndexTree != null)
                {
                    _CustomIndexTree.StyleInfo.RightLineColor = value;
                }
            }
        }

        public Pen TreeBottomLineColor
        {
            set
            {
                if (_CustomIndexTree != null)
                {
                    _CustomIndexTree.StyleInfo.BottomLineColor = value;
                }
            }
        }
        /// <summary>
        /// 取消获取焦点的节点
        /// </summary>
        public void CancelFocusNode()
        {
            // Passes the call straight to the tree, with no null check.
            _CustomIndexTree.CancelFocusNode();
        }
        /// <summary>
        /// 加载数据 
        /// 默认不重新从服务器从新请求节点数据
        /// 重新从服务器请求节点
        /// </summary>
        /// <param name="bFirst">默认不重新从服务器从新请求节点数据</param>
        public void LoadData(bool bFirst = true)
        {
            // Any exception from the data manager or from binding is logged and swallowed, so the
            // tree keeps whatever it showed before.
            try
            {
                List<NodeData> nodeSource = null;
                // Root id 4 selects the template list. Every other root id reads the indicator
                // node list filtered by _isIndicatorManager.
                if (_rootId == 4)
                {
                    nodeSource = IndexDataManager.Instance.GetTemplateDataList(browser_type);
                }
                else
                {
                    nodeSource = IndexDataManager.Instance.GetNodeDataList(browser_type, _isIndicatorManager);
                }
                // A null list leaves the current tree and the expand dictionary unchanged.
                if (nodeSource == null)
                    return;

                LoadData1(nodeSource, bFirst);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
         /// <summary>
        /// 加载数据 
        /// 默认不重新从服务器从新请求节点数据
        /// 重新从服务器请求节点
        /// </summary>
        /// <param name="bFirst">默认不重新从服务器从新请求节点数据</param>
        public void LoadDataForCustomAndTemplate(bool bFirst = true)
        {
            try
            {
                List<NodeData> nodeSource = null;
                List<NodeData> tempSources = null;

                // Indicator nodes come first and template nodes are appended after them, so
                // LoadData1 sees one combined list in that order.
                nodeSource = IndexDataManager.Instance.GetNodeDataList(browser_type, _isIndicatorManager);
                tempSources = IndexDataManager.Instance.GetTemplateDataList(browser_type);

                // Templates are appended only when the template list has at least one entry.
                if (tempSources != null && tempSources.Count > 0)
                    nodeSource.AddRange(tempSources);
                if (nodeSource == null)
                    return;
                LoadData1(nodeSource, bFirst);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 加载某一级目录节点
        /// </summary>
        /// <param name="rootId"></param>
        /// <param name="isMove"></param>
        /// <param name="bFirst"></param>
        public void LoadData(int rootId, bool isMove, bool bFirst = true)
        {
            List<NodeData> nodeSource;
            // With isMove the list is reloaded for the given rootId through LoadNodeDataList.
            // Without it, the same source choice as the parameterless LoadData is used. This
            // overload has no try/catch, so exceptions reach the caller.
            if (isMove)
            {
                nodeSource = IndexDataManager.Instance.LoadNodeDataList(browser_type, rootId);
            }
            else
            {
                if (_rootId == 4)
                {
                    nodeSource = IndexDataManager.Instance.GetTemplateDataList(browser_type);
                }
                else
                {
                    nodeSource = IndexDataManager.Instance.GetNodeDataList(browser_type, _isIndicatorManager);
                }
            }
            if (nodeSource == null)
                return;
            LoadData1(nodeSource, bFirst);
        }
        /// <summary>
        /// 加载数据公用方法
        /// </summary>
        /// <param name="nodeSource"></param>
        /// <param name="bFirst"></param>
        private void LoadData1(List<NodeData> nodeSource, bool bFirst)
        {
            // Shared final step of all loaders: it filters, sets IsExpanding from remembered or
            // forced state, then binds the list to the tree and redraws. It changes the list it
            // receives in place.
            if (nodeSource == null)
                return;
            if (_bShowOnlyCatalog)
            {
                // Removing at i and then stepping i back keeps the element that slid into slot i
                // from being skipped. For [catalog, leaf, leaf, catalog], i=1 removes the first
                // leaf and i returns to 0, the loop moves to i=1 and removes the second leaf, then
                // i=1 is the last catalog and is kept.
                for (int i = 0; i < nodeSource.Count; i++)
                {
                    if (!nodeSource[i].IsCatalog)
                    {
                        nodeSource.RemoveAt(i);
                        i--;
                    }
                }
            }
            if (_dicNodeExpandStatus == null)
                _dicNodeExpandStatus = new Dictionary<string, bool>();
            foreach (NodeData nodeData in nodeSource)
            {
                if (nodeData == null)
                    continue;

                // A catalog seen for the first time is recorded as collapsed. One seen before gets
                // its remembered state copied into IsExpanding, which is how a reload keeps the
                // user's open folders.
                if (nodeData.IsCatalog)
                {
                    if (!_dicNodeExpandStatus.ContainsKey(nodeData.Id))
                    {
                        _dicNodeExpandStatus.Add(nodeData.Id, false);
                    }
                    else
                    {
                        nodeData.IsExpanding = _dicNodeExpandStatus[nodeData.Id];
                    }
                }
                // The two financial compare browser types force open only the node whose id equals
                // the root id. All other browsers also force open ids "1" and "4".
                if (browser_type == BrowserType.FinancialCompare|| browser_type == BrowserType.BrokerFinancialCompare)
                {
                    // This runs after the remembered state is applied, so on a first load these
                    // ids open whatever was stored. When bFirst is false the stored state wins.
                    // Example: with _rootId 0 in a stock browser and bFirst true, ids "1", "4" and
                    // "0" end up expanded and stored as true. The single & on two bools gives the
                    // same result as &&.
                    if ((nodeData.Id == this._rootId.ToString()) & bFirst)
                    {
                        nodeData.IsExpanding = true;
                        if (!_dicNodeExpandStatus.ContainsKey(nodeData.Id))
                        {
                            _dicNodeExpandStatus.Add(nodeData.Id, true);
                        }
                        else
                        {
                            _dicNodeExpandStatus[nodeData.Id] = true;
                        }
                    }
                
                }
                else
                {
                    if (((nodeData.Id == "1") || (nodeData.Id == "4") || (nodeData.Id == this._rootId.ToString())) & bFirst)
                    {
                        nodeData.IsExpanding = true;
                        if (!_dicNodeExpandStatus.ContainsKey(nodeData.Id))
                        {
                            _dicNodeExpandStatus.Add(nodeData.Id, true);
                        }
                        else
                        {
                            _dicNodeExpandStatus[nodeData.Id] = true;
                        }
                    }
                }

            }

            // The dictionary is updated even when no tree exists. Binding happens only when the
            // tree is present.
            if (_CustomIndexTree == null)
                return;
            _CustomIndexTree.SetDataSource(nodeSource);
            _CustomIndexTree.RefreshTree();
        }
        /// <summary>
        /// 设置右侧是否显示分割线
        /// </summary>
        /// <param name="isDraw"></param>
        public void SetDrawRightLine(bool isDraw)
        {
            // Unlike SetDrawLine, this neither checks for null nor redraws.
            _CustomIndexTree.IsDrawRightLine = isDraw;
        }
        #endregion

        #region 内部方法

        /// <summary>
        /// KeyData includes modifier keys, so only a plain Delete matches. Shift+Delete or
        /// Ctrl+Delete are ignored. The whole current selection is passed on.
        /// </summary>
        private void _CustomIndexTree_OnKeyDownEvent(object sender, KeyEventArgs eventArgs)
        {
            // ReSharper disable once ConvertIfStatementToSwitchStatement
            if (eventArgs.KeyData == Keys.Delete) //删除事件
            {
                if (OnDeleteNodeEvent != null)
                {
                    OnDeleteNodeEvent(this._CustomIndexTree.GetSelectedTreeNodes());
                }
            }
        }

        /// <summary>
        /// The tree passes the node being expanded as sender. Anything that is not a TreeNode is
        /// ignored.
        /// </summary>
        private void _CustomIndexTree_OnNodeExpanding(object sender, EventArgs eventArgs)
        {
            if (_dicNodeExpandStatus == null)
                return;
            TreeNode treeNode = sender as TreeNode;
            if (treeNode == null)
                return;
            RefreshNodeExpandStatusDic(treeNode.Id, true);
        }

        /// <summary>
        /// Mirror of the expanding handler: it records the catalog as collapsed so the next reload
        /// keeps it closed.
        /// </summary>
        private void _CustomIndexTree_OnNodeCollapseing(object sender, EventArgs eventArgs)
        {
            if (_dicNodeExpandStatus == null)
                return;
            TreeNode treeNode = sender as TreeNode;
            if (treeNode == null)
                return;
            RefreshNodeExpandStatusDic(treeNode.Id, false);
        }

        /// <summary>
        /// 刷新展开状态字典
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="status"></param>
        private void RefreshNodeExpandStatusDic(string nodeId, bool status)
        {
            // Only keys that already exist are updated. An id that never came through LoadData1 as
            // a catalog is silently ignored, which keeps the dictionary limited to loaded
            // catalogs.
            if (_dicNodeExpandStatus == null)
                return;
            if (_dicNodeExpandStatus.ContainsKey(nodeId))
            {
                _dicNodeExpandStatus[nodeId] = status;
            }
        }

        /// <summary>
        /// _currentNode is stored even when no one subscribes. The node itself is forwarded as
        /// sender.
        /// </summary>
        private void CustomIndexTree_OnNodeClickEvent(object sender, EventArgs eventArgs)
        {
            TreeNode treeNode = sender as TreeNode;
            if (treeNode != null)
                _currentNode = treeNode;

            if (OnContainerNodeClick != null)
            {
                OnContainerNodeClick(sender, eventArgs);
            }
        }

        /// <summary>
        /// A double click does not change _currentNode. It only forwards the event.
        /// </summary>
        private void CustomIndexTree_OnNodeDoubleClickEvent(object sender, MouseEventArgs eventArgs)
        {
            if (OnContainerNodeDoubleClick != null)
            {
                OnContainerNodeDoubleClick(sender, eventArgs);
            }
        }

        /// <summary>
        /// Chooses a menu type for ShowRightMenu through a chain of checks where the first match
        /// wins, so changing the order changes which menu some nodes get. _currentNode is set
        /// before any check, so even nodes that end up with no menu become the current node.
        /// </summary>
        private void CustomIndexTree_OnNodeRightClick(object sender, MouseEventArgs eventArgs)
        {
            TreeNode treeNode = sender as TreeNode;
            if (treeNode == null)
                return;
            this._currentNode = treeNode;

            TreeNode rootNode = treeNode.FindMyRootNode();
            // The node's Mark is passed on as text. In ShowRightMenu case 0 it is compared with
            // Template_Id_Str and with the collect root ids.
            string mark = treeNode.Mark.ToString();
            // Within the plan-template mark, only the node whose Id equals PlanTemplate_id_str
            // gets menu 8. Every other node with that mark gets no menu at all.
            if (treeNode.Mark == CollectIndicatorConst.PlanTemplate_id)
            {
                if (treeNode.Id == CollectIndicatorConst.PlanTemplate_id_str)
                {
                    ShowRightMenu(ParentControl, eventArgs.Location, 8, mark);
                }
                return;
            }
            // Inside a collect-root subtree: a top-level catalog (Depth 0) gets menu 3, a deeper
            // catalog gets menu 0, and a leaf gets menu 2.
            if (collectRootIds.Contains(rootNode.Id))
            {
                if (treeNode.IsCatalog)
                {
                    ShowRightMenu(ParentControl, eventArgs.Location, treeNode.Depth == 0 ? 3 : 0, mark);
                }
                else
                {
                    ShowRightMenu(ParentControl, eventArgs.Location, 2, mark);
                }
                return;
            }
            // The special top nodes "1" and "4" and any collect root id that reaches this point
            // get the single-item root menu 3.
            if (treeNode.Id == "1" || collectRootIds.Contains(treeNode.Id) ||
                treeNode.Id == "4") //右键点击收藏夹
            {
                ShowRightMenu(ParentControl, eventArgs.Location, 3, mark);
                return;
            }
            // Under root "1", catalogs get menu 0 and leaves get menu 1. The else-if test is
            // always true once the first branch fails.
            if (rootNode.Id == "1") //右键点击我的指标,我的模板
            {
                if (treeNode.IsCatalog)
                {
                    ShowRightMenu(ParentControl, eventArgs.Location, 0, mark);
                }
                else if (!treeNode.IsCatalog)
                {
                    ShowRightMenu(ParentControl, eventArgs.Location, 1, mark);
                }
                return;
            }
            // For mark 5 only leaves get the one-item menu 5. Catalogs with that mark get no menu.
            if (treeNode.Mark == 5) //右键点击系统模板
            {
                if (!treeNode.IsCatalog)
                {
                    ShowRightMenu(ParentControl, eventArgs.Location, 5, mark);
                }
                return;
            }
            // Fallback for every other node: catalogs get menu 0 and leaves get menu 4.
            if (treeNode.IsCatalog) ShowRightMenu(ParentControl, eventArgs.Location, 0,mark);
            else ShowRightMenu(ParentControl, eventArgs.Location, 4, mark);
        }

        private void CustomIndexTree_OnBlankRightClick(object sender, MouseEventArgs eventArgs)
        {
            // Root id 0 shows menu 7 except in the two financial compare browsers. Root id 4 shows
            // menu 6. Any other root id shows no blank-area menu. The mark is empty because no
            // node is involved.
            switch (this._rootId)
            {
               
                case 0:
                    if (browser_type != BrowserType.FinancialCompare && browser_type != BrowserType.BrokerFinancialCompare)
                        ShowRightMenu(ParentControl, eventArgs.Location, 7, "");
                    break;
                case 4:
                    ShowRightMenu(ParentControl, eventArgs.Location, 6, "");
                    break;
            }
        }

        private bool CustomIndexTree_OnNodeMoveEvent(TreeNode sourceNode, TreeNode targetNode, int operType)
        {
            // MoveTo returns the id of the node that received the move, or an empty or null value
            // on failure. The bool result tells the tree whether the drag succeeded. operType is
            // passed through unchanged, while the move dialog path uses 2.
            string targetId = IndexDataManager.Instance.MoveTo(browser_type, sourceNode, targetNode, operType);
            if (!string.IsNullOrEmpty(targetId))
            {
                ExpandTreeNode(targetId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 批量节点拖动事件
        /// </summary>
        /// <param name="catalogList"></param>
        /// <param name="leafNodeList"></param>
        /// <param name="targetNodeId"></param>
        /// <returns></returns>
        private bool _CustomIndexTree_OnNodeListMoveEvent(List<TreeNode> catalogList, List<TreeNode> leafNodeList,
            string targetNodeId)
        {

            // The whole drag is refused when the drop target is one of the dragged catalogs.
            int markType = 1;
            foreach (var item in catalogList)
            {
                if (item.Id == targetNodeId)
                    return false;
            }
            // markType starts at 1, takes the first catalog's Mark, and is then replaced by the
            // first leaf's Mark when there are leaves. Leaves win: catalogs with Mark 3 and leaves
            // with Mark 7 send 7.
            if (catalogList != null && catalogList.Count > 0)
            {
                markType = catalogList[0].Mark;
            }

            if (leafNodeList != null && leafNodeList.Count > 0)
            {
                markType = leafNodeList[0].Mark;
            }
            List<string> catalogIdList = new List<string>();

            foreach (var node in catalogList)
            {
                catalogIdList.Add(node.Id);
            }

            // Catalogs are identified to BatchMove by Id, but leaves by their display Text.
            List<string> leafNameList = new List<string>();
            foreach (var node in leafNodeList)
            {
                leafNameList.Add(node.Text);
            }
            bool flag = CollectIndicator.Intance.BatchMove(browser_type, markType ,catalogIdList, leafNameList, targetNodeId);
            // On success the target is expanded and recorded so the moved nodes are visible.
            if (flag) ExpandTreeNode(targetNodeId);
            return flag;
        }

        #endregion


        #region 资源释放

        /// <summary>
        /// 释放控件资源
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // The base class is disposed first, then this class's own references. Any
                // exception is logged instead of thrown.
                base.Dispose();
                #region 释放自身非托管资源
                //委托引用释放
                OnContainerNodeDoubleClick = null;
                OnContainerNodeClick = null;
                OnDeleteNodeEvent = null;
                OnEditCustomIndicatorEvent = null;
                DOnTemplateInEvent = null;
                DOnTemplateOutEvent = null;
                DOnIndicatorInEvent = null;
                DOnIndicatorOutEvent = null;
                SystemTempalteDes = null;
                OnEditTemplateEvent = null;
              
                //注意并不要释放所有分离出来的控件对象.因为他可能被其他的界面类使用.比如基础信息浏览器的类
                _CustomIndexTree = null;
                _currentNode = null;

                OnCancelCollect = null;
                _indicatorEntityDataPacket = null;
                // Each menu is unhooked from the shared handler before disposal, so a menu still
                // alive elsewhere stops calling into this instance.
                MenuDispose(_contextMenu0);
                MenuDispose(_contextMenu1);
                MenuDispose(_contextMenu2);
                MenuDispose(_contextMenu3);
                MenuDispose(_contextMenu4);
                MenuDispose(_contextMenu5);
                MenuDispose(_contextMenu6);
                MenuDispose(_contextMenu7);
                MenuDispose(_contextMenu8);
                #endregion
                #region 释放指定的托管对象

                // The expand-state dictionary is only emptied, not set to null. The collect-root
                // list is cleared and dropped.
                if (_dicNodeExpandStatus != null)
                {
                    _dicNodeExpandStatus.Clear();
                }
                if (collectRootIds != null)
                {
                    collectRootIds.Clear();
                    collectRootIds.TrimExcess();
                    collectRootIds = null;
                }
                ParentControl = null;
                #endregion
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：dispose " + e.Message + e.StackTrace);
            }
        }

        private void MenuDispose(TreeContextMenu menu)
        {
            // The handler is removed before Dispose so the menu holds no delegate back to this
            // container.
            if (menu != null)
            {
                menu.OnMenuItemSelected -= _contextMenu_OnMenuItemSelected;
                menu.Dispose();
                menu = null;
            }
        }
        #endregion

        #region 提供对外方法
        /// <summary>
        /// 展开树节点
        /// </summary>
        /// <param name="id">节点ID</param>
        public void ExpandTreeNode(string id)
        {
            // Opens the node, records it as expanded (only if the id is already a known catalog),
            // then redraws. Adds, moves and drags all use it to show their result.
            _CustomIndexTree.ExpandNode(id);
            RefreshNodeExpandStatusDic(id, true);
            _CustomIndexTree.RefreshTree();
        }
        /// <summary>
        /// 获取已选指标
        /// </summary>
        /// <returns></returns>
        public List<TreeNode> GetSelectedNodes()
        {
            // Returns the tree's current multi-selection as given by the tree.
            return this._CustomIndexTree.GetSelectedTreeNodes();
        }
        /// <summary>
        /// 设置指标树的焦点
        /// </summary>
        public void SetTreeChartsFocus(bool status = true)
        {
            _CustomIndexTree.SetControlFocus(status);
        }
        #endregion



        #region 对外传递 节点／自定义指标／系统模板

        public TreeNode CurrentNode
        {
            get { return _currentNode; }
        }
        #endregion

        /// <summary>
        /// 查找节点(必须是已经点开过的节点)
        /// </summary>
        /// <param name="treeNodeId"></param>
        public void ExpandToNode(string treeNodeId)
        {
            // Passes the call to the tree. The summary's condition that the node must have been
            // opened before comes from the tree's own lookup.
            _CustomIndexTree.ExpandToNode(treeNodeId);
        }
        /// <summary>
        /// 窗口大小msg
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base handler runs first. The tree then gets this container's current bounds,
            // using the same Left and Top origin as in the constructor.
            base.OnSizeChanged(e);
            if (_CustomIndexTree != null)
            {
                _CustomIndexTree.ClientRectangle = new System.Drawing.Rectangle(this.Left, this.Top, this.Width, this.Height);
            }
        }
        #region 开放事件,传递右键信号
        /// <summary>
        /// The tree's add button creates a catalog under the clicked node, using the node's Mark
        /// and an empty name. System templates are refused first. On success the clicked node is
        /// expanded so the new child shows.
        /// </summary>
        private void _CustomIndexTree_OnAddActionEvent(TreeNode treeNode)
        {
            if (treeNode == null)
            {
                LogUtility.LogTreeMessage("BrowserCusomIndexContainer TreeChartOnAddActionEvent:treeNode为空");
                return;
            }

            string pNodeId = treeNode.Id;
            CollectIndicator.IndicatorType type = CollectIndicator.Intance.GetIndicatorType(treeNode.Mark);
            if (type == CollectIndicator.IndicatorType.SystemTemplate) return;
            bool status = IndexDataManager.Instance.AddCatalog(browser_type, treeNode.Mark, pNodeId, "",false);
            if (status)
            {
                ExpandTreeNode(treeNode.Id);
            }
        }

        /// <summary>
        /// System templates cannot be edited. A custom-indicator leaf goes to
        /// OnEditCustomIndicatorEvent when someone subscribes. Otherwise the node is renamed
        /// through IndexDataManager.
        /// </summary>
        private void _CustomIndexTree_OnEditActionEvent(TreeNode treeNode)
        {
            if (treeNode == null)
            {
                LogUtility.LogTreeMessage("BrowserCusomIndexContainer TreeChartOnEditActionEvent:treeNode为空");
                return;
            }
            
            CollectIndicator.IndicatorType type = CollectIndicator.Intance.GetIndicatorType(treeNode.Mark);
            if (type == CollectIndicator.IndicatorType.SystemTemplate) return;
            string templateId = "";
            // With no subscriber, a custom-indicator leaf falls to the else branch. Being neither
            // a catalog nor a template, it ends in EditIndicatorName with its parent's id.
            if (OnEditCustomIndicatorEvent != null && type == CollectIndicator.IndicatorType.CustomerIndicator && !treeNode.IsCatalog)
            {
                OnEditCustomIndicatorEvent(treeNode);
            }
            else
            {
                // For a catalog the parent id found first is always replaced by the catalog's own
                // Id, so EidtCatalogName receives the catalog itself.
                if (treeNode.IsCatalog)
                {
                    string parentId = "";
                    if (treeNode.BrotherNodes.ParentNode != null)
                        parentId = treeNode.BrotherNodes.ParentNode.Id;
                    if(treeNode.IsCatalog)
                        parentId=treeNode.Id;
                    IndexDataManager.Instance.EidtCatalogName(browser_type, treeNode.Mark, parentId, treeNode.Text,false);
                }
                else
                {
                    if (type == CollectIndicator.IndicatorType.Template)
                    {
                        // EditTemplateName returns the template id, which is used below to raise
                        // OnEditTemplateEvent. The template frequency is then refreshed with the
                        // node's own Id.
                        templateId = IndexDataManager.Instance.EditTemplateName(browser_type, treeNode.Mark, treeNode.BrotherNodes.ParentNode.Id, treeNode.Text, treeNode.Info2,false);
                        TemplateInface.NotifyTemplateFrequency(treeNode.Id, browser_type);
                    }
                    else
                        IndexDataManager.Instance.EditIndicatorName(browser_type, treeNode.Mark, treeNode.BrotherNodes.ParentNode.Id, treeNode.Text, null,false);
                }
            }

            // The edited node is refocused without firing its double-click action.
            if (treeNode != null)
                FoucusNode(treeNode.Id, false);

            if (!string.IsNullOrEmpty(templateId) && OnEditTemplateEvent != null)
                OnEditTemplateEvent(new List<string>() {templateId});
        }

        private void _CustomIndexTree_OnDeleteActionEvent(TreeNode treeNode)
        {
            // System templates are ignored. Catalogs, custom indicators and templates go to
            // OnDeleteNodeEvent as a one-node list. Any other leaf is removed from the collection
            // through OnCancelCollect instead.
            CollectIndicator.IndicatorType type = CollectIndicator.Intance.GetIndicatorType(treeNode.Mark);
            if (type == CollectIndicator.IndicatorType.SystemTemplate) return;
            if (treeNode.IsCatalog || type == CollectIndicator.IndicatorType.CustomerIndicator   //删除目录树节点和自定义指标删除
                || type == CollectIndicator.IndicatorType.Template)
            {
                OnDeleteNodeEvent(new List<TreeNode>() { treeNode });
            }
            else
            {
                CancelCollectIndicator(treeNode);
            }
        }
        #endregion


        #region 收藏指标相关

        #region 收藏指标相关方法

        private void ShowIndicatorDesc(IndicatorEntity indicator)
        {
            // Ordinary indicators use CategoryName and IndicatorDesc. Custom ones use the custom
            // indicator's name and CustomerIndicatorDesc.
            string text = string.Empty;
            string info = string.Empty;
            if (indicator.CustomIndicator == null)
            {
                text = indicator.CategoryName;
                info = indicator.IndicatorDesc;
            }
            else
            {
                text = indicator.CustomIndicator.IndicatorName;
                info = indicator.CustomerIndicatorDesc;
            }
            if (string.IsNullOrEmpty(info)) return;
            // No popup is shown when the text is empty or when it is the bare section-heading
            // outline with nothing written under any heading.
            if (info == "【释义】\r\n\r\n【算法】\r\n\r\n【参数】\r\n\r\n【来源】") return;
            MessageHelper.ShowDes(text, info, ParentControl);           
        }
        #endregion
        #endregion

        #region 右键操作相关
        #region 定义
        private void ShowRightMenu(Control control, Point position, int type,string mark)
        {
            // type picks the menu. Each SetEnableList array holds one enable flag per menu item in
            // the menu's own order. When more than one node is selected, items that need a single
            // node are turned off.
            switch (type)
            {
                case 0:
                    // For financial compare browsers, menu 0 is rebuilt on every show. Its mode
                    // argument is "4" when the mark equals Template_Id_Str. The old menu is
                    // unhooked before the new one is hooked, so only one menu calls the handler.
                    if (browser_type == BrowserType.FinancialCompare|| browser_type == BrowserType.BrokerFinancialCompare)
                    {
                        _contextMenu0.OnMenuItemSelected -= _contextMenu_OnMenuItemSelected;
                        _contextMenu0 = new TreeContextMenu(MenuMode.MyIndexTreeMenu0, mark == CollectIndicatorConst.Template_Id_Str ? "4" : "", browser_type);
                        _contextMenu0.OnMenuItemSelected += _contextMenu_OnMenuItemSelected;
                    }
                    // The last three items of menu 0 are enabled only when the node's mark is not
                    // a collect root id.
                    bool collectIndicator = !collectRootIds.Contains(mark);
                    // ReSharper disable once PossibleNullReferenceException
                    if (_CustomIndexTree.GetSelectedTreeNodes() != null &&
                        _CustomIndexTree.GetSelectedTreeNodes().Count > 1)
                    {
                        this._contextMenu0.SetEnableList(new[] {false, false, true, false, true, collectIndicator,
                        collectIndicator, collectIndicator });
                    }
                    else
                    {
                        this._contextMenu0.SetEnableList(new[] { true,true, true, true, true,collectIndicator,
                        collectIndicator,collectIndicator });
                    }
                    this._contextMenu0.Show(control, position);
                    break;
                case 1:
                    // ReSharper disable once PossibleNullReferenceException
                    if (_CustomIndexTree.GetSelectedTreeNodes() != null &&
                        _CustomIndexTree.GetSelectedTreeNodes().Count > 1)
                    {
                        this._contextMenu1.SetEnableList(new[] { false, true, false, true });
                    }
                    else
                    {
                        this._contextMenu1.SetEnableList(new[] { true, true, true, true });
                    }
                    this._contextMenu1.Show(control, position);
                    break;
                case 2:
                    // ReSharper disable once PossibleNullReferenceException
                    if (_CustomIndexTree.GetSelectedTreeNodes() != null &&
                        _CustomIndexTree.GetSelectedTreeNodes().Count > 1)
                    {
                        this._contextMenu2.SetEnableList(new[] { false, true, true });
                    }
                    else
                        this._contextMenu2.SetEnableList(new[] { true, true, true });
                    this._contextMenu2.Show(control, position);
                    break;
                case 3:
                    // ReSharper disable once PossibleNullReferenceException
                    if (_CustomIndexTree.GetSelectedTreeNodes() != null &&
                        _CustomIndexTree.GetSelectedTreeNodes().Count > 1)
                    {
                        this._contextMenu3.SetEnableList(new[] { false });
                    }
                    else
                        this._contextMenu3.SetEnableList(new[] { true });
                    this._contextMenu3.Show(control, position);
                    break;
                case 4:
                    // ReSharper disable once PossibleNullReferenceException
                    if (_CustomIndexTree.GetSelectedTreeNodes() != null &&
                        _CustomIndexTree.GetSelectedTreeNodes().Count > 1)
                    {
                        // LocalDebt browsers give menu 4 a three-flag list and all others a
                        // nine-flag list. With a multi-selection, LocalDebt disables all three,
                        // while the nine-flag list keeps positions four to eight enabled.
                        if (browser_type == BrowserType.LocalDebt)
                            this._contextMenu4.SetEnableList(new[] { false, false, false });
                        else this._contextMenu4.SetEnableList(new[] { false, false, false, true, true, true, true, true, false });
                    }
                    else
                    {
                        if (browser_type == BrowserType.LocalDebt)
                            this._contextMenu4.SetEnableList(new[] { true, true, true });
                        else this._contextMenu4.SetEnableList(new[] { true, true, true, true, true, true, true, true, true });
                    }

                    this._contextMenu4.Show(control, position);
                    break;
                case 5:
                    // Menus 5 to 8 have one flag each and are always shown enabled, whatever the
                    // selection.
                    this._contextMenu5.SetEnableList(new[] { true });
                    this._contextMenu5.Show(control, position);
                    break;
                case 6://模板节点空白右键菜单
                    this._contextMenu6.SetEnableList(new[] { true });
                    this._contextMenu6.Show(control, position);
                    break;
                case 7:
                    this._contextMenu7.SetEnableList(new[] { true });
                    this._contextMenu7.Show(control, position);
                    break;
                case 8:
                    this._contextMenu8.SetEnableList(new[] { true });
                    this._contextMenu8.Show(control, position);
                    break;
            }
        }
        #endregion


        #region 初始化菜单
        public void InitContextMenu()
        {
            // Menu 0 gets the argument "4" when this tree's root id is 4, the same value
            // ShowRightMenu gives when it rebuilds menu 0 for template marks. The other menus get
            // an empty argument.
            this._contextMenu0 = new TreeContextMenu(MenuMode.MyIndexTreeMenu0, this._rootId == 4 ? "4" : "", browser_type);
            this._contextMenu0.OnMenuItemSelected += _contextMenu_OnMenuItemSelected;

            this._contextMenu1 = new TreeContextMenu(MenuMode.MyIndexTreeMenu1, "", browser_type);
            this._contextMenu1.OnMenuItemSelected += _contextMenu_OnMenuItemSelected;

            this._contextMenu2 = new TreeContextMenu(MenuMode.MyIndexTreeMenu2, "", browser_type);
            this._contextMenu2.OnMenuItemSelected += _contextMenu_OnMenuItemSelected;

            this._contextMenu3 = new TreeContextMenu(MenuMode.RootNodeMenu, "", browser_type);
            this._contextMenu3.OnMenuItemSelected += _contextMenu_OnMenuItemSelected;

            this._contextMenu4 = new TreeContextMenu(MenuMode.MyTemplateMenu1, "", browser_type);
            this._contextMenu4.OnMenuItemSelected += _contextMenu_OnMenuItemSelected;

            this._contextMenu6 = new TreeContextMenu(MenuMode.MyTemplateMenu2, "", browser_type);
            this._contextMenu6.OnMenuItemSelected += _contextMenu_OnMenuItemSelected;

            this._contextMenu7 = new TreeContextMenu(MenuMode.IndexTreeMenu1, "", browser_type);
            this._contextMenu7.OnMenuItemSelected += _contextMenu_OnMenuItemSelected;

            this._contextMenu5 = new TreeContextMenu(MenuMode.SystemTemplateMenu, "", browser_type);
            this._contextMenu5.OnMenuItemSelected += _contextMenu_OnMenuItemSelected;

            this._contextMenu8 = new TreeContextMenu(MenuMode.PlanTemplateMenu, "", browser_type);
            this._contextMenu8.OnMenuItemSelected += _contextMenu_OnMenuItemSelected;
        }
        /// <summary>
        /// Holds the last description request sent by the help item. It is released in Dispose.
        /// </summary>
        IndicatorEntityDataPacket _indicatorEntityDataPacket;//指标描述
        #region 右键菜单
        /// <summary>
        /// Items are told apart only by itemName, the menu item's display text, so a case label
        /// here must match the text TreeContextMenu gives the item exactly. menuMode is used only
        /// in the log message. Any exception is logged, not thrown.
        /// </summary>
        private void _contextMenu_OnMenuItemSelected(MenuMode menuMode, string mark, string itemName)
        {
            try
            {
                // Before any node has been clicked, only the four import items do anything, and
                // they pass a null node. Every other item is ignored.
                if (_currentNode == null)
                {
                    switch (itemName)
                    {
                        case "模板导入":
                            if (DOnTemplateInEvent != null) DOnTemplateInEvent(this._currentNode, false);
                            break;
                        case "模板节点导入":
                            if (DOnTemplateInEvent != null) DOnTemplateInEvent(this._currentNode, true);
                            break;
                        case "指标导入":
                            if (DOnIndicatorInEvent != null) DOnIndicatorInEvent(this._currentNode, false);
                            break;
                        case "指标节点导入":
                            if (DOnIndicatorInEvent != null) DOnIndicatorInEvent(this._currentNode, true);
                            break;
                    }
                    return;
                }
                // The indicator type is looked up once from the current node's Mark. Only the help
                // item reads it.
                CollectIndicator.IndicatorType type = IndexDataManager.Instance.GetIndicatorType(_currentNode.Mark);
                switch (itemName)
                {
                    case "新建同级节点":
                        // A node without a parent gets no sibling. Otherwise a catalog is added
                        // under the parent, and the current node is then expanded and recorded.
                        if (_currentNode.BrotherNodes.ParentNode == null)
                            return;
                        bool siblingAdded = IndexDataManager.Instance.AddCatalog(browser_type, _currentNode.Mark, _currentNode.BrotherNodes.ParentNode.Id,null,false);
                        if (siblingAdded)
                        {
                            _CustomIndexTree.ExpandNode(_currentNode.Id);
                            RefreshNodeExpandStatusDic(_currentNode.Id, true);
                            _CustomIndexTree.RefreshTree();
                        }
                        break;
                    case "新建子节点":
                        // For a catalog the new child goes under the node itself, for a leaf under
                        // the leaf's parent.
                        bool childAdded = IndexDataManager.Instance.AddCatalog(browser_type, _currentNode.Mark, _currentNode.IsCatalog ? _currentNode.Id : _currentNode.BrotherNodes.ParentNode.Id,null,false);
                        if (childAdded)
                        {
                            _CustomIndexTree.ExpandNode(_currentNode.Id);
                            RefreshNodeExpandStatusDic(_currentNode.Id, true);
                            _CustomIndexTree.RefreshTree();
                        }
                        break;
                    case "移动到":
                        IndexMgr.form.TreeNodeSelectForm frmNodeSelect = new IndexMgr.form.TreeNodeSelectForm(_currentNode.Mark,browser_type, true);
                        if (frmNodeSelect.ShowDialog() == DialogResult.OK)
                        {
                            // With several nodes selected, the tree moves the whole selection to
                            // the dialog's choice. With one, MoveTo runs with operType 2. Choosing
                            // the node itself as target does nothing.
                            if (GetSelectedNodes() != null && GetSelectedNodes().Count > 1)
                            {
                                if (frmNodeSelect.SelectedTreeNode != null)
                                {
                                    MultiMove(frmNodeSelect.SelectedTreeNode.Id);
                                }
                            }
                            else
                            {
                                if (frmNodeSelect.SelectedTreeNode != null)
                                {
                                    if (_currentNode.Id == frmNodeSelect.SelectedTreeNode.Id)
                                        return;
                                    string targetId = IndexDataManager.Instance.MoveTo(browser_type, _currentNode,
                                        frmNodeSelect.SelectedTreeNode, 2);
                                    if (!string.IsNullOrEmpty(targetId))
                                    {
                                        ExpandTreeNode(targetId);
                                    }
                                }
                            }
                        }
                        break;
                    case "重命名":
                        // Same rename path as the edit action: catalogs pass their own Id, leaves
                        // pass their parent's Id. The node is then refocused without its
                        // double-click action.
                        if (_currentNode.IsCatalog)
                        {
                            string parentId = "";
                            if (_currentNode.BrotherNodes.ParentNode != null)
                                parentId = _currentNode.BrotherNodes.ParentNode.Id;
                            if (_currentNode.IsCatalog)
                                parentId = _currentNode.Id;
                            IndexDataManager.Instance.EidtCatalogName(browser_type, _currentNode.Mark, parentId, _currentNode.Text,false);
                       
                        }
                        else
                        {
                            IndexDataManager.Instance.EditIndicatorName(browser_type, _currentNode.Mark, _currentNode.BrotherNodes.ParentNode.Id, _currentNode.Text, null,false);
                        }
                        if (_currentNode != null)
                            FoucusNode(_currentNode.Id, false);
                        break;
                    case "模板编辑":
                        IndexDataManager.Instance.EditTemplateName(browser_type, _currentNode.Mark, _currentNode.BrotherNodes.ParentNode.Id, _currentNode.Text, _currentNode.Info2,false);
                        // Refocuses only when the node's parent is a catalog.
                        FoucusCurrentNode();
                        break;
                    case "删除":
                        // Deletes the tree's whole selection, not only the right-clicked node.
                        if (OnDeleteNodeEvent != null)
                            OnDeleteNodeEvent(_CustomIndexTree.GetSelectedTreeNodes());
                        break;
                    case "指标帮助":
                        if (_currentNode == null)
                            return;
                        // Custom indicators are read from IndexDataManager. Others come from the
                        // DataCore lookup, and when that gives nothing a right-click
                        // IndicatorEntityDataPacket for the node and its parent is sent through
                        // ConnectManager. No popup is shown on that path here.
                        if (type == CollectIndicator.IndicatorType.CustomerIndicator)
                        {
                            IndicatorEntity indicator = IndexDataManager.Instance.GetItem(browser_type, _currentNode.Id, _currentNode.Mark);
                            if (indicator == null)
                                return;
                            this.ShowIndicatorDesc(indicator);
                        }
                        else
                        {
                            IndicatorEntity data =
                             CalveTor.Data.DataCore.DataCore.CreateInstance()
                                 .GetIndicatorEntityByCategoryCode(_currentNode.Id, false); //取数据中心数据
                            if (data == null)
                            {
                                _indicatorEntityDataPacket = new IndicatorEntityDataPacket(_currentNode.Id,
                                    MouseClickType.RightClick, _currentNode.GetParentNodeId());
                                CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().Request(_indicatorEntityDataPacket);
                            }
                            else
                            {
                                ShowIndicatorDesc(data);
                            }
                        }
                        break;
                    case "模板说明":
                        if (_currentNode == null)
                            return;
                        // Plan-template nodes always show the fixed built-in text. Other templates
                        // show their Info2, and nothing when it is empty.
                        if (_currentNode.Mark == CollectIndicatorConst.PlanTemplate_id)
                        {
                            string info = "【释义】\r\n    策略模板保存了所有策略组合的模板说明。\r\n\t\r\n【创建】\r\n    策略模板为创建策略组合时系统自动创建。\r\n\t创建策略组合步骤：股票数据浏览器 - 条件选股，选择待选指标、对应成分，输入筛选条件、\r\n指标排名，输入回测分析的时间区间、持股周期、持股数后，点击“保存至组合”。";
                            MessageHelper.ShowDes(_currentNode.Text, info, ParentControl);
                            return;
                        }
                        if (string.IsNullOrEmpty(_currentNode.Info2)) return;
                        MessageHelper.ShowDes(_currentNode.Text, _currentNode.Info2, ParentControl);
                        break;
                    case "系统模板说明":
                        if (SystemTempalteDes != null)
                            SystemTempalteDes(_currentNode.Text, _currentNode.Info2);
                        break;
                    case "设置备注名":
                        // Uses the same call as renaming a leaf.
                        IndexDataManager.Instance.EditIndicatorName(browser_type, _currentNode.Mark, _currentNode.BrotherNodes.ParentNode.Id, _currentNode.Text, null,false);
                        break;
                    case "取消收藏":
                        CancelCollectIndicator(_currentNode);
                        break;
                    case "模板导入":
                        if (DOnTemplateInEvent != null) DOnTemplateInEvent(this._currentNode, false);
                        break;
                    case "模板节点导入":
                        if (DOnTemplateInEvent != null) DOnTemplateInEvent(this._currentNode, true);
                        break;
                    case "模板导出":
                        if (DOnTemplateOutEvent != null) DOnTemplateOutEvent(this._currentNode, false);
                        break;
                    case "模板节点导出":
                        if (DOnTemplateOutEvent != null) DOnTemplateOutEvent(this._currentNode, true);
                        break;
                    case "指标导入":
                        if (DOnIndicatorInEvent != null) DOnIndicatorInEvent(this._currentNode, false);
                        break;
                    case "指标节点导入":
                        if (DOnIndicatorInEvent != null) DOnIndicatorInEvent(this._currentNode, true);
                        break;
                    case "指标导出":
                        if (DOnIndicatorOutEvent != null)
                            DOnIndicatorOutEvent(this._currentNode, false);
                        break;
                    case "指标节点导出":
                        if (DOnIndicatorOutEvent != null)
                            DOnIndicatorOutEvent(this._currentNode, true);
                        break;
                    case "存为动态选股板块":
                        // The last argument tells GetTemplateData whether the node's Mark equals
                        // SystemTemplate_Id.
                        DataInterface.FilterExpress.Intance.GetTemplateData( browser_type,_currentNode.Id, _currentNode.Mark==CollectIndicatorConst.SystemTemplate_Id);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：树右键菜单：" + menuMode.ToString() + itemName + ex.ToString());
            }
        }
        private void FoucusCurrentNode()
        {
            // Each level is checked for null before it is read, and focus moves only when the
            // parent is a catalog.
            if (_currentNode != null && _currentNode.BrotherNodes != null)
            {
                if (_currentNode.BrotherNodes.ParentNode != null)
                {
                    if (_currentNode.BrotherNodes.ParentNode.IsCatalog)
                        FoucusNode(_currentNode.Id, false);
                }
            }
        }
        #endregion
        /// <summary>
        /// 右键取消收藏
        /// </summary>
        /// <param name="node"></param>
        private void CancelCollectIndicator(TreeNode node)
        {
            // Wraps the single node in a list. With no subscriber nothing happens.
            if (OnCancelCollect != null)
            {
                OnCancelCollect(new List<TreeNode>() { node });
            }
        }

        /// <summary>
        /// 批量移动相关方法
        /// </summary>
        /// <param name="targetId"></param>
        private void MultiMove(string targetId)
        {
            // The tree moves its current selection to targetId. Unlike the single-node path,
            // nothing is expanded afterwards.
            _CustomIndexTree.MultiMoveTo(_CustomIndexTree.GetSelectedTreeNodes(), targetId);
        }


        /// <summary>
        /// 聚焦没有被选中的节点
        /// </summary>
        /// <param name="nodeId">节点ID</param>
        /// <param name="isInvokeDoubleClickAction">是否触发双击事件</param>
        public void FoucusNode(string nodeId, bool isInvokeDoubleClickAction)
        {
            // Null or empty ids are ignored. The id is trimmed before the tree looks it up, so ids
            // with surrounding spaces still match.
            if (string.IsNullOrEmpty(nodeId))
                return;
            _CustomIndexTree.FoucusNode(nodeId.Trim(), isInvokeDoubleClickAction);
        }
        #endregion
        #endregion
    }
}
