namespace WordVstoTest.ViewModels
{
    /// <summary>
    /// 粘贴板格式
    /// </summary>
    public enum ClipHistoryItemType
    {
        /// <summary>
        /// Excel表格
        /// </summary>
        ExcelTable = 1,
        /// <summary>
        /// 纯文本
        /// </summary>
        OnlyText = 2,
        /// <summary>
        /// 存在图片类型
        /// </summary>
        ContainImage = 4,
        /// <summary>
        /// Word相关数据
        /// </summary>
        WordData = 8
    }
}
