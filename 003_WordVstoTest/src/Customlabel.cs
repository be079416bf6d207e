/*
 * Paints a label as a rounded box whose colors follow a selection flag, then draws the label's own
 * content over it. Setting IsSelect stores the flag and repaints at once, and OnPaint reads it to
 * choose between a blue outlined style and a plain gray fill.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WordVstoTest
{
    public class Customlabel: Label
    {
        /// <summary>
        /// 标识
        /// </summary>
        private bool isSelect ;
        public Customlabel() 
        {
           
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public bool IsSelect
        {
           get { return isSelect; }
            set
            {
                isSelect = value;
                // Refresh repaints right away, so the new style shows before the setter returns.
                this.Refresh();
            }
        }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.BackColor = Color.White;
            //定义绘制路径
            GraphicsPath graphicsPath= new GraphicsPath();

            //定义矩形框
            Rectangle rectangle = new Rectangle(1, 1, this.Width- 2, this.Height- 2);

            //绘制圆角
            graphicsPath.AddArc(new RectangleF(rectangle.Width - 10, 0, 10, 10), 270, 90);
            // The right and bottom arcs use the inset size, 2 less than the control, so for Width
            // 100 the path spans x 0 to 98.
            graphicsPath.AddArc(new RectangleF(rectangle.Width - 10, rectangle.Height - 10, 10, 10), 0, 90);
            graphicsPath.AddArc(new RectangleF(0, rectangle.Height - 10, 10, 10), 90, 90);
            graphicsPath.AddArc(new RectangleF(0, 0, 10, 10), 180, 90);
            graphicsPath.CloseFigure();

            Region region = new Region(graphicsPath);


            // Selected gives a light blue fill with a blue outline; otherwise a light gray fill
            // with no outline.
            if (IsSelect)
            {
                using (Pen pen = new Pen(Color.FromArgb(119, 147, 189)))
                {
                    using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(244, 249, 255)))
                    {
                        e.Graphics.FillPath(solidBrush, graphicsPath);
                    }
                    e.Graphics.DrawPath(pen, graphicsPath);
                }
            }
            else 
            {
                using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(245, 245, 245)))
                {
                    e.Graphics.FillPath(solidBrush, graphicsPath);
                }
            }

            graphicsPath.Dispose();
            graphicsPath = null;
            region.Dispose();
            region = null;
            // Called last so the label text lands on top of the fill.
            base.OnPaint(e);
        }

    }
}
