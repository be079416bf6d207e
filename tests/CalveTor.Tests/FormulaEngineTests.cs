using System.Collections.Generic;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using EmCore.Utils;
using Xunit;

public class FormulaEngineTests
{
    [Fact]
    public void ColumnExpressionIsComputedFromTheHeldValuesOfEachRow()
    {
        var a = new IndicatorEntity { CustomerId = 914201, IndDataType = DataType.DT_Double };
        var b = new IndicatorEntity { CustomerId = 914202, IndDataType = DataType.DT_Double };
        lock (IndicatorTableDataCore.DoubleIndicatorDict)
        {
            IndicatorTableDataCore.DoubleIndicatorDict["FE1.SH914201"] = 3;
            IndicatorTableDataCore.DoubleIndicatorDict["FE1.SH914202"] = 4;
            IndicatorTableDataCore.DoubleIndicatorDict["FE2.SH914201"] = 10;
            IndicatorTableDataCore.DoubleIndicatorDict["FE2.SH914202"] = -2;
        }
        var result = CustomerIndicatorDataHelper.Intance.GetRaRdData(CalveTor.Global.BrowserType.STOCK, "(#1+#2)*2-abs(#1/#2)",
            new Dictionary<string, IndicatorEntity> { { "#1", a }, { "#2", b } },
            new Dictionary<string, string> { { "r1", "FE1.SH" }, { "r2", "FE2.SH" } }, null);
        Assert.Equal(2, result.Count);
        Assert.Equal(13.25, result["r1"], 6);
        Assert.Equal(11, result["r2"], 6);
    }
}
