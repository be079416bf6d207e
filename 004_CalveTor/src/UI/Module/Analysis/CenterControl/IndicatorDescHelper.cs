using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.Analysis.CenterControl
{
    /// <summary>
    /// Modal window showing an indicator's description under its name, with an OK button.
    /// </summary>
    public class IndicatorDescHelper : EMBaseForm
    {
        private TextBox descTextBox;

        public IndicatorDescHelper()
        {
            this.Style = EMBaseFormStyle.ButtomLines;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            this.ClientSize = new Size(DPIHelper.Instance.GetDPIValue(420), DPIHelper.Instance.GetDPIValue(260));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;

            descTextBox = new TextBox();
            descTextBox.Multiline = true;
            descTextBox.ReadOnly = true;
            descTextBox.ScrollBars = ScrollBars.Vertical;
            descTextBox.BorderStyle = BorderStyle.None;
            descTextBox.BackColor = Color.White;
            descTextBox.Font = FontManager.CurrentFont.FontMicFont9;
            descTextBox.Location = new Point(DPIHelper.Instance.GetDPIValue(10), DPIHelper.Instance.GetDPIValue(10));
            descTextBox.Size = new Size(ClientSize.Width - DPIHelper.Instance.GetDPIValue(20), ClientSize.Height - DPIHelper.Instance.GetDPIValue(56));
            this.Controls.Add(descTextBox);

            ButtonControlEx buttons = new ButtonControlEx(ButtonControlExChart.ButtonType.OK);
            buttons.Location = new Point(DPIHelper.Instance.GetDPIValue(1), descTextBox.Bottom + DPIHelper.Instance.GetDPIValue(10));
            buttons.Size = new Size(ClientSize.Width - DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(34));
            buttons.ButtonClick += buttons_ButtonClick;
            this.Controls.Add(buttons);
        }

        /// <summary>
        /// The indicator name becomes the title and the description the text.
        /// </summary>
        public void SetText(string categoryName, string indicatorDesc)
        {
            this.Text = categoryName;
            descTextBox.Text = indicatorDesc;
        }

        private void buttons_ButtonClick(string id)
        {
            this.DialogResult = DialogResult.OK;
        }
    }
}
