/*
 * Covers the local debt page's macro chart within BrowserJobTests. LocalDebtChart opens the page,
 * waits until four tree nodes are checked, adds two indicators, asks for data, switches to the
 * macro sheet and waits until the main pane holds eight non-empty curves. The tests then check
 * plotted points against DailyCloses, save and reopen a template carrying a text label, and use
 * the up-and-down layout. Page's reflection helpers reach private fields and methods, and Pump
 * waits for each step that completes later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Tree;
using Xunit;

public partial class BrowserJobTests
{
    const string DebtBalance = "100000000119001", DebtIssued = "100000000119003";

    /// <summary>The local debt page with the two indicators of the regions of 全国 drawn on its macro chart; its panes.</summary>
    static IDictionary LocalDebtChart(out CalveTor.UI.Module.Analysis.StockBrowserContainer page)
    {
        var browser = page = Open("type=browser&modType=localdebt");
        // The page checks 全国 when its tree comes; its regions are checked as they arrive.
        var tree = (CalveTorTreeChart)Page.Get(Page.Get(browser, "_mainBlockTree"), "_blockTree");
        Assert.True(Page.Pump(() => tree.GetAllCheckedNode().Count == 4), "regions of 全国 checked");
        // Both indicators are added with the same second code. Two unfrozen columns confirm they
        // were added before data is requested.
        Page.Call(browser, "AddIndicatorForTree", new List<string> { DebtBalance, DebtIssued }, new List<string> { "119007001001", "119007001001" }, false, true);
        var chart = (CalveTor.UI.Module.Analysis.TableNew.TableChart)Page.Get(Page.Get(browser, "_tableContainer"), "tableChart");
        Assert.True(Page.Pump(() => chart.ColumnList.Count(c => !c.Frozen) == 2), "indicator columns");
        Assert.Empty(Answering(() => Page.Call(browser, "HbuttonsBtnClick", "GetData")));
        // The macroChart field is set only some time after GetData, so it is polled before use.
        Assert.True(Page.Pump(() => Page.Get(browser, "macroChart") != null), "editor made");
        var sheets = Page.Get(browser, "_hTabSheet");
        // SheetCurrentId is set through reflection on the sheet control's runtime type.
        sheets.GetType().GetProperty("SheetCurrentId").SetValue(sheets, "macroshape");
        var panes = (IDictionary)Page.Get(Page.Get(Page.Get(browser, "macroChart"), "chartManger"), "panes");
        var pane = (ZedGraph.GraphPane)panes[EmChart.ChartControl.PanelLoc.Main];
        // Eight curves are 4 checked regions times 2 indicators, and each must have points before
        // the panes are returned.
        Assert.True(Page.Pump(() => pane.CurveList.Count == 8 && pane.CurveList.All(c => c.Points.Count > 0)), "series of 4 regions x 2 indicators");
        return panes;
    }

    [Fact]
    public void LocalDebtChartDrawsTheCheckedRegionsSeriesAndSavesWithTheTemplate()
    {
        OnUi(() =>
        {
            CalveTor.UI.Module.Analysis.StockBrowserContainer browser;
            var pane = (ZedGraph.GraphPane)LocalDebtChart(out browser)[EmChart.ChartControl.PanelLoc.Main];
            var shanghai = pane.CurveList.Single(c => c.Label.Text == "上海市:地方政府债务余额");
            // Points are sorted by X so they line up in order with DailyCloses' keys. Each key's
            // first seven characters must equal the point's date formatted yyyy-MM, and the key's
            // value must equal the point's Y.
            var points = Enumerable.Range(0, shanghai.Points.Count).Select(i => shanghai.Points[i]).OrderBy(p => p.X).ToList();
            var balances = DailyCloses("310000");
            Assert.Equal(balances.Keys.Select(d => d.Substring(0, 7)), points.Select(p => ZedGraph.XDate.XLDateToDateTime(p.X).ToString("yyyy-MM")));
            Assert.Equal(balances.Values, points.Select(p => p.Y));

            // Flattens the saved LocalDebt templates, skipping null groups and null dictionaries,
            // so a missing entry yields an empty list instead of throwing.
            Func<List<Template>> templates = () =>
            {
                var all = SerializeFormatHelper.GetTemplate();
                return all == null || !all.ContainsKey(BrowserType.LocalDebt) || all[BrowserType.LocalDebt] == null ? new List<Template>()
                    : all[BrowserType.LocalDebt].Where(i => i != null && i.Dict != null).SelectMany(i => i.Dict.Values).OfType<Template>().ToList();
            };
            // The Id values listed before the save pick out the single template the save adds.
            var before = templates().Select(t => t.Id).ToList();
            var macroChart = (CalveTor.UI.ChartModel.MacroChartContainter)Page.Get(browser, "macroChart");
            Page.Call(macroChart, "Tool_DrawCustomerShape", EmChart.Graph.CustomerShape.Shape.Text);
            // Drawing a text shape must add exactly one TextObj to the main pane. It is kept so
            // its X position can be compared with the reopened label's.
            var label = pane.GraphObjList.OfType<ZedGraph.TextObj>().Single();
            var shown = Answering(() => Page.Call(Page.Get(macroChart, "tool"), "ButtonToolChanged", "save"));
            Assert.Contains(shown, m => m.StartsWith("保存成功"));
            var saved = templates().Single(t => !before.Contains(t.Id));
            // The saved shape data must name both region codes, each followed by ©.
            string shape = UserTemplate.Instance.GetTemplateMacroShapeData(saved.MacroDataFile);
            Assert.Contains("310000©", shape);
            Assert.Contains("440000©", shape);
            // Reopened as the page opens a template: its settings, then the data.
            macroChart.MacroDefalutDataOut = EmCore.JSONHelper.DeserializeObject<CalveTor.UI.ChartModel.MacroDefalutData>(shape);
            Page.Call(browser, "HbuttonsBtnClick", "GetData");
            Assert.True(Page.Pump(() => pane.GraphObjList.OfType<ZedGraph.TextObj>().Any(o => o != label && o.Text == "文本" && o.Location.X == label.Location.X)), "label of the reopened template");
            // Removes the template saved by the test.
            CollectIndicator.Intance.DeleteItem(BrowserType.LocalDebt, (int)CollectIndicator.IndicatorType.Template, "4", saved.Name);
        });
    }

    [Fact]
    public void LocalDebtChartShownUpAndDownListsEachSeriesOnceAndTakesATextOnTheChosenPane()
    {
        OnUi(() =>
        {
            CalveTor.UI.Module.Analysis.StockBrowserContainer browser;
            var panes = LocalDebtChart(out browser);
            var macroChart = Page.Get(browser, "macroChart");
            // Choosing the updown item must give the Up and Down panes all eight series each. The
            // text shape drawn next must land on the Down pane.
            Page.Call(Page.Get(macroChart, "tool"), "SigleImageMenu_SelectedItemChanged", new CalveTor.UI.Controls.BC.Item { Name = "updown" });
            var up = (ZedGraph.GraphPane)panes[EmChart.ChartControl.PanelLoc.Up];
            var down = (ZedGraph.GraphPane)panes[EmChart.ChartControl.PanelLoc.Down];
            Assert.Equal(new[] { 8, 8 }, new[] { up.CurveList.Count, down.CurveList.Count });
            Page.Call(macroChart, "Tool_DrawCustomerShape", EmChart.Graph.CustomerShape.Shape.Text);
            Assert.Contains(down.GraphObjList, o => (o as ZedGraph.TextObj)?.Text == "文本");
        });
    }

    [Fact]
    public void SeasonComboOfAChartWithNoSeriesIsLeftEmpty()
    {
        // A bare control serves as the set's parent; an empty series list must leave the season
        // combo with no items.
        var set = new CalveTor.UI.ChartModel.MacroIndicatorSet(new System.Windows.Forms.Control());
        set.SetSeasonComBox(new List<EmChart.ChartControl.SeriesInfo>());
        Assert.Empty(set.SeasonCombox.ItemList);
    }
}
