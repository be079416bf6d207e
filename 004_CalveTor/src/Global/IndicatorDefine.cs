namespace CalveTor.Global
{
    /// <summary>
    /// Ids of a table's fixed columns. They are below zero, so no indicator has them: the code and
    /// name columns are -1 and -2, as the block tree and screener tables number them.
    /// </summary>
    public static class IndicatorDefine
    {
        public const int STOCKCODE = -1;
        public const int STOCKNAME = -2;
        public const int ISCHECK = -3;
    }
}
