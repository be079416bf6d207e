/*
 * Shows a hierarchy of nodes as a three-column table with a check box on each tree row, under a
 * top panel that holds a select-all button and a clear button. Node data arrives in one of two
 * ways: setting BlockId asks DataCore for the categories under that id and builds nodes in
 * GetBlockTreeCallback through BuildTreeNode, or a caller passes prepared nodes to SetDataSource,
 * which links them through BuildTree. Several collections are shared by every method: nodeDict
 * maps ids to nodes, levelIdDict groups ids by depth, idList lists the visible rows in display
 * order, and checkedIdList and halfCheckedList hold the check state. The table reports which rows
 * are on screen through FillDataChanged, and FillData copies node state from those collections
 * into the reported rows. A check-box click spreads down to descendants in CheckedStatus and then
 * up to ancestors in HalfStatus and HalfParentNodeStatus.
 */
namespace CalveTor.UI.Controls {
    using EmCore.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using CalveTor;
    using CalveTor.Data.DataCore;
    using CalveTor.Global;
    using CalveTor.UI.Base;
    using CalveTor.UI.Module.Analysis.BlockBrowser;
    using CalveTor.UI.Module.Analysis.Table;
    using CalveTor.UI.Module.Analysis.TableNew;
    using CalveTor.UI.Module.Analysis.Tree;
    /// <summary>
    /// Keeps the tree model in plain collections and uses the table only as a window over it: a row
    /// index maps to an id through idList, and FillData writes that node's state into the row
    /// objects the table hands back.
    /// </summary>
    public class BlockTree : CtrlCommon {
        #region Member Variables
        /// <summary>
        /// The single table that draws the rows; column 2 is the tree column, and FillData,
        /// IsShowCheckedBox and OnSizeChanged all address it by that index.
        /// </summary>
        TableChart table;//表格
        PanelContainerChart panlChart;//按钮
        ButtonExChart btnAllChecked;//全选
        ButtonExChart btnClear;//清空
        /// <summary>
        /// Row objects for the visible window, received from Table_FillDataChanged; FillData writes
        /// into rows[0] onward, and the field is null until the table first reports a window.
        /// </summary>
        List<GarmeRia> rows;//表格显示的行数
        /// <summary>
        /// With lRowIndex, this bounds the window FillData writes: it fills lRowIndex - fRowIndex
        /// rows, so the last index is exclusive; for example 10 and 25 give 15 rows for idList
        /// positions 10 to 24. Both start at 0, so FillData writes nothing before the first report.
        /// </summary>
        int fRowIndex;//显示的第一行
        int lRowIndex;//显示的最后一行
        /// <summary>
        /// Id-to-node lookup filled by BuildTreeNode and BuildTree; most readers index it directly,
        /// so an id that is not a key throws KeyNotFoundException.
        /// </summary>
        Dictionary<string, Node> nodeDict;//节点词典
        /// <summary>
        /// Ids of the rows that can be shown, in display order: a node appears only if every
        /// ancestor is expanded. NodeExpandChanged or NodeToList rebuild it, and the same list
        /// object is handed to the table as CodeList.
        /// </summary>
        List<string> idList;//节点ID列表
        /// <summary>
        /// Ids that are fully checked. The select-all handler, CheckedStatus and HalfStatus each
        /// check Contains before adding.
        /// </summary>
        List<string> checkedIdList;//选中节点ID列表
        /// <summary>
        /// Depth to ids at that depth, in build order; HalfStatus searches the entry for depth - 1
        /// to find a node's parent, and NodeToList starts from the entry for depth 1.
        /// </summary>
        Dictionary<int, List<string>> levelIdDict;//层级词典
        /// <summary>
        /// Ids of parents shown as partly checked: some but not all children checked, or at least
        /// one child partly checked.
        /// </summary>
        List<string> halfCheckedList;//半选中的节点ID列表
        /// <summary>
        /// While true, the next run of BtnAllChecked_ButtonClick clears this flag instead of
        /// raising ButtonClick, so a programmatic select-all or clear is not reported. The
        /// constructor and Reset set it; SetDataSource clears it.
        /// </summary>
        bool isFirst;//第一次显示
        /// <summary>
        /// Image widths in pixels, read from the table style in the constructor and added into the
        /// minimum width in BuildTreeNode.
        /// </summary>
        int checkedBoxWidth;//checkbox图片宽度
        int treeArrowWidth;//箭头图片宽度
        /// <summary>
        /// Top-level nodes from which NodeExpandChanged rebuilds idList when a node is expanded or
        /// collapsed.
        /// </summary>
        List<Node> rootNodeList;
        /// <summary>
        /// Parent id of the first level: loaded items whose ParentId equals it become depth-1
        /// nodes, and it is not a node itself.
        /// </summary>
        string blockId;
        /// <summary>
        /// Widest row measured by BuildTreeNode: text width plus arrow width times level plus
        /// check-box width plus 30 DPI units.
        /// </summary>
        int minWidth;
        Font cellFont;
        #endregion

