namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    /// <summary>
    /// 错误类型
    /// </summary>
    public class ErrorType
    {

        /// <summary>
        /// 包含空格
        /// </summary>
        public const string INVALIDBLANK = "不能包含空格";
        /// <summary>
        /// 非法字符
        /// </summary>
        public const string INVALID = " 是非法字符";
        /// <summary>
        /// 字符错误
        /// </summary>
        public const string FULLWIDTHSYMBOLS = " 是全角符号";
        /// <summary>
        /// 包括全角符号
        /// </summary>
        public const string CONTAINFULLWIDTH = " 包含全角符号";
    }
}
