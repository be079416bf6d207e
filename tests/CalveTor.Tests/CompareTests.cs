using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using Xunit;

[Collection("calculator windows")]
public class CompareTests
{
    [Fact]
    public void FinancialCompareFetchesTheReportValueOfTheAddedStock()
    {
        Form form;
        object compare = Page.Open("type=FinacialCompare", "FinacialCompare", out form);
        using (form)
        {
            Page.Call(Page.Get(compare, "comBlock"), "SecuAsst_AddBlockEvent",
                new StockEntity { StockCode = "600010.SH", StockName = "东海钢铁", CategoryCode = 1, PublishCode = 1000001001, InnerCode = "1000001001" });
            Page.Call(compare, "_mainIndexTree_OnAddIndicator", new List<string> { "100000000000401" }, new List<string> { "10100401" });
            object table = Page.Get(compare, "table");
            Assert.True(Page.Pump(() => ((List<IndicatorEntity>)Page.Get(table, "indicatorList")).Count == 1), "indicator not added");

            Page.Call(compare, "_hbuttons_ButtonClick", "GetData");
            const string key = "600010.SH2025-12-31100000000000401";
            Assert.True(Page.Pump(() => IndicatorTableDataCore.DoubleDataDict.ContainsKey(key)), "no value");
            Assert.Equal(12239995354d, IndicatorTableDataCore.DoubleDataDict[key]);
        }
    }
}
