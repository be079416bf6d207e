/*
 * Copies the content of a loaded workbook into an output worksheet, pasting each block at column C
 * one row below beginRow and returning the last row used through savedRow. If the shared range
 * record for this Id exists and the workbook holds exactly the sheets LinkData and TextSlicing,
 * the cached TextSlicing values are pasted. LinkData is then merged into a formula link sheet
 * shared per sheet name and content hash, and hyperlinks are redirected to it. Otherwise each
 * sheet other than LinkData is copied in turn as cells, pictures or a chart. Pasting records
 * offsets on the range record, and formulas are refilled from its R1C1 table.
 */
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static WordVstoTest.Unities.WordHelper;

namespace WordVstoTest.Unities
{
    public class WorkBookOleObject:OleObjectBase
    {
        /// <summary>
        /// Null until LoadWorkBook or WorkBookLoadFromOleObject succeeds, which is what IsReady
        /// checks.
        /// </summary>
        public Workbook Workbook { get; set; }
        public override string WOleObjectType => "NormalBook";
        public override bool IsReady => this.Workbook != null;
        /// <summary>
        /// Name of the sheet holding the cached cell values in the two-sheet formula layout.
        /// </summary>
        protected const string CacheSheet = "TextSlicing";
        /// <summary>
        /// Every pasted block, picture and chart is anchored to column C.
        /// </summary>
        protected const int WriteColumn = 3;
        /// <summary>
        /// savedRow returns the last row written, or beginRow when nothing was written.
        /// </summary>
        protected override void Generate(GenerateLinkSheeetHelper generateLinkSheeetHelper, Worksheet worksheet,int beginRow, out int savedRow)
        {
            savedRow = beginRow;
            CopyRange(this.Workbook, generateLinkSheeetHelper, worksheet, beginRow, out savedRow);
        }

        /// <summary>
        /// Formulas go to the same row and column of the shared sheet. An address already in
        /// mergedCells is skipped, so the first object to write a cell keeps it for all later
        /// objects sharing the same key.
        /// </summary>
        private void MergeSheetFormulas(
            Worksheet fromworkSheet,
            Worksheet savedSheet,
            HashSet<string> mergedCells)
        {
            CellRange allocatedRange = fromworkSheet.AllocatedRange;
            foreach (CellRange range in allocatedRange.CellList)
            {
                
                if (range.HasFormula && !mergedCells.Contains(range.RangeAddress))
                {
                    CellRange savedCell = savedSheet.Range[range.Row, range.Column];
                    savedCell.Formula = range.Formula;
                    mergedCells.Add(range.RangeAddress);
                }
            }
        }