        #region Properties
        /// <summary>
        /// 表格
        /// </summary>
        public TableChart Table {
            get { return table; }
        }
        /// <summary>
        /// 行高
        /// </summary>
        public int RowHeight {
            // Only writes through to the table; there is no getter.
            set {
                table.Property.RowHeight = value;
            }
        }
        /// <summary>
        /// 要显示的板块ID
        /// </summary>
        public string BlockId {
            get { return blockId; }
            // Clears the model collections before the request, so the callback builds into empty
            // collections; rootNodeList is cleared by the callback itself. A null or empty id only
            // clears and requests nothing.
            set {
                blockId = value;
                if (nodeDict != null) {
                    nodeDict.Clear();
                }
                if (idList != null) {
                    idList.Clear();
                }
                if (checkedIdList != null) {
                    checkedIdList.Clear();
                }
                if (levelIdDict != null) {
                    levelIdDict.Clear();
                }
                if (halfCheckedList != null) {
                    halfCheckedList.Clear();
                }
                if (!string.IsNullOrEmpty(blockId)) {
                    // The category list comes back through GetBlockTreeCallback, which rebuilds
                    // the nodes under this id.
                    DataCore.CreateInstance().GetBlockCategoryByBlockId(blockId, new Action<List<NodeData>>(GetBlockTreeCallback));
                }
            }
        }
        /// <summary>
        /// 最小宽度
        /// </summary>
        public int MinWidth {
            get { return minWidth; }
        }
        /// <summary>
        /// 单元格文字字体
        /// </summary>
        public Font CellFont {
            // Applies the font to both buttons at once; cells pick it up at the next FillData, and
            // widths already measured into minWidth keep the old font.
            set {
                cellFont = value;
                this.btnAllChecked.CFont = cellFont;
                this.btnClear.CFont = cellFont;
                this.btnAllChecked.Refresh();
                this.btnClear.Refresh();
            }
        }
        /// <summary>
        /// 选中的节点列表
        /// </summary>
        public List<string> CheckedIdList {
            // Returns the live list, so callers see later changes and changes they make reach
            // FillData.
            get { return this.checkedIdList; }
        }
        /// <summary>
        /// 节点词典
        /// </summary>
        public Dictionary<string, Node> NodeDict {
            get {
                return this.nodeDict;
            }
        }
        /// <summary>
        /// 容器
        /// </summary>
        public PanelContainerChart PanlChart {
            get { return this.panlChart; }
        }
        /// <summary>
        /// 全选按钮
        /// </summary>
        public ButtonExChart ALLSelectedButton {
            get { return this.btnAllChecked; }
        }
        /// <summary>
        /// 清空按钮
        /// </summary>
        public ButtonExChart CancelButton {
            get { return this.btnClear; }
        }
        /// <summary>
        /// The twelve button images are read only by ButtonStatus: when the selection counts as
        /// all, the select-all button shows the All_Selected_* images and the clear button the
        /// Cancel_* images; otherwise All_* and Cancel_Selected_*. Any image left unset is assigned
        /// as null.
        /// </summary>
        public Image All_BaackImage {
            get;
            set;
        }
        public Image All_MouseHoverImage {
            get; set;
        }
        public Image All_MouseClickImage {
            get;
            set;
        }
        public Image All_Selected_BaackImage {
            get;
            set;
        }
        public Image All_Selected_MouseHoverImage {
            get; set;
        }
        public Image All_Selected_MouseClickImage {
            get;
            set;
        }
        public Image Cancel_BaackImage {
            get;
            set;
        }
        public Image Cancel_MouseHoverImage {
            get; set;
        }
        public Image Cancel_MouseClickImage {
            get;
            set;
        }
        public Image Cancel_Selected_BaackImage {
            get;
            set;
        }
        public Image Cancel_Selected_MouseHoverImage {
            get; set;
        }
        public Image Cancel_Selected_MouseClickImage {
            get;
            set;
        }
        /// <summary>
        /// Read by OnSizeChanged: when true the panel is 32 DPI units tall and the table starts
        /// below it; when false the panel and buttons get zero height and the table fills the
        /// control. A change shows at the next size change.
        /// </summary>
        public bool IsPanlVisble {
            get;
            set;
        }
        /// <summary>
        /// Rows whose id is listed here get the custom images and the FontBrush text brush in
        /// FillData.
        /// </summary>
        public List<string> LockIdList {
            get;
            set;
        }
        /// <summary>
        /// Used as the cell's custom selected image and, from MouseHoverImage, its custom image,
        /// for locked rows or for every row when IsHasCustomerImage is true.
        /// </summary>
        public Image SelectedMouseHoverImage {
            get;
            set;
        }
        public Image MouseHoverImage {
            get;
            set;
        }
        /// <summary>
        /// Text brush applied only to rows whose id is in LockIdList; other rows get null.
        /// </summary>
        public SolidBrush FontBrush {
            get;
            set;
        }
        /// <summary>
        /// When true, every row gets the custom images, but only locked rows get FontBrush.
        /// </summary>
        public bool IsHasCustomerImage {
            get;
            set;
        }
        /// <summary>
        /// Per-id override of the check box: a true value shows the box and allows checking in
        /// custom mode even when the node's IsShowCheckBox is false; a false value or a missing key
        /// defers to IsShowCheckBox.
        /// </summary>
        public Dictionary<string, bool> NodeIdShowCheckedBox {
            get;
            set;
        }
        /// <summary>
        /// These three lists are copied into cells only when the table's IsMouseHoverRowBackground
        /// is set.
        /// </summary>
        public List<Image> ImageList {
            get;
            set;
        }
        public List<Image> ImageHoverList {
            get; set;
        }
        public List<Image> ImageClickList {
            get; set;
        }
        /// <summary>
        /// The three paddings default in the constructor to 8, 6 and 5 DPI units and are copied
        /// into every filled tree cell.
        /// </summary>
        public int ArrowPadding {
            get; set;
        }
        public int CheckBoxPadding {
            get; set;
        }
        public int StringPadding {
            get; set;
        }
        /// <summary>
        /// Proxies the tree column at index 2, so the column order set in the constructor has to
        /// stay as it is.
        /// </summary>
        public bool IsShowCheckedBox {
            get {
                return this.table.ColumnList[2].ShowCheckedBox;
            }
            set {
                this.table.ColumnList[2].ShowCheckedBox = value;
            }
        }
        /// <summary>
        /// True by default; after each load GetBlockTreeCallback then runs the select-all handler,
        /// which replaces any check list returned by DataSourceBeforeUpdateComplate.
        /// </summary>
        public bool IsDefaultALLChecked {
            get; set;
        }
        #endregion

