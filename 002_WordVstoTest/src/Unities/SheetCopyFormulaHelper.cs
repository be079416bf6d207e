/*
 * Copies a selected block into an output sheet and links every formula cell in that block to a
 * copy of its source sheet. AddFormulaInfo turns each formula cell into a
 * CopySheetRegionFormulaInfo, using the base class index dictionaries and collecting the result in
 * FormulaInfos. SaveToSheet then pastes the clipboard and adds a sheet named LinkDataSheet holding
 * the source values with their formulas re-entered. It replaces each pasted formula cell with a
 * hyperlink into that sheet and adds a note. SaveDic is cleared before and after the formula pass.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;

namespace WordVstoTest.Unities
{
    public class SheetCopyFormulaHelper:FormulaHelper
    {
        public SheetCopyFormulaHelper(FormulaInfoData data):base(data)
        {
        }
        public override void SaveToSheet(Excel.Worksheet savesheet, Excel.Range startCell, WordHelper.SelectRangeInfo savedinfo,
            Excel.Worksheet fromworkSheet, Excel.Workbook workbook)
        {
            SaveToSheetAndCopySheet(savesheet, startCell, savedinfo, fromworkSheet,workbook);
           
        }


        public override void OperationFormulas(ConcurrentBag<CellInfo> needAddForlumas, Application application)
        {
            base.OperationFormulas(needAddForlumas, application);
        }
        /// <summary>
        /// 添加普通公式的cell
        /// </summary>
        /// <param name="cell"></param>
        protected override void AddFormulaInfo(CellInfo cell,Application application)
        {
            // Row and column numbers are mapped through the base dictionaries, while PreCellRow
            // and PreCellColumn keep the source sheet coordinates, which are later used to place
            // the formula on the data sheet.
            CopySheetRegionFormulaInfo info = new CopySheetRegionFormulaInfo(this);
            info.CellNum = RowIndexDic[cell.Row];
            info.ColumnNum = ColumnIndexDic[cell.Column];
            info.IsHaveFormula = cell.IsHaveFormula;
            info.CellValue = cell.CellValue;
            info.CellAddress = cell.CellAddress;
            info.PreCellColumn = cell.Column;
            info.PreCellRow = cell.Row;
            info.SetData(cell, application,SheetCellInfoDic,VisitedSet);
            info.CellIndex = CellIndexDic[new Tuple<int, int>(cell.Row, cell.Column)];
            FormulaInfos.Add(info);
        }

       
        
        private void SaveToSheetAndCopySheet(Excel.Worksheet savesheet, Excel.Range startCell, WordHelper.SelectRangeInfo savedinfo,
            Excel.Worksheet fromworkSheet, Excel.Workbook workbook)
        {
            // Paste writes at the current selection, so the start cell must be selected first.
            startCell.Select();
            //粘贴值
            savesheet.Paste(Type.Missing, Type.Missing);
            savedinfo.SheetContentHashCode = HashCode;
            LogHelper.Info("粘贴数据结束 " + DateTime.Now.ToString("mm:ss fff"));
            //粘贴原来的sheet到工作簿
            Excel.Worksheet dataSheet = workbook.Worksheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            dataSheet.Name = LinkDataSheet;
            dataSheet.Select(Type.Missing);
            var fromworkSheetusedRange = fromworkSheet.UsedRange;
            // The target address is the source used range moved down one row and right one column,
            // with the same size, so a source cell at row 3, column 2 lands at row 4, column 3 of
            // the data sheet.
            string offsetResult = fromworkSheetusedRange.Offset[1, 1].Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing];
            Excel.Range acation = dataSheet.Range[offsetResult];
            // The text format makes the copied values stay literal text rather than being
            // reinterpreted by Excel.
            acation.NumberFormatLocal = "@";
            acation.Value2 = fromworkSheetusedRange.Value;
            LogHelper.Info("拷贝sheet数据结束!");
            //对于有公式的cell重新写入公式
            FormulaInfos.ToList().ForEach(x =>
            {
                // The +1 on row and column matches the Offset[1, 1] used for the values, and the
                // general format lets the formula evaluate instead of showing as text.
                Excel.Range formulaRange = dataSheet.Range[RangeHelper.GetCellAddress(x.PreCellRow + 1, x.PreCellColumn + 1)];
                formulaRange.NumberFormatLocal = "G/通用格式";
                formulaRange.FormulaR1C1 = x.CellFormulaR1C1;
            });
            LogHelper.Info("拷贝sheet公式结束结束!");
            Excel.Range pastedRange = savesheet.UsedRange;
            // From here on startCell is A1, so the offsets below are absolute distances from the
            // sheet origin.
            startCell = savesheet.Range["A1"];
            //获取序列化时的使用区域左上角第一个单元格(复制和序列化时的单元格地址)
            Range firstCell = pastedRange.Cells[1] as Excel.Range;
            object[,] formulaValues = pastedRange.Formula as object[,];
            //以下两行为计算块的偏移量
            int formulaObjStartRow = 0;
            int formulaObjStartColumn = 0;
            if (firstCell != null)
            {
                // For example, a used range starting at C5 gives offsets 4 and 2. A cell at row 5,
                // column 3 then maps to index [1, 1] of the 1-based pastedRange.
                formulaObjStartRow = firstCell.Row - startCell.Row;
                formulaObjStartColumn = firstCell.Column - startCell.Column;
            }
            int regionHeight = FormulaInfos.GroupBy(x => x.CellNum).Max(x => x.Sum(z => z.CellLenght))+1;
            SaveDic.Clear();
            //计算块的起始位置
            Excel.Range startCellRange = savesheet.Cells[startCell.Row, startCell.Column + DataColumn + 1];
            //并行计算公式，并行输出公式字符串
            ComWriteHelper comWriteHelper=new ComWriteHelper();
            // CellToSheet runs on several threads at once, and each result is added to the shared
            // comWriteHelper.
            FormulaInfos.ToList().AsParallel().ForAll(info =>
            {
                comWriteHelper.Add(info.CellToSheet(savesheet, startCell.Row, startCell.Column, WriteDic,LinkDataSheet));
            });
           

            LogHelper.Info("公式重新替换结束 " + DateTime.Now.ToString("mm:ss fff"));
            // A one-cell paste only links the first collected formula. Indexing by offsets is
            // skipped in this case, and Formula for one cell is not an object array.
            if (pastedRange.Cells.Count==1)
            {
                if (comWriteHelper.WriteFormulaCellInfos.Count>0)
                {
                    pastedRange.NumberFormatLocal = "G/通用格式";
                    var writeFormulaCellInfo = comWriteHelper.WriteFormulaCellInfos.First();
                    var link = "#'" + LinkDataSheet + "'!" + RangeHelper.GetCellAddress(writeFormulaCellInfo.LinkRow, writeFormulaCellInfo.LinkColumn);
                    string displayValue = GetRangeText(pastedRange);
                    GenerateDraftToExcel.SetMsExcelHyperlink(savesheet, pastedRange.Row, pastedRange.Column, link,
                        displayValue);
                    pastedRange.AddComment("此处有公式");
                }
            }
            else
            {
                //如果计算块有公式则进行计算块公式替换
                if (formulaValues != null && comWriteHelper.WriteFormulaCellInfos.Count > 0)
                {
                    // Each cell is wrapped in RetryAction, and the formula text is used in the
                    // failure message.
                    comWriteHelper.WriteFormulaCellInfos.ToList().ForEach(info =>
                    {
                        WordHelper.RetryAction(() =>
                        {
                            // The absolute row and column from the write info, minus the used
                            // range offsets, give the 1-based position inside pastedRange.
                            var pastedFormula = pastedRange[info.Row - formulaObjStartRow,
                                info.Column - formulaObjStartColumn];
                            var link = "#'" + LinkDataSheet + "'!" + RangeHelper.GetCellAddress(info.LinkRow,
                                           info.LinkColumn);
                            var displayValue = GetRangeText(pastedFormula);
                            GenerateDraftToExcel.SetMsExcelHyperlink(savesheet, pastedFormula.Row,
                                pastedFormula.Column, link, displayValue);
                            pastedFormula.AddComment("此处有公式");
                        }, "公式写入失败: " + info.Formula);
                    });
                }
            }
            LogHelper.Info("公式重新赋值结束 " + DateTime.Now.ToString("mm:ss fff"));
            SaveDic.Clear();
        }

        private string GetRangeText(Excel.Range pastedRange)
        {
            // Dates keep Excel's displayed Text, while other values use their raw Value converted
            // to a string, so a blank cell gives an empty string rather than null.
            object value = pastedRange.Value;
            // 根据值类型转换为字符串
            string displayValue = pastedRange.Text;
            if (!(value is DateTime))
            {
                displayValue = Convert.ToString(value);
            }
            return displayValue;
        }

    }
}
