// Stand-in for the terminal's EmCore library: the data type codes of indicators and columns
// (Utils.DataType), JSON helpers (handed on to Newtonsoft.Json) and the entities the module reads
// from the terminal's files.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EmCore.Utils
{
    /// <summary>
    /// The type of an indicator's or a column's values, under each name the callers use. The
    /// names start at 1: 0, the default, stands for a type not given.
    /// </summary>
    public enum DataType
    {
        STRING = 1, Text, TEXT, DT_Text, STR8, STR10, STR20, CHAR1024, CHAR1024_UN_CACHE,
        INT, Int, Integer, IntNullable, INT8, INT16, INT32, INT64, UINT8, UINT16, UINT32, Short, DT_Short, DT_Int,
        LongNullable, DT_Long,
        DoubleNullable, DoubleC3, DT_Double, FLOAT, DT_Float, float4, Real,
        DEC_PRICE, DEC_PRICE_ORIGINAL, DEC_RATE, DEC_RATE_ORIGINAL, DEC_SINGLE_ORIGINAL, DEC_ORIGINAL,
        DEC_BOND_NET_PRICE, DEC_BOND_NET_PRICE_ROGINAL,
        Pct, Currency, Lot, Pips, Font,
        BOOL, Logical,
        DT_Date, DateTime, TIME, Time,
        DATATYPE_BINARY, DATATYPE_BOOL, DATATYPE_BYTE, DATATYPE_DATETIME, DATATYPE_DECIMAL, DATATYPE_DOUBLE,
        DATATYPE_FLOAT, DATATYPE_INT8, DATATYPE_INT16, DATATYPE_INT32, DATATYPE_INT64, DATATYPE_STRING,
        DATATYPE_UINT16, DATATYPE_UINT32, DATATYPE_UINT64, DATATYPE_USHORTDATE,
        BigBlockCache,
        BIGINT, BOOLEAN, BigText, Bool, Boolean, Byte, CHAR, DATE_RATIO,
        DECIMAL, DateType, Datetime, Decimal, Enum, Float, HEAD_RATIO, IDTBool, INT_AMOUNT, INT_FINANCE_AMOUNT,
        INT_SUBTOTAL, Indicator, IndicatorValue, Int32Type, LONG, LONGDATE, MONETARY, Mark, MillSecond, Month,
        NEWRATIO, Numerical, Object, OriBool, OriDate, OriInt, OriStr, PUREPERCENT, Percent, Price,
        REAL, REAL_FOUR, REAL_ONE, REAL_SEVEN, REAL_THREE, REAL_TWO, SHARE, SHORT, SHORTDATE, STOCK_ALL_DATE,
        STOCK_CODE_SETCODE, STR, StringType, Symbol, TIMESTAMP, TIMETZ, TINYINT, TP_INT64, TimeSpan,
        UINT, UINT64, Unknown, Year, date, number, text, UInt, ULong, UshortDate, Indicator_MixType, BP, PPM, PPB,
        百分比, 万分比, 日期差, 工作日天数, 日历日天数, 日期格式YYYYMM, 是否,
        字符型, 单精度浮点型, 双精度浮点型, 无符号整数, 布尔实型, Number, NumberList,
        // The same types under the names of callers of different generations: the table aligns String
        // columns left, the indicator shape skips Character and Date columns, the browser's calculation
        // list takes DEC_SINGLE, the column filter reads DOUBLE (its menu 小数 and 整数), the formula engine DT_Double, DT_Date and
        // DT_Int, the column menus and the condition panel 日期 and DATE (dates) and 未分类 (text). The filter engine reads
        // the names ToString gives (STRING, DOUBLE, DATETIME, Long, any case); under Mono that is the name its binary
        // search over the names sorted by value meets, which hangs on the order below (this one gives those four).
        Character = STRING, String = STRING, DOUBLE = DT_Double, DEC_SINGLE = DT_Double, Double = DT_Double,
        DATETIME = DT_Date, Date = DT_Date, Long = DT_Int, 小数 = DT_Double, 整数 = DT_Int, DATE = DT_Date, 未分类 = STRING, 日期 = DT_Date
    }

    /// <summary>Whether a column's values run over time (its IsTemporalSeq code), and by which calendar.</summary>
    public static class TemporalSequence
    {
        public const int None = 0;
    }
}

namespace EmCore
{
    public static class CloneHelper
    {
        /// <summary>A copy of the object made by its Clone, as T; default for null.</summary>
        public static T Copy<T>(this ICloneable source)
        {
            return source == null ? default(T) : (T)source.Clone();
        }
    }

    public static class JSONHelper
    {
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    /// <summary>A security the terminal picked.</summary>
    public class Security
    {
        public string EmCode { get; set; }
    }

    /// <summary>The user's custom indicators as older terminals kept them: one JSON list per asset kind.</summary>
    [Serializable]
    public class CustomIndexUserInfo
    {
        public string StockIndexData { get; set; }
        public string BondIndexData { get; set; }
        public string FundIndexData { get; set; }
        public string FutureIndexData { get; set; }
    }

    /// <summary>One entry of such a list: the definition (Entity) under its id and name.</summary>
    public class BindingType
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public object Entity { get; set; }
    }

    /// <summary>A browser page's saved columns as older terminals kept them.</summary>
    [Serializable]
    public class AnalysisModuleUserInfo
    {
        public string ColumnInfo { get; set; }
        public string IndicatorEx { get; set; }
    }

    /// <summary>One line of the indicator-function mapping file.</summary>
    public class IndicatorFunctionMap
    {
        public string ParameterName { get; set; }
        public string WindNumber { get; set; }
        public string ItemName { get; set; }
    }
}
