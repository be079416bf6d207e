/*
 * Draws two horizontal lines along the top and bottom edges of its region, BorderPen on top and
 * BorderPen1 at the bottom, and asks for a repaint on each size change.
 */
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;


namespace CalveTor.UI.Controls
{
    public class LineChart : ChartBase
    {
        public LineChart(Control pControl)
        {
            ParentControl = pControl;
            BorderPen = PenManager.Pen_169_169_169;
            BorderPen1 = PenManager.Pen_250_250_250;
        }

        /// <summary>
        /// 获取或设置上半截线条笔刷.
        /// </summary>
        public Pen BorderPen { get; set; }

        /// <summary>
        /// 获取或设置下半截线条笔刷.
        /// </summary>
        public Pen BorderPen1 { get; set; }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // Neither pen is checked for null, so both must be set whenever a paint happens.
            graphics.DrawLine(BorderPen, Left, Top, Right, Top);
            graphics.DrawLine(BorderPen1, Left, Bottom, Right, Bottom);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            // Any exception raised during disposal is swallowed.
            try
            {
                base.Dispose();
                BorderPen = null;
                BorderPen1 = null;
                ParentControl = null;
            }
            catch
            {

            }
        }
    }
}
