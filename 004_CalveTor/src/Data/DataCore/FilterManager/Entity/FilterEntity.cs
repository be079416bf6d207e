using System;
using CalveTor.Data.Define;

namespace CalveTor.Data.DataCore.FilterManager.Entity
{
    /// <summary>
    /// 筛选条件：LeftPart 运算 RightPart。
    /// A simple condition has the indicator id on the left and the operand on the right. And and
    /// Or join two conditions: both parts are then FilterEntity, and Operate is And or Or.
    /// </summary>
    [Serializable]
    public class FilterEntity
    {
        public FilterEntity(object leftPart, object rightPart, CommonEnumerators.FilterOperate operate)
        {
            LeftPart = leftPart;
            RightPart = rightPart;
            Operate = operate;
        }

        /// <summary>
        /// 左侧：指标ID，或组合条件的第一个条件
        /// </summary>
        public object LeftPart { get; set; }

        /// <summary>
        /// 右侧：比较值（比较指标时为指标的 CustomerId），或组合条件的第二个条件
        /// </summary>
        public object RightPart { get; set; }

        /// <summary>
        /// 运算
        /// </summary>
        public CommonEnumerators.FilterOperate Operate { get; set; }

        /// <summary>
        /// 比较指标的信息：“指标代码|参数”
        /// </summary>
        public string CompareIndicatorInfo { get; set; }

        /// <summary>
        /// 取前N名的N，空为不取前N名
        /// </summary>
        public string TopValue { get; set; }

        /// <summary>
        /// 且：依次合并所有条件，如 And(a, b, c) 为 (a 且 b) 且 c
        /// </summary>
        public static FilterEntity And(params FilterEntity[] filters)
        {
            FilterEntity result = filters[0];
            for (int i = 1; i < filters.Length; i++)
                result = new FilterEntity(result, filters[i], CommonEnumerators.FilterOperate.And);
            return result;
        }

        /// <summary>
        /// 或
        /// </summary>
        public static FilterEntity Or(FilterEntity left, FilterEntity right)
        {
            return new FilterEntity(left, right, CommonEnumerators.FilterOperate.Or);
        }
    }
}
