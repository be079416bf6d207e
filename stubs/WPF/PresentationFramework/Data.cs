// Stands in for WPF's collection views (PresentationFramework, System.Windows.Data) at run time
// under Mono: a view over a list, in the order its CustomSort or SortDescriptions give.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace System.Windows.Data
{
    public static class CollectionViewSource
    {
        static readonly ConditionalWeakTable<object, ICollectionView> _views = new ConditionalWeakTable<object, ICollectionView>();

        /// <summary>The one view of a list, the same for every caller.</summary>
        public static ICollectionView GetDefaultView(object source) => source == null ? null : _views.GetValue(source, s => new ListCollectionView((IList)s));
    }

    public class CollectionView : ICollectionView
    {
        protected readonly IList Source;
        List<object> _items;

        public CollectionView(IList list)
        {
            Source = list;
            if (list is INotifyCollectionChanged changing) changing.CollectionChanged += (s, e) => _items = null;
        }

        /// <summary>
        /// Adding to or clearing this collection does not refresh the view in this stub, unlike
        /// WPF, so a view that has already been read keeps its old order until Refresh is called.
        /// </summary>
        public SortDescriptionCollection SortDescriptions { get; } = new SortDescriptionCollection();
        public int Count => Items.Count;
        public object GetItemAt(int index) => Items[index];
        public void Refresh() => _items = null;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        List<object> Items => _items ?? (_items = Order(Source.Cast<object>()).ToList());

        protected virtual IEnumerable<object> Order(IEnumerable<object> items)
        {
            IOrderedEnumerable<object> ordered = null;
            foreach (var sort in SortDescriptions)
            {
                // A dotted path such as a nested property finds no property here, so every key is
                // null and the list keeps its order, whereas WPF follows the path.
                Func<object, object> key = o => o?.GetType().GetProperty(sort.PropertyName)?.GetValue(o);
                bool down = sort.Direction == ListSortDirection.Descending;
                ordered = ordered == null
                    ? (down ? items.OrderByDescending(key, Comparer<object>.Default) : items.OrderBy(key, Comparer<object>.Default))
                    : (down ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default));
            }
            return ordered ?? items;
        }
    }

    public class ListCollectionView : CollectionView
    {
        IComparer _customSort;

        public ListCollectionView(IList list) : base(list) { }

        public IComparer CustomSort
        {
            get => _customSort;
            set { _customSort = value; Refresh(); }
        }

        protected override IEnumerable<object> Order(IEnumerable<object> items)
        {
            if (_customSort == null) return base.Order(items);
            var list = items.Select((o, i) => Tuple.Create(o, i)).ToList();
            list.Sort((a, b) => { int c = _customSort.Compare(a.Item1, b.Item1); return c != 0 ? c : a.Item2.CompareTo(b.Item2); });
            return list.Select(t => t.Item1);
        }
    }
}
