namespace WordVstoTest
{
    /// <summary>
    /// 表格对齐方式
    /// </summary>
    public enum TableAlignType
    {
        /// <summary>
        /// 无对齐
        /// </summary>
        None,
        /// <summary>
        /// 单列左对齐，单列右对齐
        /// </summary>
        LeftRight,
        /// <summary>
        /// 全部左对齐
        /// </summary>
        Left,
        /// <summary>
        /// 全部右对齐
        /// </summary>
        Right,
        /// <summary>
        /// 全部居中对齐
        /// </summary>
        Middle
    }
}
