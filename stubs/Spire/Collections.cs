// Stands in for the Spire.Xls collection base: a list of items the add-in enumerates and counts.
using System.Collections;
using System.Collections.Generic;

namespace Spire.Xls
{
    public class CollectionBase<T> : IEnumerable<T>
    {
        protected readonly List<T> InnerList = new List<T>();

        public int Count => InnerList.Count;

        public IEnumerator<T> GetEnumerator() => InnerList.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => InnerList.GetEnumerator();
    }
}
