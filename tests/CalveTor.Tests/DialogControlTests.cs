/*
 * Exercises dialogs and self-drawn controls in isolation: button painting, the message box, the
 * advanced filter form, the version comparison panel, the indicator sort form and the label strip.
 * Controls that draw their buttons and rows instead of hosting child controls are driven by
 * invoking their private click, drop and menu handlers by name through Page. Modal dialogs are
 * answered from a WinForms timer, whose ticks still run while ShowDialog blocks. The label strip
 * tests set its client rectangle directly and send wheel and mouse events to it without any form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Controls;
using EmCore.Utils;
using Xunit;

/// <summary>
/// Shares the collection with the compare tests, so none of these tests run alongside them.
/// </summary>
[Collection("calculator windows")]
public class DialogControlTests
{
    /// <summary>Presses the button of the given id on a button strip, as its chart reports a click.</summary>
    static void Press(ButtonControlEx strip, string id)
    {
        // The strip draws its buttons itself, so a press is simulated by calling its chart's click
        // handler with the button id.
        Page.Call(strip, "buttonControlExChart_ButtonClick", id);
    }

    static ButtonControlEx Strip(Control parent)
    {
        // Single throws unless the parent holds exactly one strip.
        return parent.Controls.OfType<ButtonControlEx>().Single();
    }

    /// <summary>
    /// Paints a control into a bitmap of its full size with drawing clipped to one rectangle, as
    /// when only part of a window is uncovered; pixels outside the clip keep the new bitmap's
    /// transparent colour.
    /// </summary>
    static System.Drawing.Bitmap PaintPart(Control c, System.Drawing.Rectangle clip)
    {
        var bitmap = new System.Drawing.Bitmap(c.Width, c.Height);
        using (var g = System.Drawing.Graphics.FromImage(bitmap))
        {
            g.Clip = new System.Drawing.Region(clip);
            // OnPaint is protected, so it is called by name.
            Page.Call(c, "OnPaint", new PaintEventArgs(g, clip));
        }
        return bitmap;
    }

    /// <summary>
    /// A paint limited to the right half must produce the same pixels there as a full paint; a
    /// control that drew relative to the clip rectangle instead of its client area would differ.
    /// </summary>
    [Fact]
    public void ButtonRepaintsAnUncoveredPartAsThatPartOfTheWholeButton()
    {
        using (var button = new CalveTor.ParameterForm.UCButton { Text = "确定", Width = 80, Height = 24 })
        {
            var whole = PaintPart(button, button.ClientRectangle);
            var right = PaintPart(button, new System.Drawing.Rectangle(40, 0, 40, 24));
            // Covers x from 40 to 79 and y from 0 to 23, exactly the clipped rectangle.
            for (int x = 40; x < 80; x++)
                for (int y = 0; y < 24; y++)
                    Assert.Equal(whole.GetPixel(x, y), right.GetPixel(x, y));
        }
    }

    [Fact]
    public void MessageBoxAnswersWithTheButtonPressed()
    {
        using (var box = new MessageBoxEx("是否保存？", ButtonControlExChart.ButtonType.OKANDCANCEL))
        {
            // The box is modal, so it is answered from a timer that ticks inside its message loop.
            var timer = new Timer { Interval = 100 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                // Presses ok on every tick; if the box is still open after 49 ticks, about five
                // seconds, it is closed instead, so the test ends with a non-OK answer rather than
                // hanging.
                if (++ticks < 50) Press(Strip(box), "ok");
                else box.Close();
            };
            timer.Start();
            DialogResult answer = box.ShowDialog();
            // Stopped and disposed once ShowDialog returns, so no further tick reaches the box.
            timer.Stop();
            timer.Dispose();
            Assert.Equal(DialogResult.OK, answer);
        }
    }

    [Fact]
    public void SeniorFilterGivesItsConditionsBackInStoredFormOnOkAndNoneOnCancel()
    {
        var items = new List<CalveTor.UI.Controls.BC.Item>
        {
            new CalveTor.UI.Controls.BC.Item { Name = "SECURITYNAME", ItemText = "证券名称", DataType = DataType.STRING },
            new CalveTor.UI.Controls.BC.Item { Name = "CLOSE", ItemText = "收盘价", DataType = DataType.DT_Double }
        };
        // The given conditions are in stored form with the upper-case operation CONTAIN; the
        // between condition carries its bounds in StartValue and EndValue.
        var given = new Dictionary<string, FilterItem>
        {
            { "SECURITYNAME", new FilterItem { Id = "SECURITYNAME", Operation = "CONTAIN", OperationString = "包含", OperationValue = "钢" } },
            { "CLOSE", new FilterItem { Id = "CLOSE", Operation = "beween", OperationString = "介于", IsBetween = true, StartValue = "5", EndValue = "10" } }
        };
        using (var form = new SeniorFilterForm())
        {
            form.SetData(items, given);
            // After SetData the form's own dictionary holds the operation as its display text.
            Assert.Equal("包含", form.FilterItemDict["SECURITYNAME"].Operation);
            string pressed = null;
            Dictionary<string, FilterItem> result = null;
            // The dictionary is captured at the moment the button event fires.
            form.ButtonClick += id => { pressed = id; result = form.FilterItemDict; };
            object chart = Page.Get(Page.Get(form, "seniorFilter"), "filterChart");
            // The button strip is drawn inside the filter chart, so its click handler is called
            // directly.
            Page.Call(chart, "ButtonControlEx_ButtonClick", "ok");
            Assert.Equal("ok", pressed);
            // On ok the operation comes back in the lower-case stored form.
            Assert.Equal("contain", result["SECURITYNAME"].Operation);
            Assert.Equal("钢", result["SECURITYNAME"].OperationValue);
            Assert.True(result["CLOSE"].IsBetween);
            Assert.Equal("5", result["CLOSE"].StartValue);
            Assert.Equal("10", result["CLOSE"].EndValue);
            // The caller's item keeps its operation, so converting it for display did not write
            // into the dictionary passed in.
            Assert.Equal("CONTAIN", given["SECURITYNAME"].Operation);
        }
        using (var form = new SeniorFilterForm())
        {
            form.SetData(items, given);
            // Starting at -1 tells a handler that never ran apart from one that saw an empty
            // dictionary.
            int count = -1;
            form.ButtonClick += id => count = form.FilterItemDict.Count;
            Page.Call(Page.Get(Page.Get(form, "seniorFilter"), "filterChart"), "ButtonControlEx_ButtonClick", "cancel");
            Assert.Equal(0, count);
        }
    }

    [Fact]
    public void SeniorFilterBuildsAConditionFromTheOperationPickedAndTheValueTyped()
    {
        var items = new List<CalveTor.UI.Controls.BC.Item>
        {
            new CalveTor.UI.Controls.BC.Item { Name = "SECURITYNAME", ItemText = "证券名称", DataType = DataType.未分类 }
        };
        using (var form = new SeniorFilterForm { Width = 600, Height = 400 })
        {
            // null means no conditions are given.
            form.SetData(items, null);
            // Shown so the chart lays out its rows; cell 4's text rectangle only gets a width
            // after layout.
            form.Show();
            object chart = Page.Get(Page.Get(form, "seniorFilter"), "filterChart");
            Assert.True(Page.Pump(() => Page.Get(chart, "rowList") is List<CalveTor.UI.Module.Analysis.Table.GarmeRia> rows && rows.Count > 0
                && rows[0].CellList.Count > 4 && rows[0].CellList[4].TextRect.Width > 0, 10), "no rows laid out");
            // Setting the current row and column stands in for clicking row 0's cell in column 3,
            // which the menu handler reads.
            chart.GetType().GetField("curRowIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(chart, 0);
            chart.GetType().GetField("curColumnIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(chart, 3);
            // The menu item the operation menu offers for 包含 on a text column.
            var contain = new CalveTor.UI.Controls.BC.Item { ItemText = "包含", Name = "contain", Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text };
            // Choosing the menu item opens the value text box over the row.
            Page.Call(chart, "OperateMenu_SelectedItemChanged", contain);
            var box = (TextBox)Page.Get(chart, "textBox");
            Assert.True(box.Visible, "value box not opened");
            // A box left at the origin would mean it was never placed over its cell.
            Assert.True(box.Left > 0 || box.Top > 0, "value box at " + box.Bounds);
            box.Text = "钢铁";
            Dictionary<string, FilterItem> result = null;
            form.ButtonClick += id => result = form.FilterItemDict;
            Page.Call(chart, "ButtonControlEx_ButtonClick", "ok");
            // Exactly one condition is expected, built from the column's Name, the picked item's
            // Name and ItemText, and the typed text.
            FilterItem condition = Assert.Single(result).Value;
            Assert.Equal("SECURITYNAME", condition.Id);
            Assert.Equal("contain", condition.Operation);
            Assert.Equal("包含", condition.OperationString);
            Assert.Equal("钢铁", condition.OperationValue);
            Assert.False(condition.IsBetween);
        }
    }

    [Fact]
    public void ComparisonPanelStartsOnLastYearsAnnualReportAndReportsTheChoices()
    {
        using (var form = new VerComparisonForm(BrowserType.FinancialCompare))
        {
            VerComparison panel = form.Comparison;
            // The base year follows the clock: the year before the current one, with -12-31 as the
            // month-day part that names the annual report.
            Assert.Equal((DateTime.Now.Year - 1).ToString(), panel.BaseYear.ItemText);
            Assert.Equal("-12-31", panel.BaseYearMonth.Name);
            Assert.Equal("EM1", panel.BaseBlock.Name);
            // Same instance, not an equal copy.
            Assert.Same(panel.FirstBaseBlock, panel.BaseBlock);

            string pressed = null;
            panel.ButtonClick += id => pressed = id;
            Press(Strip(panel), "ok");
            Assert.Equal("ok", pressed);
        }
    }

    [Fact]
    public void IndicatorSortShowsEachRowsOwnUnitAfterAMove()
    {
        using (var form = new CalveTor.UI.Module.Analysis.CenterControl.IndicatorSortForm())
        {
            // The unit comes from the [单位] entry in ParamContext; 涨跌幅 has none, so its unit cell
            // should be empty.
            var close = new CalveTor.UI.Module.Analysis.Table.CyviRa { ColumnNumber = 1, Header = "收盘价", ParamContext = new List<string> { "[单位]元" } };
            var change = new CalveTor.UI.Module.Analysis.Table.CyviRa { ColumnNumber = 2, Header = "涨跌幅" };
            form.ColList = new List<CalveTor.UI.Module.Analysis.Table.CyviRa> { close, change };
            var sort = Page.Get(Page.Get(form, "sortUserForm"), "sortContainer");
            // The user drags 涨跌幅 onto the first row.
            Page.Call(sort, "Table_DropRowSwap", 1, 0);
            var rows = (List<CalveTor.UI.Module.Analysis.Table.GarmeRia>)Page.Get(sort, "rowList");
            Assert.Equal(new[] { "涨跌幅", "收盘价" }, rows.Take(2).Select(r => r.CellList[2].CellValue));
            // Cell 2 holds the header and cell 4 the unit, and the unit cells must move with their
            // rows.
            Assert.Equal(new[] { "", "元" }, rows.Take(2).Select(r => r.CellList[4].CellValue));
            // Then back down onto the last row: the table hands a downward drop the slot after the row.
            Page.Call(sort, "Table_DropRowSwap", 0, 2);
            Assert.Equal(new[] { "收盘价", "涨跌幅" }, rows.Take(2).Select(r => r.CellList[2].CellValue));
            Assert.Equal(new[] { "元", "" }, rows.Take(2).Select(r => r.CellList[4].CellValue));
        }
    }

    /// <summary>A strip of 50 pixel labels, two to a row, holding the given number of labels.</summary>
    static CalveTor.UI.Controls.BC.TabTextControlChart LabelStrip(int count)
    {
        // ContextHeight is the row height used in the scroll trace below.
        var strip = new CalveTor.UI.Controls.BC.TabTextControlChart(new Control()) { ContextHeight = 25, IsFixWidth = true, FixWidth = 50 };
        // Set directly, so layout needs no real window.
        strip.ClientRectangle = new System.Drawing.Rectangle(0, 0, 200, 400);
        strip.ContextList = Enumerable.Range(0, count).Select(i => new CalveTor.UI.Controls.BC.TabText { Text = "标签" + i }).ToList();
        return strip;
    }

    [Fact]
    public void LabelStripLaysANewListOutFromTheTopAfterScrolling()
    {
        // At two to a row, forty labels take 20 rows of 25, that is 500 pixels, more than the 400
        // pixel height, so the strip can scroll.
        var strip = LabelStrip(40);
        // A delta of -120, one wheel notch down, scrolls by one row.
        strip.OnMouseWheel(null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
        // Labels start 3 pixels down, so one row up moves the first label to 3 - 25 = -22.
        Assert.Equal(3 - 25, strip.ContextList[0].ClientRect.Top);
        strip.ContextList = new List<CalveTor.UI.Controls.BC.TabText> { new CalveTor.UI.Controls.BC.TabText { Text = "全部" } };
        // A new list is laid out from the top again, not at the old scroll offset.
        Assert.Equal(3, strip.ContextList[0].ClientRect.Top);
    }

    [Fact]
    public void LabelStripStillTellsItsListenersOfAPressAfterAnotherStripIsDisposed()
    {
        CalveTor.UI.Controls.BC.TabText pressed = null;
        CalveTor.UI.Controls.BC.TabTextControlChart.SelectedItemChangedHandler listener = t => pressed = t;
        // SelectedItemChanged is static, so the listener is shared by every strip and is removed
        // in finally so it does not outlive the test.
        CalveTor.UI.Controls.BC.TabTextControlChart.SelectedItemChanged += listener;
        try
        {
            // Disposing one strip must not drop handlers of the static event that other strips
            // raise.
            LabelStrip(2).Dispose();
            var strip = LabelStrip(2);
            var label = strip.ContextList[1];
            // The press lands 5 pixels inside the second label's rectangle.
            strip.OnMouseDown(null, new MouseEventArgs(MouseButtons.Left, 1, label.ClientRect.Left + 5, label.ClientRect.Top + 5, 0));
            Assert.Same(label, pressed);
        }
        finally { CalveTor.UI.Controls.BC.TabTextControlChart.SelectedItemChanged -= listener; }
    }
}
