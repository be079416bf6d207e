using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Global;
using EmCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// Values and formats: every answer is read from the values the packets stored in
    /// IndicatorTableDataCore. double.MinValue stands for a missing value.
    /// </summary>
    public partial class DataCore
    {
        private const string DefaultString = "--";
        private const int DefaultDigits = 4;

        private int _sumNum;

        /// <summary>
        /// The default number format (four decimals).
        /// </summary>
        public string FormatString = "#,##0.0000";

        /// <summary>
        /// The number format with the user's own number of decimals.
        /// </summary>
        public string userFormatString = "#,##0.0000";

        /// <summary>
        /// True when the user set a number of decimals in the terminal.
        /// </summary>
        public bool IsUserFormatString;

        /// <summary>
        /// The user's number of decimals.
        /// </summary>
        public int WeiShu = DefaultDigits;

        /// <summary>
        /// Reads the user's number of decimals from the terminal's settings ("DataCenterDecimal").
        /// </summary>
        public void IniDeplace()
        {
            int digits;
            string setting = null;
            try
            {
                setting = EmHost.PublicInterfaceForModel.GetAppSettingValue("DataCenterDecimal");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：读取小数位设置失败 " + ex.Message);
            }
            IsUserFormatString = int.TryParse(setting, out digits) && digits >= 0 && digits <= 10;
            WeiShu = IsUserFormatString ? digits : DefaultDigits;
            userFormatString = WeiShu == 0 ? "#,##0" : "#,##0." + new string('0', WeiShu);
        }

        /// <summary>
        /// Number of values the current request is expected to bring.
        /// </summary>
        public void SetSumNum(int sumNum)
        {
            _sumNum = sumNum;
            LogUtility.LogTableMessage("数据中心：请求数据量 " + sumNum);
        }

        #region 取值
        /// <summary>
        /// Numbers, by the project's mapping of data types (CommonEnumerators.GetMappingDataType).
        /// </summary>
        private static bool IsNumberType(DataType dataType)
        {
            Type type = CommonEnumerators.GetMappingDataType(dataType);
            return type == typeof(double) || type == typeof(float) || IsIntegerType(dataType);
        }

        private static bool IsIntegerType(DataType dataType)
        {
            Type type = CommonEnumerators.GetMappingDataType(dataType);
            return type == typeof(int) || type == typeof(long);
        }

        private static bool IsDateType(DataType dataType)
        {
            return CommonEnumerators.GetMappingDataType(dataType) == typeof(DateTime);
        }

        private static bool IsBoolType(DataType dataType)
        {
            return CommonEnumerators.GetMappingDataType(dataType) == typeof(bool);
        }

        private static double ReadDouble(string key)
        {
            double value;
            lock (IndicatorTableDataCore.DoubleIndicatorDict)
                if (key != null && IndicatorTableDataCore.DoubleIndicatorDict.TryGetValue(key, out value))
                    return value;
            return double.MinValue;
        }

        private static string ReadString(string key)
        {
            string value;
            lock (IndicatorTableDataCore.DoubleIndicatorDict)
                if (key != null && IndicatorTableDataCore.StrIndicatorDict.TryGetValue(key, out value))
                    return value;
            return null;
        }

        /// <summary>
        /// The value of the security for the indicator, by its customer id.
        /// </summary>
        public double GetIndicatorDoubleValue(string stockCode, IndicatorEntity indicator)
        {
            if (indicator == null)
                return double.MinValue;
            return ReadDouble(stockCode + indicator.CustomerId);
        }

        /// <summary>
        /// Like GetIndicatorDoubleValue; a quote indicator also answers from the live value stored
        /// under its indicator code.
        /// </summary>
        public double GetIndicatorDoubleValueEx(string stockCode, IndicatorEntity indicator)
        {
            if (indicator == null)
                return double.MinValue;
            if (indicator.IsQuoteIndicator)
            {
                double quote = ReadDouble(stockCode + indicator.IndicatorCode);
                if (quote != double.MinValue)
                    return quote;
            }
            return ReadDouble(stockCode + indicator.CustomerId);
        }

        /// <summary>
        /// The value of an integer indicator, as a whole number; double.MinValue when missing.
        /// </summary>
        public double GetIndicatorInt64Value(string stockCode, IndicatorEntity indicator)
        {
            double value = GetIndicatorDoubleValueEx(stockCode, indicator);
            return value == double.MinValue ? value : Math.Truncate(value);
        }

        /// <summary>
        /// The value as text: the stored text, or the number; empty when none was received.
        /// </summary>
        public string GetIndicatorStringValue(string stockCode, int customerId)
        {
            string key = stockCode + customerId;
            string text = ReadString(key);
            if (text != null)
                return text;
            double value = ReadDouble(key);
            return value == double.MinValue ? string.Empty : value.ToString();
        }

        /// <summary>
        /// Value of a calculated indicator, stored under code + customer id.
        /// </summary>
        public double GetCustomerIndicatorValueByKey(BrowserType browserType, string key, bool isUseUnit)
        {
            return ReadDouble(key);
        }

        public string GetCustomerStringIndicatorValueKey(string key)
        {
            string text = ReadString(key);
            return string.IsNullOrEmpty(text) ? DefaultString : text;
        }

        public string GetCustomerStringIndicatorValueKeyNoDefault(string key)
        {
            return ReadString(key) ?? string.Empty;
        }
        #endregion

        #region 格式
        /// <summary>
        /// Format of the indicator's values: its own ShowFormat, else by its data type.
        /// </summary>
        public string GetIndicatorFormat(BrowserType browserType, IndicatorEntity indicator)
        {
            if (indicator == null)
                return string.Empty;
            if (!string.IsNullOrEmpty(indicator.ShowFormat))
                return indicator.ShowFormat;
            if (IsIntegerType(indicator.IndDataType))
                return "#,##0";
            if (IsNumberType(indicator.IndDataType))
                return IsUserFormatString ? userFormatString : FormatString;
            if (IsDateType(indicator.IndDataType))
                return "yyyy-MM-dd";
            return string.Empty;
        }

        /// <summary>
        /// The security's value for the indicator, divided by its unit and formatted; "--" when
        /// missing.
        /// </summary>
        public string GetIndicatorFormatValue(BrowserType browserType, string stockCode, IndicatorEntity indicator)
        {
            if (indicator == null)
                return DefaultString;
            return FormatStoredValue(browserType, stockCode, indicator, stockCode + indicator.CustomerId, indicator.IsQuoteIndicator);
        }

        /// <summary>
        /// The calculated indicator's value for the security, formatted.
        /// </summary>
        public string GetCustomerIndicatorFormatValue(BrowserType browserType, string stockCode, IndicatorEntity indicator)
        {
            if (indicator == null)
                return DefaultString;
            return FormatStoredValue(browserType, stockCode, indicator, stockCode + indicator.CustomerId, false);
        }

        private string FormatStoredValue(BrowserType browserType, string stockCode, IndicatorEntity indicator, string key, bool isQuote)
        {
            if (IsNumberType(indicator.IndDataType))
            {
                double value = isQuote ? GetIndicatorDoubleValueEx(stockCode, indicator) : ReadDouble(key);
                if (value == double.MinValue)
                    return DefaultString;
                bool isUnitIsOne = indicator.UnitValue == 1 || indicator.UnitValue == 0;
                if (!isUnitIsOne)
                    value = value / indicator.UnitValue;
                return GetIndicatorFormatValue(browserType, indicator.IndDataType, value, isUnitIsOne, true);
            }
            string text = ReadString(key);
            if (text == null)
            {
                double value = ReadDouble(key);
                if (value == double.MinValue)
                    return DefaultString;
                if (IsBoolType(indicator.IndDataType))
                    return value == 1 ? "是" : "否";
                return value.ToString();
            }
            if (IsDateType(indicator.IndDataType))
            {
                DateTime date;
                if (DateTime.TryParse(text, out date))
                    return date.ToString("yyyy-MM-dd");
            }
            return text;
        }

        /// <summary>
        /// Formats a number of the data type: integers without decimals, others with the user's
        /// decimals (when the value is not scaled by a unit) or four.
        /// </summary>
        public string GetIndicatorFormatValue(BrowserType browserType, DataType dataType, double value, bool isUnitIsOne, bool isThousands)
        {
            if (value == double.MinValue)
                return DefaultString;
            string group = isThousands ? "#,##0" : "0";
            if (IsIntegerType(dataType) && isUnitIsOne)
                return value.ToString(group);
            int digits = IsUserFormatString && isUnitIsOne ? WeiShu : DefaultDigits;
            return value.ToString(digits == 0 ? group : group + "." + new string('0', digits));
        }
        #endregion

        #region 统计值
        /// <summary>
        /// The topNum-th largest (isTop) or smallest value of the indicator over the securities of
        /// the table (the values of codeDict); null when there are no values.
        /// </summary>
        public object GetTopValue(BrowserType browserType, int topNum, Dictionary<string, string> codeDict, int indicatorId, bool isTop)
        {
            if (codeDict == null || topNum <= 0)
                return null;
            IndicatorEntity indicator = GetIndicatorEntityByCustomerId(indicatorId, false);
            List<double> values = new List<double>();
            foreach (string code in codeDict.Values.Distinct())
            {
                double value = indicator != null ? GetIndicatorDoubleValueEx(code, indicator) : ReadDouble(code + indicatorId);
                if (value != double.MinValue)
                    values.Add(value);
            }
            if (values.Count == 0)
                return null;
            values.Sort();
            if (isTop)
                values.Reverse();
            return values[Math.Min(topNum, values.Count) - 1];
        }

        /// <summary>
        /// Average of the indicator over the securities; 0 when none has a value.
        /// </summary>
        public object GetAverge(BrowserType browserType, List<string> stockCodeList, IndicatorEntity indicator, DataType dataType, bool isCustomerIndicator)
        {
            if (stockCodeList == null || indicator == null)
                return 0d;
            double sum = 0;
            int count = 0;
            foreach (string code in stockCodeList)
            {
                double value = isCustomerIndicator ? ReadDouble(code + indicator.CustomerId) : GetIndicatorDoubleValueEx(code, indicator);
                if (value == double.MinValue)
                    continue;
                sum += value;
                count++;
            }
            return count == 0 ? 0d : sum / count;
        }
        #endregion
    }
}
