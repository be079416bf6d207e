/*
 * Group box that paints its own etched frame: each edge is a dark grey line with a light line one
 * pixel beside it. When the box has text, the top edge is split to leave a gap where the caption
 * is drawn. The caption uses a regular or bold font, picked by FontBold. Painting happens in a
 * Paint handler wired in the constructor, and any exception there is logged rather than thrown.
 */
using CalveTor.Global;
using CalveTor.UI.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class MyGroupBox : GroupBox
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Frame offsets: x 0 and 1 for the dark and light left edges, y 7 and 8 for the dark and
        /// light top edges, leaving room above for the caption.
        /// </summary>
        private const int startx = 0, startx1 = 1, starty = 7, starty1 = 8;
        private Brush brush;
        private bool fontBold = false;
        private Font font;

        public MyGroupBox()
        {
            InitializeComponent();
            // Setting FontBold here ensures font is never null before the first paint.
            FontBold = false;

            // The brush captures BackColor at construction and fills the clip rectangle at the
            // start of each paint.
            brush = new SolidBrush(BackColor);

            Paint += new PaintEventHandler(MyGroupBox_Paint);
        }

        #region 属性

        public bool FontBold
        {
            get { return fontBold; }
            set
            {
                fontBold = value;
                // Picks Font9B or Font9 from the current FontManager font set; only the caption
                // drawing uses this font.
                font = fontBold ? FontManager.CurrentFont.Font9B : FontManager.CurrentFont.Font9;
            }
        }
        #endregion

        private void MyGroupBox_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (brush == null)
                    return;
                e.Graphics.FillRectangle(brush, e.ClipRectangle);

                e.Graphics.Clear(BackColor);

                //绘制边框
                if (string.IsNullOrEmpty(this.Text))
                {
                    // Without text the top edge runs unbroken; for Width 200, the dark line runs
                    // from x 0 to 197 at y 7 and the light one from 0 to 200 at y 8.
                    e.Graphics.DrawLine(PenManager.Pen_169_169_169, startx, starty, Width - 3, starty);
                    e.Graphics.DrawLine(PenManager.Pen_250_250_250, startx, starty1, Width, starty1);
                }
                else
                {
                    // With text the top edge stops at x 17 and resumes 22 pixels past the text
                    // width measured in the control's Font. For a 40-pixel caption the gap spans x
                    // 17 to 62, and the caption is drawn at x 20.
                    e.Graphics.DrawLine(PenManager.Pen_169_169_169, startx, starty, 17, starty);
                    e.Graphics.DrawLine(PenManager.Pen_250_250_250, startx, starty1, 17, starty1);
                    e.Graphics.DrawLine(PenManager.Pen_169_169_169, e.Graphics.MeasureString(this.Text, this.Font).Width + 22, starty, Width - 3, starty);
                    e.Graphics.DrawLine(PenManager.Pen_250_250_250, e.Graphics.MeasureString(this.Text, this.Font).Width + 22, starty1, Width, starty1);
                    //显示文本
                    e.Graphics.DrawString(this.Text, font, Brushes.Black, 20, 1);
                }

                // Left, bottom and right edges follow the same dark-then-light pattern, with the
                // dark line at Height-2 or Width-2 and the light line at Height-1 or Width-1.
                e.Graphics.DrawLine(PenManager.Pen_169_169_169, startx, starty1, startx, Height - 2);
                e.Graphics.DrawLine(PenManager.Pen_250_250_250, startx1, starty1, startx1, Height);

                e.Graphics.DrawLine(PenManager.Pen_169_169_169, startx, Height - 2, Width - 2, Height - 2);
                e.Graphics.DrawLine(PenManager.Pen_250_250_250, startx1, Height - 1, Width, Height - 1);

                e.Graphics.DrawLine(PenManager.Pen_169_169_169, Width - 2, starty, Width - 2, Height - 2);
                e.Graphics.DrawLine(PenManager.Pen_250_250_250, Width - 1, starty1, Width - 1, Height - 1);

            }
            catch (Exception ex)
            {
                // Logging keeps a paint failure from propagating out of the Paint event.
                LogUtility.LogTableMessage("数据中心：customer-groupbox---" + ex.Message + ex.StackTrace);
            }

        }

        #region 组件设计器生成的代码
        /// <summary> 
        /// 必需的设计器支持 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region 使用的资源
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

    }
}
