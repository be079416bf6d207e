using System.Drawing;
using System.Collections.Generic;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls.BC
{
    /// <summary>
    /// Data for one label. ClientRect is set by the owning chart's layout and used for drawing and
    /// hit testing.
    /// </summary>
    public class TabText
    {
        public TabText()
        {
            ClientRect = new Rectangle();
            FontBrush = BrushManager.Brush_117_117_117;
            // Default colours: grey text, and orange when selected.
            SelectedFontBrush = BrushManager.Brush_249_107_39;
        }
        public string ID { get; set; }

        /// <summary>
        /// 标签显示文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 标识是否是块
        /// </summary>
        public bool IsBlock { get; set; }

        /// <summary>
        /// 标签文本字体颜色
        /// </summary>
        public SolidBrush FontBrush { get; set; }

        /// <summary>
        /// 标签文本选中时字体颜色
        /// </summary>
        public SolidBrush SelectedFontBrush { get; set; }

        /// <summary>
        /// 标签文本字体颜色
        /// </summary>
        public SolidBrush BackSolidBrush { get; set; }

        /// <summary>
        /// 标识是否是输入
        /// </summary>
        public bool IsInput { get; set; }

        public bool IsChecked { get; set; }
        /// <summary>
        /// 输入起始值
        /// </summary>
        public string InputStartValue { get; set; }

        /// <summary>
        /// 输入终始值
        /// </summary>
        public string InputEndValue { get; set; }

        /// <summary>
        /// 标识是否不可以操作
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// 附属数据
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 容器矩形
        /// </summary>
        public Rectangle ClientRect { get; set; }

        /// <summary>
        /// 标签图片
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// 图片显示矩形
        /// </summary>
        public Rectangle ImageRect { get; set; }

        /// <summary>
        /// 子标签
        /// </summary>
        public List<TabText> ChildTabTextList { get; set; }

        /// <summary>
        /// Only drops references; the brushes come from shared managers, so they are not disposed
        /// here.
        /// </summary>
        public void Dispose()
        {
            ChildTabTextList = null;
            Image = null;
            FontBrush = null;
            SelectedFontBrush = null;
            BackSolidBrush = null;
        }
    }
}
