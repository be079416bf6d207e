/*
 * Drives the financial and broker compare pages end to end: each test opens a page, adds
 * indicators through its index tree, collection tree or add-indicator handler, adds securities
 * through the block control, presses the data button and checks values from the static
 * IndicatorTableDataCore.DoubleDataDict. Added and Fetched keep the order the page needs:
 * indicators must reach the table and a report date must be chosen before data is fetched. Private
 * handlers are invoked by name through Page rather than by simulated input. Waits on background
 * loading go through Page.Pump, whose result is asserted, so a condition that never holds fails
 * the test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.FinancialCompare;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.UI.Module.Analysis;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which these need because they share static
/// state such as the data dictionary and the upload error dictionary.
/// </summary>
[Collection("calculator windows")]
public class CompareTests
{
    /// <summary>Waits for the indicators added to the table, then picks the report date the data set has, as in the report date list.</summary>
    static void Added(object compare, int indicators)
    {
        // The count must be exact rather than at least, so an indicator added twice fails here.
        Assert.True(Page.Pump(() => ((List<IndicatorEntity>)Page.Get(Page.Get(compare, "table"), "indicatorList")).Count == indicators), "indicators not added");
        // The handler takes a list of dates; passing one selects a single report period, and the
        // keys Fetched waits on include that date.
        Page.Call(compare, "ReportDateUI_ReportDateChanged", new List<string> { "2025-12-31" });
    }

    /// <summary>Presses 提取数据; the value fetched for the key (code, report date, indicator).</summary>
    static double Fetched(object compare, string key)
    {
        // Values land in the static dictionary under the security code, the report date and the
        // indicator id joined with no separator.
        Page.Call(compare, "_hbuttons_ButtonClick", "GetData");
        // The wait is on the key and not on a count because the dictionary is static and may
        // already hold keys from earlier tests.
        Assert.True(Page.Pump(() => IndicatorTableDataCore.DoubleDataDict.ContainsKey(key)), "no value of " + key);
        return IndicatorTableDataCore.DoubleDataDict[key];
    }

    /// <summary>
    /// Follows the path a user takes: the statement node only appears once the tree has loaded, and
    /// its indicators only appear after it is expanded.
    /// </summary>
    [Fact]
    public void FinancialCompareAddsAnIndicatorFromTheTreeAndFetchesItsReportValue()
    {
        Form form;
        object compare = Page.Open("type=FinacialCompare", "FinacialCompare", out form);
        using (form)
        {
            // 财务数据 opens on its statements; 利润表 opens on its indicators.
            var tree = (BrowserIndexContainer)Page.Get(compare, "_mainIndexTree");
            TreeNode statement = null, revenue = null;
            // FindNodeById returns null until the tree has loaded, so the lookup is retried inside
            // Pump and the node is captured through the closure.
            Assert.True(Page.Pump(() => (statement = tree.TreeChart.FindNodeById("10100110100401")) != null), "财务数据 has no statements");
            // Expanding is what loads the statement's children; without it the next lookup never
            // succeeds.
            tree.OnNodeExpanding(statement, null);
            Assert.True(Page.Pump(() => (revenue = tree.TreeChart.FindNodeById("101001100000000000401")) != null), "利润表 has no indicators");
            Page.Call(compare, "_mainIndexTree_OnContainerNodeDoubleClick", revenue, null);
            Added(compare, 1);
            // Raising the block control's add event stands in for picking the security in the
            // security list.
            Page.Call(Page.Get(compare, "comBlock"), "SecuAsst_AddBlockEvent",
                new StockEntity { StockCode = "600010.SH", StockName = "东海钢铁", CategoryCode = 1, PublishCode = 1000001001, InnerCode = "1000001001" });
            Assert.Equal(12239995354d, Fetched(compare, "600010.SH2025-12-31100000000000401"));
            // In the 报告期 style a click on the data header sorts the report dates; the rows stay.
            object financial = Page.Get(compare, "table");
            var grid = (CalveTor.UI.Module.Analysis.TableNew.TableChart)Page.Get(financial, "table");
            // s3 is the style id passed to SwapStyle; the comment above names it as the
            // report-period style.
            Page.Call(financial, "SwapStyle", "s3", false);
            var header = grid.ColumnList.Last().HeaderRect;
            // The mouse-up point is two pixels inside the last column's header, passed with that
            // column's index and -1 as the row.
            Page.Call(financial, "Table_TableMouseUp", new MouseEventArgs(MouseButtons.Left, 1, header.Left + 2, header.Top + 2, 0), grid.ColumnList.Count - 1, -1, false);
            // CodeList holds the row keys, here the single report date, which must survive the
            // sort unchanged.
            Assert.Equal(new[] { "2025-12-31" }, grid.CodeList);
            // 显示图形 shows the chart; a drag on it leaves the page running.
            Page.Call(compare, "_hbuttons_ButtonClick", "stock_ind_shape");
            // The chart control sits two fields down, inside the table's emChart wrapper.
            var shape = (EmGraph.EMChart.EMChart)Page.Get(Page.Get(Page.Get(compare, "table"), "emChart"), "emChart");
            // Visible alone is not enough; the chart must also hold at least one curve.
            Assert.True(Page.Pump(() => shape.Visible && shape.GraphPane.CurveList.Count > 0), "显示图形");
            Page.Drag(shape);
        }
    }

    /// <summary>
    /// Collects two indicators, adds one of them from the collection tree, fetches its value and
    /// then uncollects both.
    /// </summary>
    [Fact]
    public void CollectedReportIndicatorsAreFiledUnderTheStockCollectionAddedFromThereAndUncollected()
    {
        Form form;
        object compare = Page.Open("type=FinacialCompare", "FinacialCompare", out form);
        using (form)
        {
            var tree = (BrowserIndexContainer)Page.Get(compare, "_mainIndexTree");
            // Finds a child by its shown text; the ?. lets a node list that has not loaded yet
            // yield null, so Pump keeps waiting.
            System.Func<System.Collections.IEnumerable, string, TreeNode> named = (nodes, name) => nodes?.Cast<TreeNode>().FirstOrDefault(n => n.Text == name);
            TreeNode statement = null;
            // Here the statement is found by text under 财务数据 through the tree's private root list,
            // not by id.
            Assert.True(Page.Pump(() => (statement = named(named((System.Collections.IEnumerable)Page.Get(tree.TreeChart, "_rootNodes"), "财务数据")?.ChildNodes, "利润表")) != null), "财务数据 has no statements");
            tree.OnNodeExpanding(statement, null);
            // Three indicators are expected under the statement; the loop below takes the first
            // two.
            Assert.True(Page.Pump(() => statement.ChildNodes.Count == 3), "利润表 has no indicators");
            // 收藏指标 on 营业总收入 and 净利润 files both under 沪深股票指标收藏.
            var custom = ((BrowserCustomIndexContainer)Page.Get(compare, "_customTree")).TreeChart;
            // Looks up a collected indicator by text under the Financial_Id group node of the
            // custom tree; returns null while it is not filed there.
            System.Func<string, TreeNode> filed = name => named(custom.FindNodeById(CollectIndicatorConst.Financial_Id.ToString()).ChildNodes, name);
            foreach (TreeNode node in statement.ChildNodes.Cast<TreeNode>().Take(2).ToList())
            {
                // Each node is collected alone and awaited before the next, so a failure names the
                // indicator that was not filed.
                Page.Call(compare, "_mainIndexTree_OnCollect", new List<TreeNode> { node });
                Assert.True(Page.Pump(() => filed(node.Text) != null), node.Text + " under 沪深股票指标收藏");
            }
            // A double-click on 净利润 there adds it as the tree does; 取消收藏 takes 营业总收入 out.
            Page.Call(compare, "_customTree_OnContainerNodeDoubleClick", filed("净利润"), System.EventArgs.Empty);
            Added(compare, 1);
            Page.Call(Page.Get(compare, "comBlock"), "SecuAsst_AddBlockEvent",
                new StockEntity { StockCode = "600010.SH", StockName = "东海钢铁", CategoryCode = 1, PublishCode = 1000001001, InnerCode = "1000001001" });
            // The key's indicator part differs from the first test's, matching the indicator that
            // was double-clicked.
            Assert.Equal(864517320d, Fetched(compare, "600010.SH2025-12-31100000000000402"));
            Page.Call(compare, "_customTree_OnCancelCollect", new List<TreeNode> { filed("营业总收入") });
            // Both conditions are checked together to show that the cancel removed only the node
            // it was given.
            Assert.True(Page.Pump(() => filed("营业总收入") == null && filed("净利润") != null), "营业总收入 uncollected");
            // Uncollects the second indicator too, so this test leaves neither of its collected
            // indicators behind.
            Page.Call(compare, "_customTree_OnCancelCollect", new List<TreeNode> { filed("净利润") });
        }
    }

    /// <summary>
    /// Brokers are added with category 14 and no inner code, and the indicators are added by id
    /// instead of through the tree.
    /// </summary>
    [Fact]
    public void BrokerFinancialCompareFetchesTheBrokersNamesSharesAndReportValues()
    {
        Form form;
        object compare = Page.Open("type=BrokerFinancialCompare", "BrokerFinancialCompare", out form);
        using (form)
        {
            object brokers = Page.Get(compare, "comBlock");
            Page.Call(brokers, "SecuAsst_AddBlockEvent", new StockEntity { StockCode = "80000001", StockName = "信达证券", CategoryCode = 14 });
            Page.Call(brokers, "SecuAsst_AddBlockEvent", new StockEntity { StockCode = "80000002", StockName = "华信证券", CategoryCode = 14 });
            // 证券简称, 总股本 and 营业总收入.
            Page.Call(compare, "_mainIndexTree_OnAddIndicator", new List<string> { "100000000041517", "100000000000105", "100000000000401" }, new List<string> { "101001", "101001", "10100401" });
            Added(compare, 3);
            // Fetched waits only for the second broker's revenue key.
            Assert.Equal(8384599999d, Fetched(compare, "800000022025-12-31100000000000401"));
            // The first broker's share count is read directly, on the expectation that the same
            // fetch filled it; a missing key throws KeyNotFoundException rather than failing an
            // assertion.
            Assert.Equal(3243000000d, IndicatorTableDataCore.DoubleDataDict["800000012025-12-31100000000000105"]);
        }
    }

    [Fact]
    public void BrokerAreaCompareListsTheAreasAndSumsTheirBrokers()
    {
        Form form;
        object compare = Page.Open("type=BrokerFinancialCompare", "BrokerFinancialCompare", out form);
        using (form)
        {
            Page.Call(compare, "_mainIndexTree_OnAddIndicator", new List<string> { "100000000000401" }, new List<string> { "10100401" });
            Added(compare, 1);

            // The area dialog is modal: 上海辖区 is picked from its list and confirmed while it shows.
            TreeNode area = null;
            // A WinForms timer ticks on the UI thread, and the modal dialog's message loop keeps
            // dispatching those ticks, so the test can reach a dialog that blocks the call which
            // opened it.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                BrokerAreaCompare dialog = Application.OpenForms.OfType<BrokerAreaCompare>().FirstOrDefault();
                if (dialog == null) return;
                // Stopping first keeps later ticks from acting on the dialog again while this
                // handler runs its nested waits.
                timer.Stop();
                object areas = Page.Get(dialog, "blockTree");
                var tree = (BrowserBlockContainer)Page.Get(areas, "_mainBlockTree");
                // BK1422 is the id looked up for the area; if it never loads, area stays null.
                if (Page.Pump(() => (area = tree.FindNodeById("BK1422")) != null))
                    Page.Call(areas, "_mainBlockTree_OnContainerNodeDoubleClick", area, BrowserType.BrokerFinancialCompare);
                // The dialog is closed either way, so the compare call below returns and the
                // assertion after it reports the failure instead of the test hanging.
                Page.Call(dialog, "ButtonControlEx_ButtonClick", area == null ? "cancel" : "ok");
            };
            timer.Start();
            // This call returns only after the dialog has closed.
            Page.Call(compare, "_hbuttons_ButtonClick", "compare");
            Assert.NotNull(area);

            Page.Call(compare, "_hbuttons_ButtonClick", "GetData");
            var table = (CalveTor.UI.Module.Analysis.TableNew.TableChart)Page.Get(Page.Get(compare, "table"), "table");
            // A single row is expected, holding the area's total in column 3 as formatted text
            // with thousands separators.
            Assert.True(Page.Pump(() => table.RowList.Count == 1 && table.RowList[0].CellList[3].CellValue == "11,040,099,998"), "the area's sum in 合计");
            Assert.Equal("合计", table.ColumnList[3].Header);
        }
    }

    // Sync errors

    [Fact]
    public void AFailedTemplateUploadShowsAndClearsTheErrorIconOfMyIndicatorsAndTemplates()
    {
        Form form;
        object compare = Page.Open("type=FinacialCompare", "FinacialCompare", out form);
        using (form)
        {
            var item = (CalveTor.UI.CommonChart.HtabItem)Page.Get(compare, "myItem");
            var uploads = CalveTor.DataInterface.UpDownFile.Intance.UpLoadErrorDict;
            try
            {
                // False marks the template upload as failed.
                uploads[CalveTor.DataInterface.UpDownFile.DownFileType.Template] = false;
                Assert.True(Page.Pump(() => item.IsShowErrorIcon), "no error icon after a failed upload");
                uploads[CalveTor.DataInterface.UpDownFile.DownFileType.Template] = true;
                Assert.True(Page.Pump(() => !item.IsShowErrorIcon), "the error icon stays after a good upload");
            }
            finally
            {
                // The entry is removed even when an assertion fails, because the dictionary
                // belongs to a singleton that other tests also read.
                uploads.Remove(CalveTor.DataInterface.UpDownFile.DownFileType.Template);
            }
        }
    }
}
