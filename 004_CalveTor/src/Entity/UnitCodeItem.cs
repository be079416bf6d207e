/*
 * Holds one unit's descriptive data as plain properties: an original and a display code, a type, a
 * name, an integer coefficient, a relation name and description, and an indicator category. No
 * property validates, converts or derives anything, and each one only stores the value it is
 * given, so callers must keep related fields consistent.
 */
namespace CalveTor.Entity
{
    public class UnitCodeItem
    {
        /// <summary>
        /// String fields stay null until assigned, so readers of any code or name must allow for
        /// null.
        /// </summary>
        private string _originalUnitCode;
        /// <summary>
        /// 原始单位代码
        /// </summary>
        public string OriginalUnitCode
        {
            get { return _originalUnitCode; }
            set { _originalUnitCode = value; }
        }

        private string _showUnitCode;
        ///<summary>
        /// 显示单位代码
        /// </summary>
        public string ShowUnitCode
        {
            get { return _showUnitCode; }
            set { _showUnitCode = value; }
        }

        private string _UnitType;
        /// <summary>
        /// 类型
        /// </summary>
        public string UnitType
        {
            get { return _UnitType; }
            set { _UnitType = value; }
        }

        private string _UnitName;
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            get { return _UnitName; }
            set { _UnitName = value; }
        }

        /// <summary>
        /// Starts at 0, so a coefficient that was never set looks the same as an explicit zero.
        /// </summary>
        private int _UnitCoefficient = 0;
        /// <summary>
        /// 单位系数
        /// </summary>
        public int UnitCoefficient
        {
            get { return _UnitCoefficient; }
            set { _UnitCoefficient = value; }
        }

        private string _UnitRelationName;
        ///<summary>
        /// 子母站 名称
        /// </summary>
        public string UnitRelationName
        {
            get { return _UnitRelationName; }
            set { _UnitRelationName = value; }
        }
        private string _UnitRelationDesc;
        ///<summary>
        /// 子母站 名称描叙
        /// </summary>
        public string UnitRelationDesc
        {
            get { return _UnitRelationDesc; }
            set { _UnitRelationDesc = value; }
        }

        /// <summary>
        /// Stored as free text rather than an enum, so no list of allowed categories is enforced
        /// here.
        /// </summary>
        private string emIndicatorType;
        /// <summary>
        /// 指标类别
        /// </summary>
        public string EmIndicatorType
        {
            get { return emIndicatorType; }
            set { emIndicatorType = value; }
        }
    }
}
