using System.Windows.Forms;
using EmAppBase;

namespace CalveTor.UI.Module.Analysis.CenterControl
{
    /// <summary>
    /// Modal window showing an indicator's description under its name, with an OK button.
    /// </summary>
    public class IndicatorDescHelper : FilterManager.FormFilterDes
    {
        public IndicatorDescHelper() : base("", "", 260)
        {
            this.Style = EMBaseFormStyle.ButtomLines;
            descTextBox.ScrollBars = ScrollBars.Vertical;
            this.ActiveControl = descTextBox;
        }

        /// <summary>
        /// The indicator name becomes the title and the description the text.
        /// </summary>
        public void SetText(string categoryName, string indicatorDesc)
        {
            this.Text = categoryName;
            descTextBox.Text = indicatorDesc;
        }
    }
}
