/*
 * Holds two plain data types. TemplateBlockElementsEventArgs carries a chart ID and a Hashtable of
 * block information to event handlers. BrokerEntity holds a category, a code and a name, all as
 * strings.
 */
using System;
using CalveTor.UI.Module.Analysis.Tree;
using System.Collections;
using CalveTor.Data.DataPacket;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// 参数结对值
    /// </summary>
    public class TemplateBlockElementsEventArgs : EventArgs
    {
        private uint _chartId;
        /// <summary>
        /// 技术图表ID
        /// </summary>
        public uint ChartId
        {
            get { return _chartId; }
            set { _chartId = value; }
        }

        /// <summary>
        /// The Hashtable is untyped, so handlers must cast its keys and values themselves.
        /// </summary>
        private Hashtable _hashBlockAndElements;
        /// <summary>
        /// 板块信息
        /// </summary>
        public Hashtable HashBlockAndElements
        {
            get { return _hashBlockAndElements; }
            set { _hashBlockAndElements = value; }
        }

        /// <summary>
        /// 参数结对值
        /// </summary>
        /// <param name="chartId"></param>
        /// <param name="hashBlockAndElements"></param>
        public TemplateBlockElementsEventArgs(uint chartId, Hashtable hashBlockAndElements)
        {
            // Both values are stored as given, with no null check. The Hashtable reference is
            // shared, so changes made by a handler are visible to whoever raised the event.
            _chartId = chartId;
            _hashBlockAndElements = hashBlockAndElements;
        }
    }

    /// <summary>
    /// A plain holder with no validation; every field is null until it is assigned.
    /// </summary>
    public class BrokerEntity
    {
        private string _cat;

        public string Cat
        {
            get { return _cat; }
            set { _cat = value; }
        }

        private string _code;

        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

    }
}
