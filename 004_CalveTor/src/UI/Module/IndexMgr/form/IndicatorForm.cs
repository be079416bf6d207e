namespace CalveTor.UI.Module.IndexMgr.form
{
    /// <summary>
    /// 合并方式
    /// </summary>
    public enum MergeType
    {
        /// <summary>
        /// Init is 0, so it is the value of an unset MergeType.
        /// </summary>
        Init,

        User,

        NoMerge,
    }

    /// <summary>
    /// 字段类型
    /// </summary>
    public enum ParamUIType
    {
        /// <summary>
        /// 用户界面
        /// </summary>
        Customer,

        /// <summary>
        /// 计算指标
        /// </summary>
        Calculate,
    }
}
