/*
 * Draws a rectangle that is filled with BackgroundBrush and then shows one of three images, chosen
 * by pointer state, and raises ImageClick when a click lands inside it. The mouse overrides keep
 * two private flags in step: a move sets the hover flag, a press sets the click flag, and a
 * release or a leave clears both. Each change calls InvalidateRegion, so DrawBackground repaints
 * with the image the flags now select. On leave the host control's cursor is reset and any
 * exception is logged rather than thrown.
 */
#region
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
#endregion

namespace CalveTor.UI.Controls
{
    public class ImageChart : ChartBase
    {
        /// <summary>
        /// Set by a press and cleared by a release or a leave; while it is true, the click image
        /// wins over the hover image.
        /// </summary>
        private bool isMouseClick = false;
        private bool isMouseHover = false;

        public ImageChart(Control pControl)
        {
            ParentControl = pControl;
            BackgroundBrush = BrushManager.Brush_235_235_235;

        }

        /// <summary>
        /// 获取或设置背景图片.
        /// </summary>
        public Image BackImage { get; set; }

        /// <summary>
        /// 获取或设置鼠标悬停时图片.
        /// </summary>
        public Image MouseHoverImage { get; set; }

        /// <summary>
        /// 获取或设置鼠标按下时图片.
        /// </summary>
        public Image MouseClickImage { get; set; }

        /// <summary>
        /// 获取或设置背景的笔刷.
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            // Redraw background
            if (BackgroundBrush != null) graphics.FillRectangle(BackgroundBrush, ClientRectangle);
            // The brush is painted first, so it shows through transparent parts of the chosen
            // image; if the selected image is null, only the brush is shown.
            if (isMouseClick)
            {
                if (MouseClickImage != null) graphics.DrawImage(MouseClickImage, ClientRectangle);
            }
            else if (isMouseHover)
            {
                if (MouseHoverImage != null) graphics.DrawImage(MouseHoverImage, ClientRectangle);
            }
            else
            {
                if (BackImage != null) graphics.DrawImage(BackImage, ClientRectangle);
            }

        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // Every move sets the flag again and asks for a repaint, even when the pointer is
            // already hovering.
            isMouseHover = true;
            InvalidateRegion(this);
        }

        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            base.OnMouseClick(sender, e);
            // The event fires only when the click point lies inside ClientRectangle: on a
            // rectangle at (0,0,20,20), a click at (5,5) raises it and one at (30,5) does not.
            if (ClientRectangle.Contains(e.Location) && ImageClick != null) ImageClick(this, e);
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            isMouseClick = true;
            InvalidateRegion(this);
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                isMouseClick = false;
                isMouseHover = false;
                ParentControl.Cursor = Cursors.Default;
                InvalidateRegion(this);
            }
            catch (System.Exception ex)
            {

                LogUtility.LogTableMessage("ImageChart-OnMouseLeave " + ex.Message + ex.StackTrace);
            }
        }

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            isMouseClick = false;
            isMouseHover = false;
            InvalidateRegion(this);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            InvalidateRegion(this);
        }

        public event System.EventHandler ImageClick;

        public override void Dispose()
        {
            BackImage = null;
            MouseHoverImage = null;
            MouseClickImage = null;
            BackgroundBrush = null;
            ImageClick = null;
            base.Dispose();
            ParentControl = null;
        }
    }
}
