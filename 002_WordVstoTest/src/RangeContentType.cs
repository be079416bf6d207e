namespace WordVstoTest
{
    /// <summary>
    /// 书签区域的内容类型
    /// </summary>
    public enum RangeContentType
    {
        /// <summary>
        /// 无法识别
        /// </summary>
        Na,
        /// <summary>
        /// 文本
        /// </summary>
        Text,
        /// <summary>
        /// 表格
        /// </summary>
        Table,
        /// <summary>
        /// 图片
        /// </summary>
        Picture,
        /// <summary>
        /// 图表
        /// </summary>
        Chart
    }
}
