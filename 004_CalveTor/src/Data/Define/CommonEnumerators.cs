/*
 * Holds the program's shared enumerations for sorting, filtering, statistics, mouse clicks, group
 * calculations, date cycles and indicator requests, along with three static switches that turn
 * some of them into text or .NET types. GetIndicatorRequestTypeCmd turns a request type into its
 * command word. GetMappingDataType turns an indicator DataType into the .NET type its values take.
 * GetOperate turns a filter operation into the symbol or word for it. Each switch ends in a
 * default branch, so a value with no case still gets a result: "fun", string or "AND". No state is
 * shared, so the methods can be called in any order.
 */
using System;
using EmCore.Utils;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// 公共枚举及其转换
    /// </summary>
    public class CommonEnumerators
    {
        /// <summary>
        /// 排序方式
        /// </summary>
        public enum SortMode
        {
            /// <summary>
            /// 不排序
            /// </summary>
            Normal,

            /// <summary>
            /// 升序
            /// </summary>
            Asc,

            /// <summary>
            /// 降序
            /// </summary>
            Desc
        }

        /// <summary>
        /// 筛选运算
        /// </summary>
        public enum FilterOperate
        {
            /// <summary>
            /// 且（也是无法识别的运算）
            /// </summary>
            And,

            /// <summary>
            /// 或
            /// </summary>
            Or,

            /// <summary>
            /// 大于
            /// </summary>
            Gt,

            /// <summary>
            /// 大于或等于
            /// </summary>
            Gte,

            /// <summary>
            /// 小于
            /// </summary>
            Lt,

            /// <summary>
            /// 小于或等于
            /// </summary>
            Lte,

            /// <summary>
            /// 等于
            /// </summary>
            Eq,

            /// <summary>
            /// 不等于
            /// </summary>
            NotEq,

            /// <summary>
            /// 包含
            /// </summary>
            Contains,

            /// <summary>
            /// 不包含
            /// </summary>
            NotContains,

            /// <summary>
            /// 开头是
            /// </summary>
            StartWith,

            /// <summary>
            /// 结尾是
            /// </summary>
            EndWith,

            /// <summary>
            /// 大于指标
            /// </summary>
            GtIndicator,

            /// <summary>
            /// 小于指标
            /// </summary>
            LtIndicator
        }

        /// <summary>
        /// 统计数据类型
        /// </summary>
        public enum StatisticDataType
        {
            /// <summary>
            /// These members have no explicit values, so Number is 0, Text is 1 and Date is 2;
            /// inserting or reordering members changes those integers.
            /// </summary>
            Number,
            Text,
            Date
        }

        /// <summary>
        /// 鼠标点击方式
        /// </summary>
        public enum MouseClickType
        {
            /// <summary>
            /// Implicit values again: LeftClick is 0, RightClick 1 and DoubleClick 2, so the order
            /// of these lines fixes the numbers.
            /// </summary>
            LeftClick,
            RightClick,
            DoubleClick
        }

        /// <summary>
        /// 分组统计的计算方式
        /// </summary>
        public enum CalculateType
        {
            /// <summary>
            /// 求和
            /// </summary>
            Sum,

            /// <summary>
            /// 计数
            /// </summary>
            Count,

            /// <summary>
            /// 平均值
            /// </summary>
            Average,

            /// <summary>
            /// 按右侧指标加权平均
            /// </summary>
            RightAverage
        }

        /// <summary>
        /// 日期周期
        /// </summary>
        public enum DateCycle
        {
            /// <summary>
            /// Day is 0, Week 1, Month 2 and Year 3, counting up in order of cycle length as long
            /// as the members stay in this order.
            /// </summary>
            Day,
            Week,
            Month,
            Year
        }

        /// <summary>
        /// 指标请求类型，决定请求命令
        /// </summary>
        public enum IndicatorRequestType
        {
            /// <summary>
            /// 证券指标函数
            /// </summary>
            Fun,

            /// <summary>
            /// 板块指标
            /// </summary>
            Blk,

            /// <summary>
            /// 组合指标
            /// </summary>
            Combina,

            /// <summary>
            /// 筛选
            /// </summary>
            Filter,

            /// <summary>
            /// 报表命令
            /// </summary>
            Rpt,

            /// <summary>
            /// 报表查询（reportName=...）
            /// </summary>
            Report,

            /// <summary>
            /// 报表类型查询（type=...）
            /// </summary>
            Type
        }

        /// <summary>
        /// 请求类型对应的命令：“$-”之后的命令名，或查询串的首个键
        /// </summary>
        public static string GetIndicatorRequestTypeCmd(IndicatorRequestType requestType)
        {
            // Fun has no case of its own; it, and any integer cast to IndicatorRequestType that
            // matches no member, such as (IndicatorRequestType)42, falls to the default and gets
            // "fun".
            switch (requestType)
            {
                case IndicatorRequestType.Blk:
                    return "blk";
                case IndicatorRequestType.Combina:
                    return "combina";
                case IndicatorRequestType.Filter:
                    return "filter";
                case IndicatorRequestType.Rpt:
                    return "rpt";
                // Report and Type return a query key ("reportName", "type") rather than a command
                // name, since for these two the result heads a query string.
                case IndicatorRequestType.Report:
                    return "reportName";
                case IndicatorRequestType.Type:
                    return "type";
                default:
                    return "fun";
            }
        }

        /// <summary>
        /// 指标数据类型对应的 .NET 类型：小数映射为 double 或 float，整数为 int 或 long，日期为
        /// DateTime，其余为 string
        /// </summary>
        public static Type GetMappingDataType(DataType dataType)
        {
            // Many DataType members share one return by stacking case labels. Any member not
            // listed here falls to the default and maps to string, so a new numeric or date member
            // must join one of these groups or its values are treated as text.
            switch (dataType)
            {
                // Decimal, price, rate, percentage and currency kinds all map to double,
                // DATATYPE_DECIMAL included, so these values are held as double rather than
                // decimal.
                case DataType.DoubleNullable:
                case DataType.DoubleC3:
                case DataType.DT_Double:
                case DataType.Real:
                case DataType.Pct:
                case DataType.Currency:
                case DataType.DATATYPE_DOUBLE:
                case DataType.DEC_PRICE:
                case DataType.DEC_PRICE_ORIGINAL:
                case DataType.DEC_RATE:
                case DataType.DEC_RATE_ORIGINAL:
                case DataType.DEC_SINGLE_ORIGINAL:
                case DataType.DEC_ORIGINAL:
                case DataType.DEC_BOND_NET_PRICE:
                case DataType.DEC_BOND_NET_PRICE_ROGINAL:
                case DataType.DATATYPE_DECIMAL:
                    return typeof(double);
                // The four single-precision kinds map to float, which is narrower than the double
                // group above.
                case DataType.FLOAT:
                case DataType.DT_Float:
                case DataType.float4:
                case DataType.DATATYPE_FLOAT:
                    return typeof(float);
                // Signed and unsigned widths up to 32 bits, together with Short and Lot, all map
                // to int.
                case DataType.INT:
                case DataType.Int:
                case DataType.Integer:
                case DataType.IntNullable:
                case DataType.INT8:
                case DataType.INT16:
                case DataType.INT32:
                case DataType.UINT8:
                case DataType.UINT16:
                case DataType.UINT32:
                case DataType.Short:
                case DataType.DT_Short:
                case DataType.DT_Int:
                case DataType.Lot:
                case DataType.DATATYPE_INT8:
                case DataType.DATATYPE_INT16:
                case DataType.DATATYPE_INT32:
                case DataType.DATATYPE_UINT16:
                case DataType.DATATYPE_UINT32:
                    return typeof(int);
                // The 64-bit kinds map to long, and the unsigned DATATYPE_UINT64 is among them.
                case DataType.INT64:
                case DataType.LongNullable:
                case DataType.DT_Long:
                case DataType.DATATYPE_INT64:
                case DataType.DATATYPE_UINT64:
                    return typeof(long);
                // DATATYPE_USHORTDATE joins the full date-time kinds, so a date-only value also
                // comes back as DateTime.
                case DataType.DT_Date:
                case DataType.DateTime:
                case DataType.DATATYPE_DATETIME:
                case DataType.DATATYPE_USHORTDATE:
                    return typeof(DateTime);
                // The three logical kinds map to bool; this is the only group that yields a type
                // other than a number, a date or string.
                case DataType.BOOL:
                case DataType.Logical:
                case DataType.DATATYPE_BOOL:
                    return typeof(bool);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// 筛选运算的符号，如 Gt 为“&gt;”
        /// </summary>
        public static string GetOperate(FilterOperate filterOperate)
        {
            // The comparison operators return symbols, with Eq as "=" and NotEq as "<>". The
            // text-matching and indicator operators return the Chinese words shown for them rather
            // than symbols.
            switch (filterOperate)
            {
                case FilterOperate.Gt:
                    return ">";
                case FilterOperate.Gte:
                    return ">=";
                case FilterOperate.Lt:
                    return "<";
                case FilterOperate.Lte:
                    return "<=";
                case FilterOperate.Eq:
                    return "=";
                case FilterOperate.NotEq:
                    return "<>";
                case FilterOperate.Contains:
                    return "包含";
                case FilterOperate.NotContains:
                    return "不包含";
                case FilterOperate.StartWith:
                    return "开头是";
                case FilterOperate.EndWith:
                    return "结尾是";
                case FilterOperate.GtIndicator:
                    return "大于指标";
                case FilterOperate.LtIndicator:
                    return "小于指标";
                // Or returns "OR". And has no case, so it falls to the default together with any
                // value not listed, such as (FilterOperate)99, and both return "AND".
                case FilterOperate.Or:
                    return "OR";
                default:
                    return "AND";
            }
        }
    }
}
