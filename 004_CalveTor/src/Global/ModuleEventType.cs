namespace CalveTor.Global
{

    /// <summary>
    /// Every member has an explicit value, 1 through 40 with no gaps and no zero, so
    /// default(ModuleEventType) matches no member. Add new codes after 40 rather than renumbering
    /// existing ones.
    /// </summary>
    public enum ModuleEventType
    {
        Click = 1,

        Down = 2,


        /// <summary>
        /// 发布研究观点需要参数：CodeList\TableName\PicList[]\title\color
        /// 导入版面需要参数：CodeList\TableName
        /// 编辑参数需要参数：ModuleNameList\ObjectName
        /// </summary>
        Share = 3,
        Comment = 4,
        Export = 5,
        Search = 6,

        Subscribe = 7,

        Collect = 8,

        Add = 9,

        ExtraData = 10,

        EditParamter = 11,

        ConditionStock=12,

        ClearConditionStock = 13,

        IndicatorCalculation = 14,

        IndicatorManager = 15,

        IndicatorSort = 16,

        DataStatistics = 17,

        DataGroupNumStatistics = 18,

        DataGroupStringStatistics = 19,

        DataGroupDateStatistics = 20,

        ShowShape = 21,

        DeleteIndicator = 22,

        ArrowColumnWidth = 23,

        SaveTemplate = 24,

        SaveBlock = 25,

        TemplateAycy = 26,

        ExcelToMain = 27,

        ExcelALL = 28,

        ExcelSelectedRow = 29,

        /// <summary>
        /// 隐藏参数窗口
        /// </summary>
        HideParameter = 30,

        /// <summary>
        /// 恢复默认设置窗口
        /// </summary>
        DefualtParameter = 31,

        ShowPataeterName = 32,

        CrossMarket = 33,

        CancelCollectClick = 34,

        /// <summary>
        /// 加载所有模块
        /// </summary>
        Load = 35,

        DeleteBlock = 36,

        /// <summary>
        /// 从模板中导出
        /// </summary>
        ExportInTempalte = 37,

        /// <summary>
        /// The last code before FunctionExport and WidgetQidian.
        /// </summary>
        ToMarcoShape = 38,

        /// <summary>
        /// 功能导出
        /// </summary>
        FunctionExport = 39,

        /// <summary>
        /// 组件起点
        /// </summary>
        WidgetQidian = 40
    }
}
