/*
 * Static helpers for drawing table text. They pick a font from FontManager.CurrentFont, measure
 * strings with it, test what kind of characters a string holds, and map the Anthor enum to a
 * shared StringFormat. Each measuring overload passes a font to
 * FontManager.CurrentFont.MeasureString, and GetMessString(string) first runs IsContainsCharacters
 * on the text. GetTenWidth stores its single measured result in a static field, so that value is
 * shared by every caller of the class.
 */
namespace CalveTor.UI.Module.Analysis.Table
{
    using System;
    using System.Drawing;
    using UI.Base;

    public class FontHelper
    {
        /// <summary>
        /// This field is public, static and writable, so any assignment changes the value every
        /// reader sees from then on.
        /// </summary>
        public static int Padding = 4;
        /// <summary>
        /// GetStringFormat gives Left and Right their own formats, while Center and None both get
        /// the format that centres text both ways.
        /// </summary>
        public enum Anthor
        {
            Center,
            Left,
            Right,
            None
        }

        /// <summary>
        /// 获取当前字体
        /// </summary>
        /// <param name="isBold">是否粗体</param>
        /// <param name="isChinese">是否中文</param>
        /// <param name="isUnderLine">是否下划线</param>
        /// <returns></returns>
        public static Font GetCurrentFont(bool isBold = false, bool isChinese = false, bool isUnderLine = false)
        {
            return isBold ? FontManager.CurrentFont.FontMicFont10B : FontManager.CurrentFont.FontMicFont10;
        }
        /// <summary>
        /// 判断是否包含中文字符或非开头的横线
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsContainsCharacters(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            // A hyphen anywhere except the first character counts, so "A-1" returns true here.
            // "-5" skips this rule, then finds no character in the scan below and returns false.
            if (value.Contains("-") && !value.StartsWith("-"))
                return true;

            // Returns true at the first char whose code lies in 0x4e00–0x9fa5, the range the
            // summary calls Chinese. A string of only ASCII letters returns false.
            foreach (char t in value)
                if (0x4e00 <= t && t <= 0x9fa5)
                    return true;
            return false;
        }
        /// <summary>
        /// 是否包含数字
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsContainNumber(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            bool result = false;

            // Only ASCII '0' to '9' count, and the loop stops at the first one. So "ab3c" returns
            // true, and "abc" returns false.
            for (int i = 0; i < value.Length; ++i)
            {
                if (value[i] < '0' || value[i] > '9')
                    continue;
                result = true;
                break;
            }

            return result;
        }
        /// <summary>
        /// 获得字符串的大小
        /// </summary>
        /// <param name="isBold">是否粗体</param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static SizeF GetMessString(bool isBold, string context)
        {
            return FontManager.CurrentFont.MeasureString(context, GetCurrentFont(isBold));
        }

        /// <summary>
        /// 获得字符串的大小
        /// </summary>
        /// <param name="font">指定字体</param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static SizeF GetMessString(Font font, string context)
        {
            return FontManager.CurrentFont.MeasureString(context, font);
        }

        static int TenWidth;
        /// <summary>
        /// 中国上海北京山东江苏
        /// </summary>
        /// <returns></returns>
        public static int GetTenWidth()
        {
            // Zero means the width has not been measured yet. Once set, the stored value is
            // returned even if FontManager.CurrentFont changes later. The width is truncated and
            // then raised by one, so a measured 143.6 is stored as 144.
            if (TenWidth > 0)
                return TenWidth;
            TenWidth = (int)GetMessString(false, "中国上海北京山东江苏").Width + 1;
            return TenWidth;
        }

        /// <summary>
        /// 获得字符串的大小
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static SizeF GetChineseMessString(string context)
        {
            return FontManager.CurrentFont.MeasureString(context, FontManager.CurrentFont.FontMicFont10);
        }

        /// <summary>
        /// 获得字符串的大小
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static SizeF GetMessString(string context)
        {
            // The text is measured with the regular, non-bold font that GetCurrentFont(false, ...)
            // returns.
            bool isChineseFont = IsContainsCharacters(context);
            Font currentFont = GetCurrentFont(false, isChineseFont);

            return FontManager.CurrentFont.MeasureString(context, currentFont);
        }

        /// <summary>
        /// 根据锚取得相应的StringFormat对象
        /// </summary>
        /// <param name="anthor"></param>
        /// <returns></returns>
        public static StringFormat GetStringFormat(Anthor anthor)
        {
            if (anthor == Anthor.Left)
                return StringFormatManager.StringFormat_VCenter_HLeft;

            if (anthor == Anthor.Right)
                return StringFormatManager.StringFormat_VCenter_HRight;
            //居中（默认）
            return StringFormatManager.StringFormat_VCenter_HCenter;
        }
    }
}
