/*
 * Holds the settings of one indicator parameter: its own code, a reference code, the indicator's
 * code and sequence number, and a linked SQL parameter object. It is a serializable set of plain
 * get and set properties with no checks, so null and empty values pass through unchanged.
 */
using System;

using CalveTor.Data.Define;

namespace CalveTor.Data.Define.CustomIndicator.Entity
{
    /// <summary>
    /// 资源-自定义指标-指标-参数设置
    /// </summary>
    [Serializable]
    public class CsmParameterObj
    {
        private string _id;
        /// <summary>
        /// 编码
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _refId;
        /// <summary>
        /// 引用编码
        /// </summary>
        public string RefId
        {
            get { return _refId; }
            set { _refId = value; }
        }

        private string _indicatorCode;
        /// <summary>
        /// 技术指标编码
        /// </summary>
        public string IndicatorCode
        {
            get { return _indicatorCode; }
            set { _indicatorCode = value; }
        }
        private string _indicatorNo;
        /// <summary>
        /// 技术指标序号
        /// </summary>
        public string IndicatorNo
        {
            get { return _indicatorNo; }
            set { _indicatorNo = value; }
        }

        /// <summary>
        /// GridParameterObjs.GetBaseObjectList gathers this value from every grid record, so a null
        /// here shows up as a null entry in that list.
        /// </summary>
        private ParamterObject _sqlParameter;
        /// <summary>
        /// SQL参数
        /// </summary>
        public ParamterObject SqlParameter
        {
            get { return _sqlParameter; }
            set { _sqlParameter = value; }
        }
    }
}
