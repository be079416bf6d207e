/*
 * Hosts one ComTreeContainer inside a CtrlCommon surface and exposes its tree operations: loading
 * NodeData, reading the selection, expanding to a node, deleting nodes and getting the focused
 * node's rectangle. InitTree creates the container and registers it in ControlBases before the
 * designer layout runs. OnSizeChanged then keeps the container one pixel short of the control's
 * width and height. Every mouse event and every resize ends in InvalidateAll so the container is
 * redrawn. Node clicks inside the container are relayed through OnNodeClick. Disposal clears that
 * event and drops the container after the base disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.Tree;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

namespace CalveTor.UI.Controls
{
    public class ComTreeControl : CtrlCommon
    {
        /// <summary>
        /// Does all node handling and drawing; null after DoDispose, which the null checks in
        /// several members below guard against.
        /// </summary>
        ComTreeContainer _treeContainer;
        private System.ComponentModel.IContainer components = null;
        public ComTreeControl()
        {
            // InitTree runs first, so the Size of 330 x 378 set in InitializeComponent raises
            // OnSizeChanged while the container already exists. The container gets an initial
            // rectangle of 329 x 377.
            InitTree();
            IsInstanceCreated = true;
            InitializeComponent();
        }
        private void InitTree()
        {
            _treeContainer = new ComTreeContainer();
            // Borders on all four sides are drawn by default; the public SetDrawLine can change
            // this later.
            _treeContainer.SetDrawLine(true, true, true, true);
            _treeContainer.OnContainerNodeClick += _treeContainer_OnContainerNodeClick;
            ControlBases.Add(_treeContainer);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_treeContainer != null)
                _treeContainer.ClientRectangle = new Rectangle(0, 0, Width - 1, Height - 1);
            RefreshControl();
        }

        /// <summary>
        /// 获取选择的结点
        /// </summary>
        public TreeNode SelectedNode
        {
            get
            {
                // Returns null when the container is gone, its list is null or the list is empty;
                // otherwise the first selected node. GetSelectedNodes is called again for each
                // test.
                if (_treeContainer == null || _treeContainer.GetSelectedNodes() == null || _treeContainer.GetSelectedNodes().Count < 1)
                {
                    return null;
                }
                return _treeContainer.GetSelectedNodes()[0];
            }
        }
        #region 鼠标事件
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            RefreshControl();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            RefreshControl();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            RefreshControl();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            RefreshControl();
        }
        #endregion

        #region 外部事件
        /// <summary>
        /// 结点点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _treeContainer_OnContainerNodeClick(object sender, EventArgs e)
        {
            // Forwards the container's sender and arguments unchanged; with no subscriber the
            // click is dropped.
            if (OnNodeClick != null)
            {
                OnNodeClick(sender, e);
            }
        }
        public delegate void DOnNodeClick(object sender, EventArgs e);
        /// <summary>
        /// 结点点击事件
        /// </summary>
        public event DOnNodeClick OnNodeClick;
        #endregion
        /// <summary>
        /// 获取所有选择的结点
        /// </summary>
        /// <returns></returns>
        public List<TreeNode> GetSelectedNodes()
        {
            // Hands back the container's list as is, or null after disposal.
            return _treeContainer != null ? _treeContainer.GetSelectedNodes() : null;
        }
        protected override void DoDispose()
        {
            // Subscribers are cleared before the base disposal so no click can be relayed while
            // tearing down.
            OnNodeClick = null;
            base.DoDispose();
            _treeContainer = null;
        }
        /// <summary>
        /// 设置边框绘制
        /// </summary>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public void SetDrawLine(bool top, bool bottom, bool left, bool right)
        {
            if (_treeContainer != null)
            {
                _treeContainer.SetDrawLine(top, bottom, left, right);
            }
        }
        #region 类外部方法
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="dataSource"></param>
        public void LoadData(List<NodeData> dataSource, bool bUseNodeStatusCache = false)
        {
            if (_treeContainer != null)
            {
                // The container receives the list first; afterwards the caller's list is emptied
                // and trimmed, so callers must not rely on its contents after this call.
                _treeContainer.LoadData(dataSource, bUseNodeStatusCache);
                if (dataSource != null)
                {
                    dataSource.Clear();
                    dataSource.TrimExcess();
                    dataSource = null;
                }
            }
        }
        /// <summary>
        /// 获取节点的数据
        /// </summary>
        /// <param name="id"></param>
        public NodeData GetNodeData(string id)
        {
            // This method and the delegating methods after it do not check the container, so they
            // may only be called before DoDispose has run.
            return _treeContainer.GetNodeData(id);
        }
        /// <summary>
        /// 展开选定结点
        /// </summary>
        /// <param name="nodeId"></param>
        public void ExpandToNode(string nodeId)
        {
            if (_treeContainer != null)
            {
                _treeContainer.ExpandToNode(nodeId);
            }
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        public void DeleteNode(List<string> treeNodeIdList)
        {
            _treeContainer.DeleteNode(treeNodeIdList);
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        public void DeleteNode(string treeNodeId)
        {
            _treeContainer.DeleteNode(treeNodeId);
        }

        /// <summary>
        /// 获取焦点结点的区域
        /// </summary>
        public System.Drawing.Rectangle GetFocusedNodeRect()
        {
            return _treeContainer.GetFocusedNodeRect();
        }

        public void SetInvokeBlankClick(bool status)
        {
            _treeContainer.SetInvokeBlankClick(status);
        }
        #endregion

        #region 内部方法
        
        /// <summary>
        /// 刷新控件
        /// </summary>
        private void RefreshControl()
        {
            // Every refresh repaints the whole control through the base InvalidateAll, not just
            // the area that changed.
            this.InvalidateAll();
        }
        #endregion
        #region 代码生成
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed first, then the base, then DoDispose. DoDispose
            // also runs when disposing is false.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            DoDispose();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TreeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TreeControl";
            this.Size = new System.Drawing.Size(330, 378);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
