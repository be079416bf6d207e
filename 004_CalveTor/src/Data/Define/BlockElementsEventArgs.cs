using System;
using System.Collections.Generic;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// 板块成分返回的事件参数
    /// </summary>
    public class BlockElementsEventArgs : EventArgs
    {
        /// <summary>
        /// 发起请求的图表ID
        /// </summary>
        public uint ChartId { get; set; }

        /// <summary>
        /// 请求标识（如模板请求为“template”）
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 板块代码
        /// </summary>
        public string BlockCode { get; set; }

        /// <summary>
        /// 板块成分
        /// </summary>
        public List<StockEntity> StockList { get; set; }

        /// <summary>
        /// 板块分类代码
        /// </summary>
        public List<string> PcategoryList { get; set; }

        /// <summary>
        /// 是否组合
        /// </summary>
        public bool IsCombina { get; set; }

        /// <summary>
        /// 组合成分的类型
        /// </summary>
        public string CombinaElmentType { get; set; }
    }
}
