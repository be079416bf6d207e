/*
 * Exercises LogHelper and EmLog's log4net setup against the real files under BinPath's log folder.
 * Each test tags its messages with a fresh GUID, so text left by other tests or earlier runs
 * cannot satisfy an assertion. ReadLog closes the file appenders, reads every file in the folder
 * and then configures log4net again from log4start.xml. That last step leaves logging working for
 * the next test. The tests run in one collection without parallelisation, because the log4net
 * repository and its configuration are shared by the whole process.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using ReportEditorInstaller;
using Xunit;

/// <summary>
/// One test's ResetConfiguration would otherwise cut off logging in another test running at the
/// same time.
/// </summary>
[CollectionDefinition("log4net", DisableParallelization = true)]
public class Log4netCollection { }

[Collection("log4net")]
public class LogHelperTests
{
    static string ReadLog()
    {
        // Closing the file appenders flushes their buffered text and releases the files before
        // they are read.
        foreach (var a in LogManager.GetRepository().GetAppenders().OfType<FileAppender>())
            a.Close();
        var dir = Path.Combine(LogHelper.BinPath, "log");
        var text = string.Concat(Directory.GetFiles(dir).Select(f =>
        {
            // FileShare.ReadWrite lets the file open even if another handle still has it open for
            // writing.
            using (var s = new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(s).ReadToEnd();
        }));
        // The appenders were just closed, so configuring again is what lets later messages in this
        // and following tests be written.
        EmLog.Instance.Configure(Path.Combine(LogHelper.BinPath, @"WordVsto\config\Log\log4start.xml"), LogHelper.BinPath);
        return text;
    }

    [Fact]
    public void MessagesReachTheInstallLogFile()
    {
        var id = Guid.NewGuid().ToString("N");
        LogHelper.Info("info " + id);
        LogHelper.Error("error " + id, new IOException("disk " + id));
        LogHelper.SendIndRequestDebug("req" + id);
        var log = ReadLog();
        Assert.Contains("[WordVsto Installer]info " + id, log);
        Assert.Contains("disk " + id, log);
        Assert.Contains("请求命令:req" + id, log);
        // All three messages, whatever their level, are expected in exactly one file whose name
        // ends in WordAddinInstall.log.
        Assert.Single(Directory.GetFiles(Path.Combine(LogHelper.BinPath, "log"), "*WordAddinInstall.log"));
    }

    [Fact]
    public void DetailedInfoIsWrittenOnlyWhenSwitchedOn()
    {
        var id = Guid.NewGuid().ToString("N");
        // IsShowDetailed is off here, as every test leaves it, so this line must not reach the
        // log. The finally turns it off again even if the call throws.
        LogHelper.ShowDetaileInfo("hidden " + id);
        LogHelper.IsShowDetailed = true;
        try { LogHelper.ShowDetaileInfo("shown " + id); }
        finally { LogHelper.IsShowDetailed = false; }
        var log = ReadLog();
        Assert.DoesNotContain("hidden " + id, log);
        Assert.Contains("shown " + id, log);
    }

    [Fact]
    public void ReceivedRowsAreTotalledAcrossTables()
    {
        var id = Guid.NewGuid().ToString("N");
        var ds = new DataSet();
        var a = ds.Tables.Add();
        for (int i = 0; i < 3; i++) a.Rows.Add();
        var b = ds.Tables.Add();
        for (int i = 0; i < 5; i++) b.Rows.Add();
        // Rows are totalled over both tables, 3 + 5 = 8, and the count 2 is written after 请求数量. A
        // null data set is logged as 0 rows.
        LogHelper.ReceivedIndDebug("c" + id, ds, 2);
        LogHelper.ReceivedIndDebug("n" + id, null);
        var log = ReadLog();
        Assert.Contains("请求命令:c" + id + "，数据行数:8，请求数量:2", log);
        Assert.Contains("请求命令:n" + id + "，数据行数:0", log);
    }

    [Fact]
    public void ConfigureRewritesTheAppenderAndFallsBackToTheFileAsItIs()
    {
        LogHelper.Info("init");
        var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        // Builds a log4net config whose one appender writes plain.log under root for the logger
        // cfg. Passing "" also turns the root logger OFF and leaves out every date-rolling
        // setting.
        string Config(string date) =>
            "<log4net>" + (date == "" ? "<root><level value=\"OFF\" /></root>" : "") + "<appender name=\"F\" type=\"log4net.Appender.RollingFileAppender\"><file value=\"" + root + "/plain.log\" />" + date +
            "<layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"%message%newline\" /></layout></appender>" +
            "<logger name=\"cfg\"><level value=\"ALL\" /><appender-ref ref=\"F\" /></logger></log4net>";
        try
        {
            var xml = Path.Combine(root, "cfg.xml");
            // This config rolls by date and has staticLogFileName false, the case in which
            // Configure is expected to replace the file name.
            File.WriteAllText(xml, Config("<rollingStyle value=\"Date\" /><staticLogFileName value=\"false\" /><datePattern value=\"yyyyMMdd\\S\\t\\a\\r\\t'.txt'\" />"));
            LogManager.GetRepository().ResetConfiguration();
            // Today is read both before and after Configure, so the range check still holds if the
            // run crosses midnight.
            var before = DateTime.Today;
            EmLog.Instance.Configure(xml, root);
            var file = LogManager.GetRepository().GetAppenders().OfType<RollingFileAppender>().Single().File;
            var date = DateTime.ParseExact(Path.GetFileName(file).Substring(0, 8), "yyyyMMdd", null);
            Assert.InRange(date, before, DateTime.Today);
            // The file moves into a log folder under root and is named yyyyMMdd followed by
            // WordAddinInstall.txt, not plain.log.
            Assert.Equal(Path.Combine(root, "log", date.ToString("yyyyMMdd") + "WordAddinInstall.txt"), file);

            // Without the date settings, the appender keeps the file name from the XML.
            File.WriteAllText(xml, Config(""));
            LogManager.GetRepository().ResetConfiguration();
            EmLog.Instance.Configure(xml, root);
            file = LogManager.GetRepository().GetAppenders().OfType<RollingFileAppender>().Single().File;
            Assert.Equal(Path.Combine(root, "plain.log"), file);
        }
        finally
        {
            // The repository is reset and set up from log4start.xml again, so the other tests log
            // to the install log whatever happened above.
            LogManager.GetRepository().ResetConfiguration();
            EmLog.Instance.Configure(Path.Combine(LogHelper.BinPath, @"WordVsto\config\Log\log4start.xml"), LogHelper.BinPath);
        }
    }
}
