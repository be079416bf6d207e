/*
 * One queued paint request: its kind and, except for full redraws, its target chart.
 */
namespace CalveTor.UI.Base
{
    public class PaintObject
    {
        public PaintType ChartPaintType;
        public ChartBase Chart;
    }
}
