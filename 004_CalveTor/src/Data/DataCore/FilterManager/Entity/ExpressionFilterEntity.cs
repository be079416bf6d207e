/*
 * Serializable data holder for one filter expression: an identifier, an operator string, the
 * IndicatorEntity being tested and the value to compare against. Each property reads and writes
 * its private field directly, with no checks or conversion.
 */
using CalveTor.Data.Define;
using System;

namespace CalveTor.Data.DataCore.FilterManager.Entity
{
    /// <summary>
    /// 表达式过滤器实体类
    /// </summary>
    [Serializable]
    public class ExpressionFilterEntity
    {
        #region variables

        private string _no;
        /// <summary>
        /// Free text: nothing here limits it to the operator strings defined in MarkValue.
        /// </summary>
        private string _operation;
        private IndicatorEntity _indicator;
        /// <summary>
        /// Kept as a string whatever the indicator's data type, and no parsing happens in this
        /// class.
        /// </summary>
        private string _operationValue;

        #endregion

        #region attributes

        /// <summary>
        /// 表达式编号（标识）
        /// </summary>
        public string No
        {
            get { return _no; }
            set { _no = value; }
        }
        /// <summary>
        /// 表达式运算关系（>，<，=，<>...）
        /// </summary>
        public string Operation
        {
            get { return _operation; }
            set { _operation = value; }
        }
        /// <summary>
        /// 表达式指标
        /// </summary>
        public IndicatorEntity Indicator
        {
            get { return _indicator; }
            set { _indicator = value; }
        }
        /// <summary>
        /// 表达式值
        /// </summary>
        public string OperationValue
        {
            get { return _operationValue; }
            set { _operationValue = value; }
        }
        #endregion
    }
}
