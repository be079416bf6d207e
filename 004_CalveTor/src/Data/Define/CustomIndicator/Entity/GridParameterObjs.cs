/*
 * Keeps the parameter records shown in a grid as a bindable list that data-binding controls read
 * through IBindingList. Through this interface they can add new rows and are told of inserts and
 * removals. Add numbers records "#1", "#2" and so on from a running counter, and SortNo renumbers
 * them by position. Sorting, searching and indexes are declared unsupported and throw
 * NotSupportedException. Inserts and removals made through CollectionBase's List are reported to
 * ListChanged subscribers.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using CalveTor.Data.Define;

namespace CalveTor.Data.Define.CustomIndicator.Entity
{
    /// <summary>
    /// 自定义指标-栏目-指标-参数设置-参数设置Grid对象集
    /// </summary>
    [System.Serializable]
    public class GridParameterObjs : CollectionBase, IBindingList
    {
        /// <summary>
        /// Holds the subscribers added through the ListChanged event accessors, and stays null
        /// until the first one subscribes.
        /// </summary>
        private ListChangedEventHandler _listChangedHandler;

        /// <summary>
        /// 添加一个对象
        /// </summary>
        /// <param name="record">GridParameterObj对象</param>
        public void Add(GridParameterObj record)
        {
            // Numbers come from the counter, not the count. After adding three records and
            // removing one, the next Add gives "#4", not "#3".
            record.No = "#" + (++listNum).ToString();
            // Adding through List, not InnerList, runs CollectionBase's hooks, so OnInsertComplete
            // raises ItemAdded.
            List.Add(record);
        }

        /// <summary>
        /// 根据索引编号获取对象
        /// </summary>
        /// <param name="idx">索引编号</param>
        /// <returns>GridParameterObj对象</returns>
        public GridParameterObj this[int idx]
        {
            get
            {
                // An index outside 0 to Count-1 makes the underlying list throw
                // ArgumentOutOfRangeException.
                return (GridParameterObj)List[idx];
            }
        }

        /// <summary>
        /// 获取List
        /// </summary>
        /// <returns>List集合</returns>
        public List<ParamterObject> GetBaseObjectList()
        {
            List<ParamterObject> objects = new List<ParamterObject>();
            foreach (GridParameterObj o in List)
            {
                // Entries come out in list order, one per record, and are null where a record has
                // no SQL parameter set.
                objects.Add(o.SqlParameter);
            }
            return objects;
        }

        /// <summary>
        /// 根据序号获取对象
        /// </summary>
        /// <param name="idx">序号</param>
        /// <returns>GridParameterObj对象</returns>
        public GridParameterObj this[string idx]
        {
            get
            {
                // Searches in order and returns the first record whose No equals idx by ordinal
                // comparison, or null when none matches, as for records added by AddNew that have
                // no No yet.
                foreach (GridParameterObj glr in List)
                {
                    if (glr.No == idx)
                        return glr;
                }
                return null;
            }
        }

        /// <summary>
        /// 获取当前对象
        /// </summary>
        public IList GetList()
        {
            return this.List;
        }

        /// <summary>
        /// 是否有该对象
        /// </summary>
        /// <param name="glr">GridParameterObj对象</param>
        /// <returns>true，false</returns>
        public bool Contains(GridParameterObj glr)
        {
            if (IndexOf(glr) >= 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取序号
        /// </summary>
        /// <param name="record">GridParameterObj对象</param>
        public int IndexOf(GridParameterObj record)
        {
            return List.IndexOf(record);
        }

        /// <summary>
        /// 重新编号
        /// </summary>
        public void SortNo()
        {
            // Renumbers from position. Records at positions 0, 1 and 2 become "#1", "#2" and "#3",
            // and records that had no No get one; listNum is not changed.
            for (int i = 0; i < List.Count; i++)
            {
                ((GridParameterObj)List[i]).No = "#" + (i + 1).ToString();
            }
        }

        /// <summary>
        /// Only ever increases, through Add, and is the source of numbers for new records.
        /// </summary>
        private int listNum = 0;

        #region IBindable接口
        /// <summary>
        /// 添加索引
        /// </summary>
        /// <param name="pd">PropertyDescriptor</param>
        public void AddIndex(PropertyDescriptor pd)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// ApplySort
        /// </summary>
        /// <param name="pd">PropertyDescriptor</param>
        /// <param name="dir">ListSortDirection</param>
        public void ApplySort(PropertyDescriptor pd, ListSortDirection dir)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// 获取位置
        /// </summary>
        /// <param name="property">PropertyDescriptor</param>
        /// <param name="key">键值</param>
        /// <returns>位置 </returns>
        public int Find(PropertyDescriptor property, object key)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Always false, as no sort is ever applied.
        /// </summary>
        public bool IsSorted
        {
            get { return false; }
        }

        /// <summary>
        /// RemoveIndex
        /// </summary>
        /// <param name="pd">PropertyDescriptor</param>
        public void RemoveIndex(PropertyDescriptor pd)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// RemoveSort
        /// </summary>
        public void RemoveSort()
        {
            throw new System.NotSupportedException();
        }

        public ListSortDirection SortDirection
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public PropertyDescriptor SortProperty
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public bool SupportsChangeNotification
        {
            // True because inserts and removals raise ListChanged; changes to a record's own
            // properties do not.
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

        #region 实现IBindingList 成员
        /// <summary>
        /// 添加新对象
        /// </summary>
        /// <returns>GridParameterObj对象</returns>
        public object AddNew()
        {
            // The grid calls this for its new row. The record is given no No and is linked to this
            // collection, so a cancelled new row leaves it. Adding it raises ItemAdded through
            // OnInsertComplete.
            GridParameterObj v = new GridParameterObj(this);
            // The row is already in the list, at index Count-1, when it is returned to the grid
            // for editing.
            List.Add(v);
            return v;
        }

        /// <summary>
        /// 是否允许编辑
        /// </summary>
        public bool AllowEdit
        {
            get { return true; }
        }

        /// <summary>
        /// 是否允许新建
        /// </summary>
        public bool AllowNew
        {
            get { return true; }
        }

        /// <summary>
        /// 允许移除
        /// </summary>
        public bool AllowRemove
        {
            get { return true; }
        }

        /// <summary>
        /// ListChange事件
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            add
            {
                _listChangedHandler += value;
            }
            remove
            {
                _listChangedHandler -= value;
            }
        }

        internal void OnListChanged(ListChangedEventArgs args)
        {
            // With no subscribers nothing is called, and the null check keeps an unbound list from
            // throwing NullReferenceException.
            if (_listChangedHandler != null)
            {
                _listChangedHandler(this, args);
            }
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            // index is the position the record held before it was removed, as passed by
            // CollectionBase.
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        protected override void OnInsertComplete(int index, object value)
        {
            // index is the position the record now holds, which for Add and AddNew is the last
            // one.
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }
        #endregion

    }
}
