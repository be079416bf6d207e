/*
 * Checks ProfitService.GetProfitInfo against hand-worked expiry payoffs for legs of one unit each.
 * For each case it compares the break-even prices, the profit range and the flags for unbounded
 * gain or loss. The last case passes an empty price list.
 */
using System.Collections.Generic;
using CalveTor.Data.Define;
using CalveTor.DataInterface;
using Xunit;

public class OptionProfitTests
{
    /// <summary>
    /// Every leg gets Unit 1, so each expected figure below is the payoff of a single unit of each
    /// leg.
    /// </summary>
    static ProfitAnysis Leg(string id, BuySell side, GouGu kind, decimal strike, decimal premium)
    {
        return new ProfitAnysis { Id = id, BuySellType = side, GouGuType = kind, ExcePrice = strike, Price = premium, Unit = 1 };
    }

    static List<decimal> Prices(params decimal[] p) { return new List<decimal>(p); }

    [Fact]
    public void ExpiryProfitRangeAndBreakEvensOfSpreadsStraddlesAndSoldCalls()
    {
        // Bull call spread: the net premium 1 is the most lost, the strike gap less it the most won.
        var spread = new List<ProfitAnysis> { Leg("a", BuySell.Buy, GouGu.Gou, 10, 2), Leg("b", BuySell.Sell, GouGu.Gou, 12, 1) };
        var info = new ProfitService().GetProfitInfo(spread, Prices(8, 10, 11, 12, 14));
        Assert.Equal(new List<decimal> { 11 }, info.BalnaceList);
        Assert.Equal(-1, info.Min);
        Assert.Equal(1, info.Max);
        Assert.False(info.IsPositiveInfinity);
        Assert.False(info.IsNegativeInfinity);

        // The two legs bought at strike 10 cost 1 + 1 = 2 in all. So the break-evens sit 2 on
        // either side of the strike, at 8 and 12, and the floor of -2 is the whole premium paid.
        var straddle = new List<ProfitAnysis> { Leg("c", BuySell.Buy, GouGu.Gou, 10, 1), Leg("p", BuySell.Buy, GouGu.Gu, 10, 1) };
        info = new ProfitService().GetProfitInfo(straddle, Prices(5, 10, 15));
        Assert.Equal(new List<decimal> { 8, 12 }, info.BalnaceList);
        Assert.Equal(-2, info.Min);
        Assert.True(info.IsPositiveInfinity);

        // Selling the one leg for 2 earns at most that premium. Break-even is 10 + 2 = 12, and the
        // loss has no bound, hence IsNegativeInfinity.
        var sold = new List<ProfitAnysis> { Leg("s", BuySell.Sell, GouGu.Gou, 10, 2) };
        info = new ProfitService().GetProfitInfo(sold, Prices(5, 12, 20));
        Assert.True(info.IsNegativeInfinity);
        Assert.Equal(2, info.Max);
        Assert.Equal(new List<decimal> { 12 }, info.BalnaceList);

        // With no prices to evaluate, the result reports no break-evens and leaves both Max and
        // Min at decimal.MinValue, not zero.
        var none = new ProfitService().GetProfitInfo(sold, Prices());
        Assert.Empty(none.BalnaceList);
        Assert.Equal(decimal.MinValue, none.Max);
        Assert.Equal(decimal.MinValue, none.Min);
    }
}
