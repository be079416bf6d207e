/*
 * Draws a combo-box-like element on a parent control. A click opens a DropSearchControlMenu below
 * it, or above it when the menu would not fit. The hover and click flags choose which of three
 * images DrawBackground paints, followed by an optional arrow image and the caption. The item list
 * and selected item live in the drop menu; this class copies the selection text into Caption and
 * forwards the menu's selection change through SelectedItemChanged. When IsHasMengCeng is set,
 * mouse input is ignored and a mouse-down is reported through GuideMouseDown instead. When Enable
 * is false, move, leave, up and click are ignored.
 */
using System;
using System.Collections.Generic;
using CalveTor.UI.Base;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Controls.BC;
using CalveTor.ParameterForm;
using CalveTor.UI.Module.Analysis;
using CalveTor.Global;

namespace CalveTor.UI.Controls
{
    public class ComboxSearchChart : ChartBase
    {
        /// <summary>
        /// Raised only by OnMouseDown while IsHasMengCeng is true, with the mouse location from the
        /// event.
        /// </summary>
        public event GuideMouseDownHandler GuideMouseDown;
        public event SelectedChangedHandler SelectedItemChanged;
        public delegate void GuideMouseDownHandler(Point location);
        public delegate void SelectedChangedHandler(Item item);

        /// <summary>
        /// Set by OnMouseMove and cleared by OnMouseUp and OnMouseLeave.
        /// </summary>
        private bool isMouseHover = false;
        /// <summary>
        /// Set by OnMouseClick and cleared only in OnMouseLeave, so the click image stays until the
        /// pointer leaves.
        /// </summary>
        private bool isMouseClick = false;
        /// <summary>
        /// Holds the item list and selected item behind ItemList and SelectedItem. It is created in
        /// the constructor and disposed and set to null in Dispose.
        /// </summary>
        private DropSearchControlMenu dropSearchControlMenu;
        private SolidBrush fontBrush;

        /// <summary>
        /// The given control becomes ParentControl. It is used for cursor changes, for screen
        /// coordinates, as the menu owner and for z-order adjustment. The hover image starts out
        /// the same as the normal image.
        /// </summary>
        public ComboxSearchChart(Control paramterControl)
        {
            Enable = true;
            FontPadding = 0;
            ParentControl = paramterControl;
            BackImage = ImageIconManager.Big_Combox_Image;
            MouseHoverImage = ImageIconManager.Big_Combox_Image;
            MouseClickImage = ImageIconManager.Big_Combox_Click_Image;
            dropSearchControlMenu = new DropSearchControlMenu();
            // The menu reports a close with the chosen item, used to refresh Caption, and reports
            // selection changes, which are passed on to this control's subscribers.
            dropSearchControlMenu.Closed += new DropSearchControlMenu.CloseHanlder(DropSearchControlMenu_Closed);
            dropSearchControlMenu.SelectedItemChanged += new DropSearchControlMenu.SelectedChangedHandler(DropSearchControlMenu_SelectedItemChanged);
            FontBrush = BrushManager.Brush_56_56_56;
            Radius = 5;
            BorderPen = PenManager.Pen_153_153_153;
            MouseHoverBorderPen = PenManager.Pen_153_153_153;
        }

        #region 属性
        /// <summary>
        /// 获取或者设置标题
        /// </summary>
        public string Caption
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或者设置背景图片
        /// </summary>
        public Image BackImage
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或者设置当鼠标放上去的时候的图片
        /// </summary>
        public Image MouseHoverImage
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或者设置当鼠标点击的时候的图片
        /// </summary>
        public Image MouseClickImage
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或者设置文本的字体的刷
        /// </summary>
        public SolidBrush FontBrush
        {
            get
            {
                return fontBrush;
            }
            set
            {
                fontBrush = value;
            }
        }

        /// <summary>
        /// 文字偏移量，设置这个值对/的时候，/会跟着文字的变化而变化
        /// </summary>
        public int FontPadding
        {
            // Moves the caption rectangle right and narrows it by the same amount.
            get;
            set;
        }

