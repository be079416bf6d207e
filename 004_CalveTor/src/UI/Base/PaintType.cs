namespace CalveTor.UI.Base
{
    /// <summary>
    /// 通知控件局部渲染
    /// </summary>
    public enum PaintType
    {
        /// <summary>
        /// 整体进行渲染
        /// </summary>
        All,

        /// <summary>
        /// 单个窗体进行渲染
        /// </summary>
        SingleChart,

        /// <summary>
        /// 单个窗口Forground的渲染
        /// </summary>
        SingleChartForeground
    }
}
