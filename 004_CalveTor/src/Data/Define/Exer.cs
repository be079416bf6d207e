namespace CalveTor.Data.Define
{
    /// <summary>
    /// 行权方式：欧式为0，美式为1
    /// </summary>
    public enum Exer
    {
        /// <summary>
        /// 欧式
        /// </summary>
        European = 0,

        /// <summary>
        /// 美式
        /// </summary>
        American = 1
    }
}
