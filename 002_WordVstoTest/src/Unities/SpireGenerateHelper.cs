/*
 * Builds an Excel summary workbook from a set of Word associations using Spire.Xls, plus static
 * helpers for cells, hyperlinks and copying sheet content. Generate first calls
 * GenerateWordPictrue, which drives Excel through COM to paste each association's bookmarked Word
 * content into its own sheet of a temporary file. It then loads that file, collects each
 * association's linked files as OLE objects, creates one sheet per association named by page and
 * position, fills the sheets and saves the result with a GenerateCode property. GenerateLink later
 * reopens that output and repoints stored hyperlinks to fresh temp copies, finding them through
 * the ID kept in each link's ScreenTip. CurTempFileDir and FileCodeCache are static, so every
 * instance and caller shares them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Spire.Xls;
using WordVstoTest.Entity;
using WordVstoTest.ViewModels;


namespace WordVstoTest.Unities
{

    public class SpireGenerateHelper
    {
        /// <summary>
        /// Backing field for CurTempFileDir; it is public, so it can be set directly, and the
        /// getter still creates the folder on read.
        /// </summary>
        public static string _curTempFileDir;
        public static string CurTempFileDir
        { get {
                // Reading the property creates the folder when a non-empty path is set but
                // missing; a failure to create it is ignored, and the path is returned anyway.
                try {
                    if (!String.IsNullOrEmpty(_curTempFileDir) && !Directory.Exists(_curTempFileDir)) {
                        Directory.CreateDirectory(_curTempFileDir);
                    }
                } catch (Exception) {
                }
                return _curTempFileDir;
            } set {
                _curTempFileDir = value;
            } }

        /// <summary>
        /// Maps an Excel path to the GenerateCode read from that file; it is filled only by
        /// LoadExcelFileGenerateCode and only when the property exists.
        /// </summary>
        static public Dictionary<string, string> FileCodeCache = new Dictionary<string, string>();

        /// <summary>
        /// Name of the custom document property that Generate writes into the output and
        /// LoadExcelFileGenerateCode reads back.
        /// </summary>
        public const string GenerateCode = "GenerateCode";

        /// <summary>
        /// AssociateLinkExcelDic ends up mapping every association ID to an in-workbook anchor such
        /// as "#P2B!A1", and tempFileDic holds the IDs of files with a copy path, a local path or a
        /// mark download path; tempFileDic is assigned only after the save succeeds.
        /// </summary>
        public void Generate(string outPath, AllAssociationViewModel allAssociationViewModel,
            string generateCode,
            List<string[]> menuMainLst,
            WorkbookInfo workbookInfo,
            Action<List<OleObj>> resourceWorkBookAction,
            out Dictionary<string, string> AssociateLinkExcelDic,
            out Dictionary<string, bool> tempFileDic) {
            AssociateLinkExcelDic = new Dictionary<string, string>(allAssociationViewModel.AllAssociationView.Count);
            tempFileDic = new Dictionary<string, bool>(allAssociationViewModel.AllAssociationView.Count);
            // Empties the shared temp folder before anything new is written into it.
            CommonHelper.ClearFiles(CurTempFileDir);
            // Creates the temporary workbook of Word content; dicIdSheet maps association ID to
            // the sheet that holds its pasted content.
            string tmpWordExcel = GenerateWordPictrue(allAssociationViewModel.AllAssociation, out Dictionary<string, string> dicIdSheet);
            LogHelper.Info("底稿汇准备正文切片完成！");

            using (Workbook saveworkbook = CreateWorkBook()) {
                using (Workbook tmpWordBook = CreateWorkBook()) {
                    // If the content workbook could not be written, tmpWordBook stays empty and
                    // the sheets are generated without Word content.
                    if (File.Exists(tmpWordExcel)) {
                        tmpWordBook.LoadFromFile(tmpWordExcel);
                    } else {
                        LogHelper.Info("正在切片文件创建异常，文件不存在。。。");
                    }
                    //先移除全部gf sheet
                    List<string> existNames = new List<string>();
                    // Records whatever sheets the new workbook starts with, so they can be removed
                    // after the directory sheets exist and only generated sheets remain.
                    for (int s = saveworkbook.Worksheets.Count() - 1; s >= 0; s--) {
                        existNames.Add(saveworkbook.Worksheets[s].Name);
                    }

                    using (var workbookHelper = new WorkbookHelper())
                    using (var generateSheetManager = new GenerateSheetManager())
                    using (var generateMenuHelper = new GenerateMenuSheetHelper())
                    using (var linkSheetHelper = new GenerateLinkSheeetHelper(saveworkbook)) {
                        LogHelper.Info("底稿汇总初始化完成！");
                        // 创建目录sheet
                        generateMenuHelper.CreateSheetDir(saveworkbook);
                        // 创建两级目录
                        generateMenuHelper.Generate(menuMainLst);

                        existNames.ForEach(name => {
                            saveworkbook.Worksheets[name].Remove();
                        });
                        var tmpList = new List<Tuple<string, List<OleObjectBase>>>();
                        var idPathDic = new Dictionary<string, string>();
                        var tempFileDicNew = new Dictionary<string, bool>();
                        LogHelper.Info("底稿汇总开始准备加载工作簿资源！");
                        // Only associations with at least one linked file are collected; the
                        // trailing Select and ToList exist only to run the loop body for its side
                        // effects, and the returned strings are discarded.
                        allAssociationViewModel.AllAssociation.Where(x => x.AssociateFiles.Count() > 0)
                        .Select(x => new { x.ID, x.AssociateFiles}
                        ).Select(x => {
                            var workLists = new List<OleObjectBase>();
                            x.AssociateFiles.ForEach(file => {
                                workLists.AddRange(OleObjectFactory.GetOleObjectFromSourceInfoEntity(file));
                                // A file with a local path but no copy path, a file with a copy
                                // path, and a file with any mark that has a download path are all
                                // flagged in tempFileDicNew; for marks the flag is keyed by the
                                // file's ID, not the mark's.
                                if (string.IsNullOrEmpty(file.FileCopyPath) && !string.IsNullOrEmpty(file.Path)) {
                                    idPathDic[file.ID] = file.Path;
                                    tempFileDicNew[file.ID] = true;
                                }
                                if (!string.IsNullOrEmpty(file.FileCopyPath)) {
                                    tempFileDicNew[file.ID] = true;
                                }
                                if (file.MarkInfoList != null && file.MarkInfoList.Count > 0) {
                                    foreach (var mark in file.MarkInfoList) {
                                        if (!string.IsNullOrEmpty(mark.DownLoadPath)) {
                                            idPathDic[file.ID] = mark.DownLoadPath;
                                            tempFileDicNew[file.ID] = true;
                                        }
                                    }
                                }
                            });
                            tmpList.Add(new Tuple<string, List<OleObjectBase>>(x.ID, workLists));
                            return "";
                        }).ToList();

                        // Maps association ID to the IDs of its OLE objects; association IDs must
                        // be unique here, because ToDictionary throws on a repeated key.
                        var tmpStatisticsDic = tmpList.ToDictionary(x => x.Item1, u => u.Item2.Select(z => z.Id).ToList());
                        var resultLst = tmpList.SelectMany(x => x.Item2).ToList();


                        workbookHelper.InitFromWorkbookInfo(workbookInfo);
                        LogHelper.Info($"从底稿读取结束，当前数量{ workbookHelper.GenerateWorkbooks.Count()} End!");
                        // The workbooks read from workbookInfo are merged with the collected OLE
                        // objects, so that workbookHelper[id] can return each object later when
                        // sheets are bound.
                        workbookHelper.MergeFromAllKeys(resultLst);
                        LogHelper.Info($"合并工作簿结束，当前数量{ workbookHelper.GenerateWorkbooks.Count()} End!");
                        tmpList.Clear();
                        resultLst.Clear();
                        //按顺序生成sheet
                        var dicPageSort = allAssociationViewModel.AllAssociation.GroupBy(x => x.PageNo)
                        .ToDictionary(x => x.Key, u => u.Select(x => x).OrderBy(x => x.RangeStart).ToList()).OrderBy(x => x.Key);
                        // Resets a static sheet index before any sheet is created in this run.
                        ChartWorkBookOleObject.InitSheetIndex();
                        foreach (KeyValuePair<int, List<AssociateEntityItem>> keyValue in dicPageSort) {

                            var tmpPageNo = keyValue.Key;
                            // The counter restarts at 1 for each page, so letters run A, B, C
                            // within a page; page 4 with 28 items yields P4A up to P4AB.
                            int i = 1;
                            foreach (var item in keyValue.Value) {
                                var tmpRemaind = GetRemaider(i);
                                i++;
                                var sheetName = $"P{tmpPageNo}{tmpRemaind}";
                                GenerateSheet worksheet = generateSheetManager.CreateGenerateSheet(saveworkbook, sheetName, item.ID);
                                // An association with no linked files still gets a sheet, a
                                // directory entry and a link anchor; it is only logged and left
                                // without bound workbooks.
                                if (!tmpStatisticsDic.ContainsKey(item.ID)) {
                                    generateMenuHelper.WriteAssociateInfo(item, sheetName);
                                    AssociateLinkExcelDic[item.ID] = $"#{sheetName}!A{1}";
                                    LogHelper.Info($"{item.Name}，{item.ID}空关联项...");
                                    continue;
                                } else {
                                    var lstInfo = tmpStatisticsDic[item.ID];
                                    lstInfo.ForEach(info => {
                                        var fileInfo = workbookHelper[info];
                                        worksheet.BindWorkbook(fileInfo);
                                    });
                                    generateMenuHelper.WriteAssociateInfo(item, sheetName);
                                    AssociateLinkExcelDic[item.ID] = $"#{sheetName}!A{1}";
                                }
                            }
                        }

                        //遍历生成sheet内容
                        foreach (var association in allAssociationViewModel.AllAssociation) {
                            GenerateSheet worksheet = generateSheetManager[association.ID];
                            Worksheet tmpSheet = null;
                            if (dicIdSheet.ContainsKey(association.ID)) {
                                tmpSheet = tmpWordBook.Worksheets[dicIdSheet[association.ID]];
                            }
                            worksheet.Generate(association, linkSheetHelper, tmpSheet);
                        }
                        // The merged resource workbooks are saved before their OLE objects are
                        // handed to the caller's callback.
                        workbookHelper.Save();
                        resourceWorkBookAction(workbookHelper.OleObjs);
                        //添加自定义属性用于防串改
                        if (saveworkbook.CustomDocumentProperties.Contains(GenerateCode)) {
                            saveworkbook.CustomDocumentProperties[GenerateCode].Text = generateCode;
                        } else {
                            saveworkbook.CustomDocumentProperties.Add(GenerateCode, generateCode);
                        }
                        LogHelper.Info("Save WorkBook End!");
                        try {
                            // Formulas are calculated before saving, so the file carries computed
                            // values.
                            saveworkbook.CalculateAllValue();
                            // Office 15.0 gets the 2013 file format; every other version gets the
                            // 2016 format. A failure to save is logged and then rethrown to the
                            // caller.
                            if (GenerateDraftToExcel.ExcelVersion == "15.0") {
                                saveworkbook.SaveToFile(outPath, ExcelVersion.Version2013);
                            } else {
                                saveworkbook.SaveToFile(outPath, ExcelVersion.Version2016);
                            }
                        } catch (Exception xe) {
                            LogHelper.Info($"saveworkbook.SaveToFile(outPath, ExcelVersion.Version2016) exception：{xe}");
                            throw;
                        }
                        // Replaces the empty dictionary created at the start; this runs only when
                        // the save succeeded.
                        tempFileDic = tempFileDicNew;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the path of the temporary .xlsx even when creation or saving failed, so callers
        /// must check that the file exists; pageIdDic maps association ID to its sheet name and
        /// holds only sheets that were actually created.
        /// </summary>
        public string GenerateWordPictrue(System.Collections.ObjectModel.ObservableCollection<AssociateEntityItem> AllAssociation, out Dictionary<string, string> pageIdDic) {
            string outPutPath = Path.Combine(CommonHelper.DraftAssociateFileCurDocument, Guid.NewGuid().ToString() + ".xlsx");
            pageIdDic = new Dictionary<string, string>(AllAssociation.Count);

            try {
                Microsoft.Office.Interop.Excel.Workbook workbook = null;
                WordHelper.TryAction(() => {
                    // The workbook is opened in the shared Excel COM application held by
                    // GenerateDraftToExcel.
                    workbook = GenerateDraftToExcel.ExcelApp.Workbooks.Add(Type.Missing);
                });
                if (workbook == null) {
                    LogHelper.Info("底稿切片异常，无法创建工作簿...");
                    return outPutPath;
                }

                // Localized name of the Excel paste format passed to PasteSpecial, so the
                // clipboard content lands as an enhanced metafile picture rather than as cells.
                var pictureStr = "图片(增强型图元文件)";

                foreach (var item in AllAssociation) {
                    Microsoft.Office.Interop.Excel.Worksheet tmpSheet = null;
                    try {
                        WordHelper.TryAction(() => {
                            // Worksheets.Add inserts each new sheet before the active one, so
                            // sheet order does not follow the associations; the ID-to-name map is
                            // what links them.
                            tmpSheet = workbook.Worksheets.Add();
                        });
                        if (tmpSheet != null) {
                            pageIdDic[item.ID] = tmpSheet.Name;
                            WordHelper.SendAction(() => {
                                RangeContentType type;
                                object obj;
                                string text;
                                // Loads the association's bookmarked Word range; for a chart the
                                // result is an image file, otherwise optional text plus content
                                // placed for pasting.
                                BookmarkDataCore.GetInstance().GetBookmarkContent(item.BKRange, out type, out obj, out text);

                                Thread.Sleep(300);
                                Microsoft.Office.Interop.Excel.Range r = tmpSheet.Range["A1"];

                                // A chart is inserted from its image file at A1 with its stored
                                // size, and the image file is deleted straight away; nothing is
                                // pasted for it.
                                if (type == RangeContentType.Chart) {
                                    ChartImage chartImage = obj as ChartImage;
                                    tmpSheet.Shapes.AddPicture(chartImage.ImagePath, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, r.Left, r.Top, chartImage.ImageWidth, chartImage.ImageHeight);
                                    File.Delete(chartImage.ImagePath);
                                    return;
                                }
                                //复制表格 带样式带sheet名称可能超长会异常
                                if (!string.IsNullOrEmpty(text)) {
                                    GenerateDraftToExcel.SetMsExcelCellValue(tmpSheet, 1, 1, text);
                                    r = tmpSheet.Cells[2, 1];
                                }

                                //重复3次
                                int repeatTime = 3;
                                r.Select();
                                // Tries the paste at most three times; each failure is logged with
                                // the number of tries left, and after the third failure the sheet
                                // keeps only its text.
                                while (repeatTime > 0) {
                                    try {
                                        tmpSheet.PasteSpecial(pictureStr, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                 true);
                                        break;
                                    } catch (Exception ex) {
                                        repeatTime--;
                                        LogHelper.Info($"{item.Name}Word写入正文 错误,剩余重复次数{repeatTime} Message:{ex.Message}");
                                    }
                                }
                            }, 3);
                        } else {
                            LogHelper.Error($"tmpSheet {item.ID}, {item.Name}, {item.PageNoStatic} Create fail...");
                        }
                    } catch (Exception ex) {
                        LogHelper.Error($"tmpSheet {item.ID}, {item.Name}, {item.PageNoStatic} Create Exception：{ex}");
                    }
                }
                WordHelper.TryAction(() => {
                    // Saves to the generated path and closes without saving again, then releases
                    // the COM workbook so Excel does not keep a reference to it.
                    workbook.SaveAs(outPutPath, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    workbook.Close(false, Type.Missing, Type.Missing);
                });

                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(workbook);
            } catch (Exception ex) {
                LogHelper.Error($"GenerateWordPictrue Exception：{ex}");
            }
            return outPutPath;
        }
        /// <summary>
        /// 底稿汇补充超链接
        /// </summary>
        /// <param name="AllAssociation"></param>
        /// <param name="draftExcelPath"></param>
        /// <param name="workbookInfo"></param>
        public void GenerateLink(System.Collections.ObjectModel.ObservableCollection<AssociateEntityItem> AllAssociation, string draftExcelPath, WorkbookInfo workbookInfo) {
            CurTempFileDir = CommonHelper.DraftAssociateFileCurDocument;
            CommonHelper.ClearFiles(CurTempFileDir);

            using (var workbookHelper = new WorkbookHelper())
            using (Workbook saveworkbook = CreateWorkBook()) {
                // With no file objects there is nothing to relink, so the method returns without
                // loading or saving the draft.
                workbookHelper.InitFromWorkbookInfo(workbookInfo, false);
                if (workbookHelper.FileObjDic.Count == 0) {
                    return;
                }
                saveworkbook.LoadFromFile(draftExcelPath);
                Dictionary<string, Spire.Xls.HyperLink> dicHyperLink = new Dictionary<string, Spire.Xls.HyperLink>(AllAssociation.Count);
                // SetMsExcelHyperlink stores the linked ID in ScreenTip; this builds an ID-to-link
                // map over all sheets, and when two links share an ID the last one found wins.
                foreach (Worksheet item in (CollectionBase<IWorksheet>)saveworkbook.Worksheets) {
                    if (item.HyperLinks != null && item.HyperLinks.Count > 0) {
                        foreach (Spire.Xls.HyperLink hyperLink in (CollectionBase<Spire.Xls.HyperLink>)item.HyperLinks) {
                            if (!String.IsNullOrEmpty(hyperLink.ScreenTip)) {
                                dicHyperLink[hyperLink.ScreenTip] = hyperLink;
                            }
                        }
                    }
                }
                foreach (var association in AllAssociation) {
                    if (association.AssociateFiles != null && association.AssociateFiles.Count > 0) {
                        foreach (var file in association.AssociateFiles) {
                            // Only files that point at a local path, have no copy path and have
                            // both a file object and a matching link are copied and relinked;
                            // Address and SubAddress both get the temp path.
                            if (string.IsNullOrEmpty(file.FileCopyPath) && !string.IsNullOrEmpty(file.Path) && workbookHelper.FileObjDic.ContainsKey(file.ID) && dicHyperLink.ContainsKey(file.ID)) {
                                workbookHelper.FileObjDic[file.ID].CopyFile();
                                dicHyperLink[file.ID].Address = workbookHelper.FileObjDic[file.ID].TempFileFullPath;
                                dicHyperLink[file.ID].SubAddress = workbookHelper.FileObjDic[file.ID].TempFileFullPath;
                            }
                            //如果生成过人工标记后，MarkInfoList不为空 重置MarkInfoList为空会能改成原有路径
                            if (file.MarkInfoList != null && file.MarkInfoList.Count > 0) {
                                foreach (var mark in file.MarkInfoList) {
                                    // Marks are matched by the mark's own ID, unlike the file case
                                    // above, and each needs both a file object and a link with
                                    // that ID.
                                    if (!string.IsNullOrEmpty(mark.DownLoadPath) && workbookHelper.FileObjDic.ContainsKey(mark.ID) && dicHyperLink.ContainsKey(mark.ID)) {
                                        workbookHelper.FileObjDic[mark.ID].CopyFile();
                                        dicHyperLink[mark.ID].Address = workbookHelper.FileObjDic[mark.ID].TempFileFullPath;
                                        dicHyperLink[mark.ID].SubAddress = workbookHelper.FileObjDic[mark.ID].TempFileFullPath;
                                    }
                                }
                            }
                        }
                    }
                }
                saveworkbook.Save();
            }
        }

        /// <summary>
        /// Converts a 1-based counter to spreadsheet-style column letters: 1 gives "A", 26 gives
        /// "Z", and 28 gives (27 % 26 = 1, "B"), then number 1 ("A"), so "AB"; zero or a negative
        /// number gives an empty string.
        /// </summary>
        public static string GetRemaider(int number) {
            var result = "";
            while (number > 0) {
                int digit = (number - 1) % 26;
                result = (char)('A' + digit) + result;
                number = (number - 1) / 26;
            }
            return result;
        }

        public static Workbook CreateWorkBook() {
            var wb = new Workbook();
            return wb;
        }

        /// <summary>
        /// Returns the cached code when present; otherwise reads the property from the file. Files
        /// without the property are not cached and are read again on each call, and a missing file
        /// returns an empty string.
        /// </summary>
        public static string LoadExcelFileGenerateCode(string excelPath) {
            var _generatecode = "";
            if (FileCodeCache.TryGetValue(excelPath, out _generatecode)) {
                return _generatecode;
            }
            if (System.IO.File.Exists(excelPath)) {
                using (var workbook = CreateWorkBook()) {
                    workbook.LoadFromFile(excelPath);
                    if (workbook.CustomDocumentProperties.Contains(GenerateCode)) {
                        _generatecode = workbook.CustomDocumentProperties[GenerateCode].Text;
                        FileCodeCache.Add(excelPath, _generatecode);
                    }
                }
            } else {
                LogHelper.Info($"excel {excelPath} 不存在");
            }
            return _generatecode;
        }

        /// <summary>
        /// The cell at the given row and column is written only for non-empty data; if the write
        /// throws, text longer than 100 characters is retried cut to its first 100, and shorter
        /// text is only logged.
        /// </summary>
        public static void SetMsExcelCellValue(Worksheet sheet, int rowIndex, int colIndex, string data) {
            CellRange cell = sheet.Range[rowIndex, colIndex];
            if (!string.IsNullOrEmpty(data)) {
                try {
                    cell.Text = data;
                } catch (Exception ex) {
                    LogHelper.Error(ex);
                    if (data.Length > 100) {
                        cell.Text = data.Substring(0, 100);
                    }
                }
            }
        }

        /// <summary>
        /// Same write-and-truncate rule as SetMsExcelCellValue, for a cell the caller already has.
        /// </summary>
        public static void SetMsExcelCellText(CellRange cell, string data) {
            if (!string.IsNullOrEmpty(data)) {
                try {
                    cell.Text = data;
                } catch (Exception ex) {
                    LogHelper.Error(ex);
                    if (data.Length > 100) {
                        cell.Text = data.Substring(0, 100);
                    }
                }
            }
        }

        public static void SetMsExcelCellBorder(CellRange range) {
            range.BorderAround(LineStyleType.Thin, Spire.Xls.ExcelColors.BlueCustom);
        }

        public static void SetMsExcelCellStyle(CellRange range) {
            range.Style.Interior.Color = Color.FromArgb(221, 235, 247);
            range.Style.HorizontalAlignment = HorizontalAlignType.Center;
        }
        /// <summary>
        /// columnCount is a 1-based column number, turned into a zero-based index into Columns.
        /// </summary>
        public static void SetMsExcelColumnsWidth(Worksheet sheet, int columnCount, int columnWidth) {
            CellRange columns = sheet.Columns[columnCount - 1];
            columns.ColumnWidth = columnWidth;
        }

        /// <summary>
        /// rowIndex is used as the index into Rows as given, without the minus one applied in the
        /// column helper.
        /// </summary>
        public static void SetMsExcelRowsHeigth(Worksheet sheet, int rowIndex, int rowHeight) {
            CellRange columns = sheet.Rows[rowIndex];
            columns.RowHeight = rowHeight;
        }

        /// <summary>
        /// Adds a link whose Address and SubAddress are the same target; a non-empty ID is kept in
        /// ScreenTip so GenerateLink can find the link later, and a null worksheet makes the call
        /// do nothing.
        /// </summary>
        public static void SetMsExcelHyperlink(Worksheet worksheet, CellRange cell, string linkAddress, string linkText, string ID = "") {
            if (worksheet == null) {
                return;
            }
            Spire.Xls.HyperLink link = worksheet.HyperLinks.Add(cell);
            link.Address = linkAddress;
            link.SubAddress = linkAddress;
            if (!String.IsNullOrEmpty(ID)) {
                link.ScreenTip = ID;
            }
            if (!string.IsNullOrEmpty(linkText)) {
                try {
                    cell.Text = linkText;
                } catch (Exception ex) {
                    LogHelper.Error(ex);
                    if (linkText.Length > 100) {
                        cell.Text = linkText.Substring(0, 100);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the same ID-to-OLE-objects list as Generate, but every item is included, so an
        /// item without files yields an entry with an empty list.
        /// </summary>
        public static List<Tuple<string, List<OleObjectBase>>> GetAssociationsOleObject(IEnumerable<AssociateEntityItem> associateEntityItems) {
            var idPathDic = new Dictionary<string, string>();
            var tempFileDicNew = new Dictionary<string, bool>();
            var tmpList = new List<Tuple<string, List<OleObjectBase>>>();

            associateEntityItems
           .Select(x => new { x.ID, x.AssociateFiles }
           ).Select(x => {
               var workLists = new List<OleObjectBase>();
               x.AssociateFiles.ForEach(file => {
                   workLists.AddRange(OleObjectFactory.GetOleObjectFromSourceInfoEntity(file));
                   if (string.IsNullOrEmpty(file.FileCopyPath) && !string.IsNullOrEmpty(file.Path)) {
                       idPathDic[file.ID] = file.Path;
                       tempFileDicNew[file.ID] = true;
                   }
                   if (!string.IsNullOrEmpty(file.FileCopyPath)) {
                       tempFileDicNew[file.ID] = true;
                   }
                   if (file.MarkInfoList != null && file.MarkInfoList.Count > 0) {
                       foreach (var mark in file.MarkInfoList) {
                           if (!string.IsNullOrEmpty(mark.DownLoadPath)) {
                               idPathDic[file.ID] = mark.DownLoadPath;
                               tempFileDicNew[file.ID] = true;
                           }
                       }
                   }
               });
               tmpList.Add(new Tuple<string, List<OleObjectBase>>(x.ID, workLists));
               return "";
           }).ToList();
            return tmpList;
        }

        /// <summary>
        /// Appends one content sheet's A1 text, pictures and first chart to worksheet starting at
        /// beginRow; savedRow returns the next free row and keeps its last value if an exception is
        /// logged.
        /// </summary>
        public static void CopyRange(Worksheet fromworksheet, Worksheet worksheet, int beginRow, out int savedRow) {
            savedRow = beginRow;
            try {
                // A1 is copied only when it holds no picture and its text is non-empty, taking one
                // row.
                CellRange range = fromworksheet.Range[1, 1];
                if (!range.HasPictures) {
                    string text = range.Text;
                    if (!string.IsNullOrEmpty(text)) {
                        range.Copy(worksheet.Range[savedRow, 1]);
                        savedRow++;
                    }
                }
                if (fromworksheet.HasPictures) {
                    foreach (IPictureShape p in fromworksheet.Pictures) {
                        ExcelPicture pic = (ExcelPicture)p;
                        Image img = pic.Picture;
                        using (Stream s = OleObjectFactory.ToStream(img, ImageFormat.Png)) {
                            // Scale is given in percent of the image size: a picture shown 300
                            // wide from a 600-pixel image is added at 50.
                            var tmpPic = worksheet.Pictures.Add(savedRow, 1, s, pic.Width * 100 / pic.Picture.Width, pic.Height * 100 / pic.Picture.Height);
                            // Rows taken are height over default row height plus one, then one
                            // spacer row: a 150-high picture with 15-high rows advances savedRow
                            // by 12.
                            var tmpCount = (int)(tmpPic.Height / worksheet.DefaultRowHeight) + 1;
                            savedRow += tmpCount + 1;
                        }
                    }
                }
                // Only the first chart is cloned; it keeps its row span but starts at beginRow + 1
                // rather than after earlier content, and savedRow becomes its bottom row.
                if (fromworksheet.Charts.Count > 0) {
                    var fromChart = fromworksheet.Charts.FirstOrDefault() as Chart;
                    var tmpChart = fromChart.Clone(worksheet) as Chart;
                    worksheet.Charts.Add(tmpChart);

                    var tmpChange = tmpChart.BottomRow - tmpChart.TopRow;
                    tmpChart.TopRow = beginRow + 1;
                    savedRow = tmpChart.TopRow + tmpChange;
                    tmpChart.BottomRow = savedRow;
                    tmpChart.LeftColumn = 1;
                }
            } catch (Exception ex) {
                LogHelper.Error($"CopyRange Exception：{ex}");
            }
        }
    }
}
