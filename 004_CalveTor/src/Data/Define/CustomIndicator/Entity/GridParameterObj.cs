/*
 * Extends the indicator parameter record with the text columns a parameter grid shows, and with
 * IEditableObject support so a grid can add a row and drop it if the edit is cancelled. A record
 * made through GridParameterObjs.AddNew keeps a link to that collection. CancelEdit removes the
 * record from there unless EndEdit has already marked it committed. After EndEdit, later cancels
 * leave the record in place.
 */
using System;
using System.ComponentModel;

using CalveTor.Data.Define;

namespace CalveTor.Data.Define.CustomIndicator.Entity
{
    /// <summary>
    /// 自定义指标-栏目-指标-参数设置-参数设置Grid对象
    /// </summary>
    [Serializable]
    public class GridParameterObj : CsmParameterObj, IEditableObject
    {
        #region 栏目树Tag赋值
        private string _categoryAndIndName;
        /// <summary>
        /// 栏目备注信息，编码_名称
        /// </summary>
        public string CategoryAndIndName
        {
            get { return _categoryAndIndName; }
            set { _categoryAndIndName = value; }
        }
        private string _marginParameter;
        /// <summary>
        /// 指标参数，格式如下：1,2,3,4,5,|2009-01-02,2009-01-02
        /// 1,数据对象编码；2,数据项编码；3,数据项别名；4,盈亏类型编码；4,数据推送频率
        /// </summary>
        public string MarginParameter
        {
            get { return _marginParameter; }
            set { _marginParameter = value; }
        }
        #endregion

        #region Grid显示所需字段
        /// <summary>
        /// GridParameterObjs.Add and SortNo fill this with "#" and a 1-based number, and the
        /// collection's string indexer looks records up by it.
        /// </summary>
        private string _no;
        /// <summary>
        /// 序号
        /// </summary>
        public string No
        {
            get { return _no; }
            set { _no = value; }
        }
        private string _indicatorName;
        /// <summary>
        /// 指标名称
        /// </summary>
        public string IndicatorName
        {
            get { return _indicatorName; }
            set { _indicatorName = value; }
        }
        private string _parameterSet;
        /// <summary>
        /// 参数集 IRBPercentage=100,Period1=14,Color1=PowderBlue
        /// </summary>
        public string ParameterSet
        {
            get { return _parameterSet; }
            set { _parameterSet = value; }
        }
        private string _showParameterSet;
        /// <summary>
        /// 显示中文参数集
        /// </summary>
        public string ShowParameterSet
        {
            get { return _showParameterSet; }
            set { _showParameterSet = value; }
        }
        private string _showNewParameterName;
        /// <summary>
        /// 参数集名称
        /// </summary>
        public string ShowNewParameterName
        {
            get { return _showNewParameterName; }
            set { _showNewParameterName = value; }
        }
        private string _showMarginParameter;
        /// <summary>
        /// 显示数据对象-数据项
        /// </summary>
        public string ShowMarginParameter
        {
            get { return _showMarginParameter; }
            set { _showMarginParameter = value; }
        }
        private string _showDefaultValue;
        /// <summary>
        /// 默认值
        /// </summary>
        public string ShowDefaultValue
        {
            get { return _showDefaultValue; }
            set { _showDefaultValue = value; }
        }

        private string _indexDescription;
        /// <summary>
        /// 指标描述
        /// </summary>
        public string IndexDescription
        {
            get { return _indexDescription; }
            set { _indexDescription = value; }
        }


        private string _mergedRefParam;
        /// <summary>
        /// 合并的参数集类型
        /// </summary>
        public string MergedRefParam
        {
            get { return _mergedRefParam; }
            set { _mergedRefParam = value; }
        }
        #endregion

        /// <summary>
        /// BeginEdit sets this and EndEdit clears it; CancelEdit leaves it as it is.
        /// </summary>
        private bool _editing = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GridParameterObj()
            : this(null)
        {
        }

        /// <summary>
        /// Passing the owning collection lets CancelEdit remove this record from it; the
        /// parameterless constructor passes null.
        /// </summary>
        public GridParameterObj(GridParameterObjs fRecords)
        {
            _records = fRecords;
            // A new record starts uncommitted, so a cancel right after creation takes it out of
            // the collection again.
            committed = false;
        }

        /// <summary>
        /// Becomes true at the first EndEdit and is never cleared, so every CancelEdit after that
        /// does nothing.
        /// </summary>
        private bool committed;

        private GridParameterObjs _records;

        private GridParameterObj _fRecordCache;
        /// <summary>
        /// Creates one empty record on first read and returns that same instance on every later
        /// read.
        /// </summary>
        private GridParameterObj RecordCache
        {
            get
            {
                if (_fRecordCache == null)
                    _fRecordCache = new GridParameterObj();
                return _fRecordCache;
            }
        }


        public void BeginEdit()
        {
            _editing = true;
        }

        public void CancelEdit()
        {
            // For example, the grid calls AddNew and the user cancels before EndEdit has run, so
            // the row is removed, which raises ItemDeleted through the collection's
            // OnRemoveComplete.
            if (!committed)
                ((System.Collections.IList)_records).Remove(this);
        }

        public void EndEdit()
        {
            committed = true;
            _editing = false;
        }
    }
}
