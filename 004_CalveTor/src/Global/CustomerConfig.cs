using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalveTor.Global
{
    /// <summary>
    /// 租户对象
    /// 某个租户自定义的配置
    /// </summary>
    [Serializable]
    public class CustomerConfig
    {
        #region 属性

        /// <summary>
        /// 指标树(自定义指标、系统内置指标)配置选中项
        /// </summary>
        public IndicatorAdatper IndicatorAdapter { get; set; }

        /// <summary>
        /// 证券列表配置项
        /// </summary>
        public StocksAdapter StocksAdatper { get; set; }

        /// <summary>
        /// 报表期间适配器
        /// </summary>
        public PeriodAdapter periodAddapter { get; set; }

        /// <summary>
        /// 比值配置项
        /// </summary>
        public AspectRatioConfig AspectRatioConfig { get; set; }


        /// <summary>
        /// 网格样式配置
        /// </summary>
        public GridStyle GridStyle { get; set; }
        #endregion
    }

    /// <summary>
    /// 指标树(自定义指标、系统内置指标)配置选中项
    /// </summary>
    [Serializable]
    public class IndicatorAdatper
    {
        /// <summary>
        /// 当前选中的所有的指标集合
        /// </summary>
        public List<Indicator> Indicators { get; set; }

    }

    /// <summary>
    /// 指标数据结构
    /// </summary>
    [Serializable]
    public class Indicator
    {
        #region 字段与属性
        public String IndDataType;
        public int OrderNum;
        public String EMFunction;
        public String IndicatorType;
        public String ShowFormat;

        public String FieldName;
        /// <summary>
        /// 存储指标的拼音简称。
        /// </summary>
        public String IndicatorPYName;
        /// <summary>
        /// 指标描述
        /// </summary>
        public String IndexDescription;
        /// <summary>
        /// 指标的数据源名称
        /// </summary>
        public String DataSourceName { get; set; }
        /// <summary>
        /// 存储指标的编号，如果是自定义，那么就是以Custiom开头拼接该指标的ID；如果是系统内部指标，这该编号就是他的指标编号。
        /// </summary>
        public String Code { get; set; }
        /// <summary>
        /// 存储指标的中文名称
        /// </summary>
        public String _CNName { get; set; }
        /// <summary>
        /// 指标的英文名称；
        /// </summary>
        public String ENName { get; set; }
        /// <summary>
        /// 存储当前指标所属的分类，如果是自定义属性，那么这里存储的是自定义角标2.0所属分类树编号E121100100。如果是系统指标，那么存储的是分类树的编号。
        /// </summary>
        public String CategoryCode { get; set; }
        /// <summary>
        /// 指标参数
        /// </summary>
        public string parameter;
        /// <summary>
        /// 数据指标ID
        /// </summary>
        public String ID { get; set; }
        #endregion
    }


    /// <summary>
    /// 证券列表配置项
    /// </summary>
    [Serializable]
    public class StocksAdapter
    {
        /// <summary>
        /// 可备选的证券列表
        /// </summary>
        public List<Stock> AllCandidateStocks { get; set; }

        /// <summary>
        /// 当前选中的证券列表
        /// </summary>
        public List<Stock> Stocks { get; set; }

        /// <summary>
        /// 索引器
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Stock this[int index]
        {
            get
            {
                // Only the upper bound is guarded. An index past the end gives null, a negative
                // index throws ArgumentOutOfRangeException, and a null Stocks throws
                // NullReferenceException.
                if (index >= Stocks.Count)
                {
                    return null;
                }
                return Stocks[index];
            }
            set
            {
                // The setter has no guard. It only replaces an existing entry, never appends, and
                // throws for any index outside the list.
                Stocks[index] = value;
            }
        }
    }

    /// <summary>
    /// 证券结构体
    /// </summary>
    [Serializable]
    public class Stock
    {
        /// <summary>
        /// 证券代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 证券名称
        /// </summary>
        public string CNName { get; set; }
        /// <summary>
        /// 带后缀名的证券代码。
        /// </summary>
        public string CodeWithSuffix { get; set; }

        public override string ToString()
        {
            // A null part adds nothing, so a stock with only a name shows as "[name]".
            return CodeWithSuffix + "[" + CNName + "]";
        }
    }

    /// <summary>
    /// 报表期间适配器
    /// </summary>
    [Serializable]
    public class PeriodAdapter
    {
        /// <summary>
        /// 报表期间集合
        /// </summary>
        public List<StatementsPeriod> Periods { get; set; }

        /// <summary>
        /// 选中的报表期间
        /// DateTime的ToString默认会转化成2016-01-01 0:00.0 我们可以为他设置格式精准到年月日。
        /// </summary>
        public List<DateTime> CheckedDatePeriod
        {
            get
            {
                // Built afresh on every read, so adding to or removing from the returned list
                // never changes Periods.
                return PeriodToDateTime();
            }
        }

        /// <summary>
        /// 获取或设置一个值用于标识当前报表的期间属性是否是升序
        /// </summary>
        public bool IsAscending { get; set; }

        /// <summary>
        /// 获取或设置一个值用于标识当前的报表显示的是合并报表还是合并调整报表
        /// 合并报表还是合并调整报表
        /// </summary>
        public bool IsConsolidatedFinancialStatements { get; set; }

        /// <summary>
        /// 将Periods列表转化成报表期间列表
        /// </summary>
        private List<DateTime> PeriodToDateTime()
        {
            List<DateTime> list = new List<DateTime>();
            // A missing Periods gives an empty list, never null.
            if (Periods == null)
            {
                return list;
            }
            // Ascending output is the stored order read backwards, not a sort by date. With A, B,
            // C stored and all checked, this branch gives C, B, A and the other gives A, B, C.
            if (IsAscending)
            {
                for (int i = Periods.Count - 1; i > -1; i--)
                {
                    StatementsPeriod item = Periods[i];
                    // A period is used only when it is not a category node and IsChecked is
                    // exactly "1". A checked category row, or a null or "0" flag, is skipped. The
                    // same test is repeated in the other branch, so change both together.
                    if (item.IsCategory != "1" && item.IsChecked == "1")
                    {
                        list.Add(item.ToDateTime());
                    }
                }
            }
            else
            {
                foreach (StatementsPeriod item in Periods)
                {
                    if (item.IsCategory != "1" && item.IsChecked == "1")
                    {
                        list.Add(item.ToDateTime());
                    }
                }
            }
            return list;
        }
    }

    /// <summary>
    /// 报表期间数据结构
    /// </summary>
    [Serializable]
    public class StatementsPeriod
    {
        /// <summary>
        /// 报表期间 月
        /// </summary>
        public string Month { get; set; }

        /// <summary>
        /// 报表期间 日
        /// </summary>
        public string Day { get; set; }

        /// <summary>
        /// 报表期间 年
        /// </summary>
        public string YearName { get; set; }

        /// <summary>
        /// 表示该项是否为分类节点。为1时不作为报表期间使用
        /// </summary>
        public string IsCategory { get; set; }

        /// <summary>
        /// 表示该报表期间是否被选中。如果被选中则为1，没被选中则为0
        /// </summary>
        public string IsChecked { get; set; }

        /// <summary>
        /// 获取报表期间所对应的DateTime
        /// </summary>
        /// <returns></returns>
        public DateTime ToDateTime()
        {
            // Convert.ToDateTime parses with the current culture and throws FormatException when
            // the parts do not form a date. YearName "2016", Month "3" and Day "31" give the text
            // "2016-3-31", which parses as 31 March 2016.
            return Convert.ToDateTime(YearName + "-" + Month + "-" + Day);
        }
    }

    /// <summary>
    /// 比值配置项
    /// </summary>
    [Serializable]
    public class AspectRatioConfig
    {
        /// <summary>
        ///同比增长比率
        /// </summary>        
        public bool YearIncrease { get; set; }

        /// <summary>
        ///  同比增长绝对量
        /// </summary>
        public bool YearIncreaseRatio { get; set; }

        /// <summary>
        ///环比增长比率
        /// </summary>
        public bool ChainIncrease { get; set; }

        /// <summary>
        ///  环比增长比值
        /// </summary>
        public bool ChainIncreaseRatio { get; set; }

        /// <summary>
        ///定基增长比率 
        /// </summary>
        public bool FixedBaseIncrease { get; set; }

        /// <summary>
        ///定基增长比值 
        /// </summary>
        public bool FixedBaseIncreaseRatio { get; set; }

        /// <summary>
        /// 定基增长年份
        /// </summary>
        public string FixedYear { get; set; }

        /// <summary>
        /// 定基增长截止日期
        /// </summary>
        public string StatementsPeriod { get; set; }

        /// <summary>
        /// 平均值
        /// </summary>
        public bool Average { get; set; }

        /// <summary>
        /// 求和值
        /// </summary>
        public bool Sum { get; set; }

        /// <summary>
        /// 获取Fixed年和截止日期
        /// </summary>
        public DateTime FixedStatementsPeriod
        {
            get
            {
                // StatementsPeriod is a month-and-day code: FixedYear "2015" with "0630" gives 30
                // June 2015. Parsing throws FormatException when FixedYear does not yield a valid
                // date.
                switch (this.StatementsPeriod)
                {
                    case "1231":
                        return Convert.ToDateTime(FixedYear + "-12-31");
                    case "0930":
                        return Convert.ToDateTime(FixedYear + "-09-30");
                    case "0630":
                        return Convert.ToDateTime(FixedYear + "-06-30");
                    case "0331":
                        return Convert.ToDateTime(FixedYear + "-03-31");
                    // Any other code, including null, is treated the same as "1231", the year end.
                    default:
                        return Convert.ToDateTime(FixedYear + "-12-31");
                }
            }
        }

    }

    /// <summary>
    /// 网格样式
    /// </summary>
    [Serializable]
    public class GridStyle
    {
        /// <summary>
        /// 用户选择的样式
        /// </summary>
        public EnumStyleMenu StyleMenuSelected { get; set; }
    }
}
