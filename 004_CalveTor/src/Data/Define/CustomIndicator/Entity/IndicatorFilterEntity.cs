/*
 * Holds one row of a custom-indicator filter list. A row carries the indicator's names and codes,
 * its source and display units, parameter tables, an operation sign and value, and display flags,
 * and it is tied to an owning IndicatorFilterEntityList and an IndicatorEntity. Constructors fill
 * a row either from system-indicator parameters with a format string or from CSM parameters, and
 * Copy rebuilds a row through the widest constructor. Most string setters trim non-empty input
 * before storing it. BeginEdit, CancelEdit and EndEdit serve data binding: BeginEdit snapshots a
 * few fields into a private cache, CancelEdit restores them and takes a never-committed row out of
 * its list, and EndEdit marks the row committed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalveTor.Data.Define.CustomIndicator.Entity
{
    /// <summary>
    /// No field is marked NonSerialized, so the owning list, the attached IndicatorEntity and the
    /// edit cache all travel with a serialized row.
    /// </summary>
    [Serializable]
    public class IndicatorFilterEntity : IEditableObject
    {
        /// <summary>
        /// Row label such as "#3"; the No setter mirrors it into Indicator.NO.
        /// </summary>
        private string _no;
        /// <summary>
        /// Starts as an empty string rather than null, as _operationValue does.
        /// </summary>
        private string _opsign = "";
        private string _indexName;
        /// <summary>
        /// Backs IsShow, so a new row is shown by default.
        /// </summary>
        private bool _boolselect = true;
        private string _showParameter;
        private string _unitType;
        private string _operationValue = "";
        private string _showUnitDesc;
        private string _sourceUnitCode;
        private string _showUnitCode;
        private bool _isOperation = false;
        private bool _isCsmIndex = false;
        /// <summary>
        /// Keyed by string; the constructors that copy it cast every key to string.
        /// </summary>
        private Hashtable _parameterValue;
        private string _fieldName;
        private List<ParamterObject> _listParams;
        private List<CsmParameterObj> _csmListParams;
        /// <summary>
        /// Owning list; CancelEdit removes this row from it while the row is uncommitted.
        /// </summary>
        private IndicatorFilterEntityList _records;
        private Hashtable _gridHeader;
        /// <summary>
        /// False for rows made by the list-only or parameterless constructor; true for rows made by
        /// the full constructors and after EndEdit.
        /// </summary>
        private bool committed;
        /// <summary>
        /// Set by BeginEdit so that CancelEdit restores from the cache only after a snapshot was
        /// taken.
        /// </summary>
        private bool editing;
        private string _opResult;
        private string _showFormat;
        private int _customerId;
        private IndicatorEntity _Index;

        public int CustomerId
        {
            get { return _customerId; }
            set { _customerId = value; }
        }

        public IndicatorEntity Indicator
        {
            get { return _Index; }
            set { _Index = value; }
        }

        #region 构造函数

        public IndicatorFilterEntity()
        {
        }

        /// <summary>
        /// Creates an empty, uncommitted row bound to its list, so cancelling its first edit takes
        /// it out of the list again.
        /// </summary>
        public IndicatorFilterEntity(IndicatorFilterEntityList fRecords)
        {
            _records = fRecords;
            committed = false;
        }

        /// <summary>
        /// Builds a committed row for a system indicator. The parameter table is copied key by key
        /// into a new Hashtable, so later changes to pt do not reach this row, while listParams is
        /// kept as the same list instance. A null pt leaves an empty table, and a non-string key in
        /// pt makes the foreach cast throw InvalidCastException.
        /// </summary>
        public IndicatorFilterEntity(IndicatorFilterEntityList records, string indexname, string indexCode, string showParam, string unitType,
            Hashtable pt, List<ParamterObject> listParams, string filedName, string dataSourceEngName, string showUnitTypeName, string sourceUnitCode, string showUnitCode,
            string showFormat,IndicatorEntity index)
        {
            _records = records;
            _indexName = indexname;
            _showParameter = showParam;
            _unitType = unitType;
            _parameterValue = new Hashtable();
            if (pt != null)
            {
                foreach (string str in pt.Keys)
                {
                    _parameterValue.Add(str, pt[str]);
                }
            }
            _listParams = listParams;
            _fieldName = filedName;
            _dataSourceEngName = dataSourceEngName;
            _showUnitDesc = showUnitTypeName;
            _sourceUnitCode = sourceUnitCode;
            _showUnitCode = showUnitCode;
            _indexCode = indexCode;
            committed = true;
            _showFormat = showFormat;
            _Index = index;
        }

        /// <summary>
        /// Builds a committed row for a CSM indicator. Unlike the system-indicator constructor, it
        /// keeps the caller's own Hashtable instance instead of copying it, and it sets no format
        /// string, so ShowFormat stays null.
        /// </summary>
        public IndicatorFilterEntity(IndicatorFilterEntityList records, string indexname, string indexCode, string showParam, string unitType,
            Hashtable pt, List<CsmParameterObj> csmListParams, string filedName, string dataSourceEngName, string showUnitTypeName, string sourceUnitCode, string showUnitCode,
            IndicatorEntity index)
        {
            _records = records;
            _indexName = indexname;
            _showParameter = showParam;
            _unitType = unitType;
            _parameterValue = pt;
            _csmListParams = csmListParams;
            _fieldName = filedName;
            _dataSourceEngName = dataSourceEngName;
            _showUnitDesc = showUnitTypeName;
            _sourceUnitCode = sourceUnitCode;
            _indexCode = indexCode;
            _showUnitCode = showUnitCode;
            committed = true;
            _Index = index;
        }

        /// <summary>
        /// Widest constructor, used by Copy. It runs the system-indicator constructor first, then
        /// adds the operation sign and value, the CSM parameter list and a key-by-key copy of the
        /// grid header. A null gridHeader leaves _gridHeader null until the GridHeader getter
        /// creates an empty one.
        /// </summary>
        public IndicatorFilterEntity(IndicatorFilterEntityList records, string indexname, string indexCode, string showParam, string unitType,
            Hashtable pt, List<ParamterObject> listParams, string filedName, string dataSourceCode, string showUnitTypeName, string sourceUnitCode,
            string opSign, string opValue, string showUnitCode, List<CsmParameterObj> listCsmParameter, string showFormat,IndicatorEntity index,Hashtable gridHeader) :
            this(records, indexname,indexCode, showParam, unitType, pt, listParams, filedName, dataSourceCode, showUnitTypeName, sourceUnitCode, showUnitCode, showFormat,index)
        {
            _opsign = opSign;
            _operationValue = opValue;
            _csmListParams = listCsmParameter;
            _Index = index;
            if (gridHeader != null)
            {
                _gridHeader = new Hashtable();
                foreach (string str in gridHeader.Keys)
                {
                    _gridHeader.Add(str, gridHeader[str]);
                }
            }
        }

        #endregion

        private void OnListChanged()
        {
        }

        /// <summary>
        /// 复制
        /// </summary>
        public IndicatorFilterEntity Copy()
        {
            // The copy gets fresh Hashtables for parameters and grid header whose entries point to
            // the same values, but it shares both parameter lists, the owning list and the
            // IndicatorEntity with this row. No, Tag, IsShow, IsOperation, IsCsmIndex, OpResult
            // and CustomerId are not passed, so the copy falls back to their defaults, for example
            // a null No and IsShow true.
            return new IndicatorFilterEntity(_records, _indexName, _indexCode, _showParameter, _unitType, _parameterValue, _listParams, _fieldName,_dataSourceEngName,
            _showUnitDesc, _sourceUnitCode, _opsign,_operationValue, _showUnitCode,_csmListParams,_showFormat,_Index,_gridHeader);
        }

        /// <summary>
        /// 序号
        /// </summary>
        public string No
        {
            get { return _no; }
            set 
            {
                // Null and empty values pass through unchanged; any other value is trimmed, so "
                // #2 " is stored as "#2".
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _no = value;
                // Creates an IndicatorEntity when none is attached, so every assignment to No also
                // reaches Indicator.NO, including the labels set by the list's Add and SortNo.
                if (Indicator == null)
                    Indicator = new IndicatorEntity();
                Indicator.NO = value;
                OnListChanged();
            }
        }

        private string _Tag;
        /// <summary>
        /// 自定义指标Tag主键
        /// </summary>
        public string Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        private string _indexCode;
        /// <summary>
        /// 指标代码
        /// </summary>
        public string IndexCode
        {
            get { return _indexCode; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _indexCode = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 指标名称
        /// </summary>
        public string IndexName
        {
            get { return _indexName; }
            set 
            {
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _indexName = value; 
                OnListChanged();
            }
        }

        /// <summary>
        /// 指标字段
        /// </summary>
        public string FieldName
        {
            get { return _fieldName; }
            set 
            {
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _fieldName = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 原始计量单位代码
        /// </summary>
        public string SourceUnitCode
        {
            get { return _sourceUnitCode; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _sourceUnitCode = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 显示计量单位代码
        /// </summary>
        public string ShowUnitCode
        {
            get { return _showUnitCode; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _showUnitCode = value;
                OnListChanged();
            }
        }

        private string _dataSourceEngName;
        public bool IsOperation
        {
            get { return _isOperation; }
            set
            {
                _isOperation = value;
                OnListChanged();
            }
        }
        public string DataSourceEngName
        {
            get { return _dataSourceEngName; }
            set { 
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _dataSourceEngName = value;
                OnListChanged();
            }
        }

        public Hashtable GridHeader
        {
            get {
                // Lazily creates an empty table so callers can add entries without a null check; a
                // null assigned through the setter is replaced on the next read.
                if (_gridHeader == null)
                    _gridHeader = new Hashtable();
                
                return _gridHeader; 
            }
            set
            {
                _gridHeader = value;
                OnListChanged();
            }
        }

        public Hashtable ParameterValue
        {
            get { 
                // Same lazy creation as GridHeader, so a row from the parameterless constructor
                // still returns a usable table.
                if (_parameterValue == null)
                _parameterValue = new Hashtable();

                return _parameterValue; }
            set
            {
                _parameterValue = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 运算值
        /// </summary>
        public string OperationValue
        {
            get { return _operationValue; }
            set { 
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _operationValue = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 显示时其他参数的值
        /// </summary>
        public string ShowParameter
        {
            get { return _showParameter; }
            set 
            {
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _showParameter = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 源数据单位类型
        /// </summary>
        public string UnitType
        {
            get { return _unitType; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _unitType = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 显示单位类型
        /// </summary>
        public string ShowUnitDesc
        {
            get { return _showUnitDesc; }
            set 
            {
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _showUnitDesc = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 标记，0表示源数据，1标识运算数据
        /// </summary>
        public string Opsign
        {
            get { return _opsign; }
            set 
            {
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _opsign = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 是否在图表中显示
        /// </summary>
        public bool IsShow
        {
            get { return _boolselect; }
            set
            {
                _boolselect = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 系统指标参数列表
        /// </summary>
        public List<ParamterObject> ListParameter
        {
            get { return _listParams; }
            set
            {
                _listParams = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// CSM指标参数列表
        /// </summary>
        public List<CsmParameterObj> CsmListParameter
        {
            get { return _csmListParams; }
            set
            {
                _csmListParams = value;
                OnListChanged();
            }
        }

        public string OpResult
        {
            get { return _opResult; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    value = value.Trim();

                _opResult = value;
                OnListChanged();
            }
        }

        public bool IsCsmIndex
        {
            get { return _isCsmIndex; }
            set 
            {
                _isCsmIndex = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// 格式化字符串
        /// </summary>
        public string ShowFormat
        {
            get { return _showFormat; }
            set 
            {
                _showFormat = value;
                OnListChanged(); 
            }
        }

        #region IEditableObject

        /// <summary>
        /// Copies only the index name, the display parameters and the unit type. UnitType goes
        /// through its setter and is trimmed again. No other field is part of the edit snapshot, so
        /// CancelEdit does not restore any other field.
        /// </summary>
        public void Assign(IndicatorFilterEntity rec)
        {
            _indexName = rec._indexName;
            _showParameter = rec._showParameter;
            this.UnitType = rec.UnitType;
        }

        /// <summary>
        /// Created on the first BeginEdit and reused for later edits of this row; it is a bare
        /// entity with no owning list.
        /// </summary>
        private IndicatorFilterEntity RecordCache
        {
            get
            {
                if (fRecordCache == null)
                    fRecordCache = new IndicatorFilterEntity();

                return fRecordCache;
            }
        }
        private IndicatorFilterEntity fRecordCache;
        /// <summary>
        /// Takes the snapshot before a bound control changes any field, so CancelEdit can put the
        /// three cached values back.
        /// </summary>
        public void BeginEdit()
        {
            editing = true;
            RecordCache.Assign(this);
        }

        /// <summary>
        /// An uncommitted row is removed first through IList.Remove, which raises the list's
        /// ItemDeleted notification but not its delete event. Then, if BeginEdit ran, the three
        /// snapshot fields are copied back.
        /// </summary>
        public void CancelEdit()
        {
            if (!committed)
                ((IList)_records).Remove(this);

            if (editing)
                Assign(RecordCache);
        }

        /// <summary>
        /// Marks the row committed, so a later CancelEdit only restores fields and no longer
        /// removes the row from its list.
        /// </summary>
        public void EndEdit()
        {
            committed = true;
            editing = false;
        }

        #endregion
    }
}
