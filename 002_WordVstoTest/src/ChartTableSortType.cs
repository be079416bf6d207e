namespace WordVstoTest
{
    /// <summary>
    /// 双图表排列方式; stored in the INI file by name, Divide when nothing is stored.
    /// </summary>
    public enum ChartTableSortType
    {
        /// <summary>
        /// 分开排列
        /// </summary>
        Divide,
        /// <summary>
        /// 合并排列
        /// </summary>
        Merge
    }
}
