using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using WordVstoTest.Unities;
using WordVstoTest.WordVsto;
using Xunit;

/// <summary>The jobs behind the sign-in (whose permission stays refused), through the add-in's own classes.</summary>
public class JobTests
{
    [Fact]
    public void ClipboardHistoryAddsHoldsDeletesAndClears()
    {
        var history = Host.AddIn.HistoryViewModel;
        history.ClearCommand.Execute(null);
        Host.Copy("第一条"); history.AddClip(out var first, false);
        Host.Copy("第二条"); history.AddClip(out var second, false);
        Assert.Same(second, history.CipHistoryView.Cast<object>().First());
        history.HoldItemCommand.Execute(first);
        Assert.Same(first, history.CipHistoryView.Cast<object>().First());
        history.DeleteCommand.Execute(second);
        Assert.Equal(new[] { "第一条" }, history.clipHistoryItems.Select(c => c.Text));
        history.ClearCommand.Execute(null);
        Assert.Empty(history.clipHistoryItems);
    }

    [Fact]
    public void WriterPaneOpensAndSwitchesViews()
    {
        var doc = Host.Open("写作正文。");
        var manager = Host.AddIn.DocumentDataManager;
        Assert.True(manager.SetCurrentDoc(doc, doc.ActiveWindow, true));
        var panes = manager.Current.CustomTaskPanelManager;
        panes.CreateAssociationTaskPanelInfo(doc.ActiveWindow);
        panes.AssociationTaskPanelVisible = true;
        panes.AssociationTaskPanelInfo.StaticViewModel.LoadedCommand.Execute(null);
        panes.AssociationTaskPanelInfo.SwitchAssiocate();
        Assert.True(panes.AssociationTaskPanelInfo.AssociateViewIsAssociate);
        panes.AssociationTaskPanelInfo.SwitchStaticView();
        Assert.False(panes.AssociationTaskPanelInfo.AssociateViewIsAssociate);
    }

    [Fact]
    public void WriterAssociatesAClipAndGeneratesTheWorkingPaper()
    {
        var doc = Host.Open("营业收入 12.5 亿元。\n净利润 3.2 亿元。");
        var manager = Host.AddIn.DocumentDataManager;
        manager.SetCurrentDoc(doc, doc.ActiveWindow, true);
        var panes = manager.Current.CustomTaskPanelManager;
        panes.CreateAssociationTaskPanelInfo(doc.ActiveWindow);
        panes.AssociationTaskPanelVisible = true;
        Host.Copy("12.5");
        Host.AddIn.HistoryViewModel.AddClip(out var clip, false);
        doc.Range(5, 9).Select();
        clip.AddInAssociateCommand.Execute(null);
        Host.AddIn.AssociateViewModel.SureCommand.Execute(null);
        Assert.Single(manager.Current.AllAssociationViewModel.AllAssociation);
        var paper = panes.AssociationTaskPanelInfo.StaticViewModel;
        paper.FilePath = Path.GetTempPath();
        paper.FileName = "底稿" + doc.DocID + ".xlsx";
        System.Console.WriteLine("GEN");
        paper.GenerateFileCommand.Execute(null);
        Assert.True(Host.WaitFor(() => File.Exists(Path.Combine(paper.FilePath, paper.FileName))));
    }

    [Fact]
    public void SavedDocumentKeepsTheAddInDataInCustomXmlParts()
    {
        var doc = Host.Open("保存正文。");
        var manager = Host.AddIn.DocumentDataManager;
        manager.SetCurrentDoc(doc, doc.ActiveWindow, true);
        doc.Save();
        var again = Host.Word.Documents.Open(doc.FullName);
        Assert.True(again.CustomXMLParts.Count > 0);
    }

    [Fact]
    public void DocumentRecordIsAddedAndReadBack()
    {
        var doc = Host.Open("记录正文。");
        var manager = Host.AddIn.DocumentDataManager;
        manager.SetCurrentDoc(doc, doc.ActiveWindow, true);
        manager.AddWordRecord(doc);
        Assert.NotEmpty(XmlDocHelper.WordRecordCustomXmlHelper.LoadFromCustomXML(doc, null));
    }

    [Fact]
    public void WebSourceBecomesPdf()
    {
        var doc = Host.Open("网页来源正文。");
        Host.AddIn.DocumentDataManager.SetCurrentDoc(doc, doc.ActiveWindow, true);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:18765/");
        listener.Start();
        Task.Run(() =>
        {
            var page = Encoding.UTF8.GetBytes("<html><head><title>研报来源</title></head><body><p>营业收入 12.5 亿元</p></body></html>");
            while (listener.IsListening)
            {
                var ctx = listener.GetContext();
                ctx.Response.ContentType = "text/html; charset=utf-8";
                ctx.Response.OutputStream.Write(page, 0, page.Length);
                ctx.Response.Close();
            }
        });
        var pdf = WordHelper.GetWebrulHtml("来源 http://127.0.0.1:18765/page.html", out var url);
        listener.Stop();
        Assert.Equal("http://127.0.0.1:18765/page.html", url);
        Assert.StartsWith("%PDF", File.ReadAllText(pdf));
    }
}
