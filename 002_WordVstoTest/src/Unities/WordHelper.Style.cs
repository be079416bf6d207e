namespace WordVstoTest.Unities
{
    public static partial class WordHelper
    {
        /// <summary>
        /// The style of the active document whose local name is styleName, or null.
        /// </summary>
        public static Microsoft.Office.Interop.Word.Style GetStyle(string styleName)
        {
            if (string.IsNullOrEmpty(styleName))
            {
                return null;
            }
            foreach (Microsoft.Office.Interop.Word.Style style in ActiveDoc.Styles)
            {
                if (style.NameLocal == styleName)
                {
                    return style;
                }
            }
            return null;
        }
    }
}
