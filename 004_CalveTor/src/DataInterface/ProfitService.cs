/*
 * Computes a profit profile for a set of legs over a price axis. GetProfitInfo first runs Express,
 * which sorts the legs into four groups by side and GouGu type. Express also stores two signed
 * payoff terms per leg and returns the distinct exercise prices in ascending order. Those prices
 * cut the axis into sections that start at 0, and the last section has no upper end. For each
 * section, GetBetween selects the order prices that fall inside it. SectionBalance then evaluates
 * the linear profit at those prices, updates Max and Min through JuageMaxMin, and collects balance
 * prices. All of this runs on fields that are rebuilt at the start of every GetProfitInfo call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalveTor.Data.Define;

namespace CalveTor.DataInterface
{
    public class ProfitService:IDisposable
    {
        /// <summary>
        /// Result of the current GetProfitInfo call; SectionBalance and JuageMaxMin write into it.
        /// </summary>
        ProfitInfo profitInfo = null;
        /// <summary>
        /// Filled by Express, and each group only ever uses one fixed key: buy Gou uses 1, sell Gou
        /// 2, buy Gu 3 and sell Gu 4. So a Count above zero means that group has legs.
        /// </summary>
        Dictionary<int, List<ProfitAnysis>> buyGuoDict = null;
        Dictionary<int, List<ProfitAnysis>> buyGuDict = null;
        Dictionary<int, List<ProfitAnysis>> sellGuoDict = null;
        Dictionary<int, List<ProfitAnysis>> sellGuDict = null;
        /// <summary>
        /// Per-leg terms keyed by Id and already signed by side. constDict holds the payoff when
        /// the leg is not exercised, and xDict holds the term used when it is.
        /// </summary>
        Dictionary<string, decimal> constDict = null;
        Dictionary<string, decimal> xDict = null;

        /// <summary>
        /// 获取收益数据
        /// </summary>
        /// <param name="profitAnysList"></param>
        /// <param name="orderPriceList"></param>
        /// <returns></returns>
        public ProfitInfo GetProfitInfo(List<ProfitAnysis> profitAnysList, List<decimal> orderPriceList)
        {
            // Max and Min start at decimal.MinValue, which JuageMaxMin reads as not set yet. With
            // no legs or no order prices they stay at that value.
            profitInfo = new ProfitInfo()
            {
                Max = decimal.MinValue,
                Min = decimal.MinValue,
                BalnaceList = new List<decimal>()
            };

            // New dictionaries on each call, so nothing from an earlier call carries over, and a
            // disposed instance can be used again.
            buyGuoDict = new Dictionary<int, List<ProfitAnysis>>();
            buyGuDict = new Dictionary<int, List<ProfitAnysis>>();
            sellGuoDict = new Dictionary<int, List<ProfitAnysis>>();
            sellGuDict = new Dictionary<int, List<ProfitAnysis>>();
            constDict = new Dictionary<string, decimal>();
            xDict = new Dictionary<string, decimal>();

            // For example, exercise prices 20, 10 and 10 give [10, 20]. The loop then scans the
            // sections [0,10) and [10,20), and the call after the loop scans from 20 upward.
            List<decimal> goupPointList = Express(profitAnysList);
            decimal startValue;
            startValue = decimal.Zero;

            List<decimal> pList;

            for (int i = 0; i < goupPointList.Count; i++)
            {
                decimal endValue = goupPointList[i];
                // Only order prices inside the section are evaluated. The section bounds are also
                // passed so SectionBalance can use them for Max and Min and to accept balance
                // prices.
                pList = GetBetween(startValue, endValue, orderPriceList);
                SectionBalance(startValue, endValue, pList);
                startValue = endValue;
            }

            // decimal.MinValue as endValue marks the last section as unbounded above, both in
            // GetBetween and in SectionBalance.
            pList = GetBetween(startValue, decimal.MinValue, orderPriceList);
            SectionBalance(startValue, decimal.MinValue, pList);

            return profitInfo;
        }
        /// <summary>
        /// 划分区间
        /// </summary>
        /// <param name="profitAnysList"></param>
        /// <returns></returns>
        private List<decimal> Express(List<ProfitAnysis> profitAnysList)
        {
            List<decimal> pointList = new List<decimal>();

            foreach (ProfitAnysis var in profitAnysList)
            {
                // Buy legs carry a sign of -1 so that the premium paid (and an exercised strike)
                // is a cost to the position's total profit.
                int unit = var.BuySellType == BuySell.Buy ? -1 : 1;

                // A Gou leg counts as exercised at or above ExcePrice and any other leg below it
                // (see SectionBalance). That is why the strike enters xDict with opposite signs in
                // the two branches.
                if (var.GouGuType == GouGu.Gou)//多头
                {
                    if (var.BuySellType == BuySell.Buy)
                    {
                        if (buyGuoDict.ContainsKey(1))
                        {
                            buyGuoDict[1].Add(var);
                        }
                        else
                        {
                            buyGuoDict[1] = new List<ProfitAnysis>()
                            {
                                var
                            };
                        }
                    }
                    else
                    {
                        if (sellGuoDict.ContainsKey(2))
                        {
                            sellGuoDict[2].Add(var);
                        }
                        else
                        {
                            sellGuoDict[2] = new List<ProfitAnysis>() { var };
                        }
                    }

                    // constDict holds the leg's payoff when not exercised: the premium, times -1
                    // for a buy leg. A Price of decimal.MinValue counts as 0.
                    decimal constPrice = decimal.Zero;
                    if (var.Price != decimal.MinValue)
                        constPrice = var.Price;

                    constDict[var.Id] = constPrice * unit;

                    // For a call, xDict holds premium plus exercise price; e.g. premium 2 and
                    // strike 10 give -12, or 12 for a sell leg.
                    if (var.ExcePrice != decimal.MinValue)
                        constPrice += var.ExcePrice;

                    xDict[var.Id] = constPrice * unit;
                }
                else//空头
                {
                    if (var.BuySellType == BuySell.Buy)
                    {
                        if (buyGuDict.ContainsKey(3))
                        {
                            buyGuDict[3].Add(var);
                        }
                        else
                        {
                            buyGuDict[3] = new List<ProfitAnysis>() { var };
                        }
                    }
                    else
                    {
                        if (sellGuDict.ContainsKey(4))
                        {
                            sellGuDict[4].Add(var);
                        }
                        else
                        {
                            sellGuDict[4] = new List<ProfitAnysis>() { var };
                        }
                    }

                    decimal constPrice = decimal.Zero;
                    if (var.Price != decimal.MinValue)
                        constPrice = var.Price;

                    constDict[var.Id] = constPrice * unit;

                    // For a Gu leg the strike is subtracted. For example, premium 2 and exercise
                    // price 10 give (2 - 10) * -1 = 8 for a buy leg. With the net count of -1 that
                    // SectionBalance uses for it, the profit is 8 - x, that is 10 - x - 2.
                    if (var.ExcePrice != decimal.MinValue)
                        constPrice -= var.ExcePrice;

                    xDict[var.Id] = constPrice * unit;
                }

                //放入区间点
                if (pointList.Contains(var.ExcePrice))
                {

                }
                else
                {
                    // An exercise price shared by several legs is kept once, so it marks a single
                    // section boundary.
                    pointList.Add(var.ExcePrice);
                }
            }
            //对区间排序
            pointList.Sort();
            return pointList;
        }

        /// <summary>
        /// Returns the values of pList in [startValue, endValue), or every value from startValue
        /// upward when endValue is decimal.MinValue. Values below startValue are skipped, but the
        /// first value at or above endValue ends the scan, which assumes pList is in ascending
        /// order.
        /// </summary>
        private List<decimal> GetBetween(decimal startValue, decimal endValue, List<decimal> pList)
        {
            List<decimal> currentPoinList = new List<decimal>();

            foreach (decimal val in pList)
            {
                if (val < startValue)
                    continue;

                if (val >= endValue && endValue != decimal.MinValue)
                {
                    break;
                }
                currentPoinList.Add(val);
            }
            return currentPoinList;
        }

        /// <summary>
        /// 分区间计算结余
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="pList"></param>
        private void SectionBalance(decimal startValue, decimal endValue, List<decimal> pList)
        {
            // Each order price x is handled on its own. The groups are visited in a fixed order
            // (buy Gou, buy Gu, sell Gou, sell Gu), and each adds its legs to one running line,
            // unitPrice + price * netCount. Only the last non-empty group evaluates that line.
            foreach (decimal x in pList)
            {
                // Tracks whether an exercised leg leaves a non-zero net count; when it ends false,
                // no balance price is recorded for this x.
                bool isHasTarget = false;
                // decimal.MinValue in unitPrice and in the counts means nothing has been added
                // yet, so the first term is assigned instead of being added to that value.
                decimal unitPrice = decimal.MinValue;
                decimal retValue = decimal.MinValue;
                bool isBuyGuoEx = false;
                decimal buyGuoCount = decimal.MinValue;

                if (buyGuoDict.ContainsKey(1))//多头买
                {
                    // This group evaluates the line only when it is the sole group with legs.
                    bool isOnlyTarget = buyGuDict.Count == 0 && sellGuoDict.Count == 0 && sellGuDict.Count == 0;
                    int i = 0;

                    foreach (var var in buyGuoDict[1])
                    {
                        i++;
                        decimal unit = var.Unit;
                        // At x equal to the exercise price, a Gou leg already counts as exercised.
                        bool isEx = x >= var.ExcePrice;

                        if (isEx)
                        {
                            isBuyGuoEx = true;
                            isHasTarget = true;
                            buyGuoCount = buyGuoCount == decimal.MinValue ? unit : buyGuoCount + unit;
                            // For an exercised buy Gou leg with premium 2, exercise price 10 and
                            // Unit 1, this adds -12 to unitPrice and 1 to the count, giving a
                            // profit of x - 12. Unexercised, the same leg adds only -2.
                            unitPrice = unitPrice == decimal.MinValue ? xDict[var.Id] * unit : unitPrice + xDict[var.Id] * unit;

                            if (endValue == decimal.MinValue)
                            {
                                profitInfo.IsPositiveInfinity = true;
                            }
                        }
                        else
                        {
                            unitPrice = unitPrice == decimal.MinValue ? constDict[var.Id] * unit : unitPrice + constDict[var.Id] * unit;
                        }

                        decimal totalCount = decimal.Zero;

                        if (isBuyGuoEx)
                            totalCount = buyGuoCount;

                        // Evaluated once, after the group's last leg, so every leg of the group is
                        // already in unitPrice.
                        if (isOnlyTarget && i == buyGuoDict[1].Count)//只有一个目标股
                        {
                            // Inside a section the profit is linear, so its extremes lie at the
                            // bounds. The end bound is skipped for the open last section.
                            retValue = unitPrice + startValue * totalCount;
                            //提取最大最小
                            JuageMaxMin(profitInfo, retValue);

                            if (endValue != decimal.MinValue)
                            {
                                retValue = unitPrice + endValue * totalCount;
                                //提取最大最小
                                JuageMaxMin(profitInfo, retValue);
                            }
                            // After evaluation, unitPrice holds the ratio unitPrice / count, for
                            // example -12 / 1 = -12. Its absolute value, 12, is where x - 12
                            // crosses zero, and it is checked against the section further below.
                            if (totalCount != decimal.Zero)
                                unitPrice = unitPrice / totalCount;
                        }
                    }
                }

                bool isBuyGuEx = false;
                decimal buyGuCount = decimal.MinValue;
                if (buyGuDict.ContainsKey(3))//空头买
                {
                    int i = 0;

                    foreach (var var in buyGuDict[3])
                    {
                        i++;
                        decimal unit = var.Unit;
                        // A Gu leg is exercised only strictly below its exercise price.
                        bool isEx = x < var.ExcePrice;

                        if (isEx)
                        {
                            isBuyGuEx = true;
                            isHasTarget = true;
                            buyGuCount = buyGuCount == decimal.MinValue ? unit : buyGuCount + unit;
                            unitPrice = unitPrice == decimal.MinValue ? xDict[var.Id] * unit : unitPrice + xDict[var.Id] * unit;
                        }
                        else
                        {
                            unitPrice = unitPrice == decimal.MinValue ? constDict[var.Id] * unit : unitPrice + constDict[var.Id] * unit;
                        }

                        decimal totalCount = decimal.Zero;
                        // The net count is rebuilt from every group seen so far: exercised buy Gou
                        // legs add to it and exercised buy Gu legs subtract from it.
                        if (isBuyGuoEx)
                            totalCount += buyGuoCount;
                        if (isBuyGuEx)
                            totalCount -= buyGuCount;

                        // A net count of zero after the group's last leg means the line is flat,
                        // so the flags are cleared and no balance price is taken.
                        if (totalCount == decimal.Zero && i == buyGuDict[3].Count)
                        {
                            isBuyGuoEx = false;
                            isBuyGuEx = false;
                            isHasTarget = false;
                        }

                        retValue = unitPrice + startValue * totalCount;

                        // When a sell group has legs, evaluation is left to that later group.
                        if (sellGuoDict.Count > 0 || sellGuDict.Count > 0)
                        {

                        }
                        else
                        {
                            if (i == buyGuDict[3].Count)
                            {
                                //提取最大最小
                                JuageMaxMin(profitInfo, retValue);

                                if (endValue != decimal.MinValue)
                                {
                                    retValue = unitPrice + endValue * totalCount;
                                    //提取最大最小
                                    JuageMaxMin(profitInfo, retValue);
                                }
                                if (totalCount != decimal.Zero)
                                    unitPrice = unitPrice / totalCount;
                            }
                        }
                    }
                }

                bool isSellGuoEx = false;
                decimal sellGuoCount = decimal.MinValue;

                if (sellGuoDict.ContainsKey(2))//多头卖
                {
                    int i = 0;

                    foreach (var var in sellGuoDict[2])
                    {
                        i++;
                        decimal unit = var.Unit;
                        bool isEx = x >= var.ExcePrice;

                        if (isEx)
                        {
                            isSellGuoEx = true;
                            isHasTarget = true;
                            sellGuoCount = sellGuoCount == decimal.MinValue ? unit : sellGuoCount + unit;
                            unitPrice = unitPrice == decimal.MinValue ? xDict[var.Id] * unit : unitPrice + xDict[var.Id] * unit;
                        }
                        else
                        {
                            unitPrice = unitPrice == decimal.MinValue ? constDict[var.Id] * unit : unitPrice + constDict[var.Id] * unit;
                        }

                        decimal totalCount = decimal.Zero;

                        if (isBuyGuoEx)
                            totalCount += buyGuoCount;

                        if (isBuyGuEx)
                            totalCount -= buyGuCount;

                        // Exercised sell Gou legs subtract their count, so a net short Gou
                        // position makes the line fall as the price rises.
                        if (isSellGuoEx)
                            totalCount -= sellGuoCount;

                        // In the open last section, the sign of the net count sets both flags.
                        // This replaces the value the buy Gou group may have set.
                        if (endValue == decimal.MinValue)
                        {
                            profitInfo.IsPositiveInfinity = totalCount > decimal.Zero;
                            profitInfo.IsNegativeInfinity = totalCount < decimal.Zero;
                        }

                        if (totalCount == decimal.Zero && i == sellGuoDict[2].Count)
                        {
                            isBuyGuoEx = false;
                            isBuyGuEx = false;
                            isSellGuoEx = false;
                            isHasTarget = false;
                        }

                        // The line is evaluated here only when no sell Gu legs follow.
                        if (sellGuDict.Count == 0 && i == sellGuoDict[2].Count)
                        {
                            retValue = unitPrice + startValue * totalCount;
                            //提取最大最小
                            JuageMaxMin(profitInfo, retValue);

                            if (endValue != decimal.MinValue)
                            {
                                retValue = unitPrice + endValue * totalCount;
                                //提取最大最小
                                JuageMaxMin(profitInfo, retValue);
                            }

                            if (sellGuDict.Count == 0 && totalCount != decimal.Zero)
                                unitPrice = unitPrice / totalCount;
                        }
                    }
                }

                bool isSellGuEx = false;
                decimal sellGuCount = decimal.MinValue;

                if (sellGuDict.ContainsKey(4))//空头卖
                {
                    int i = 0;

                    foreach (var var in sellGuDict[4])
                    {
                        i++;
                        decimal unit = var.Unit;
                        // A sell Gu leg is exercised below its exercise price and adds its count
                        // back, which matches a profit of premium - strike + x per unit.
                        bool isEx = x < var.ExcePrice;

                        if (isEx)
                        {
                            isSellGuEx = true;
                            sellGuCount = sellGuCount == decimal.MinValue ? unit : sellGuCount + unit;
                            // An exercised sell Gu leg clears the unbounded-profit flag, whatever
                            // the section.
                            profitInfo.IsPositiveInfinity = false;
                            unitPrice = unitPrice == decimal.MinValue ? xDict[var.Id] * unit : unitPrice + xDict[var.Id] * unit;
                        }
                        else
                        {
                            unitPrice = unitPrice == decimal.MinValue ? constDict[var.Id] * unit : unitPrice + constDict[var.Id] * unit;
                        }

                        decimal totalCount = decimal.Zero;
                        if (isBuyGuoEx)
                            totalCount += buyGuoCount;

                        if (isSellGuoEx)
                            totalCount -= sellGuoCount;

                        if (isBuyGuEx)
                            totalCount -= buyGuCount;

                        if (isSellGuEx)
                            totalCount += sellGuCount;

                        // Set from the final net count alone, replacing whatever the earlier
                        // groups left in this flag.
                        isHasTarget = totalCount != decimal.Zero;

                        // As the last group, sell Gu evaluates after its final leg whenever it has
                        // legs.
                        if (i == sellGuDict[4].Count)
                        {
                            retValue = unitPrice + startValue * totalCount;
                            //提取最大最小
                            JuageMaxMin(profitInfo, retValue);

                            if (endValue != decimal.MinValue)
                            {
                                retValue = unitPrice + endValue * totalCount;
                                //提取最大最小
                                JuageMaxMin(profitInfo, retValue);
                            }
                            if (totalCount != decimal.Zero)
                                unitPrice = unitPrice / totalCount;
                        }
                    }
                }

                // The balance price is the absolute value of the ratio and is kept only if it lies
                // inside the section. For example, 12 is kept for [10,20) but dropped for [0,10).
                if (isHasTarget)
                {
                    unitPrice = Math.Abs(unitPrice);
                    // A value exactly at startValue or endValue passes. For the open last section
                    // only the lower bound is checked.
                    if (unitPrice > endValue && endValue != decimal.MinValue || unitPrice < startValue)
                        unitPrice = decimal.MinValue;
                }
                else
                {
                    unitPrice = decimal.MinValue;
                }

                if (unitPrice != decimal.MinValue)
                {
                    // A price found again from another order price or another section is stored
                    // once.
                    if (!profitInfo.BalnaceList.Contains(unitPrice))
                        profitInfo.BalnaceList.Add(unitPrice);
                }
            }
        }

        /// <summary>
        /// Widens Min and Max to include dou. A field still at decimal.MinValue takes dou directly.
        /// </summary>
        private void JuageMaxMin(ProfitInfo pf, decimal dou)
        {
            if (pf.Min == decimal.MinValue)
            {
                pf.Min = dou;
            }
            else
            {
                if (pf.Min > dou)
                    pf.Min = dou;
            }

            if (pf.Max == decimal.MinValue)
            {
                pf.Max = dou;
            }
            else
            {
                if (pf.Max < dou)
                    pf.Max = dou;
            }
        }

        /// <summary>
        /// Drops the references to the working state; the next GetProfitInfo call creates it all
        /// again.
        /// </summary>
        public void Dispose()
        {
            profitInfo = null;
            buyGuoDict = null;
            buyGuDict = null;
            sellGuoDict = null;
            sellGuDict = null;
            constDict = null;
            xDict = null;
        }
    }
}
