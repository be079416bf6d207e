using System.Collections;
using System.Windows.Forms;
using Xunit;

[Collection("calculator windows")]
public class NewBoardTests
{
    [Fact]
    public void CentreShowsTheMarketOverviewAndOpensTheScreener()
    {
        Form form;
        object centre = Page.Open("type=new3broad", "new3broad", out form);
        using (form)
        {
            var pages = (IDictionary)Page.Get(centre, "dicAllContainer");
            Assert.Equal("broadhome", centre.GetType().GetProperty("CurrentId").GetValue(centre));
            Assert.EndsWith("/Html_ThirdBoard/newBoardCenterIndex.html", (string)Page.Get(Page.Get(pages["broadhome"], "webBrowserHelper"), "url"));

            centre.GetType().GetProperty("CurrentId").SetValue(centre, "selectedvevice");
            Assert.True(Page.Pump(() => pages.Contains("selectedvevice") && pages["selectedvevice"] != null));
        }
    }
}
