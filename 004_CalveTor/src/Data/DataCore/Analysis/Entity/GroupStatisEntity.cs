using System;
using System.Collections.Generic;
using CalveTor.Data.Define;

namespace CalveTor.Data.DataCore.Analysis.Entity
{
    /// <summary>
    /// 分组统计的设置，随模板保存。
    /// Number and date groups are kept in GroupEntityList, text groups in GroupTextList.
    /// </summary>
    [Serializable]
    public class GroupStatisEntity
    {
        /// <summary>
        /// 分组指标ID
        /// </summary>
        public int GroupIndicatorId { get; set; }

        /// <summary>
        /// 分组指标列号
        /// </summary>
        public int GroupIndicatorColNo { get; set; }

        /// <summary>
        /// 权重（右侧）指标ID
        /// </summary>
        public int RightIndicatorId { get; set; }

        /// <summary>
        /// 权重（右侧）指标列号
        /// </summary>
        public int RightIndicatorColNo { get; set; }

        /// <summary>
        /// 计算方式
        /// </summary>
        public CommonEnumerators.CalculateType CalcType { get; set; }

        /// <summary>
        /// 分组指标的数据类型
        /// </summary>
        public CommonEnumerators.StatisticDataType StatisticType { get; set; }

        /// <summary>
        /// 分组区间的设置
        /// </summary>
        public GroupCategoryInfo CategoryInfo { get; set; }

        /// <summary>
        /// 数值、日期分组
        /// </summary>
        public List<RangeEntity> GroupEntityList { get; set; }

        /// <summary>
        /// 文本分组
        /// </summary>
        public List<string> GroupTextList { get; set; }
    }
}
