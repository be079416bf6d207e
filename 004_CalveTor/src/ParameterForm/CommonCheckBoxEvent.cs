/*
 * Two static helpers for parameter panels. One is a Paint handler that draws a GroupBox as an
 * etched frame with a bold caption. The other is a recursive walk that gives the theme background
 * colour to container-like controls and to everything beneath them.
 */
using CalveTor.UI.Base;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{
    public class CommonCheckBoxEvent
    {
        /// <summary>
        /// Meant as a Paint handler for GroupBox senders; any other sender leaves groupBox1 null
        /// and the first member access throws. Each edge is a dark line with a light line one pixel
        /// further in or down.
        /// </summary>
        public static void GroupBox_Paint(object sender, PaintEventArgs e)
        {
            int DistOfX = 0;
            int v1Y = 1;
            int v2Y = 7;
            int v3Y = 8;
            int v2DiffY = 18;
            Pen Pen_169_169_169 = PenManager.Pen_169_169_169;
            Pen Pen_250_250_250 = PenManager.Pen_250_250_250;
            GroupBox groupBox1 = sender as GroupBox;
            Font FontColor = new Font(groupBox1.Font, FontStyle.Bold);
            e.Graphics.Clear(groupBox1.BackColor);
            e.Graphics.DrawString(groupBox1.Text, FontColor, Brushes.Black, 20f + v2DiffY, 1f);
            e.Graphics.DrawLine(Pen_169_169_169, DistOfX, v2Y, 17, v2Y);
            e.Graphics.DrawLine(Pen_250_250_250, DistOfX, v3Y, 17, v3Y);

            // The top line resumes at the measured caption width plus 42: for a caption 50 pixels
            // wide it runs from x=92 to the right edge, while the caption text starts at x=38.
            e.Graphics.DrawLine(Pen_169_169_169, e.Graphics.MeasureString(groupBox1.Text, groupBox1.Font).Width + 24 + v2DiffY, v2Y, groupBox1.Width - 2, v2Y);
            e.Graphics.DrawLine(Pen_250_250_250, e.Graphics.MeasureString(groupBox1.Text, groupBox1.Font).Width + 24 + v2DiffY, v3Y, groupBox1.Width, v3Y);

            e.Graphics.DrawLine(Pen_169_169_169, DistOfX, v3Y, DistOfX, groupBox1.Height - 2);
            e.Graphics.DrawLine(Pen_250_250_250, v1Y, v3Y, v1Y, groupBox1.Height);

            e.Graphics.DrawLine(Pen_169_169_169, DistOfX, groupBox1.Height - 2, groupBox1.Width - 2, groupBox1.Height - 2);
            e.Graphics.DrawLine(Pen_250_250_250, v1Y, groupBox1.Height - 1, groupBox1.Width, groupBox1.Height - 1);

            e.Graphics.DrawLine(Pen_169_169_169, groupBox1.Width - 2, v2Y, groupBox1.Width - 2, groupBox1.Height - 2);
            e.Graphics.DrawLine(Pen_250_250_250, groupBox1.Width - 1, v3Y, groupBox1.Width - 1, groupBox1.Height - 1);
        }

        /// <summary>
        /// Recolours matching controls, then recurses into every child whatever its own type, so
        /// controls inside an unlisted container are still reached.
        /// </summary>
        public static void SetBaseUserControlBackColor(Control c)
        {
            if ((c is GroupBox) ||
                (c is Panel) ||
                (c is BaseUserControl) ||
                (c is TableLayoutPanel) ||
                (c is CalveTor.UI.Module.Parameter.FrmDataParamUCNew) ||
                (c is CheckBox) ||
                (c is Form))
            {
                c.BackColor = ColorThemeManager.CurrentColorTheme.Color_236_236_236;
            }
            foreach (Control ctr in c.Controls)
            {
                SetBaseUserControlBackColor(ctr);
            }
        }
    }
}
