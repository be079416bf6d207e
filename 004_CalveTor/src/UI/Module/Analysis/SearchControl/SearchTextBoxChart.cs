/*
 * Draws a search-box look as a ChartBase element: a white fill, border lines that can be switched
 * on or off, a search image at the left or right, Context text in grey and an optional button
 * image. Setting Context or resizing invalidates the element so it is drawn again. Mouse down and
 * wheel input is passed on through the element's own events. When IsHasMengCeng is true, mouse
 * down raises only GuideMouseDown, and mouse leave and wheel skip their usual handling.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Windows.Forms;
using static CalveTor.UI.Base.PenManager;

namespace CalveTor.UI.Module.Analysis.SearchControl
{
    public class SearchTextBoxChart : ChartBase
    {
        #region Instance Fields

        private string context;

        /// <summary>
        /// Assigned only in DrawBackground's left-image branch; until that branch runs it is an
        /// empty rectangle.
        /// </summary>
        private System.Drawing.Rectangle btnRect;

        public System.Drawing.Image Image;

        #endregion Instance Fields

        #region Public Properties

        public string Context { get { return context; } set { context = value; InvalidateRegion(this); } }

        public bool IsDrawUpLine { get; set; }

        public bool IsDrawDownLine { get; set; }

        public System.Drawing.Pen BoderPen { get; set; }

        public bool IsDrawLeftLine { get; set; }

        public bool IsHasMengCeng { get; set; }

        public ImagePostion ImageArthon { get; set; }

        /// <summary>
        /// Recomputed on every draw: 0 when the image is on the right, the scaled image width when
        /// it is on the left.
        /// </summary>
        public int SearchImageWidth { get; set; }

        public bool IsHasButton { get; set; }

        public System.Drawing.Rectangle BtnRect { get { return btnRect; } }

        public bool IsHasImage { get; set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Defaults: left and bottom border lines on and the top line off, the search image shown
        /// on the right.
        /// </summary>
        public SearchTextBoxChart(Control pControl)
        {
            this.ParentControl = pControl;
            IsDrawLeftLine = true;
            IsDrawDownLine = true;
            BoderPen = Pen_103_103_103;
            ImageArthon = ImagePostion.Right;
            btnRect = new System.Drawing.Rectangle();
            IsHasImage = true;
            Image = ImageIconManager.Search_Nomal_Image;
        }

        /// <summary>
        /// The right border line is always drawn; the others depend on their flags. With the image
        /// on the right, a scaled image width of 16 and Right = 200, the image starts at x = 184
        /// and the text at Left plus 4 scaled pixels. With the image on the left, the text start
        /// moves right by 16, SearchImageWidth becomes 16, and btnRect is placed at the right edge.
        /// </summary>
        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);
            if (this.Height == 0) return;
            graphics.FillRectangle(BrushManager.Brush_255_255_255, ClientRectangle);

            if (IsDrawUpLine)
                graphics.DrawLine(BoderPen, this.Left, this.Top, this.Right, this.Top);
            if (IsDrawDownLine)
                graphics.DrawLine(BoderPen, this.Left, this.Bottom, this.Right, this.Bottom);
            graphics.DrawLine(BoderPen, this.Right, this.Top, this.Right, this.Bottom);
            if (IsDrawLeftLine)
                graphics.DrawLine(BoderPen, this.Left, this.Top, this.Left, this.Bottom);

            // When IsHasImage is false both sizes are 0, so the image is skipped and the text
            // rectangle spans the full width.
            int height = IsHasImage ? DPIHelper.Instance.GetDPIValue(Image.Height) : 0;
            int width = IsHasImage ? DPIHelper.Instance.GetDPIValue(Image.Width) : 0;
            var left = Right - width;
            var strleft = Left + DPIHelper.Instance.GetDPIValue(4);
            SearchImageWidth = 0;
            if (ImageArthon == ImagePostion.Left)
            {
                left = Left;
                strleft += width;
                SearchImageWidth = (left + width) - Left;

                btnRect = new System.Drawing.Rectangle(Right - width, Top + (Height - width) / 2, width, height);
            }
            if (IsHasImage)
            {
                System.Drawing.Rectangle rImageLeft = new System.Drawing.Rectangle(left, Top + (Height - width) / 2, width, height);
                graphics.DrawImage(this.Image, rImageLeft);
            }

            // The text box starts after the left image, if any, and sits one pixel below the top.
            System.Drawing.Rectangle rImageRight = new System.Drawing.Rectangle(strleft, Top + 1, Width - width, Height);

            graphics.DrawString(Context, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_166_166_166, rImageRight, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            if (IsHasButton)
                graphics.DrawImage(ImageIconManager.Point_Image, btnRect);
        }

        /// <summary>
        /// Only marks the element's region invalid; drawing happens on the next repaint through
        /// DrawBackground.
        /// </summary>
        public void Refresh()
        {
            this.InvalidateRegion(this);
        }

        #endregion Public Methods

        #region Public Events

        public event MouseDownClickHandler MouseDownClick;

        public event MouseWheelHandler MouseWheel;

        public event GuideMouseDownHandler GuideMouseDown;

        #endregion Public Events

        #region Event Handling

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
            {
                if (GuideMouseDown != null) GuideMouseDown(e.Location);
            }
            else
            {
                base.OnMouseDown(sender, e);
                if (MouseDownClick != null) MouseDownClick(e.Location);
            }
        }

        /// <summary>
        /// Restores the parent control's default cursor when the pointer leaves. Exceptions are
        /// logged, not rethrown.
        /// </summary>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                if (IsHasMengCeng)
                    return;
                base.OnMouseLeave(e);
                if (ParentControl != null)
                    ParentControl.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("SearchTextBoxChart-OnMouseLeave " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// The base result is returned unchanged in both branches; IsHasMengCeng only suppresses
        /// the MouseWheel event.
        /// </summary>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            var iHandleIt = base.OnMouseWheel(sender, e);
            if (IsHasMengCeng) return iHandleIt;
            if (MouseWheel != null)
                this.MouseWheel(sender, e);
            return iHandleIt;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.InvalidateRegion(this);
        }

        #endregion Event Handling

        /// <summary>
        /// Clears all three event subscriber lists before the base class disposes.
        /// </summary>
        public override void Dispose()
        {
            MouseDownClick = null;
            MouseWheel = null;
            GuideMouseDown = null;
            base.Dispose();
        }

        #region Nested Types

        public delegate void GuideMouseDownHandler(System.Drawing.Point location);

        public enum ImagePostion
        {
            Left,
            Right
        }

        public delegate void MouseDownClickHandler(System.Drawing.Point location);

        public delegate void MouseWheelHandler(object sender, MouseEventArgs e);

        #endregion Nested Types
    }
}
