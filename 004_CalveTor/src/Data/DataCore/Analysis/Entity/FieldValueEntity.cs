/*
 * Pairs a field value with its field code and orders such pairs by value, then by code. Values are
 * compared through Comparer.Default, so Data should be IComparable or null. A comparison that
 * throws is caught and treated as equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalveTor.Data.DataCore.Analysis.Entity
{
    public class FieldValueEntity<T> : IComparable<FieldValueEntity<T>>
    {
        private T _data;
        /// <summary>
        /// 字段值
        /// </summary>
        public T Data
        {
            get { return _data; }
            set { _data = value; }
        }

        private string _fieldCode;
        public string FieldCode
        {
            get { return _fieldCode; }
            set { _fieldCode = value; }
        }

        public FieldValueEntity(T data, string fCode)
        {
            _data = data;
            _fieldCode = fCode;
        }
        public int CompareTo(FieldValueEntity<T> other)
        {
            try
            {
                int result = Comparer.Default.Compare(this.Data, other.Data);
                if (result == 0)
                    return string.Compare(this.FieldCode, other.FieldCode);
                else
                    return result;
            }
            catch
            {
                return 0;
            }
        }
    }
}