        protected void CopyRange(
            Workbook fromworkbook,
            GenerateLinkSheeetHelper generateLinkSheeetHelper,
            Worksheet worksheet,
            int beginRow,
            out int savedRow)
        {
            int beginrow = beginRow;
            savedRow = beginRow;
            SelectRangeInfo info = GetRangInfo();
            if (info != null)
            {
                // The formula layout needs exactly two sheets; any other count falls through to
                // the per-sheet copy below.
                if (fromworkbook.Worksheets.Count == 2)
                {
                    Worksheet linkData = fromworkbook.Worksheets["LinkData"];
                    Worksheet formulaData = fromworkbook.Worksheets[CacheSheet];
                    if (linkData != null && formulaData != null)
                    {
                        bool isNew;
                        Worksheet localfosmulaSheet = generateLinkSheeetHelper.CreateFormulaLinkDataSheet(info.SheetName, info.SheetContentHashCode, out isNew);
                        {
                            Tuple<string, int> cellsKey = new Tuple<string, int>(info.SheetName, info.SheetContentHashCode);
                            HashSet<string> mergedCells = generateLinkSheeetHelper.CreateOrGetFormulaCells(cellsKey);
                            // The shared sheet gets the LinkData content and a link back to A1 of
                            // the 目录 sheet only when first created; later objects with the same
                            // key just merge their formulas into it.
                            if (isNew)
                            {
                                localfosmulaSheet.CopyFrom(linkData);
                                CellRange range = localfosmulaSheet.Range[1, 1];
                                HyperLink hyperLink = localfosmulaSheet.HyperLinks.Add(range);
                                hyperLink.Type = HyperLinkType.Workbook;
                                hyperLink.TextToDisplay = "返回目录";
                                hyperLink.Address = "目录!A1";
                            }
                            MergeSheetFormulas(linkData, localfosmulaSheet, mergedCells);
                            CopyFormula(
                                formulaData,
                                worksheet,
                                info,
                                localfosmulaSheet.Name,
                                beginrow,
                                out savedRow);
                        }
                        // Returning here skips the per-sheet copy below.
                        return;
                    }
                }
            }
            else
            {
                LogHelper.Info(string.Format("{0} [{1} - {2}] 区域不是表格区域 并未留下偏移区域数据 ", worksheet.Name, beginRow - 1, savedRow));
            }

            // Reached when the range record is missing or the two-sheet layout is incomplete. Each
            // block starts at the previous block's savedRow, so the blocks follow each other down
            // the sheet.
            foreach (Worksheet from in fromworkbook.Worksheets) 
            {
                if (from.Name != "LinkData")
                {
                    CopyRange(from, worksheet, beginrow, out savedRow);
                    beginrow = savedRow;
                }
                else
                {
                    // A LinkData sheet here has no range record to resolve its formulas against,
                    // so it is not copied.
                    LogHelper.Error(this.Id + worksheet.Name + " 发生严重错误 公式缓存文件未能匹配到区域信息!");
                }
            }
        }

        /// <param name="linkDataSheetName">需要复制到的目标文件</param>
        private void CopyFormula(Worksheet fromworksheet, Worksheet worksheet,
            SelectRangeInfo info,
            string linkDataSheetName,
            int beginRow, out int savedRow)
        {
            // Pastes the whole used range of the cache sheet below beginRow and reports its last
            // row: rows 1 to 5 with beginRow 10 land on rows 11 to 15, and savedRow becomes 15.
            CellRange allRange = fromworksheet.AllocatedRange;
            savedRow = beginRow;
            int sheetRowCount = allRange.LastRow - allRange.Row + 1;

            // Offset from the record's start cell to its pasted position: with beginRow 10, the
            // used range starting at row 1 and StartRow 1, r is 10, so row 1 maps to row 11; the
            // column offset c works the same way toward column C.
            int r = beginRow + 1 - allRange.Row - info.StartRow + 1;

            int c = WriteColumn - allRange.Column - info.StartColumn + 1;

            /// 给原来定位表的地址添加偏移量
            info.SetCellOffset(r, c);

            allRange.Copy(worksheet.Range[beginRow + 1, WriteColumn]);

            int rowOffset = beginRow + 1 - allRange.Row;
            int columnOffset = WriteColumn - allRange.Column;

            // Hyperlinks are recreated at the shifted cells, and LinkData in each address is
            // replaced by the shared link sheet's name so the links resolve in the output
            // workbook.
            foreach (HyperLink link in fromworksheet.HyperLinks)
            {
                CellRange linkRange = link.Range;
                if (linkRange != null)
                {
                    CellRange pCell = worksheet.Range[linkRange.Row + rowOffset, linkRange.Column + columnOffset];
                    HyperLink hyperLink = worksheet.HyperLinks.Add(pCell);
                    hyperLink.Type = HyperLinkType.Workbook;
                    hyperLink.TextToDisplay = linkRange.Text;
                    hyperLink.Address = link.Address.Replace("LinkData", linkDataSheetName);
                }
            }

            savedRow = beginRow + sheetRowCount;
        }

