/*
 * A dialog that asks for one whole number, bounded below by 1 and above by Max. Key presses other
 * than digits and control keys are dropped as they are typed. Frame wires the OK button to Accept,
 * so the dialog closes with OK only when the trimmed text parses within the range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.Analysis
{
    /// <summary>
    /// Asks for N of the "N largest" or "N smallest" filter: a whole number from 1 to Max.
    /// </summary>
    public class TopBotttomForm : EMBaseForm
    {
        private Label label;
        private TextBox textBox;

        public TopBotttomForm(string title)
        {
            // Until a caller sets Max, only the lower bound of 1 and int parsing limit the value.
            Max = int.MaxValue;

            label = new Label();
            label.Text = "N：";
            label.TextAlign = ContentAlignment.MiddleRight;
            label.Bounds = new Rectangle(DPIHelper.Instance.GetDPIValue(20), DPIHelper.Instance.GetDPIValue(24), DPIHelper.Instance.GetDPIValue(40), DPIHelper.Instance.GetDPIValue(22));
            this.Controls.Add(label);

            textBox = new TextBox();
            textBox.Bounds = new Rectangle(label.Right + 4, label.Top, DPIHelper.Instance.GetDPIValue(200), label.Height);
            textBox.KeyPress += textBox_KeyPress;
            this.Controls.Add(textBox);
            // The client area is 300 by 110 before DPI scaling, with OK and Cancel at the foot.
            // When Accept returns false, the dialog stays open.
            FilterManager.FormFilterDes.Frame(this, title, 300, 110, ButtonControlExChart.ButtonType.OKANDCANCEL, Accept);
        }

        public string TextValue
        {
            get { return textBox.Text.Trim(); }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// Largest N allowed: the number of rows.
        /// </summary>
        public int Max { get; set; }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters pass so that Backspace still works. Pasted text does not go
            // through KeyPress, so Accept parses the text again.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                e.Handled = true;
        }

        private bool Accept()
        {
            int value;
            // Math.Max(1, Max) keeps the range non-empty: with Max 0 or negative, only 1 is
            // accepted. Text too large for an int, such as "99999999999", fails TryParse and is
            // refused.
            if (int.TryParse(TextValue, out value) && value >= 1 && value <= Math.Max(1, Max))
                return true;
            MessageHelper.MessageShow("提示", "请输入1到" + Math.Max(1, Max) + "之间的整数！", ButtonControlExChart.ButtonType.OK);
            // The focus goes back to the box so the value can be corrected while the dialog stays
            // open.
            textBox.Focus();
            return false;
        }
    }
}
