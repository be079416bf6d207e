namespace CalveTor.Data.Define
{
    /// <summary>
    /// 认购认沽：认购为0，认沽为1
    /// </summary>
    public enum GouGu
    {
        /// <summary>
        /// 认购
        /// </summary>
        Gou = 0,

        /// <summary>
        /// 认沽
        /// </summary>
        Gu = 1
    }
}
