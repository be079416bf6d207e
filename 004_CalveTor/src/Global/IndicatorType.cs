namespace CalveTor.Global
{
    /// <summary>
    /// 请求数据的指标类型
    /// </summary>
    public enum IndicatorType
    {
        /// <summary>
        /// 系统指标
        /// </summary>
        SystemIndicator,

        /// <summary>
        /// 自定义指标
        /// </summary>
        CustomerIndicator,

        /// <summary>
        /// 引用指标
        /// </summary>
        RefenceIndcator,

        /// <summary>
        /// 权限系统指标
        /// </summary>
        AuthoritySystemIndicator,

        /// <summary>
        /// 权限引用指标
        /// </summary>
        AuthorityRefenceIndicator,

        /// <summary>
        /// 板块所含个股的交叉市场
        /// </summary>
        BlockCrossMarked
    }
}
