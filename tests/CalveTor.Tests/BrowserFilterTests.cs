/*
 * Tests the screener's filter expression helpers, plus one browser job run end to end.
 * FilterExpressUtil fills #n ids in with their condition texts and drops ids that are no longer
 * kept. MapDataHelper splits numbers into sections. StockFilterHelper.FileterValidate refuses
 * malformed expressions and writes a reason. The dynamic-block test writes a template data file,
 * registers the template through FilterExpress, reads conditionstocks.json back from the user
 * directory, and undoes both in finally. The BrowserJobTests part feeds a back-test strategy into
 * CommonAnalysis's private command queue on the shared UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.UI.Module.FilterManager;
using Xunit;

/// <summary>The filter expression rules the screener rests on.</summary>
public class BrowserFilterTests
{
    [Fact]
    public void ExpressionsAreWrittenOutAndPrunedByTheirConditionIds()
    {
        var util = new FilterExpressUtil();
        var text = new Dictionary<string, string> { { "#1", "收盘价>10" }, { "#2", "证券简称 CONTAIN '银行'" } };
        // #3 has no entry in the text map, and the expected string ends without "OR #3", so only
        // ids that resolve to a text are written out.
        Assert.Equal("收盘价>10 AND 证券简称 CONTAIN '银行'", util.FilterToString("#1 AND #2 OR #3", text));
        // #2 is not in the kept list, so it is removed together with one connective, and "#1 OR
        // #3" is left.
        Assert.Equal("#1 OR #3", util.UpdateFilterExpress("#1 OR #2 AND #3", new List<string> { "#1", "#3" }));
        // An empty expression gives back an empty string and does not throw.
        Assert.Equal("", util.FilterToString("", text));
    }

    [Theory]
    [InlineData(50)]
    [InlineData(300)]
    public void TheDistributionSpansFromTheLowestToTheHighestValue(int count)
    {
        var values = new List<double>();
        // The values run 1..count, so the sections must span exactly from 1 to count, with a small
        // set and a large set both tried.
        for (int i = 1; i <= count; i++) values.Add(i);
        // Only the key set is checked; each key is a section bounded by SDouble and EDouble.
        var buckets = MapDataHelper.Intance.GetIndicatorNumberSection(values).Keys;
        // For count 300 the lowest section must start at 1 and the highest must end at 300.
        Assert.Equal(1, buckets.Min(b => b.SDouble));
        Assert.Equal(count, buckets.Max(b => b.EDouble));
    }

    [Theory]
    [InlineData("")]
    [InlineData("#1 AND")]
    [InlineData("(#1 OR #2")]
    public void AMistakenConditionIsRefusedWithAReason(string express)
    {
        var sb = new StringBuilder();
        // Each malformed case (empty, a trailing AND, an unclosed bracket) must return false.
        Assert.False(new StockFilterHelper().FileterValidate(express, sb));
        // A refusal must also leave a non-empty reason in the builder.
        Assert.NotEqual(0, sb.Length);
    }

    [Fact]
    public void ADynamicBlockSendsTheTypeOfAnIntervalIndicatorsNamelessFirstParameter()
    {
        // The first parameter has no name; the expected line names it "type" and sends '2' for it,
        // next to StartDate and its date.
        var indicator = new IndicatorEntity { IndicatorCode = "100000000000301", FilterKey = 1, Parameters = EmCore.JSONHelper.SerializeObject(new List<ParamterObject> {
            new ParamterObject { Name = null, Type = "279", DefaultValue = "D2" },
            new ParamterObject { Name = "StartDate", Type = "121", DefaultValue = "2020-01-06" } }) };
        // A fresh Guid in the id and the data file keeps this run's template apart from any others
        // left on disk.
        var template = new Template { Id = Guid.NewGuid().ToString(), Name = "区间", IsNew = true, DataFile = Guid.NewGuid() + PathUtility.TemplateSuffix_IM };
        // Only the indicator list, the data file name and a filter helper with expression #1>0 are
        // supplied; the data file is written before the template that names it is registered.
        SerializeFormatHelper.SaveUserModuleData(new List<IndicatorEntity> { indicator }, template.DataFile, null, null, null, new StockFilterHelper { ValidExpress = "#1>0" },
            null, BrowserType.STOCK, null, new Dictionary<int, int>(), null, null, null, null, null, null, "", false, null);
        try
        {
            FilterExpress.Intance.UpdateTemplate(BrowserType.STOCK, template);
            // The block line is checked in conditionstocks.json in the user's info directory, as
            // rewritten after the template is registered.
            string blocks = File.ReadAllText(Path.Combine(EmAppBase.Authentication.UserInfoDir, "conditionstocks.json"));
            Assert.Contains("$##1=ind('100000000000301@type@StartDate','2','2020-01-06')", blocks);
        }
        finally
        {
            // This runs even when the assertion fails, so no registered template or data file is
            // left behind for later tests.
            FilterExpress.Intance.DeleteTemplate(BrowserType.STOCK, template);
            File.Delete(PathUtility.UserModulesDataPath(template.DataFile));
        }
    }
}

/// <summary>A back-test strategy sent back by the server, saved as a screen template while a page is open.</summary>
public partial class BrowserJobTests
{
    [Fact]
    public void ABackTestStrategyIsSavedWithItsNamedAndNegatedConditionsAndThePageKeepsItsConnection()
    {
        OnUi(() =>
        {
            // A browser page is open while the strategy arrives, as in the terminal.
            Open("type=browser&modType=stock");
            // The connection instance is kept so it can be compared with the one after saving,
            // which must be the same object.
            var connection = CalveTor.Data.ConnectManager.ConnectManager.CreateInstance();
            var analysis = new CalveTor.UI.Module.BackAnalysis.CommonAnalysis();
            // filterDict is the private queue of pending commands keyed s0, s1, …; the test fills
            // it directly.
            var queue = (Dictionary<string, string>)Page.Get(analysis, "filterDict");
            // s0 defines ##5 with nothing after the equals sign; #5 does not appear in the
            // expected expression.
            queue["s0"] = "$-filter\r\n$##5=\r\n";
            // s1 holds the strategy: a filter on the named variable close and a negated CONTAINANY
            // on #3, three ind bindings, and an order of ascending #2 then descending #3.
            queue["s1"] = "$-filter\r\n$filterExpression=((close>=30) AND (not CONTAINANY([#3],'钢铁')))\r\n"
                + "$##3=ind('" + Name + "')\r\n$##2=ind('" + Open_ + "')\r\n$#close=ind('" + Close + "@TradeDate@AdjustFlag','[N]','1')\r\n"
                + "$orderby=RA([#2])=>RD([#3])\r\n";
            Page.Call(analysis, "OperateCommand");
            System.Func<StockFilterHelper> helper = () => (StockFilterHelper)Page.Get(analysis, "stockFilterHelper");
            // Waits until the helper is gone or has an expression; the asserts below need it to be
            // present and filled.
            Assert.True(Page.Pump(() => helper() == null || !string.IsNullOrEmpty(helper().Express)), "strategy saved");
            Assert.Same(connection, CalveTor.Data.ConnectManager.ConnectManager.CreateInstance());
            // close is renumbered to #4, and "not CONTAINANY([#3],…)" becomes "#3 NOTCONTAIN(…)"
            // with the brackets around #3 dropped.
            Assert.Equal("((#4>=30) AND (#3 NOTCONTAIN('钢铁')))", helper().Express);
            var rules = ((RankFilter)Page.Get(analysis, "rankFilter")).RaRdList;
            // The rules keep their orderby order, and both the expression and the header lose the
            // brackets around the ids.
            Assert.Equal(new[] { "RA(#2)", "RD(#3)" }, rules.Select(r => r.ColumnNoExpress));
            Assert.Equal(new[] { "RA(#2)", "RD(#3)" }, rules.Select(r => r.Header));
            // The first rule's column-to-indicator map holds both ids 2 and 3.
            Assert.Equal(new[] { 2, 3 }, rules[0].ColNoIndDict.Keys.OrderBy(k => k));
        });
    }
}
