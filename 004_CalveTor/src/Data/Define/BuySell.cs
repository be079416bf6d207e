namespace CalveTor.Data.Define
{
    /// <summary>
    /// 买卖方向：买为0，卖为1
    /// </summary>
    public enum BuySell
    {
        /// <summary>
        /// 买
        /// </summary>
        Buy = 0,

        /// <summary>
        /// 卖
        /// </summary>
        Sell = 1
    }
}
