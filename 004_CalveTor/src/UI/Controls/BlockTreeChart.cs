/*
 * Shows a flat TableChart as a tree of sectors with check boxes that can be checked, unchecked or
 * half checked. SetDataSource links Node objects into nodeDict and levelIdDict, then flattens the
 * expanded nodes in display order into idList, which becomes the table's CodeList. The table asks
 * for its visible rows through FillDataChanged, and FillData copies each node's text, expand state
 * and check state into the row objects for the window between fRowIndex and lRowIndex. Arrow and
 * check-box clicks come back through TreeNodeExpandCheckedStatusClick: a toggle rebuilds idList,
 * while a check spreads down through CheckedStatus and up through HalfStatus. Both paths end in
 * FillData and a table refresh, and checkedIdList and halfCheckedList hold the check state that
 * each FillData pass reads.
 */
namespace CalveTor.UI.Controls
{
    using CalveTor.Global;
    using CalveTor.UI.Base;
    using CalveTor.UI.Module.Analysis.BlockBrowser;
    using CalveTor.UI.Module.Analysis.Tree;
    using CalveTor.UI.Module.Analysis.Table;
    using CalveTor.UI.Module.Analysis.TableNew;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public class BlockTreeChart : ChartBase
    {
        /// <summary>
        /// Inner table that draws the rows. Its three columns are added in the constructor, and
        /// index 2 is the tree column that IsShowCheckedBox and OnSizeChanged address.
        /// </summary>
        private TableChart table;
        /// <summary>
        /// Row objects handed over by the last FillDataChanged. FillData writes into them by offset
        /// from fRowIndex.
        /// </summary>
        private List<GarmeRia> rows;
        /// <summary>
        /// First and end indexes of the visible window. FillData fills lRowIndex - fRowIndex rows,
        /// starting at idList[fRowIndex].
        /// </summary>
        private int fRowIndex;
        private int lRowIndex;

        /// <summary>
        /// Holds every node by Id, roots included, and is filled by SetDataSource and BuildTree.
        /// Other methods index it directly, so an unknown Id throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, Node> nodeDict;

        /// <summary>
        /// Ids of the visible nodes in display order. It is a pre-order walk that enters a node's
        /// children only when that node is expanded, and table row i shows idList[i].
        /// </summary>
        private List<string> idList;
        /// <summary>
        /// Ids of fully checked nodes. CheckedIdList returns this list, and ReverChecked swaps in a
        /// new list object.
        /// </summary>
        private List<string> checkedIdList;
        /// <summary>
        /// Node Ids grouped by Depth. HalfStatus scans the list at Depth - 1 to find a node's
        /// parent, and NodeToList starts from the list at key 1.
        /// </summary>
        private Dictionary<int, List<string>> levelIdDict;
        /// <summary>
        /// Ids of parents that get a partial mark: some but not all of their children are checked,
        /// or one of their children is itself half checked.
        /// </summary>
        private List<string> halfCheckedList;
        private bool isFirst;
        private int checkedBoxWidth;
        private int treeArrowWidth;
        /// <summary>
        /// Top-level nodes from the last SetDataSource call. Arrow clicks rebuild idList by walking
        /// down from these nodes.
        /// </summary>
        private List<Node> rootNodeList;
        private Font cellFont;

        public TableChart Table
        {
            get
            {
                return table;
            }
        }

        /// <summary>
        /// 所有树节点
        /// </summary>
        public Dictionary<string, Node> NodeDict
        {
            get
            {
                return nodeDict;
            }
        }
        /// <summary>
        /// 勾选的数据
        /// </summary>
        public List<string> CheckedIdList
        {
            get
            {
                return checkedIdList;
            }
        }

        /// <summary>
        /// 设置单元格字体
        /// </summary>
        public Font CellFont
        {
            set
            {
                cellFont = value;
            }
        }

        /// <summary>
        /// 设置树列是否显示多选框
        /// </summary>
        public bool IsShowCheckedBox
        {
            get
            {
                // Reads and writes the tree column at index 2, so this property works only after
                // the constructor has added the three columns.
                return table.ColumnList[2].ShowCheckedBox;
            }
            set
            {
                table.ColumnList[2].ShowCheckedBox = value;
            }
        }

        /// <summary>
        /// 箭头与文字的间隔
        /// </summary>
        public int ArrowPadding
        {
            get;
            set;
        }

        /// <summary>
        /// 箭头与文字的间隔
        /// </summary>
        public int CheckBoxPadding
        {
            get;
            set;
        }

        /// <summary>
        /// 多选框与文字的间隔
        /// </summary>
        public int StringPadding
        {
            get;
            set;
        }

        /// <summary>
        /// 相应节点是否显示多选框
        /// </summary>
        public Dictionary<string, bool> NodeIdShowCheckedBox
        {
            // Created empty in the constructor. Setting it to null is tolerated, because
            // CheckedStatus and FillData test for null before using it.
            get;
            set;
        }

        /// <summary>
        /// 整行背景图
        /// </summary>
        public List<Image> ImageList
        {
            // FillData passes this list, and the hover and click lists below it, to the tree cell
            // only when the table's IsMouseHoverRowBackground is set.
            get;
            set;
        }

        /// <summary>
        /// 鼠标移到行上面背景图
        /// </summary>
        public List<Image> ImageHoverList
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标点击行时背景图
        /// </summary>
        public List<Image> ImageClickList
        {
            get;
            set;
        }

        /// <summary>
        /// Sets up the check containers and the paddings, which are 10, 6 and 5 before DPI scaling.
        /// It then builds the inner table with three columns: a zero-width sequence column, a
        /// zero-width Id column and a 200-wide tree column.
        /// </summary>
        public BlockTreeChart(Control pCon)
        {
            ParentControl = pCon;
            isFirst = true;
            rootNodeList = new List<Node>();
            nodeDict = new Dictionary<string, Node>();//存储所有节点
            idList = new List<string>();//存储需要显示的数据（比如未展开收起的节点不需要显示的数据）
            checkedIdList = new List<string>();//保存权限板块有关的勾选项
            halfCheckedList = new List<string>();
            levelIdDict = new Dictionary<int, List<string>>();
            cellFont = FontManager.CurrentFont.FontMicFont10;
            NodeIdShowCheckedBox = new Dictionary<string, bool>();
            ArrowPadding = DPIHelper.Instance.GetDPIValue(10);
            CheckBoxPadding = DPIHelper.Instance.GetDPIValue(6);
            StringPadding = DPIHelper.Instance.GetDPIValue(5);

            // The table is created with this chart's ParentControl, so ParentControl has to be
            // assigned before this line.
            table = new TableChart(ParentControl);
            table.Property.IsAllowSelectedColumn = true;
            table.Property.IsDistinguishOddRow = true;
            table.Property.IsDrawBoder = true;
            table.Property.IsHasFrozenLine = true;
            table.Property.IsHasNullDefaultValue = true;
            table.Property.IsForbiddenHScrollBar = true;
            table.Property.IsDrawCellBorder = false;
            table.Property.IsShowHeader = false;
            table.SelectRowChange += new TableChart.SelectRowChangeHandler(Table_SelectRowChange);

            treeArrowWidth = table.Style.Tree_Collapse_Image.Width;
            checkedBoxWidth = table.Style.CheckBoxImage.Width;

            // Column order matters: FillData writes CellList[0], [1] and [2] in this same order.
            CyviRa header = table.AddColumn("序号", null, true, ColumnMode.NumberColumn, false, -1, true);
            header.Width = DPIHelper.Instance.GetDPIValue(0);
            header.ShowParam = false;
            header = table.AddColumn("编码", null, true, ColumnMode.TextColumn, false, -1, true);
            header.ShowParam = false;
            header.Width = 0;
            header.DataType = EmCore.Utils.DataType.STRING;
            header.IndicatorId = -1;
            header = table.AddColumn("板块名称", null, true, ColumnMode.TreeColumn, false, -1, true);
            header.ShowParam = false;
            header.Width = DPIHelper.Instance.GetDPIValue(200);
            header.ShowCheckedBox = true;
            header.DataType = EmCore.Utils.DataType.STRING;
            header.IndicatorId = -2;
            table.FillDataChanged += new TableChart.FillDataChangedHandler(Table_FillDataChanged);
            table.TreeNodeExpandCheckedStatusClick += new TableChart.TreeNodeExpandCheckedStatusClickHandler(Table_TreeNodeExpandCheckedStatusClick);

            Charts.Add(table);
        }

        /// <summary>
        /// 查找板块节点Id
        /// </summary>
        /// <param name="id">节点Id</param>
        /// <param name="secCodeName">证券代码</param>
        private void Table_SelectRowChange(string id, string secCodeName)
        {
            // Forwards the table's row selection, unchanged, to this chart's own SelectRowChange
            // subscribers.
            if (SelectRowChange != null)
                SelectRowChange(id, secCodeName);
        }

        /// <summary>
        /// 展开收缩按钮、勾选点击事件
        /// </summary>
        /// <param name="isArrowClick">箭头是否点击，反之多选框点击</param>
        /// <param name="nodeId">节点ID</param>
        /// <param name="isClickCheckBox">是否点击多选框</param>
        /// <returns></returns>
        private bool Table_TreeNodeExpandCheckedStatusClick(bool isArrowClick, string nodeId, bool isClickCheckBox)
        {
            // Any exception is logged and swallowed, including a KeyNotFoundException for an
            // unknown nodeId. True is returned on every path.
            try
            {
                if (isClickCheckBox)
                {
                    //多选框
                    Node node = nodeDict[nodeId];//当前操作的节点
                    // A forbidden node ignores the click, and the table is not refreshed.
                    if (node.IsForbid) return true;
                    // The new state is the opposite of membership in checkedIdList. A half-checked
                    // node is not in that list, so clicking it checks it and its whole subtree.
                    bool isChecked = !checkedIdList.Contains(nodeId);
                    List<string> changedIdList = new List<string>();
                    // CheckedStatus sets the subtree first, and HalfStatus then recomputes the
                    // ancestors from those results, so this order has to hold. Subscribers get the
                    // ids that CheckedStatus recorded.
                    CheckedStatus(node, isChecked, ref changedIdList);
                    HalfStatus(node);
                    if (CheckedChangedChanged != null)
                        CheckedChangedChanged(changedIdList, isChecked);
                }
                else
                {
                    //箭头 
                    Node node = nodeDict[nodeId];//当前操作的节点
                    // Flipping IsExpand alone changes nothing on screen. idList has to be rebuilt
                    // from the roots, and its new length has to be pushed to the table below.
                    node.IsExpand = !node.IsExpand;

                    idList.Clear();
                    idList.TrimExcess();
                    NodeExpandChanged(rootNodeList);
                }
                // Both branches end here. The table gets the new list and row count before
                // FillData repaints the current window.
                table.CodeList = idList;
                table.RowCount = idList.Count;
                FillData();
                table.Refresh();
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心-BlockTree：" + e.Message + e.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// 树节点展开收缩
        /// </summary>
        /// <param name="nodeList"></param>
        private void NodeExpandChanged(List<Node> nodeList)
        {
            // Only appends, so callers clear idList first. Example: root A is expanded with
            // children A1 and A2, and root B is collapsed with child B1; the list becomes A, A1,
            // A2, B.
            foreach (Node childNode in nodeList)
            {
                idList.Add(childNode.Id);
                if (childNode.ChildNodeList != null && childNode.IsExpand)
                {
                    NodeExpandChanged(childNode.ChildNodeList);
                }
            }
        }

        /// <summary>
        /// 保存选中的内容，递归勾选父节点下所有子节点，记录勾选的子节点
        /// </summary>
        /// <param name="node"></param>
        /// <param name="isChecked"></param>
        /// <param name="idList">勾选的子节点</param>
        private void CheckedStatus(Node node, bool isChecked, ref List<string> idList)
        {
            // Removing the half mark first lets the node go straight to checked or unchecked.
            // HalfStatus recomputes the ancestors afterwards.
            halfCheckedList.Remove(node.Id);
            if (isChecked)
            {
                // With custom check boxes, a node is added only when it shows a box, either by its
                // own flag or through NodeIdShowCheckedBox. As in FillData, the dictionary test
                // here needs the key to exist and its value to be true.
                if (table.Property.IsCustomerShowCheckedBox)
                {
                    //不是每个节点都显示多选框
                    if (!checkedIdList.Contains(node.Id) && (node.IsShowCheckBox || (NodeIdShowCheckedBox != null && NodeIdShowCheckedBox.ContainsKey(node.Id) && NodeIdShowCheckedBox[node.Id])))
                    {
                        this.checkedIdList.Add(node.Id);
                        idList.Add(node.Id);
                    }
                }
                else
                {
                    //每个节点都显示多选框
                    if (!checkedIdList.Contains(node.Id))
                    {
                        this.checkedIdList.Add(node.Id);
                        idList.Add(node.Id);
                    }
                }
            }
            else
            {
                // Unchecking records every node of the subtree, even nodes that were not checked.
                // Checking records only the nodes it newly adds.
                this.checkedIdList.Remove(node.Id);
                idList.Add(node.Id);
            }
            // ChildNodeList is read without a null test, so every node that reaches this line
            // needs a non-null child list.
            if (node.ChildNodeList.Count > 0)
            {
                foreach (Node childNode in node.ChildNodeList)
                {
                    CheckedStatus(childNode, isChecked, ref idList);
                }
            }
        }

        /// <summary>
        /// 递归当前节点的每级父节点状态
        /// </summary>
        /// <param name="node"></param>
        private void HalfStatus(Node node)
        {
            // Depth 1 is treated as the top level, so there is no parent to update and the
            // recursion stops.
            if (node.Depth <= 1) return;
            // Finds the parent by scanning every id one level up and matching node.Pid. If that
            // level key is missing, this line throws.
            foreach (string pId in levelIdDict[node.Depth - 1])
            {
                Node parentNode = nodeDict[pId];
                if (node.Pid != parentNode.Id ) continue;
                int checkCount = 0;
                int halfCount = 0;
                foreach (Node childNode in parentNode.ChildNodeList)
                {
                    if (checkedIdList.Contains(childNode.Id)) checkCount++;
                    if (halfCheckedList.Contains(childNode.Id)) halfCount++;
                }
                // Half checked when the checked-child count is strictly between zero and the child
                // total, or when any child is half checked. Example: 2 of 3 children checked and
                // none half checked gives true; 3 of 3 checked gives false.
                bool isHalfChecked = !(parentNode.ChildNodeList.Count == checkCount || checkCount <= 0) || halfCount > 0;
                bool isChange = false;
                if (isHalfChecked)
                {
                    if (!halfCheckedList.Contains(parentNode.Id))
                    {
                        halfCheckedList.Add(parentNode.Id);
                    }
                    if (checkedIdList.Contains(parentNode.Id))
                    {
                        // isChange records that the parent's own checked membership flipped, which
                        // is what triggers the recursive call below.
                        isChange = true;
                        checkedIdList.Remove(parentNode.Id);
                    }
                }
                else
                {
                    halfCheckedList.Remove(parentNode.Id);
                    // Not half checked means either no child or every child is checked. In the
                    // second case the parent becomes checked; an already checked parent is removed
                    // only when no child is checked.
                    if (!checkedIdList.Contains(parentNode.Id) && checkCount == parentNode.ChildNodeList.Count)
                    {
                        isChange = true;
                        if (!checkedIdList.Contains(parentNode.Id))
                            checkedIdList.Add(parentNode.Id);
                    }
                    else
                    {
                        if (checkedIdList.Contains(parentNode.Id))
                        {
                            if (checkCount == 0)
                            {
                                checkedIdList.Remove(parentNode.Id);
                                isChange = true;
                            }
                        }
                    }
                }
                if (isChange)
                {
                    // The parent's own check flipped, so its parent has to be re-evaluated with
                    // the parent counted as a checked or unchecked child.
                    HalfStatus(parentNode);
                }

                //递归下级结束后再递归更新上级状态
                if (nodeDict.ContainsKey(node.Pid))
                    HalfParentNodeStatus(nodeDict[node.Pid]);
                // Only one parent can match Pid, so the scan stops after it.
                break;
            }
        }

        /// <summary>
        /// 递归所有父节点是否为半勾选
        /// </summary>
        /// <param name="node"></param>
        private void HalfParentNodeStatus(Node node)
        {
            // Updates only this node's half mark from its children and never its checked
            // membership. It then climbs through Pid until Depth 1 or a parent missing from
            // nodeDict, which refreshes half marks on ancestors that HalfStatus did not revisit.
            int checkCount = 0;
            int halfCount = 0;
            foreach (Node childNode in node.ChildNodeList)
            {
                if (checkedIdList.Contains(childNode.Id)) checkCount++;
                if (halfCheckedList.Contains(childNode.Id)) halfCount++;
            }
            bool isHalfChecked = !(checkCount <= 0 || checkCount == node.ChildNodeList.Count) || halfCount > 0;
            if (isHalfChecked)
            {
                if (!halfCheckedList.Contains(node.Id)) halfCheckedList.Add(node.Id);
            }
            else
            {
                halfCheckedList.Remove(node.Id);
            }
            if (node.Depth > 1)
            {
                if (nodeDict.ContainsKey(node.Pid))
                    HalfParentNodeStatus(nodeDict[node.Pid]);
            }
        }

        #region 树形菜单事件
        /// <summary>
        /// 当数据变化时，表格控件请求数据作为对象重新填充表格控件，在该函数中获得数组：准备好数据，替换现有的数据，然后触发Invalidate重绘
        /// </summary>
        /// <param name="rowList"></param>
        /// <param name="firstRowIndex"></param>
        /// <param name="lastRowIndex"></param>
        /// <param name="firstFrozenColumnIndex"></param>
        /// <param name="lastFrozenColumnIndex"></param>
        /// <param name="firstColumnIndex"></param>
        /// <param name="lastColumnIndex"></param>
        /// <param name="chartId"></param>
        /// <param name="isScrollBar"></param>
        private void Table_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // Stores the requested window and the row objects. Later FillData calls, after clicks
            // or ReverChecked, can then refill the same rows without waiting for a new request.
            rows = rowList;
            fRowIndex = firstRowIndex;
            lRowIndex = lastRowIndex;

            FillData();
        }

        /// <summary>
        /// 刷新表格数据
        /// </summary>
        private void FillData()
        {
            // Example: fRowIndex 20 and lRowIndex 35 fill 15 rows, and rows[0] shows idList[20]
            // with sequence number 21. Before the first FillDataChanged both indexes are 0, so
            // nothing is touched while rows is still null.
            int count = lRowIndex - fRowIndex;//计算需要刷新几行数据
            for (int i = 0, j = fRowIndex; i < count; i++)
            {
                // Stops when the window runs past the end of idList, for example after a collapse
                // shortens the list. The remaining rows keep their previous contents.
                if (j > idList.Count - 1) return;
                string id = idList[j];
                Node node = nodeDict[id];
                GarmeRia row = rows[i];
                row.CellList[0].CellValue = (j + 1).ToString();//数据源的第一列是顺序号
                row.CellList[1].CellValue = id;//数据源的第二列是编码
                row.CellList[2].CellValue = node.Text;
                row.CellList[2].IsExpand = node.IsExpand;
                // The checked and half-checked flags are read live from the two lists. A change to
                // those lists appears after the next FillData and Refresh.
                row.CellList[2].IsChecked = checkedIdList.Contains(id);
                row.CellList[2].IsCatalog = node.IsCatalog;
                row.CellList[2].IsHasChild = node.ChildNodeList.Count > 0;
                row.CellList[2].Level = node.Depth;
                row.CellList[2].IsShowButton = node.IsShowButton;
                row.CellList[2].CellFont = cellFont;
                // As in CheckedStatus, an entry in NodeIdShowCheckedBox shows a box here only
                // when its value is true.
                row.CellList[2].IsShowCheckedBox = node.IsShowCheckBox || ( NodeIdShowCheckedBox != null && NodeIdShowCheckedBox.ContainsKey(id ) && NodeIdShowCheckedBox[id] );
                row.CellList[2].ArrowPadding = ArrowPadding;
                row.CellList[2].CheckBoxPadding = CheckBoxPadding;
                row.CellList[2].StringPadding = StringPadding;
                row.CellList[2].IsHalfCheck = halfCheckedList.Contains(id);
                row.CellList[2].IsForbid = node.IsForbid;
                if (table.Property.IsMouseHoverRowBackground)
                {
                    row.CellList[2].ImageList = ImageList;
                    row.CellList[2].ImageHoverList = ImageHoverList;
                    row.CellList[2].ImageClickList = ImageClickList;
                }
                j++;
            }
        }

        /// <summary>
        /// 构建树，递归加载初始化树
        /// </summary>
        /// <param name="pid">父节点Id</param>
        /// <param name="nodeList">节点数据集合</param>
        private void BuildTree(string pid, List<Node> nodeList)
        {
            // Finds the nodes whose Pid equals pid. Each one is registered in nodeDict and
            // levelIdDict, appended to its parent's ChildNodeList in nodeList order, and removed
            // from nodeList so later searches scan fewer items.
            List<Node> curNodeList = nodeList.FindAll((Node t) => t.Pid == pid);
            if (curNodeList != null && curNodeList.Count > 0)
            {
                List<string> idList = new List<string>();
                for (int i = 0; i < curNodeList.Count; i++)
                {
                    Node subNode = curNodeList[i];
                    nodeDict[subNode.Id] = subNode;
                    // Removing here does not disturb the loop, because the loop walks curNodeList,
                    // a separate list built by FindAll.
                    nodeList.Remove(subNode);
                    idList.Add(subNode.Id);
                    // The parent has to be in nodeDict already to receive the child. SetDataSource
                    // adds the roots before it calls BuildTree.
                    if (nodeDict.ContainsKey(pid)) nodeDict[pid].ChildNodeList.Add(subNode);
                    
                    if (levelIdDict.ContainsKey(subNode.Depth))
                    {
                        levelIdDict[subNode.Depth].Add(subNode.Id);
                    }
                    else
                    {
                        levelIdDict[subNode.Depth] = new List<string> { subNode.Id };
                    }
                }
                // Recursion starts only after all siblings are registered. Each sibling then
                // collects its own children from what is left of nodeList.
                for (int i = 0; i < idList.Count; i++)
                {
                    string id = idList[i];
                    BuildTree(id, nodeList);
                }
            }
        }

        /// <summary>
        /// 节点集合到List的转换（第一级节点）
        /// </summary>
        /// <param name="id">节点ID</param>
        private void NodeToList(string id)
        {
            // Rebuilds idList from the depth-1 ids in levelIdDict, in registration order,
            // descending only into expanded nodes. Without a depth-1 entry, the lookup below
            // throws.
            idList.Clear();
            if (levelIdDict == null || levelIdDict.Count == 0) return;
            List<string> pidList = levelIdDict[1];
            foreach (string Id in pidList)
            {
                idList.Add(Id);
                if (nodeDict[Id].IsExpand && nodeDict[Id].ChildNodeList.Count > 0)
                    NodeToList(nodeDict[Id].ChildNodeList);
            }
        }

        /// <summary>
        /// 节点集合到List的转换
        /// </summary>
        /// <param name="nodeList">节点集合</param>
        private void NodeToList(List<Node> nodeList)
        {
            foreach (Node node in nodeList)
            {
                idList.Add(node.Id);
                if (nodeDict[node.Id].IsExpand && nodeDict[node.Id].ChildNodeList.Count > 0)
                    NodeToList(nodeDict[node.Id].ChildNodeList);
            }
        }

        /// <summary>
        /// 反选，取消所有选项，选择其他节点
        /// </summary>
        public void ReverChecked()
        {
            // Every node that was neither checked nor half checked becomes checked, and all others
            // are cleared. Half marks stay as they were, and CheckedChangedChanged is not raised.
            List<string> lastCheckedIdList = new List<string>();
            foreach (string id in nodeDict.Keys)
            {
                if (checkedIdList.Contains(id) || halfCheckedList.Contains(id)) continue;
                lastCheckedIdList.Add(id);
            }
            this.checkedIdList.Clear();
            // The field now points to a new list object, so a list obtained earlier through
            // CheckedIdList no longer follows the chart.
            this.checkedIdList = lastCheckedIdList;
            FillData();
            table.Refresh();
        }

        /// <summary>
        /// 为了树形显示，强行把板块设置为兄弟节点
        /// </summary>
        /// <param name="rootNodes">兄弟节点的父节点</param>
        /// <param name="nList">兄弟节点</param>
        public void SetDataSource(List<Node> rootNodes, List<Node> nList)
        {
            // Resets all derived state, including every check, so checks have to be applied again
            // with SetCheckedList afterwards.
            nodeDict.Clear();
            idList.Clear();
            this.checkedIdList.Clear();
            levelIdDict.Clear();
            halfCheckedList.Clear();
            rootNodeList.Clear();
            // AddRange runs before the null test below, so rootNodes must not be null.
            rootNodeList.AddRange(rootNodes);
            if (rootNodes != null && rootNodes.Count > 0)
            {
                // BuildTree works on a copy because it removes attached nodes from its list, which
                // leaves the caller's nList unchanged. Nodes whose Pid matches no reached parent
                // are never attached and never shown.
                List<Node> childrenList = new List<Node>();
                if (nList != null && nList.Count > 0) childrenList.AddRange(nList);
                foreach (Node node in rootNodes)
                {
                    nodeDict[node.Id] = node;
                    if (levelIdDict.ContainsKey(node.Depth))
                    {
                        levelIdDict[node.Depth].Add(node.Id);
                    }
                    else
                    {
                        levelIdDict[node.Depth] = new List<string> { node.Id };
                    }
                    BuildTree(node.Id, childrenList);
                }
            }
            // The roots are always listed. Their IsExpand values, as given, decide which
            // descendants appear at first.
            NodeExpandChanged(rootNodes);
            table.CodeList = idList;
            table.RowCount = idList.Count;
            FillData();
            table.Refresh();
        }


        /// <summary>
        /// 获取勾选的板块名称集合
        /// </summary>
        /// <returns></returns>
        public List<string> GetCheckedBlockNameList()
        {
            // Maps the checked ids to node texts in check order and keeps only the first of any
            // repeated text. An id missing from nodeDict throws.
            List<string> nameList = new List<string>();
            foreach (string id in this.checkedIdList)
            {
                string text = nodeDict[id].Text;
                if (nameList.Contains(text))
                    continue;
                nameList.Add(text);
            }
            return nameList;
        }
        #endregion

        /// <summary>
        /// 调用FillData(),刷新表格数据
        /// </summary>
        public void UpdateData()
        {
            // Any error from FillData or Refresh is swallowed without logging.
            try
            {
                FillData();
                table.Refresh();
            }
            catch { }
        }

        /// <summary>
        /// 定位要查找的行
        /// </summary>
        /// <param name="id">节点ID</param>
        public void FixRow(string id)
        {
            // Scrolls only if the id is currently in idList, that is, already visible. Unlike
            // SearchFixRow, this does not expand collapsed ancestors.
            if (string.IsNullOrEmpty(id)) return;
            bool isLocate = false;
            for (int i = 0; i < idList.Count; i++)
            {
                if (idList[i] == id)
                {
                    table.FixRowToFirst(i, id);
                    isLocate = true;
                    break;
                }
            }
            if (isLocate)
            {
                FillData();
                table.Refresh();
            }
        }

        /// <summary>
        /// 查找并定位树节点
        /// </summary>
        /// <param name="idPath">要查找的节点Id</param>
        public void SearchFixRow(string idPath)
        {
            // idPath is a chain of ids separated by slashes, such as "A/A1/A12". Each known id on
            // the chain is expanded, so the last node becomes visible; the list is then rebuilt
            // and that row is scrolled to the top.
            if (nodeDict == null || nodeDict.Count == 0 || string.IsNullOrEmpty(idPath)) return;
            // RemoveEmptyEntries drops the empty pieces left by leading, trailing or doubled
            // slashes.
            string[] idArr = idPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in idArr)
            {
                if (nodeDict.ContainsKey(item))
                {
                    if (!nodeDict[item].IsExpand)
                        nodeDict[item].IsExpand = true;
                }
            }
            string id = idArr[idArr.Length - 1];
            NodeToList(id);
            table.CodeList = idList;
            table.RowCount = idList.Count;
            for (int i = 0; i < idList.Count; i++)
            {
                if (idList[i] == id)
                {
                    table.FixRowToFirst(i, id);
                    UpdateData();//更新表格数据
                    break;
                }
            }
        }
        
        /// <summary>
        /// 外部设置勾选（权限板块列表使用）
        /// </summary>
        /// <param name="cIdList">勾选列表</param>
        public void SetCheckedList(List<string> cIdList)
        {
            // Replaces all checks. Each given id and its box-showing descendants are checked
            // through CheckedStatus, and half marks are then rebuilt from scratch. Passing null
            // clears the checks without recomputing half marks or repainting.
            this.checkedIdList.Clear();
            if (cIdList != null)
            {
                // This local list only fills CheckedStatus's ref parameter and is then discarded.
                // No event is raised here.
                List<string> idList = new List<string>();
                foreach (string Id in cIdList)
                {
                    CheckedStatus(nodeDict[Id], true, ref idList);
                }
                SetHalfCheckedList(cIdList);
                FillData();
                table.Refresh();
            }
        }

        /// <summary>
        /// 根据勾选计算半勾选
        /// </summary>
        /// <param name="cIdList"></param>
        private void SetHalfCheckedList(List<string> cIdList)
        {
            // Half marks are cleared first, then recomputed upward from each given id, so marks
            // left from earlier checks do not survive.
            halfCheckedList.Clear();
            foreach (string Id in cIdList)
            {
                HalfStatus(nodeDict[Id]);
            }
        }

        /// <summary>
        /// Raised after a check-box click, with the ids that CheckedStatus recorded and the new
        /// state.
        /// </summary>
        public delegate void CheckedChangedHandler(List<string> checkedIdList, bool isChecked);
        public event CheckedChangedHandler CheckedChangedChanged;

        public delegate void SelectRowChangeHandler(string id, string secCodeName);
        public event SelectRowChangeHandler SelectRowChange;

        /// <summary>
        /// Stretches the tree column to the full chart width and gives the table the chart's own
        /// rectangle before repainting.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (table != null)
            {
                table.ColumnList[2].Width = this.Width;
                table.ClientRectangle = new Rectangle(this.Left, this.Top, this.Width, this.Height);
            }
            InvalidateAll();
        }

        /// <summary>
        /// 数据清理
        /// </summary>
        public override void Dispose()
        {
            // Only the check event is cleared. base.Dispose runs before table is dropped, and any
            // failure is logged.
            try
            {
                CheckedChangedChanged = null;
                base.Dispose();
                table = null;
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心-BlockTree：" + e.Message + e.StackTrace);
            }
        }
    }
}
