/*
 * Holds one caption style for a chart or table: a description, a name, a bold value, a font size,
 * a font name and a Word colour. Only StyleDesc and StyleName raise change notifications; the
 * other four are plain auto-properties. Copy pushes every value from this instance onto another
 * one.
 */
using Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using WordVstoTest.ViewModels;
namespace WordVstoTest
{
    public class ChartTableStyle: NotifyPropertyObject
    {
        public string StyleDesc
        {
            get { return _styleDesc; }
            set
            {
                _styleDesc = value;
                OnpropertyChanged(nameof(StyleDesc));
            }
        }
        private string _styleDesc;
        public string StyleName
        {
            get { return _styleName; }
            set
            {
                _styleName = value;
                OnpropertyChanged(nameof(StyleName));
            }
        }
        private string _styleName;
        public int Bold { get; set; }
        public float FontSize { get; set; }
        public string FontName { get; set; }
        public Word. WdColor FontColor { get; set; }

        /// <summary>
        /// Copies from this instance into the argument, not the other way round. A null argument
        /// throws at the first assignment. The target's setters then raise notifications for
        /// StyleDesc and StyleName only.
        /// </summary>
        public void Copy(ChartTableStyle chartTableStyle) 
        {
            chartTableStyle.StyleDesc = this.StyleDesc;
            chartTableStyle.StyleName = this.StyleName;
            chartTableStyle.Bold = this.Bold;
            chartTableStyle.FontSize = this.FontSize;
            chartTableStyle.FontName = this.FontName;
            chartTableStyle.FontColor = this.FontColor;
        }
    }
}
