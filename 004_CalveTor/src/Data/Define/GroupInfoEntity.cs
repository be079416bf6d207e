namespace CalveTor.Data.Define
{
    /// <summary>
    /// 回测组合（计划模板）的名称及业绩基准，按组合地址传入。
    /// oldCriteriaCode and newCriteriaCode differ when the benchmark was changed.
    /// </summary>
    public class GroupInfoEntity
    {
        /// <summary>
        /// 组合名称
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// 原业绩基准代码
        /// </summary>
        public string oldCriteriaCode { get; set; }

        /// <summary>
        /// 新业绩基准代码
        /// </summary>
        public string newCriteriaCode { get; set; }
    }
}
