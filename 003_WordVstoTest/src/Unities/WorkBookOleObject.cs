/*
 * Base type for workbook-backed objects. It loads a Spire workbook either from FilePath or from
 * embedded OLE bytes, and Generate copies its content into an output worksheet starting one row
 * below beginRow at column WriteColumn. When range info exists for Id and the workbook has exactly
 * two sheets, "LinkData" and the cache sheet, it creates or reuses a formula link sheet and copies
 * the cache cells with their hyperlinks redirected to that link sheet. Otherwise, each other sheet
 * is copied in turn as a cell block, pictures or a chart. The offsets computed during copying are
 * stored back into the SelectRangeInfo through SetCellOffset.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Spire.Xls;
using static WordVstoTest.Unities.WordHelper;
using CellRange = Spire.Xls.CellRange;
using Chart = Spire.Xls.Chart;
using Image = System.Drawing.Image;
using Worksheet = Spire.Xls.Worksheet;


namespace WordVstoTest.Unities
{
    public class WorkBookOleObject : OleObjectBase
    {
        /// <summary>
        /// Name of the sheet whose cells are copied into the output. ChartWorkBookOleObject also
        /// reads its chart from this sheet.
        /// </summary>
        protected const string CacheSheet = "TextSlicing";
        /// <summary>
        /// Column where all copied content starts. It also enters every offset calculation below.
        /// </summary>
        protected const int WriteColumn = 3;
        public Spire.Xls.Workbook Workbook { get; set; } = null;//图表或工作簿
        public override string WOleObjectType => "NormalBook";

        /// <summary>
        /// True only once LoadWorkBook or WorkBookLoadFromOleObject has set Workbook.
        /// FinalizeResource makes it false again.
        /// </summary>
        public override bool IsReady => Workbook != null;

        protected override void Generate(GenerateLinkSheeetHelper generateLinkSheeetHelper, Spire.Xls.Worksheet worksheet, int beginRow, out int savedRow)
        {
            savedRow = beginRow;
            //copy

            CopyRange(Workbook, generateLinkSheeetHelper, worksheet, beginRow, out savedRow);
        }

        /// <summary>
        /// Copies formulas to the same address on the saved sheet. mergedCells comes from
        /// CreateOrGetFormulaCells, keyed by sheet name and content hash, so a cell already written
        /// by an earlier object sharing that link sheet is skipped. Only formula cells are
        /// considered.
        /// </summary>
        private void MergeSheetFormulas(Spire.Xls.Worksheet fromworkSheet, Spire.Xls.Worksheet savedSheet, HashSet<string> mergedCells)
        {
            foreach (var cell in fromworkSheet.AllocatedRange.CellList)
            {
                if (cell.HasFormula)
                {
                    if (mergedCells.Contains(cell.RangeAddress))
                        continue;
                    savedSheet.Range[cell.Row, cell.Column].Formula = cell.Formula;//冗余备份
                    mergedCells.Add(cell.RangeAddress);
                }
            }
        }

        /// <summary>
        /// Only the link-sheet path returns early. Every other case, including range info present
        /// with the wrong sheets, falls through to the per-sheet loop.
        /// </summary>
        protected void CopyRange(Spire.Xls.Workbook fromworkbook, GenerateLinkSheeetHelper generateLinkSheeetHelper, Spire.Xls.Worksheet worksheet, int beginRow, out int savedRow)
        {
            var newbeginRow = beginRow;
            savedRow = beginRow;
            //包含缓存表格区域 
            var info = GetRangInfo();
            if (info != null)
            {
                if (fromworkbook.Worksheets.Count == 2)
                {
                    var LinkSheetData = fromworkbook.Worksheets["LinkData"];
                    var cacheSheet = fromworkbook.Worksheets[CacheSheet];
                    if (LinkSheetData != null && cacheSheet != null)
                    {

                        // The sheet gets LinkData's content and the "返回目录" link in A1 only when
                        // the helper reports true. Otherwise the existing sheet is reused, and
                        // only formulas not yet recorded are merged into it.
                        var savedSheet = generateLinkSheeetHelper.CreateFormulaLinkDataSheet(info.SheetName, info.SheetContentHashCode, out var backsheetNameByDic);
                        {
                            var hyperlinkCells = generateLinkSheeetHelper.CreateOrGetFormulaCells(new Tuple<string, int>(info.SheetName, info.SheetContentHashCode));
                            if (backsheetNameByDic)
                            {
                                savedSheet.CopyFrom(LinkSheetData);
                                var range = savedSheet.Range[1, 1];
                                var HyperBackLinkDirectory = savedSheet.HyperLinks.Add(range);
                                HyperBackLinkDirectory.Type = Spire.Xls.HyperLinkType.Workbook;
                                HyperBackLinkDirectory.TextToDisplay = "返回目录";
                                HyperBackLinkDirectory.Address = "目录!A1";
                            }

                            MergeSheetFormulas(LinkSheetData, savedSheet, hyperlinkCells);


                            CopyFormula(cacheSheet, worksheet, info, savedSheet.Name, beginRow, out savedRow);
                        }
                        return;
                    }
                }
            }
            else
            {
                LogHelper.Info($"{worksheet.Name} [{beginRow - 1} - {savedRow}] 区域不是表格区域 并未留下偏移区域数据 ");
            }
            // Each sheet other than LinkData is copied, starting where the previous one ended.
            // Reaching LinkData here means the link-sheet path was not taken, so it is logged as
            // an error.
            foreach (var sheet in fromworkbook.Worksheets)
            {
                var excelWorksheet = sheet as Worksheet;
                if (excelWorksheet.Name != "LinkData")
                {
                    CopyRange(excelWorksheet, worksheet, newbeginRow, out savedRow);
                    newbeginRow = savedRow;
                }
                else
                {
                    LogHelper.Error(Id + worksheet.Name + " 发生严重错误 公式缓存文件未能匹配到区域信息!");
                }
            }
        }

        /// <summary>
        /// Worked example: the allocated range starts at A1, info.StartRow and info.StartColumn are
        /// both 1, and beginRow is 10. Then offsetrow = 10 + 1 - 1 - 1 + 1 = 10 and offsetcolumn =
        /// 3 - 1 - 1 + 1 = 2. The data lands from row 11, column 3. With 5 rows, savedRow is 15,
        /// the last row written.
        /// </summary>
        private void CopyFormula(Spire.Xls.Worksheet fromworksheet, Spire.Xls.Worksheet worksheet, SelectRangeInfo info, string linkDataSheetName, int beginRow, out int savedRow)
        {
            CellRange selectcell = fromworksheet.AllocatedRange;
            savedRow = beginRow;
            int lastrow = selectcell.LastRow - selectcell.Row + 1;
            var offsetrow = beginRow + 1 - selectcell.Row - info.StartRow + 1;// cache 写入位置 
            var offsetcolumn = WriteColumn - selectcell.Column - info.StartColumn + 1;


            info.SetCellOffset(offsetrow, offsetcolumn);
            selectcell.Copy(worksheet.Range[beginRow + 1, WriteColumn]);

            //复制超链接部分
            Spire.Xls.Collections.HyperLinksCollection HyperLinks = fromworksheet.HyperLinks;
            var s_Row = selectcell.Row;
            var s_Column = selectcell.Column;
            var _offsetrow = beginRow + 1 - s_Row;// cache 写入位置 
            var _offsetcolumn = WriteColumn - s_Column;
            // Each link moves by the same offsets as the cells and becomes workbook-internal.
            // "LinkData" in its address is replaced with the link sheet created for this object.
            for (var i = 0; i < HyperLinks.Count; i++)
            {
                var hyperLink = HyperLinks[i];
                var range = hyperLink.Range;
                if (range != null) // 空值表示对应的单元格区域不在选中范围内 
                {
                    var cell = worksheet.Range[range.Row + _offsetrow, range.Column + _offsetcolumn];
                    var link = worksheet.HyperLinks.Add(cell);
                    link.Type = Spire.Xls.HyperLinkType.Workbook;
                    link.TextToDisplay = hyperLink.Range.Text;
                    link.Address = hyperLink.Address.Replace("LinkData", linkDataSheetName);
                }
            }



            savedRow = beginRow + lastrow;
        }

        //复制前进行偏移计算
        protected void CopyRange(Spire.Xls.Worksheet fromworksheet, Spire.Xls.Worksheet worksheet, int beginRow, out int savedRow)
        {
            CellRange selectcell = fromworksheet.AllocatedRange;
            savedRow = beginRow;
            int rowCount = 0;
            int columnCount = 0;
            var isPicture = false;
            if (selectcell != null)
            {
                rowCount = selectcell.RowCount;
                columnCount = selectcell.ColumnCount;
                // A lone cell counts as a block only when Value2 is a non-empty string. A lone
                // number becomes null through the as-cast and falls through to the picture and
                // chart checks.
                if (rowCount == 1 && columnCount == 1 && selectcell.Value2 != null)
                {
                    var value = selectcell.Value2 as string;
                    isPicture = true;
                    if (string.IsNullOrEmpty(value))
                    {
                        isPicture = false;
                    }
                }
                else if (selectcell.CellsCount > 1)
                {
                    isPicture = true;
                }
            }
            if (isPicture)
            {
                int lastrow = selectcell.LastRow - selectcell.Row + 1;
                var info = GetRangInfo();
                if (info != null)
                {
                    // Uses the same offset formula as CopyFormula. For example, a range at A1 with
                    // StartRow and StartColumn 1 and beginRow 10 gives 10 and 2.
                    var offsetrow = beginRow + 1 - selectcell.Row - info.StartRow + 1;// cache 写入位置 
                    var offsetcolumn = WriteColumn - selectcell.Column - info.StartColumn + 1;
                    info.SetCellOffset(offsetrow, offsetcolumn);
                }

                selectcell.Copy(worksheet.Range[beginRow + 1, WriteColumn]);

                if (info != null)
                {
                    var s_Row = selectcell.Row;
                    var s_Column = selectcell.Column;
                    var _offsetrow = beginRow + 1 - s_Row;// cache 写入位置 
                    var _offsetcolumn = WriteColumn - s_Column;
                    foreach (var wordcell in selectcell.CellList)
                    {
                        if (wordcell.HasFormula)
                        {
                            var cell = worksheet.Range[wordcell.Row + _offsetrow, wordcell.Column + _offsetcolumn];
                            // The formula is restored only when the copy has none, or has a null
                            // one. The R1C1 text is looked up by the source cell's "row,column",
                            // for example "4,2".
                            if ((cell.HasFormula && cell.Formula == null) || (!cell.HasFormula))
                            {
                                string R1C1expression;
                                if (info.FomulaR1C1Dics.TryGetValue($"{wordcell.Row},{wordcell.Column}", out R1C1expression))
                                {
                                    cell.FormulaR1C1 = R1C1expression;
                                }
                                else
                                {
                                    //数据表格 避免 将链接表格中的链接公式带入后续表格中 因此通过字典 还原第三方表格公式
                                    //第三方公式链的存储形式 采用wps备份恢复
                                    LogHelper.Error(cell.RangeAddress + " 未能找到第三方的R1C1公式来回填");
                                }
                            }
                        }
                    }
                }
                // The last row written: beginRow plus the row count of the block.
                savedRow = beginRow + lastrow;
                return;
            }
            // Every picture is placed at the same anchor. The scale arguments are the display size
            // times 100 divided by the image size in integer arithmetic, so 200 over 400 gives 50.
            // savedRow comes from the last picture: a height of 60 with a default row height of 15
            // gives 5 rows, so savedRow is beginRow + 6.
            if (selectcell.HasPictures)
            {
                foreach (Spire.Xls.Core.IPictureShape shape in fromworksheet.Pictures)
                {
                    var excelPictureShape = shape as ExcelPicture;
                    using (Stream imageStream = OleObjectFactory.ToStream(excelPictureShape.Picture, ImageFormat.Png))
                    {
                        var picture = worksheet.Pictures.Add(beginRow + 1, WriteColumn, imageStream, excelPictureShape.Width * 100 / excelPictureShape.Picture.Width, excelPictureShape.Height * 100 / excelPictureShape.Picture.Height);
                        var heightRowCount = (int)((picture.Height / worksheet.DefaultRowHeight) + 1);
                        savedRow = beginRow + 1 + heightRowCount;
                    }
                }

            }
            else if (fromworksheet.Charts.Count > 0)
            {
                // Only the first chart is cloned. It keeps its row span, moves to start at
                // beginRow + 1, and its new bottom row becomes savedRow.
                var fromChart = fromworksheet.Charts.FirstOrDefault() as Chart;

                var copyChart = fromChart.Clone(worksheet) as Chart;
                worksheet.Charts.Add(copyChart);
                var offsetRow = copyChart.BottomRow - copyChart.TopRow;
                copyChart.TopRow = beginRow + 1;
                savedRow = copyChart.TopRow + offsetRow;
                copyChart.BottomRow = savedRow;
                copyChart.LeftColumn = WriteColumn;
            }


        }




        /// <summary>
        /// Disposes the workbook and clears it before base cleanup, so IsReady turns false.
        /// </summary>
        protected override void FinalizeResource()
        {
            if (Workbook != null)
            {
                Workbook.Dispose();
                Workbook = null;
            }
            base.FinalizeResource();
        }

        /// <summary>
        /// Prefers the embedded bytes. Null or empty bytes fall back to LoadWorkBook from FilePath.
        /// If there is no OleObject, nothing is loaded. Workbook is assigned only after a
        /// successful load, and exceptions are only logged.
        /// </summary>
        public void WorkBookLoadFromOleObject()
        {
            try
            {
                if (OleObject != null)
                {
                    var book = SpireGenerateHelper.CreateWorkBook();
                    if (OleObject.OleData != null && OleObject.OleData.Length > 0)
                    {
                        using (var ms = new MemoryStream(OleObject.OleData))
                        {
                            book.LoadFromStream(ms);
                        }
                        Workbook = book;
                    }
                    else
                    {
                        LogHelper.Info("WorkBookLoadFromOleObject " + OleObject.FilePath + " 落地的OleObject 为空，尝试从原有文件恢复！");
                        LoadWorkBook();
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(string.Format("WorkBookLoadFromOleObject {0} Exception：{1}", OleObject.FilePath, ex));
            }
        }

        /// <summary>
        /// Loads only when no workbook is present, so an existing one is kept. A missing file is
        /// only logged and leaves Workbook null.
        /// </summary>
        public void LoadWorkBook()
        {
            if (Workbook == null && !string.IsNullOrEmpty(FilePath) && File.Exists(FilePath))
            {
                Workbook = SpireGenerateHelper.CreateWorkBook();
                Workbook.LoadFromFile(FilePath);
            }
            else
            if (Workbook == null)
            {
                LogHelper.Info("临时文件丢失： " + Id + " " + FilePath + " 不存在");
            }


        }

        public override void Init()
        {
            LoadWorkBook();
        }

        /// <summary>
        /// On failure, this logs at Info level and leaves an OleObject with no data.
        /// WorkBookLoadFromOleObject then falls back to FilePath.
        /// </summary>
        public override void CreateOleObj()
        {
            try
            {
                OleObject = new OleObj();
                OleObject.Name = Id;
                OleObject.AlternativeText = WOleObjectType;
                OleObject.FilePath = FilePath;
                using (FileStream fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                {
                    int fileSize = (int)fileStream.Length;
                    byte[] bookBytes = new byte[fileSize];
                    fileStream.Read(bookBytes, 0, fileSize);
                    OleObject.OleData = bookBytes;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("WorkBookOleObject {0} CreateOleObj Exception：{1}", FilePath, ex));
            }
        }


        /// <summary>
        /// Can return null, and callers check for it before using offsets or sheet names.
        /// </summary>
        public SelectRangeInfo GetRangInfo()
        {
            return GetRangInfoById(Id);
        }

        protected SelectRangeInfo GetRangInfoById(string id)
        {
            return Globals.ThisAddIn.ChartDataInfoHelper.GetInfo(id);
        }




    }
}
