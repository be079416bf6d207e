/*
 * Places an embedded browser control, created on a parent control, inside a chart area.
 * WebBrowserChart forwards size changes to EmWebBrowserHelper, which owns the browser, loads one
 * fixed URL and reloads it on Refresh. While IsModel is true, the chart reloads the page on each
 * BoradInterface.NotifyRefresh.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.BroadBC
{
    public class WebBrowserChart : CalveTor.UI.Base.ChartBase
    {
        private EmWebBrowserHelper webBrowserHelper;
        private bool isModel = false;
        public WebBrowserChart(Control pControl, string url)
        {

            Global.LogUtility.LogTableMessage("数据中心关键点：-------3----new EmWebBrowserHelper---- ");
                webBrowserHelper =new EmWebBrowserHelper(pControl, url);
        }

        public bool IsModel
        {
            set
            {
                this.isModel = value;
                // Any earlier subscription is removed first, so the page reloads once per refresh
                // notification while true.
                BoradInterface.NotifyRefresh -= new System.EventHandler(BoradInterface_NotifyRefresh);
                if (isModel) BoradInterface.NotifyRefresh += new System.EventHandler(BoradInterface_NotifyRefresh);
            }
        }

        void BoradInterface_NotifyRefresh(object sender, System.EventArgs e)
        {
            try
            {
                // Failures during the reload are logged, not rethrown.
                webBrowserHelper.Refresh();
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            try
            {
                base.OnSizeChanged(e);
                webBrowserHelper.SetClient(Left, Top, Width, Height);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        public override void Dispose()
        {
            // The refresh subscription is removed before the helper is disposed, so no later
            // notification reaches it through this chart.
            BoradInterface.NotifyRefresh -= new System.EventHandler(BoradInterface_NotifyRefresh);
            base.Dispose();
            webBrowserHelper.Dispose();
        }
    }

    public class EmWebBrowserHelper
    {
        private string url;
        private EmAppBase.EmWBBrowser emWbBrowser;

        public EmWebBrowserHelper(Control pControl, string url)
        {
            this.url = url;

            emWbBrowser = new EmAppBase.EmWBBrowser();
            // Starts at zero size; its real place and size come from SetClient.
            emWbBrowser.Size = new Size(0, 0);
            if (pControl != null)
            {
                CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.AddControl(pControl, emWbBrowser);
            }
            emWbBrowser.CreateWebView();
            emWbBrowser.RefreshWebView(url);
        }

        /// <summary>
        /// Reloads the URL given to the constructor; the helper offers no way to change it.
        /// </summary>
        public void Refresh()
        {
            emWbBrowser.RefreshWebView(url);
        }

        public void SetClient(int left,int top,int width,int height)
        {
            try
            {
                // A browser that is shown gets hidden before the move when the new height is 0. A
                // hidden one is shown only after it has its new location and size, and only if the
                // height is above 0.
                bool vis = emWbBrowser.Visible;
                if (vis)
                {
                    emWbBrowser.Visible = height > 0;
                }
                emWbBrowser.Location = new Point(left, top);
                emWbBrowser.SetRec(width, height);
                if (!vis)
                    emWbBrowser.Visible = height > 0;
            }
            catch 
            {
            }
        }
        public void Dispose()
        {
            if (emWbBrowser != null)
                emWbBrowser.Dispose();
            // Set to null so a second Dispose call skips the inner Dispose.
            emWbBrowser = null;
        }
    }
}
