using System;
using System.Collections.Generic;
using System.Data;

namespace CalveTor.Data.DataCore.Analysis
{
    /// <summary>
    /// Values the data packets bring in, kept until Dispose. Indicator values are keyed by the
    /// security code joined to the customer id (or to the indicator code for quote values).
    /// </summary>
    public class IndicatorTableDataCore
    {
        /// <summary>
        /// Numeric indicator values: code + customer id (or code + indicator code).
        /// </summary>
        public static Dictionary<string, double> DoubleIndicatorDict = new Dictionary<string, double>();

        /// <summary>
        /// Text and date indicator values, keyed like DoubleIndicatorDict.
        /// </summary>
        public static Dictionary<string, string> StrIndicatorDict = new Dictionary<string, string>();

        /// <summary>
        /// Values of the comparison and report-date requests, under the keys their packets build.
        /// </summary>
        public static Dictionary<string, double> DoubleDataDict = new Dictionary<string, double>();

        /// <summary>
        /// Filter commands and their parameters returned by the back-test requests.
        /// </summary>
        public static Dictionary<string, string> FilterInfoDict = new Dictionary<string, string>();

        public static Dictionary<string, string> FilterPramterDict = new Dictionary<string, string>();

        /// <summary>
        /// Main fund codes and their names.
        /// </summary>
        public static Dictionary<string, string> AllFundMainStockCode = new Dictionary<string, string>();

        /// <summary>
        /// Stores one parsed indicator table: column 0 holds the codes, every other column is named
        /// by the customer id the packet sent as $TableName; key = code + column name. Numeric
        /// columns go to DoubleIndicatorDict, the others to StrIndicatorDict (dates as yyyy-MM-dd,
        /// which sorts and compares as the date); an empty cell removes the entry.
        /// </summary>
        public static void SaveIndicatorTable(DataTable table)
        {
            if (table == null || table.Columns.Count < 2)
                return;
            lock (DoubleIndicatorDict)
            {
                foreach (DataRow row in table.Rows)
                {
                    for (int i = 1; i < table.Columns.Count; i++)
                    {
                        DataColumn column = table.Columns[i];
                        string key = row[0].ToString() + column.ColumnName;
                        object value = row[i];
                        if (value == null || value == DBNull.Value)
                        {
                            DoubleIndicatorDict.Remove(key);
                            StrIndicatorDict.Remove(key);
                        }
                        else if (IsNumeric(column.DataType))
                            DoubleIndicatorDict[key] = Convert.ToDouble(value);
                        else
                            StrIndicatorDict[key] = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : value.ToString();
                    }
                }
            }
        }

        private static bool IsNumeric(Type type)
        {
            return type == typeof(double) || type == typeof(float) || type == typeof(decimal)
                || type == typeof(int) || type == typeof(long) || type == typeof(short)
                || type == typeof(uint) || type == typeof(ulong) || type == typeof(ushort)
                || type == typeof(byte);
        }

        public static void Dispose()
        {
            DoubleIndicatorDict.Clear();
            StrIndicatorDict.Clear();
            DoubleDataDict.Clear();
            FilterInfoDict.Clear();
            FilterPramterDict.Clear();
            AllFundMainStockCode.Clear();
        }
    }
}
