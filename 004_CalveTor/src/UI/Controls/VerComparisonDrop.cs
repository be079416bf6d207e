/*
 * Wraps a VerComparison in a PopupControlHostNew so the options panel can be shown as a popup at a
 * location relative to a given control. Callers reach the panel's settings and its ButtonClick
 * event through Comparison.
 */
using System;
using CalveTor.Global;
using CalveTor.ParameterForm;
using System.Windows.Forms;
using System.Drawing;
namespace CalveTor.UI.Controls
{
    public class VerComparisonDrop : IDisposable
    {
        private PopupControlHostNew popupInfoTipHost;
        private VerComparison comparison;

        public VerComparisonDrop(BrowserType bType)
        {
            comparison = new VerComparison(bType);
            popupInfoTipHost = new PopupControlHostNew(comparison);
            popupInfoTipHost.AutoSize = false;
        }

        public VerComparison Comparison
        {
            get { return comparison; }
        }

        public void Show(Control control, Point location)
        {
            popupInfoTipHost.Show(control, location);
        }

        /// <summary>
        /// Disposes the panel before its host and clears both references. A failure inside the
        /// host's Dispose is ignored, any other exception is logged, and a second call finds both
        /// fields null and does nothing.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (comparison != null)
                {
                    comparison.Dispose();
                    comparison = null;
                }
                if (popupInfoTipHost != null)
                {
                    try
                    {
                        popupInfoTipHost.Dispose();
                    }
                    catch
                    { }
                    popupInfoTipHost = null;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
