namespace CalveTor.Entity
{
    /// <summary>
    /// 报告期季度
    /// </summary>
    public enum ReportDateByQuarter
    {
        /// <summary>
        /// 一季报（03-31）
        /// </summary>
        QuarterOne = 1,

        /// <summary>
        /// 中报（06-30）
        /// </summary>
        QuarterTwo = 2,

        /// <summary>
        /// 三季报（09-30）
        /// </summary>
        QuarterThree = 3,

        /// <summary>
        /// 年报（12-31）
        /// </summary>
        QuarterFour = 4
    }
}
