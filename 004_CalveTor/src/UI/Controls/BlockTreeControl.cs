/*
 * Hosts a sector tree above a search strip in one control. BrowserBlockContainer shows the tree
 * and requests its list at construction, SearchTextBoxChart draws the search area, and
 * NewSearchTextBoxControl is an edit box laid over that area. A mouse down inside the search area
 * shows the edit box, and a search result from the edit box focuses the matching node in the tree.
 * Double-clicking a node deeper than depth 0 raises AddNode with the node's id and a label built
 * from its own text and its parent's text.
 */
namespace CalveTor.UI.Controls
{
    using CalveTor.Global;
    using CalveTor.UI.Base;
    using CalveTor.UI.Module.Analysis;
    using CalveTor.UI.Module.Analysis.SearchControl;
    using CalveTor.UI.Module.Analysis.Tree;
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class BlockTreeControl : CtrlCommon
    {
        private IContainer components = null;

        private BrowserBlockContainer _mainBlockTree;
        private SearchTextBoxChart securityCode_box_chart;
        private NewSearchTextBoxControl newSearchTextBoxControl;

        public BlockTreeControl(BrowserType browserType) 
        {
            InitializeComponent();
            IsInstanceCreated = true;

            _mainBlockTree = new BrowserBlockContainer(browserType);//新增实现个股树
            _mainBlockTree.ParentControl = this;
            _mainBlockTree.TreeChart.IsDrawLeftLine = true;
            _mainBlockTree.TreeChart.IsDrawRightLine = true;
            _mainBlockTree.TreeChart.IsDrawBottomLine = true;
            _mainBlockTree.TreeChart.IsDrawTopLine = true;
            _mainBlockTree.OnContainerNodeDoubleClick += new BrowserBlockContainer.DOnContainerNodeDoubleClick(_mainBlockTree_OnContainerNodeDoubleClick);
            ControlBases.Add(_mainBlockTree);
            // The block list is requested as soon as the tree is set up, before the control has a
            // size.
            _mainBlockTree.SendRequestBlockList();

            securityCode_box_chart = new SearchTextBoxChart(this);//新增实现查找框
            securityCode_box_chart.Context = "输入拼音查找辖区：";
            ControlBases.Add(securityCode_box_chart);

            //新增实现查找定位TreeView的框
            newSearchTextBoxControl = new NewSearchTextBoxControl(this, BrowserType.Broker);
            newSearchTextBoxControl.ContentType = EmAppBase.SearchContentType.Ad  ;
            // The edit box starts hidden. OnMouseDown shows it only for clicks inside the search
            // chart's rectangle.
            newSearchTextBoxControl.TextBoxVisible = false;
            newSearchTextBoxControl.BlockTreeNodeFocus += new NewSearchTextBoxControl.BlockTreeNodeFocusHandler(NewSearchTextBoxControl_BlockTreeNodeFocus);
        }

        private void NewSearchTextBoxControl_BlockTreeNodeFocus(string nodeId, string pid)
        {
            try
            {
                // An empty node id from the search box is ignored. Any failure while focusing the
                // node is logged.
                if (string.IsNullOrEmpty(nodeId)) return;
                _mainBlockTree.FoucusNode(nodeId, false, pid);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：板块定位--" + ex.Message + ex.StackTrace);
            }
        }

        private void _mainBlockTree_OnContainerNodeDoubleClick(object sender, BrowserType browserType)
        {
            try
            {
                CalveTor.UI.Module.Analysis.Tree.TreeNode tNode = sender as CalveTor.UI.Module.Analysis.Tree.TreeNode;
                if (tNode == null) return;
                // Nodes at depth 0 are ignored. Other nodes get a label of the form
                // "Text(ParentText)": node X under parent Y gives "X(Y)".
                if (tNode.Depth > 0)
                {
                    if (AddNode != null)
                        AddNode(tNode.Id, tNode.Text + "(" + tNode.GetParentNode().Text + ")");
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：双击板块树--" + ex.Message + ex.StackTrace);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A mouse down anywhere outside the search strip hides the edit box again.
            newSearchTextBoxControl.TextBoxVisible = securityCode_box_chart.ClientRectangle.Contains(e.Location);
        }

        /// <summary>
        /// 隐藏输入编辑框
        /// </summary>
        public void HideEditTextBox()
        {
            newSearchTextBoxControl.TextBoxVisible = false;
        }

        /// <summary>
        /// 设置新增选中节点的回调
        /// </summary>
        public event AddNodeHandler AddNode;
        public delegate void AddNodeHandler(string id, string name);
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The tree gets everything except the bottom 24 scaled pixels. The 22-pixel search
            // strip sits one pixel below the tree, and the edit box is placed 4 pixels in from its
            // left and top. At zero height, both rectangles get zero height.
            _mainBlockTree.ClientRectangle = new Rectangle(0, 0, this.Width-1, this.Height>0?this.Height - DPIHelper.Instance.GetDPIValue(24):0);

            securityCode_box_chart.ClientRectangle = new Rectangle(0, _mainBlockTree.Bottom + 1, this.Width - 1, this.Height > 0 ? DPIHelper.Instance.GetDPIValue(22) : 0);
            newSearchTextBoxControl.Location = new Point(4, securityCode_box_chart.Top + DPIHelper.Instance.GetDPIValue(4));
            newSearchTextBoxControl.Size = new Size(this.Width - DPIHelper.Instance.GetDPIValue(24), securityCode_box_chart.Height);
        }

        /// <summary>
        /// Unhooks, disposes and nulls the three parts. The null tests make a second call do
        /// nothing, and any exception is logged.
        /// </summary>
        public void Dispose1()
        {
            try
            {
                AddNode = null;

                if (newSearchTextBoxControl != null)
                {
                    newSearchTextBoxControl.BlockTreeNodeFocus -= new NewSearchTextBoxControl.BlockTreeNodeFocusHandler(NewSearchTextBoxControl_BlockTreeNodeFocus);
                    newSearchTextBoxControl.Dispose();
                    newSearchTextBoxControl = null;
                }

                if (securityCode_box_chart != null)
                {
                    securityCode_box_chart.Dispose();
                    securityCode_box_chart = null;
                }

                if (_mainBlockTree != null)
                {
                    _mainBlockTree.OnContainerNodeDoubleClick -= new BrowserBlockContainer.DOnContainerNodeDoubleClick(_mainBlockTree_OnContainerNodeDoubleClick);
                    _mainBlockTree.Dispose();
                    _mainBlockTree = null;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Dispose1 runs after base.Dispose, so the tree, search chart and edit box are
            // released last.
            Dispose1();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion
    }
}
