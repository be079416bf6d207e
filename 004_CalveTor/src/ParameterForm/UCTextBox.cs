using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// Filtered text box (CustomTextBox) drawn with a one-pixel border inside a UserControl.
    /// </summary>
    public class UCTextBox : UserControl
    {
        private CustomTextBox textBox;

        public UCTextBox()
        {
            textBox = new CustomTextBox();
            textBox.BorderStyle = BorderStyle.None;
            BorderColor = Color.FromArgb(204, 204, 204);
            Padding = new Padding(3, 3, 2, 2);
            textBox.Dock = DockStyle.Fill;
            textBox.MouseDown += new MouseEventHandler(textBox_MouseDown);
            Controls.Add(textBox);
        }

        public CustomTextBox TextBox
        {
            get { return textBox; }
        }

        public Color BorderColor { get; set; }

        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                textBox.Font = value;
            }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                if (textBox != null)
                    textBox.BackColor = value;
            }
        }

        private void textBox_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(BorderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Invalidate();
        }
    }
}
