/*
 * Checks two behaviours of the stock and index browser pages, both run on the UI thread through
 * OnUi and both waiting on results with Page.Pump. One test requests an authority indicator
 * together with a close indicator and checks which cells get values. The other types a code into
 * the search box and checks that the matching security is added.
 */
using System.Linq;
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
            var chart = Fill(browser, "BKI1", new[] { "BKI1001" }, new[] { Name }, new[] { "101001" });
            // The authority group is requested before the others, and replies come back in order.
            Page.Call(browser, "AddIndicatorForTree", new[] { Industry, Close }.ToList(), new[] { "101001", "101002" }.ToList(), false, true);
            ((BrowserTableContainer)Page.Get(browser, "_tableContainer")).ExtractionDate(true);
            // Column 6 is taken as the close value. Because replies come back in request order, a
            // real value there means the earlier authority reply has already been handled.
            Assert.True(Page.Pump(() => chart.RowList[0].CellList.Count > 6 && chart.RowList[0].CellList[6].CellValue != "--"), "close drawn");
            // Once the close value is drawn, column 5 must still show the "--" placeholder.
            Assert.Equal("--", chart.RowList[0].CellList[5].CellValue);
        });
    }

    [Fact]
    public void SearchBoxAddsTheSecurityOfThePagesKindFoundByItsCode()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=index");
            var chart = (CalveTor.UI.Module.Analysis.TableNew.TableChart)Page.Get(Page.Get(browser, "_tableContainer"), "tableChart");
            var box = (System.Windows.Forms.TextBox)Page.Get(Page.Get(browser, "newSearchTextBoxControl"), "blockTextBox");
            // The code is typed into the inner text box that the search control draws, and Enter
            // is sent through its protected OnKeyDown.
            box.Text = "000001";
            Page.Call(box, "OnKeyDown", new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Enter));
            Assert.True(Page.Pump(() => chart.RowList.Count == 1), "row found");
            // Cells 1 and 2 hold the code and the name. The page's kind is index, so the code
            // resolves to the Shanghai-listed index.
            Assert.Equal("000001.SH 上证指数", chart.RowList[0].CellList[1].CellValue + " " + chart.RowList[0].CellList[2].CellValue);
        });
    }
}
