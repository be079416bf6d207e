/*
 * Shared helper, reached through the static Instance, offering spreadsheet-style column letters,
 * an ASCII capital-letter test and a cached reading of the display's text scaling.
 */
using System;
using System.Web;
using Newtonsoft.Json;
using EmAppBase;

using CalveTor.UI.Base;
using System.Xml.Serialization;
using CalveTor.Global;
using System.Drawing;
namespace CalveTor.Global
{
    public class FunHelper
    {
        public static FunHelper Instance = new FunHelper();
        #region GetLetterIndex(int index)根据索引得到字母列名
        public string GetLetterIndex(int index)
        {
            // Index is zero-based: 0 gives A, 25 gives Z, 26 gives AA (high 1-1=0, low 0) and 701
            // gives ZZ (high 26-1=25, low 25).
            int high = index / 26;
            int low = index % 26;

            high--;
            string highString = string.Empty;
            string lowString = string.Empty;
            if (high >= 0)
            {
                highString = System.Convert.ToString((char)(high + 65));
            }
            lowString = System.Convert.ToString((char)(low + 65));

            return highString + lowString;
        }
        #endregion

        #region IsCapitalLetter(char s)判断是否是大写字母
        public bool IsCapitalLetter(char s)
        {
            // Only codes 65 to 90, ASCII A to Z, count as capitals.
            int unicodeValue = System.Convert.ToInt32(s);
            //大写字母
            return ((unicodeValue >= 65) && (unicodeValue <= 90) ? true : false);
        }
        #endregion

        // 文字缩放尺寸类型
        private int dpiValue = -1;

        // 获取文字缩放类型 0 - 100 1 - 125
        public int DpiValue
        {
            get
            {
                // -1 means no recognised reading yet, so every call measures again until GetDpi
                // stores 0 or 1.
                if (dpiValue == -1)
                    return GetDpi();
                return dpiValue;
            }
        }


        /// <summary>
        /// 文字缩放尺寸类型
        /// </summary>
        /// <returns></returns>
        public int GetDpi()
        {
            // 获取高分辨率缩放
            using (System.Drawing.Image image = new System.Drawing.Bitmap(100, 100))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image))
                {
                    int dpi = Convert.ToInt32(g.DpiX);

                    // Only 96 and 120 are recognised; any other reading leaves dpiValue unchanged,
                    // so the result stays -1 unless an earlier call set it.
                    if (dpi == 96)
                        dpiValue = 0;
                    else if (dpi == 120)
                        dpiValue = 1;
                }
            }
            return dpiValue;
        }
    }
}
