namespace WordVstoTest
{
    /// <summary>
    /// 宿主程序类型
    /// </summary>
    public enum AppType
    {
        /// <summary>
        /// Word
        /// </summary>
        Word,
        /// <summary>
        /// WPS
        /// </summary>
        Wps
    }
}
