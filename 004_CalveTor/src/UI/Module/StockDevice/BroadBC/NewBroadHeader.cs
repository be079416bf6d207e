/*
 * Draws a header strip with a title and four image buttons, and on a click opens the matching page
 * through the IApp service. Ini creates the buttons, gives each an ID and adds it to Charts;
 * buttonEx_ButtonClick dispatches on that ID, so the strings in Ini and in the switch must match.
 * OnSizeChanged lines the buttons up from the right edge, DrawBackground paints the strip, and
 * Dispose detaches the click handlers before the base class disposes.
 */
using System;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Controls;
using CalveTor.Global;
using EmAppBase;
using EmHost;

namespace CalveTor.UI.Module.StockDevice.BroadBC
{
    public class NewBroadHeader : CalveTor.UI.Base.ChartBase
    {
        private ButtonExChart btnBroadMarket;
        private ButtonExChart btnBroadSpecial;
        private ButtonExChart btnCommunity;
        private ButtonExChart btnBrowser;

        public SolidBrush BackSolidBrush { get; set; }
        public Pen LinePen { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Sets the default brush and pen before Ini, which needs ParentControl already assigned
        /// because each button is built on it.
        /// </summary>
        public NewBroadHeader(System.Windows.Forms.Control pControl)
        {
            this.ParentControl = pControl;
            BackSolidBrush = CalveTor.UI.Base.BrushManager.Brush_112_112_112;
            LinePen = CalveTor.UI.Base.PenManager.Pen_74_74_74;
            Ini();
        }

        /// <summary>
        /// The buttons are created and added to Charts in this order; OnSizeChanged, not this
        /// order, decides where each one appears.
        /// </summary>
        private void Ini()
        {
            btnCommunity = new ButtonExChart(ParentControl)
            {
                ID = "broadcommunity",
                BackImage = ImageIconManager.Broad_community_normal_Image,
                MouseHoverImage = ImageIconManager.Broad_community_hover_Image,
                MouseClickImage = ImageIconManager.Broad_community_click_Image
            };
            btnCommunity.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonEx_ButtonClick);
            Charts.Add(btnCommunity);
            btnBrowser = new ButtonExChart(ParentControl)
            {
                ID = "browser",
                BackImage = ImageIconManager.Broad_browser_normal_Image,
                MouseHoverImage = ImageIconManager.Broad_browser_hover_Image,
                MouseClickImage = ImageIconManager.Broad_browser_click_Image
            };
            btnBrowser.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonEx_ButtonClick);
            Charts.Add(btnBrowser);

            btnBroadSpecial = new ButtonExChart(ParentControl)
            {
                ID = "broadspecial",
                BackImage = ImageIconManager.Broad_specical_normal_Image,
                MouseHoverImage = ImageIconManager.Broad_specical_hover_Image,
                MouseClickImage = ImageIconManager.Broad_specical_click_Image
            };
            btnBroadSpecial.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonEx_ButtonClick);
            Charts.Add(btnBroadSpecial);

            btnBroadMarket = new ButtonExChart(ParentControl)
            {
                ID = "broadmarket",
                BackImage = ImageIconManager.Broad_market_normal_Image,
                MouseHoverImage = ImageIconManager.Broad_market_hover_Image,
                MouseClickImage = ImageIconManager.Broad_market_click_Image
            };
            btnBroadMarket.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonEx_ButtonClick);
            Charts.Add(btnBroadMarket);
        }

        private void buttonEx_ButtonClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A sender that isn't a ButtonExChart leaves btn null, and the exception that follows
            // at btn.ID is inside the try and is logged like any other.
            ButtonExChart btn = sender as ButtonExChart;
            try
            {
                // The parent's window handle is passed to OpenPage, or IntPtr.Zero when there is
                // no parent control.
                IntPtr pHwnd = (ParentControl != null) ? ParentControl.Handle : IntPtr.Zero;
                switch (btn.ID)
                {
                    case "broadcommunity":
                        // Only the community page's address is looked up at run time, from the
                        // server list entry under this key with a fixed path appended; the other
                        // three pages use fixed addresses.
                        string communityurl = EmHost.PublicInterfaceForModel.GetUrlFromUrlServerList("CLUBJG");
                        string url = communityurl + "/?/explore/category-25";
                        ServiceHelper.GetService<IApp>().OpenPage("新三板社区", url, false, pHwnd);
                        break;
                    case "browser":
                        ServiceHelper.GetService<IApp>().OpenPage("新三板数据浏览器", "EM://stockdatacenter?type=browser&modType=new3board", false, pHwnd);
                        break;
                    case "broadspecial":
                        ServiceHelper.GetService<IApp>().OpenPage("新三板专题", "EM://SpecialLayout?modType=102002011&TreeCode=100000000037501", false, pHwnd);
                        break;
                    case "broadmarket":
                        ServiceHelper.GetService<IApp>().OpenPage("新三板行情", "EM://quoteloader?view=quotemainview&container=qm_newtbstock&blockBar=NewTBStock&blockid=sys_014002", false, pHwnd);
                        break;
                }
            }
            catch (Exception ee)
            {
                // Any exception from the lookup or from OpenPage is logged, and the click is
                // otherwise ignored.
                Global.LogUtility.LogTableMessage(ee + "");
            }
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // Fills the whole area, then draws a top line, the title in a 150-pixel-wide box
            // starting 10 pixels in and 2 pixels down, and a bottom line that stops one pixel
            // short of Right.
            graphics.FillRectangle(BackSolidBrush, ClientRectangle);
            graphics.DrawLine(PenManager.Pen_134_134_134, Left, Top, Right, Top);
            Rectangle headerRect = new Rectangle(Left + 10, Top + 2, 150, Height);
            graphics.DrawString(Title, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_255_255_255, headerRect, StringFormatManager.StringFormat_VCenter_HLeft);
            graphics.DrawLine(PenManager.Pen_42_42_42, Left, Bottom, Right - 1, Bottom);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Despite its name, left is the vertical position that centres a 26-pixel button: with
            // Height 34 it is Top + 4.
            int left = Top + (Height - 26) / 2;
            // Buttons are placed right to left, each 108 wide with 12 pixels between them. With
            // Right = 800, market starts at 682, special at 562, browser at 442 and community at
            // 322. A height of zero or less gives zero-height buttons.
            btnBroadMarket.ClientRectangle = new Rectangle(Right - 10 - 108 , left, 108, Height<=0?0:26);
            btnBroadSpecial.ClientRectangle = new Rectangle(btnBroadMarket.Left - 120, left, 108, Height <= 0 ? 0 : 26);
            btnBrowser.ClientRectangle = new Rectangle(btnBroadSpecial.Left - 120, left, 108, Height <= 0 ? 0 : 26);
            btnCommunity.ClientRectangle = new Rectangle(btnBrowser.Left - 120, left, 108, Height <= 0 ? 0 : 26);
            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            // Each of the four click handlers is detached before base.Dispose runs.
            if (btnCommunity != null)
                btnCommunity.ButtonClick -= new ButtonExChart.ButtonClickHandler(buttonEx_ButtonClick);
            if (btnBrowser != null)
                btnBrowser.ButtonClick -= new ButtonExChart.ButtonClickHandler(buttonEx_ButtonClick);
            if (btnBroadSpecial != null)
                btnBroadSpecial.ButtonClick -= new ButtonExChart.ButtonClickHandler(buttonEx_ButtonClick);

            if (btnBroadMarket != null)
                btnBroadMarket.ButtonClick -= new ButtonExChart.ButtonClickHandler(buttonEx_ButtonClick);
            base.Dispose();
        }

    }
}
