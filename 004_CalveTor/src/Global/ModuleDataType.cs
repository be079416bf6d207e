namespace CalveTor.Global
{
    /// <summary>
    /// 模板数据表（Hashtable）中各项数据的键
    /// </summary>
    public enum ModuleDataType
    {
        /// <summary>
        /// 数据浏览器类型（BrowserType）
        /// </summary>
        BrowserMode,

        /// <summary>
        /// 模板类型（int）
        /// </summary>
        TemplateType,

        /// <summary>
        /// 指标列表（List&lt;IndicatorEntity&gt;）
        /// </summary>
        IndicatorEntity,

        /// <summary>
        /// 证券类别代码（List&lt;string&gt;）
        /// </summary>
        StockCategoryCode,

        /// <summary>
        /// 添加的证券（Dictionary&lt;string, StockEntity&gt;）
        /// </summary>
        AddStockEntity,

        /// <summary>
        /// 删除的证券代码（List&lt;string&gt;）
        /// </summary>
        DeleteStockEntity,

        /// <summary>
        /// 是否取交集（bool）
        /// </summary>
        Intersection,

        /// <summary>
        /// 筛选条件（Dictionary&lt;int, FilterEntity&gt;）
        /// </summary>
        Filter,

        /// <summary>
        /// 排名条件（RankFilter）
        /// </summary>
        RankingCondition,

        /// <summary>
        /// 分组统计（GroupStatisEntity）
        /// </summary>
        GroupInfo,

        /// <summary>
        /// 组合信息（Dictionary&lt;string, string&gt;）
        /// </summary>
        CombinaInfo,

        /// <summary>
        /// 列宽（Dictionary&lt;int, int&gt;）
        /// </summary>
        ColWidthInfo,

        /// <summary>
        /// 排序信息（TemplateSortInfo）
        /// </summary>
        TemplateSortInfo,

        /// <summary>
        /// 宏观图表（JSON 字符串）
        /// </summary>
        Marco,

        /// <summary>
        /// 标签，以“|”分隔的参数串
        /// </summary>
        Tag,

        /// <summary>
        /// 板块名称（List&lt;string&gt;）
        /// </summary>
        BlockName,

        /// <summary>
        /// 板块模板（BlockTemplateInfo）
        /// </summary>
        BlockTemplate,

        /// <summary>
        /// 勾选的代码（List&lt;string&gt;）
        /// </summary>
        CheckedCodeList,

        /// <summary>
        /// 勾选的债券代码（List&lt;string&gt;）
        /// </summary>
        CheckedBondCodeList,

        /// <summary>
        /// 历史指标（Dictionary&lt;string, List&lt;IndicatorEntity&gt;&gt;）
        /// </summary>
        History,

        /// <summary>
        /// 历史证券（Dictionary&lt;string, List&lt;StockEntity&gt;&gt;）
        /// </summary>
        HistoryStockInfo
    }
}
