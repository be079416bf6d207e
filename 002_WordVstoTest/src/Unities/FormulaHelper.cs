/*
 * Reads an Excel range into per-cell records (position, running index, value, A1 and R1C1
 * formula), then rebuilds formulas on a save sheet. The caller first builds FormulaInfo objects
 * for the chosen cells through OperationFormulas, which fills FormulaInfos, and then calls
 * SaveToSheet. SaveToSheet pastes the clipboard, writes repeated data items into a near-square
 * text block right of the data columns, and records where each item landed in WriteDic. Each
 * FormulaInfo then rewrites its formula against WriteDic, the results are written back cell by
 * cell, and their R1C1 forms are stored in the caller's SelectRangeInfo.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// Holds analysed sheet state shared from FormulaInfoData plus per-save working collections;
    /// derived classes can override how formula records are built and saved.
    /// </summary>
    public class FormulaHelper
    {
        protected List<CellInfo> CellInfos { get; set; }
        public bool NeedCopySheet { get; set; }

        /// <summary>
        /// Filled by AddFormulaInfo and read by SaveToSheet; a ConcurrentBag, so its enumeration
        /// order is not the order in which cells were added.
        /// </summary>
        protected ConcurrentBag<FormulaInfo> FormulaInfos = new ConcurrentBag<FormulaInfo>();
        protected ConcurrentDictionary<string, bool> VisitedSet = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Maps a sheet row to the FormulaInfo CellNum; AddFormulaInfo throws KeyNotFoundException
        /// for a row missing here, and ColumnIndexDic works the same way for columns.
        /// </summary>
        protected Dictionary<int, int> RowIndexDic = new Dictionary<int, int>();
        protected Dictionary<int, int> ColumnIndexDic = new Dictionary<int, int>();
        protected ConcurrentDictionary<Tuple<int, int>, int> CellIndexDic = new ConcurrentDictionary<Tuple<int, int>, int>();
        protected Dictionary<Tuple<int, int>, CellInfo> SheetCellInfoDic = new Dictionary<Tuple<int, int>, CellInfo>();
        /// <summary>
        /// Column count of the data block; the repeated-data block starts DataColumn + 1 columns
        /// right of A1.
        /// </summary>
        protected int DataColumn;
        /// <summary>
        /// Key is the StartCellAddress of a repeated item; value is the A1 address it was written
        /// to, plus its 1-based row and column inside the block.
        /// </summary>
        protected ConcurrentDictionary<string, Tuple<string, int, int>> WriteDic = new ConcurrentDictionary<string, Tuple<string, int, int>>();
        protected List<CellInfo> UsedRangeCells = new List<CellInfo>();
        protected int SheetMaxRow;
        protected int SheetMaxColumn;
        public Dictionary<string, FormulaData> SaveDic = new Dictionary<string, FormulaData>();
        public ConcurrentDictionary<string, Tuple<int, int>> DataDic = new ConcurrentDictionary<string, Tuple<int, int>>();
        public FormulaRegionHelper FormulaRegionHelper = new FormulaRegionHelper();
        public const string LinkDataSheet = "LinkData";
        public Dictionary<string, string> IntersectRangeCache = new Dictionary<string, string>();
        public int HashCode;

        /// <summary>
        /// Takes the analysed state from data; FormulaInfos, WriteDic, SaveDic and
        /// FormulaRegionHelper keep their own fresh instances.
        /// </summary>
        public FormulaHelper(FormulaInfoData data)
        {
            this.UsedRangeCells = data.UsedRangeCells;
            this.HashCode = data.HashCode;
            this.SheetCellInfoDic = data.SheetCellInfoDic;
            this.VisitedSet = data.VisitedSet;
            this.RowIndexDic = data.RowIndexDic;
            this.ColumnIndexDic = data.ColumnIndexDic;
            this.CellIndexDic = data.CellIndexDic;
            this.DataColumn = data.DataColumn;
            this.DataDic = data.DataDic;
            this.CellInfos = data.CellInfos;
            this.IntersectRangeCache = data.IntersectRangeCache;
        }

        /// <summary>
        /// 分析区域获取基础数据
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static List<CellInfo> GetCellInfos(Range range, CopyRangeInfo copyRangeInfo = null, bool isLimitByRangeInfo = false)
        {
            // Uses GetCellInfo as the per-cell factory, so the result is a plain List of CellInfo.
            return GetCellInfos<CellInfo, List<CellInfo>>(range, GetCellInfo, copyRangeInfo, isLimitByRangeInfo);
        }

        /// <summary>
        /// Chooses among three read paths: one bulk array read when sizes agree, per-cell COM reads
        /// when they don't, and a direct return for a single cell; getInfo receives sheet row,
        /// sheet column, value, A1 formula, R1C1 formula and a running index.
        /// </summary>
        public static T2 GetCellInfos<T, T2>(Range range, Func<int, int, object, object, object, int, T> getInfo,
            CopyRangeInfo info = null, bool isLimitByRangeInfo = false) where T2 : ICollection<T>, new()
        {
            int cellIndex = 1;      // Index目前从1开始
            T2 referenceObj = new T2();
            bool TransfineRowColumn = false;
            // Value2 is a 1-based 2-D array only for multi-cell ranges; for one cell it is a
            // scalar, dataValue stays null and both lengths stay 1.
            var dataValue = range.Value2 as object[,];      // 实际值如果是公式 Formula中有体现
            int rowLen = 1;
            int columnLen = 1;
            if(dataValue != null)
            {
                rowLen = dataValue.GetUpperBound(0);        // 获取最大行索引  Row
                columnLen = dataValue.GetUpperBound(1);     // 获取最大列索引  Column
                LogHelper.Info($"分析区域时Row:{rowLen} Column:{columnLen}");
                // Unlimited mode reports the real size back into info; limited mode clamps to the
                // smaller size, e.g. info 10x3 on a 12x5 range reads 10x3, and forces the array
                // path.
                if (!isLimitByRangeInfo) {
                    if (info != null) {
                        info.Row = rowLen;
                        info.Column = columnLen;
                    }
                }
                else {                                              // 以info 为标准 不取大值，取小值
                    if (info != null) {
                        rowLen = Math.Min(info.Row, rowLen);
                        columnLen = Math.Min(info.Column, columnLen);
                        TransfineRowColumn = true;
                    }
                }
                LogHelper.Info($"分析区域 限制之后的Row:{rowLen} Column:{columnLen}");
            }
            

            // 当前的公式对象 objFormulas对象和objFormulasR1C1对象
            object[,] objFormulas = null;
            object[,] objFormulasR1C1 = null;
            // Read failures are swallowed and leave the arrays null, which sends control to the
            // per-cell branch below.
            try {
                objFormulas = range.Formula as object[,];
                objFormulasR1C1 = range.FormulaR1C1 as object[,];
            }
            catch (Exception ex) {
            }
            if (objFormulas != null) {

                LogHelper.Info("objFormulas 不为Null 开始检测");

                // 标准的结果 使用 For
                if ( TransfineRowColumn || range.Cells.Count == objFormulas.Length)
                {
                    LogHelper.Info("当前开始使用row column 遍历解析！");
                    var start = range.Cells[1];                      // 取到第一个Cell
                    var Row = start.Row;
                    var Column = start.Column;

                    for (int r = 0; r < rowLen; r++)
                    {
                        for (int c = 0; c < columnLen; c++)
                        {
                            try {
                                // objFormula[lenR, lenC] 传入值需要从1开始 
                                dynamic cellinfo = getInfo(Row + r, Column + c, dataValue[r + 1, c + 1], objFormulas[r + 1, c + 1], objFormulasR1C1[r + 1, c + 1], cellIndex++);
                                referenceObj.Add(cellinfo);              // 本质是List  方法是Add
                            }catch(Exception ex) {
                            }
                        }
                    }
                }
                else              // 非标准结果 使用Foreach
                {
                    LogHelper.Info($"当前分析数据区域部分 CellCount:{range.Cells.Count} 不等于 {objFormulas.Length} 存在数量不匹配的情况,使用ComObj 遍历");
                    // Each iteration is a separate COM call per property, slower than the bulk
                    // read but independent of array shape.
                    foreach (Range row in range.Cells)
                    {
                        try
                        {
                            // 使用 Range.Value2 和 Range.Formula，range代表了一个单元格
                            int column = row.Column;
                            int r = row.Row;
                            referenceObj.Add(getInfo(r, column, row.Value2, row.Formula, row.FormulaR1C1, cellIndex++));
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            else     // range.Formula数组为null
            {
                LogHelper.Info($"当前分析数据区域部分 存在数量不匹配的情况,使用ComObj 遍历");
                int Cellcounts = range.Cells.Count;
                if (Cellcounts > 0) {
                    // A single cell is read straight off the range and returned at once, with
                    // index 1.
                    if (Cellcounts == 1) {      // 单个单元格，停止继续遍历
                        referenceObj.Add(getInfo(range.Row, range.Column, range.Value2, range.Formula, range.FormulaR1C1, cellIndex++));
                        return referenceObj;
                    }
                    foreach (Range row in range.Cells)
                    {
                        try
                        {
                            // 使用 Range.Value2 和 Range.Formula，range代表了一个单元格
                            int column = row.Column;
                            int r = row.Row;
                            referenceObj.Add(getInfo(r, column, row.Value2, row.Formula, row.FormulaR1C1, cellIndex++));

                        }
                        catch (Exception ex)
                        {
                        }
                    }
                
                }
                
            }
            return referenceObj;
        }

        /// <summary>
        /// Builds one CellInfo; only a string starting with "=" counts as a formula, so constants
        /// leave CellFormula and CellFormulaR1C1 empty.
        /// </summary>
        public static CellInfo GetCellInfo(int row, int column, object value, object formula, object formulaR1C1, int cellindex)
        {
            var hasFormula = false;
            string f = "";
            string formularR1C1 = "";
            // 获取公式，返回 CellInfo 对象
            if (formula != null && formula is string formulainfoSS) {
                if (formulainfoSS.StartsWith("=")) {
                    hasFormula = true;
                    f = formulainfoSS;
                    formularR1C1 = formulaR1C1 as string;
                }
            }
            // An empty Excel cell gives a null Value2, so IsHaveData is false for it.
            CellInfo info = new CellInfo
            {
                CellIndex = cellindex,
                Column = column,
                Row = row,
                CellAddress = RangeHelper.GetCellAddress(row, column),
                IsHaveData = value != null,
                CellValue = value,
                IsHaveFormula = hasFormula,
                CellFormula = f,
                CellFormulaR1C1 = formularR1C1
            };
            return info;
        }

        /// <summary>
        /// Converts one CellInfo into a FormulaInfo; the row, column and (row, column) keys must
        /// already exist in the index dictionaries, otherwise a KeyNotFoundException stops the
        /// caller's loop.
        /// </summary>
        protected virtual void AddFormulaInfo(CellInfo cell, Application application)
        {
            FormulaInfo formulaInfo = new FormulaInfo(this);
            formulaInfo.CellNum = RowIndexDic[cell.Row];
            formulaInfo.ColumnNum = ColumnIndexDic[cell.Column];
            formulaInfo.IsHaveFormula = cell.IsHaveFormula;
            formulaInfo.CellValue = cell.CellValue;
            formulaInfo.PreCellColumn = cell.Column;
            formulaInfo.PreCellRow = cell.Row;
            formulaInfo.CellAddress = cell.CellAddress;
            formulaInfo.SetData(cell, application, SheetCellInfoDic, VisitedSet);
            formulaInfo.CellIndex = CellIndexDic[new Tuple<int, int>(cell.Row, cell.Column)];
            FormulaInfos.Add(formulaInfo);
        }
        /// <summary>
        /// Worksheets is 1-based, so Count is the index of the last sheet.
        /// </summary>
        public Worksheet LastWorksheet(Workbook workbook)
        {
            return workbook.Worksheets[workbook.Worksheets.Count];
        }

        /// <summary>
        /// Pastes at startCell, then, if formula records exist, writes repeated data, rewrites
        /// formulas and captures their R1C1 text; SaveDic is cleared at the end either way.
        /// </summary>
        public virtual void SaveToSheet(Worksheet savesheet, Range startCell, WordHelper.SelectRangeInfo savedinfo,
            Worksheet fromworkSheet, Workbook workbook)
        {
            // Paste 方法会粘贴数据，但忽略格式，包括公式。
            // PasteSpecial 方法允许你选择粘贴特定的信息，如值、格式、公式等，对公式类的还是要使用pastespecial

            startCell.Select();
            // Pastes whatever the clipboard holds at the selected cell; the caller must have
            // copied the region first.
            savesheet.Paste();                                 // 拷贝解析区域到新工作表
            LogHelper.Info("粘贴数据结束 " + DateTime.Now.ToString("mm:ss fff"));
            if (FormulaInfos.Count > 0)
            {
                // 获取拷贝粘贴到新工作表的Range对象
                Range pastedRange = savesheet.UsedRange;       // 目标工作表里新增区域
                // Offsets below are measured from A1, so a used range starting at B3 gives row
                // offset 2 and column offset 1.
                startCell = savesheet.Range["A1"];

                Range pastedStartCell = pastedRange.Cells[1];
                object[,] formulaObj = pastedRange.Formula as object[,];

                int formulaObjStartRow = 0;
                int formulaObjStartColumn = 0;
                if (pastedStartCell != null)
                {
                    // 获取偏移量
                    formulaObjStartRow = pastedStartCell.Row - startCell.Row;
                    formulaObjStartColumn = pastedStartCell.Column - startCell.Column;
                }
                #region 开始汇总
                int maxCountNum = FormulaInfos.GroupBy(x => x.CellNum).Max(x => x.Sum(z => z.CellLenght)) + 1;
                // Emptied before the formulas are rebuilt and again at the end of the method.
                SaveDic.Clear();
                #endregion
                // 对未包含在区域内的数据进行Excel填充
                #region 开始写入Arr
                Range fillRange = savesheet.Cells[startCell.Row, startCell.Column + DataColumn + 1];
                LogHelper.Info("开始写入公式未包含在区域内数据 " + DateTime.Now.ToString("mm:ss fff") + " " + fillRange.Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing]);       // fillRange不变
                ConcurrentBag<WriteFormulaCellInfo> cellinfos = new ConcurrentBag<WriteFormulaCellInfo>();
                // Distinct compares Tuple values, so an address repeated with the same data is
                // written only once.
                List<Tuple<string, object>> addresses = FormulaInfos.SelectMany(x => x.FormulaDatas).Where(x => x.IsNeedRepeat)
                    .Select(x => new Tuple<string, object>(x.StartCellAddress, x.Celldata)).Distinct().ToList();           // 地址、公式
                if (addresses.Count() > 0) {
                    var rowColumn = GetSqrtRange(addresses.Count);
                    // 起点：Excelcell.Resize方向补充对象
                    Range resize_range = fillRange.Resize[rowColumn.Item1, rowColumn.Item2];
                    object[,] writeObj = resize_range.Value2 as object[,];
                    int startRow = fillRange.Row;
                    int startColumn = fillRange.Column;
                    // Text format stores the written items as literal text, so values that start
                    // with "=" are not evaluated.
                    resize_range.NumberFormatLocal = "@";      // 设置文本格式
                    // Resize(Item1 行数,Item2 列数)修改区域规模 - resize_range为（1,1）一行一列的时候单独处理
                    if(rowColumn.Item1 == rowColumn.Item2 && rowColumn.Item1 == 1) {
                        var singecelinfo = addresses.FirstOrDefault();
                        if (singecelinfo != null) {
                            resize_range.Value2 = singecelinfo.Item2;          // 填充数据
                            WriteDic.TryAdd(singecelinfo.Item1, GetWriteAddress(startRow, startColumn, 1, 1));
                        }
                    }
                    else {
                        // RowColumn 代表了目前range在进行修改过后的行列长度，填充RowColumn区域
                        Parallel.ForEach(addresses, (item, psl, index) => 
                        {
                            int i = (int)index;
                            // Fills the block row by row; e.g. 5 items in a 3x2 block put index 4
                            // at row 3, column 1. Each index writes its own array slot, so the
                            // parallel writes don't overlap.
                            int newRow = i / rowColumn.Item2 + 1;                 // 相对起点表格
                            int newColumn = i % rowColumn.Item2 + 1;              // 相对起点表格
                            var writeaddress = GetWriteAddress(newRow, newColumn, startRow, startColumn);       // 转化为实际写入地址
                            writeObj[newRow, newColumn] = item.Item2;
                            WriteDic.TryAdd(item.Item1, writeaddress);                                          // 方便之后解析用
                        });
                        // One COM assignment writes the whole block, including unused trailing
                        // slots, which keep their earlier values.
                        resize_range.Value2 = writeObj;                // 写入Value
                    }
                }
                LogHelper.Info("根据各行汇总未包含在区域内数据结束 " + DateTime.Now.ToString("mm:ss fff"));
                #endregion

                ComWriteHelper helper = new ComWriteHelper();
                // 对所有的项进行替换
                FormulaInfos.ToList().AsParallel().ForAll(info =>
                {
                    // Each FormulaInfo rewrites its formula with WriteDic, so the data block must
                    // be written first; results are gathered in ComWriteHelper.
                    helper.Add(info.CellToSheet(savesheet, startCell.Row, startCell.Column, WriteDic, savesheet.Name));
                });
                LogHelper.Info("公式重新替换结束 " + DateTime.Now.ToString("mm:ss fff"));
                // A single pasted cell has no formula array, so the first rewritten formula is
                // assigned directly.
                if (pastedRange.Cells.Count == 1)
                {
                    // 单个单元格可直接赋值修改
                    if (helper.WriteFormulaCellInfos.Count > 0)
                    {
                        var re_write_info = helper.WriteFormulaCellInfos.FirstOrDefault();
                        pastedRange.Formula = re_write_info.Formula;
                    }
                }
                else
                {
                    if (formulaObj != null && helper.WriteFormulaCellInfos.Count > 0) {
                        helper.WriteFormulaCellInfos.ToList().ForEach(info => 
                        {
                            WordHelper.RetryAction(() => {
                                // 基于pastedRange的相对位置修改单元格公式
                                pastedRange[info.Row - formulaObjStartRow, info.Column - formulaObjStartColumn].Formula = info.Formula;
                            }, $"公式写入失败: {info.Formula}");
                        });
                    }
                }

                // 记录R1C1公式
                if (savedinfo != null) {
                    // Read after the writes, so it holds the rewritten formulas; keys are
                    // "row,column" of the sheet and a duplicate key makes Add throw.
                    object[,] R1C1formulaObj = pastedRange.FormulaR1C1 as object[,];
                    savedinfo.FomulaR1C1Dics = new Dictionary<string, string>();
                    helper.WriteFormulaCellInfos.ToList().ForEach(info => {
                        int infoRow = info.Row - formulaObjStartRow;
                        int infoColumn = info.Column - formulaObjStartColumn;
                        if (pastedRange.Cells.Count == 1) {
                            savedinfo.FomulaR1C1Dics.Add($"{info.Row},{info.Column}", pastedRange.FormulaR1C1);
                        }
                        else {
                            savedinfo.FomulaR1C1Dics.Add($"{info.Row},{info.Column}", R1C1formulaObj[infoRow, infoColumn] as string);
                        }
                        
                    });
                }
                else {
                    LogHelper.Info("该区域不存在Info 未能获取R1C1 公式");
                }
                LogHelper.Info("公式重新赋值结束 " + DateTime.Now.ToString("mm:ss fff"));
            }
            SaveDic.Clear();
        }

        /// <summary>
        /// Builds records one cell at a time even though the bag is concurrent.
        /// </summary>
        public virtual void OperationFormulas(ConcurrentBag<CellInfo> needAddForlumas, Application application)
        {
            foreach (CellInfo cell in needAddForlumas)
            {
                AddFormulaInfo(cell, application);
            }
        }

        /// <summary>
        /// Picks block rows and columns whose product holds the item count: 9 gives 3x3, 2 gives
        /// 2x1, 3 gives 2x2, 5 gives 3x2; row count comes first.
        /// </summary>
        protected Tuple<int, int> GetSqrtRange(int data)
        {
            var sqrt = Math.Sqrt(data);
            var floorValue = (int)Math.Floor(sqrt);
            var ceilValue = (int)Math.Ceiling(sqrt);
            var RoundValue = (int)Math.Round(sqrt);
            if (floorValue == ceilValue)
            {
                // n*n
                return new Tuple<int, int>(ceilValue, floorValue);
            }
            else if (floorValue == RoundValue)      // 若 1.41 floor = 1 round = 1 使用ceil*floor，否则ceil*ceil
            {
                return Tuple.Create(ceilValue, floorValue);
            }
            // row column
            return Tuple.Create(ceilValue, ceilValue);
        }

        /// <summary>
        /// 获取实际的写入地址
        /// </summary>
        protected Tuple<string, int, int> GetWriteAddress(int deltaRow, int deltaColumn, int startRow = 1, int startColumn = 1)
        {
            // Turns a 1-based block position into a sheet address; e.g. deltaRow 2 from startRow 5
            // is row 6, and the relative position is returned alongside it.
            var newRow = deltaRow + startRow - 1;
            var newColumn = deltaColumn + startColumn - 1;
            var add = RangeHelper.GetCellAddress(newRow, newColumn);
            return new Tuple<string, int, int>(add, deltaRow, deltaColumn);
        }
    }
}
