/*
 * Rewrites a cell's formula into a template whose references can be re-pointed, records the cells
 * it reads, and later writes the remapped formula. SetData calls GetPrecedents, which masks
 * function names that look like cells, masks ranges with numbered keys, resolves single-cell
 * references through sheetCells and wraps every cell reference in '~' markers. SaveToSheet gives
 * each new precedent a column on the cell's save row and records it in _savedDic, so a source
 * already stored is reused. CellToSheet swaps markers for target addresses, drops leftover markers
 * and shifts masked ranges by the cell's move, so GetPrecedents must have run first.
 */
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;
using System.Collections.Concurrent;
using System.CodeDom;
using Range = Microsoft.Office.Interop.Excel.Range;
using System.Linq.Expressions;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// One source cell's formula in template form plus its precedents. CellNum and ColumnNum are
    /// the row and column offsets added to a start position when writing.
    /// </summary>
    public class FormulaInfo
    {
        protected FormulaHelper _parentHelper;
        // 此key 为 source 地址
        protected Dictionary<string, FormulaData> _savedDic = null;

        /// <summary>
        /// Maps an address to (row, column), with Item1 the row. SetData reads it for precedents
        /// already in the dataset, and CellToSheet adds those numbers to its start row and column.
        /// </summary>
        public ConcurrentDictionary<string, Tuple<int, int>> _dataDic = null;
        public string CellFormula { get; set; }
        public string CellFormulaR1C1 { get; set; }
        public bool IsHaveFormula { get; set; }
        public object CellValue { get; set; }
        /// <summary>
        /// Counts precedents not found in the dataset, one per reference, so a cell referenced
        /// twice counts twice.
        /// </summary>
        public int CellLenght { get; set; } = 0;

        public int CellNum { get; set; }
        public int ColumnNum { get; set; } = 0;

        public int CellIndex { get; set; }

        public string CellAddress { get; set; }

        /// <summary>
        /// Source position of the cell. CellToSheet subtracts these from the target position to get
        /// the offset applied to masked ranges.
        /// </summary>
        public int PreCellRow { get; set; } = 0;
        public int PreCellColumn { get; set; } = 0;

        public List<FormulaData> FormulaDatas { get; set; } = new List<FormulaData>();


        /// <summary>
        /// Set by GetPrecedents and kept so CellToSheet can restore the same range keys. It stays
        /// null until GetPrecedents has run.
        /// </summary>
        public RegionRepeateOnSameSheetHelper _regionRepeateOnSameSheetHelper { get; set; }

        /// <summary>
        /// True when at least one precedent still has to be copied, and false for a cell with no
        /// precedents.
        /// </summary>
        public bool IsNeedRepeat
        {
            get
            {
                return FormulaDatas.Any(x => x.IsNeedRepeat);
            }
        }

        /// <summary>
        /// Stores the parent's dictionaries. Instances that receive the same SaveDic share
        /// allocations, because SaveToSheet adds to it.
        /// </summary>
        public FormulaInfo(FormulaHelper formulaHelper)
        {
            _parentHelper = formulaHelper;
            _savedDic = formulaHelper.SaveDic;
            _dataDic = formulaHelper.DataDic;
        }

        /// <summary>
        /// Only formula cells get precedents; for any other cell FormulaDatas is left as it was.
        /// </summary>
        public virtual void SetData(CellInfo cell, Excel.Application application, Dictionary<Tuple<int, int>, CellInfo> sheetCells, ConcurrentDictionary<string, bool> dataset)
        {
            if (cell.IsHaveFormula)
            {
                CellFormula = cell.CellFormula;

                // Spaces and '$' are stripped so the regexes see plain references such as A1
                // rather than $A$1.
                CellFormula = CellFormula.Replace(" ", "");
                CellFormula = CellFormula.Replace("$", "");

                CellFormulaR1C1 = cell.CellFormulaR1C1.Replace("$", "");

                // Must follow the normalization above, because GetPrecedents reads CellFormula and
                // replaces it with the marked template.
                var _precedents = GetPrecedents(sheetCells);

                foreach (CellInfo item in _precedents)
                {
                    var data = new FormulaData();
                    data.SetData(item);
                    this.FormulaDatas.Add(data);
                    // A precedent already in the dataset is not copied and takes its position from
                    // _dataDic. That address must then also be a key of _dataDic, or the indexer
                    // throws KeyNotFoundException.
                    if (dataset.ContainsKey(item.CellAddress))
                    {
                        data.IsNeedRepeat = false;
                        data.WriteColumn = this._dataDic[item.CellAddress].Item2;
                        data.WriteRow = this._dataDic[item.CellAddress].Item1;
                    }
                    else
                    {

                        CellLenght += 1;

                    }

                }
            }
        }


        /// <summary>
        /// Lets Excel report the direct precedents of a live range instead of parsing the formula
        /// text.
        /// </summary>
        public IEnumerable GetPrecedents(Excel.Range cell)
        {
            return cell.DirectPrecedents;
        }

        /// <summary>
        /// Works on CellFormula in stages whose order matters. Example: =SUM(A1:A3)+B2 becomes
        /// =SUM(#&amp;R&amp;1#)+B2 after range masking; B2 is then looked up as (2,2) in
        /// sheetCells, and wrapping gives =SUM(#&amp;R&amp;1#)+~B2~. Ranges are masked before the
        /// single-cell scan, so their endpoints are not taken as precedents.
        /// </summary>
        public virtual IEnumerable GetPrecedents(Dictionary<Tuple<int, int>, CellInfo> sheetCells)
        {
            // 使用正则表达式提取格式为abcA323形式的子字符串
            FunctionRepeateHelper functionRepeateHelper = new FunctionRepeateHelper();
            string input = this.CellFormula;
            // Masks names such as LOG10 first, because the cell regex would otherwise read them as
            // a reference and wrap them.
            functionRepeateHelper.MatchAndChangeInput(ref input);
            this.CellFormula = input;

            _regionRepeateOnSameSheetHelper = new RegionRepeateOnSameSheetHelper();
            // The helper keeps its key map in the field, so CellToSheet can later restore these
            // ranges with an offset.
            _regionRepeateOnSameSheetHelper.MatchAndChangeInput(ref input);

            CellRangeChangeHelper cellRangeChangeHelper = new CellRangeChangeHelper();
            // Returns only cells present in sheetCells, one entry per reference. References
            // missing from it still get '~' markers, which CellToSheet removes later.
            var precedents = cellRangeChangeHelper.MatchAndChangeInput(ref input, sheetCells);




            input = input.Replace("$", "");
            this.CellFormula = input;

            CellToRepeateHelper cellToRepeateHelper = new CellToRepeateHelper();
            // Marks every remaining cell reference, so B2 becomes ~B2~. The #&R&n# and #&F&n# keys
            // are not matched because '&' separates their letters from their digits.
            cellToRepeateHelper.MatchAndChangeInput(ref input);


            // Names are restored only after marking, so a name like LOG10 never gets '~' inside
            // it.
            functionRepeateHelper.RepeatBackFunction(ref input);

            this.CellFormula = input;

            return precedents;
        }

        /// <summary>
        /// Writes each new precedent value on row startRow + CellNum, one column each from
        /// startColumn. Example: startRow 1, CellNum 3, startColumn 5 and two new precedents write
        /// E4 and F4 and set endColumn to 7.
        /// </summary>
        public void SaveToSheet(Excel.Worksheet savesheet, int startRow, int startColumn, out int endColumn)
        {
            var saveRow = startRow + CellNum;
            var saveColumn = startColumn;

            foreach (FormulaData item in this.FormulaDatas.Where(x => x.IsNeedRepeat))
            {
                // A source already saved through the shared _savedDic reuses that position, and no
                // column is consumed.
                if (_savedDic.TryGetValue(item.StartCellAddress, out var savedData))
                {
                    item.WriteCellAddress = savedData.WriteCellAddress;
                    item.WriteRow = savedData.WriteRow;
                    item.WriteColumn = savedData.WriteColumn;
                }
                else
                {
                    item.WriteCellAddress = RangeHelper.GetCellAddress(saveRow, saveColumn);
                    item.WriteRow = saveRow;
                    item.WriteColumn = saveColumn;

                    // Registering the source here sends any later reference to it, in this or
                    // another formula, into the branch above.
                    this._savedDic.Add(item.StartCellAddress, item);


                    savesheet.Cells[saveRow, saveColumn].Value2 = item.Celldata;
                    saveColumn++;
                }

            }

            endColumn = saveColumn;
        }

        /// <summary>
        /// Same allocation as the overload above, but it does not touch Excel. It returns the
        /// values to write and advances the caller's startColumn, so consecutive calls continue in
        /// the next free column.
        /// </summary>
        public List<WriteFormulaCellInfo> SaveToSheet(int startRow, ref int startColumn)
        {
            List<WriteFormulaCellInfo> result = new List<WriteFormulaCellInfo>();
            var saveRow = startRow + CellNum;


            foreach (FormulaData item in this.FormulaDatas.Where(x => x.IsNeedRepeat))
            {
                if (_savedDic.TryGetValue(item.StartCellAddress, out var savedData))
                {
                    item.WriteCellAddress = savedData.WriteCellAddress;
                    item.WriteRow = savedData.WriteRow;
                    item.WriteColumn = savedData.WriteColumn;
                }
                else
                {
                    item.WriteCellAddress = RangeHelper.GetCellAddress(saveRow, startColumn);
                    item.WriteRow = saveRow;
                    item.WriteColumn = startColumn;

                    this._savedDic.Add(item.StartCellAddress, item);


                    result.Add(new WriteFormulaCellInfo() { Row = saveRow, Column = startColumn, Value = item.Celldata });
                    startColumn++;
                }

            }
            return result;
        }


        /// <summary>
        /// Writes only the stored value at the cell's offset position, with no formula handling.
        /// </summary>
        public void CellToSheetOnlyValue(Excel.Worksheet savesheet, int startRow, int startColumn)
        {
            var saveRow = startRow + CellNum;
            var saveColumn = startColumn + ColumnNum;

            savesheet.Cells[saveRow, saveColumn] = this.CellValue;
        }

        /// <summary>
        /// Builds the final formula for the target cell at (startRow + CellNum, startColumn +
        /// ColumnNum), and returns null for a cell without a formula. writeDic must hold every
        /// copied precedent's source address, and its Item1 is the address text inserted.
        /// </summary>
        public virtual WriteFormulaCellInfo CellToSheet(Excel.Worksheet savesheet, int startRow, int startColumn, ConcurrentDictionary<string, Tuple<string, int, int>> writeDic, string sheetName)
        {
            WriteFormulaCellInfo writeFormulaCellInfo = null;

            var saveRow = startRow + CellNum;
            var saveColumn = startColumn + ColumnNum;
            if (IsHaveFormula)
            {
                var app = savesheet.Application;
                writeFormulaCellInfo = new WriteFormulaCellInfo();
                writeFormulaCellInfo.Row = saveRow;
                writeFormulaCellInfo.Column = saveColumn;

                foreach (var item in FormulaDatas.Where(x => x.IsNeedRepeat))
                {
                    // Copied precedents point to the address writeDic gives for their value, with
                    // '$' removed.
                    CellFormula = this.CellFormula.Replace("~" + item.StartCellAddress + "~", writeDic[item.StartCellAddress].Item1.Replace("$", ""));
                }

                foreach (var item in FormulaDatas.Where(x => !x.IsNeedRepeat))
                {
                    // For dataset precedents, WriteRow and WriteColumn act as offsets from the
                    // start: with startRow 2 and WriteRow 3 the row is 5.
                    var replace = RangeHelper.GetCellAddress(startRow + item.WriteRow, startColumn + item.WriteColumn);
                    CellFormula = this.CellFormula.Replace("~" + item.StartCellAddress + "~", replace);
                }

                RepeatUnHaveDataCellHelper repeatUnHaveDataCellHelper = new RepeatUnHaveDataCellHelper();


                // The @sheetName@ placeholder becomes the target sheet name. Any '~...~' marker
                // still left belongs to a reference that had no FormulaData and is removed with
                // one leading comma.
                string temp = this.CellFormula.Replace("@sheetName@", sheetName);
                repeatUnHaveDataCellHelper.MatchAndChangeInput(ref temp);

                // The offset is the cell's move from source to target: from C3 to E10 it is 7 rows
                // and 2 columns.
                int offSetRow = saveRow - PreCellRow;
                int offSetColumn = saveColumn - PreCellColumn;
                var _cache = this._parentHelper.IntersectRangeCache;
                // Each masked range is looked up in the parent's cache, shifted by that offset and
                // written back as a relative address.
                this._regionRepeateOnSameSheetHelper.RepeatBackFunction(ref temp, app, offSetRow, offSetColumn, _cache);

                // CellFormula now holds the final text, so the '~' markers are gone and a second
                // call has nothing to substitute.
                this.CellFormula = temp;
                writeFormulaCellInfo.Formula = CellFormula;

            }

            return writeFormulaCellInfo;
        }
    }

    /// <summary>
    /// Variant that does not rebuild the formula. SetData only normalizes the text, so FormulaDatas
    /// stays empty and IsNeedRepeat is false. CellToSheet returns a position linked to the source
    /// cell instead of a formula.
    /// </summary>
    public class CopySheetRegionFormulaInfo : FormulaInfo
    {
        public CopySheetRegionFormulaInfo(FormulaHelper formulaHelper) : base(formulaHelper)
        {

        }
        public override void SetData(CellInfo cell, Excel.Application application, Dictionary<Tuple<int, int>, CellInfo> sheetCells, ConcurrentDictionary<string, bool> dataset)
        {
            if (cell.IsHaveFormula)
            {
                this.CellFormula = cell.CellFormula;

                this.CellFormula = this.CellFormula.Replace(" ", "");
                this.CellFormula = this.CellFormula.Replace("$", "");

                CellFormulaR1C1 = cell.CellFormulaR1C1.Replace("$", "");
            }
        }

        public override WriteFormulaCellInfo CellToSheet(Excel.Worksheet savesheet, int startRow, int startColumn, ConcurrentDictionary<string, Tuple<string, int, int>> writeDic, string sheetName)
        {
            WriteFormulaCellInfo writeFormulaCellInfo = null;

            var saveRow = startRow + CellNum;
            var saveColumn = startColumn + ColumnNum;

            writeFormulaCellInfo = new WriteFormulaCellInfo();
            writeFormulaCellInfo.Row = saveRow;
            writeFormulaCellInfo.Column = saveColumn;

            // LinkRow and LinkColumn are PreCellRow + 1 and PreCellColumn + 1. Formula stays null,
            // and a record is returned even for cells without a formula.
            writeFormulaCellInfo.LinkColumn = PreCellColumn + 1;
            writeFormulaCellInfo.LinkRow = PreCellRow + 1;



            return writeFormulaCellInfo;
        }
    }



    /// <summary>
    /// Turns a whole-column reference into a bounded one: with the sheet's last used cell on row
    /// 20, A:C becomes A1:C20.
    /// </summary>
    public class ColumnRangeChangeHelper
    {
        // 定义正则表达式模式来匹配格式为abcA:abc的子字符串
        private const string pattern = @"(.+!)?[a-zA-Z]{1,3}((:[a-zA-Z]{1,3})|(\\d+))";

        private Regex regex = new Regex(pattern);

        public void MatchAndChangeInput(ref string input, Excel.Worksheet sheet)
        {
            MatchCollection matches = regex.Matches(input);
            foreach (Match match in matches)
            {
                string value = match.Value;
                string[] devide = value.Split(new char[] { ':' });
                if (devide.Length == 2)
                {
                    var start = devide[0];
                    var end = devide[1];
                    // Queried once per column range found, and every occurrence of the matched
                    // text in input is replaced.
                    int rows = sheet.UsedRange.SpecialCells(Excel.XlCellType.xlCellTypeLastCell).Row;
                    input = input.Replace(value, $"{start}1:{end}" + $"{rows}");

                }
            }

        }
    }





    /// <summary>
    /// Finds single-cell references such as B12 in formula text and resolves them against a map
    /// keyed by (row, column).
    /// </summary>
    public class CellRangeChangeHelper
    {
        // 定义正则表达式模式来匹配格式为abcA323的子字符串
        private const string pattern = @"[a-zA-Z]{1,3}[0-9]+";
        /// <summary>
        /// RepeatUnHaveDataCellHelper builds its pattern from this, and CellToRepeateHelper writes
        /// the same character literally, so the two must agree.
        /// </summary>
        public const string RepeatChar = "~";
        private Regex regex = new Regex(pattern);

        /// <summary>
        /// Returns each cell-like token in order of appearance, duplicates included.
        /// </summary>
        public List<string> GetFormulaCells(string input)
        {
            MatchCollection matches = regex.Matches(input);
            List<string> strings = new List<string>();
            foreach (Match match in matches)
            {
                string value = match.Value;
                string[] devide = value.Split(new char[] { ':' });

                //如果是范围，则直接抛弃
                if (devide.Length != 2)
                {
                    strings.Add(devide[0]);
                }

            }
            return strings;
        }

        /// <summary>
        /// Returns the CellInfo for each single-cell match found in sheetCells, in formula order. A
        /// reference missing from the map is skipped without error.
        /// </summary>
        public List<CellInfo> MatchAndChangeInput(ref string input, Dictionary<Tuple<int, int>, CellInfo> sheetCells)
        {
            MatchCollection matches = regex.Matches(input);
            List<CellInfo> cells = new List<CellInfo>();
            foreach (Match match in matches)
            {
                string value = match.Value;
                string[] devide = value.Split(new char[] { ':' });

                if (devide.Length == 2)
                {
                    var _start = devide[0];
                    var _end = devide[1];
                    var tempRanges = RangeHelper.GetRange(_start, _end);
                    var tempcellinfos = tempRanges.Select(key =>
                    {
                        if (sheetCells.TryGetValue(key, out var cellInfo))
                        {
                            return cellInfo;
                        }
                        return null;
                    }).Where(x => x!=null).ToList();

                    var tempstrs = new List<string>();
                    //是要保留的数据，已经和数据 对其相连，需要走重复
                    var retrunStr = string.Join(",", tempcellinfos.Where(x => x.IsHaveData).Select(x => x.CellAddress));
                    cells.AddRange(tempcellinfos);

                    //不需要对 数据相连，存在区域范围tempcel1infos，写入formula中

                    input = input.Replace(value, retrunStr);
                }
                else
                {
                    // The map is looked up with (row, column), so B12 becomes (12, 2).
                    var indexs = RangeHelper.GetRowAndColumnIndices(devide[0]);
                    if (sheetCells.TryGetValue(indexs, out var cellInfo))
                    {
                        cells.Add(cellInfo);
                    }
                }

            }
            return cells;
        }
    }

    public class RegionRepeateHelper
    {
        private const string pattern = @"([a-zA-Z]{1,3})([0-9]*):([a-zA-Z]{1,3})([0-9]*)";
        private const string RepeateChart = "#";
        private Dictionary<string, Tuple<string, string>> _dic = new Dictionary<string, Tuple<string, string>>();

        private string GetKey(int num)
        {
            return $"#&R&{num.ToString()}#";
        }
        private Regex regex = new Regex(pattern);
        private int Num = 1;
        public const string SheetChart = "@sheetName@";
        /// <summary>
        /// 如果含有 范围区域 返回true  
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool MatchAndChangeInput(ref string input)
        {
            bool IsHaveChange = false;
            MatchCollection matches = regex.Matches(input);

            foreach (Match match in matches)
            {
                string value = match.Value;
                if (!string.IsNullOrEmpty(value))
                {
                    LogHelper.Info($"发现区域需要记录:{value}，进行替换");

                    var tempSheetSet = "";
                    // An empty row group means a whole-column reference, so only the column gets a
                    // '$'.
                    if (string.IsNullOrEmpty(match.Groups[2].Value))
                    {
                        tempSheetSet = tempSheetSet + "$" + match.Groups[1].Value;
                    }
                    else
                    {
                        tempSheetSet = tempSheetSet + "$" + match.Groups[1].Value + "$" + match.Groups[2].Value;
                    }

                    if (string.IsNullOrEmpty(match.Groups[4].Value))
                    {
                        tempSheetSet = tempSheetSet + ":$" + match.Groups[3].Value;
                    }
                    else
                    {
                        tempSheetSet = tempSheetSet + ":$" + match.Groups[3].Value + "$" + match.Groups[4].Value;
                    }


                    // Num keeps counting across calls on one instance, so keys stay unique while
                    // _dic keeps earlier entries.
                    string tempKey = GetKey(Num++);

                    string[] devide = value.Split(new char[] { ':' });

                    string tempValue = $"{SheetChart}!" + tempSheetSet;

                    _dic.Add(tempKey, new Tuple<string, string>(value, tempValue));
                }
            }

            // Replace changes every occurrence, so a range written twice is replaced by the first
            // key. The second key then finds nothing, and the text still restores correctly.
            if (_dic.Count() > 0)
            {
                foreach (var item in _dic.Keys)
                {
                    input = input.Replace(_dic[item].Item1, item);
                }
                IsHaveChange = true;
            }
            return IsHaveChange;
        }

        /// <summary>
        /// Must be called on the same instance that masked the text, since the keys live only in
        /// _dic.
        /// </summary>
        public void RepeatBackFunction(ref string input)
        {
            if (_dic.Count() > 0)
            {
                foreach (var item in _dic.Keys)
                {
                    input = input.Replace(item, _dic[item].Item2);
                }
            }
        }
    }

    /// <summary>
    /// Same masking as RegionRepeateHelper, but the stored text keeps the range as written, with no
    /// sheet prefix or '$', so it serves as a cache key and can be shifted later.
    /// </summary>
    public class RegionRepeateOnSameSheetHelper
    {
        /// <summary>
        /// The row part allows any number of digits, so a range ending at row 1000 or higher is
        /// matched whole.
        /// </summary>
        private const string pattern = @"([a-zA-Z]{1,3})([0-9]*):([a-zA-Z]{1,3})([0-9]*)";
        private const string RepeateChart = "#";
        private Dictionary<string, Tuple<string, string>> _dic = new Dictionary<string, Tuple<string, string>>();

        private string GetKey(int num)
        {
            return $"#&R&{num.ToString()}#";
        }

        private Regex regex = new Regex(pattern);
        private int Num = 1;
        public const string SheetChart = "@sheetName@";
        /// <summary>
        /// 如果含有 范围区域 返回true  
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool MatchAndChangeInput(ref string input)
        {
            bool IsHaveChange = false;
            MatchCollection matches = regex.Matches(input);


            foreach (Match match in matches)
            {
                string value = match.Value;
                if (!string.IsNullOrEmpty(value))
                {
                    LogHelper.Info($"发现区域需要记录:{value}，进行替换");

                    var tempSheetSet = "";
                    if (string.IsNullOrEmpty(match.Groups[2].Value))
                    {
                        tempSheetSet = tempSheetSet + match.Groups[1].Value;
                    }
                    else
                    {
                        tempSheetSet = tempSheetSet + match.Groups[1].Value + match.Groups[2].Value;
                    }

                    if (string.IsNullOrEmpty(match.Groups[4].Value))
                    {
                        tempSheetSet = tempSheetSet + ":" + match.Groups[3].Value;
                    }
                    else
                    {
                        tempSheetSet = tempSheetSet + ":" + match.Groups[3].Value + match.Groups[4].Value;
                    }


                    string tempKey = GetKey(Num++);

                    string[] devide = value.Split(new char[] { ':' });

                    string tempValue = tempSheetSet ?? "";

                    _dic.Add(tempKey, new Tuple<string, string>(value, tempValue));
                }
            }

            if (_dic.Count() > 0)
            {
                foreach (var item in _dic.Keys)
                {
                    input = input.Replace(_dic[item].Item1, item);
                }
                IsHaveChange = true;
            }
            return IsHaveChange;
        }


        /// <summary>
        /// Each stored range text must be a key of cache. The cached address is resolved through
        /// application.Range, moved with Offset, and its relative address replaces the key.
        /// Example: A1:A3 with an offset of 4 rows and 1 column becomes B5:B7.
        /// </summary>
        public void RepeatBackFunction(ref string input, Excel.Application application, int offSetRow, int offSetColumn, Dictionary<string, string> cache)
        {
            if (_dic.Count() > 0)
            {
                foreach (var item in _dic.Keys)
                {
                    Excel.Range range = application.Range[cache[_dic[item].Item2]];

                    string str = range.Offset[offSetRow, offSetColumn].Address[false, false];
                    str = str.Replace("$", "");
                    input = input.Replace(item, str);
                }
            }
        }
    }

    /// <summary>
    /// Hides function names that contain a cell-like substring, such as LOG10 or ATAN2, behind keys
    /// like #&amp;F&amp;1# so later cell regexes skip them. Names such as SUM are left alone.
    /// </summary>
    public class FunctionRepeateHelper
    {
        private const string pattern = @"([A-Za-z_\d]+)\(";
        private const string RepeateChart = "#";

        private Dictionary<string, string> _dic = new Dictionary<string, string>();

        private string GetFunctionKey(int num)
        {
            return $"#&F&{num.ToString()}#";
        }

        private Regex regex = new Regex(pattern);
        private Regex cellRegex = new Regex(@"[a-zA-Z]{1,3}[0-9]+");
        private int FunctionNum = 1;
        public void MatchAndChangeInput(ref string input)
        {
            MatchCollection matches = regex.Matches(input);

            foreach (Match match in matches)
            {
                // Group 1 is the name before '('. IsMatch looks for a cell pattern anywhere in it,
                // not across the whole name.
                string value = match.Groups[1].Value;
                if (!string.IsNullOrEmpty(value) && cellRegex.IsMatch(value))
                {
                    LogHelper.Info($"发现会被后续错误匹配的公式:{value}，进行替换");
                    string tempKey = GetFunctionKey(FunctionNum++);
                    _dic.Add(tempKey, value);
                }
            }

            if (_dic.Count() > 0)
            {
                foreach (var item in _dic.Keys)
                {
                    input = input.Replace(_dic[item], item);
                }
            }
        }

        /// <summary>
        /// Restores the names, so it must run on the same instance that called MatchAndChangeInput.
        /// </summary>
        public void RepeatBackFunction(ref string input)
        {
            if (_dic.Count() > 0)
            {
                foreach (var item in _dic.Keys)
                {
                    input = input.Replace(item, _dic[item]);
                }
            }
        }
    }

    /// <summary>
    /// Wraps every cell-like token in '~' markers, so A1+B22 becomes ~A1~+~B22~.
    /// </summary>
    public class CellToRepeateHelper
    {

        // 定义正则表达式模式来匹配格式为abcA323的子字符串
        public const string pattern = @"[a-zA-Z]{1,3}[0-9]+";

        private Regex regex = new Regex(pattern);
        private string replacement = "~$0~";//替换规则，$0表示整个匹配的字符串
        public void MatchAndChangeInput(ref string input)
        {
            input = regex.Replace(input, replacement);
        }
    }

    /// <summary>
    /// Deletes '~...~' markers with one to ten characters between the tildes, together with one
    /// comma before them. Example: SUM(D4,~C9~) becomes SUM(D4).
    /// </summary>
    public class RepeatUnHaveDataCellHelper
    {
        private Regex regex;
        private string pattern = ",{0,1}" + CellRangeChangeHelper.RepeatChar + ".{1,10}?" + CellRangeChangeHelper.RepeatChar;
        public RepeatUnHaveDataCellHelper()
        {
            regex = new Regex(pattern);
        }


        public void MatchAndChangeInput(ref string input)
        {
            MatchCollection matches = regex.Matches(input);
            foreach (Match match in matches)
            {
                // Each matched text is removed everywhere in input, so repeated markers go in one
                // pass.
                string value = match.Value;
                input = input.Replace(value, "");
            }
        }
    }
}
