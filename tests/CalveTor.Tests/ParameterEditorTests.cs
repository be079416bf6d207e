/*
 * Exercises the parameter editor controls. Each editor is given a ParamterObject through
 * InitializeData and is sometimes hosted on a shown form, with messages pumped before and after
 * each change. It is then driven through its private controls by reflection, and the test checks
 * what was written back to the parameter's DefaultValue or to the editor's own DefaultValue. The
 * last tests cover the calendar popup's disposal and GetMethodInfo's evaluation of preset names.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using CalveTor;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.ParameterForm;
using Xunit;

public class ParameterEditorTests
{
    /// <summary>
    /// Reads a private instance field declared on the runtime type only; unlike Page.Get, it does
    /// not search base classes.
    /// </summary>
    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    [Fact]
    public void EndDateEditorWritesACustomDateOrTheLatestPresetBack()
    {
        var param = new ParamterObject { DefaultValue = "2020-01-06" };
        var editor = new EndDateParaFrm();
        // A plain date leaves the parameter as given and selects the custom method.
        editor.InitializeData(param);
        editor.InitializeAllData();
        Assert.Equal("2020-01-06", param.DefaultValue);
        Assert.Equal("custom", editor.DefaultValue.MethodName);

        // Checking radioButton1 writes the preset's full method name into the parameter.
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
            // The stored preset must check radioButton8 on load. Clicking radioButton3 then stores
            // another preset, whose value is the current year followed by -03-31.
            Assert.True(Field<RadioButton>(editor, "radioButton8").Checked);
            Field<RadioButton>(editor, "radioButton3").PerformClick();
            Application.DoEvents();
        }
        Assert.Equal("CalveTor.TimeParameter.GetThisYearFirstQuarter", param.DefaultValue);
        Assert.Equal(DateTime.Today.Year + "-03-31", editor.DefaultValue.Value);
    }

    [Fact]
    public void YearRangeEditorRestoresAStoredRange()
    {
        // A stored range is two years joined by a hyphen; both pickers must show those years once
        // the form is shown, although the dropdown passed holds only one year.
        var param = new ParamterObject { DefaultValue = "2015-2020" };
        var editor = new RangeDateFrm();
        editor.InitializeData(param, new System.Collections.Generic.List<CalveTor.Entity.DropDownItem> { new CalveTor.Entity.DropDownItem { Name = "2020年", Value = "2020" } });
        using (var form = new Form())
        {
            form.Controls.Add(editor);
            form.Show();
            Application.DoEvents();
            Assert.Equal(2015, Field<DateTimePicker>(editor, "dateTimeStart").Value.Year);
            Assert.Equal(2020, Field<DateTimePicker>(editor, "dateTimeEnd").Value.Year);
        }
    }

    [Fact]
    public void CascadeEditorRestoresAndStoresTheChosenEntry()
    {
        // Each first-level item maps to its second-level list. The stored b2 is found under b, and
        // choosing a makes its first entry, a1, the parameter's value.
        var a = new CalveTor.Entity.DropDownItem { Name = "A", Value = "A" };
        var b = new CalveTor.Entity.DropDownItem { Name = "B", Value = "B" };
        var dict = new System.Collections.Generic.Dictionary<CalveTor.Entity.DropDownItem, System.Collections.Generic.List<CalveTor.Entity.DropDownItem>>
        {
            { a, new System.Collections.Generic.List<CalveTor.Entity.DropDownItem> { new CalveTor.Entity.DropDownItem { Name = "a1", Value = "a1" } } },
            { b, new System.Collections.Generic.List<CalveTor.Entity.DropDownItem> { new CalveTor.Entity.DropDownItem { Name = "b1", Value = "b1" }, new CalveTor.Entity.DropDownItem { Name = "b2", Value = "b2" } } },
        };
        var param = new ParamterObject { DefaultValue = "b2" };
        var editor = new CascadeParamFrmNew();
        editor.InitializeData(param, dict, null);
        using (var form = new Form())
        {
            form.Controls.Add(editor);
            form.Show();
            Application.DoEvents();
            Assert.Equal("b2", (Field<ComboBox>(editor, "comboBoxSecond").SelectedItem as CalveTor.Entity.DropDownItem).Value);
            Field<ComboBox>(editor, "comboBoxFirst").SelectedItem = a;
            Application.DoEvents();
        }
        Assert.Equal("a1", param.DefaultValue);
    }

    [Fact]
    public void CalendarPopupLeavesTheCallersControlOnItsFormWhenDisposed()
    {
        using (var form = new Form())
        {
            var anchor = new TextBox();
            form.Controls.Add(anchor);
            form.Show();
            var calendar = new UCMonthCalendar();
            // The popup is shown below the text box; disposing it must leave the text box alive
            // and still on the form.
            calendar.Show(anchor, 0, anchor.Height);
            Application.DoEvents();
            calendar.Dispose();
            Assert.False(anchor.IsDisposed);
            Assert.Same(form, anchor.Parent);
        }
    }

    [Theory]
    [InlineData("CalveTor.TimeParameter.GetLastYear()", true)]
    [InlineData("CalveTor.TimeParameter.NoSuchPreset", false)]
    [InlineData("NoDot", false)]
    public void PresetNamesAreEvaluatedAndUnknownOnesComeBackAsGiven(string name, bool known)
    {
        // A known preset is evaluated, and GetLastYear gives the previous year followed by -12-31.
        // An unknown name, or one without a dot, comes back unchanged.
        string value = GetMethodInfo.GetToolsMethodValue(name);
        Assert.Equal(known ? (DateTime.Today.Year - 1) + "-12-31" : name, value);
    }
}
