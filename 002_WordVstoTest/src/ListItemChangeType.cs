namespace WordVstoTest
{
    /// <summary>
    /// 列表项变化类型
    /// </summary>
    public enum ListItemChangeType
    {
        /// <summary>
        /// 添加
        /// </summary>
        Add,
        /// <summary>
        /// 移除
        /// </summary>
        Remove
    }
}
