/*
 * The outer UserControl draws the border and the padding. The docked inner box does the editing,
 * and its mouse-down events are passed on to the outer control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// Text box drawn with a one-pixel border: a borderless TextBox inside a UserControl. Text,
    /// selection and focus are those of the inner box.
    /// </summary>
    public class UCTextBoxChar : UserControl
    {
        private TextBox textBox;

        public UCTextBoxChar() : this(new TextBox())
        {
        }

        /// <summary>
        /// Subclasses pass their own box here; UCTextBox passes a CustomTextBox.
        /// </summary>
        protected UCTextBoxChar(TextBox inner)
        {
            textBox = inner;
            // The inner box has no border of its own; OnPaint draws the only one.
            textBox.BorderStyle = BorderStyle.None;
            BorderColor = Color.FromArgb(204, 204, 204);
            // The padding keeps the docked box off the painted border: 3 pixels left and top, 2
            // right and bottom.
            Padding = new Padding(3, 3, 2, 2);
            textBox.Dock = DockStyle.Fill;
            textBox.MouseDown += new MouseEventHandler(textBox_MouseDown);
            Controls.Add(textBox);
        }

        public TextBox TextBox
        {
            get { return textBox; }
        }

        public Color BorderColor { get; set; }

        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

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
                // textBox is null until the constructor body assigns it, so a colour set before
                // then changes only the outer control.
                if (textBox != null)
                    textBox.BackColor = value;
            }
        }

        public int SelectionLength
        {
            get { return textBox.SelectionLength; }
            set { textBox.SelectionLength = value; }
        }

        public int TextLength
        {
            get { return textBox.TextLength; }
        }

        /// <summary>
        /// This hides Control.Focus, so only calls made through this type move focus to the inner
        /// box.
        /// </summary>
        public new bool Focus()
        {
            return textBox.Focus();
        }

        private void textBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Mouse-downs in the inner box reach the outer control's handlers, with coordinates
            // relative to the inner box.
            OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The rectangle is one pixel smaller than the control because DrawRectangle covers
            // width plus one pixels.
            using (Pen pen = new Pen(BorderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Repaints on resize so the border follows the new edges.
            Invalidate();
        }
    }
}
