/*
 * Checks the rules and error paths the jobs rest on: duplicate clips and pinning, a missing
 * working-paper folder, finding links in text, reading terminal packages split or joined across
 * reads, and closing spreadsheet processes. Each test uses the add-in's classes directly or
 * through Host's shared add-in.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using Xunit;

/// <summary>The rules and error paths the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void ClipboardHistoryAddsEachCopyOnceAndKeepsOnePinnedItem()
    {
        var history = Host.AddIn.HistoryViewModel;
        // The shared history is cleared so the duplicate check below sees only this test's copies.
        history.ClearCommand.Execute(null);
        Host.Copy("甲");
        Assert.True(history.AddClip(out var first, false));
        // Copying nothing new leaves the same text on the clipboard, so AddClip refuses it and
        // returns false.
        Assert.False(history.AddClip(out _, false));
        Host.Copy("乙");
        history.AddClip(out var second, false);
        history.HoldItemCommand.Execute(first);
        // A held clip is listed first even though the second clip is newer.
        Assert.Same(first, history.CipHistoryView.Cast<object>().First());
        history.HoldItemCommand.Execute(second);
        // Holding the second clip releases the first, so at most one clip is pinned.
        Assert.False(first.IsHolding);
        Assert.True(second.IsHolding);
        history.UnHoldItemCommand.Execute(second);
        Assert.DoesNotContain(history.clipHistoryItems, c => c.IsHolding);
    }

    [Fact]
    public void WorkingPaperIsNotWrittenIntoAMissingFolder()
    {
        var doc = Host.Open("校验正文。");
        var panes = Host.Current(doc).CustomTaskPanelManager;
        panes.CreateAssociationTaskPanelInfo(doc.ActiveWindow);
        var paper = panes.AssociationTaskPanelInfo.StaticViewModel;
        // A fresh GUID under the temp folder names a folder that does not exist.
        paper.FilePath = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString());
        paper.FileName = "底稿.xlsx";
        Host.OnUiThread(() => paper.GenerateFileCommand.Execute(null));
        // The error message alone is not enough; GenerateIsEnable must come back on, so the button
        // is not left disabled.
        Assert.True(Host.WaitFor(() => Host.Messages.Any(m => m.Contains("底稿路径不存在")) && paper.GenerateIsEnable));
        Assert.False(Directory.Exists(paper.FilePath));
    }

    [Fact]
    public void WebSourceTakesTheLastLinkOrWhatFollowsWww()
    {
        // With two links the last one wins, and a link without a scheme is returned as written
        // from "www".
        Assert.True(WordHelper.IsContainUrl("见 http://a.example/1 与 https://b.example/2", out var url));
        Assert.Equal("https://b.example/2", url);
        Assert.True(WordHelper.IsContainUrl("来源 www.example.com/x", out url));
        Assert.Equal("www.example.com/x", url);
        Assert.Equal("", WordHelper.GetWebrulHtml("没有链接", out url));
    }

    [Fact]
    public void TerminalPackagesAreReadAcrossSplitAndJoinedReads()
    {
        // PackageLength 2 matches the two body bytes, and SetHead builds Head from the header.
        var package = new ReqPackage { Header = new ReqHeader { PackageLength = 2, SerialId = 7, Business = 3 }, Body = new byte[] { 1, 2 } };
        package.SetHead();
        var bytes = package.Head.Concat(package.Body).ToArray();
        var read = new ReqPackage();
        var start = bytes.Take(5).ToArray();
        // Five bytes are not a whole package, so ReadPackage returns false and keeps them for the
        // next call.
        Assert.False(read.ReadPackage(ref start));
        var rest = bytes.Skip(5).Concat(bytes).ToArray();
        Assert.True(read.ReadPackage(ref rest));
        Assert.Equal(3, read.Header.Business);
        // The rest plus a whole second package yields one package, and the array is left holding
        // exactly the second one.
        Assert.Equal(bytes, rest);
        var split = new ReqPackage();
        // Cutting at byte 13 instead of 5 tests a second split point with the same expectations.
        var head = bytes.Take(13).ToArray();
        Assert.False(split.ReadPackage(ref head));
        rest = bytes.Skip(13).Concat(bytes).ToArray();
        Assert.True(split.ReadPackage(ref rest));
        Assert.Equal(package.Body, split.Body);
        Assert.Equal(bytes, rest);
    }

    [Fact]
    public void ClosingExcelLeavesASpreadsheetProgramTheAddInDidNotStart()
    {
        // A hidden spreadsheet program of the user's own, named as Excel's process is.
        var excel = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString(), "excel");
        Directory.CreateDirectory(Path.GetDirectoryName(excel));
        File.Copy("/bin/sleep", excel);
        // A copy of sleep, named "excel", runs for 60 seconds and is not started by the add-in.
        var other = Process.Start(excel, "60");
        try
        {
            WordVstoTest.GenerateDraftToExcel.CloseExcelApp();
            // The process must still be running half a second after CloseExcelApp returns.
            Assert.False(other.WaitForExit(500));
        }
        finally
        {
            // The process is always ended and its folder removed, so no stray process outlives the
            // test.
            if (!other.HasExited) other.Kill();
            other.WaitForExit();
            Directory.Delete(Path.GetDirectoryName(excel), true);
        }
    }
}
