/*
 * Checks that computed columns added to a browser table are evaluated row by row from the
 * indicator columns the table already holds. Two expressions that refer to those columns as
 * #number are appended. Each row's last four cells are then compared with the same formulas
 * recomputed in C#.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.BackAnalysis;
using CalveTor.UI.Module.FilterManager;
using CalveTor.Data.Define;
using Xunit;

public partial class BrowserJobTests
{
    [Fact]
    public void ColumnExpressionIsComputedFromTheHeldValuesOfEachRow()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser, "BKI1", new[] { "BKI1001" }, new[] { Open_, Close }, new[] { "101002", "101002" });
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            var held = table.IndicatorColNoDict;
            // The lowest and highest held column numbers stand for the two indicators filled
            // above, Open_ and Close.
            int a = held.Keys.Min(), b = held.Keys.Max();
            var express = new RaRdExpress { Header = "算式", ColumnNoExpress = $"(#{a}+#{b})*2-abs(#{a}/#{b})", ColNoIndDict = held };
            var square = new RaRdExpress { Header = "平方", ColumnNoExpress = $"(#{a}-#{b}*2)^2", ColNoIndDict = held };
            // Both expressions go in one call, with no null-value rules given, so they are
            // appended after the two indicator cells in the order of the list.
            Page.Call(table, "BackAnalysisContainer_AddRaOrRdColumn", new List<RaRdExpress> { express, square }, new Dictionary<string, NullValueType>());
            foreach (var row in chart.RowList)
            {
                // The last four cells are the two indicator values followed by the two computed
                // columns. They are parsed with the invariant culture so that the decimal point
                // does not depend on the machine.
                var cells = row.CellList.Skip(row.CellList.Count - 4).Select(c => double.Parse(c.CellValue, NumberStyles.Any, CultureInfo.InvariantCulture)).ToArray();
                // For example, 10 and 4 give (14)*2-2.5 = 25.5. An absolute tolerance of 0.05
                // allows for rounding in the displayed value.
                Assert.Equal((cells[0] + cells[1]) * 2 - Math.Abs(cells[0] / cells[1]), cells[2], 0.05);
                // The square is checked as a ratio within 1%. For example, 10 and 4 give (10-8)^2
                // = 4, so any cell between 3.96 and 4.04 passes.
                Assert.InRange(cells[3] / Math.Pow(cells[0] - cells[1] * 2, 2), 0.99, 1.01);
            }
        });
    }
}
