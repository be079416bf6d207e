using System.Linq;
using CalveTor.Data.DataCore;
using CalveTor.UI.Module.Analysis;
using Xunit;

public partial class BrowserJobTests
{
    [Fact]
    public void AuthorityIndicatorStaysRefusedWhileTheOthersGetValues()
    {
        const string Industry = "100000000000104";
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser, "BKI1", new[] { "BK0001" }, new[] { Name, Close }, new[] { "101001", "101002" });
            Page.Call(browser, "AddIndicatorForTree", new[] { Industry }.ToList(), new[] { "101001" }.ToList(), false, true);
            Assert.True(Page.Pump(() => chart.ColumnList.Count(c => !c.Frozen) == 3), "indicator column");
            ((BrowserTableContainer)Page.Get(browser, "_tableContainer")).ExtractionDate(true);
            Page.Pump(() => false, 2);
            Assert.False(DataCore.CreateInstance().IsHasFundPermission(Industry));
            Assert.True(DataCore.CreateInstance().IsForbidIndicatorAndCode(chart.ColumnList.Last().IndicatorId, "600010.SH"));
            Assert.Equal("东海钢铁", chart.RowList[0].CellList[4].CellValue);
            Assert.True(string.IsNullOrEmpty(chart.RowList[0].CellList[6].CellValue) || chart.RowList[0].CellList[6].CellValue == "--", chart.RowList[0].CellList[6].CellValue);
        });
    }
}
