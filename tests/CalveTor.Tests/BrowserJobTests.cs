/*
 * Drives the data browser end to end on one shared STA thread. Each test opens a page, waits for
 * its trees and event hooks, then works its controls by calling private members by name. It polls
 * with Page.Pump until the expected state appears. Fill is the common path: load a catalogue,
 * double-click blocks into rows, add indicator columns and extract values; the checks then read
 * the TableChart cells. Answering answers the modal dialogs from a timer so that blocking calls
 * return. Several tests change files in the user's info directory, so the collection runs them one
 * at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.FilterManager;
using Xunit;

/// <summary>
/// The tests share the static UI thread and the user files on disk, so xUnit must not run them in
/// parallel.
/// </summary>
[CollectionDefinition("browser", DisableParallelization = true)]
public class BrowserCollection { }

/// <summary>The data browser as the terminal opens it: ViewLoader, then CtrlStockDataCenter, on the data service stand-in.</summary>
[Collection("browser")]
public partial class BrowserJobTests
{
    /// <summary>
    /// The indicator codes used as columns; Open_ avoids a clash with the Open method.
    /// </summary>
    const string Name = "100000000041517", Close = "100000000000204", Open_ = "100000000000201", High = "100000000000202";

    /// <summary>
    /// Queue of bodies for the UI thread; locking on it also guards the one-time creation of that
    /// thread.
    /// </summary>
    static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();
    /// <summary>
    /// Created by the first OnUi call and kept for the rest of the process.
    /// </summary>
    static Thread ui;

    /// <summary>Runs the body on the one UI thread all pages of this process live on, as in the terminal.</summary>
    static void OnUi(Action body)
    {
        // The lock makes the null check and the start one step, so two first callers cannot start
        // two UI threads.
        lock (work)
            if (ui == null)
            {
                // GetConsumingEnumerable blocks while the queue is empty, so the thread stays
                // alive to run every later body in order.
                ui = new Thread(() => { foreach (var action in work.GetConsumingEnumerable()) action(); });
                // A background thread, so the test process can exit while the thread still waits.
                ui.IsBackground = true;
                // Windows Forms controls need a single-threaded apartment.
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
            }
        Exception error = null;
        var done = new ManualResetEventSlim();
        // The failure is captured on the UI thread and done is set in finally, so the caller's
        // Wait returns even when the body throws.
        work.Add(() => { try { body(); } catch (Exception e) { error = e; } finally { done.Set(); } });
        done.Wait();
        // The exception is rethrown on the test thread with its original stack, so xUnit reports
        // the real failure.
        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
    }

    static int Count(object treeChart)
    {
        // Counts the tree's private root nodes; Open uses this to tell that a tree has been
        // filled.
        return ((IEnumerable)Page.Get(treeChart, "_rootNodes")).Cast<object>().Count();
    }

    /// <summary>The page for the address's query in a window, as the host opens it; its browser once both trees
    /// are filled. The window stays open: closing the last page disposes the module's shared state.</summary>
    static StockBrowserContainer Open(string query)
    {
        Form form;
        // The form comes back through the out argument and is never closed, which keeps the
        // module's shared state alive.
        var browser = (StockBrowserContainer)Page.Open(query, "browser", out form);
        // Both the indicator tree and the block tree must have root nodes within the longer wait
        // of 30 before the page is used.
        Assert.True(Page.Pump(() => Count(Page.Get(Page.Get(browser, "_mainIndexTree"), "_IndexTree")) > 0
            && Count(Page.Get(Page.Get(browser, "_mainBlockTree"), "_blockTree")) > 0, 30), "indicator and block trees filled");
        // The page hooks its data events in a deferred step of its own (IniImageAndParamter, which sets the toolbar icons first).
        Assert.True(Page.Pump(() => ((CalveTor.UI.CommonChart.HtabItem)Page.Get(browser, "item_extra_data")).Icon != null), "page events hooked");
        return browser;
    }

    /// <summary>Double-clicks the blocks (opening their catalogue first), adds the indicators, extracts the data.</summary>
    static TableChart Fill(StockBrowserContainer browser, string catalogue, string[] blocks, string[] indicators, string[] categories, BrowserType kind = BrowserType.STOCK)
    {
        var blockContainer = Page.Get(browser, "_mainBlockTree");
        var tree = (CalveTorTreeChart)Page.Get(blockContainer, "_blockTree");
        // Asks the container to load the catalogue's leaves; they arrive later, so the test waits
        // until every requested block id is found.
        Page.Call(blockContainer, "RequestCatalogLeaf", tree.FindNodeById(catalogue));
        Assert.True(Page.Pump(() => blocks.All(b => tree.FindNodeById(b) != null)), "blocks of " + catalogue);
        var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
        var chart = (TableChart)Page.Get(table, "tableChart");
        foreach (var block in blocks)
        {
            // The row count before the double-click; each block must add rows beyond this.
            int rows = chart.RowList.Count;
            // Passes the same arguments the node double-click handler receives.
            Page.Call(browser, "_blockContainer_OnContainerNodeDoubleClick", tree.FindNodeById(block), kind);
            Assert.True(Page.Pump(() => chart.RowList.Count > rows), "members of " + block);
            ((CalveTor.UI.Controls.CheckBoxExChart)Page.Get(browser, "_cbAddCurrentPage")).IsChecked = true;
        }
        // Categories pair with indicators by index.
        Page.Call(browser, "AddIndicatorForTree", indicators.ToList(), categories.ToList(), false, true);
        // Frozen columns are the fixed leading ones; only the added indicator columns are counted.
        Assert.True(Page.Pump(() => chart.ColumnList.Count(c => !c.Frozen) == indicators.Length), "indicator columns");
        table.ExtractionDate(true);
        // The first four cells are fixed; every cell after them must have left the "--"
        // placeholder within a wait of 20.
        Assert.True(Page.Pump(() => chart.RowList.All(r => r.CellList.Skip(4).All(c => c.CellValue != "--")), 20), "values drawn");
        return chart;
    }

    /// <summary>Fill with two blocks' members, their names and closes.</summary>
    static TableChart Fill(StockBrowserContainer browser) => Fill(browser, "BKI1", new[] { "BKI1001", "BKI1004" }, new[] { Name, Close }, new[] { "101001", "101002" });

    /// <summary>Runs the action while answering the dialogs it opens: a name form is accepted, a message box is
    /// read and closed with Cancel; the messages shown come back.</summary>
    static List<string> Answering(Action action)
    {
        var messages = new List<string>();
        // A WinForms timer ticks on this UI thread while the action's modal loop pumps messages,
        // so it can answer a dialog the action is blocked on.
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += delegate
        {
            // The forms are copied first, because setting DialogResult can close forms while the
            // loop runs.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f is CalveTor.UI.Module.FilterManager.FilterForm.SaveModelForm)
                    f.DialogResult = DialogResult.OK;
                // A box answered but not yet closed by its loop is counted once.
                else if (f is CalveTor.UI.Controls.MessageBoxEx && f.DialogResult == DialogResult.None)
                {
                    // The box's Info texts and those of its children, joined without separators.
                    messages.Add(string.Concat(Texts(f)));
                    f.DialogResult = DialogResult.Cancel;
                }
            }
        };
        timer.Start();
        // The timer is stopped and disposed even if the action throws, so it cannot answer the
        // dialogs of later tests.
        try { action(); }
        finally { timer.Stop(); timer.Dispose(); }
        return messages;
    }

    static IEnumerable<string> Texts(Control control)
    {
        // Reflection finds a public Info property on whatever control type declares one; other
        // controls only pass on their children's texts.
        var info = control.GetType().GetProperty("Info");
        if (info != null) yield return Convert.ToString(info.GetValue(control));
        foreach (Control child in control.Controls)
            foreach (var text in Texts(child)) yield return text;
    }

    static Dictionary<string, string[]> Rows(TableChart chart)
    {
        // Keyed by the code in cell 1, with values from cell 2 on, so index 2 is the first
        // indicator and index 3 the second; a duplicate code makes ToDictionary throw.
        return chart.RowList.ToDictionary(r => r.CellList[1].CellValue, r => r.CellList.Skip(2).Select(c => c.CellValue).ToArray());
    }

    [Fact]
    public void StockBrowserShowsBlockMembersWithTheirIndicatorValues()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser);
            var rows = Rows(chart);
            // The rows follow block order: first the member of BKI1001, then the one of BKI1004.
            Assert.Equal(new[] { "600010.SH", "300750.SZ" }, rows.Keys.ToArray());
            // Index 2 is the Name column and index 3 the Close, which is compared to two decimals.
            Assert.Equal("东海钢铁", rows["600010.SH"][2]);
            Assert.Equal(3.04, double.Parse(rows["600010.SH"][3]), 2);
        });
    }

    [Fact]
    public void SystemBlockAddsItsMembersAndATopFolderNothing()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var tree = (CalveTorTreeChart)Page.Get(Page.Get(browser, "_mainBlockTree"), "_blockTree");
            var chart = (TableChart)Page.Get(Page.Get(browser, "_tableContainer"), "tableChart");
            // The top folder 0.D is double-clicked before the system block 001002.D; the folder
            // must add no rows.
            foreach (var block in new[] { "0.D", "001002.D" })
                Page.Call(browser, "_blockContainer_OnContainerNodeDoubleClick", tree.FindNodeById(block), BrowserType.STOCK);
            Assert.True(Page.Pump(() => chart.RowList.Count > 0), "members of 上证A股");
            // Pump must return false, so the count stays 2 for the whole wait of 2 and a late
            // addition would fail the test.
            Assert.False(Page.Pump(() => chart.RowList.Count != 2, 2), "rows of 系统板块");
            Assert.Equal(new[] { "600010.SH", "600036.SH" }, Rows(chart).Keys);
        });
    }

    [Fact]
    public void BlockSavedAsUserBlockShowsUnderMyBlocksWithItsMembers()
    {
        OnUi(() =>
        {
            // The user's blocks removed (as the block manager does, with its push), then 保存为板块's 确定 on an open page.
            System.IO.File.Delete(System.IO.Path.Combine(EmAppBase.Authentication.UserInfoDir, "userblocks.json"));
            ((EmBlockService.LocalBlockService)EmAppBase.ServiceHelper.GetService<EmBlockService.IBlockService>()).RaiseBlockTreeUpdated("", "", "测试板块");
            var browser = Open("type=browser&modType=stock");
            var tree = (CalveTorTreeChart)Page.Get(Page.Get(browser, "_mainBlockTree"), "_blockTree");
            var chart = (TableChart)Page.Get(Page.Get(browser, "_tableContainer"), "tableChart");
            Func<bool> shown = () => tree.GetChildNodes("-100.U").Any(n => n.Text == "测试板块");
            Assert.False(shown());
            // The block is added through the block API, not the page; the open tree must pick it
            // up without reopening.
            EmBlockMag.Comm.UserBlock.Add("测试板块", new[] { "000651.SZ", "300750.SZ" }, null);
            Assert.True(Page.Pump(shown), "测试板块 under 我的板块 without a new start");
            Page.Call(browser, "_blockContainer_OnContainerNodeDoubleClick", tree.GetChildNodes("-100.U").Single(n => n.Text == "测试板块"), BrowserType.STOCK);
            Assert.True(Page.Pump(() => chart.RowList.Count == 2), "members of 测试板块");
            Assert.Equal(new[] { "000651.SZ", "300750.SZ" }, Rows(chart).Keys);
        });
    }

    [Fact]
    public void UsingDefaultParametersAddsTheCloseAtTheSavedDate()
    {
        OnUi(() =>
        {
            // 保存为默认参数 saved the close's date; the cache is read from the file anew, as after a restart.
            CalveTor.ParameterForm.CommonControlFun.UpdateParameteCaches("TradeDate535", "2026-12-10");
            CalveTor.ParameterForm.CommonControlFun.SaveParameteCaches();
            CalveTor.ParameterForm.CommonControlFun.ParameteCaches = null;
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser, "BKI1", new[] { "BKI1001" }, new[] { Name }, new[] { "101001" });
            var useDefaults = new CalveTor.UI.Controls.BC.Item { Name = "default" };
            // The item named default is chosen again in finally, which turns the mode back.
            Page.Call(browser, "_hbuttons_DropContextMenuSelectedItem", useDefaults);
            try
            {
                // This time the close is added with the first flag true and the second false,
                // unlike Fill.
                Page.Call(browser, "AddIndicatorForTree", new List<string> { Close }, new List<string> { "101002" }, true, false);
                Assert.True(Page.Pump(() => chart.ColumnList.Count(c => !c.Frozen) == 2 && chart.RowList[0].CellList.Last().CellValue != "--"), "close drawn");
                // The new column's parameter context must carry the saved date.
                Assert.Contains(chart.ColumnList.Last().ParamContext, p => p.Contains("2026-12-10"));
                Assert.Equal(2.91, double.Parse(chart.RowList[0].CellList.Last().CellValue), 2);
                // Using the defaults must leave the cached date unchanged.
                Assert.Equal("2026-12-10", CalveTor.ParameterForm.CommonControlFun.FindParameteCache("TradeDate535"));
            }
            finally
            {
                Page.Call(browser, "_hbuttons_DropContextMenuSelectedItem", useDefaults);
                // The key is removed and the file rewritten, so the saved date does not reach
                // other tests.
                CalveTor.ParameterForm.CommonControlFun.ParameteCaches.Remove("TradeDate535");
                CalveTor.ParameterForm.CommonControlFun.SaveParameteCaches();
            }
        });
    }

    [Fact]
    public void ColumnFilterMenuKeepsOnlyTheRowsMeetingTheCondition()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser, "BKI1", new[] { "BKI1001", "BKI1004" }, new[] { Name, High }, new[] { "101001", "101002" });
            var table = Page.Get(browser, "_tableContainer");
            var high = chart.ColumnList.Last();
            // The filter menu acts on the selected column, so High is selected first.
            chart.Property.SelectedColumn = high;
            // Applies the threshold 10.0 to High; only 300750.SZ is expected to remain.
            Page.Call(table, "columnDrapDownMenu_ButtonClick", 10.0, null, false);
            Assert.True(Page.Pump(() => chart.RowList.Count == 1), "rows after the filter");
            Assert.Equal("300750.SZ", chart.RowList[0].CellList[1].CellValue);
        });
    }

    [Fact]
    public void TableSortsDropsColumnsAndRefusesTheUnpaidExport()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser);
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            var close = chart.ColumnList.Last();
            // Close ascending puts 600010.SH first, and descending puts 300750.SZ first.
            SortsBothWays(table, chart, close, "600010.SH", "300750.SZ");
            // The export must show exactly one message box, whose text is read and which is
            // cancelled.
            var messages = Answering(() => table.ExportExcel(false, false));
            Assert.Equal(new[] { "当前仅支持机构用户导出" }, messages);
            chart.Property.SelectedColumn = close;
            // Deletes the selected Close column, leaving only Name among the unfrozen columns.
            table.DeleteIndicator();
            Assert.True(Page.Pump(() => !chart.ColumnList.Contains(close)), "column removed");
            Assert.Single(chart.ColumnList.Where(c => !c.Frozen));
        });
    }

    [Fact]
    public void SortingByADateColumnFollowsTheDates()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            // 000651.SZ listed 1996-11-18, 430002.NQ 2014-01-24: by month and day the later one comes first.
            var chart = Fill(browser, "BKI3", new[] { "BKI3003", "BKI3006" }, new[] { Name, Listed }, new[] { "101001", "101001" });
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            SortsBothWays(table, chart, chart.ColumnList.Last(), "000651.SZ", "430002.NQ");
        });
    }

    /// <summary>Sorts by the column down, then up, as its header does: the first row is the code given for each.</summary>
    static void SortsBothWays(BrowserTableContainer table, TableChart chart, CalveTor.UI.Module.Analysis.Table.CyviRa column, string firstUp, string firstDown)
    {
        // Descending (IsAsc false) first, then ascending.
        foreach (var asc in new[] { false, true })
        {
            column.IsAsc = asc;
            // The private sortCol is set by reflection to the same column passed to SortColumn.
            table.GetType().GetField("sortCol", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(table, column);
            Page.Call(table, "SortColumn", column, 0);
            // CodeList[0] is the code of the first row after the sort.
            Assert.True(Page.Pump(() => chart.CodeList[0] == (asc ? firstUp : firstDown)), "sorted " + (asc ? "up" : "down"));
        }
    }

    [Fact]
    public void AddingToSelfSelectedStocksPutsTheRowsUnderThatBlockOnce()
    {
        OnUi(() =>
        {
            // With the user file gone, 自选股 is expected to hold two members, and the added code
            // makes three.
            System.IO.File.Delete(System.IO.Path.Combine(EmAppBase.Authentication.UserInfoDir, "userblocks.json"));
            var browser = Open("type=browser&modType=stock");
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            var chart = Fill(browser, "BKI3", new[] { "BKI3003" }, new[] { Name }, new[] { "101001" });
            ClickFirstRow(chart);
            // 加入自选股 on 000651.SZ, twice; then 自选股 in a new page holds it once beside its members.
            for (int i = 0; i < 2; i++)
            {
                // Opens the row menu at the origin, then picks 加入自选股 by its text, as a click on
                // the item would.
                Page.Call(table, "ShowRightMenu", null, System.Drawing.Point.Empty);
                var menu = Page.Get(Page.Get(table, "tableRightMenu"), "dropContextMenu");
                Page.Call(menu, "dropDownItemControl_SelectedItemChanged", ((CalveTor.UI.Controls.BC.DropContextMenu)menu).ItemList.Single(t => t.ItemText == "加入自选股"));
            }
            // A second page reads the block afresh, so its rows show what was stored.
            var again = Open("type=browser&modType=stock");
            var rows = (TableChart)Page.Get(Page.Get(again, "_tableContainer"), "tableChart");
            // U00001.U is the node id used for 自选股.
            Page.Call(again, "_blockContainer_OnContainerNodeDoubleClick", ((CalveTorTreeChart)Page.Get(Page.Get(again, "_mainBlockTree"), "_blockTree")).FindNodeById("U00001.U"), BrowserType.STOCK);
            Assert.True(Page.Pump(() => rows.RowList.Count > 0), "members of 自选股");
            // There must be exactly three rows for the whole wait, so the second add must not
            // repeat 000651.SZ.
            Assert.False(Page.Pump(() => rows.RowList.Count != 3, 2), "rows of 自选股");
            Assert.Equal(new[] { "600010.SH", "600036.SH", "000651.SZ" }, Rows(rows).Keys);
        });
    }

    [Fact]
    public void SavedTemplateIsKeptOnDiskWithItsSheetUntilDeleted()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            Fill(browser, "BKI1", new[] { "BKI1001" }, new[] { Name, Open_ }, new[] { "101001", "101002" });
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            // A random suffix keeps the name unique across runs, because saved templates stay on
            // disk.
            table.CurrentSheetTitle = "钢铁" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var shown = Answering(() => table.SaveTemplates());
            Assert.Contains(shown, m => m.StartsWith("保存成功"));
            // The list on disk may be being written meanwhile (the page's sync): it is read once it is whole.
            Func<IEnumerable<Template>> onDisk = () => SerializeFormatHelper.GetTemplate()?[BrowserType.STOCK].SelectMany(i => i.Dict.Values).OfType<Template>();
            Template saved = null;
            // The assignment inside the lambda keeps the found template for the checks below.
            Assert.True(Page.Pump(() => (saved = onDisk()?.SingleOrDefault(t => t.Name == table.CurrentSheetTitle)) != null), "template on disk");
            // Reads the template's data file back; the result is keyed by ModuleDataType.
            var data = UserTemplate.Instance.GetTemplateData(saved.DataFile, saved.IsNew, false, saved.IsFromStockFilter, saved.OldCodeFile);
            Assert.Equal(new[] { Name, Open_ }, ((List<CalveTor.Data.Define.IndicatorEntity>)data[CalveTor.Global.ModuleDataType.IndicatorEntity]).Select(i => i.IndicatorCode));
            // The block code is stored with a .BK suffix.
            Assert.Equal(new[] { "BKI1001.BK" }, (List<string>)data[CalveTor.Global.ModuleDataType.StockCategoryCode]);
            CollectIndicator.Intance.DeleteItem(BrowserType.STOCK, (int)CollectIndicator.IndicatorType.Template, "4", saved.Name);
            // Polls the on-disk list until no template with the saved id is left.
            Assert.True(Page.Pump(() => onDisk()?.All(t => t.Id != saved.Id) == true), "template deleted on disk");
        });
    }

    [Fact]
    public void SavingANewTemplateGivesBackItsId()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            Fill(browser);
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            table.CurrentSheetTitle = "模板" + Guid.NewGuid().ToString("N").Substring(0, 6);
            string id = null;
            // SaveTemplates returns the new id; its dialogs are answered so that the call can
            // return.
            Answering(() => id = table.SaveTemplates());
            Template saved = null;
            Assert.True(Page.Pump(() => (saved = SerializeFormatHelper.GetTemplate()?[BrowserType.STOCK].SelectMany(i => i.Dict.Values).OfType<Template>()
                .SingleOrDefault(t => t.Name == table.CurrentSheetTitle)) != null), "template on disk");
            Assert.Equal(saved.Id, id);
            CollectIndicator.Intance.DeleteItem(BrowserType.STOCK, (int)CollectIndicator.IndicatorType.Template, "4", saved.Name);
        });
    }

    [Fact]
    public void StatisticsRowsSumUpTheCheckedRowsOfEachColumn()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser);
            // Index 3 of the row values is the Close column.
            var closes = Rows(chart).Values.Select(v => double.Parse(v[3])).ToArray();
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            Page.Call(browser, "OpenUI", UIType.Statistic, null);
            // dicRow maps each statistic mode to its row in the statistics chart.
            var rows = (IDictionary)Page.Get(Page.Get(table, "statisticsChart"), "dicRow");
            // Takes the last filled cell of a mode's row, which is the Close column's statistic.
            Func<string, string> cell = mode => ((CalveTor.UI.Module.Analysis.Table.GarmeRia)rows[Enum.Parse(typeof(CalveTor.UI.Module.Analysis.Statistics.StatisticsChart.StatitcalRowMode), mode)])
                .CellList.Select(c => c.CellValue).LastOrDefault(v => !string.IsNullOrEmpty(v) && v != "--");
            Assert.True(Page.Pump(() => cell("Count") != null), "statistics rows filled");
            Assert.Equal(2, int.Parse(cell("Count")));
            // The cells hold text, so the values are compared within 0.006.
            Assert.Equal(closes.Max(), double.Parse(cell("Max")), 0.006);
            Assert.Equal(closes.Min(), double.Parse(cell("Min")), 0.006);
            Assert.Equal(closes.Sum(), double.Parse(cell("Sum")), 0.006);
            Assert.Equal(closes.Average(), double.Parse(cell("Average")), 0.006);
            // For two values the sample standard deviation is |a−b|/√2; closes 3.04 and 5.00 would
            // give 1.96/1.414 ≈ 1.386.
            Assert.Equal(Math.Abs(closes[0] - closes[1]) / Math.Sqrt(2), double.Parse(cell("StandardDeviation")), 0.006);
        });
    }

    [Fact]
    public void GroupStatisticsGroupTheRowsByTheirText()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser);
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            Page.Call(browser, "OpenGroupStatisticForm", null, false, CalveTor.Data.Define.CommonEnumerators.StatisticDataType.Text);
            var groups = (System.Data.DataTable)Page.Get(Page.Get(table, "groupStatisticChart"), "groupDataTable");
            // Names are unique here, so each text group holds one stock, and its last column must
            // equal that stock's close.
            var expected = Rows(chart).Values.ToDictionary(v => v[2], v => double.Parse(v[3]));
            // The first column is the group key and the last is the group's value.
            var got = groups.Rows.Cast<System.Data.DataRow>().ToDictionary(r => (string)r[0], r => Convert.ToDouble(r[groups.Columns.Count - 1]));
            Assert.Equal(expected.OrderBy(p => p.Key), got.OrderBy(p => p.Key));
            Assert.Equal(CalveTor.Data.Define.CommonEnumerators.StatisticDataType.Text, table.GroupStatisEntity.StatisticType);
            // The form ran without being shown; disposed here rather than by the finalizer.
            ((Form)Page.Get(browser, "groupStatisticForm")).Dispose();
        });
    }

    [Fact]
    public void NumberGroupStatisticsDropTheRestGroupOnceItsItemIsDeleted()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            Fill(browser);
            // The equal-step default asks whether to cut it to 300 groups; that question is declined.
            Answering(() => Page.Call(browser, "OpenGroupStatisticForm", null, false, CalveTor.Data.Define.CommonEnumerators.StatisticDataType.Number));
            var form = (Form)Page.Get(browser, "groupStatisticForm");
            var num = Page.Get(form, "numTypeControl");
            // 自定义: the user adds 最小值~10 and 所有其他, then selects 所有其他 and deletes it with the dialog's buttons.
            ((RadioButton)Page.Get(num, "rb2")).Checked = true;
            Func<string, object> button = name => Page.Get(Page.Get(num, name), "button_ex");
            ((NumericUpDown)Page.Get(num, "numTypeMinTo")).Text = "10";
            // Adds the range from the minimum to 10 typed above.
            Page.Call(num, "button_Click", button("button"), EventArgs.Empty);
            ((RadioButton)Page.Get(num, "rbTypeOther")).Checked = true;
            // Adds the rest group as the second item.
            Page.Call(num, "button_Click", button("button"), EventArgs.Empty);
            var list = ((CalveTor.UI.Controls.ListControlEx)Page.Get(num, "listControlEx")).ListControl;
            Assert.Equal(2, list.ItemList.Count);
            list.SelectedItem = list.ItemList.Last();
            // Deletes the selected rest item.
            Page.Call(num, "button_Click", button("delButton"), EventArgs.Empty);
            // The single argument of GetRangeEntityFilter is passed as null.
            var args = new object[] { null };
            var ranges = (List<CalveTor.Data.DataCore.Analysis.Entity.RangeEntity>)Page.Call(num, "GetRangeEntityFilter", args);
            // Only the minimum-to-10 range must remain, not marked as the rest group.
            Assert.False(Assert.Single(ranges).IsOther);
            form.Dispose();
        });
    }

    [Fact]
    public void BlockSequenceShowsTheBlockIndicatorByDate()
    {
        OnUi(() =>
        {
            // blocksequence opens the block sequence view instead of the stock table.
            var browser = Open("type=browser&modType=blocksequence");
            var blockContainer = Page.Get(browser, "_mainBlockTree");
            var tree = (CalveTorTreeChart)Page.Get(blockContainer, "_blockTree");
            Page.Call(blockContainer, "RequestCatalogLeaf", tree.FindNodeById("BKI1"));
            Assert.True(Page.Pump(() => tree.FindNodeById("BKI1001") != null), "blocks of BKI1");
            Page.Call(browser, "_blockContainer_OnContainerNodeDoubleClick", tree.FindNodeById("BKI1001"), BrowserType.BLOCKSEQUENCE);
            Page.Call(browser, "AddIndicatorForTree", new List<string> { Close }, new List<string> { "101002" }, false, true);
            var sequence = Page.Get(browser, "_blockSequenceBrowser");
            var table = (CalveTor.UI.Module.Analysis.Table.EMTable)Page.Get(sequence, "table");
            Assert.True(Page.Pump(() => ((ICollection)Page.Get(sequence, "indicatorList")).Count == 1), "indicator added");
            // The user picks the data set's last forty trade days as the range.
            var closes = DailyCloses("600010.SH");
            var area = (CalveTor.UI.Module.Analysis.BlockSequenceBrowser.BlockSequenceParamAreaSetting)Page.Get(sequence, "blockParamAreaSetting");
            // The closes are in date order; the 40th key from the end is the start, so the range
            // holds 40 trade days, as the row count checks.
            area.StartDateTime = DateTime.Parse(closes.Keys.Reverse().ElementAt(39));
            area.EndDateTime = DateTime.Parse(closes.Keys.Last());
            // Selects the between option with the dates set above.
            Page.Call(area, "rbOneYearChart_CheckedChanged", "between", true);
            // RequestDate must open no dialog.
            Assert.Empty(Answering(() => Page.Call(sequence, "RequestDate")));
            Assert.True(Page.Pump(() => table.Rows.Count > 0 && table.Rows.All(r => r.CellList.Skip(1).All(c => !string.IsNullOrEmpty(c.CellValue) && c.CellValue != "--")), 15), "sequence drawn");
            Assert.Equal(new[] { "钢铁" }, table.Columns.Skip(1).Select(c => c.Header));
            // The block's only member is 600010.SH: its index is 1000 times the close over the first close.
            Assert.Equal(40, table.Rows.Count);
            var first = closes.Values.First();
            foreach (var row in table.Rows)
                Assert.Equal(1000 * closes[row.CellList[0].CellValue] / first,
                    double.Parse(row.CellList[1].CellValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture), 0.001);
        });
    }

    static NodeData Catalog(string id, string parent, bool isCatalog = true)
    {
        // A node whose name is its id, for the catalogue tree tests.
        return new NodeData { Id = id, ParentId = parent, Name = id, IsCatalog = isCatalog };
    }

    [Fact]
    public void CatalogUnderAnEntryThatIsNoCatalogIsLeftOutAndTheRestBuilt()
    {
        var tree = new CalveTorTreeChart();
        // Built on a pool thread and waited on for 5000 ms, so a hang in the builder fails the
        // test instead of blocking it.
        var build = System.Threading.Tasks.Task.Run(() => tree.SetCatalogDataSource(new List<NodeData>
            { Catalog("A", "0"), Catalog("L", "A", false), Catalog("X", "L"), Catalog("B", "A") }));
        Assert.True(build.Wait(5000), "catalog tree built");
        Assert.NotNull(tree.FindNodeById("B"));
        // X is left out while B is still built.
        Assert.Null(tree.FindNodeById("X"));
    }

    [Fact]
    public void DroppedCatalogsGoToTheHostWithoutTheOnesNestedInAnotherDraggedOne()
    {
        var tree = new CalveTorTreeChart();
        tree.SetCatalogDataSource(new List<NodeData> { Catalog("A", "0"), Catalog("B", "A"), Catalog("C", "B"), Catalog("D", "0"), Catalog("T", "0") });
        IEnumerable<string> moved = null;
        // Records the catalogues handed to the host and returns true to accept the move.
        tree.OnNodeListMoveEvent += (catalogs, leaves, target) => { moved = catalogs.Select(n => n.Id).ToList(); return true; };
        // C and B lie under A, which is dragged too, so only A and D are expected.
        tree.MultiMoveTo(new[] { "C", "A", "B", "D" }.Select(tree.FindNodeById).ToList(), "T");
        Assert.Equal(new[] { "A", "D" }, moved.OrderBy(id => id));
    }

    [Fact]
    public void ChildNodesOfACatalogTakeInTheCatalogsDeeperDown()
    {
        var tree = new CalveTorTreeChart();
        tree.SetCatalogDataSource(new List<NodeData> { Catalog("A", "0"), Catalog("B", "A"), Catalog("C", "B") });
        // A's child nodes include C, B's child, listed after B.
        Assert.Equal(new[] { "B", "C" }, tree.GetChildNodes("A").Select(n => n.Id));
    }

    [Fact]
    public void PressJustBeforeTheCheckBoxOfACatalogExpandsIt()
    {
        var tree = new CalveTorTreeChart { ShowCheckBox = true };
        tree.StyleInfo.ExpandCollapseImageSize = new System.Drawing.Size(20, 20);
        tree.StyleInfo.CheckBoxImageSize = new System.Drawing.Size(19, 19);
        tree.SetCatalogDataSource(new List<NodeData> { Catalog("A", "0"), Catalog("B", "A") });
        tree.Size = new System.Drawing.Size(300, 300);
        var a = tree.FindNodeById("A");
        bool expanded = a.IsExpanded;
        // The expand button's zone ends 4 + indent + 20 + 2 - 4 px in when a checkbox follows.
        int x = 4 + tree.StyleInfo.Indent * a.Depth + 17;
        // Presses left directly at 5 px below the top padding, on A's row, at the x worked out
        // above.
        tree.OnMouseDown(tree, new MouseEventArgs(MouseButtons.Left, 1, x, tree.StyleInfo.PaddingTop + 5, 0));
        // The press must toggle A's expansion.
        Assert.NotEqual(expanded, a.IsExpanded);
        // A stays unchecked, so the press went to the expander and not the checkbox.
        Assert.Equal(ECheckType.UnChecked, a.CheckType);
    }
}
