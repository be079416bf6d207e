using System;

namespace CalveTor.Data.Define.CustomIndicator.Entity
{
    /// <summary>
    /// 自定义指标-引用参数表信息
    /// </summary>
    [Serializable]
    public class ReferenceParamInfo
    {
        /// <summary>
        /// 值
        /// </summary>
        public int OutId { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 指标对象
        /// </summary>
        public IndicatorEntity Indicator { get; set; }
        /// <summary>
        /// tostring
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string in place of null, so list and combo controls that show items
            // through ToString never display a null Text.
            if (Text != null) return Text;
            return "";
        }
    }
}
