/*
 * Draws and lays out a one-row header for a bond analysis view: a title, start and end date
 * pickers, a confirm button, a valuation drop-down, an export drop-down and three small icons for
 * layout, maximize/restore and close. The child buttons and pickers are added to Charts and
 * positioned by CalArea whenever the size changes. Buttons that would run into the right-hand
 * icons are collapsed into a hidden menu, which opens from an arrow. Clicks are routed by button
 * ID, and results leave through the events ButtonClick, ExportExcelClick, MaxRestoreClick,
 * ChartArrangePosition and CheckedChanged. IniSelectMenu must run before IniHideMenu, because
 * IniHideMenu reads select_menu.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TimeData;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.BondsIn
{
    public class BondsInTitle : ChartBase
    {
        /// <summary>
        /// Signature of ButtonClick. For "ok" the dictionary holds the keys "StartDate" and
        /// "EndDate". For "close" it is null, so subscribers must handle a null dictionary.
        /// </summary>
        public delegate void ButtonClickHandler(String id, Dictionary<string, DateTime> dict);

        /// <summary>
        /// The default argument only matters to outside callers, because every call in this class
        /// passes an export type explicitly.
        /// </summary>
        public delegate void ExportExcelHandler(TimeDataTitle.ExportType exportType = TimeDataTitle.ExportType.DataAndImage);

        /// <summary>
        /// Shared by MaxRestoreClick and ChartArrangePosition. The flag is the state after the
        /// toggle has been applied, not the state before it.
        /// </summary>
        public delegate void ButtonClickChangedHandler(Boolean isMax);

        /// <summary>
        /// Receives the valuation item whose Checked flag has just been flipped by
        /// Select_menu_SelectedItemChanged.
        /// </summary>
        public delegate void CheckedChangedHandler(Item item);

        //股票标题区域
        public String Title { get; set; }

        /// <summary>
        /// Area for the Title text, rebuilt in CalArea. Its right edge anchors every control placed
        /// to its right.
        /// </summary>
        private Rectangle titleRect = new Rectangle();

        /// <summary>
        /// Caption area for the start date. The start picker is placed 8 scaled pixels back inside
        /// its right edge.
        /// </summary>
        private Rectangle txtStrFRect = new Rectangle();

        private DateTimeChart startDateTimeChart = null;

        /// <summary>
        /// Caption area for the end date, with the same width as txtStrFRect.
        /// </summary>
        private Rectangle txtStrSRect = new Rectangle();

        private DateTimeChart endDateTimeChart = null;

        //选择指标收缩
        private Rectangle select_expand_rect = new Rectangle();

        private ButtonExChart buttonSelect = null;

        /// <summary>
        /// Multi-select list of the four valuation sources. Its Item objects are also copied by
        /// reference into hideMenuItemList when the select button is collapsed.
        /// </summary>
        private DropContextMenu select_menu = null;

        private ButtonExChart buttonOk = null;


        //导出Excel收缩
        private Rectangle export_expand_rect = new Rectangle();

        private ButtonExChart buttonExcel = null;

        private DropContextMenu export_expand_menu = null;

        /// <summary>
        /// Switches between the two table/chart arrangements. SetUpDownDrawState makes its image
        /// show the arrangement that a click will switch to.
        /// </summary>
        private ButtonExChart btnUpDownDraw = null;

        /// <summary>
        /// True when the view is in the up-down arrangement. Maximizing forces it to match isMax,
        /// and closing resets it to false.
        /// </summary>
        private Boolean isUpdown = false;

        private ButtonExChart btnRestore = null;

        private ButtonExChart buttonClose = null;

        /// <summary>
        /// Backing flag for IsMax. It is toggled by the restore button and cleared by close.
        /// </summary>
        private Boolean isMax = false;

        public Boolean IsUpdown
        {
            get
            {
                return isUpdown;
            }
        }

        public Boolean IsMax
        {
            get
            {
                return isMax;
            }
            set
            {
                isMax = value;
                // The icon shows the action a click performs: the restore image while maximized,
                // and the maximize image otherwise. btnRestore must already exist, and IniButton
                // creates it in the constructor.
                btnRestore.BackImage = isMax ? ImageIconManager.Restore_Image : ImageIconManager.Max_Image;
                btnRestore.MouseHoverImage = isMax ? ImageIconManager.Restore_Click_Image : ImageIconManager.Max_Click_Image;
                btnRestore.MouseClickImage = isMax ? ImageIconManager.Restore_Click_Image : ImageIconManager.Max_Click_Image;
            }
        }

        //ToolTip
        private System.Windows.Forms.ToolTip toolTip;

        /// <summary>
        /// Hit and draw area of the arrow that opens hide_menu. ButtonClientRect gives it zero
        /// width and height when nothing is collapsed, so it then neither draws visibly nor catches
        /// clicks.
        /// </summary>
        private Rectangle menuRect = new Rectangle();

        /// <summary>
        /// Set on every mouse move so that DrawBackground can swap the arrow image on hover.
        /// </summary>
        private Boolean isExpandMouseHover = false;

        //股票，行业，指数，基金，指标，债券
        private BrowserType browserType = BrowserType.STOCK;

        /// <summary>
        /// Overflow menu holding the items of whichever buttons SetButtonClient collapsed.
        /// </summary>
        private DropContextMenu hide_menu = null;

        /// <summary>
        /// Rebuilt on each layout pass. Whether it was empty on the previous pass decides the
        /// right-hand limit used on the next pass.
        /// </summary>
        private List<Item> hideMenuItemList = null;

        private DateTime _startDate = new DateTime();

        /// <summary>
        /// Date-only copy of the start picker's value. The time of day is dropped by the
        /// ValueChanged handler.
        /// </summary>
        public DateTime startDate
        {
            get
            {
                return _startDate;
            }
        }

        private DateTime _endDate = new DateTime();

        public DateTime endDate
        {
            get
            {
                return _endDate;
            }
        }

        /// <summary>
        /// Both dates start at midnight: the end date is today, and the start date is the same day
        /// one year earlier. The Ini methods then create the children, wire their handlers and
        /// build the three menus.
        /// </summary>
        public BondsInTitle(Control pControl, BrowserType _browserType)
        {
            this._startDate = DateTime.Now;
            // Formatting to "yyyy-MM-dd" and parsing back drops the time part, so 14:35 becomes
            // 00:00 of the same day.
            this._startDate = DateTime.Parse(this._startDate.ToString("yyyy-MM-dd"));
            this._startDate = this._startDate.AddYears(-1);
            this._endDate = DateTime.Now;
            this._endDate = DateTime.Parse(this._endDate.ToString("yyyy-MM-dd"));
            this.ParentControl = pControl;
            this.browserType = _browserType;
            IniButton();
            IniDetail();
            IniSelectMenu();
            IniExportExpand();
            IniHideMenu();
            // A single tooltip, bound to ParentControl in OnMouseMove and deactivated in
            // OnMouseLeave.
            toolTip = new System.Windows.Forms.ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 100;
            toolTip.ReshowDelay = 0;

        }

        #region 按钮，输入框的初始化
        private void IniButton()
        {
            buttonSelect = new ButtonExChart(ParentControl);
            buttonSelect.ID = "select";
            buttonSelect.Caption = "请选择分析指标";
            // Reserves room for the drop arrow drawn inside the button. A click anywhere on this
            // button opens the menu, because select_expand_rect covers the whole button.
            buttonSelect.DropIconWidth = DPIHelper.Instance.GetDPIValue(15);
            Charts.Add(buttonSelect);
            startDateTimeChart = new DateTimeChart(ParentControl);
            Charts.Add(startDateTimeChart);
            startDateTimeChart.ValueChanged += StartDateTimeChart_ValueChanged;
            // The handler is attached before the value is set, so any ValueChanged raised by this
            // assignment already goes to StartDateTimeChart_ValueChanged.
            startDateTimeChart.Value = DateTime.Now.AddYears(-1);
            endDateTimeChart = new DateTimeChart(ParentControl);
            Charts.Add(endDateTimeChart);
            endDateTimeChart.ValueChanged += EndDateTimeChart_ValueChanged;
            endDateTimeChart.Value = DateTime.Now;
            buttonOk = new ButtonExChart(ParentControl);
            buttonOk.ID = "ok";
            buttonOk.Caption = "确定";
            Charts.Add(buttonOk);

            buttonExcel = new ButtonExChart(ParentControl);
            buttonExcel.ID = "excel";
            buttonExcel.Caption = "导出";
            buttonExcel.DropIconWidth = DPIHelper.Instance.GetDPIValue(15);
            Charts.Add(buttonExcel);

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
        /// 
        /// 裁剪图片
        /// </summary>
        /// <param name="sourceImage">原始图片</param>
        /// <param name="width">所裁剪的图片宽度</param>
        /// <param name="height">所裁剪的图片高度</param>
        /// <param name="offsetX">横轴偏移量</param>
        /// <param name="offsetY">纵轴偏移量</param>
        /// <returns>裁剪后的图片</returns>
        public Image GetPartOfImageRec(Image sourceImage, int width, int height, int offsetX, int offsetY)
        {
            // Copies a width×height block of sourceImage, starting at (offsetX, offsetY), onto the
            // origin of a new bitmap in pixel units. The caller owns the returned bitmap.
            var result = new Bitmap(width, height);
            using (Graphics g = System.Drawing.Graphics.FromImage(result))
            {
                //裁剪的位置（原图像上）
                System.Drawing.Rectangle drawArea = new System.Drawing.Rectangle(0, 0, width, height);
                //从原图像上裁剪图片
                System.Drawing.Rectangle fromArea = new System.Drawing.Rectangle(offsetX, offsetY, width, height);
                //将图片放置到裁剪位置
                g.DrawImage(sourceImage, drawArea, fromArea, GraphicsUnit.Pixel);
            }

            return result; //裁剪后的图
        }

        /// <summary>
        /// 图片拼接
        /// </summary>
        /// <param name="old">按钮图片</param>
        /// <param name="size">新图片的大小</param>
        /// <returns></returns>
        private Image getImage(Image old, System.Drawing.Size size)
        {
            // Stretches a button image to a wider size while keeping its left edge undistorted.
            // The full image is drawn scaled into x 40–120, then its first 50×24 pixels are drawn
            // unscaled at x 0–50. The draw coordinates are fixed, so a size wider than 120 leaves
            // the rest of the bitmap blank.
            Bitmap img = new Bitmap(size.Width, size.Height);
            //创建画板
            Graphics g = Graphics.FromImage(img);
            //裁剪图片
            Image im = GetPartOfImageRec(old, 50, 24, 0, 0);
            //绘制宽度的图片
            g.DrawImage(old, 40, 0, 80, 24);
            // This draw must come second, so that the crisp left cap covers the 40–50 overlap with
            // the stretched copy.
            g.DrawImage(im, 0, 0, 50, 24);
            //释放画板
            g.Dispose();
            //设置图片
            return img;
        }

        private void IniDetail()
        {
            try
            {
                // The select button is wider than the stock drop-button image, so each of its
                // three states is widened to 120×24 by getImage.
                buttonSelect.BackImage = getImage(ImageIconManager.Drop_Button_Image, new System.Drawing.Size(120, 24));
                buttonSelect.MouseClickImage = getImage(ImageIconManager.Drop_Button_Click_Image, new System.Drawing.Size(120, 24));
                buttonSelect.MouseHoverImage = getImage(ImageIconManager.Drop_Button_Moving_Image, new System.Drawing.Size(120, 24));
                // Every button except close shares buttonOk_ButtonClick, which tells them apart by
                // ID. A new button needs a matching case there.
                buttonSelect.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonOk_ButtonClick);
                buttonOk.BackImage = ImageIconManager.Statcal_Btn_Image;
                buttonOk.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
                buttonOk.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
                buttonOk.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonOk_ButtonClick);

                buttonExcel.BackImage = ImageIconManager.Drop_Button_Image;
                buttonExcel.MouseClickImage = ImageIconManager.Drop_Button_Click_Image;
                buttonExcel.MouseHoverImage = ImageIconManager.Drop_Button_Moving_Image;
                buttonExcel.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonOk_ButtonClick);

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
                // Close has its own handler, because it also resets the layout and maximize state
                // before it reports.
                buttonClose.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonClose_ButtonClick);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }

        }
        #endregion

        private void IniSelectMenu()
        {
            select_menu = new DropContextMenu();
            select_menu.IsDrawTopLine = true;
            select_menu.IsShowIcon = true;
            select_menu.Id = "select";
            select_menu.IconBackground = BrushManager.Brush_222_222_222;
            select_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            select_menu.SelectedItemChanged += Select_menu_SelectedItemChanged;
            List<Item> menus = new List<Item>();
            Item item = new Item();
            item.Name = "debtValuation";
            item.ItemText = "中债估值";
            item.SelectedIcon = ImageIconManager.Selected_Image;
            item.Item_Type = Item.ItemType.Text;
            menus.Add(item);

            item = new Item();
            item.Name = "UnderTheValuation";
            item.ItemText = "中证估值";
            item.SelectedIcon = ImageIconManager.Selected_Image;
            item.Item_Type = Item.ItemType.Text;
            menus.Add(item);

            item = new Item();
            item.Name = "CFETSValuation";
            item.ItemText = "CFETS估值";
            item.SelectedIcon = ImageIconManager.Selected_Image;
            item.Item_Type = Item.ItemType.Text;
            menus.Add(item);

            item = new Item();
            item.Name = "shangHaiValuation";
            item.ItemText = "上清所估值";
            item.SelectedIcon = ImageIconManager.Selected_Image;
            item.Item_Type = Item.ItemType.Text;
            menus.Add(item);
            // Sized from the last item's ItemHeight plus 3. With four items this gives 4 ×
            // ItemHeight + 3, on the assumption that all items are the same height.
            int height = menus.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(150);
            select_menu.Size = new System.Drawing.Size(width, height);
            select_menu.MenuItemHeight = height;
            select_menu.ItemList = menus;
            // One source starts checked. Select_menu_SelectedItemChanged then prevents the last
            // checked item from being cleared.
            select_menu.ItemList[0].Checked = true;
        }

        private void IniExportExpand()
        {
            export_expand_menu = new DropContextMenu();
            export_expand_menu.Id = "export";
            export_expand_menu.IconBackground = BrushManager.Brush_222_222_222;
            export_expand_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            // The item Names below must match the cases in export_expand_menu_SelectedItemChanged
            // and in Hide_menu_SelectedItemChanged.
            export_expand_menu.SelectedItemChanged += export_expand_menu_SelectedItemChanged;
            List<Item> menus = new List<Item>();
            Item item = new Item();
            item.Name = "EXCELDATAIMAGE";
            item.ItemText = "导出EXCEL";
            item.Item_Type = Item.ItemType.Text;
            menus.Add(item);

            item = new Item();
            item.Name = "EXCELDATA";
            item.ItemText = "导出数据";
            item.Item_Type = Item.ItemType.Text;
            menus.Add(item);

            item = new Item();
            item.Name = "EXCELIMAGE";
            item.ItemText = "导出图像";
            item.Item_Type = Item.ItemType.Text;
            menus.Add(item);

            int height = menus.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(80);
            export_expand_menu.Size = new System.Drawing.Size(width, height);
            export_expand_menu.ItemList = menus;
        }

        #region 初始化点击弹出菜单
        private void IniHideMenu()
        {
            hide_menu = new DropContextMenu();
            hide_menu.IsDrawTopLine = true;
            hide_menu.IsShowIcon = true;
            hide_menu.Id = "hidemenu";
            hide_menu.IconBackground = BrushManager.Brush_222_222_222;
            hide_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            hide_menu.SelectedItemChanged += Hide_menu_SelectedItemChanged;
            hideMenuItemList = new List<Item>();
            // Reads select_menu.ItemList[0] for the row height, so select_menu must already be
            // built. The size set here is provisional, because SetButtonClient resizes the menu to
            // the real item count.
            int height = 4 * select_menu.ItemList[0].ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(100);
            hide_menu.Size = new System.Drawing.Size(width, height);
            hide_menu.MenuItemHeight = height;

        }
        #endregion

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // The white line marks the top edge, and the gray fill starts one pixel below it so
            // the line is not covered.
            graphics.DrawLine(PenManager.Pen_255_255_255, this.Left, this.Top, this.Right, this.Top);
            Rectangle rectMid = new Rectangle(this.Left, this.Top + 1, this.Width, this.Height - 1);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rectMid);
            graphics.DrawString(Title, FontManager.CurrentFont.FontMicFont12B, BrushManager.Brush_73_73_73, titleRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            graphics.DrawString("开始日期", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_73_73_73, txtStrFRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            graphics.DrawString("截止日期", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_73_73_73, txtStrSRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            Image img = isExpandMouseHover ? ImageIconManager.Gray_arrow_Hover_Image : ImageIconManager.Gray_arrow_Image;
            // When nothing is collapsed, menuRect has zero size, so the arrow has no visible area.
            graphics.DrawImage(img, menuRect);
        }
        /// <summary>
        /// 弹出菜单的点击事件(折叠按钮的弹出
        /// </summary>
        /// <param name="item"></param>
        private void Hide_menu_SelectedItemChanged(Item item)
        {
            // The overflow menu mixes items from three sources, so it dispatches by Name to the
            // handler of the button each item came from.
            switch (item.Name)
            {

                case "EXCELDATAIMAGE":
                case "EXCELDATA":
                case "EXCELIMAGE":
                // These three names are passed on, but the export handler has no case for them, so
                // they have no effect there.
                case "indicator":
                case "stock":
                case "cancel":
                    export_expand_menu_SelectedItemChanged(item);
                    break;
                case "ok":
                    Excute();
                    break;
                // Anything unmatched is a valuation item. These are the same objects as in
                // select_menu.ItemList, so toggling one here also changes the state of the visible
                // select menu.
                default:
                    Select_menu_SelectedItemChanged(item);
                    break;
            }
        }

        /// <summary>
        /// 导出按钮的弹出菜单点击事件
        /// </summary>
        private void export_expand_menu_SelectedItemChanged(Item item)
        {
            // Maps each menu item to an export type and raises ExportExcelClick. Nothing happens
            // if there is no subscriber or the name is unknown.
            switch (item.Name)
            {
                case "EXCELDATAIMAGE":
                    if (ExportExcelClick != null)
                        ExportExcelClick(TimeDataTitle.ExportType.DataAndImage);
                    break;
                case "EXCELDATA":
                    if (ExportExcelClick != null)
                        ExportExcelClick(TimeDataTitle.ExportType.Data);
                    break;
                case "EXCELIMAGE":
                    if (ExportExcelClick != null)
                        ExportExcelClick(TimeDataTitle.ExportType.Image);
                    break;
            }

        }

        private void buttonOk_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart btn = sender as ButtonExChart;
            // The ID set in IniButton chooses the action. An ID with no case falls through and
            // does nothing.
            switch (btn.ID)
            {
                case "excel":
                    // Only the rightmost 20 scaled pixels of the export button open the menu. A
                    // click on the rest exports data and image directly.
                    if (export_expand_rect.Contains(e.Location))
                    {
                        export_expand_menu.Show(ParentControl, new Point(buttonExcel.Left, buttonExcel.Bottom), "");
                    }
                    else if (ExportExcelClick != null)
                    {
                        ExportExcelClick(TimeDataTitle.ExportType.DataAndImage);
                    }
                    break;
                case "updown":
                    isUpdown = !isUpdown;
                    SetUpDownDrawState();
                    if (ChartArrangePosition != null)
                        ChartArrangePosition(isUpdown);
                    break;
                case "restore":
                    // Going through the IsMax setter also swaps the restore icon.
                    IsMax = !isMax;
                    // Maximizing forces the up-down arrangement, and restoring forces it back.
                    // This happens without raising ChartArrangePosition, so MaxRestoreClick
                    // subscribers must handle the arrangement themselves.
                    isUpdown = isMax;
                    SetUpDownDrawState();
                    if (MaxRestoreClick != null)
                        MaxRestoreClick(isMax);
                    break;
                case "select":
                    // select_expand_rect equals the whole button, or zero size when the button is
                    // collapsed.
                    if (select_expand_rect.Contains(e.Location))
                    {
                        select_menu.Show(ParentControl, new Point(buttonSelect.Left, buttonSelect.Bottom), "");
                    }
                    break;
                case "ok":
                    Excute();
                    break;
            }
        }

        private void buttonClose_ButtonClick(object sender, MouseEventArgs e)
        {
            isUpdown = false;
            IsMax = false;
            SetUpDownDrawState();
            // Sends the close ID with a null dictionary, after the local state has been reset so
            // the header looks normal if it is shown again.
            if (ButtonClick != null)
                ButtonClick(buttonClose.ID, null);
        }

        private void Excute()
        {
            if (ButtonClick != null)
            {
                // Compares the raw picker values, not the date-only copies, so equal values pass
                // and only a later start is rejected. The whole method does nothing when
                // ButtonClick has no subscriber, so no message is shown in that case.
                if (startDateTimeChart.Value > endDateTimeChart.Value)
                {
                    MessageHelper.MessageShow("提示", "开始日期不能大于截止日期！");
                    return;
                }
                // The dictionary carries the pickers' own values, which may include a time of day,
                // unlike the startDate and endDate properties.
                Dictionary<string, DateTime> dict = new Dictionary<string, DateTime>();
                dict.Add("StartDate", startDateTimeChart.Value);
                dict.Add("EndDate", endDateTimeChart.Value);
                ButtonClick(buttonOk.ID, dict);
            }
        }

        /// <summary>
        /// 上叠图、左右图的状态
        /// </summary>
        private void SetUpDownDrawState()
        {
            // Shows the arrangement a click switches to: the left-right image while in up-down
            // mode. The click image reuses the hover image.
            btnUpDownDraw.BackImage = isUpdown ? ImageIconManager.Leftright_Image : ImageIconManager.Updown_Image;
            btnUpDownDraw.MouseHoverImage = isUpdown ? ImageIconManager.Leftright_Click_Image : ImageIconManager.Updown_Click_Image;
            btnUpDownDraw.MouseClickImage = btnUpDownDraw.MouseHoverImage;
        }

        /// <summary>
        /// 选择按钮（菜单 ） 点击事件
        /// </summary>
        /// <param name="item"></param>
        private void Select_menu_SelectedItemChanged(Item item)
        {
            // Collects the currently checked items so the last remaining selection can be
            // protected.
            List<Item> list = new List<Item>();
            foreach (Item i in select_menu.ItemList)
            {
                if (i.Checked)
                {
                    list.Add(i);
                }
            }
            // When the clicked item is the only one checked, the click is ignored. For example,
            // with only the first valuation checked, clicking it again does nothing, while
            // clicking the second checks it and leaves two checked.
            if (list.Count == 1 && list.Contains(item))
                return;
            item.Checked = !item.Checked;
            if (CheckedChanged != null)
                CheckedChanged(item);
        }

        //开始，截止时间变化的事件
        private void EndDateTimeChart_ValueChanged(DateTime dateTime)
        {
            try
            {
                // Reads the picker rather than the parameter and keeps only the date. A parse
                // failure is swallowed and keeps the previous value.
                this._endDate = DateTime.Parse(endDateTimeChart.Value.ToString("yyyy-MM-dd"));
            }
            catch (Exception)
            { }
        }

        private void StartDateTimeChart_ValueChanged(DateTime dateTime)
        {
            try
            {
                this._startDate = DateTime.Parse(startDateTimeChart.Value.ToString("yyyy-MM-dd"));
            }
            catch (Exception)
            { }
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (menuRect.Contains(e.Location))
            {
                // Opens the overflow menu below the arrow, right-aligned so that its right edge
                // lines up with the arrow's right edge.
                hide_menu.Show(ParentControl, new Point(menuRect.Right - hide_menu.Size.Width, menuRect.Bottom), "");
            }
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // A zero-size menuRect contains no point, so the hover flag stays false while nothing
            // is collapsed.
            isExpandMouseHover = menuRect.Contains(e.Location);
            string tooltip = "";
            // The tooltip text names the state a click switches to, matching the icon chosen by
            // SetUpDownDrawState and IsMax.
            if (btnUpDownDraw != null && btnUpDownDraw.ClientRectangle.Contains(e.Location))
                tooltip = isUpdown ? "左表右图" : "上表下图";
            if (btnRestore != null && btnRestore.ClientRectangle.Contains(e.Location))
                tooltip = isMax ? "还原" : "全屏";
            if (string.IsNullOrEmpty(tooltip))
            {
                // Redraws on every move, so that the arrow's hover image follows the mouse even
                // when no tooltip applies.
                InvalidateRegion(this);
            }
            else
            {
                toolTip.Active = true;
                toolTip.SetToolTip(ParentControl, tooltip);
                InvalidateRegion(this);
            }
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Deactivating the tooltip is needed because it is bound to the whole ParentControl,
            // not to the individual icon.
            toolTip.Active = false;
        }

        /// <summary>
        /// Has no body. Dispose detaches it from CtrlCommon.OuterMouseDown.
        /// </summary>
        private void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {

        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            // Every child rectangle and the overflow menu content depend on Left, Top, Width and
            // Height, so they are recomputed before the redraw.
            CalArea();
            this.InvalidateRegion(this);
        }

        #region 计算区域
        private void CalArea()
        {
            int high = DPIHelper.Instance.GetDPIValue(20);
            #region 股票-行业计算区域
            // The height is clamped at zero, so a collapsed header produces empty rectangles
            // instead of negative sizes.
            titleRect = new System.Drawing.Rectangle(Left + DPIHelper.Instance.GetDPIValue(6), Top, DPIHelper.Instance.GetDPIValue(230), this.Height > 0 ? this.Height : 0);
            txtStrFRect = new System.Drawing.Rectangle(titleRect.Right, titleRect.Top, DPIHelper.Instance.GetDPIValue(65), titleRect.Height);
            // The picker is 20 scaled pixels high and vertically centred, then raised by one
            // scaled pixel.
            startDateTimeChart.ClientRectangle = new System.Drawing.Rectangle(txtStrFRect.Right - DPIHelper.Instance.GetDPIValue(8), Top + (Height - high) / 2 - DPIHelper.Instance.GetDPIValue(1), DPIHelper.Instance.GetDPIValue(116), this.Height > 0 ? high : 0);
            txtStrSRect = new System.Drawing.Rectangle(startDateTimeChart.Right + DPIHelper.Instance.GetDPIValue(9), txtStrFRect.Top, txtStrFRect.Width, titleRect.Height);
            endDateTimeChart.ClientRectangle = new System.Drawing.Rectangle(txtStrSRect.Right - DPIHelper.Instance.GetDPIValue(8), startDateTimeChart.Top, startDateTimeChart.Width, startDateTimeChart.Height);
            // The buttons start 11 scaled pixels after the end picker and share its top and
            // height.
            ButtonClientRect(endDateTimeChart.Right + DPIHelper.Instance.GetDPIValue(11), startDateTimeChart.Top, startDateTimeChart.Height);
            #endregion
        }

        private void ButtonClientRect(int buttonLeft, int buttonTop, int buttonHeiht)
        {
            // SetButtonClient must run first, because it rebuilds hideMenuItemList, which is then
            // handed to hide_menu.
            SetButtonClient(buttonLeft, buttonTop, buttonHeiht);
            hide_menu.ItemList = hideMenuItemList;
            int space = DPIHelper.Instance.GetDPIValue(5);
            int wh = DPIHelper.Instance.GetDPIValue(15);

            int menuright = this.Right;
            bool isshow = false;
            // Reserves extra room for the arrow only when something is collapsed. In unscaled
            // units with nothing hidden: the arrow sits at Right−70 with zero width, up-down at
            // Right−65, restore at Right−45, and close at Right−25, ending at Right−10.
            if (hideMenuItemList != null && hideMenuItemList.Count > 0)
            {
                isshow = true;
                menuright = menuright - DPIHelper.Instance.GetDPIValue(10) * 8;
            }
            else
                menuright = menuright - DPIHelper.Instance.GetDPIValue(10) * 7;
            int menuHight = ImageIconManager.Gray_arrow_Image.Height;
            menuRect = new Rectangle(menuright, Top + (Height - menuHight) / 2, isshow ? ImageIconManager.Gray_arrow_Image.Width : 0, isshow ? menuHight : 0);
            // Each icon is wh square, spaced by space, and follows the arrow's right edge. The
            // arrow's right edge equals menuright when the arrow is hidden.
            btnUpDownDraw.ClientRectangle = new Rectangle(menuRect.Right + space, menuRect.Top, wh, this.Height > 0 ? wh : 0);
            btnRestore.ClientRectangle = new Rectangle(btnUpDownDraw.Right + space, btnUpDownDraw.Top, btnUpDownDraw.Width, btnUpDownDraw.Height);
            buttonClose.ClientRectangle = new Rectangle(btnRestore.Right + space, btnUpDownDraw.Top, btnUpDownDraw.Width, btnUpDownDraw.Height);
        }

        /// <summary>
        /// 设置按钮的客户端大小，判断并确定隐藏
        /// </summary>
        private void SetButtonClient(int buttonLeft, int buttonTop, int buttonHeiht)
        {
            //左右两个按钮之间的间距
            int space = DPIHelper.Instance.GetDPIValue(8);

            buttonOk.ClientRectangle = new Rectangle(buttonLeft, buttonTop, DPIHelper.Instance.GetDPIValue(80), buttonHeiht);
            buttonSelect.ClientRectangle = new Rectangle(buttonOk.Right + DPIHelper.Instance.GetDPIValue(12), buttonTop, DPIHelper.Instance.GetDPIValue(118), buttonHeiht);
            select_expand_rect = buttonSelect.ClientRectangle;

            //计算导出Excel的位置
            int buttonExportExcelX = buttonSelect.Right + DPIHelper.Instance.GetDPIValue(12);
            //按钮导出excel
            buttonExcel.ClientRectangle = new Rectangle(buttonExportExcelX, buttonTop, DPIHelper.Instance.GetDPIValue(80), buttonOk.Height);
            //导出Excel的收缩召唤区域
            export_expand_rect = new Rectangle(buttonExcel.Right - DPIHelper.Instance.GetDPIValue(20), buttonTop, DPIHelper.Instance.GetDPIValue(20), buttonOk.Height);


            Rectangle hideClient = new Rectangle(0, 0, 0, 0);
            // The limit matches the position where ButtonClientRect will start the arrow: 70
            // scaled units from Right, or 80 when the previous pass had collapsed items.
            int menuRight = Right - DPIHelper.Instance.GetDPIValue(10) * 7;
            if (hideMenuItemList != null && hideMenuItemList.Count > 0)
            {
                menuRight = this.Right - DPIHelper.Instance.GetDPIValue(10) * 8;
                // The list is cleared only after the previous pass's state has chosen menuRight.
                // It is then refilled from scratch.
                hideMenuItemList.Clear();
            }
            // The buttons run left to right as ok, select, export, so they collapse from the
            // right. Export goes first, and once ok collapses all three are hidden. A collapsed
            // button gets an empty rectangle.
            if (buttonOk.Right > menuRight)
            {
                buttonOk.ClientRectangle = hideClient;
                hideMenuItemList.Add(new Item() { Name = "ok", ItemText = "确定", Item_Type = Item.ItemType.Text });
            }
            if (buttonSelect.Right > menuRight)
            {
                buttonSelect.ClientRectangle = hideClient;
                select_expand_rect = hideClient;
                // The valuation items are added by reference, so checks made in the overflow menu
                // act on select_menu's own items.
                hideMenuItemList.AddRange(select_menu.ItemList);
            }

            if (buttonExcel.Right > menuRight)
            {
                buttonExcel.ClientRectangle = hideClient;
                export_expand_rect = hideClient;
                hideMenuItemList.AddRange(export_expand_menu.ItemList);
            }

            // For example, with all three buttons collapsed the list holds 1 + 4 + 3 = 8 items,
            // giving 8 × ItemHeight + 3.
            int height = hideMenuItemList.Count * select_menu.ItemList[0].ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(150);
            hide_menu.Size = new System.Drawing.Size(width, height);
            hide_menu.MenuItemHeight = height;
        }

        #endregion

        public override void Dispose()
        {
            try
            {
                // Child controls and menus are released and their handlers detached. Clearing the
                // events drops references to subscribers. Any exception is logged rather than
                // thrown.
                CtrlCommon.OuterMouseDown -= new CtrlCommon.OuterMouseDownHandler(CtrlCommon_OuterMouseDown);
                base.Dispose();
                if (startDateTimeChart != null)
                {
                    startDateTimeChart.ValueChanged -= StartDateTimeChart_ValueChanged;
                    startDateTimeChart.Dispose();
                    startDateTimeChart = null;
                }
                if (endDateTimeChart != null)
                {
                    endDateTimeChart.ValueChanged -= EndDateTimeChart_ValueChanged;
                    endDateTimeChart.Dispose();
                    endDateTimeChart = null;
                }
                // Setting the events to null stops further notifications, even if a child control
                // raises something during teardown.
                this.ButtonClick = null;
                this.ExportExcelClick = null;
                this.MaxRestoreClick = null;
                this.ChartArrangePosition = null;
                this.CheckedChanged = null;

                if (export_expand_menu != null)
                {
                    export_expand_menu.SelectedItemChanged -= export_expand_menu_SelectedItemChanged;
                    export_expand_menu.Dispose();
                    export_expand_menu = null;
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
                if (btnUpDownDraw != null)
                {
                    btnUpDownDraw.Dispose();
                    btnUpDownDraw = null;
                }
                if (btnRestore != null)
                {
                    btnRestore.Dispose();
                    btnRestore = null;
                }
                if (buttonClose != null)
                {
                    buttonClose.Dispose();
                    buttonClose = null;
                }
                if (buttonExcel != null)
                {
                    buttonExcel.Dispose();
                    buttonExcel = null;
                }
                this.ParentControl = null;
            }
            catch (Exception e)
            {
                // Logs the message and stack trace. The remaining disposal steps after the failing
                // one are skipped.
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        public event ButtonClickHandler ButtonClick;

        public event ExportExcelHandler ExportExcelClick;

        public event ButtonClickChangedHandler MaxRestoreClick;

        public event ButtonClickChangedHandler ChartArrangePosition;

        public event CheckedChangedHandler CheckedChanged;
    }
}
