/*
 * Draws one block of text, Info, over a filled background inside its ClientRectangle, aligned by
 * StringPosition and in bold when IsBold is set. DrawBackground keeps the Graphics it is handed in
 * a field. The Info setter uses that field only as a sign that a paint has happened: before the
 * first paint, a new value is stored without asking for a repaint.
 */
#region
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Base;
#endregion

namespace CalveTor.UI.Controls
{
    public class InfoTextChart : ChartBase
    {
        
        public InfoTextChart(Control pCon)
        {
            ParentControl = pCon;
            StringPosition = StringFormatManager.StringFormat_VCenter_HLeft;
            BackgroundBrush = BrushManager.Brush_235_235_235;
        }
        private Graphics g;
        private string info;
        public string Info
        {
            get
            {
                return info;
            }

            set
            {
                info = value;
                if (g == null) 
                    return;
                string text = value;
                // Measuring uses a short-lived Graphics of its own.
                SizeF ByteMesSize;
                using (Bitmap bmp = new Bitmap(1, 1))
                using (Graphics mg = Graphics.FromImage(bmp))
                {
                    ByteMesSize = mg.MeasureString(text, FontManager.CurrentFont.Font9);
                }
                // When the measured width exceeds the chart width, line breaks go in at even
                // character steps, from the last one backwards so earlier indices stay valid.
                // Example: 30 characters measuring 300 wide in a 100-wide chart give len 3 and
                // perLine 10, so breaks go at 30, 20 and 10.
                if (ByteMesSize.Width > Width)
                {
                    int len = (int)ByteMesSize.Width / Width;
                    int perLine = (int)(text.Length * Width / ByteMesSize.Width);
                    for (int i = len; i > 0; i--)
                    {
                        text = text.Insert(i * perLine, "\r\n");
                    }
                }
                InvalidateRegion(this);
            }
        }

        public bool IsBold { get; set; }

        public StringFormat StringPosition { get; set; }

        public SolidBrush BackgroundBrush { get; set; }
        public override void DrawBackground(Graphics graphics)
        {
            // Any exception while painting is caught and written through LogTableMessage, so a
            // drawing failure does not reach the host control.
            try
            {
                 g = graphics;
                
                base.DrawBackground(graphics);
                graphics.FillRectangle(BackgroundBrush, ClientRectangle);

                graphics.DrawString(info, FontHelper.GetCurrentFont(IsBold, true, false), BrushManager.Brush_56_56_56, ClientRectangle, StringPosition);
            }
            catch (Exception ex)
            {


                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            base.Dispose();
            BackgroundBrush = null;
            info = null;
            StringPosition = null;
            if (g != null)
            {
                g.Dispose();
                g = null;
            }
            ParentControl = null;
        }
    }
}
