/*
 * Draws a horizontal splitter bar with a centred grip image and optional top and bottom lines. It
 * tracks a vertical drag: OnMouseDown records the Y and switches the parent's cursor to a vertical
 * resize cursor. Each DrapSplit call then returns how far the mouse moved since the previous call,
 * until mouse up or focus loss ends the drag. When IsHasMengCeng is set, presses are forwarded to
 * GuideMouseDown instead, and the cursor and drag state are left alone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.Global;

namespace CalveTor.UI.CommonChart
{
    /// <summary>
    /// 分割条
    /// </summary>
    public class HSplit : ChartBase
    {
        #region 属性

        /// <summary>
        /// Receives the press location when IsHasMengCeng is set, in place of starting a drag.
        /// </summary>
        public delegate void GuideMouseDownHandler(Point location);
        public event GuideMouseDownHandler GuideMouseDown;

        /// <summary>
        /// 底部边线
        /// </summary>
        public bool BottomLine { get; set; }

        /// <summary>
        /// 头部边线
        /// </summary>
        public bool TopLine { get; set; }

        public bool IsHasMengCeng
        {
            get;
            set;
        }

        /// <summary>
        /// Public field read on every background paint; Dispose sets it to null.
        /// </summary>
        public Brush DrawBackgroundBrush = BrushManager.Brush_194_194_194;

        public bool IsMouseDown
        {
            get
            {
                return isMouseDown;
            }
        }

        #endregion

        #region overried

        /// <summary>
        /// 绘制背景色
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(DrawBackgroundBrush, ClientRectangle);
            // Lines are drawn from Left to Right minus 1, on the Bottom and Top rows.
            if (BottomLine)
                graphics.DrawLine(PenManager.Pen_103_103_103, Left, Bottom, Right - 1, Bottom);
            if (TopLine)
                graphics.DrawLine(PenManager.Pen_103_103_103, Left, Top, Right - 1, Top);
            // Centres the grip image in the bar using the image's own width and height.
            Rectangle imagerect = new Rectangle(Left + (Width - ImageIconManager.Hs_Point_Image.Width) / 2,
                Top + (Height - ImageIconManager.Hs_Point_Image.Height) / 2,
                ImageIconManager.Hs_Point_Image.Width,
                ImageIconManager.Hs_Point_Image.Height);
            graphics.DrawImage(ImageIconManager.Hs_Point_Image, imagerect);
        }

        /// <summary>
        /// 鼠标在分割条上
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
            {//处理引导层上的操作
                if (GuideMouseDown != null)
                    GuideMouseDown(e.Location);
            }
            else
            {
                base.OnMouseDown(sender, e);
                isMouseDown = true;
                if (ParentControl != null)
                    ParentControl.Cursor = Cursors.SizeNS;
                // Baseline Y for the first DrapSplit delta.
                currentY = e.Y;
            }
        }

        /// <summary>
        /// 鼠标滑过
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseEnter(MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseEnter(e);
            if (ParentControl != null)
                ParentControl.Cursor = Cursors.SizeNS;
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                if (IsHasMengCeng) return;
                base.OnMouseLeave(e);

                // While dragging, the resize cursor is kept even after the pointer leaves the bar.
                if (!isMouseDown && ParentControl != null)
                    ParentControl.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("HSplit-OnMouseLeave " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 失去鼠标焦点
        /// </summary>
        public override void OnLostFocused()
        {
            base.OnLostFocused();
            // Losing focus ends the drag the same way a mouse release does.
            CancelDrapSplit();
        }

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            CancelDrapSplit();
        }

        public override void Dispose()
        {
            base.Dispose();
            DrawBackgroundBrush = null;
            GuideMouseDown = null;
        }
        #endregion

        /// <summary>
        /// True only between a normal OnMouseDown and the next OnMouseUp, OnLostFocused or
        /// CancelDrapSplit.
        /// </summary>
        private bool isMouseDown = false;
        private int currentY = 0;

        /// <param name="y"></param>
        /// <returns>可以拖动的距离</returns>
        public int DrapSplit(int y)
        {
            // Returns -1 when not dragging. A real upward move of one pixel also returns -1, so
            // callers can check IsMouseDown to tell these apart.
            if (!isMouseDown) return -1;

            // Returns the change since the previous call and moves the baseline. For example,
            // after a press at 100, DrapSplit(108) returns 8, and then DrapSplit(105) returns -3.
            int increment = y - currentY;
            currentY = y;
            return increment;
        }

        public void CancelDrapSplit()
        {
            if (isMouseDown)
                isMouseDown = false;
        }
    }
}
