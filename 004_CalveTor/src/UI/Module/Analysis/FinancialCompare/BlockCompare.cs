/*
 * Lets the user pick a stock and some block types, requests the blocks that stock belongs to, and
 * builds a comparison list from them along with four statistic check boxes. The "add" button sends
 * a BlockDataPacket through the shared ConnectManager and records its MsgId. The packet handler
 * accepts only those ids, groups the returned rows into itemDict, and FillItemList flattens that
 * into the left list while emptying the right one. The ">", "<", "all" and "clear" buttons then
 * move Item objects between itemList and filterList, which both list controls display by
 * reference. The "ok" button checks that a statistic is ticked and raises AddBlock.
 */
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    public class BlockCompare : EmAppBase.RalbeMex
    {
        /// <summary>
        /// Left list control; it displays itemList, the blocks that can still be chosen.
        /// </summary>
        private ListControlEx listControlEx;
        /// <summary>
        /// Right list control; it displays filterList, the blocks chosen for comparison.
        /// </summary>
        private ListControlEx listBox;
        /// <summary>
        /// Label above the left list; IniButton aligns the right list's label with its Top.
        /// </summary>
        private LableControl lblBlock;
        private CheckBoxControl sumCheckBox;
        private CheckBoxControl avgCheckBox;
        private CheckBoxControl rateCheckBox;
        private CheckBoxControl rankCheckBox;
        /// <summary>
        /// Blocks not yet chosen. "&gt;" and "all" take items out of this list, and "&lt;" and
        /// "clear" append them back.
        /// </summary>
        private List<Item> itemList;
        /// <summary>
        /// Blocks chosen for comparison, filled only by the move buttons and SetListItem;
        /// FillItemList empties it.
        /// </summary>
        private List<Item> filterList;
        /// <summary>
        /// Supplies the selected stock; its HideTextBox is called from almost every handler.
        /// </summary>
        private SearchCodeControl searchCode;
        /// <summary>
        /// Block-type picker; its NameIdDict keys become the request keys in the "add" branch.
        /// </summary>
        private ComboxMoreCheckBoxControl treeCheckedBox;
        /// <summary>
        /// Most recent request object; it is overwritten by each "add" click and set to null in
        /// Dispose1.
        /// </summary>
        private BlockDataPacket blockDataPacket;
        /// <summary>
        /// MsgIds of block requests that have not yet had a successful reply. The packet handler
        /// drops any BlockData packet whose id is not listed here.
        /// </summary>
        private List<int> blockDataMsgIdList;
        /// <summary>
        /// Blocks from the latest successful reply, keyed by BLKTYPE + "_" + block code. Each list
        /// holds every row that shared that key.
        /// </summary>
        private Dictionary<string, List<Item>> itemDict;
        /// <summary>
        /// Maps a request MsgId to the stock code + key strings built when that request was sent.
        /// The entry is removed once its reply succeeds.
        /// </summary>
        private Dictionary<int, List<string>> idDict;
        private BrowserType browser_type;

        /// <summary>
        /// DPI-scaled value of 8, used as the gap between neighbouring controls.
        /// </summary>
        private int pad10;
        /// <summary>
        /// Mirrors the average check box. The setter writes only when the state differs, so
        /// assigning the current value leaves the control alone.
        /// </summary>
        public bool IsHasAvg
        {
            get
            {
                return avgCheckBox.IsChecked;
            }
            set
            {
                if (avgCheckBox.IsChecked != value)
                    avgCheckBox.IsChecked = value;
            }
        }
        /// <summary>
        /// Mirrors the ranking check box, with the same write-only-on-change rule.
        /// </summary>
        public bool IsHasRanking
        {
            get
            {
                return rankCheckBox.IsChecked;
            }
            set
            {
                if (rankCheckBox.IsChecked != value)
                    rankCheckBox.IsChecked = value;
            }
        }
        /// <summary>
        /// Mirrors the share check box, with the same write-only-on-change rule.
        /// </summary>
        public bool IsHasRate
        {
            get
            {
                return rateCheckBox.IsChecked;
            }
            set
            {
                if (rateCheckBox.IsChecked != value)
                    rateCheckBox.IsChecked = value;
            }
        }
        /// <summary>
        /// Mirrors the sum check box, which starts checked, with the same write-only-on-change
        /// rule.
        /// </summary>
        public bool IsHasSum
        {
            get
            {
                return sumCheckBox.IsChecked;
            }
            set
            {
                if (value != sumCheckBox.IsChecked)
                    sumCheckBox.IsChecked = value;
            }
        }
        /// <summary>
        /// Returns the live list, not a copy, so a caller holding it sees every later move made by
        /// the buttons.
        /// </summary>
        public List<Item> ItemList
        {
            get
            {
                return itemList;
            }
        }
        /// <summary>
        /// Returns the live comparison list; this is what AddBlock subscribers read as the chosen
        /// blocks.
        /// </summary>
        public List<Item> FilterItemList
        {
            get
            {
                return filterList;
            }
        }
        /// <summary>
        /// The stock chosen in the search box. While it is null, the "add" branch refuses to send a
        /// request.
        /// </summary>
        public StockEntity Stock
        {
            get
            {
                return searchCode.Stock;
            }
        }
        /// <summary>
        /// Returns the tree's NameIdDict, the same dictionary the "add" branch reads to find the
        /// checked block-type keys.
        /// </summary>
        public Dictionary<string, string> IdNameDict
        {
            get
            {
                return treeCheckedBox.TreeCheckedBox.TableComCheck.NameIdDict;
            }
        }
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first because IniCheckBox sizes controls from this.Width.
        /// IniControl must precede IniButton and IniCheckBox, since they place controls relative to
        /// lblBlock and listControlEx. The collections are created before any control or handler
        /// exists.
        /// </summary>
        public BlockCompare(BrowserType browserType)
        {
            InitializeComponent();
            browser_type = browserType;
            this.Style = EmAppBase.RalbeMexStyle.Classic;
            this.BackColor = CalveTor.UI.Base.ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            itemDict = new Dictionary<string, List<Item>>();
            idDict = new Dictionary<int,List<string>>();
            blockDataMsgIdList = new List<int>();
            itemList = new List<Item>();
            filterList = new List<Item>();
            IniControl();
            IniButton();
            IniCheckBox();
            this.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            // Subscribes to the process-wide ConnectManager instance. Its event holds a reference
            // to this dialog, so Dispose or Dispose1 must remove the handler, or the dialog keeps
            // receiving packets after it is closed.
            ConnectManager.CreateInstance().DataPacketReceived += new EventHandler<DataPacketEventArgs>(BlockCompare_DataPacketReceived);
        }

        private void IniControl()
        {
            pad10 = CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(8);
            //==选择个股
            LableControl lblSelectCode = new LableControl();
            lblSelectCode.Background = CalveTor.UI.Base.BrushManager.Brush_235_235_235;
            lblSelectCode.IsDrawBorder = false;
            lblSelectCode.LableText = "选择个股";
            lblSelectCode.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(60), CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(20));
            // The top row is laid out left to right: each control is placed at the previous
            // control's Right, or at that Right plus pad10, on the same Top.
            lblSelectCode.Location = new Point(6, pad10);
            lblSelectCode.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(lblSelectCode);

            //==个股查找
            searchCode = new SearchCodeControl(BrowserType.FinancialCompareBlock);
            searchCode.Location = new Point(lblSelectCode.Right, lblSelectCode.Top);
            searchCode.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(160), CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(22));
            this.Controls.Add(searchCode);

            //==板块选择
            LableControl lblSelectBlockType = new LableControl();
            lblSelectBlockType.Background = CalveTor.UI.Base.BrushManager.Brush_235_235_235;
            lblSelectBlockType.IsDrawBorder = false;
            lblSelectBlockType.LableText = "选择板块类型";
            lblSelectBlockType.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(88), lblSelectCode.Height);
            lblSelectBlockType.Location = new Point(searchCode.Right + pad10, lblSelectCode.Top);
            lblSelectBlockType.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(lblSelectBlockType);

            //==板块类型多选框
            Image imgBkg = CalveTor.UI.Base.ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(120), new Point(0, 0), 210, 20);
            Image imgMouseOver = CalveTor.UI.Base.ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(120), new Point(210, 0), 210, 20);
            treeCheckedBox = new ComboxMoreCheckBoxControl();
            treeCheckedBox.Location = new Point(lblSelectBlockType.Right, lblSelectCode.Top);
            treeCheckedBox.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(120), searchCode.Height);
            treeCheckedBox.TreeCheckedBox.BackImage = imgBkg;
            treeCheckedBox.TreeCheckedBox.MouseHoverImage = imgBkg;
            treeCheckedBox.TreeCheckedBox.MouseClickImage = imgMouseOver;
            // Mouse down on the picker also calls BlockCompare_MouseDown, so opening it closes the
            // search input.
            treeCheckedBox.TreeCheckedBox.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(treeCheckedBox);

            //==板块确定按钮
            Image img = CalveTor.UI.Base.ImageIconManager.Statcal_Btn_Image;
            Image img2 = CalveTor.UI.Base.ImageIconManager.Statcal_Btn_Click_Image;
            Image img3 = CalveTor.UI.Base.ImageIconManager.Statcal_Btn_Moving_Image;
            // The confirm button shares Button_ButtonClick with the list buttons. Its ID "add"
            // selects the branch that requests block data.
            ButtonControl btnOk = new ButtonControl();
            btnOk.ID = "add";
            btnOk.Caption = "确定";
            btnOk.BackImage = img;
            btnOk.MouseClickImage = img2;
            btnOk.MouseHoverImage = img3;
            btnOk.Location = new Point(treeCheckedBox.Right + pad10, treeCheckedBox.Top);
            btnOk.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(60), CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(22));
            btnOk.ButtonClick += new ButtonControl.ButtonClickHandler(Button_ButtonClick);
            this.Controls.Add(btnOk);

            //==个股所属板块列表标签
            lblBlock = new LableControl();
            lblBlock.Background = CalveTor.UI.Base.BrushManager.Brush_235_235_235;
            lblBlock.IsDrawBorder = false;
            lblBlock.LableText = "个股所属板块列表";
            lblBlock.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(120), lblSelectCode.Height);
            lblBlock.Location = new Point(lblSelectCode.Left, lblSelectCode.Bottom + pad10);
            lblBlock.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(lblBlock);

            //==个股所属板块项
            listControlEx = new ListControlEx();
            // The left list sits below lblBlock at x 10. IniButton copies this control's Top and
            // Size for the right list, so these values set both columns.
            listControlEx.Location = new Point(10, lblBlock.Bottom + pad10);
            listControlEx.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(220), CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(240));
            listControlEx.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(listControlEx);
        }

        /// <summary>
        /// Builds the four move buttons in a column at DPI x 238, between the two lists, then the
        /// right list and its label. Every button is routed through Button_ButtonClick, which
        /// switches on the ID string, so each ID here must match a case label there.
        /// </summary>
        private void IniButton()
        {
            Image img = CalveTor.UI.Base.ImageIconManager.Statcal_Btn_Image;
            Image img2 = CalveTor.UI.Base.ImageIconManager.Statcal_Btn_Click_Image;
            Image img3 = CalveTor.UI.Base.ImageIconManager.Statcal_Btn_Moving_Image;
            //==添加一个到选择的项按钮
            ButtonControl btnAdd = new ButtonControl();
            btnAdd.ID = ">";
            btnAdd.Caption = ">";
            btnAdd.BackImage = img;
            btnAdd.MouseClickImage = img2;
            btnAdd.MouseHoverImage = img3;
            // The vertical order is ">" at 110, "<" at 140, "clear" at 170 and "all" at 200 (DPI
            // units), although "all" is created before "clear".
            btnAdd.Location = new Point(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(238), CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(110));
            btnAdd.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(36), CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(22));
            btnAdd.ButtonClick += new ButtonControl.ButtonClickHandler(Button_ButtonClick);
            this.Controls.Add(btnAdd);

            //==从选择的项删除一个按钮
            ButtonControl btnDelete = new ButtonControl();
            btnDelete.ID = "<";
            btnDelete.Caption = "<";
            btnDelete.BackImage = img;
            btnDelete.MouseClickImage = img2;
            btnDelete.MouseHoverImage = img3;
            btnDelete.Location = new Point(btnAdd.Left, CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(140));
            btnDelete.Size = btnAdd.Size;
            btnDelete.ButtonClick += new ButtonControl.ButtonClickHandler(Button_ButtonClick);
            this.Controls.Add(btnDelete);

            //==从选择的项全选按钮
            ButtonControl btnAdd2 = new ButtonControl();
            btnAdd2.ID = "all";
            btnAdd2.Caption = "全部";
            btnAdd2.BackImage = img;
            btnAdd2.MouseClickImage = img2;
            btnAdd2.MouseHoverImage = img3;
            btnAdd2.Location = new Point(btnAdd.Left, CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(200));
            btnAdd2.Size = btnAdd.Size;
            btnAdd2.ButtonClick += new ButtonControl.ButtonClickHandler(Button_ButtonClick);
            this.Controls.Add(btnAdd2);

            //==从选择的项清空按钮
            ButtonControl btnAddDelete = new ButtonControl();
            btnAddDelete.ID = "clear";
            btnAddDelete.Caption = "清空";
            btnAddDelete.BackImage = img;
            btnAddDelete.MouseClickImage = img2;
            btnAddDelete.MouseHoverImage = img3;
            btnAddDelete.Location = new Point(btnAdd.Left, CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(170));
            btnAddDelete.Size = btnAdd.Size;
            btnAddDelete.ButtonClick += new ButtonControl.ButtonClickHandler(Button_ButtonClick);
            this.Controls.Add(btnAddDelete);

            //==对比板块列表标签
            LableControl lblSelect_Block = new LableControl();
            lblSelect_Block.Background = CalveTor.UI.Base.BrushManager.Brush_235_235_235;
            lblSelect_Block.IsDrawBorder = false;
            lblSelect_Block.LableText = "对比板块列表";
            lblSelect_Block.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(120), CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(20));
            // The label and list of the right column both start at btnAddDelete.Right + pad10, so
            // they share one left edge.
            lblSelect_Block.Location = new Point(btnAddDelete.Right + pad10, lblBlock.Top);
            lblSelect_Block.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(lblSelect_Block);

            //==对比板块项
            listBox = new ListControlEx();
            // The right list copies the left list's Top and Size, so the two lists line up side by
            // side.
            listBox.Location = new Point(btnAddDelete.Right + pad10, listControlEx.Top);
            listBox.Size = listControlEx.Size;
            listBox.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(listBox);
        }

        /// <summary>
        /// Lays out the four statistic check boxes in a row under the left list, followed by a note
        /// and the OK/cancel pair. Sum starts checked, so the dialog opens already meeting the "ok"
        /// rule that at least one statistic is ticked.
        /// </summary>
        private void IniCheckBox()
        {
            LableControl lblDes = new LableControl();
            lblDes.Background = CalveTor.UI.Base.BrushManager.Brush_235_235_235;
            lblDes.IsDrawBorder = false;
            lblDes.LableText = "统计指标：";
            lblDes.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(80), CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(20));
            lblDes.Location = new Point(8, listControlEx.Bottom + pad10);
            lblDes.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(lblDes);

            //==求和
            sumCheckBox = new CheckBoxControl();
            sumCheckBox.BackColorBrush = CalveTor.UI.Base.BrushManager.Brush_235_235_235;
            sumCheckBox.Caption = "求和";
            sumCheckBox.ID = "sum";
            sumCheckBox.Size = lblDes.Size;
            sumCheckBox.Location = new Point(lblDes.Right + pad10, lblDes.Top);
            sumCheckBox.CheckedChanged += new CheckBoxControl.CheckedChangedHandler(SumCheckBox_CheckedChanged);
            // IsChecked is set after CheckedChanged is hooked. Any resulting handler call reaches
            // searchCode.HideTextBox, and searchCode already exists because IniControl ran first.
            sumCheckBox.IsChecked = true;
            this.Controls.Add(sumCheckBox);

            //==平均
            avgCheckBox = new CheckBoxControl();
            avgCheckBox.BackColorBrush = CalveTor.UI.Base.BrushManager.Brush_235_235_235;
            avgCheckBox.Caption = "平均";
            avgCheckBox.ID = "avg";
            avgCheckBox.Size = lblDes.Size;
            avgCheckBox.Location = new Point(sumCheckBox.Right + pad10, lblDes.Top);
            avgCheckBox.CheckedChanged += new CheckBoxControl.CheckedChangedHandler(AvgCheckBox_CheckedChanged);
            this.Controls.Add(avgCheckBox);

            //==占比
            rateCheckBox = new CheckBoxControl();
            rateCheckBox.BackColorBrush = CalveTor.UI.Base.BrushManager.Brush_235_235_235;
            rateCheckBox.Caption = "占比";
            rateCheckBox.ID = "zhanbi";
            rateCheckBox.Size = lblDes.Size;
            rateCheckBox.Location = new Point(avgCheckBox.Right + pad10, lblDes.Top);
            rateCheckBox.CheckedChanged += new CheckBoxControl.CheckedChangedHandler(RateCheckBox_CheckedChanged);
            this.Controls.Add(rateCheckBox);

            //==排名
            rankCheckBox = new CheckBoxControl();
            rankCheckBox.BackColorBrush = CalveTor.UI.Base.BrushManager.Brush_235_235_235;
            rankCheckBox.Caption = "排名";
            rankCheckBox.ID = "ranking";
            rankCheckBox.Size = lblDes.Size;
            rankCheckBox.Location = new Point(rateCheckBox.Right + pad10, lblDes.Top);
            rankCheckBox.CheckedChanged += new CheckBoxControl.CheckedChangedHandler(RankCheckBox_CheckedChanged);
            this.Controls.Add(rankCheckBox);

            //===文字标签控件1
            InfoTextControl infoTextControl1 = new InfoTextControl();
            infoTextControl1.Location = new Point(lblDes.Left, rankCheckBox.Bottom + pad10);
            // This width relies on InitializeComponent having set ClientSize. The note starts at x
            // 8 (lblDes.Left), so Width - 16 leaves 8 on each side.
            infoTextControl1.Size = new Size(this.Width - 16, CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(36));
            infoTextControl1.Info = "注：占比指标指所选板块指标的合计值占全部A股板块的合计值的比例；" +
                "排名指标指所选板块在其板块大类中统计板块的排名";
            infoTextControl1.MouseDown += new MouseEventHandler(BlockCompare_MouseDown);
            this.Controls.Add(infoTextControl1);

            //确认取消控件
            ButtonControlEx buttonControlEx = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            // The OK/cancel pair spans Width - 2 starting at DPI x 1. Its clicks arrive as id
            // strings in ButtonControlEx_ButtonClick.
            buttonControlEx.Location = new Point(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1), infoTextControl1.Bottom + pad10);
            buttonControlEx.Size = new Size(this.Width - 2, infoTextControl1.Height);
            buttonControlEx.ButtonClick += new ButtonControlEx.ButtonCLickHandler(ButtonControlEx_ButtonClick);
            this.Controls.Add(buttonControlEx);
        }

        #region 事件
        /// <summary>
        /// All four check box handlers ignore id and isChecked and only close the search input. The
        /// checked state is read later through the IsHas properties.
        /// </summary>
        void RankCheckBox_CheckedChanged(string id, bool isChecked)
        {
            BlockCompare_MouseDown(null, null);
        }

        void RateCheckBox_CheckedChanged(string id, bool isChecked)
        {
            BlockCompare_MouseDown(null, null);
        }

        void AvgCheckBox_CheckedChanged(string id, bool isChecked)
        {
            BlockCompare_MouseDown(null, null);
        }

        void SumCheckBox_CheckedChanged(string id, bool isChecked)
        {
            BlockCompare_MouseDown(null, null);
        }

        /// <summary>
        /// Hooked to mouse down on the labels, lists and picker, and called with null arguments
        /// from buttons and check boxes. It reads neither parameter, so those null calls are fine.
        /// </summary>
        void BlockCompare_MouseDown(object sender, MouseEventArgs e)
        {
            searchCode.HideTextBox();
        }
        #endregion

        /// <summary>
        /// 外部设置项列表、个股及板块类型
        /// </summary>
        public void SetListItem(List<CalveTor.UI.Controls.BC.Item> aItemList, List<CalveTor.UI.Controls.BC.Item> sItemList, StockEntity stock, Dictionary<string, string> idNameDict)
        {
            // Restores a state from outside. aItemList is copied into itemList. sItemList replaces
            // filterList only when non-null: an empty list clears the choices, while null keeps
            // the current ones. The first entry of each list then becomes selected.
            if (itemList == null)
                itemList = new List<CalveTor.UI.Controls.BC.Item>();
            itemList.Clear();
            if (aItemList != null && aItemList.Count > 0)
                itemList.AddRange(aItemList);
            if (sItemList != null)
            {
                if (filterList == null)
                    filterList = new List<CalveTor.UI.Controls.BC.Item>();
                filterList.Clear();
                filterList.AddRange(sItemList);
            }
            // The controls receive the same list objects, not copies. Later moves edit these lists
            // and reassign them so the controls refresh.
            listControlEx.ListControl.ItemList = itemList;
            listBox.ListControl.ItemList = filterList;
            if (itemList != null && itemList.Count > 0)
                listControlEx.ListControl.SelectedItem = itemList[0];
            if (filterList != null && filterList.Count > 0)
                listBox.ListControl.SelectedItem = filterList[0];
            // Setting Stock here means a following "add" click requests blocks for this stock
            // without any new search.
            searchCode.Stock = stock;
            // Passes idNameDict to the block-type picker, whose NameIdDict the IdNameDict property
            // reads back.
            treeCheckedBox.TreeCheckedBox.SetCation(idNameDict);
        }

        /// <summary>
        /// 根据字典中的数据填充项列表
        /// </summary>
        private void FillItemList()
        {
            // Flattens itemDict into itemList in dictionary enumeration order and empties
            // filterList, so each rebuild discards the current comparison choices. Example: key
            // "SW1_A" with one item and key "EM2_B" with two items give a three-item left list and
            // an empty right list.
            if (itemList == null)
                itemList = new List<CalveTor.UI.Controls.BC.Item>(50);
            if (itemList.Count > 0)
                itemList.Clear();

            if (filterList == null)
                filterList = new List<CalveTor.UI.Controls.BC.Item>(50);
            if (filterList.Count > 0)
                filterList.Clear();

            if (itemDict != null)
            {
                foreach (string key in itemDict.Keys)
                {
                    itemList.AddRange(itemDict[key]);
                }
            }
            listControlEx.ListControl.ItemList = itemList;
            listBox.ListControl.ItemList = filterList;
            // Selection resets to the first item, or to null when the list is empty, so no
            // selection points at an Item that was cleared.
            listControlEx.ListControl.SelectedItem = itemList.Count > 0 ? itemList[0] : null;
            listBox.ListControl.SelectedItem = filterList.Count > 0 ? filterList[0] : null;
        }

        #region 对数据中心返回包的处理

        /// <summary>
        /// 对数据中心返回包的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BlockCompare_DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            // Runs for every packet the shared ConnectManager delivers, so it filters first on
            // RequestId and then on MsgId. Any exception is logged with its stack trace and
            // swallowed; this includes the null dereference that follows when the packet is not a
            // BlockDataPacket.
            try
            {
                switch (e.DataPacket.RequestId)
                {
                    #region 个股板块请求
                    case RequestType.BlockData:
                        {
                            // Only ids registered by the "add" branch pass this check; replies to
                            // other requests are ignored.
                            if (!blockDataMsgIdList.Contains(e.DataPacket.MsgId))
                                return;

                            // On failure nothing changes and the id stays registered, so a later
                            // successful packet with the same id is still accepted.
                            if (e.Success)
                            {
                                LogUtility.LogTableMessage("数据中心：获取到请求板块--" + e.DataPacket.MsgId.ToString());
                                // Each successful reply replaces the previous blocks rather than
                                // merging with them.
                                itemDict.Clear();
                                BlockDataPacket blockData = e.DataPacket as BlockDataPacket;
                                // Removing the id here means a repeat of this reply is ignored.
                                idDict.Remove(e.DataPacket.MsgId);
                                blockDataMsgIdList.Remove(e.DataPacket.MsgId);
                                // With no tables, itemDict is already empty but FillItemList is
                                // not reached, so the lists keep their previous contents.
                                if (blockData.TableDict == null)
                                    return;
                                foreach (DataTable table in blockData.TableDict.Values)
                                {
                                    LogUtility.LogTableMessage("数据中心：板块数量---" + table.Rows?.ToString());
                                    foreach (DataRow row in table.Rows)
                                    {
                                        // Column 0 holds the block code, column 1 becomes
                                        // Item.Name and column 2 the display text; BLKTYPE forms
                                        // the key. Example: BLKTYPE "SW1" with code "801010" gives
                                        // key "SW1_801010".
                                        string dicKey = row["BLKTYPE"].ToString();
                                        string blkCode = row[0].ToString();
                                        string key = dicKey + "_" + blkCode;

                                        string name = row[2].ToString();
                                        string idName = row[1].ToString();
                                        // Appends a bracketed level label chosen by BLKTYPE. A
                                        // type not listed here keeps its bare name but is still
                                        // added.
                                        switch (dicKey)
                                        {
                                            case "EM1":
                                                name += "(东财一级)";
                                                break;
                                            case "EM2":
                                                name += "(东财二级)";
                                                break;
                                            case "EM3":
                                                name += "(东财三级)";
                                                break;
                                            case "SW1":
                                                name += "(申万一级)";
                                                break;
                                            case "SW2":
                                                name += "(申万二级)";
                                                break;
                                            case "SW3":
                                                name += "(申万三级)";
                                                break;
                                            case "GICS1":
                                                name += "(GICS一级)";
                                                break;
                                            case "GICS2":
                                                name += "(GICS二级)";
                                                break;
                                            case "GICS3":
                                                name += "(GICS三级)";
                                                break;
                                            case "GICS4":
                                                name += "(GICS四级)";
                                                break;
                                            case "CSRC1":
                                                name += "(证监会门类)";
                                                break;
                                            case "CSRC2":
                                                name += "(证监会大类)";
                                                break;
                                            case "REGION1":
                                                name += "(地区)";
                                                break;
                                            case "REGION2":
                                                name += "(省份)";
                                                break;
                                            case "REGION3":
                                                name += "(城市)";
                                                break;
                                            case "CONCEPT":
                                                name += "(概念板块)";
                                                break;
                                        }
                                        // Rows that share a key go into one list; a new key starts
                                        // a one-item list. Tag stores the key, so each Item
                                        // carries its type and code.
                                        if (itemDict.ContainsKey(key))
                                            itemDict[key].Add(new CalveTor.UI.Controls.BC.Item()
                                            {
                                                ItemText = name,
                                                Name = idName,
                                                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                                                Tag = key
                                            });
                                        else
                                            itemDict[key] = new List<CalveTor.UI.Controls.BC.Item>() { new CalveTor.UI.Controls.BC.Item() { ItemText =name, Name = idName, Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,Tag=key } };
                                    }
                                }
                                // Rebuilding also empties the right list, so choices made before
                                // this reply are lost.
                                this.FillItemList();
                            }
                        }
                        break;
                    #endregion
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                
                // Failures are only logged, so the dialog stays open with its previous lists.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 自定义按钮的处理

        /// <summary>
        /// Handles all five ButtonControl clicks by ID, after first closing the search input. If
        /// the sender is not a ButtonExChart, but is null, and the resulting exception is logged
        /// and swallowed like any other failure here.
        /// </summary>
        private void Button_ButtonClick(object sender, MouseEventArgs e)
        {
            try
            {
                BlockCompare_MouseDown(null, null);
                ButtonExChart but = sender as ButtonExChart;
                switch (but.ID)
                {
                    #region 点击"确定"按钮
                    case "add":
                        {
                            // Without a stock there is nothing to query, so the user is prompted
                            // and no request is sent.
                            if (searchCode.Stock == null)
                            {
                                CalveTor.UI.Base.MessageHelper.MessageShow("提示", "请选择个股！");
                                return;
                            }
                            else
                            {
                                Dictionary<string, string> dict = treeCheckedBox.TreeCheckedBox.TableComCheck.NameIdDict;

                                // If no block type is checked, the click does nothing and shows no
                                // message.
                                if (dict != null && dict.Count > 0 && searchCode.Stock != null)
                                {
                                    List<string> keyList = new List<string>();
                                    List<string> idList = new List<string>();
                                    foreach (string key in dict.Keys)
                                    {
                                        #region
                                        // The five bare keys EM, SW, GICS, CSRC and REGION are
                                        // skipped; only the other keys are requested. Example:
                                        // checked keys {"SW","SW1","SW2"} with stock code "600000"
                                        // give keyList ["SW1","SW2"] and idList
                                        // ["600000SW1","600000SW2"].
                                        if (key == "EM")
                                            continue;
                                        if (key == "SW")
                                            continue;
                                        if (key == "GICS")
                                            continue;
                                        if (key == "CSRC")
                                            continue;
                                        if (key == "REGION")
                                            continue;
                                        //==股票代码+分配的二级key 然后发给数据中心进行返回
                                        string id = searchCode.Stock.StockCode + key;
                                        idList.Add(id);
                                        keyList.Add(key);
                                        #endregion
                                    }
                                    // When only bare keys were checked, no request is sent.
                                    // FillItemList rebuilds the left list from whatever the last
                                    // reply left in itemDict and empties the right list.
                                    if (keyList.Count == 0)
                                    {
                                        FillItemList();
                                        return;
                                    }
                                    blockDataPacket = new BlockDataPacket(keyList);
                                    blockDataPacket.Code = searchCode.Stock.StockCode;
                                    // The MsgId is registered before Request is called, so a reply
                                    // that arrives during or right after the call is not dropped
                                    // by the MsgId filter.
                                    blockDataMsgIdList.Add(blockDataPacket.MsgId);
                                    idDict[blockDataPacket.MsgId] = idList;
                                    LogUtility.LogTableMessage("数据中心：请求板块-" + blockDataPacket.MsgId);
                                    ConnectManager.CreateInstance().Request(blockDataPacket);
                                }
                            }
                        }
                        break;
                    #endregion

                    #region 点击"->"按钮
                    case ">":
                        {
                            // Moves the left selection to the end of filterList. An Item already
                            // in filterList is refused, and both lists stay as they were.
                            if (listControlEx.ListControl.SelectedItem == null)
                                return;
                            if (filterList.Contains(listControlEx.ListControl.SelectedItem))
                                return;
                            filterList.Add(listControlEx.ListControl.SelectedItem);
                            // The moved item becomes the right selection; on the left, the first
                            // remaining item is selected, or null when none remain.
                            listBox.ListControl.ItemList = filterList;
                            listBox.ListControl.SelectedItem = listControlEx.ListControl.SelectedItem;
                            itemList.Remove(listControlEx.ListControl.SelectedItem);
                            listControlEx.ListControl.ItemList = itemList;
                            listControlEx.ListControl.SelectedItem = itemList.Count > 0 ? itemList[0] : null;
                        }
                        break;
                    #endregion

                    #region 点击"<"按钮
                    case "<":
                        {
                            // Moves the right selection back to the left list. The scan finds its
                            // position so that the item sliding into that slot becomes the new
                            // right selection.
                            if (listBox.ListControl.SelectedItem == null)
                                return;
                            var index = -1;
                            for (int i = 0; i < listBox.ListControl.ItemList.Count; i++)
                            {
                                if (listBox.ListControl.SelectedItem == listBox.ListControl.ItemList[i])
                                {
                                    index = i;
                                    break;
                                }
                            }
                            var item = listBox.ListControl.SelectedItem;
                            filterList.Remove(item);
                            // The item returns to the end of the left list, not to its old place,
                            // and is selected there.
                            itemList.Add(item);
                            listBox.ListControl.ItemList = filterList;
                            // Clamping covers removal of the last entry. Example: with three items
                            // and index 2 removed, the count becomes 2 and index becomes 1;
                            // removing the only item gives -1 and the selection becomes null.
                            if (index > listBox.ListControl.ItemList.Count - 1)
                                index = listBox.ListControl.ItemList.Count - 1;
                            listBox.ListControl.SelectedItem = index > -1 ? filterList[index] : null;
                            listControlEx.ListControl.ItemList = itemList;
                            listControlEx.ListControl.SelectedItem = item;
                        }
                        break;
                    #endregion

                    #region 点击"清空"按钮
                    case "clear":
                        {
                            // Appends every chosen item back to the left list in right-list order,
                            // then clears the right list and its selection.
                            filterList.ForEach(t => itemList.Add(t));
                            filterList.Clear();
                            listBox.ListControl.ItemList = filterList;
                            listBox.ListControl.SelectedItem = null;
                            listControlEx.ListControl.ItemList = itemList;
                            listControlEx.ListControl.SelectedItem = itemList.Count > 0 ? itemList[0] : null;
                        }
                        break;
                    #endregion

                    #region 点击"全部"按钮
                    case "all":
                        {
                            // Appends every left item to filterList without the duplicate check
                            // that ">" makes. An existing right selection is kept; the first item
                            // is selected only when nothing was selected.
                            itemList.ForEach(t => filterList.Add(t));
                            itemList.Clear();
                            listBox.ListControl.ItemList = filterList;
                            if (listBox.ListControl.SelectedItem == null && filterList.Count > 0)
                                listBox.ListControl.SelectedItem = filterList[0];
                            listControlEx.ListControl.ItemList = itemList;
                            listControlEx.ListControl.SelectedItem = null;
                        }
                        break;
                        #endregion
                }
            }
            catch (Exception ex)
            {
                
                LogUtility.LogTableMessage("财务纵比：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 按钮组件事件处理

        /// <summary>
        /// "ok" requires at least one of the four statistics. If none is ticked, a message is shown
        /// and DialogResult is left unchanged. DialogResult is set before AddBlock is raised.
        /// </summary>
        private void ButtonControlEx_ButtonClick(string id)
        {
            BlockCompare_MouseDown(null, null);
            switch (id)
            {
                case "ok":
                    {

                        bool isSelect = IsHasSum || IsHasAvg || IsHasRanking || IsHasRate;
                        if (!isSelect)
                        {
                            CalveTor.UI.Base.MessageHelper.MessageShow("提示", "请勾选统计指标！");
                            return;
                        }
                        this.DialogResult = DialogResult.OK;
                        // AddBlock receives null sender and args, so subscribers cannot learn the
                        // source from the arguments.
                        if (AddBlock != null)
                            AddBlock(null, null);
                    }
                    break;
                default:
                    // Any id other than "ok" is treated as cancel.
                    this.DialogResult = DialogResult.Cancel;
                    break;
            }
        }
        #endregion

        #region 公开的事件
        /// <summary>
        /// Raised only after "ok" passes the statistic check. Subscribers read the selection
        /// through FilterItemList, Stock, IdNameDict and the IsHas properties.
        /// </summary>
        public event EventHandler AddBlock;
        #endregion

        /// <summary>
        /// Tears down state: it unsubscribes from ConnectManager, drops all AddBlock subscribers,
        /// disposes the child controls and clears the collections. Several fields become null here,
        /// so the IsHas properties and button handlers throw if used afterwards. Exceptions are
        /// swallowed.
        /// </summary>
        public void Dispose1()
        {
            try
            {
                // A new delegate for the same method and instance removes the earlier
                // subscription, because delegate equality compares target and method.
                ConnectManager.CreateInstance().DataPacketReceived -= new EventHandler<DataPacketEventArgs>(BlockCompare_DataPacketReceived);
                AddBlock = null;
                if (listControlEx != null)
                {
                    listControlEx.Dispose();
                    listControlEx = null;
                }
                if (listBox != null)
                {
                    listBox.Dispose();
                    listBox = null;
                }
                if (lblBlock != null)
                {
                    lblBlock.Dispose();
                    lblBlock = null;
                }
                if (sumCheckBox != null)
                {
                    sumCheckBox.Dispose();
                    sumCheckBox = null;
                }
                if (avgCheckBox != null)
                {
                    avgCheckBox.Dispose();
                    avgCheckBox = null;
                }
                if (rateCheckBox != null)
                {
                    rateCheckBox.Dispose();
                    rateCheckBox = null;
                }
                if (rankCheckBox != null)
                {
                    rankCheckBox.Dispose();
                    rankCheckBox = null;
                }
                // The lists are cleared, not nulled; any caller still holding ItemList or
                // FilterItemList sees them become empty.
                itemList.Clear();
                filterList.Clear();
                blockDataMsgIdList.Clear();
                blockDataPacket = null;
                itemDict.Clear();
                idDict.Clear();
                if (searchCode != null)
                    searchCode.Dispose();
                if (treeCheckedBox != null)
                    treeCheckedBox.Dispose();
                if (blockDataPacket != null)
                    blockDataPacket = null;
            }
            catch { }
        }

        /// <summary>
        /// Calls the base disposal, then unsubscribes from ConnectManager and disposes the search
        /// box and block-type picker, which Dispose1 may already have disposed. Exceptions are
        /// swallowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
                // Removing the handler again after Dispose1 is harmless, since removing a delegate
                // that is not subscribed has no effect.
                ConnectManager.CreateInstance().DataPacketReceived -= new EventHandler<DataPacketEventArgs>(BlockCompare_DataPacketReceived);
                if (searchCode != null)
                    searchCode.Dispose();
                if (treeCheckedBox != null)
                    treeCheckedBox.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Sets a DPI-scaled client area of 514 by 414 and hides the maximize and minimize boxes.
        /// The constructor calls this first because later layout reads this.Width.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(514), CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(414));
            this.Name = "BlockCompare";
            this.Text = "板块对比";
            this.ResumeLayout(false);
        }
    }
}
