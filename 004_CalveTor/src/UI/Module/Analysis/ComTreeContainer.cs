/*
 * Hosts one CalveTorTreeChart inside a ChartBase container, configures it once in the constructor,
 * and forwards its node click and double-click events to the container's own events. LoadData
 * keeps a field-by-field copy of each bound list in _currentDataSource; that copy serves id
 * lookups and deletions. The tree itself receives the caller's list. _dicNodeExpandStatus records
 * the open or closed state of every catalog node by id. Expand and collapse events keep it
 * current, and a reload can apply it so folders keep their state. Deletions edit the copy and then
 * rebind it through LoadData with the cache switched on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Tree;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

namespace CalveTor.UI.Module.Analysis
{
    /// <summary>
    /// Container around the analysis tree. The tree is also added to the base Charts collection, so
    /// the base chart layer draws it and passes input to it.
    /// </summary>
    public class ComTreeContainer : ChartBase
    {
        /// <summary>
        /// 树
        /// </summary>
        private CalveTorTreeChart _treeChart;

        /// <summary>
        /// 当前数据源
        /// </summary>
        private List<NodeData> _currentDataSource;

        public CalveTorTreeChart TreeChart
        {
            get { return _treeChart; }
        }

        public delegate void DOnContainerNodeClick(object sender, EventArgs e);

        public delegate void DOnContainerNodeDoubleClick(object sender, EventArgs e);

        public delegate void DOnContainerNodeRightClick(object sender, MouseEventArgs e);

        public delegate void DOnDeleteNode(List<TreeNode> nodeList);

        public delegate void DOnEditCustomIndicator(TreeNode treeNode);

        public event DOnContainerNodeDoubleClick OnContainerNodeDoubleClick;

        public event DOnContainerNodeClick OnContainerNodeClick;

        public event DOnDeleteNode OnDeleteNodeEvent;

        public event DOnEditCustomIndicator OnEditCustomIndicatorEvent;

        /// <summary>
        /// Passed to the tree in the constructor as the parent id that marks top-level nodes; data
        /// whose root entries use a different ParentId will not match it.
        /// </summary>
        private string _rootNodeParentId = "101";

        /// <summary>
        /// 缓存节点线展开状态
        /// </summary>
        private Dictionary<string, bool> _dicNodeExpandStatus = new Dictionary<string, bool>();

        /// <summary>
        /// The tree takes the container's bounds as they are at construction; OnSizeChanged keeps
        /// them in step afterwards. Multi-select, unsorted order, extra buttons and node moving are
        /// enabled here, and the handlers subscribed at the end keep the expand-state cache
        /// current.
        /// </summary>
        public ComTreeContainer()
        {
            _treeChart = new CalveTorTreeChart();
            _treeChart.ShowCheckBox = false;
            _treeChart.SelectMode = ESelectMode.Multi;
            _treeChart.MouseWheelStep = 5;
            _treeChart.RootNodeParentId = _rootNodeParentId;  // 根节点的父节点的ID数据
            _treeChart.Location = new Point(Left, Top);
            _treeChart.Size = new Size(Width, Height);
            _treeChart.StyleInfo.ExpandCollapseImageSize = new Size(20, 20);
            _treeChart.StyleInfo.CheckBoxImageSize = new Size(19, 19);
            _treeChart.ExpandWaitForData = false;
            _treeChart.BSort = false;
            _treeChart.ShowExtraButton = true;
            _treeChart.StyleInfo.ExtraButtonImageSize = new Size(16, 16);
            _treeChart.EnableMoveNode = true;
            _treeChart.IsMouseOnEnable = true;
            Charts.Add(_treeChart);

            _treeChart.OnNodeDoubleClickEvent += TreeChartOnNodeDoubleClickEvent;
            _treeChart.OnNodeClickEvent += TreeChartOnNodeClickEvent;
            _treeChart.OnNodeExpanding += TreeChartOnNodeExpanding;
            _treeChart.OnNodeCollapseing += TreeChartOnNodeCollapseing;
            _treeChart.OnKeyDownEvent += TreeChartOnKeyDownEvent;
        }


        public Rectangle GetFocusedNodeRect()
        {
            return _treeChart.FocusedNodeRect;
        }

        /// <summary>
        /// 是否响应空白处点击
        /// </summary>
        /// <param name="status">是否响应</param>
        public void SetInvokeBlankClick(bool status)
        {
            _treeChart.BInvokeBlankClick = status;
        }

        /// <summary>
        /// 获取当前节点数据
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>节点数据</returns>
        public NodeData GetNodeData(string id)
        {
            if (_currentDataSource == null) return null;

            foreach (NodeData node in _currentDataSource)
            {
                if (node.Id == id)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// 设置是否绘制四条线
        /// </summary>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public void SetDrawLine(bool top, bool bottom, bool left, bool right)
        {
            if (_treeChart != null)
            {
                _treeChart.IsDrawTopLine = top;
                _treeChart.IsDrawBottomLine = bottom;
                _treeChart.IsDrawLeftLine = left;
                _treeChart.IsDrawRightLine = right;

                // Redraw at once so the new border settings show without waiting for other input.
                _treeChart.RefreshTree();
            }
        }

        /// <summary>
        /// 设置复选模式
        /// </summary>
        /// <param name="status">True 复选， False 单选</param>
        public void SetSelectMode(bool status)
        {
            if (_treeChart != null)
            {
                // Only the mode changes here; nothing is redrawn and the current selection is left
                // as it is.
                _treeChart.SelectMode = status ? ESelectMode.Multi : ESelectMode.Single;
            }
        }

        /// <summary>
        /// 展开树的节点
        /// </summary>
        /// <param name="id">ID</param>
        public void ExpandTreeNode(string id)
        {
            // The cache is updated directly because this programmatic expand is not counted on to
            // raise OnNodeExpanding; the cache entry changes only if the id was already registered
            // as a catalog.
            _treeChart.ExpandNode(id);
            RefreshNodeExpandStatusDic(id, true);
            _treeChart.RefreshTree();
        }

        #region 树结构
        /// <summary>
        /// 获取树中的勾选节点列表
        /// </summary>
        /// <returns>树节点列表数据</returns>
        public List<TreeNode> GetSelectedNodes()
        {
            return _treeChart.GetSelectedTreeNodes();
        }

        /// <summary>
        /// 拷贝节点数据
        /// </summary>
        /// <param name="listNodeData">树数据</param>
        private void CopyNodeDataTo(List<NodeData> listNodeData)
        {
            _currentDataSource = new List<NodeData>();
            foreach (NodeData node in listNodeData)
            {
                NodeData newNode = new NodeData();
                newNode.Id = node.Id;
                newNode.Info = node.Info;
                newNode.Info2 = node.Info2;
                newNode.IsButton = node.IsButton;
                newNode.HasLeaf = node.HasLeaf;
                newNode.IsCatalog = node.IsCatalog;
                newNode.IsExpanding = node.IsExpanding;
                newNode.Mark = node.Mark;
                newNode.Name = node.Name;
                newNode.ParentId = node.ParentId;
                newNode.SortIndex = node.SortIndex;
                _currentDataSource.Add(newNode);
            }
        }

        /// <summary>
        /// 绑定数据源
        /// </summary>
        /// <param name="dataSource">数据源</param>
        /// <param name="bUseNodeStatusCache">是否使用节点状态缓存</param>
        public void LoadData(List<NodeData> dataSource,bool bUseNodeStatusCache = false)
        {
            try
            {
                CopyNodeDataTo(dataSource);

                foreach (var nodeData in dataSource)
                {
                    if (nodeData.IsCatalog)
                    {
                        // A catalog seen for the first time is registered as collapsed. A known
                        // one takes its cached state when the cache is requested, which is how
                        // folders stay open across reloads.
                        if (!_dicNodeExpandStatus.ContainsKey(nodeData.Id))
                        {
                            _dicNodeExpandStatus.Add(nodeData.Id, false);
                        }
                        else if (bUseNodeStatusCache)
                        {
                            nodeData.IsExpanding = _dicNodeExpandStatus[nodeData.Id];
                        }
                    }
                }

                //设置数据源
                _treeChart.SetDataSource(dataSource);
                // SetDataSource alone does not redraw, so the tree is refreshed to show the new
                // nodes.
                _treeChart.RefreshTree();
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTreeMessage("数据源绑定异常：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        public void SetDrawRightLine(bool isDraw)
        {
            _treeChart.IsDrawRightLine = isDraw;
        }

        private void TreeChartOnKeyDownEvent(object sender, KeyEventArgs eventArgs)
        {
        }

        private void TreeChartOnNodeExpanding(object sender, EventArgs eventArgs)
        {
            if (_dicNodeExpandStatus == null) return;

            TreeNode treeNode = sender as TreeNode;
            if (treeNode == null) return;

            // The sender is the node being expanded. Anything that is not a TreeNode is ignored.
            RefreshNodeExpandStatusDic(treeNode.Id, true);
        }

        private void TreeChartOnNodeCollapseing(object sender, EventArgs eventArgs)
        {
            if (_dicNodeExpandStatus == null) return;

            TreeNode treeNode = sender as TreeNode;
            if (treeNode == null) return;

            RefreshNodeExpandStatusDic(treeNode.Id, false);
        }

        /// <summary>
        /// Only ids that LoadData has already registered are updated. Expanding a non-catalog node,
        /// or an id from data not yet loaded, therefore adds no entry.
        /// </summary>
        private void RefreshNodeExpandStatusDic(string nodeId, bool status)
        {
            if (_dicNodeExpandStatus == null) return;

            if (_dicNodeExpandStatus.ContainsKey(nodeId))
            {
                _dicNodeExpandStatus[nodeId] = status;
            }
        }

        private void TreeChartOnNodeClickEvent(object sender, EventArgs eventArgs)
        {
            if (OnContainerNodeClick != null)
            {
                OnContainerNodeClick(sender, eventArgs);
            }
        }

        /// <summary>
        /// Double clicks arrive with MouseEventArgs. They are passed on under the EventArgs-typed
        /// container delegate, so subscribers must cast to reach the mouse details.
        /// </summary>
        private void TreeChartOnNodeDoubleClickEvent(object sender, MouseEventArgs eventArgs)
        {
            if (OnContainerNodeDoubleClick != null)
            {
                OnContainerNodeDoubleClick(sender, eventArgs);
            }
        }
        #endregion

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_treeChart != null)
            {
                // Uses Left and Top, not zero, so the tree shares the container's coordinate space
                // rather than one relative to the container.
                _treeChart.ClientRectangle = new Rectangle(Left, Top, Width, Height);
            }
        }

        /// <summary>
        /// The base is disposed first and the local state afterwards. Any exception is logged
        /// rather than rethrown, so a failure part-way leaves later fields uncleared.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                if (_currentDataSource != null)
                {
                    _currentDataSource.Clear();
                    _currentDataSource.TrimExcess();
                    _currentDataSource = null;
                }

                _dicNodeExpandStatus = null;

                if (_treeChart != null)
                {
                    _treeChart.Dispose();
                    _treeChart = null;
                }
                ParentControl = null;
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        #region 树操作
        /// <summary>
        /// 设置TreeChart焦点
        /// </summary>
        /// <param name="status">是否获得焦点</param>
        public void SetTreeChartsFocus(bool status = true)
        {
            _treeChart.SetControlFocus(status);
        }

        /// <summary>
        /// 展开树到指定的树节点
        /// </summary>
        /// <param name="treeNodeId">树节点ID</param>
        public void ExpandToNode(string treeNodeId)
        {
            _treeChart.ExpandToNode(treeNodeId);
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="treeNodeIdList">树节点ID集合</param>
        public void DeleteNode(List<string> treeNodeIdList)
        {
            if (_currentDataSource == null) return;
            for (int i = 0; i < _currentDataSource.Count; i++)
            {
                string id = _currentDataSource[i].Id;
                if (treeNodeIdList == null || treeNodeIdList.Count == 0)
                {
                    break;
                }
                if (treeNodeIdList.Contains(id))
                {
                    _currentDataSource.RemoveAt(i);
                    treeNodeIdList.Remove(id);
                    // RemoveAt shifts later items down one place. Stepping back makes the next
                    // pass look at the item that moved into this slot.
                    i--;
                }
            }
            this.LoadData(_currentDataSource, true);
        }


        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="treeNodeId">树节点ID</param>
        public void DeleteNode(string treeNodeId)
        {
            if (_currentDataSource == null || _currentDataSource.Count == 0) return;

            for (int i = 0; i < _currentDataSource.Count; i++)
            {
                string id = _currentDataSource[i].Id;
                if (treeNodeId == id)
                {
                    _currentDataSource.RemoveAt(i);
                    break;
                }
            }

            this.LoadData(_currentDataSource, true);
        }

        /// <summary>
        /// 聚焦节点
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="bInvokeDoubleClickAction"></param>
        public void FoucusNode(string nodeId, bool bInvokeDoubleClickAction = false)
        {
            _treeChart.FoucusNode(nodeId, bInvokeDoubleClickAction);
        }
        /// <summary>
        /// 设置树的可见性
        /// </summary>
        /// <param name="value"></param>
        public void SetVisible(bool value)
        {
            // Only the tree's visibility changes. The container and its cached data are left as
            // they are.
            if (_treeChart != null) _treeChart.Visible = value;
        }
        #endregion
    }
}
