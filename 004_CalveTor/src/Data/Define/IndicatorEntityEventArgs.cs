/*
 * TemplateBlockElementsEventArgs-style event data: IndicatorEntityEventArgs carries a chart ID
 * together with a list of IndicatorEntityEx. Each IndicatorEntityEx wraps an IndicatorEntity with
 * an integer ID and an order index. All members are plain get/set storage with no validation.
 */
using System;
using System.Collections.Generic;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// 参数结对值
    /// </summary>
    public class IndicatorEntityEventArgs : EventArgs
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
        /// The list is stored by reference. Adding to it or removing from it in a handler changes
        /// the sender's list too.
        /// </summary>
        private List<IndicatorEntityEx> _indicatorExList;

        /// <summary>
        /// 技术指标
        /// </summary>
        public List<IndicatorEntityEx> IndicatorExList
        {
            get { return _indicatorExList; }
            set { _indicatorExList = value; }
        }

        /// <summary>
        /// 参数结对值
        /// </summary>
        /// <param name="chartId"></param>
        /// <param name="indicatorList"></param>
        public IndicatorEntityEventArgs(uint chartId, List<IndicatorEntityEx> indicatorList)
        {
            // Neither the list nor its items are copied, and a null list is accepted.
            _chartId = chartId;
            _indicatorExList = indicatorList;
        }
    }

    /// <summary>
    /// 自定义技术指标
    /// </summary>
    public class IndicatorEntityEx
    {
        #region 属性

        private int _customerIndicatorId;

        /// <summary>
        /// 指标ID
        /// </summary>
        public int CustomerIndicatorId
        {
            get { return _customerIndicatorId; }
            set { _customerIndicatorId = value; }
        }

        /// <summary>
        /// Nothing in this type sorts by this index; any ordering must be done by the code that
        /// reads it.
        /// </summary>
        private int _indicatorIndex;

        /// <summary>
        /// 顺序ID
        /// </summary>
        public int IndicatorIndex
        {
            get { return _indicatorIndex; }
            set { _indicatorIndex = value; }
        }

        /// <summary>
        /// Stays null until it is assigned, so readers must check it before use.
        /// </summary>
        private IndicatorEntity _indicatorEntity;
        /// <summary>
        /// 自定义技术
        /// </summary>
        public IndicatorEntity CustomerIndicatorEntity
        {
            get { return _indicatorEntity; }
            set { _indicatorEntity = value; }
        }

        #endregion
    }
}
