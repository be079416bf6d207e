/*
 * Bundles the look of a tree view into one object: expand, collapse and checkbox images in normal
 * and hover forms, plus brushes, pens, fonts, text colors, paddings and row heights. Field
 * initializers run once per instance, so every DPIHelper-scaled size reflects the DPI setting at
 * the moment the object is created. Images, brushes, pens, fonts and the string format come from
 * the manager classes rather than being built here. Every field is public, so callers can override
 * any value after construction.
 */
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.Analysis.Tree
{
    public class TreeStyleInfo
    {
        /// <summary>
        /// These fields have no initializer and keep their defaults (empty sizes and rectangle,
        /// null brushes, zero ints, empty colors) until a caller assigns them.
        /// </summary>
        public Size ExpandCollapseImageSize;
        public Size CheckBoxImageSize;
        public SolidBrush OddRowColor;
        public SolidBrush EvenRowColor;
        public Color CategoryNodeColorFocus;
        public Color LeafNodeColorFocus;
        public int PaddingBetweenExpandAndText;
        public Rectangle ExpandButtonRect;
        public int CategoryRowsSpace;
        public int NormalRowsSpace;
        /// <summary>
        /// 19 logical pixels square, scaled for the current DPI.
        /// </summary>
        public Size ExtraButtonImageSize = new Size(DPIHelper.Instance.GetDPIValue(19), DPIHelper.Instance.GetDPIValue(19));

        /// <summary>
        /// Each image has a focused or hover counterpart alongside it.
        /// </summary>
        public Image ExpandImageFocus = ImageIconManager.Tree_ExpandHot_Image;
        public Image CollapseImageFocus = ImageIconManager.Tree_CollapseHot_Image;
        public Image ExpandImage = ImageIconManager.Tree_Expand_Image;
        public Image CollapseImage = ImageIconManager.Tree_Collapse_Image;
        public Image CbCheckImage = ImageIconManager.CheckBox_Checked_Image;
        public Image CbUnCheckImage = ImageIconManager.CheckBox_Image;
        public Image CbSemiCheckImage = ImageIconManager.CheckBox_Half_Image;
        public Image CbCheckHoverImage = ImageIconManager.CheckBox_Checked_Image_Hover;
        public Image CbUnCheckHoverImage = ImageIconManager.CheckBox_Image_Hover;
        public Image CbSemiCheckHoverImage = ImageIconManager.CheckBox_Half_Image_Hover;
        public Image ExtraButtonImage = ImageIconManager.Add_Catagory_Image;
        public Image ExtraButtonImageFocus = ImageIconManager.Add_Catagory_Selected_Image;

        public SolidBrush BackgroudBrush = BrushManager.Brush_235_235_235;
        public Pen BorderPen = PenManager.Pen_235_235_235;
        public Font CategoryNodeFont = FontHelper.GetCurrentFont(true, true, false);
        /// <summary>
        /// Category and leaf text both start with the same theme color; the focus colors declared
        /// above have no default.
        /// </summary>
        public Color CategoryNodeColorNormal = ColorThemeManager.CurrentColorTheme.Color_57_57_57;
        public Font LeafNodeFont = FontHelper.GetCurrentFont(false, true, false);
        public Color LeafNodeColorNormal = ColorThemeManager.CurrentColorTheme.Color_57_57_57;
        public Pen RightLineColor = PenManager.Pen_153_153_153;
        public Pen BottomLineColor = PenManager.Pen_103_103_103;
        public Pen TopLineColor = PenManager.Pen_103_103_103;
        public Pen LeftLineColor = PenManager.Pen_103_103_103;
        public Brush BrushRowSelectedOnFocus = BrushManager.Brush_249_108_37;
        public Brush BrushRowSelectedLoseFocus = BrushManager.Brush_179_179_179;
        public Brush BrushRowMouseOn = BrushManager.Brush_179_179_179;
        public Brush BrushNormalText = BrushManager.Brush_57_57_57;
        public Brush BrushSelectText = BrushManager.Brush_255_255_255;
        public StringFormat FormatText = StringFormatManager.StringFormat_VCenter_HLeft;

        /// <summary>
        /// PaddingRight and ImageSep are plain zero, so unlike the other spacing values they are
        /// not DPI-scaled.
        /// </summary>
        public int PaddingLeft = DPIHelper.Instance.GetDPIValue(8);
        public int PaddingTop = DPIHelper.Instance.GetDPIValue(11);
        public int PaddingRight = 0;
        public int PaddingBottom = DPIHelper.Instance.GetDPIValue(1);
        public int PaddingRowsCategory = DPIHelper.Instance.GetDPIValue(10);
        public int PaddingRowsLeaf = DPIHelper.Instance.GetDPIValue(8);
        public int WorkRectPaddingTop = DPIHelper.Instance.GetDPIValue(10);
        public int WorkRectPaddingBottom = DPIHelper.Instance.GetDPIValue(1);
        public int WorkRectPaddingLeft = DPIHelper.Instance.GetDPIValue(1);
        public int WorkRectPaddingRight = DPIHelper.Instance.GetDPIValue(1);
        public int ImageSep = 0;
        /// <summary>
        /// Category rows are two logical pixels taller than leaf rows (22 against 20 before
        /// scaling).
        /// </summary>
        public int CategoryRowHeight = DPIHelper.Instance.GetDPIValue(22);
        public int LeafRowHeight = DPIHelper.Instance.GetDPIValue(20);
        public int NodeHeightAddValue = DPIHelper.Instance.GetDPIValue(2);
        public int ExpandImageAddValue = DPIHelper.Instance.GetDPIValue(1);
        public int Indent = DPIHelper.Instance.GetDPIValue(15);
        public int TextVerticalSep = DPIHelper.Instance.GetDPIValue(2);
        public int SingleScrollHeight = DPIHelper.Instance.GetDPIValue(30);
        public int CheckedBoxLeftAddValue = DPIHelper.Instance.GetDPIValue(4);
        public bool BMouseHand = true;
    }
}
