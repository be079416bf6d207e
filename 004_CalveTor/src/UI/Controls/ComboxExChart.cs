/*
 * A combo box drawn inside a host control. It paints its own border, state image, drop arrow and
 * caption or default image, and on click pops up an owned DropContextMenu below or above itself.
 * Most item, image and styling properties forward to that menu, so the menu holds the items and
 * the selection. The menu's selection, delete and image events return through private handlers
 * that update Caption, repaint through InvalidateRegion and raise this class's own events. The
 * mouse handlers keep the hover and click flags that DrawBackground reads, and while IsHasMengCeng
 * is set mouse-down goes to GuideMouseDown instead.
 */
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class ComboxExChart : ChartBase
    {
        /// <summary>
        /// Created in the constructor and set to null in Dispose; every forwarding property
        /// dereferences it, so none of them may be used after Dispose.
        /// </summary>
        private DropContextMenu drop_context_menu;

        /// <summary>
        /// Set on mouse move and cleared on leave and mouse up; isMouseClick is set by MouseClick
        /// and cleared only on leave. DrawBackground picks the click image first, then hover, then
        /// BackImage.
        /// </summary>
        private bool isMouseHover = false;
        private bool isMouseClick = false;
        public string ID { get; set; }
        /// <summary>
        /// The text that is drawn and passed to the menu's Show. The selection handler sets it, and
        /// it is cleared when a deleted item's text equals it.
        /// </summary>
        public string Caption { get; set; }
        public Image BackImage { get; set; }
        public Image MouseHoverImage { get; set; }
        public Image MouseClickImage { get; set; }

        /// <summary>
        /// When false, the move, up, leave and click handlers return early, so the box neither
        /// highlights nor opens its menu.
        /// </summary>
        public bool Enable { get; set; }
        ToolTip toolTip;
        /// <summary>
        /// When true, the selection handler prefixes Caption with the item's Index and a dot. For
        /// example, Index 3 and text "Net" give "3.Net".
        /// </summary>
        public bool IsShowNo
        {
            get { return drop_context_menu.IsShowNo; }
            set { drop_context_menu.IsShowNo = value; }
        }

        public Font TextFont
        {
            get { return drop_context_menu.TextFont; }
            set
            {
                drop_context_menu.TextFont = value;
            }
        }

        /// <summary>
        /// Write-only. LayOut also reads the menu's value as the upper bound on popup height.
        /// </summary>
        public int MenuItemHeight { set { drop_context_menu.MenuItemHeight = value; } }
        /// <summary>
        /// When true, move, up, leave and click are ignored, and mouse down raises GuideMouseDown
        /// with the location instead of running the normal path.
        /// </summary>
        public bool IsHasMengCeng { get; set; }

        public List<Item> ItemList
        {
            get { return drop_context_menu.ItemList; }
            set
            {
                // Makes sure the menu has a list first. A null value then empties that list in
                // place rather than storing null, while a non-null value replaces the menu's list
                // reference.
                if (drop_context_menu.ItemList == null)
                    drop_context_menu.ItemList = new List<Item>();
                if (value == null)
                {
                    if (drop_context_menu.ItemList.Count > 0)
                        drop_context_menu.ItemList.Clear();
                }
                else
                    drop_context_menu.ItemList = value;
            }
        }

        public bool IsAutoSetSelectedItemAfterDeleteItem
        {
            get { return drop_context_menu.IsAutoSetSelectedItemAfterDeleteItem; }
            set { drop_context_menu.IsAutoSetSelectedItemAfterDeleteItem = value; }
        }

        public int VscrollBarMinHeight
        {
            get { return drop_context_menu.VscrollBarMinHeight; }
            set { drop_context_menu.VscrollBarMinHeight = value; }
        }

        public Item SelectedItem
        {
            get { return drop_context_menu.SelectedItem; }
            set
            {
                // Sets the menu selection directly and derives Caption from ItemText alone, with
                // no number prefix even when IsShowNo is true. Null gives an empty caption.
                drop_context_menu.SelectedItem = value;
                Caption = value == null ? "" : value.ItemText;
                InvalidateRegion(this);
            }
        }

        public SolidBrush SelectedBackground
        {
            get { return drop_context_menu.SelectedBackground; }
            set
            {
                drop_context_menu.SelectedBackground = value;
            }
        }

        public delegate void SelectedItemChangedHandler(Item item);
        public event SelectedItemChangedHandler SelectedItemChanged;
        public delegate void DeleteItemHandler(Item item);
        public event DeleteItemHandler DeleteItem;
        /// <summary>
        /// Lets subscribers veto a deletion. Drop_context_menu_DeleteItemBefore answers true when
        /// nobody subscribes.
        /// </summary>
        public delegate bool DeleteItemBeforeHandler(Item item);
        public event DeleteItemBeforeHandler DeleteItemBefore;
        /// <summary>
        /// When set, MouseClick raises this control to the topmost z-order through SetControlPos,
        /// both before and after showing the menu.
        /// </summary>
        public Control PControl { get; set; }

        /// <summary>
        /// Popup width used by LayOut. Zero or a negative value falls back to this box's Width.
        /// </summary>
        public int DropMenuWidth { get; set; }
        /// <summary>
        /// The menu is created before IsShowNo, IsShowEllipsis and FontBrush are assigned, because
        /// those setters forward to it. The tooltip shows after 100 ms and hides after 5000 ms.
        /// </summary>
        public ComboxExChart(Control control)
        {
            Enable = true;
            FontPadding = 0;
            ParentControl = control;
            BackImage = ImageIconManager.Big_Combox_Image;
            MouseHoverImage = ImageIconManager.Big_Combox_Image;
            MouseClickImage = ImageIconManager.Big_Combox_Click_Image;
            drop_context_menu = new DropContextMenu();
            drop_context_menu.IsForbbitDouble = false;
            IsShowNo = false;
            drop_context_menu.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(drop_context_menu_SelectedItemChanged);
            drop_context_menu.DeleteItem += new DropContextMenu.DeleteItemHandler(Drop_context_menu_DeleteItem);
            drop_context_menu.DeleteItemBefore += new DropContextMenu.DeleteItemBeforeHandler(Drop_context_menu_DeleteItemBefore);
            drop_context_menu.SelectedImageChanged += Drop_context_menu_SelectedImageChanged;
            IsShowEllipsis = true;
            FontBrush = BrushManager.Brush_56_56_56;
            Radius = 5;
            BorderPen = PenManager.Pen_153_153_153;
            MouseHoverBorderPen = PenManager.Pen_153_153_153;
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 100;
            toolTip.ReshowDelay = 0;
        }

        private void Drop_context_menu_SelectedImageChanged(Image image, int index)
        {
            // Repaints so a changed selected image is drawn, then re-raises the event with the
            // same image and index.
            InvalidateRegion(this);
            if (SelectedImageChanged != null)
                SelectedImageChanged(image, index);
        }

        public delegate void SelectedImageChangedHandler(Image image, int index);
        public event SelectedImageChangedHandler SelectedImageChanged;

        private bool Drop_context_menu_DeleteItemBefore(Item item)
        {
            // With several subscribers, the multicast call returns the last subscriber's result.
            if (DeleteItemBefore != null)
                return DeleteItemBefore(item);
            return true;
        }

        private void Drop_context_menu_DeleteItem(Item item)
        {
            // Compares by text only, so any item whose ItemText equals the current caption clears
            // it.
            if (item != null && item.ItemText == Caption)
            {
                Caption = "";
                InvalidateRegion(this);
            }

            if (DeleteItem != null)
                DeleteItem(item);
        }

        private void drop_context_menu_SelectedItemChanged(Item item)
        {
            // The number prefix follows the menu's current IsShowNo flag at the moment of
            // selection.
            Caption = drop_context_menu.IsShowNo ? (item.Index.ToString() + "." + item.ItemText) : item.ItemText;
            InvalidateRegion(this);
            if (SelectedItemChanged != null)
                SelectedItemChanged(item);
        }

        public void AddItem(Item item)
        {
            drop_context_menu.AddItem(item);
        }

        /// <summary>
        /// Removes every item whose Name matches and renumbers the survivors from 1. The i-- step
        /// relies on Remove taking the item out of ItemList, so the next item slides into index i.
        /// Example with names A,B,A,C and name A: A is removed, B becomes Index 1, the second A is
        /// removed, and C becomes Index 2.
        /// </summary>
        public void DeleteByName(string name)
        {
            for (int i = 0; i < drop_context_menu.ItemList.Count; i++)
            {
                Item temp = drop_context_menu.ItemList[i];
                if (temp.Name == name)
                {
                    drop_context_menu.Remove(temp);
                    i--;
                }
                else
                    temp.Index = i + 1;
            }
        }

        public void SetComboxSelectedItemIndex(int i)
        {
            // Negative or too-large indices are ignored. Assigning the menu's SelectedItem
            // directly skips this class's SelectedItem setter, so Caption is not updated here.
            if (i < 0 || i >= ItemList.Count)
                return;
            drop_context_menu.SelectedItem = ItemList[i];
        }

        public void FixItem(int index)
        {
            drop_context_menu.FixItem(index);
        }



        public bool IsRadiusRect { get; set; }
        public int Radius { get; set; }
        public bool IsDrowBorder { get; set; }
        public Pen BorderPen { get; set; }
        public Image DrapArrowImage { get; set; }
        public Pen MouseHoverBorderPen { get; set; }
        public DropContextMenu DropMenu
        {
            get { return drop_context_menu; }
        }
        public int FontPadding { get; set; }
        /// <summary>
        /// Paints in layers: base, border, state image, arrow, then item image or text. Later
        /// layers cover earlier ones where they are opaque, so a state image can hide the border.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.SmoothingMode = SmoothingMode.HighQuality;

            if (IsDrowBorder)
            {
                GraphicsPath path_rect = new GraphicsPath();
                // Leaves the path empty when Radius is 0. The path is only stroked when
                // IsRadiusRect is set; otherwise the plain ClientRectangle is drawn.
                DrawRoundRect(path_rect);
                if (IsRadiusRect && path_rect != null)
                {
                    graphics.DrawPath(BorderPen, path_rect);
                    // The hover pen is drawn over the normal border on the same path.
                    if (isMouseHover)
                        graphics.DrawPath(MouseHoverBorderPen, path_rect);
                }
                else
                {
                    graphics.DrawRectangle(BorderPen, ClientRectangle);
                }
            }
            if (isMouseClick)
            {
                if (MouseClickImage != null)
                    graphics.DrawImage(MouseClickImage, ClientRectangle);
            }
            else if (isMouseHover)
            {
                if (MouseHoverImage != null)
                    graphics.DrawImage(MouseHoverImage, ClientRectangle);
            }
            else
            {
                if (BackImage != null)
                    graphics.DrawImage(BackImage, ClientRectangle);
            }
            //右侧的向下箭头的图
            int right = Right;
            if (DrapArrowImage != null)
            {
                int pad_right = DPIHelper.Instance.GetDPIValue(6);
                // The arrow sits 6 DPI-scaled pixels from the right edge, is vertically centred
                // and is sized by the DPI-scaled image size. Example at 100% scale: Right 200 and
                // an arrow 10 wide give x = 184.
                Rectangle drap_rect = new Rectangle(Right - pad_right - DPIHelper.Instance.GetDPIValue(DrapArrowImage.Width), Top + (Height - DPIHelper.Instance.GetDPIValue(DrapArrowImage.Height)) / 2, DPIHelper.Instance.GetDPIValue(DrapArrowImage.Width), DPIHelper.Instance.GetDPIValue(DrapArrowImage.Height));
                graphics.DrawImage(DrapArrowImage, drap_rect);
                // The area left of the arrow becomes the width used to centre the item image.
                right = drap_rect.Left;
            }

            if (IsItemImage)
            {
                // In image mode, DefaultImage is centred between Left and the arrow's left edge,
                // or Right when there is no arrow, and no text is drawn.
                int itemImageWidth = right - Left;
                if (DefaultImage != null)
                {
                    Rectangle rect = new Rectangle(Left + (itemImageWidth - DPIHelper.Instance.GetDPIValue(DefaultImage.Width)) / 2, Top + (Height - DPIHelper.Instance.GetDPIValue(DefaultImage.Height)) / 2, DPIHelper.Instance.GetDPIValue(DefaultImage.Width), DPIHelper.Instance.GetDPIValue(DefaultImage.Height));
                    graphics.DrawImage(DefaultImage, rect);
                }
            }
            else
            {
                string strText = Caption;
                // An empty caption falls back to DefaultValue only when IsShowDefaultValue is
                // true.
                if (string.IsNullOrEmpty(Caption) && IsShowDefaultValue)
                    strText = DefaultValue;
                //文字
                bool isContainsChinese = FontHelper.IsContainsCharacters(strText);
                SizeF stringSize = FontHelper.GetMessString(FontHelper.GetCurrentFont(false, isContainsChinese, false), strText);
                int textHeight = (int)stringSize.Height;
                // Rounds a fractional height up so the text is not clipped, for example 17.2
                // becomes 18.
                if (stringSize.Height > textHeight)
                    textHeight++;
                // The text box starts FontPadding in and reserves 20 unscaled pixels plus the
                // padding on the right. It is vertically centred and moved down one scaled pixel.
                Rectangle stringRect = new Rectangle(Left + FontPadding, Top + (Height - textHeight) / 2 + DPIHelper.Instance.GetDPIValue(1), Width - 20 - FontPadding, textHeight);
                // Writes the private field, not the IsShowEllipsis property. OnMouseHover reads it
                // to decide whether the full text needs a tooltip.
                isShowEllipsis = stringSize.Width > stringRect.Width;
                graphics.DrawString(strText, FontHelper.GetCurrentFont(false, true, false), FontBrush, stringRect, StringFormatManager.StringFormat_VCenter_HLeft);
            }
        }

        public bool IsItemImage
        {
            get { return drop_context_menu.IsItemImage; }
            set { drop_context_menu.IsItemImage = value; }
        }

        /// <summary>
        ///  根据项显示的图
        /// </summary>
        public List<Image> ItemImageList
        {
            get { return drop_context_menu.ItemImageList; }
            set { drop_context_menu.ItemImageList = value; }
        }
        /// <summary>
        /// 根据项选中后显示的图
        /// </summary>
        public List<Image> ItemImageSelectedList
        {
            get
            {
                return drop_context_menu.ItemImageSelectedList;
            }
            set
            {
                drop_context_menu.ItemImageSelectedList = value;
            }
        }

        /// <summary>
        /// 点击0索引的图片将重置为默认图片
        /// </summary>
        public bool IsZeroToDefaultImage
        {
            get { return drop_context_menu.IsZeroToDefaultImage; }
            set { drop_context_menu.IsZeroToDefaultImage = value; }
        }

        /// <summary>
        /// 根据项显示图片时的默认图片
        /// </summary>
        public Image DefaultImage
        {
            get
            {
                return drop_context_menu.DefaultImage;
            }
            set
            {
                drop_context_menu.DefaultImage = value;
            }
        }

        /// <summary>
        /// Recomputed on each text paint from the measured width. It is separate from the
        /// IsShowEllipsis property, which forwards to the menu.
        /// </summary>
        private bool isShowEllipsis = false;

        public bool IsShowDeleteButton
        {
            get { return drop_context_menu.IsShowDeleteButton; }
            set { drop_context_menu.IsShowDeleteButton = value; }
        }

        public int MovingSelctedItemIndex
        {
            set { drop_context_menu.MovingSelctedItemIndex = value; }
        }
        public int IconWidth { set { drop_context_menu.IconWidth = value; } }

        public Image Delete_Image
        {
            get { return drop_context_menu.Delete_Image; }
            set { drop_context_menu.Delete_Image = value; }
        }
        public Image Delete_Hover_Image
        {
            get { return drop_context_menu.Delete_Hover_Image; }
            set { drop_context_menu.Delete_Hover_Image = value; }
        }
        public Image Delete_Click_Image
        {
            get { return drop_context_menu.Delete_Click_Image; }
            set { drop_context_menu.Delete_Click_Image = value; }
        }

        // 选中项的图片
        public Image SelectedImage
        {
            get { return drop_context_menu.SelectedImage; }
            set { drop_context_menu.SelectedImage = value; }

        }

        public bool IsShowEllipsis
        {
            get { return drop_context_menu.IsShowEllipsis; }
            set
            {
                drop_context_menu.IsShowEllipsis = value;
            }
        }

        public bool IsShowDefaultValue { get; set; }

        public string DefaultValue { get; set; }

        SolidBrush fontBrush;
        public SolidBrush FontBrush
        {
            get { return fontBrush; }
            // One brush serves the caption, the menu items and the menu's selected item.
            set
            {
                fontBrush = value;
                drop_context_menu.FontBrush = value;
                drop_context_menu.SelectedFontBrush = value;
            }
        }

        /// <summary>
        /// Adds four arcs with diameter Radius, clockwise from the top-left corner, then closes the
        /// figure. The bottom arcs sit one pixel higher so the stroke stays inside. Example: bounds
        /// 0,0 to 100,30 with Radius 5 put arcs at (0,0), (95,0), (95,24) and (0,24).
        /// </summary>
        private void DrawRoundRect(GraphicsPath graphicsPath)
        {
            if (Radius == 0) return;
            graphicsPath.AddArc(Left, Top, Radius, Radius, 180, 90);
            graphicsPath.AddArc(Right - Radius, Top, Radius, Radius, 270, 90);
            graphicsPath.AddArc(Right - Radius, Bottom - Radius - 1, Radius, Radius, 0, 90);
            graphicsPath.AddArc(Left, Bottom - Radius - 1, Radius, Radius, 90, 90);
            graphicsPath.CloseAllFigures();
        }
        public delegate void GuideMouseDownHandler(Point location);
        public event GuideMouseDownHandler GuideMouseDown;//HTML动画MOUSEDOWN事件

        /// <summary>
        /// 菜单打开之前的事件
        /// </summary>
        public delegate void MenuShowBeforeHandler();
        public event MenuShowBeforeHandler MenuShowBefore;

        /// <summary>
        /// The normal path sizes the popup through LayOut before base handling; the menu itself
        /// opens from OnMouseClick.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
            {
                if (GuideMouseDown != null)
                    GuideMouseDown(e.Location);
            }
            else
            {
                LayOut();
                base.OnMouseDown(sender, e);
            }
        }


        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            if (!Enable) return;
            base.OnMouseMove(sender, e);
            isMouseHover = true;
            // The cursor is set on the whole host control, and each move repaints the region.
            ParentControl.Cursor = System.Windows.Forms.Cursors.Hand;
            InvalidateRegion(this);
        }

        public override void OnMouseHover(object sender, MouseEventArgs e)
        {
            base.OnMouseHover(sender, e);
            // Depends on the flag from the last paint. The tooltip attaches to ParentControl as a
            // whole and shows the caption, or the default value when the caption is empty.
            if (isShowEllipsis)
            {
                string strText = Caption;
                if (string.IsNullOrEmpty(Caption) && IsShowDefaultValue)
                    strText = DefaultValue;
                toolTip.SetToolTip(ParentControl, strText);
                toolTip.Active = true;
            }
            else
            {
                if (toolTip.Active)
                    toolTip.Active = false;
            }
        }

        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            // Base handling runs before the Enable check. MouseClick and the MouseDown event only
            // run while the box is enabled.
            base.OnMouseClick(sender, e);
            if (!Enable) return;
            MouseClick();
            if (MouseDown != null)
                MouseDown(sender, e);
        }

        /// <summary>
        /// Public, so the menu can also be opened from code. The click state is set and repainted
        /// even when nothing opens; the method returns early when the active list is empty, which
        /// is images in image mode and items otherwise.
        /// </summary>
        public void MouseClick()
        {
            if (!Enable) return;
            isMouseClick = true;
            InvalidateRegion(this);
            if (drop_context_menu.IsItemImage)
            {
                if (drop_context_menu.ItemImageList.Count == 0)
                    return;
            }
            else
            {
                if (drop_context_menu.ItemList.Count == 0)
                    return;
            }
            if (PControl != null)
                SetControlPos(PControl);
            if (MenuShowBefore != null)
                MenuShowBefore();
            // The screen position of the box's bottom-left corner is used only to test whether the
            // popup would run past the bottom of the main window.
            Point loaction = ParentControl.PointToScreen(new Point(Left, Bottom));
            // Despite its name, left holds the popup's Y coordinate in host client coordinates,
            // and it defaults to just below the box.
            int left = Bottom;
            try
            {
                drop_context_menu.IsDrawTopLine = false;
                drop_context_menu.IsDrawBottomLine = true;
                DPIHelper.RECT rect = DPIHelper.Instance.GetCurMainRect(ParentControl);
                // Opens above the box when it would overflow below, and swaps which edge line is
                // drawn. Example: screen Y 900 plus menu height 200 gives 1100, which exceeds a
                // window bottom of 1000, so the menu opens above.
                if (loaction.Y + drop_context_menu.Height > rect.Bottom)
                {
                    drop_context_menu.IsDrawTopLine = true;
                    drop_context_menu.IsDrawBottomLine = false;
                    left = Top - drop_context_menu.Height;
                }
            }
            catch
            {
                // Any failure during the window lookup falls back to opening below the box.
                left = Bottom;
            }
            drop_context_menu.Show(ParentControl, new Point(Left, left), Caption);
            if (PControl != null)
                SetControlPos(PControl);
        }


        public override void OnMouseLeave(MouseEventArgs e)
        {
            // Exceptions are logged and swallowed. Leaving resets both state flags and the cursor.
            try
            {
                if (IsHasMengCeng) return;
                if (!Enable) return;
                base.OnMouseLeave(e);
                isMouseHover = false;
                isMouseClick = false;
                ParentControl.Cursor = System.Windows.Forms.Cursors.Default;
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage($"ComboxExChart-OnMouseLeave {ex.Message + ex.StackTrace}");
            }
        }

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            if (!Enable) return;
            base.OnMouseUp(sender, e);
            // Only hover is cleared here; the click image stays until the mouse leaves.
            isMouseHover = false;
            InvalidateRegion(this);
            if (MouseUp != null)
                MouseUp(sender, e);
        }

        /// <summary>
        /// Raised from OnMouseUp with the mouse arguments passed as EventArgs; MouseDown below is
        /// raised from the click path.
        /// </summary>
        public event System.EventHandler MouseUp;

        public event System.EventHandler MouseDown;

        #region 覆盖父类方法

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            InvalidateRegion(this);
        }
        #endregion

        #region 菜单的布局器
        /// <summary>
        /// Height is the item count times the first item's height plus 3. A non-empty image list
        /// overrides this with the DPI-scaled first image height, and the result is capped at
        /// MenuItemHeight. Example: 10 items of 24 give 243, and a cap of 200 leaves 200. Empty
        /// lists keep MenuItemHeight.
        /// </summary>
        private void LayOut()
        {
            int height = drop_context_menu.MenuItemHeight;
            if (drop_context_menu.ItemList.Count > 0)
                height = drop_context_menu.ItemList.Count * drop_context_menu.ItemList[0].ItemHeight + 3;
            if (drop_context_menu.ItemImageList != null && drop_context_menu.ItemImageList.Count > 0)
                height = drop_context_menu.ItemImageList.Count * DPIHelper.Instance.GetDPIValue(drop_context_menu.ItemImageList[0].Height) + 3;
            if (height > drop_context_menu.MenuItemHeight)
                height = drop_context_menu.MenuItemHeight;
            drop_context_menu.Size = new Size(DropMenuWidth > 0 ? DropMenuWidth : Width, height);
        }
        #endregion

        public void SetControlPos(Control c)
        {
            // A Win32 deferred window-position batch makes c topmost without moving, resizing or
            // activating it. Reading c.Handle creates the handle if it does not exist yet.
            IntPtr hwpos = PopupControlHostNew.BeginDeferWindowPos(0);
            hwpos = PopupControlHostNew.DeferWindowPos(hwpos, c.Handle, new IntPtr((int)PopupControlHostNew.SpecialWindowHandles.HWND_TOPMOST), 0, 0, 0, 0, PopupControlHostNew.SetWindowPosFlags.SWP_NOACTIVATE | PopupControlHostNew.SetWindowPosFlags.SWP_NOSIZE | PopupControlHostNew.SetWindowPosFlags.SWP_NOMOVE);

            PopupControlHostNew.EndDeferWindowPos(hwpos);
        }

        public int FixRightPluas { get; set; }

        /// <summary>
        /// Events are cleared first so no subscriber runs during teardown, and the menu handlers
        /// are unhooked before the menu is disposed. Any exception is logged rather than thrown,
        /// and the object must not be used afterward.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                SelectedItemChanged = null;
                DeleteItem = null;
                DeleteItemBefore = null;
                SelectedImageChanged = null;
                MouseUp = null;
                MouseDown = null;
                GuideMouseDown = null;

                if (drop_context_menu != null)
                {
                    drop_context_menu.SelectedItemChanged -= drop_context_menu_SelectedItemChanged;
                    drop_context_menu.DeleteItem -= Drop_context_menu_DeleteItem;
                    drop_context_menu.DeleteItemBefore -= Drop_context_menu_DeleteItemBefore;

                    drop_context_menu.Dispose();
                    drop_context_menu = null;
                }

                BackImage = null;
                MouseHoverImage = null;
                MouseClickImage = null;
                MenuShowBefore = null;
                base.Dispose();
                PControl = null;
                ParentControl = null;
                if (toolTip != null)
                {
                    toolTip.Dispose();
                    toolTip = null;
                }
            }
            catch (Exception dispose_wxception)
            {
                LogUtility.LogTableMessage($"数据中心：{dispose_wxception.Message + dispose_wxception.StackTrace}");
            }
        }
    }
}
