/*
 * Draws a one-pixel light gray frame around the panel, then lets the panel paint as usual.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WordVstoTest
{
    public class CustomFlowLayout: FlowLayoutPanel
    {
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsPath graphicsPath=new GraphicsPath();
            // Inset by 1, so a panel 100 wide gets its frame lines at x 1 and x 99, inside the
            // client area.
            Rectangle rectangle = new Rectangle(1,1,this.Width-2,this.Height-2);
            graphicsPath.AddRectangle(rectangle);
            graphicsPath.CloseFigure();
            using (Pen pen = new Pen(Color.FromArgb(230,230,230))) 
            {
                e.Graphics.DrawPath(pen, graphicsPath);
            }
            base.OnPaint(e);
            graphicsPath.Dispose();
            graphicsPath= null;
        }
    }
}
