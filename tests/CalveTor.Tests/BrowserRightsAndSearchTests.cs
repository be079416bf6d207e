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

    [Fact]
    public void SearchBoxAddsTheSecurityOfThePagesKindFoundByCodeOrPinyin()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=index");
            var chart = (CalveTor.UI.Module.Analysis.TableNew.TableChart)Page.Get(Page.Get(browser, "_tableContainer"), "tableChart");
            var box = (System.Windows.Forms.TextBox)Page.Get(Page.Get(browser, "newSearchTextBoxControl"), "blockTextBox");
            foreach (var text in new[] { "000001", "DHGT", "3990" })
            {
                box.Text = text;
                Page.Call(box, "OnKeyDown", new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Enter));
            }
            Assert.True(Page.Pump(() => chart.RowList.Count == 2), "rows found");
            Assert.Equal(new[] { "000001.SH 上证指数", "399001.SZ 深证成指" }, chart.RowList.Select(r => r.CellList[1].CellValue + " " + r.CellList[2].CellValue));
        });
    }
}
