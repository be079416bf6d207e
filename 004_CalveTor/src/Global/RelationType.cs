namespace CalveTor.Global
{
    /// <summary>
    /// None is 0, so an unset RelationType field reads as None.
    /// </summary>
    public enum RelationType
    {
        /// <summary>
        /// 默认
        /// </summary>
        None = 0,

        /// <summary>
        /// 引用
        /// </summary>
        Quote = 1,
    }
}
