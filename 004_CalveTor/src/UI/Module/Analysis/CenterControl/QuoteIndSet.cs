/*
 * Dialog for choosing how often the live quote columns refresh, shown as three radio buttons and
 * preselected from the stored setting; the choice is read back as a 1-based refresh type through
 * QuoteRefreshFrequency.
 */
using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.Analysis.CenterControl
{
    /// <summary>
    /// Settings of the live quote columns: how often they refresh (1 极速, 2 每分钟, 3 每6秒,
    /// the RefreshType values of the quote packet).
    /// </summary>
    public class QuoteIndSet : EMBaseForm
    {
        private readonly RadioButton[] radios;

        public QuoteIndSet(BrowserType browserType)
        {
            FilterManager.FormFilterDes.Frame(this, "行情指标设置", 320, 150, ButtonControlExChart.ButtonType.OKANDCANCEL);

            GroupBox group = new GroupBox();
            group.Text = "刷新频率";
            group.Bounds = new Rectangle(DPIHelper.Instance.GetDPIValue(12), DPIHelper.Instance.GetDPIValue(10),
                ClientSize.Width - DPIHelper.Instance.GetDPIValue(24), DPIHelper.Instance.GetDPIValue(90));
            this.Controls.Add(group);

            string[] texts = { "极速", "每分钟", "每6秒" };
            radios = new RadioButton[texts.Length];
            // The stored value is 1-based, and anything outside 1..3, such as 0 or 4, falls back
            // to 1, so exactly one radio starts checked.
            int current = SerializeFormatHelper.GetQuoteFefreshType();
            if (current < 1 || current > texts.Length)
                current = 1;
            for (int i = 0; i < texts.Length; i++)
            {
                RadioButton radio = new RadioButton();
                radio.Text = texts[i];
                // The radios sit in one row, each 90 scaled units right of the one before: at 100%
                // scale the third (i = 2) starts at x = 16 + 180 = 196.
                radio.Bounds = new Rectangle(DPIHelper.Instance.GetDPIValue(16) + i * DPIHelper.Instance.GetDPIValue(90),
                    DPIHelper.Instance.GetDPIValue(36), DPIHelper.Instance.GetDPIValue(86), DPIHelper.Instance.GetDPIValue(22));
                // Radio i stands for refresh type i + 1, the same mapping the getter uses.
                radio.Checked = i + 1 == current;
                group.Controls.Add(radio);
                radios[i] = radio;
            }
        }

        /// <summary>
        /// The refresh type chosen.
        /// </summary>
        public int QuoteRefreshFrequency
        {
            get
            {
                // Returns the position of the checked radio plus one, or 1 if none is checked, the
                // same default the constructor falls back to.
                for (int i = 0; i < radios.Length; i++)
                {
                    if (radios[i].Checked)
                        return i + 1;
                }
                return 1;
            }
        }
    }
}
