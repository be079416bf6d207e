/*
 * Lays out the visible rows of a tree control and answers geometry questions about them.
 * RefreshNodeMap walks the node collection depth-first, going into a node's children only when it
 * is expanded. It records each visible node in _orderedNodes and its NodeBounds in _mapBounds,
 * then pushes scroll maximums back through ITreeInfo. Calculate and CalculateCollection fill in
 * missing bounds lazily when GetNodeBounds or IsVisible need them. Stored bounds are in content
 * coordinates; the offsets from SetScollValue are subtracted by the rectangle queries and added by
 * the hit-tests, which scan _mapBounds in enumeration order and use the position found as an index
 * into _orderedNodes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.Tree
{
    #region PositionManager
    public class PositionManager : IDisposable
    {
        #region Private Members

        /// <summary>
        /// Taken once in the constructor; it supplies the paddings, row-height additions and
        /// category row height used in layout and scrolling.
        /// </summary>
        private TreeStyleInfo _treeStyleInfo;
        private TreeNodeCollection _treeNodeCollection;
        private IRenderer _iRenderer;
        private ITreeInfo _iTreeInfo;
        /// <summary>
        /// Current scroll offsets; GetNodeBounds and GetNodeRect subtract them, and the hit-tests
        /// add _scrollY to turn a client y into a content y.
        /// </summary>
        private int _scrollX;
        private int _scrollY;
        private int _scrollMaxX;
        private int _scrollMaxY;

        /// <summary>
        /// Bottom of the laid-out content plus 4. It stays null until a full layout sets it, and
        /// while it is null every comparison against it in GetNodesBetween and GetNodeByPoint is
        /// false.
        /// </summary>
        private int? _totalHeight = null;
        /// <summary>
        /// Right edge of the widest row plus 4, reset at the start of each full layout and reported
        /// as the horizontal scroll maximum.
        /// </summary>
        private int _maxWidth = 0;

        /// <summary>
        /// Visible nodes in display order; null until the first layout, which IsVisible triggers on
        /// demand.
        /// </summary>
        private List<TreeNode> _orderedNodes = null;
        /// <summary>
        /// Entries are created empty and filled one coordinate at a time, so a NodeBounds can have
        /// some values set and others still null.
        /// </summary>
        private Dictionary<TreeNode, NodeBounds> _mapBounds = new Dictionary<TreeNode, NodeBounds>();
        /// <summary>
        /// Only RefreshNodeMap takes this lock.
        /// </summary>
        private object _refreshNodeLock = new object();
        /// <summary>
        /// Whether the previously laid-out row was a catalog; together with the current node's
        /// IsCatalog it picks one of the four heights below.
        /// </summary>
        private bool _bLastNodeCategory = true;
        /// <summary>
        /// DPI-scaled row heights used by CaculateNodeMap, chosen by the kind of the previous row
        /// and of the current row.
        /// </summary>
        private int _heightCTC = DPIHelper.Instance.GetDPIValue(22);
        private int _heightCTL = DPIHelper.Instance.GetDPIValue(21);
        private int _heightLTC = DPIHelper.Instance.GetDPIValue(21);
        private int _heigthLTL = DPIHelper.Instance.GetDPIValue(22);

        #endregion

        #region Public Methods

        public PositionManager(IRenderer iRenderer, ITreeInfo iTreeInfo, TreeNodeCollection treeNodeCollection)
        {
            this._treeNodeCollection = treeNodeCollection;
            this._iRenderer = iRenderer;
            this._iTreeInfo = iTreeInfo;
            this._treeStyleInfo = iTreeInfo.CallBackGetTreeStyleInfo();
        }

        /// <summary>
        /// Only stores the offsets; nothing is recomputed, and the next bounds or hit query
        /// reflects them.
        /// </summary>
        public void SetScollValue(int x, int y)
        {
            this._scrollX = x;
            this._scrollY = y;
        }

        public Size AutoScrollMinSize { get; set; }

        /// <summary>
        /// With no layout yet, Calculate with Coordinates.None builds the ordered list and empty
        /// map entries without measuring anything. The membership check itself is a linear search.
        /// </summary>
        internal bool IsVisible(TreeNode treeNode)
        {
            if (this._orderedNodes == null)
            {
                Calculate(null, Coordinates.None);
            }
            return this._orderedNodes.Contains(treeNode);
        }

        /// <summary>
        /// Records the widest row as the horizontal scroll maximum, so it is only as current as the
        /// last layout.
        /// </summary>
        private int CalculateMaxX()
        {
            this._scrollMaxX = this._maxWidth;
            return _scrollMaxX;
        }

        /// <summary>
        /// Rows beyond one page times the row height, floored at 0: 30 rows, a 440-pixel work area
        /// and singleHeight 22 give (30 - 20) * 22 = 220.
        /// </summary>
        private int CalculateMaxY2(int singleHeight)
        {
            int itemCount = this._mapBounds.Count;
            int pageCount = this._iTreeInfo.CallBackGetWorkRectangle().Height / singleHeight;
            this._scrollMaxY = (itemCount - pageCount) * singleHeight;
            if (_scrollMaxY < 0)
                _scrollMaxY = 0;
            return _scrollMaxY;
        }

        /// <summary>
        /// Sums the stored heights of every mapped node, so the vertical maximum is the full
        /// content height; singleHeight does not enter the result.
        /// </summary>
        private int CalculateMaxY(int singleHeight)
        {
            int itemCount = this._mapBounds.Count;
            int nowHeight = 0;
            foreach (var item in this._mapBounds)
            {
                nowHeight += item.Value.Height.GetValueOrDefault();
            }
            this._scrollMaxY = nowHeight;
            if (_scrollMaxY < 0)
                _scrollMaxY = 0;
            return _scrollMaxY;
        }

        /// <summary>
        /// Whole rows that fit in the work area, by integer division: a 440-pixel area with
        /// singleHeight 22 gives 20, and singleHeight 0 throws DivideByZeroException.
        /// </summary>
        public int CalculatePageSize(int singleHeight)
        {
            int pageCount = this._iTreeInfo.CallBackGetWorkRectangle().Height / singleHeight;
            return pageCount;
        }

        /// <summary>
        /// Returns the node's rectangle in client coordinates. A missing map entry is created
        /// empty. If any requested coordinate is still null, Calculate lays nodes out up to and
        /// including this one, filling only the requested coordinates. Unset values read as 0
        /// before the scroll offset is subtracted.
        /// </summary>
        internal Rectangle GetNodeBounds(TreeNode treeNode, Coordinates required)
        {
            NodeBounds nodeBounds;
            if (!this._mapBounds.TryGetValue(treeNode, out nodeBounds))
            {
                nodeBounds = new NodeBounds();
                this._mapBounds[treeNode] = nodeBounds;
            }
            if ((((required & Coordinates.X) != Coordinates.None) && (!nodeBounds.X.HasValue)) ||
                ((((required & Coordinates.Y) != Coordinates.None) && (!nodeBounds.Y.HasValue)) ||
                 ((((required & Coordinates.Width) != Coordinates.None) && (!nodeBounds.Width.HasValue)) ||
                  ((required & Coordinates.Height) != Coordinates.None) && (!nodeBounds.Height.HasValue))))
            {
                this.Calculate(treeNode, required);
            }
            Rectangle nodeBoundsRectangle = new Rectangle(nodeBounds.X ?? 0, nodeBounds.Y ?? 0, nodeBounds.Width ?? 0, nodeBounds.Height ?? 0);
            nodeBoundsRectangle.X -= this._scrollX;
            nodeBoundsRectangle.Y -= this._scrollY;
            return nodeBoundsRectangle;
        }

        /// <summary>
        /// Returns the visible nodes overlapping the client band from top to bottom. Both ends are
        /// first shifted into content coordinates. The first index comes from FindStartNode (the
        /// first row whose bottom lies below top) and the last from FindEndNode (the first row
        /// starting below bottom, or else the last row), and the range between them is inclusive.
        /// </summary>
        internal TreeNode[] GetNodesBetween(int top, int bottom)
        {
            try
            {
                top = top + this._scrollY;
                bottom = bottom + this._scrollY;
                if (top > bottom || bottom < 0 || top > _totalHeight || _orderedNodes.Count == 0)
                {
                    return new TreeNode[0];
                }
                int nStart,nEnd;
                nStart = FindStartNode(top);
                nEnd = FindEndNode(bottom);
                // A -1 from either finder becomes ~(-1) = 0, so a failed search starts or ends at
                // the first row.
                if (nStart < 0)
                    nStart = ~nStart;
                if (nEnd < 0)
                    nEnd = ~nEnd;

                List<TreeNode> returnNodes = new List<TreeNode>();
                // Rows are de-duplicated by Id: the first row with a given Id is returned, and the
                // Id and text of each later one are collected for a single log message.
                Dictionary<string, string> checkDup = new Dictionary<string, string>();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = nStart; i <= nEnd; i++)
                {
                    if (i < _orderedNodes.Count)
                    {
                        string id = _orderedNodes[i].Id;
                        if (checkDup.ContainsKey(id))
                        {
                            sb.Append(id + "|" + _orderedNodes[i].Text + "|");
                        }
                        else
                        {
                            returnNodes.Add(_orderedNodes[i]);
                            checkDup[id] = id;
                        }
                    }
                }
                if (sb.Length > 0)
                    LogUtility.LogTableMessage("数据中心：树控件- 含有重复的-" + sb.ToString());
                return returnNodes.ToArray();
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                // Any exception is logged, and the caller gets null rather than an empty array.
                return null;
            }
        }

        /// <summary>
        /// Maps a client y to the visible node whose row contains it. Row ranges include both ends,
        /// so a y on the boundary hits the upper row: with rows at 10 (height 21) and 31, y = 31
        /// gives row 0.
        /// </summary>
        internal TreeNode GetNodeByPoint(int y)
        {
            y = y + this._scrollY;
            if (this._orderedNodes == null || y > this._totalHeight || y < 0 || this._orderedNodes.Count == 0)
            {
                return null;
            }
            int i = FindClickNode(y);
            if (_orderedNodes == null || _orderedNodes.Count == 0) return null;
            if (i >= _orderedNodes.Count || i < 0) return null;
            return this._orderedNodes[i];
        }

        /// <summary>
        /// Same hit-test, also classifying where in the row y falls. positonType is left unchanged
        /// when nothing is hit, and exceptions are logged and return null.
        /// </summary>
        internal TreeNode GetNodeByPoint(int y, ref int positonType)
        {
            try
            {
                y = y + this._scrollY;
                if ((y > this._totalHeight || y < 0 || this._orderedNodes.Count == 0))
                {
                    return null;
                }
                int i = FindClickNodeAndPostion(y, ref positonType);
                if (i < 0)
                    return null;
                if (_orderedNodes == null || _orderedNodes.Count == 0) return null;
                if (i >= _orderedNodes.Count || i < 0) return null;
                return this._orderedNodes[i];
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Packs the hit node and its position class for a point; positionType starts at 0, so 0
        /// means no row was hit. Only location.Y is used.
        /// </summary>
        public TreeNodePositionInfo GetNodePositionInfo(Point location)
        {
            try
            {
                TreeNodePositionInfo info = new TreeNodePositionInfo();
                int positionType = 0;
                info.MyTreeNode = this.GetNodeByPoint(location.Y, ref positionType);
                info.PositionType = positionType;
                return info;
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns the stored bounds shifted by the scroll offsets without computing anything. A
        /// node with no entry gives an empty rectangle at the origin, and unset coordinates read as
        /// 0.
        /// </summary>
        internal Rectangle GetNodeRect(TreeNode treeNode)
        {
            NodeBounds nodeBounds;
            if (this._mapBounds.TryGetValue(treeNode, out nodeBounds))
            {
                if (nodeBounds == null)
                {
                    RefreshNodeMap(this._treeNodeCollection);
                }
                int x = nodeBounds.X ?? 0;
                int y = nodeBounds.Y ?? 0;
                int width = nodeBounds.Width ?? 0;
                int height = nodeBounds.Height ?? 0;
                return new Rectangle(x - this._scrollX, y - this._scrollY, width, height);
            }
            else
                return new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Returns the inclusive run of visible nodes between two nodes given in either order,
        /// swapping the indexes into ascending order. If either node is missing from the list its
        /// index is -1 and the result is null. The result is also null when no layout exists or
        /// either argument is null.
        /// </summary>
        public List<TreeNode> GetTreeNodeSpan(TreeNode startNode, TreeNode endNode)
        {
            if (this._orderedNodes != null && startNode != null && endNode != null)
            {
                int index = this._orderedNodes.IndexOf(startNode);
                int index2 = this._orderedNodes.IndexOf(endNode);
                int count;
                if (index2 < index)
                {
                    int i = index;
                    index = index2;
                    index2 = i;
                }
                if (index > _orderedNodes.Count - 1 || index < 0)
                    return null;
                count = index2 - index + 1;
                if (count < 0) count = 0;
                return this._orderedNodes.GetRange(index, count);
            }
            else
                return null;
        }

        /// <summary>
        /// Scrolls so the node is in view. y1 is the node's bottom and y2 the visible bottom above
        /// the horizontal scrollbar, both in content coordinates. It scrolls down only when the
        /// overhang exceeds a quarter of CategoryRowHeight, and then by whole rows.
        /// </summary>
        public void CheckNeedScroll(TreeNode treeNode)
        {
            int top = _iTreeInfo.CallBackGetWorkRectangle().Y;
            int height = _iTreeInfo.CallBackGetWorkRectangle().Height;
            Rectangle nodeRect = this.GetNodeBounds(treeNode, Coordinates.Y | Coordinates.Height);
            int y1 = nodeRect.Y + nodeRect.Height + _scrollY;
            int y2 = top + _scrollY + height - _iTreeInfo.CallBackGetHScrollHeight();
            int offsetSize = _treeStyleInfo.CategoryRowHeight / 4;
            if (y1 - offsetSize > y2)
            {
                int Calcheight = y1 - y2;
                int singleHeight = _iTreeInfo.CallBackGetSingleHeight();
                // Steps by the integer quotient plus one row: an overhang of 30 with singleHeight
                // 22 gives 30 / 22 + 1 = 2 rows, so setY grows by 44.
                int index = Calcheight / singleHeight + 1;
                int setY = _scrollY + index * singleHeight;
                _iTreeInfo.CallBackRefreshScroll(CalculateMaxX(), setY);
            }

            //top如果大于nodeRect.top向上滚
            int y1Top = nodeRect.Y;
            // Both checks use the nodeRect taken before any scrolling, in client coordinates. A
            // node above the work area scrolls up by the gap plus PaddingTop minus 2.
            if (y1Top < top)
            {
                int offsetY = (top - y1Top) + _treeStyleInfo.PaddingTop - 2;
                _iTreeInfo.CallBackRefreshScroll(CalculateMaxX(), _scrollY - offsetY);
            }
        }

        /// <summary>
        /// Variant with no tolerance on the downward check and whole-row steps in both directions,
        /// with the upward target clamped at 0; bTop does not affect the result.
        /// </summary>
        public void CheckNeedScroll(TreeNode treeNode,bool bTop)
        {
            int top = _iTreeInfo.CallBackGetWorkRectangle().Y;
            int height = _iTreeInfo.CallBackGetWorkRectangle().Height;
            Rectangle nodeRect = this.GetNodeBounds(treeNode, Coordinates.Y | Coordinates.Height);
            int y1 = nodeRect.Y + nodeRect.Height + _scrollY;
            int y2 = top + _scrollY + height - _iTreeInfo.CallBackGetHScrollHeight();
            if (y1 > y2)
            {
                int Calcheight = y1 - y2;
                int singleHeight = _iTreeInfo.CallBackGetSingleHeight();
                int index = Calcheight / singleHeight + 1;
                int setY = _scrollY + index * singleHeight;
                _iTreeInfo.CallBackRefreshScroll(CalculateMaxX(), setY);
            }

            //top如果大于nodeRect.top向上滚
            int y1Top = nodeRect.Y + _scrollY;
            if (y1Top < top + _scrollY)
            {
                int offsetY = (top + _scrollY - y1Top);
                int singleHeight = _iTreeInfo.CallBackGetSingleHeight();
                // An upward gap of 10 with singleHeight 22 gives 10 / 22 + 1 = 1 row, so the view
                // scrolls up 22.
                int index = offsetY / singleHeight + 1;
                int setY = _scrollY - index * singleHeight;
                if (setY < 0) setY = 0;
                _iTreeInfo.CallBackRefreshScroll(CalculateMaxX(), setY);
            }
        }

        /// <summary>
        /// Full layout from scratch: clears the map, resets the width and previous-row state, and
        /// lays out every visible node starting at the work-area top plus PaddingTop. It then sets
        /// _totalHeight to the final y plus 4 and reports the new scroll maximums.
        /// </summary>
        public void RefreshNodeMap(TreeNodeCollection treeNodeCollection)
        {
            lock (_refreshNodeLock)
            {
                int startY = _iTreeInfo.CallBackGetWorkRectangle().Y + _treeStyleInfo.PaddingTop;
                _orderedNodes = new List<TreeNode>();
                if (this._mapBounds == null) this._mapBounds = new Dictionary<TreeNode, NodeBounds>();
                if (this._mapBounds.Count != 0) this._mapBounds.Clear();
                int startX = _iTreeInfo.CallBackGetWorkRectangle().X;
                _maxWidth = 0;
                // Starting from false makes the first row take its height from the pair for a
                // non-catalog previous row.
                _bLastNodeCategory = false;
                CaculateNodeMap(treeNodeCollection, startX, ref startY);
                _totalHeight = startY + 4;
                this._iTreeInfo.CallBackRefreshScrollMax(CalculateMaxX(), CalculateMaxY(this._iTreeInfo.CallBackGetSingleHeight()));
            }
        }
        /// <summary>
        /// Depth-first pass in display order. Each node not yet mapped gets X from its indent, Y
        /// from the running ypos, width from MeasureTreeNode and a fixed height. Children are
        /// visited only when the node is expanded, and ypos is passed by ref so the running
        /// position carries across recursion levels.
        /// </summary>
        private void CaculateNodeMap(TreeNodeCollection treeNodeCollection, int startX, ref int ypos)
        {
            try
            {
                for (int i = 0; i < treeNodeCollection.Count; i++)
                {
                    TreeNode treeNode = treeNodeCollection[i];
                    // A node already in the map is neither measured again nor re-added to
                    // _orderedNodes, but its expanded children are still walked.
                    if (!_mapBounds.ContainsKey(treeNode))
                    {
                        NodeBounds nodeBounds = new NodeBounds();
                        _mapBounds.Add(treeNode, nodeBounds);
                        _orderedNodes.Add(treeNode);
                        if (!nodeBounds.X.HasValue)
                        {
                            nodeBounds.X = startX + this._iRenderer.MeasureIndent(treeNode);
                        }
                        if (!nodeBounds.Y.HasValue)
                        {
                            nodeBounds.Y = ypos;
                        }
                        Size nodeSize = this._iRenderer.MeasureTreeNode(treeNode, this._iTreeInfo);
                        if (!nodeBounds.Width.HasValue)
                        {
                            nodeBounds.Width = nodeSize.Width;
                        }

                        int offsetHeight = 0;
                        if (!nodeBounds.Height.HasValue)
                        {
                            // Catalog after catalog uses _heightCTC, leaf after catalog
                            // _heightCTL, catalog after leaf _heightLTC, and leaf after leaf
                            // _heigthLTL. The height from MeasureTreeNode is not used here.
                            if (_bLastNodeCategory)
                            {
                                //显性和隐性的高度不相同
                                if (treeNode.IsCatalog)
                                {
                                    offsetHeight = _heightCTC;
                                }
                                else
                                {
                                    offsetHeight = _heightCTL;
                                }
                            }
                            else
                            {
                                if (treeNode.IsCatalog)
                                {
                                    offsetHeight = _heightLTC;
                                }
                                else
                                {
                                    offsetHeight = _heigthLTL;
                                }
                            }
                            nodeBounds.Height = offsetHeight;
                        }
                        ypos = ypos + offsetHeight;
                        // Right edge relative to the work-area X, plus 4: startX 0, a depth-1
                        // indent of 20 and width 80 give 104.
                        int maxone = ((nodeBounds.X.Value + nodeBounds.Width.Value) - startX + 4);
                        _maxWidth = Math.Max(_maxWidth, maxone);
                        // Updated only for newly mapped nodes, so it reflects the last row
                        // actually laid out.
                        _bLastNodeCategory = treeNode.IsCatalog;
                    }
                    if (treeNode.IsExpanded)//节点展开
                    {
                        CaculateNodeMap(treeNode.ChildNodes, startX, ref ypos);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception ends the loop at this level only; each enclosing call has its own
                // handler and keeps going, and entries added so far remain.
                LogUtility.LogTableMessage("数据中心：树控件 " + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Lazy layout used when bounds are missing. It starts at the work-area top plus 4, not
        /// PaddingTop as in RefreshNodeMap, and fills only the requested coordinates. A null stop
        /// rebuilds _orderedNodes and, when both Y and Height are requested, sets _totalHeight. A
        /// non-null stop ends the walk at that node.
        /// </summary>
        private void Calculate(TreeNode stop, Coordinates required)
        {
            int ypos = _iTreeInfo.CallBackGetWorkRectangle().Y + 4;
            if (stop == null)
            {
                this._orderedNodes = new List<TreeNode>();
            }
            if ((required & Coordinates.X) != 0 && (required & Coordinates.Width) != 0)
            {
                // _maxWidth is reset only when both X and Width are requested, because only then
                // is each visited row's right edge added again.
                _maxWidth = 0;
            }
            CalculateCollection(this._treeNodeCollection, stop, required, ref ypos);
            if (stop == null && (required & Coordinates.Y) != 0 && (required & Coordinates.Height) != 0)
            {
                _totalHeight = ypos + 4;
            }
        }

        /// <summary>
        /// Returns false once stop is reached, so every enclosing level returns at once. Existing
        /// values are kept; only requested coordinates that are still null are filled.
        /// </summary>
        private bool CalculateCollection(TreeNodeCollection nodes, TreeNode stop, Coordinates required, ref int ypos)
        {
            foreach (TreeNode node in nodes)
            {
                NodeBounds bounds;
                if (!this._mapBounds.TryGetValue(node, out bounds))
                {
                    bounds = new NodeBounds();
                    this._mapBounds[node] = bounds;
                }
                if ((required & Coordinates.X) != 0 && (!bounds.X.HasValue))
                {
                    bounds.X = this._iTreeInfo.CallBackGetWorkRectangle().X + this._iRenderer.MeasureIndent(node);
                }
                if ((required & Coordinates.Y) != 0 && (!bounds.Y.HasValue))
                {
                    bounds.Y = ypos;
                }
                // Whenever Height is requested, ypos advances by the measured height plus
                // NodeHeightAddValue, even if the stored height was already set.
                if ((required & Coordinates.Width) != 0 || (required & Coordinates.Height) != 0)
                {
                    Size nodeSize = this._iRenderer.MeasureTreeNode(node, this._iTreeInfo);
                    if (!bounds.Width.HasValue && (required & Coordinates.Width) != 0)
                    {
                        bounds.Width = nodeSize.Width;
                    }
                    if (!bounds.Height.HasValue && (required & Coordinates.Height) != 0)
                    {
                        bounds.Height = nodeSize.Height + this._treeStyleInfo.NodeHeightAddValue;
                    }
                    if ((required & Coordinates.Height) != 0)
                    {
                        System.Diagnostics.Debug.Assert(nodeSize.Height > 0);
                        ypos += (nodeSize.Height + this._treeStyleInfo.NodeHeightAddValue);
                    }
                }
                if ((required & Coordinates.X) != Coordinates.None && (required & Coordinates.Width) != Coordinates.None)
                {
                    this._maxWidth = Math.Max(this._maxWidth, bounds.X.Value + bounds.Width.Value + 4);
                }
                // The stop node's bounds are filled before returning, but its children are not
                // visited.
                if (node == stop)
                {

                    return false;
                }
                if (stop == null)
                {
                    this._orderedNodes.Add(node);
                }
                if (node.IsExpanded)
                {
                    if (!CalculateCollection(node.ChildNodes, stop, required, ref ypos))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Index, in map enumeration order, of the first row whose bottom (Y + Height) lies below
        /// top. A row without Y counts as -1 before its height is added, and a negative sum ends
        /// the search with -1. Not found, or an exception, also gives -1.
        /// </summary>
        private int FindStartNode(int top)
        {
            int i = 0;
            if (_mapBounds == null || _mapBounds.Count == 0)
            {
                return -1;
            }
            try
            {
                foreach (KeyValuePair<TreeNode, NodeBounds> pair in _mapBounds)
                {
                    int y = pair.Value.Y.GetValueOrDefault(-1);
                    y += pair.Value.Height.GetValueOrDefault();
                    if (y < 0)
                        return -1;
                    if (y > top)
                    {
                        return i;
                    }
                    i++;
                }
            }
            catch
            {
            }
            return -1;
        }

        /// <summary>
        /// Index of the first row whose Y lies below bottom, or the last index if every row starts
        /// at or above it. A row without Y returns -1 at once.
        /// </summary>
        private int FindEndNode(int bottom)
        {
            int i = 0;
            if (_mapBounds == null || _mapBounds.Count == 0)
            {
                return -1;
            }
            try
            {
                foreach (KeyValuePair<TreeNode, NodeBounds> pair in _mapBounds)
                {
                    int y = pair.Value.Y.GetValueOrDefault(-1);
                    if (y < 0)
                        return -1;
                    if (y > bottom)
                    {
                        return i;
                    }
                    i++;
                }
            }
            catch
            {
            }
            // Here i equals the entry count, so i - 1 is the last row.
            return i-1;
        }

        /// <summary>
        /// Linear scan returning the map position of the first row whose range Y to Y + Height
        /// contains y, or -1; missing values read as 0.
        /// </summary>
        private int FindClickNode(int y)
        {
            int i = -1;
            if (_mapBounds == null || _mapBounds.Count == 0)
            {
                return i;
            }
            foreach (KeyValuePair<TreeNode, NodeBounds> pair in _mapBounds)
            {
                i++;
                int nowY = pair.Value.Y.GetValueOrDefault();
                int nowHeight = pair.Value.Height.GetValueOrDefault();
                int startY = nowY;
                int endyY = nowY + nowHeight;

                if (y >= startY && y <= endyY)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same scan, also setting positionType by where y falls in the row: 1 in the top quarter,
        /// 2 in the middle half, 3 in the bottom quarter. For a row at 100 with height 20, y
        /// 100-104 gives 1, 105-114 gives 2 and 115-120 gives 3.
        /// </summary>
        private int FindClickNodeAndPostion(int y, ref int positionType)
        {
            int i = -1;
            if (_mapBounds == null || _mapBounds.Count == 0)
            {
                return i;
            }
            try
            {
                foreach (KeyValuePair<TreeNode, NodeBounds> pair in _mapBounds)
                {
                    i++;
                    int nowY = pair.Value.Y.GetValueOrDefault();
                    int nowHeight = pair.Value.Height.GetValueOrDefault();
                    int startY = nowY ;
                    int endyY = nowY + nowHeight ;

                    if (y >= startY && y <= endyY)
                    {
                        if (y < startY + 0.25 * nowHeight)
                            positionType = 1;
                        else if (y < startY + 0.75 * nowHeight)
                            positionType = 2;
                        else
                            positionType = 3;
                        return i;
                    }
                }
            }
            catch
            {
            }
            return -1;
        }

        #endregion

        /// <summary>
        /// After this _orderedNodes is null, so IsVisible would lay the tree out again.
        /// </summary>
        public void Dispose()
        {
            if (this._orderedNodes != null) this._orderedNodes = null;
            this._mapBounds.Clear();
        }
    }

    /// <summary>
    /// Each coordinate is nullable so layout can fill them one at a time; null means not yet
    /// computed and reads as 0 in the rectangle getters. Copy returns a separate instance with the
    /// same four values.
    /// </summary>
    public sealed class NodeBounds
    {
        internal int? X;
        internal int? Y;
        internal int? Width;
        internal int? Height;

        public NodeBounds Copy()
        {
            NodeBounds bounds = new NodeBounds();
            bounds.X = X;
            bounds.Y = Y;
            bounds.Width = Width;
            bounds.Height = Height;
            return bounds;
        }
    }


    //StackModel
    public class StackModel<T>
    {
        /// <summary>
        /// Items are kept in push order alongside a trace of pushed ids. Pull removes the item but
        /// never its id, so HasVisit reports any id ever pushed.
        /// </summary>
        private List<T> _dataCollection;
        private List<string> _visitTrace;
        //ID 字段名字
        private string _idName;

        /// <summary>
        /// id names the property whose value is read from each pushed item.
        /// </summary>
        public StackModel(string id)
        {
            _dataCollection = new List<T>();
            _visitTrace = new List<string>();
            _idName = id;
        }

        /// <summary>
        /// The item is added before its id is read by reflection. If the property is absent or its
        /// value is null, the resulting exception is logged and the item stays without a trace
        /// entry.
        /// </summary>
        public void Push(T data)
        {
            try
            {
                this._dataCollection.Add(data);
                string ID = this._idName;
                var s = data.GetType().GetProperty(ID).GetValue(data, null);
                this._visitTrace.Add(s.ToString());
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the last item; on an empty stack RemoveAt(-1) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Pull()
        {
            this._dataCollection.RemoveAt(this._dataCollection.Count - 1);
        }

        /// <summary>
        /// Exact, case-sensitive match against the string form of pushed ids.
        /// </summary>
        public bool HasVisit(string id)
        {
            if (this._visitTrace.Contains(id))
                return true;
            else
                return false;
        }
    }

    #endregion
}