        #region Instancs Variables
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region Constructors
        /// <summary>
        /// Builds the panel and both buttons first, then configures the table and its columns, then
        /// binds the table events; the image widths below are read from the style images assigned
        /// just before them.
        /// </summary>
        public BlockTree() {
            InitializeComponent();
            // Makes the first select-all pass, such as the one after the first load, run without
            // raising ButtonClick.
            this.isFirst = true;
            this.IsDefaultALLChecked = true;
            this.IsInstanceCreated = true;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_8_54_84;
            this.rootNodeList = new List<Node>();
            this.blockId = "";
            this.nodeDict = new Dictionary<string, Node>();
            this.idList = new List<string>();
            this.checkedIdList = new List<string>();
            this.halfCheckedList = new List<string>();
            this.levelIdDict = new Dictionary<int, List<string>>();
            this.cellFont = FontManager.CurrentFont.FontMicFont10;
            this.panlChart = new PanelContainerChart();
            this.panlChart.BackgroundBrush = BrushManager.Brush_8_54_84;
            this.ControlBases.Add(panlChart);
            this.btnAllChecked = new ButtonExChart(this);
            this.btnAllChecked.ID = "all";
            this.btnAllChecked.BackImage = ImageIconManager.All_selected_yellow_image;
            this.btnAllChecked.MouseHoverImage = ImageIconManager.All_selected_yellow_image;
            this.btnAllChecked.MouseClickImage = ImageIconManager.All_selected_yellow_image;
            // Both buttons share one handler, which tells them apart by ID: "all" or "clear".
            this.btnAllChecked.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnAllChecked_ButtonClick);
            this.panlChart.AddControl(btnAllChecked);
            this.btnClear = new ButtonExChart(this);
            this.btnClear.ID = "clear";
            this.btnClear.BackImage = ImageIconManager.Cancel_selected_write_image;
            this.btnClear.MouseHoverImage = ImageIconManager.Cancel_selected_write_image;
            this.btnClear.MouseClickImage = ImageIconManager.Cancel_selected_write_image;
            this.btnClear.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnAllChecked_ButtonClick);
            this.panlChart.AddControl(btnClear);
            this.IsPanlVisble = true;
            this.ArrowPadding = DPIHelper.Instance.GetDPIValue(8);
            this.CheckBoxPadding = DPIHelper.Instance.GetDPIValue(6);
            this.StringPadding = DPIHelper.Instance.GetDPIValue(5);
            //生成表格
            this.table = new TableChart(this);
            this.table.Property.IsAllowSelectedColumn = true;
            this.table.Property.IsHasFrozenLine = true;
            this.table.Property.IsHasNullDefaultValue = true;
            this.table.Property.IsForbiddenHScrollBar = true;
            this.table.Property.IsDrawCellBorder = false;
            this.table.Property.IsDrawBoder = false;
            this.table.Property.IsShowHeader = false;
            this.table.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(21);
            this.table.BaseChartBackgroundBrush = BrushManager.Brush_8_54_84;
            this.table.Style.TableBackground = BrushManager.Brush_8_54_84;
            this.table.Style.RowBackground = BrushManager.Brush_8_54_84;
            this.table.Style.RowSelectedBackground = BrushManager.Brush_9_75_117;
            this.table.Style.LostActionBackground = BrushManager.Brush_9_75_117;
            this.table.Style.RowFontBrush = BrushManager.Brush_254_198_102;
            this.table.Style.Tree_Collapse_Image = ImageIconManager.Arrow_right_write;
            this.table.Style.Tree_Collapse_Hover_Image = ImageIconManager.Arrow_right_write;
            this.table.Style.Tree_Expand_Image = ImageIconManager.Arrow_down_write;
            this.table.Style.Tree_Expand_Hover_Image = ImageIconManager.Arrow_down_write;
            this.table.Style.CheckBoxHoverImage = ImageIconManager.Check_blue_box_Image;
            this.table.Style.CheckBoxImage = ImageIconManager.Check_blue_box_Image;
            this.table.Style.CheckedBoxHoverImage = ImageIconManager.Checked_blue_box_Image;
            this.table.Style.CheckedBoxImage = ImageIconManager.Checked_blue_box_Image;
            this.table.Style.CheckHalfHoverImage = ImageIconManager.HalfChecked_blue_Image;
            this.table.Style.CheckHalfImage = ImageIconManager.HalfChecked_blue_Image;
            this.table.VScrollBarT.ScrollBarStyle.BackgroundBrush = BrushManager.Brush_8_54_84;
            this.table.VScrollBarT.ScrollBarStyle.BorderPen = PenManager.Pen_8_54_84;
            this.table.VScrollBarT.ScrollBarStyle.ThumbBorderPen = PenManager.Pen_89_127_152;
            this.table.VScrollBarT.ScrollBarStyle.ThumbLinerColor1 = ColorThemeManager.CurrentColorTheme.Color_89_127_152;
            this.table.VScrollBarT.ScrollBarStyle.ThumbLinerColor2 = ColorThemeManager.CurrentColorTheme.Color_89_127_152;
            this.table.VScrollBarT.ScrollBarStyle.ThumLinerHoverColor1 = ColorThemeManager.CurrentColorTheme.Color_89_127_152;
            this.table.VScrollBarT.ScrollBarStyle.ThumLinerHoverColor2 = ColorThemeManager.CurrentColorTheme.Color_89_127_152;
            this.table.VScrollBarT.ScrollBarStyle.ThumLinerClickColor1 = ColorThemeManager.CurrentColorTheme.Color_89_127_152;
            this.table.VScrollBarT.ScrollBarStyle.ThumLinerClickColor2 = ColorThemeManager.CurrentColorTheme.Color_89_127_152;
            this.table.vscrollBarWidth = DPIHelper.Instance.GetDPIValue(10);
            this.table.VScrollBarT.IsShowArrow = false;
            this.table.VScrollBarT.ThumbSub = DPIHelper.Instance.GetDPIValue(4);
            //获得箭头宽度
            this.treeArrowWidth = this.table.Style.Tree_Collapse_Image.Width;
            //获得选择框宽度
            this.checkedBoxWidth = this.table.Style.CheckBoxImage.Width;
            //要显示的行数
            this.table.Property.RowHeight = DPIHelper.Instance.GetDPIValue(29);
            //生成列
            var column = table.AddColumn("序号", null, true, ColumnMode.NumberColumn, false, -1, true);
            // Column 0 holds a 1-based row number and column 1 the node id; both stay at zero
            // width, so only column 2 is visible.
            column.Width = DPIHelper.Instance.GetDPIValue(0);
            column.ShowParam = false;
            column = table.AddColumn("编码", null, true, ColumnMode.TextColumn, false, -1, true);
            column.ShowParam = false;
            column.Width = 0;
            column.DataType = DataType.String;
            column.IndicatorId = -1;

            // This third column is the tree column, index 2, which FillData fills with text,
            // level, expand and check flags.
            column = table.AddColumn("板块名称", null, true, ColumnMode.TreeColumn, false, -1, true);
            column.ShowParam = false;
            column.Width = DPIHelper.Instance.GetDPIValue(200);
            column.ShowCheckedBox = true;
            column.DataType = DataType.String;
            column.IndicatorId = -2;

