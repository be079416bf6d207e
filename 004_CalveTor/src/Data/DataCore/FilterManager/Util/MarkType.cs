namespace CalveTor.Data.DataCore.FilterManager.Util
{
    /// <summary>
    /// 符号类型
    /// </summary>
    public enum MarkType
    {
        /// <summary>
        /// 数字
        /// </summary>
        NUM,
        /// <summary>
        /// 运算符
        /// </summary>
        OPER,
        /// <summary>
        /// 左右括号
        /// </summary>
        LRP,
        /// <summary>
        /// 代数类型
        /// </summary>
        ALGEBRA,
        /// <summary>
        /// 字符类型
        /// </summary>
        STRING,
        /// <summary>
        /// 布尔值
        /// </summary>
        BOOL,
        /// <summary>
        /// 空值
        /// </summary>
        NULLVALUE,
        /// <summary>
        /// 四舍五入精度
        /// </summary>
        RA,
        /// <summary>
        /// 四舍五入精度
        /// </summary>
        RD
    }
}
