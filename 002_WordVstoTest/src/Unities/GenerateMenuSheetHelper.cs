/*
 * Builds a contents sheet named 目录 in a Spire.Xls workbook, with a table in columns A–D filled
 * from string rows and a reference table in columns F–J whose entries link to other sheets.
 * CreateSheetDir must run first, since until then, and after disposal, Generate and
 * WriteAssociateInfo do nothing. Generate writes the left table from row 2 and then lays out the
 * reference title and header in rows 2–3. WriteAssociateInfo then appends one entry per call from
 * row 4, and GenerateEnd borders and sizes the sheet.
 */
using System;
using System.Collections.Generic;
using Spire.Xls;
using WordVstoTest.Entity;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 生成菜单sheet帮助类
    /// </summary>
    public class GenerateMenuSheetHelper: DisposableObj
    {
        /// <summary>
        /// 目录
        /// </summary>
        public Worksheet SheetDir { get; set; }
        protected override void FinalizeResource()
        {
            if (SheetDir != null)
            {
                SheetDir.Dispose();
                SheetDir = null;
            }
        }
        /// <summary>
        /// 生成目录
        /// </summary>
        public void CreateSheetDir(Workbook savedWorkBook)
        {
            SheetDir = savedWorkBook.CreateEmptySheet();
            SheetDir.Name = "目录";
        }
        /// <summary>
        /// Next row that Generate writes; SetTitleAndBorder reuses it for rows 2 and 3 and leaves
        /// it at 3.
        /// </summary>
        private int _sheetRowIndex = 2;
        /// <summary>
        /// Rows 2 and 3 hold the reference title and header, so entries start at row 4.
        /// </summary>
        private int _refrenceRowIndex = 4;
        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="menuMainLst"></param>
        public void Generate(List<string[]> menuMainLst)
        {
            if (SheetDir == null)
                return;
            for (int i = 0; i < menuMainLst.Count; i++)
            {
                string[] row = menuMainLst[i];
                // Element j goes to column j+1, so a three-element row fills columns A to C; null
                // or empty values leave their cell unwritten.
                for (int j = 0; j < row.Length; j++)
                {
                    string val = row[j];
                    var range = SheetDir.Range[_sheetRowIndex, j + 1] as CellRange;
                    if (!string.IsNullOrEmpty(val))
                    {
                        try
                        {
                            range.Text = val;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                            // When a write fails, the error is logged and a value over 100
                            // characters is retried with its first 100. Shorter values stay
                            // unwritten, and a failing retry is not caught.
                            if (val.Length > 100)
                            {
                                range.Text = val.Substring(0, 100);
                            }
                        }
                    }                  
                }
                // Advances even when the whole row was empty, so input rows map one-to-one to
                // sheet rows.
                _sheetRowIndex++;
            }
            SetTitleAndBorder();
        }

        /// <summary>
        /// 生成结束
        /// </summary>
        public void GenerateEnd()
        {
            //设置边框
            var cellRange = ((Spire.Xls.CellRange)(SheetDir.Range[string.Format("F2:J{0}", _sheetRowIndex)]));
            // The bordered range is F2:J{_sheetRowIndex}. After Generate that index is 3, which
            // gives F2:J3, and WriteAssociateInfo does not change it.
            SpireGenerateHelper.SetMsExcelCellBorder(cellRange);
            SpireGenerateHelper.SetMsExcelColumnsWidth(SheetDir, 1, 8);
            SpireGenerateHelper.SetMsExcelColumnsWidth(SheetDir, 2, 84);
            SpireGenerateHelper.SetMsExcelColumnsWidth(SheetDir, 3, 8);
            SpireGenerateHelper.SetMsExcelColumnsWidth(SheetDir, 4, 9);
            SpireGenerateHelper.SetMsExcelColumnsWidth(SheetDir, 6, 8);
            SpireGenerateHelper.SetMsExcelColumnsWidth(SheetDir, 7, 22);
            SpireGenerateHelper.SetMsExcelColumnsWidth(SheetDir, 8, 12);
            SpireGenerateHelper.SetMsExcelColumnsWidth(SheetDir, 9, 40);
            SpireGenerateHelper.SetMsExcelRowsHeigth(SheetDir, 2, 15);

        }
        /// <summary>
        /// 生成目录第一行文字
        /// </summary>
        private void SetTitleAndBorder()
        {
            CellRange menuTable = null;
            CellRange menuHeader = null;
            CellRange referenceTitle = null;
            CellRange referenceHeader = null;
            WordHelper.SendAction(() =>
            {
                // The end row is one past the last written row. Two input rows written to rows 2
                // and 3 leave the index at 4, which gives A2:D4.
                menuTable = SheetDir.Range[string.Format("A2:D{0}", _sheetRowIndex)] as CellRange;
                menuHeader = SheetDir.Range["A2:D2"] as CellRange;
                referenceTitle = SheetDir.Range["F2:J2"] as CellRange;
                referenceTitle.Merge();
                referenceHeader = SheetDir.Range["F3:J3"] as CellRange;
            });
            SpireGenerateHelper.SetMsExcelCellBorder(menuTable);
            // The counter is reused for the reference title in row 2 and its header in row 3,
            // columns 6 to 9.
            _sheetRowIndex = 2;
            SpireGenerateHelper.SetMsExcelCellValue(SheetDir, _sheetRowIndex, 6, "引用目录");
            _sheetRowIndex++;
            SpireGenerateHelper.SetMsExcelCellValue(SheetDir, _sheetRowIndex, 6, "序号");
            SpireGenerateHelper.SetMsExcelCellValue(SheetDir, _sheetRowIndex, 7, "标题");
            SpireGenerateHelper.SetMsExcelCellValue(SheetDir, _sheetRowIndex, 8, "对应正文页");
            SpireGenerateHelper.SetMsExcelCellValue(SheetDir, _sheetRowIndex, 9, "来源(资料备注)");
            SpireGenerateHelper.SetMsExcelCellStyle(menuHeader);
            SpireGenerateHelper.SetMsExcelCellStyle(referenceTitle);
            SpireGenerateHelper.SetMsExcelCellStyle(referenceHeader);
        }

        /// <summary>
        /// 写入相关性信息
        /// </summary>
        /// <param name="associateEntityItem"></param>
        /// <param name="sheetName"></param>
        public void WriteAssociateInfo(AssociateEntityItem associateEntityItem, string sheetName)
        {
            if (SheetDir == null)
                return;
            // The serial number counts from the first entry row, so row 4 gives 1 and row 5 gives
            // 2.
            var cellRange = SheetDir.Range[_refrenceRowIndex, 6] as CellRange;
            SpireGenerateHelper.SetMsExcelCellText(cellRange, (_refrenceRowIndex - 3).ToString());
            cellRange = SheetDir.Range[_refrenceRowIndex, 7] as CellRange;
            SpireGenerateHelper.SetMsExcelCellText(cellRange, associateEntityItem.Name);
            // Internal link to A1 of the named sheet, for example #Data!A1 for a sheet named Data;
            // the cell keeps the entry name as its text.
            var link = string.Format("#{0}!A{1}", sheetName, 1);
            SpireGenerateHelper.SetMsExcelHyperlink(SheetDir, cellRange, link, associateEntityItem.Name, "");
            cellRange = SheetDir.Range[_refrenceRowIndex, 8] as CellRange;
            SpireGenerateHelper.SetMsExcelCellText(cellRange, "P" + associateEntityItem.PageNo);
            cellRange = SheetDir.Range[_refrenceRowIndex, 9] as CellRange;
            SpireGenerateHelper.SetMsExcelCellText(cellRange, associateEntityItem.SourceRemark);
            _refrenceRowIndex++;
        }

    }
}