        /// <summary>
        /// Writes one sheet below beginRow: its cells if it has any, otherwise its pictures,
        /// otherwise its first chart; with none of these, savedRow stays beginRow.
        /// </summary>
        protected void CopyRange(Worksheet fromworksheet, Worksheet worksheet,  int beginRow, out int savedRow)
        {
            CellRange allocatedRange = fromworksheet.AllocatedRange;
            savedRow = beginRow;
            int rowCount = 0;
            int colCount = 0;
            bool initMark = false;
            if (allocatedRange != null)
            {
                rowCount = allocatedRange.RowCount;
                colCount = allocatedRange.ColumnCount;
                // A single cell counts as content only when it holds a non-empty string, so a lone
                // null, number or other non-string value counts as none. A range of more than one
                // cell always counts as content.
                if (rowCount == 1 && colCount == 1 && allocatedRange.Value2 != null)
                {
                    if (!(allocatedRange.Value2 is string text) || string.IsNullOrEmpty(text))
                    {
                        initMark = false;
                    }
                    else
                    {
                        initMark = true;
                    }
                }
                else
                {
                    if (allocatedRange.CellsCount > 1)
                    {
                        initMark = true;
                    }
                }
            }

            if (initMark)
            {
                int sheetRowCount = allocatedRange.LastRow - allocatedRange.Row + 1;
                SelectRangeInfo info = GetRangInfo();
                if (info != null)
                {
                    // Same offset rule as in CopyFormula, recorded on the range record before the
                    // paste.
                    int r = beginRow + 1 - allocatedRange.Row - info.StartRow + 1;

                    int c = WriteColumn - allocatedRange.Column - info.StartColumn + 1;

                    /// 给原来定位表的地址添加偏移量
                    info.SetCellOffset(r, c);
                }

                allocatedRange.Copy(worksheet.Range[beginRow + 1, WriteColumn]);
                if (info != null)
                {
                    int initRow = allocatedRange.Row;
                    int initColumn = allocatedRange.Column;


                    int fromixOffset = beginRow + 1 - initRow;
                    int fromixColumn = WriteColumn - initColumn;

                    foreach (CellRange range in allocatedRange.CellList)
                    {
                        if (!range.HasFormula)
                        {
                            continue;
                        }

                        CellRange pCell = worksheet.Range[range.Row + fromixOffset, range.Column + fromixColumn];
                        // A pasted formula cell may arrive without its formula; such cells are
                        // refilled from the record's R1C1 table, keyed by the source position as
                        // "row,column", for example "4,2".
                        if ((pCell.HasFormula && pCell.Formula == null) || (!pCell.HasFormula))
                        {
                            if (info.FomulaR1C1Dics.TryGetValue($"{range.Row},{range.Column}", out string formula))
                            {

                                pCell.FormulaR1C1 = formula;
                            }
                            else
                            {
                                LogHelper.Error(pCell.RangeAddress + " 未能找到第三方的R1C1公式来回填");
                            }
                        }
                    }
                }
                
                // savedRow is the last pasted row, not the row after it.
                savedRow = beginRow + sheetRowCount;
                return;
            }
            if (allocatedRange.HasPictures)
            {

                foreach (ExcelPicture pShape in fromworksheet.Pictures)
                {
                    System.Drawing.Image eImage = pShape.Picture;

                    using (Stream imageStream = OleObjectFactory.ToStream(eImage, System.Drawing.Imaging.ImageFormat.Png))
                    {
                        // The scale arguments are percentages: a picture shown 200 wide whose
                        // image is 400 wide is added at 50.
                        ExcelPicture excelPicture = worksheet.Pictures.Add(beginRow + 1, WriteColumn, imageStream,
                            (pShape.Width * 100) / pShape.Picture.Width, (pShape.Height * 100) / pShape.Picture.Height);

                        // Rows consumed are the picture height divided by the default row height,
                        // plus one: height 60 at row height 15 gives 5, so with beginRow 10
                        // savedRow is 16. Every picture is anchored at the same cell, and savedRow
                        // reflects the last one.
                        int imagerow = (int)(excelPicture.Height / worksheet.DefaultRowHeight + 1);

                        savedRow = beginRow + 1 + imagerow;
                    }

                }
            }

            else if (fromworksheet.Charts.Count > 0)
            {
                Chart initChart = fromworksheet.Charts.FirstOrDefault() as Chart;
                Chart savedChart = initChart.Clone(worksheet) as Chart;
                worksheet.Charts.Add(savedChart);
                // Keeps the cloned chart's row span and moves it to start at beginRow + 1 in
                // column C.
                int t = savedChart.BottomRow - savedChart.TopRow;
                savedChart.TopRow = beginRow + 1;
                savedRow = savedChart.TopRow + t;
                savedChart.BottomRow = savedRow;
                savedChart.LeftColumn = WriteColumn;
            }
        }

