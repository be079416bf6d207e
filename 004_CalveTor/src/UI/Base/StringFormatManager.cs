/*
 * Builds six shared StringFormat objects once, as static readonly fields, each pairing a vertical
 * placement with a horizontal one, so drawing code can pass them to DrawString without building
 * its own.
 */
using System.Drawing;

namespace CalveTor.UI.Base
{
    /// <summary>
    /// Shared text alignments; V is the vertical and H the horizontal placement in the rectangle.
    /// </summary>
    public class StringFormatManager
    {
        public static readonly StringFormat StringFormat_VCenter_HCenter = Create(StringAlignment.Center, StringAlignment.Center);
        public static readonly StringFormat StringFormat_VCenter_HLeft = Create(StringAlignment.Center, StringAlignment.Near);
        public static readonly StringFormat StringFormat_VCenter_HRight = Create(StringAlignment.Center, StringAlignment.Far);
        public static readonly StringFormat StringFormat_VTop_HLeft = Create(StringAlignment.Near, StringAlignment.Near);
        public static readonly StringFormat StringFormat_VTop_HCenter = Create(StringAlignment.Near, StringAlignment.Center);
        /// <summary>
        /// Near means top or left and Far bottom or right for left-to-right text, so (Far, Far)
        /// places text in the bottom-right corner.
        /// </summary>
        public static readonly StringFormat StringFormat_VBottom_HRight = Create(StringAlignment.Far, StringAlignment.Far);

        /// <summary>
        /// Takes the vertical alignment first: it goes to LineAlignment, and the horizontal one to
        /// Alignment.
        /// </summary>
        private static StringFormat Create(StringAlignment vertical, StringAlignment horizontal)
        {
            StringFormat format = new StringFormat();
            format.LineAlignment = vertical;
            format.Alignment = horizontal;
            return format;
        }
    }
}
