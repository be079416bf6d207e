/*
 * Hosts one of two tree containers on a CtrlCommon surface and relays their node events to its own
 * subscribers. The constructor taking a root id builds an editable BrowserCustomIndexContainer
 * loaded from that root (_treeType 0). The other constructor builds a BrowserIndexContainer from
 * the category type FunctionHelper returns for the browser type (_treeType 1). The mode-specific
 * methods check _treeType and the matching container, so a call meant for the other mode does
 * nothing or returns null. The container is refitted on every resize, and each mouse click, move,
 * leave and up repaints the whole control through InvalidateAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Base;
using CalveTor.Global;
using System.Drawing;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

namespace CalveTor.UI.Controls
{
    public class TreeControl : CtrlCommon
    {

        public TreeControl(int rootId, BrowserType browserType, bool isMovingTo)
        {
            // isMoveTo and _browserType must be set before InitTree, which passes them to the
            // container. Both constructors build the tree before InitializeComponent, because
            // setting Size there fires OnSizeChanged, which can only size a container that already
            // exists.
            isMoveTo = isMovingTo;
            _browserType = browserType;
            InitTree(rootId);
            IsInstanceCreated = true;
            _treeType = 0;
            InitializeComponent();
        }
        public TreeControl(BrowserType browserType)
        {
            _browserType = browserType;
            InitTree();
            IsInstanceCreated = true;
            _treeType = 1;
            InitializeComponent();
        }
        public Pen TreeRightLineColor
        {
            // Write-only. The pen goes to whichever container this instance created.
            set
            {
                if (_treeChart != null)
                {
                    _treeChart.TreeRightLineColor = value;
                }
                if (_indexTreeChart != null)
                {
                    _indexTreeChart.TreeRightLineColor = value;
                }
            }
        }
        public Pen TreeBottomLineColor
        {
            set
            {
                if (_treeChart != null)
                {
                    _treeChart.TreeBottomLineColor = value;
                }
                if (_indexTreeChart != null)
                {
                    _indexTreeChart.TreeBottomLineColor = value;
                }
            }
        }
        private void InitTree(int rootId)
        {
            _treeChart = new BrowserCustomIndexContainer(_browserType, this, rootId, true, false, false);
            // The tree is loaded during construction using the root id and isMoveTo. The more
            // button is turned off, and click, double-click and delete events are forwarded.
            _treeChart.LoadData(rootId, isMoveTo, true);
            _treeChart.SetDrawLine(true, true, true, true);
            _treeChart.BShowMoreButton = false;
            _treeChart.OnContainerNodeDoubleClick += new BrowserCustomIndexContainer.DOnContainerNodeDoubleClick(_treeChart_OnContainerNodeDoubleClick);
            _treeChart.OnContainerNodeClick += new BrowserCustomIndexContainer.DOnContainerNodeClick(_treeChart_OnContainerNodeClick);
            _treeChart.OnDeleteNodeEvent += new BrowserCustomIndexContainer.DOnDeleteNode(_treeChart_OnDeleteNodeEvent);
            ControlBases.Add(_treeChart);
        }
        private void InitTree()
        {
            string type = FunctionHelper.GetIndicatorCategoryType(_browserType);
            _indexTreeChart = new BrowserIndexContainer(_browserType, type, null);
            _indexTreeChart.SetDrawLine(true, true, true, true);
            // In indicator mode only node double-clicks are forwarded; no click or delete handler
            // is attached.
            _indexTreeChart.OnContainerNodeDoubleClick += new BrowserIndexContainer.DOnContainerNodeDoubleClick(_indexTreeChart_OnContainerNodeDoubleClick);
            ControlBases.Add(_indexTreeChart);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The container's rectangle is one pixel smaller than the control in each direction,
            // e.g. the designer size 330x378 gives (0, 0, 329, 377).
            if (_treeChart != null) _treeChart.ClientRectangle = new System.Drawing.Rectangle(0, 0, this.Width - 1, this.Height - 1);
            if (_indexTreeChart != null) _indexTreeChart.ClientRectangle = new System.Drawing.Rectangle(0, 0, this.Width - 1, this.Height - 1);
            RefreshControl();
        }
        private int _treeType = 0;// 0:可多编辑树，1：指标树
        private BrowserCustomIndexContainer _treeChart = null;
        private BrowserIndexContainer _indexTreeChart = null;
        private BrowserType _browserType;
        public TreeNode SelectedNode
        {
            get
            {
                // A null or empty selection gives null; otherwise the first selected node is
                // returned. In indicator mode _treeChart is null, so this also gives null.
                if (_treeChart == null || _treeChart.GetSelectedNodes() == null || _treeChart.GetSelectedNodes().Count < 1)
                {
                    return null;
                }
                else
                    return _treeChart.GetSelectedNodes()[0];
            }
        }
        bool isMoveTo;
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Each of these mouse overrides runs the base handling first and then repaints the
            // whole control.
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
        public event DOnNodeDoubleClick OnNodeDoubleClick;
        public event DOnNodeClick OnNodeClick;
        public event DOnNodeRightClick OnNodeRightClick;
        public event DOnDeleteNode OnDeleteNodeEvent;

        protected override void DoDispose()
        {
            // Subscriber lists are cleared before base teardown so no caller is reached from a
            // control that is being disposed.
            OnNodeDoubleClick = null;
            OnNodeClick = null;
            OnNodeRightClick = null;
            OnDeleteNodeEvent = null;
            base.DoDispose();
        }

        public List<TreeNode> GetSelectedNodes()
        {
            if (_treeChart != null && _treeType == 0)
            {
                return _treeChart.GetSelectedNodes();
            }
            else
            {
                // Callers in indicator mode get null, not an empty list, and must check for it.
                return null;
            }
        }

        private void RefreshControl()
        {
            InvalidateAll();
        }
        /// <summary>
        /// 删除节点事件
        /// </summary>
        /// <param name="nodeList"></param>
        private void _treeChart_OnDeleteNodeEvent(List<Module.Analysis.Tree.TreeNode> nodeList)
        {
            if (OnDeleteNodeEvent != null)
            {
                OnDeleteNodeEvent(nodeList);
            }
        }
        private void _treeChart_OnContainerNodeClick(object sender, EventArgs e)
        {
            if (OnNodeClick != null)
            {
                OnNodeClick(sender, e);
            }
        }
        private void _treeChart_OnContainerNodeDoubleClick(object sender, EventArgs e)
        {
            // Both containers feed the same OnNodeDoubleClick, so subscribers get double-clicks in
            // either mode, with the sender the container passed.
            if (OnNodeDoubleClick != null)
            {
                OnNodeDoubleClick(sender, e);
            }
        }
        private void _indexTreeChart_OnContainerNodeDoubleClick(object sender, EventArgs e)
        {
            if (OnNodeDoubleClick != null)
            {
                OnNodeDoubleClick(sender, e);
            }
        }
        public void AddLeafNodes(List<Module.Analysis.Tree.NodeData> nodeData)
        {
            if (_indexTreeChart != null && _treeType == 1)
            {
                // Leaf nodes can be added only to the indicator tree; in editable mode the call is
                // ignored.
                _indexTreeChart.AddLeafNodes(nodeData);
            }
        }
        public void SelectNode(string nodeId)
        {
            if (_indexTreeChart != null && _treeType == 1)
            {
                _indexTreeChart.SelectNode(nodeId);
            }
        }
        public void LoadData()
        {
            if (_treeChart != null && _treeType == 0)
            {
                _treeChart.LoadData(true);
            }
        }
        public void ExpandToNode(string nodeId)
        {
            if (_treeChart != null && _treeType == 0)
            {
                _treeChart.ExpandToNode(nodeId);
            }
        }
        public void CancelFocusNode()
        {
            if (_treeChart != null && _treeType == 0)
            {
                _treeChart.CancelFocusNode();
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TreeControl";
            this.Size = new System.Drawing.Size(330, 378);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Handler signatures for the events above. The delete event carries the node list the
        /// editable container reports for deletion.
        /// </summary>
        public delegate void DOnDeleteNode(List<TreeNode> nodeList);
        public delegate void DOnNodeDoubleClick(object sender, EventArgs e);
        public delegate void DOnNodeClick(object sender, EventArgs e);
        public delegate void DOnNodeRightClick(object sender, MouseEventArgs e);
    }
}
