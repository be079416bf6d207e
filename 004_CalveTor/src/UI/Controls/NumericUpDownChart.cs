/*
 * Draws a number as text on the parent's surface. When clicked, it shows a borderless WinForms
 * NumericUpDown over the same box for editing. The hosted editor holds the value, range and
 * decimal places, and Text and Value read and write it directly, so the painted text follows the
 * editor. A click on the optional right-hand image raises ButtonClick instead of opening the
 * editor. A mouse-down reported through OuterMouseDown outside the control hides the editor again,
 * and resizing repositions it through SetTextProperty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
 
namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 数值输入控件
    /// </summary>
    public class NumericUpDownChart : ChartBase
    {

        private delegate void SetTextPropertyHandler();

        /// <summary>
        /// The editor is added to the given parent's Controls but stays hidden until OnMouseDown
        /// shows it. IsVisibleUpDown is set only after numericUpDown exists, because its setter
        /// reaches into the editor's child controls.
        /// </summary>
        public NumericUpDownChart(Control con)
        {
            this.ParentControl = con;
            numericUpDown = new NumericUpDown();
            numericUpDown.BorderStyle = BorderStyle.None;
            con.Controls.Add(numericUpDown);
            IsVisibleUpDown = true;
            numericUpDown.Size = new System.Drawing.Size(100, 21);
            numericUpDown.Visible = false;
            this.Background = BrushManager.Brush_255_255_255;
            this.BorderPen = PenManager.Pen_153_153_153;
            this.FontBrush = BrushManager.Brush_73_73_73;
            Button_Image = ImageIconManager.Refresh_Image;
            IsDrawBorder = true;
            CtrlCommon.OuterMouseDown += new CtrlCommon.OuterMouseDownHandler(CtrlCommon_OuterMouseDown);
        }

        private bool isVisibleUpDown;
        public bool IsVisibleUpDown
        {
            get { return isVisibleUpDown; }
            set
            {
                isVisibleUpDown = value;
                // In WinForms the first child of a NumericUpDown is its spin-button strip, so this
                // shows or hides only the arrows, not the edit box.
                numericUpDown.Controls[0].Visible = isVisibleUpDown;
            }
        }

        public decimal MaxValue
        {
            get { return numericUpDown.Maximum; }
            set { numericUpDown.Maximum = value; }
        }
        public decimal MinValue
        {
            get { return numericUpDown.Minimum; }
            set { numericUpDown.Minimum = value; }
        }

        public int DecimalPlaces
        {
            get { return numericUpDown.DecimalPlaces; }
            set { numericUpDown.DecimalPlaces = value; }
        }
        public bool IsShowButton { get; set; }
        public Image Button_Image { get; set; }
        /// <summary>
        /// 背景色
        /// </summary>
        public SolidBrush Background { get; set; }
        /// <summary>
        /// 边框色
        /// </summary>

        public Pen BorderPen { get; set; }
        /// <summary>
        /// 字体色
        /// </summary>
        public SolidBrush FontBrush { get; set; }
        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            get { return numericUpDown.Text; }
            set
            {
                numericUpDown.Text = value;
                decimal dd;
                // Text is assigned first, so unparsable input still reaches the editor. If the
                // input parses, e.g. "12.5", Value also becomes 12.5, and NumericUpDown throws
                // ArgumentOutOfRangeException when that number lies outside MinValue..MaxValue.
                if (decimal.TryParse(value, out dd))
                    numericUpDown.Value = dd;
                this.InvalidateRegion(this);
            }
        }

        public decimal Value
        {
            get { return numericUpDown.Value; }
            set
            {
                numericUpDown.Value = value;
                this.InvalidateRegion(this);
            }
        }

        public bool IsDrawBorder { get; set; }

        public bool NumericUpDownVisible
        {
            get
            {
                return numericUpDown.Visible;
            }
            set
            {
                numericUpDown.Visible = value;
                // Focusing on show sends keystrokes straight into the editor after the click that
                // opened it.
                if (value)
                {
                    numericUpDown.Focus();
                }
            }
        }

        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(this.Background, this.ClientRectangle);
            int padding = 0;
            if (IsShowButton)
            {
                if (Button_Image != null)
                {
                    // The image is right-aligned with a 2-pixel gap and centred vertically. The
                    // text box then shrinks by the image width minus 4, so a 16-pixel image gives
                    // a padding of 12.
                    Rectangle r_btn = new Rectangle(Right - Button_Image.Width - 2, Top + (Height - Button_Image.Height) / 2, Button_Image.Width, Button_Image.Height);
                    graphics.DrawImage(Button_Image, r_btn);
                    padding = r_btn.Width - 4;
                }
            }
            Rectangle rect = new Rectangle(this.Left, this.Top + 1, this.Width - padding, Height);
            bool IsContainsCharacters = FontHelper.IsContainsCharacters(Text);
            graphics.DrawString(this.Text, FontHelper.GetCurrentFont(false, IsContainsCharacters, false), this.FontBrush,
                rect, Height > 22 ? StringFormatManager.StringFormat_VTop_HLeft : StringFormatManager.StringFormat_VCenter_HLeft);

            if (IsDrawBorder)
                graphics.DrawRectangle(this.BorderPen, this.ClientRectangle);

        }

        private void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {
            // Returns while the editor is hidden or when the press lands inside this control, so
            // only a press elsewhere closes it.
            if (!numericUpDown.Visible || ClientRectangle.Contains(e.Location)) return;
            NumericUpDownVisible = false;
            this.InvalidateRegion(this);
        }

        public event EventHandler ButtonClick;

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (IsShowButton && Button_Image != null)
            {
                // The hit zone is wider than the drawn image: the image width plus 4 pixels, up to
                // the right edge, at full height. A 16-pixel image therefore gives a 20-pixel
                // strip, and a click anywhere else opens the editor.
                Rectangle r_btn = new Rectangle(Right - Button_Image.Width - 4, Top, Button_Image.Width + 4, Height);
                if (r_btn.Contains(e.Location))
                {
                    if (ButtonClick != null)
                        ButtonClick(sender, e);
                }
                else
                {
                    NumericUpDownVisible = true;
                }
            }
            else
            {
                NumericUpDownVisible = true;
            }
        }

        private NumericUpDown numericUpDown;

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            SetTextPropertyHandler setTextPropertyHandler = new SetTextPropertyHandler(SetTextProperty);
            // Control.Invoke runs SetTextProperty on the editor's owning thread and needs the
            // editor's handle to exist.
            numericUpDown.Invoke(setTextPropertyHandler);

            this.InvalidateRegion(this);
        }
        private void SetTextProperty()
        {
            // height is one DPI-scaled pixel. Without a button the editor is Width minus that
            // minus 2 wide, e.g. Width 100 at 100% scaling gives 97. It sits 2 pixels in from the
            // left and 3 pixels below vertical centre.
            int height = DPIHelper.Instance.GetDPIValue(1);
            this.numericUpDown.Location = new Point(Left + 2, Top + (Height - numericUpDown.Height) / 2 + 3);
            // With the button shown its width is reduced by the image width; otherwise the editor
            // spans almost the full width.
            this.numericUpDown.Width = IsShowButton && Button_Image != null ? Width - Button_Image.Width : Width - height - 2;
        }

        public override void Dispose()
        {
            // Detaching first stops outer-mouse-down notifications from reaching this instance
            // once its editor is disposed. A new delegate removes the handler because delegates
            // with the same target and method compare equal.
            CtrlCommon.OuterMouseDown -= new CtrlCommon.OuterMouseDownHandler(CtrlCommon_OuterMouseDown);
            base.Dispose();
            ButtonClick = null;
            Button_Image = null;
            this.Background = null;
            BorderPen = null;
            FontBrush = null;
            if (numericUpDown != null)
            {
                numericUpDown.Dispose();
                numericUpDown = null;
            }
        }
    }
}
