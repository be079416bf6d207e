/*
 * Holds the Page reflection helpers used by the browser and option calculator tests, and the
 * calculator tests themselves. Page.Open builds the example host's window for a data centre
 * address and pumps messages until a loader view holds the wanted container. Get and Call reach
 * private members by name, and Pump runs the message loop until a condition holds or time runs
 * out. OpenCalculator sets the start date and waits for priced legs and an underlying price; each
 * test then edits legs and checks ShowMsg, the profit table, a saved template or the contract
 * picker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.OptionCalc;
using Xunit;

/// <summary>
/// DisableParallelization keeps this collection from running beside any other, since its tests open
/// forms and pump the message loop.
/// </summary>
[CollectionDefinition("calculator windows", DisableParallelization = true)]
public class CalculatorWindows { }

/// <summary>Opens a data centre page as the terminal does and reaches into it.</summary>
static class Page
{
    /// <summary>
    /// This covers instance members of any visibility. Each loop adds DeclaredOnly and walks base
    /// types one at a time, so private members declared on a base class are found, which a single
    /// lookup on the derived type would miss.
    /// </summary>
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

    /// <summary>
    /// Returns the first field with that name found from the runtime type upward, so the most
    /// derived declaration wins. A name found nowhere throws MissingFieldException.
    /// </summary>
    public static object Get(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(o);
        }
        throw new MissingFieldException(o.GetType().Name, name);
    }

    /// <summary>
    /// Invokes the first method with that name and parameter count found from the runtime type
    /// upward. The args array goes to Invoke as it is, so out and ref results are written back into
    /// it, as Check below reads; an exception thrown by the method arrives wrapped in
    /// TargetInvocationException.
    /// </summary>
    public static object Call(object o, string name, params object[] args)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(Any | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.GetParameters().Length == args.Length) return m.Invoke(o, args);
        throw new MissingMethodException(o.GetType().Name, name);
    }

    /// <summary>A drag with the left button from the control's middle down to the right, as the mouse makes it.</summary>
    public static void Drag(Control c)
    {
        // The protected handlers are called directly. The move and the release are 40 pixels right
        // of and 20 below the centre, and the move carries zero clicks.
        Call(c, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, c.Width / 2, c.Height / 2, 0));
        Call(c, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, c.Width / 2 + 40, c.Height / 2 + 20, 0));
        Call(c, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, c.Width / 2 + 40, c.Height / 2 + 20, 0));
    }

    /// <summary>
    /// Polls done every 20 ms while pumping messages, so work queued on this thread by the code
    /// under test can run. After the given seconds (20 by default) it stops and returns one last
    /// evaluation of done, so the caller sees false instead of waiting forever.
    /// </summary>
    public static bool Pump(Func<bool> done, int seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return done();
    }

    /// <summary>The page's container of the given id, from a window that shows EM://stockdatacenter?query.</summary>
    public static object Open(string query, string containerId, out Form form)
    {
        // The example host's window for the address.
        form = (Form)Call(Activator.CreateInstance(Type.GetType("Host, CalveTorExample")), "Open", "数据中心", "EM://stockdatacenter?" + query);
        form.Show();
        // The form's first control is taken as the loader whose _views are searched.
        var loader = form.Controls[0];
        object container = null;
        // On each poll, every view's _dicAllContainer is searched and views without one are
        // skipped. If several hold containerId, the last one wins; if none does within 20 seconds,
        // null is returned.
        Pump(() =>
        {
            foreach (object view in ((IDictionary)Get(loader, "_views")).Values)
            {
                var all = (IDictionary)Get(view, "_dicAllContainer");
                if (all != null && all.Contains(containerId)) container = all[containerId];
            }
            return container != null;
        });
        return container;
    }
}

[Collection("calculator windows")]
public class OptionCalculatorTests
{
    static object OpenCalculator(out Form form, out OptionInfo leg)
    {
        // Takes the optionCalc field of the OptionCalc container. The form goes back to the
        // caller, who disposes it.
        object strategy = Page.Get(Page.Open("type=OptionCalc", "OptionCalc", out form), "optionCalc");
        // 起始日期 is the data set's last trade day before the contracts arrive: its listed contracts, volatility and
        // rates make the legs; the date's change then brings the underlying's close of that day, as a user's pick does.
        var start = (CalveTor.UI.Controls.DateTimeChart)Page.Get(strategy, "dateTimeChart");
        start.Value = DateTime.Parse(BrowserJobTests.DailyCloses("510050.SH").Keys.Last());
        var legs = (Dictionary<string, OptionInfo>)Page.Get(strategy, "optionInfoDict");
        // Waits for a leg that is not a sum row and has positive volatility and rate, before the
        // value-changed handler is raised by hand.
        Assert.True(Page.Pump(() => legs.Values.Any(l => !l.IsSum && l.WaveRateValue > 0 && l.InterestRateValue > 0)), "no contract leg with its volatility and rate");
        Page.Call(strategy, "DateTimeChart_ValueChanged", start.Value);
        var price = (CalveTor.UI.Controls.TextBoxChart)Page.Get(strategy, "price_numericUpDown");
        double close;
        // The price box text must parse to a positive number; close only serves as the TryParse
        // target.
        Assert.True(Page.Pump(() => double.TryParse(price.Text, out close) && close > 0), "no underlying price");
        // The first non-sum leg in the dictionary's order is returned as the default leg.
        leg = legs.Values.First(l => !l.IsSum);
        return strategy;
    }

    /// <summary>
    /// ShowMsg takes one out or ref string, which Call writes back into the array. A true result
    /// returns that message and false returns null; the tests expect null from valid legs.
    /// </summary>
    static string Check(object strategy)
    {
        var args = new object[] { null };
        return (bool)Page.Call(strategy, "ShowMsg", args) ? (string)args[0] : null;
    }

    [Fact]
    public void TwoLegsFillTheWholeProfitTableWithTheirMaxRiskAndBreakEven()
    {
        Form form;
        OptionInfo call;
        object strategy = OpenCalculator(out form, out call);
        using (form)
        {
            // Buy the 2.6 call, sell the 2.6 put of the same expiry.
            Page.Call(strategy, "AddNew");
            var legs = (Dictionary<string, OptionInfo>)Page.Get(strategy, "optionInfoDict");
            // AddNew adds exactly one more non-sum leg, which is made the sold put at the same
            // strike.
            OptionInfo put = legs.Values.Single(l => !l.IsSum && l != call);
            put.BuySellType = BuySell.Sell;
            put.GouGuType = GouGu.Gu;
            put.Price = 2.6;
            Page.Call(strategy, "Calc");
            object analysis = Page.Get(Page.Get(strategy, "optionAnysis"), "profitAnaly");
            Profit profit = null;
            // curProFit is polled until it is set and holds at least one expiry profit.
            Assert.True(Page.Pump(() => (profit = (Profit)Page.Get(analysis, "curProFit")) != null && profit.EndProfit.Count > 0));
            // The default leg is the call of the nearest expiry whose strike is nearest the close.
            Assert.StartsWith("10007001", call.Secucode);
            Assert.StartsWith("10007002", put.Secucode);

            var rows = (List<string>)Page.Get(analysis, "idList");
            Assert.True(rows.Count > 50);
            // Every row id must parse to a key of EndProfit, so each of the more than 50 rows has
            // an expiry profit.
            Assert.All(rows, r => Assert.True(profit.EndProfit.ContainsKey(double.Parse(r)), "no expiry profit for row " + r));

            // Net premium taken in; the most lost is at an underlying price of 0.
            double net = Math.Abs(put.Price_Single) - call.Price_Single;
            // At an underlying of 0 the call is worthless and the sold put owes 2.6, so the loss
            // per unit is net - 2.6, scaled by Unit; for example, net 0.05 with Unit 10000 gives
            // -25500. The upside is unbounded, and the single break-even is 2.6 - net, 2.55 in
            // that example.
            Assert.Equal((net - 2.6) * call.Unit, profit.Min, 4);
            Assert.True(profit.IsPositiveInfinity);
            Assert.Equal(2.6 - net, Assert.Single(profit.BalancePointList), 6);

            // 选择交易所期权: 1 typed at the 2.7 call adds its leg to the two.
            form.BeginInvoke((Action)(() =>
            {
                object chart = Application.OpenForms.OfType<SelectOptionForm>().Single().SelectedOption.SelectedChart;
                int row = ((List<string>)Page.Get(chart, "infoIdList")).IndexOf("2.7");
                Page.Call(chart, "Table_TableMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), (int)Page.Get(chart, "excePriceColIndex") - 1, row, false);
                ((CalveTor.UI.Controls.MyTextBox)Page.Get(chart, "num")).TextBox.Text = "1";
                Page.Call(chart, "Chart_ButtonClick", Page.Get(chart, "btnOk"), new MouseEventArgs(MouseButtons.Left, 1, -1, -1, 0));
            }));
            Page.Call(strategy, "Selected");
            // Sorted, the three leg codes must be the two earlier ones plus the picked contract.
            Assert.Equal(new[] { "10007001.SH", "10007002.SH", "10007003.SH" }, legs.Values.Where(l => !l.IsSum).Select(l => l.Secucode).OrderBy(c => c));
        }
    }

    [Fact]
    public void LegsAreCheckedColumnByColumnBeforeCalculating()
    {
        Form form;
        OptionInfo leg;
        object strategy = OpenCalculator(out form, out leg);
        using (form)
        {
            // A freshly opened calculator passes with no message.
            Assert.Null(Check(strategy));
            leg.Price = 0;
            DateTime start = ((CalveTor.UI.Controls.DateTimeChart)Page.Get(strategy, "dateTimeChart")).Value;
            leg.Date = start.AddDays(-1);
            leg.ShouCount = 0;
            // Three invalid values are set at once. ShowMsg returns only the strike message, while
            // errorDict keeps each column's message under the leg's Id, here for columns 10 and
            // 11.
            Assert.Equal("执行价格不能为0或负数", Check(strategy));
            var errors = ((Dictionary<string, Dictionary<int, string>>)Page.Get(strategy, "errorDict"))[leg.Id];
            Assert.Equal("到期日期要大于起始日期", errors[10]);
            Assert.Equal("手数请填写正整数", errors[11]);

            leg.Price = 2.5;
            leg.Date = start.AddDays(30);
            leg.ShouCount = 1;
            leg.ExerType = Exer.American;
            // With American exercise, 50 steps is below the 100 to 1000 range named in the
            // message.
            leg.Step = 50;
            Assert.Equal("执行步数请填写100~1000的整数", Check(strategy));
            leg.Step = 100;
            leg.InterestRateType = InterestRate.Customer;
            // A custom rate of 101 exceeds 100 and is rejected; 2.5 passes and leaves no message.
            leg.InterestRateValue_Customer = 101;
            Assert.Equal("利率不能为负数,不能大于100%", Check(strategy));
            leg.InterestRateValue_Customer = 2.5;
            Assert.Null(Check(strategy));
        }
    }

    [Fact]
    public void StartDayTypedInTheDateBoxIsTakenWhenTabLeavesIt()
    {
        Form form;
        OptionInfo leg;
        object strategy = OpenCalculator(out form, out leg);
        using (form)
        {
            // 起始日期: the day part is typed over and Tab moves on to the year, as a user edits it.
            var start = (CalveTor.UI.Controls.DateTimeChart)Page.Get(strategy, "dateTimeChart");
            // Moves one day back, or forward on the 1st (day 1 becomes day 2), so the typed day
            // differs but stays in the same month.
            DateTime typed = start.Value.AddDays(start.Value.Day > 1 ? -1 : 1);
            var box = (TextBox)Page.Get(start, "txtBox");
            Page.Call(start, "ShowDay");
            box.Text = typed.ToString("dd");
            // Tab through the box's KeyDown handler must commit the typed day to the strategy's
            // curStartDateTime.
            Page.Call(start, "txtBox_KeyDown", box, new KeyEventArgs(Keys.Tab));
            Assert.Equal(typed, (DateTime)Page.Get(strategy, "curStartDateTime"));
        }
    }

    [Fact]
    public void StrategySavedAsTemplateIsListedWhenTheCalculatorOpensAgain()
    {
        string name = "策略" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Form form;
        OptionInfo leg;
        object strategy = OpenCalculator(out form, out leg);
        // The form is disposed right after Save, so the check that follows reads the template from
        // the user data file alone.
        using (form)
            Page.Call(strategy, "Save", false, name);

        // The dict entry holds the saved templates; the one with the test's name must carry a
        // single leg at the default leg's price.
        var saved = (Dictionary<string, OptionTemplate>)new UserDataManager().GetFile()["dict"];
        OptionTemplate template = saved.Values.Single(t => t.Name == name);
        Assert.Equal(leg.Price, Assert.Single(template.InfoList).Price);

        object container = Page.Open("type=OptionCalc", "OptionCalc", out form);
        using (form)
        {
            object item = null;
            // itemList may still be null while the page loads, so it falls back to an empty array.
            // Items are matched on their ItemText property through reflection.
            Func<bool> listed = () => (item = ((IEnumerable)Page.Get(container, "itemList") ?? new object[0]).Cast<object>()
                .FirstOrDefault(i => (string)i.GetType().GetProperty("ItemText").GetValue(i) == name)) != null;
            Assert.True(Page.Pump(listed), "template not listed");

            // Choosing it opens the strategy in a tab of its own with the saved leg.
            Page.Call(container, "ComChart_SelectedItemChanged", item);
            object reopened = Page.Get(container, "optionCalc");
            // The current tab's Id must be the template's TemplateId.
            Assert.Equal(template.TemplateId, ((CalveTor.UI.Controls.TabPageChart)Page.Get(container, "tabPageChart")).CurrentTabPage.Id);
            var legs = (Dictionary<string, OptionInfo>)Page.Get(reopened, "optionInfoDict");
            Assert.True(Page.Pump(() => legs.Values.Any(l => !l.IsSum)));
            Assert.Equal(leg.Price, legs.Values.Single(l => !l.IsSum).Price);
        }
    }

    /// <summary>
    /// Yields two entries per month, a call and a put, each a European 2.6 strike on the 25th with
    /// Unit 10000, so two months give four entries. The key joins kind, exercise, strike, date and
    /// unit, so a month given twice overwrites its entries.
    /// </summary>
    static Dictionary<string, OptionInfo> Contracts(params string[] months)
    {
        var dict = new Dictionary<string, OptionInfo>();
        foreach (string month in months)
            foreach (GouGu kind in new[] { GouGu.Gou, GouGu.Gu })
            {
                var info = new OptionInfo { Date = DateTime.Parse(month + "-25"), Price = 2.6, GouGuType = kind, ExerType = Exer.European, Unit = 10000 };
                dict[info.GouGuType + "" + info.ExerType + info.Price + info.Date.ToString("yyyy-MM-dd") + info.Unit] = info;
            }
        return dict;
    }

    [Fact]
    public void ContractPickerShowsOnlyTheMonthsOfTheLastContractSetGiven()
    {
        using (var form = new SelectOptionForm())
        {
            form.Show();
            UserSelectedChart chart = form.SelectedOption.SelectedChart;
            // The first contract set is later replaced by a second one holding only the later
            // month.
            chart.SetContract(Contracts("2024-01", "2024-02"), new List<OptionInfo>());
            var march = Contracts("2024-03");
            var leg = new OptionInfo();
            leg.Copy(march.Values.First(c => c.GouGuType == GouGu.Gou));
            leg.ShouCount = 2;
            // The leg copies the later month's call with 2 lots. After this second SetContract,
            // the headers past the first two columns are that month, the strike header and the
            // month again, with the strike column at index 3.
            chart.SetContract(march, new List<OptionInfo> { leg });
            var table = (CalveTor.UI.Module.Analysis.TableNew.TableChart)Page.Get(chart, "table");
            Assert.Equal(new[] { "2024-03", "行权价", "2024-03" }, table.ColumnList.Skip(2).Select(c => c.Header));
            Assert.Equal(3, (int)Page.Get(chart, "excePriceColIndex"));
            // The 2.6 row: 2 lots bought of the call, left of the strike.
            var row = ((List<CalveTor.UI.Module.Analysis.Table.GarmeRia>)Page.Get(chart, "rowList")).First();
            Assert.Equal(new[] { "2", "2.600", "" }, row.CellList.Skip(2).Take(3).Select(c => c.CellValue));
        }
    }
}
