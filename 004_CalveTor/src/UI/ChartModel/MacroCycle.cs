namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// 用于指标的宏周期预处理
    /// </summary>
    public enum MacroCycle
    {
        /// <summary>
        /// 其他
        /// </summary>
        Other = 0,

        /// <summary>
        /// 日线
        /// </summary>
        Day = 1,

        /// <summary>
        /// 周线
        /// </summary>
        Week = 2,

        /// <summary>
        /// 月线
        /// </summary>
        Month = 3,

        /// <summary>
        /// 季线
        /// </summary>
        Quarter = 6
    }
   
}
