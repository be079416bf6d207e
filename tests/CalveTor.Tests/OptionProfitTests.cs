using System.Collections.Generic;
using CalveTor.Data.Define;
using CalveTor.DataInterface;
using Xunit;

public class OptionProfitTests
{
    static ProfitAnysis Leg(string id, BuySell side, GouGu kind, decimal strike, decimal premium)
    {
        return new ProfitAnysis { Id = id, BuySellType = side, GouGuType = kind, ExcePrice = strike, Price = premium, Unit = 1 };
    }

    static List<decimal> Prices(params decimal[] p) { return new List<decimal>(p); }

    [Fact]
    public void BullCallSpreadBreaksEvenAtLowStrikePlusNetPremium()
    {
        var legs = new List<ProfitAnysis> { Leg("a", BuySell.Buy, GouGu.Gou, 10, 2), Leg("b", BuySell.Sell, GouGu.Gou, 12, 1) };
        var info = new ProfitService().GetProfitInfo(legs, Prices(8, 10, 11, 12, 14));
        Assert.Equal(new List<decimal> { 11 }, info.BalnaceList);
        Assert.False(info.IsPositiveInfinity);
        Assert.False(info.IsNegativeInfinity);
    }

    [Fact]
    public void StraddleHasTwoBreakEvensAndOpenUpside()
    {
        var legs = new List<ProfitAnysis> { Leg("c", BuySell.Buy, GouGu.Gou, 10, 1), Leg("p", BuySell.Buy, GouGu.Gu, 10, 1) };
        var info = new ProfitService().GetProfitInfo(legs, Prices(5, 10, 15));
        Assert.Equal(new List<decimal> { 8, 12 }, info.BalnaceList);
        Assert.True(info.IsPositiveInfinity);
    }

    [Fact]
    public void NakedSoldCallIsOpenBelowAndWithoutPricesNothingIsFound()
    {
        var sold = new List<ProfitAnysis> { Leg("s", BuySell.Sell, GouGu.Gou, 10, 2) };
        var info = new ProfitService().GetProfitInfo(sold, Prices(5, 12, 20));
        Assert.True(info.IsNegativeInfinity);
        Assert.Equal(new List<decimal> { 12 }, info.BalnaceList);

        var none = new ProfitService().GetProfitInfo(sold, Prices());
        Assert.Empty(none.BalnaceList);
        Assert.Equal(decimal.MinValue, none.Max);
        Assert.Equal(decimal.MinValue, none.Min);
    }
}