            //绑定表格的各种事件
            this.table.FillDataChanged += new TableChart.FillDataChangedHandler(Table_FillDataChanged);
            this.table.TreeNodeClick += new TableChart.TreeNodeClickHandler(Table_TreeNodeClick);
            this.table.TreeNodeExpandCheckedStatusClick += new TableChart.TreeNodeExpandCheckedStatusClickHandler(Table_TreeNodeExpandCheckedStatusClick);
            this.table.ImageClick += new TableChart.ImageClickHandler(Table_ImageClick);
            this.table.CellImageClick += new TableChart.CellImageClickHandler(Table_CellImageClick);
            this.ControlBases.Add(table);
            if (!string.IsNullOrEmpty(blockId)) {
                DataCore.CreateInstance().GetBlockCategoryByBlockId(blockId, new Action<List<NodeData>>(GetBlockTreeCallback));
            }
        }
        #endregion
        #region 图片点击事件
        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="id"></param>
        void Table_ImageClick(string id) {
            // Passes the id straight on to ImageClick subscribers, if any.
            if (ImageClick != null) {
                ImageClick(id);
            }
        }
        #endregion

        #region 按钮选择事件
        /// <summary>
        /// 按钮选择事件
        /// </summary>
        void BtnAllChecked_ButtonClick(object sender, MouseEventArgs e) {
            // Both buttons land here. Both lists are emptied; the select-all button then checks
            // every key in nodeDict, including nodes that show no check box, and the clear button
            // leaves them empty. The rows are refilled and redrawn before subscribers are told.
            try {
                var btn = sender as ButtonExChart;
                this.halfCheckedList.Clear();
                this.checkedIdList.Clear();
                if (btn.ID == "all") {

                    foreach (var key in nodeDict.Keys) {
                        if (!this.checkedIdList.Contains(key))
                            this.checkedIdList.Add(key);
                    }
                }
                // Any select-all counts as "all", and a clear shows the unselected images.
                this.ButtonStatus(btn.ID == "all");
                this.FillData();
                this.table.Refresh();
                // The first run after the constructor, Reset or a load only resets the flag, so
                // subscribers hear only user clicks and later calls.
                if (isFirst) {
                    isFirst = false;
                } else {
                    if (ButtonClick != null) {
                        // Sends (true, false) for the select-all button and (false, true) for the
                        // clear button.
                        ButtonClick.Invoke(btn.ID == "all", btn.ID == "clear");
                    }
                }
            } catch (Exception ex) {
                LogUtility.LogTableMessage("数据中心-BlockTree：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 展开/折叠事件(传值树节点点击时间)
        /// <summary>
        /// 展开/折叠事件
        /// </summary>
        /// <param name="isArrowClick">箭头是否被点击</param>
        /// <param name="nodeId">点击的ID</param>
        /// <param name="isClickCheckBox">是否点击选择框</param>
        bool Table_TreeNodeExpandCheckedStatusClick(bool isArrowClick, string nodeId, bool isClickCheckBox) {
            // Handles both kinds of click on a tree cell. A check-box click toggles the node,
            // pushes the state down to every descendant, then recomputes the parents. An arrow
            // click flips IsExpand and rebuilds idList from rootNodeList. Both paths hand the new
            // list and count to the table and refill. True is returned even after a logged
            // exception.
            try {
                if (isClickCheckBox) {
                    var node = nodeDict[nodeId];
                    // A partly checked node is not in checkedIdList, so clicking it checks it and
                    // its whole subtree.
                    var isChecked = !this.checkedIdList.Contains(nodeId);
                    this.CheckedStatus(node, isChecked);
                    this.HalfStatus(node);
                    // The buttons show the "all" look whenever at least one node is checked, not
                    // only when every node is.
                    this.ButtonStatus(this.checkedIdList.Count > 0);
                } else {
                    var node = nodeDict[nodeId];
                    List<string> exceptIdList = new List<string>();
                    node.IsExpand = !node.IsExpand;
                    this.idList.Clear();
                    // Clearing before the rebuild is needed because NodeExpandChanged only
                    // appends.
                    this.idList.TrimExcess();
                    this.NodeExpandChanged(rootNodeList);
                    if (TreeNodeExpandChanged != null) {
                        TreeNodeExpandChanged(node);
                    }
                }
                this.table.CodeList = idList;
                this.table.RowCount = this.idList.Count;
                this.FillData();
                this.table.Refresh();
                if (isClickCheckBox && CheckedChanged != null) {
                    // Raised only for check-box clicks, with the checked node names and duplicate
                    // names dropped.
                    CheckedChanged(this.GetCheckedBlockNameList());
                }
            } catch (Exception ex) {
                LogUtility.LogTableMessage("数据中心-BlockTree：" + ex.Message + ex.StackTrace);
            }
            return true;
        }
        #endregion

        #region 节点点击事件

        /// <summary>
        /// Ignores every argument and returns false.
        /// </summary>
        bool Table_TreeNodeClick(bool isTriggerHistory, bool isTriggerNodeStatus, string nodeId, bool isClickCheckBox) {
            return false;
        }

        /// <summary>
        /// Appends ids in depth-first preorder, descending only into expanded nodes. For roots A
        /// (expanded, children A1 and A2) and B (collapsed) it appends A, A1, A2, B. It does not
        /// clear idList first.
        /// </summary>
        void NodeExpandChanged(List<Node> nodeList) {
            foreach (Node node in nodeList) {
                this.idList.Add(node.Id);
                if (node.ChildNodeList != null && node.IsExpand) {
                    NodeExpandChanged(node.ChildNodeList);
                }
            }
        }
        #endregion
        #region 设置全选或者解除全选状态
        /// <summary>
        /// 设置全选或者解除全选状态
        /// </summary>
        /// <param name="node"></param>
        /// <param name="isChecked"></param>
        void CheckedStatus(Node node, bool isChecked) {
            // A node set wholly checked or unchecked is no longer partial, so its half flag is
            // dropped first. Recursion reaches every descendant whether expanded or not, and each
            // ChildNodeList must be non-null.
            halfCheckedList.Remove(node.Id);
            if (isChecked) {
                // When the table shows check boxes only on chosen nodes, a node is checked only if
                // it shows a box, either through IsShowCheckBox or by being a key in
                // NodeIdShowCheckedBox with a true value.
                if (table.Property.IsCustomerShowCheckedBox) {
                    if (!checkedIdList.Contains(node.Id) && (node.IsShowCheckBox || NodeIdShowCheckedBox != null && NodeIdShowCheckedBox.ContainsKey(node.Id) && NodeIdShowCheckedBox[node.Id]))
                        checkedIdList.Add(node.Id);
                } else {
                    if (!this.checkedIdList.Contains(node.Id))
                        this.checkedIdList.Add(node.Id);
                }
            } else {
                // Unchecking removes the node even in custom check-box mode.
                this.checkedIdList.Remove(node.Id);
            }
            // In custom mode a node that shows no box is skipped, but its children are still
            // visited and can be checked.
            if (node.ChildNodeList.Count > 0) {
                foreach (var item in node.ChildNodeList) {
                    CheckedStatus(item, isChecked);
                }
            }
        }

        /// <summary>
        /// 根据子节点状态设置半选中状态(设置父节点的半选)
        /// </summary>
        /// <param name="node"></param>
        void HalfStatus(Node node) {
            // Depth-1 nodes hang under blockId, which is not a node, so they have no parent to
            // update.
            if (node.Depth <= 1) {
                return;
            }
            // The parent is found by scanning ids one level up for the one whose Id equals
            // node.Pid; a missing entry for that depth throws KeyNotFoundException.
            foreach (var item in levelIdDict[node.Depth - 1]) {
                var pNode = nodeDict[item];
                if (node.Pid != pNode.Id) {
                    continue;
                }
                int checkedCount = 0;//选中状态的节点数量
                int halfCount = 0;//半选中状态的节点数量
                foreach (var cNode in pNode.ChildNodeList) {
                    if (this.checkedIdList.Contains(cNode.Id)) {
                        checkedCount++;
                    }
                    if (this.halfCheckedList.Contains(cNode.Id)) {
                        halfCount++;
                    }
                }
                // Partial when some but not all children are checked, or when any child is
                // partial. For 3 children with 2 checked it is partial; with 3 checked, or with 0
                // checked and none partial, it is not.
                bool isEffect = !(pNode.ChildNodeList.Count == checkedCount || checkedCount <= 0) || halfCount > 0;
                bool isParentEffect = false;//是否改变父节点的选中状态
                if (isEffect) {//处于半选中状态
                    if (!this.halfCheckedList.Contains(pNode.Id)) {
                        this.halfCheckedList.Add(pNode.Id);
                    }
                    // A partial parent cannot stay checked, so it leaves checkedIdList and its own
                    // parent must be recomputed.
                    if (checkedIdList.Contains(pNode.Id)) {
                        isParentEffect = true;
                        this.checkedIdList.Remove(pNode.Id);
                    }
                } else {
                    this.halfCheckedList.Remove(pNode.Id);
                    // A parent whose children are all checked becomes checked itself.
                    if (!this.checkedIdList.Contains(pNode.Id) && checkedCount == pNode.ChildNodeList.Count) {
                        isParentEffect = true;
                        if (!this.checkedIdList.Contains(pNode.Id))
                            this.checkedIdList.Add(pNode.Id);
                    } else if (this.checkedIdList.Contains(pNode.Id)) {
                        if (checkedCount == 0) {
                            this.checkedIdList.Remove(pNode.Id);
                            isParentEffect = true;
                        }
                    }
                }
                // Recursion climbs further only when the parent's checked membership changed.
                if (isParentEffect) {
                    this.HalfStatus(pNode);
                }
                // Half flags are then refreshed for the parent and every ancestor above it, even
                // when no checked membership changed, so a grandparent picks up a newly partial
                // child.
                if (nodeDict.ContainsKey(node.Pid))
                    this.HalfParentNodeStatus(nodeDict[node.Pid]);
                // Only one parent matches node.Pid, so the scan stops here.
                break;
            }
        }
        /// <summary>
        /// 设置父节点的半选状态
        /// </summary>
        /// <param name="node"></param>
        void HalfParentNodeStatus(Node node) {
            // Recomputes only the half flag with the same rule as HalfStatus, leaving
            // checkedIdList alone, then repeats for each ancestor until depth 1 or a Pid not in
            // nodeDict. For example 4 children with none checked and one partial make the node
            // partial.
            int checkedCount = 0;//选中数量
            int halfCount = 0;
            foreach (var item in node.ChildNodeList) {
                if (this.checkedIdList.Contains(item.Id)) {
                    checkedCount++;
                }
                if (this.halfCheckedList.Contains(item.Id)) {
                    halfCount++;
                }
            }
            var isHalf = !(checkedCount <= 0 || checkedCount == node.ChildNodeList.Count) || halfCount > 0;
            if (isHalf) {
                if (!this.halfCheckedList.Contains(node.Id))
                    this.halfCheckedList.Add(node.Id);
            } else {
                this.halfCheckedList.Remove(node.Id);
            }
            if (node.Depth > 1) {
                if (nodeDict.ContainsKey(node.Pid))
                    this.HalfParentNodeStatus(nodeDict[node.Pid]);
            }
        }
        /// <summary>
        /// 按钮状态
        /// </summary>
        /// <param name="all"></param>
        void ButtonStatus(bool all) {
            // With all true the select-all button takes its selected images and the clear button
            // its plain ones; with all false they swap. Both buttons are redrawn.
            this.btnAllChecked.BackImage = all ? this.All_Selected_BaackImage : this.All_BaackImage;
            this.btnAllChecked.MouseHoverImage = all ? this.All_Selected_MouseHoverImage : this.All_MouseHoverImage;
            this.btnAllChecked.MouseClickImage = all ? this.All_Selected_MouseClickImage : this.All_MouseClickImage;
            this.btnClear.BackImage = all ? this.Cancel_BaackImage : this.Cancel_Selected_BaackImage;
            this.btnClear.MouseHoverImage = all ? this.Cancel_MouseHoverImage : this.Cancel_Selected_MouseHoverImage;
            this.btnClear.MouseClickImage = all ? this.Cancel_MouseClickImage : this.Cancel_Selected_MouseClickImage;
            this.btnAllChecked.Refresh();
            this.btnClear.Refresh();
        }
        #endregion
        #region 表格填充数据变化
        /// <summary>
        /// 表格填充数据变化
        /// </summary>
        /// <param name="rowList"></param>
        /// <param name="firstRowIndex"></param>
        /// <param name="lastRowIndex"></param>
        /// <param name="firstFrozenColumnIndex"></param>
        /// <param name="lastFrozenColumnIndex"></param>
        /// <param name="firstColumnIndex"></param>
        /// <param name="lastColumnIndex"></param>
        /// <param name="chartId"></param>
        void Table_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar) {
            // Of the arguments, only the row list and the first and last row indices are used;
            // they are stored so FillData can also run later without a new event.
            this.rows = rowList;
            this.fRowIndex = firstRowIndex;
            this.lRowIndex = lastRowIndex;
            this.FillData();
        }
        /// <summary>
        /// Writes one row per index in the stored window. Position iId in idList feeds rows[i], and
        /// the loop returns once iId passes the end of idList, leaving the rest of the rows as they
        /// were. For example, a window of 3 to 8 with 6 ids fills rows 0 to 2 with ids 3, 4 and 5,
        /// then stops.
        /// </summary>
        void FillData() {
            int count = this.lRowIndex - this.fRowIndex;
            int iId = this.fRowIndex;
            for (int i = 0; i < count; i++) {
                if (iId > idList.Count - 1)
                    return;
                var id = idList[iId];
                // The row number is 1-based and counted from the absolute position in idList, not
                // from the window.
                this.rows[i].CellList[0].CellValue = (iId + 1).ToString();
                this.rows[i].CellList[1].CellValue = id;
                this.rows[i].CellList[2].CellValue = this.nodeDict[id].Text;
                this.rows[i].CellList[2].IsExpand = this.nodeDict[id].IsExpand;
                // Checked and partial are separate flags read from the two lists.
                this.rows[i].CellList[2].IsChecked = this.checkedIdList.Contains(id);
                this.rows[i].CellList[2].IsCatalog = this.nodeDict[id].IsCatalog;
                // This comes from the child count, so a collapsed node with children still reports
                // having them.
                this.rows[i].CellList[2].IsHasChild = this.nodeDict[id].ChildNodeList.Count > 0;
                this.rows[i].CellList[2].Level = this.nodeDict[id].Depth;
                this.rows[i].CellList[2].IsShowButton = this.nodeDict[id].IsShowButton;
                this.rows[i].CellList[2].CellFont = this.cellFont;
                // A node gets a check box when IsShowCheckBox is set, or when NodeIdShowCheckedBox
                // holds true for its id, as in CheckedStatus.
                this.rows[i].CellList[2].IsShowCheckedBox = this.nodeDict[id].IsShowCheckBox || (NodeIdShowCheckedBox != null && NodeIdShowCheckedBox.ContainsKey(id) && this.NodeIdShowCheckedBox[id]);
                this.rows[i].CellList[2].ArrowPadding = this.ArrowPadding;
                this.rows[i].CellList[2].CheckBoxPadding = this.CheckBoxPadding;
                this.rows[i].CellList[2].StringPadding = this.StringPadding;
                this.rows[i].CellList[2].IsHalfCheck = halfCheckedList.Contains(id);

                // A locked row always gets the custom images; FontLockBrush is set only for locked
                // rows.
                var isLock = LockIdList != null && LockIdList.Contains(id);
                this.rows[i].CellList[2].IsHasCustomerImage = isLock || IsHasCustomerImage;
                this.rows[i].CellList[2].CustomerImage = (isLock || IsHasCustomerImage) ? this.MouseHoverImage : null;
                this.rows[i].CellList[2].CustomerSelectedImage = (isLock || IsHasCustomerImage) ? this.SelectedMouseHoverImage : null;
                this.rows[i].CellList[2].FontLockBrush = isLock ? this.FontBrush : null;
                // When hover backgrounds are off, the cell's image lists are left as they were.
                if (this.table.Property.IsMouseHoverRowBackground) {
                    this.rows[i].CellList[2].ImageList = this.ImageList;
                    this.rows[i].CellList[2].ImageHoverList = this.ImageHoverList;
                    this.rows[i].CellList[2].ImageClickList = this.ImageClickList;
                }
                iId++;
            }
        }
        #endregion
        #region 获取板块树回调函数
        /// <summary>
        /// 获取板块树回调函数
        /// </summary>
        /// <param name="nodeList"></param>
        void GetBlockTreeCallback(List<NodeData> nodeList) {
            // A null list only raises DataSourceUpdateComplate. Otherwise the nodes are built
            // under blockId, DataSourceBeforeUpdateComplate may set the checked ids, and the table
            // is resized to idList. If IsDefaultALLChecked is set, everything is then selected,
            // and completion is raised. An exception is logged and completion is not raised.
            try {
                //获取放回异常时处理
                if (nodeList == null) {
                    //通知获取数据完毕
                    if (this.DataSourceUpdateComplate != null) {
                        DataSourceUpdateComplate();
                    }
                    return;
                }
                // BuildTreeNode removes items as it consumes them, so it works on a copy and
                // leaves the caller's list intact.
                var insideList = new List<NodeData>();
                insideList.AddRange(nodeList);
                rootNodeList.Clear();
                List<Node> allRrootNodeList = new List<Node>();//根节点的子节点
                //构造树节点
                this.BuildTreeNode(blockId, insideList, 1, ref allRrootNodeList);
                if (this.DataSourceBeforeUpdateComplate != null) {
                    // The local idList holds the ids the handler wants checked and is distinct
                    // from the field.
                    var idList = DataSourceBeforeUpdateComplate(allRrootNodeList);
                    this.idList.Clear();
                    // Replaces the first-level-only list from BuildTreeNode with one that follows
                    // each node's expand state.
                    NodeExpandChanged(allRrootNodeList);
                    this.checkedIdList.Clear();
                    if (idList != null && idList.Count > 0) {
                        // These ids are added as given, without CheckedStatus, so their
                        // descendants are not checked; only half flags are derived from them.
                        this.checkedIdList.AddRange(idList);
                        //设置半选中的板块
                        this.SetHalfCheckedList(idList);
                    }
                }
                this.table.CodeList = this.idList;
                this.table.RowCount = this.idList.Count;
                // Called after RowCount changes so the scroll bar reflects the new row count.
                this.table.SetVSrollBar();
                // Running the select-all handler here replaces any checks set above with every
                // node checked.
                if (this.IsDefaultALLChecked)
                    this.BtnAllChecked_ButtonClick(this.btnAllChecked, null);
                if (this.DataSourceUpdateComplate != null) {
                    this.DataSourceUpdateComplate();
                }
            } catch (Exception ex) {
                LogUtility.LogTableMessage("数据中心-BlockTree：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region BuildTreeNode递归构造树
        /// <summary>
        /// 递归构造树
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="nodeList"></param>
        void BuildTreeNode(string pid, List<NodeData> nodeList, int level, ref List<Node> allRrootNodeList) {
            // Creates Node objects for all children of pid at this level first, then recurses into
            // each child in order. Items whose ParentId never appears as a built node are never
            // consumed and are ignored. First-level nodes are not linked under a parent node,
            // because blockId is not a key in nodeDict.
            List<NodeData> findRows = nodeList.FindAll(t => t.ParentId == pid);
            if (findRows != null && findRows.Count > 0) {
                List<string> childList = new List<string>();
                for (int i = 0; i < findRows.Count; i++) {
                    var item = findRows[i];
                    var node = new Node {
                        Id = item.Id,
                        Pid = item.ParentId,
                        Text = item.Name,
                        ChildNodeList = new List<Node>(),
                        Code = item.InnerCode,
                        Depth = level
                    };
                    if (level == 1) {
                        allRrootNodeList.Add(node);
                    }
                    if (pid == blockId) {
                        idList.Add(node.Id);
                        rootNodeList.Add(node);
                    }
                    nodeDict[item.Id] = node;
                    // findRows is a separate list, so removing from nodeList does not disturb this
                    // loop; later FindAll calls scan fewer items.
                    nodeList.Remove(item);
                    childList.Add(node.Id);
                    // Links the node under its parent; this is skipped for first-level nodes,
                    // whose parent is blockId.
                    if (nodeDict.ContainsKey(pid))
                        nodeDict[pid].ChildNodeList.Add(node);
                    //层级词典
                    if (levelIdDict.ContainsKey(node.Depth)) {
                        levelIdDict[node.Depth].Add(node.Id);
                    } else {
                        levelIdDict[node.Depth] = new List<string> { node.Id };
                    }

                    //获取最小宽度
                    var width = (int)FontHelper.GetMessString(cellFont, node.Text).Width + (treeArrowWidth * level) + checkedBoxWidth + DPIHelper.Instance.GetDPIValue(30);
                    if (minWidth < width) {
                        minWidth = width;
                    }
                }
                //递归构造子节点
                for (int idx = 0; idx < childList.Count; idx++) {
                    string id = childList[idx];
                    this.BuildTreeNode(id, nodeList, nodeDict[id].Depth + 1, ref allRrootNodeList);
                }
            }
        }

        /// <summary>
        /// Links prepared Node objects the way BuildTreeNode does, but keeps each node's own Depth,
        /// measures no widths, and leaves idList and rootNodeList alone. Nodes it reaches are
        /// removed from nodeList.
        /// </summary>
        void BuildTree(string pid, List<Node> nodeList) {
            var findRows = nodeList.FindAll(t => t.Pid == pid);
            if (findRows != null && findRows.Count > 0) {
                List<string> childList = new List<string>();
                for (int i = 0; i < findRows.Count; i++) {
                    var item = findRows[i];
                    nodeDict[item.Id] = item;
                    nodeList.Remove(item);
                    childList.Add(item.Id);
                    if (nodeDict.ContainsKey(pid))
                        nodeDict[pid].ChildNodeList.Add(item);
                    //层级词典
                    if (levelIdDict.ContainsKey(item.Depth)) {
                        levelIdDict[item.Depth].Add(item.Id);
                    } else {
                        levelIdDict[item.Depth] = new List<string> { item.Id };
                    }
                }
                //递归构造子节点
                for (int idx = 0; idx < childList.Count; idx++) {
                    string id = childList[idx];
                    this.BuildTree(id, nodeList);
                }
            }
        }
        #endregion
        #region 表格中按钮点击事件
        /// <summary>
        /// 表格中按钮点击事件
        /// </summary>
        /// <param name="code"></param>
        /// <param name="clickImageIndex"></param>
        void Table_CellImageClick(string code, int clickImageIndex) {
            // Passes the row code and image index on to TableCellImage subscribers, if any.
            if (TableCellImage != null) {
                TableCellImage(code, clickImageIndex);
            }
        }
        #endregion
        #region 将节点列表转化成idList
        /// <summary>
        /// 将节点列表转化成idList
        /// </summary>
        void NodeToList(string id) {
            // Rebuilds idList from the depth-1 ids in levelIdDict rather than from rootNodeList,
            // then descends into expanded nodes. An empty levelIdDict leaves idList empty, and
            // having entries but none at depth 1 throws.
            this.idList.Clear();
            if (levelIdDict == null || levelIdDict.Count == 0) {
                return;
            }
            var levelList = this.levelIdDict[1];
            foreach (var nodeId in levelList) {
                this.idList.Add(nodeId);
                if (nodeDict[nodeId].IsExpand && nodeDict[nodeId].ChildNodeList.Count > 0) {
                    this.NodeToList(nodeDict[nodeId].ChildNodeList);
                }
            }
        }

        /// <summary>
        /// Same preorder walk as NodeExpandChanged, but reads expand state through nodeDict.
        /// </summary>
        void NodeToList(List<Node> nodeList) {
            foreach (var node in nodeList) {
                this.idList.Add(node.Id);
                if (nodeDict[node.Id].IsExpand && nodeDict[node.Id].ChildNodeList.Count > 0) {
                    this.NodeToList(nodeDict[node.Id].ChildNodeList);
                }
            }
        }
        #endregion
        #region ReverChecked反选
        /// <summary>
        /// ReverChecked反选
        /// </summary>
        public void ReverChecked() {
            // Every node that is neither checked nor partial becomes checked, and checked and
            // partial nodes become unchecked. For a partial parent P with C1 checked and C2 not,
            // only C2 (plus other unchecked nodes) ends checked, and P keeps its half flag. No
            // event is raised.
            var newIds = new List<string>();
            foreach (var c in this.nodeDict.Keys) {
                if (this.checkedIdList.Contains(c) || this.halfCheckedList.Contains(c))
                    continue;
                newIds.Add(c);
            }
            this.checkedIdList.Clear();
            // The old list is cleared and the field now points to a new list, so a list obtained
            // earlier from CheckedIdList stays empty.
            this.checkedIdList = newIds;
            this.FillData();
            this.table.Refresh();
        }
        #endregion
        #region SetDataSource设置数据源
        /// <summary>
        /// SetDataSource设置数据源
        /// </summary>
        /// <param name="rootNodes"></param>
        /// <param name="nList"></param>
        public void SetDataSource(List<Node> rootNodes, List<Node> nList) {
            // Replaces the whole model with caller-built nodes: all lists are cleared, check state
            // included. Each root is registered at its own Depth and its descendants are linked
            // from a copy of nList. idList is rebuilt from expand state and completion is raised.
            // Clearing isFirst lets later button clicks raise ButtonClick.
            this.isFirst = false;
            this.nodeDict.Clear();
            this.idList.Clear();
            this.checkedIdList.Clear();
            this.levelIdDict.Clear();
            this.halfCheckedList.Clear();
            this.rootNodeList.Clear();
            this.rootNodeList.AddRange(rootNodes);
            if (rootNodes != null && rootNodes.Count > 0) {
                var tempList = new List<Node>();
                if (nList != null && nList.Count > 0) {
                    tempList.AddRange(nList);
                }
                foreach (var item in rootNodes) {
                    this.nodeDict[item.Id] = item;
                    //层级词典
                    if (this.levelIdDict.ContainsKey(item.Depth)) {
                        this.levelIdDict[item.Depth].Add(item.Id);
                    } else {
                        this.levelIdDict[item.Depth] = new List<string> { item.Id };
                    }
                    // Each root's BuildTree pass removes its descendants from tempList, so later
                    // roots scan a shorter list.
                    this.BuildTree(item.Id, tempList);
                }
            }
            // Rows are built from the roots' expand state; nodes with collapsed ancestors stay out
            // of idList.
            NodeExpandChanged(rootNodes);
            this.table.CodeList = this.idList;
            this.table.RowCount = this.idList.Count;
            this.FillData();
            this.table.Refresh();
            if (this.DataSourceUpdateComplate != null) {
                this.DataSourceUpdateComplate();
            }
        }
        #endregion
        #region 获取选中的板块名称
        /// <summary>
        /// 获取选中的板块名称
        /// </summary>
        /// <returns></returns>
        public List<string> GetCheckedBlockNameList() {
            // Walks checkedIdList in order and keeps the first occurrence of each name, so two
            // checked ids named the same yield one entry.
            var nameList = new List<string>();
            foreach (var nodeId in checkedIdList) {
                var name = nodeDict[nodeId].Text;
                if (nameList.Contains(name))
                    continue;
                nameList.Add(name);//重复名的只取一次
            }
            return nameList;
        }
        #endregion
        #region 获取板块树
        /// <summary>
        /// 获取板块树
        /// </summary>
        /// <returns></returns>
        public TableChart GetTable() {
            return this.table;
        }
        #endregion
        #region 更新界面
        /// <summary>
        /// Forces the "all" button images whatever the current checks are; exceptions are
        /// swallowed.
        /// </summary>
        public void UpdateUi() {
            try {
                this.ButtonStatus(true);
                panlChart.Refresh();
                table.Refresh();
                if (IsInstanceCreated)
                    this.InvalidateAll();
            } catch {

            }
        }
        #endregion
        #region UpdateData更新数据
        /// <summary>
        /// UpdateData更新数据
        /// </summary>
        public void UpdateData() {
            // Refills the current window from the model and redraws; exceptions are swallowed.
            try {
                this.FillData();
                this.table.Refresh();
            } catch {

            }
        }
        #endregion
        #region FixRow固定某行到第一行
        /// <summary>
        /// FixRow固定某行到第一行
        /// </summary>
        /// <param name="id"></param>
        public void FixRow(string id) {
            // Only ids in idList can be pinned, so a node under a collapsed ancestor is ignored
            // and nothing is redrawn.
            if (String.IsNullOrEmpty(id)) return;
            var isFind = false;
            for (int i = 0; i < idList.Count; i++) {
                if (idList[i] != id) continue;
                this.table.FixRowToFirst(i, id);
                isFind = true;
                break;
            }
            if (isFind) {
                this.FillData();
                this.table.Refresh();
            }
        }
        /// <summary>
        /// Splits the path on '/', dropping empty segments, and expands every known node on it, the
        /// target included. It rebuilds idList, then pins the last segment to the top if present.
        /// For "a/b/c" it expands a, b and c and pins c; segments not in nodeDict are skipped.
        /// </summary>
        public void SearchFixRow(string idPath) {
            if (nodeDict == null || nodeDict.Count == 0 || string.IsNullOrEmpty(idPath)) {
                return;
            }
            var idArray = idPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            //查找路径是否展开
            foreach (var nodeId in idArray) {
                if (nodeDict.ContainsKey(nodeId)) {
                    if (!nodeDict[nodeId].IsExpand)
                        nodeDict[nodeId].IsExpand = true;
                }
            }
            var id = idArray[idArray.Length - 1];
            this.NodeToList(id);
            this.table.CodeList = this.idList;
            this.table.RowCount = this.idList.Count;
            //固定行到第一行
            for (int i = 0; i < idList.Count; i++) {
                if (idList[i] != id) continue;
                this.table.FixRowToFirst(i, id);
                this.UpdateData();
                break;
            }
        }
        #endregion
        #region Reset重置
        /// <summary>
        /// Reset重置
        /// </summary>
        public void Reset(bool allSelected) {
            // Setting isFirst first means the programmatic click below raises no ButtonClick.
            this.isFirst = true;
            if (allSelected) {
                BtnAllChecked_ButtonClick(this.btnAllChecked, null);
            } else {
                BtnAllChecked_ButtonClick(btnClear, null);
            }

        }
        #endregion
        #region SetCheckedList设置板块选中状态
        /// <summary>
        /// SetCheckedList设置板块选中状态
        /// </summary>
        /// <param name="cIdList"></param>
        public void SetCheckedList(List<string> cIdList) {
            // Checks each id with CheckedStatus, so whole subtrees are checked, then recomputes
            // the half flags. Every id must be a key of nodeDict. Button images are not updated
            // and no event is raised; a null list only clears the checks.
            this.checkedIdList.Clear();
            if (cIdList != null) {
                foreach (var iD in cIdList) {
                    this.CheckedStatus(nodeDict[iD], true);
                }
                this.SetHalfCheckedList(cIdList);
                this.FillData();
                this.table.Refresh();
            }
        }
        /// <summary>
        /// 设置半选中的板块
        /// </summary>
        /// <param name="cIdList"></param>
        private void SetHalfCheckedList(List<string> cIdList) {
            // Clears the half flags, then recomputes the ancestors of each given id through
            // HalfStatus.
            halfCheckedList.Clear();
            foreach (var iD in cIdList) {
                this.HalfStatus(nodeDict[iD]);
            }
        }
        #endregion
        /// <summary>
        /// Places the panel across the top, the clear button at its right edge with a 1 px gap, the
        /// select-all button to the clear button's left, and the table below. InitializeComponent
        /// sets Size before the constructor creates these parts, so this can run while they are
        /// still null.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            var panelHeight = IsPanlVisble ? DPIHelper.Instance.GetDPIValue(32) : 0;
            if (panlChart != null)
                panlChart.ClientRectangle = new Rectangle(0, 0, this.Width, panelHeight);

            //配置button
            if (btnAllChecked != null) {
                // Button sizes are the image size passed through GetDPIValue.
                var width = DPIHelper.Instance.GetDPIValue(btnClear.BackImage.Width);
                var height = DPIHelper.Instance.GetDPIValue(btnClear.BackImage.Height);
                // Centered vertically in the panel: a 32-unit panel and a 20-unit button give a
                // top of 6.
                btnClear.ClientRectangle = new Rectangle(this.Width - width - 1, (panelHeight - height) / 2, width, IsPanlVisble ? height : 0);
                width = DPIHelper.Instance.GetDPIValue(btnAllChecked.BackImage.Width);
                height = DPIHelper.Instance.GetDPIValue(btnAllChecked.BackImage.Height);
                btnAllChecked.ClientRectangle = new Rectangle(btnClear.Left - width, (panelHeight - height) / 2, width, IsPanlVisble ? height : 0);
            }
            if (table != null) {
                // The tree column spans the full control width, since the other two columns have
                // zero width.
                table.ColumnList[2].Width = this.Width;
                //配置table
                table.ClientRectangle = new Rectangle(0, panelHeight, this.Width, IsPanlVisble ? this.Height - panelHeight : this.Height);
            }
            if (IsInstanceCreated)
                this.InvalidateAll();
        }

        #region DoDispose用于销毁变量或者GDI对象
        /// <summary>
        /// DoDispose用于销毁变量或者GDI对象
        /// </summary>
        protected override void DoDispose() {
            // After the base cleanup, drops the table and button references and all event
            // subscribers, so handlers held by outside objects are released.
            try {
                base.DoDispose();
                this.table = null;
                this.CheckedChanged = null;
                this.btnAllChecked = null;
                this.ButtonClick = null;
                this.btnClear = null;
                this.ImageClick = null;
                this.DataSourceUpdateComplate = null;
                this.TreeNodeExpandChanged = null;
                this.TableCellImage = null;
                this.DataSourceBeforeUpdateComplate = null;
                this.IsAllowSelectedRow = null;
            } catch (Exception ex) {
                LogUtility.LogTableMessage("数据中心-BlockTree：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// 板块选择改变事件
        /// </summary>
        public event CheckedChangedHandler CheckedChanged;
        /// <summary>
        /// 板块选择改变
        /// </summary>
        /// <param name="checkedNameList"></param>
        public delegate void CheckedChangedHandler(List<string> checkedNameList);
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        public event ButtonClickHandler ButtonClick;
        /// <summary>
        /// 全选按钮或者清空按钮点击事件
        /// </summary>
        /// <param name="isAllSelected"></param>
        /// <param name="isClear"></param>
        public delegate void ButtonClickHandler(bool isAllSelected, bool isClear);
        /// <summary>
        /// 点击操作事件
        /// </summary>
        public event ImageClickHandler ImageClick;
        /// <summary>
        /// 点击操作
        /// </summary>
        /// <param name="id"></param>
        public delegate void ImageClickHandler(string id);
        /// <summary>
        /// 树数据更新完毕事件
        /// </summary>
        public event DataSourceUpdateComplateHandler DataSourceUpdateComplate;
        /// <summary>
        /// Raised after every load, including a null result from DataCore, and at the end of
        /// SetDataSource.
        /// </summary>
        public delegate void DataSourceUpdateComplateHandler();
        /// <summary>
        /// 树节点展开状态改变事件
        /// </summary>
        public event TreeNodeExpandChangedHandler TreeNodeExpandChanged;
        /// <summary>
        /// 树节点展开状态改变
        /// </summary>
        /// <param name="node"></param>
        public delegate void TreeNodeExpandChangedHandler(Node node);
        /// <summary>
        /// 单元格图片点击事件
        /// </summary>
        public event TableCellImageHandler TableCellImage;
        /// <summary>
        /// 单元格图片点击
        /// </summary>
        /// <param name="id"></param>
        /// <param name="clickImageIndex"></param>
        public delegate void TableCellImageHandler(string id, int clickImageIndex);
        /// <summary>
        /// 板块数据更改之前事件
        /// </summary>
        public event DataSourceBeforeUpdateComplateHandler DataSourceBeforeUpdateComplate;
        /// <summary>
        /// 板块数据更改之前
        /// </summary>
        /// <param name="rootNodeList"></param>
        public delegate List<string> DataSourceBeforeUpdateComplateHandler(List<Node> rootNodeList);
        /// <summary>
        /// 是否允许选中某行
        /// </summary>
        public event IsAllowSelectedRowHandler IsAllowSelectedRow;
        public delegate bool IsAllowSelectedRowHandler(string id);
        #endregion

        #region 组件设计器生成的代码
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            // components is disposed only on an explicit Dispose, when disposing is true.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // blockTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "blockTree";
            this.Size = new System.Drawing.Size(360, 430);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }

}
