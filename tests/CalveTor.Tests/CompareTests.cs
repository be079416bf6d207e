using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using CalveTor.Data.Define;
using Xunit;
using Xunit.Abstractions;

[Collection("calculator windows")]
public class CompareTests
{
    readonly ITestOutputHelper output;
    public CompareTests(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void FinancialCompareFetchesReportValuesOfTheAddedStock()
    {
        Form form;
        object compare = Page.Open("type=FinacialCompare", "FinacialCompare", out form);
        using (form)
        {
            object block = Page.Get(compare, "comBlock");
            Page.Call(block, "SecuAsst_AddBlockEvent", new StockEntity { StockCode = "600010.SH", StockName = "东海钢铁", CategoryCode = 1, PublishCode = 1000001001, InnerCode = "1000001001" });
            Page.Call(compare, "_mainIndexTree_OnAddIndicator", new List<string> { "100000000000401" }, new List<string> { "10100401" });
            Page.Pump(() => false, 4);
            Page.Call(compare, "_hbuttons_ButtonClick", "GetData");
            Page.Pump(() => false, 6);
            Process.Start("import", "-window root /tmp/h004jobs2/fincmp.png").WaitForExit();
            object table = Page.Get(compare, "table");
            output.WriteLine("ind " + (Page.Get(table, "indicatorList") ?? "null"));
            Assert.True(false, "see");
        }
    }
}
