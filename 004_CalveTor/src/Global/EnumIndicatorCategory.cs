namespace CalveTor.Global
{
    /// <summary>
    /// 指标维护的指标类别
    /// </summary>
    public enum EnumIndicatorCategory
    {
    }
}
