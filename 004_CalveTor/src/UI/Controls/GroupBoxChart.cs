/*
 * Draws an etched rectangular frame, with an optional caption set into a gap in its top edge, and
 * places child charts inside it. Child offsets live in childRects, paired by index with
 * childCharts. LayOut turns each offset into an absolute ClientRectangle by adding the frame's
 * Left and Top. It runs after AddChart and on every size change, so the children follow the frame.
 * The children are also added to the base Charts collection, and Dispose clears the local lists
 * after the base dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// Drawn group frame, etched like MyGroupBox (a 169-gray line with a 250-gray line beside it),
    /// holding child charts placed at offsets from its top-left corner.
    /// </summary>
    public class GroupBoxChart : ChartBase
    {
        /// <summary>
        /// Offsets relative to the frame's top-left corner, index-aligned with childCharts; the two
        /// lists grow together in AddChart and are cleared together in Dispose.
        /// </summary>
        private readonly List<Rectangle> childRects = new List<Rectangle>();
        private readonly List<ChartBase> childCharts = new List<ChartBase>();

        public GroupBoxChart(Control pControl)
        {
            ParentControl = pControl;
        }

        /// <summary>
        /// Caption drawn in a gap of the top line.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Fill under the frame; none when null (the parent's background shows).
        /// </summary>
        public SolidBrush Background { get; set; }

        /// <summary>
        /// Adds charts with their left, top, width and height, in pixels from the frame's
        /// top-left corner.
        /// </summary>
        public void AddChart(List<ChartBase> charts, List<int> lefts, List<int> tops, List<int> widths, List<int> heights)
        {
            // All five lists are read at the same index up to charts.Count, so each of the other
            // four needs at least that many entries or the indexer throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < charts.Count; i++)
            {
                childCharts.Add(charts[i]);
                childRects.Add(new Rectangle(lefts[i], tops[i], widths[i], heights[i]));
                Charts.Add(charts[i]);
            }
            LayOut();
        }

        private void LayOut()
        {
            for (int i = 0; i < childCharts.Count; i++)
            {
                Rectangle rect = childRects[i];
                // While the frame has no height, children keep their place and width but get
                // height 0. Example: a frame at (10, 20) and a child offset (5, 30, 100, 40) give
                // (15, 50, 100, 0) at height 0, and (15, 50, 100, 40) once the height is positive.
                childCharts[i].ClientRectangle = Height > 0
                    ? new Rectangle(Left + rect.Left, Top + rect.Top, rect.Width, rect.Height)
                    : new Rectangle(Left + rect.Left, Top + rect.Top, rect.Width, 0);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
            InvalidateRegion(this);
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            if (Background != null)
                graphics.FillRectangle(Background, ClientRectangle);
            // The dark top line sits one pixel below Top, and right and bottom sit two pixels
            // inside the frame, leaving room for the light line drawn one pixel right of and below
            // each dark one.
            int top = Top + 1;
            int right = Right - 2;
            int bottom = Bottom - 2;
            if (string.IsNullOrEmpty(Text))
            {
                graphics.DrawLine(PenManager.Pen_169_169_169, Left, top, right, top);
                graphics.DrawLine(PenManager.Pen_250_250_250, Left + 1, top + 1, right, top + 1);
            }
            else
            {
                Font font = FontHelper.GetCurrentFont(false, true, false);
                SizeF size = graphics.MeasureString(Text, font);
                // The gap starts 8 pixels in and spans the caption's measured width plus 4. With
                // Left 0 and a 50-pixel caption, the top line breaks from x=8 to x=62. The caption
                // is raised by half its height so the line runs through its middle.
                int gapLeft = Left + 8;
                int gapRight = gapLeft + (int)size.Width + 4;
                graphics.DrawLine(PenManager.Pen_169_169_169, Left, top, gapLeft, top);
                graphics.DrawLine(PenManager.Pen_250_250_250, Left + 1, top + 1, gapLeft, top + 1);
                graphics.DrawLine(PenManager.Pen_169_169_169, gapRight, top, right, top);
                graphics.DrawLine(PenManager.Pen_250_250_250, gapRight, top + 1, right, top + 1);
                graphics.DrawString(Text, font, BrushManager.Brush_56_56_56, gapLeft + 2, top - size.Height / 2);
            }
            // Left, right and bottom edges, each a dark line with a light one a pixel away; the
            // light right and bottom lines reach one pixel further so the corner closes.
            graphics.DrawLine(PenManager.Pen_169_169_169, Left, top, Left, bottom);
            graphics.DrawLine(PenManager.Pen_250_250_250, Left + 1, top + 1, Left + 1, bottom);
            graphics.DrawLine(PenManager.Pen_169_169_169, right, top, right, bottom);
            graphics.DrawLine(PenManager.Pen_250_250_250, right + 1, top, right + 1, bottom + 1);
            graphics.DrawLine(PenManager.Pen_169_169_169, Left, bottom, right, bottom);
            graphics.DrawLine(PenManager.Pen_250_250_250, Left, bottom + 1, right + 1, bottom + 1);
        }

        public override void Dispose()
        {
            base.Dispose();
            childCharts.Clear();
            childRects.Clear();
            Background = null;
            ParentControl = null;
        }
    }
}
