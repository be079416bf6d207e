namespace WordVstoTest.Entity
{
    /// <summary>
    /// NONE is last (value 3), so the default zero value is CLIP, not NONE.
    /// </summary>
    public enum FileSourceType
    {
        //剪切板数据
        CLIP,
        //PDF源
        PDF,
        //图片源
        IMAGE,
        //空的
        NONE
    }
}
