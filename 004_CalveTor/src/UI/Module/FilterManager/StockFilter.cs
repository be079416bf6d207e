/*
 * Declares a Serializable subclass of ExpressionFilterEntity that adds only auto-properties with
 * no logic: flags, integer ids and counts, and strings for bounds and operations, all set and read
 * by other code.
 */
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.FilterManager.Entity;
using System;

namespace CalveTor.UI.Module.FilterManager
{
    [Serializable]
    public class StockFilter : ExpressionFilterEntity
    {
        public bool IsCompareIndicator { get; set; }

        public int IndicatorId { get; set; }

        public string CompareIndicatorNo { get; set; }

        public int ComColNo { get; set; }

        public int CompareIndicatorId { get; set; }

        public string CompareIndicatorOperation { get; set; }

        public bool IsBetween { get; set; }

        public string StartValue { get; set; }

        public string EndValue { get; set; }

        public bool IsTop { get; set; }
        
        public bool IsBottom { get; set; }

        public int TopNum { get; set; }

        public string TopDoubleString { get; set; }
    }
}
