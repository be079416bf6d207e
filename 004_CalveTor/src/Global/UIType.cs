using CalveTor.UI.Module.BackAnalysis;

namespace CalveTor.Global
{
    /// <summary>
    /// None is 8, not 0. An unset UIType therefore reads as Statistic, not None, so check for None
    /// explicitly.
    /// </summary>
    public enum UIType
    {
        /// <summary>
        /// 行情统计
        /// </summary>
        Statistic = 0,

        /// <summary>
        /// 数据分组统计
        /// </summary>
        GroupStatistic = 1,

        /// <summary>
        /// 数据排序
        /// </summary>
        Sequence = 2,

        /// <summary>
        /// 数据过滤
        /// </summary>
        Filter = 3,

        /// <summary>
        /// 个股分析
        /// </summary>
        StockIndShape = 4,

        /// <summary>
        /// 历史数据
        /// </summary>
        Hidstroy = 5,

        /// <summary>
        /// 债券投资
        /// </summary>
        BondsIn = 6,

        /// <summary>
        /// 基金经理
        /// </summary>
        FundManager = 7,

        /// <summary>
        /// 没有配置界面
        /// </summary>
        None = 8,
    }
}
