/*
 * Chart that paints a background brush, white by default, over its rectangle and holds child
 * charts in its Charts collection, which PanelContainer fills through AddControl.
 */
using CalveTor.UI.Base;
using System.Drawing;

namespace CalveTor.UI.Controls
{
    public class PanelContainerChart: ChartBase
    {
        public PanelContainerChart()
        {
            BackgroundBrush = BrushManager.Brush_255_255_255;
        }

        public void AddControl(ChartBase chart)
        {
            Charts.Add(chart);
        }

        /// <summary>
        /// 背景画刷
        /// </summary>
        public Brush BackgroundBrush
        {
            get;
            set;
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(BackgroundBrush, ClientRectangle);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            // A resize invalidates everything, whereas Refresh only invalidates this chart's own
            // region.
            InvalidateAll();
        }

        public void Refresh()
        {
            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            base.Dispose();

            // Brush and parent are cleared after the base dispose has run.
            BackgroundBrush = null;
            ParentControl = null;
        }
    }
}