        /// <summary>
        /// 获取或者设置是否绘制弧形矩阵
        /// </summary>
        public bool IsRadiusRect
        {
            get;
            set;
        }

        /// <summary>
        /// 设置弧形矩阵的弧度
        /// </summary>
        public int Radius
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或者设置画笔
        /// </summary>
        public Pen BorderPen
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或者设置自定义的下拉箭头图片
        /// </summary>
        public Image DrapArrowImage
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或者设置画笔
        /// </summary>
        public Pen MouseHoverBorderPen
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或者设置是否有遮罩
        /// </summary>
        public bool IsHasMengCeng
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或者设置ITEM列表
        /// </summary>
        public List<Item> ItemList
        {
            get
            {
                return dropSearchControlMenu.ItemList;
            }
            set
            {
                // A null value empties the menu's existing list instead of storing null, so the
                // menu always keeps a list instance. A non-null value replaces the reference
                // outright.
                if (dropSearchControlMenu.ItemList == null)
                {
                    dropSearchControlMenu.ItemList = new List<Item>();
                }
                if (value == null)
                {
                    if (dropSearchControlMenu.ItemList.Count > 0)
                        dropSearchControlMenu.ItemList.Clear();
                }
                else
                    dropSearchControlMenu.ItemList = value;
            }
        }

