/*
 * Draws a vertical, scrollable list on a ChartBase surface. The list holds either text rows and
 * separator lines from itemList or, when IsItemImage is set, the images in ItemImageList. The
 * visible part is the index window startIndex..lastIndex: DrawBackground paints it, and the scroll
 * bar, wheel, keyboard and hit-testing handlers move it before calling InvalidateRegion.
 * SetSrcollBar decides whether the scroll bar shows and resets the window to the top, so it runs
 * after list changes made through this class and after resizes. The selected row is selectedItem
 * or selectedImage, while movingSelectedItemIndex marks the row under the mouse or the keyboard
 * highlight. Pressing and releasing on the delete button of the selected row removes it, raising
 * DeleteItemBefore, which may veto, and then DeleteItem.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.UI.CommonChart;
using System.Drawing;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls.BC
{
    /// <summary>
    /// Rows are stacked top to bottom with no gap: a Text row takes ItemHeight pixels, a separator
    /// takes LineHeight + 1, and an image takes its DPI-scaled height. Scrolling is counted in
    /// rows, not pixels, using the height of the first row or image for all of them.
    /// </summary>
    public class MenuItem : ChartBase
    {
        /// <summary>
        /// Sizes pass through DPIHelper so the 26-pixel icon column and the 104-pixel visible
        /// height scale with the display. The list field is set directly rather than through
        /// ItemList, so no scroll-bar layout happens yet; IniScrollBar must run before anything
        /// that reaches SetSrcollBar or the scroll-bar properties, which use vScrollBar without a
        /// null check.
        /// </summary>
        public MenuItem()
            : base()
        {
            IsDrawBottomLine = true;
            iconWidth = DPIHelper.Instance.GetDPIValue(26);
            itemList = new List<Item>();
            MenuItemHeight =  DPIHelper.Instance.GetDPIValue(104);
            IniScrollBar();
            IniStyle();

            // The tooltip is shown by OnMouseHover for rows whose text was cut short at the last
            // paint; it appears after 100 ms and hides after 5 seconds.
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 100;
            toolTip.ReshowDelay = 0;

            Delete_Image = ImageIconManager.Tree_Delete_Nomal_Image;
            Delete_Hover_Image = ImageIconManager.Tree_Delete_Focus_Image;
            Delete_Click_Image = ImageIconManager.Tree_Delete_Clicked_Image;

            // With this default, deleting a row selects the row that moves into its index, or the
            // new last row when the last one was removed.
            IsAutoSetSelectedItemAfterDeleteItem = true;
            ItemImageList = new List<Image>();
        }

        #region 初始化
        /// <summary>
        /// The scroll bar is added to the inherited Charts collection and starts hidden;
        /// SetSrcollBar shows it only when the content is taller than MenuItemHeight. Its
        /// PositionChanged event is the path by which a change of bar position moves the row
        /// window.
        /// </summary>
        void IniScrollBar()
        {
            vScrollBar = new CalveTor.UI.CommonChart.VScrollBar() { ParentControl = ParentControl };
            Charts.Add(vScrollBar);
            vScrollBar.Visible = false;
            vScrollBar.PositionChanged += new CalveTor.UI.CommonChart.VScrollBar.PositionChangedHandle(vScrollBar_PositionChanged);
        }

        /// <summary>
        /// Default colours. Any of these may later be set to null, and the drawing code checks for
        /// null and skips the matching fill or line.
        /// </summary>
        void IniStyle()
        {
            BackgroundBrush = CalveTor.UI.Base.BrushManager.Brush_247_247_247;
            SelectedBackgroundBrush = CalveTor.UI.Base.BrushManager.Brush_249_107_39;
            SelectedFontBrush = CalveTor.UI.Base.BrushManager.Brush_255_255_255;
            FontBrush = CalveTor.UI.Base.BrushManager.Brush_73_73_73;
            SeperatePenAbove = CalveTor.UI.Base.PenManager.Pen_217_217_217;
            SeperatePenBelow = CalveTor.UI.Base.PenManager.Pen_255_255_255;
            BorderPen = CalveTor.UI.Base.PenManager.Pen_153_153_153;

            EnabledFontBrush = CalveTor.UI.Base.BrushManager.Brush_179_179_179;
        }
        #endregion

        #region 滚动条移动后
        /// <summary>
        /// The bar position is taken as the index of the first visible row. With rows of 26 pixels
        /// and MenuItemHeight 104, position 3 gives startIndex 3, lastIndex 3 + 104 / 26 = 7 and an
        /// offset of 78 pixels. Because DrawBackground includes lastIndex, the window holds one row
        /// more than fits, and rows past the end of the list are skipped there. Image mode does the
        /// same with the first image height.
        /// </summary>
        void vScrollBar_PositionChanged(int pos)
        {
            if (IsItemImage)
            {
                // Returns before the first image is read and its height used as a divisor, so an
                // empty image list leaves the window unchanged.
                if (ItemImageList == null || ItemImageList.Count == 0) return;
                vsMovingHeight = pos * ItemImageList[0].Height;
                startIndex = pos;
                lastIndex = pos + MenuItemHeight / ItemImageList[0].Height;
                InvalidateRegion(this);
                return;
            }
            // Same guard for text rows: no division by the first row height when the list is
            // empty.
            if (itemList.Count == 0) return;

            vsMovingHeight = pos * itemList[0].ItemHeight;
            startIndex = pos;
            lastIndex = pos + MenuItemHeight / itemList[0].ItemHeight;
            InvalidateRegion(this);
        }
        #endregion

        #region 画背景
        /// <summary>
        /// Paints the window startIndex..lastIndex from Top downward. In text mode it also stores
        /// each painted row's TextRect and the delete button's delRect, and the mouse handlers
        /// hit-test against these, so hit testing reflects the last paint. An empty list returns
        /// before the background fill, leaving only what the base class drew.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            if (!Visible) return;
            if (IsItemImage)
            {
                if (ItemImageList == null || ItemImageList.Count == 0) return;
            }
            else
            {
                if (itemList == null || itemList.Count == 0) return;
            }


            if (BackgroundBrush != null) graphics.FillRectangle(BackgroundBrush, ClientRectangle);

            // h is the height of rows already painted in text mode and is added to t; image mode
            // advances t directly instead.
            int h = 0;
            int t = Top;
            // When the control sits at Top 0 the rows start one pixel lower, the same case in
            // which the top border may be drawn along y = 0.
            if (Top == 0) t = 1;

            if (IsItemImage)
            {
                // Each image is drawn at its DPI-scaled size. The image at movingSelectedItemIndex
                // is replaced by the entry at the same index in ItemImageSelectedList, so that
                // list is read in parallel with ItemImageList.
                for (int i = startIndex; i <= lastIndex; i++)
                {
                    if (i > ItemImageList.Count - 1)
                    {
                        break;
                    }
                    Image image = ItemImageList[i];
                    Rectangle rect = new Rectangle(Left, t,
                        DPIHelper.Instance.GetDPIValue(image.Width), DPIHelper.Instance.GetDPIValue(image.Height));
                    t += DPIHelper.Instance.GetDPIValue(image.Height);
                    graphics.DrawImage(movingSelectedItemIndex == i ? ItemImageSelectedList[i] : image, rect);
                }
            }
            else
            {
                for (int i = startIndex; i <= lastIndex; i++)
                {
                    if (i > itemList.Count - 1)
                    {
                        break;
                    }
                    Item item = itemList[i];
                    // TextRect spans the full Width, including the strip under a visible scroll
                    // bar, and is what OnMouseDown and OnMouseMove test the pointer against.
                    item.TextRect = new Rectangle(Left, t + h, Width, item.ItemHeight);

                    if (item.Item_Type == Item.ItemType.Text)
                    {
                        bool isSelected = false;
                        int itemRectWidth = 0;
                        // While keys drive the highlight, the highlighted row gets a background 2
                        // pixels narrower than the row, but isSelected stays false; otherwise the
                        // row that is selectedItem is marked selected. A row that is neither keeps
                        // itemRectWidth at 0, so the fill below paints nothing.
                        if (isKeyDown && movingSelectedItemIndex == i && isShowSelctedItem)
                        {
                            itemRectWidth = item.TextRect.Width - 2;
                        }
                        else
                        {
                            if (selectedItem == item)
                            {
                                isSelected = true;
                            }
                        }


                        if (SelectedBackgroundBrush != null)
                        {
                            if (isSelected)
                                itemRectWidth = vScrollBar.Visible ? item.TextRect.Width - 3 - vScrollBar.Width : item.TextRect.Width - 2;

                            Rectangle itemRect = new Rectangle(item.TextRect.Left + 1, t + h, itemRectWidth, item.TextRect.Height);

                            graphics.FillRectangle(SelectedBackgroundBrush, itemRect);
                        }

                        // Width left for the text; the icon column and the delete button each take
                        // their share from it below, and x moves right past the icon.
                        int width = vScrollBar.Visible ? Width - 2 - vScrollBar.Width : Width - 2;
                        int x = Left;

                        if (IsShowIcon)
                        {
                            Rectangle iconRect = new Rectangle(Left, item.TextRect.Top, iconWidth, item.TextRect.Height);

                            if (IconBackground != null)
                                graphics.FillRectangle(IconBackground, iconRect);

                            // The icon is Icon by default, SelectedIcon when the item is Checked,
                            // and, with IsAlwaysShow set, also SelectedIcon for the selected row.
                            // The single & on two booleans evaluates both sides but yields the
                            // same result as &&.
                            Image icon = item.Icon != null ? item.Icon : null;

                            if (item.SelectedIcon != null && item.Checked)
                                icon = item.SelectedIcon;

                            if (IsAlwaysShow)
                            {
                                if (item.SelectedIcon != null & isSelected)
                                    icon = item.SelectedIcon;
                            }

                            if (icon != null)
                            {
                                // Centres the scaled icon in the icon column: a 26-pixel column
                                // and a 16-pixel icon give an offset of (26 - 16) / 2 = 5 pixels.
                                Rectangle image = new Rectangle(iconRect.Left + (iconRect.Width - DPIHelper.Instance.GetDPIValue(icon.Width)) / 2, t + h + (iconRect.Height - DPIHelper.Instance.GetDPIValue(icon.Height)) / 2,
                                    DPIHelper.Instance.GetDPIValue(icon.Width), DPIHelper.Instance.GetDPIValue(icon.Height));

                                graphics.DrawImage(icon, image);
                            }
                            width -= iconWidth;
                            x += iconWidth;
                        }

                        // The delete button sits 20 pixels in from the row's right edge, moved
                        // further left by the bar width when the scroll bar has a non-zero height.
                        // delRect is one shared field rewritten for every painted row; OnMouseDown
                        // uses only its Left and Width, together with the selected row's top and
                        // height.
                        if (IsShowDeleteButton)
                        {
                            // The selected row gets its own delete image; GetDeleteImage lets a
                            // pending click or hover override that choice.
                            Image deleteImage = GetDeleteImage(selectedItem == item);
                            int left = item.TextRect.Right - 20;
                            if (vScrollBar.ClientRectangle.Height > 0)
                                left -= vScrollBar.ClientRectangle.Width;
                            delRect = new Rectangle(left,
                                item.TextRect.Top + (item.TextRect.Height - deleteImage.Height) / 2, deleteImage.Width, deleteImage.Height);

                            if (deleteImage != null)
                                graphics.DrawImage(deleteImage, delRect);

                            width -= 20;
                        }
                        // When FontHelper.IsContainsCharacters is true for the text, the text box
                        // moves down 2 pixels, and the same flag is passed to GetCurrentFont when
                        // no TextFont is set.
                        bool isContainsCharacters = CalveTor.UI.Module.Analysis.Table.FontHelper.IsContainsCharacters(item.ItemText);
                        Rectangle itemTextRect = new Rectangle(x + 2, isContainsCharacters ? item.TextRect.Top + 2 : item.TextRect.Top, width, item.TextRect.Height);

                        // With IsShowNo the row number is prefixed, so Index 3 and text "Sales"
                        // give "3.Sales"; the prefix counts toward the width measured for the
                        // ellipsis test.
                        string itemName = IsShowNo ? item.Index.ToString() + "." + item.ItemText : item.ItemText;

                        Font itemFont = TextFont == null ? CalveTor.UI.Module.Analysis.Table.FontHelper.GetCurrentFont(false, isContainsCharacters, false) : TextFont;
                        // The per-item IsShowEllipsis flag records whether the measured text is
                        // wider than its box at this paint; OnMouseHover reads it to decide on the
                        // tooltip, so it is current only for rows that have been painted.
                        item.IsShowEllipsis = FontManager.CurrentFont.MeasureString(itemName, itemFont).Width > itemTextRect.Width;
                        // Selected and key-highlighted rows use SelectedFontBrush; a row whose
                        // Enabled is false is drawn with EnabledFontBrush whatever its selection.
                        SolidBrush fontBrush = (isSelected || (isKeyDown && movingSelectedItemIndex == i)) ? SelectedFontBrush : FontBrush;
                        if (!item.Enabled) fontBrush = EnabledFontBrush;
                        if (fontBrush != null)
                            graphics.DrawString(itemName, itemFont, fontBrush, itemTextRect, CalveTor.UI.Module.Analysis.Table.FontHelper.GetStringFormat(CalveTor.UI.Module.Analysis.Table.FontHelper.Anthor.Left));

                        // Only text rows advance h by ItemHeight; separators advance it in the
                        // branch below.
                        h += item.ItemHeight;
                    }
                    else
                    {
                        // A separator is two one-pixel lines in different pens, one directly below
                        // the other, at the middle of LineHeight, running from Left + 8 to x =
                        // Width - 5.
                        if (SeperatePenAbove != null)
                        {
                            graphics.DrawLine(SeperatePenAbove, Left + 8, t + h + item.LineHeight / 2, Width - 5, t + h + item.LineHeight / 2);
                        }

                        if (SeperatePenBelow != null)
                        {
                            graphics.DrawLine(SeperatePenBelow, Left + 8, t + h + item.LineHeight / 2 + 1, Width - 5, t + h + item.LineHeight / 2 + 1);
                        }

                        h += item.LineHeight + 1;
                    }
                }
            }

            if (BorderPen != null)
            {
                if (Top == 0 && IsDrawTopLine)
                    graphics.DrawLine(BorderPen, Left, Top, Right, Top);
                graphics.DrawLine(BorderPen, Left, Top, Left, Bottom);
             
                {
                    graphics.DrawLine(BorderPen, Right-2, Top, Right - 2, Bottom);
                }

                if (IsDrawBottomLine)
                    graphics.DrawLine(BorderPen, Left, Bottom - 1, Right, Bottom - 1);

            }
        }

        /// <summary>
        /// The selected row shows Delete_Image and other rows Delete_Hover_Image. A pending click
        /// switches every row to Delete_Click_Image, and the hover flag is checked last, so it wins
        /// over the click.
        /// </summary>
        Image GetDeleteImage(bool isSelected)
        {
            Image deleteImage = isSelected ? Delete_Image : Delete_Hover_Image;
            if (isDeleteClick) deleteImage = Delete_Click_Image;
            if (isDeleteHover) deleteImage = Delete_Hover_Image;

            return deleteImage;
        }
        #endregion

        #region 属性
        /// <summary>
        /// Lets SelectedIcon appear for the selected row as well as for checked rows.
        /// </summary>
        public bool IsAlwaysShow { get; set; }
        public bool IsZeroToDefaultImage { get; set; }
        public Image DefaultImage { get; set; }

        List<Item> itemList;
        /// <summary>
        /// Setting the list runs SetSrcollBar, which lays out the scroll bar and resets the window
        /// to the top. A null list only hides the bar and keeps the old window; DrawBackground then
        /// returns early. The list is kept by reference, so items the caller adds to it directly
        /// are not seen by the scroll-bar layout until AddItem, Remove, a resize or another
        /// assignment.
        /// </summary>
        public List<Item> ItemList
        {
            get { return itemList; }
            set
            {
                itemList = value;
                if (value == null)
                {
                    if (vScrollBar != null) vScrollBar.Visible = false;
                }
                else
                    SetSrcollBar();
            }
        }


        public delegate void SelectedItemChangedHandler(Item item);
        /// <summary>
        /// Raised only by the SelectedItem setter and only with a non-null item; hovering and
        /// keyboard moves change the selection without it.
        /// </summary>
        public event SelectedItemChangedHandler SelectedItemChanged;

        public delegate void DeleteItemHandler(Item item);
        /// <summary>
        /// Raised after a row has been removed and the next selection applied.
        /// </summary>
        public event DeleteItemHandler DeleteItem;

        public delegate bool DeleteItemBeforeHandler(Item item);
        /// <summary>
        /// A false return cancels the deletion; with several handlers attached, only the last
        /// handler's return value counts.
        /// </summary>
        public event DeleteItemBeforeHandler DeleteItemBefore;

        public delegate void SelectedImageChangedHandler(Image image, int index);
        /// <summary>
        /// Raised by OnMouseDown with the clicked image and its index in ItemImageList.
        /// </summary>
        public event SelectedImageChangedHandler SelectedImageChanged;

        Item selectedItem;
        /// <summary>
        /// Assigning raises SelectedItemChanged and then calls SetShowSelectedIndex, which looks
        /// the row up by ItemText, so among rows with equal text the first one is the one scrolled
        /// to. Null clears the selection without an event or repaint.
        /// </summary>
        public Item SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                if (SelectedItemChanged != null && selectedItem != null)
                {
                    SelectedItemChanged(selectedItem);
                }

                if (selectedItem != null)
                    SetShowSelectedIndex(selectedItem.ItemText);
            }
        }

        Image selectedImage;
        /// <summary>
        /// Only repaints; SelectedImageChanged is raised by OnMouseDown, not here.
        /// </summary>
        public Image SelectedImage
        {
            get { return selectedImage; }
            set
            {
                selectedImage = value;
                InvalidateRegion(this);
            }
        }

        /// <summary>
        /// Pixel scroll offset, kept as the first visible index times the first row or image
        /// height.
        /// </summary>
        int vsMovingHeight = 0;
        CalveTor.UI.CommonChart.VScrollBar vScrollBar = null;

        /// <summary>
        /// Index in the full list of the hovered or key-highlighted row; -1 means none. In image
        /// mode it also picks the image taken from ItemImageSelectedList when painting.
        /// </summary>
        int movingSelectedItemIndex = -1;

        /// <summary>
        /// 是否键盘按下
        /// </summary>
        bool isKeyDown = false;
        /// <summary>
        /// Gates the keyboard highlight in DrawBackground. It is set by mouse movement, MenuKeyDown
        /// and SetShowSelectedIndex, and cleared by OnMouseLeave unless IsFibbenShowSelectedItem is
        /// set.
        /// </summary>
        bool isShowSelctedItem = false;
        //序号
        public bool IsShowNo { get; set; }
        public bool IsDrawTopLine { get; set; }
        public bool IsDrawBottomLine { get; set; }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            InvalidateRegion(this);
        }

        /// <summary>
        /// The visible height. It decides whether the scroll bar is needed and, divided by the
        /// first row height, how many rows a window holds.
        /// </summary>
        public int MenuItemHeight { get; set; }

        /// <summary>
        /// First and last list indices of the visible window. Loops over the window include
        /// lastIndex and stop at the end of the list, so lastIndex may point past it.
        /// </summary>
        int startIndex = 0;
        int lastIndex = 0;

        public bool ScrollBarVisible
        {
            get { return vScrollBar.Visible; }
        }
        //显示icon
        public bool IsShowIcon { get; set; }

        public ScrollBarStyle VscrollBarStyle
        {
            get { return vScrollBar.ScrollBarStyle; }
            set { vScrollBar.ScrollBarStyle = value; }
        }


        /// <summary>
        /// 垂直滚动条最小高度
        /// </summary>
        public int VscrollBarMinHeight
        {
            get
            {
                return vScrollBar.LeastLength;

            }
            set
            {
                vScrollBar.LeastLength = value;
            }
        }

        /// <summary>
        /// Moves the highlight and repaints without touching the window or selectedItem, so a row
        /// outside the window is highlighted but not brought into view.
        /// </summary>
        public int MovingSelctedItemIndex
        {
            set
            {
                movingSelectedItemIndex = value;
                InvalidateRegion(this);

            }
        }

        /// <summary>
        /// When true, leaving the control keeps the keyboard highlight visible.
        /// </summary>
        public bool IsFibbenShowSelectedItem { get; set; }

        /// <summary>
        /// 是否显示省略号
        /// </summary>
        public bool IsShowEllipsis { get; set; }

        //icon宽
        int iconWidth;
        /// <summary>
        /// Write-only; the value is used as given, without the DPI scaling applied to the default.
        /// </summary>
        public int IconWidth
        {
            set { this.iconWidth = value; }
        }

        /// <summary>
        /// Adds a delete button to each text row; a press on it counts only on the selected row.
        /// </summary>
        public bool IsShowDeleteButton { get; set; }
        public Image Delete_Image { get; set; }
        public Image Delete_Hover_Image { get; set; }
        public Image Delete_Click_Image { get; set; }

        public bool IsAutoSetSelectedItemAfterDeleteItem { get; set; }

        ToolTip toolTip;
        public bool IsAutoFixItem { get; set; }
        public Font TextFont { get; set; }
        public List<Image> ItemImageList { get; set; }
        /// <summary>
        /// Read at the same indices as ItemImageList when an image is highlighted.
        /// </summary>
        public List<Image> ItemImageSelectedList { get; set; }

        /// <summary>
        /// Switches painting, hit testing, wheel and keyboard handling from itemList to
        /// ItemImageList; SetSrcollBar still measures itemList first when it has rows.
        /// </summary>
        public bool IsItemImage { get; set; }
        public System.Drawing.Brush MouseMoveBrush { get; set; }
        public SolidBrush BackgroundBrush { get; set; }
        public SolidBrush FontBrush { get; set; }
        public SolidBrush SelectedFontBrush { get; set; }
        public SolidBrush SelectedBackgroundBrush { get; set; }
        public SolidBrush EnabledFontBrush { get; set; }
        public Pen SeperatePenAbove { get; set; }
        public Pen SeperatePenBelow { get; set; }
        public Pen BorderPen { get; set; }
        public SolidBrush IconBackground { get; set; }
        public SolidBrush IconSelectedBackground { get; set; }
        #endregion

        #region 设置选中指标
        /// <summary>
        /// With the scroll bar visible, finds the first row whose text matches, highlights it and
        /// scrolls so it becomes the top row, or pins the window to the bottom near the end. With
        /// 20 rows of 26 pixels and MenuItemHeight 104, showItemCount is 4; a match at 10 gives
        /// window 10..14, while a match at 18 is not below 16 and gives window 16..20 with the bar
        /// at MaxPos. Without a scroll bar it only sets the selectedItem field, raising no event.
        /// </summary>
        public void SetShowSelectedIndex(string selectedItemText)
        {

            if (string.IsNullOrEmpty(selectedItemText)) return;

            if (vScrollBar.Visible)
            {
                // If no row matches, the previous highlight is kept, raised to 0 when none was
                // set.
                movingSelectedItemIndex = movingSelectedItemIndex < 0 ? 0 : movingSelectedItemIndex;
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (selectedItemText != itemList[i].ItemText) continue;
                    movingSelectedItemIndex = i;
                    isShowSelctedItem = true;
                    break;
                }

                int showItemCount = MenuItemHeight / itemList[0].ItemHeight;
                if (movingSelectedItemIndex < itemList.Count - showItemCount)
                {
                    //指标不到底，直接移动位置
                    startIndex = movingSelectedItemIndex;
                    lastIndex = startIndex + showItemCount;
                    vScrollBar.SetPostion(startIndex);
                }
                else
                {

                    //定位到底
                    startIndex = itemList.Count - showItemCount;
                    lastIndex = itemList.Count;
                    vScrollBar.SetPostion(vScrollBar.MaxPos);
                }
            }
            else
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (selectedItemText != itemList[i].ItemText) continue;
                    selectedItem = itemList[i];
                    break;
                }
            }

            InvalidateRegion(this);
        }
        #endregion

        /// <summary>
        /// Both methods rerun SetSrcollBar, which also returns the window to the top row.
        /// </summary>
        public void AddItem(Item item)
        {
            itemList.Add(item);
            SetSrcollBar();
        }

        public void Remove(Item item)
        {
            itemList.Remove(item);
            SetSrcollBar();
        }
        #region 键盘方法
        /// <summary>
        /// Keyboard navigation that moves only the highlight, not selectedItem. Down advances
        /// inside the window up to the row before lastIndex, then scrolls one row while rows
        /// remain: with window 0..4 of 10 rows and highlight 3, Down gives highlight 4, window
        /// 1..5, and the bar moves one position. Up scrolls back one row when the highlight is at
        /// the window top and the window is not at 0, and otherwise steps down to 0. From no
        /// highlight (-1), Down lands on row 0. Other keys only repaint.
        /// </summary>
        public void MenuKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                    isKeyDown = true;
                    isShowSelctedItem = true;
                    if (movingSelectedItemIndex < lastIndex - 1)
                    {
                        movingSelectedItemIndex++;
                    }
                    else
                    {
                        if (lastIndex < itemList.Count)
                        {
                            movingSelectedItemIndex++;
                            startIndex++;
                            lastIndex++;
                            int m = vScrollBar.Position + 1;
                            vScrollBar.SetPostion(m);
                        }
                    }
                    break;
                case Keys.Up:
                    isKeyDown = true;
                    isShowSelctedItem = true;
                    if (movingSelectedItemIndex <= startIndex && startIndex > 0)
                    {
                        movingSelectedItemIndex--;
                        startIndex--;
                        lastIndex--;
                        int m = vScrollBar.Position - 1 < 0 ? 0 : vScrollBar.Position - 1;
                        vScrollBar.SetPostion(m);
                    }
                    else
                    {
                        if (movingSelectedItemIndex > 0)
                        {
                            movingSelectedItemIndex--;
                        }
                    }
                    break;
            }
            InvalidateRegion(this);
        }
        #endregion

        #region 设置滚动条

        /// <summary>
        /// Sums the content height, ItemHeight for text rows and LineHeight for any other item, and
        /// compares it with MenuItemHeight. A non-empty itemList takes precedence over images even
        /// in image mode. When the bar shows, it is placed at the parent's right edge, given Height
        /// / first-row-height visible rows and reset to position 0, and the window becomes
        /// 0..MenuItemHeight / height. Otherwise the window covers all rows, 0..count. For 6 text
        /// rows of 26 pixels, 156 &gt; 104, so the bar shows and lastIndex is 4.
        /// </summary>
        void SetSrcollBar()
        {
            try
            {
                // Row height used when both lists are empty, so the visible-count division below
                // has a non-zero divisor.
                int height = DPIHelper.Instance.GetDPIValue(22);
                int count = 0;
                if (itemList != null && itemList.Count > 0)
                {
                    count = itemList.Count;
                    height = ItemList[0].ItemHeight;

                    int totalhight = 0;
                    foreach (Item item in itemList)
                    {
                        if (item.Item_Type == Item.ItemType.Text)
                            totalhight += item.ItemHeight;
                        else
                            totalhight += item.LineHeight;
                    }

                    vScrollBar.Visible = totalhight > MenuItemHeight;
                }
                else if (ItemImageList != null && ItemImageList.Count > 0)
                {
                    count = ItemImageList.Count;
                    height = ItemImageList[0].Height;

                    int totalhight = 0;
                    foreach (Image item in ItemImageList)
                    {
                        totalhight += item.Height;
                    }
                    vScrollBar.Visible = totalhight > MenuItemHeight;
                }
                else
                    vScrollBar.Visible = false;

                vScrollBar.ClientRectangle = new Rectangle(Right - DPIHelper.Instance.ScrollBarSize, Top, DPIHelper.Instance.ScrollBarSize, vScrollBar.Visible ? Height : 0);
                if (vScrollBar.Visible)
                {
                    vScrollBar.ClientRectangle = new Rectangle(ParentControl.Right - DPIHelper.Instance.ScrollBarSize - 1, Top, DPIHelper.Instance.ScrollBarSize, Height -2);
                    int showCount = Height / height;
                    vScrollBar.SetScrollData(showCount, count);
                    vScrollBar.SetPostion(0);
                    startIndex = 0;
                    if (count > 0)
                        lastIndex = MenuItemHeight / height;
                }
                else
                {
                    vScrollBar.ClientRectangle = new Rectangle(ParentControl.Right - DPIHelper.Instance.ScrollBarSize, Top, 0, Height);
                    vsMovingHeight = 0;
                    startIndex = lastIndex = 0;
                    lastIndex = count;
                }
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                // Layout errors are logged and not rethrown; fields set before the failure keep
                // their new values.
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Scrolls so the row at index is the top one where possible, using the first row or image
        /// height for every row. An empty list or a zero first height does nothing, and errors are
        /// logged.
        /// </summary>
        public void FixItem(int index)
        {
            try
            {
                if (!IsItemImage)
                {
                    int height = itemList.Count > 0 ? itemList[0].ItemHeight : 0;
                    if (height > 0)
                        SetFixItem(index, height, itemList.Count);
                }
                else
                {
                    int height = ItemImageList.Count > 0 ? ItemImageList[0].Height : 0;
                    if (height > 0)
                        SetFixItem(index, height, ItemImageList.Count);
                }
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Negative indices, and any index when the list is empty, are treated as 0. With Height
        /// 104, rows of 26 and 10 rows, index 3 leaves 7 rows, 182 pixels, more than fit, so the
        /// bar goes to min(3, MaxPos); index 8 leaves 52 pixels, showCount is 4 and 10 &gt; 12
        /// fails, so the bar goes to MaxPos. The window is then read back from the bar's Position.
        /// </summary>
        void SetFixItem(int index, int height, int count)
        {
            if (index < 0 || count == 0) index = 0;

            int pos = index > vScrollBar.MaxPos ? vScrollBar.MaxPos : index;

            int itemHeight = height;
            if (Height < ((count - index) * itemHeight))
            {
                vScrollBar.SetPostion(pos);
                vsMovingHeight = pos * itemHeight;
            }
            else
            {
                int showCount = Height / itemHeight;
                if (count > index + showCount)
                {
                    vScrollBar.SetPostion(showCount);
                    vsMovingHeight = showCount * itemHeight;
                }
                else
                {
                    vScrollBar.SetPostion(vScrollBar.MaxPos);
                    vsMovingHeight = vScrollBar.MaxPos * itemHeight;
                }
            }

            startIndex = vScrollBar.Position;
            lastIndex = vScrollBar.Position + MenuItemHeight / itemHeight;


            InvalidateRegion(this);
        }

        #endregion

        #region 鼠标滚轮事件
        /// <summary>
        /// Each wheel notch moves one row, up for a positive Delta, clamped to 0..MaxPos, and does
        /// nothing while the bar is hidden. lastIndex is found by walking forward until count + 1
        /// rows have been passed; in text mode only Text rows are counted, so separators ride
        /// along. With all-text rows, start 3 and count 4, the walk stops at lastIndex 7, matching
        /// vScrollBar_PositionChanged. The base result is returned unchanged.
        /// </summary>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            bool ok = base.OnMouseWheel(sender, e);
            if (!vScrollBar.Visible) return ok;
            int movePos = e.Delta > 0 ? vScrollBar.Position - 1 : vScrollBar.Position + 1;

            if (movePos < 0) movePos = 0;
            if (movePos >= vScrollBar.MaxPos) movePos = vScrollBar.MaxPos;

            if (IsItemImage)
            {
                vsMovingHeight = movePos * ItemImageList[0].Height;
                startIndex = movePos;
                int count = MenuItemHeight / ItemImageList[0].Height;
                int index = 0;
                for (int i = startIndex; i < ItemImageList.Count; i++)
                {
                    if (index > count)
                    {
                        break;
                    }
                    index++;
                    lastIndex = i;

                }
            }
            else
            {
                vsMovingHeight = movePos * itemList[0].ItemHeight;
                startIndex = movePos;
                int count = MenuItemHeight / itemList[0].ItemHeight;
                int index = 0;
                for (int i = startIndex; i < itemList.Count; i++)
                {
                    if (index > count)
                    {
                        break;
                    }
                    if (itemList[i].Item_Type == Item.ItemType.Text)
                        index++;
                    lastIndex = i;

                }
            }

            vScrollBar.SetPostion(movePos);

            InvalidateRegion(this);

            return ok;
        }
        #endregion

        #region base
        /// <summary>
        /// A press leaves keyboard mode. Image mode rebuilds each image rectangle from Top, selects
        /// the hit image and raises SelectedImageChanged with its index. Text mode tests the
        /// TextRect stored by the last paint, and a press on a disabled row returns without
        /// repainting.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            isKeyDown = false;
            bool ok = false;
            if (IsItemImage)
            {
                if (ItemImageList != null)
                {
                    int tt = Top;
                    for (int i = startIndex; i <= lastIndex; i++)
                    {
                        if (i > ItemImageList.Count - 1)
                        {
                            break;
                        }
                        Image image = ItemImageList[i];
                        Rectangle rect = new Rectangle(Left, tt,
                            DPIHelper.Instance.GetDPIValue(image.Width), DPIHelper.Instance.GetDPIValue(image.Height));
                        tt += DPIHelper.Instance.GetDPIValue(image.Height);

                        if (!rect.Contains(e.Location)) continue;
                        else
                        {
                            SelectedImage = image;
                            if (SelectedImageChanged != null)
                                SelectedImageChanged(selectedImage, i);
                            ok = true;
                            break;

                        }

                    }
                }
            }
            else
            {
                for (int i = startIndex; i <= lastIndex; i++)
                {
                    if (i > itemList.Count - 1)
                    {
                        break;
                    }
                    Item item = itemList[i];
                    if (item.Item_Type == Item.ItemType.Line)
                    {

                    }
                    else
                    {
                        if (!item.TextRect.Contains(e.Location)) continue;
                        if (!item.Enabled) return;

                        ok = true;

                        ParentControl.Cursor = Cursors.Hand;
                        // The delete zone is delRect's horizontal span at the selected row's
                        // height, so a press there counts only on the row that is already
                        // selected; on any other row the press selects that row instead. OnMouseUp
                        // acts on the flag.
                        Rectangle sel = ok && IsShowDeleteButton ? new Rectangle(delRect.Left, selectedItem.TextRect.Top, delRect.Width, selectedItem.TextRect.Height) : new Rectangle();
                        isDeleteClick = sel.Contains(e.Location);

                        // Uses the setter, so a click raises SelectedItemChanged and may scroll
                        // through SetShowSelectedIndex.
                        if (!isDeleteClick) SelectedItem = item;
                        break;
                    }
                }
            }

            InvalidateRegion(this);
        }

        #region Base
        /// <summary>
        /// isDeleteClick is set in OnMouseDown and consumed in OnMouseUp, but OnMouseMove clears
        /// it, so a move reported between press and release cancels the deletion. delRect is
        /// written by DrawBackground.
        /// </summary>
        bool isDeleteHover = false;
        bool isDeleteClick = false;
        Rectangle delRect = new Rectangle();
        #endregion
        /// <summary>
        /// Tracks the pointer. It clears the delete flags and keyboard mode, ignores positions
        /// outside the control's width or over the visible scroll bar, and sets the highlight to
        /// the hovered row. In text mode it also sets the selectedItem field directly, so hovering
        /// moves the selection and the delete button's target without raising SelectedItemChanged.
        /// The parent control takes focus, and a repaint happens only on a hit.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            isShowSelctedItem = true;
            isKeyDown = false;

            isDeleteHover = false;
            isDeleteClick = false;

            if (e.X < Left || e.X > Right) return;
            if (vScrollBar.Visible)
            {
                if (vScrollBar.ClientRectangle.Contains(e.Location)) return;
            }

            bool ok = false;

            if (IsItemImage)
            {
                if (ItemImageList != null)
                {
                    int tt = Top;
                    for (int i = startIndex; i <= lastIndex; i++)
                    {
                        if (i > ItemImageList.Count - 1)
                        {
                            break;
                        }
                        Image image = ItemImageList[i];
                        Rectangle rect = new Rectangle(Left, tt,
                            DPIHelper.Instance.GetDPIValue(image.Width), DPIHelper.Instance.GetDPIValue(image.Height));
                        tt += DPIHelper.Instance.GetDPIValue(image.Height);

                        if (!rect.Contains(e.Location)) continue;
                        else
                        {
                            ok = true;
                            movingSelectedItemIndex = i;
                            break;

                        }

                    }
                }
            }
            else
            {

                for (int i = startIndex; i <= lastIndex; i++)
                {
                    if (i > itemList.Count - 1)
                    {
                        break;
                    }

                    Item item = itemList[i];

                    if (item.Item_Type == Item.ItemType.Line)
                    {

                    }
                    else
                    {
                        if (!item.TextRect.Contains(e.Location)) continue;

                        if (!item.Enabled) return;
                        ParentControl.Cursor = Cursors.Hand;
                        ParentControl.Focus();
                        selectedItem = item;
                        movingSelectedItemIndex = i;
                        ok = true;

                        break;
                    }

                }
            }

            if (ok) InvalidateRegion(this);
        }


        /// <summary>
        /// Shows the full text of the highlighted row as a tooltip when IsShowEllipsis is set and
        /// the last paint found that row cut short; otherwise any active tooltip is switched off.
        /// It relies on movingSelectedItemIndex from the last mouse move, and any exception is
        /// swallowed by the empty catch.
        /// </summary>
        public override void OnMouseHover(object sender, MouseEventArgs e)
        {
            try
            {
                base.OnMouseHover(sender, e);

                if (!(IsShowEllipsis && itemList != null && movingSelectedItemIndex >= 0) || movingSelectedItemIndex > itemList.Count)
                {
                    if (toolTip.Active) toolTip.Active = false;
                    return;
                }
                Item item = itemList[movingSelectedItemIndex];

                if (!item.IsShowEllipsis || item.Item_Type != Item.ItemType.Text)
                {
                    if (toolTip.Active) toolTip.Active = false;

                    return;
                }

                toolTip.SetToolTip(ParentControl, item.ItemText);
                toolTip.Active = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Completes a deletion started in OnMouseDown. The selected row is found by reference,
        /// DeleteItemBefore may veto, then the row is removed and SetSrcollBar returns the window
        /// to the top. The next selection index is clamped to the new last row: deleting row 4 of 5
        /// selects row 3, and deleting row 2 selects the row that moved into 2. SelectedItemChanged
        /// is raised through the setter before DeleteItem.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            if (isDeleteClick)
            {
                int i = -1;
                Item item = null;
                for (int j = 0; j < itemList.Count; j++)
                {
                    Item ite = itemList[j];
                    if (ite != selectedItem) continue;
                    i = j;
                    item = ite;
                    break;
                }
                if (i > -1)
                {
                    //加删除项之前事件
                    if (DeleteItemBefore != null)
                    {
                        bool result = DeleteItemBefore(item);
                        if (result)
                        {
                        }
                        else return;
                    }
                    itemList.RemoveAt(i);
                    int index = i;
                    // After removing the only row the clamp gives -1, but the Count == 0 check
                    // below then selects null instead of indexing.
                    if (index > itemList.Count - 1) index = itemList.Count - 1;

                    SetSrcollBar();

                    //曾加删除项之后 选中项动作
                    if (IsAutoSetSelectedItemAfterDeleteItem) SelectedItem = itemList.Count == 0 ? null : itemList[index];
                    else SelectedItem = null;

                    InvalidateRegion(this);
                    //增加删除项之后事件处理
                    if (DeleteItem != null)
                    {
                        DeleteItem(item);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the cursor, drops the keyboard highlight unless IsFibbenShowSelectedItem is set,
        /// and hides the tooltip when IsShowEllipsis is on; errors are logged.
        /// </summary>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                ParentControl.Cursor = Cursors.Default;

                if (!IsFibbenShowSelectedItem) isShowSelctedItem = false;

                InvalidateRegion(this);

                if (IsShowEllipsis)
                    toolTip.Active = false;
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("MenuItem-OnMouseLeave " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Text mode finds the selected row by reference, using row 0 if it is not found; Down and
        /// Up then wrap around at the ends and jump over one separator line. The window is shifted
        /// just enough to include the new row. The selectedItem field is set directly, so no
        /// SelectedItemChanged is raised; keys other than Up and Down keep the same row and
        /// repaint.
        /// </summary>
        public override bool OnKeyDown(object sender, KeyEventArgs e)
        {
            bool result = base.OnKeyDown(sender, e);
            if (IsItemImage) return KeyDownForItemImageList(result, e.KeyCode);
            else
            {
                // The first key press only selects row 0, without moving or repainting. The key
                // itself is ignored. An empty list leaves nothing selected.
                if (selectedItem == null) { if (itemList.Count > 0) selectedItem = itemList[0]; }
                else
                {
                    int index = 0;

                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (selectedItem != itemList[i]) continue;
                        index = i;
                        break;
                    }
                    switch (e.KeyCode)
                    {
                        case Keys.Down:


                            // Down from the last row wraps to row 0; a separator landed on is
                            // skipped, wrapping to 0 if it was the last row.
                            if (index == itemList.Count - 1) index = 0;
                            else
                            {
                                index++;
                                if (itemList[index].Item_Type == Item.ItemType.Line) index = index == itemList.Count - 1 ? 0 : index + 1;
                            }
                            break;
                        case Keys.Up:

                            if (index == 0) index = itemList.Count - 1;
                            else
                            {
                                index--;
                                if (itemList[index].Item_Type == Item.ItemType.Line) index = index == 0 ? itemList.Count - 1 : index - 1;
                            }
                            break;
                    }

                    // A disabled target cancels the move, so Up and Down cannot pass a disabled
                    // row.
                    if (!itemList[index].Enabled) return result;

                    selectedItem = itemList[index];

                    // Moving below the window makes the new row the last one and walks back
                    // counting Text rows to find startIndex: with count 4, all-text rows and index
                    // 9, the walk gives window 6..9.
                    if (index > lastIndex)
                    {
                        int v = index - lastIndex;
                        lastIndex = index;
                        int count = MenuItemHeight / itemList[0].ItemHeight;
                        int q = 0;
                        for (int i = lastIndex; i >= 0; i--)
                        {
                            if (q >= count)
                            {
                                break;
                            }
                            if (itemList[i].Item_Type == Item.ItemType.Text)
                                q++;
                            startIndex = i;
                        }
                    }
                    else if (index < startIndex)
                    {
                        // Moving above the window makes the new row the first one and walks
                        // forward in the same way to find lastIndex.
                        int v = startIndex - index;
                        startIndex = index;

                        int count = MenuItemHeight / itemList[0].ItemHeight;
                        int q = 0;
                        for (int i = startIndex; i < itemList.Count; i++)
                        {
                            if (q >= count)
                            {
                                break;
                            }
                            if (itemList[i].Item_Type == Item.ItemType.Text)
                                q++;
                            lastIndex = i;

                        }
                        // A separator just after the window is added to it.
                        if (lastIndex < itemList.Count - 1 && itemList[lastIndex + 1].Item_Type == Item.ItemType.Line)
                            lastIndex++;
                    }

                    // Keeps the bar in step with the new top row.
                    if (vScrollBar.Visible)
                    {
                        vsMovingHeight = startIndex * itemList[0].ItemHeight;
                        vScrollBar.SetPostion(startIndex);
                    }
                    InvalidateRegion(this);
                }
                return result;
            }
        }

        /// <summary>
        /// The image version of the same navigation: no separators or Enabled checks, wrapping at
        /// both ends. The first press selects image 0 without repainting. Only selectedImage and
        /// the window change; movingSelectedItemIndex, which chooses the highlighted image when
        /// painting, stays as it was, and SelectedImageChanged is not raised.
        /// </summary>
        bool KeyDownForItemImageList(bool ok, Keys keyCode)
        {
            if (selectedImage == null) selectedImage = ItemImageList[0];
            else
            {
                int index = 0;

                for (int i = 0; i < ItemImageList.Count; i++)
                {
                    if (selectedImage != ItemImageList[i]) continue;
                    index = i;
                    break;
                }
                switch (keyCode)
                {
                    case Keys.Down:
                        if (index == ItemImageList.Count - 1) index = 0;
                        else
                        {
                            index++;
                        }
                        break;
                    case Keys.Up:
                        if (index == 0) index = ItemImageList.Count - 1;
                        else
                        {
                            index--;
                        }
                        break;
                }

                selectedImage = ItemImageList[index];

                // The window adjustment mirrors the text case, counting every image as one row.
                if (index > lastIndex)
                {
                    lastIndex = index;
                    int count = MenuItemHeight / ItemImageList[0].Height;
                    int q = 0;
                    for (int i = lastIndex; i >= 0; i--)
                    {
                        if (q >= count)
                        {
                            break;
                        }
                        q++;
                        startIndex = i;

                    }
                }
                else if (index < startIndex)
                {
                    startIndex = index;

                    int count = MenuItemHeight / ItemImageList[0].Height;
                    int q = 0;
                    for (int i = startIndex; i < ItemImageList.Count; i++)
                    {
                        if (q >= count)
                        {
                            break;
                        }
                        q++;
                        lastIndex = i;

                    }
                }

                if (vScrollBar.Visible)
                {
                    vsMovingHeight = startIndex * ItemImageList[0].Height;
                    vScrollBar.SetPostion(startIndex);
                }
                InvalidateRegion(this);
            }
            return ok;

        }

        /// <summary>
        /// A resize re-lays out the scroll bar through SetSrcollBar, which also returns the window
        /// to the top row; errors are logged.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            try
            {
                if (vScrollBar != null) vScrollBar.ClientRectangle = new Rectangle(Right - DPIHelper.Instance.ScrollBarSize, Top, DPIHelper.Instance.ScrollBarSize, vScrollBar.Visible ? Height : 0);

                SetSrcollBar();
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("MenuItem:OnSizeChanged--" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Drops the references to brushes, pens, images, the scroll bar and the selection, clears
        /// the events and disposes the tooltip. The item and image lists are cleared in place;
        /// since ItemList keeps the caller's list by reference, the caller's list is emptied too.
        /// Members that read vScrollBar are not usable afterwards.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                TextFont = null;
                Delete_Click_Image = null;
                Delete_Hover_Image = null;
                Delete_Image = null;
                BackgroundBrush = null;
                FontBrush = null;
                SelectedFontBrush = null;
                SelectedBackgroundBrush = null;
                EnabledFontBrush = null;
                selectedItem = null;
                SeperatePenAbove = null;
                SeperatePenBelow = null;
                BorderPen = null;
                IconBackground = null;
                vScrollBar = null;
                if (itemList != null)
                {
                    itemList.Clear();
                    itemList.TrimExcess();
                    itemList = null;
                }
                if (ItemImageList != null)
                {
                    ItemImageList.Clear();
                    ItemImageList.TrimExcess();
                    ItemImageList = null;
                }
                if (ItemImageSelectedList != null)
                {
                    ItemImageSelectedList.Clear();
                    ItemImageSelectedList.TrimExcess();
                    ItemImageSelectedList = null;
                }
                SelectedItemChanged = null;
                DeleteItem = null;
                DeleteItemBefore = null;
                SelectedImageChanged = null;
                if (toolTip != null)
                {
                    toolTip.Dispose();
                    toolTip = null;
                }
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
