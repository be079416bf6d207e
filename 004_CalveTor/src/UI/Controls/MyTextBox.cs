/*
 * Wraps a borderless TextBox that fills the UserControl and relays its events. In text mode every
 * change is reported through TextBoxValueChanged. In number mode, KeyPress tests the text a
 * keystroke would produce and refuses it if it cannot become an allowed number. TextChanged
 * reports each parseable, in-range value through NumberValueChanged, and Leave raises a value
 * below MinValue to MinValue. Becoming visible while enabled, or enabled while visible, moves
 * focus into the inner box.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// Edit box laid over a drawn field while it is edited. As a number box it takes only digits,
    /// one sign and one decimal point as allowed, at most DecimalPlaces decimals and no value above
    /// MaxValue; a value under MinValue is raised to MinValue when editing ends.
    /// </summary>
    public class MyTextBox : UserControl
    {
        private TextBox textBox;

        public delegate void TextBoxKeyDownHandler(object sender, KeyEventArgs e);
        public delegate void NumberValueChangedHandler(double value);
        public delegate void TextBoxValueChangedHandler(string value);

        public event TextBoxKeyDownHandler TextBoxKeyDown;
        public event NumberValueChangedHandler NumberValueChanged;
        public event TextBoxValueChangedHandler TextBoxValueChanged;

        public MyTextBox()
        {
            // These defaults leave both bounds inactive: no parsed value exceeds double.MaxValue
            // or falls below double.MinValue.
            MaxValue = double.MaxValue;
            MinValue = double.MinValue;
            BackColor = Color.White;
            textBox = new TextBox();
            textBox.BorderStyle = BorderStyle.None;
            textBox.Font = FontManager.CurrentFont.FontMicFont9;
            textBox.Dock = DockStyle.Fill;
            textBox.KeyDown += new KeyEventHandler(textBox_KeyDown);
            textBox.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
            textBox.TextChanged += new EventHandler(textBox_TextChanged);
            textBox.Enter += new EventHandler(textBox_Enter);
            textBox.Leave += new EventHandler(textBox_Leave);
            Controls.Add(textBox);
        }

        public TextBox TextBox
        {
            get { return textBox; }
        }

        /// <summary>
        /// 文本内容
        /// </summary>
        public string Context
        {
            get { return textBox.Text; }
            // Null is stored as an empty string, so the length checks in the handlers always see a
            // string.
            set { textBox.Text = value ?? ""; }
        }

        public bool MutiLine
        {
            get { return textBox.Multiline; }
            set { textBox.Multiline = value; }
        }

        public bool IsNumberControl { get; set; }

        /// <summary>
        /// A number box that refuses the value zero.
        /// </summary>
        public bool IsForBitZero { get; set; }

        public int DecimalPlaces { get; set; }

        public bool IsContainNegative { get; set; }

        public bool IsContainPoint { get; set; }

        public double MaxValue { get; set; }

        public double MinValue { get; set; }

        /// <summary>
        /// Selects the whole text when the box gets the focus.
        /// </summary>
        public bool IsSelectedAll { get; set; }

        /// <summary>
        /// The Visible and Enabled setters can already focus the box through OnVisibleChanged and
        /// OnEnabledChanged; the explicit Focus covers the case where both were already true.
        /// </summary>
        public void TextBoxFocus()
        {
            Visible = true;
            Enabled = true;
            textBox.Focus();
            if (IsSelectedAll)
                textBox.SelectAll();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Shown and enabled over its drawn field or cell (a press on it), the box takes the keys typed next.
            if (Enabled && Visible)
                textBox.Focus();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Enabled && Visible)
                textBox.Focus();
        }

        private void textBox_Enter(object sender, EventArgs e)
        {
            if (IsSelectedAll)
                textBox.SelectAll();
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (TextBoxKeyDown != null)
                TextBoxKeyDown(this, e);
        }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as Backspace are never filtered, so deletions always go
            // through.
            if (!IsNumberControl || char.IsControl(e.KeyChar))
                return;
            // Builds the text as it would read after the typed character replaces the current
            // selection. Example: '12.5' with '2' selected (start 1, length 1) and '7' typed gives
            // '17.5'.
            string text = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength)
                .Insert(textBox.SelectionStart, e.KeyChar.ToString());
            if (!IsAcceptedNumberText(text))
                e.Handled = true;
        }

        /// <summary>
        /// Whether text typed so far can still become an allowed number.
        /// </summary>
        private bool IsAcceptedNumberText(string text)
        {
            // A leading '-' is accepted only with IsContainNegative, and the scan below starts
            // after it.
            int start = 0;
            if (text.StartsWith("-"))
            {
                if (!IsContainNegative)
                    return false;
                start = 1;
            }
            int point = -1;
            // Each remaining character must be a digit or the single decimal point; a second '.',
            // or any '.' without IsContainPoint, refuses the text.
            for (int i = start; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '.')
                {
                    if (!IsContainPoint || point >= 0)
                        return false;
                    point = i;
                }
                else if (!char.IsDigit(c))
                    return false;
            }
            // Counts the characters after the point. With DecimalPlaces 2, '3.14' passes and
            // '3.141' fails; with DecimalPlaces 0 there is no limit here.
            if (point >= 0 && DecimalPlaces > 0 && text.Length - point - 1 > DecimalPlaces)
                return false;
            double value;
            // Only the upper bound is checked while typing, because a prefix below MinValue can
            // still grow into range. Partial texts such as '-' or '.' do not parse and are
            // accepted.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value > MaxValue)
                return false;
            return true;
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (!IsNumberControl)
            {
                if (TextBoxValueChanged != null)
                    TextBoxValueChanged(textBox.Text);
                return;
            }
            // Empty text counts as 0. Text that does not parse, such as a lone '-', raises
            // nothing.
            double value = 0;
            if (textBox.Text.Length > 0 &&
                !double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return;
            // Values above MaxValue are not reported, nor is a typed zero with IsForBitZero. Empty
            // text still reports 0, because the length check excludes it from the zero rule.
            if (value > MaxValue || (IsForBitZero && value == 0 && textBox.Text.Length > 0))
                return;
            if (NumberValueChanged != null)
                NumberValueChanged(value);
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            // Only a parsed value below MinValue is replaced. Assigning Text raises TextChanged
            // again, this time with MinValue.
            if (!IsNumberControl || textBox.Text.Length == 0)
                return;
            double value;
            if (!double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return;
            if (value < MinValue)
                textBox.Text = MinValue.ToString(CultureInfo.InvariantCulture);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                TextBoxKeyDown = null;
                NumberValueChanged = null;
                TextBoxValueChanged = null;
            }
            base.Dispose(disposing);
        }
    }
}
