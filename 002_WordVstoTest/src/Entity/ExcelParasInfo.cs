namespace WordVstoTest.Entity
{
    /// <summary>
    /// word 插值excel 参数
    /// </summary>
    public class ExcelParasInfo
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath;
        
        /// <summary>
        /// sheet 名称
        /// </summary>
        public string SheetName;

        /// <summary>
        /// 插值单元格地址
        /// </summary>
        public string CellAddress;

    }
}
