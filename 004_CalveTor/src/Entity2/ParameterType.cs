using System;

namespace CalveTor.Entity2
{
    /// <summary>
    /// 参数类型，由 ParameterType.xml 读入（XmlSerializer，元素名即属性名）
    /// </summary>
    [Serializable]
    public class ParameterType
    {
        /// <summary>
        /// 类型代码
        /// </summary>
        public int TYPECODE { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TYPENAME { get; set; }

        /// <summary>
        /// 类型描述（下拉项时为以逗号分隔的项）
        /// </summary>
        public string TYPEDESCRIPTION { get; set; }

        /// <summary>
        /// 数据来源：NOTHING、CUSTOM、MOTHOD、CASCADE、MATH、TEXTBOX
        /// </summary>
        public string SOURCETYPE { get; set; }

        /// <summary>
        /// 窗体类型（如 INDEX）
        /// </summary>
        public string FORMTYPE { get; set; }

        /// <summary>
        /// 值的数据类型（如 double）
        /// </summary>
        public string DATATYE { get; set; }

        /// <summary>
        /// 自定义值：下拉项，或取下拉项的方法名
        /// </summary>
        public string CUSTOMVALUE { get; set; }
    }
}
