/*
 * Keeps an ordered, bindable list of IndicatorFilterEntity rows built on CollectionBase. Add
 * labels new rows "#1", "#2" and so on, and lookups work by position, by No or by a normalized
 * field name. Removals through Remove or RemoveByNo raise both the ListChanged notification and a
 * separate delete event that carries the removed row. CollectionBase's completion hooks turn every
 * insert, remove, set and clear through List into a ListChanged event. The sort, index and find
 * members throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalveTor.Data.Define.CustomIndicator.Entity
{
    /// <summary>
    /// 删除列表一个指标后触发的事件
    /// </summary>
    public delegate void DeleteListOne(IndicatorFilterEntity entity);

    [Serializable]
    public class IndicatorFilterEntityList : CollectionBase, IBindingList
    {
        /// <summary>
        /// Both handlers are excluded from serialization, so a deserialized list starts with no
        /// subscribers.
        /// </summary>
        [NonSerialized]
        private DeleteListOne deleteListOneHandler;
        [NonSerialized]
        private ListChangedEventHandler listChangedHandler;

        /// <summary>
        /// Takes the highest number found after the first character of existing labels and adds
        /// one. For example, labels "#1" and "#3" give maxIndex 3, so the new row becomes "#4".
        /// Labels that are null, empty or whose tail does not parse are skipped, so the first row
        /// of an empty list gets "#1". A row that already has a non-null No, even an empty one,
        /// keeps it.
        /// </summary>
        public void Add(IndicatorFilterEntity record)
        {
            int maxIndex = 0;
            foreach (IndicatorFilterEntity entity in this.List)
            {
                int index;
                if (!string.IsNullOrEmpty(entity.No) && int.TryParse(entity.No.Substring(1), out index))
                    maxIndex = maxIndex < index ? index : maxIndex;
            }

            if (record.No == null)
                record.No = "#" + (maxIndex + 1).ToString();

            // Adding through List calls OnInsertComplete, which raises ItemAdded.
            this.List.Add(record);
        }

        #region 属性

        public IndicatorFilterEntity this[int idx]
        {
            get { return (IndicatorFilterEntity)this.List[idx]; }
            set { this.List[idx] = value; }
        }

        /// <summary>
        /// Returns the first row whose No equals idx, or whose FieldName equals idx once every
        /// "_NEW" and "_1" is removed; for example, FieldName "GDP_NEW" matches "GDP". Returns null
        /// when nothing matches. FieldName is read only when No differs, and it must then be
        /// non-null.
        /// </summary>
        public IndicatorFilterEntity this[string idx]
        {
            get
            {
                foreach (IndicatorFilterEntity entity in this.List)
                {
                    if (entity.No == idx || entity.FieldName.Replace("_NEW", string.Empty).Replace("_1", string.Empty) == idx)
                        return entity;
                }
                return null;
            }
        }

        #endregion

        public IList GetList()
        {
            return this.List;
        }

        public bool Contains(IndicatorFilterEntity glr)
        {
            return (this.IndexOf(glr) >= 0) ? true : false;
        }

        /// <summary>
        /// Compares FieldName exactly, without the suffix stripping that the string indexer
        /// applies.
        /// </summary>
        public bool Contains(string fieldName)
        {
            foreach (IndicatorFilterEntity entity in this.List)
            {
                if (entity.FieldName == fieldName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 索引
        /// </summary>
        public int IndexOf(IndicatorFilterEntity record)
        {
            return this.List.IndexOf(record);
        }

        /// <summary>
        /// 删除列表一个指标事件
        /// </summary>
        public event DeleteListOne deleteListOneEvent
        {
            add { deleteListOneHandler += value; }
            remove { deleteListOneHandler -= value; }
        }

        /// <summary>
        /// 删除行
        /// </summary>
        public void Remove(IndicatorFilterEntity glr)
        {
            // Does nothing for null or absent rows. Otherwise RemoveAt raises ItemDeleted through
            // OnRemoveComplete, and the delete event then receives the removed row.
            if (glr != null)
            {
                if (Contains(glr))
                {
                    RemoveAt(IndexOf(glr));
                    if (deleteListOneHandler != null)
                    {
                        deleteListOneHandler(glr);
                    }
                }
            }
        }

        /// <summary>
        /// 按索引删除行
        /// </summary>
        public void RemoveByNo(string name)
        {
            // Removes only the first row with that No. Returning right after the removal stops the
            // foreach before it moves on over the changed list, which would throw.
            foreach (IndicatorFilterEntity entity in this.List)
            {
                if (entity.No == name)
                {
                    this.List.Remove(entity);
                    if (deleteListOneHandler != null)
                    {
                        deleteListOneHandler(entity);
                    }
                    return;
                }

            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        public void SortNo()
        {
            // Renumbers by position, so rows labelled "#2", "#5" and "#7" become "#1", "#2" and
            // "#3". Each No setter also updates the row's Indicator.NO, and no ListChanged event
            // is raised.
            for (int i = 0; i < this.List.Count; i++)
            {
                ((IndicatorFilterEntity)this.List[i]).No = "#" + (i + 1).ToString();
            }
        }

        #region IBindingList Members

        /// <summary>
        /// Used by bound grids to add a blank row. Unlike Add, it assigns no No label, and the row
        /// has no owning list and stays uncommitted.
        /// </summary>
        public object AddNew()
        {
            IndicatorFilterEntity entity = new IndicatorFilterEntity();
            this.List.Add(entity);
            return entity;
        }

        public bool AllowEdit
        {
            get { return true; }
        }

        public bool AllowNew
        {
            get { return true; }
        }

        public bool AllowRemove
        {
            get { return true; }
        }

        public event ListChangedEventHandler ListChanged
        {
            add { listChangedHandler += value; }
            remove { listChangedHandler -= value; }
        }

        /// <summary>
        /// Single point that raises ListChanged; the overrides below route CollectionBase's
        /// completion callbacks here.
        /// </summary>
        internal void OnListChanged(ListChangedEventArgs args)
        {
            if (listChangedHandler != null)
            {
                listChangedHandler(this, args);
            }
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        protected override void OnInsertComplete(int index, object value)
        {
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        protected override void OnClearComplete()
        {
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            // Raised when a row is replaced through the int indexer.
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }

        public void AddIndex(PropertyDescriptor pd)
        {
            throw new NotSupportedException();
        }

        public void ApplySort(PropertyDescriptor pd, ListSortDirection dir)
        {
            throw new NotSupportedException();
        }

        public int Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        public bool IsSorted
        {
            get { return false; }
        }

        public void RemoveIndex(PropertyDescriptor pd)
        {
            throw new NotSupportedException();
        }

        public void RemoveSort()
        {
            throw new NotSupportedException();
        }

        public ListSortDirection SortDirection
        {
            get { throw new NotSupportedException(); }
        }

        public PropertyDescriptor SortProperty
        {
            get { throw new NotSupportedException(); }
        }

        public bool SupportsChangeNotification
        {
            get { return true; }
        }

        public bool SupportsSearching
        {
            get { return false; }
        }

        public bool SupportsSorting
        {
            get { return false; }
        }

        #endregion
    }
}
