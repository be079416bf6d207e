/*
 * Exercises the custom indicator manager's formula handling through the singleton
 * CalculateIndicatorManager.Instance, which every test shares; the last test also loads a current
 * indicator list into it. Check is the common path for syntax checks: it builds one indicator
 * entity per given type and returns the flag and message from CheckSyntax.
 */
using System.Collections.Generic;
using System.Text;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.UI.Module.IndexMgr;
using EmCore.Utils;
using Xunit;

public class IndicatorFormulaTests
{
    /// <summary>
    /// The i-th type gets the indicator name "{" + letter + "}", so two types yield {A} and {B}.
    /// The formula becomes the custom indicator's DefaultValue, and the builder's text is returned
    /// as the message whether the check passes or fails.
    /// </summary>
    static bool Check(string formula, out string message, params DataType[] types)
    {
        var list = new List<IndicatorEntity>();
        for (int i = 0; i < types.Length; i++)
            list.Add(new IndicatorEntity { NO = "{" + (char)('A' + i) + "}", IndDataType = types[i] });
        var custom = new CustomIndicatorEntity { DefaultValue = formula, IndicatorList = list };
        StringBuilder sb;
        bool ok = CalculateIndicatorManager.Instance.CheckSyntax(custom, out sb);
        message = sb.ToString();
        return ok;
    }

    [Fact]
    public void NumericFormulaOverTwoIndicatorsPassesTheSyntaxCheck()
    {
        string msg;
        Assert.True(Check("({A}+{B})*2-abs({A}/{B})", out msg, DataType.DT_Double, DataType.DT_Double), msg);
        Assert.True(Check("max({A},{B})+round({A},2)", out msg, DataType.DT_Double, DataType.DT_Double), msg);
        // Float and short indicators are mixed in arithmetic here, and the check is expected to
        // accept them as it accepts doubles.
        Assert.True(Check("({A}-{B})*2", out msg, DataType.DT_Float, DataType.DT_Short), msg);
    }

    [Fact]
    public void RowMergedIntoALaterRowJoinsThatRowsParameter()
    {
        // The target row carries SETNEWPARA, and the merged row carries MERGETONEWPARA and points
        // at the target through MergeBindParamter. Combining both must yield one parameter whose
        // IndicatorNo is the target's number followed by the merged row's, {B}{A}.
        var target = new BindParamter { IndicatorName = "{B}", IndicatorNo = "{B}", ConstParmValue = CalculateIndicatorManager.SETNEWPARA, Description = "起始日", Paramter_object = new ParamterObject { Type = "100", DefaultValue = "2020-01-06" } };
        var merged = new BindParamter { IndicatorName = "{A}", IndicatorNo = "{A}", ConstParmValue = CalculateIndicatorManager.MERGETONEWPARA, ShowMergedParam = "起始日", MergeBindParamter = target, Paramter_object = new ParamterObject { Type = "100", DefaultValue = "2020-01-06" } };
        var param = Assert.Single(CalculateIndicatorManager.Instance.CombineParameter(new List<BindParamter> { merged, target }));
        Assert.Equal("{B}{A}", param.IndicatorNo);
    }

    /// <summary>
    /// With a null reason only the refusal is asserted; otherwise the message must contain the
    /// reason. {C} is refused because Check names only {A} and {B}.
    /// </summary>
    [Theory]
    [InlineData("{A}+", null)]
    [InlineData("{A},{B}", "语法错误，请修改表达式！")]
    [InlineData("{A}+{C}", "变量{C}不是有效的指标名称")]
    [InlineData("{A}>{B}", "类型不符")]
    public void MistakenFormulasAreRefusedWithTheirReason(string formula, string reason)
    {
        string msg;
        Assert.False(Check(formula, out msg, DataType.DT_Double, DataType.DT_Double));
        if (reason != null) Assert.Contains(reason, msg);
    }

    [Fact]
    public void FormulaWithoutIndicatorsIsRefused()
    {
        // This is a constant formula with no indicators and CheckSyntax's third argument set to
        // true; the message must equal the text exactly.
        var custom = new CustomIndicatorEntity { DefaultValue = "1+2", DataType = DataType.DT_Double, IndicatorList = new List<IndicatorEntity>() };
        StringBuilder sb;
        Assert.False(CalculateIndicatorManager.Instance.CheckSyntax(custom, out sb, true));
        Assert.Equal("表达式中缺少指标", sb.ToString());
    }

    [Fact]
    public void EditingAFormulaToOneNamingNoIndicatorKeepsTheNewNameAndFormula()
    {
        // One current indicator is loaded into the shared manager before the edit, and the new
        // formula names none of them.
        CalculateIndicatorManager.Instance.LoadCurrentIndicators(new List<IndicatorEntity> { new IndicatorEntity { CategoryName = "收盘价", IndicatorCode = "C1", IndDataType = DataType.DT_Double } });
        var indicator = new IndicatorEntity { CategoryName = "旧公式", CustomIndicator = new CustomIndicatorEntity { IndicatorName = "旧公式", SimpleExp = "#1*2", DataType = DataType.DT_Double } };
        CalculateIndicatorManager.Instance.EditCustomIndicator(indicator, "常数", "1+2");
        Assert.Equal("常数", indicator.CustomIndicator.IndicatorName);
        Assert.Equal("1+2", indicator.CustomIndicator.SimpleExp);
        Assert.Equal("1+2", indicator.CustomIndicator.DefaultValue);
        Assert.Equal(DataType.DT_Double, indicator.CustomIndicator.DataType);
    }
}
