/*
 * Links a Word add-in to Excel workbooks in two ways: it checks whether a workbook's generated
 * code matches an expected code, and it moves the user to a cell in a workbook. Both navigation
 * methods first ask WordHelper.GetExitsExcelApplicationOnlyOnce for an application and workbook
 * for the given path, and treat the pair as usable only when both are non-null. GotoExcel falls
 * back to opening the file in a visible, running or new Excel instance when that lookup gives
 * nothing usable. After navigating, the COM references the methods obtained are handed to
 * Marshal.FinalReleaseComObject, and exceptions are logged through LogHelper rather than rethrown.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Office.Interop.Excel;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Linq;
using System.IO;
using WordVstoTest.Entity;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// Excel 操作帮助类
    /// </summary>
    public class ExcelHelper
    {
        /// <summary>
        /// 检查Excel文件编码
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static bool DraftExcelPathIsMatch(string filePath, string code)
        {
            string fileCode = "";
            try
            {
                // The code is read through SpireGenerateHelper; any exception, such as an
                // unreadable or missing file, is logged and reported as a mismatch instead of
                // propagating to the caller.
                fileCode = SpireGenerateHelper.LoadExcelFileGenerateCode(filePath);
                LogHelper.Info($"通过 Spire读取到 {filePath} Code:{fileCode}");
            }
            catch (Exception e)
            {
                LogHelper.Info($"文件异常 {filePath} 无法读取到 filecode : {e.Message}");
                return false;
            }
            // The comparison is ordinal and case-sensitive; because Equals is called on code, a
            // null code throws here rather than returning false.
            return code.Equals(fileCode);
        }

        /// <summary>
        /// 反查Excel
        /// </summary>
        /// <param name="excelPath"></param>
        /// <param name="docLinkStr"></param>
        /// <param name="linkName"></param>
        public static void GoToExcel(string excelPath, string docLinkStr, string linkName)
        {
            // Both references are declared outside the try so the finally block can release
            // whatever was obtained, even when navigation fails midway.
            Application excelApp = null;
            Workbook workbook = null;
            try
            {
                // Nothing is done unless both the application and the workbook come back non-null.
                excelApp = WordHelper.GetExitsExcelApplicationOnlyOnce(excelPath, out workbook, "GoToExcel");
                if (workbook != null && excelApp != null)
                {
                    workbook.Activate();
                    Worksheet targetWorkSheet = null;
                    // A sheet named "目录" must exist; without it nothing is navigated, even when
                    // docLinkStr is supplied.
                    foreach (Worksheet sheetItem in workbook.Worksheets)
                    {
                        if (sheetItem.Name == "目录")
                        {
                            targetWorkSheet = sheetItem;
                            targetWorkSheet.Activate();
                            break;
                        }
                    }
                    if (targetWorkSheet != null)
                    {
                        if (!string.IsNullOrEmpty(docLinkStr))
                        {
                            // Example: "#Sheet2!B5" becomes "Sheet2!B5" and splits into ["Sheet2",
                            // "B5"]; Replace strips every '#', not only a leading one.
                            docLinkStr = docLinkStr.Replace("#", "");
                            var strArr = docLinkStr.Split('!');
                            foreach (Worksheet sheetItem in workbook.Worksheets)
                            {
                                if (sheetItem.Name == strArr[0])
                                {
                                    sheetItem.Activate();
                                    Range targetRange = sheetItem.Range[strArr[1]];
                                    // The selection lands two columns right of the referenced
                                    // cell: B5 (row 5, column 2) becomes row 5, column 4, which is
                                    // D5.
                                    targetRange = sheetItem.Cells[targetRange.Row, targetRange.Column + 2];
                                    targetRange.Select();
                                    // Passing true for Scroll makes Excel scroll so the target
                                    // cell sits at the top-left of the window.
                                    excelApp.Goto(targetRange, true);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Without a direct link, the hyperlinks on the "目录" sheet are searched
                            // for one whose cell text equals linkName.
                            foreach (Hyperlink item in targetWorkSheet.Hyperlinks)
                            {
                                string linkValue = item.Range.Text;
                                string addressStr = item.Address;
                                string subAddressStr = item.SubAddress;
                                string nameStr = item.Name;
                                string textToDisplayStr = item.TextToDisplay;
                                // Links inside the workbook can have an empty Address, so
                                // SubAddress is used in its place.
                                if (string.IsNullOrEmpty(addressStr))
                                {
                                    addressStr = subAddressStr;
                                }
                                if (addressStr.StartsWith("#"))
                                {
                                    addressStr = addressStr.Replace("#", "");
                                }
                                // Only the first hyperlink whose text matches is handled; the loop
                                // breaks after it whether or not a sheet was found.
                                if (linkValue == linkName)
                                {
                                    bool hasMoved = false;
                                    // The hyperlink's Name is tried first as "Sheet!Cell"; the
                                    // address branch is reached only when the Name is non-empty
                                    // but has no '!', and an empty Name goes straight to Follow.
                                    if (!string.IsNullOrEmpty(nameStr))
                                    {
                                        if (nameStr.Contains("!"))
                                        {
                                            var strArr = nameStr.Split('!');
                                            // Exactly two parts are required, so a value such as
                                            // "A!B!C" is skipped and falls through to Follow.
                                            if (strArr.Length == 2)
                                            {
                                                foreach (Worksheet sheetItem in workbook.Worksheets)
                                                {
                                                    string name = strArr[0];
                                                    if (name.StartsWith("#"))
                                                    {
                                                        name = name.Replace("#", "");
                                                    }
                                                    if (sheetItem.Name == name)
                                                    {
                                                        sheetItem.Activate();
                                                        Range targetRange = sheetItem.Range[strArr[1]];
                                                        // Same two-column offset as the direct link: a Name
                                                        // of "#Data!A3" selects C3 on sheet Data.
                                                        targetRange = sheetItem.Cells[targetRange.Row, targetRange.Column + 2];
                                                        targetRange.Select();
                                                        excelApp.Goto(targetRange, true);
                                                        hasMoved = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else if (!string.IsNullOrEmpty(addressStr))
                                        {
                                            if (addressStr.Contains("!"))
                                            {
                                                var strArr = addressStr.Split('!');
                                                if (strArr.Length == 2)
                                                {
                                                    foreach (Worksheet sheetItem in workbook.Worksheets)
                                                    {
                                                        if (sheetItem.Name == strArr[0])
                                                        {
                                                            sheetItem.Activate();
                                                            Range targetRange = sheetItem.Range[strArr[1]];
                                                            targetRange = sheetItem.Cells[targetRange.Row, targetRange.Column + 2];
                                                            targetRange.Select();
                                                            excelApp.Goto(targetRange, true);
                                                            hasMoved = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if (hasMoved)
                                    {
                                        break;
                                    }
                                    // When no sheet matched, Follow with NewWindow false and
                                    // AddHistory true lets Excel resolve the hyperlink itself.
                                    item.Follow(false, true);
                                    break;
                                }

                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so callers get no signal that navigation failed.
                LogHelper.Info(string.Format("ExcelAssociateMove exception：{0}", ex));
            }
            finally
            {
                //关闭
                if (workbook != null)
                {
                    // Releasing the runtime callable wrappers drops only this process's
                    // references; the workbook stays open in Excel.
                    Marshal.FinalReleaseComObject(workbook);
                }
                if (excelApp != null)
                {
                    Marshal.FinalReleaseComObject(excelApp);
                }
            }
        }

        /// <summary>
        /// 跳转Excel
        /// </summary>
        /// <param name="info"></param>
        public static void GotoExcel(ExcelParasInfo info)
        {
            string path = info.FilePath;
            string strSheetName = info.SheetName;
            // A null address becomes empty so Split can run; an empty string yields no entries and
            // leaves the range at A1:A1.
            if (info.CellAddress == null) { info.CellAddress = string.Empty; }
            // Examples: "B2:D4" gives start B2 and end D4; "B2" gives B2:B2; "A1,C3,E5" uses only
            // A1 and C3; "B2:" loses its empty entry and is treated as a single cell.
            string[] cellArr = info.CellAddress.Split(new string[] { ":", "," }, StringSplitOptions.RemoveEmptyEntries);
            string strStart = "A1";
            string strEnd = "A1";
            if (cellArr != null)
            {
                if (cellArr.Length == 1)
                {
                    strStart = cellArr[0];
                    strEnd = cellArr[0];
                }
                else
                {
                    // A zero-length result also reaches this branch and keeps the A1 defaults.
                    if (cellArr.Length > 0)
                    {
                        strStart = cellArr[0];
                    }
                    if (cellArr.Length > 1)
                    {
                        strEnd = cellArr[1];
                    }
                }
            }
            Application excelApp = null;
            // This flag decides whether the open-the-file fallback below runs.
            bool isHadExcel = false;
            try
            {
                Workbook workbook = null;
                excelApp = WordHelper.GetExitsExcelApplicationOnlyOnce(path, out workbook, "GotoExcel");
                if (excelApp != null && workbook != null)
                {
                    isHadExcel = true;
                }
                if (isHadExcel)
                {
                    // Indexing Worksheets by a missing name throws; the exception is caught below,
                    // isHadExcel stays true, so no fallback is tried and the application is only
                    // released at the end.
                    Worksheet excelSheet = (Worksheet)workbook.Worksheets[strSheetName];
                    excelApp.Application.Goto(excelSheet.Range[strStart, strEnd], true);
                    excelApp.Visible = true;
                    excelApp.WindowState = XlWindowState.xlMaximized;
                    // The window handle is passed to the WindowsAPI wrappers to give Excel focus
                    // and bring it to the foreground.
                    IntPtr handle = (IntPtr)excelApp.Hwnd;
                    WindowsAPI.SetFocus(handle);
                    WindowsAPI.SetForegroundWindow(handle);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(String.Format("GotoExcel exception {0}", ex));
            }

            Application targetApp = null;
            if (!isHadExcel)
            {
                if (!File.Exists(path))
                {
                    // The warning is shown through Globals.Dispatcher.Invoke so the message box
                    // runs on that dispatcher's thread.
                    Globals.Dispatcher.Invoke(() => MessageBox.Show("文件不存在！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning));
                    return;
                }
                try
                {
                    object m = Type.Missing;
                    // Instances are tried in order: the visible Excel that WordHelper finds, then
                    // a running instance, then a new one.
                    targetApp = WordHelper.GetVisibleExcel();
                    if (targetApp == null)
                    {
                        try
                        {
                            // GetActiveObject throws when no Excel instance is registered as
                            // running; the exception is swallowed so a new instance is created
                            // next.
                            targetApp = (Microsoft.Office.Interop.Excel.Application)(Marshal.GetActiveObject("Excel.Application"));
                        }
                        catch (Exception)
                        {
                            //Excel没有正在运行
                        }
                    }
                    if (targetApp == null)
                    {
                        targetApp = new Microsoft.Office.Interop.Excel.Application();
                    }
                    // Alerts are turned off so Open shows no prompts; they are turned back on
                    // after navigation and again in finally, in case an exception skipped that
                    // step.
                    targetApp.DisplayAlerts = false;
                    targetApp.Visible = true;
                    // Every optional argument of Workbooks.Open after the path is Type.Missing, so
                    // Excel uses its defaults.
                    Microsoft.Office.Interop.Excel.Workbook workbook = targetApp.Workbooks.Open(path, m, m, m, m, m, m, m, m, m, m, m, m, m, m);
                    Worksheet excelSheet = null;
                    if (!string.IsNullOrEmpty(strSheetName))
                    {
                        try
                        {
                            // A missing sheet is ignored; the workbook is still shown, just
                            // without navigating to a range.
                            excelSheet = (Worksheet)workbook.Worksheets[strSheetName];
                        }
                        catch (Exception)
                        { }
                    }
                    else
                    {
                        LogHelper.Info("Goto Excel SheetName is empty");
                    }
                    if (excelSheet != null)
                    {
                        try
                        {
                            targetApp.Application.Goto(excelSheet.Range[strStart, strEnd], true);
                        }
                        catch (Exception ex)
                        {
                            // A bad cell reference is logged with the sheet and both range ends so
                            // the failing input can be identified.
                            LogHelper.Error($"Goto Excel is Exception，info sheetName：{strSheetName}，strStart：{strStart}，strEnd：{strEnd}，error: {ex}");
                        }
                    }
                    targetApp.Visible = true;
                    targetApp.WindowState = XlWindowState.xlMaximized;
                    WindowsAPI.SetForegroundWindow((IntPtr)targetApp.Hwnd);
                    if (workbook != null)
                    {
                        // The local workbook and sheet references are released once the window is
                        // shown; the workbook itself stays open.
                        Marshal.FinalReleaseComObject(workbook);
                    }
                    if (excelSheet != null)
                    {
                        Marshal.FinalReleaseComObject(excelSheet);
                    }
                    targetApp.DisplayAlerts = true;
                }
                catch (Exception ex)
                {
                    LogHelper.Info(String.Format("GotoExcel exception {0}", ex));
                }
                finally
                {
                    if (targetApp != null)
                    {
                        try
                        {
                            targetApp.DisplayAlerts = true;
                        }
                        catch (Exception)
                        { }
                        // The finally block releases the wrapper of each open workbook, then the
                        // application, then calls GC.Collect so the runtime can clean up remaining
                        // wrappers.
                        if (targetApp.Workbooks != null)
                        {
                            foreach (object workbook in targetApp.Workbooks)
                            {
                                Marshal.FinalReleaseComObject((Workbook)workbook);
                            }
                        }
                        Marshal.FinalReleaseComObject(targetApp);
                        // If the fallback reused the same object as excelApp, clearing excelApp
                        // keeps the final cleanup from touching an already released wrapper.
                        if (ReferenceEquals(excelApp, targetApp))
                        {
                            excelApp = null;
                        }
                        GC.Collect();
                    }

                }
            }

            // Final cleanup for whatever application the first lookup returned: it releases the
            // workbook wrappers and the application reference, which leaves Excel itself running.
            if (excelApp != null)
            {
                if (excelApp.Workbooks != null)
                {
                    foreach (object workbook in excelApp.Workbooks)
                    {
                        Marshal.FinalReleaseComObject((Workbook)workbook);
                    }
                }
                Marshal.FinalReleaseComObject(excelApp);
                excelApp = null;
                GC.Collect();
            }
        }
    }
}
