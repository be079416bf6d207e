namespace CalveTor.Data.Define.CustomIndicator.Data
{
    /// <summary>
    /// 转换工具类（FormatUtil 的基类）
    /// </summary>
    public abstract class ConvertUtil
    {
    }
}
