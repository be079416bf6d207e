/*
 * Keeps one process-wide FontTheme with preset GDI+ fonts, a few pre-measured glyph sizes and a
 * cache of measured string sizes. The static constructor builds the theme through SetFontTheme.
 * CurrentFont rebuilds it the same way whenever the shared currentFont field has been cleared.
 * FontTheme.Dispose disposes several of its fonts and clears that shared field, so the next
 * CurrentFont read produces a fresh theme. Only the "em" plan fills the fonts, and MeasureString
 * caches each text-and-font result while falling back to a zero size on failure.
 */
using System.Collections.Generic;
using System.Drawing;

using CalveTor.Global;

namespace CalveTor.UI.Base
{
    /// <summary>
    /// 字体管理类
    /// </summary>
    public static class FontManager
    {
        #region 变量/属性
        
        /// <summary>
        /// 当前字体方案
        /// </summary>
        private static string _fontPlan;
        /// <summary>
        /// Shared by CurrentFont, SetFontTheme and FontTheme.Dispose. A null value means no theme
        /// is live, so the next CurrentFont read must build one.
        /// </summary>
        private static FontTheme currentFont;


        /// <summary>
        /// 当前字体
        /// </summary>
        public static FontTheme CurrentFont
        {
            get
            {
                // This is true after FontTheme.Dispose has cleared the field, and the getter then
                // rebuilds the theme rather than handing out null.
                if (currentFont == null)
                {
                    // Clearing the plan name first makes it differ from "em", so SetFontTheme
                    // constructs a new theme instead of skipping.
                    _fontPlan = string.Empty;                 
                    SetFontTheme("em");
                }
                return currentFont;
            }
        } 

        #endregion 变量/属性

        #region 构造函数
        /// <summary>
        /// Runs once before the first use of any FontManager member, so CurrentFont normally finds
        /// a theme already built.
        /// </summary>
        static FontManager()
        {
            _fontPlan = string.Empty;
            SetFontTheme("em");
        }

        #endregion


        #region 内部函数
        /// <summary>
        /// 根据字体方案创建字体
        /// </summary>
        private static void SetFontTheme(string fontTheme)
        {
            // A new FontTheme is made, and currentFont replaced, only when the requested plan
            // differs from _fontPlan. This method leaves _fontPlan as it was.
            if (_fontPlan != fontTheme)
            {
                currentFont = new FontTheme(fontTheme);
            }
        }
        #endregion 内部函数

        /// <summary>
        /// 类结构——字体方案
        /// </summary>
        public class FontTheme
        {
            /// <summary>
            /// Each font field stays null unless the plan is "em" and InitEmFont reaches its
            /// assignment, so code that reads these fields directly should expect null.
            /// </summary>
            public Font Font10;
            public Font Font10UnderLine;
            public Font Font10B;
            public Font Font12B;
            public Font ArialFont10;
            public Font ArialFont10UnderLine;
            public Font ArialFont10B;
            public Font Font9;
            public Font Font9B;
            public Font FontMicFont12B;
            public Font FontMicFont10;
            public Font FontMicFont10UnderLine;
            public Font FontMicFont10B;
            public Font FontMicFont9;
            public Font FontMicFont9B;
            public Font FontMicFont14;

            /// <summary>
            /// 8
            /// </summary>
            public SizeF SzCharFont10;

            /// <summary>
            /// 8
            /// </summary>
            public SizeF SzCharFont10B;

            /// <summary>
            /// 赢
            /// </summary>
            public SizeF SzChsFont10;

            /// <summary>
            /// 赢
            /// </summary>
            public SizeF SzChsFont10B;

            /// <summary>
            /// 赢
            /// </summary>
            public SizeF SzMicFont10;

            /// <summary>
            /// 赢
            /// </summary>
            public SizeF SzMicFont10B;

            /// <summary>
            /// The cache is keyed by text together with the font's name, size, unit and style, so
            /// each font gets its own measured size for the same string.
            /// </summary>
            public Dictionary<string, SizeF> dicSizeF = new Dictionary<string, SizeF>();
            /// <summary>
            /// 构造实例
            /// </summary>
            /// <param name="fontPlan"></param>
            public FontTheme(string fontPlan)
            {
                // Only "em" triggers initialization. Any other plan yields a theme whose fonts are
                // null and whose sizes are zero. MeasureString then returns 0x0 for non-empty text
                // passed without an explicit font.
                switch (fontPlan)
                {
                    case "em":
                        InitEmFont();
                        break;
                }
            }

