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

        /// <summary>
        /// Chart whose children these are (null for a control's list): a chart added here without
        /// a parent chart gets it as ParentChartBase, and with it the host control.
        /// </summary>
        public ChartBase Owner { get; set; }

        public new void Add(T item)
        {
            base.Add(item);
            ChartBase chart = item as ChartBase;
            if (chart != null && Owner != null && chart.ParentChartBase == null && chart != Owner)
                chart.ParentChartBase = Owner;
        }
    }
}
