/*
 * Drives the RiskAnalysis and ProfitAnalysis modules with fixed data seeded into
 * IndicatorDataCore, each hosted on a bare WinForms Control. Their chart fields are read back
 * through Page.Get, and ProfitAnalysis also gets a field set by reflection. One test checks that
 * the summed line adds the legs' Greeks price by price. The other checks that the probability
 * curve is the log-normal density of the seeded closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.UI.Controls.SolveZa.CommonControls.Curve;
using CalveTor.UI.Module.Analysis.OptionCalc;
using Xunit;

public class RiskAnalysisTests
{
    /// <summary>
    /// Only Price, Delta and Gamma are set, which is all the two charts asserted below read.
    /// </summary>
    static OptionRiskIndicatorData Point(double price, double delta, double gamma)
    {
        return new OptionRiskIndicatorData { Price = price, Delta = delta, Gamma = gamma };
    }

    [Fact]
    public void DeltaCurveSumsTheLegsAtEachPrice()
    {
        // Both legs are stored under the ids that the OptionInfo entries passed to AddChartData
        // use.
        IndicatorDataCore.SetOptionRiskIndicator("risk-a", new OptionRiskIndicatorInfo { Id = "risk-a", RiskIndicatorDataList = new List<OptionRiskIndicatorData> { Point(3.0, 0.4, 0.2), Point(3.5, 0.7, 0.1) } });
        IndicatorDataCore.SetOptionRiskIndicator("risk-b", new OptionRiskIndicatorInfo { Id = "risk-b", RiskIndicatorDataList = new List<OptionRiskIndicatorData> { Point(3.0, -0.1, 0.05), Point(3.5, -0.3, 0.02) } });
        using (var host = new Control())
        {
            var risk = new RiskAnalysis(host);
            // The IsSum entry gives the single line asserted on each chart. At 3.0 the deltas add
            // to 0.4 + (-0.1) = 0.3 and at 3.5 to 0.7 + (-0.3) = 0.4. At 3.0 the gammas add to 0.2
            // + 0.05 = 0.25.
            risk.AddChartData(new List<OptionInfo> { new OptionInfo { Id = "risk-a" }, new OptionInfo { Id = "risk-b" }, new OptionInfo { Id = "sum", IsSum = true } });
            var delta = (DrawCurveChart)Page.Get(risk, "deltaChart");
            var points = Assert.Single(delta.CurveDataList.LineData).PointValue.ToDictionary(p => p.XValue, p => p.YValue);
            Assert.Equal(0.3, points[3.0], 9);
            Assert.Equal(0.4, points[3.5], 9);
            var gamma = ((DrawCurveChart)Page.Get(risk, "gammaChart")).CurveDataList.LineData[0].PointValue;
            Assert.Equal(0.25, gamma.Single(p => p.XValue == 3.0).YValue, 9);
        }
    }

    [Fact]
    public void ProbabilityChartIsTheLogNormalDensityOfTheUnderlyingsCloses()
    {
        DateTime start = new DateTime(2026, 1, 5);
        // The key is Code followed by StartDateTime as yyyy-MM-dd, matching what ProfitAnalysis is
        // given below. The closes are e^1, e^2 and e^3, so their logs are exactly 1, 2 and 3.
        IndicatorDataCore.SetOptionClosePriceData("DENS" + start.ToString("yyyy-MM-dd"), new List<double> { Math.Exp(1), Math.Exp(2), Math.Exp(3) });
        using (var host = new Control())
        {
            var profit = new ProfitAnalysis(host) { Code = "DENS", StartDateTime = start, ExcePrice = 7 };
            ((Dictionary<string, OptionInfo>)Page.Get(profit, "optionInfoDict"))["leg"] = new OptionInfo { Id = "leg" };
            // The private field curProFit is given one balance point, 5, so the curve is expected
            // to hold a point at x = 5 as well as at ExcePrice 7.
            profit.GetType().GetField("curProFit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(profit, new Profit { BalancePointList = new List<double> { 5 } });
            profit.BuiltChart();
            var curve = ((DrawCurveChart)Page.Get(profit, "probabilityChart")).CurveDataList;
            List<PointValue> points = Assert.Single(curve.LineData).PointValue;
            // The closes' logs are 1, 2, 3: mean 2, deviation 1.
            Func<double, double> density = x => Math.Exp(-Math.Pow(Math.Log(x) - 2, 2) / 2) / Math.Sqrt(2 * Math.PI);
            Assert.Equal(density(7), points.Single(p => p.XValue == 7).YValue, 12);
            Assert.Equal(density(5), points.Single(p => p.XValue == 5).YValue, 12);
            // The x range runs from e^(mean - 3 deviations) = e^(2 - 3) = e^-1 up to about e^(2 +
            // 3) = e^5.
            Assert.Equal(Math.Exp(2 - 3), points.Min(p => p.XValue), 6);
            Assert.True(points.Max(p => p.XValue) > Math.Exp(5) - 0.01);
        }
    }
}
