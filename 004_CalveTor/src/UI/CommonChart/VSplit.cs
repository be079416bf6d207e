/*
 * Draws a vertical splitter bar and turns mouse drags on it into a new width for the panel beside
 * it. A press records the mouse X and sets the drag flag; the owner then calls DrapSplit on each
 * move, which returns the adjusted width and moves the anchor, and a release or CancelDrapSplit
 * ends the drag. When IsHasMengCeng is set, presses skip all this and go only to GuideMouseDown,
 * and a double click is passed on through DoubleClick.
 */
using CalveTor.UI.Base;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.CommonChart
{
    public class VSplit : ChartBase
    {
        public bool ShowImage = true;

        #region Field

        /// <summary>
        /// Both fields are set by OnMouseDown and read by DrapSplit; currentX is the mouse X from
        /// the previous drag step.
        /// </summary>
        private bool isMouseDown = false;
        private int currentX = 0;

        #endregion

        #region 构造函数

        public VSplit()
        {
            IsHasMinWidth = true;
            IsDrawRightLine = true;
        }

        #endregion

        #region Properties

        public bool IsDrawBottonLine { get; set; }

        /// <summary>
        /// 是否画右边分割线
        /// </summary>
        public bool IsDrawRightLine { get; set; }

        public bool IsHasMengCeng { get; set; }

        public bool IsHasMinWidth { get; set; }

        #endregion

        #region Public Method

        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);

            graphics.FillRectangle(BrushManager.Brush_194_194_194, ClientRectangle);
            if (IsDrawRightLine)
                graphics.DrawLine(PenManager.Pen_101_101_101, Right, Top, Right, Bottom);

            if (IsDrawBottonLine)
                graphics.DrawLine(PenManager.Pen_101_101_101, Left, Bottom, Right, Bottom);
            if (ShowImage)
            {
                // The image is centered in the bar, for example a bar 8 wide with a 4-wide image
                // puts it at Left + 2.
                Rectangle rect = new Rectangle(Left + (Width - ImageIconManager.Vs_Point_Image.Width) / 2, Top + (Height - ImageIconManager.Vs_Point_Image.Height) / 2, ImageIconManager.Vs_Point_Image.Width, ImageIconManager.Vs_Point_Image.Height);
                graphics.DrawImage(ImageIconManager.Vs_Point_Image, rect);
            }
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // In this mode no drag state is set, so DrapSplit keeps returning -1 and the cursor is
            // not changed.
            if (IsHasMengCeng)
            {
                if (GuideMouseDown != null)
                    GuideMouseDown(e.Location);
            }
            else
            {
                base.OnMouseDown(sender, e);
                isMouseDown = true;
                if (ParentControl != null)
                    ParentControl.Cursor = Cursors.SizeWE;
                // The X at the press is the anchor that the first DrapSplit call measures from.
                currentX = e.X;
            }
        }

        public override void OnMouseEnter(MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseEnter(e);
            if (ParentControl != null)
                ParentControl.Cursor = Cursors.SizeWE;
        }

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            CancelDrapSplit();
        }

        public override void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            base.OnMouseDoubleClick(sender, e);
            if (DoubleClick != null)
                DoubleClick();
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // While a drag is active the resize cursor is kept even after the mouse leaves the
            // bar.
            if (!isMouseDown && ParentControl != null)
                ParentControl.Cursor = Cursors.Default;
        }

        /// <summary>
        /// 拖动分割线
        /// </summary>
        /// <param name="x">鼠标X坐标</param>
        /// <param name="width">窗体初始宽度</param>
        public int DrapSplit(int x, int width)
        {
            // -1 tells the caller that no drag is active, so no width should be applied.
            if (!isMouseDown) return -1;
            // The limit is half the primary screen's working width, for example 960 for a width of
            // 1920.
            int halfWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / 2;
            // The width changes by the mouse movement since the last step, for example width 300,
            // currentX 10 and x 25 give 315.
            width += (x - currentX);
            if (width > halfWidth && IsHasMinWidth)
            {
                // When clamped, the anchor becomes half the screen width minus this bar's own
                // width, not the mouse X.
                currentX = halfWidth - Width;
                return halfWidth;
            }
            else
            {
                currentX = x;
                return width;
            }
        }

        public bool IsMouseDown
        {
            get { return isMouseDown; }
        }

        public void CancelDrapSplit()
        {
            if (isMouseDown)
                isMouseDown = false;
        }

        public override void Dispose()
        {
            base.Dispose();

            // The handlers are cleared so that a disposed splitter no longer calls back into its
            // subscribers.
            GuideMouseDown = null;
            DoubleClick = null;
        }

        #endregion

        //delegate
        public delegate void DoubleClickHandler();
        public event DoubleClickHandler DoubleClick;

        public delegate void GuideMouseDownHandler(Point location);
        public event GuideMouseDownHandler GuideMouseDown;
    }
}
