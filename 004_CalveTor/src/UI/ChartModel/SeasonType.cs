namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// 周期
    /// </summary>
    public enum SeasonType
    {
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
        Month = 5,

        /// <summary>
        /// 季度
        /// </summary>
        Season = 6
    }
}
