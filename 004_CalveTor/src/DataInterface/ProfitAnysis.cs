/*
 * One leg read by ProfitService: its side, its GouGu type, its exercise price, its premium (Price)
 * and its quantity (Unit). decimal.MinValue in Price or ExcePrice counts as unset.
 */
using CalveTor.Data.Define;

namespace CalveTor.DataInterface
{
    public class ProfitAnysis
    {
        public string Id { get; set; }
        public BuySell BuySellType { get; set; }
        public GouGu GouGuType { get; set; }
        public decimal ExcePrice { get; set; }
        public decimal Price { get; set; }
        public decimal Unit { get; set; }
    }
}
