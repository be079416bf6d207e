/*
 * Data types for Excel links and chart images, plus a List<T> that raises ItemChanged when items
 * are added or removed.
 */
using System;
using System.Collections.Generic;
using WordVstoTest.Entity;

namespace WordVstoTest
{
    /// <summary>
    /// Plain holder for an Excel source: file, sheet, cell address, copy path, ID and the data
    /// rows.
    /// </summary>
    public class ExcelInfo
    {
        public bool IsChartData { get; set; }
        public List<ExcelData> Data { get; set; }
        public string FilePath;
        public string SheetName;
        public string CellAddress;
        public string FileCopyPath { get; set; }
        public string ID;
    }


    /// <summary>
    /// Add, Remove and RemoveAt hide the List&lt;T&gt; methods instead of overriding them. Events
    /// fire only for calls made through an ObservbleList&lt;T&gt; reference. Calls through
    /// List&lt;T&gt; or IList&lt;T&gt;, and AddRange, Insert or Clear, raise nothing.
    /// </summary>
    public class ObservbleList<T> : List<T>
    {
        public event EventHandler<ItemChangedEventArgs> ItemChanged;

        public void Add(T t)
        {
            base.Add(t);
            OnItemChanged(new ItemChangedEventArgs(t, ListItemChangeType.Add));
        }

        public bool Remove(T t)
        {
            // The event is raised only when an item was actually removed.
            bool result = base.Remove(t);
            if (result)
            {
                OnItemChanged(new ItemChangedEventArgs(t, ListItemChangeType.Remove));
            }
            return result;
        }

        public void RemoveAt(int index)
        {
            // The item is captured before removal so the event can carry it. An out-of-range index
            // throws here, before the list changes.
            T temp = this[index];
            base.RemoveAt(index);
            OnItemChanged(new ItemChangedEventArgs(temp, ListItemChangeType.Remove));
        }

        protected virtual void OnItemChanged(ItemChangedEventArgs args)
        {
            ItemChanged?.Invoke(this, args);
        }
    }

    /// <summary>
    /// Carries the affected item, as object, and whether it was added or removed.
    /// </summary>
    public class ItemChangedEventArgs : EventArgs
    {
        public object Item { get; set; }
        public ListItemChangeType ChangeType { get; set; }

        public ItemChangedEventArgs(object item, ListItemChangeType changeType)
        {
            Item = item;
            ChangeType = changeType;
        }
    }

    /// <summary>
    /// Plain holder for an image path and its width and height.
    /// </summary>
    public class ChartImage
    {
        public string ImagePath { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
    }
}
