/*
 * Drives the stock browser page on its UI thread as a user would, calling its handlers and reading
 * its fields by name through Page, and checks the outcome in the table's columns, rows and flags.
 * Each test opens the page with OpenStock, which clicks through the operation guide, then adds or
 * edits indicators, opens toolbar and context menus, sends keys or filters rows. Dialogs the page
 * opens are met by Meeting, whose timer answers each new one while Page.Pump waits for the
 * expected number to close. Confirming, Rows and Descendants read and press the parameter dialogs,
 * and Settled lets Page.Pump treat a table still being rebuilt as not done yet. Forms still open
 * are disposed once every test of the class has run, through the OpenWindowsDisposed fixture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.TableNew;
using Xunit;

/// <summary>Once the class's tests are done, the windows they left open are disposed on their UI thread: left to
/// Mono's finalizers, their buffers crash the test domain's unload.</summary>
public class OpenWindowsDisposed : IDisposable
{
    /// <summary>
    /// xUnit disposes a class fixture once, after every test of the class has run, so this runs
    /// after the last test and not after each one.
    /// </summary>
    public void Dispose()
    {
        BrowserJobTests.DisposeOpenWindows();
    }
}

/// <summary>What a user meets first on the stock page: the guide, indicators with a parameter panel, the toolbar's
/// drop-downs, the sheet tab menu and the keys the host hands the page.</summary>
public partial class BrowserJobTests : IClassFixture<OpenWindowsDisposed>
{
    internal static void DisposeOpenWindows()
    {
        OnUi(() =>
        {
            // OpenForms is copied first because disposing a form removes it from that collection;
            // the reversed order disposes the most recently opened forms before the windows they
            // were opened over.
            foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToList())
                if (!f.IsDisposed) f.Dispose();
        });
    }

    /// <summary>
    /// Indicator code added next to Close in the first test; its parameter dialog is the one
    /// expected to show a 单位 row.
    /// </summary>
    const string Volume = "100000000000206";

    /// <summary>
    /// Only a mouse-down is sent, straight to the chart's handler with the chart as sender; callers
    /// take the coordinates from the chart's Left and Top or from an item's rectangle.
    /// </summary>
    static void Press(object chart, int x, int y, MouseButtons button = MouseButtons.Left)
    {
        ((ChartBase)chart).OnMouseDown(chart, new MouseEventArgs(button, 1, x, y, 0));
    }

    /// <summary>The stock page with the operation guide, when it is up, clicked through as a user does.</summary>
    static StockBrowserContainer OpenStock()
    {
        var browser = Open("type=browser&modType=stock");
        var strip = (ChartBase)Page.Get(browser, "_hbuttons");
        // At most four presses: while isHasMengCeng is set, each press near the strip's top-left
        // corner moves the guide on a step. If the guide is still up after four presses, the
        // assertion below fails.
        for (int i = 0; i < 4 && (bool)Page.Get(browser, "isHasMengCeng"); i++)
            Press(strip, strip.Left + 5, strip.Top + 5);
        Assert.False((bool)Page.Get(browser, "isHasMengCeng"), "the guide closes after its steps");
        return browser;
    }

    /// <summary>Runs the action while each dialog it opens, now or once the page gets to it, is handed once to the
    /// answer, until the number expected have come and gone; the dialogs' types come back.</summary>
    static List<string> Meeting(int expected, Action action, Action<Form> answer)
    {
        var seen = new List<Form>();
        Exception error = null;
        // A Windows Forms timer ticks on this UI thread, and only while its messages are pumped.
        // Dialogs are therefore answered from any message loop the action runs, such as a modal
        // dialog's, or from Page.Pump.
        var timer = new Timer { Interval = 100 };
        timer.Tick += delegate
        {
            // A dialog the answer opens in its turn is met by the next tick.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                if (f is EmAppBase.EMBaseForm && f.Visible && f.Enabled && !seen.Contains(f))
                {
                    // A dialog is marked as seen before it is answered, so no later tick hands it
                    // to the answer again, even when the answer fails.
                    seen.Add(f);
                    // If the answer throws, the first error is kept and the dialog is cancelled,
                    // so that whatever waits on it can go on; that error is rethrown once the wait
                    // below is over.
                    try { answer(f); }
                    catch (Exception e) { error = error ?? e; f.DialogResult = DialogResult.Cancel; }
                }
        };
        timer.Start();
        try
        {
            action();
            // Done when at least expected dialogs have been met and each one is disposed or its
            // Shell is hidden. For example, with expected 1, a parameter dialog counts once
            // pressing its 确定 has hidden it.
            Page.Pump(() => seen.Count >= expected && seen.All(f => f.IsDisposed || !((EmAppBase.EMBaseForm)f).Shell.Visible));
        }
        finally { timer.Dispose(); }
        // Capture keeps the answer's original stack trace; the timer is already disposed by this
        // point.
        if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        var types = seen.Select(f => f.GetType().Name).ToList();
        // Closed dialogs are disposed here rather than by the finalizer.
        foreach (var f in seen) f.Dispose();
        return types;
    }

    /// <summary>Answers a parameter dialog: the descriptions of the rows it shows come back, change runs on it, then
    /// its 确定 is pressed. Any other dialog is cancelled.</summary>
    static Action<Form> Confirming(List<string> rows, Action<Form> change = null)
    {
        return f =>
        {
            // SingleOrDefault throws when a dialog has two 确定 buttons; Meeting then keeps that
            // error and rethrows it.
            var confirm = Descendants(f).OfType<UCButton>().SingleOrDefault(b => b.Text == "确定");
            if (confirm == null) { f.DialogResult = DialogResult.Cancel; return; }
            // The rows are read before change runs, so they are the ones the dialog shows when it
            // opens.
            rows.AddRange(Rows(f).Select(c => c.DataType.Description));
            if (change != null) change(f);
            confirm.PerformClick();
        };
    }

    /// <summary>The parameter rows a dialog shows.</summary>
    static IEnumerable<BaseUserControl> Rows(Form f)
    {
        // Only visible FrmDataParamUCNew panels count; within them, each BaseUserControl with a
        // DataType is one row, nested ones included.
        return Descendants(f).OfType<CalveTor.UI.Module.Parameter.FrmDataParamUCNew>().Where(u => u.Visible)
            .SelectMany(u => Descendants(u)).OfType<BaseUserControl>().Where(c => c.DataType != null);
    }

    /// <summary>
    /// Depth first, each child before its own children, so controls at every depth come out.
    /// </summary>
    static IEnumerable<Control> Descendants(Control c)
    {
        foreach (Control child in c.Controls)
        {
            yield return child;
            foreach (var d in Descendants(child)) yield return d;
        }
    }

    /// <summary>The table is rebuilt while values come in: a look at it half way counts as not yet.</summary>
    static Func<bool> Settled(Func<bool> done)
    {
        return () =>
        {
            // Any other exception still propagates and ends the wait.
            try { return done(); }
            catch (NullReferenceException) { return false; }
            catch (ArgumentNullException) { return false; }
        };
    }

    /// <summary>Clicks the table's first row, as the mouse does on the page.</summary>
    static void ClickFirstRow(TableChart chart)
    {
        // The point is 60 pixels into the table and 5 below its header, so it falls in the first
        // row. The mouse-down goes to the table's parent control, where a real click lands.
        Page.Call(chart.ParentControl, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, chart.Left + 60, chart.Top + chart.Property.HeadHeight + 5, 0));
    }

    /// <summary>The parameter values a column shows with its header.</summary>
    static string Params(CalveTor.UI.Module.Analysis.Table.CyviRa column)
    {
        // The values are joined with '|', so two parameters come out as 'a|b'; callers search with
        // Contains or split on '|'.
        return column.ParamContext == null ? "" : string.Join("|", column.ParamContext);
    }

    static bool IsNumber(string text)
    {
        double value;
        // Thousands separators are removed first, so '864,517,320' parses as 864517320; '--' or a
        // null cell does not parse as a number.
        return double.TryParse((text ?? "").Replace(",", ""), out value);
    }

    [Fact]
    public void CloseAndVolumeAreAddedThroughTheirParameterPanels()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser, "BKI1", new[] { "BKI1001" }, new[] { Name }, new[] { "101001" });
            var rows = new Dictionary<string, List<string>>();
            foreach (var code in new[] { Close, Volume })
            {
                // The column count from before the dialog; the new column shows up as this count
                // plus one.
                int columns = chart.ColumnList.Count;
                rows[code] = new List<string>();
                // Exactly one dialog, a DataParamFrmNew, is expected; its rows are collected per
                // code for the checks below.
                Assert.Equal(new[] { "DataParamFrmNew" }, Meeting(1, () => Page.Call(browser, "_mainIndexTree_OnAddIndicator",
                    new List<string> { code }, new List<string> { "101002" }), Confirming(rows[code])));
                // Waits until the extra column is there and every row's last cell holds a number.
                Assert.True(Page.Pump(Settled(() => chart.ColumnList.Count == columns + 1 && chart.RowList.All(r => IsNumber(r.CellList.Last().CellValue)))), "values of " + code);
            }
            Assert.Contains("复权方式", rows[Close]);
            // The second-last column belongs to Close, since Volume's was added after it; its
            // parameters name the latest trade date.
            Assert.Contains("[交易日期]最新(", Params(chart.ColumnList[chart.ColumnList.Count - 2]));
            Assert.DoesNotContain("单位", rows[Close]);
            Assert.Contains("单位", rows[Volume]);
        });
    }

    [Fact]
    public void AChosenReportPeriodIsShownInTheHeaderWithItsValue()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser, "BKI1", new[] { "BKI1001" }, new[] { Name }, new[] { "101001" });
            foreach (var day in new[] { new DateTime(2025, 12, 31), new DateTime(2025, 9, 30) })
            {
                int columns = chart.ColumnList.Count;
                Meeting(1, () => Page.Call(browser, "_mainIndexTree_OnAddIndicator", new List<string> { "100000000000402" }, new List<string> { "10100401" }),
                    Confirming(new List<string>(), f =>
                    {
                        // Each round sets the dialog's only date picker to one report period and
                        // unticks 保存为默认参数, so the first period is not offered to the second dialog
                        // as its default.
                        Descendants(f).OfType<DateTimePicker>().Single().Value = day;
                        Descendants(f).OfType<CheckBox>().Single(c => c.Text == "保存为默认参数").Checked = false;
                    }));
                Assert.True(Page.Pump(Settled(() => chart.ColumnList.Count == columns + 1 && IsNumber(chart.RowList[0].CellList.Last().CellValue))), "净利润 at " + day);
            }
            // 净利润 of 600010.SH: each header names its own report period.
            Assert.Equal(new[] { "[报告期]2025-12-31 864517320", "[报告期]2025-09-30 654080246" }, chart.ColumnList.Skip(chart.ColumnList.Count - 2)
                .Select(c => Params(c).Split('|').Single(p => p.StartsWith("[报告期]")) + " " + double.Parse(chart.RowList[0].CellList[chart.ColumnList.IndexOf(c)].CellValue.Replace(",", ""))));
        });
    }

    [Fact]
    public void EditingAParameterFromTheToolbarRewritesTheColumn()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser, "BKI1", new[] { "BKI1001" }, new[] { Name }, new[] { "101001" });
            Meeting(1, () => Page.Call(browser, "_mainIndexTree_OnAddIndicator", new List<string> { Close }, new List<string> { "101002" }), Confirming(new List<string>()));
            // After the add there are two unfrozen columns, and the last one has 不复权 among its
            // parameters; the edit below changes that.
            Assert.True(Page.Pump(Settled(() => chart.ColumnList.Count(c => !c.Frozen) == 2 && Params(chart.ColumnList.Last()).Contains("不复权"))), "close added");
            chart.Property.SelectedColumn = chart.ColumnList.Last();
            var strip = (ChartBase)Page.Get(browser, "_hbuttons");
            // The toolbar button is found by its Id in the strip's item list. A press 10 and 5
            // pixels into its rectangle is expected to open the parameter dialog for the selected
            // column.
            var edit = ((IList)Page.Get(strip, "_itemList")).Cast<HtabItem>().Single(i => i.Id == "EditParamter");
            var rows = new List<string>();
            Meeting(1, () => Press(strip, edit.ClientRectangle.Left + 10, edit.ClientRectangle.Top + 5), Confirming(rows, dialog =>
            {
                // The 复权方式 row's combo box is reached through its field cbList, and 前复权 is picked
                // by its text.
                var box = (ComboBox)Page.Get(Rows(dialog).Single(c => c.DataType.Description == "复权方式"), "cbList");
                box.SelectedIndex = box.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "前复权");
                // Not kept as the default for the next column.
                Descendants(dialog).OfType<CheckBox>().Single(c => c.Text == "保存为默认参数").Checked = false;
            }));
            Assert.Contains("复权方式", rows);
            Assert.True(Page.Pump(Settled(() => Params(chart.ColumnList.Last()).Contains("前复权"))), "parameters after the edit: " + Params(chart.ColumnList.Last()));
            Assert.True(Page.Pump(Settled(() => chart.RowList.All(r => IsNumber(r.CellList.Last().CellValue)))), "values after the edit");
        });
    }

    [Fact]
    public void IntervalHighOverThePreviousTradeDaysEndsAtTheEndDate()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser, "0.D", new[] { "001001.D" }, new[] { Name }, new[] { "101001" });
            Meeting(1, () => Page.Call(browser, "_mainIndexTree_OnAddIndicator", new List<string> { "100000000000302" }, new List<string> { "101003" }), Confirming(new List<string>(), f =>
            {
                // 起始日期 前5个交易日, 截止日期 2026-12-10: the trade days 2026-12-04..12-10.
                Descendants(f).OfType<RadioButton>().Single(r => r.Text == "前").Checked = true;
                var end = Rows(f).Single(c => c.DataType.Description == "截止日期");
                Descendants(end).OfType<RadioButton>().Single(r => r.Text == "").Checked = true;
                Descendants(end).OfType<DateTimePicker>().Single().Value = new DateTime(2026, 12, 10);
                Descendants(f).OfType<CheckBox>().Single(c => c.Text == "保存为默认参数").Checked = false;
            }));
            // Each row's last cell, joined with commas, one value per row; the four expected
            // values are the highs of four rows.
            Func<string> highs = () => string.Join(",", chart.RowList.Select(r => r.CellList.Last().CellValue));
            Assert.True(Page.Pump(Settled(() => highs() == "3.0200,37.3000,40.2800,269.5600")), "highs: " + highs());
        });
    }

    [Fact]
    public void RepeatInsertingTheCloseAtAnotherDateKeepsTheColumnItCameFrom()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser);
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            chart.Property.SelectedColumn = chart.ColumnList.Last();
            // The table's context-menu handler is called with RepeatInsertIndicator for the
            // selected last column; its dialog gets 2026-12-07 as the date.
            Meeting(1, () => Page.Call(table, "tableRightMenu_MenuItemClick", CalveTor.UI.Module.Analysis.Table.TableContextMenu.MenuItemMode.RepeatInsertIndicator, false),
                Confirming(new List<string>(), f =>
                {
                    Descendants(f).OfType<DateTimePicker>().Single().Value = new DateTime(2026, 12, 7);
                    Descendants(f).OfType<CheckBox>().Single(c => c.Text == "保存为默认参数").Checked = false;
                }));
            // Each close column, in order: its date (the first one's is 最新, 2026-12-11) and its values, after 提取数据.
            Func<string> closes = () => string.Join(" ", chart.ColumnList.Where(c => !c.Frozen).Skip(1).Select(c => (Params(c).Contains("2026-12-07") ? "07:" : "11:")
                + string.Join(",", chart.RowList.Select(r => r.CellList[chart.ColumnList.IndexOf(c)].CellValue))));
            // Two rounds. In the first, the repeated column sits right after the one it came from
            // (11, then 07). In the second, after the sort dialog moves a row up, 07 comes first.
            foreach (var expected in new[] { "11:3.0400,242.1700 07:2.9500,261.2200", "07:2.9500,261.2200 11:3.0400,242.1700" })
            {
                // Only the second round opens the dialog of IndicatorSort.
                if (expected.StartsWith("07"))
                    Meeting(1, () => table.IndicatorSort(), f =>
                    {
                        // The third row is clicked, then 上移 right of the list, within the window.
                        var form = Descendants(f).OfType<CtrlCommon>().Single();
                        var box = (ChartBase)Page.Get(form, "sortContainer");
                        var row = ((TableChart)Page.Get(box, "table")).RowList[2].CellList[2].TextRect;
                        var up = ((ChartBase)Page.Get(box, "btnUp")).ClientRectangle;
                        // The 上移 button has to lie inside the dialog's client area, where a user
                        // can reach it.
                        Assert.True(f.ClientRectangle.Contains(up), "上移 at " + up);
                        // Each point gets a mouse-down, a mouse-up and a click on the form, in the
                        // order of one real click. The first point selects the row, and the second
                        // presses 上移.
                        foreach (var e in new[] { new MouseEventArgs(MouseButtons.Left, 1, row.Left + 5, row.Top + 5, 0), new MouseEventArgs(MouseButtons.Left, 1, up.Left + 5, up.Top + 5, 0) })
                            foreach (var m in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" }) Page.Call(form, m, e);
                        f.DialogResult = DialogResult.OK;
                    });
                // In each round the data is extracted again before waiting for the expected order
                // and values.
                table.ExtractionDate(true);
                Assert.True(Page.Pump(Settled(() => closes() == expected)), "closes: " + closes());
            }
        });
    }

    [Fact]
    public void EachToolbarDropDownOpensWithItsFirstRowAndDoesItsItem()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser);
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            var strip = (ChartBase)Page.Get(browser, "_hbuttons");
            var items = ((IList)Page.Get(strip, "_itemList")).Cast<HtabItem>().ToList();
            // pick opens one toolbar button's drop-down, checks it, chooses one item by name and
            // returns the type names of the dialogs that item opens. dialogs is how many such
            // dialogs to wait for.
            Func<string, string, string, int, List<string>> pick = (id, menuField, itemName, dialogs) =>
            {
                var button = items.Single(i => i.Id == id);
                // The press lands 6 pixels past the left edge of the expand icon at the button's
                // right end.
                Press(strip, button.ClientRectangle.Right - button.Expand_Icon.Width + 6, button.ClientRectangle.Top + 5);
                var menu = (DropContextMenu)Page.Get(strip, menuField);
                var popup = (ToolStripDropDown)Page.Get(menu, "opupInfoTipHost");
                var list = (MenuControl)Page.Get(menu, "dropDownItemControl");
                Assert.True(Page.Pump(() => popup.Visible), id + " menu shown");
                // A list at Top 0 means the drop-down opens on its first row.
                Assert.Equal(0, list.Top);
                var item = list.ItemList.Single(i => i.Name == itemName);
                return Meeting(dialogs, () => Page.Call(menu, "dropDownItemControl_SelectedItemChanged", item), f =>
                {
                    // Group statistics is confirmed through the ok of its button control. The
                    // indicator manager must show 退出 inside its parent and hide its Shell when 退出
                    // is pressed. Every other dialog is cancelled.
                    if (f is CalveTor.UI.Module.Analysis.Statistics.GroupStatisticForm)
                        Page.Call(Descendants(f).OfType<ButtonControlEx>().Single(), "buttonControlExChart_ButtonClick", "ok");
                    else if (f is CalveTor.UI.Module.IndexMgr.form.IndManageForm)
                    {
                        var exit = Descendants(f).OfType<UCButton>().Single(b => b.Text == "退出");
                        Assert.True(exit.Parent.ClientRectangle.Contains(exit.Bounds), "退出 at " + exit.Bounds);
                        exit.PerformClick();
                        Assert.False(((EmAppBase.EMBaseForm)f).Shell.Visible);
                    }
                    else
                        f.DialogResult = DialogResult.Cancel;
                });
            };
            bool named = (bool)Page.Get(browser, "isShowParamName");
            // showparamname flips isShowParamName. The same item is picked a second time, but only
            // the change from the first pick is checked.
            pick("EditParamter", "drop_paramter_menu", "showparamname", 0);
            Assert.NotEqual(named, (bool)Page.Get(browser, "isShowParamName"));
            pick("EditParamter", "drop_paramter_menu", "showparamname", 0);
            // stringind opens one GroupStatisticForm and switches the group statistics to text.
            Assert.Equal(new[] { "GroupStatisticForm" }, pick("DataStatistics", "drop_group_statistic_menu", "stringind", 1));
            Assert.Equal(CalveTor.Data.Define.CommonEnumerators.StatisticDataType.Text, table.GroupStatisEntity.StatisticType);
            var groups = (System.Data.DataTable)Page.Get(Page.Get(table, "groupStatisticChart"), "groupDataTable");
            // Both sides are sorted, and the third values are made distinct first, so only the set
            // of group names is compared, not their order or repeats.
            Assert.Equal(Rows(chart).Values.Select(v => v[2]).Distinct().OrderBy(s => s), groups.Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]).OrderBy(s => s));
            // ind must open at least one dialog, which the indicator-manager branch above answers.
            Assert.NotEmpty(pick("IndicatorCalculation", "drop_indManage_menu", "ind", 1));
            bool narrow = (bool)Page.Get(browser, "isSarrow");
            // colwidth, under the DeleteIndicator button, flips isSarrow; as above, only the first
            // pick is checked.
            pick("DeleteIndicator", "drop_ind_width", "colwidth", 0);
            Assert.NotEqual(narrow, (bool)Page.Get(browser, "isSarrow"));
            pick("DeleteIndicator", "drop_ind_width", "colwidth", 0);
            // A row is selected before the model item is picked, and that item must open a dialog.
            ClickFirstRow(chart);
            Assert.NotEmpty(pick("SaveModel", "drop_model_menu", "model", 1));
            // The menus are disposed here rather than by the finalizer.
            foreach (var field in new[] { "drop_paramter_menu", "drop_group_statistic_menu", "drop_indManage_menu", "drop_ind_width", "drop_model_menu" })
                ((IDisposable)Page.Get(strip, field)).Dispose();
        });
    }

    [Fact]
    public void SheetIsRenamedFromItsTabMenu()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var sheet = (ChartBase)Page.Get(browser, "_hTabSheet");
            // The tab shown is the one at _currentIndex in the sheet's item list.
            var tab = ((IList)Page.Get(sheet, "_itemList")).Cast<HtabItem>().ElementAt((int)Page.Get(sheet, "_currentIndex"));
            var rect = tab.ClientRectangle;
            Press(sheet, rect.Left + 5, rect.Top + 5, MouseButtons.Right);
            var menu = (DropContextMenu)Page.Get(sheet, "_rightMenu");
            var list = (MenuControl)Page.Get(menu, "dropDownItemControl");
            Assert.True(Page.Pump(() => ((ToolStripDropDown)Page.Get(menu, "opupInfoTipHost")).Visible), "tab menu shown");
            // As on the toolbar, the menu's list must open on its first row.
            Assert.Equal(0, list.Top);
            Page.Call(menu, "dropDownItemControl_SelectedItemChanged", list.ItemList.Single(i => i.ItemText == "重命名"));
            var box = (Control)Page.Get(sheet, "_txtBox");
            Assert.True(box.Visible && box.Focused, "rename box shown");
            // The keys typed next go to the box, not to the closed menu (Mono's keyboard capture).
            var capture = typeof(Application).GetField("keyboard_capture", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Null(capture.GetValue(null));
            box.Text = "银行观察";
            // A click beside the box commits the name.
            Page.Call(sheet.ParentControl, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, rect.Right + 200, rect.Top + 5, 0));
            Assert.False(box.Visible);
            Assert.Equal("银行观察", tab.Caption);
            // Opened again, the menu takes the keyboard, by which Mono closes it on Escape or a click outside.
            Press(sheet, rect.Left + 5, rect.Top + 5, MouseButtons.Right);
            // The capture is held by the popup host itself.
            Assert.Same(Page.Get(menu, "opupInfoTipHost"), capture.GetValue(null));
            menu.Dispose();
        });
    }

    [Fact]
    public void RowMenuInvertsTheTicksUnderTheNameOfThatCall()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser);
            ClickFirstRow(chart);
            Action<string> pick = text =>
            {
                // The same point as ClickFirstRow, but with the right button, which opens the
                // table's row menu.
                Page.Call(chart.ParentControl, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, chart.Left + 60, chart.Top + chart.Property.HeadHeight + 5, 0));
                var menu = Page.Get(Page.Get(Page.Get(browser, "_tableContainer"), "tableRightMenu"), "dropContextMenu");
                Page.Call(menu, "dropDownItemControl_SelectedItemChanged", ((MenuControl)Page.Get(menu, "dropDownItemControl")).ItemList.Single(i => i.ItemText == text));
            };
            // The selected first row is ticked alone, so inverting the ticks leaves only the other
            // row, 300750.SZ.
            pick("只勾选选中行");
            // The item calls what the statistics panel names 全部反选: the unticked row is ticked, the ticked one not.
            pick("全部反选");
            Assert.Equal(new[] { "300750.SZ" }, chart.CheckedCodeList);
        });
    }

    /// <summary>Holds Ctrl down or lets it go, as the keyboard reports it to the page (Control.ModifierKeys).</summary>
    static void HoldControl(bool down)
    {
        // Reaches into Mono's X11 driver, whose static Keyboard object keeps key states indexed by
        // virtual-key code, with the 0x80 bit meaning down as in Win32. Without that driver,
        // GetType gives null and this line throws.
        var keyboard = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keyboard);
        keys[(int)Keys.ControlKey] = (byte)(down ? 0x80 : 0);
    }

    /// <summary>A key pressed on the control, as the window's message loop takes it: its window's command and dialog
    /// keys first, then the control's own handling.</summary>
    static void Key(Control c, Keys key)
    {
        // 0x100 is WM_KEYDOWN; wParam carries the key code and lParam no repeat or scan data.
        var m = Message.Create(c.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);
        // PreProcessControlMessage runs the window's command-key and dialog-key handling. Only a
        // key it leaves unprocessed reaches the control's protected WndProc, which is called by
        // name.
        if (c.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed) Page.Call(c, "WndProc", m);
    }

    [Fact]
    public void KeysOnTheTableMoveTheRowAndCtrlCAnswersTheExportRefusal()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser, "21", new[] { "BK0101", "BK0102" }, new[] { Name }, new[] { "101001" });
            ClickFirstRow(chart);
            Control page = chart.ParentControl;
            // The host hands the page the keys pressed in its window, arrow keys too: each moves the row once.
            Key(page, Keys.Down);
            // Cell 1 holds the code: Down moves the selection from the first row to the second,
            // and Up moves it back.
            Assert.Equal(new[] { chart.RowList[1].CellList[1].CellValue }, chart.SelectedCodeList);
            Key(page, Keys.Up);
            Assert.Equal(new[] { chart.RowList[0].CellList[1].CellValue }, chart.SelectedCodeList);
            HoldControl(true);
            // Ctrl+C on the page shows one message, whose text Answering returns. Ctrl is let go
            // in finally because the key table is shared by every later test.
            try { Assert.Equal(new[] { "当前仅支持机构用户导出" }, Answering(() => Key(page, Keys.C))); }
            finally { HoldControl(false); }
        });
    }

    [Fact]
    public void TheHeaderFilterIconOpensTheMenuWhoseNLargestKeepsTheLargestRows()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser);
            // The last column's values before filtering, with separators removed, to compare with
            // the rows that stay.
            var closes = chart.RowList.Select(r => double.Parse(r.CellList.Last().CellValue.Replace(",", ""))).ToList();
            var column = chart.ColumnList.Last();
            var host = chart.ParentControl;
            Func<int, int, MouseEventArgs> at = (x, y) => new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            // The mouse comes onto the header (the host samples the cursor and hands the table its moves), then onto
            // the filter icon of the header's strip, and clicks it.
            chart.OnMouseMove(host, at(column.HeaderRect.Left + 10, column.HeaderRect.Top + 10));
            chart.OnMouseMove(host, at(column.ColMenu.Left + column.ColMenu.Width / 2, column.ColMenu.Top + 5));
            // The filter icon's rectangle comes from the strip's iconRects dictionary; the mouse
            // moves to its centre, then is pressed and released there on the host.
            var icon = (System.Drawing.Rectangle)((IDictionary)Page.Get(column.ColMenu, "iconRects"))[CalveTor.UI.Module.Analysis.CenterControl.ExpandMenu.ExpandType.Filter];
            var point = at(icon.Left + icon.Width / 2, icon.Top + icon.Height / 2);
            chart.OnMouseMove(host, point);
            Page.Call(host, "OnMouseDown", point);
            Page.Call(host, "OnMouseUp", point);
            // mForms on the table container is the column menu form that the click opened.
            var menu = (Form)Page.Get(Page.Get(browser, "_tableContainer"), "mForms");
            Assert.True(menu != null && menu.Visible, "the column's filter menu is open");
            // A number column's menu: the items it shows hold N个最大值.
            var items = Page.Get(menu, "columnDrapDownMenu");
            // The 分布图 area, which the chart leaves to the background under it, is painted, not left as it was.
            var map = (CalveTor.UI.Base.ChartBase)Page.Get(items, "menuMap");
            var area = (System.Drawing.Rectangle)Page.Get(map, "map_rect");
            // A new Bitmap starts fully transparent, so an alpha of 255 two pixels below the top
            // of map_rect shows that ChartDrawBk painted there. The bitmap is map.Right by
            // map.Bottom so that the map's rectangle fits inside it.
            using (var image = new System.Drawing.Bitmap(map.Right, map.Bottom))
            {
                using (var g = System.Drawing.Graphics.FromImage(image)) map.ChartDrawBk(g);
                Assert.Equal(255, image.GetPixel(area.Left + area.Width / 2, area.Top + 2).A);
            }
            // The item is found by its MenuItemMode name, TenMax.
            var largest = ((CalveTor.UI.Controls.BC.MenuItem)Page.Get(items, "mItem")).ItemList.Single(i => i.MenuItemMode.ToString() == "TenMax");
            Assert.Equal(new[] { "TopBotttomForm" }, Meeting(1, () => Page.Call(items, "mItem_SelectedItemChanged", largest),
                f => { ((TopBotttomForm)f).TextValue = "1"; Page.Call(Descendants(f).OfType<ButtonControlEx>().Single(), "buttonControlExChart_ButtonClick", "ok"); }));
            // With N at 1, only the row holding the largest value stays. For example, closes of
            // 3.04 and 242.17 leave the single value 242.17.
            var kept = new[] { closes.Max() };
            Assert.True(Page.Pump(Settled(() => chart.RowList.Select(r => double.Parse(r.CellList.Last().CellValue.Replace(",", ""))).OrderBy(v => v).SequenceEqual(kept))),
                "rows kept: " + string.Join(",", chart.RowList.Select(r => r.CellList.Last().CellValue)));
        });
    }

    [Fact]
    public void FilterNullTestsKeepTheRowsWithOrWithoutAValue()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser);
            // The low on a trade date before the data set's first daily row: no row has a value.
            Meeting(1, () => Page.Call(browser, "_mainIndexTree_OnAddIndicator", new List<string> { "100000000000203" }, new List<string> { "101002" }), Confirming(new List<string>(), f =>
            {
                Descendants(f).OfType<DateTimePicker>().Single().Value = new DateTime(2025, 9, 30);
                Descendants(f).OfType<CheckBox>().Single(c => c.Text == "保存为默认参数").Checked = false;
            }));
            // Three unfrozen columns, with the added low last and every row showing -- for it.
            Assert.True(Page.Pump(Settled(() => chart.ColumnList.Count(c => !c.Frozen) == 3 && chart.RowList.All(r => r.CellList.Last().CellValue == "--"))), "low without value");
            // The DataFilter action opens the conditions panel, which is read from the table's
            // back-analysis container.
            Page.Call(browser, "HbuttonsBtnClick", "DataFilter");
            var filter = (CalveTor.UI.Module.FilterManager.FilterUIChart)Page.Get(Page.Get(Page.Get(browser, "_tableContainer"), "backAnalysisContainer"), "filterUiChart");
            var messages = new List<string>();
            // The operator picked in the row's 运算符 cell, then 执行: the codes kept.
            Action<string, string, string[]> run = (no, operate, kept) =>
            {
                var rows = (List<CalveTor.UI.Module.Analysis.Table.GarmeRia>)Page.Get(filter, "rowList");
                // The condition row is found by its number in cell 1; cell 4 is its operator cell.
                int at = rows.FindIndex(r => r.CellList[1].CellValue == no);
                // The cell must be drawn, with a non-zero width, before a click can fall inside
                // it.
                Assert.True(Page.Pump(() => rows[at].CellList[4].TextRect.Width > 0), "conditions drawn");
                var cell = rows[at].CellList[4].TextRect;
                // The panel's table handler gets the point together with column 4 and the row
                // index, as a click on that cell would give it.
                Page.Call(filter, "TableChart_TableMouseDown", new MouseEventArgs(MouseButtons.Left, 1, cell.Left + 5, cell.Top + 5, 0), 4, at, "", false);
                var menu = (DropContextMenu)Page.Get(filter, "operateMenu");
                Page.Call(filter, "operateMenu_SelectedItemChanged", menu.ItemList.Single(i => i.ItemText == operate));
                // Runs the conditions for the stock browser; every message shown is collected, and
                // none may appear.
                messages.AddRange(Answering(() => filter.ExcuteNew(CalveTor.Global.BrowserType.STOCK)));
                Assert.True(Page.Pump(() => chart.RowList.Select(r => r.CellList[1].CellValue).SequenceEqual(kept)), no + " " + operate + ": " + string.Join(",", messages));
            };
            // Going by the results, condition #2 has a value in both rows, while #3, on the low
            // just added, has none. So 不等于空值 keeps no row for #3 and 等于空值 keeps both.
            run("#2", "不等于空值", new[] { "600010.SH", "300750.SZ" });
            run("#3", "不等于空值", new string[0]);
            run("#3", "等于空值", new[] { "600010.SH", "300750.SZ" });
            Assert.Empty(messages);
        });
    }

    [Fact]
    public void DateAndTextColumnsOfferTheirOperatorsAndTheirConditionsKeepTheirRows()
    {
        OnUi(() =>
        {
            var browser = OpenStock();
            var chart = Fill(browser, "BKI1", new[] { "BKI1001", "BKI1004" }, new[] { Name, Listed }, new[] { "101001", "101001" });
            var table = (BrowserTableContainer)Page.Get(browser, "_tableContainer");
            // The date column's header filter opens the date menu.
            Page.Call(table, "ShowColFilterMenu", chart.ColumnList.Last(), new System.Drawing.Point(700, 100));
            var menu = (Form)Page.Get(table, "mForms");
            Assert.Contains("今年以来", ((CalveTor.UI.Controls.BC.MenuItem)Page.Get(Page.Get(menu, "columnDrapDownMenu"), "mItem")).ItemList.Select(i => i.ItemText));
            menu.Visible = false;
            // 条件选股: a row's operator cell offers its operators; the one picked opens its value editor, a click beside
            // it commits the value, 执行 keeps the rows meeting it; the operator is then cleared.
            Page.Call(browser, "OpenUI", CalveTor.Global.UIType.Filter, null);
            var panel = Page.Get(Page.Get(table, "backAnalysisContainer"), "filterUiChart");
            var operators = (DropContextMenu)Page.Get(panel, "operateMenu");
            Func<int, System.Drawing.Rectangle> cell = row => ((CalveTor.UI.Module.Analysis.Table.GarmeRia)((IList)Page.Get(panel, "rowList"))[row]).CellList[4].TextRect;
            Assert.True(Page.Pump(Settled(() => cell(1).Width > 0)), "condition rows drawn");
            Action<int> click = row => Page.Call(panel, "TableChart_TableMouseDown", new MouseEventArgs(MouseButtons.Left, 1, cell(row).X + 5, cell(row).Y + 5, 0), 4, row, "", false);
            Action<int, string, Action<Control>, string> condition = (row, op, value, kept) =>
            {
                click(row);
                Page.Call(panel, "operateMenu_SelectedItemChanged", operators.ItemList.Single(i => i.ItemText == op));
                // Row 0, the text condition, takes its value in textBox; date rows use
                // emBeweenControl, which holds a start date box and an end date box.
                value((Control)Page.Get(panel, row == 0 ? "textBox" : "emBeweenControl"));
                // (-50, -50) lies outside every editor, so this commits the value the way a click
                // beside the editor does.
                Page.Call(panel, "CloseControl", new System.Drawing.Point(-50, -50), false);
                System.Threading.Thread.Sleep(100); // 执行 takes no second click within 80 ms
                Page.Call(panel, "btnExtuce_ButtonClick", Page.Get(panel, "btnExtuce"), null);
                Assert.True(Page.Pump(Settled(() => string.Join(",", chart.CodeList) == kept)), op + " keeps " + string.Join(",", chart.CodeList));
                click(row);
                Page.Call(panel, "operateMenu_SelectedItemChanged", operators.ItemList[0]);
            };
            // A date is picked from the date box's calendar.
            Action<Control, string, string> date = (editor, box, text) => Page.Call(Page.Get(Page.Get(editor, box), "dateTimeChart"), "monthCalendarDrop_MonthCalendarSelected", DateTime.Parse(text));
            // 包含 with 电 keeps only 300750.SZ, so only that row's name contains 电.
            condition(0, "包含", c => c.Text = "电", "300750.SZ");
            condition(1, ">=", c => date(c, "startTimeControl", "2010-01-01"), "300750.SZ");
            // From these results, 300750.SZ's Listed date is after 2010-12-31, while 600010.SH's
            // lies between 2000-01-01 and 2010-12-31.
            condition(1, "介于（区间）", c => { date(c, "startTimeControl", "2000-01-01"); date(c, "endTimeControl", "2010-12-31"); }, "600010.SH");
        });
    }
}
