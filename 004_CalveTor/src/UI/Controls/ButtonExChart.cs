/*
 * Draws and handles input for one button-like region inside a host control, choosing its look from
 * mouse-state flags. OnMouseMove, OnMouseDown, OnMouseLeave and OnMouseUp set or clear the hover,
 * press and icon flags, then call InvalidateRegion. DrawBackground reads those flags to pick a
 * disabled, pressed, hover or normal layer. Within each layer it prefers an image, then a solid
 * brush, then a gradient brush, with an optional pen outline. A rounded outline, a rectangle
 * border, the icon and the centered caption follow in that order. OnMouseClick raises ButtonClick,
 * and also IconClick when the click falls in the icon's strip; Dispose clears the image, brush,
 * pen, event and parent references.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.Global;

namespace CalveTor.UI.Controls
{
    public class ButtonExChart : ChartBase
    {
        /// <summary>
        /// Selects which corners DrawRoundRect rounds; None builds a plain rectangular path.
        /// </summary>
        public enum RadiusType
        {
            All,
            Left,
            Right,
            LeftTop,
            RightTop,
            None
        }

        #region－－－--字段---
        /// <summary>
        /// Hover and press flags are set by OnMouseMove and OnMouseDown and read by DrawBackground.
        /// OnMouseLeave clears all four flags, while OnMouseUp clears only these first two.
        /// </summary>
        private bool isMouseHover = false;
        private bool isMouseClick = false;
        private bool isIconMouseHover = false;
        private bool isIconMouseClick = false;
        /// <summary>
        /// Backing field of Selected. OnMouseDown writes it directly, bypassing the setter, and
        /// then invalidates on its own.
        /// </summary>
        private bool selected = false;
        private string cation = "";
        #endregion－－－--字段---

        #region----属性----

        /// <summary>
        /// 是否显示选中效果
        /// </summary>
        public bool Selected
        {
            // Setting Selected, Caption or IsDisabled repaints the region at once; the plain
            // auto-properties below wait for the next invalidation.
            get { return selected; }
            set
            {
                selected = value;
                InvalidateRegion(this);
            }
        }
        public String Caption
        {
            get { return cation; }
            set
            {
                cation = value;
                InvalidateRegion(this);
            }
        }

        public Image BackImage { get; set; }
        public Image MouseHoverImage { get; set; }
        public Image MouseClickImage { get; set; }

        public Image SelectedImage { get; set; }
        /// <summary>
        /// SelectedImage is drawn only when this flag is true, Selected is true and the image is
        /// set.
        /// </summary>
        public bool IsShowSelectedImage { get; set; }

        public SolidBrush BackgourndBrush { get; set; }
        public LinearGradientBrush BackgourndLinearBrush { get; set; }
        public SolidBrush MouseHoverBackgroundBrush { get; set; }
        public LinearGradientBrush MouseHoverBackgroundLinearBrush { get; set; }
        public SolidBrush MouseClickBackgroundBrush { get; set; }
        public LinearGradientBrush MouseClickBackgroundLinearBrush { get; set; }

        public Pen BackgourndPen { get; set; }
        public Pen MouseHoverBackgroundPen { get; set; }
        public Pen MouseClickBackgroundPen { get; set; }

        public SolidBrush FontSolidBrush { get; set; }

        public SolidBrush FontDisableSolidBrush { get; set; }

        public String ID { get; set; }

        public Image Icon { get; set; }
        public Image HoverIcon { get; set; }
        public Image ClickIcon { get; set; }
        /// <summary>
        /// DrawBackground overwrites this on every paint while Icon is set, so an outside value
        /// lasts only until the next paint. OnMouseMove and OnMouseDown hit-test against whatever
        /// it holds.
        /// </summary>
        public Rectangle IconRect { get; set; }
        public object Tag { get; set; }

        public String OutId { get; set; }

        

        public enum IconAnthor
        {//图标位置锚点
            Left,
            Right
        }
        public IconAnthor IconAnthorPosition { get; set; }
        public bool IsDrawBoder { get; set; }
        public Pen BoderPen { get; set; }
        public String ParamterString { get; set; }

        /// <summary>
        /// Pixels taken off the caption rectangle's width, but only when no icon is set.
        /// </summary>
        public int DropIconWidth { get; set; }

        /// <summary>
        /// Two separate switches. While Enabled is false, every mouse handler except OnMouseWheel
        /// returns early, but drawing is unchanged. IsDisabled changes drawing and blocks move,
        /// click and down, yet not leave or up.
        /// </summary>
        public bool Enabled { get; set; }
        private bool isDisabled = false;
        public bool IsDisabled
        {
            get
            {
                return isDisabled;
            }
            set
            {
                isDisabled = value;
                InvalidateRegion(this);
            }
        }
        public Image DisabledImage { get; set; }

        private System.Drawing.Font font;
        public System.Drawing.Font CFont
        {
            get { return font; }
            set
            {
                font = value;
                // The font change repaints immediately through Refresh, which invalidates the
                // region.
                Refresh();
            }
        }
        /// <summary>
        /// Defaults to false, so the rounded path is skipped even though the constructor sets
        /// Radius and RadiusMode.
        /// </summary>
        private bool isRadiusRect = false;
        public bool IsRadiusRect
        {
            get { return isRadiusRect; }
            set { isRadiusRect = value; }
        }
        public bool IsRightLine { get; set; }
        public bool IsLeftLine { get; set; }
        public int Radius { get; set; }
        /// <summary>
        /// Horizontal offset of the caption from Left when no icon is drawn.
        /// </summary>
        public int padding { get; set; }

        public RadiusType RadiusMode { get; set; }

        public bool IsFillPath { get; set; }
        public SolidBrush FillPathBrush { get; set; }
        public Pen MouseHoverBorderPen { get; set; }
        #endregion----属性----

        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);

            graphics.SmoothingMode = SmoothingMode.HighQuality;

            // Precedence runs disabled, then pressed, then hover, then normal. If IsDisabled is
            // set and DisabledImage is null, no background is filled at all.
            if (IsDisabled)
            {
                if (DisabledImage != null)
                    graphics.DrawImage(DisabledImage, this.ClientRectangle);
            }
            else
            {
                if (isMouseClick)
                {
                    // An image replaces both the fill and the pen. Otherwise the solid brush wins
                    // over the gradient, and the pen outline is drawn over whichever fill ran.
                    if (MouseClickImage != null)
                        graphics.DrawImage(MouseClickImage, this.ClientRectangle);
                    else
                    {
                        if (MouseClickBackgroundBrush != null)
                            graphics.FillRectangle(MouseClickBackgroundBrush, this.ClientRectangle);
                        else if (MouseClickBackgroundLinearBrush != null)
                            graphics.FillRectangle(MouseClickBackgroundLinearBrush, this.ClientRectangle);
                        if (MouseClickBackgroundPen != null)
                            graphics.DrawRectangle(MouseClickBackgroundPen, this.ClientRectangle);
                    }

                }
                else if (isMouseHover)
                {
                    if (MouseHoverImage != null)
                        graphics.DrawImage(MouseHoverImage, this.ClientRectangle);
                    else
                    {
                        if (MouseHoverBackgroundBrush != null)
                            graphics.FillRectangle(MouseHoverBackgroundBrush, this.ClientRectangle);
                        else if (MouseHoverBackgroundLinearBrush != null)
                            graphics.FillRectangle(MouseHoverBackgroundLinearBrush, this.ClientRectangle);
                        if (MouseHoverBackgroundPen != null)
                            graphics.DrawRectangle(MouseHoverBackgroundPen, this.ClientRectangle);
                    }

                }
                else
                {
                    if (BackImage != null)
                        graphics.DrawImage(BackImage, this.ClientRectangle);
                    else
                    {
                        if (BackgourndBrush != null)
                            graphics.FillRectangle(BackgourndBrush, this.ClientRectangle);
                        else if (BackgourndLinearBrush != null)
                            graphics.FillRectangle(BackgourndLinearBrush, this.ClientRectangle);
                        if (BackgourndPen != null)
                            graphics.DrawRectangle(BackgourndPen, this.ClientRectangle);
                    }
                }
            }

            // Drawn on top of the state layer, so a selected image overlays the hover or pressed
            // background.
            if (IsShowSelectedImage && SelectedImage != null && Selected)
                graphics.DrawImage(SelectedImage, this.ClientRectangle);


            if (IsRadiusRect)
            {
                // A new path is built on every paint. When Radius is 0, DrawRoundRect adds
                // nothing, and filling or stroking the empty path draws nothing.
                System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
                DrawRoundRect(graphicsPath);
                if (IsFillPath && FillPathBrush != null)
                {
                    graphics.FillPath(FillPathBrush, graphicsPath);
                }
                // While hovering, MouseHoverBorderPen replaces BoderPen for the outline if one is
                // set; otherwise BoderPen is used when non-null.
                if (isMouseHover && MouseHoverBorderPen != null)
                {
                    graphics.DrawPath(MouseHoverBorderPen, graphicsPath);
                }
                else
                {
                    if (BoderPen != null)
                        graphics.DrawPath(BoderPen, graphicsPath);
                }
            }

            // This border is independent of IsRadiusRect, so both outlines appear when both flags
            // are set; it always uses BoderPen.
            if(IsDrawBoder)
            {
                graphics.DrawRectangle(BoderPen, this.ClientRectangle);
            }

            // The caption box starts at Top when FontHelper.IsContainsCharacters is true for the
            // caption, and one pixel lower otherwise.
            int top = FontHelper.IsContainsCharacters(Caption) ? Top : Top + 1;

            // Caption box used when there is no icon: it starts padding pixels right of Left and
            // is DropIconWidth narrower. For example, Left 10, padding 1, Width 80 and
            // DropIconWidth 16 give x 11 and width 64.
            var captionRect = new Rectangle(Left + padding, top, Width - DropIconWidth, Height);

            if (Icon != null)
            {
                // The icon is centered vertically. A left anchor puts it 2 px inside Left and a
                // right anchor 5 px inside Right; for example, Top 0, Height 30 and a 16x16 icon
                // give y 7.
                var iconRect = new Rectangle(IconAnthorPosition == IconAnthor.Left ? Left + 2 : Right - Icon.Width - 5, Top + (Height - Icon.Height) / 2, Icon.Width, Icon.Height);
                // Stored so later mouse events can hit-test the icon.
                this.IconRect = iconRect;
                // The hover icon takes precedence over the click icon, and either falls back to
                // Icon when unset.
                if (isIconMouseHover && HoverIcon != null)
                    graphics.DrawImage(HoverIcon, IconRect);
                else if (isIconMouseClick && ClickIcon != null)
                    graphics.DrawImage(ClickIcon, IconRect);
                else graphics.DrawImage(Icon, iconRect);

                // With an icon, the caption starts at the icon's right edge for a left anchor, or
                // at Left for a right anchor. Its width shrinks by the icon width plus 5 for
                // either anchor, and padding and DropIconWidth are not applied.
                captionRect = new Rectangle(IconAnthorPosition == IconAnthor.Left ? iconRect.Right : Left, top, Width - Icon.Width - 5, Height);
            }


            // The text is centered both ways in captionRect, using FontDisableSolidBrush while
            // isDisabled is set.
            if (!String.IsNullOrEmpty(Caption))
            {
                graphics.DrawString(this.Caption, CFont, isDisabled ? FontDisableSolidBrush : FontSolidBrush, captionRect, StringFormatManager.StringFormat_VCenter_HCenter);
            }
        }
        /// <summary>
        /// 画郭线
        /// </summary>
        /// <param name="graphicsPath"></param>
        private void DrawRoundRect(System.Drawing.Drawing2D.GraphicsPath graphicsPath)
        {
            // Radius is passed as the arc's bounding width and height, so each rounded corner
            // curves over Radius/2 pixels. The rounded cases put the bottom edge at Bottom - 1,
            // while None uses Bottom.
            if (Radius == 0) return;
            switch (RadiusMode)
            {
                case RadiusType.All:
                    graphicsPath.AddArc(Left, Top, Radius, Radius, 180, 90);
                    graphicsPath.AddLine(Left + Radius, Top, Right - Radius, Top);
                    graphicsPath.AddArc(Right - Radius, Top, Radius, Radius, 270, 90);
                    graphicsPath.AddLine(Right, Top + Radius, Right, Bottom - Radius - 1);
                    graphicsPath.AddArc(Right - Radius, Bottom - Radius - 1, Radius, Radius, 0, 90);
                    graphicsPath.AddLine(Right - Radius, Bottom - 1, Left + Radius, Bottom - 1);
                    graphicsPath.AddArc(Left, Bottom - Radius - 1, Radius, Radius, 90, 90);
                    graphicsPath.AddLine(Left, Bottom - Radius - 1, Left, Top + Radius);

                    break;
                case RadiusType.Left:
                    graphicsPath.AddArc(Left, Top, Radius, Radius, 180, 90);
                    graphicsPath.AddLine(Left + Radius, Top, Right, Top);
                    graphicsPath.AddLine(Right, Top, Right, Bottom - 1);
                    graphicsPath.AddLine(Right, Bottom - 1, Left + Radius, Bottom - 1);
                    graphicsPath.AddArc(Left, Bottom - Radius - 1, Radius, Radius, 90, 90);

                    break;
                case RadiusType.Right:
                    graphicsPath.AddLine(Left, Top, Right - Radius, Top);
                    graphicsPath.AddArc(Right - Radius, Top, Radius, Radius, 270, 90);
                    graphicsPath.AddArc(Right - Radius, Bottom - Radius - 1, Radius, Radius, 0, 90);
                    graphicsPath.AddLine(Right - Radius, Bottom - 1, Left, Bottom - 1);
                    graphicsPath.AddLine(Left, Bottom - 1, Left, Top);

                    break;
                case RadiusType.LeftTop:
                    graphicsPath.AddArc(Left, Top, Radius, Radius, 180, 90);
                    graphicsPath.AddLine(Left + Radius, Top, Right, Top);
                    graphicsPath.AddLine(Right, Top, Right, Bottom - 1);
                    graphicsPath.AddLine(Right, Bottom - 1, Left, Bottom - 1);
                    graphicsPath.AddLine(Left, Bottom - 1, Left, Top + Radius);
                    break;
                case RadiusType.RightTop:
                    graphicsPath.AddLine(Left, Top, Right - Radius, Top);
                    graphicsPath.AddArc(Right - Radius, Top, Radius, Radius, 270, 90);
                    graphicsPath.AddLine(Right, Top + Radius, Right, Bottom - 1);
                    graphicsPath.AddLine(Right, Bottom - 1, Left, Bottom - 1);
                    graphicsPath.AddLine(Left, Bottom - 1, Left, Top);
                    break;
                case RadiusType.None:
                    graphicsPath.AddLine(Left, Top, Right, Top);
                    graphicsPath.AddLine(Right, Top, Right, Bottom);
                    graphicsPath.AddLine(Right, Bottom, Left, Bottom);
                    graphicsPath.AddLine(Left, Bottom, Left, Top);
                    break;
            }
            // Closing joins the last point back to the first, so cases whose last segment stops
            // short of the start, such as Left and Right, still form a closed outline.
            graphicsPath.CloseAllFigures();
        }

        #region ----构造函数----   
        public ButtonExChart(Control pControl)
        {
            // Defaults: text and border colors come from the shared managers, the icon anchors
            // left, the button is enabled, and every corner is set to round with Radius 6.
            ParentControl = pControl;
            FontSolidBrush = BrushManager.Brush_56_56_56;
            FontDisableSolidBrush = BrushManager.Brush_182_182_182;
            IconAnthorPosition = IconAnthor.Left;
            BoderPen = PenManager.Pen_194_194_194;
            Enabled = true;

            // Assigned through the property, so this already invalidates the region during
            // construction, after ParentControl is set.
            CFont = FontHelper.GetCurrentFont(false, true, false);

            Radius = 6;
            padding = 1;
            RadiusMode = RadiusType.All;

            FillPathBrush = BrushManager.Brush_249_107_39;
            MouseHoverBorderPen = PenManager.Pen_194_194_194;


        }
        #endregion ----构造函数----

        #region----事件处理函数----
        /// <summary>
        /// Raises MouseWheel whether or not the button is enabled or disabled, then returns the
        /// base result.
        /// </summary>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (MouseWheel != null)
                MouseWheel(sender, e);
            return base.OnMouseWheel(sender, e);
        }
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!Enabled || IsDisabled) return;
            base.OnMouseMove(sender, e);
            // Any move that reaches here marks hover. The icon hover flag is only set here and is
            // cleared only by OnMouseLeave.
            this.isMouseHover = true;


            if (IconRect.Contains(e.Location))
                isIconMouseHover = true;



            InvalidateRegion(this);
        }
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (!Enabled || IsDisabled) return;
            base.OnMouseClick(sender, e);

            if (ButtonClick != null)
            {
                // ButtonClick fires for every click that gets past the guard, icon or not, and
                // fires before the icon test, with this chart as sender.
                ButtonClick(this, e);
            }
            if (Icon != null)
            {
                switch (IconAnthorPosition)
                {
                    case IconAnthor.Left:
                        // The icon hit strip is Icon.Width wide and spans the full Height rather
                        // than IconRect. It starts at Left + 2 for a left anchor and at Right -
                        // Icon.Width - 2 for a right anchor.
                        if (new Rectangle(Left + 2, Top, Icon.Width, Height).Contains(e.Location))
                        {
                            if (IconClick != null)
                                IconClick();
                        }
                        break;
                    case IconAnthor.Right:
                        if (new Rectangle(Right - Icon.Width - 2, Top, Icon.Width, Height).Contains(e.Location))
                        {
                            if (IconClick != null)
                                IconClick();
                        }
                        break;
                }
            }
            // Repaints so the press state set in OnMouseDown shows its result.
            this.Refresh();
        }
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!Enabled || IsDisabled) return;
            base.OnMouseDown(sender, e);
            this.isMouseClick = true;

            // A press selects the button only when IsShowSelectedImage is true, and deselects it
            // otherwise.
            this.selected = IsShowSelectedImage;

            if (IconRect.Contains(e.Location))
                isIconMouseClick = true;


            InvalidateRegion(this);
        }
        /// <summary>
        /// Clears all four mouse flags and resets the host's cursor. Any exception is logged with
        /// its stack trace and swallowed.
        /// </summary>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                if (!Enabled) return;
                base.OnMouseLeave(e);
                this.isMouseClick = false;
                this.isMouseHover = false;

                isIconMouseClick = false;
                isIconMouseHover = false;

                ParentControl.Cursor = Cursors.Default;

                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("ButtonExChart-OnMouseLeave " + ex.Message + ex.StackTrace);

            }

        }
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (!Enabled) return;
            base.OnMouseUp(sender, e);
            // Release clears press and hover but leaves both icon flags set. MouseUp is then
            // raised after invalidating, with the original sender.
            this.isMouseClick = false;
            this.isMouseHover = false;

            InvalidateRegion(this);

            if (MouseUp != null) MouseUp(sender, e);
        }
        #endregion----事件处理函数----

        #region 事件
        //按钮鼠标滚动
        public event EventHandler MouseWheel;
        //按钮点击事件
        public delegate void ButtonClickHandler(object sender, MouseEventArgs e);
        public event ButtonClickHandler ButtonClick;

        public delegate void IconClickHandler();
        public event IconClickHandler IconClick;

        public event EventHandler MouseUp;
        #endregion 事件
        /// <summary>
        /// 重置大小之后调用
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.InvalidateRegion(this);
        }
        /// <summary>
        /// base.Dispose runs first. Any exception is logged and swallowed, and if base.Dispose
        /// throws, none of the references below are cleared.
        /// </summary>
        public override void Dispose()
        {

            try
            {
                base.Dispose();

                BackImage = null;
                MouseHoverImage = null;
                MouseClickImage = null;
                SelectedImage = null;
                BackgourndBrush = null;
                BackgourndLinearBrush = null;
                MouseHoverBackgroundBrush = null;
                MouseHoverBackgroundLinearBrush = null;
                MouseClickBackgroundBrush = null;
                MouseClickBackgroundLinearBrush = null;

                BackgourndPen = null;
                MouseHoverBackgroundPen = null;
                MouseClickBackgroundPen = null;


                FontSolidBrush = null;


                Icon = null;
                HoverIcon = null;
                ClickIcon = null;

                BoderPen = null;

                ButtonClick = null;
                IconClick = null;
                MouseWheel = null;
                MouseUp = null;

                ParentControl = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);

            }
        }
        /// <summary>
        /// Public repaint hook used by the CFont setter and OnMouseClick.
        /// </summary>
        public void Refresh()
        {
            InvalidateRegion(this);
        }
    }
}
