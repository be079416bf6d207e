/*
 * Drives the new3broad centre and its screener through Page.Open, with Page.Get and Page.Call
 * reaching private fields and handlers by name and Page.Pump waiting until a condition holds. The
 * tests cover the home page URL, the node picker's breadcrumb, removing one of two picked layer
 * conditions, following two templates, and a full screener run from layer strips to a reopened
 * saved template. Click presses an option found in the screener's strips. Every test that opens a
 * form disposes it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.StockDevice.NewTemplate;
using Xunit;

/// <summary>
/// xUnit runs tests of one collection one after another, so these windows and the static
/// BroadDataHelper.Intance are never touched by two tests at once.
/// </summary>
[Collection("calculator windows")]
public class NewBoardTests
{
    /// <summary>The centre's screener page, once shown.</summary>
    static object Screener(object centre)
    {
        // The screener's page can be added to dicAllContainer after the call that asks for it, so
        // the helper pumps until a non-null "selectedvevice" entry exists and fails the assertion
        // otherwise.
        var pages = (IDictionary)Page.Get(centre, "dicAllContainer");
        Assert.True(Page.Pump(() => pages.Contains("selectedvevice") && pages["selectedvevice"] != null));
        return pages["selectedvevice"];
    }

    [Fact]
    public void CentreShowsTheMarketOverviewAndOpensTheScreener()
    {
        Form form;
        object centre = Page.Open("type=new3broad", "new3broad", out form);
        using (form)
        {
            var pages = (IDictionary)Page.Get(centre, "dicAllContainer");
            // A fresh centre starts on the "broadhome" page, whose web browser helper must point
            // at the overview HTML.
            Assert.Equal("broadhome", centre.GetType().GetProperty("CurrentId").GetValue(centre));
            Assert.EndsWith("/Html_ThirdBoard/newBoardCenterIndex.html", (string)Page.Get(Page.Get(pages["broadhome"], "webBrowserHelper"), "url"));

            // Setting CurrentId through reflection switches pages the same way the centre does,
            // and Screener then waits for the new page to appear.
            centre.GetType().GetProperty("CurrentId").SetValue(centre, "selectedvevice");
            Screener(centre);
        }
    }

    [Fact]
    public void PickerCrumbGoesBackToTheListItsItemWasPickedFrom()
    {
        // Text and Tag are both set to the id, so the lookups by Text below find the node that was
        // built.
        System.Func<string, TabText[], TabText> node = (id, children) => new TabText { Text = id, Tag = id, ChildTabTextList = children.ToList() };
        TabText leaf = node("c1", new TabText[0]);
        // The tree runs a, then b, then c, then c1, and the picker starts with only a in its list.
        var picker = new DropNodeTemplate { ValueTabTextList = new List<TabText> { node("a", new[] { node("b", new[] { node("c", new[] { leaf }) }) }) } };
        object chart = Page.Get(Page.Get(picker, "nodeTemplate"), "nodeTemplateChart");
        // a, b and c opened; a press on the crumb c goes back to b's list.
        foreach (string id in new[] { "a", "b", "c" })
            Page.Call(chart, "tabTextControl_MouseDownClick", null, Point.Empty, picker.ValueTabTextList.Single(t => t.Text == id));
        // Index 2 of the head list is the crumb for c, the third opened node. The press lands 5
        // pixels inside its corner.
        Rectangle crumb = ((List<TabText>)Page.Get(chart, "headTabTextList"))[2].ClientRect;
        Page.Call(chart, "OnMouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, crumb.X + 5, crumb.Y + 5, 0));
        // Going back to b's list leaves c as its only item.
        Assert.Equal("c", picker.ValueTabTextList.Single().Text);
        // The picker is never placed on a form, so it is disposed here directly.
        picker.Dispose();
    }

    [Fact]
    public void RemovingTheSecondOfTwoPickedLayersKeepsTheFirstInTheConditions()
    {
        Form form;
        object centre = Page.Open("type=new3broad&createstock=stock", "new3broad", out form);
        using (form)
        {
            object page = Screener(centre), screener = Page.Get(page, "newBroadSelectedStock");
            // The strips are built after the page loads, so the test waits until more than one
            // exists.
            Assert.True(Page.Pump(() => ((IList)Page.Get(screener, "tabControlList")).Count > 1), "no strips");
            Click(screener, "市场分层", "全部");
            // 全部 followed by 挂牌分层 in the 市场分层 strip loads the layer tree into
            // dropIndustryTemplate. The last test uses the same sequence.
            Click(screener, "市场分层", "挂牌分层");
            var picker = (DropNodeTemplate)Page.Get(screener, "dropIndustryTemplate");
            // The ?. covers the time before the picker has any list; the three children of its
            // single top node are awaited.
            Assert.True(Page.Pump(() => picker.ValueTabTextList?.Sum(t => t.ChildTabTextList.Count) == 3), "layers of 按分层");
            var layers = picker.ValueTabTextList.Single().ChildTabTextList;
            // The layers at index 1 and index 2 are picked one after the other, and each adds its
            // own condition.
            Page.Call(screener, "dropCompanyTemplate_ItemSelected", layers[1]);
            Page.Call(screener, "dropCompanyTemplate_ItemSelected", layers[2]);
            var panel = (CalveTor.UI.Module.StockDevice.BroadForm.BroadButtonPanl)Page.Get(page, "broadButtonPanl");
            var conditions = (List<NewBroadFilterElement>)Page.Get(screener, "newBroadFilterElementList");
            Assert.True(Page.Pump(() => conditions.Count(c => c.BlockName == "创新层" || c.BlockName == "基础层") == 2), "both layers picked");
            // The user presses the delete icon on the 基础层 button.
            var basic = conditions.First(c => c.BlockName == "基础层").Code;
            // The delete icon is pressed on the button whose ID equals the 基础层 condition's Code.
            // The event arguments are not needed, so null is passed.
            Page.Call(panel, "btn_IconClick", panel.ButtonExMutiList.First(x => x.ID == basic), null);
            // Only the 创新层 condition may remain among the two layers.
            Assert.Equal(new[] { "创新层" }, conditions.Where(c => c.BlockName == "创新层" || c.BlockName == "基础层").Select(c => c.BlockName));
        }
    }

    [Fact]
    public void FollowingASecondTemplateKeepsTheFirstInMyAttention()
    {
        Form form;
        Page.Open("type=new3broad", "new3broad", out form);
        using (form)
        {
            // The web page's 关注 on two templates of a system category.
            string a = "a" + System.Guid.NewGuid().ToString("N").Substring(0, 8), b = "b" + a.Substring(1);
            var sys = new BroadTemplate { BroadTemplateCategoryList = new List<BroadTemplateCategory> { new BroadTemplateCategory { CategoryID = "sys",
                BroadTemplatePlanList = new List<BroadTemplatePlan> { new BroadTemplatePlan { TemplateID = a, TemplateName = a }, new BroadTemplatePlan { TemplateID = b, TemplateName = b } } } } };
            // The private broadSysTemplate field is replaced so that UpdateAttention finds the two
            // plans in category "sys". The finally block restores it for later tests.
            var field = typeof(BroadDataHelper).GetField("broadSysTemplate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            object before = field.GetValue(BroadDataHelper.Intance);
            field.SetValue(BroadDataHelper.Intance, sys);
            try
            {
                // Each call carries the JSON that the web page sends, with the categoryid and
                // templateId keys.
                CalveTor.UI.Module.StockDevice.BoradInterface.UpdateAttention("{\"categoryid\":\"sys\",\"templateId\":\"" + a + "\"}");
                CalveTor.UI.Module.StockDevice.BoradInterface.UpdateAttention("{\"categoryid\":\"sys\",\"templateId\":\"" + b + "\"}");
            }
            finally { field.SetValue(BroadDataHelper.Intance, before); }
            // The templates are read back from the file at BroadTemplatePath, so both follows must
            // have been written, not only held in memory.
            var saved = CalveTor.Global.SerializeFormatHelper.ReadNew3BroadTemplate(CalveTor.Global.PathUtility.BroadTemplatePath);
            var names = saved.BroadTemplateCategoryList.First(c => c.IsMyAttention).BroadTemplatePlanList.Select(p => p.TemplateName).ToList();
            Assert.Contains(a, names);
            Assert.Contains(b, names);
        }
    }

    /// <summary>
    /// strip appears only in the failure message. The first tab in any strip whose text equals
    /// option is pressed.
    /// </summary>
    static void Click(object screener, string strip, string option)
    {
        foreach (TabTextControlChart chart in (List<TabTextControlChart>)Page.Get(screener, "tabControlList"))
            foreach (TabText tab in chart.ContextList.Where(t => t.Text == option))
            {
                // The press point is the tab's left edge at the strip's bottom, and the method
                // returns after that single press.
                Page.Call(screener, "tabControl_MouseDownClick", chart, new Point(tab.ClientRect.Left, chart.Bottom), tab);
                return;
            }
        // This is reached only when no strip has the option, and it fails the test.
        Assert.True(false, strip + " has no " + option);
    }

    [Fact]
    public void ScreenerListsAllLayersOrTwoPickedOnesAndOpensTheRangeOfAReportIndicator()
    {
        Form form;
        object centre = Page.Open("type=new3broad&createstock=stock", "new3broad", out form);
        using (form)
        {
            object page = Screener(centre), screener = Page.Get(page, "newBroadSelectedStock");
            // dictRow is keyed by stock code, which the Contains checks below rely on.
            var rows = (IDictionary)Page.Get(screener, "dictRow");
            Assert.True(Page.Pump(() => ((IList)Page.Get(screener, "tabControlList")).Count > 1), "no strips");

            Click(screener, "市场分层", "全部");
            // With 全部 picked, both test stocks are listed.
            Assert.True(Page.Pump(() => rows.Count == 2), "全部 gives " + rows.Count + " rows");

            // 创新层 is picked in the layer picker, then 全部 (按分层 itself) in the same group: both layers' stocks.
            Click(screener, "市场分层", "全部");
            Click(screener, "市场分层", "挂牌分层");
            var picker = (DropNodeTemplate)Page.Get(screener, "dropIndustryTemplate");
            Assert.True(Page.Pump(() => picker.ValueTabTextList?.Sum(t => t.ChildTabTextList.Count) == 3), "layers of 按分层");
            var layers = picker.ValueTabTextList.Single().ChildTabTextList;
            Page.Call(screener, "dropCompanyTemplate_ItemSelected", layers[1]);
            // 创新层 alone narrows the list to one stock.
            Assert.True(Page.Pump(() => rows.Count == 1), "创新层 gives " + rows.Count + " rows");
            Page.Call(screener, "dropCompanyTemplate_ItemSelected", layers[0]);
            // Picking the group node at index 0 afterwards widens the list back to both codes.
            Assert.True(Page.Pump(() => rows.Count == 2 && rows.Contains("830001.NQ") && rows.Contains("430002.NQ")), "全部 gives " + rows.Count + " rows");

            // A press on 营业总收入 opens its range picker on its report date, and the press
            // closing open pickers does not close it.
            TabText revenue = ((List<TabTextControlChart>)Page.Get(screener, "tabControlList")).SelectMany(c => c.ContextList).First(t => t.Text == "营业总收入");
            // The page asks for its indicators' definitions when it opens; a user's press comes after they arrived.
            string code = ((BroadElement)revenue.Tag).Code;
            // The definition is loaded asynchronously when the page opens, so the test waits until
            // DataCore returns an entity for the tab's code.
            Assert.True(Page.Pump(() => CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(code, false) != null), "no definition of 营业总收入");
            // The point sits 5 pixels in from the tab's left edge and halfway down it.
            Point at = new Point(revenue.ClientRect.Left + 5, revenue.ClientRect.Top + revenue.ClientRect.Height / 2);
            // The press goes through the page's OnMouseDown with the form as sender, the path that
            // also closes any open pickers.
            Page.Call(page, "OnMouseDown", form, new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
            var range = (Form)Page.Get(screener, "sectionTemplateForm");
            Assert.True(range.Visible, "range picker closed");
            // The range picker must open on the report-period start date.
            Assert.Equal("报告期", range.GetType().GetProperty("StartDateString").GetValue(range));

            // Both stocks' revenue is above 1亿: the condition below it leaves no row, 5 to 5亿 one.
            string date = (string)range.GetType().GetProperty("SelectedStartDataTime").GetValue(range);
            var options = (List<TabText>)range.GetType().GetProperty("ValueTabTextList").GetValue(range);
            var table = (CalveTor.UI.Module.Analysis.Table.EMTableChart)Page.Get(screener, "emTableChart");
            // shown reads the table's current rows on every call, so each Pump sees fresh results.
            System.Func<int> shown = () => table.DataSource.Rows.Count;
            Page.Call(screener, "sectionTemplateForm_CustoemrSelectedFilter", date, "", options.First(o => o.Text == "1亿以下"));
            Assert.True(Page.Pump(() => shown() == 0), "below 1亿 shows " + shown() + " rows");
            Click(screener, "财务指标", "营业总收入");
            // 5亿 is 5 × 10^8, which is 500000000. The custom range from 5 to 500000000 keeps one
            // stock.
            Page.Call(screener, "sectionTemplateForm_CustoemrSelectedFilter", date, "", new TabText { InputStartValue = "5", InputEndValue = "500000000" });
            Assert.True(Page.Pump(() => shown() == 1), "5 to 5亿 shows " + shown() + " rows");

            // Saved as a condition template, the selection opens again with its layers and condition.
            var conditions = (IList)Page.Get(screener, "newBroadFilterElementList");
            // The condition count is kept to compare with the reopened page.
            int count = conditions.Count;
            var save = new CalveTor.UI.Module.StockDevice.BroadForm.BroadSaveModelForm();
            // The save form gets the screener's filter helper and the same list instance of
            // conditions.
            save.FilterHelper = (CalveTor.UI.Module.FilterManager.StockFilterHelper)Page.Get(screener, "stockFilterHelper");
            save.NewBroadFilterElementList = (List<NewBroadFilterElement>)conditions;
            // The name is typed as a user does: a press on the drawn field, then keys into the box it focuses.
            save.Show();
            // Pressing the drawn name field at (5, 5) should focus a real text box somewhere
            // inside the form.
            Page.Call(Page.Get(save, "textBoxControlName"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            System.Func<Control, Control> focused = null;
            // A depth-first search through Controls returns the first focused control. The
            // delegate is declared as null first so that the lambda can call itself.
            focused = c => c.Focused ? c : c.Controls.Cast<Control>().Select(focused).FirstOrDefault(f => f != null);
            Control box = focused(save);
            Assert.True(box is TextBox, "the pressed name field has no focused box");
            string name = "t" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (char ch in name)
                Page.Call(box, "WndProc", Message.Create(box.Handle, 0x0102, (System.IntPtr)ch, System.IntPtr.Zero));
            Assert.Equal(name, save.TempalteName);
            // Pressing "ok" saves the template, and IsSaveSucc reports the outcome.
            Page.Call(save, "buttonControlEx_ButtonClick", "ok");
            Assert.True(save.IsSaveSucc, "template not saved");
            // The id has the form CategoryID|TemplateID|false and is passed as the categoryId
            // query value on reopening.
            string id = ((BroadTemplateCategory)Page.Get(save, "selectdTemplateCategory")).CategoryID + "|" + ((BroadTemplatePlan)Page.Get(save, "broadTemplatePlan")).TemplateID + "|false";
            save.Dispose();
            form.Dispose(); // closed first: the reopened page starts afresh
            Form again;
            object reopened = Page.Open("type=new3broad&createstock=stock&categoryId=" + id, "new3broad", out again);
            using (again)
            {
                object second = Page.Get(Screener(reopened), "newBroadSelectedStock");
                var secondTable = (CalveTor.UI.Module.Analysis.Table.EMTableChart)Page.Get(second, "emTableChart");
                // The reopened screener must restore the same number of conditions and show the
                // single row left by the 5 to 5亿 filter.
                Assert.True(Page.Pump(() => ((IList)Page.Get(second, "newBroadFilterElementList")).Count == count
                    && secondTable.DataSource != null && secondTable.DataSource.Rows.Count == 1), "template not reopened");
            }
        }
    }
}
