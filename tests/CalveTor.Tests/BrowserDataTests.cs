/*
 * Drives the analysis browser pages on the UI thread, reaching private fields and handlers by name
 * through Page. Each test opens a page, fills its table from a catalogue, board and indicators,
 * and calls the handlers a user's clicks would reach. Page.Pump then waits until the asynchronous
 * data arrives, and the result is compared with the data set's CSV files under the run directory.
 * Dialogs are answered by WinForms timers that poll Application.OpenForms while a modal form runs
 * its own loop. Templates and indicators a test saves are deleted before it ends, and their names
 * get a random suffix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.Tree;
using Xunit;

/// <summary>The browser's data jobs: templates opened again, time data, column types, every asset kind.</summary>
public partial class BrowserJobTests
{
    /// <summary>The closes of the data set's daily prices of a security, by date (yyyy-MM-dd).</summary>
    internal static Dictionary<string, double> DailyCloses(string code)
    {
        // Reads daily.csv as sections, each headed by a line "=" plus a code. It skips to that
        // header, takes lines up to the next "=" line, and splits each on commas. The key is field
        // 0, read as yyyyMMdd and written as yyyy-MM-dd; the value is field 4, parsed invariantly.
        // A code with no section gives an empty dictionary, and a repeated date in a section
        // throws in ToDictionary. Callers treat the keys' order as trading-day order and take
        // Last() as the latest day.
        return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataService", "Data", "daily.csv"))
            .SkipWhile(l => l != "=" + code).Skip(1).TakeWhile(l => !l.StartsWith("=")).Select(l => l.Split(','))
            .ToDictionary(f => DateTime.ParseExact(f[0], "yyyyMMdd", null).ToString("yyyy-MM-dd"), f => double.Parse(f[4], CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Saves the filled stock table as a template under a fresh name, reopens it from the template
    /// tree of a second stock page and expects the same rows. The template is then edited, removed,
    /// and the save-and-reopen cycle is repeated on the blocks page for a one-row template.
    /// </summary>
    [Fact]
    public void SavedTemplateOpensWithItsRowsInANewPage()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser);
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            // The random six-character suffix keeps the Single(t => t.Name == name) lookups below
            // from also matching a template left behind by an earlier run.
            string name = "模板" + Guid.NewGuid().ToString("N").Substring(0, 6);
            table.CurrentSheetTitle = name;
            // Answering runs the save and returns the messages shown meanwhile; the save counts as
            // done if any of them starts with 保存成功.
            Assert.Contains(Answering(() => table.SaveTemplates()), m => m.StartsWith("保存成功"));

            var again = Open("type=browser&modType=stock");
            Page.Call(again, "SwitchTabTree", "templateindex");
            var tree = ((CalveTor.UI.Module.Analysis.BrowserCustomIndexContainer)Page.Get(again, "_templateTree")).TreeChart;
            // The stored template is found by name to learn its Id, because the tree is searched
            // by node id rather than by label.
            var saved = SerializeFormatHelper.GetTemplate()[BrowserType.STOCK].SelectMany(i => i.Dict.Values).OfType<Template>().Single(t => t.Name == name);
            CalveTor.UI.Module.Analysis.Tree.TreeNode node = null;
            // The assignment inside the predicate keeps the found node for the double-click that
            // follows, so the tree is not searched a second time.
            Assert.True(Page.Pump(() => (node = tree.FindNodeById(saved.Id)) != null), "template in 我的模板");
            Page.Call(again, "_customTree_OnContainerNodeDoubleClick", node, EventArgs.Empty);
            var reopened = (TableChart)Page.Get(Page.Get(again, "_tableContainer"), "tableChart");
            // Cells after the fourth that are neither "--" nor empty show the reopened rows have
            // their values fetched, not just their codes.
            Assert.True(Page.Pump(() => reopened.RowList.Count == 2 && reopened.RowList.All(r => r.CellList.Skip(4).All(c => c.CellValue != "--" && c.CellValue != "")), 20), "template rows");
            // Both sides are sorted by key, so the reopened table may list its rows in a different
            // order from the original.
            Assert.Equal(Rows(chart).OrderBy(p => p.Key).Select(p => p.Key + string.Join("|", p.Value)),
                Rows(reopened).OrderBy(p => p.Key).Select(p => p.Key + string.Join("|", p.Value)));
            // 模板编辑 with 钢铁 unknown from an opened 工业: the terminal's block table gives its code.
            ((System.Collections.IDictionary)Page.Get(CalveTor.Data.DataCore.DataCore.CreateInstance(), "_blockNodeDict")).Remove("BKI1001");
            // Assert.Empty on the returned messages means the 模板编辑 menu action finished without
            // showing any message box.
            var templates = Page.Get(again, "_templateTree");
            Page.Call(templates, "CustomIndexTree_OnNodeClickEvent", node, EventArgs.Empty);
            Assert.Empty(Answering(() => Page.Call(templates, "_contextMenu_OnMenuItemSelected", null, "", "模板编辑")));
            // Deleting the template by its name leaves the stored collection as it was before this
            // run.
            CollectIndicator.Intance.DeleteItem(BrowserType.STOCK, (int)CollectIndicator.IndicatorType.Template, "4", saved.Name);

            // The blocks page: a template with the row 钢铁 (its code shown) opens with it in a page where 工业 was never opened.
            var blocks = Open("type=browser&modType=block");
            // RequestCatalogLeaf asks for the children of catalogue BKI1; the pump below waits
            // until BKI1001 appears before it is double-clicked.
            var blockTree = (CalveTorTreeChart)Page.Get(Page.Get(blocks, "_mainBlockTree"), "_blockTree");
            Page.Call(Page.Get(blocks, "_mainBlockTree"), "RequestCatalogLeaf", blockTree.FindNodeById("BKI1"));
            Assert.True(Page.Pump(() => blockTree.FindNodeById("BKI1001") != null), "blocks of 工业");
            Page.Call(blocks, "_blockContainer_OnContainerNodeDoubleClick", blockTree.FindNodeById("BKI1001"), BrowserType.Block);
            Page.Call(blocks, "AddIndicatorForTree", new List<string> { "100000000000101" }, new List<string> { "101001" }, false, true);
            table = (BrowserTableContainer)Page.Get(blocks, "_tableContainer");
            table.CurrentSheetTitle = name;
            Assert.Contains(Answering(() => table.SaveTemplates()), m => m.StartsWith("保存成功"));
            again = Open("type=browser&modType=block");
            Page.Call(again, "SwitchTabTree", "templateindex");
            tree = ((CalveTor.UI.Module.Analysis.BrowserCustomIndexContainer)Page.Get(again, "_templateTree")).TreeChart;
            saved = SerializeFormatHelper.GetTemplate()[BrowserType.Block].SelectMany(i => i.Dict.Values).OfType<Template>().Single(t => t.Name == name);
            Assert.True(Page.Pump(() => (node = tree.FindNodeById(saved.Id)) != null), "block template in 我的模板");
            Page.Call(again, "_customTree_OnContainerNodeDoubleClick", node, EventArgs.Empty);
            reopened = (TableChart)Page.Get(Page.Get(again, "_tableContainer"), "tableChart");
            // A single row whose last cell holds BKI1001 shows both the 钢铁 row and its code column
            // came back from the template.
            Assert.True(Page.Pump(() => reopened.RowList.Count == 1 && reopened.RowList[0].CellList.Last().CellValue == "BKI1001", 20), "row 钢铁");
            CollectIndicator.Intance.DeleteItem(BrowserType.Block, (int)CollectIndicator.IndicatorType.Template, "4", saved.Name);
        });
    }

    /// <summary>
    /// Clicks the last column of the 600010.SH row to open the time-data panel and waits out its
    /// default request. It then sets the title to the data set's last forty trade days and presses
    /// ok. The sequence table must list exactly those dates, each with the close from daily.csv.
    /// </summary>
    [Fact]
    public void TimeDataShowsTheClickedCellsSequence()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser);
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            // FindIndex gives -1 if no row has that code in cell 1, and the CodeList[row] lookup
            // below would then throw.
            var row = chart.RowList.FindIndex(r => r.CellList[1].CellValue == "600010.SH");
            // The mouse-down handler is called directly with the last column index, the row and
            // that row's code, as a left click on that cell would reach it.
            Page.Call(table, "TableChart_TableMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), chart.ColumnList.Count - 1, row, chart.CodeList[row], true);
            var timeData = Page.Get(table, "timeDataChart");
            var pending = (System.Collections.ICollection)Page.Get(timeData, "_quoteSeriesIdList");
            // _quoteSeriesIdList holds the panel's outstanding requests. Waiting until it is empty
            // keeps the first answer from mixing with the range set next.
            Assert.True(Page.Pump(() => pending.Count == 0, 15), "default range answered");
            // The user picks the data set's last forty trade days in the title and presses 确定.
            var closes = DailyCloses("600010.SH");
            var title = Page.Get(timeData, "timeDataTitle");
            var start = (CalveTor.UI.Controls.DateChart)Page.Get(title, "startDateTimeChart");
            // Reverse().ElementAt(39) is the fortieth key from the end. With keys k0 to kN, the
            // range runs from k(N-39) to kN, which is forty days counted inclusively.
            start.Value = DateTime.Parse(closes.Keys.Reverse().ElementAt(39));
            ((CalveTor.UI.Controls.DateChart)Page.Get(title, "endDateTimeChart")).Value = DateTime.Parse(closes.Keys.Last());
            // The title's MarketParams result is passed along with "ok", as the title itself would
            // pass it.
            Page.Call(timeData, "timeDataTitle_ButtonClick", "ok", Page.Call(title, "MarketParams"));
            var sequence = (TableChart)Page.Get(timeData, "tableChart");
            // Waits until no requests are pending, at least one row exists and every row's third
            // cell holds a value.
            Assert.True(Page.Pump(() => pending.Count == 0 && sequence.RowList.Count > 0 && sequence.RowList.All(r => !string.IsNullOrEmpty(r.CellList[2].CellValue)), 15), "sequence rows");
            // The start picker must still show the chosen day after the confirmation.
            Assert.Equal(closes.Keys.Reverse().ElementAt(39), $"{start.Value:yyyy-MM-dd}");
            // The range the page asked for, from its title.
            var asked = (Dictionary<string, object>)Page.Get(timeData, "markedDict");
            // markedDict holds the range the panel requested. Ordinal comparison of its yyyy-MM-dd
            // strings orders them as dates, since that format sorts the same as the dates it
            // holds.
            string from = (string)asked["startdate"], to = (string)asked["enddate"];
            Assert.Equal(40, closes.Keys.Count(d => string.CompareOrdinal(d, from) >= 0 && string.CompareOrdinal(d, to) <= 0));
            Assert.Equal(closes.Keys.Where(d => string.CompareOrdinal(d, from) >= 0 && string.CompareOrdinal(d, to) <= 0), sequence.CodeList);
            // Each row's first cell is its date, used as a key into closes; the third cell must
            // equal that close to four decimals.
            foreach (var r in sequence.RowList)
                Assert.Equal(closes[r.CellList[0].CellValue], double.Parse(r.CellList[2].CellValue, CultureInfo.InvariantCulture), 4);
        });
    }

    /// <summary>
    /// Marks the xy view button as selected, then clicks the line view button inside its bounds;
    /// afterwards only the line button may be selected.
    /// </summary>
    [Fact]
    public void TimeDataLineViewClearsAnEarlierXyView()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser);
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            Page.Call(table, "TableChart_TableMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), chart.ColumnList.Count - 1, 0, chart.CodeList[0], true);
            var bar = Page.Get(Page.Get(table, "timeDataChart"), "chartBarManage");
            var xy = (CalveTor.UI.Controls.ButtonExChart)Page.Get(bar, "yChart");
            var line = (CalveTor.UI.Controls.ButtonExChart)Page.Get(bar, "lintChart");
            // The xy view was chosen before (its button opens the axis form); then the user clicks the line view.
            xy.Selected = true;
            // The point lies two pixels inside the button's corner. Mouse-down and then click are
            // both sent, in the order a real click produces them.
            var click = new MouseEventArgs(MouseButtons.Left, 1, line.Left + 2, line.Top + 2, 0);
            line.OnMouseDown(line, click);
            line.OnMouseClick(line, click);
            Assert.True(line.Selected && !xy.Selected, "one view button selected");
        });
    }

    /// <summary>
    /// For each asset kind, opens its page and fills it from the given catalogue and board with the
    /// name indicator plus any extra daily ones. The page must list exactly the board's member
    /// codes, each named as in securities.csv.
    /// </summary>
    [Fact]
    public void EveryAssetKindFillsWithABoardsSecuritiesAndAnIndicator()
    {
        // page, catalogue, board, its members (as the data set's securities.csv files them), daily indicators; issuers and
        // fund managers have tests of their own
        var kinds = new[]
        {
            new[] { "fund", "131", "BK1301", "510050.SH" },
            new[] { "bond", "61", "BK0601", "019547.SH" },
            new[] { "future", "71", "BK0701", "IF2612.CFE" },
            new[] { "index", "91", "BK0901", "000001.SH|399001.SZ" },
            new[] { "option", "121", "BK1201", "10007001.SH|10007002.SH|10007003.SH|10007004.SH|10007101.SH|10007102.SH" },
            new[] { "new3board", "N3B1", "BK0301", "830001.NQ" },
            new[] { "broker", "141", "BK1401", "80000001|80000002" },
            new[] { "bankfinancial", "31", "BK0305", "BF0001.BK|BR0001.ZG|IN0001.BX|TR0001.XT|SP0001.SM" },
            new[] { "reits", "171", "171001", "508901.SH|508902.SH", Close },
        };
        OnUi(() =>
        {
            foreach (var kind in kinds)
            {
                var browser = Open("type=browser&modType=" + kind[0]);
                // Fields past the fourth are extra daily indicators; only the reits entry has one.
                // Every extra gets category "101002" and the name gets "101001", so indicators and
                // categories stay paired by index. For example, reits passes {Name, Close} with
                // {"101001", "101002"}.
                var daily = kind.Skip(4).ToArray();
                var chart = Fill(browser, kind[1], new[] { kind[2] }, daily.Prepend(Name).ToArray(), daily.Select(d => "101002").Prepend("101001").ToArray());
                // Both lists are sorted, so the order in which the page lists its rows does not
                // matter.
                Assert.Equal(kind[3].Split('|').OrderBy(c => c), chart.CodeList.OrderBy(c => c));
                // Maps field 0 to field 1, or to an empty string for a line with a single field; a
                // code appearing twice would make ToDictionary throw.
                var names = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataService", "Data", "securities.csv"))
                    .Select(l => l.Split(',')).ToDictionary(f => f[0], f => f.Length > 1 ? f[1] : "");
                foreach (var row in chart.RowList)
                    Assert.Equal(names[row.CellList[1].CellValue], row.CellList[4].CellValue);
            }
        });
    }

    /// <summary>
    /// Makes the six-row option table tall enough for two rows and locates its last row. The range
    /// reported by FillDataChanged must then include that row.
    /// </summary>
    [Fact]
    public void LocatingTheLastRowBelowTheWindowBringsItIntoView()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=option");
            var chart = Fill(browser, "121", new[] { "BK1201" }, new[] { Name }, new[] { "101001" });
            // The table is made two rows high; the last of its six rows is located.
            chart.ClientRectangle = new System.Drawing.Rectangle(chart.Left, chart.Top, chart.Width, chart.Property.HeadHeight + 2 * chart.Property.RowHeight);
            // first and end stay -1 if FillDataChanged never fires, and the assertion then fails.
            int first = -1, end = -1, last = chart.CodeList.Count - 1;
            // Only the handler's second and third arguments are kept: the first filled row and the
            // end of the filled range.
            chart.FillDataChanged += (rows, f, l, a, b, c, d, id, scroll) => { first = f; end = l; };
            chart.FixRow(last, chart.CodeList[last]);
            // The check treats end as one past the last filled row, so the last row must lie
            // strictly below it.
            Assert.True(first <= last && last < end, "rows " + first + " to " + end + " filled");
        });
    }

    /// <summary>
    /// Writes a portfolio list into the user's info directory and opens the combination page. It
    /// fills from catalogue 1 and folder 10 with name and close, then checks the two portfolios'
    /// rows and the tree under node 1. The finally block deletes the list even when an assertion
    /// fails.
    /// </summary>
    [Fact]
    public void CombinationPageListsTheUsersPortfoliosWithTheirValues()
    {
        // The user's list, group → folder → portfolio; the data set holds securities for 12 and 13.
        string list = Path.Combine(EmAppBase.Authentication.UserInfoDir, "portfolios.json");
        // The list uses unquoted keys and single quotes. nodeType:1 is set only on 12 and 13, the
        // two entries expected as table rows below.
        File.WriteAllText(list, "[{id:1,name:'我管理的组合'},{id:10,name:'我的组合',parentId:1},{id:12,name:'稳健组合',parentId:10,nodeType:1},{id:13,name:'成长组合',parentId:10,nodeType:1}]");
        try
        {
            OnUi(() =>
            {
                var browser = Open("type=browser&modType=combination");
                var chart = Fill(browser, "1", new[] { "10" }, new[] { Name, Close }, new[] { "101001", "101002" }, BrowserType.Combination);
                // code and name from the list, 证券简称 and 收盘价 from the data service
                Assert.True(Page.Pump(() => chart.RowList.Select(r => r.CellList[2].CellValue + r.CellList[3].CellValue + r.CellList[5].CellValue).SequenceEqual(new[] { "12稳健组合稳健组合", "13成长组合成长组合" })
                    && chart.RowList.All(r => double.TryParse(r.CellList[6].CellValue, out _)), 20), "portfolio rows");
                var tree = (CalveTorTreeChart)Page.Get(Page.Get(browser, "_mainBlockTree"), "_blockTree");
                // The folder 10 and the portfolios 12 and 13 are expected under node 1, in that
                // order.
                Assert.Equal(new[] { "10", "12", "13" }, tree.GetChildNodes("1").Select(n => n.Id));
            });
        }
        finally { File.Delete(list); }
    }

    /// <summary>The codes of the data set's securities of the kind whose boards or attributes (key=value) hold the text.</summary>
    static string[] Securities(string kind, string text)
    {
        // Reads securities.csv, skipping lines that start with '#'. Field 2 must equal the kind,
        // and the text must be a whole entry in field 9 (split on '|') or field 10 (split on ';').
        // For example, ("BOND", "ORG_CODE=X") picks bonds whose attributes hold that exact pair. A
        // line with fewer than eleven fields throws. The codes come back sorted with OrderBy, as
        // the callers sort theirs.
        return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataService", "Data", "securities.csv"))
            .Where(l => !l.StartsWith("#")).Select(l => l.Split(','))
            .Where(f => f[2] == kind && (f[9].Split('|').Contains(text) || f[10].Split(';').Contains(text)))
            .Select(f => f[0]).OrderBy(c => c).ToArray();
    }

    /// <summary>
    /// Fills the issuer page from two boards and expects the bond panel to list the selected
    /// issuer's bonds, as found by their ORG_CODE attribute. It then picks CFETS valuation and
    /// compares each plotted point with that day's close, and finally drags on the chart.
    /// </summary>
    [Fact]
    public void BondInvestmentListsTheIssuersBonds()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=issuer");
            var chart = Fill(browser, "181", new[] { "181001", "181002" }, new[] { Name }, new[] { "101001" });
            var bondsIn = Page.Get(Page.Get(browser, "_tableContainer"), "bondsInChart");
            var bonds = (TableChart)Page.Get(bondsIn, "tableChart");
            // Single() requires that filling the page left exactly one issuer selected.
            string issuer = chart.SelectedCodeList.Single();
            var expected = Securities("BOND", "ORG_CODE=" + issuer);
            Assert.True(Page.Pump(() => bonds.RowList.Select(r => r.CellList[1].CellValue).OrderBy(c => c).SequenceEqual(expected)), "债券一览 of " + issuer);

            // CFETS估值 from the valuation menu draws the selected bond's CFETS valuation (the data set's closes).
            var title = Page.Get(bondsIn, "bondsInTitle");
            // Finds the menu item named CFETSValuation and calls the title's selection handler
            // with it, as picking it in the menu would.
            var cfets = ((CalveTor.UI.Controls.BC.DropContextMenu)Page.Get(title, "select_menu")).ItemList.Single(i => i.Name == "CFETSValuation");
            Page.Call(title, "Select_menu_SelectedItemChanged", cfets);
            var closes = DailyCloses(bonds.SelectedCodeList.Single());
            var control = ((EmChart.ChartControl.EmChart)Page.Get(bondsIn, "emChart")).Chart;
            // The curve is looked up afresh on each call, so the check reads whatever curve the
            // chart holds at that moment.
            Func<ZedGraph.IPointList> points = () => control.GraphPane.CurveList.Single(c => c.Label.Text == "CFETS估值").Points;
            // The X axis text labels are the dates, so each one keys into closes for the point at
            // the same index.
            Assert.True(Page.Pump(() => points().Count > 0 && Enumerable.Range(0, points().Count).All(i =>
                closes[control.GraphPane.XAxis.Scale.TextLabels[i]] == points()[i].Y)), "CFETS估值 of " + bonds.SelectedCodeList[0]);
            // A drag on the chart leaves the page running.
            Page.Drag(control);
        });
    }

    /// <summary>
    /// Fills the managers of board 191001 and expects them to match the FundManager entries that
    /// carry 191001. For each manager in turn, it selects only that one, calls the row-change
    /// handler and waits for the funds that securities.csv links to that manager.
    /// </summary>
    [Fact]
    public void FundManagerPageListsManagersAndAManagersFunds()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=fundmanager");
            var chart = Fill(browser, "191", new[] { "191001" }, new[] { Name }, new[] { "101001" });
            Assert.Equal(Securities("FundManager", "191001"), chart.CodeList.OrderBy(c => c));
            var table = Page.Get(browser, "_tableContainer");
            var funds = (TableChart)Page.Get(Page.Get(table, "managerChart"), "tableChart");
            // ToList iterates a copy of the codes while the selection is being changed inside the
            // loop.
            foreach (var manager in chart.CodeList.ToList())
            {
                chart.SelectedCodeList.Clear();
                chart.SelectedCodeList.Add(manager);
                Page.Call(table, "TableChart_TableSelectRowChange");
                var expected = Securities("FUND", manager);
                Assert.True(Page.Pump(() => funds.RowList.Select(r => r.CellList[2].CellValue).OrderBy(c => c).SequenceEqual(expected)), "funds of " + manager);
            }
        });
    }

    /// <summary>
    /// Indicator codes used by the tests below; only their string values are passed to the pages.
    /// </summary>
    const string Listed = "100000000000103", Shares = "100000000000105", Revenue = "100000000000401";

    /// <summary>
    /// Fills two blocks with name, Listed and Close, then opens the indicator shape. Its item list
    /// must hold only 收盘价, already checked; the Listed column is not offered.
    /// </summary>
    [Fact]
    public void IndicatorShapeStartsOnTheFirstNumberColumn()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            Fill(browser, "BKI1", new[] { "BKI1001", "BKI1004" }, new[] { Name, Listed, Close }, new[] { "101001", "101001", "101002" });
            Page.Call(browser, "OpenUI", UIType.StockIndShape, null);
            var shape = Page.Get(Page.Get(browser, "_tableContainer"), "stockIndicatorShape");
            var items = (System.Collections.IList)Page.Get(shape, "itemList");
            Assert.Equal(new[] { "收盘价" }, items.Cast<CalveTor.UI.Controls.BC.Item>().Select(i => i.ItemText));
            Assert.True(items.Cast<CalveTor.UI.Controls.BC.Item>().Single().Checked);
        });
    }

    /// <summary>Runs the action while answering the indicator calculator it opens: the formula is added
    /// under the name and confirmed.</summary>
    static void Calculating(string name, string formula, Action action)
    {
        // Runs on the UI thread every 100 ms while the action's modal calculator runs its own
        // message loop. Each visible calculator with no DialogResult yet gets the name and
        // formula, runs Calculate, and is closed by setting DialogResult to OK. Checking for
        // DialogResult.None keeps a form that is already answered from being filled again before
        // it closes.
        var timer = new Timer { Interval = 100 };
        timer.Tick += delegate
        {
            foreach (var form in Application.OpenForms.OfType<CalveTor.UI.Module.IndexMgr.form.IndicatorCalculatorForm>().Where(f => f.Visible && f.DialogResult == DialogResult.None).ToList())
            {
                var calculator = Page.Get(form, "_indicatorCalculatorUserControl");
                ((Control)Page.Get(calculator, "txt_name")).Text = name;
                ((Control)Page.Get(calculator, "txt_exp")).Text = formula;
                Page.Call(calculator, "Calculate");
                form.DialogResult = DialogResult.OK;
            }
        };
        timer.Start();
        // Assert.Empty requires that the action showed no message. The finally block stops and
        // disposes the timer, so it answers no calculator opened afterwards.
        try { Assert.Empty(Answering(action)); }
        finally { timer.Stop(); timer.Dispose(); }
    }

    /// <summary>
    /// Fills shares and close for two blocks and adds 市值 through the calculator. Afterwards there
    /// must be four unfrozen columns, with 市值 last. In each row the last three cells must satisfy
    /// a*b/100000000 = c to two decimals; for example, 1000000000 shares at 5 gives 50.
    /// </summary>
    [Fact]
    public void IndicatorCalculationAddsAColumnComputedFromTwoColumns()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser, "BKI1", new[] { "BKI1001", "BKI1004" }, new[] { Name, Shares, Close }, new[] { "101001", "101001", "101002" });
            Calculating("市值", "#1*#2/100000000", () => Page.Call(browser, "HbuttonsBtnClick", "IndicatorCalculation"));
            Assert.True(Page.Pump(() => chart.ColumnList.Count(c => !c.Frozen) == 4 && chart.RowList.All(r => r.CellList.Last().CellValue != "--" && r.CellList.Last().CellValue != "")), "calculated column");
            Assert.Equal("市值", chart.ColumnList.Last().Header);
            foreach (var row in chart.RowList)
            {
                // NumberStyles.Any lets the cells carry group separators or signs and still parse.
                var cells = row.CellList.Skip(row.CellList.Count - 3).Select(c => double.Parse(c.CellValue, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture)).ToArray();
                Assert.Equal(cells[0] * cells[1] / 100000000, cells[2], 2);
            }
        });
    }

    /// <summary>
    /// Opens the financial compare page, adds 营业总收入 and 600010.SH, and sets the report date to the
    /// last annual report in finance.csv. It then adds 营收亿元 as #1/100000000, fetches the data, and
    /// expects the computed value to equal that report's revenue divided by 100000000.
    /// </summary>
    [Fact]
    public void FinancialCompareCalculationAddsAColumnFromAReportValue()
    {
        OnUi(() =>
        {
            Form form;
            object compare = Page.Open("type=FinacialCompare", "FinacialCompare", out form);
            Page.Call(compare, "_mainIndexTree_OnAddIndicator", new List<string> { Revenue }, new List<string> { "10100401" });
            object table = Page.Get(compare, "table");
            var indicators = (List<CalveTor.Data.Define.IndicatorEntity>)Page.Get(table, "indicatorList");
            Assert.True(Page.Pump(() => indicators.Count == 1), "营业总收入 added");
            Page.Call(Page.Get(compare, "comBlock"), "SecuAsst_AddBlockEvent",
                new CalveTor.Data.Define.StockEntity { StockCode = "600010.SH", StockName = "东海钢铁", CategoryCode = 1, PublishCode = 1000001001, InnerCode = "1000001001" });
            // The data set's last annual report of the security.
            var report = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataService", "Data", "finance.csv"))
                .Select(l => l.Split(',')).Where(f => f[0] == "600010.SH" && f[1].EndsWith("-12-31") && f[2] == "1").Last();
            // The date is field 1 of the last finance.csv line with this code, a date ending
            // -12-31 and field 2 equal to "1"; Last() throws if there is no such line.
            Page.Call(compare, "ReportDateUI_ReportDateChanged", new List<string> { report[1] });
            Calculating("营收亿元", "#1/100000000", () => Page.Call(compare, "_hbuttons_ButtonClick", "IndicatorCalculation"));
            // The indicator list is read again after the calculation rather than relying on the
            // reference taken earlier.
            indicators = (List<CalveTor.Data.Define.IndicatorEntity>)Page.Get(table, "indicatorList");
            Assert.Equal(2, indicators.Count);
            var calculated = indicators.Last();
            Assert.Equal("营收亿元", calculated.CategoryName);
            Page.Call(compare, "_hbuttons_ButtonClick", "GetData");
            // DoubleDataDict is keyed by code, report date and indicator code joined with no
            // separator.
            string key = "600010.SH" + report[1] + calculated.IndicatorCode;
            Assert.True(Page.Pump(() => CalveTor.Data.DataCore.Analysis.IndicatorTableDataCore.DoubleDataDict.ContainsKey(key)), "calculated value");
            Assert.Equal(double.Parse(report[3], CultureInfo.InvariantCulture) / 100000000, CalveTor.Data.DataCore.Analysis.IndicatorTableDataCore.DoubleDataDict[key], 6);
        });
    }

    /// <summary>
    /// Expands 日行情 in the indicator tree and fills the table with its 收盘价. The column is collected
    /// from the table menu and must then appear under the stock collection in 我的指标, and
    /// double-clicking it there adds a second close column. A second pass uncollects it and checks
    /// that it is gone.
    /// </summary>
    [Fact]
    public void CollectedCloseIsFiledUnderTheStockCollectionAddedFromThereAndUncollected()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var indicators = (BrowserIndexContainer)Page.Get(browser, "_mainIndexTree");
            Func<CalveTor.UI.Module.Analysis.Tree.TreeNode, CalveTor.UI.Module.Analysis.Tree.TreeNode> close = n => n?.ChildNodes.Cast<CalveTor.UI.Module.Analysis.Tree.TreeNode>().FirstOrDefault(c => c.Text == "收盘价");
            string daily = ((System.Collections.IEnumerable)Page.Get(indicators.TreeChart, "_rootNodes")).Cast<CalveTor.UI.Module.Analysis.Tree.TreeNode>().First(n => n.Text == "日行情").Id;
            // Expanding requests the node's children; the pump waits until 收盘价 is among them
            // before its id is used.
            indicators.OnNodeExpanding(indicators.TreeChart.FindNodeById(daily), null);
            Assert.True(Page.Pump(() => close(indicators.TreeChart.FindNodeById(daily)) != null), "日行情 opened");
            var chart = Fill(browser, "BKI1", new[] { "BKI1001" }, new[] { close(indicators.TreeChart.FindNodeById(daily)).Id }, new[] { daily });
            // 收藏指标 on the column from the tree; 取消收藏 on the one 我的指标 adds.
            foreach (bool collect in new[] { true, false })
            {
                // The context menu acts on the selected column, so the close column, which is
                // last, is selected first.
                chart.Property.SelectedColumn = chart.ColumnList.Last();
                Page.Call(Page.Get(browser, "_tableContainer"), "tableRightMenu_MenuItemClick", CalveTor.UI.Module.Analysis.Table.TableContextMenu.MenuItemMode.CollectIndicator, collect);
                Assert.Equal(collect, CollectIndicator.Intance.IsIndicatorExist(BrowserType.STOCK, CollectIndicatorConst.GuPiao_HuShen_Id, "收盘价"));
                // The uncollect pass only checks the collection flag and leaves the tree and
                // columns as they are.
                if (!collect) break;
                Page.Call(browser, "SwitchTabTree", "myindex");
                Func<CalveTor.UI.Module.Analysis.Tree.TreeNode> filed = () => close(((BrowserCustomIndexContainer)Page.Get(browser, "_customTree")).TreeChart.FindNodeById(CollectIndicatorConst.GuPiao_HuShen_Id.ToString()));
                Assert.True(Page.Pump(() => filed() != null), "收盘价 under 沪深股票指标收藏");
                Meeting(1, () => Page.Call(browser, "_customTree_OnContainerNodeDoubleClick", filed(), EventArgs.Empty), Confirming(new List<string>()));
                // Two unfrozen columns: the original close plus the one added from 我的指标.
                Assert.True(Page.Pump(() => chart.ColumnList.Count(c => !c.Frozen) == 2), "收盘价 added from 我的指标");
            }
        });
    }

    /// <summary>
    /// Fills high and open for two blocks and saves "#1-#2" as a custom indicator from the
    /// calculator. The indicator must then appear in 我的指标 and give a column equal to high minus
    /// open. Finally it is deleted from the tree.
    /// </summary>
    [Fact]
    public void CustomIndicatorIsSavedUnderMyIndicatorsUsedAsAColumnAndDeleted()
    {
        OnUi(() =>
        {
            var browser = Open("type=browser&modType=stock");
            var chart = Fill(browser, "BKI1", new[] { "BKI1001", "BKI1004" }, new[] { Name, High, Open_ }, new[] { "101001", "101002", "101002" });
            string name = "高开差" + Guid.NewGuid().ToString("N").Substring(0, 4);
            // The calculator: the formula is added and saved with 存为自定义指标 (its dialog's 保存, then 退出), then closed.
            int stage = 0;
            // Steps through the dialogs with stage. At 0 it fills the calculator and posts 另存; at
            // 1 it presses the save dialog's OK; at 2, once no MessageBoxEx is open, it presses
            // 退出; at 3, once the save dialog has closed, it cancels the calculator. Each branch
            // moves stage forward, so every step fires only once.
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                var save = Application.OpenForms.OfType<CalveTor.UI.Module.IndexMgr.form.SaveCalculateIndicatorForm>().FirstOrDefault(f => f.Visible);
                var calculatorForm = Application.OpenForms.OfType<CalveTor.UI.Module.IndexMgr.form.IndicatorCalculatorForm>().FirstOrDefault(f => f.Visible);
                if (stage == 1 && save != null)
                {
                    stage = 2;
                    // BeginInvoke posts the press, so this tick returns before the handler opens
                    // its own modal loop.
                    save.BeginInvoke((Action)(() => Page.Call(Page.Get(save, "_saveIndicatorUserControl"), "btn_Ok_Click", null, EventArgs.Empty)));
                }
                else if (stage == 2 && save != null && !Application.OpenForms.OfType<CalveTor.UI.Controls.MessageBoxEx>().Any())
                {
                    stage = 3;
                    save.BeginInvoke((Action)(() => Page.Call(Page.Get(save, "_saveIndicatorUserControl"), "btn_Quit_Click", null, EventArgs.Empty)));
                }
                else if (stage == 3 && save == null && calculatorForm != null)
                    calculatorForm.DialogResult = DialogResult.Cancel;
                else if (stage == 0 && calculatorForm != null)
                {
                    stage = 1;
                    var calculator = Page.Get(calculatorForm, "_indicatorCalculatorUserControl");
                    ((Control)Page.Get(calculator, "txt_name")).Text = name;
                    ((Control)Page.Get(calculator, "txt_exp")).Text = "#1-#2";
                    Page.Call(calculator, "Calculate");
                    // Posted: the dialogs it opens run their own loops, in which this timer ticks on.
                    calculatorForm.BeginInvoke((Action)(() => Page.Call(calculator, "btn_SaveAs_Click", null, EventArgs.Empty)));
                }
            };
            timer.Start();
            List<string> shown;
            // Answering gathers every message shown during the calculation, including the save
            // dialog's.
            try { shown = Answering(() => Page.Call(browser, "HbuttonsBtnClick", "IndicatorCalculation")); }
            finally { timer.Stop(); timer.Dispose(); }
            // Exactly one message, the save confirmation, may have appeared.
            Assert.Equal(new[] { "保存成功！" }, shown);

            Page.Call(browser, "SwitchTabTree", "myindex");
            var tree = ((CalveTor.UI.Module.Analysis.BrowserCustomIndexContainer)Page.Get(browser, "_customTree")).TreeChart;
            CalveTor.UI.Module.Analysis.Tree.TreeNode node = null;
            // Searches only the root nodes and their direct children for the indicator's name.
            Func<CalveTor.UI.Module.Analysis.Tree.TreeNode> find = () => ((System.Collections.IEnumerable)Page.Get(tree, "_rootNodes")).Cast<CalveTor.UI.Module.Analysis.Tree.TreeNode>()
                .SelectMany(n => new[] { n }.Concat(n.ChildNodes.Cast<CalveTor.UI.Module.Analysis.Tree.TreeNode>())).FirstOrDefault(n => n.Text == name);
            Assert.True(Page.Pump(() => (node = find()) != null), "indicator under 我的指标");
            Page.Call(browser, "_customTree_OnContainerNodeDoubleClick", node, EventArgs.Empty);
            chart = (TableChart)Page.Get(Page.Get(browser, "_tableContainer"), "tableChart");
            // Double-clicking the node must add a column headed with the indicator's name.
            Assert.True(Page.Pump(() => chart.ColumnList.Last().Header == name), "custom column");
            ((BrowserTableContainer)Page.Get(browser, "_tableContainer")).ExtractionDate(true);
            // Waits until the last three cells of every row, high, open and the custom value, are
            // filled after the extraction.
            Assert.True(Page.Pump(() => chart.RowList.All(r => r.CellList.Skip(r.CellList.Count - 3).All(c => c.CellValue != "--" && c.CellValue != ""))), "custom column values");
            foreach (var row in chart.RowList)
            {
                var cells = row.CellList.Skip(row.CellList.Count - 3).Select(c => double.Parse(c.CellValue, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture)).ToArray();
                // The custom value must equal high minus open to four decimals.
                Assert.Equal(cells[0] - cells[1], cells[2], 4);
            }

            // Deleting the node removes the indicator, and the pump waits until the tree no longer
            // holds it.
            Page.Call(browser, "_customTree_OnDeleteNodeEvent", new List<CalveTor.UI.Module.Analysis.Tree.TreeNode> { node });
            Assert.True(Page.Pump(() => find() == null), "indicator deleted");
        });
    }
}
