/*
 * Holds the text, images, rectangles, brushes and flags of one chart item as plain settable
 * properties, with no logic of its own.
 */
using System.Drawing;
using System.Collections.Generic;
public class ChartItem
{
    public string Id { get; set; }
    public string Text { get; set; }
    public Image LeftImage { get; set; }
    public Image RightImage { get; set; }
    public List<Image> ImageList { get; set; }
    public List<Image> ImageEnableList { get; set; }
    public int Width { get; set; }
    public ImagePostion Postion { get; set; }
    public Rectangle Rect { get; set; }
    public int Padding { get; set; }
    public bool IsHasMenu { get; set; }
    public int Margin { get; set; }
    public bool IsHasSelectedStatus { get; set; }
    public ButtonPostion ButtonPos { get; set; }
    public bool IsChild { get; set; }
    public bool IsSeparator { get; set; }
    public bool IsUserRect { get; set; }
    public Rectangle TextRect { get; set; }
    public SolidBrush MouseHoverBackground { get; set; }
    public SolidBrush SelectedBackground { get; set; }
    public bool IsEnable { get; set; }

    /// <summary>
    /// Only IsHasSelectedStatus and IsEnable start true; every other member keeps its default, so
    /// the image lists and brushes are null and Width, Padding and Margin are zero until set.
    /// </summary>
    public ChartItem()
    {
        IsHasSelectedStatus = true;
        IsEnable = true;
    }
}
