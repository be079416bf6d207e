/*
 * Builds the toolbar strip of a block browser: a label and date picker, a search box for
 * indicators, and a row of buttons, all laid out in one row. It turns user actions into four
 * events (ButtonClick, AddIndiator, ExportExcel, SaveBlockEvent) for the owner to handle. Picking
 * an indicator in the search box either raises AddIndiator at once from the DataCore cache, or
 * sends an IndicatorEntityDataPacket and raises it when the matching reply arrives through
 * ConnectManager. OnSizeChanged computes every child rectangle and the two drop-arrow hit areas
 * that Btn_ButtonClick reads. The constructor subscribes to two outside events, and Dispose must
 * run to detach them.
 */
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.SearchControl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.BlockBrowser
{
    /// <summary>
    /// A composite chart: each child chart is added to Charts, while the searchable text box is a
    /// real WinForms control placed on ParentControl above the drawn search chart.
    /// </summary>
    public class BlockHistoryTool : ChartBase
    {
        private ButtonExChart btnExtra;
        private ButtonExChart buttonOk;
        private LableChart lblLableChart;
        private DateTimeChart dateTimeChart;
        private ButtonExChart btnAddIndicator;
        private ButtonExChart btnDelIndicator;
        private ButtonExChart btnSaveBlock;
        private ButtonExChart btnExportExcel;
        private ButtonExChart buttonClose;
        /// <summary>
        /// Drawn placeholder for the search area; its ClientRectangle decides whether a click shows
        /// or hides searchIndicatorTextBox.
        /// </summary>
        private SearchTextBoxChart search_box_chart = null;
        /// <summary>
        /// Real input control, hidden until a click lands inside search_box_chart, and positioned
        /// over it in OnSizeChanged.
        /// </summary>
        private SearchTextBox searchIndicatorTextBox = null;
        /// <summary>
        /// Holds only the latest indicator request; a reply is used only when its MsgId equals this
        /// packet's MsgId, so replies to older requests are dropped.
        /// </summary>
        private IndicatorEntityDataPacket _indicatorEntityDataPacket;
        /// <summary>
        /// Drop-arrow hit area of btnSaveBlock; it stays empty until OnSizeChanged runs, so earlier
        /// clicks always take the default save action.
        /// </summary>
        private Rectangle save_block_rect = new Rectangle();
        /// <summary>
        /// Drop-arrow hit area of btnExportExcel, sized the same as save_block_rect; until layout
        /// it is empty and clicks export everything.
        /// </summary>
        private Rectangle export_expand_rect = new Rectangle();
        private DropContextMenu export_expand_menu;
        private DropContextMenu save_block_menu;

        /// <summary>
        /// Reads straight from the date chart; after Dispose that field is null, so this must not
        /// be read then.
        /// </summary>
        public DateTime CurrentDateTime
        {
            get
            {
                return this.dateTimeChart.Value;
            }
        }

        /// <summary>
        /// Compared with StockBrowserContainer.curSheetId so that only the tool on the current
        /// sheet reacts to outer mouse downs.
        /// </summary>
        public string PsheetId { get; set; }

        /// <summary>
        /// ParentControl must be set first, because every child chart and IniSearchBox use it. The
        /// subscriptions at the end keep this tool reachable from those event sources until Dispose
        /// removes them.
        /// </summary>
        public BlockHistoryTool(System.Windows.Forms.Control pControl)
        {
            this.ParentControl = pControl;
            this.lblLableChart = new LableChart(pControl);
            this.lblLableChart.Text = "板块成分日期";
            this.lblLableChart.Background = BrushManager.Brush_235_235_235;
            this.Charts.Add(lblLableChart);
            this.dateTimeChart = new DateTimeChart(this.ParentControl);
            this.Charts.Add(this.dateTimeChart);
            this.search_box_chart = new SearchTextBoxChart(this.ParentControl);
            this.search_box_chart.IsDrawUpLine = true;
            this.search_box_chart.Context = "输入拼音查找指标：";
            this.search_box_chart.MouseDownClick += new SearchTextBoxChart.MouseDownClickHandler(this.Search_box_chart_MouseDownClick);
            this.Charts.Add(this.search_box_chart);
            this.IniSearchBox();
            this.IniButton();
            this.ExcelMenu();
            this.SaveBlockMenu();
            ConnectManager.CreateInstance().DataPacketReceived += new EventHandler<DataPacketEventArgs>(this.BrowserBlockContainerDataPacketReceived);
            CtrlCommon.OuterMouseDown += new CtrlCommon.OuterMouseDownHandler(this.CtrlCommon_OuterMouseDown);
        }

        /// <summary>
        /// Clicks on the search chart go through the same show/hide logic as any other mouse down.
        /// </summary>
        private void Search_box_chart_MouseDownClick(Point location)
        {
            this.SetControlVisible(location);
        }
        /// <summary>
        /// Handles mouse downs from outside this chart; if this tool belongs to another sheet it
        /// returns early, otherwise a click away from the search chart closes the text box. Errors
        /// are logged and not thrown.
        /// </summary>
        private void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {
            try
            {
                if (this.PsheetId != StockBrowserContainer.curSheetId) return;
                this.SetControlVisible(e.Location);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Export menu. Its height is item count times item height plus 3; with an ItemHeight of 24
        /// that gives 2 * 24 + 3 = 51. The height is read from the last item, so every item is
        /// assumed to share it.
        /// </summary>
        private void ExcelMenu()
        {
            this.export_expand_menu = new DropContextMenu();
            this.export_expand_menu.Id = "export";
            this.export_expand_menu.IconBackground = BrushManager.Brush_222_222_222;
            this.export_expand_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            this.export_expand_menu.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(this.export_expand_menu_SelectedItemChanged);
            List<CalveTor.UI.Controls.BC.Item> menuItems = new List<CalveTor.UI.Controls.BC.Item>();
            CalveTor.UI.Controls.BC.Item menuItem = new CalveTor.UI.Controls.BC.Item() { Name = "current", ItemText = "导出当前页", Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text };
            menuItems.Add(menuItem);
            menuItem = new CalveTor.UI.Controls.BC.Item() { Name = "all", ItemText = "导出全部", Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text };
            menuItems.Add(menuItem);
            int menuHeight = menuItems.Count * menuItem.ItemHeight + 3;
            int menuWidth = DPIHelper.Instance.GetDPIValue(90);
            this.export_expand_menu.Size = new Size(menuWidth, menuHeight);
            this.export_expand_menu.ItemList = menuItems;
        }

        /// <summary>
        /// Uses the same selection handler as the export menu, so item names must stay distinct
        /// across both menus for the switch there to route correctly.
        /// </summary>
        private void SaveBlockMenu()
        {
            this.save_block_menu = new DropContextMenu();
            this.save_block_menu.Id = "saveblock";
            this.save_block_menu.IconBackground = BrushManager.Brush_222_222_222;
            this.save_block_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            this.save_block_menu.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(this.export_expand_menu_SelectedItemChanged);
            List<CalveTor.UI.Controls.BC.Item> menuItems = new List<CalveTor.UI.Controls.BC.Item>();
            CalveTor.UI.Controls.BC.Item menuItem = new CalveTor.UI.Controls.BC.Item() { Name = "selectedblock", ItemText = "保存选中股票", Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text };
            menuItems.Add(menuItem);
            menuItem = new CalveTor.UI.Controls.BC.Item() { Name = "allblock", ItemText = "保存全部", Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text };
            menuItems.Add(menuItem);
            int menuHeight = menuItems.Count * menuItem.ItemHeight + 3;
            int menuWidth = DPIHelper.Instance.GetDPIValue(100);
            this.save_block_menu.Size = new Size(menuWidth, menuHeight);
            this.save_block_menu.ItemList = menuItems;
        }


        /// <summary>
        /// Every button is wired to Btn_ButtonClick, which switches on ID. "excel" and "saveblock"
        /// act as split buttons (DropIconWidth 15). The other IDs ("data", "ok", "add", "del",
        /// "close") are passed to the owner as strings, so changing an ID changes what owners
        /// receive.
        /// </summary>
        private void IniButton()
        {
            this.btnExtra = new ButtonExChart(this.ParentControl)
            {
                ID = "data",
                Caption = "提取数据"
            };
            this.btnExtra.Icon = ImageIconManager.ButtonRun_icon_Image;
            this.btnExtra.BackImage = ImageIconManager.Statcal_Btn_Image;
            this.btnExtra.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            this.btnExtra.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            this.btnExtra.ButtonClick += new ButtonExChart.ButtonClickHandler(this.Btn_ButtonClick);
            this.Charts.Add(this.btnExtra);
            this.buttonOk = new ButtonExChart(this.ParentControl)
            {
                ID = "ok",
                Caption = "确定"
            };
            this.buttonOk.BackImage = ImageIconManager.Statcal_Btn_Image;
            this.buttonOk.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            this.buttonOk.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            this.buttonOk.ButtonClick += new ButtonExChart.ButtonClickHandler(this.Btn_ButtonClick);
            this.Charts.Add(this.buttonOk);

            this.btnAddIndicator = new ButtonExChart(this.ParentControl)
            {
                ID = "add",
                Caption = "添加指标"
            };
            this.btnAddIndicator.BackImage = ImageIconManager.Statcal_Btn_Image;
            this.btnAddIndicator.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            this.btnAddIndicator.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            this.btnAddIndicator.ButtonClick += new ButtonExChart.ButtonClickHandler(this.Btn_ButtonClick);
            this.Charts.Add(this.btnAddIndicator);

            this.btnDelIndicator = new ButtonExChart(this.ParentControl)
            {
                ID = "del",
                Caption = "删除指标"
            };
            this.btnDelIndicator.BackImage = ImageIconManager.Statcal_Btn_Image;
            this.btnDelIndicator.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            this.btnDelIndicator.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            this.btnDelIndicator.ButtonClick += new ButtonExChart.ButtonClickHandler(this.Btn_ButtonClick);
            this.Charts.Add(this.btnDelIndicator);

            this.btnSaveBlock = new ButtonExChart(this.ParentControl)
            {
                ID = "saveblock",
                Caption = "存为板块",
                DropIconWidth = 15
            };
            this.btnSaveBlock.BackImage = ImageIconManager.Drop_Button_Image;
            this.btnSaveBlock.MouseClickImage = ImageIconManager.Drop_Button_Click_Image;
            this.btnSaveBlock.MouseHoverImage = ImageIconManager.Drop_Button_Moving_Image;
            this.btnSaveBlock.ButtonClick += new ButtonExChart.ButtonClickHandler(this.Btn_ButtonClick);
            this.Charts.Add(this.btnSaveBlock);

            this.btnExportExcel = new ButtonExChart(this.ParentControl)
            {
                ID = "excel",
                Caption = "导出Excel",
                DropIconWidth = 15
            };
            this.btnExportExcel.BackImage = ImageIconManager.Drop_Button_Image;
            this.btnExportExcel.MouseClickImage = ImageIconManager.Drop_Button_Click_Image;
            this.btnExportExcel.MouseHoverImage = ImageIconManager.Drop_Button_Moving_Image;
            this.btnExportExcel.ButtonClick += new ButtonExChart.ButtonClickHandler(this.Btn_ButtonClick);
            this.Charts.Add(this.btnExportExcel);

            this.buttonClose = new ButtonExChart(this.ParentControl);
            this.buttonClose.ID = "close";
            this.buttonClose.BackImage = ImageIconManager.Close_Image;
            this.buttonClose.MouseClickImage = ImageIconManager.Close_Click_Image;
            this.buttonClose.MouseHoverImage = ImageIconManager.Close_Click_Image;
            this.buttonClose.ButtonClick += new ButtonExChart.ButtonClickHandler(this.Btn_ButtonClick);
            this.Charts.Add(this.buttonClose);
        }
        /// <summary>
        /// Shared by both drop menus. Save items map to SaveBlock(false/true), export items to
        /// ExportExcel. Any unknown name does nothing, and exceptions are logged.
        /// </summary>
        private void export_expand_menu_SelectedItemChanged(CalveTor.UI.Controls.BC.Item item)
        {
            try
            {
                switch (item.Name)
                {
                    case "selectedblock":
                        this.SaveBlock(false);
                        break;
                    case "allblock":
                        this.SaveBlock(true);
                        break;
                    case "all":
                    case "current":
                        // "all" passes true and "current" passes false.
                        if (this.ExportExcel != null)
                            this.ExportExcel(item.Name == "all");
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Split-button logic: a click inside the drop-arrow rectangle opens the menu just below
        /// the button's left edge. A click anywhere else takes the default, which is export all for
        /// Excel and save selected for blocks.
        /// </summary>
        private void Btn_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart btn = sender as ButtonExChart;
            if (btn.ID == "excel")
            {
                if (this.export_expand_rect.Contains(e.Location))
                    this.export_expand_menu.Show(this.ParentControl, new Point(btn.Left, btn.Bottom), "");
                else
                {
                    if (ExportExcel != null)
                        ExportExcel(true);
                }
            }
            else if (btn.ID == "saveblock")
            {
                if (this.save_block_rect.Contains(e.Location))
                {
                    this.save_block_menu.Show(this.ParentControl, new Point(btn.Left, btn.Bottom), "");
                }
                else
                {
                    this.SaveBlock(false);
                }
            }
            else
            {
                if (this.ButtonClick != null)
                    this.ButtonClick(btn.ID);
            }
        }
        /// <summary>
        /// Raises SaveBlockEvent only when someone is subscribed; all is true for the whole list
        /// and false for the selected stocks only.
        /// </summary>
        private void SaveBlock(bool all)
        {
            if (this.SaveBlockEvent != null)
                this.SaveBlockEvent(all);
        }
        #region 键盘精灵
        /// <summary>
        /// Creates the hidden search text box and adds it to the parent's controls once; the
        /// Contains check avoids adding it twice.
        /// </summary>
        private void IniSearchBox()
        {
            this.searchIndicatorTextBox = new SearchTextBox(this.ParentControl);
            this.searchIndicatorTextBox.Visible = false;
            this.searchIndicatorTextBox.BrowserType = BrowserType.Special;
            this.searchIndicatorTextBox.TreeNodeFocusEvent += new SearchTextBox.TreeNodeFocusHandler(searchIndicatorManager_TreeNodeFocusEvent);
            if (!this.ParentControl.Contains(searchIndicatorTextBox))
                this.ParentControl.Controls.Add(searchIndicatorTextBox);
        }
        /// <summary>
        /// Fired when a tree node in the search box is focused. A cached entity is handed over at
        /// once. If it is not cached, a request goes out and the reply is handled in
        /// BrowserBlockContainerDataPacketReceived.
        /// </summary>
        private void searchIndicatorManager_TreeNodeFocusEvent(List<CalveTor.UI.Module.Analysis.Tree.NodeData> nodeSource, string nodeId)
        {
            try
            {
                IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(nodeId, false);
                if (indicator == null)
                {
                    // Overwriting the field means the reply to any earlier pending request no
                    // longer matches and is ignored.
                    _indicatorEntityDataPacket = new IndicatorEntityDataPacket(nodeId, CalveTor.Data.Define.CommonEnumerators.MouseClickType.DoubleClick, "");
                    ConnectManager.CreateInstance().Request(_indicatorEntityDataPacket);
                }
                else
                {
                    if (this.AddIndiator != null)
                        this.AddIndiator(indicator);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("获取指标实体：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region 连接事件
        /// <summary>
        /// 接收到的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowserBlockContainerDataPacketReceived(object sender, DataPacketEventArgs e)
        {
            try
            {
                // Only IndicatorEntity replies are handled here; every other request type falls
                // through to the default case.
                switch (e.DataPacket.RequestId)
                {
                    case RequestType.IndicatorEntity:
                        if (e.DataPacket == null)
                            return;
                        if (_indicatorEntityDataPacket != null)
                        {
                            // After a matching reply, the entity is looked up again in DataCore by
                            // the stored category code. If it is still missing, no event fires.
                            // The field is not cleared, so a second reply with the same MsgId
                            // would raise AddIndiator again.
                            if (e.DataPacket.MsgId != this._indicatorEntityDataPacket.MsgId)
                                return;
                            IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(this._indicatorEntityDataPacket.CategoryCode, false);
                            if (this.AddIndiator != null && indicator != null)
                                this.AddIndiator(indicator);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Draws a one-pixel white line along the top edge, then fills the rest of the area below
        /// it with the light gray background.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.DrawLine(PenManager.Pen_255_255_255, this.Left, this.Top, this.Right, this.Top);
            Rectangle rect = new Rectangle(this.Left, this.Top + 1, this.Width, this.Height - 1);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);
        }

        /// <summary>
        /// Shows the text box when the point is inside the search chart. Otherwise it hides the box
        /// and gives focus back to the parent, but only if the box was visible, so other clicks do
        /// not move focus.
        /// </summary>
        public void SetControlVisible(Point location)
        {
            if (this.search_box_chart != null && this.searchIndicatorTextBox != null && this.ParentControl != null)
            {
                if (this.search_box_chart.ClientRectangle.Contains(location))
                {
                    this.searchIndicatorTextBox.Visible = true;
                }
                else
                {
                    if (this.searchIndicatorTextBox.Visible)
                    {
                        this.searchIndicatorTextBox.Visible = false;
                        this.ParentControl.Focus();
                    }
                }
            }
        }
        /// <summary>
        /// Runs the base handling first, then the search-box show/hide check on the same point.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            this.SetControlVisible(e.Location);
        }
        /// <summary>
        /// Lays the children out left to right, each separated by offset: extract button, label,
        /// date, OK, search, add, delete, save, export. The close button is pinned to the right
        /// edge. Vertical centering uses Top + (Height - h) / 2; for example, Height 30 and h 24
        /// give a top of Top + 3 when GetDPIValue returns its input unchanged. A zero Height gives
        /// zero-height buttons.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            int offset = DPIHelper.Instance.GetDPIValue(6);
            // btnExtra sets the button height; buttonOk, and then every later button, copies it.
            this.btnExtra.ClientRectangle = new Rectangle(Left + offset, Top + (Height - DPIHelper.Instance.GetDPIValue(24)) / 2, DPIHelper.Instance.GetDPIValue(100), Height > 0 ? DPIHelper.Instance.GetDPIValue(24) : 0);
            lblLableChart.ClientRectangle = new Rectangle(this.btnExtra.Right + offset, Top, DPIHelper.Instance.GetDPIValue(90), Height > 0 ? DPIHelper.Instance.GetDPIValue(22) : 0);
            this.dateTimeChart.ClientRectangle = new Rectangle(lblLableChart.Right, Top + (Height - lblLableChart.Height) / 2, DPIHelper.Instance.GetDPIValue(116), lblLableChart.Height);
            this.buttonOk.ClientRectangle = new Rectangle(dateTimeChart.Right + offset, Top + (Height - btnExtra.Height) / 2, DPIHelper.Instance.GetDPIValue(80), this.btnExtra.Height);
            this.search_box_chart.ClientRectangle = new Rectangle(this.buttonOk.Right + offset, this.dateTimeChart.Top, DPIHelper.Instance.GetDPIValue(200), this.dateTimeChart.Height);
            // The text box is inset 2 and 3 DPI units and made 21 units narrower than the search
            // chart, so it sits inside the drawn box.
            this.searchIndicatorTextBox.Location = new System.Drawing.Point(this.search_box_chart.Left + DPIHelper.Instance.GetDPIValue(2), this.search_box_chart.Top + DPIHelper.Instance.GetDPIValue(3));
            this.searchIndicatorTextBox.Width = this.search_box_chart.Width - DPIHelper.Instance.GetDPIValue(21);

            this.btnAddIndicator.ClientRectangle = new Rectangle(search_box_chart.Right + offset, this.buttonOk.Top, this.buttonOk.Width, this.buttonOk.Height);
            this.btnDelIndicator.ClientRectangle = new Rectangle(this.btnAddIndicator.Right + offset, this.buttonOk.Top, this.buttonOk.Width, this.buttonOk.Height);
            this.btnSaveBlock.ClientRectangle = new Rectangle(this.btnDelIndicator.Right + offset, this.buttonOk.Top, DPIHelper.Instance.GetDPIValue(90), this.buttonOk.Height);
            // The drop area is the rightmost 20 DPI units of the save button, spanning the full
            // button height.
            this.save_block_rect = new Rectangle(this.btnSaveBlock.Right - DPIHelper.Instance.GetDPIValue(20), this.buttonOk.Top, DPIHelper.Instance.GetDPIValue(20), this.buttonOk.Height);
            this.btnExportExcel.ClientRectangle = new Rectangle(this.btnSaveBlock.Right + offset, this.buttonOk.Top, this.btnSaveBlock.Width, this.buttonOk.Height);
            // Reuses the save drop area's width so both split buttons have the same arrow zone at
            // their right end.
            this.export_expand_rect = new Rectangle(this.btnExportExcel.Right - this.save_block_rect.Width, this.buttonOk.Top, this.save_block_rect.Width, this.buttonOk.Height);
            int closeW = DPIHelper.Instance.GetDPIValue(15);

            // When the export drop area reaches within 25 pixels of the right edge, the close
            // button gets zero width, so it takes up no space and cannot cover that area.
            if (this.Right - 25 <= this.export_expand_rect.Right)
                closeW = 0;
            // Placed 25 DPI units in from the right and 6 down from the top; its height matches
            // closeW unless Height is zero.
            this.buttonClose.ClientRectangle = new Rectangle(Right - DPIHelper.Instance.GetDPIValue(25), Top + DPIHelper.Instance.GetDPIValue(6), closeW, Height > 0 ? closeW : 0);
        }
        /// <summary>
        /// Detaches the outside event handlers before anything else, so no later packet or mouse
        /// event reaches a half-torn-down tool. Clearing the public events drops every owner
        /// subscription. Both menus unhook their shared handler before being disposed. Any
        /// exception is logged and not rethrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                CtrlCommon.OuterMouseDown -= CtrlCommon_OuterMouseDown;
                ConnectManager.CreateInstance().DataPacketReceived -= BrowserBlockContainerDataPacketReceived;
                base.Dispose();
                this.search_box_chart = null;
                this.ButtonClick = null;
                this.AddIndiator = null;
                this.ExportExcel = null;
                this.SaveBlockEvent = null;
                this.btnExtra = null;
                this.buttonOk = null;
                this.lblLableChart = null;
                this.dateTimeChart = null;
                this.btnAddIndicator = null;
                this.btnDelIndicator = null;
                this.btnSaveBlock = null;
                this.btnExportExcel = null;
                this.buttonClose = null;
                if (this.export_expand_menu != null)
                {
                    this.export_expand_menu.SelectedItemChanged -= new DropContextMenu.SelectedItemChangedHandler(export_expand_menu_SelectedItemChanged);
                    this.export_expand_menu.Dispose();
                    this.export_expand_menu = null;
                }
                if (this.save_block_menu != null)
                {
                    this.save_block_menu.SelectedItemChanged -= new DropContextMenu.SelectedItemChangedHandler(export_expand_menu_SelectedItemChanged);
                    this.save_block_menu.Dispose();
                    this.save_block_menu = null;
                }
                if (this.searchIndicatorTextBox != null)
                {
                    this.searchIndicatorTextBox.Dispose();
                    this.searchIndicatorTextBox = null;
                }
                this._indicatorEntityDataPacket = null;
                this.ParentControl = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Raised with the button ID for every button that is not a split button.
        /// </summary>
        public event ButtonClickHandler ButtonClick;
        /// <summary>
        /// Raised with an indicator entity, either from the cache or after the matching reply
        /// arrives.
        /// </summary>
        public event AddIndicatorHander AddIndiator;
        /// <summary>
        /// Raised with true to export everything or false to export the current page.
        /// </summary>
        public event ExcelHandler ExportExcel;
        /// <summary>
        /// Raised with true to save every stock or false to save only the selected ones.
        /// </summary>
        public event SaveBlockHandler SaveBlockEvent;

        public delegate void ButtonClickHandler(string id);
        public delegate void AddIndicatorHander(IndicatorEntity indicator);
        public delegate void ExcelHandler(bool isAll);
        public delegate void SaveBlockHandler(bool isAll);
    }
}
