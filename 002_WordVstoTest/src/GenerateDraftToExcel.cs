/*
 * Keeps two process-wide Excel COM instances and provides helpers that write draft data into
 * worksheets. LocalExcelApp attaches to an Excel that is already running, or starts one, under a
 * mutex. ExcelApp starts its own hidden, alert-free instance under a reader-writer lock and
 * replaces it when a Hwnd probe fails. The cell and hyperlink writers run their work through
 * WordHelper.SendAction. CloseExcelApp quits and releases the instances, then kills leftover
 * excel/et processes found through the window handles it just quit.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Office.Interop.Excel;
using Newtonsoft.Json;
using System;
using static System.Activator;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Threading;
using WordVstoTest.Common;
using WordVstoTest.Unities;
using static WordVstoTest.WordVsto.XmlDocHelper;
using WordVstoTest.Entity;
using WordVstoTest.ViewModels;
using Excel = Microsoft.Office.Interop.Excel;
using System.Security.Policy;

namespace WordVstoTest
{
    public class GenerateDraftToExcel
    {
        public const string Office2013Version = "15.0";
        public const string Office2016Version = "16.0";
        public const string Office2010Version = "14.0";
        /// <summary>
        /// 全局Excel对象锁
        /// </summary>
        private static readonly object lockExcelApp = new object();

        /// <summary>
        /// Dedicated hidden instance handed out by ExcelApp; CloseExcelApp always quits and clears
        /// it.
        /// </summary>
        public static Excel.Application _excelApp = null;
        /// <summary>
        /// May be an Excel the user already had open (see SetLocalExcelApp), so CloseExcelApp quits
        /// it only when it has no workbooks.
        /// </summary>
        protected static Excel.Application _localExcelApp = null;
        /// <summary>
        /// Creates the local instance lazily; when reading Hwnd throws because the COM server is
        /// gone, the stale reference is dropped and SetLocalExcelApp attaches or creates again.
        /// </summary>
        public static Microsoft.Office.Interop.Excel.Application LocalExcelApp
        {
            get
            {
                if (_localExcelApp == null)
                {
                    SetLocalExcelApp();
                }
                else
                {
                    //先检测对象是否已经释放，保证对象可用
                    try
                    {
                        // Any cheap property read makes a disconnected COM proxy throw; the handle
                        // value itself is not used.
                        var hwd = _localExcelApp.Hwnd;
                    }
                    catch (Exception e)
                    {
                        _localExcelApp = null;
                        SetLocalExcelApp();
                    }
                }

                return _localExcelApp;
            }
            set
            {
                // Assigning here bypasses LockExcelAppMutex.
                _localExcelApp = value;
            }
        }
        /// <summary>
        /// mutex 需要定义为静态对象，否则在静态区域修改时会有问题
        /// </summary>
        public static Mutex LockExcelAppMutex = new Mutex(false);
        /// <summary>
        /// The null check sits inside the mutex so two threads that both saw null do not each
        /// attach or create. GetActiveObject looks up a running Excel in the Running Object Table
        /// and throws when none is registered, which falls through to starting a new Application.
        /// </summary>
        public static void SetLocalExcelApp()
        {
            LockExcelAppMutex.WaitOne();

            if (_localExcelApp == null)
            {
                try
                {
                    _localExcelApp = (Excel.Application)(Marshal.GetActiveObject("Excel.Application"));//引用已经打开的程序。
                }
                catch (Exception e)
                {
                    _localExcelApp = new Excel.Application();
                }
            }

            LockExcelAppMutex.ReleaseMutex();
        }

        /// <summary>
        /// Guards creation and replacement of _excelApp inside ExcelApp.
        /// </summary>
        private static ReaderWriterLockSlim _locker = new ReaderWriterLockSlim();
        /// <summary>
        /// Goes through ExcelApp, so reading the version can create the hidden instance.
        /// </summary>
        public static String ExcelVersion
        {
            get
            {
                return ExcelApp.Version;
            }
        }
        /// <summary>
        /// Fast path: when _excelApp answers Hwnd it is returned without taking any lock.
        /// Otherwise, under the locks, a new instance is created if the field is null or the probe
        /// failed. Creation errors are only logged and the field is left as it was, so the getter
        /// can return null.
        /// </summary>
        public static Excel.Application ExcelApp
        {
            get
            {
                // Ensures the local instance exists as well, even though this getter returns the
                // separate _excelApp.
                if (_localExcelApp == null)
                {
                    SetLocalExcelApp();
                }
                //先检测对象是否已经释放，保证对象可用
                bool needReconnect = false;
                try
                {
                    if (_excelApp != null)
                    {
                        var hwd = _excelApp.Hwnd;
                        return _excelApp;
                    }
                }
                catch (Exception e)
                {
                    needReconnect = true;
                }
                // The upgradeable read lets only one thread at a time reach the creation check,
                // and it can move to the write lock without first releasing.
                _locker.EnterUpgradeableReadLock();
                if (_excelApp == null || needReconnect)
                {
                    _locker.EnterWriteLock();
                    try
                    {
                        // Hidden, with no alerts and no link-update prompts, so background
                        // generation is not stopped by dialogs.
                        var excelApp = new Excel.Application();
                        excelApp.Visible = false;
                        excelApp.DisplayAlerts = false;
                        excelApp.AskToUpdateLinks = false;
                        _excelApp = excelApp;
                        // ExcelVersion re-enters ExcelApp; this works because _excelApp is already
                        // assigned and answers Hwnd on the fast path.
                        LogHelper.Info("当前ExcelApplication版本为:" + ExcelVersion);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info("未能创建出可用excel Application" + ex.Message + " StackTrace:" + ex.StackTrace);
                    }
                    finally
                    {
                        _locker.ExitWriteLock();
                    }
                }
                _locker.ExitUpgradeableReadLock();

                return _excelApp;
            }
        }

        /// <summary>
        /// ResolvingWordMenuContents
        /// </summary>
        /// <param name="wordMenuContents"></param>
        /// <returns></returns>
        public static List<string[]> ResolvingWordMenuContents(string wordMenuContents)
        {
            List<string[]> strValues = new List<string[]>();
            var firstRow = new string[] { "序号", "正文目录", "页码" };
            strValues.Add(firstRow);
            // Only carriage returns split rows; any line feed stays inside the row text.
            var rows = wordMenuContents.Split("\r".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            int i = 0;
            if (rows != null)
            {
                foreach (var row in rows)
                {
                    var lastTbIndex = row.LastIndexOf("\t");
                    var menuContent = lastTbIndex >= 0 ? row.Substring(0, lastTbIndex) : row;
                    var pageNo = "";
                    if (lastTbIndex >= 0 && lastTbIndex + 1 < row.Length)
                    {
                        pageNo = row.Substring(lastTbIndex + 1);
                    }
                    // The sequence number starts at 1 and counts only non-empty lines.
                    i++;
                    var strArr = new string[] { i.ToString(), menuContent, pageNo, "" };
                    strValues.Add(strArr);
                }
            }

            return strValues;
        }
        /// <summary>
        /// 设置底稿Excel中的外链地址
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="linkAddress"></param>
        /// <param name="linkText"></param>
        public static void SetMsExcelHyperlink(Excel.Worksheet sheet, int rowIndex, int colIndex, string linkAddress, string linkText)
        {
            WordHelper.SendAction(() =>
            {
                if (Globals.ThisAddIn.AppType == AppType.Wps)
                {
                    // dynamic binds members at run time, so the same member names are resolved
                    // against whatever object WPS returns.
                    dynamic wellInfoRange = sheet.Cells[rowIndex, colIndex];
                    dynamic hyper = sheet.Hyperlinks.Add(wellInfoRange, linkAddress, linkAddress, Type.Missing, Type.Missing);
                    hyper.Address = "";
                    hyper.SubAddress = linkAddress;                                    //重新分配超链接
                    wellInfoRange.Value2 = linkText;
                }
                else
                {
                    Excel.Range wellInfoRange = sheet.Cells[rowIndex, colIndex];
                    sheet.Hyperlinks.Add(wellInfoRange, linkAddress, linkAddress, Type.Missing, Type.Missing);
                    wellInfoRange.Value2 = linkText;
                }
            });

        }
        /// <summary>
        /// 设置Excel中单元格的值
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="data"></param> 
        public static void SetMsExcelCellValue(Microsoft.Office.Interop.Excel.Worksheet sheet, int rowIndex, int colIndex, string data)
        {
            WordHelper.SendAction(() =>
            {
                dynamic wellInfoRange = sheet.Cells[rowIndex, colIndex];
                wellInfoRange.Value2 = data;
            });
        }
        /// <summary>
        /// 设置Excel中单元格的值
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="value2"></param>
        /// <param name="formula"></param>
        /// <param name="cellStyle"></param>
        private static void SetMsExcelCellValue(Excel.Worksheet sheet, int rowIndex, int colIndex, string value2, string formula, object cellStyle)
        {
            WordHelper.SendAction(() =>
            {
                dynamic range = sheet.Cells[rowIndex, colIndex];
                range.Value2 = value2;
                if (cellStyle != null)
                {
                    range.Style = cellStyle;
                }
                if (!string.IsNullOrEmpty(formula))
                {
                    range.Formula = formula;
                }
            });
        }

        /// <summary>
        /// 关闭Excel应用程序
        /// </summary>
        public static void CloseExcelApp()
        {
            try
            {
                // Window handles of the instances quit below; the sweep kills only their processes.
                var quitHwnds = new List<int>();
                if (_excelApp != null)
                {
                    try
                    {
                        _excelApp.Visible = false;
                        var hwd = _excelApp.Hwnd;
                        _excelApp.Quit();
                        quitHwnds.Add(hwd);
                        // FinalReleaseComObject drops the wrapper's reference count to zero; the
                        // logged value is that resulting count.
                        int ReleaseResult = Marshal.FinalReleaseComObject(_excelApp);
                        LogHelper.Info($"ExcelApp DisposeCount:{ReleaseResult}");
                        _excelApp = null;
                    }
                    catch (Exception e)
                    {
                        LogHelper.Info($"_excelApp CloseExcelApp Exception：{e}");
                    }
                }

                if (_localExcelApp != null)
                {
                    try
                    {
                        // An instance with open workbooks is left running and still referenced,
                        // and it is not added to quitHwnds.
                        if (_localExcelApp.Workbooks == null || _localExcelApp.Workbooks.Count == 0)
                        {
                            _localExcelApp.Visible = false;
                            quitHwnds.Add(_localExcelApp.Hwnd);
                            _localExcelApp.Quit();
                            int ReleaseResult = Marshal.FinalReleaseComObject(_localExcelApp);
                            LogHelper.Info($"_localExcelApp DisposeCount:{ReleaseResult}");
                            _localExcelApp = null;
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.Info($"_localExcelApp CloseExcelApp Exception：{e}");
                    }
                }
                // Collecting here lets remaining runtime-callable wrappers be finalised before the
                // process sweep.
                System.GC.Collect();
                KillUnUseExcels(quitHwnds);
                LogHelper.Info($"ExportExcelDraftOfficePageNo Dispose");
            }
            catch (Exception ex)
            {
                LogHelper.Error("ExportExcelDraftOfficePageNo Dispose Exception", ex);
            }
        }
        #region word中使用api 操作word写入xml导致僵尸进程
        /// <summary>
        /// Maps a window handle to its owning process id and kills the first process with that id.
        /// </summary>
        private static void KillProcess(IntPtr mainviewHandle)
        {
            Process[] processes = Process.GetProcesses();
            uint pId;
            WindowsAPI.GetWindowThreadProcessId(mainviewHandle, out pId);
            foreach (Process process in processes)
            {
                if (process.Id == pId)//找到进程
                {
                    LogHelper.Info("KillProcess word中未成功释放的进程");
                    process.Kill();
                    return;
                }
            }
        }
        #endregion


        /// <summary>
        /// 删除未使用的Excel进程（excel、et）
        /// </summary>
        private static void KillUnUseExcels(List<int> quitHwnds)
        {
            try
            {
                var pIds = new List<uint>();
                foreach (var hwnd in quitHwnds)
                {
                    uint pId;
                    WindowsAPI.GetWindowThreadProcessId(new IntPtr(hwnd), out pId);
                    pIds.Add(pId);
                }
                Process[] processes = Process.GetProcesses();
                foreach (Process process in processes)
                {
                    // Matches both Excel and WPS spreadsheet process names. Only the processes of
                    // the instances quit in CloseExcelApp are killed, and only when they have no
                    // main window or no title; spreadsheet programs this add-in did not start are
                    // left running.
                    bool condition = pIds.Contains((uint)process.Id) && (process.ProcessName.ToLower() == "excel" || process.ProcessName.ToLower() == "et");
                    // A matching process that still has a titled main window is left alone.
                    if (condition && (process.MainWindowHandle == IntPtr.Zero || process.MainWindowTitle == ""))
                    {
                        LogHelper.Info($"KillProcess 僵尸的excel 进程{process.Id}");
                        process.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info("KillUnUseExcels have error:" + ex.Message);
            }
        }
        /// <summary>
        /// 释放进程
        /// 避免pdf转换生成excel以filepath路径待打开的方式产生的excel进城
        /// </summary>
        private static void KillProcess(string filePath)
        {
            Process[] processes = Process.GetProcesses();

            foreach (Process process in processes)
            {
                if (process.StartInfo.FileName == filePath)
                {
                    if (!process.HasExited)
                    {
                        if (process.MainWindowHandle == IntPtr.Zero)
                        {
                            LogHelper.Info("KillProcess word中未成功释放的进程" + filePath);
                            process.Kill();
                        }
                    }
                    return;
                }
            }
        }
    }
}
