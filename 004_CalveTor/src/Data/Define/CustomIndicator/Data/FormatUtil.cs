/*
 * Turns numbers and dates into text with a .NET format string, and falls back to the value's
 * default ToString when the format string is rejected. Each overload runs the same try, catch and
 * return steps for one value type, so callers never get a format error from here. The int overload
 * takes the value first, while the others take the format string first.
 */
using CalveTor.Data.Define;

namespace CalveTor.Data.Define.CustomIndicator.Data
{
    /// <summary>
    /// 格式化工具类
    /// </summary>
    public abstract class FormatUtil : ConvertUtil
    {
        /// <summary>
        /// 整数格式化
        /// </summary>
        /// <param name="obj">整数</param>
        /// <param name="formatstr">格式字符串</param>
        /// <returns>格式后整数</returns>
        public static string Format(int obj, string formatstr)
        {
            // The empty start value is never returned, since either the try or the catch assigns
            // strRes.
            string strRes = "";
            try
            {
                // For example Format(5, "D3") yields "005". A null format string means the general
                // "G" format, and the text follows the current culture.
                strRes = obj.ToString(formatstr);
            }
            catch
            {
                // The bare catch takes any exception, so a format string that the int formatter
                // rejects gives plain "5" for 5 instead of an error.
                strRes = obj.ToString();
            }
            return strRes;
        }

        /// <summary>
        /// short格式化
        /// </summary>
        /// <param name="formatstr">格式字符串</param>
        /// <param name="obj">short</param>
        /// <returns>格式后</returns>
        public static string Format(string formatstr, short obj)
        {
            string strRes = "";
            try
            {
                strRes = obj.ToString(formatstr);
            }
            catch
            {
                strRes = obj.ToString();
            }

            return strRes;
        }

        /// <summary>
        /// long格式化
        /// </summary>
        /// <param name="formatstr">格式字符串</param>
        /// <param name="obj">long</param>
        /// <returns>格式后</returns>
        public static string Format(string formatstr, long obj)
        {
            string strRes = "";

            try
            {
                strRes = obj.ToString(formatstr);
            }
            catch
            {
                strRes = obj.ToString();
            }

            return strRes;
        }

        /// <summary>
        /// decimal格式化
        /// </summary>
        /// <param name="formatstr">格式字符串</param>
        /// <param name="obj">decimal</param>
        /// <returns>格式后</returns>
        public static string Format(string formatstr, decimal obj)
        {
            string strRes = "";

            try
            {
                // With "F2", 3.456m gives "3.46", since the decimal formatter rounds to the
                // requested digits.
                strRes = obj.ToString(formatstr);
            }
            catch
            {
                strRes = obj.ToString();
            }

            return strRes;
        }

        /// <summary>
        /// float格式化
        /// </summary>
        /// <param name="formatstr">格式字符串</param>
        /// <param name="obj">float</param>
        /// <returns>格式后</returns>
        public static string Format(string formatstr, float obj)
        {
            string strRes = "";

            try
            {
                strRes = obj.ToString(formatstr);
            }
            catch
            {
                strRes = obj.ToString();
            }

            return strRes;
        }

        /// <summary>
        /// double格式化
        /// </summary>
        /// <param name="formatstr">格式字符串</param>
        /// <param name="obj">double</param>
        /// <returns>格式后</returns>
        public static string Format(string formatstr, double obj)
        {
            string strRes = "";

            try
            {
                // A pattern valid only for integers, such as "D3", throws here for a double and
                // lands in the catch, so 1.5 comes back in its default form.
                strRes = obj.ToString(formatstr);
            }
            catch
            {
                strRes = obj.ToString();
            }

            return strRes;
        }

        /// <summary>
        /// DateTime格式化
        /// </summary>
        /// <param name="formatstr">格式字符串</param>
        /// <param name="obj">DateTime</param>
        /// <returns>格式后</returns>
        public static string Format(string formatstr, System.DateTime obj)
        {
            string strRes = "";

            try
            {
                // An unknown one-letter pattern throws FormatException and falls back to the
                // culture's default date and time text. Longer custom patterns such as
                // "yyyy-MM-dd" are accepted as written.
                strRes = obj.ToString(formatstr);
            }
            catch
            {
                strRes = obj.ToString();
            }

            return strRes;
        }

    }
}
