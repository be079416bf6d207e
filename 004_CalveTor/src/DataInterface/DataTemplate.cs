/*
 * Serializable holder for one data template. It keeps id, name, Url and Desc strings, indicator
 * lists for the statistics table and the stock filter, and quote indicators keyed by string. It
 * also holds the filter helper itself, a flag for whether the filter uses quote indicators, a
 * string list and an int Mark. It has no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using CalveTor.Data.Define;
using CalveTor.UI.Module.FilterManager;

namespace CalveTor.DataInterface
{
    /// <summary>
    /// 数据模板
    /// </summary>
    [Serializable]
    public class DataTemplate
    {
        public string TemplateId { get; set; }
        public string TemplateName { get; set; }
        public string Url { get; set; }
        public string Desc { get; set; }
        /// <summary>
        /// 统计表的指标列表
        /// </summary>
        public List<IndicatorEntity> IndicatorList { get; set; }
        /// <summary>
        /// 选股器过滤指标
        /// </summary>
        public List<IndicatorEntity> FilterIndicatorList { get; set; }
        public Dictionary<string, IndicatorEntity> QuoteIndicatorList { get; set; }
        public StockFilterHelper FilterHelper { get; set; }
        public bool IsFilterHasQuoteIndicator { get; set; }
        public List<string> PcList { get; set; }
        public int Mark { get; set; }
    }
}
