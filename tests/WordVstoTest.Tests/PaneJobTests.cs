/*
 * Runs the add-in's task-pane view models against a real Word instance through Host. It covers
 * linking copied clips to selected text and reopening a document whose workbook was renamed. It
 * also covers a missing source file, pasting pictures as tables, double charts with captions, the
 * review pane and workbooks embedded in the document. Commands are executed directly, and those
 * that must run on the add-in's UI thread go through Host.OnUiThread. Asynchronous results are
 * polled with Host.WaitFor, and message boxes are read from Host.Messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Windows.Storage.Streams;
using WordVstoTest;
using WordVstoTest.Common;
using WordVstoTest.Entity;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.WordVsto;
using Xunit;

/// <summary>The pane jobs behind the sign-in (whose permission stays refused), through the add-in's own classes.</summary>
public class PaneJobTests
{
    /// <summary>
    /// One pixel gets a random colour on each copy, so successive copies are not the same image.
    /// </summary>
    static readonly Random Colours = new Random();

    /// <summary>Copies a small picture, as a screenshot tool does; with text, cells as Excel copies them.</summary>
    internal static void CopyPicture(string cells = null)
    {
        // The 4x4 bitmap is saved as PNG and handed over as a random-access stream, the form that
        // DataPackage.SetBitmap takes.
        using (var picture = new System.Drawing.Bitmap(4, 4))
        using (var png = new MemoryStream())
        {
            picture.SetPixel(1, 1, System.Drawing.Color.FromArgb(Colours.Next()));
            picture.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            var package = new Windows.ApplicationModel.DataTransfer.DataPackage();
            package.SetBitmap(RandomAccessStreamReference.CreateFromStream(new MemoryStream(png.ToArray()).AsRandomAccessStream()));
            // When cells are given, the same text goes on the clipboard both as plain text and
            // under the format name "XML Spreadsheet", next to the bitmap.
            if (cells != null) { package.SetText(cells); package.SetData("XML Spreadsheet", cells); }
            Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(package);
        }
    }

    [Fact]
    public void AssociationIsConfirmedBackToTheListUnconfirmedTakesTheLastClipWithPreviewAndIsDeleted()
    {
        var doc = Host.Open("存货周转天数 58 天。");
        // Links positions 7 to 9, the figure 58.
        var data = Host.Associate(doc, 7, 9);
        var pane = Host.AddIn.AssociateViewModel;
        var item = pane.AssociateEntityItem;
        Assert.Equal(AssociateState.SUCCESS, item.AssociateState);
        Assert.True(Host.WaitFor(() => data.CustomTaskPanelManager.AssociationTaskPanelInfo.MainViewModel.MainContent is StaticView, 5));
        // CancelSureCommand toggles the state: the first call turns SUCCESS into WORN and the
        // second turns it back.
        pane.CancelSureCommand.Execute(null);
        Assert.Equal(AssociateState.WORN, item.AssociateState);
        pane.CancelSureCommand.Execute(null);
        Assert.Equal(AssociateState.SUCCESS, item.AssociateState);
        CopyPicture();
        Host.AddIn.HistoryViewModel.AddClip(out var clip, false);
        // The clip's picture loads asynchronously, so AddCutCommand waits until ImageSource is
        // set.
        Assert.True(Host.WaitFor(() => clip.ImageSource != null, 10));
        pane.AddCutCommand.Execute(null);
        // The last clip is appended to the item's files, and the new entry is selected with its
        // preview shown.
        Assert.Equal(clip.Guid, item.AssoicateFileCollection.Last().ID);
        Assert.Same(item.AssoicateFileCollection.Last(), pane.SelectItem);
        Assert.Equal(Visibility.Visible, pane.PreviewIsVisibility);
        // After DelCommand the document's list of associations is empty.
        pane.DelCommand.Execute(null);
        Assert.Empty(data.AllAssociationViewModel.AllAssociation);
    }

    [Fact]
    public void WorkingPaperMovedBesideTheDocumentIsLinkedAgainWhenItOpens()
    {
        // A fresh folder holds both the document and, through FilePath below, the generated
        // workbook.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        var path = Path.Combine(dir, "正文.txt");
        File.WriteAllText(path, "应收账款 8.8 亿元。");
        var doc = Host.Word.Documents.Open(path);
        var paper = Host.Associate(doc, 5, 8).CustomTaskPanelManager.AssociationTaskPanelInfo.StaticViewModel;
        paper.FilePath = dir;
        paper.FileName = "底稿.xlsx";
        // Generation runs on the UI thread. The wait needs both the file on disk and
        // GenerateIsEnable true again.
        Host.OnUiThread(() => paper.GenerateFileCommand.Execute(null));
        Assert.True(Host.WaitFor(() => File.Exists(Path.Combine(dir, "底稿.xlsx")) && paper.GenerateIsEnable));
        // The document is saved before it is reopened, so the reopened copy comes from disk.
        doc.Save();
        var moved = Path.Combine(dir, "改名底稿.xlsx");
        // The workbook is renamed in the same folder. After reopening and LoadedCommand, the
        // document's custom XML is expected to hold the new path in ExcelPath.
        File.Move(Path.Combine(dir, "底稿.xlsx"), moved);
        var again = Host.Word.Documents.Open(path);
        var panes = Host.Current(again).CustomTaskPanelManager;
        // The pane must exist before its LoadedCommand can run.
        panes.CreateAssociationTaskPanelInfo(again.ActiveWindow);
        panes.AssociationTaskPanelInfo.StaticViewModel.LoadedCommand.Execute(null);
        Assert.True(Host.WaitFor(() => XmlDocHelper.DraftExceCustomXmlHelper.LoadFromCustomXML(again)?.ExcelPath == moved));
    }

    [Fact]
    public void LinkToASourceFileThatIsGoneIsReported()
    {
        var doc = Host.Open("现金流 2.1 亿元。");
        var item = Host.Associate(doc, 4, 7).AllAssociationViewModel.AllAssociation.Single();
        // The path is a random .pdf name in the temp folder that is never created, so the file
        // does not exist.
        var source = new WordVstoTest.ViewModels.AssociateFileItem(new SourceInfoEntity { Path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf"), SourceType = SourceType.Custom, AssociateType = AssociateType.File }, item);
        source.LinkCommand.Execute(null);
        // The report arrives as a message box, which Host records in Messages.
        Assert.True(Host.WaitFor(() => Host.Messages.Any(m => m.Contains("文件不存在")), 10));
    }

    [Fact]
    public void PictureIsPastedAsAThreeLineTableAlignedToTextThenToPage()
    {
        var doc = Host.Open("图表如下：\n");
        Host.Current(doc);
        CopyPicture();
        Host.AddIn.HistoryViewModel.AddClip(out var clip, false);
        // Position 5 puts the caret just after "图表如下：".
        doc.Range(5, 5).Select();
        // Aligned to text, the paste becomes a three-row table with right-aligned rows and one new
        // association.
        Host.OnUiThread(() => clip.PasteAlignTxtCommand.Execute(null));
        var table = doc.Tables.Cast<Microsoft.Office.Interop.Word.Table>().Single();
        Assert.Equal(3, table.Rows.Count);
        Assert.Equal(Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowRight, table.Rows.Alignment);
        Assert.Single(Host.AddIn.DocumentDataManager.Current.AllAssociationViewModel.AllAssociation);
        // Undo removes the table, so the page-aligned paste starts from the same text.
        Host.AddIn.HistoryViewModel.UnDoCommand.Execute(null);
        Assert.Equal(0, doc.Tables.Count);
        doc.Range(5, 5).Select();
        Host.OnUiThread(() => clip.PasteAlignPageCommand.Execute(null));
        Assert.Equal(Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowCenter, doc.Tables.Cast<Microsoft.Office.Interop.Word.Table>().Single().Rows.Alignment);
    }

    [Fact]
    public void PictureAndExcelTableArePastedAsADoubleChartWithTheirTitlesBookmarkedInTheStylesOfTheDocumentsCaptions()
    {
        var doc = Host.Open("表\n双图如下：\n");
        // Gives the document an existing 表 caption and, in the first row of a new table, an
        // existing 图 caption, both with a SEQ field and in style 题注. The new titles are checked
        // against that style below.
        doc.Fields.Add(doc.Range(1, 1), Microsoft.Office.Interop.Word.WdFieldType.wdFieldSequence, "表");
        doc.Range(0, 3).set_Style("题注");
        var title = doc.Tables.Add(doc.Range(0, 0), 3, 1).Rows[1].Range;
        title.InsertBefore("图");
        doc.Fields.Add(doc.Range(title.Start + 1, title.Start + 1), Microsoft.Office.Interop.Word.WdFieldType.wdFieldSequence, "图");
        title.set_Style("题注");
        Host.Current(doc).CheckInitConfigInfoSuccess();
        CopyPicture();
        Host.AddIn.HistoryViewModel.AddClip(out var clip, false);
        doc.Range(doc.Content.End - 1, doc.Content.End - 1).Select();
        Host.OnUiThread(() => clip.InsertDoubleChartCommand.Execute(null));
        // Clipboard listening is on only while the picture with cells is copied, and the finally
        // turns it off. That copy is then inserted through LastCipHistoryItem.
        Host.AddIn.SetClipboardListen();
        try { CopyPicture("收入\t8.8\r\n"); }
        finally { Host.AddIn.StopClipboardList(); }
        // The second double chart goes into row 2, cell 3 of the document's last table.
        doc.Tables.Cast<Microsoft.Office.Interop.Word.Table>().Last().Rows[2].Cells[3].Range.Select();
        Host.OnUiThread(() => Host.AddIn.HistoryViewModel.LastCipHistoryItem.InsertDoubleChartCommand.Execute(null));
        var titles = Host.AddIn.DocumentDataManager.Current.AllAssociationViewModel.AllAssociation.Select(a => a.TitleBMark.Range).ToList();
        // Joined, the two titles must read 图N：未命名标题 and then 表N：未命名标题, each ending in \r\a, Word's
        // end-of-cell mark.
        Assert.Matches("^图\\d：未命名标题\r\a表\\d：未命名标题\r\a$", string.Concat(titles.Select(t => t.Text)));
        Assert.All(titles, t => Assert.Equal("题注", t.get_Style().NameLocal));
    }

    [Fact]
    public void ReviewerAddsACommentDeletesItAndCannotBeginWithoutAPaper()
    {
        var doc = Host.Open("审阅正文，销售费用 1.2 亿元。");
        // Links positions 10 to 13, the figure 1.2.
        var data = Host.Associate(doc, 10, 13);
        data.CustomTaskPanelManager.CreateCheckViewTaskPanelInfo(doc.ActiveWindow);
        data.CustomTaskPanelManager.CheckViewTaskPanelVisible = true;
        var check = data.CustomTaskPanelManager.CheckViewTaskPanelInfo.CheckViewModel;
        check.LoadCommand.Execute(null);
        // 审阅正文 is selected with no link on it, and AddNoAssociateCommand adds an IsFromAudit
        // comment over exactly that text.
        doc.Range(0, 4).Select();
        check.AddNoAssociateCommand.Execute(null);
        var comment = data.AllAssociationViewModel.AllAssociation.Single(a => a.IsFromAudit);
        Assert.Equal("审阅正文", comment.BKRange.Text);
        // The comment is removed outright. For the linked item chosen through DgSelectItem below,
        // the same command only empties AuditingDesc and keeps the link.
        check.DeleteOrClearCommand.Execute(null);
        Assert.DoesNotContain(comment, data.AllAssociationViewModel.AllAssociation);
        var linked = data.AllAssociationViewModel.AllAssociation.Single();
        linked.AuditingDesc = "请补充来源";
        data.AllAssociationViewModel.DgSelectItem = linked;
        check.DeleteOrClearCommand.Execute(null);
        Assert.Equal("", linked.AuditingDesc);
        // No workpaper was generated for this document, so beginning a review is refused with a
        // message.
        check.BeginCheckCommand.Execute(null);
        Assert.True(Host.WaitFor(() => Host.Messages.Any(m => m.Contains("未匹配到底稿文件，无法审阅")), 10));
    }

    [Fact]
    public void EmbeddedWorkbooksAreSavedInTheDocumentAndReadBackWhenItOpensAgain()
    {
        var doc = Host.Open("内嵌工作簿正文。");
        Host.Current(doc);
        // The three OleData bytes must come back unchanged after SaveWorkBook, saving and
        // reopening.
        var book = new OleObj { Name = "工作簿1", AlternativeText = "Book", FilePath = @"C:\底稿\附件.xlsx", OleData = new byte[] { 1, 2, 3 } };
        DocumentData.SaveWorkBook(new List<OleObj> { book }, doc);
        doc.Save();
        var again = Host.Word.Documents.Open(doc.FullName);
        Host.Current(again);
        Assert.Equal(new byte[] { 1, 2, 3 }, DocumentData.GetOleObjs(again).Single().OleData);
        using (var helper = new WorkbookHelper())
        {
            // The helper reads the workbook info from the document's custom XML and keys
            // FileObjDic by the workbook's Name, 工作簿1.
            helper.InitFromWorkbookInfo(XmlDocHelper.CustomWorkBookXmlHelper.LoadFromCustomXML(again), false);
            Assert.Equal(@"C:\底稿\附件.xlsx", helper.FileObjDic["工作簿1"].FilePath);
        }
    }
}
