/*
 * Supplies the colors, pens and brushes that a chart scroll bar is drawn with, for its track, its
 * thumb and its triangle arrow buttons. The constructor fills every member from the current color
 * theme and from the shared PenManager and BrushManager instances, and callers may replace any of
 * them through the setters. Dispose clears the pen and brush references afterwards.
 */
using CalveTor.UI.Base;
using System.Drawing;

namespace CalveTor.UI.CommonChart
{
    public class ScrollBarStyle : System.IDisposable
    {

        public ScrollBarStyle()
        {
            // Both colors of each thumb pair get the same theme color, so each thumb state starts
            // as one flat color unless a caller changes one of the pair.
            ThumbLinerColor1 = ColorThemeManager.CurrentColorTheme.Color_162_162_162;
            ThumbLinerColor2 = ColorThemeManager.CurrentColorTheme.Color_162_162_162;
            ThumLinerHoverColor1 = ColorThemeManager.CurrentColorTheme.Color_150_150_150;
            ThumLinerHoverColor2 = ColorThemeManager.CurrentColorTheme.Color_150_150_150;
            ThumLinerClickColor1 =ColorThemeManager.CurrentColorTheme.Color_135_135_135;
            ThumLinerClickColor2 =ColorThemeManager.CurrentColorTheme.Color_135_135_135;
            // These pens and brushes are shared objects taken from the managers, not created here,
            // so this style does not own them.
            ThumbBorderPen = PenManager.Pen_156_156_156;
            BackgroundBrush = BrushManager.Brush_194_194_194;
            BorderPen = PenManager.Pen_221_221_221;

            // The triangle members come in three sets for the arrow buttons: normal, mouse hover
            // and mouse down, each with a pen and a background brush.
            TriangleBorderPen = PenManager.Pen_194_194_194;
            TriangleBackgroundBrush = BrushManager.Brush_101_101_101;
            TriangleMouseHoverPen = PenManager.Pen_101_101_101;
            TriangleMouseHoverBackgroundBrush = BrushManager.Brush_138_138_138;
            TriangleMouseDownPen = PenManager.Pen_101_101_101;
            TriangleMouseDownBackgroundBrush = BrushManager.Brush_101_101_101;
        }


        public Color ThumbLinerColor1 { get; set; }
        public Color ThumbLinerColor2 { get; set; }

        public Pen ThumbBorderPen { get; set; }

        public Color ThumLinerHoverColor1 { get; set; }
        public Color ThumLinerHoverColor2 { get; set; }

        public Color ThumLinerClickColor1 { get; set; }
        public Color ThumLinerClickColor2 { get; set; }

        public SolidBrush BackgroundBrush { get; set; }

        public Pen BorderPen { get; set; }

        public Pen TriangleBorderPen { get; set; }

        public SolidBrush TriangleBackgroundBrush { get; set; }

        public Pen TriangleMouseHoverPen { get; set; }

        public SolidBrush TriangleMouseHoverBackgroundBrush { get; set; }

        public Pen TriangleMouseDownPen { get; set; }

        public SolidBrush TriangleMouseDownBackgroundBrush { get; set; }

        /// <summary>
        /// Only the pen and brush references are set to null; the Color properties keep their
        /// values and no Pen or SolidBrush is itself disposed.
        /// </summary>
        public void Dispose()
        {
            ThumbBorderPen = null;
            BackgroundBrush = null;
            BorderPen = null;

            TriangleBorderPen = null;
            TriangleBackgroundBrush = null;
            TriangleMouseHoverPen = null;
            TriangleMouseHoverBackgroundBrush = null;
            TriangleMouseDownPen = null;
            TriangleMouseDownBackgroundBrush = null;
        }
    }
}
