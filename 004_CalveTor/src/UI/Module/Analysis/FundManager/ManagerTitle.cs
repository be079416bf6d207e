/*
 * Draws a title bar as one chart element and hosts its child controls: start and end date pickers,
 * confirm, indicator dropdown, export dropdown, a browser jump button and three small
 * layout/maximize/close icons. Layout positions them left to right whenever the size changes; when
 * the bar is too narrow, buttons past a right-hand threshold get empty rectangles and their
 * actions are moved into an overflow menu opened from an arrow. Every button click goes through
 * buttonOk_ButtonClick, which switches on the button ID. Every menu selection goes through
 * Hide_menu_SelectedItemChanged, which switches on the item name. Both handlers report outward
 * through ButtonClick, ExportExcelClick or IndicatorSelectedChanged. The handlers share
 * selectedInd, isUpdown and isMax.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.Analysis.FundManager
{
    /// <summary>
    /// Title bar element; the constructor builds all children, and positions stay empty until the
    /// first size change runs Layout.
    /// </summary>
    public class ManagerTitle : ChartBase
    {
        /// <summary>
        /// Layout computes the title and label rectangles; DrawBackground paints into them and
        /// OnMouseMove hit-tests them.
        /// </summary>
        Rectangle titleRect = new Rectangle();
        Rectangle txtStrDateTimeRect = new Rectangle();
        Rectangle txtStrEndTimeRect = new Rectangle();

        /// <summary>
        /// 开始日期 截止日期
        /// </summary>
        DateTimeChart startDateTimeChart = null;
        DateTimeChart endDateTimeChart = null;

        ButtonExChart buttonOk = null;
        ButtonExChart buttonIndicator = null;
        ButtonExChart buttonExcel = null;
        ButtonExChart buttonBrowser = null;

        ButtonExChart btnUpDownDraw = null;
        ButtonExChart btnRestore = null;
        ButtonExChart buttonClose = null;

        /// <summary>
        /// Drop menu for the export button, offering data, image, or data plus image.
        /// </summary>
        DropContextMenu export_expand_menu = null;
        /// <summary>
        /// Right-hand 20-DPI strip of the export button; a click inside it opens export_expand_menu
        /// instead of exporting directly.
        /// </summary>
        Rectangle export_expand_rect = new Rectangle();

        /// <summary>
        /// Drop menu offering the three indicator choices.
        /// </summary>
        DropContextMenu ind_menu = null;

        ToolTip toolTip;

        /// <summary>
        /// Drives the layout icon's image and tooltip; restore and close also overwrite it.
        /// </summary>
        bool isUpdown = false;
        /// <summary>
        /// Drives the restore icon's images and tooltip.
        /// </summary>
        bool isMax = false;

        // 当前基金数据浏览器类型
        BrowserType browserType = BrowserType.STOCK;

        /// <summary>
        /// Set by OnMouseMove so DrawBackground paints the hover image of the overflow arrow.
        /// </summary>
        bool isExpandMouseHover = false;
        /// <summary>
        /// Overflow arrow area; Layout gives it zero size when nothing overflows, so it can't be
        /// hit or seen.
        /// </summary>
        Rectangle menuRect = new Rectangle();
        /// <summary>
        /// Overflow menu shown from menuRect; its items are rebuilt on every Layout.
        /// </summary>
        DropContextMenu hide_menu = null;
        /// <summary>
        /// Items for hide_menu. It holds a new browser item plus items from the other menus, so
        /// Checked changes made through one menu are seen by the other.
        /// </summary>
        List<Item> hideMenuItemList = null;

        /// <summary>
        /// Holds an item Name: "performance", "size" or "asset"; IniIndMenu sets it to
        /// "performance" first.
        /// </summary>
        string selectedInd = "";

        /// <summary>
        /// Set while painting when the title text is wider than titleRect; OnMouseMove then offers
        /// the full title as a tooltip, so it only takes effect after a paint.
        /// </summary>
        bool isTitleTip = false;
        string title;

        #region 对外属性
        /// <summary>
        /// Setting the title repaints the bar so the new text and the overflow check in
        /// DrawBackground are refreshed.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                InvalidateRegion(this);
            }
        }

        public bool IsUpdown { get { return isUpdown; } }

        /// <summary>
        /// The setter swaps the restore icon's normal, hover and click images between maximize and
        /// restore artwork. It dereferences btnRestore, so it can only run after IniControl and
        /// before Dispose.
        /// </summary>
        public bool IsMax
        {
            get
            {
                return isMax;
            }
            set
            {
                isMax = value;
                btnRestore.BackImage = isMax
                    ? ImageIconManager.Restore_Image : ImageIconManager.Max_Image;
                btnRestore.MouseHoverImage = isMax
                    ? ImageIconManager.Restore_Click_Image : ImageIconManager.Max_Click_Image;
                btnRestore.MouseClickImage = isMax
                    ? ImageIconManager.Restore_Click_Image : ImageIconManager.Max_Click_Image;
            }
        }

        /// <summary>
        /// Export mode passed to ExportExcelClick; picked by the export menu item or defaulted to
        /// DataAndImage by a plain click.
        /// </summary>
        public enum ExportType
        {
            Data,
            DataAndImage,
            Image
        }

        /// <summary>
        /// 指标显示类型
        /// 业绩走势  规模份额  资产配置
        /// </summary>
        public string IndSelectedType
        {
            get
            {
                // Any value other than "performance" or "size" maps to the asset label, including
                // an empty string.
                if (selectedInd == "performance")
                    return "业绩走势";
                else if (selectedInd == "size")
                    return "规模份额";
                else
                    return "资产配置";
            }
        }

        /// <summary>
        /// 当前指标类别
        /// </summary>
        public string SelectedInd { get { return selectedInd; } set { selectedInd = value; } }


        /// <summary>
        /// 当前日期范围
        /// </summary>
        public DateTime StartDateTime { get { return startDateTimeChart.Value; } }
        /// <summary>
        /// Both date properties read the pickers directly and throw once Dispose has cleared them.
        /// </summary>
        public DateTime EndDateTime { get { return endDateTimeChart.Value; } }
        #endregion

        #region 点击事件处理函数
        /// <summary>
        /// 按钮点击代理
        /// </summary>
        /// <param name="id"></param>
        public delegate void ButtonClickHandler(string id);

        /// <summary>
        /// 导出数据处理函数
        /// </summary>
        /// <param name="exportType"></param>
        public delegate void ExportExcelHandler(ExportType exportType
            = ExportType.DataAndImage);

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        public event ButtonClickHandler ButtonClick;

        /// <summary>
        /// 导出Excel事件
        /// </summary>
        public event ExportExcelHandler ExportExcelClick;

        /// <summary>
        /// 指标选择事件
        /// </summary>
        public event ButtonClickHandler IndicatorSelectedChanged;
        #endregion

        #region 构造函数
        /// <summary>
        /// Order matters: IniControl must create the buttons before IniButtonProperty sets their
        /// images and handlers. IniIndMenu also sets the default selectedInd. The tooltip shows
        /// after 50 ms and hides after 2 s.
        /// </summary>
        public ManagerTitle(Control pControl, BrowserType _browserType)
        {
            ParentControl = pControl;

            browserType = _browserType;

            IniControl();
            IniButtonProperty();
            IniExportExpand();
            IniIndMenu();
            IniHideMenu();

            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 2000;
            toolTip.InitialDelay = 50;
            toolTip.ReshowDelay = 0;
        }

        #region 初始化界面组件
        /// <summary>
        /// Creates each child and adds it to Charts, inherited from ChartBase; sizes stay empty
        /// until Layout runs.
        /// </summary>
        private void IniControl()
        {
            startDateTimeChart = new DateTimeChart(ParentControl);
            Charts.Add(startDateTimeChart);

            endDateTimeChart = new DateTimeChart(ParentControl);
            Charts.Add(endDateTimeChart);

            buttonOk = new ButtonExChart(ParentControl) { ID = "ok", Caption = "确定" };
            Charts.Add(buttonOk);

            buttonExcel = new ButtonExChart(ParentControl)
            {
                ID = "excel",
                Caption = "导出",
                DropIconWidth = DPIHelper.Instance.GetDPIValue(15)
            };
            Charts.Add(buttonExcel);

            // Reuses the export button's drop-icon width so both dropdown buttons match.
            buttonIndicator = new ButtonExChart(ParentControl) { ID = "ind", Caption = "请选择分析指标", DropIconWidth = buttonExcel.DropIconWidth };
            Charts.Add(buttonIndicator);

            buttonBrowser = new ButtonExChart(ParentControl) { ID = "browser", Caption = "跳转到基金数据浏览器" };
            Charts.Add(buttonBrowser);

            // The three icon buttons get IDs but no captions; their images come from
            // IniButtonProperty and SetUpDownDrawState.
            btnUpDownDraw = new ButtonExChart(ParentControl);
            btnUpDownDraw.ID = "updown";
            Charts.Add(btnUpDownDraw);

            btnRestore = new ButtonExChart(ParentControl);
            btnRestore.ID = "restore";
            Charts.Add(btnRestore);

            buttonClose = new ButtonExChart(ParentControl);
            buttonClose.ID = "close";
            Charts.Add(buttonClose);
        }

        /// <summary>
        /// 初始化按钮属性
        /// </summary>
        private void IniButtonProperty()
        {
            // All seven buttons are wired to the same handler. If loading any image throws, the
            // remaining buttons keep no images and no click handler, and the error is only logged.
            try
            {
                buttonOk.BackImage = ImageIconManager.Statcal_Btn_Image;
                buttonOk.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
                buttonOk.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
                buttonOk.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonOk_ButtonClick);

                buttonExcel.BackImage = ImageIconManager.Drop_Button_Image;
                buttonExcel.MouseClickImage = ImageIconManager.Drop_Button_Click_Image;
                buttonExcel.MouseHoverImage = ImageIconManager.Drop_Button_Moving_Image;
                buttonExcel.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonOk_ButtonClick);

                // One sprite sheet is sliced three times at x offsets 0, 80 and 160, each 80×20,
                // for the normal, hover and click images.
                buttonIndicator.BackImage
                    = ImageIconManager.GetImage(PathUtility.ImagePath + "drop_button.png", DPIHelper.Instance.GetDPIValue(120), new Point(0, 0), 80, 20);
                buttonIndicator.MouseHoverImage
                    = ImageIconManager.GetImage(PathUtility.ImagePath + "drop_button.png", DPIHelper.Instance.GetDPIValue(120), new Point(80, 0), 80, 20);
                buttonIndicator.MouseClickImage
                    = ImageIconManager.GetImage(PathUtility.ImagePath + "drop_button.png", DPIHelper.Instance.GetDPIValue(120), new Point(160, 0), 80, 20);
                buttonIndicator.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonOk_ButtonClick);

                buttonBrowser.BackImage
                    = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", DPIHelper.Instance.GetDPIValue(150), new Point(0, 0), 80, 20);
                buttonBrowser.MouseHoverImage
                    = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", DPIHelper.Instance.GetDPIValue(150), new Point(80, 0), 80, 20);
                buttonBrowser.MouseClickImage
                    = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", DPIHelper.Instance.GetDPIValue(150), new Point(160, 0), 80, 20);
                buttonBrowser.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonOk_ButtonClick);

                btnUpDownDraw.BackImage = ImageIconManager.Updown_Image;
                btnUpDownDraw.MouseHoverImage = ImageIconManager.Updown_Click_Image;
                btnUpDownDraw.MouseClickImage = ImageIconManager.Updown_Click_Image;
                btnUpDownDraw.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonOk_ButtonClick);

                btnRestore.BackImage = ImageIconManager.Max_Image;
                btnRestore.MouseHoverImage = ImageIconManager.Max_Click_Image;
                btnRestore.MouseClickImage = ImageIconManager.Max_Click_Image;
                btnRestore.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonOk_ButtonClick);

                buttonClose.BackImage = ImageIconManager.Close_Image;
                buttonClose.MouseClickImage = ImageIconManager.Close_Click_Image;
                buttonClose.MouseHoverImage = ImageIconManager.Close_Click_Image;
                buttonClose.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonOk_ButtonClick);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 导出按钮
        /// </summary>
        private void IniExportExpand()
        {
            // Its selections go to the shared menu handler, which maps the item names below to
            // ExportType values.
            export_expand_menu = new DropContextMenu();
            export_expand_menu.Id = "export";
            export_expand_menu.IconBackground = BrushManager.Brush_222_222_222;
            export_expand_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            export_expand_menu.SelectedItemChanged += Hide_menu_SelectedItemChanged;

            List<Item> itemList = new List<Item>();

            Item item = new Item() { Name = "EXCELDATAIMAGE", ItemText = "导出EXCEL", Item_Type = Item.ItemType.Text };
            itemList.Add(item);
            item = new Item() { Name = "EXCELDATA", ItemText = "导出数据", Item_Type = Item.ItemType.Text };
            itemList.Add(item);
            item = new Item() { Name = "EXCELIMAGE", ItemText = "导出图像", Item_Type = Item.ItemType.Text };
            itemList.Add(item);

            // Height is item count times the last item's ItemHeight plus 3; with three items of
            // height 20 that is 63.
            int menuHeight = itemList.Count * item.ItemHeight + 3;
            int menuWidth = DPIHelper.Instance.GetDPIValue(80);
            export_expand_menu.Size = new System.Drawing.Size(menuWidth, menuHeight);
            export_expand_menu.ItemList = itemList;
        }

        private void IniIndMenu()
        {
            // Matches the item created with Checked = true below, so the menu and the state agree
            // before any click.
            selectedInd = "performance";

            ind_menu = new DropContextMenu();
            ind_menu.IsDrawTopLine = true;
            ind_menu.IsShowIcon = true;
            ind_menu.Id = "ind";
            ind_menu.IconBackground = BrushManager.Brush_222_222_222;
            ind_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            // Uses the shared handler; selecting the current indicator again raises nothing.
            ind_menu.SelectedItemChanged += Hide_menu_SelectedItemChanged;

            List<Item> itemList = new List<Item>();

            Item item = new Item()
            {
                Name = "performance",
                ItemText = "业绩走势",
                SelectedIcon = ImageIconManager.Selected_Image,
                Checked = true,
                Item_Type = Item.ItemType.Text,
            };
            itemList.Add(item);

            item = new Item()
            {
                Name = "size",
                ItemText = "规模份额",
                SelectedIcon = ImageIconManager.Selected_Image,
                Item_Type = Item.ItemType.Text
            };
            itemList.Add(item);

            item = new Item()
            {
                Name = "asset",
                ItemText = "资产配置",
                SelectedIcon = ImageIconManager.Selected_Image,
                Item_Type = Item.ItemType.Text
            };
            itemList.Add(item);

            int menuHeight = itemList.Count * item.ItemHeight + 3;
            int menuWidth = DPIHelper.Instance.GetDPIValue(120);
            ind_menu.Size = new System.Drawing.Size(menuWidth, menuHeight);
            // MenuItemHeight is set to the whole menu height rather than one row.
            ind_menu.MenuItemHeight = menuHeight;
            ind_menu.ItemList = itemList;
        }

        /// <summary>
        /// 隐藏按钮菜单
        /// </summary>
        private void IniHideMenu()
        {
            // Built empty; Layout fills hideMenuItemList and assigns it whenever buttons no longer
            // fit.
            hide_menu = new DropContextMenu();
            hide_menu.IsDrawTopLine = true;
            hide_menu.IsShowIcon = true;
            hide_menu.Id = "hidemenu";
            hide_menu.IconBackground = BrushManager.Brush_222_222_222;
            hide_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            hide_menu.SelectedItemChanged += Hide_menu_SelectedItemChanged;

            hideMenuItemList = new List<Item>();
        }
        #endregion

        /// <summary>
        /// 设置界面状态
        /// </summary>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <param name="indType"></param>
        public void SetUI(DateTime startDateTime, DateTime endDateTime, string indType)
        {
            // Only moves the two pickers and repaints; the indicator choice is changed separately
            // through SelectedInd. Any failure is logged and swallowed.
            try
            {
                startDateTimeChart.Value = startDateTime;
                endDateTimeChart.Value = endDateTime;

                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("Marked：" + ex.StackTrace);
            }
        }

        #region 绘制界面元素
        public override void DrawBackground(Graphics graphics)
        {
            // Negative heights occur before a real size is set; painting is skipped then.
            if (Height < 0)
                return;

            base.DrawBackground(graphics);

            // A one-pixel white line on the top row, then the fill starts one pixel lower so the
            // line stays visible.
            graphics.DrawLine(PenManager.Pen_255_255_255, Left, Top, Right, Top);
            Rectangle backRect = new Rectangle(Left, Top + 1, Width, Height - 1);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, backRect);

            #region  标题
            // Measures with the same font used for drawing, so the tooltip flag matches what is
            // clipped on screen.
            isTitleTip = graphics.MeasureString(Title, FontManager.CurrentFont.FontMicFont12B).Width > titleRect.Width;
            graphics.DrawString(Title, FontManager.CurrentFont.FontMicFont12B,
                BrushManager.Brush_73_73_73, titleRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            #endregion

            #region  开始日期 截止日期
            graphics.DrawString("开始日期",
                FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_73_73_73,
               txtStrDateTimeRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            graphics.DrawString("截止日期",
                FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_73_73_73,
                txtStrEndTimeRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            #endregion

            // Always drawn; when nothing overflows menuRect has zero size, so the arrow does not
            // appear.
            graphics.DrawImage(isExpandMouseHover ? ImageIconManager.Gray_arrow_Hover_Image : ImageIconManager.Gray_arrow_Image, menuRect);
        }
        #endregion

        #region 鼠标点击菜单项后执行
        /// <summary>
        /// Shared by the export, indicator and overflow menus, so one switch covers every item name
        /// any of them can hold. Names with no case, including an unknown one, do nothing.
        /// </summary>
        private void Hide_menu_SelectedItemChanged(Item item)
        {
            switch (item.Name)
            {
                // Only reachable from the overflow menu, which adds an "ok" item when the confirm
                // button is hidden.
                case "ok":
                    if (ButtonClick != null)
                        ButtonClick(buttonOk.ID);
                    break;
                case "EXCELDATAIMAGE":
                    if (ExportExcelClick != null)
                        ExportExcelClick(ExportType.DataAndImage);
                    break;
                case "EXCELDATA":
                    if (ExportExcelClick != null)
                        ExportExcelClick(ExportType.Data);
                    break;
                case "EXCELIMAGE":
                    if (ExportExcelClick != null)
                        ExportExcelClick(ExportType.Image);
                    break;
                // Indicator items can arrive from ind_menu or from the overflow menu. The event
                // fires only on a real change, so picking the current indicator is silent.
                case "performance":
                case "size":
                case "asset":
                    if (selectedInd != item.Name)
                    {
                        selectedInd = item.Name;
                        if (IndicatorSelectedChanged != null)
                            IndicatorSelectedChanged(selectedInd);
                    }
                    break;
                case "browser":
                    if (ButtonClick != null)
                        ButtonClick(buttonBrowser.ID);
                    break;
            }
        }
        #endregion

        #region 鼠标事件
        /// <summary>
        /// Handles clicks of all seven buttons by ID. The sender is cast with as, so each
        /// subscribing button must be a ButtonExChart.
        /// </summary>
        private void buttonOk_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart button = sender as ButtonExChart;

            switch (button.ID)
            {
                case "ok":
                    // Rejects an inverted range with a message box and does not notify listeners;
                    // equal dates pass.
                    if (startDateTimeChart.Value > endDateTimeChart.Value)
                    {
                        MessageHelper.MessageShow("提示", "开始日期不能大于截止日期！");
                        return;
                    }
                    if (ButtonClick != null)
                        ButtonClick(button.ID);
                    break;
                case "excel":
                    // A click on the drop-arrow strip opens the export menu under the button;
                    // anywhere else exports data and image at once.
                    if (export_expand_rect.Contains(e.Location))
                    {
                        export_expand_menu.Show(ParentControl, new Point(buttonExcel.Left, buttonExcel.Bottom), "");
                    }
                    else
                    {
                        if (ExportExcelClick != null)
                            ExportExcelClick(ExportType.DataAndImage);
                    }
                    break;
                case "ind":
                    if (buttonIndicator.ClientRectangle.Contains(e.Location))
                    {
                        // Syncs check marks with selectedInd before showing, since the same items
                        // may have been checked through the overflow menu.
                        foreach (Item item in ind_menu.ItemList)
                        {
                            item.Checked = (item.Name == selectedInd);
                        }
                        ind_menu.Show(ParentControl, new Point(buttonIndicator.Left, buttonIndicator.Bottom), "");
                    }
                    break;
                case "browser":
                    if (ButtonClick != null)
                        ButtonClick(buttonBrowser.ID);
                    break;
                case "updown":
                    // Toggles the layout mode, updates the icon, then notifies with "updown".
                    isUpdown = !isUpdown;
                    SetUpDownDrawState();
                    if (ButtonClick != null)
                        ButtonClick(btnUpDownDraw.ID);
                    break;
                case "restore":
                    // Going through IsMax swaps the restore images. Maximizing also turns the
                    // layout mode on and restoring turns it off, whatever it was before.
                    IsMax = !isMax;
                    isUpdown = isMax;
                    SetUpDownDrawState();
                    if (ButtonClick != null)
                        ButtonClick(button.ID);
                    break;
                case "close":
                    // Closing resets both modes so a later reopen starts from the default icons.
                    isUpdown = false;
                    IsMax = false;
                    SetUpDownDrawState();

                    if (ButtonClick != null)
                        ButtonClick(button.ID);
                    break;
            }
        }

        /// <summary>
        /// Chooses the icon set from isUpdown; callers must change isUpdown first.
        /// </summary>
        private void SetUpDownDrawState()
        {
            btnUpDownDraw.BackImage = isUpdown
                ? ImageIconManager.Leftright_Image : ImageIconManager.Updown_Image;
            btnUpDownDraw.MouseHoverImage = isUpdown
                ? ImageIconManager.Leftright_Click_Image : ImageIconManager.Updown_Click_Image;
            btnUpDownDraw.MouseClickImage = isUpdown
                ? ImageIconManager.Leftright_Click_Image : ImageIconManager.Updown_Click_Image;
        }

        /// <summary>
        /// The base call lets child controls handle the press first. A press on the overflow arrow
        /// then marks the current indicator and shows the overflow menu right-aligned under the
        /// arrow.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (menuRect.Contains(e.Location))
            {
                foreach (Item item in hide_menu.ItemList)
                {
                    item.Checked = (item.Name == selectedInd);
                }
                hide_menu.Show(ParentControl, new Point(menuRect.Right - hide_menu.Size.Width, menuRect.Bottom), "");
            }
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);

            // Recomputed on every move so DrawBackground can switch the arrow's hover image.
            isExpandMouseHover = menuRect.Contains(e.Location);

            // Checks run in order, and later matches overwrite tip, so the title tooltip wins over
            // the icon tooltips.
            string tip = "";
            if (btnUpDownDraw != null && btnUpDownDraw.ClientRectangle.Contains(e.Location))
                tip = isUpdown ? "左表右图" : "上表下图";
            if (btnRestore != null && btnRestore.ClientRectangle.Contains(e.Location))
                tip = isMax ? "还原" : "全屏";
            if (isTitleTip && titleRect.Contains(e.Location))
                tip = Title;

            // The single ToolTip is bound to the parent control, so it is switched on or off and
            // its text replaced as the pointer moves between areas. Each move repaints to refresh
            // the arrow hover.
            if (String.IsNullOrEmpty(tip))
            {
                toolTip.Active = false;
                InvalidateRegion(this);
            }
            else
            {
                toolTip.Active = true;
                toolTip.SetToolTip(ParentControl, tip);
                InvalidateRegion(this);
            }
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // Hides any tooltip once the pointer leaves the bar.
            toolTip.Active = false;
        }
        #endregion

        #region 改变大小
        /// <summary>
        /// Every size change reruns Layout, which rebuilds positions and the overflow menu, then
        /// repaints.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            Layout();
            InvalidateRegion(this);
        }

        /// <summary>
        /// Places children left to right from the title, then hides whatever crosses a right-hand
        /// threshold. Example, at a scale where GetDPIValue returns its input, with Left 0, Top 0,
        /// Height 40 and Right 1000: confirm spans 521–601, indicator 611–731, export 741–821 and
        /// browser 831–981. The threshold is 930, so only the browser is hidden and moved into the
        /// overflow menu.
        /// </summary>
        private void Layout()
        {
            // dTop is 10 DPI units and is used below as the horizontal gap between buttons, not as
            // a top offset.
            int dLeft = DPIHelper.Instance.GetDPIValue(8);
            int dHeight = DPIHelper.Instance.GetDPIValue(20);
            int dTop = DPIHelper.Instance.GetDPIValue(10);
            //标题
            titleRect = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(6), Top
                , DPIHelper.Instance.GetDPIValue(150), Height > 0 ? Height : 0);
            //开始日期标题
            txtStrDateTimeRect = new Rectangle(titleRect.Right, titleRect.Top + DPIHelper.Instance.GetDPIValue(1),
                DPIHelper.Instance.GetDPIValue(65), titleRect.Height);
            // Centres the 20-unit-high controls vertically; a height of 40 gives an offset of 10.
            int btnTop = Top + (Height - dHeight) / 2;
            //开始日期
            startDateTimeChart.ClientRectangle = new Rectangle(txtStrDateTimeRect.Right - dLeft,
                btnTop, DPIHelper.Instance.GetDPIValue(116), Height > 0 ? dHeight : 0);
            //截止日期标题
            txtStrEndTimeRect = new Rectangle(startDateTimeChart.Right + DPIHelper.Instance.GetDPIValue(9), txtStrDateTimeRect.Top,
                txtStrDateTimeRect.Width, titleRect.Height);
            endDateTimeChart.ClientRectangle = new Rectangle(txtStrEndTimeRect.Right - DPIHelper.Instance.GetDPIValue(8), startDateTimeChart.Top,
                startDateTimeChart.Width, startDateTimeChart.Height);
            //确定
            buttonOk.ClientRectangle = new Rectangle(endDateTimeChart.Right + dTop, startDateTimeChart.Top,
                DPIHelper.Instance.GetDPIValue(80), startDateTimeChart.Height);
            //分析指标选择
            buttonIndicator.ClientRectangle = new Rectangle(buttonOk.Right + dTop, buttonOk.Top,
                DPIHelper.Instance.GetDPIValue(120), buttonOk.Height);
            //导出
            buttonExcel.ClientRectangle = new Rectangle(buttonIndicator.Right + dTop, buttonOk.Top,
                buttonOk.Width, buttonOk.Height);
            // This strip is what the export click handler tests to decide between showing the menu
            // and exporting directly.
            export_expand_rect = new Rectangle(buttonExcel.Right - DPIHelper.Instance.GetDPIValue(20), buttonOk.Top,
                DPIHelper.Instance.GetDPIValue(20), buttonOk.Height);
            //基金数据浏览器
            buttonBrowser.ClientRectangle = new Rectangle(buttonExcel.Right + dTop, buttonOk.Top,
                DPIHelper.Instance.GetDPIValue(150), buttonOk.Height);



            // The threshold is 70 units from the right edge when the previous layout had no
            // overflow, and 80 units when it did, leaving room for the arrow. A list left over
            // from the previous layout is cleared here.
            int logoWidth = DPIHelper.Instance.GetDPIValue(80);
            int thresholdXLeft = DPIHelper.Instance.GetDPIValue(70);
            Rectangle rect = new Rectangle(0, 0, 0, 0);
            int thresholdX = Right - thresholdXLeft;//左侧阈值

            if (hideMenuItemList != null && hideMenuItemList.Count > 0)
            {
                thresholdX = Right - logoWidth;
                hideMenuItemList.Clear();
            }


            // Checks run from the leftmost button; the first one found past the threshold is
            // hidden together with every button to its right. Their actions are appended to the
            // overflow list, and the confirm item only when confirm itself is hidden.
            if (buttonOk.Right > thresholdX)
            {
                buttonOk.ClientRectangle = rect;
                buttonIndicator.ClientRectangle = rect;
                buttonExcel.ClientRectangle = rect;
                buttonBrowser.ClientRectangle = rect;
                export_expand_rect = rect;

                // Export and indicator items are added as the existing menu objects, not copies.
                hideMenuItemList.Add(new Item() { Name = "browser", ItemText = buttonBrowser.Caption, Item_Type = Item.ItemType.Text });
                hideMenuItemList.AddRange(export_expand_menu.ItemList);
                hideMenuItemList.AddRange(ind_menu.ItemList);
                hideMenuItemList.Add(new Item() { Name = "ok", ItemText = "确定", Item_Type = Item.ItemType.Text });
            }
            else if (buttonIndicator.Right > thresholdX)
            {
                buttonIndicator.ClientRectangle = rect;
                buttonExcel.ClientRectangle = rect;
                buttonBrowser.ClientRectangle = rect;
                export_expand_rect = rect;

                hideMenuItemList.Add(new Item() { Name = "browser", ItemText = buttonBrowser.Caption, Item_Type = Item.ItemType.Text });
                hideMenuItemList.AddRange(export_expand_menu.ItemList);
                hideMenuItemList.AddRange(ind_menu.ItemList);
            }
            else if (buttonExcel.Right > thresholdX)
            {
                buttonExcel.ClientRectangle = rect;
                buttonBrowser.ClientRectangle = rect;
                export_expand_rect = rect;

                hideMenuItemList.Add(new Item() { Name = "browser", ItemText = buttonBrowser.Caption, Item_Type = Item.ItemType.Text });
                hideMenuItemList.AddRange(export_expand_menu.ItemList);

            }
            else if (buttonBrowser.Right > thresholdX)
            {
                buttonBrowser.ClientRectangle = rect;
                hideMenuItemList.Add(new Item() { Name = "browser", ItemText = buttonBrowser.Caption, Item_Type = Item.ItemType.Text });

            }

            int menuWidth = DPIHelper.Instance.GetDPIValue(5);
            int btnWidth = DPIHelper.Instance.GetDPIValue(15);
            // The overflow arrow and menu appear only when at least one button was hidden.
            bool isShowMenu = (hideMenuItemList != null && hideMenuItemList.Count > 0);

            // 计算隐藏菜单按钮的位置
            int dHeightImg = ImageIconManager.Gray_arrow_Image.Height;
            // The arrow starts at the threshold and is centred vertically; zero width and height
            // make it invisible and unclickable.
            menuRect = new Rectangle(thresholdX, Top + (Height - dHeightImg) / 2,
                isShowMenu ? ImageIconManager.Gray_arrow_Image.Width : 0, isShowMenu ? dHeightImg : 0);

            // 计算下拉菜单显示风格
            if (isShowMenu)
            {
                // Height uses the list hide_menu holds at this point, which is only replaced
                // below; it is item height times count plus 4, or 0 when that list is empty.
                int menuHeight
                    = hide_menu.ItemList.Count > 0 ? hide_menu.ItemList[0].ItemHeight * hide_menu.ItemList.Count + 4 : 0;
                int menuWidthLogo = DPIHelper.Instance.GetDPIValue(170);
                hide_menu.Size = new Size(menuWidthLogo, menuHeight);
                hide_menu.MenuItemHeight = menuHeight;

            }
            // Assigned even when empty, so the overflow menu never keeps actions from a wider
            // layout.
            hide_menu.ItemList = hideMenuItemList;

            // The three icons follow the arrow with 5-unit gaps and are 15 units square. With no
            // overflow they start 5 units past the threshold and end 60 units past it, inside the
            // 70-unit margin.
            btnUpDownDraw.ClientRectangle = new Rectangle(menuRect.Right
                + menuWidth, btnTop + DPIHelper.Instance.GetDPIValue(3), btnWidth, Height > 0 ? btnWidth : 0);
            btnRestore.ClientRectangle = new Rectangle(btnUpDownDraw.Right + menuWidth,
                btnUpDownDraw.Top, btnUpDownDraw.Width, btnUpDownDraw.Height);
            buttonClose.ClientRectangle = new Rectangle(btnRestore.Right + menuWidth,
                btnUpDownDraw.Top, btnUpDownDraw.Width, btnUpDownDraw.Height);
        }
        #endregion

        /// <summary>
        /// The base is disposed first, then listeners are dropped and the menus detached and
        /// disposed. Errors are logged, not rethrown, so a failure part-way leaves the remaining
        /// fields set.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();

                ButtonClick = null;
                ExportExcelClick = null;
                IndicatorSelectedChanged = null;

                if (export_expand_menu != null)
                {
                    export_expand_menu.SelectedItemChanged -= Hide_menu_SelectedItemChanged;
                    export_expand_menu.Dispose();
                    export_expand_menu = null;
                }

                if (ind_menu != null)
                {
                    ind_menu.SelectedItemChanged -= Hide_menu_SelectedItemChanged;
                    ind_menu.Dispose();
                    ind_menu = null;
                }
                if (hide_menu != null)
                {
                    hide_menu.Dispose();
                    hide_menu = null;
                }

                if (hideMenuItemList != null)
                {
                    hideMenuItemList.Clear();
                    hideMenuItemList.TrimExcess();
                    hideMenuItemList = null;
                }

                if (toolTip != null)
                {
                    toolTip.Dispose();
                    toolTip = null;
                }

                // Clearing the button and picker fields makes later use of IsMax, StartDateTime or
                // Layout throw.
                buttonOk = null;
                btnUpDownDraw = null;
                btnRestore = null;
                buttonClose = null;
                buttonExcel = null;
                buttonIndicator = null;
                buttonBrowser = null;
                startDateTimeChart = null;
                endDateTimeChart = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }
        #endregion
    }
}
