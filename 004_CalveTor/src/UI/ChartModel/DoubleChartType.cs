/*
 * Lists the split-chart layouts: none, two panes in either direction, or four panes.
 */
namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// 20151102以前，左右上下的定义，是反的，
    /// 即LeftRight实际为界面的上下，UpDown实际位左右
    /// </summary>
    public enum DoubleChartType
    {
        None = 0,
        LeftRight = 1,
        UpDown  = 2,
        Four = 3
    }
}
