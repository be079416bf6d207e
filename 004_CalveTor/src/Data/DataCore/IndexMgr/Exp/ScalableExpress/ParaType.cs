namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    /// <summary>
    /// 参数（计算结果）的类型
    /// </summary>
    public enum ParaType
    {
        /// <summary>
        /// 数字
        /// </summary>
        NUM,
        /// <summary>
        /// 字符串
        /// </summary>
        STRING,
        /// <summary>
        /// 布尔值
        /// </summary>
        BOOL,
        /// <summary>
        /// 日期
        /// </summary>
        DATETIME,
        /// <summary>
        /// 为空
        /// </summary>
        NULL,
        /// <summary>
        /// 错误
        /// </summary>
        ERROR
    }
}
