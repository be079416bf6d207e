/*
 * Result of ProfitService.GetProfitInfo: the lowest and highest profit found, the collected
 * balance prices, and flags for profit that is unbounded above or below in the last open price
 * section.
 */
using System.Collections.Generic;
using CalveTor.Data.Define;

namespace CalveTor.DataInterface
{
    public class ProfitInfo
    {
        public decimal Max { get; set; }
        public decimal Min { get; set; }
        public List<decimal> BalnaceList { get; set; }
        public bool IsPositiveInfinity { get; set; }
        public bool IsNegativeInfinity { get; set; }
    }
}
