/*
 * Clips the button to a rounded rectangle on each paint and fills that shape with its BackColor
 * before the normal button painting runs. The path is rebuilt from the current Width and Height
 * every time, so a resized button is reshaped on its next paint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WordVstoTest
{
    public class CustomButton : Button
    {
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="pevent"></param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent)
        {
            GraphicsPath graphicsPath= new GraphicsPath();
            Rectangle rectangle = new Rectangle(0,0,this.Width,this.Height);

            // Each corner arc sits in a 10x10 box, giving radius 5, added clockwise from the
            // top-right. For Width 80 this box starts at x 70 and sweeps 270 to 360 degrees.
            graphicsPath.AddArc(new RectangleF(rectangle.Width - 10,0,10,10),270,90);
            graphicsPath.AddArc(new RectangleF(rectangle.Width - 10,rectangle.Height-10,10,10),0,90);
            graphicsPath.AddArc(new RectangleF(0, rectangle.Height - 10, 10, 10), 90, 90);
            graphicsPath.AddArc(new RectangleF(0, 0, 10, 10), 180, 90);
            graphicsPath.CloseFigure();

            Region region = new Region(graphicsPath);
            this.Region = region;
            
            using (SolidBrush solidBrush=new SolidBrush(this.BackColor))
            {
                pevent.Graphics.FillPath(solidBrush, graphicsPath);
            }
            using (Pen pen=new Pen(this.BackColor))
            {
                pevent.Graphics.DrawPath(pen, graphicsPath);
            }

            graphicsPath.Dispose();
            graphicsPath = null;
            region.Dispose();
            region= null;

            // Runs last, so the standard button content is drawn over the fill.
            base.OnPaint(pevent);
        }
    }
}
