using System;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// Values start at 0, so default(DateTimeType) is DateTime, the year-month-day picker.
    /// </summary>
    public enum DateTimeType
    {
        /// <summary>
        /// 选择年月日
        /// </summary>
        DateTime,

        /// <summary>
        /// 选择时分秒
        /// </summary>
        TimeMinSecond,

        /// <summary>
        /// 选择时分
        /// </summary>
        TimeMin,

        /// <summary>
        /// 年
        /// </summary>
        Year,

        /// <summary>
        /// 年月
        /// </summary>
        YearMonth
    }
}