            /// <summary>
            /// 初始化默认字体
            /// </summary>
            private void InitEmFont()
            {
                // If a failure happens partway, the fonts created so far stay assigned, the later
                // ones stay null and the exception is not rethrown.
                try
                {
                    // Font9 and Font9B are built at 9.8, and the two-argument Font constructor
                    // takes that size in points.
                    Font9 = new Font("宋体", 9.8F);
                    Font9B = new Font("宋体", 9.8F, FontStyle.Bold);
                    Font10 = new Font("宋体", 10F);
                    Font10UnderLine = new Font("宋体", 10F, FontStyle.Underline);
                    Font10B = new Font("宋体", 10F, FontStyle.Bold);
                    Font12B = new Font("宋体", 12F, FontStyle.Bold);
                    ArialFont10 = new Font("Arial", 10F);
                    ArialFont10UnderLine = new Font("Arial", 10F, FontStyle.Underline);
                    ArialFont10B = new Font("Arial", 10F, FontStyle.Bold);
                    FontMicFont12B = new Font("微软雅黑", 12F, FontStyle.Bold);
                    FontMicFont10 = new Font("微软雅黑", 10F);
                    FontMicFont10B = new Font("微软雅黑", 10F, FontStyle.Bold);
                    FontMicFont10UnderLine = new Font("微软雅黑", 10F, FontStyle.Underline);
                    FontMicFont9 = new Font("微软雅黑", 9F);
                    FontMicFont9B = new Font("微软雅黑", 9F, FontStyle.Bold);
                    FontMicFont14 = new Font("微软雅黑", 14F);
                    //计算字体大小
                    using (Image imgTest = new Bitmap(100, 100))
                    using (Graphics g = Graphics.FromImage(imgTest))
                    {
                        // The measuring uses a Graphics obtained from the throwaway 100x100
                        // bitmap, and that bitmap's size does not clip or limit the measured
                        // result.
                        SzCharFont10 = g.MeasureString("8", Font10);
                        // The digit and the CJK character give per-glyph sizes for the regular and
                        // bold 10-point fonts, while the Mic sizes cover only the CJK character.
                        SzChsFont10 = g.MeasureString("赢", Font10);
                        SzCharFont10B = g.MeasureString("8", Font10B);
                        SzChsFont10B = g.MeasureString("赢", Font10B);
                        SzMicFont10 = g.MeasureString("赢", FontMicFont10);
                        SzMicFont10B = g.MeasureString("赢", FontMicFont10B);
                    }
                }
                catch (System.Exception ex)
                {
                    // Only the exception message is logged, and the constructor still returns the
                    // partly filled theme.
                    LogUtility.LogMessage("字体初始化失败，" + ex.Message);
                }
            }

            /// <summary>
            /// 获取字符串的尺寸
            /// </summary>
            /// <param name="testChar"></param>
            /// <param name="font"></param>
            /// <returns></returns>
            public SizeF MeasureString(string testChar, Font font)
            {
                try
                {
                    // Null or empty text always yields a zero size, stored under the key "|".
                    if (string.IsNullOrEmpty(testChar))
                    {
                        // No real cache key can equal "|", because non-empty text plus four
                        // separators always forms a longer string.
                        if (!dicSizeF.ContainsKey("|"))
                        {
                            dicSizeF["|"] = new SizeF(0, 0);
                        }
                        return dicSizeF["|"];
                    }

                    // A null font falls back to the theme's Font10. If Font10 is also null (a
                    // non-"em" plan or a failed init), building the key throws and the catch
                    // returns 0x0.
                    if (font == null) font = this.Font10;
                    // For example, "abc" with ArialFont10B gives "abc|Arial|10|Point|Bold". The
                    // size is formatted with the current culture, so 9.8 may appear as "9.8" or
                    // "9,8".
                    string key = testChar + "|" + font.Name + "|" + font.Size + "|" + font.Unit + "|" + font.Style;
                    // Entries are never removed, so the cache grows with each distinct pair of
                    // text and font that gets measured.
                    if (dicSizeF.ContainsKey(key)) return dicSizeF[key];
                    using (Image imgTest = new Bitmap(100, 100))
                    using (Graphics g = Graphics.FromImage(imgTest))
                    {
                        // The result is stored before it is returned, so a later call with the
                        // same key skips creating the bitmap and the Graphics.
                        dicSizeF[key] = g.MeasureString(testChar, font);
                        return dicSizeF[key];
                    }
                }
                catch {}
                // This line is reached only when something above threw. The zero size is not
                // stored, so the next call with the same input tries again.
                return new SizeF(0, 0);
            }

            /// <summary>
            /// 销毁
            /// </summary>
            public void Dispose()
            {
                // FontDispose skips null fields, so disposing a theme whose InitEmFont stopped
                // partway does not throw here.
                FontDispose(Font9);
                FontDispose(Font9B);
                FontDispose(Font10);
                FontDispose(Font10UnderLine);
                FontDispose(Font10B);
                FontDispose(Font12B);
                FontDispose(ArialFont10);
                FontDispose(ArialFont10UnderLine);
                FontDispose(FontMicFont12B);
                // This clears the shared static field even if it holds a different theme, so the
                // next CurrentFont read builds a new one.
                currentFont = null;
            }
            private void FontDispose(Font f)
            {
                if (f != null)
                {
                    f.Dispose();
                    f = null;
                }
            }
        }
    }
}
