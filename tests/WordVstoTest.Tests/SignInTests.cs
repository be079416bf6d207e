using System.Linq;
using WordVstoTest;
using WordVstoTest.Entity;
using Xunit;

public class SignInTests
{
    [Fact]
    public void SignInFromRibbonEndsAtNoPermissionAndSignOutResetsButtons()
    {
        var addIn = Host.AddIn;
        var terminal = Host.StartTerminal();
        try
        {
            Host.Button("btnWLgoin").PerformClick();
            Assert.True(Host.WaitFor(() => Host.Messages.Any(m => m.Contains("没有研报编辑器权限"))));
            Assert.False(UserManager.Instance.IsReportEditorEnabled);
            Assert.Equal("100001", UserManager.Instance.UserID);
            Assert.True(Host.Button("btnWLgoin").Enabled);
            UserManager.Instance.LoginOut();
            Assert.True(Host.WaitFor(() => Host.Button("btnWLgoin").Label == "开始写作\r\n" && !Host.Button("btnWrite").Enabled));
        }
        finally { terminal.Kill(); }
    }
}
