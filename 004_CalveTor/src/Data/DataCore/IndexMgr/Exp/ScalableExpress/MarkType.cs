namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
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
        /// 操作符
        /// </summary>
        OPER,
        /// <summary>
        /// 函数
        /// </summary>
        FUNC,
        /// <summary>
        /// 左右括号
        /// </summary>
        LRP,
        /// <summary>
        /// 分割符
        /// </summary>
        COMMA,
        /// <summary>
        /// 费用花括号表达式
        /// </summary>
        ALGEBRA,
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
        NULLVALUE
    }
}
