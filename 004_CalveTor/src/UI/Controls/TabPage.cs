/*
 * A tab page drawn as a chart element whose content is a PanlChart created on the same parent
 * control. The PanlChart is registered in Charts and kept at the page's bounds.
 */
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using System;

namespace CalveTor.UI.Controls
{
    public class TabPage : ChartBase
    {
        public string Id { get; set; }

        public string Text { get; set; }

        public Rectangle TextRect { get; set; }

        public PanlChart TabPageControl { get; set; }

        public string DateTime { get; set; }

        public bool IsShowEllipsis { get; set; }

        public bool IsHide { get; set; }
        public TabPage(Control pControl)
        {
            ParentControl = pControl;
            TabPageControl = new PanlChart(pControl);
            Charts.Add(TabPageControl);
        }

        /// <summary>
        /// Negative heights are clamped to 0 before they reach the content chart; for example,
        /// Height -3 gives it a rectangle 0 pixels high at the page's position.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if(TabPageControl != null)
                TabPageControl.ClientRectangle=new Rectangle(Left,Top,Width,Height>0?Height:0);
        }

        /// <summary>
        /// Base disposal runs first, and then the page drops its content and parent references.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (TabPageControl != null)
                TabPageControl = null;
            ParentControl = null;
        }
    }
}
