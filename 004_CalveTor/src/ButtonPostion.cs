/// <summary>
/// 工具栏按钮的停靠位置
/// </summary>
public enum ButtonPostion
{
    Left,
    Right
}
