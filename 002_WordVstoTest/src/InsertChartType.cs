namespace WordVstoTest
{
    /// <summary>
    /// 图表插入方式; stored in the INI file by name, Dynamic when nothing is stored.
    /// </summary>
    public enum InsertChartType
    {
        /// <summary>
        /// 动态图表
        /// </summary>
        Dynamic,
        /// <summary>
        /// 静态图片
        /// </summary>
        Static
    }
}
