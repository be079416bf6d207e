namespace WordVstoTest
{
    /// <summary>
    /// 图表格式
    /// </summary>
    public enum StyleType
    {
        /// <summary>
        /// 图表标题
        /// </summary>
        ChartHead,
        /// <summary>
        /// 表表格式
        /// </summary>
        TableHead,
        /// <summary>
        /// 表格前部
        /// </summary>
        Source
    }
}
