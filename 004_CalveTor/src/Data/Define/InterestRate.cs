namespace CalveTor.Data.Define
{
    /// <summary>
    /// 利率（Shibor 期限）
    /// </summary>
    public enum InterestRate
    {
        /// <summary>
        /// Shibor隔夜
        /// </summary>
        Overnight,

        /// <summary>
        /// Shibor1周
        /// </summary>
        One_Week,

        /// <summary>
        /// Shibor2周
        /// </summary>
        Two_Week,

        /// <summary>
        /// Shibor1月
        /// </summary>
        One_Month,

        /// <summary>
        /// Shibor3月
        /// </summary>
        Three_Month,

        /// <summary>
        /// Shibor6月
        /// </summary>
        Six_Month,

        /// <summary>
        /// Shibor9月
        /// </summary>
        Nine_Month,

        /// <summary>
        /// Shibor1年
        /// </summary>
        One_Year,

        /// <summary>
        /// 自定义
        /// </summary>
        Customer
    }
}
