/*
 * Serializable holder of five strings describing one indicator, including its names, code,
 * description and a FileData text, with no behaviour of its own.
 */
using System;
using CalveTor;

namespace CalveTor.Data.Define
{
    [Serializable]
    public class IndicatorInfo
    {
        public string Name { get; set; }
        public string IndicatorName { get; set; }
        public string IndicatorCode { get; set; }
        public string Desc { get; set; }
        public string FileData { get; set; }

        public IndicatorInfo()
        {
        }
    }
}
