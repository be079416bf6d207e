/*
 * Data classes that describe a formula parameter. ParameterType holds the parameter's code,
 * default value, name, type and description. It also holds a ParameterDataType, which says where
 * the parameter's values come from. ParameterDataType pairs a DataSourceType with a query clause
 * and a begin and end value. Both classes only store these values: they never check that the
 * fields match the chosen type or that the begin value lies before the end value.
 */
using System;

namespace CalveTor.Entity
{
    /// <summary>
    /// 公式参数类
    /// </summary>
    public class ParameterType
    {
        private string code;
        /// <summary>
        /// 代码
        /// </summary>
        public string Code
        {
            get { return code; }
            set { code = value; }
        }


        /// <summary>
        /// The leading underscore is there because default is a C# keyword and can't be used as a
        /// plain field name.
        /// </summary>
        private string _default;
        /// <summary>
        /// 默认值
        /// </summary>
        public string Default
        {
            get { return _default; }
            set { _default = value; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        private string description;


        /// <summary>
        /// Created together with each ParameterType, so DataSource is never null unless a caller
        /// sets it to null.
        /// </summary>
        private ParameterDataType source = new ParameterDataType();
        public ParameterDataType DataSource
        {
            get { return source; }
            set { source = value; }
        }

        /// <summary>
        /// 公式中参数的描述
        /// </summary>
        public string Description
        { 
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// 公式中参数的名称
        /// </summary>
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 公式中参数的类型
        /// </summary>
        private string type;
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
    }

    public class ParameterDataType
    {
        /// <summary>
        /// None is the first member and so the enum's default. A new ParameterDataType therefore
        /// reports None until DataType is set.
        /// </summary>
        public enum DataSourceType
        {
            /// <summary>
            /// 无定义
            /// </summary>
            None,
            /// <summary>
            /// 空
            /// </summary>
            Null,
            
            /// <summary>
            /// 年份
            /// </summary>
            Year,

            /// <summary>
            /// 数字
            /// </summary>
            Numeric,

            /// <summary>
            /// 查询语句
            /// </summary>
            QueryClause,
            /// <summary>
            /// 自定义列表
            /// </summary>
            Source
        }

        private DataSourceType dataType;
        /// <summary>
        /// 获取或设置 数据类型
        /// </summary>
        public DataSourceType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// Stored as plain text; nothing in these classes runs or checks it.
        /// </summary>
        private string queryClause;

        public string QueryClause
        {
            get { return queryClause; }
            set { queryClause = value; }
        }
        /// <summary>
        /// The begin and end values are strings, so a year or number range has to be parsed by
        /// whoever reads them.
        /// </summary>
        private string beginValue;

        public string BeginValue
        {
            get { return beginValue; }
            set { beginValue = value; }
        }

        private string endValue;

        public string EndValue
        {
            get { return endValue; }
            set { endValue = value; }
        }

    }
}
