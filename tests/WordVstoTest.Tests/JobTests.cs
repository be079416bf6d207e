/*
 * Runs the add-in's everyday jobs end to end through its own view models and commands: the
 * clipboard history, the writer pane's views, Word copy and cut with their linked text, saving and
 * reopening, reviewer export, per-document temp folders, the guide pane, document records and web
 * sources kept as PDF. Every test shares the single add-in and Word that Host starts, so tests
 * clear or reset what they read, such as the clip history or the current document, before
 * asserting. Commands a pane click would run go through Host.OnUiThread, and results that arrive
 * later are polled with Host.WaitFor.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.Unities;
using WordVstoTest.WordVsto;
using Xunit;

/// <summary>The jobs behind the sign-in (whose permission stays refused), through the add-in's own classes.</summary>
public class JobTests
{
    [Fact]
    public void ClipboardHistoryAddsDeletesPastesAndClears()
    {
        var history = Host.AddIn.HistoryViewModel;
        // The history is shared with every other test, so it is emptied first to make the order
        // and count below depend only on this test.
        history.ClearCommand.Execute(null);
        Host.Copy("第一条"); history.AddClip(out var first, false);
        Host.Copy("第二条"); history.AddClip(out var second, false);
        // The newest clip is listed first, so after two copies the second clip heads the view.
        Assert.Same(second, history.CipHistoryView.Cast<object>().First());
        history.DeleteCommand.Execute(second);
        Assert.Equal(new[] { "第一条" }, history.clipHistoryItems.Select(c => c.Text));
        var doc = Host.Open("正文：");
        Host.Current(doc);
        // "正文：" is 3 characters, so position 3 is just after it, before the final paragraph mark,
        // and the plain-text paste makes "正文：第一条".
        doc.Range(3, 3).Select();
        Host.OnUiThread(() => first.PasteNoFormatCommand.Execute(null));
        Assert.Contains("正文：第一条", doc.Content.Text);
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
        var pane = panes.AssociationTaskPanelInfo;
        pane.StaticViewModel.LoadedCommand.Execute(null);
        pane.SwitchAssiocate();
        // The pane's content is polled with a 5-second limit, not checked once; each view must
        // also carry the matching view model as its DataContext.
        Assert.True(Host.WaitFor(() => pane.MainViewModel.MainContent is AssociateView view && view.DataContext == pane.AssociateViewModel, 5));
        pane.SwitchStaticView();
        Assert.True(Host.WaitFor(() => pane.MainViewModel.MainContent is StaticView view && view.DataContext == pane.StaticViewModel, 5));
    }

    /// <summary>The user copies (or cuts) the text from start to end in Word and pastes the new clip as Word at a position.</summary>
    static WordVstoTest.ViewModels.ClipHistoryItem PasteAsWord(Microsoft.Office.Interop.Word.Document doc, int start, int end, bool cut, int at)
    {
        // The clip is read from LastCipHistoryItem, so callers must have clipboard listening on;
        // only then does Word's own copy or cut become a history item.
        doc.Range(start, end).Select();
        if (cut) Host.Word.Selection.Cut(); else Host.Word.Selection.Copy();
        var clip = Host.AddIn.HistoryViewModel.LastCipHistoryItem;
        doc.Range(at, at).Select();
        Host.OnUiThread(() => clip.PasteWordCommand.Execute(null));
        return clip;
    }

    [Fact]
    public void WordCopyIsPastedAsWordWithItsAssociationHereAndInAnotherDocumentAndAnOlderClipAsText()
    {
        var doc = Host.Open("营业收入 12.5 亿元。");
        // "营业收入 12.5 亿元。" is 13 characters, and 5 to 9 is "12.5", which becomes the linked text.
        var data = Host.Associate(doc, 5, 9);
        Host.AddIn.SetClipboardListen();
        try
        {
            var clip = PasteAsWord(doc, 0, 13, false, 13);
            // Copying 0 to 13 and pasting at 13 doubles the sentence; the second "12.5" then lies
            // at 5 + 13 = 18, so both copies carry the link.
            Assert.Equal("营业收入 12.5 亿元。营业收入 12.5 亿元。\r", doc.Content.Text);
            Assert.Equal(new[] { 5, 18 }, data.AllAssociationViewModel.AllAssociation.Where(a => a.BKRange.Text == "12.5").Select(a => a.BKRange.Start).OrderBy(x => x));
            var other = Host.Open("另一文档：");
            Host.Current(other);
            other.Range(5, 5).Select();
            Host.OnUiThread(() => clip.PasteWordCommand.Execute(null));
            // "另一文档：" is 5 characters, so the pasted "12.5" starts at 5 + 5 = 10 in the other
            // document.
            Assert.Equal(10, Host.AddIn.Current.AllAssociationViewModel.AllAssociation.Single(a => a.BKRange.Text == "12.5").BKRange.Start);
            // After a newer copy the clipboard no longer holds this clip; pasting it again still
            // inserts its text, but no second link is made, so the document keeps one association.
            Host.Copy("后来的复制");
            other.Range(0, 0).Select();
            Host.OnUiThread(() => clip.PasteWordCommand.Execute(null));
            Assert.StartsWith("营业收入 12.5 亿元。另一文档：营业收入", other.Content.Text);
            Assert.Single(Host.AddIn.Current.AllAssociationViewModel.AllAssociation);
        }
        finally { Host.AddIn.StopClipboardList(); }
    }

    [Fact]
    public void WordCutIsPastedAsWordWithItsAssociationMoved()
    {
        // The first paragraph "净利润 3.2 亿元。" is 11 characters, with "3.2" at 4 to 7.
        var doc = Host.Open("净利润 3.2 亿元。\n第二段。");
        var data = Host.Associate(doc, 4, 7);
        var name = data.AllAssociationViewModel.AllAssociation.Single().BookMKName;
        Host.AddIn.SetClipboardListen();
        try
        {
            // Cutting 0 to 11 leaves "\r第二段。", and position 5 is just after "第二段。".
            PasteAsWord(doc, 0, 11, true, 5);
            Assert.Equal("\r第二段。净利润 3.2 亿元。\r", doc.Content.Text);
            var moved = data.AllAssociationViewModel.AllAssociation.Single();
            Assert.Equal(name, moved.BookMKName);
            // The moved link keeps its bookmark name and starts at 5 + 4 = 9, so it was carried
            // with the cut rather than made anew.
            Assert.Equal(9, moved.BKRange.Start);
            Assert.Equal("3.2", moved.BKRange.Text);
        }
        finally { Host.AddIn.StopClipboardList(); }
    }

    [Fact]
    public void AssociationsSavedInTheDocumentAreReadBackWhenItOpensAgain()
    {
        var doc = Host.Open("毛利率 31.2%。");
        // "毛利率 " is 4 characters, so 4 to 9 covers "31.2%".
        Host.Associate(doc, 4, 9);
        PaneJobTests.CopyPicture();
        Host.AddIn.HistoryViewModel.AddClip(out var clip, false);
        // The picture clip is only attached once its ImageSource is set, which is awaited for up
        // to 10 seconds.
        Assert.True(Host.WaitFor(() => clip.ImageSource != null, 10));
        Host.AddIn.AssociateViewModel.AddCutCommand.Execute(null);
        doc.Save();
        doc.Save();
        doc.Close();
        // Reopening from FullName reads the links, the attached picture and its stored image back
        // from the saved file alone.
        var again = Host.Word.Documents.Open(doc.FullName);
        var item = Host.Current(again).AllAssociationViewModel.AllAssociation.Single();
        Assert.Equal("31.2%", item.BKRange.Text);
        Assert.IsAssignableFrom<System.Windows.Media.Imaging.BitmapSource>(item.AssociateFiles.Single(f => f.ID == clip.Guid).CustomData);
        var images = new CustomImageHelper();
        images.LoadFromCustomXML(again);
        Assert.Single(images.Images, i => i.ClipItemId == clip.Guid);
    }

    [Fact]
    public void ReviewerCommentIsExportedToTheClipboard()
    {
        var doc = Host.Open("资产负债率 45.6%。");
        var data = Host.Associate(doc, 6, 11);
        // The document's temp folder, where the writer's copies go (LoadCommand reads its name).
        Assert.True(Directory.Exists(CommonHelper.CopyFileCurDocument));
        var item = data.AllAssociationViewModel.AllAssociation.Single();
        data.CustomTaskPanelManager.CreateCheckViewTaskPanelInfo(doc.ActiveWindow);
        data.CustomTaskPanelManager.CheckViewTaskPanelVisible = true;
        var check = data.CustomTaskPanelManager.CheckViewTaskPanelInfo.CheckViewModel;
        check.LoadCommand.Execute(null);
        item.AuditingDesc = "请核对数据来源";
        check.ExportToClibCommand.Execute(null);
        var text = Windows.ApplicationModel.DataTransfer.Clipboard.GetContent().GetTextAsync().GetResults();
        // The export writes each linked text, a full-width colon and the reviewer's note; "资产负债率 "
        // is 6 characters, so 6 to 11 is "45.6%".
        Assert.Contains("45.6%：请核对数据来源", text);
    }

    [Fact]
    public void EachDocumentKeepsItsOwnTempFolder()
    {
        var first = Host.Open("甲文档。");
        Host.Current(first).CheckInitConfigInfoSuccess();
        // CopyFileCurDocument is a single static value that follows the current document, so it is
        // read before switching.
        var firstFolder = CommonHelper.CopyFileCurDocument;
        Host.Current(Host.Open("乙文档。")).CheckInitConfigInfoSuccess();
        Assert.NotEqual(firstFolder, CommonHelper.CopyFileCurDocument);
        Host.Current(first);
        // Making the first document current again restores its own folder rather than keeping the
        // second one's.
        Assert.Equal(firstFolder, CommonHelper.CopyFileCurDocument);
    }

    [Fact]
    public void GuidePaneOpensAndAMissingGuideIsReported()
    {
        var doc = Host.Open("指引正文。");
        var panes = Host.Current(doc).CustomTaskPanelManager;
        panes.LoginPanelVisible = true;
        panes.LoginTaskPanelInfo.LoginViewModel.SetCurOpenStr(WordVstoTest.Role.Analysis);
        panes.LoginTaskPanelInfo.LoginViewModel.OpenCommand.Execute(null);
        // Host.Messages gathers each message box as title and texts joined with "|", so the
        // missing-guide report is matched by substring within the default 30 seconds.
        Assert.True(Host.WaitFor(() => Host.Messages.Any(m => m.Contains("指引文件缺失"))));
    }

    [Fact]
    public void DocumentRecordIsAddedAndReadBack()
    {
        var doc = Host.Open("记录正文。");
        Host.Current(doc);
        Host.AddIn.DocumentDataManager.AddWordRecord(doc);
        // Exactly one record must be read back from the document, written for the signed-in user's
        // name with the Analysis role.
        var record = Assert.Single(XmlDocHelper.WordRecordCustomXmlHelper.LoadFromCustomXML(doc, null));
        Assert.Equal(WordVstoTest.Role.Analysis, record.Role);
        Assert.Equal("撰写", record.RecordDesc);
        Assert.Equal(WordVstoTest.Entity.UserManager.Instance.UserName, record.RecordAuthor);
    }

    [Fact]
    public void SourceNoteIsAddedAndItsWebPageIsKeptAsPdf()
    {
        var doc = Host.Open("网页来源正文。");
        var file = Host.Associate(doc, 0, 4).AllAssociationViewModel.AllAssociation.Single().AssoicateFileCollection.Single();
        file.MarkInfoList.Single().AddMarkInfoCommand.Execute(null);
        // The added note is the second mark in the list; index 0 is the one the file already had.
        var note = file.MarkInfoList[1];
        var listener = Host.Serve("<html><head><title>研报来源</title></head><body><p>营业收入 12.5 亿元</p></body></html>", "text/html; charset=utf-8", out var site);
        note.DescStr = "来源 " + site + "page.html";
        note.DownLoadCommand.Execute(null);
        Assert.True(Host.WaitFor(() => note.IsDownLoad));
        listener.Stop();
        Assert.Equal("研报来源.pdf", Path.GetFileName(note.DownLoadPath));
        // Each hex string before a Tj operator in the PDF is read as byte pairs and decoded as
        // UTF-16 big-endian; joined, they give the page title followed by its body text.
        var text = string.Concat(Regex.Matches(File.ReadAllText(note.DownLoadPath), "<([0-9A-F]+)> Tj").Cast<Match>().Select(m =>
            Encoding.BigEndianUnicode.GetString(Enumerable.Range(0, m.Groups[1].Length / 2).Select(i => System.Convert.ToByte(m.Groups[1].Value.Substring(i * 2, 2), 16)).ToArray())));
        Assert.Equal("研报来源营业收入 12.5 亿元", text);
    }
}
