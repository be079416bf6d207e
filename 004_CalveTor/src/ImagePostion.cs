/// <summary>
/// 工具栏按钮图片相对文字的位置
/// </summary>
public enum ImagePostion
{
    Up,
    Down,
    Left,
    Right,
    Center
}
