using System;

namespace CalveTor.Data.DataCore.Analysis.Entity
{
    /// <summary>
    /// 分组统计的一个区间：Start 到 End（数值或 yyyy-MM-dd 日期的文字）。
    /// IsOther marks the group of everything outside the ranges, and has no bounds.
    /// </summary>
    [Serializable]
    public class RangeEntity
    {
        /// <summary>
        /// 区间起点
        /// </summary>
        public string Start { get; set; }

        /// <summary>
        /// 区间终点
        /// </summary>
        public string End { get; set; }

        /// <summary>
        /// 其他（不在任何区间内）
        /// </summary>
        public bool IsOther { get; set; }

        /// <summary>
        /// 按日分组：区间只含起点这一天
        /// </summary>
        public bool IsDay { get; set; }

        /// <summary>
        /// 起点为最小值
        /// </summary>
        public bool IsStartMin { get; set; }

        /// <summary>
        /// 终点为最大值
        /// </summary>
        public bool IsEndMax { get; set; }
    }
}