        /// <summary>
        /// 获取或者设置选中的项
        /// </summary>
        public Item SelectedItem
        {
            get
            {
                return dropSearchControlMenu.SelectedItem;
            }
            set
            {
                dropSearchControlMenu.SelectedItem = value;
                // The caption follows the new item's text, or becomes an empty string for null.
                Caption = value == null ? "" : value.ItemText;
                this.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 获取或者设置控件的可用状态
        /// </summary>
        public bool Enable
        {
            get;
            set;
        }

        /// <summary>
        /// 设置编辑框的字体
        /// </summary>
        public Font TextBoxFont
        {
            set
            {
                // Write-only; the font goes straight to the menu.
                dropSearchControlMenu.TextBoxFont = value;
            }
        }
        #endregion

        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // Precedence is click image, then hover image, then normal image; a null image leaves
            // that state's background undrawn.
            if (isMouseClick)
            {
                if (MouseClickImage != null)
                    graphics.DrawImage(this.MouseClickImage, this.ClientRectangle);

            }
            else if (isMouseHover)
            {
                if (MouseHoverImage != null)
                    graphics.DrawImage(this.MouseHoverImage, this.ClientRectangle);
            }
            else
            {
                if (BackImage != null)
                    graphics.DrawImage(this.BackImage, this.ClientRectangle);
            }

            //绘制自定义的下拉箭头
            if (this.DrapArrowImage != null)
            {
                int padding = DPIHelper.Instance.GetDPIValue(6);
                // The arrow is right-aligned with a scaled 6-pixel gap and centred vertically. For
                // example, with scaled values width 12, height 8, Right 200, Top 10, Height 30: x
                // = 200 - 6 - 12 = 182 and y = 10 + (30 - 8) / 2 = 21.
                Rectangle rectDrapArrow = new Rectangle(this.Right - padding - DPIHelper.Instance.GetDPIValue(this.DrapArrowImage.Width), this.Top + (this.Height - DPIHelper.Instance.GetDPIValue(this.DrapArrowImage.Height)) / 2, DPIHelper.Instance.GetDPIValue(this.DrapArrowImage.Width), DPIHelper.Instance.GetDPIValue(this.DrapArrowImage.Height));
                graphics.DrawImage(this.DrapArrowImage, rectDrapArrow);
            }

            string strText = this.Caption;
            bool isChineseChracter = FontHelper.IsContainsCharacters(strText);
            // The measuring font depends on what FontHelper.IsContainsCharacters reports for the
            // caption.
            SizeF sizeF = FontHelper.GetMessString(FontHelper.GetCurrentFont(false, isChineseChracter, false), strText); ;
            int fontHeight = (int)sizeF.Height;
            // Rounds the measured height up, so 14.3 becomes 15 while 14.0 stays 14.
            if (sizeF.Height > fontHeight)
            {
                fontHeight += 1;
            }
            // The caption is centred vertically and shifted down one scaled pixel. Its width
            // leaves 20 unscaled pixels on the right plus FontPadding. For example, with Height 30
            // and fontHeight 15, y = Top + 7 + scaled 1.
            Rectangle stringRect = new Rectangle(this.Left + FontPadding, this.Top + (this.Height - fontHeight) / 2 + DPIHelper.Instance.GetDPIValue(1), this.Width - 20 - FontPadding, fontHeight);
            graphics.DrawString(strText, FontHelper.GetCurrentFont(false, true, false), this.FontBrush, stringRect, StringFormatManager.StringFormat_VCenter_HLeft);
        }

        /// <summary>
        /// 生成圆角矩形的路径
        /// </summary>
        /// <param name="graphicsPath"></param>
        private void DrawRoundRect(GraphicsPath graphicsPath)
        {
            // With Radius 0 the path is left empty. Otherwise each corner arc uses Radius as its
            // bounding box, so the corner diameter equals Radius, and the bottom edge sits at
            // Bottom - 1.
            if (Radius == 0)
                return;
            graphicsPath.AddArc(Left, Top, Radius, Radius, 180, 90);
            graphicsPath.AddLine(Left + Radius, Top, Right - Radius, Top);
            graphicsPath.AddArc(Right - Radius, Top, Radius, Radius, 270, 90);
            graphicsPath.AddLine(Right, Top + Radius, Right, Bottom - Radius - 1);
            graphicsPath.AddArc(Right - Radius, Bottom - Radius - 1, Radius, Radius, 0, 90);
            graphicsPath.AddLine(Right - Radius, Bottom - 1, Left + Radius, Bottom - 1);
            graphicsPath.AddArc(Left, Bottom - Radius - 1, Radius, Radius, 90, 90);
            graphicsPath.AddLine(Left, Bottom - Radius - 1, Left, Top + Radius);
            graphicsPath.CloseAllFigures();
        }

        /// <summary>
        /// 当鼠标按下的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // In this state the base handling is skipped entirely and only the guide event is
            // raised.
            if (IsHasMengCeng)
            {
                if (GuideMouseDown != null)
                    GuideMouseDown(e.Location);
                return;
            }
            base.OnMouseDown(sender, e);
        }

