/*
 * Signs in through the ribbon against a terminal process and checks that sign-in ends with no
 * editor permission, once with the permission page as served and once with a reply that is not
 * JSON. Clipboard listening is tied to the terminal: it records copies while the terminal runs and
 * stops once the terminal exits.
 */
using System;
using System.Linq;
using System.Net;
using WordVstoTest.Entity;
using Xunit;

public class SignInTests
{
    [Fact]
    public void SignInFromRibbonEndsAtNoPermissionAndTerminalExitSignsOut()
    {
        var addIn = Host.AddIn;
        var terminal = Program.StartTerminal();
        try
        {
            // The sign-in button is enabled only once the terminal can be reached, so the click
            // waits for it.
            Assert.True(Host.WaitFor(() => Host.Button("btnWLgoin").Enabled));
            Host.Button("btnWLgoin").PerformClick();
            Assert.True(Host.WaitFor(() => Host.Messages.Any(m => m.Contains("没有研报编辑器权限")) && Host.Button("btnCLogin").Enabled));
            Assert.False(UserManager.Instance.IsReportEditorEnabled);
            Assert.Equal("writer01", UserManager.Instance.UserName);
            addIn.SetClipboardListen();
            Host.Copy("签入时复制");
            Assert.True(Host.WaitFor(() => addIn.HistoryViewModel.clipHistoryItems.Any(c => c.Text == "签入时复制")));
            terminal.Kill();
            terminal.WaitForExit();
            // Listening is a private field, read by reflection, and is polled until the terminal's
            // exit turns it off.
            Assert.True(Host.WaitFor(() => !(bool)addIn.GetType().GetField("_isClipboardListening", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(addIn)));
            Host.Copy("退出后复制");
            Assert.DoesNotContain(addIn.HistoryViewModel.clipHistoryItems, c => c.Text == "退出后复制");
            // The button's label is back to its signed-out text.
            Assert.Equal("开始写作\r\n", Host.Button("btnWLgoin").Label);
        }
        finally { if (!terminal.HasExited) terminal.Kill(); }
    }

    [Fact]
    public void SignInWhosePermissionReplyIsNotJsonEndsAtNoPermission()
    {
        var asked = 0;
        // asked counts each request, so the test can show the permission page was really fetched.
        var listener = Host.Serve("<html><body>502 Bad Gateway</body></html>", "text/html", out var site, () => asked++);
        // The permission service's address is answered by the page above.
        WebRequest.RegisterPrefix("https://authgw.example/", new To(site));
        var addIn = Host.AddIn;
        // Earlier tests may have left the same no-permission message, which would satisfy the wait
        // below too soon.
        lock (Host.Messages) Host.Messages.Clear();
        var terminal = Program.StartTerminal();
        try
        {
            Assert.True(Host.WaitFor(() => Host.Button("btnWLgoin").Enabled));
            Host.Button("btnWLgoin").PerformClick();
            Assert.True(Host.WaitFor(() => Host.Messages.Any(m => m.Contains("没有研报编辑器权限")) && Host.Button("btnCLogin").Enabled));
            Assert.True(asked > 0);
            Assert.False(UserManager.Instance.IsReportEditorEnabled);
        }
        finally
        {
            listener.Stop();
            if (!terminal.HasExited) terminal.Kill();
            terminal.WaitForExit();
        }
    }

    class To : IWebRequestCreate
    {
        readonly string _site;
        public To(string site) { _site = site; }
        /// <summary>
        /// Keeps the path and query without the leading slash, so a request to the service's
        /// address at "/a?b" goes to site + "a?b" on the local page.
        /// </summary>
        public WebRequest Create(Uri uri) => WebRequest.CreateHttp(_site + uri.PathAndQuery.TrimStart('/'));
    }
}