        /// <summary>
        /// Disposes and clears the workbook before the base cleanup, so IsReady turns false.
        /// </summary>
        protected override void FinalizeResource()
        {
            if (this.Workbook != null)
            {
                this.Workbook.Dispose();
                this.Workbook = null;
            }
            base.FinalizeResource();
        }
        /// <summary>
        /// Prefers the embedded bytes and falls back to loading FilePath when there are none.
        /// Nothing happens when OleObject is null, and exceptions are only logged.
        /// </summary>
        public void WorkBookLoadFromOleObject()
        {
            try
            {
                if (this.OleObject != null)
                {
                    Workbook book = SpireGenerateHelper.CreateWorkBook();
                    if (this.OleObject.OleData != null && this.OleObject.OleData.Length > 0)
                    {

                        using (MemoryStream  memoryStream = new MemoryStream (this.OleObject.OleData))
                        {
                            book.LoadFromStream(memoryStream);
                        }
                        this.Workbook = book;
                    }
                    else
                    {
                        LogHelper.Info("WorkBookLoadFromOleObject " + this.OleObject.FilePath + " 落地的OleObject 为空，尝试从原有文件恢复！");
                        this.LoadWorkBook();
                    }
                }
            }
            catch (Exception ex)
            {
                
                LogHelper.Error(string.Format("WorkBookLoadFromOleObject {0} Exception：{1}", this.OleObject.FilePath, ex));
            }
        }
        public void LoadWorkBook()
        {

            // A workbook that is already loaded is never replaced.
            if(this.Workbook == null && !string.IsNullOrEmpty(this.FilePath) && File.Exists(this.FilePath))
            {
                Workbook book = SpireGenerateHelper.CreateWorkBook();
                book.LoadFromFile(this.FilePath);
                this.Workbook = book;
                return;
            }
            if (this.Workbook == null)
            {
                LogHelper.Info("临时文件丢失： " + this.Id + " " + this.FilePath + " 不存在");
            }
        }
        public override void Init()
        {
            this.LoadWorkBook();
        }
        /// <summary>
        /// Reads the whole workbook file into a new OleObj named by Id. OleObject is set before the
        /// file opens, so a read failure leaves it without data.
        /// </summary>
        public override void CreateOleObj()
        {
            try
            {
                this.OleObject = new OleObj();
                this.OleObject.Name = this.Id;
                this.OleObject.AlternativeText = this.WOleObjectType;
                this.OleObject.FilePath = this.FilePath;
                using (FileStream fileStream = new FileStream(this.FilePath, FileMode.Open, FileAccess.Read))
                {
                    int fileSize = (int)fileStream.Length;
                    byte[] bookBytes = new byte[fileSize];
                    fileStream.Read(bookBytes, 0, fileSize);
                    this.OleObject.OleData = bookBytes;
                }

            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("WorkBookOleObject {0} CreateOleObj Exception：{1}", this.FilePath, ex));
            }
        }

        public SelectRangeInfo GetRangInfo()
        {
            return this.GetRangInfoById(this.Id);
        }
        /// <summary>
        /// Protected so a subclass can read another object's record by its id, as the chart
        /// subclass does with a matched FindId.
        /// </summary>
        protected SelectRangeInfo GetRangInfoById(string id)
        {
            return Globals.ThisAddIn.ChartDataInfoHelper.GetInfo(id); 
        }
    }
}
