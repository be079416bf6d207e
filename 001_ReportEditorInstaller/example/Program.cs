/*
 * Calls each LogHelper logging method once, including the exception overloads and both
 * ReceivedIndDebug forms, then shuts log4net down and prints the files in the log folder under
 * LogHelper.BinPath.
 */
using System;
using System.Data;
using System.IO;
using ReportEditorInstaller;

// Logs one message of each kind through LogHelper and prints the log files it wrote.
class Program
{
    static void Main(string[] args)
    {
        LogHelper.Info("installer started");
        LogHelper.InfoDebug("debug line");
        LogHelper.Error("plain error");
        LogHelper.Error(new InvalidOperationException("exception error"));
        LogHelper.Error("error with exception", new IOException("disk"));
        LogHelper.ErrorDebug("debug error", new Exception("inner"));
        LogHelper.IsShowDetailed = true;
        LogHelper.ShowDetaileInfo("detailed line");
        LogHelper.SendIndRequestDebug("CMD1");
        var ds = new DataSet();
        // The received data set gets one table with one empty row, so the logged data set is not
        // empty.
        ds.Tables.Add().Rows.Add();
        LogHelper.ReceivedIndDebug("CMD1", ds);
        LogHelper.ReceivedIndDebug("CMD1", ds, 4);
        // Shutting log4net down flushes and closes its appenders, so the files are complete before
        // they are listed.
        log4net.LogManager.Shutdown();
        foreach (var file in Directory.GetFiles(Path.Combine(LogHelper.BinPath, "log")))
            Console.WriteLine(file);
    }
}
