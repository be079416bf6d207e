using System;

namespace CalveTor.Data.Define.CustomIndicator.Entity
{
    /// <summary>
    /// 指标参数
    /// </summary>
    [Serializable]
    public class ParamterObject
    {
        /// <summary>
        /// 参数的比较符
        /// </summary>
        public enum SignType
        {
            /// <summary>
            /// 等于
            /// </summary>
            EQ
        }

        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 参数描述（显示名）
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 参数类型代码（如“261”），对应参数窗体
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 参数值的数据类型（如“Int32”）
        /// </summary>
        public string ParaType { get; set; }

        /// <summary>
        /// 参数值：文字、取值的方法名，或窗体保存的对象（如 ReportDateItem）
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// 比较符
        /// </summary>
        public SignType Sign { get; set; }

        /// <summary>
        /// 所属指标的序号（自定义指标中的 NO）
        /// </summary>
        public string IndicatorNo { get; set; }

        /// <summary>
        /// 是否隐藏（不在参数界面显示）
        /// </summary>
        public bool IsHide { get; set; }

        /// <summary>
        /// 是否设为常量
        /// </summary>
        public bool IsSetConst { get; set; }

        /// <summary>
        /// 是否合并为新参数
        /// </summary>
        public bool IsMerge { get; set; }

        /// <summary>
        /// 新参数的描述
        /// </summary>
        public string ShowNewDescription { get; set; }

        /// <summary>
        /// 合并后参数的描述
        /// </summary>
        public string ShowMergeParmDescription { get; set; }

        /// <summary>
        /// 引用参数：取自表格中另一列的指标
        /// </summary>
        public ReferenceParamInfo ReferenceParamInfo { get; set; }
    }
}
