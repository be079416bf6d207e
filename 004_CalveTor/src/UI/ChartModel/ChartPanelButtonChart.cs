/*
 * Lays out a horizontal strip of ChartItem buttons, paints them with hover and selection
 * highlights, and turns mouse input into events. OnSizeChanged assigns every item's Rect, filling
 * right-aligned items from the end of ItemList and left-aligned items from the start.
 * DrawBackground, OnMouseMove and OnMouseDown then rebuild per-image rectangles inside those Rects
 * with the same arithmetic, so layout must run before drawing or hit-testing is meaningful. When
 * Id is "textset", three ComboxExChart dropdowns built by AddCombox sit before the left buttons,
 * and their changes raise FontChanged. Selection is kept in two layers: selectedId for a whole
 * item, and childSelectedId with childSelectedIndex for one image inside an item.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// 控制按钮图表
    /// </summary>
    public class ChartPanelButtonChart : Base.ChartBase
    {
        ComboxExChart com_text_type;    //文本类型
        ComboxExChart com_text_font;    //字体
        ComboxExChart com_text_font_size;//字号
        /// <summary>
        /// Id of the item under the pointer. OnMouseMove sets it, OnMouseLeave clears it to "", and
        /// DrawBackground compares against it for hover fills.
        /// </summary>
        string mouseHoverId;
        /// <summary>
        /// Index of the image under the pointer within the hovered item's ImageList, or -1 when the
        /// pointer is over no image.
        /// </summary>
        int childImageIndex;

        /// <summary>
        /// Image index recorded by the last click on a selectable image item; it is read together
        /// with childSelectedId when highlighting.
        /// </summary>
        int childSelectedIndex;
        /// <summary>
        /// For "gridline" and "textset" panels this holds several item ids joined end to end, and
        /// membership is tested with Contains. For "charttype" it holds one id, optionally followed
        /// by "quartile".
        /// </summary>
        string childSelectedId;
        /// <summary>
        /// Each of the three cur* fields caches the Name last reported by one dropdown. The
        /// SelectedItemChanged handlers use it to raise FontChanged only when the name actually
        /// changes.
        /// </summary>
        string curFontTypeId;
        string curFontName;
        string curFontSize;
        bool isTrigger = false;
        /// <summary>
        /// Id of the selected whole item. OnMouseDown writes this field directly for
        /// left-positioned buttons, bypassing the SelectedId setter, and repaints once at the end.
        /// </summary>
        string selectedId;

        /// <summary>
        /// The dropdowns are not created here. AddCombox must run before Reset, before RemoveComBox
        /// and AddComBoxChart, and before a resize when Id is "textset".
        /// </summary>
        public ChartPanelButtonChart(Control control)
        {
            this.ParentControl = control;

            // Radius is passed to AddArc as the arc's width and height. A value of 10 therefore
            // draws corners with a radius of 5, and the value is not DPI-scaled, unlike the
            // dropdown radius in CreateCombox.
            Radius = 10;

            BackgroundBrush = Base.BrushManager.Brush_255_255_255;
            FontBrush = Base.BrushManager.Brush_56_56_56;
            SelectedFontBrush = Base.BrushManager.Brush_56_56_56;
            MouseHoverBackBrush = Base.BrushManager.Brush_203_203_203;
            IsHasSelectedStatus = true;
            MouseHoverBorderPen = Base.PenManager.Pen_147_147_147;
            childSelectedIndex = 0;
            // -1 means no image is hovered, so no image-level hover box is drawn until OnMouseMove
            // finds one.
            childImageIndex = -1;
            // Starting as "" rather than null lets the Contains and Replace calls in
            // DrawBackground and OnMouseDown run before any selection exists.
            childSelectedId = "";
        }

        /// <summary>
        /// 项集合
        /// </summary>
        public List<ChartItem> ItemList { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// 是否是圆角
        /// </summary>
        public bool IsRaius { get; set; }
        /// <summary>
        /// 圆角半径
        /// </summary>
        public int Radius { get; set; }

        public SolidBrush BackgroundBrush { get; set; }

        /// <summary>
        /// 选中ID
        /// </summary>
        public string SelectedId
        {
            get { return selectedId; }
            set
            {
                // Assigning through the setter repaints at once, so callers outside the class see
                // the new selection without forcing a redraw themselves.
                selectedId = value;
                InvalidateRegion(this);
            }
        }
        /// <summary>
        /// 选中的背景色
        /// </summary>
        public SolidBrush SelectedBackBrush { get; set; }

        /// <summary>
        /// 前景色
        /// </summary>
        public SolidBrush FontBrush { get; set; }

        /// <summary>
        /// 选中的前景色
        /// </summary>
        public SolidBrush SelectedFontBrush { get; set; }

        /// <summary>
        /// 圆角的填充背景
        /// </summary>
        public SolidBrush RadiusFillBackBrush { get; set; }
        /// <summary>
        ///鼠标滑动时出现的背景
        /// </summary>
        public SolidBrush MouseHoverBackBrush { get; set; }

        /// <summary>
        /// 鼠标滑动时的边框画笔
        /// </summary>
        public Pen MouseHoverBorderPen { get; set; }

        /// <summary>
        /// 绘制边框
        /// </summary>
        public bool IsDrawBorder { get; set; }

        /// <summary>
        /// 是否拥有选择状态
        /// </summary>
        public bool IsHasSelectedStatus { get; set; }

        /// <summary>
        /// Replacing the value repaints at once. The string must follow the per-panel format
        /// described on the field, because DrawBackground decides highlights with substring tests
        /// on it.
        /// </summary>
        public string ChildSelectedId
        {
            get
            {
                return childSelectedId;
            }

            set
            {
                childSelectedId = value;
                InvalidateRegion(this);
            }
        }

        /// <summary>
        /// Raised by OnMouseDown with the clicked item, this panel's Id (not the item's), and the
        /// click location in parent-control coordinates.
        /// </summary>
        public delegate void ButtonClickHander(ChartItem item, string id, Point mousePoint);
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        public event ButtonClickHander ButtonClick;

        /// <summary>
        /// The argument is the ID of the dropdown that changed: "type", "family" or "size".
        /// Listeners read the new value through FontTypeCom, FontFamilyCom or FontSizeCom.
        /// </summary>
        public delegate void FontChangedHandler(string id);

        /// <summary>
        /// 文本字体别改变事件
        /// </summary>
        public event FontChangedHandler FontChanged;

        /// <summary>
        /// Returning false vetoes a click on an image. OnMouseDown then returns before updating the
        /// child selection, raising ButtonClick or repainting, although selectedId may already have
        /// been set for a left button.
        /// </summary>
        public delegate bool SelectedChangedHandler(string id, int index);
        /// <summary>
        ///选择改变事件
        /// </summary>
        public event SelectedChangedHandler SelectedChanged;

        /// <summary>
        /// 文本类别下拉框
        /// </summary>
        public ComboxExChart FontTypeCom { get { return com_text_type; } }

        /// <summary>
        /// 字体名称下拉框
        /// </summary>
        public ComboxExChart FontFamilyCom { get { return com_text_font; } }

        /// <summary>
        /// 字体大小下拉框
        /// </summary>
        public ComboxExChart FontSizeCom { get { return com_text_font_size; } }

        /// <summary>
        /// 添加下拉框
        /// </summary>
        public void AddCombox()
        {
            // CreateCombox already adds each dropdown to Charts, so the three are shown as soon as
            // this method returns, without calling AddComBoxChart.
            this.com_text_type = this.CreateCombox();
            this.com_text_type.ID = "type";
            List<Item> typeItemList = new List<Item>();
            Item item = new Item { Id = 1, Name = "all", ItemText = "全部文本" };
            typeItemList.Add(item);
            item = new Item { Id = 2, Name = "title", ItemText = "标题" };
            typeItemList.Add(item);
            item = new Item { Id = 3, Name = "source", ItemText = "数据来源" };
            typeItemList.Add(item);
            item = new Item { Id = 4, Name = "lenged", ItemText = "图例" };
            typeItemList.Add(item);
            item = new Item { Id = 5, Name = "xy", ItemText = "坐标轴" };
            typeItemList.Add(item);
            item = new Item { Id = 6, Name = "datatag", ItemText = "数值标签" };
            typeItemList.Add(item);

            // The popup is sized for every entry using the first item's height plus 3. With an
            // ItemHeight of 30 and six entries this gives 6 * 30 + 3 = 183.
            this.com_text_type.MenuItemHeight = typeItemList.Count * typeItemList[0].ItemHeight + 3;
            // The initial selection is set before the handler is attached at the next step but
            // one, so this assignment cannot reach Com_text_type_SelectedItemChanged, and
            // curFontTypeId stays null until a later change.
            this.com_text_type.SelectedItem = typeItemList[0];
            this.com_text_type.ItemList = typeItemList;
            this.com_text_type.SelectedItemChanged += Com_text_type_SelectedItemChanged;

            this.com_text_font = this.CreateCombox();
            this.com_text_font.ID = "family";
            List<Item> fontFamilyList = new List<Item>();
            item = new Item { Id = 1, Name = "wryh", ItemText = "微软雅黑" };
            fontFamilyList.Add(item);
            item = new Item { Id = 2, Name = "dx", ItemText = "等线" };
            fontFamilyList.Add(item);
            item = new Item { Id = 3, Name = "fs", ItemText = "仿宋" };
            fontFamilyList.Add(item);
            item = new Item { Id = 4, Name = "ht", ItemText = "黑体" };
            fontFamilyList.Add(item);
            item = new Item { Id = 5, Name = "kt", ItemText = "楷体" };
            fontFamilyList.Add(item);
            item = new Item { Id = 6, Name = "ls", ItemText = "隶书" };
            fontFamilyList.Add(item);
            item = new Item { Id = 6, Name = "st", ItemText = "宋体" };
            fontFamilyList.Add(item);
            item = new Item { Id = 6, Name = "arial", ItemText = "Arial" };
            fontFamilyList.Add(item);
            item = new Item { Id = 6, Name = "tnewroman", ItemText = "Times New Roman" };
            fontFamilyList.Add(item);
            // Nine font entries give a popup of 9 * ItemHeight + 3. The first entry is also the
            // default selection that Reset restores.
            this.com_text_font.MenuItemHeight = fontFamilyList.Count * fontFamilyList[0].ItemHeight + 3;
            this.com_text_font.SelectedItem = fontFamilyList[0];
            this.com_text_font.ItemList = fontFamilyList;
            this.com_text_font.SelectedItemChanged += Com_text_font_SelectedItemChanged;

            this.com_text_font_size = this.CreateCombox();
            this.com_text_font_size.ID = "size";

            List<Item> fontSizeList = new List<Item>();

            item = new Item { Id = 6, Name = "6", ItemText = "6" };
            fontSizeList.Add(item);
            item = new Item { Id = 6, Name = "7", ItemText = "7" };
            fontSizeList.Add(item);
            item = new Item { Id = 8, Name = "8", ItemText = "8" };
            fontSizeList.Add(item);
            item = new Item { Id = 9, Name = "9", ItemText = "9" };
            fontSizeList.Add(item);
            item = new Item { Id = 10, Name = "10", ItemText = "10" };
            fontSizeList.Add(item);
            item = new Item { Id = 11, Name = "11", ItemText = "11" };
            fontSizeList.Add(item);
            item = new Item { Id = 12, Name = "12", ItemText = "12" };
            fontSizeList.Add(item);
            item = new Item { Id = 13, Name = "13", ItemText = "13" };
            fontSizeList.Add(item);
            item = new Item { Id = 14, Name = "14", ItemText = "14" };
            fontSizeList.Add(item);
            item = new Item { Id = 16, Name = "16", ItemText = "16" };
            fontSizeList.Add(item);
            item = new Item { Id = 18, Name = "18", ItemText = "18" };
            fontSizeList.Add(item);
            item = new Item { Id = 20, Name = "20", ItemText = "20" };
            fontSizeList.Add(item);
            item = new Item { Id = 28, Name = "28", ItemText = "28" };
            fontSizeList.Add(item);
            item = new Item { Id = 36, Name = "36", ItemText = "36" };
            fontSizeList.Add(item);

            // Unlike the other two dropdowns, the popup height is fixed at 10 rows although the
            // list has 14 entries.
            this.com_text_font_size.MenuItemHeight = 10 * fontSizeList[0].ItemHeight + 3;
            // Index 4 is the "10" entry. Reset restores the same index, so the two must be changed
            // together.
            this.com_text_font_size.SelectedItem = fontSizeList[4];
            this.com_text_font_size.ItemList = fontSizeList;
            this.com_text_font_size.SelectedItemChanged += new ComboxExChart.SelectedItemChangedHandler(Com_text_font_size_SelectedItemChanged1);

        }



        /// <summary>
        /// 移除下拉框
        /// </summary>
        public void RemoveComBox()
        {
            // The fields keep their references, so AddComBoxChart can put the same dropdowns back
            // later.
            this.Charts.Remove(this.com_text_type);
            this.Charts.Remove(this.com_text_font);
            this.Charts.Remove(this.com_text_font_size);
        }

        /// <summary>
        /// 添加下拉框
        /// </summary>
        public void AddComBoxChart()
        {
            this.Charts.Add(this.com_text_type);
            this.Charts.Add(this.com_text_font);
            this.Charts.Add(this.com_text_font_size);
        }


        /// <summary>
        /// The same pattern is used in all three handlers: ignore a selection whose Name equals the
        /// cached one, otherwise cache it and notify FontChanged with this dropdown's ID.
        /// </summary>
        private void Com_text_font_size_SelectedItemChanged1(Item item)
        {
            if (this.curFontSize == item.Name) return;
            this.curFontSize = item.Name;
            if (this.FontChanged != null) this.FontChanged(this.com_text_font_size.ID);

        }

        private void Com_text_font_SelectedItemChanged(Item item)
        {
            if (this.curFontName == item.Name) return;
            this.curFontName = item.Name;
            if (this.FontChanged != null) this.FontChanged(this.com_text_font.ID);



        }

        private void Com_text_type_SelectedItemChanged(Item item)
        {
            if (this.curFontTypeId == item.Name) return;
            // The field caches the item's Name, not its Id, so the comparison above is by Name.
            this.curFontTypeId = item.Name;
            if (this.FontChanged != null) this.FontChanged(this.com_text_type.ID);



        }

        /// <summary>
        /// 创建图表下拉框
        /// </summary>
        /// <returns></returns>
        private ComboxExChart CreateCombox()
        {
            // The dropdown is registered in Charts before it is returned, and its corner radius is
            // DPI-scaled, unlike this panel's own Radius.
            ComboxExChart combox = new ComboxExChart(this.ParentControl);
            combox.DrapArrowImage = ImageIconManager.Com_arrow;
            combox.IsDrowBorder = true;
            combox.IsRadiusRect = true;
            combox.Radius = DPIHelper.Instance.GetDPIValue(10);
            combox.BorderPen = PenManager.Pen_210_210_210;
            combox.SelectedBackground = BrushManager.Brush_211_225_246;
            combox.MouseClickImage = null;
            combox.MouseHoverImage = null;
            combox.BackImage = null;
            this.Charts.Add(combox);
            return combox;
        }

        public void SetTextTypeSelected(int index)
        {
            this.isTrigger = true;
            this.isTrigger = false;
        }

        /// <summary>
        /// Sets the child selection without raising SelectedChanged or ButtonClick, then repaints
        /// once. The id must follow the same string format that OnMouseDown builds for this panel's
        /// Id.
        /// </summary>
        public void SetSelected(string id, int index = 0)
        {
            this.childSelectedId = id;
            this.childSelectedIndex = index;
            InvalidateRegion(this);
        }

        public void Reset()
        {
            // Restores the defaults chosen in AddCombox: indices 0, 0 and 4. The indices depend on
            // those lists keeping their order and length.
            this.com_text_type.SelectedItem = this.com_text_type.ItemList[0];
            this.com_text_font.SelectedItem = this.com_text_font.ItemList[0];
            this.com_text_font_size.SelectedItem = this.com_text_font_size.ItemList[4];
        }



        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // A zero-height panel draws nothing beyond the base background.
            if (this.Height == 0) return;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.FillRectangle(BackgroundBrush, this.Left, Top, Width, Height / 2);
            if (this.IsDrawBorder) graphics.DrawRectangle(PenManager.Pen_135_135_135, this.ClientRectangle);
            // In rounded mode the body is filled with RadiusFillBackBrush through DrawRadiusRect,
            // with the bottom edge lifted by 1; otherwise BackgroundBrush fills the whole client
            // rectangle.
            if (this.IsRaius)
            {
                DrawRadiusRect(graphics, this.ClientRectangle, RadiusFillBackBrush, 1);
            }
            else
            {
                graphics.FillRectangle(BackgroundBrush, ClientRectangle);
            }

            if (this.ItemList == null || this.ItemList.Count == 0) return;

            for (int i = 0; i < this.ItemList.Count; i++)
            {
                ChartItem item = this.ItemList[i];
                // OnSizeChanged gives zero height to left items that would run into the right-hand
                // buttons, and this check skips drawing them.
                if (item.Rect.Height == 0)continue;

                bool isSelected = item.Id == this.selectedId;
                // A selected item gets a rounded background only in rounded mode and only if the
                // item itself has a selected status.
                if (isSelected && IsRaius && item.IsHasSelectedStatus)
                {
                    DrawRadiusRect(graphics, item.Rect, this.SelectedBackBrush, 0);
                }
                if (item.Id == mouseHoverId && !isSelected)
                {
                    // The hover fill is 2 pixels shorter than the item and is never drawn for
                    // child items or for the selected item.
                    if (!item.IsChild) graphics.FillRectangle(MouseHoverBackBrush, new Rectangle(item.Rect.Left, item.Rect.Top, item.Rect.Width, item.Rect.Height - 2));
                }
                // Items without an ImageList are drawn as text with optional left and right icons;
                // items with one are drawn as a strip of images with a caption underneath.
                if (item.ImageList == null || item.ImageList.Count == 0)
                {
                    #region 绘制单个左右图标文本
                    int x = item.Rect.Left;
                    int width = item.Rect.Width;
                    if (item.LeftImage != null)//绘制左图
                    {
                        int imgWidth = DPIHelper.Instance.GetDPIValue(item.LeftImage.Width);
                        int imageHeight = DPIHelper.Instance.GetDPIValue(item.LeftImage.Height);
                        // The icon sits Padding in from the left edge and is centred vertically.
                        // With Rect.Left 100, Padding 5, Rect.Height 40 and a 16-pixel icon, it
                        // spans x 105 to 121 at Top + 12, and the text area then starts at 121.
                        Rectangle imageRect = new Rectangle(item.Rect.Left + item.Padding, item.Rect.Top + (item.Rect.Height - imageHeight) / 2, imgWidth, imageHeight);
                        graphics.DrawImage(item.LeftImage, imageRect);
                        x = imageRect.Right;
                        width = item.Rect.Right - x;
                    }

                    if (item.RightImage != null)//绘制右图
                    {
                        int imgWidth = DPIHelper.Instance.GetDPIValue(item.RightImage.Width);
                        int imageHeight = DPIHelper.Instance.GetDPIValue(item.RightImage.Height);
                        // The right icon mirrors the left one, and the text area is narrowed to
                        // end at the icon's left edge, so the text is centred between the two
                        // icons.
                        Rectangle imageRect = new Rectangle(item.Rect.Right - imgWidth - item.Padding, item.Rect.Top + (item.Rect.Height - imageHeight) / 2, imgWidth, imageHeight);
                        graphics.DrawImage(item.RightImage, imageRect);
                        width = imageRect.Left - x;
                    }

                    Rectangle textRect = new Rectangle(x, item.Rect.Top, width, item.Rect.Height);
                    graphics.DrawString(item.Text, FontHelper.GetCurrentFont(isSelected && item.IsHasSelectedStatus, true, false), (isSelected && item.IsHasSelectedStatus) ? this.SelectedFontBrush : this.FontBrush, textRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    #endregion
                }
                else
                {
                    #region 绘制图标集合
                    int width = 0;
                    int x = item.Rect.Left;
                    // When the item has text, 20 DPI-scaled pixels at the bottom are reserved for
                    // the caption, and images are centred vertically in the space above it.
                    int textHeight = string.IsNullOrEmpty(item.Text) ? 0 : DPIHelper.Instance.GetDPIValue(20);
                    int padding = 0;
                    switch (item.Postion)
                    {
                        case ImagePostion.Up:
                            // Each image is centred in a slot of Rect.Width / count, but x
                            // advances by the image width rather than the slot width. With width
                            // 120, three 24-pixel images and a slot of 40, the images start at
                            // Left + 8, Left + 32 and Left + 56. OnMouseMove and OnMouseDown
                            // repeat this arithmetic, so all three must change together.
                            width = item.Rect.Width / item.ImageList.Count;
                            for (int k = 0; k < item.ImageList.Count; k++)
                            {
                                // This padding is set only in the Up branch and later moves the
                                // caption down by 4 scaled pixels; for other positions it stays 0.
                                padding = DPIHelper.Instance.GetDPIValue(4);
                                Image image = item.ImageList[k];
                                int imgWidth = DPIHelper.Instance.GetDPIValue(image.Width);
                                int imageHeight = DPIHelper.Instance.GetDPIValue(image.Height);
                                Rectangle imageRect = new Rectangle(x + (width - imgWidth) / 2, item.Rect.Top + (item.Rect.Height - textHeight - imageHeight) / 2, imgWidth, imageHeight);
                                // The disabled image list is used only when the item is disabled
                                // and the list has exactly one image per entry in ImageList;
                                // otherwise the normal image is drawn.
                                if (!item.IsEnable && item.ImageEnableList != null && item.ImageEnableList.Count == item.ImageList.Count) graphics.DrawImage(item.ImageEnableList[k], imageRect);
                                else
                                    graphics.DrawImage(image, imageRect);
                                if (!item.IsSeparator)
                                {
                                    // Multi-select panels highlight an image when its index equals
                                    // childSelectedIndex and the item's id occurs anywhere in the
                                    // combined childSelectedId string.
                                    if (this.childSelectedIndex == k && (this.childSelectedId.Contains(item.Id) && (this.Id == "gridline" || this.Id == "textset")))
                                    {
                                        // The highlight box is the image inset by 1 pixel on every
                                        // side, or the whole item Rect when IsUserRect is set.
                                        Rectangle chartRect = item.IsUserRect ? item.Rect : new Rectangle(imageRect.Left + 1, imageRect.Top + 1, imageRect.Width - 2, imageRect.Height - 2);
                                        if (item.SelectedBackground != null) graphics.FillRectangle(item.SelectedBackground, chartRect);
                                        graphics.DrawRectangle(this.MouseHoverBorderPen, chartRect);
                                    }
                                    else if (this.Id== "charttype")
                                    {
                                        // In "charttype" the quartile item is highlighted whenever
                                        // "quartile" appears in the string. Any other item is
                                        // highlighted when its id equals the string with
                                        // "quartile" removed and its index matches
                                        // childSelectedIndex.
                                        if(this.childSelectedId.Contains("quartile")&& item.Id== "quartile")
                                        {
                                            Rectangle chartRect = item.IsUserRect ? item.Rect : new Rectangle(imageRect.Left + 1, imageRect.Top + 1, imageRect.Width - 2, imageRect.Height - 2);
                                            if (item.SelectedBackground != null) graphics.FillRectangle(item.SelectedBackground, chartRect);
                                            graphics.DrawRectangle(this.MouseHoverBorderPen, chartRect);
                                        }else if(this.childSelectedIndex == k && item.Id == this.childSelectedId.Replace("quartile", ""))
                                        {
                                            Rectangle chartRect = item.IsUserRect ? item.Rect : new Rectangle(imageRect.Left + 1, imageRect.Top + 1, imageRect.Width - 2, imageRect.Height - 2);
                                            if (item.SelectedBackground != null) graphics.FillRectangle(item.SelectedBackground, chartRect);
                                            graphics.DrawRectangle(this.MouseHoverBorderPen, chartRect);
                                        }
                                        else
                                        {
                                            // Hover boxes on "charttype" images appear only for
                                            // enabled items, whereas the generic hover branch
                                            // below ignores IsEnable.
                                            if (item.Id == this.mouseHoverId && this.childImageIndex == k && item.IsEnable)
                                            {
                                                Rectangle chartRect = item.IsUserRect ? item.Rect : new Rectangle(imageRect.Left + 1, imageRect.Top + 1, imageRect.Width - 2, imageRect.Height - 2);
                                                if (item.MouseHoverBackground != null) graphics.FillRectangle(item.MouseHoverBackground, chartRect);
                                                graphics.DrawRectangle(this.MouseHoverBorderPen, chartRect);
                                            }
                                        }
                                       
                                    }
                                    else if (this.childSelectedIndex == k && item.Id == this.childSelectedId)
                                    {
                                        Rectangle chartRect = item.IsUserRect ? item.Rect : new Rectangle(imageRect.Left + 1, imageRect.Top + 1, imageRect.Width - 2, imageRect.Height - 2);
                                        if (item.SelectedBackground != null) graphics.FillRectangle(item.SelectedBackground, chartRect);
                                        graphics.DrawRectangle(this.MouseHoverBorderPen, chartRect);
                                    }
                                    else
                                    {
                                        if (item.Id == this.mouseHoverId && this.childImageIndex == k)
                                        {
                                            Rectangle chartRect = item.IsUserRect ? item.Rect : new Rectangle(imageRect.Left + 1, imageRect.Top + 1, imageRect.Width - 2, imageRect.Height - 2);
                                            if (item.MouseHoverBackground != null) graphics.FillRectangle(item.MouseHoverBackground, chartRect);
                                            graphics.DrawRectangle(this.MouseHoverBorderPen, chartRect);
                                        }
                                    }
                                }
                                x += imageRect.Width;
                            }
                            break;
                        // Other image positions draw no images and no highlights, but the caption
                        // below is still drawn and stored.
                        case ImagePostion.Down:
                            break;
                        case ImagePostion.Left:
                            break;
                        case ImagePostion.Right:
                            break;
                        case ImagePostion.Center:
                            break;
                    }

                    // The caption rectangle is saved in item.TextRect so that OnMouseDown can
                    // ignore clicks that land on the caption.
                    Rectangle tr = new Rectangle(item.Rect.Left, item.Rect.Bottom - textHeight + padding, item.Rect.Width, textHeight);
                    item.TextRect = tr;
                    graphics.DrawString(item.Text, FontHelper.GetCurrentFont(isSelected && this.IsHasSelectedStatus, true, false), (isSelected && item.IsHasSelectedStatus) ? this.SelectedFontBrush : this.FontBrush, tr, StringFormatManager.StringFormat_VCenter_HCenter);
                    #endregion
                }
            }
        }

        /// <summary>
        /// Builds a shape with rounded top corners and a square bottom: the top-left arc, top edge,
        /// top-right arc, right side, bottom edge and left side. GraphicsPath joins each new
        /// segment to the previous end point, so the small gap on the right between Bottom - Radius
        /// - padding and Bottom - padding is closed by a straight line.
        /// </summary>
        private void DrawRadiusRect(Graphics g, Rectangle rect, SolidBrush brush, int padding)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddArc(rect.Left, rect.Top, Radius, Radius, 180, 90);
            path.AddLine(rect.Left + Radius, rect.Top, rect.Right - Radius, rect.Top);
            path.AddArc(rect.Right - Radius, rect.Top, Radius, Radius, 270, 90);
            path.AddLine(rect.Right, rect.Top + Radius, rect.Right, rect.Bottom - Radius - padding);
            // padding lifts the bottom edge. The panel background passes 1, while a selected
            // item's background passes 0 and fills to its full bottom.
            path.AddLine(rect.Right, rect.Bottom - padding, rect.Left, rect.Bottom - padding);
            path.AddLine(rect.Left, rect.Bottom - Radius - padding, rect.Left, rect.Top + Radius);
            path.CloseFigure();
            g.FillPath(brush, path);
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // The image index is reset on every move, so it stays -1 unless this pass finds an
            // image under the pointer.
            this.childImageIndex = -1;
            if (this.ItemList != null)
            {
                for (int i = 0; i < this.ItemList.Count; i++)
                {
                    ChartItem item = this.ItemList[i];
                    // The first non-separator item containing the pointer wins. When the pointer
                    // is over no item, mouseHoverId keeps its old value until OnMouseLeave clears
                    // it.
                    if (!item.Rect.Contains(e.Location) || item.IsSeparator) continue;
                    this.mouseHoverId = item.Id;
                    if (item.ImageList != null && item.ImageList.Count > 0)
                    {
                        int x = item.Rect.Left;
                        int textHeight = string.IsNullOrEmpty(item.Text) ? 0 : DPIHelper.Instance.GetDPIValue(20);
                        int w = item.Rect.Width / item.ImageList.Count;
                        for (int k = 0; k < item.ImageList.Count; k++)
                        {
                            // Items with ids "s1" to "s4" never get an image-level hover index, so
                            // only the whole-item hover applies to them.
                            if (item.Id == "s1" || item.Id == "s2" || item.Id == "s3" || item.Id == "s4") continue;
                            Image image = item.ImageList[k];
                            int imgWidth = DPIHelper.Instance.GetDPIValue(image.Width);
                            int imageHeight = DPIHelper.Instance.GetDPIValue(image.Height);
                            // This is the same slot arithmetic as DrawBackground; unlike
                            // OnMouseDown, it ignores IsUserRect.
                            Rectangle imageRect = new Rectangle(x + (w - imgWidth) / 2, item.Rect.Top + (item.Rect.Height - textHeight - imageHeight) / 2, imgWidth, imageHeight);
                            if (imageRect.Contains(e.Location))
                            {
                                this.childImageIndex = k;
                                break;
                            }
                            x += imageRect.Width;
                        }
                    }
                    break;
                }
            }

            // Repaints after every move so that hover boxes follow the pointer.
            InvalidateRegion(this);
        }

        public override void OnMouseHover(object sender, MouseEventArgs e)
        {
            base.OnMouseHover(sender, e);
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            this.mouseHoverId = "";
            this.childImageIndex = -1;
            // Restores the cursor that OnMouseDown switches to Hand when an image is clicked.
            this.ParentControl.Cursor = Cursors.Default;
            InvalidateRegion(this);
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            // ItemList must already be set when clicks arrive, because this loop reads it without
            // the null check that OnMouseMove performs.
            for (int i = 0; i < this.ItemList.Count; i++)
            {
                ChartItem item = this.ItemList[i];
                // Clicks on separators and on an image item's caption area (TextRect, set during
                // drawing) are ignored.
                if (!item.Rect.Contains(e.Location) || item.IsSeparator || item.TextRect.Contains(e.Location)) continue;
                // Only left-positioned buttons other than "displaytype" become the whole-item
                // selection; right-positioned buttons never change selectedId.
                if (item.ButtonPos == ButtonPostion.Left && item.Id!="displaytype")
                    this.selectedId = item.Id;
                // Plain items always raise ButtonClick. Image items raise it only when the click
                // hits one of their images.
                bool ckeckChanged = true;
                if (item.ImageList != null && item.ImageList.Count > 0)
                {
                    ckeckChanged = false;
                    int x = item.Rect.Left;
                    int width = item.Rect.Width / item.ImageList.Count;
                    int textHeight = string.IsNullOrEmpty(item.Text) ? 0 : DPIHelper.Instance.GetDPIValue(20);
                    for (int k = 0; k < item.ImageList.Count; k++)
                    {
                        Image image = item.ImageList[k];
                        int imgWidth = DPIHelper.Instance.GetDPIValue(image.Width);
                        int imageHeight = DPIHelper.Instance.GetDPIValue(image.Height);
                        // With IsUserRect every image uses the whole item Rect as its hit area, so
                        // index 0 always wins.
                        Rectangle imageRect = item.IsUserRect ? item.Rect : new Rectangle(x + (width - imgWidth) / 2, item.Rect.Top + (item.Rect.Height - textHeight - imageHeight) / 2, imgWidth, imageHeight);
                        // x is advanced before the hit test so that the continue below keeps later
                        // images at their drawn positions.
                        x += imageRect.Width;
                        if (!imageRect.Contains(e.Location)) continue;

                        this.ParentControl.Cursor = Cursors.Hand;
                        if (imageRect.Contains(e.Location))
                        {
                            if (SelectedChanged != null)
                            {
                                bool b = SelectedChanged(item.Id, k);
                                if (!b) return;
                            }
                            if (item.IsHasSelectedStatus)
                            {
                                // Multi-select toggling, for example: "" then click a gives "a";
                                // click b gives "ab"; click a again gives "b"; click "none" gives
                                // "none". Because Contains and Replace are used, no item id may be
                                // a substring of another.
                                if (this.Id == "gridline" || this.Id == "textset")//多选
                                {
                                    if (item.Id == "none")
                                        this.childSelectedId = item.Id;
                                    else
                                    {
                                        if (this.childSelectedId.Contains("none"))
                                            this.childSelectedId = this.childSelectedId.Replace("none", "");
                                        if (this.childSelectedId.Contains(item.Id))
                                            this.childSelectedId = this.childSelectedId.Replace(item.Id, "");
                                        else
                                            this.childSelectedId += item.Id;
                                    }
                                }else if (this.Id == "charttype")
                                {
                                    // Chart type: "quartile" toggles on and off. Any other enabled
                                    // id replaces the selection but keeps an existing quartile
                                    // suffix. For example, "quartile" then clicking X gives
                                    // "Xquartile", and clicking quartile again gives "X".
                                    if (item.IsEnable)
                                    {
                                        if (item.Id == "quartile" && !this.childSelectedId.Contains("quartile"))
                                            this.childSelectedId += item.Id;
                                        else if(item.Id == "quartile" && this.childSelectedId.Contains("quartile"))
                                            this.childSelectedId = this.childSelectedId.Replace("quartile", "");
                                        else
                                        {
                                            if (this.childSelectedId.Contains("quartile"))
                                                this.childSelectedId = item.Id + "quartile";
                                            else
                                                this.childSelectedId = item.Id;
                                        }
                                    }
                                }
                                else
                                {
                                    // Every other panel keeps a single child selection, replaced
                                    // on each click.
                                    this.childSelectedId = item.Id;
                                }
                                // The index is stored even when a disabled "charttype" item left
                                // the id unchanged.
                                this.childSelectedIndex = k;
                            }
                            ckeckChanged = true;
                            break;
                        }
                    }
                }
                if (this.ButtonClick != null && ckeckChanged) this.ButtonClick(this.ItemList[i], this.Id, e.Location);
                // Only the first item containing the click is handled.
                break;
            }
            InvalidateRegion(this);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            int x = Left;
            // In text-settings mode the dropdowns are laid out first, and buttons start 4 scaled
            // pixels after the size box. Assuming GetDPIValue returns its argument unchanged and
            // Left is 0, the dropdowns span 10 to 90, 100 to 248 and 258 to 308, and x becomes
            // 312.
            if (this.Id == "textset")
            {
                // The dropdowns collapse to zero height when the panel itself has no height.
                int h = Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0;
                int padding = DPIHelper.Instance.GetDPIValue(10);
                this.com_text_type.ClientRectangle = new Rectangle(this.Left + padding, this.Top + (Height - h) / 2, DPIHelper.Instance.GetDPIValue(80), h);
                this.com_text_font.ClientRectangle = new Rectangle(this.com_text_type.Right + padding, this.com_text_type.Top, DPIHelper.Instance.GetDPIValue(148), this.com_text_type.Height);
                this.com_text_font_size.ClientRectangle = new Rectangle(this.com_text_font.Right + padding, this.com_text_type.Top, DPIHelper.Instance.GetDPIValue(50), this.com_text_type.Height);
                x = this.com_text_font_size.Right + DPIHelper.Instance.GetDPIValue(4);
            }
            if (this.ItemList != null && this.ItemList.Count > 0)
            {
                //右边按钮
                int right = Right;
                // Right buttons are placed from the end of ItemList until the first left button.
                // With Right at 500, a last item 60 wide and a previous item 40 wide, both with
                // Margin 5, they start at 435 and 390. ItemList must therefore list all left
                // buttons before all right ones.
                for (int i = this.ItemList.Count - 1; i >= 0; i--)
                {
                    ChartItem item = this.ItemList[i];
                    if (item.ButtonPos == ButtonPostion.Left)
                    {
                        break;
                    }
                    right = right - item.Margin - item.Width;
                    // The top is offset by Padding and the height reduced by the same amount, so
                    // the bottom stays flush with the panel's bottom.
                    item.Rect = new Rectangle(right, this.Top + item.Padding, item.Width, Height - item.Padding);
                }

                //左边按钮
                int textsetX = x;
                for (int i = 0; i < this.ItemList.Count; i++)
                {
                    ChartItem item = this.ItemList[i];
                    if (i == 0)
                        textsetX += item.Margin;
                    if (item.ButtonPos == ButtonPostion.Right)
                    {
                        break;
                    }
                    // Child items also lose Padding at the bottom, making them shorter than
                    // top-level buttons.
                    int height = item.IsChild ? Height - item.Padding * 2 : Height - item.Padding;
                    int tx = textsetX + item.Margin;
                    // A left button that would reach within 4 pixels of the right-hand buttons
                    // gets zero height. Rectangle.Contains is then false for every point, so it is
                    // neither drawn nor clickable.
                    if (tx + item.Width > right - 4)
                        height = 0;
                    item.Rect = new Rectangle(tx, this.Top + item.Padding, item.Width, height);
                    textsetX += item.Width + item.Margin;
                }
            }


            InvalidateRegion(this);
        }

        /// <summary>
        /// Detaches and disposes each dropdown and then nulls it, so a repeated call skips that
        /// work. Clearing the three events releases subscribers that would otherwise stay
        /// referenced.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (this.com_text_type != null)
            {
                this.com_text_type.SelectedItemChanged -= Com_text_type_SelectedItemChanged;
                this.com_text_type.Dispose();
                this.com_text_type = null;
            }

            if (this.com_text_font != null)
            {
                this.com_text_font.SelectedItemChanged -= Com_text_font_SelectedItemChanged;
                this.com_text_font.Dispose();
                this.com_text_font = null;
            }

            if (this.com_text_font_size != null)
            {
                this.com_text_font_size.SelectedItemChanged -= Com_text_font_size_SelectedItemChanged1;
                this.com_text_font_size.Dispose();
                this.com_text_font_size = null;
            }

            ButtonClick = null;
            FontChanged = null;
            SelectedChanged = null;
        }
    }
}
