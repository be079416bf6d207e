/*
 * Custom painting of the count label that draws the text in up to three pieces, head, number and
 * tail, side by side.
 */
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;

namespace CalveTor.ParameterFormNew
{
    public partial class ParamsSettingFrmNew
    {
        /// <summary>
        /// Draws the count label "[共计 N 个指标]" right-aligned, with the number N in the accent
        /// colour.
        /// </summary>
        private void lblCount_Paint(object sender, PaintEventArgs e)
        {
            Label label = sender as Label;
            if (label == null)
                return;
            string text = label.Text ?? "";
            string number = "";
            string head = text;
            string tail = "";
            // Text not framed by first and end is drawn whole as head, in the text colour.
            if (text.StartsWith(first) && text.EndsWith(end) && text.Length >= first.Length + end.Length)
            {
                head = first;
                tail = end;
                number = text.Substring(first.Length, text.Length - first.Length - end.Length);
            }
            Graphics g = e.Graphics;
            // Clears what the label has already drawn, so only the pieces below show.
            g.Clear(label.BackColor);
            // The typographic format adds no padding, so the three measured widths sum to the
            // drawn width.
            StringFormat format = StringFormat.GenericTypographic;
            float headWidth = g.MeasureString(head, label.Font, PointF.Empty, format).Width;
            float numberWidth = g.MeasureString(number, label.Font, PointF.Empty, format).Width;
            float tailWidth = g.MeasureString(tail, label.Font, PointF.Empty, format).Width;
            float height = g.MeasureString(text, label.Font, PointF.Empty, format).Height;
            // Right-aligns with a 2-pixel margin. With a width of 200 and pieces of 40, 10 and 30,
            // x is 118. Text wider than the label starts at 0 and is cut off on the right.
            float x = label.ClientSize.Width - headWidth - numberWidth - tailWidth - 2;
            if (x < 0)
                x = 0;
            // Centres the line vertically, using the height of the whole text.
            float y = (label.ClientSize.Height - height) / 2;
            using (SolidBrush textBrush = new SolidBrush(label.ForeColor))
            using (SolidBrush numberBrush = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_249_107_39))
            {
                g.DrawString(head, label.Font, textBrush, x, y, format);
                g.DrawString(number, label.Font, numberBrush, x + headWidth, y, format);
                g.DrawString(tail, label.Font, textBrush, x + headWidth + numberWidth, y, format);
            }
        }
    }
}
