using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;

namespace CalveTor.UI.Module.Parameter
{
    /// <summary>
    /// Dialog for picking a system indicator and its parameters; the picking is done by the
    /// ControlSystemIndicator it holds, which closes the dialog with OK.
    /// </summary>
    public class FrmSystemIndicator : BaseForm
    {
        public ControlSystemIndicator ctrl;

        public FrmSystemIndicator()
        {
            Text = "选择指标";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(DPIHelper.Instance.GetDPIValue(700), DPIHelper.Instance.GetDPIValueFix(500));
            ctrl = new ControlSystemIndicator();
            ctrl.Dock = DockStyle.Fill;
            Controls.Add(ctrl);
        }

        /// <summary>
        /// The indicator picked in the dialog.
        /// </summary>
        public IndicatorPression SystemIndicatorObj
        {
            get { return ctrl.SystemIndicatorObj; }
        }

        /// <summary>
        /// Opens for a browser kind, with no indicator chosen yet.
        /// </summary>
        public void IniForBrowser(BrowserType browserType)
        {
            ctrl.Form = this;
            ctrl.IniForBrowser(browserType);
        }

        /// <summary>
        /// Opens on an indicator already in place (or none), with the positions the new one may
        /// take.
        /// </summary>
        public void Ini(IndicatorPression currentIndicatorPression, List<string> source, BrowserType browserType, string selecttext)
        {
            ctrl.SystemIndicatorObj = currentIndicatorPression;
            bool front = currentIndicatorPression != null && currentIndicatorPression.Front;
            ctrl.Ini(this, source, front, selecttext, browserType);
        }
    }
}
