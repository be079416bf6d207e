/*
 * Shows a fixed-size dialog where the user picks jurisdiction entries from a block tree into a
 * "selected" list and chooses which statistics (sum, average, share, ranking) to compute. The
 * constructor builds the controls in a set order, because later layout steps read the positions
 * and sizes of controls created earlier. The tree's AddNode event appends entries to filterList,
 * and idNameDict records the same ids to reject duplicates; the delete and clear buttons keep the
 * two collections in step. OK requires at least one ticked statistic, sets DialogResult and raises
 * AddBlock, and the selection is exposed through FilterItemList and the IsHas* properties.
 */
#region using 命名空间

using EmAppBase;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    /// <summary>
    /// 辖区对比
    /// </summary>
    public partial class BrokerAreaCompare : EMBaseForm
    {
        #region 全局变量

        #region 容器

        /// <summary>
        /// 已选辖区列表
        /// </summary>
        private ListControlEx listBox;
        /// <summary>
        /// 辖区列表
        /// </summary>
        private LableControl lblBlock;
        /// <summary>
        /// 已选板块列表
        /// </summary>
        private List<CalveTor.UI.Controls.BC.Item> filterList;
        /// <summary>
        /// 板块
        /// </summary>
        private BlockTreeControl blockTree;

        #endregion

        #region CheckBox

        /// <summary>
        /// 求和
        /// </summary>
        private CheckBoxControl sumCheckBox;
        /// <summary>
        /// 平均值
        /// </summary>
        private CheckBoxControl avgCheckBox;
        /// <summary>
        /// 占比
        /// </summary>
        private CheckBoxControl rateCheckBox;
        /// <summary>
        /// 排名
        /// </summary>
        private CheckBoxControl rankCheckBox;

        #endregion

        /// <summary>
        /// 浏览器类型
        /// </summary>
        private CalveTor.Global.BrowserType browser_type;
        /// <summary>
        /// ID->板块Name
        /// </summary>
        private Dictionary<string, string> idNameDict;
        /// <summary>
        /// 边距
        /// </summary>
        private int pading;

        #endregion

        /// <summary>
        /// 确定时引发
        /// </summary>
        public event EventHandler AddBlock;

        /// <summary>
        /// constructor
        /// </summary>
        public BrokerAreaCompare(BrowserType bType)
        {
            // InitializeComponent sets the client size, and IniCheckBox later derives the widths
            // of the info text and the button bar from this.Width, so this call has to come first.
            InitializeComponent();
            FormBorderStyle = FormBorderStyle.FixedSingle;
            this.browser_type = bType;
            this.Style = EMBaseFormStyle.BasicBlack;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;

            // idNameDict must exist before FilterItemList is set or a tree node is added, since
            // both write to it without a null check.
            this.idNameDict = new Dictionary<string, string>();
            this.pading = DPIHelper.Instance.GetDPIValue(6);

            // IniButton reads lblBlock.Top and blockTree's Top and Size, and IniCheckBox reads
            // blockTree.Bottom, so IniControl must run before both; in any other order those reads
            // would hit null fields.
            IniControl();
            IniButton();
            IniCheckBox();

            // Cleanup is hooked to the Disposed event, so it runs after the designer's Dispose
            // override has released the components container.
            this.Disposed += BrokerAreaCompare_Disposed;
        }

        private void BrokerAreaCompare_Disposed(object sender, EventArgs e)
        {
            // The whole cleanup is wrapped in one try, so an exception from any control is logged
            // instead of escaping disposal; the steps after the failing one are then skipped.
            try
            {
                this.AddBlock = null;//清空外部事件

                idNameDict = null;
                if (filterList != null)
                {
                    filterList.Clear();
                    filterList.TrimExcess();
                    filterList = null;
                }

                if (blockTree != null)
                {
                    blockTree.Dispose1();
                    blockTree = null;
                }
                if (lblBlock != null) { lblBlock.Dispose(); lblBlock = null; }
                if (listBox != null) { listBox.Dispose(); listBox = null; }

                DisposeCheckBoxControl(sumCheckBox);
                DisposeCheckBoxControl(avgCheckBox);
                DisposeCheckBoxControl(rateCheckBox);
                DisposeCheckBoxControl(rankCheckBox);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(@"数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Disposes one checkbox, and does nothing when it is given null.
        /// </summary>
        private void DisposeCheckBoxControl(CheckBoxControl checkBox)
        {
            if (checkBox == null)
                return;
            checkBox.Dispose();
            checkBox = null;
        }

        #region 初始化数据

        /// <summary>
        /// 初始化控件
        /// </summary>
        void IniControl()
        {

            this.lblBlock = new LableControl();
            lblBlock.Background = BrushManager.Brush_235_235_235;
            lblBlock.IsDrawBorder = false;
            lblBlock.LableText = "辖区列表";
            lblBlock.Size = new Size(DPIHelper.Instance.GetDPIValue(60), DPIHelper.Instance.GetDPIValue(20));
            lblBlock.Location = new Point(8, this.pading);
            // Every static element (labels, list, info text) routes MouseDown here, so clicking
            // anywhere on the form outside the tree closes the tree's edit text box.
            lblBlock.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(lblBlock);


            // The tree gets the browser type passed to the constructor, and its AddNode callback
            // is the only path by which entries enter the selection apart from the FilterItemList
            // setter.
            this.blockTree = new BlockTreeControl(browser_type);//板块列表
            // The tree sits one padding gap below the label; for example, if GetDPIValue returned
            // its argument unchanged, the label would span y 6 to 26 and the tree would start at y
            // 32.
            blockTree.Location = new Point(10, lblBlock.Bottom + pading);
            blockTree.Size = new Size(DPIHelper.Instance.GetDPIValue(220), DPIHelper.Instance.GetDPIValue(266));
            blockTree.AddNode += new BlockTreeControl.AddNodeHandler(BlockTree_AddNode);
            this.Controls.Add(blockTree);
        }

        /// <summary>
        /// 初始化按钮
        /// </summary>
        void IniButton()
        {
            // The same three images (normal, pressed, hover) are shared by the delete and clear
            // buttons.
            Image image = ImageIconManager.Statcal_Btn_Image;
            Image imagePress = ImageIconManager.Statcal_Btn_Click_Image;//点击时显示的图片
            Image imageHover = ImageIconManager.Statcal_Btn_Moving_Image;//鼠标移动时显示的图片

            ButtonControl delBtn = new ButtonControl();
            // The IDs "del" and "clear" are the keys that Button_ButtonClick switches on; renaming
            // one side only would make the button do nothing.
            delBtn.ID = "del";
            delBtn.Caption = "删除";
            delBtn.BackImage = image;
            delBtn.MouseClickImage = imagePress;
            delBtn.MouseHoverImage = imageHover;
            delBtn.Location = new Point(DPIHelper.Instance.GetDPIValue(238), DPIHelper.Instance.GetDPIValue(110));
            delBtn.Size = new Size(DPIHelper.Instance.GetDPIValue(36), DPIHelper.Instance.GetDPIValue(22));
            delBtn.ButtonClick += new ButtonControl.ButtonClickHandler(Button_ButtonClick);
            this.Controls.Add(delBtn);

            ButtonControl clearBtn = new ButtonControl();
            clearBtn.ID = "clear";
            clearBtn.Caption = "清空";
            clearBtn.BackImage = image;
            clearBtn.MouseClickImage = imagePress;
            clearBtn.MouseHoverImage = imageHover;
            // The clear button reuses the delete button's X position and size and sits lower, in
            // the gap between the tree and the selected list.
            clearBtn.Location = new Point(delBtn.Left, DPIHelper.Instance.GetDPIValue(200));
            clearBtn.Size = delBtn.Size;
            clearBtn.ButtonClick += new ButtonControl.ButtonClickHandler(Button_ButtonClick);
            this.Controls.Add(clearBtn);

            LableControl lbl = new LableControl();
            lbl.Background = BrushManager.Brush_235_235_235;
            lbl.IsDrawBorder = false;
            lbl.LableText = "已选辖区";
            lbl.Size = new Size(DPIHelper.Instance.GetDPIValue(120), DPIHelper.Instance.GetDPIValue(20));
            // The right-hand column starts 10 unscaled pixels past the clear button and lines up
            // with the left column via lblBlock.Top.
            lbl.Location = new Point(clearBtn.Right + 10, this.lblBlock.Top);
            lbl.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(lbl);

            this.listBox = new ListControlEx();
            // Multi-select lets one delete click remove several entries, because the delete
            // handler walks SelectedItemList.
            listBox.ListControl.IsMultiSelectd = true;
            listBox.Location = new Point(clearBtn.Right + 10, this.blockTree.Top);
            // The selected list takes the tree's top and size, so the two columns always match in
            // height.
            listBox.Size = this.blockTree.Size;
            listBox.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(listBox);
        }

        /// <summary>
        /// 初始化CheckBox
        /// </summary>
        void IniCheckBox()
        {
            // The DPI-scaled gap between adjacent checkboxes in the statistics row.
            int space = DPIHelper.Instance.GetDPIValue(10);
            LableControl lbl = new LableControl();
            lbl.Background = BrushManager.Brush_235_235_235;
            lbl.IsDrawBorder = false;
            lbl.LableText = "统计指标：";
            lbl.Size = new Size(DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(20));
            lbl.Location = new Point(8, this.blockTree.Bottom + pading);
            lbl.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(lbl);

            this.sumCheckBox = new CheckBoxControl();
            sumCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            sumCheckBox.Caption = "求和";
            sumCheckBox.ID = "sum";
            sumCheckBox.Size = lbl.Size;
            // The checkboxes form one row: each takes the label's size and starts at the previous
            // control's Right plus space.
            sumCheckBox.Location = new Point(lbl.Right + space, lbl.Top);
            // All four checkboxes share this handler, which ignores which box changed and only
            // closes the tree's edit box.
            sumCheckBox.CheckedChanged += new CalveTor.UI.Controls.CheckBoxControl.CheckedChangedHandler(this.RankCheckBox_CheckedChanged);
            // Sum is the only statistic ticked at the start, so OK passes its check unless the
            // user unticks it.
            sumCheckBox.IsChecked = true;
            this.Controls.Add(sumCheckBox);

            this.avgCheckBox = new CheckBoxControl();
            avgCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            avgCheckBox.Caption = "平均";
            avgCheckBox.ID = "avg";
            avgCheckBox.Size = lbl.Size;
            avgCheckBox.Location = new Point(sumCheckBox.Right + space, lbl.Top);
            avgCheckBox.CheckedChanged += new CalveTor.UI.Controls.CheckBoxControl.CheckedChangedHandler(this.RankCheckBox_CheckedChanged);
            this.Controls.Add(avgCheckBox);

            this.rateCheckBox = new CheckBoxControl();
            rateCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            rateCheckBox.Caption = "占比";
            rateCheckBox.ID = "zhanbi";
            rateCheckBox.Size = lbl.Size;
            rateCheckBox.Location = new Point(avgCheckBox.Right + space, lbl.Top);
            rateCheckBox.CheckedChanged += new CalveTor.UI.Controls.CheckBoxControl.CheckedChangedHandler(this.RankCheckBox_CheckedChanged);
            this.Controls.Add(rateCheckBox);

            this.rankCheckBox = new CheckBoxControl();            
            rankCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            rankCheckBox.Caption = "排名";
            rankCheckBox.ID = "ranking";
            rankCheckBox.Size = lbl.Size;
            rankCheckBox.Location = new Point(rateCheckBox.Right + space, lbl.Top);
            rankCheckBox.CheckedChanged += new CalveTor.UI.Controls.CheckBoxControl.CheckedChangedHandler(this.RankCheckBox_CheckedChanged);
            this.Controls.Add(rankCheckBox);


            InfoTextControl infoCtl = new InfoTextControl();
            infoCtl.Location = new Point(lbl.Left, rankCheckBox.Bottom + DPIHelper.Instance.GetDPIValue(10));
            // The info text is 16 pixels narrower than the form, whose size comes from
            // InitializeComponent.
            infoCtl.Size = new Size(this.Width - 16, DPIHelper.Instance.GetDPIValue(36));
            infoCtl.Info = "注：占比指标指所选板块指标的合计值占全部A股板块的合计值的比例；排名指标指所选板块在其板块大类中统计板块的排名";
            infoCtl.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(infoCtl);

            // The OK/Cancel bar reports the clicked button's id to ButtonControlEx_ButtonClick.
            ButtonControlEx btnCtl = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            btnCtl.Size = new Size(this.Width - 2, infoCtl.Height);
            btnCtl.Location = new Point(DPIHelper.Instance.GetDPIValue(1), infoCtl.Bottom + 4);
            btnCtl.ButtonClick += new ButtonControlEx.ButtonCLickHandler(ButtonControlEx_ButtonClick);
            this.Controls.Add(btnCtl);
        }

        #endregion

        #region 属性
        /// <summary>
        /// 求平均值
        /// </summary>
        public bool IsHasAvg
        {
            set
            {
                // The IsHas* properties keep no state of their own: the getters read the checkbox,
                // and the setters write only when the value differs.
                if (avgCheckBox.IsChecked != value)
                    avgCheckBox.IsChecked = value;
            }
            get { return avgCheckBox.IsChecked; }
        }

        /// <summary>
        /// 排名
        /// </summary>
        public bool IsHasRanking
        {
            set
            {
                if (rankCheckBox.IsChecked != value)
                    rankCheckBox.IsChecked = value;
            }
            get { return rankCheckBox.IsChecked; }
        }

        /// <summary>
        /// 占比
        /// </summary>
        public bool IsHasRate
        {
            set
            {
                if (rateCheckBox.IsChecked != value)
                    rateCheckBox.IsChecked = value;
            }
            get { return rateCheckBox.IsChecked; }
        }

        /// <summary>
        /// 求和
        /// </summary>
        public bool IsHasSum
        {
            set
            {

                if (value != sumCheckBox.IsChecked)
                    sumCheckBox.IsChecked = value;
            }
            get { return this.sumCheckBox.IsChecked; }
        }

        /// <summary>
        /// 选择的板块列表
        /// </summary>
        public List<CalveTor.UI.Controls.BC.Item> FilterItemList
        {
            get { return this.filterList; }
            // The incoming items are copied into this form's own list rather than kept as the
            // caller's list, so later adds and deletes here do not change the caller's list. A
            // null value leaves an empty list. This setter also fills idNameDict, so items set
            // here are covered by the duplicate check in BlockTree_AddNode.
            set
            {
                if (filterList == null)
                    filterList = new List<CalveTor.UI.Controls.BC.Item>();
                if (filterList != null)
                    filterList.Clear();
                idNameDict.Clear();
                if (value != null)
                    filterList.AddRange(value);
                // Each item's Name is the id key and ItemText the display text; if the incoming
                // list has two items with the same Name, the list keeps both but the dictionary
                // keeps the later text.
                filterList.ForEach(t => idNameDict[t.Name] = t.ItemText);

                this.listBox.ListControl.ItemList = filterList;
                // For example, setting three items selects the first, while a null or empty value
                // leaves nothing selected.
                this.listBox.ListControl.SelectedItem = filterList == null || filterList.Count == 0 ? null : filterList[0];
                
            }
        }
        #endregion

        #region CheckBox状态改变时引发
        private void RankCheckBox_CheckedChanged(string id, bool isChecked)
        {
            // Passes nulls because BlockCompare_MouseDown reads neither argument.
            this.BlockCompare_MouseDown(null, null);
        }
        #endregion

        #region 鼠标按下事件
        private void BlockCompare_MouseDown(object sender, MouseEventArgs e)
        {
            blockTree.HideEditTextBox();
        }
        #endregion

        #region 板块数节点被添加
        /// <summary>
        /// Adds a tree node to the selection unless its id is already recorded, so picking the same
        /// node twice yields one entry; the new entry becomes the selected item.
        /// </summary>
        void BlockTree_AddNode(string id, string name)
        {
            if (this.idNameDict.ContainsKey(id))
                return;
            idNameDict[id] = name;

            CalveTor.UI.Controls.BC.Item newItem = new CalveTor.UI.Controls.BC.Item();
            newItem.ItemText = name;
            newItem.Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text;
            newItem.Name = id;
            if (filterList == null)
                filterList = new List<CalveTor.UI.Controls.BC.Item>();
            filterList.Add(newItem);
            // ItemList is assigned again after each change so the list control is handed the
            // updated list.
            listBox.ListControl.ItemList = filterList;
            listBox.ListControl.SelectedItem = newItem;
        }
        #endregion

        #region 按钮按下
        void Button_ButtonClick(object sender, MouseEventArgs e)
        {
            try
            {
                BlockCompare_MouseDown(null, null);
                // The sender is cast to ButtonExChart to read its ID, which must match "del" or
                // "clear".
                CalveTor.UI.Controls.ButtonExChart btn = sender as CalveTor.UI.Controls.ButtonExChart;
                switch (btn.ID)
                {
                    case "del":
                        {
                            // With nothing selected the switch exits and the list is left
                            // unchanged.
                            if (listBox.ListControl.SelectedItemList == null)
                                break;
                            // Each deleted entry also leaves idNameDict, so the same id can be
                            // added again from the tree.
                            listBox.ListControl.SelectedItemList.ForEach(t => { filterList.Remove(t); idNameDict.Remove(t.Name); });
                            listBox.ListControl.ItemList = filterList;
                            // After deletion the last remaining entry is selected; for example,
                            // deleting two of four entries leaves two, and the second of them is
                            // selected.
                            listBox.ListControl.SelectedItem = filterList.Count <= 0 ? null : filterList[filterList.Count - 1];
                        }
                        break;
                    case "clear":
                        {
                            // Both collections are emptied together, so every id becomes addable
                            // again.
                            idNameDict.Clear();
                            filterList.Clear();
                            listBox.ListControl.ItemList = filterList;
                            listBox.ListControl.SelectedItem = null;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees no message.
                LogUtility.LogTableMessage(@"财务纵比：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 用户确定撤销按钮事件
        private void ButtonControlEx_ButtonClick(string id)
        {
            this.BlockCompare_MouseDown(null, null);
            switch (id)
            {
                case "ok":

                    // If none of the four statistics is ticked, a prompt is shown and the method
                    // returns without setting DialogResult, so the dialog stays open.
                    if (!this.IsHasSum && !this.IsHasAvg && !this.IsHasRanking && !this.IsHasRate)
                    {
                        MessageHelper.MessageShow("提示", "请勾选统计指标！");
                        return;
                    }

                    // DialogResult is set before AddBlock is raised, and handlers receive null for
                    // both sender and arguments.
                    this.DialogResult = DialogResult.OK;
                    if (this.AddBlock != null)
                        AddBlock(null, null);
                    break;
                default:
                    // Any id other than "ok" is treated as cancel.
                    this.DialogResult = DialogResult.Cancel;
                    break;
            }
        }
        #endregion
    }
}
