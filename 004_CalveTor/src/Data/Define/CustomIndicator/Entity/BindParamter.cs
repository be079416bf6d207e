using System;

namespace CalveTor.Data.Define.CustomIndicator.Entity
{
    /// <summary>
    /// 指标计算器参数表格中的一行：一个子指标的一个参数及其设置
    /// </summary>
    [Serializable]
    public class BindParamter
    {
        /// <summary>
        /// 序号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 指标名.参数名
        /// </summary>
        public string IndicatorName { get; set; }

        /// <summary>
        /// 子指标名称
        /// </summary>
        public string BaseIndicatorName { get; set; }

        /// <summary>
        /// 子指标的参数名
        /// </summary>
        public string BaseIndicatorParam { get; set; }

        /// <summary>
        /// 参数描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 参数类型代码（ParamterObject.Type）
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// 子指标序号（IndicatorEntity.NO）
        /// </summary>
        public string IndicatorNo { get; set; }

        /// <summary>
        /// 参数设置：设置为常量、合并至新指标参数等
        /// </summary>
        public string ConstParmValue { get; set; }

        /// <summary>
        /// 常量值
        /// </summary>
        public string ConstValue { get; set; }

        /// <summary>
        /// 新参数名称
        /// </summary>
        public string ShowNewParamterName { get; set; }

        /// <summary>
        /// 合并到的参数名称
        /// </summary>
        public string ShowMergedParam { get; set; }

        /// <summary>
        /// 合并到的参数
        /// </summary>
        public BindParamter MergeBindParamter { get; set; }

        /// <summary>
        /// 原参数
        /// </summary>
        public ParamterObject Paramter_object { get; set; }

        /// <summary>
        /// 参数值，即原参数的值
        /// </summary>
        public object DefaultValue
        {
            get { return Paramter_object.DefaultValue; }
            set { Paramter_object.DefaultValue = value; }
        }
    }
}
