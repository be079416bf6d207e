/*
 * Shows a hierarchical list of nodes as an owner-drawn tree inside a ChartBase host, with its own
 * scroll bars, check boxes, per-node extra buttons and drag-and-drop. Flat NodeData lists are
 * turned into nested TreeNode objects by finding each item's parent by id. Parent ids listed in
 * RootNodeParentId are first rewritten to "0", which marks a root. Layout, hit-testing and scroll
 * limits go through a PositionManager, and painting through an IRenderer. Both receive this
 * instance, and the CallBack methods give them style, work area and scroll state, and take back
 * scroll extents. The mouse and key overrides turn each hit into selection, expansion, checking,
 * moves or extra-button actions, and raise the public events; while IsHasMengCeng is true most
 * input is ignored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.Global;
using IndicatorType = CalveTor.Global.CollectIndicator.IndicatorType;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using VScrollBar = CalveTor.UI.CommonChart.VScrollBar;
using HScrollBar = CalveTor.UI.CommonChart.HScrollBar;

namespace CalveTor.UI.Module.Analysis.Tree
{
    /// <summary>
    /// The control keeps one root TreeNodeCollection and a shared scroll offset (OffSetX, OffSetY).
    /// DrawTree passes these offsets to the position manager before each paint, so the node
    /// rectangles it returns already reflect scrolling.
    /// </summary>
    public class CalveTorTreeChart : ChartBase, ITreeInfo
    {
        /// <summary>
        /// 节点数据委托相关函数
        /// </summary>
        public delegate void DOnSelectNodeChanged(object sender, EventArgs eventArgs);

        /// <summary>
        /// 扩展节点委托相关函数
        /// </summary>
        public delegate void DOnNodeExpanding(object sender, EventArgs eventArgs);

        /// <summary>
        /// 折叠节点委托相关函数
        /// </summary>
        public delegate void DOnNodeCollapseing(object sender, EventArgs eventArgs);

        /// <summary>
        /// 鼠标右键点击委托相关函数
        /// </summary>
        public delegate void DOnNodeRightClick(object sender, MouseEventArgs eventArgs);

        /// <summary>
        /// 键盘释放委托相关函数
        /// </summary>
        public delegate void DOnKeyDownEvent(object sender, KeyEventArgs eventArgs);

        /// <summary>
        /// 节点双击事件相关函数
        /// </summary>
        public delegate void DOnNodeDoubleClickEvent(object sender, MouseEventArgs eventArgs);

        /// <summary>
        /// 节点单击事件相关函数
        /// </summary>
        public delegate void DOnNodeClickEvent(object sender, EventArgs eventArgs);

        /// <summary>
        /// 扩展按钮单击事件相关函数
        /// </summary>
        public delegate void DOnExtraButtonClickEvent(object sender, EventArgs eventArgs);

        /// <summary>
        /// 树节点移动事件
        /// </summary>
        /// <param name="sourceNode"></param>
        /// <param name="targetNode"></param>
        /// <param name="operType">1//表示拖拽节点放到了节点的下面 2//表示拖拽节点放到了节点的里面</param>
        public delegate bool DOnNodeMoveEvent(TreeNode sourceNode, TreeNode targetNode, int operType);

        /// <summary>
        /// Receives the result of MultiMoveTo: the dragged catalogs with nested duplicates removed,
        /// the dragged leaves not inside any kept catalog, and the id of the drop target.
        /// </summary>
        public delegate bool DOnNodeListMoveEvent(List<TreeNode> catalogList, List<TreeNode> leafNodeList, string targetNodeId);

        /// <summary>
        /// Created once in the constructor from the renderer, this control and the root collection;
        /// every node lookup by point, node rectangle, span and scroll check in this class goes
        /// through it.
        /// </summary>
        private PositionManager _positionManager = null;
        /// <summary>
        /// The renderer draws each visible row in DrawTree and tells the mouse handlers which part
        /// of a row (node, text, expand button, check box, extra button) a given x coordinate falls
        /// on.
        /// </summary>
        private IRenderer _iRenderer = null;

        /// <summary>
        /// Always a copy of ClientRectangle, refreshed in DrawBackground and OnSizeChanged; scroll
        /// bar placement, the padding strips and the row width are derived from it.
        /// </summary>
        private Rectangle _workRectangle;
        private int _workAreaTop = 0;  //可显示节点区域实际上边界（包括一部分不在TreeChart内的节点区域）
        /// <summary>
        /// Lower bound of the band whose nodes are fetched for painting; together with _workAreaTop
        /// it is passed to GetNodesBetween in DrawTree.
        /// </summary>
        private int _workAreaBottom = 0;
        /// <summary>
        /// Holds the nodes returned by the last GetNodesBetween call, that is, the rows painted in
        /// the most recent DrawTree.
        /// </summary>
        private TreeNode[] nodes = null;

        //手动绘制滚动条
        private VScrollBar _vScrollBar = null;
        private HScrollBar _hScrollBar = null;
        /// <summary>
        /// When true, a left click on empty space raises OnNodeClickEvent with a null sender, so
        /// the host can react to blank-area clicks.
        /// </summary>
        public bool bInvokeBlankClick = false;

        /// <summary>
        /// Scroll offsets in pixels. OffSetY is kept in step with the vertical bar by
        /// DrawScrollBar, the wheel and the PositionChanged handlers; the mouse handlers add
        /// OffSetX to the mouse x before asking the renderer for the clicked part.
        /// </summary>
        public int OffSetX;
        public int OffSetY;
        /// <summary>
        /// Total scrollable extents reported by CallBackRefreshScrollMax; OffSetMaxY already
        /// includes the top and bottom padding, and DrawScrollBar compares it with the client
        /// height to decide if the vertical bar is needed.
        /// </summary>
        public int OffSetMaxX;
        public int OffSetMaxY;
        /// <summary>
        /// Compared with OffSetMaxY in CallBackGetScrollWidth to decide if the scroll bar width is
        /// reported.
        /// </summary>
        public int PageRows;
        /// <summary>
        /// Node under the last press, set by the press handler. On left release it is compared with
        /// the node under the mouse to tell a plain click inside a multi-selection from a drag.
        /// </summary>
        private TreeNode _mouseDownNode;
        /// <summary>
        /// Node under the last left press; the add, edit and delete actions fire with this node
        /// even if the button is released elsewhere.
        /// </summary>
        private TreeNode _currentClickedNode;
        /// <summary>
        /// Set on mouse leave and cleared on enter and move; while set,
        /// CreateCurrentTreeNodePositionInfo reports no hovered node, so hover-only decorations
        /// such as the extra button disappear.
        /// </summary>
        private bool _mouseHasLeave;
        private TreeExtraButton _treeExtraButton;
        private Rectangle _treeRect;
        private TreeStyleInfo _treeStyleInfo;
        private TreeNodeCollection _rootNodes;
        private TreeNode _focusedNode;
        private SelectedNodeCollection _selectNodeCollection;
        /// <summary>
        /// Anchor of range selection. Plain and Ctrl clicks move it to the clicked node, while a
        /// Shift click keeps it, so successive Shift clicks all extend from the same anchor.
        /// </summary>
        private TreeNode _shiftStartNode;
        private bool _focused;
        /// <summary>
        /// Press and drag state. _bMouseDown is set when a left press lands on a node or its text,
        /// and _bMoving once the mouse moves far enough with that button held.
        /// _extraButtonMouseDown is set when the press lands on an extra button. ClearMouseStatus
        /// resets all three.
        /// </summary>
        private bool _bMouseDown;
        private bool _extraButtonMouseDown;
        private bool _bMoving;
        /// <summary>
        /// Last processed mouse position, used for hover and drop hit-tests and for drawing the
        /// drag rectangle; it is only updated after the move threshold in OnMouseMove is passed.
        /// </summary>
        private Point _currrentMousePosition;
        /// <summary>
        /// Point of the last left press; OnMouseMove measures the drag threshold from here.
        /// </summary>
        private Point _currrentMouseLeftClickPosition;
        /// <summary>
        /// Hit information for the node under the mouse while a drag is active, recomputed on each
        /// paint. OnMouseUp uses its node and PositionType as the drop target, and the renderer can
        /// read it through CallBackGetTreeNodePositionInfo.
        /// </summary>
        private TreeNodePositionInfo _dragingTreeNodeInfo;
        private TreeNode _currentMouseOnTreeNode;
        /// <summary>
        /// Group of trees sharing one visual focus: when any member is pressed or focuses a node,
        /// SetTreeChartFamilyFocus turns the others' focus off.
        /// </summary>
        private List<CalveTorTreeChart> _treeChartFamily;
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Index of the extra button pressed (0 add, 1 edit, 2 delete in InvokeExtraButtonAction),
        /// or -1 when the press did not start an extra-button action.
        /// </summary>
        private int _actionIndex = -1;


        #region 事件

        public event DOnSelectNodeChanged OnSelectNodeChanged;                          //选中节点事件
        public event DOnNodeExpanding OnNodeExpanding;                                  //节点展开事件
        public event DOnNodeCollapseing OnNodeCollapseing;                              //节点收起事件
        public event DOnNodeRightClick OnNodeRightClick;                                //节点右键点击事件
        public event DOnNodeRightClick OnBlankRightClick;                               //空白区域右键点击事件相应
        public event DOnKeyDownEvent OnKeyDownEvent;                                    //键盘释放事件
        public event DOnNodeDoubleClickEvent OnNodeDoubleClickEvent;                    //节点双击事件
        public event DOnNodeClickEvent OnNodeClickEvent;                                //节点单击事件
        public event DOnExtraButtonClickEvent OnExtraButtonClickEvent;                  //扩展按钮单击事件
        /// <summary>
        /// Works as a veto: OnMouseUp only rearranges the nodes with NodeMove when a handler is
        /// attached and returns true; otherwise only a repaint follows.
        /// </summary>
        public event DOnNodeMoveEvent OnNodeMoveEvent;                                  //节点拖动事件
        public event DOnNodeListMoveEvent OnNodeListMoveEvent;                        //节点多选拖动事件
        /// <summary>
        /// Raised after a check-box toggle with every node whose check state was changed by
        /// NodeCheck or NodeUnCheck, and the new state.
        /// </summary>
        public event DoOnNodeCheckedChangedEvent OnNodeCheckedChangedEvent;             //复选框值发生变化事件
        public delegate void DoOnNodeCheckedChangedEvent(List<TreeNode> nodeList, bool isChecked);

        public delegate void DAddAction(TreeNode treeNode);
        /// <summary>
        /// The add, edit and delete events are raised by InvokeExtraButtonAction on mouse release,
        /// for the node that was under the press.
        /// </summary>
        public event DAddAction OnAddActionEvent;
        public delegate void DEditAction(TreeNode treeNode);
        public event DEditAction OnEditActionEvent;
        public delegate void DDeleteAction(TreeNode treeNode);
        public event DDeleteAction OnDeleteActionEvent;

        //多目录拖动节点
        public delegate void DMultiNodeMove(List<TreeNode> catalogList, List<TreeNode> leafNodeList, string targetNodeId);
        public event DMultiNodeMove OnMultiNodeMove;

        public delegate void GuideMouseDownHandler(System.Drawing.Point location);
        /// <summary>
        /// Raised from OnMouseDown with the press location only while IsHasMengCeng is true; normal
        /// press handling is skipped in that case.
        /// </summary>
        public event GuideMouseDownHandler GuideMouseDown;

        #endregion

        /// <summary>
        /// Order matters here: the root collection and the renderer must exist before the
        /// PositionManager, which takes both. The scroll bars are added to this chart's Charts
        /// collection and wired to the offset handlers before any paint.
        /// </summary>
        public CalveTorTreeChart()
        {
            _rootNodes = new TreeNodeCollection(null, this);

            _treeStyleInfo = new TreeStyleInfo();
            _iRenderer = new StandardRenderer(_treeStyleInfo);
            _positionManager = new PositionManager(_iRenderer, this, _rootNodes);

            InitScrollBar();
            InitToolTip();
        }

        /// <summary>
        /// Paint order is chosen so that later steps cover earlier ones. Hover and drag state are
        /// refreshed first, so the renderer sees the current node. Then come the background, the
        /// rows, the scroll bar, and the padding strips that hide rows scrolled into the margins.
        /// The border lines and the drag rectangle are drawn last so they sit on top. Any exception
        /// is logged and the paint ends quietly.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            try
            {
                base.DrawBackground(graphics);

                // Must run before DrawTree, because the renderer and CallBackGetExtraButton read
                // _currentMouseOnTreeNode and _dragingTreeNodeInfo during row drawing.
                CreateCurrentTreeNodePositionInfo();

                RefreshWorkRectangle(this.ClientRectangle);

                graphics.FillRectangle(_treeStyleInfo.BackgroudBrush, this.ClientRectangle);
                DrawTree(graphics);
                DrawScrollBar();
                DrawWorkPaddingArea(graphics); //去除滚动条的宽高，保证画出来倒滚动条的左边和上边
                
                // _treeRect is the work area minus the style padding, and the mouse handlers
                // ignore presses outside it. Example: a work area at (0,0) sized 200x300, with
                // left and right padding 5 and top and bottom padding 2, gives (5,2,190,296).
                // Before the first paint it is empty, and its zero width makes the handlers skip
                // the bounds test.
                _treeRect = new Rectangle(_workRectangle.X + _treeStyleInfo.PaddingLeft,
                    _workRectangle.Y + _treeStyleInfo.PaddingTop,
                    _workRectangle.Width - _treeStyleInfo.PaddingLeft - _treeStyleInfo.PaddingRight,
                    _workRectangle.Height - _treeStyleInfo.PaddingTop - _treeStyleInfo.PaddingBottom);

                //draw line
                if (_isDrawTopLine) graphics.DrawLine(_treeStyleInfo.TopLineColor, Left, Top, Right-1, Top);
                if (_isDrawBottomLine) graphics.DrawLine(_treeStyleInfo.BottomLineColor, Left, Bottom , Right-1, Bottom);
                if (_isDrawLeftLine) graphics.DrawLine(_treeStyleInfo.LeftLineColor, Left, Top, Left, Bottom);
                if (_isDrawRightLine) graphics.DrawLine(_treeStyleInfo.RightLineColor, Right, Top, Right, Bottom);

                DrawMoveGraph(graphics);
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTreeMessage("绘制树：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        public override void DrawForeground(Graphics graphics)
        {
            Console.WriteLine("fore");
            base.DrawForeground(graphics);
        }

        /// <summary>
        /// 绘制拖动图形
        /// </summary>
        /// <param name="g"></param>
        private void DrawMoveGraph(Graphics g)
        {
            // Drawn only while a left press on a node has turned into a drag; the 15x10 outline
            // follows the last processed mouse position as a drag marker.
            if (_bMouseDown && _bMoving)
            {
                Rectangle rt = new Rectangle(_currrentMousePosition, new Size(15, 10));             
                g.DrawRectangle(PenManager.Pen_153_153_153, rt);
            }
        }

        /// <summary>
        /// Decides which branch UpdateSingleNodes takes: set only initially and cleared after the
        /// first call, so only the first update merges and later ones rebuild.
        /// </summary>
        private bool isFirst1=true;
        /// <summary>
        /// Replaces the subtree of the node with the given id, looked up in the list returned by
        /// _rootNodes.GetNodes(). Descendant ids are first removed from the id index. On the first
        /// call the new data is merged with AddDataSource, which skips nodes already present under
        /// the same parent. On later calls the node is removed from that list and from the index,
        /// and the data is rebuilt with AddNodeAll, which empties nodeDataList. Any exception is
        /// swallowed.
        /// </summary>
        public void UpdateSingleNodes(string id, List<NodeData> nodeDataList,bool isFirst)
        {
            try
            {
                if (_rootNodes == null) return;
                TreeNode parentNode = _rootNodes.GetNodes().Find(t => t.Id == id);
                if (parentNode == null) return;
                DeleteNode(parentNode);
                if (isFirst1)
                {
                    AddDataSource(nodeDataList);
                    isFirst1 = false;
                }
                else
                {
                    _rootNodes.GetNodes().Remove(parentNode);
                    _dicTreeNode.Remove(parentNode.Id);
                    AddNodeAll(nodeDataList);
                }
                RefreshTree();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Turns the last mouse position into hover and drop information for the next paint. The
        /// hovered node is cleared when the pointer has left the control or no node is under it.
        /// Drop information is kept only during an active drag, so a stale target can never be used
        /// after the button is released.
        /// </summary>
        private void CreateCurrentTreeNodePositionInfo()
        {
            try
            {
                TreeNodePositionInfo nodePositionInfo =
                    _positionManager.GetNodePositionInfo(_currrentMousePosition);
                if (nodePositionInfo != null && nodePositionInfo.MyTreeNode != null&&!_mouseHasLeave)
                {
                    _currentMouseOnTreeNode = nodePositionInfo.MyTreeNode;
                }
                else
                {
                    _currentMouseOnTreeNode = null;
                }
                if (_bMouseDown && _bMoving)
                {
                   _dragingTreeNodeInfo = nodePositionInfo;
                }
                else
                {
                    _dragingTreeNodeInfo = null;
                }
            }
            catch(System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：树控件 "+ex.Message+ex.StackTrace);
            }
        }

        /// <summary>
        /// 绘制树
        /// </summary>
        /// <param name="graphics"></param>
        private void DrawTree(Graphics graphics)
        {
            // Offsets are handed over before the empty-tree checks, so the position manager always
            // uses the current scroll position, even with no nodes.
            _positionManager.SetScollValue(OffSetX, OffSetY);
            if (_rootNodes == null) return;
            if (_rootNodes.Count == 0) return;
            try
            {
                // A row is drawn only if its bottom lies lower than every row drawn so far, so a
                // row fully covered by an earlier one is skipped. Example: with the band starting
                // at 0, rows with bottoms 20, 40 and 40 draw the first two and skip the third.
                int lastBottom = _workRectangle.Y;
                _workAreaTop = _workRectangle.Y;
                // Always zero, so the fetched band reaches the full bottom of the work area.
                int nHScrollBarHeight = 0;
                _workAreaBottom = _workRectangle.Y + _workRectangle.Height - nHScrollBarHeight;
                nodes = _positionManager.GetNodesBetween(_workAreaTop, _workAreaBottom);
                if (nodes == null)
                {
                    // The null-result log is written only for the tree whose Name equals this
                    // specific string.
                    if (_name == "指标树")
                        LogUtility.LogTreeMessage("Error||nodes Null");
                    return;
                }

                foreach (TreeNode node in nodes)
                {
                    Rectangle nodeRect = _positionManager.GetNodeRect(node);
                    if (nodeRect.Bottom > lastBottom)
                    {
                        // The full-row rectangle spans the work width minus the scroll bar width
                        // when the bar is visible, so row highlights stop at the bar; the node's
                        // own rectangle is passed alongside for its content.
                        int w = _workRectangle.Width;
                        if (_vScrollBar.Visible)
                        {
                            w -= _scrollBarWidth;
                        }

                        Rectangle tempRect = new Rectangle(_workRectangle.X, nodeRect.Y, w, nodeRect.Height);
                        this._iRenderer.DrawTreeNode(graphics, this, node, nodeRect, tempRect);                       
                    }
                    lastBottom = Math.Max(lastBottom, nodeRect.Bottom);
                }
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message+ex.StackTrace);
            }
        }

        /// <summary>
        /// Recomputes the work area and the node map on resize so the next paint and any hit-test
        /// use the new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            RefreshWorkRectangle(ClientRectangle);
            RefreshNodes();
        }

        /// <summary>
        /// Vertical scrolling moves 100 units per step. The horizontal bar starts hidden, and while
        /// it stays hidden CallBackGetHScrollHeight reports 0.
        /// </summary>
        private void InitScrollBar()
        {
            if (_vScrollBar == null)
            {
                _vScrollBar = new VScrollBar();
                this.Charts.Add(_vScrollBar);
                _vScrollBar.Step = 100;
                _vScrollBar.PositionChanged += new VScrollBar.PositionChangedHandle(VScrollBarPositionChanged);
            }
            if (_hScrollBar == null)
            {
                _hScrollBar = new HScrollBar();
                this.Charts.Add(_hScrollBar);
                _hScrollBar.PositionChanged += new HScrollBar.PositionChangedHandle(HScrollBarPositionChanged);
                _hScrollBar.Visible = false;
            }
        }

        /// <summary>
        /// Copies the client rectangle one-to-one; no margin or scroll bar space is taken off here.
        /// </summary>
        private void RefreshWorkRectangle(Rectangle clientRect)
        {
            int w = clientRect.Width;
            int h = clientRect.Height;
            int x = clientRect.X;
            int y = clientRect.Y;
            _workRectangle = new Rectangle(x, y, w, h);
        }

        //绘制工作区域内的Padding区域
        private void DrawWorkPaddingArea(Graphics g)
        {
            // Overpaints the top and bottom padding strips across the width left of the scroll
            // bar, and a full-height left strip, hiding parts of rows that scrolled into the
            // margins.
            int workW = _workRectangle.Width - (_vScrollBar.Visible ? _scrollBarWidth : 0);

            g.FillRectangle(_treeStyleInfo.BackgroudBrush, _workRectangle.X, _workRectangle.Y, workW, _treeStyleInfo.WorkRectPaddingTop);
            g.FillRectangle(_treeStyleInfo.BackgroudBrush, _workRectangle.X, _workRectangle.Y + _workRectangle.Height - _treeStyleInfo.WorkRectPaddingBottom, workW, _treeStyleInfo.WorkRectPaddingBottom);
            g.FillRectangle(_treeStyleInfo.BackgroudBrush, _workRectangle.X, _workRectangle.Y, _treeStyleInfo.WorkRectPaddingLeft, _workRectangle.Height);
        }

        /// <summary>
        /// The vertical bar is needed only when the content height OffSetMaxY exceeds the client
        /// height. isMax is read before SetScrollData changes MaxPos, so a bar already at the
        /// bottom stays there after content grows: OffSetY jumps to the new MaxPos. Otherwise the
        /// bar follows OffSetY. When the content fits, the bar is hidden with zero width and
        /// scrolling returns to the top.
        /// </summary>
        private void DrawScrollBar()
        {
            if (_vScrollBar != null)
            {
                if (ClientRectangle.Height < OffSetMaxY)
                {
                    bool isMax = _vScrollBar.Position >= _vScrollBar.MaxPos && _vScrollBar.Position > 0;
                    _vScrollBar.SetScrollData(_workRectangle.Height, OffSetMaxY);
                    int x = _workRectangle.Left + _workRectangle.Width - _scrollBarWidth;
                    int y = _workRectangle.Top;
                    int width = _scrollBarWidth;
                    int height = _workRectangle.Height - 1;
                    _vScrollBar.Visible = true;

                    System.Drawing.Rectangle clientRect = new Rectangle(x, y, width, height);                 
                    _vScrollBar.ClientRectangle = clientRect;
                    
                    //解决滚动条滚到最下面，加载新数据后还停留在最下面的问题
                    if (isMax)
                    {
                        if (_vScrollBar.Height > 0)
                            _vScrollBar.SetPostion(_vScrollBar.MaxPos);
                        OffSetY = _vScrollBar.MaxPos;
                    }
                    else
                    {
                        if (_vScrollBar.Position != OffSetY)
                        {
                            _vScrollBar.SetPostion(OffSetY);
                        }
                    }
                }
                else
                {
                    _vScrollBar.Width = 0;
                    _vScrollBar.Visible = false;
                    OffSetY = 0;
                    _vScrollBar.SetPostion(0);
                }
            }
        }

        //滚动条位置发生变化后相应函数
        private void VScrollBarPositionChanged(int pos)
        {
            // Called by the bar when the user moves it; stores the new offset and repaints, and
            // the next DrawTree passes it to the position manager.
            OffSetY = pos;
            this.InvalidateRegion(this);
        }

        //滚动条位置发生变化后相应函数
        private void HScrollBarPositionChanged(int pos, bool isArrowAction)
        {
            // Mirrors the vertical handler for OffSetX; isArrowAction is not read.
            OffSetX = pos;
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// Pushes an offset computed elsewhere (wheel or position manager) into the bar and
        /// repaints.
        /// </summary>
        private void SetVScrollBarPosition(int y)
        {
            if (_vScrollBar != null)
            {
                _vScrollBar.SetPostion(y);
                this.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 更新节点数据源
        /// </summary>
        /// <param name="nodeSource"></param>
        private List<NodeData> _listNode;
        /// <summary>
        /// Rebuilds the whole tree from a flat list. The caller's objects are changed: their root
        /// parent ids are rewritten to "0". AddNodeAll then removes every item from the caller's
        /// list, so the list comes back empty. Afterwards the roots and all their descendants are
        /// sorted by SortIndex, unless sorting is turned off.
        /// </summary>
        public void SetDataSource(List<NodeData> nodeSource)
        {
            _listNode = DeepCopySet(nodeSource);
            ChangeNodesRootParentId(nodeSource);
            ClearData();
            AddNodeAll(nodeSource);
            SortNodes(_rootNodes);
        }

        /// <summary>
        /// Returns a new list holding the same NodeData objects, taken before SetDataSource empties
        /// nodeSource; those objects may have ParentId already rewritten to "0".
        /// </summary>
        public List<NodeData> SetDataSourceCombina(List<NodeData> nodeSource)
        {
            List<NodeData> listNode = new List<NodeData>(nodeSource);
            SetDataSource(nodeSource);
            return listNode;
        }

        /// <summary>
        /// Builds only catalog entries (IsCatalog true) and then empties and trims the caller's
        /// list. Leaves are left for a later AddDataSource or UpDateRootChildNode.
        /// </summary>
        public void SetCatalogDataSource(List<NodeData> nodeSource)
        {
            _listNode = DeepCopySet(nodeSource);
            ChangeNodesRootParentId(nodeSource);
            ClearData();
            AddCatalogData(nodeSource);
            SortNodes(_rootNodes);

            nodeSource.Clear();
            nodeSource.TrimExcess();
        }

        /// <summary>
        /// Merges nodes into an existing tree; nothing is added when the tree is empty. Each item
        /// is skipped when a node with its id already sits under the same parent, when it is a root
        /// ("0"), or when its parent is not in the tree. A parent listed later in the same list is
        /// not yet in the tree, so its children earlier in the list are skipped. Parents found are
        /// cached in dicCResultNode, and each one's children are re-sorted at the end.
        /// </summary>
        public void AddDataSource(List<NodeData> nodeSource)
        {
            DeepCopyAdd(nodeSource, _listNode);
            Dictionary<string, TreeNode> dicCResultNode = new Dictionary<string, TreeNode>();

            foreach (NodeData node in nodeSource)
            {
                if (_rootNodes == null || _rootNodes.Count == 0)
                {
                    break;
                }

                TreeNode node1 = _rootNodes.FindNodeById(node.Id);

                if (node1 != null && node1.GetParentNodeId() == node.ParentId)
                {
                    continue;
                }

                string parentId = node.ParentId;

                if (parentId == "0")
                {
                    continue;
                }

                if (!dicCResultNode.ContainsKey(parentId))
                {
                    TreeNode node2 = _rootNodes.FindNodeById(parentId);

                    if (node2 == null)
                    {
                        continue;
                    }

                    dicCResultNode.Add(parentId, node2);
                }
                // Marks the parent as having received data once, so code that reads
                // IsGetDataBrefore can tell loaded catalogs from ones not yet filled.
                if(!dicCResultNode[parentId].IsGetDataBrefore)
                    dicCResultNode[parentId].IsGetDataBrefore = true;
                AddChildNode(dicCResultNode[parentId], node);
            }
            foreach (KeyValuePair<string, TreeNode> kvp in dicCResultNode)
            {
                SortNodes(kvp.Value.ChildNodes);
            }
        }

        /// <summary>
        /// Replaces all children of one node with the matching entries of nodeSource, including
        /// deeper levels through the recursive AddChildNode; matched entries are removed from
        /// nodeSource. The layout is not refreshed while IsHasMengCeng is true.
        /// </summary>
        public void UpDateRootChildNode(string treeNodeId, List<NodeData> nodeSource)
        {
            if (nodeSource == null || nodeSource.Count == 0) return;
            TreeNode resultNode = _rootNodes.FindNodeById(treeNodeId);

            if (resultNode == null) return;

            if (resultNode.HasChildNodes()) resultNode.ChildNodes.Clear();

            AddChildNode(resultNode, nodeSource);
            SortNodes(resultNode.ChildNodes);

            if (IsHasMengCeng) return;
            RefreshNodes();
        }

        #region 滚动条相关
        /// <summary>
        /// 设置滚动条的位置为0
        /// </summary>
        public void UpdateVscrollBarPostion()
        {
            // Acts only while the bar has a non-zero width, which DrawScrollBar sets to 0 when it
            // hides the bar.
            if (_vScrollBar != null && _vScrollBar.Width != 0)
            {
                if (_vScrollBar.Position != 0)
                {
                    _vScrollBar.Position = 0;
                }
            }
        }

        /// <summary>
        /// 滚动条回到最低端的时候
        /// </summary>
        public bool GetVscrollIsMaxposition()
        {
            // Returns true exactly when the bar has a non-zero width and its position is greater
            // than zero.
            if (_vScrollBar != null && _vScrollBar.Width != 0)
            {
                if (_vScrollBar.Position != 0)
                {
                    return _vScrollBar.Position > 0;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 刷新树
        /// </summary>
        public void RefreshTree()
        {
            // Rebuilds the position map from the current node structure; callers use it after
            // changing expansion or data, before the next paint.
            RefreshNodes();
        }

        /// <summary>
        /// Makes new NodeData objects, copying eight properties one by one; properties not listed,
        /// such as IsCatalog or IsExpanding, keep their defaults in the copies.
        /// </summary>
        private List<NodeData> DeepCopySet(List<NodeData> source)
        {
            if (source == null) return null;
            List<NodeData> result = new List<NodeData>();
            foreach (NodeData node in source)
            {
                NodeData copy = new NodeData();
                copy.Id = node.Id;
                copy.Mark = node.Mark;
                copy.Name = node.Name;
                copy.ParentId = node.ParentId;
                copy.SortIndex = node.SortIndex;
                copy.Info = node.Info;
                copy.InnerCode = node.InnerCode;
                copy.Category = node.Category;
                result.Add(copy);
            }
            return result;
        }
        /// <summary>
        /// Appends copies of source items to target and does nothing when either list is null,
        /// which is the case for _listNode before any data source was set.
        /// </summary>
        private void DeepCopyAdd(List<NodeData> source, List<NodeData> target)
        {
            if (source == null || target == null)
                return;
            
            foreach (NodeData node in source)
            {
                NodeData copy = new NodeData();
                copy.Id = node.Id;
                copy.Mark = node.Mark;
                copy.Name = node.Name;
                copy.ParentId = node.ParentId;
                copy.SortIndex = node.SortIndex;
                copy.Info = node.Info;
                copy.Category = node.Category;
                target.Add(copy);
            }
        }
        /// <summary>
        /// Attaches every entry whose ParentId equals resultNode.Id, removing each from nodeSource,
        /// then recurses into each new child to pick up its own children. Example: for node A and
        /// [B(parent A), C(parent B), D(parent X)], B is added, C is added under B, and only D is
        /// left in the list.
        /// </summary>
        private void AddChildNode(TreeNode resultNode, List<NodeData> nodeSource)
        {
            if (nodeSource == null || nodeSource.Count == 0 || resultNode == null) return;

            List<NodeData> childNodes = nodeSource.FindAll(t => t.ParentId == resultNode.Id);

            if (childNodes != null && childNodes.Count > 0)
            {
                childNodes.ForEach(t =>
                {
                    nodeSource.Remove(t);
                    AddChildNode(resultNode, t);
                });

                // The new child is looked up again by id from the roots; FindNodeById returns a
                // single match, so with repeated ids the grandchildren may land under the node it
                // finds.
                childNodes.ForEach(t => AddChildNode(_rootNodes.FindNodeById(t.Id), nodeSource));
            }
        }   

        /// <summary>
        /// 获取某父节点下的子节点集合
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public List<TreeNode> GetChildNodes(string parentId)
        {
            // Returns null for an empty id, an unknown id or a node without children; otherwise
            // all descendants in pre-order. Example: A with children B (child C) and D gives [B,
            // C, D].
            if (string.IsNullOrEmpty(parentId)) return null;

            TreeNode resultNode = _rootNodes.FindNodeById(parentId);

            if (resultNode == null) return null;
            if (!resultNode.HasChildNodes()) return null;

            return GetChildNodes(resultNode);
        }

        private List<TreeNode> GetChildNodes(TreeNode resultNode)
        {
            List<TreeNode> result = new List<TreeNode>();

            foreach (TreeNode node in resultNode.ChildNodes)
            {
                result.Add(node);
                if (node.HasChildNodes())
                    result.AddRange(GetChildNodes(node));
            }
            return result;
        }

        private bool IsSameNode(TreeNode node1, NodeData node2, List<NodeData> nodeSource)
        {

            bool bNodeSame = true;
            NodeData parentNode2 = nodeSource.Find(t => t.Id == node2.ParentId);
            if (node1.GetParentNode() != null && parentNode2 != null)
            {
                if (node1.GetParentNodeId() != node2.ParentId)
                    bNodeSame = false;
                if (bNodeSame)
                    IsSameNode(node1.GetParentNode(), parentNode2, nodeSource);
            }
            else if (node1.GetParentNode() == null && parentNode2 == null)
            {
                ;
            }
            else
            {
                bNodeSame = false;
            }

            return bNodeSame;
        }

        /// <summary>
        /// 修改所有的节点ParentId至"0"
        /// </summary>
        /// <param name="nodeSource"></param>
        private void ChangeNodesRootParentId(List<NodeData> nodeSource)
        {
            // RootNodeParentId may list several ids separated by '|'; any node whose ParentId
            // matches one of them becomes a root ("0"). Example: "100|200" makes nodes with parent
            // 100 or 200 roots. The objects in the caller's list are changed in place.
            string[] split = null;
            bool bMore = false;
            if (_rootNodeParentId.Contains("|"))
            {
                bMore = true;
                split =  _rootNodeParentId
                    .Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            }
            foreach (NodeData node in nodeSource)
            {
                if (bMore)
                {
                    if (split != null)
                        foreach (string s in split)
                        {
                            if (node.ParentId == s)
                            {
                                node.ParentId = "0";
                                break;
                            }
                        }
                }
                else
                {
                    if (node.ParentId == _rootNodeParentId)
                    {
                        node.ParentId = "0";
                    }
                }
            }
        }

        /// <summary>
        /// 选中节点
        /// </summary>
        /// <param name="idList"></param>
        public void SelectNodes(List<string> idList)
        {
            // In Single mode only the first id found in the tree is selected, replacing any
            // selection; otherwise each found node is added to the current selection. No event is
            // raised and no repaint is requested here.
            if (idList == null)
                return;

            if (_rootNodes == null) return;
            foreach (string nodeId in idList)
            {
                TreeNode nodeResult = _rootNodes.FindNodeById(nodeId);
                if (nodeResult != null)
                {
                    if (SelectMode == ESelectMode.Single)
                    {
                        SelectNode(nodeResult, true);
                        break;
                    }

                    SelectNode(nodeResult, false);
                }
            }
        }

        /// <summary>
        /// Keyboard-style navigation for callers; both move from the focused node and do nothing
        /// when no node is focused.
        /// </summary>
        public void FocusPreNode()
        {
            GoLast();
        }

        public void FocusNextNode()
        {
            GoNext();
        }
        #region 焦点节点设置

        /// <summary>
        /// 根据ID找到树的某个节点
        /// </summary>
        /// <param name="nodeId"></param>
        public TreeNode FindNodeById(string nodeId)
        {
            return _rootNodes.FindNodeById(nodeId);
        }

        /// <summary>
        /// 使指定节点获得焦点
        /// </summary>
        /// <param name="treeNodeId"></param>
        public void ExpandToNode(string treeNodeId)
        {
            // A leaf is left untouched, because ExpandToNode(TreeNode) starts expanding at the
            // given node itself; the tree is re-laid out afterwards.
            TreeNode node = _rootNodes.FindNodeById(treeNodeId);

            if (node == null||!node.HasChildNodes()) return;

            ExpandToNode(node);
            this.RefreshTree();
        }

        /// <summary>
        /// Reveals and selects the node with this id. False is returned if the node is unknown or
        /// ExpandParent fails. The map is refreshed before CheckNeedScroll so the scroll check uses
        /// post-expansion positions. The selection is replaced, and this tree takes the family
        /// focus. The double-click event is raised only for non-catalog nodes when asked.
        /// _focusedNode is not changed, so keyboard navigation still starts from the previously
        /// focused node.
        /// </summary>
        public bool FoucusNode(string nodeId, bool isInvokeDoubleClickAction)
        {
            TreeNode node = _rootNodes.FindNodeById(nodeId);

            if (node == null) return false;

            if (!node.ExpandParent())
                return false;

            if (_positionManager != null)
            {
                _positionManager.RefreshNodeMap(_rootNodes);
                _positionManager.CheckNeedScroll(node);
            }

            this.SetTreeChartFamilyFocus();
            SelectNode(node, true);

            if (isInvokeDoubleClickAction)
            {
                if (OnNodeDoubleClickEvent != null &&
                    node.IsCatalog == false)
                {
                    this.OnNodeDoubleClickEvent(node, null);
                }
            }
                       

            InvalidateRegion(this);

            return true;
        }

        /// <summary>
        /// Same as the id-only overload, but the node is matched on both its id and its parent id,
        /// for ids that occur under more than one parent.
        /// </summary>
        public bool FoucusNode(string nodeId, bool isInvokeDoubleClickAction,string pid)
        {
            TreeNode node = _rootNodes.FindNodeByIdAndPid(nodeId,pid);

            if (node == null) return false;

            if (!node.ExpandParent())
                return false;

            if (_positionManager != null)
            {
                _positionManager.RefreshNodeMap(_rootNodes);
                _positionManager.CheckNeedScroll(node);
            }

            this.SetTreeChartFamilyFocus();
            SelectNode(node, true);

            if (isInvokeDoubleClickAction)
            {
                if (OnNodeDoubleClickEvent != null &&
                    node.IsCatalog == false)
                {
                    this.OnNodeDoubleClickEvent(node, null);
                }
            }


            InvalidateRegion(this);

            return true;
        }

        /// <summary>
        /// 使指定节点可见
        /// </summary>
        /// <param name="treeNode"></param>
        public void ExpandToNode(TreeNode treeNode)
        {
            // Expands this node and then each ancestor reached through BrotherNodes.ParentNode, up
            // to a root. It does not refresh the layout, so callers must call RefreshTree
            // afterwards.
            if (treeNode == null || !treeNode.HasChildNodes()) return;

            treeNode.IsExpanded = true;
            if (treeNode.BrotherNodes != null && treeNode.BrotherNodes.ParentNode != null)
            {
                this.ExpandToNode(treeNode.BrotherNodes.ParentNode);
            }
        }

        /// <summary>
        /// 展开指定节点
        /// </summary>
        /// <param name="treeNodeId"></param>
        public void ExpandNode(string treeNodeId)
        {
            // Sets only the flag; the layout changes after the next RefreshTree or RefreshNodes.
            TreeNode node = _rootNodes.FindNodeById(treeNodeId);

            if (node == null||!node.HasChildNodes()) return;
            node.IsExpanded = true;
        }

        /// <summary>
        /// 将已获得焦点的节点取消焦点
        /// </summary>
        public void CancelFocusNode()
        {
            // Clears the display flags on the focused node, but _focusedNode and the selection
            // collection keep their contents.
            if (_focusedNode != null)
            {
                _focusedNode.Focused = false;
                _focusedNode.Selected = false;
                this.InvalidateRegion(this);
            }
        }

        public void SetControlFocus(bool status)
        {
            // The focus flag chooses between the focused and unfocused selection brushes and the
            // selected-text brush in the CallBack getters; repainting is skipped while the control
            // is hidden.
            if (this._focused == status)
                return;

            this._focused = status;

            if (Visible)
                InvalidateRegion(this);
        }

        #endregion

        #region 获取选中节点集合
        /// <summary>
        /// 获取选中节点集合
        /// </summary>
        /// <returns></returns>
        public List<TreeNode> GetSelectedTreeNodes()
        {
            // Returns null until a first selection or hover has created the collection.
            if (_selectNodeCollection == null) return null;
            return _selectNodeCollection.GetNodeList();
        }

        /// <summary>
        /// 获取选中节点集合
        /// </summary>
        /// <returns></returns>
        public List<TreeNode> GetSelectedLeafNodes()
        {
            // Always returns a list, which is empty when nothing is selected or only catalogs are
            // selected.
            List<TreeNode> result = new List<TreeNode>();

            List<TreeNode> nodes = GetSelectedTreeNodes();

            if (nodes != null && nodes.Count > 0)
            {
                foreach (TreeNode node in nodes)
                {
                    if (!node.IsCatalog)
                    {
                        result.Add(node);
                    }
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Index from id to node used while building with AddNode. When an id repeats, the first
        /// node built keeps the entry, and later children with that parent id attach to it.
        /// </summary>
        private Dictionary<string, TreeNode> _dicTreeNode = new Dictionary<string, TreeNode>();

        private void DeleteNode(TreeNode node)
        {
            // Removes the ids of all descendants from the index. The node itself and the tree
            // structure are not changed here.
            foreach (TreeNode item in node.ChildNodes)
            {
                _dicTreeNode.Remove(item.Id);
                if (!item.HasChildNodes())
                    continue;
                else
                    DeleteNode(item);
            }       
        }
        /// <summary>
        /// 获取所有勾选的节点集合
        /// </summary>
        /// <returns></returns>
        public List<TreeNode> GetAllCheckedNode()
        {
            // Roots whose state is UnChecked are skipped; every other root, including partly
            // checked ones, adds its checked nodes through GetCheckedTreeNodeList.
            List<TreeNode> result = new List<TreeNode>();
            foreach (TreeNode node in _rootNodes)
            {
                if (node.CheckType == ECheckType.UnChecked)
                    continue;

                node.GetCheckedTreeNodeList(ref result);
            }

            return result;
        }
        /// <summary>
        /// 清空勾选状态
        /// </summary>
        public void ClearCheckedNodeStatus()
        {
            // Unchecks every root that is not already unchecked and re-lays out the tree;
            // OnNodeCheckedChangedEvent is not raised for this bulk reset.
            List<TreeNode> list = new List<TreeNode>();
            foreach (TreeNode node in _rootNodes)
            {
                if (node.CheckType == ECheckType.UnChecked)
                    continue;

                node.NodeUnCheck(ref list);
            }

            this.RefreshTree();
        }

        #region 刷新节点位置
        /// <summary>
        /// 刷新节点位置
        /// </summary>
        private void RefreshNodes()
        {       
            // Rebuilds the node position map from the root collection; row positions, scroll
            // extents and hit-tests depend on this map being current.
            if (_positionManager == null)
            {
                if (_positionManager == null)
                {
                    if (_name == "指标树")
                        LogUtility.LogTreeMessage("RefreshNodes||_positionManager为null");
                    return;
                }
            }
            _positionManager.RefreshNodeMap(_rootNodes);
        }

        #endregion

        #region 节点焦点跳转

        /// <summary>
        /// Moves focus to the next node as a plain click would, which also resets the Shift anchor.
        /// If the focused node is no longer in the tree, for example after a data reload, the focus
        /// is dropped instead.
        /// </summary>
        private void GoNext()
        {
            if (_focusedNode == null)
                return;

            TreeNode treeNode = _rootNodes.FindNodeById(_focusedNode.Id);

            if (treeNode == null)
            {
                _focusedNode = null;
            }
            else
            {
                TreeNode nextNode = _focusedNode.FindNext();

                if (nextNode == null)
                    return;
                OnSelectNode(_shiftStartNode, nextNode, false, false);
                this.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// Mirror of GoNext using FindPrevious; at the first node nothing changes.
        /// </summary>
        private void GoLast()
        {
            if (_focusedNode == null)
                return;
            TreeNode treeNode = _rootNodes.FindNodeById(_focusedNode.Id);

            if (treeNode == null)
            {
                _focusedNode = null;
            }
            else
            {
                TreeNode preNode = _focusedNode.FindPrevious();

                if (preNode == null)
                    return;
                OnSelectNode(_shiftStartNode, preNode, false, false);
                this.InvalidateRegion(this);
            }
        }

        #endregion

        #region 树控件添加节点

        /// <summary>
        /// 添加数据集合
        /// </summary>
        /// <param name="nodeSource"></param>
        private void AddCatalogData(List<NodeData> nodeSource)
        {
            // One record list is shared across the whole pass, so each catalog id is added at most
            // once, even when it is built early as an ancestor of another entry.
            List<string> alreadyAddNodeIdList = new List<string>();
            foreach (NodeData node in nodeSource)
            {
                AddCatalogNode(node, nodeSource, alreadyAddNodeIdList);
            }
        }

        private void AddCatalogNode(NodeData nodeData, List<NodeData> nodeDatas, List<string> nodeAddRecord)
        {
            try
            {
                // Only catalog entries are built here, and each id is added at most once, tracked
                // through nodeAddRecord. A missing parent is built first by recursion, and an
                // entry whose parent cannot be found anywhere, or cannot be built, is skipped.
                if (!nodeData.IsCatalog) return;
                if (nodeAddRecord.Contains(nodeData.Id)) return;
                if (nodeData.ParentId == "0")
                {
                    AddRootNode(_rootNodes, nodeData);
                    nodeAddRecord.Add(nodeData.Id);
                    return;
                }

                while (true)
                {
                    if (!nodeAddRecord.Contains(nodeData.ParentId))
                    {
                        NodeData find = FindNode(nodeData.ParentId, nodeDatas);
                        if (find == null)
                        {
                            return;
                        }
                        AddCatalogNode(find, nodeDatas, nodeAddRecord);
                        if (!nodeAddRecord.Contains(nodeData.ParentId)) return;
                    }

                    // The parent is looked up from the roots, because AddCatalogNode does not use
                    // the _dicTreeNode index that AddNode uses.
                    TreeNode treeNode = _rootNodes.FindNodeById(nodeData.ParentId);
                    if (treeNode != null)
                    {
                        AddNewChildNode(treeNode, nodeData);
                        nodeAddRecord.Add(nodeData.Id);
                        return;
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTreeMessage("BlockTreeChart AddCatalogNode:" + ex.Message);
            }
        }

        /// <summary>
        /// Adds one entry and removes it from nodeSource on every path that ends normally, which
        /// AddNodeAll relies on. A missing parent is first built by recursion. Example: [C(parent
        /// B), B(parent A), A(parent 0)] adds A as root, then B, then C, emptying the list in one
        /// call. An entry whose parent is not in the list or the index is dropped.
        /// </summary>
        private void AddNode(NodeData nodeData, List<NodeData> nodeSource)
        {
            try
            {
                if (nodeData.ParentId == "0")
                {
                    TreeNode newNode = AddRootNode(_rootNodes, nodeData);

                    nodeSource.Remove(nodeData);
                    if (!_dicTreeNode.ContainsKey(newNode.Id))
                    {
                        _dicTreeNode.Add(newNode.Id, newNode);
                    }
                    return;
                }

                // The index, not the tree, decides whether the parent exists, so nodes added
                // through other paths are only seen here if they were recorded in _dicTreeNode.
                bool isContained = _dicTreeNode.ContainsKey(nodeData.ParentId);
                if (!isContained)
                {
                    NodeData find = FindNode(nodeData.ParentId, nodeSource);
                    if (find == null)
                    {
                        nodeSource.Remove(nodeData);
                        return;
                    }
                    AddNode(find, nodeSource);
                }

                // Checked again because the recursive call may have dropped the parent instead of
                // building it.
                if (!_dicTreeNode.ContainsKey(nodeData.ParentId))
                {
                    nodeSource.Remove(nodeData);
                    return;
                }

                TreeNode treeNode = _dicTreeNode[nodeData.ParentId];
                if (treeNode != null)
                {
                    TreeNode newNode = AddNewChildNode(treeNode, nodeData);
                    nodeSource.Remove(nodeData);
                    if (!_dicTreeNode.ContainsKey(newNode.Id))
                    {
                        _dicTreeNode.Add(newNode.Id, newNode);
                    }
                    return;
                }
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTreeMessage("BlockTreeChart AddNode:" + ex.Message);
            }
        }

        /// <summary>
        /// Always takes the first item and relies on AddNode to remove it, so the loop ends when
        /// the list is empty; the caller's list is consumed.
        /// </summary>
        private void AddNodeAll(List<NodeData> nodeSource)
        {
            if (nodeSource == null) return;
            while (nodeSource.Count > 0)
            {
                NodeData node = nodeSource[0];
                AddNode(node, nodeSource);
            }
        }

        /// <summary>
        /// 添加一个子节点
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="nodeData"></param>
        private void AddChildNode(TreeNode parentNode, NodeData nodeData)
        {
            // Adds the entry only if its ParentId equals this node's id; any exception is
            // swallowed, so a failed entry is silently left out.
            try
            {
                if (nodeData.ParentId != parentNode.Id) return;
                AddNewChildNode(parentNode, nodeData);

            }
            catch
            {
            }
        }

        /// <summary>
        /// Linear search returning the first entry with the id, or null for an empty id or no
        /// match.
        /// </summary>
        private NodeData FindNode(string id, List<NodeData> nodeDatas)
        {
            try
            {
                if (string.IsNullOrEmpty(id)) return null;
                foreach (NodeData item in nodeDatas)
                {
                    if (item.Id == id)
                    {
                        return item;
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 添加根节点
        /// </summary>
        /// <param name="treeNodeCollection"></param>
        /// <param name="nodeData"></param>
        /// <returns></returns>
        private TreeNode AddRootNode(TreeNodeCollection treeNodeCollection, NodeData nodeData)
        {
            // Creates the node inside the given collection and fills it from nodeData; returns
            // null when either argument is null.
            if (treeNodeCollection == null || nodeData == null)
            {
                return null;
            }

            TreeNode newNode = treeNodeCollection.CreateNode();

            SetNodeInfo(newNode, nodeData);
            return newNode;
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="nodeData"></param>
        /// <returns></returns>
        private TreeNode AddNewChildNode(TreeNode parentNode, NodeData nodeData)
        {
            // Creating a child also marks the parent as a catalog, so a node becomes expandable as
            // soon as it has a child, whatever its own data says.
            if (parentNode == null || nodeData == null)
            {
                return null;
            }

            TreeNode newNode = parentNode.ChildNodes.CreateNode();

            parentNode.IsCatalog = true;

            SetNodeInfo(newNode, nodeData);
            return newNode;
        }

        #endregion

        #region 排序和设置节点数据

        /// <summary>
        /// 对节点进行排序
        /// </summary>
        /// <param name="nodes"></param>
        private void SortNodes(TreeNodeCollection nodes)
        {
            // Sorts each level ascending by SortIndex, replacing the collection's order, then
            // descends into every child collection. When BSort is false the order stays as
            // inserted.
            if (!_bSort) return;
            if (nodes == null || nodes.Count == 0)
                return;

            List<TreeNode> newSortedNodes = MergeSort<TreeNode>.GetSortedList(nodes.GetNodes(), "SortIndex", ESortType.Asc);

            nodes.SetNodes(newSortedNodes);

            for (int i = 0; i < nodes.Count; i++)
            {
                TreeNode t = nodes[i];
                if (t.ChildNodes != null && t.ChildNodes.Count != 0)
                {
                    SortNodes(t.ChildNodes);
                }
            }
        }

        /// <summary>
        /// 设置节点基本信息
        /// </summary>
        /// <param name="newNode"></param>
        /// <param name="nodeData"></param>
        private void SetNodeInfo(TreeNode newNode, NodeData nodeData)
        {
            // Copies display and data fields from nodeData and assigns images and fonts from the
            // style. ShowCheckBox and ShowExtraButton are read at creation time, so later changes
            // to them affect only nodes built afterwards. Extra buttons are given only to catalog
            // entries.
            if (newNode == null)
            {
                return;
            }

            if (nodeData == null)
            {
                return;
            }
            try
            {
                newNode.Id = string.IsNullOrEmpty(nodeData.Id) ? "" : nodeData.Id;
                newNode.Text = nodeData.Name;
                newNode.ExpandSelectedImage = _treeStyleInfo.ExpandImageFocus;
                newNode.CollapseSelectedImage = _treeStyleInfo.CollapseImageFocus;
                newNode.ExpandImage = _treeStyleInfo.ExpandImage;
                newNode.CollapseImage = _treeStyleInfo.CollapseImage;
                newNode.CheckBoxSelectImage = _treeStyleInfo.CbCheckImage;
                newNode.CheckBoxUnSelectImage = _treeStyleInfo.CbUnCheckImage;
                newNode.CheckBoxSemiSelectImage = _treeStyleInfo.CbSemiCheckImage;
                newNode.CheckBoxSelectHoverImage = _treeStyleInfo.CbCheckHoverImage;
                newNode.CheckBoxUnSelectHoverImage = _treeStyleInfo.CbUnCheckHoverImage;
                newNode.CheckBoxSemiSelectHoverImage = _treeStyleInfo.CbSemiCheckHoverImage;
                newNode.Font = nodeData.IsCatalog ? _treeStyleInfo.CategoryNodeFont : _treeStyleInfo.LeafNodeFont;
                newNode.BShowCheckBox = _bShowCheckBox;
                newNode.SortIndex = nodeData.SortIndex;
                newNode.IsCatalog = nodeData.IsCatalog;
                newNode.HasLeaf = nodeData.HasLeaf;
                newNode.Mark = nodeData.Mark;
                newNode.IsButton = nodeData.IsButton;
                newNode.IsExpanded = nodeData.IsExpanding;
                newNode.InnerCode = nodeData.InnerCode;
                newNode.IsCombina = nodeData.IsCombina;
                newNode.NodeStatus = nodeData.NodeStatus;
                newNode.NodeType = nodeData.NodeType;
                newNode.code = nodeData.code;
                newNode.Info = nodeData.Info;
                newNode.Info2 = nodeData.Info2;
                newNode.Category = nodeData.Category;

                if (_showExtraButton&&nodeData.IsCatalog)
                {
                    newNode.ShowExtraButton = true;
                    newNode.ExtraButtonImage = _treeStyleInfo.ExtraButtonImage;
                    newNode.ExtraButtonSelectedImage = _treeStyleInfo.ExtraButtonImageFocus;
                }
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.ToString());
            }
        }

        #endregion

        #region 滚动矫正
        /// <summary>
        /// Converts wheel steps to pixels and clamps the offset to [0, OffSetMaxY - work height].
        /// Example: a step of +3 with SingleScrollHeight 20 lowers OffSetY by 60; from 40 it stops
        /// at 0. Only the y step is used.
        /// </summary>
        private void RefreshCoordinate(int stepX, int stepY)
        {
            OffSetY -= stepY * _treeStyleInfo.SingleScrollHeight;
            OffSetY = OffSetY < 0 ? 0 : OffSetY;
            OffSetY = OffSetY > OffSetMaxY - _workRectangle.Height ? OffSetMaxY - _workRectangle.Height : OffSetY;
            InvalidateRegion(this);
        }

        #endregion

        #region 节点绘制、逻辑

        // *****************************展开子节点*****************************
        //双击节点上的 + 号， 展开折叠子节点        
        private void ToggleNodeExpansion(TreeNode treeNode)
        {       
            // The expanding or collapsing event fires before the flag changes, so a handler can
            // load children first. A node that still has no children stays closed when
            // ExpandWaitForData is set. IsAllowResetNodeExpand lets the host cancel exactly one
            // toggle: it is cleared here and the state is left unchanged.
            if (OnNodeExpanding != null && treeNode.IsExpanded == false)
            {
                OnNodeExpanding(treeNode, null);
            }
            if (OnNodeCollapseing != null && treeNode.IsExpanded == true)
            {
                OnNodeCollapseing(treeNode, null);
            }
            if (!treeNode.HasChildNodes() && _expandWaitForData) return;
            if (IsAllowResetNodeExpand)
            {
                IsAllowResetNodeExpand = false;
                return;
            }
            treeNode.IsExpanded = !treeNode.IsExpanded;
        }

        //响应checkbox选中事件
        private void ToggleNodeChecked(TreeNode treeNode)
        {
            // A checked node is unchecked; an unchecked or partly checked one is checked. The
            // handler receives every node the cascade changed.
            bool isChecked =false;
            List<TreeNode> list = new List<TreeNode>();
            if (treeNode.CheckType == ECheckType.Checked)
            {
                treeNode.NodeUnCheck(ref list);  
            }
            else
            {
                isChecked = true;
                treeNode.NodeCheck(ref list);
            }

            if (OnNodeCheckedChangedEvent != null)
                OnNodeCheckedChangedEvent(list, isChecked);
        }
        /// <summary>
        /// 选中某个节点
        /// </summary>
        /// <param name="treeNode"></param>
        private void SelectNode(TreeNode treeNode, bool bSingle)
        {           
            // Creates the collection on first use; bSingle replaces the selection, otherwise the
            // node is added. No repaint or event happens here.
            if (_selectNodeCollection == null)
                _selectNodeCollection = new SelectedNodeCollection();
            if (bSingle)
            {
                _selectNodeCollection.Clear();              
            }
            _selectNodeCollection.Add(treeNode);         

        }

        /// <summary>
        /// Empties the roots, the id index and the stored copy list. Scroll offsets and the
        /// selection collection are left as they are.
        /// </summary>
        public void ClearData()
        {
            if (_rootNodes != null)
                _rootNodes.Clear();
            if (_dicTreeNode != null)
                _dicTreeNode.Clear();
            if (_listNode != null)
            {
                _listNode.Clear();
                _listNode.TrimExcess();
            }
        }

        /// <summary>
        /// 响应鼠标选中节点
        /// </summary>
        private void OnSelectNode(TreeNode preNode, TreeNode newNode, bool bPressShift, bool bPressCtrl)
        {
            // Sets focus and updates the selection according to the modifiers. Moving focus to a
            // different node pushes the last mouse-up time 5 seconds back, so the next release
            // cannot count as the second half of a double-click. Without an anchor, or in Single
            // mode, the result is a plain single selection. OnSelectNodeChanged fires on every
            // path, and the view scrolls to the new node.
            if (_focusedNode != null && _focusedNode.Id != newNode.Id)
            {
                _dtLastMouseUpTime = DateTime.Now.Subtract(new TimeSpan(0, 0, 5));
            }
            _focusedNode = newNode;

            if (preNode == null || _selectMode == ESelectMode.Single)
            {
                _shiftStartNode = newNode;
                SelectNode(newNode, true);
            }
            else if (bPressShift & bPressCtrl)
            {
                // Shift and Ctrl together add the span between anchor and node to the existing
                // selection and move the anchor.
                List<TreeNode> treeNodeSpan = _positionManager.GetTreeNodeSpan(preNode, newNode);
                if (treeNodeSpan != null)
                {
                    foreach (TreeNode item in treeNodeSpan)
                    {
                        SelectNode(item, false);
                    }
                }
                _shiftStartNode = newNode;
            }
            else if (bPressCtrl)
            {
                // Ctrl toggles membership of the clicked node and moves the anchor to it.
                if (_selectNodeCollection.Contains(newNode))
                {
                    _selectNodeCollection.Remove(newNode);
                }
                else
                {
                    SelectNode(newNode, false);
                }
                _shiftStartNode = newNode;
            }
            else if (bPressShift)
            {
                //选择shift选中先清楚其他不符合要求的选择
                if (_selectNodeCollection != null)
                    _selectNodeCollection.Clear();
                // Shift alone replaces the selection with the span but keeps the anchor, so the
                // range can be redrawn from the same start.
                List<TreeNode> treeNodeSpan = _positionManager.GetTreeNodeSpan(preNode, newNode);
                if (treeNodeSpan != null)
                {
                    foreach (TreeNode item in treeNodeSpan)
                    {
                        SelectNode(item, false);
                    }
                }
            }
            else
            {
                _shiftStartNode = newNode;
                SelectNode(newNode, true);
            }

            if (OnSelectNodeChanged != null)
            {
                OnSelectNodeChanged(newNode, null);
            }
            _positionManager.CheckNeedScroll(newNode);
        }
        #endregion

        // 计算选择区域的页面大小
        private int CaculatePageSize(int singleHeight)
        {
            int hScroolBarHeight = 0;

            if (_hScrollBar != null && _hScrollBar.Visible)
            {
                hScroolBarHeight = _scrollBarHeight;
            }

            int dis = this._workRectangle.Height - hScroolBarHeight;
            int pageSize = dis / singleHeight;
            return pageSize;
        }


        /// <summary>
        /// True only when at least two nodes are selected and one has this id. A single selection
        /// therefore counts as not selected. The press handlers use this to keep a multi-selection
        /// intact when one of its members is pressed, so the whole group can be dragged.
        /// </summary>
        private bool IsInSelectedNode(TreeNode treeNode)
        {
            if (_selectNodeCollection == null || treeNode == null) return false;
            List<TreeNode> selectedNodes = _selectNodeCollection.GetNodeList();
            if (selectedNodes == null || selectedNodes.Count < 2) return false;
            foreach (TreeNode item in selectedNodes)
            {
                if (item.Id == treeNode.Id)
                {
                    return true;
                }
            }
            return false;
        }

        //手动绘制滚动条结束---------
        #region ILayoutInfo成员

        public int RootNodesCount
        {
            get { if (_rootNodes == null) return 0; return _rootNodes.Count; }
        }

        //require scrollbar
        private int _scrollBarWidth = DPIHelper.Instance.ScrollBarSize;
        /// <summary>
        /// Scroll bar thickness comes from the DPI helper, and the same value is used for width and
        /// height.
        /// </summary>
        private int _scrollBarHeight = DPIHelper.Instance.ScrollBarSize;
        /// <summary>
        /// Acts as an input block: while true, mouse and key handlers return early (the press
        /// raises GuideMouseDown instead) and UpDateRootChildNode skips its refresh.
        /// </summary>
        public bool IsHasMengCeng { get; set; }

        /// <summary>
        /// 获取树的风格信息
        /// </summary>
        public TreeStyleInfo StyleInfo
        {
            get
            {
                return _treeStyleInfo;
            }
        }

        private bool _isMouseOnEnable = false;
        public bool IsMouseOnEnable
        {
            set { _isMouseOnEnable = value; }
        }

        private ESelectMode _selectMode = ESelectMode.Single;

        public ESelectMode SelectMode
        {
            get { return _selectMode; }
            set { _selectMode = value; }
        }

        private bool _bShowCheckBox = false;

        public bool ShowCheckBox
        {
            get { return _bShowCheckBox; }
            set { _bShowCheckBox = value; }
        }

        private int _mouseWheelStep = 3;

        public int MouseWheelStep
        {
            set { _mouseWheelStep = value; }
        }

        /// <summary>
        /// Parent id, or '|'-separated ids, that mark roots in incoming data;
        /// ChangeNodesRootParentId rewrites matches to "0" before building.
        /// </summary>
        private string _rootNodeParentId = "0";

        public string RootNodeParentId
        {
            get { return _rootNodeParentId; }
            set { _rootNodeParentId = value; }
        }

        /// <summary>
        /// Used to tell trees apart in TreeChartFamily and to limit some log messages to one tree.
        /// </summary>
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// When true, expanding a node without children is left to the host, which is expected to
        /// load data in OnNodeExpanding.
        /// </summary>
        private bool _expandWaitForData = false;

        public bool ExpandWaitForData
        {
            get { return _expandWaitForData; }
            set { _expandWaitForData = value; }
        }

        private bool _bSort = true;

        public bool BSort
        {
            get { return _bSort; }
            set { _bSort = value; }
        }

        private bool _enableCatalogClick = false;
        /// <summary>
        /// 目录是否响应单节点双击事件
        /// </summary>
        public bool EnableCatalogClick
        {
            get { return _enableCatalogClick; }
            set { _enableCatalogClick = value; }
        }

        private bool _showExtraButton = false;

        /// <summary>
        /// 是否显示扩展按钮
        /// </summary>
        public bool ShowExtraButton
        {
            get { return _showExtraButton; }
            // Enabling creates the shared extra button and clears its background; disabling
            // disposes it. Nodes already built keep their ShowExtraButton setting from
            // SetNodeInfo.
            set
            {
                _showExtraButton = value;
                if (value)
                {
                    if (_treeExtraButton == null)
                        _treeExtraButton = new TreeExtraButton();
                    _treeExtraButton.SetBgNone();
                }
                else
                {
                    if (_treeExtraButton != null)
                        _treeExtraButton.Dispose();
                    _treeExtraButton = null;
                }

            }
        }

        private bool _enableMoveNode = false;

        /// <summary>
        /// 是否允许拖动节点
        /// </summary>
        public bool EnableMoveNode
        {
            get { return _enableMoveNode; }
            set { _enableMoveNode = value; }
        }

        private bool _moveToOtherRoot = true;
        /// <summary>
        /// 是否允许跨根节点拖动
        /// </summary>
        public bool MoveToOtherRoot
        {
            get { return _moveToOtherRoot; }
            set { _moveToOtherRoot = value; }

        }

        private bool _isDrawRightLine = false;
        public bool IsDrawRightLine
        {
            set { _isDrawRightLine = value; }
        }
        private bool _isDrawTopLine = false;
        public bool IsDrawTopLine
        {
            set { _isDrawTopLine = value; }
        }
        /// <summary>
        /// The bottom border is the only one drawn by default.
        /// </summary>
        private bool _isDrawBottomLine = true;
        public bool IsDrawBottomLine
        {
            set
            {
                _isDrawBottomLine = value;
            }
        }
        private bool _isDrawLeftLine = false;
        public bool IsDrawLeftLine
        {
            set { _isDrawLeftLine = value; }
        }

        /// <summary>
        /// One-shot flag read and cleared in ToggleNodeExpansion to cancel a single expand or
        /// collapse.
        /// </summary>
        public bool IsAllowResetNodeExpand { get; set; }

        public List<CalveTorTreeChart> TreeChartFamily
        {
            get { return _treeChartFamily; }
            // Adds this tree to the shared list and keeps the list. If a member with the same Name
            // is already in it, the list is not stored at all and this tree stays outside the
            // family. A null value is ignored.
            set
            {
                if (value == null) return;
                foreach (CalveTorTreeChart item in value)
                {
                    if (item.Name == this.Name)
                    {
                        return;
                    }
                }
                value.Add(this);
                _treeChartFamily = value;
            }
        }

        /// <summary>
        /// Rectangle of the focused node as last reported through CallBackSetFocusedNodeRect.
        /// </summary>
        private Rectangle _focusedNodeRect;
        public Rectangle FocusedNodeRect
        {
            get { return _focusedNodeRect; }
        }

        public bool BInvokeBlankClick
        {
            set { this.bInvokeBlankClick = value; }
        }
        #endregion

        #region 鼠标事件
        /// <summary>
        /// The row is found from the y coordinate alone; the renderer then resolves the part from x
        /// plus OffSetX. OnNodeClickEvent fires only for the node body or text, or with null for a
        /// blank area when BInvokeBlankClick is set.
        /// </summary>
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseClick(sender, e);

            // An empty _treeRect, before the first paint, disables this bounds check.
            if (_treeRect.Width != 0 && _treeRect.Height != 0 && !_treeRect.Contains(e.Location))
            {// 点击不在TREE有效区域内
                return;
            }

            // A click that began on an extra button is handled on release, not here.
            if (_extraButtonMouseDown)
            {
                return;
            }
            
            Point point = e.Location;
            TreeNode treeNode = _positionManager.GetNodeByPoint(point.Y);

            if (treeNode == null)
            {
                if (bInvokeBlankClick)
                {
                    if (OnNodeClickEvent != null)
                    {
                        OnNodeClickEvent(null, e);
                    }
                }
                return;
            }

            EPosition position = this._iRenderer.GetClickPosition(this, treeNode, point.X + OffSetX);

            if (position == EPosition.Node || position == EPosition.Text)
            {
                if (OnNodeClickEvent != null)
                {
                    OnNodeClickEvent(treeNode, e);
                }
            }
        }

        /// <summary>
        /// Hides the tooltip and repaints so hover decorations disappear.
        /// </summary>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseLeave(e);
            _mouseHasLeave = true;
            toolTip.Active =false;
            InvalidateRegion(this);
        }

        public override void OnMouseEnter(MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseEnter(e);
            _mouseHasLeave = false;
        }

        /// <summary>
        /// Focus moves to this tree before the bounds check, so a press in the padding still takes
        /// the family focus.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
            {
                if (GuideMouseDown != null)
                    GuideMouseDown(e.Location);
                return;
            }

            base.OnMouseDown(sender, e);

            SetTreeChartFamilyFocus();
            if (_treeRect.Width != 0 && _treeRect.Height != 0 && !_treeRect.Contains(e.Location))
            {// 点击不在TREE有效区域内
                return;
            }

            // A right press on a node body selects it only if it is not part of a multi-selection,
            // so a context menu can act on the whole group. OnNodeRightClick fires for any part of
            // a row, and a blank area raises OnBlankRightClick.
            if (System.Windows.Forms.MouseButtons.Right == e.Button)
            {
                Point point = e.Location;
                TreeNode treeNode = _positionManager.GetNodeByPoint(point.Y);
                _mouseDownNode = treeNode;
                if (treeNode == null)
                {
                    if (OnBlankRightClick != null)
                    {
                        OnBlankRightClick(null, e);
                    }
                    return;
                }
                EPosition position = this._iRenderer.GetClickPosition(this, treeNode, point.X + OffSetX);

                if (position == EPosition.Node || position == EPosition.Text)
                {
                    if (_focusedNode != null && _focusedNode.Id != treeNode.Id)
                    {
                        _dtLastMouseUpTime = DateTime.Now.Subtract(new TimeSpan(0, 0, 5));
                    }
                    _focusedNode = treeNode;
                    if (!IsInSelectedNode(treeNode))
                    {
                        OnSelectNode(_shiftStartNode, treeNode, false, false);
                    }
                }

                if (OnNodeRightClick != null)
                {
                    OnNodeRightClick(treeNode, e);
                }
            }
            else if (System.Windows.Forms.MouseButtons.Left == e.Button)
            {
                // The press point is stored for the drag threshold in OnMouseMove.
                _currrentMouseLeftClickPosition = e.Location;
                Point point = e.Location;
                TreeNode treeNode = _positionManager.GetNodeByPoint(point.Y);
                _currentClickedNode = treeNode;
                if (treeNode == null) return;

                // Each branch matches a node kind to the buttons that are active for it: the root
                // accepts button 0, other catalogs 0 to 2, collect-indicator leaves only 2, other
                // leaves 1 and 2. The same status codes (0, 2, 4, 1) are used when
                // CallBackGetExtraButton draws the buttons. Nodes marked PlanTemplate_id only get
                // a disabled status and start no action. Each branch returns without changing the
                // selection.
                if (_showExtraButton)
                {
                    IndicatorType type = CollectIndicator.Intance.GetIndicatorType(treeNode.Mark);
                    int i = _treeExtraButton.FindClickButtonIndex(point);
                    if (_treeExtraButton.IsRootNode(treeNode.Id) && i == 0)
                    {
                        if (treeNode.Mark == CollectIndicatorConst.PlanTemplate_id)
                            _treeExtraButton.CreateButtonStatus(CollectIndicatorConst.PlanTemplate_id, 0, false);
                        else
                        {
                            _extraButtonMouseDown = true;
                            _actionIndex = i;
                            _treeExtraButton.CreateButtonStatus(0, i, _extraButtonMouseDown);
                        }
                        InvalidateRegion(this);
                        return;
                    }
                    else if (treeNode.IsCatalog&&!_treeExtraButton.IsRootNode(treeNode.Id)
                        &&(i == 0||i==1||i==2))
                    {
                        if (treeNode.Mark == CollectIndicatorConst.PlanTemplate_id)
                            _treeExtraButton.CreateButtonStatus(CollectIndicatorConst.PlanTemplate_id, 0, false);
                        else
                        {
                            _extraButtonMouseDown = true;
                            _actionIndex = i;
                            _treeExtraButton.CreateButtonStatus(2, i, _extraButtonMouseDown);
                        }
                        InvalidateRegion(this);

                        return;
                    }
                    else if (!treeNode.IsCatalog && type == IndicatorType.CollectIndicator && i == 2)
                    {
                        if (treeNode.Mark == CollectIndicatorConst.PlanTemplate_id)
                            _treeExtraButton.CreateButtonStatus(CollectIndicatorConst.PlanTemplate_id, 0, false);
                        else
                        {
                            _extraButtonMouseDown = true;
                            _actionIndex = i;
                            _treeExtraButton.CreateButtonStatus(4, i, _extraButtonMouseDown);
                        }
                        InvalidateRegion(this);
                        return;
                    }
                    else if (!treeNode.IsCatalog && (i == 1 || i == 2) && type != IndicatorType.CollectIndicator)
                    {
                        if (treeNode.Mark == CollectIndicatorConst.PlanTemplate_id)
                            _treeExtraButton.CreateButtonStatus(CollectIndicatorConst.PlanTemplate_id, 0, false);
                        else
                        {
                            _extraButtonMouseDown = true;
                            _actionIndex = i;
                            _treeExtraButton.CreateButtonStatus(1, i, _extraButtonMouseDown);
                        }
                        InvalidateRegion(this);
                        return;
                    }
                }
                // A press that is not on an active extra button cancels any pending action and
                // resets the press node before the part test.
                _actionIndex = -1;
                _mouseDownNode = null;

                // Plain presses on a node body begin a possible drag. Presses on the expand
                // button, check box or extra button act at once and do not select the node.
                EPosition position = this._iRenderer.GetClickPosition(this, treeNode, point.X + OffSetX);
                if (position == EPosition.Node || position == EPosition.Text)
                {
                    _bMouseDown = true;
                    _mouseDownNode = treeNode;
                    bool bPressShift = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
                    bool bPressCtrl = (Control.ModifierKeys & Keys.Control) == Keys.Control;

                    // Bitwise OR on bools: selection happens unless the press is on a member of a
                    // multi-selection with no modifier; that case is resolved on release so the
                    // group can be dragged.
                    if (!IsInSelectedNode(treeNode) | bPressShift | bPressCtrl)
                    {
                        OnSelectNode(_shiftStartNode, treeNode, bPressShift,bPressCtrl);
                    }
                }
                else if (position == EPosition.ExpandButton)
                {
                    // A single press on the expand button toggles it, and RefreshNodes re-lays out
                    // rows before the repaint below.
                    ToggleNodeExpansion(treeNode);
                    RefreshNodes();
                }
                else if (position == EPosition.CheckBox)
                {
                    ToggleNodeChecked(treeNode);
                }
                else if (position == EPosition.ExtraButton)
                {
                    if (OnExtraButtonClickEvent != null)
                    {
                        OnExtraButtonClickEvent(treeNode, null);
                    }
                }
                InvalidateRegion(this);
            }
        }

        /// <summary>
        /// The move is ignored until the Manhattan distance from the last left press reaches 4
        /// pixels. Example: press at (10,10); a move to (12,11) gives 3 and is ignored, a move to
        /// (13,11) gives 4 and is processed. The distance is measured from that press point even
        /// when no button is held.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return;

            base.OnMouseMove(sender, e);

            int x = System.Math.Abs(e.Location.Y - _currrentMouseLeftClickPosition.Y) +
                    System.Math.Abs(e.Location.X - _currrentMouseLeftClickPosition.X);

            if (x < 4)
                return;

            _currrentMousePosition = e.Location;
            _mouseHasLeave = false;
            base.OnMouseMove(sender, e);

            #region 鼠标移动滑过一行节点绘制背景色
            TreeNode nodeTemp = _positionManager.GetNodeByPoint(e.Y);

            if (nodeTemp != null)
            {
                if (_selectNodeCollection == null)
                    _selectNodeCollection = new SelectedNodeCollection();
                EPosition position = this._iRenderer.GetClickPosition(this, nodeTemp, _currrentMousePosition.X + OffSetX);
                // The hover state goes into the selection collection together with the hovered
                // part, so the renderer can highlight the row or the control under the pointer.
                _selectNodeCollection.HoverNodeList(nodeTemp, position);
            }
            #endregion

            if (nodeTemp != null && nodeTemp.ShowTip)
            {
                // The node text is shown as a tooltip on the host control only for nodes with
                // ShowTip set.
                toolTip.SetToolTip(this.ParentControl,nodeTemp.Text);
                toolTip.Active = true;
            }
            else
            {
                toolTip.Active = false;
            }
            // A drag begins only when moving is enabled and the left button is still held after a
            // press on a node. Hovering over a node with either template mark returns before
            // _bMoving is set.
            if (_bMouseDown && _enableMoveNode && (System.Windows.Forms.MouseButtons.Left == e.Button))
            {
                if (nodeTemp != null && (nodeTemp.Mark == CollectIndicatorConst.SystemTemplate_Id
                    || nodeTemp.Mark == CollectIndicatorConst.PlanTemplate_id))
                    return;
                _bMoving = true;
                InvalidateRegion(this);
            }                         
            else if (!_extraButtonMouseDown)
            { 
                InvalidateRegion(this);
            }
            
        }
        /// <summary>
        /// Time of the last left release; the double-click test compares successive releases
        /// against it.
        /// </summary>
        private DateTime _dtLastMouseUpTime = DateTime.Now;
        /// <summary>
        /// Release handling in order: a pending extra-button action, a click that resolves a
        /// deferred multi-selection, a double-click, then a drop. A right release or a release over
        /// no part only clears the press state. Any exception resets the state, repaints and is
        /// logged.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (IsHasMengCeng) return;
                base.OnMouseUp(sender, e);
                if (e == null || e.Button == MouseButtons.Right) return;

                // The action fires on release even if the pointer left the button; it targets the
                // node under the press.
                if (_showExtraButton&&_actionIndex!= -1&&_extraButtonMouseDown)
                {
                    ClearMouseStatus();
                    InvokeExtraButtonAction(_actionIndex);
                    return;
                }

                if (_extraButtonMouseDown) return;
                Point point = e.Location;

                TreeNode treeNode = _positionManager.GetNodeByPoint(e.Y);

                EPosition position = this._iRenderer.GetClickPosition(this, treeNode, point.X + OffSetX);

                if (position == EPosition.None )
                {
                    ClearMouseStatus();
                    InvalidateRegion(this);
                    return;
                }

                // A plain release on the same node that was pressed inside a multi-selection
                // collapses the selection to that node. This is the click that was held back at
                // press time so a drag could happen.
                if ((position == EPosition.Node || position == EPosition.Text) && IsInSelectedNode(treeNode))
                {
                    bool bPressShift = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
                    bool bPressCtrl = (Control.ModifierKeys & Keys.Control) == Keys.Control;

                    if (_mouseDownNode != null && _mouseDownNode.Id == treeNode.Id 
                        && !bPressShift&& !bPressCtrl)
                    {
                        ClearMouseStatus();
                        OnSelectNode(null, treeNode, false, false);
                        InvalidateRegion(this);
                        return;
                    }
                }

                //鼠标双击事件
                TimeSpan span = DateTime.Now.Subtract(_dtLastMouseUpTime);
                _dtLastMouseUpTime = DateTime.Now;
                // Two releases within 600 ms count as a double-click. Example: releases at 0 ms
                // and 450 ms trigger it, 700 ms does not. The stored time is pushed 5 s back so a
                // third quick release starts a new pair.
                if (span.TotalMilliseconds < 600)
                {
                    //双击鼠标左键
                    //为了避免双击后删除树节点导致的死循环,双击前先MouseUp
                    ClearMouseStatus();
                    _dtLastMouseUpTime = DateTime.Now.Subtract(new TimeSpan(0, 0, 5));
                    if (e.Button == MouseButtons.Left)
                    {
                        if (treeNode == null)
                            return;
                        if (position == EPosition.Node || position == EPosition.Text)
                        {
                            ToggleNodeExpansion(treeNode);
                            RefreshNodes();
                            // Double-clicking a node toggles its expansion. The event is raised
                            // for leaves, or also for catalogs when EnableCatalogClick is set,
                            // with the focused node as sender.
                            if (_enableCatalogClick || !treeNode.IsCatalog)
                            {
                                //处理得到焦点目录双击事件
                                if (OnNodeDoubleClickEvent != null)
                                {
                                    OnNodeDoubleClickEvent(_focusedNode, null);
                                }
                            }
                        }
                    }
                    return;
                }

                // Releases that were not part of a drag end here.
                if (!_bMouseDown || !_bMoving)
                {
                    ClearMouseStatus();
                    return;
                }
                //鼠标抬起树置为不活动--防止DrawMoveGraph未刷新掉时，鼠标按住移动表格扩大
                ClearMouseStatus();

                // With one node selected, the drop target and its PositionType come from the last
                // paint's drag info. When the target is found in the dragged node's ChildNodes,
                // the handler receives -1 as operType. NodeMove still receives the original type
                // and returns early when the target is inside the source's ChildNodes.
                if (GetSelectedTreeNodes() != null && GetSelectedTreeNodes().Count == 1)
                {//处理单目录节点或视图移动
                    if (OnNodeMoveEvent != null && _focusedNode != null && _dragingTreeNodeInfo != null
                                && _dragingTreeNodeInfo.MyTreeNode != null
                                && _focusedNode.Id != _dragingTreeNodeInfo.MyTreeNode.Id)
                    {
                        int operType = _dragingTreeNodeInfo.PositionType;

                        if (_focusedNode.ChildNodes.FindNodeById(_dragingTreeNodeInfo.MyTreeNode.Id) != null)
                        {//如果是从目录移动到目录内部时将目录内部结构打乱
                            operType = -1;
                        }

                        if (OnNodeMoveEvent(_focusedNode, _dragingTreeNodeInfo.MyTreeNode, operType))
                        {
                    
                            NodeMove(this._focusedNode, _dragingTreeNodeInfo.MyTreeNode, _dragingTreeNodeInfo.PositionType);
                            
                        }
                        else
                        {
                            InvalidateRegion(this);
                        }
                    }
                }
                else if (GetSelectedTreeNodes() != null && GetSelectedTreeNodes().Count > 1)
                {//处理多目录节点移动
                    // With several nodes selected, the node under the pointer at the last paint
                    // becomes the drop target for the group.
                    MultiMoveTo(GetSelectedTreeNodes(), _currentMouseOnTreeNode.Id);
                    InvalidateRegion(this);
                }
            }
            catch (System.Exception ex)
            {
                ClearMouseStatus();
                this.InvalidateRegion(this);
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Ends any press, extra-button press or drag; called on every release path that finishes
        /// handling.
        /// </summary>
        private void ClearMouseStatus()
        {
            _bMouseDown = false;
            _extraButtonMouseDown = false;
            _bMoving = false;
        }

        /// <summary>
        /// 处理多目录拖动
        /// </summary>
        /// <param name="sourceNodeList"></param>
        /// <param name="targetId"></param>
        public void MultiMoveTo(List<TreeNode> sourceNodeList, string targetId)
        {
            // Checks the drop and trims nested duplicates before asking the host. The whole move
            // is cancelled if any dragged node has a different Mark than the target, or if the
            // target's CheckIsParent reports a dragged node. Catalogs are grouped by Depth and
            // leaves kept apart. Example: catalog A at depth 1 with child catalog B at depth 2,
            // plus leaf L under A, leaves only A to move.
            try
            {
                #region 先将拖动节点分类后再筛选
                List<TreeNode> catalogList = new List<TreeNode>();
                List<TreeNode> leafList = new List<TreeNode>();
                string targetNodeId = targetId;
                List<TreeNode> treeNodeList = sourceNodeList;
                TreeNode targetNode = this._rootNodes.FindNodeById(targetId);
                int targetNodeMark = targetNode.Mark;
                foreach (TreeNode nodeTemp in treeNodeList)
                {
                    //拖动节点多目录之间、指标之间不允许拖动
                    if (nodeTemp.Mark != targetNodeMark)
                    {
                        return;
                    }
                    //拖动节点目标节点不允许为其子孙节点
                    if (targetNode.CheckIsParent(nodeTemp.Id))
                    {
                        return;
                    }
                }

                foreach (TreeNode treeNode in treeNodeList)
                {
                    if (treeNode.IsCatalog)
                        catalogList.Add(treeNode);
                    else
                        leafList.Add(treeNode);
                }
                Dictionary<int, List<TreeNode>> tempDic = new Dictionary<int, List<TreeNode>>();
                foreach (TreeNode tempCatalog in catalogList)
                {
                    if (tempDic.ContainsKey(tempCatalog.Depth))
                    {
                        if (tempDic[tempCatalog.Depth] == null)
                            tempDic[tempCatalog.Depth] = new List<TreeNode>() { tempCatalog };
                        else
                            tempDic[tempCatalog.Depth].Add(tempCatalog);
                    }
                    else
                    {
                        tempDic.Add(tempCatalog.Depth, new List<TreeNode>() { tempCatalog });
                    }
                }
                // Depths are sorted so the filter below checks each catalog only against the
                // dragged catalogs at lower depths.
                List<int> keyList = new List<int>();
                foreach (KeyValuePair<int, List<TreeNode>> node in tempDic)
                {
                    keyList.Add(node.Key);
                }
                keyList.Sort();

                Dictionary<int, List<TreeNode>> newDic = new Dictionary<int, List<TreeNode>>();
                // newDic holds the same list objects as tempDic, so the removals below change the
                // groups through either dictionary.
                foreach (KeyValuePair<int, List<TreeNode>> kvp in tempDic)
                {
                    newDic.Add(kvp.Key, kvp.Value);
                }

                bool isCylc = false;
                //筛选节点
                // A catalog is dropped when a dragged catalog of a smaller depth is its ancestor.
                if (keyList.Count > 1)
                {
                    // Groups are visited in ascending depth; the shallowest group has no lower
                    // level to compare with, so it is never trimmed, and a removal steps i back so
                    // the next item is not skipped.
                    for (int j = 0; j < newDic.Count; j++)
                    {
                        List<TreeNode> list = newDic[keyList[j]];
                        for (int i = 0; i < list.Count; i++)
                        {
                            isCylc = false;
                            for (int k = 0; k < j; k++)
                            {
                                if (!(k < keyList.Count))
                                {
                                    break;
                                }
                                List<TreeNode> childList = newDic[keyList[k]];
                                foreach (TreeNode catalog in childList)
                                {
                                    if (list[i].CheckIsParent(catalog.Id))
                                    {
                                        list.RemoveAt(i);
                                        i--;
                                        isCylc = true;
                                        break;
                                    }
                                }
                                if (isCylc)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                List<TreeNode> newCatalogList = new List<TreeNode>();
                // The kept catalogs are gathered by enumerating the dictionary, so their order is
                // not necessarily sorted by depth.
                foreach (KeyValuePair<int, List<TreeNode>> kvp in newDic)
                {
                    foreach (TreeNode node in kvp.Value)
                    {
                        newCatalogList.Add(node);
                    }
                }

                // A dragged leaf is dropped when any kept catalog is reported by its
                // CheckIsParent, since it moves with that catalog.
                for (int i = 0; i < leafList.Count; i++)
                {
                    foreach (TreeNode tempCatalog in newCatalogList)
                    {
                        if (leafList[i].CheckIsParent(tempCatalog.Id))
                        {
                            leafList.RemoveAt(i);
                            i--;
                            break;
                        }
                    }
                }
                #endregion
                // The host receives the filtered catalog and leaf lists. The return value is not
                // used.
                if (this.OnNodeListMoveEvent != null)
                {
                    bool result = this.OnNodeListMoveEvent(newCatalogList, leafList, targetNodeId);
                }
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Up and Down move the focus and mark the key as handled; any other key goes to
        /// OnKeyDownEvent with the focused node and then to the base handler. Up also requests a
        /// foreground repaint.
        /// </summary>
        public override bool OnKeyDown(object sender, KeyEventArgs e)
        {            
            if (IsHasMengCeng) return false;
            switch (e.KeyData)
            {
                case Keys.Down:
                    this.GoNext();
                    return true;
                case Keys.Up:
                    this.InvalidateForeground(this);
                    this.GoLast();
                    return true;
            }
            if (this.OnKeyDownEvent != null)
            {
                this.OnKeyDownEvent(this._focusedNode, e);
            }
            return base.OnKeyDown(sender, e);
        }

        /// <summary>
        /// The wheel scrolls only while the vertical bar is shown. A positive delta gives a step of
        /// +1, which RefreshCoordinate subtracts, so rolling forward moves toward the top. The new
        /// offset is then pushed into the bar.
        /// </summary>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return false;
            if (_vScrollBar.Visible)
            {
                int mouseStep = 1;
                if (e.Delta < 0)
                {
                    mouseStep = -1;
                }
                RefreshCoordinate(0, mouseStep * _mouseWheelStep);
                SetVScrollBarPosition(OffSetY);
            }

            return base.OnMouseWheel(sender, e);
        }

        #region IDrawInfo成员
        /// <summary>
        /// 判断控件是否获得焦点
        /// </summary>
        /// <returns></returns>
        public bool IsTreeFocused()
        {
            // Reports focus as always true.
            return true;
        }

        /// <summary>
        /// Gives collaborators direct access to the live root collection, not a copy.
        /// </summary>
        public TreeNodeCollection CallBackGetRootCollection() { return _rootNodes; }

        /// <summary>
        /// 获取坐标最大值
        /// </summary>
        /// <param name="scrollMaxX"></param>
        /// <param name="scrollMaxY"></param>
        public void CallBackRefreshScrollMax(int scrollMaxX, int scrollMaxY)
        {
            // Stores extents from the position manager. Example: a content height of 480 with top
            // and bottom padding 10 each gives OffSetMaxY 500, and a width of 300 gives OffSetMaxX
            // 290. The scroll bar is then updated and the control repainted.
            OffSetMaxX = scrollMaxX - 10;
            OffSetMaxY = scrollMaxY + _treeStyleInfo.PaddingBottom + _treeStyleInfo.PaddingTop;
            if (_vScrollBar != null || _hScrollBar != null)
            {
                DrawScrollBar();
                this.InvalidateRegion(this);
            }
        }

        public void CallBackRefreshScroll(int scrollX, int scrollY)
        {           
            // Lets the position manager scroll vertically, for example from CheckNeedScroll; the x
            // argument is not used.
            OffSetY = scrollY;
            SetVScrollBarPosition(OffSetY);           
        }

        /// <summary>
        /// Every row height query returns the catalog row height from the style.
        /// </summary>
        public int CallBackGetSingleHeight() { return _treeStyleInfo.CategoryRowHeight; }

        /// <summary>
        /// Selected rows use a stronger brush while this tree holds the family focus.
        /// </summary>
        public Brush CallBackGetRowSelectedBrush()
        {
            if (_focused)
            {
                return _treeStyleInfo.BrushRowSelectedOnFocus;
            }
            else
            {
                return _treeStyleInfo.BrushRowSelectedLoseFocus;
            }
        }

        /// <summary>
        /// Type 1 means selected text and gets the highlight brush only while focused; every other
        /// case uses the normal text brush.
        /// </summary>
        public Brush CallBackGetTextBrush(int type)
        {
            if (type == 1 && _focused)
            {
                return _treeStyleInfo.BrushSelectText;
            }
            else
            {
                return _treeStyleInfo.BrushNormalText;
            }
        }

        public Rectangle CallBackGetWorkRectangle() { return _workRectangle; }

        public StringFormat CallBackGetTextFormat() { return _treeStyleInfo.FormatText; }

        public Size CallBackGetCheckBoxImageSize()
        {
            return _treeStyleInfo.CheckBoxImageSize;
        }

        public Size CallBackGetExpandCollapseImageSize()
        {
            return _treeStyleInfo.ExpandCollapseImageSize;
        }

        public Size CallBackGetExtraButtonImageSize()
        {
            return _treeStyleInfo.ExtraButtonImageSize;
        }

        /// <summary>
        /// 获取水平滚动条高度
        /// </summary>
        /// <returns></returns>
        public int CallBackGetHScrollHeight()
        {
            if (_hScrollBar != null && _hScrollBar.Visible)
            {
                return _scrollBarHeight;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取垂直滚动条宽度
        /// </summary>
        /// <returns></returns>
        public int CallBackGetScrollWidth()
        {
            // The scroll bar width is reported only while PageRows is less than OffSetMaxY.
            if(PageRows < OffSetMaxY)
            {
                return _scrollBarWidth;
            }
            else return 0;
        }

        /// <summary>
        /// Gives the renderer the current drop target, which is null outside a drag.
        /// </summary>
        public TreeNodePositionInfo CallBackGetTreeNodePositionInfo()
        {
            return _dragingTreeNodeInfo;
        }

        //获取规划树的风格信息
        public TreeStyleInfo CallBackGetTreeStyleInfo()
        {
            return _treeStyleInfo;
        }

        /// <summary>
        /// 回调获取扩展按钮
        /// </summary>
        /// <returns></returns>
        public TreeExtraButton CallBackGetExtraButton(TreeNode node)
        {
            // Supplies the shared extra button only for the row under the pointer, and none while
            // the pointer is over the vertical bar. It also sets the cursor and button status
            // using the same kind mapping and codes as the press handler, so hover and press
            // agree. Template-marked nodes get a default cursor and a disabled or unchanged
            // status.
            if (!_showExtraButton) return null;

            //如果鼠标当前处于滚动条范围内 则返回
            if (_vScrollBar.Visible)
            {
                if (_vScrollBar.ClientRectangle.Contains(_currrentMousePosition))
                {
                    return null;
                }
            }
           
            if (_currentMouseOnTreeNode == null) return null;
            IndicatorType type = CollectIndicator.Intance.GetIndicatorType(node.Mark);
            if (_currentMouseOnTreeNode.Id == node.Id
                && _currentMouseOnTreeNode.Text == node.Text &&
                _treeExtraButton != null)
            {
                //判断是否为系统区的模板的节点 是则关闭增删改
                if (_currentMouseOnTreeNode.Mark == CollectIndicatorConst.SystemTemplate_Id)
                {
                    ParentControl.Cursor = Cursors.Default;
                    _treeExtraButton.CreateButtonStatus(CollectIndicatorConst.SystemTemplate_Id, 0, false);
                    return _treeExtraButton;
                }
                if (_currentMouseOnTreeNode.Mark == CollectIndicatorConst.PlanTemplate_id)
                {
                    ParentControl.Cursor = Cursors.Default;
                    if (node.Id == CollectIndicatorConst.PlanTemplate_id_str)
                    {
                        _treeExtraButton.CreateButtonStatus(CollectIndicatorConst.PlanTemplate_id, 0, false);
                    }
                    return _treeExtraButton;
                }
                int i = _treeExtraButton.FindClickButtonIndex(_currrentMousePosition);
                if (_treeExtraButton.IsRootNode(node.Id))
                {
                    ParentControl.Cursor = i == 0 ? Cursors.Hand : Cursors.Default;
                    
                    _treeExtraButton.CreateButtonStatus(0, i,_extraButtonMouseDown);
                }
                else if (node.IsCatalog)
                {
                    ParentControl.Cursor = (i == 0||i==1||i==2) ? Cursors.Hand : Cursors.Default;
                    _treeExtraButton.CreateButtonStatus(2, i,_extraButtonMouseDown);
                }
                else if (type == IndicatorType.CollectIndicator)
                {
                    ParentControl.Cursor = i == 2 ? Cursors.Hand : Cursors.Default;
                    _treeExtraButton.CreateButtonStatus(4, i,_extraButtonMouseDown);
                }
                else
                {
                    ParentControl.Cursor = (i == 1 || i == 2) ? Cursors.Hand : Cursors.Default;
                    _treeExtraButton.CreateButtonStatus(1, i, _extraButtonMouseDown);
                }
                return _treeExtraButton; 
            }
            return null;
        }

        #endregion

        public bool CallBackIsShowExtraButton()
        {
            return _showExtraButton;
        }

        /// <summary>
        /// Called back to switch the host cursor between hand and default.
        /// </summary>
        public void CallBackChangeMouseStyle(bool status)
        {
            ParentControl.Cursor = status ? Cursors.Hand : Cursors.Default;
        }

        #region 鼠标操作响应事件

        #region 节点拖动

        /// <summary>
        /// 拖动操作
        /// </summary>
        /// <param name="sourceNode"></param>
        /// <param name="targetNode"></param>
        private void NodeMove(TreeNode sourceNode, TreeNode targetNode, int operType)
        {
            // Carries out a drop the host has approved. Type 2 appends the source as the last
            // child of the target. Type 1 places it before the target among the target's siblings,
            // and type 3 after it. Any other type changes nothing but still refreshes the layout.
            // Moves onto itself or onto a node in its own ChildNodes are refused.
            if (sourceNode == null || targetNode == null)
                return;
            if (sourceNode.Id == targetNode.Id)
                return;

            if (sourceNode.ChildNodes.FindNodeById(targetNode.Id) != null)
                return;//origin target node is sourceNode.ChildNodes，not drag

            if (operType == 2)
            { //放到目标节点
                sourceNode.BrotherNodes.Remove(sourceNode);
                targetNode.ChildNodes.AddNode(sourceNode);
            }
            else if (operType == 1)
            {
                sourceNode.BrotherNodes.Remove(sourceNode);
                // The target index is read after the source is removed, which keeps it right when
                // both share a parent. Example: siblings [S, X, T]; after removing S, T is at 1,
                // and inserting there gives [X, S, T].
                int targetIndex = targetNode.BrotherNodes.IndexOf(targetNode);
                targetNode.BrotherNodes.InsertNode(targetIndex, sourceNode);
            }
            else if (operType == 3)
            {
                sourceNode.BrotherNodes.Remove(sourceNode);
                int targetIndex = targetNode.BrotherNodes.IndexOf(targetNode);
                if (targetIndex == targetNode.BrotherNodes.Count)
                {
                    targetNode.ChildNodes.AddNode(sourceNode);
                }
                else {
                    targetNode.BrotherNodes.InsertNode(targetIndex+1, sourceNode);
                }
            }

            RefreshNodes();
        }

        /// <summary>
        /// Clears focus on every family member, which includes this tree, and then sets it back on
        /// this one so exactly one tree is drawn as focused.
        /// </summary>
        public void SetTreeChartFamilyFocus()
        {
            if (_treeChartFamily == null ) return;
            foreach (CalveTorTreeChart item in TreeChartFamily)
            {
                item.SetControlFocus(false);
            }
            this.SetControlFocus(true);
        }
        #endregion

        /// <summary>
        /// The renderer reports the focused node's rectangle here, and the FocusedNodeRect property
        /// returns it.
        /// </summary>
        public void CallBackSetFocusedNodeRect(Rectangle rect)
        {
            _focusedNodeRect = rect;
        }
        #endregion

        #region 释放TreeChart资源
        /// <summary>
        /// Releases the scroll bars, collections, handlers, helpers and host links so nothing keeps
        /// the tree or its nodes reachable. The family list is cleared, which also empties the list
        /// other members share. Errors during teardown are logged and not rethrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();

                _vScrollBar = null;
                _hScrollBar = null;

                _dicTreeNode = null;

                if (_treeChartFamily != null)
                {
                    _treeChartFamily.Clear();
                    _treeChartFamily.TrimExcess();
                    _treeChartFamily = null;
                }

                OnSelectNodeChanged = null;
                OnNodeExpanding = null;
                OnNodeCollapseing = null;
                OnNodeRightClick = null;
                OnBlankRightClick = null;
                OnKeyDownEvent = null;
                OnNodeDoubleClickEvent = null;
                OnNodeClickEvent = null;
                OnExtraButtonClickEvent = null;
                OnNodeMoveEvent = null;
                OnNodeListMoveEvent = null;

                OnAddActionEvent = null;
                OnEditActionEvent = null;
                OnDeleteActionEvent = null;
                GuideMouseDown = null;

                OnNodeCheckedChangedEvent = null;

                if (_selectNodeCollection != null)
                {
                    _selectNodeCollection.Dispose();
                }

                ClearData();

                if (_positionManager != null)
                {
                    _positionManager.Dispose();
                }

                _currentClickedNode = null;

                _treeStyleInfo = null;
            
                OnMultiNodeMove = null;
                _mouseDownNode = null;

                if (_treeExtraButton != null)
                {
                    _treeExtraButton.Dispose();
                    _treeExtraButton = null;
                }
               
                _listNode = null;
                nodes = null;
                if (toolTip != null)
                {
                    toolTip.Dispose();
                    toolTip = null;
                }

                ParentChartBase = null;
                ParentControl = null;
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region 编辑按钮相应动画
        /// <summary>
        /// The tooltip appears after 100 ms, reappears at once and hides after 5 s; OnMouseMove
        /// turns it on and off per hovered node.
        /// </summary>
        private void InitToolTip()
        {
            toolTip = new System.Windows.Forms.ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 100;
            toolTip.ReshowDelay = 0;
        }
        #endregion

        #region 触发扩展按钮的动作事件
        /// <summary>
        /// 触发扩展按钮的动作
        /// </summary>
        /// <param name="actionIndex"></param>
        private void InvokeExtraButtonAction(int actionIndex)
        {
            // Maps the pressed button index to an event: 0 add, 1 edit, 2 delete, each raised with
            // the node under the original press; other indexes do nothing.
            if (actionIndex == 0)
            {
                if (OnAddActionEvent != null)
                {
                    OnAddActionEvent(_currentClickedNode);
                }
            }
            else if (actionIndex == 1)
            {
                if (OnEditActionEvent != null)
                {
                    OnEditActionEvent(_currentClickedNode);
                }
            }
            else if (actionIndex == 2)
            {
                if (OnDeleteActionEvent != null)
                {
                    OnDeleteActionEvent(_currentClickedNode);
                }
            }
        }
        #endregion


        #endregion
    }
}
