/*
 * Finds an Excel workbook and moves the user to a location inside it. DraftExcelPathIsMatch
 * compares a code generated from the file by SpireGenerateHelper with an expected code. GoToExcel
 * uses a workbook returned by WordHelper and activates its "目录" sheet. It then jumps either to a
 * sheet!cell address or to the target of a matching hyperlink on that sheet, landing two columns
 * to the right of the linked cell. GotoExcel parses a cell range and first tries the workbook
 * WordHelper returns; otherwise it opens the file in a visible, running or new Excel instance,
 * then maximizes it and brings it forward. Failures are logged rather than thrown, and COM
 * references obtained along the way are released afterwards.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using WordVstoTest.Entity;
using Excel = Microsoft.Office.Interop.Excel;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// Excel util
    /// 
    /// </summary>
    public class ExcelHelper
    {


        /// <summary>
        /// check excel file is match
        /// 
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static bool DraftExcelPathIsMatch(string filePath,string code)
        {
            // Any exception while generating the code, such as an unreadable or missing file, is
            // logged and returns false instead of propagating, so the result is true only when
            // generation succeeded.
            bool result = false;
            string loadCode = "";
            try
            {
                loadCode = SpireGenerateHelper.LoadExcelFileGenerateCode(filePath);
                LogHelper.Info("通过 Spire读取到 " + filePath + " Code:" + loadCode);
            }
            catch (Exception ex)
            {
                LogHelper.Info("文件异常 " + filePath + " 无法读取到 filecode : " + ex.Message);
                return false;
            }

            // string.Equals(string) is an ordinal, case-sensitive comparison.
            result = code.Equals(loadCode);
            return result;
        }

        public static void GoToExcel(string excelPath, string docLinkStr,string linkName)
        {
            Excel.Application excelApp = null;
            Excel.Workbook excelWorkbook_ = null;
           

            #region
            try
            {
                // The helper returns the application and, through the out parameter, the workbook
                // for excelPath; nothing below runs unless both are non-null.
                excelApp = WordHelper.GetExitsExcelApplicationOnlyOnce(excelPath, out excelWorkbook_, "GoToExcel");
                if (excelWorkbook_ != null && excelApp!=null)
                {
                    excelWorkbook_.Activate();
                    Excel.Worksheet mulu = null;
                    // Navigation happens only if a sheet named "目录" exists; otherwise the method
                    // just activates the workbook.
                    foreach (Excel.Worksheet xTmpSheet in excelWorkbook_.Worksheets)
                    {
                        if (xTmpSheet.Name == "目录")
                        {
                            mulu = xTmpSheet;
                            mulu.Activate();
                            break;
                        }
                    }
                    if (mulu != null)
                    {
                        if (!string.IsNullOrEmpty(docLinkStr))
                        {
                            // Every '#' is removed, not just a leading one: "#Data!B3" becomes
                            // "Data!B3" and splits into ["Data","B3"]. Without a '!',
                            // sheetAndCell[1] throws and the exception is logged in the catch
                            // below.
                            docLinkStr = docLinkStr.Replace("#", "");
                            string[] sheetAndCell = docLinkStr.Split('!');

                            if (excelWorkbook_ != null)
                            {
                                foreach (Excel.Worksheet xTmpSheet in excelWorkbook_.Worksheets)
                                {
                                    if (xTmpSheet.Name == sheetAndCell[0])
                                    {
                                        xTmpSheet.Activate();
                                        Excel.Range relCell = xTmpSheet.Range[sheetAndCell[1]];
                                        // The target is shifted two columns right of the linked
                                        // cell. For example, B3 (row 3, column 2) becomes D3 (row
                                        // 3, column 4).
                                        relCell = xTmpSheet.Cells[relCell.Row, relCell.Column + 2];
                                        relCell.Select();
                                        // Passing true as Scroll makes Excel scroll so the cell
                                        // appears at the top-left of the window.
                                        excelApp.Goto(relCell, true);
                                        break;
                                    }
                                }
                            }
                            // Once docLinkStr is given, the hyperlink search is skipped, even if
                            // no sheet matched and nothing was selected.
                            return;

                        }
                        //  如果为空的 再 
                        foreach (Excel.Hyperlink hyperlink in mulu.Hyperlinks)
                        {
                            //excel  hyperlink 名称
                            string linkVaule = hyperlink.Range.Text;
                            //当前excell link mingcheng
                            string excelLinkName = hyperlink.Name;
                            //地址
                            string relActive = hyperlink.Address;
                            // An empty Address means the link points inside the workbook, so its
                            // SubAddress is used as the destination below.
                            string relSub = hyperlink.SubAddress;
                            string display = hyperlink.TextToDisplay;
                            // 如果link 是 跳转  到内部
                            if (string.IsNullOrEmpty(relActive))
                            {
                                relActive = relSub;
                            }
                            if (relActive.StartsWith("#"))
                            {
                                relActive = relActive.Replace("#", "");
                            }
                            // Only the first hyperlink whose cell text equals linkName is handled;
                            // the loop breaks after it whether or not a sheet matched.
                            if (linkVaule == linkName)
                            {
                                bool mark = false;
                                // The hyperlink's Name is tried first as a sheet!cell address.
                                // relActive is consulted only when the name is non-empty but has
                                // no '!'. An empty name skips both and goes straight to Follow.
                                if (!string.IsNullOrEmpty(excelLinkName))
                                {
                                    if (excelLinkName.Contains("!"))
                                    {
                                        string[] sheetAndCell = excelLinkName.Split('!');
                                        // The split must give exactly two parts, so a value such
                                        // as "a!b!c" is ignored and the link is followed instead.
                                        if (sheetAndCell.Length == 2)
                                        {

                                            foreach (Excel.Worksheet xTmpSheet in excelWorkbook_.Worksheets)
                                            {
                                                string sheetName = sheetAndCell[0];
                                                if (sheetName.StartsWith("#"))
                                                {
                                                    sheetName = sheetName.Replace("#", "");
                                                }
                                                if (xTmpSheet.Name == sheetName)
                                                {
                                                    xTmpSheet.Activate();
                                                    Excel.Range relCell = xTmpSheet.Range[sheetAndCell[1]];

                                                    relCell = xTmpSheet.Cells[relCell.Row, relCell.Column + 2];
                                                    relCell.Select();

                                                    excelApp.Goto(relCell, true);
                                                    mark = true;
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                    else if (!string.IsNullOrEmpty(relActive) && relActive.Contains("!"))
                                    {

                                        // relActive has already had '#' stripped, so a SubAddress
                                        // such as "#Data!B3" splits into ["Data","B3"].
                                        string[] sheetAndCell = relActive.Split('!');
                                        if (sheetAndCell.Length == 2)
                                        {
                                            foreach (Excel.Worksheet xTmpSheet in excelWorkbook_.Worksheets)
                                            {

                                                if (xTmpSheet.Name == sheetAndCell[0])
                                                {


                                                    xTmpSheet.Activate();
                                                    Excel.Range relCell = xTmpSheet.Range[sheetAndCell[1]];
                                                    relCell = xTmpSheet.Cells[relCell.Row, relCell.Column + 2];
                                                    relCell.Select();
                                                    excelApp.Goto(relCell, true);
                                                    mark = true;
                                                    break;
                                                }

                                            }
                                        }
                                    }
                                }
                                // Direct navigation succeeded, so the hyperlink is not followed as
                                // well.
                                if (mark)
                                {
                                    break;
                                }
                                // With no direct match, Excel follows the link itself, reusing the
                                // current window (NewWindow false) and adding it to history
                                // (AddHistory true).
                                hyperlink.Follow(false, true);

                                break;
                            }



                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Bad cell addresses and missing array parts end up here and are only logged.
                LogHelper.Info(string.Format("ExcelAssociateMove exception：{0}", ex));
            }
            finally
            {
                // The wrappers are released in finally on every path, including early returns.
                // FinalReleaseComObject drops the runtime callable wrapper; it does not close the
                // workbook or Excel.
                if (excelWorkbook_ != null)
                {
                    Marshal.FinalReleaseComObject(excelWorkbook_);
                }
                if (excelApp != null)
                    Marshal.FinalReleaseComObject(excelApp);
            }
            #endregion
        }

        /// <summary>
        /// 
        /// 关联 Excel
        /// </summary>
        /// <param name="info"></param>
        public static void GotoExcel(ExcelParasInfo info)
        {
            // Navigates to info.SheetName and info.CellAddress in info.FilePath. The workbook
            // returned by WordHelper is preferred; otherwise the file is opened from disk. A null
            // CellAddress is replaced with an empty string on the passed object itself.
            string excelPath = info.FilePath;
            string sheetName = info.SheetName;
            if (info.CellAddress == null)
            {
                info.CellAddress = string.Empty;
            }
            // "B2:D5" gives start B2 and end D5, and "C7" gives C7 for both. An empty address
            // yields no entries, so both stay "A1". With "A1,B2,C3", only the first two parts are
            // used.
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
                    if (cellArr.Length > 0)
                        strStart = cellArr[0];
                    if (cellArr.Length > 1)
                        strEnd = cellArr[1];
                }
            }

            Excel.Application excelApp = null;
            // bExit selects the branch below. Once set, the file is never reopened, even if the
            // sheet lookup or Goto throws afterwards.
            bool bExit = false;
            try
            {
                Excel.Workbook thisWorkbook = null;
                excelApp = WordHelper.GetExitsExcelApplicationOnlyOnce(excelPath, out thisWorkbook, "GotoExcel");
                if (excelApp != null && thisWorkbook != null)
                {
                    bExit = true;
                }
                if (bExit)
                {
                    Microsoft.Office.Interop.Excel.Worksheet workSheetObj;
                    // Indexing Worksheets with a missing or empty name throws; the catch logs it
                    // and the fallback open is still skipped.
                    workSheetObj = (Microsoft.Office.Interop.Excel.Worksheet)thisWorkbook.Worksheets[sheetName];

                    // Range with two corner addresses selects the rectangle between them, for
                    // example B2 to D5.
                    excelApp.Application.Goto(workSheetObj.Range[strStart, strEnd], true);
                    excelApp.Visible = true;
                    excelApp.WindowState = Excel.XlWindowState.xlMaximized;
                    // Excel's Hwnd is an int and is wrapped in an IntPtr for the WindowsAPI calls.
                    System.IntPtr p = new System.IntPtr(excelApp.Hwnd);
                    WindowsAPI.SetFocus(p);
                    WindowsAPI.SetForegroundWindow(p);
                }

            }
            catch (System.Exception ex)
            {

                LogHelper.Info(string.Format("GotoExcel exception {0}", ex));

            }


            // Type.Missing fills the optional parameters of Workbooks.Open so Excel's defaults
            // apply.
            object missing = Type.Missing;
            Excel.Application visibleApp = null;
            if (!bExit)
            {

                if (!File.Exists(excelPath))
                {
                    // MessageBox is shown through the dispatcher, which runs the call on its own
                    // thread; the method returns after the user dismisses it.
                    Globals.Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show("文件不存在！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                    });
                    return;
                }
                try
                {
                    #region
                    // An instance is chosen in this order: the visible Excel from WordHelper, then
                    // any running instance, then a new one.
                    visibleApp = WordHelper.GetVisibleExcel();
                    if (visibleApp == null)
                    {
                        try
                        {
                            // GetActiveObject throws when no Excel instance is registered as
                            // running; the exception is ignored, so a new instance is created
                            // next.
                            visibleApp = (Excel.Application)Marshal.GetActiveObject("Excel.Application");
                        }
                        catch (System.Exception)
                        {

                            // Excel is not running! 异常屏蔽 之后会重新 启用 excel application
                        }
                    }

                    if (visibleApp == null)
                    {
                        // The new instance is created from its COM class id rather than from the
                        // ProgID.
                        visibleApp = (Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                    }
                    // Alerts are off while the workbook is opened so that prompts cannot block the
                    // call. They are turned back on before the instance is released.
                    visibleApp.DisplayAlerts = false;
                    visibleApp.Visible = true;
                    Microsoft.Office.Interop.Excel.Workbook thisWorkbook = visibleApp.Workbooks.Open(excelPath,
                      missing, missing, missing, missing,
                      missing, missing, missing, missing,
                      missing, missing, missing, missing,
                      missing, missing);
                    #endregion

                    Microsoft.Office.Interop.Excel.Worksheet workSheetObj = null;
                    // When the sheet name is empty or the sheet is not found, the workbook is
                    // still shown and maximized, just without moving to a cell.
                    if (!string.IsNullOrEmpty(sheetName))
                    {
                        try
                        {
                            workSheetObj = (Microsoft.Office.Interop.Excel.Worksheet)thisWorkbook.Worksheets[sheetName];

                        }
                        catch (System.Exception)
                        {

                        }
                    }
                    else
                    {
                        LogHelper.Info("Goto Excel SheetName is empty");
                    }
                    if (workSheetObj != null)
                    {
                        try
                        {
                            visibleApp.Application.Goto(workSheetObj.Range[strStart, strEnd], true);

                        }
                        catch (Exception ex)
                        {

                            // An invalid cell address makes Range or Goto throw; the error is
                            // logged with its inputs and the window is still brought forward.
                            LogHelper.Error($"Goto Excel is Exception，info sheetName：{sheetName}，strStart：{strStart}，strEnd：{strEnd}，error: {ex}");
                        }
                    }

                    visibleApp.Visible = true;
                    visibleApp.WindowState = Excel.XlWindowState.xlMaximized;
                    System.IntPtr p = new System.IntPtr(visibleApp.Hwnd);
                    WindowsAPI.SetForegroundWindow(p);

                    // The workbook and sheet wrappers are released here on success. The finally
                    // block below releases the workbook again through the Workbooks collection.
                    if (thisWorkbook != null)
                    {
                        Marshal.FinalReleaseComObject(thisWorkbook);
                    }
                    if (workSheetObj != null)
                    {
                        Marshal.FinalReleaseComObject(workSheetObj);
                    }
                    visibleApp.DisplayAlerts = true;

                }
                catch (Exception ex)
                {
                    LogHelper.Info(string.Format("GotoExcel exception {0}", ex));

                }
                finally
                {
                    // This runs even after an exception. It restores alerts, releases the wrapper
                    // of every open workbook in that instance, then the application's, and calls
                    // GC.Collect so leftover wrappers can be finalized.
                    if (visibleApp != null && visibleApp.Workbooks != null)
                    {
                        visibleApp.DisplayAlerts = true;
                        foreach (Excel.Workbook openedWorkbook in visibleApp.Workbooks)
                        {
                            Marshal.FinalReleaseComObject(openedWorkbook);
                        }

                        Marshal.FinalReleaseComObject(visibleApp);
                        GC.Collect();
                    }
                }
            }
            else
            {

                // The existing-workbook path releases every workbook wrapper and the application
                // the same way, even when navigation above threw.
                if (excelApp != null && excelApp.Workbooks != null)
                {
                    foreach (Excel.Workbook thisWorkbook in excelApp.Workbooks)
                    {
                        Marshal.FinalReleaseComObject(thisWorkbook);
                    }

                    Marshal.FinalReleaseComObject(excelApp);
                    excelApp = null;
                    GC.Collect();
                }
            }


        }

    }
}
