using System;
using System.Reflection;
using System.Windows.Forms;
using CalveTor;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.ParameterForm;
using Xunit;

public class ParameterEditorTests
{
    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    [Fact]
    public void EndDateEditorWritesACustomDateOrTheLatestPresetBack()
    {
        var param = new ParamterObject { DefaultValue = "2020-01-06" };
        var editor = new EndDateParaFrm();
        editor.InitializeData(param);
        editor.InitializeAllData();
        Assert.Equal("2020-01-06", param.DefaultValue);
        Assert.Equal("custom", editor.DefaultValue.MethodName);

        Field<RadioButton>(editor, "radioButton1").Checked = true;
        Assert.Equal("CalveTor.TimeParameter.GetLastestClosingDate", param.DefaultValue);
        // The latest closing date is the trade calendar's last day, however long ago it was.
        var calendar = System.IO.File.ReadAllLines(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataService", "Data", "tradedates.csv"));
        Assert.Equal(calendar[calendar.Length - 1].Split(',')[0], editor.DefaultValue.Value);
    }

    [Fact]
    public void ReportPeriodEditorRestoresAPresetAndEvaluatesTheChosenOne()
    {
        var param = new ParamterObject { DefaultValue = "CalveTor.TimeParameter.GetLastYearThirdQuarter" };
        var editor = new ReportDateParaFrm();
        editor.InitializeData(param);
        using (var form = new Form())
        {
            form.Controls.Add(editor);
            form.Show();
            Application.DoEvents();
            Assert.True(Field<RadioButton>(editor, "radioButton8").Checked);
            Field<RadioButton>(editor, "radioButton3").PerformClick();
            Application.DoEvents();
        }
        Assert.Equal("CalveTor.TimeParameter.GetThisYearFirstQuarter", param.DefaultValue);
        Assert.Equal(DateTime.Today.Year + "-03-31", editor.DefaultValue.Value);
    }

    [Theory]
    [InlineData("CalveTor.TimeParameter.GetLastYear()", true)]
    [InlineData("CalveTor.TimeParameter.NoSuchPreset", false)]
    [InlineData("NoDot", false)]
    public void PresetNamesAreEvaluatedAndUnknownOnesComeBackAsGiven(string name, bool known)
    {
        string value = GetMethodInfo.GetToolsMethodValue(name);
        Assert.Equal(known ? (DateTime.Today.Year - 1) + "-12-31" : name, value);
    }
}
