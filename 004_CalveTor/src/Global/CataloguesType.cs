namespace CalveTor.Global
{
    /// <summary>
    /// 目录类型
    /// </summary>
    public enum CataloguesType
    {
        /// <summary>
        /// 自定义指标目录
        /// </summary>
        CustomerCatalogues,

        /// <summary>
        /// 模板目录
        /// </summary>
        TemplateCatalogues
    }
}
