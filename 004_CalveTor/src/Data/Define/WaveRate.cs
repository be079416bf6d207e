namespace CalveTor.Data.Define
{
    /// <summary>
    /// 波动率
    /// </summary>
    public enum WaveRate
    {
        /// <summary>
        /// 隐含
        /// </summary>
        Hide,

        /// <summary>
        /// 历史
        /// </summary>
        History,

        /// <summary>
        /// 自定义
        /// </summary>
        Customer
    }
}
