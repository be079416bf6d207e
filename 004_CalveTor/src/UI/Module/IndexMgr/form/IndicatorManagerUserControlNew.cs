/*
 * Hosts an editor for user-defined formula indicators. A left column holds a tree of the user's
 * own indicators, a tree of selectable source indicators and a pinyin search box; a right panel
 * holds name, data type, description, operator buttons and a formula editor. Choosing a source
 * indicator inserts a braced placeholder into the formula and records its entity in dicIndicator
 * and indicatorList. CreateCustomerIndicator turns the text and those entities into a
 * CustomIndicatorEntity, which is syntax-checked and stored through CollectIndicator. A
 * ControlType state, applied by ControlState, decides which inputs are enabled and when the
 * working collections are cleared.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;

using CalveTor.UI.Base;
using CalveTor.Data.Define;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.UI.Module.Analysis;
using CalveTor.ParameterForm;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.UI.Controls;
using CalveTor.Data.DataPacket;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.DataCore;
using CalveTor.UI.CommonChart;
using CalveTor.Data.DataCore.IndexMgr;
using EmAppBase;
using EmCore.Utils;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

namespace CalveTor.UI.Module.IndexMgr.form
{
    /// <summary>
    /// User control for creating, editing, deleting, importing and exporting custom indicators. It
    /// does not close any window itself: leaving is reported through CloseEvent, and the host
    /// decides what happens next.
    /// </summary>
    public class IndicatorManagerUserControlNew : CtrlCommon
    {
        /// <summary>
        /// Node passed in by the caller. When it is set, InitAll and the Load handler both focus it
        /// in the custom tree, so the editor opens on that indicator.
        /// </summary>
        CalveTor.UI.Module.Analysis.Tree.TreeNode DefaultTreeNode = null;
        #region 变量
        /// <summary>
        /// Image-state codes for DrawImage. Lable_MouseLeave passes state 1 and Lable_MouseEnter
        /// passes state 3; any value other than 1 or 2 falls through to the third image.
        /// </summary>
        public const int Button_State_1 = 1; //"按钮的背景图片_1";
        public const int Button_State_2 = 2; //"按钮的背景图片_2";
        public const int Button_State_3 = 3; //"按钮的背景图片_3";

        private SearchTextBoxChart search_box_chart = null;
        private BrowserType browser_type = BrowserType.STOCK;
        System.Windows.Forms.Panel panel1;
        CalveTor.UI.Controls.ComboxControlEx cmbDataType;
        /// <summary>
        /// Maps each placeholder text found in the formula, such as "{name}", to the entity it
        /// stands for. indicatorList holds the same entities in insertion order. Every add, replace
        /// and remove touches both, so they must stay in step.
        /// </summary>
        private Dictionary<string, IndicatorEntity> dicIndicator = new Dictionary<string, IndicatorEntity>();
        private List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
        /// <summary>
        /// Working definition built by CreateCustomerIndicator on each validation. Save nulls it
        /// after a successful store, and btnSave_Click uses that to tell success from failure.
        /// </summary>
        private CustomIndicatorEntity customIndicator = null;
        /// <summary>
        /// Parameter bindings for the formula. Null means "regenerate": CreateCustomerIndicator
        /// then derives parameters from the entity, and btnCustomer_Click builds a fresh grid from
        /// dicIndicator.
        /// </summary>
        List<BindParamter> meger_ParamterList = null;
        /// <summary>
        /// Current editor mode. Every change is followed by a ControlState call so the enabled
        /// inputs and buttons match the mode.
        /// </summary>
        ControlType control_type = ControlType.Default;
        public List<ParamterObject> MeParamterObjects = null;
        /// <summary>
        /// Custom-tree node being edited, or null for a new indicator. Save stores under this
        /// node's parent, and the delete branch acts only when this is set and the mode is Edit.
        /// </summary>
        private TreeNode curren_tree_node = null;
        private IndicatorEntity current_indicator_entity = null;
        /// <summary>
        /// Entity the Restore button reloads. It is set when a node is opened for editing and again
        /// after each successful save.
        /// </summary>
        private IndicatorEntity NewSave_indicator_entity = null;
        private SearchTextBox searchIndicatorTextBox = null;
        /// <summary>
        /// Indicator codes handed in by the caller. An opened entity whose IndicatorCode is in this
        /// list is shown in NoEdit mode.
        /// </summary>
        private List<string> indNoList;
        ButtonControl addButton;
        ButtonControl saveButton;
        ButtonControl delButton;
        private BrowserCustomIndexContainer _myIndexTree;
        private BrowserIndexContainer _mainIndexTree;
        /// <summary>
        /// Request sent for the most recent source indicator that was not in the local cache.
        /// Replies whose MsgId differs from this packet's are ignored, so only the latest request
        /// is answered.
        /// </summary>
        private IndicatorEntityDataPacket _indicatorEntityDataPacket;
        private CalveTor.UI.Controls.BC.PanlChart panl_chart;
        private CalveTor.UI.Controls.BC.PanlChart panl_chart_text;
        private HSplit hs_split;
        private VSplit vs_split;
        /// <summary>
        /// Thickness of the splitters in the left column, DPI-scaled from 5.
        /// </summary>
        private int split_width;
        /// <summary>
        /// One shared list assigned as TreeChartFamily to both trees, so the two tree charts are
        /// registered in the same family.
        /// </summary>
        private List<CalveTor.UI.Module.Analysis.Tree.CalveTorTreeChart> treeCharts;
        #endregion

        /// <summary>
        /// 对话框窗体
        /// </summary>
        public IndicatorManagerUserControlNew(BrowserType browserType, List<string> indicatorNoList, TreeNode treeNode)
        {
            // Computed before InitializeComponent and InitAll, because IniLocation uses it when
            // the splitters are laid out.
            split_width = DPIHelper.Instance.GetDPIValue(5);
            DefaultTreeNode = treeNode;
            InitializeComponent();

            // The three toolbar buttons are placed left to right on panel1, each DPI-scaled 10 to
            // the right of the previous one's Right. They must exist before InitAll runs, because
            // ControlState, called from Ini, sets their IsDisabled flags.
            addButton = new ButtonControl();
            addButton.ID = "add";
            addButton.Caption = "新建指标";
            addButton.LeftPadding = DPIHelper.Instance.GetDPIValue(11);
            addButton.IsDrawBoder = false;
            addButton.DisabledImage = ImageIconManager.NewDisbleImage;
            addButton.BackImage = ImageIconManager.NewNormalImage;
            addButton.MouseClickImage = ImageIconManager.NewClickImage;
            addButton.MouseHoverImage = ImageIconManager.NewHoverImage;
            addButton.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(24), DPIHelper.Instance.GetDPIValue(1));
            addButton.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(23));
            // All three toolbar buttons share this one handler, which tells them apart by ID.
            addButton.ButtonClick += AddButton_ButtonClick;
            this.panel1.Controls.Add(addButton);

            saveButton = new ButtonControl();
            saveButton.ID = "save";
            saveButton.Caption = "保存指标";
            saveButton.LeftPadding = addButton.LeftPadding;
            saveButton.IsDrawBoder = false;
            saveButton.DisabledImage = ImageIconManager.NewDisbleImage;
            saveButton.BackImage = ImageIconManager.NewNormalImage;
            saveButton.MouseClickImage = ImageIconManager.NewClickImage;
            saveButton.MouseHoverImage = ImageIconManager.NewHoverImage;
            saveButton.Location = new System.Drawing.Point(addButton.Right + DPIHelper.Instance.GetDPIValue(10), addButton.Top);
            saveButton.Size = addButton.Size;
            saveButton.ButtonClick += AddButton_ButtonClick;
            this.panel1.Controls.Add(saveButton);


            delButton = new ButtonControl();
            delButton.ID = "del";
            delButton.Caption = "删除指标";
            delButton.LeftPadding = addButton.LeftPadding;
            delButton.IsDrawBoder = false;
            delButton.DisabledImage = ImageIconManager.NewDisbleImage;
            delButton.BackImage = ImageIconManager.NewNormalImage;
            delButton.MouseClickImage = ImageIconManager.NewClickImage;
            delButton.MouseHoverImage = ImageIconManager.NewHoverImage;
            delButton.Location = new System.Drawing.Point(saveButton.Right + DPIHelper.Instance.GetDPIValue(10), addButton.Top);
            delButton.Size = addButton.Size;
            delButton.ButtonClick += AddButton_ButtonClick;
            this.panel1.Controls.Add(delButton);

            // Runs last because it needs the controls from InitializeComponent (txtInidcatorName,
            // label2) and the toolbar buttons created above.
            this.InitAll(browserType, indicatorNoList);
        }

        /// <summary>
        /// Dispatches toolbar clicks on the sender's ID: "add" enters New mode, "save" runs the
        /// normal save path, and "del" removes the node currently being edited. btnSave_Click also
        /// calls this with addButton.ButtonChart to reset the editor after a save.
        /// </summary>
        private void AddButton_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart bt = sender as ButtonExChart;
            switch (bt.ID)
            {
                case "add":
                    {
                        // Any toolbar action first hides the search drop-down so it does not stay
                        // open over the editor.
                        if (searchIndicatorTextBox.Visible) searchIndicatorTextBox.Visible = false;
                        // When leaving a NoEdit view, clears the tree focus so no node stays
                        // highlighted while a new indicator is being written.
                        if (control_type == ControlType.NoEdit) this._myIndexTree.CancelFocusNode();
                        control_type = ControlType.New;
                        // Clearing the node makes Save treat the next save as an addition rather
                        // than an edit of the node that was open before.
                        curren_tree_node = null;
                        ControlState();
                        this.txtInidcatorName.TextBox.Focus();
                    }
                    break;
                case "save":
                    btnSave_Click(null, null);
                    break;
                case "del":
                    {
                        if (searchIndicatorTextBox.Visible) searchIndicatorTextBox.Visible = false;
                        // Deletion applies only to a node opened for editing. In New, Default or
                        // NoEdit mode the click does nothing.
                        if (control_type != ControlType.Edit || curren_tree_node == null)
                            return;

                        try
                        {
                            UpDownFile.Intance.ShowUserDataTipForm();
                            // Catalog nodes are removed by Id, leaf nodes by their Mark and Text.
                            if (curren_tree_node.IsCatalog)
                                CollectIndicator.Intance.DeleteCatalog(browser_type, curren_tree_node.Mark,
                                    curren_tree_node.Id);
                            else
                                CollectIndicator.Intance.DeleteItem(browser_type, curren_tree_node.Mark,
                                    curren_tree_node.Mark.ToString() ?? "", curren_tree_node.Text);

                            // After deletion, the inputs are emptied and the mode returns to
                            // Default. ControlState then also clears the working collections, and
                            // the tree is reloaded so the removed node disappears.
                            txtInidcatorName.TextBox.Text = "";
                            txtIndicatorDes.Text = "";
                            txtExpress.Text = "";
                            cmbDataType.SelectedItem = null;
                            control_type = ControlType.Default;
                            ControlState();
                            _myIndexTree.LoadData(false);
                            DialogResult rs = MessageHelper.MessageShow("提示", "删除成功", ButtonControlExChart.ButtonType.OK);
                            //自动同步
                            if (UpDownFile.Intance.IsAutoSync)
                                UpDownFile.Intance.UpLoadCustomerInfoSync();
                        }
                        catch (Exception ex)
                        {
                            // Failures are only logged; no message is shown. The node reference
                            // below is cleared either way.
                            LogUtility.LogTableMessage("指标管理|删除指标:" + ex);
                        }
                        curren_tree_node = null;
                    }
                    break;
            }

        }
        #region 初始化
        /// <summary>
        /// Fills the data-type combo and wires events and layout handlers. The five items are added
        /// in a fixed order (numeric, string, date, integer, boolean). SetDataType selects by list
        /// position 0 to 4, so this order and that switch must be changed together.
        /// </summary>
        private void InitAll(BrowserType browserType, List<string> indicatorNoList)
        {
            // Initial position is relative to the name box and label2. IniLocation moves and
            // resizes the combo again on every size change.
            cmbDataType = CreateCombox(new Point(txtInidcatorName.Left,
                label2.Top - DPIHelper.Instance.GetDPIValue(4)), txtInidcatorName.Width);
            List<CalveTor.UI.Controls.BC.Item> itemList = new List<CalveTor.UI.Controls.BC.Item>();
            CalveTor.UI.Controls.BC.Item item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "数值",
                Id = 0
            };
            itemList.Add(item);
            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "字符串",
                Id = 1
            };
            itemList.Add(item);
            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "日期",
                Id = 2
            };
            itemList.Add(item);
            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "整数",
                Id = 3
            };
            itemList.Add(item);
            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "布尔",
                Id = 4
            };
            itemList.Add(item);
            cmbDataType.ItemList = itemList;
            InitImageList();
            this.browser_type = browserType;
            indNoList = indicatorNoList;
            EmAppBase.IApp app = EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>();
            // Ini builds the left column and calls ControlState. It must run after browser_type is
            // assigned, because both trees and the search box are created with that value.
            this.Ini();
            InitEvent();
            this.SizeChanged += IndicatorManagerUserControlNew_SizeChanged;
            Load += IndicatorManagerUserControlNew_Load;
            this.Disposed += IndicatorManagerUserControlNew_Disposed;

            // Focuses the caller's node now. The Load handler repeats this once the control is
            // shown.
            if (DefaultTreeNode != null)
                this._myIndexTree.FoucusNode(DefaultTreeNode.Id, true);

        }

        private void IndicatorManagerUserControlNew_SizeChanged(object sender, EventArgs e)
        {
            IniLocation();
        }


        /// <summary>
        /// Builds a combo whose background and pressed images are cut from big_combox.png as two
        /// 210x22 frames, at x=0 and x=210, each scaled to the requested width. The hover image
        /// reuses the background frame.
        /// </summary>
        CalveTor.UI.Controls.ComboxControlEx CreateCombox(System.Drawing.Point location, int width)
        {
            Image commonComBoxBackImg = ImageIconManager.GetImage(CalveTor.Global.PathUtility.ImagePath + "big_combox.png", width,
                new Point(0, 0), 210, 22);
            Image commonComBoxClickImg = ImageIconManager.GetImage(CalveTor.Global.PathUtility.ImagePath + "big_combox.png", width,
                new Point(210, 0), 210, 22);

            CalveTor.UI.Controls.ComboxControlEx combox =
                new CalveTor.UI.Controls.ComboxControlEx();
            combox.BackImage = commonComBoxBackImg;
            combox.MouseHoverImage = commonComBoxBackImg;
            combox.MouseClickImage = commonComBoxClickImg;
            combox.Location = location;
            combox.Size = new Size(width, DPIHelper.Instance.GetDPIValue(22));
            // Drop-down list height in pixels; unlike the control height, it is not DPI-scaled.
            combox.MenuItemHeight = 300;
            combox.VscrollBarMinHeight = 15;
            return combox;
        }

        void IndicatorManagerUserControlNew_Load(object sender, EventArgs e)
        {
            if (DefaultTreeNode != null)
                this._myIndexTree.FoucusNode(DefaultTreeNode.Id, true);
        }

        /// <summary>
        /// Releases the image fields when the control is disposed. Errors are swallowed so disposal
        /// always continues.
        /// </summary>
        void IndicatorManagerUserControlNew_Disposed(object sender, EventArgs e)
        {

            try
            {
                if (image52_1 != null)
                    image52_1.Dispose();
                if (image52_3 != null)
                    image52_3.Dispose();
                if (image26_1 != null)
                    image26_1.Dispose();
                if (image26_3 != null)
                    image26_3.Dispose();
                if (image58_1 != null)
                    image58_1.Dispose();
                if (image58_3 != null)
                    image58_3.Dispose();
            }
            catch
            { }
        }
        /// <summary>
        /// 绘制边线
        /// </summary>
        private void panel5_Paint(object sender, PaintEventArgs e)
        {
            // Serves both panel1 and panel5. For panel5 it draws a grey line along the top edge;
            // for any other sender it draws one along the bottom row of the clip rectangle.
            if (e.Graphics == null)
                return;
            if (sender == panel5)
            {
                e.Graphics.DrawLine(PenManager.Pen_169_169_169_1, new Point(0, 0), new Point(e.ClipRectangle.Width, 0));
            }
            else
            {
                e.Graphics.DrawLine(PenManager.Pen_169_169_169_1, e.ClipRectangle.Left,
                    e.ClipRectangle.Bottom - 1, e.ClipRectangle.Right, e.ClipRectangle.Bottom - 1);
            }
        }
        #region 全局变量定义
        private Image image52_1 = null;
        private Image image52_2 = null;
        private Image image52_3 = null;
        private Image image26_1 = null;
        private Image image26_2 = null;
        private Image image26_3 = null;
        private Image image58_1 = null;
        private Image image58_2 = null;
        private Image image58_3 = null;
        #endregion
        /// <summary>
        /// Empty. The image fields therefore stay null unless assigned elsewhere, and DrawImage
        /// then sets a null background.
        /// </summary>
        private void InitImageList()
        {
        }
        /// <summary>
        /// 绘制按钮图片
        /// </summary>
        private void DrawImage(Control c, int type)
        {
            if (c.Width == 26)
            {
                if (type == Button_State_1)
                {
                    c.BackgroundImage = image26_1;
                }
                else if (type == Button_State_2)
                {
                    c.BackgroundImage = image26_2;
                }
                else
                    c.BackgroundImage = image26_3;
            }
            else if (c.Width == 52)
            {
                if (type == Button_State_1)
                {
                    c.BackgroundImage = image52_1;
                }
                else if (type == Button_State_2)
                {
                    c.BackgroundImage = image52_2;
                }
                else
                    c.BackgroundImage = image52_3;
            }
            else if (c.Width == 58)
            {
                if (type == Button_State_1)
                {
                    c.BackgroundImage = image58_1;
                }
                else if (type == Button_State_2)
                {
                    c.BackgroundImage = image58_2;
                }
                else
                    c.BackgroundImage = image58_3;
            }
        }

        /// <summary>
        /// 初始化事件处理
        /// </summary>
        private void InitEvent()
        {
            btnRestore.Click += new EventHandler(btnRestore_Click); //还原函数的指标和表达式
            btnExit.Click += new EventHandler(btnExit_Click);      //退出系统
            btnSave.Click += new EventHandler(btnSave_Click);      //保存函数指标
            btnValid.Click += new EventHandler(btnValid_Click);//验证公式表达式

            btnCustomer.Click += new EventHandler(btnCustomer_Click);//自定义参数

            button26.Click += new EventHandler(button_Click);
            button25.Click += new EventHandler(button_Click);
            button23.Click += new EventHandler(button_Click);
            button24.Click += new EventHandler(button_Click);
            button22.Click += new EventHandler(button_Click);
            button21.Click += new EventHandler(button_Click);
            button20.Click += new EventHandler(button_Click);
            button19.Click += new EventHandler(button_Click);
            button18.Click += new EventHandler(button_Click);
            button17.Click += new EventHandler(button_Click);
            button16.Click += new EventHandler(button_Click);
            button15.Click += new EventHandler(button_Click);
            button14.Click += new EventHandler(button_Click);
            button13.Click += new EventHandler(button_Click);
            button12.Click += new EventHandler(button_Click);
            button11.Click += new EventHandler(button_Click);
            button10.Click += new EventHandler(button_Click);
            button9.Click += new EventHandler(button_Click);
            button8.Click += new EventHandler(button_Click);
            button7.Click += new EventHandler(button_Click);
            button6.Click += new EventHandler(button_Click);
            button5.Click += new EventHandler(button_Click);
            button4.Click += new EventHandler(button_Click);
            button3.Click += new EventHandler(button_Click);
            button2.Click += new EventHandler(button_Click);
            button1.Click += new EventHandler(button_Click);

            button1.MouseEnter += new EventHandler(Lable_MouseEnter);
            button2.MouseEnter += new EventHandler(Lable_MouseEnter);
            button3.MouseEnter += new EventHandler(Lable_MouseEnter);
            button4.MouseEnter += new EventHandler(Lable_MouseEnter);
            button5.MouseEnter += new EventHandler(Lable_MouseEnter);
            button6.MouseEnter += new EventHandler(Lable_MouseEnter);
            button7.MouseEnter += new EventHandler(Lable_MouseEnter);
            button8.MouseEnter += new EventHandler(Lable_MouseEnter);
            button9.MouseEnter += new EventHandler(Lable_MouseEnter);
            button10.MouseEnter += new EventHandler(Lable_MouseEnter);
            button11.MouseEnter += new EventHandler(Lable_MouseEnter);
            button12.MouseEnter += new EventHandler(Lable_MouseEnter);
            button13.MouseEnter += new EventHandler(Lable_MouseEnter);
            button14.MouseEnter += new EventHandler(Lable_MouseEnter);
            button15.MouseEnter += new EventHandler(Lable_MouseEnter);
            button16.MouseEnter += new EventHandler(Lable_MouseEnter);
            button17.MouseEnter += new EventHandler(Lable_MouseEnter);
            button18.MouseEnter += new EventHandler(Lable_MouseEnter);
            button19.MouseEnter += new EventHandler(Lable_MouseEnter);
            button20.MouseEnter += new EventHandler(Lable_MouseEnter);
            button21.MouseEnter += new EventHandler(Lable_MouseEnter);
            button22.MouseEnter += new EventHandler(Lable_MouseEnter);
            button23.MouseEnter += new EventHandler(Lable_MouseEnter);
            button24.MouseEnter += new EventHandler(Lable_MouseEnter);

            button1.MouseLeave += new EventHandler(Lable_MouseLeave);
            button2.MouseLeave += new EventHandler(Lable_MouseLeave);
            button3.MouseLeave += new EventHandler(Lable_MouseLeave);
            button4.MouseLeave += new EventHandler(Lable_MouseLeave);
            button5.MouseLeave += new EventHandler(Lable_MouseLeave);
            button6.MouseLeave += new EventHandler(Lable_MouseLeave);
            button7.MouseLeave += new EventHandler(Lable_MouseLeave);
            button8.MouseLeave += new EventHandler(Lable_MouseLeave);
            button9.MouseLeave += new EventHandler(Lable_MouseLeave);
            button10.MouseLeave += new EventHandler(Lable_MouseLeave);
            button11.MouseLeave += new EventHandler(Lable_MouseLeave);
            button12.MouseLeave += new EventHandler(Lable_MouseLeave);
            button13.MouseLeave += new EventHandler(Lable_MouseLeave);
            button14.MouseLeave += new EventHandler(Lable_MouseLeave);
            button15.MouseLeave += new EventHandler(Lable_MouseLeave);
            button16.MouseLeave += new EventHandler(Lable_MouseLeave);
            button17.MouseLeave += new EventHandler(Lable_MouseLeave);
            button18.MouseLeave += new EventHandler(Lable_MouseLeave);
            button19.MouseLeave += new EventHandler(Lable_MouseLeave);
            button20.MouseLeave += new EventHandler(Lable_MouseLeave);
            button21.MouseLeave += new EventHandler(Lable_MouseLeave);
            button22.MouseLeave += new EventHandler(Lable_MouseLeave);
            button23.MouseLeave += new EventHandler(Lable_MouseLeave);
            button24.MouseLeave += new EventHandler(Lable_MouseLeave);
        }

        private void Lable_MouseLeave(object sender, EventArgs e)
        {
            Control c = sender as Control;
            DrawImage(c, Button_State_1);
        }

        private void Lable_MouseEnter(object sender, EventArgs e)
        {
            Control c = sender as Control;
            DrawImage(c, Button_State_3);
        }

        /// <summary>
        /// Builds the left column, subscribes to the two singleton events that Dispose later
        /// unsubscribes, and applies the starting Default state.
        /// </summary>
        private void Ini()
        {
            IniControl();
            CollectIndicator.Intance.CollectIndicatorChanged += IntanceCollectIndicatorChanged;
            CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().DataPacketReceived += IndicatorManagerUserControl_DataPacketReceived;
            ControlState();
            // A mouse press on any of these areas hides the search drop-down.
            this.MouseDown += IndicatorManagerUserControl_MouseDown;
            panel1.MouseDown += IndicatorManagerUserControl_MouseDown;
            this.panel2.MouseDown += IndicatorManagerUserControl_MouseDown;
            txtExpress.MouseDown += IndicatorManagerUserControl_MouseDown;
            txtIndicatorDes.MouseDown += IndicatorManagerUserControl_MouseDown;
            txtInidcatorName.MouseDown += IndicatorManagerUserControl_MouseDown;
            cmbDataType.MouseDown += IndicatorManagerUserControl_MouseDown;
        }
        private void IndicatorManagerUserControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (searchIndicatorTextBox.Visible) searchIndicatorTextBox.Visible = false;
        }
        PanelContainer panelContainer = null;
        /// <summary>
        /// Builds the left column inside panelContainer: a caption, the user's custom-indicator
        /// tree, a horizontal splitter, a second caption, a vertical splitter, the source-indicator
        /// tree and the search box. It then re-parents the editor controls from InitializeComponent
        /// into panel2. Positions are not set here; IniLocation sets them.
        /// </summary>
        private void IniControl()
        {
            panelContainer = new PanelContainer();
            panelContainer.BackgroundBrush = BrushManager.Brush_235_235_235;
            panelContainer.Location = new Point(0, 0);
            panelContainer.BackColor = System.Drawing.SystemColors.Control;
            panelContainer.Parent = this;
            panelContainer.MouseDown += panelContainer_MouseDown;
            this.Controls.Add(this.panelContainer);
            panl_chart = new CalveTor.UI.Controls.BC.PanlChart(this);

            panl_chart.BottomLinePen = PenManager.Pen_169_169_169;
            panl_chart.IsSigleLine = true;
            panl_chart.RightLinePen = PenManager.Pen_66_66_66;
            panl_chart.Caption = "自定义指标";
            panl_chart.Background = BrushManager.Brush_224_224_224;
            panl_chart.FontBrush = BrushManager.Brush_56_56_56;
            panl_chart.BorderPen = null;
            panelContainer.AddControls(panl_chart);

            _myIndexTree = new BrowserCustomIndexContainer(browser_type, this, 1, false, true, false);
            _myIndexTree.TreeRightLineColor = PenManager.Pen_236_236_236;
            this._myIndexTree.TreeChart.ShowExtraButton = true;
            // The custom tree reports edit, double-click, import, export and delete actions back
            // to this control through these events.
            _myIndexTree.OnEditCustomIndicatorEvent += _myIndexTree_OnEditCustomIndicatorEvent;
            _myIndexTree.SetTreeChartsFocus(true);
            _myIndexTree.ParentControl = this.panelContainer;
            _myIndexTree.SetDrawRightLine(true);
            _myIndexTree.OnContainerNodeDoubleClick += _myIndexTree_OnContainerNodeDoubleClick;
            _myIndexTree.DOnIndicatorInEvent += _myIndexTree_DOnIndicatorInEvent;
            _myIndexTree.DOnIndicatorOutEvent += _myIndexTree_DOnIndicatorOutEvent;

            _myIndexTree.OnDeleteNodeEvent += _myIndexTree_OnDeleteNodeEvent;
            this.panelContainer.AddControls(_myIndexTree);

            hs_split = new CommonChart.HSplit();
            hs_split.BottomLine = true;
            panelContainer.AddControls(this.hs_split);
            panl_chart_text = new CalveTor.UI.Controls.BC.PanlChart(this);
            panl_chart_text.Caption = "可选指标";
            panl_chart_text.Background = BrushManager.Brush_224_224_224;
            panl_chart_text.FontBrush = BrushManager.Brush_56_56_56;
            panl_chart_text.BottomLinePen = PenManager.Pen_169_169_169;
            panl_chart_text.IsSigleLine = true;
            panelContainer.AddControls(panl_chart_text);

            vs_split = new CommonChart.VSplit();
            vs_split.ShowImage = false;
            panelContainer.AddControls(vs_split);

            _mainIndexTree =
                new BrowserIndexContainer(browser_type,
                    CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.GetIndicatorCategoryType(browser_type),
                    null);
            _mainIndexTree.TreeRightLineColor = PenManager.Pen_236_236_236;
            _mainIndexTree.ParentControl = this;
            _mainIndexTree.SetDrawRightLine(true);
            // ParentControl is assigned twice; this later assignment is the one that stays.
            _mainIndexTree.ParentControl = this.panelContainer;
            _mainIndexTree.OnContainerNodeDoubleClick += _indexContainer_OnContainerNodeDoubleClick;
            _mainIndexTree.IsShowRightMenu = false;
            this.panelContainer.AddControls(_mainIndexTree);
            // Starts hidden. SetSearchIndicatorTextBox shows it when a press lands inside
            // search_box_chart, and most other presses hide it.
            searchIndicatorTextBox = new SearchTextBox(this);
            searchIndicatorTextBox.Visible = false;
            searchIndicatorTextBox.BrowserType = this.browser_type;
            searchIndicatorTextBox.TreeNodeFocusEvent += searchIndicatorManager_TreeNodeFocusEvent;
            panelContainer.Controls.Add(searchIndicatorTextBox);
            search_box_chart = new SearchTextBoxChart(this);
            search_box_chart.Context = "输入拼音码查找指标：";
            panelContainer.AddControls(search_box_chart);
            treeCharts = new List<CalveTor.UI.Module.Analysis.Tree.CalveTorTreeChart>();
            // Both trees get the same family list.
            _myIndexTree.TreeChart.TreeChartFamily = treeCharts;
            _mainIndexTree.TreeChart.TreeChartFamily = treeCharts;
            panel1.BackColor = ColorThemeManager.CurrentColorTheme.Color_224_224_224;
            this.panel5.BackColor = ColorThemeManager.CurrentColorTheme.Color_224_224_224;
            this.panel2.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.txtInidcatorName);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.cmbDataType);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.txtIndicatorDes);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.button1);
            this.panel2.Controls.Add(this.button2);
            this.panel2.Controls.Add(this.button3);
            this.panel2.Controls.Add(this.button4);
            this.panel2.Controls.Add(this.button5);
            this.panel2.Controls.Add(this.button6);
            this.panel2.Controls.Add(this.button7);
            this.panel2.Controls.Add(this.button8);
            this.panel2.Controls.Add(this.button9);
            this.panel2.Controls.Add(this.button10);
            this.panel2.Controls.Add(this.button11);
            this.panel2.Controls.Add(this.button12);
            this.panel2.Controls.Add(this.button13);
            this.panel2.Controls.Add(this.button14);
            this.panel2.Controls.Add(this.button15);
            this.panel2.Controls.Add(this.button16);
            this.panel2.Controls.Add(this.button17);
            this.panel2.Controls.Add(this.button18);
            this.panel2.Controls.Add(this.button19);
            this.panel2.Controls.Add(this.button20);
            this.panel2.Controls.Add(this.button21);
            this.panel2.Controls.Add(this.button22);
            this.panel2.Controls.Add(this.button23);
            this.panel2.Controls.Add(this.button24);
            this.panel2.Controls.Add(this.button25);
            this.panel2.Controls.Add(this.button26);
            this.panel2.Controls.Add(this.label8);
            this.panel2.Controls.Add(this.txtExpress);
            this.panel2.Controls.Add(this.label4);
        }

        /// <summary>
        /// Lays out the whole control on every size change. The left column is GetDPIValue(271)
        /// wide and fills the full height. The custom tree has a fixed height of 260 pixels, not
        /// DPI-scaled. Everything below is chained from the bottom or right edge of the previous
        /// control, so moving one item shifts everything after it.
        /// </summary>
        private void IniLocation()
        {
            int wIdth = DPIHelper.Instance.GetDPIValue(271);
            int height = this.Height;
            panelContainer.Size = new Size(wIdth, height);
            int label_height = DPIHelper.Instance.GetDPIValue(24);
            panl_chart.ClientRectangle = new Rectangle(this.Left, this.Top, wIdth - 1, DPIHelper.Instance.GetDPIValue(27));
            _myIndexTree.ClientRectangle = new Rectangle(panl_chart.Left, panl_chart.Bottom + 1, wIdth - split_width - 1, 260);
            // The vertical splitter sits just right of the custom tree and runs from below the
            // caption to the bottom.
            vs_split.ClientRectangle = new Rectangle(_myIndexTree.Right, panl_chart.Bottom + 1, split_width, this.Height - panl_chart.Height);
            hs_split.ClientRectangle = new Rectangle(panl_chart.Left, _myIndexTree.Bottom + 2, _myIndexTree.Width, split_width);
            panl_chart_text.ClientRectangle = new Rectangle(panl_chart.Left, hs_split.Bottom + DPIHelper.Instance.GetDPIValue(1), _myIndexTree.Width, label_height);
            // The right panel takes the remaining width: with the designer size 927 and an
            // unscaled left width of 271, panel2 is 656 wide.
            panel2.Location = new Point(panelContainer.Right, panelContainer.Top);
            panel2.Size = new Size(this.Width - panelContainer.Width, this.Height);
            panel1.Location = new Point(0, 0);
            panel1.Size = new Size(panel2.Width, panl_chart.Height);
            int top_left_day = 10;
            int controlleft = DPIHelper.Instance.GetDPIValue(6);
            int padding_right_left = DPIHelper.Instance.GetDPIValue(6);
            int padding_bottom = DPIHelper.Instance.GetDPIValue(12);
            label6.Location = new Point(top_left_day, panel1.Bottom + top_left_day);
            label1.Location = new Point(label6.Left, label6.Bottom + padding_bottom);
            txtInidcatorName.Location = new Point(label1.Right, label1.Top - controlleft);
            txtInidcatorName.Size = new Size(panel2.Width - label6.Right - top_left_day, label_height);
            label2.Location = new Point(label1.Left, txtInidcatorName.Bottom + padding_bottom);
            cmbDataType.Location = new Point(txtInidcatorName.Left, label2.Top - controlleft);
            cmbDataType.Size = txtInidcatorName.Size;
            label3.Location = new Point(label1.Left, cmbDataType.Bottom + padding_bottom);
            txtIndicatorDes.Location = new Point(txtInidcatorName.Left, label3.Top - controlleft);
            txtIndicatorDes.Size = txtInidcatorName.Size;

            // The first ten operator buttons are narrow (30 wide); button11 onward are twice as
            // wide (60). All are DPI-scaled to 24 high.
            int btn_size = DPIHelper.Instance.GetDPIValue(24);
            button1.Size = new Size(DPIHelper.Instance.GetDPIValue(30), btn_size);
            button2.Size = button1.Size;
            button3.Size = button1.Size;
            button4.Size = button1.Size;
            button5.Size = button1.Size;
            button6.Size = button1.Size;
            button7.Size = button1.Size;
            button8.Size = button1.Size;
            button9.Size = button1.Size;
            button10.Size = button1.Size;
            button11.Size = new Size(DPIHelper.Instance.GetDPIValue(60), btn_size);
            button12.Size = button11.Size;
            button13.Size = button12.Size;
            button14.Size = button12.Size;
            button15.Size = button12.Size;
            button16.Size = button12.Size;
            button17.Size = button12.Size;
            button18.Size = button12.Size;
            button19.Size = button12.Size;
            button20.Size = button12.Size;
            button21.Size = button17.Size;
            button22.Size = button12.Size;
            button23.Size = button12.Size;
            button24.Size = button12.Size;
            button25.Size = button12.Size;
            button26.Size = button12.Size;
            label7.Location = new Point(label1.Left, txtIndicatorDes.Bottom + top_left_day);
            // Operators form rows: button1-4 and button11 in the first row, button5-10 in the
            // second, directly below. The function buttons start two gaps further right, and
            // button25, button26, button23 and button24 form a third row under button19 to
            // button22.
            button1.Location = new Point(label7.Left, label7.Bottom + top_left_day);
            button2.Location = new Point(button1.Right + padding_right_left, button1.Top);
            button3.Location = new Point(button2.Right + padding_right_left, button1.Top);
            button4.Location = new Point(button3.Right + padding_right_left, button1.Top);
            button11.Location = new Point(button4.Right + padding_right_left, button1.Top);
            button5.Location = new Point(button1.Left, button1.Bottom + padding_right_left);
            button6.Location = new Point(button2.Left, button5.Top);
            button7.Location = new Point(button3.Left, button5.Top);
            button8.Location = new Point(button4.Left, button5.Top);
            button9.Location = new Point(button11.Left, button5.Top);
            button10.Location = new Point(button9.Right + padding_right_left, button5.Top);
            button12.Location = new Point(button11.Right + padding_right_left * 2, button1.Top);
            button13.Location = new Point(button12.Right + padding_right_left, button1.Top);
            button14.Location = new Point(button12.Left, button5.Top);
            button15.Location = new Point(button13.Right + padding_right_left, button1.Top);
            button16.Location = new Point(button15.Right + padding_right_left, button1.Top);
            button17.Location = new Point(button16.Right + padding_right_left, button1.Top);
            button18.Location = new Point(button17.Right + padding_right_left, button1.Top);
            button19.Location = new Point(button15.Left, button5.Top);
            button20.Location = new Point(button16.Left, button5.Top);
            button21.Location = new Point(button17.Left, button5.Top);
            button22.Location = new Point(button18.Left, button5.Top);
            button25.Location = new Point(button15.Left, button19.Bottom + padding_right_left);
            button26.Location = new Point(button16.Left, button25.Top);
            button23.Location = new Point(button17.Left, button25.Top);
            button24.Location = new Point(button18.Left, button25.Top);
            label8.Location = new Point(label1.Left, button25.Bottom + top_left_day);
            txtExpress.Location = new Point(label1.Left, label8.Bottom + top_left_day);
            // The formula editor takes whatever height is left. Starting from the control height,
            // it subtracts the label above it, the note label, the bottom button bar and three
            // 10-pixel gaps. Its width is panel1's width minus twice label1's left margin.
            txtExpress.Size = new Size(panel1.Width - label1.Left * 2, this.Height - label8.Bottom - label4.Height - panel5.Height - top_left_day * 3);
            label4.Location = new Point(label1.Left, txtExpress.Bottom + top_left_day);
            panel5.Location = new Point(label1.Left, label4.Bottom + top_left_day);
            btnCustomer.Location = new Point(label1.Left, DPIHelper.Instance.GetDPIValue(6));
            btnValid.Location = new Point(btnCustomer.Right + top_left_day, btnCustomer.Top);
            btnSave.Location = new Point(btnValid.Right + top_left_day, btnCustomer.Top);
            btnRestore.Location = new Point(btnSave.Right + top_left_day, btnCustomer.Top);
            // The exit button is right-aligned inside panel5, with the same margin as the label
            // column.
            btnExit.Location = new Point(panel5.Width - btnExit.Width - label1.Left, btnCustomer.Top);
            search_box_chart.ClientRectangle = new Rectangle(panl_chart.Left, panel5.Top + top_left_day + DPIHelper.Instance.GetDPIValue(4),
                _myIndexTree.Width, DPIHelper.Instance.GetDPIValue(26));
            searchIndicatorTextBox.Location = new Point(panl_chart.Left + 1,
                search_box_chart.Top + DPIHelper.Instance.GetDPIValue(3));
            searchIndicatorTextBox.Width = wIdth - DPIHelper.Instance.GetDPIValue(30);
            // The source tree fills the space between its caption and the bottom bar, less a
            // DPI-scaled 20 plus 8 pixels.
            int sub_height = panel5.Top - panl_chart_text.Top - DPIHelper.Instance.GetDPIValue(top_left_day * 2)+8;
            _mainIndexTree.ClientRectangle = new Rectangle(panl_chart.Left, panl_chart_text.Bottom + DPIHelper.Instance.GetDPIValue(1), _myIndexTree.Width, sub_height);
        }

        /// <summary>
        /// Exports custom indicators from the custom tree, but only when more than one node is
        /// selected. Only nodes whose Mark equals CustomerIndicator_Id are included, keyed by Id,
        /// so duplicate Ids keep the last Text. isNodeOut chooses between the node-based and the
        /// plain batch export. Errors are swallowed.
        /// </summary>
        void _myIndexTree_DOnIndicatorOutEvent(TreeNode treeNode, bool isNodeOut)
        {
            try
            {
                List<CalveTor.UI.Module.Analysis.Tree.TreeNode> selectedNodes = _myIndexTree.GetSelectedNodes();
                if (selectedNodes != null && selectedNodes.Count > 1)
                {
                    Dictionary<string, string> exportIndicatorDic = new Dictionary<string, string>();
                    foreach (var node in selectedNodes)
                    {
                        if (node.Mark != CalveTor.Global.CollectIndicatorConst.CustomerIndicator_Id)
                            continue;
                        exportIndicatorDic[node.Id] = node.Text;
                    }
                    if (isNodeOut)
                        CollectIndicator.Intance.BatchExportCustomerIndicatorNode(browser_type, exportIndicatorDic);
                    else
                        CollectIndicator.Intance.BatchExportCustomerIndicator(browser_type, exportIndicatorDic);
                }
            }
            catch { }
        }

        /// <summary>
        /// Imports indicators into the clicked node when it is a catalog, otherwise with an empty
        /// catalog id. When the import call returns an id, that node is focused. Errors are
        /// swallowed.
        /// </summary>
        void _myIndexTree_DOnIndicatorInEvent(TreeNode treeNode, bool isNodeIn)
        {
            try
            {
                string returId;
                if (isNodeIn)
                    returId = CollectIndicator.Intance.BatchImportCustomerIndicatorNode(browser_type, treeNode != null && treeNode.IsCatalog ? treeNode.Id : "");
                else
                    returId = CollectIndicator.Intance.BatchImportCustomerIndicator(browser_type, treeNode != null && treeNode.IsCatalog ? treeNode.Id : "");
                if (string.IsNullOrEmpty(returId))
                    return;
                _myIndexTree.FoucusNode(returId, false); // 选中树节点
            }
            catch { }
        }

        /// <summary>
        /// Opens the node for editing, then puts the cursor at the end of the name so typing
        /// extends it.
        /// </summary>
        void _myIndexTree_OnEditCustomIndicatorEvent(TreeNode treeNode)
        {
            ShowEditIndictor(treeNode);
            txtInidcatorName.TextBox.Focus();
            this.txtInidcatorName.TextBox.SelectionStart = this.txtInidcatorName.TextBox.TextLength;
        }

        /// <summary>
        /// Deletes the given nodes. The current node reference is cleared only when it is the first
        /// node in the list.
        /// </summary>
        void _myIndexTree_OnDeleteNodeEvent(List<TreeNode> nodeList)
        {
            if (nodeList == null || nodeList.Count <= 0)
                return;
            DeleteNode(nodeList);
            if (nodeList[0] == curren_tree_node)
                curren_tree_node = null;
        }
        /// <summary>
        /// Groups the nodes' Text by their Mark. Every node Id is passed to DeleteCatalog, and
        /// every Text is then passed to DeleteItem using its group's Mark as a string. Both calls
        /// use 1 as their second argument.
        /// </summary>
        private void DeleteNode(List<TreeNode> nodeList)
        {
            if (nodeList == null || nodeList.Count == 0)
                return;
            List<string> deleteCatalogIdList = new List<string>();
            Dictionary<int, List<string>> deleteDataItemDic = new Dictionary<int, List<string>>();
            foreach (TreeNode node in nodeList)
            {
                if (deleteDataItemDic.ContainsKey(node.Mark))
                    deleteDataItemDic[node.Mark].Add(node.Text);
                else
                    deleteDataItemDic[node.Mark] = new List<string>() { node.Text };
                deleteCatalogIdList.Add(node.Id);
            }

            foreach (string catalogId in deleteCatalogIdList)
            {
                CollectIndicator.Intance.DeleteCatalog(browser_type, 1, catalogId);
            }
            foreach (int mark in deleteDataItemDic.Keys)
            {
                foreach (string itemName in deleteDataItemDic[mark])
                {
                    CollectIndicator.Intance.DeleteItem(browser_type, 1, mark.ToString() ?? "",
                                                itemName);
                }
            }

        }
        /// <summary>
        /// A press in the left column shows or hides the search drop-down, depending on whether it
        /// falls inside the search chart.
        /// </summary>
        void panelContainer_MouseDown(object sender, MouseEventArgs e)
        {
            SetSearchIndicatorTextBox(e.Location);
        }
        /// <summary>
        /// Adds the search result to the source tree and then empties and trims the caller's list.
        /// The caller must not use that list afterwards. A null or empty nodeId adds the nodes
        /// without selecting one.
        /// </summary>
        private void searchIndicatorManager_TreeNodeFocusEvent(List<NodeData> nodeSource, string nodeId)
        {
            _mainIndexTree.AddLeafNodes(nodeSource);
            if (nodeSource != null)
            {
                nodeSource.Clear();
                nodeSource.TrimExcess();
            }

            if (String.IsNullOrEmpty(nodeId))
                return;
            _mainIndexTree.SelectNode(nodeId);
        }

        public void SetSearchBoxParentPtr(IntPtr intPtr)
        {
            this.searchIndicatorTextBox.Search_indicator_text_box.ParentPtr = intPtr;
        }
        void _myIndexTree_OnContainerNodeDoubleClick(object sender, EventArgs e)
        {
            TreeNode treeNode = sender as TreeNode;
            if (treeNode == null)
                return;
            ShowEditIndictor(treeNode);
        }
        /// <summary>
        /// Makes the node current, loads its entity by Id and Mark, and shows it. The same entity
        /// becomes the Restore target. If GetItem returns null, nothing is shown, but the node
        /// still becomes current.
        /// </summary>
        private void ShowEditIndictor(TreeNode treeNode)
        {
            curren_tree_node = treeNode;
            current_indicator_entity = IndexDataManager.Instance.GetItem(browser_type, treeNode.Id, treeNode.Mark);
            ShowIndicator_entity(current_indicator_entity);
            NewSave_indicator_entity = current_indicator_entity;
        }
        /// <summary>
        /// Copies an entity into the inputs and rebuilds dicIndicator and indicatorList from its
        /// CustomIndicator.IndicatorList, skipping empty or duplicate ExpressNames. The mode is set
        /// only after the collections are filled. That order matters: Edit and NoEdit keep the
        /// collections, while Default, New and Restore would clear them.
        /// </summary>
        private void ShowIndicator_entity(IndicatorEntity indicatorEntity)
        {
            if (indicatorEntity != null)
            {
                dicIndicator.Clear();
                indicatorList.Clear();
                txtInidcatorName.TextBox.Text = indicatorEntity.CategoryName;
                txtIndicatorDes.TextBox.Text = indicatorEntity.CustomerIndicatorDesc;
                // The expression is read through CustomIndicator here. A missing CustomIndicator
                // shows an empty expression.
                txtExpress.Text = indicatorEntity.CustomIndicator?.SimpleExp ?? "";
                // Moves the editor caret to the end of the loaded formula.
                this.txtExpress.Selection.Start = txtExpress.TextLength;
                SetDataType(indicatorEntity.IndDataType);
                meger_ParamterList = null;
                if (indicatorEntity.CustomIndicator != null && indicatorEntity.CustomIndicator.IndicatorList != null)
                {
                    meger_ParamterList = indicatorEntity.CustomIndicator.Meger_ParamterList;
                    List<string> paramIndicatorNameList = new List<string>(0);
                    if (meger_ParamterList != null && meger_ParamterList.Count > 0)
                    {
                        // Collects the distinct indicator names used by the stored parameters.
                        meger_ParamterList.ForEach(t => { if (!paramIndicatorNameList.Contains(t.IndicatorName)) paramIndicatorNameList.Add(t.IndicatorName); });
                    }
                    if (indicatorEntity.CustomIndicator.IndicatorList != null)
                    {
                        foreach (IndicatorEntity customerInd in indicatorEntity.CustomIndicator.IndicatorList)
                        {
                            // Removes every parameter name that starts with this entity's
                            // ExpressName. For example, names ["{A}x", "{B}y"] with entities "{A}"
                            // leave ["{B}y"]. Any name left over after all entities are checked
                            // means the stored parameters do not match the formula, so the
                            // parameter list is dropped and regenerated later.
                            for (int index = 0; index < paramIndicatorNameList.Count; index++)
                            {
                                if (!paramIndicatorNameList[index].StartsWith(customerInd.ExpressName))
                                    continue;
                                paramIndicatorNameList.RemoveAt(index);
                                index--;
                            }

                            if (string.IsNullOrEmpty(customerInd.ExpressName) || dicIndicator.ContainsKey(customerInd.ExpressName))
                                continue;
                            dicIndicator.Add(customerInd.ExpressName, customerInd);
                            indicatorList.Add(customerInd);
                        }
                        if (paramIndicatorNameList.Count > 0)
                            meger_ParamterList = null;
                    }
                }
                // Indicators whose code is in the caller's list open read-only.
                control_type = indNoList.Contains(indicatorEntity.IndicatorCode) ? ControlType.NoEdit : ControlType.Edit;
                ControlState();
                this.txtExpress.Focus();
            }
        }
        /// <summary>
        /// A double-click in the source tree inserts that indicator into the formula.
        /// </summary>
        void _indexContainer_OnContainerNodeDoubleClick(object sender, EventArgs e)
        {
            TreeNode treeNode = sender as TreeNode;
            OpenCustomIndictor(treeNode);
        }

        /// <summary>
        /// 打开自定义指标页面
        /// </summary>
        /// <param name="treeNode">树节点</param>
        private void OpenCustomIndictor(TreeNode treeNode)
        {
            // Ignored in read-only mode. A cached entity is inserted at once. Otherwise the entity
            // is requested, and IndicatorManagerUserControl_DataPacketReceived finishes the
            // insertion when the reply arrives.
            if (treeNode == null || control_type == ControlType.NoEdit)
                return;
            IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(treeNode.Id, false);
            if (indicator != null)
            {
                InsertIndicatorName(indicator);
                return;
            }
            _indicatorEntityDataPacket = new IndicatorEntityDataPacket(treeNode.Id, treeNode.GetParentNodeId());
            CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().Request(_indicatorEntityDataPacket);
        }

        delegate void InsertIndicator();

        /// <summary>
        /// Runs for every packet ConnectManager delivers. It keeps only IndicatorEntity replies
        /// whose MsgId matches the last request, then queues InsertSingeIndicator with BeginInvoke
        /// so the insertion runs on the control's UI thread without blocking the sender.
        /// </summary>
        void IndicatorManagerUserControl_DataPacketReceived(object sender, CalveTor.Data.Define.DataPacketEventArgs e)
        {
            try
            {
                if (e.DataPacket.RequestId != RequestType.IndicatorEntity)
                    return;
                if (e.DataPacket == null || _indicatorEntityDataPacket == null)
                    return;
                if (e.DataPacket.MsgId != this._indicatorEntityDataPacket.MsgId)
                    return;
                this.BeginInvoke(new InsertIndicator(InsertSingeIndicator));
            }
            catch (System.Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Re-reads the requested entity from DataCore. It returns without inserting anything if
        /// the entity is still not found.
        /// </summary>
        private void InsertSingeIndicator()
        {
            current_indicator_entity = DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(_indicatorEntityDataPacket.CategoryCode, false);
            if (current_indicator_entity == null)
                return;
            InsertIndicatorName(current_indicator_entity);
        }

        /// <summary>
        /// Any change reported by CollectIndicator, whatever its operation or item type, reloads
        /// the custom tree.
        /// </summary>
        void IntanceCollectIndicatorChanged(CollectIndicator.OperatorType oType, CollectIndicator.IndicatorType itemType)
        {
            if (_myIndexTree == null)
                return;

            _myIndexTree.LoadData(false);
        }

        /// <summary>
        /// Inserts an operator button's text into the formula. In Default mode it first switches to
        /// New, which resets the name and empties the formula. Texts ending in "( )" lose their
        /// spaces, so "abs( )" becomes "abs()". "( . . )" becomes "()", and "not" is inserted as
        /// "&lt;&gt;". The parameter list is dropped so it is regenerated for the changed formula.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            if (control_type == ControlType.NoEdit)
                return;
            if (searchIndicatorTextBox.Visible) searchIndicatorTextBox.Visible = false;
            if (control_type == ControlType.Default)
            {
                control_type = ControlType.New;
                ControlState();
            }
            Control ctrl = sender as Control;
            string str=ctrl.Text;
            if(str.EndsWith("( )"))
            {
                str = str.Replace(" ", "");
            }
            if (str == "( . . )") str = "()";
            InsertExp(str == "not" ? "<>" : str);
            meger_ParamterList = null;
        }
        /// <summary>
        /// 插入指标的名称和指标表达式
        /// </summary>
        private void InsertIndicatorName(IndicatorEntity indicator)
        {
            // Each insertion gives the entity a fresh braced GUID as its NO.
            // CreateCustomerIndicator later substitutes that NO for the placeholder in
            // DefaultValue.
            indicator.NO = "{" + Guid.NewGuid().ToString() + "}";

            #region 设置控制类型为新建
            if (control_type == ControlType.Default)
            {
                control_type = ControlType.New;
                // SetState applies the mode through Invoke, so this also works when called from a
                // packet callback thread.
                SetState();
            }
            #endregion
            try
            {
                string text = txtExpress.Text;
                // The placeholder is the text returned by StringContainsKey.Analyticalexpression
                // for the category name and the current formula, wrapped in braces. string.Format
                // with "{{{0}}}" yields "{" + value + "}".
                string resString = string.Format("{{{0}}}", StringContainsKey.Analyticalexpression(indicator.CategoryName, text));
                InsertExp(resString);
                indicator.ExpressName = resString;
                // The same placeholder already present: the new entity replaces the old one at its
                // existing position in indicatorList and under the same key. No second copy is
                // added.
                if (dicIndicator.ContainsKey(resString))
                {
                    for (int i = 0; i < indicatorList.Count; i++)
                    {
                        if (indicatorList[i] != dicIndicator[resString])
                            continue;
                        indicatorList[i] = indicator;
                        break;
                    }
                    dicIndicator[resString] = indicator;

                    return;
                }
                if (string.IsNullOrEmpty(indicator.NO)) indicator.NO = "{" + Guid.NewGuid().ToString() + "}";
                dicIndicator.Add(resString, indicator);
                indicatorList.Add(indicator);
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("插入指标表达式：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        delegate void InsertExpressHandler(string text);
        /// <summary>
        /// Invoke runs the insertion synchronously on the UI thread, so the formula text is updated
        /// before this returns.
        /// </summary>
        void InsertExp(string text)
        {
            this.Invoke(new InsertExpressHandler(InsertExpressEvent), text);
        }

        /// <summary>
        /// After inserting, passes the origin point, which hides the search drop-down unless the
        /// search chart strictly contains (0,0).
        /// </summary>
        void InsertExpressEvent(string text)
        {
            CalculateIndicatorManager.Instance.InsertExp(text, txtExpress);
            SetSearchIndicatorTextBox(new Point());
        }
        delegate void InsertExpressScintilla(string text, ScintillaNET.Scintilla txtBox);


        /// <summary>
        /// Validates first, which also rebuilds customIndicator, then refuses read-only indicators.
        /// It opens the parameter dialog with the existing bindings, or with a grid built from
        /// dicIndicator when none exist. Only OK stores the dialog's parameter objects and
        /// bindings; cancelling keeps the previous list.
        /// </summary>
        private void btnCustomer_Click(object sender, EventArgs e)
        {
            if (searchIndicatorTextBox.Visible) searchIndicatorTextBox.Visible = false;
            StringBuilder info = new StringBuilder();
            bool valid = CheckValid(out info);
            if (!valid)
            {
                MessageHelper.MessageShow("提示", info.ToString());
                return;
            }
            if (control_type == ControlType.NoEdit)
            {
                MessageHelper.MessageShow("提示", "当前指标正处于使用中或被其他模板使用不允许对其操作!");
                return;
            }
            meger_ParamterList = meger_ParamterList == null ? CalculateIndicatorManager.Instance.CreateGridParam(dicIndicator) : meger_ParamterList;
            CustomerParamForm cf = new CustomerParamForm(dicIndicator, meger_ParamterList);
            cf.StartPosition = FormStartPosition.CenterParent;

            if (cf.ShowDialog() == DialogResult.OK)
            {

                if (cf.MeParamterObjects != null)
                    MeParamterObjects = cf.MeParamterObjects;
                meger_ParamterList = cf.bind_paramterspList;
            }
        }

        /// <summary>
        /// 验证公式合法性
        /// </summary>
        private void btnValid_Click(object sender, EventArgs e)
        {
            if (searchIndicatorTextBox.Visible) searchIndicatorTextBox.Visible = false;
            StringBuilder info = new StringBuilder();
            if (!CheckValid(out info))
            {
                MessageHelper.MessageShow("提示", info.ToString(), ButtonControlExChart.ButtonType.OK);
                this.txtExpress.Focus();
                txtExpress.Selection.Length = txtExpress.TextLength;
            }
            else
            {
                MessageHelper.MessageShow("提示", "语法正确！", ButtonControlExChart.ButtonType.OK);
            }
        }

        /// <summary>
        /// 创建自定义指标
        /// </summary>
        private void CreateCustomerIndicator()
        {
            List<string> deleteTextList = new List<string>();
            foreach (var text in dicIndicator.Keys)
            {
                if (!txtExpress.Text.Contains(text))
                {
                    dicIndicator[text].ExpressName = "";
                    indicatorList.Remove(dicIndicator[text]);
                    deleteTextList.Add(text);
                }
            }

            // Keys are removed in a second loop because a Dictionary cannot be modified while its
            // Keys are being enumerated.
            foreach (string language in deleteTextList)
            {
                dicIndicator.Remove(language);
            }

            #region 创建指标类
            if (this.customIndicator == null)
            {
                // The GUID code is created only once per definition. It is kept across repeated
                // validations until Save nulls customIndicator.
                this.customIndicator = new CustomIndicatorEntity();
                this.customIndicator.IndicatorCode = "{" + Guid.NewGuid().ToString() + "}";
            }
            this.customIndicator.IndicatorName = txtInidcatorName.TextBox.Text.Trim();
            this.customIndicator.IndexType = 1;
            this.customIndicator.IndexDescription = txtIndicatorDes.Text;
            this.customIndicator.SimpleExp = txtExpress.Text.Trim();
            this.customIndicator.CategoryCode = "0";
            this.customIndicator.DataType = GetDataType();
            string defaultValue = this.customIndicator.SimpleExp;
            // DefaultValue is the formula with each placeholder replaced by its entity's NO. For
            // example, "{A}/{B}" with NOs "{g1}" and "{g2}" becomes "{g1}/{g2}". Entities with
            // CustomerId 0 get one from DataCore here.
            foreach (var indicator in indicatorList)
            {
                defaultValue = defaultValue.Replace(indicator.ExpressName, indicator.NO);
                if (indicator.CustomerId == 0)
                    indicator.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);
            }
            this.customIndicator.DefaultValue = defaultValue;
            if (this.customIndicator.IndicatorList == null)
                this.customIndicator.IndicatorList = new List<IndicatorEntity>();
            else
                this.customIndicator.IndicatorList.Clear();
            this.customIndicator.IndicatorList.AddRange(indicatorList);
            if (meger_ParamterList == null)
            {
                this.customIndicator.IndicatorPara =
                        TestCustomterIndicator.Instance.CreateCustomerIndicatorParam(this.customIndicator);
            }
            else
            {
                // When DefaultValue contains "/" or "*", every bound parameter whose object Type
                // is "261" is removed before the list is combined. The i-- keeps the index on the
                // element that slid into the removed slot.
                bool isContainsSimple = !string.IsNullOrEmpty(customIndicator.DefaultValue) && (customIndicator.DefaultValue.Contains("/") || customIndicator.DefaultValue.Contains("*"));
                for (int i = 0; i < meger_ParamterList.Count; i++)
                {
                    if (meger_ParamterList[i].Paramter_object.Type != "261")
                        continue;
                    if (isContainsSimple)
                    {
                        meger_ParamterList.RemoveAt(i);
                        i--;
                    }
                }
                this.customIndicator.IndicatorPara = CalculateIndicatorManager.Instance.CombineParameter(meger_ParamterList);
            }
            #endregion

        }

        /// <summary>
        /// Always rebuilds customIndicator before checking, so validation has the side effects of
        /// CreateCustomerIndicator, including pruning unused placeholders. The builder created here
        /// is replaced by the one CheckSyntax returns.
        /// </summary>
        private bool CheckValid(out StringBuilder sOut)
        {
            CreateCustomerIndicator();
            sOut = new StringBuilder();
            return CalculateIndicatorManager.Instance.CheckSyntax(customIndicator, out sOut, true);
        }

        /// <summary>
        /// 设置数据类型
        /// </summary>
        /// <param name="dtType"></param>
        private void SetDataType(DataType dtType)
        {
            switch (dtType)
            {
                case DataType.整数:
                case DataType.双精度浮点型:
                case DataType.单精度浮点型:
                case DataType.Indicator_MixType:
                    cmbDataType.SelectedItem = this.cmbDataType.ItemList[0];
                    break;
                case DataType.字符型:
                    cmbDataType.SelectedItem = this.cmbDataType.ItemList[1];
                    break;
                case DataType.日期:
                    cmbDataType.SelectedItem = this.cmbDataType.ItemList[2];
                    break;
                case DataType.无符号整数:
                    cmbDataType.SelectedItem = this.cmbDataType.ItemList[3];
                    break;
                case DataType.布尔实型:
                    cmbDataType.SelectedItem = this.cmbDataType.ItemList[4];
                    break;
            }
        }

        /// <summary>
        /// 获得指标的数据类型
        /// </summary>
        /// <returns></returns>
        private DataType GetDataType()
        {
            string text = cmbDataType.Caption;

            if (text == "数值")
                return DataType.双精度浮点型;
            else if (text == "字符串")
                return DataType.字符型;
            else if (text == "日期")
                return DataType.日期;
            else if (text == "整数")
                return DataType.无符号整数;
            else if (text == "布尔")
                return DataType.布尔实型;
            return DataType.字符型;
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (searchIndicatorTextBox.Visible) searchIndicatorTextBox.Visible = false;
            string ind_name = txtInidcatorName.TextBox.Text.Trim();
            if (string.IsNullOrEmpty(ind_name))
            {
                MessageHelper.MessageShow("提示", "名称不能为空,请输入！");
                this.txtInidcatorName.TextBox.Focus();
                this.txtInidcatorName.TextBox.SelectionStart = this.txtInidcatorName.TextBox.TextLength;
                return;
            }
            else if (DataCore.CreateInstance().IsCheckSensitiveStr(ind_name))
            {
                MessageHelper.MessageShow("提示", "暂不支持使用该名称，请修改！", ButtonControlExChart.ButtonType.OK);
                return;
            }
            else if (CalveTor.Global.PathUtility.IsContainsSpecChar(ind_name))
            {
                MessageHelper.MessageShow("提示", "名称包含非法字符,请修改！");
                this.txtInidcatorName.TextBox.Focus();
                this.txtInidcatorName.TextBox.SelectionStart = this.txtInidcatorName.TextBox.TextLength;
                return;
            }
            else if (Encoding.Default.GetBytes(ind_name).Length > 60)
            {
                MessageHelper.MessageShow("提示", "指标名称不能超过60个字符，请修改！", ButtonControlExChart.ButtonType.OK);
                this.txtInidcatorName.TextBox.Focus();
                return;
            }
            var bResult = SaveValid(out string id);
            if (!bResult)
                return;
            Save(id);
            // Save nulls customIndicator only on success. A non-null value here means the save
            // failed, and the inputs are kept. After a success, the add branch switches to New
            // mode.
            if (this.customIndicator != null)
                return;
            AddButton_ButtonClick(addButton.ButtonChart, null);
        }
        /// <summary>
        /// Stores customIndicator, built by the preceding SaveValid, so it must not run without a
        /// successful SaveValid. An edited node is saved under its parent with
        /// EditCustomerIndicator, renaming from the node's old text. Otherwise the indicator is
        /// added under the selected catalog, the selected leaf's parent, or the root
        /// CustomerIndicator_Id when nothing is selected. Failures are logged and reported.
        /// </summary>
        private void Save(string id)
        {
            try
            {
                UpDownFile.Intance.ShowUserDataTipForm();
                customIndicator.Meger_ParamterList = meger_ParamterList;
                IndicatorEntity indicator = new IndicatorEntity();
                indicator.CopyFromDefine(customIndicator);
                indicator.CustomerIndicatorDesc = txtIndicatorDes.TextBox.Text.Trim();
                Dictionary<string, IndicatorEntity> dicIndicatorEntity = new Dictionary<string, IndicatorEntity>();
                dicIndicatorEntity.Add(txtInidcatorName.TextBox.Text, indicator);
                CustomerIndicatorDataHelper.Intance.SetIndicatorParam(indicator);
                if (curren_tree_node != null)
                {
                    // When editing, the parent of the current node overrides any id that came from
                    // the duplicate check.
                    id = curren_tree_node.BrotherNodes.ParentNode.Id;
                }
                if (!string.IsNullOrEmpty(id))
                {
                    string orgText = curren_tree_node == null ? txtInidcatorName.Text : curren_tree_node.Text;
                    CollectIndicator.Intance.EditCustomerIndicator(browser_type, id, orgText, txtInidcatorName.Text, indicator);
                    _myIndexTree.ExpandToNode(id);
                }
                else
                {
                    TreeNode node = null;
                    id = string.Empty;
                    var nodes = _myIndexTree.GetSelectedNodes();
                    if (nodes != null && nodes.Count > 0)
                        node = nodes[0];
                    if (node == null)
                    {
                        id = Global.CollectIndicatorConst.CustomerIndicator_Id.ToString();
                    }
                    else if (node.IsCatalog)
                    {
                        id = node.Id;
                    }
                    else
                    {
                        id = node.BrotherNodes.ParentNode.Id;
                    }
                    CollectIndicator.Intance.AddCustomerIndicator(browser_type, id, txtInidcatorName.Text, indicator);
                    _myIndexTree.ExpandToNode(id);
                }

                // Reloads the tree, drops the parameter list, makes the saved entity the Restore
                // target and clears customIndicator. Auto-sync then uploads when it is enabled.
                _myIndexTree.LoadData(false);
                meger_ParamterList = null;
                this.NewSave_indicator_entity = indicator;
                this.customIndicator = null;
                MessageHelper.MessageShow("提示", "保存成功", ButtonControlExChart.ButtonType.OK);
                //自动同步
                if (UpDownFile.Intance.IsAutoSync)
                    UpDownFile.Intance.UpLoadCustomerInfoSync();
            }
            catch (Exception ex) { LogUtility.LogTableMessage("指标管理|保存自定义指标:" + ex); MessageHelper.MessageShow("提示", "保存失败", ButtonControlExChart.ButtonType.OK); }
        }

        /// <summary>
        /// Checks name emptiness and byte length, then asks CollectIndicator whether another
        /// indicator already uses the name. The indicator's own old name is passed, presumably so
        /// renaming to itself is allowed. The id from that check flows to Save. Finally, the
        /// formula is validated, which also builds customIndicator for Save.
        /// </summary>
        private bool SaveValid(out string id)
        {
            string name = txtInidcatorName.TextBox.Text.Trim();
            string orgName = curren_tree_node == null ? null : curren_tree_node.Text;
            if (string.IsNullOrEmpty(name.Trim()))
            {
                MessageHelper.MessageShow("提示", "指标名称不能为空！", ButtonControlExChart.ButtonType.OK);
                id = string.Empty;
                this.panelContainer.Focus();
                return false;
            }
            else if (Encoding.Default.GetBytes(txtInidcatorName.Text.Trim()).Length > 60)
            {
                MessageHelper.MessageShow("提示", "指标名称不能超过60个字符，请修改！", ButtonControlExChart.ButtonType.OK);
                this.txtInidcatorName.TextBox.Focus();
                id = string.Empty;
                this.panelContainer.Focus();
                return false;
            }
            else if (CollectIndicator.Intance.IsCustomerIndicatorExist(browser_type, orgName, txtInidcatorName.Text.Trim(),
                out id))
            {
                DialogResult saveResult = MessageHelper.MessageShow("提示", "指标名称不能重复,请修改后保存!", ButtonControlExChart.ButtonType.OK);
                this.panelContainer.Focus();
                return false;
            }
            StringBuilder info = new StringBuilder();

            if (!CheckValid(out info))
            {
                MessageHelper.MessageShow("提示", info.ToString(), ButtonControlExChart.ButtonType.OK);
                this.txtExpress.Focus();
                txtExpress.Selection.Length = txtExpress.TextLength;
                this.panelContainer.Focus();
                return false;
            }
            this.panelContainer.Focus();
            return true;
        }

        /// <summary>
        /// 恢复
        /// </summary>
        private void btnRestore_Click(object sender, EventArgs e)
        {
            if (NewSave_indicator_entity == null)
            {
                if (searchIndicatorTextBox.Visible) searchIndicatorTextBox.Visible = false;
                if (control_type == ControlType.New)
                {
                    txtInidcatorName.TextBox.Text = "我的自定义指标";
                }
                else if (control_type == ControlType.Edit)
                {
                    txtInidcatorName.TextBox.Text = "";
                }
                txtIndicatorDes.TextBox.Text = "";
                txtExpress.Text = "";
                cmbDataType.SelectedItem = null;
                control_type = ControlType.Default;
                ControlState();
            }
            else
            {
                ShowIndicator_entity(NewSave_indicator_entity);
            }
        }


        /// <summary>
        /// 推出
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            if (searchIndicatorTextBox.Visible) searchIndicatorTextBox.Visible = false;
            bool isSave = false;
            if ((control_type == ControlType.New || control_type == ControlType.Edit) && this.txtExpress.TextLength > 0)
            {
                MessageBoxEx me = new MessageBoxEx("是否保存？", ButtonControlExChart.ButtonType.OKANDCANCEL);
                if (me.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    bool bResult = SaveValid(out string id);
                    if (!bResult)
                        return;
                    Save(id);
                    isSave = true;
                }
                if (isSave)
                    Close();
                else
                    me.Close();
            }
            else Close();
        }
        public delegate void CloseHandler();
        public event CloseHandler CloseEvent;
        #endregion
        delegate void SetControlStateDelegate();
        /// <summary>
        /// Applies ControlState through Invoke, so it can be used from a non-UI thread.
        /// </summary>
        void SetState()
        {
            this.Invoke(new SetControlStateDelegate(ControlState));
        }
        /// <summary>
        /// Editor modes. Default shows nothing editable; New starts a fresh indicator; Edit works
        /// on an opened node; NoEdit shows a locked indicator read-only.
        /// </summary>
        private enum ControlType
        {
            Default = 0,
            New = 1,
            Edit = 2,
            Restore = 3,
            NoEdit = 4,
        }

        /// <summary>
        /// 更加控制状态设置
        /// </summary>
        private void ControlState()
        {
            switch (control_type)
            {
                case ControlType.Default:
                    this.txtInidcatorName.Enabled = false;
                    this.txtIndicatorDes.Enabled = false;
                    this.txtExpress.Enabled = false;
                    this.cmbDataType.Enabled = false;
                    this.btnSave.Enabled = false;
                    
                    this.btnRestore.Enabled = false;
                    this.addButton.IsDisabled = false;
                    this.saveButton.IsDisabled = true;
                    this.delButton.IsDisabled = true;
                    meger_ParamterList = null;
                    dicIndicator.Clear();
                    indicatorList.Clear();
                    break;
                case ControlType.New:
                    txtInidcatorName.TextBox.Text = "我的自定义指标";
                    this.txtInidcatorName.Enabled = true;
                    this.cmbDataType.Enabled = true;
                    this.cmbDataType.SelectedItem = this.cmbDataType.ItemList[0];
                    this.txtIndicatorDes.Enabled = true;
                    this.txtExpress.Enabled = true;
                    this.txtExpress.Focus();
                 
                    this.btnRestore.Enabled = false;
                    this.txtIndicatorDes.TextBox.Text = "";
                    this.txtExpress.Text = "";
                    meger_ParamterList = null;
                    this.btnSave.Enabled = true;
                    this.btnRestore.Enabled = true;
                    this.addButton.IsDisabled = true;
                    this.saveButton.IsDisabled = false;
                    this.delButton.IsDisabled = false;
                    dicIndicator.Clear();
                    indicatorList.Clear();
                    break;
                case ControlType.Edit:
                    this.txtInidcatorName.Enabled = true;
                    this.txtExpress.Enabled = true;
                    this.txtIndicatorDes.Enabled = true;
                    cmbDataType.Enabled = true;
                    this.btnSave.Enabled = true;
                 
                    this.btnRestore.Enabled = true;
                    this.addButton.IsDisabled = false;
                    this.saveButton.IsDisabled = false;
                    this.delButton.IsDisabled = false;
                    break;
                case ControlType.Restore:
                    this.txtInidcatorName.Enabled = true;
                    this.txtExpress.Enabled = true;
                    this.txtIndicatorDes.Enabled = true;
                    this.btnSave.Enabled = false;
                
                    this.btnRestore.Enabled = false;
                    dicIndicator.Clear();
                    indicatorList.Clear();
                    this.addButton.IsDisabled = false;
                    this.saveButton.IsDisabled = true;
                    break;
                case ControlType.NoEdit:
                    this.txtInidcatorName.Enabled = false;
                    this.txtIndicatorDes.Enabled = false;
                    this.txtExpress.Enabled = false;
                    this.cmbDataType.Enabled = false;
                    this.btnSave.Enabled = false;
              
                    this.btnRestore.Enabled = false;
                    this.saveButton.IsDisabled = true;
                    this.delButton.IsDisabled = true;
                    break;

            }
            MeParamterObjects = null;

        }

        /// <summary>
        /// Raises CloseEvent when a handler is attached; otherwise it does nothing.
        /// </summary>
        private void Close()
        {
            if (CloseEvent != null)
                CloseEvent();
        }
        /*************************控件定义*******************/
        #region 控件定义
        private CalveTor.ParameterForm.UCButton btnRestore;
        private CalveTor.ParameterForm.UCButton btnExit;
        private CalveTor.ParameterForm.UCButton btnSave;
        private CalveTor.ParameterForm.UCButton btnValid;
        private CalveTor.ParameterForm.UCButton btnCustomer;
        private ScintillaNET.Scintilla txtExpress;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button26;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button25;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button23;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button24;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button22;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button21;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button20;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button19;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button18;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button17;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button16;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button15;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button14;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button13;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button12;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button11;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button10;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button9;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button8;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button7;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button6;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button5;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button4;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button3;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button2;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel button1;
        private System.Windows.Forms.Label label6;
        private CalveTor.ParameterForm.UCTextBoxChar txtIndicatorDes;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private CalveTor.ParameterForm.UCTextBoxChar txtInidcatorName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label4;
        private System.ComponentModel.IContainer components = null;
        #endregion


        #region 设置搜索框是否显示
        /// <summary>
        /// Shows the search drop-down only for a point strictly inside search_box_chart; points on
        /// its border or outside hide it. The point must be in this control's client coordinates,
        /// the coordinate space search_box_chart uses.
        /// </summary>
        public void SetSearchIndicatorTextBox(Point location)
        {
            if (location.X > search_box_chart.Left && location.X < search_box_chart.Right && location.Y > search_box_chart.Top && location.Y < search_box_chart.Bottom)
            {
                this.searchIndicatorTextBox.Visible = true;
            }
            else
            {
                this.searchIndicatorTextBox.Visible = false;
            }
        }
        #endregion
        /// <summary>
        /// A press on the control itself also decides whether the search drop-down is shown.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            SetSearchIndicatorTextBox(e.Location);
        }
        /// <summary>
        /// Unsubscribes from the ConnectManager and CollectIndicator singletons. These are
        /// long-lived publishers, and a handler left attached would keep this control referenced
        /// and still receiving events after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().DataPacketReceived -= IndicatorManagerUserControl_DataPacketReceived;
            CollectIndicator.Intance.CollectIndicatorChanged -= IntanceCollectIndicatorChanged;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Creates the editor controls with fixed designer positions and sizes, most of which
        /// IniLocation later recomputes. The operator labels' Text values are the exact tokens
        /// button_Click inserts, so changing a caption changes what goes into the formula. panel1
        /// and panel5 share panel5_Paint for their border lines.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnRestore = new UCButton();
            this.btnExit = new CalveTor.ParameterForm.UCButton();
            this.btnSave = new CalveTor.ParameterForm.UCButton();
            this.btnValid = new CalveTor.ParameterForm.UCButton();
            this.btnCustomer = new CalveTor.ParameterForm.UCButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.button26 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button25 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button23 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button24 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button22 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button21 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button20 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button19 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button18 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button17 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button16 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button15 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button14 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button13 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button12 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button11 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button10 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button9 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button8 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button7 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button6 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button5 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button4 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button3 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button2 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.button1 = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.label6 = new System.Windows.Forms.Label();
            this.txtIndicatorDes = new CalveTor.ParameterForm.UCTextBoxChar();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtInidcatorName = new CalveTor.ParameterForm.UCTextBoxChar();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();

            this.txtExpress = new ScintillaNET.Scintilla();
            
            
            this.panel1.SuspendLayout();
          
            this.panel2.SuspendLayout();
           
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(656), 28);
            this.panel1.TabIndex = 15;
            this.panel1.Paint += new PaintEventHandler(panel5_Paint);
            // 
            // btnRestore
            // 
            this.btnRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRestore.Location = new System.Drawing.Point(285, 6);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new Size(79, 24);
            this.btnRestore.TabIndex = 16;
            this.btnRestore.Text = "还原";
            this.btnRestore.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.Location = new System.Drawing.Point(554, 6);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(79, 24);
            this.btnExit.TabIndex = 15;
            this.btnExit.Text = "退出";
            this.btnExit.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.Location = new System.Drawing.Point(196, 6);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(79, 24);
            this.btnSave.TabIndex = 14;
            this.btnSave.Text = "保存指标";
            this.btnSave.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnValid
            // 
            this.btnValid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnValid.Location = new System.Drawing.Point(107, 6);
            this.btnValid.Name = "btnValid";
            this.btnValid.Size = new Size(79, 24);
            this.btnValid.TabIndex = 13;
            this.btnValid.Text = "语法检查";
            this.btnValid.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnCustomer
            // 
            this.btnCustomer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCustomer.Location = new System.Drawing.Point(24, 6);
            this.btnCustomer.Name = "btnCustomer";
            this.btnCustomer.Size = new Size(79, 24);
            this.btnCustomer.TabIndex = 12;
            this.btnCustomer.Text = "定义参数";
            this.btnCustomer.TextAlign = ContentAlignment.MiddleCenter;


            //
            // txtExpress
            // 
            this.txtExpress = new ScintillaNET.Scintilla();
            this.txtExpress.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtExpress.Location = new System.Drawing.Point(23, 293);
            this.txtExpress.Name = "txtExpress";
            this.txtExpress.Size = new System.Drawing.Size(605, 238);
            this.txtExpress.TabIndex = 3;
            this.txtExpress.Encoding = System.Text.Encoding.UTF8;
            this.txtExpress.Margins.Margin0.Width = 0;
            this.txtExpress.Margins.Margin1.Width = 0;
            this.txtExpress.LineWrapping.Mode = ScintillaNET.LineWrappingMode.Word;
            this.txtExpress.Margins.Margin2.Width = 0;
            this.txtExpress.Margins.Margin3.Width = 0;
            this.txtExpress.Margins.Margin4.Width = 0;
            this.txtExpress.Selection.BackColor = ColorThemeManager.CurrentColorTheme.Color_249_108_37;
            this.txtExpress.Selection.ForeColor = System.Drawing.Color.White;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Controls.Add(this.panel5);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.TabIndex = 17;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.btnRestore);
            this.panel5.Controls.Add(this.btnSave);
            this.panel5.Controls.Add(this.btnExit);
            this.panel5.Controls.Add(this.btnValid);
            this.panel5.Controls.Add(this.btnCustomer);
            this.panel5.Dock = DockStyle.Bottom;
            this.panel5.Location = new System.Drawing.Point(0, 557);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(656), 35);
            this.panel5.TabIndex = 49;
            this.panel5.Paint += new PaintEventHandler(panel5_Paint);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label8.Location = new System.Drawing.Point(23, 271);
            this.label8.Name = "label8";
            this.label8.TabIndex = 48;
            this.label8.Text = "表达式";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label7.Location = new System.Drawing.Point(23, 7);
            this.label7.Name = "label7";
            this.label7.TabIndex = 47;
            this.label7.Text = "表达式定义";
            // 
            // button26
            // 
            this.button26.Location = new System.Drawing.Point(407, 92);
            this.button26.Name = "button26";
            this.button26.TabIndex = 23;
            this.button26.Text = "min( )";
            button26.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button25
            // 
            this.button25.Location = new System.Drawing.Point(349, 92);
            this.button25.Name = "button25";
            this.button25.TabIndex = 23;
            this.button25.Text = "max( )";
            button25.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button23
            // 
            this.button23.Location = new System.Drawing.Point(581, 60);
            this.button23.Name = "button23";
            this.button23.TabIndex = 46;
            this.button23.Text = "cot( )";
            button23.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button24
            // 
            this.button24.Location = new System.Drawing.Point(581, 28);
            this.button24.Name = "button24";
            this.button24.TabIndex = 45;
            this.button24.Text = "ln( )";
            button24.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button22
            // 
            this.button22.Location = new System.Drawing.Point(523, 60);
            this.button22.Name = "button22";
            this.button22.TabIndex = 44;
            this.button22.Text = "tan( )";
            button22.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button21
            // 
            this.button21.Location = new System.Drawing.Point(465, 60);
            this.button21.Name = "button21";
            this.button21.TabIndex = 43;
            this.button21.Text = "cos( )";
            button21.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button20
            // 
            this.button20.Location = new System.Drawing.Point(407, 60);
            this.button20.Name = "button20";
            this.button20.TabIndex = 42;
            this.button20.Text = "sin( )";
            button20.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button19
            // 
            this.button19.Location = new System.Drawing.Point(349, 60);
            this.button19.Name = "button19";
            this.button19.TabIndex = 41;
            this.button19.Text = "exp( )";
            button19.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button18
            // 
            this.button18.Location = new System.Drawing.Point(523, 28);
            this.button18.Name = "button18";
            this.button18.TabIndex = 40;
            this.button18.Text = "log( )";
            button18.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button17
            // 
            this.button17.Location = new System.Drawing.Point(465, 28);
            this.button17.Name = "button17";
            this.button17.TabIndex = 39;
            this.button17.Text = "round( )";
            button17.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button16
            // 
            this.button16.Location = new System.Drawing.Point(407, 28);
            this.button16.Name = "button16";
            this.button16.TabIndex = 38;
            this.button16.Text = "sqrt( )";
            button16.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button15
            // 
            this.button15.Location = new System.Drawing.Point(349, 28);
            this.button15.Name = "button15";
            this.button15.TabIndex = 37;
            this.button15.Text = "abs( )";
            button15.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button14
            // 
            this.button14.Location = new System.Drawing.Point(225, 60);
            this.button14.Name = "button14";
            this.button14.TabIndex = 36;
            this.button14.Text = "not";
            button14.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button13
            // 
            this.button13.Location = new System.Drawing.Point(283, 28);
            this.button13.Name = "button13";
            this.button13.TabIndex = 35;
            this.button13.Text = "or";
            button13.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button12
            // 
            this.button12.Location = new System.Drawing.Point(225, 28);
            this.button12.Name = "button12";
            this.button12.TabIndex = 34;
            this.button12.Text = "and";
            button12.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button11
            // 
            this.button11.Location = new System.Drawing.Point(153, 28);
            this.button11.Name = "button11";
            this.button11.TabIndex = 33;
            this.button11.Text = "( . . )";
            button11.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button10
            // 
            this.button10.Location = new System.Drawing.Point(185, 60);
            this.button10.Name = "button10";
            this.button10.TabIndex = 32;
            this.button10.Text = "<>";
            button10.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(153, 60);
            this.button9.Name = "button9";
            this.button9.TabIndex = 31;
            this.button9.Text = "<=";
            button9.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button8
            // 
            this.button8.Location = new System.Drawing.Point(121, 60);
            this.button8.Name = "button8";
            this.button8.TabIndex = 30;
            this.button8.Text = "<";
            button8.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button7
            // 
            this.button7.Location = new System.Drawing.Point(89, 60);
            this.button7.Name = "button7";
            this.button7.TabIndex = 29;
            this.button7.Text = ">=";
            button7.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(57, 60);
            this.button6.Name = "button6";
            this.button6.TabIndex = 28;
            this.button6.Text = ">";
            button6.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(25, 60);
            this.button5.Name = "button5";
            this.button5.TabIndex = 27;
            this.button5.Text = "=";
            button5.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(121, 28);
            this.button4.Name = "button4";
            this.button4.TabIndex = 26;
            this.button4.Text = "/";
            button4.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(89, 28);
            this.button3.Name = "button3";
            this.button3.TabIndex = 25;
            this.button3.Text = "*";
            button3.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(57, 28);
            this.button2.Name = "button2";
            this.button2.TabIndex = 24;
            this.button2.Text = "-";
            button2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(25, 28);
            this.button1.Name = "button1";
            this.button1.TabIndex = 23;
            this.button1.Text = "+";
            button1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label6.Location = new System.Drawing.Point(23, 10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(57, 12);
            this.label6.TabIndex = 30;
            this.label6.Text = "基本信息";
            // 
            // txtIndicatorDes
            // 
            this.txtIndicatorDes.BackColor = System.Drawing.Color.White;
            this.txtIndicatorDes.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtIndicatorDes.Location = new System.Drawing.Point(82, 104);
            this.txtIndicatorDes.Margin = new System.Windows.Forms.Padding(0);
            this.txtIndicatorDes.Name = "txtIndicatorDes";
            this.txtIndicatorDes.Size = new System.Drawing.Size(550, 24);
            this.txtIndicatorDes.TabIndex = 28;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(23, 109);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 27;
            this.label3.Text = "指标说明";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(23, 73);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 26;
            this.label2.Text = "指标类型";
            // 
            // txtInidcatorName
            // 
            this.txtInidcatorName.BackColor = System.Drawing.Color.White;
            this.txtInidcatorName.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtInidcatorName.Location = new System.Drawing.Point(82, 31);
            this.txtInidcatorName.Margin = new System.Windows.Forms.Padding(0);
            this.txtInidcatorName.Name = "txtInidcatorName";
            this.txtInidcatorName.Size = new System.Drawing.Size(550, 24);
            this.txtInidcatorName.TabIndex = 25;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(25, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 24;
            this.label1.Text = "指标名称";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new System.Drawing.Point(22, 537);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(377, 12);
            this.label4.TabIndex = 50;
            this.label4.Text = "注：如果当前指标正处于使用中或被其他模板使用，则不允许对其操作";
            // 
            // IndicatorManagerUserControlNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor= System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(214)))), ((int)(((byte)(214)))));
            this.Controls.Add(this.panel2);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "IndicatorManagerUserControlNew";
            this.Size = new System.Drawing.Size(927, 592);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.ResumeLayout(false);

        }

       
    }
}
