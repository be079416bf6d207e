/*
 * Embeds a web page in the chart area. The page is a WebBrowserChart added to Charts, and its
 * address is a host looked up by key plus a fixed path. SetVisible stores the visibility flag and
 * lays out the browser, and each resize lays it out again using that stored flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.StockDevice.BroadBC;
using EmHost;

namespace CalveTor.UI.Module.BackAnalysis
{
    /// <summary>
    /// 条件选股论坛
    /// </summary>
    public class FilterCommunity : ChartBase
    {
        private WebBrowserChart community;
        private bool isShow;

        public FilterCommunity(Control pControl)
        {
            var host = PublicInterfaceForModel.GetUrlFromUrlServerList("CLUBJG");
            community =
                new WebBrowserChart(
                    pControl,
                    host +
                    "/?/topic/%E6%9D%A1%E4%BB%B6%E9%80%89%E8%82%A1");
            Charts.Add(community);
            isShow = false;
        }

        public void SetVisible(bool isVisible, Rectangle rect)
        {
            isShow = isVisible;
            // Hiding keeps the browser but sets its height to 0. A top edge at or below the
            // DPI-scaled 34 is moved down by the DPI-scaled 25.
            community.ClientRectangle = new Rectangle(rect.Left,
                rect.Top > DPIHelper.Instance.GetDPIValue(34) ? rect.Top : rect.Top + DPIHelper.Instance.GetDPIValue(25),
                rect.Width, isShow ? rect.Height : 0);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Passes the stored flag so that resizing never changes whether the page shows.
            SetVisible(isShow, ClientRectangle);
        }

        public override void Dispose()
        {
            try
            {
                base.Dispose();
                community = null;
            }
            catch (Exception errr)
            {
                LogUtility.LogTableMessage("数据中心：" + errr.Message + errr.StackTrace);
            }
        }
    }
}
