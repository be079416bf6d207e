using System.Collections.Generic;

namespace CalveTor.UI.Base
{
    /// <summary>
    /// List of charts kept by a host control or a parent chart, in drawing order.
    /// </summary>
    public class ChartList<T> : List<T>
    {
        public ChartList(int capacity) : base(capacity)
        {
        }
    }
}