        /// <summary>
        /// 当鼠标进入控件内的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
                return;
            if (!Enable)
                return;
            base.OnMouseMove(sender, e);
            // The hover flag and hand cursor are set on every move, not only on entry.
            isMouseHover = true;
            this.ParentControl.Cursor = Cursors.Hand;
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// 当鼠标移除控件的时候
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            // Both state flags and the cursor are reset. Any exception here is logged with its
            // stack trace and not rethrown.
            try
            {
                if (IsHasMengCeng)
                    return;
                if (!Enable)
                    return;
                base.OnMouseLeave(e);
                isMouseHover = false;
                isMouseClick = false;
                this.ParentControl.Cursor = Cursors.Default;
                this.InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("Combox-OnMouseLeave " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 鼠标单击弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
                return;
            if (!Enable)
                return;
            base.OnMouseUp(sender, e);
            isMouseHover = false;
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// 鼠标单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
                return;
            if (!Enable)
                return;
            base.OnMouseClick(sender, e);
            // The click state is set and repainted even when there are no items; the menu only
            // opens when the list has at least one entry.
            isMouseClick = true;
            this.InvalidateRegion(this);
            if (dropSearchControlMenu == null || dropSearchControlMenu.ItemList == null || dropSearchControlMenu.ItemList.Count == 0)
                return;
             
            if (this.ParentControl != null)
                this.SetControlPos(this.ParentControl);
           
            // Screen position of the control's bottom-left corner, used to test whether the menu
            // would run past the bottom of the rectangle from GetCurMainRect.
            Point point = this.ParentControl.PointToScreen(new Point(Left, Bottom));
            int menuBtm = Bottom;
            try
            {
                DPIHelper.RECT saveRect = DPIHelper.Instance.GetCurMainRect(ParentControl);
                if (point.Y + dropSearchControlMenu.Size.Height > saveRect.Bottom)
                {
                    // If it would not fit, the menu is placed above the control. For example, with
                    // Top 300 and a menu height of 240 it opens at y 60 in parent coordinates. Any
                    // exception falls back to opening below.
                    menuBtm = Top - dropSearchControlMenu.Size.Height;
                }

            }
            catch
            {
                menuBtm = Bottom;
            }

            // The point is given in ParentControl coordinates, not screen coordinates.
            dropSearchControlMenu.Show(this.ParentControl, new Point(Left, menuBtm));
            if (this.ParentControl != null)
                this.SetControlPos(this.ParentControl);
        }
         
        private void DropSearchControlMenu_Closed(Item item)
        {
            // A null item keeps the previous caption; only the repaint always happens.
            if (item != null)
                Caption = item.ItemText;
            this.InvalidateRegion(this);
        }

        private void DropSearchControlMenu_SelectedItemChanged(Item item)
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(item);
        }

        /// <summary>
        /// 这个方法解决了控件上浮和子控件之间上浮冲突的问题
        /// </summary>
        /// <param name="c"></param>
        private void SetControlPos(Control c)
        {
            IntPtr hWinPosInfo = ParameterForm.PopupControlHostNew.BeginDeferWindowPos(0);
            // The deferred position call passes -2 as the insert-after handle. No-activate,
            // no-move and no-size flags limit the change to the parent's z-order.
            hWinPosInfo = ParameterForm.PopupControlHostNew.DeferWindowPos(hWinPosInfo, c.Handle, new IntPtr(-2)
                , 0, 0, 0, 0, ParameterForm.PopupControlHostNew.SetWindowPosFlags.SWP_NOACTIVATE | ParameterForm.PopupControlHostNew.SetWindowPosFlags.SWP_NOMOVE | ParameterForm.PopupControlHostNew.SetWindowPosFlags.SWP_NOSIZE);
            ParameterForm.PopupControlHostNew.EndDeferWindowPos(hWinPosInfo);
        }
         

        /// <summary>
        /// 设置滚动条的滚到的位置
        /// </summary>
        /// <param name="selectedIndex"></param>
        public void SetVscrollPostion(int selectedIndex)
        {
            // Passed straight to the menu; the meaning of the index is up to the menu.
            dropSearchControlMenu.SetVscrollPostion(selectedIndex);
        }

        /// <summary>
        /// 大小变化的时候
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The menu is as wide as this control and has a fixed scaled height of 240. The
            // placement test in OnMouseClick uses that height.
            this.dropSearchControlMenu.Size = new Size(this.Width, DPIHelper.Instance.GetDPIValue(240));
        }

        public override void Dispose()
        {
            try
            {
                SelectedItemChanged = null;
                GuideMouseDown = null;
                // Through the ItemList setter this empties the menu's list rather than setting it
                // to null.
                ItemList = null;
                DrapArrowImage = null;
                MouseHoverBorderPen = null;
                BorderPen = null;
                fontBrush = null;
                BackImage = null;
                MouseHoverImage = null;
                MouseClickImage = null;
                // Pens, brush and images are only dereferenced. The menu is disposed after the
                // base, and any exception during disposal is swallowed.
                base.Dispose();

                if (dropSearchControlMenu != null)
                {
                    dropSearchControlMenu.Dispose();
                    dropSearchControlMenu = null;
                }
            }
            catch
            { }
        }
    }
}
