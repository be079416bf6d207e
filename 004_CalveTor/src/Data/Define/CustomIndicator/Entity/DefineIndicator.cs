using System;
using System.Collections.Generic;

namespace CalveTor.Data.Define.CustomIndicator.Entity
{
    /// <summary>
    /// A custom indicator as older terminals kept it (the Entity of each entry of the user's old
    /// custom indicator lists): its expression, the indicators it uses and its parameters.
    /// </summary>
    [Serializable]
    public class DefineIndicator
    {
        /// <summary>
        /// The type of its values: 0 decimal, 1 string, 2 date, 3 integer, 4 boolean.
        /// </summary>
        public int DataType { get; set; }

        /// <summary>
        /// The expression, naming the indicators it uses by their NO.
        /// </summary>
        public string DefaultValue { get; set; }

        public List<DefineIndicatorItem> IdList { get; set; }

        public GridParameterObjs GridParameterList { get; set; }
    }

    /// <summary>
    /// One indicator a custom indicator uses.
    /// </summary>
    [Serializable]
    public class DefineIndicatorItem
    {
        public string ID { get; set; }
        public string NO { get; set; }
        public string IndicatorNo { get; set; }
        public string IndicatorCode { get; set; }
        public string IndicatorName { get; set; }
        public int IndicatorType { get; set; }
        public string CategoryCode { get; set; }
        public string EMFunction { get; set; }
        public string IndexDescription { get; set; }
        public string ParaMeters { get; set; }
        public string ShowFormat { get; set; }
        public string FieldName { get; set; }

        /// <summary>
        /// The type of its values by name: bool, ushortdate, datetime, decimal, float, double, short,
        /// ushort, int, uint, long, ulong, char, string, byte, bytearray.
        /// </summary>
        public string IndDataType { get; set; }
        public double UnitCoefficient { get; set; }
        public string UnitName { get; set; }
        public int ShowUnitCode { get; set; }
        public int OriginalUnitCode { get; set; }
        public int UintType { get; set; }
        public string UnitRelationName { get; set; }
        public string UnitRelationDesc { get; set; }
    }
}
