/*
 * Prepares an Excel selection so its formulas can be carried over. BuildVisitedDic reads the used
 * range and the selected cells into the shared FormulaInfoData, recording a content hash, every
 * selected address and a compacted row/column position for each cell. InitFormula scans the
 * selected formulas for sheet prefixes and add-in file references. When the formulas stay on one
 * sheet and number fewer than 1200, it picks a formula helper by testing whether every reference
 * falls inside the selection. SaveToSheet delegates to that helper, so the calls must run in the
 * order BuildVisitedDic, InitFormula, SaveToSheet.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Excel;

namespace WordVstoTest.Unities
{
    public class FormulaHelperNew
    {
        /// <summary>
        /// Filled here and handed to whichever formula helper CheckCellFormulas creates.
        /// </summary>
        FormulaInfoData Data = new FormulaInfoData();

        /// <summary>
        /// Holds the selection as passed in, before it is clipped to the used range;
        /// CheckInSelectedRange tests references against this unclipped area.
        /// </summary>
        Range _selectCellRange;
        Range _usedCellRange;
        /// <summary>
        /// Only CheckCellFormulas assigns this, so SaveToSheet depends on InitFormula having
        /// reached that step.
        /// </summary>
        FormulaHelper _formulaHelper;
        FormulaRegionHelper _formulaRegionHelper = new FormulaRegionHelper();
        CellRangeChangeHelper _cellRangeChangeHelper = new CellRangeChangeHelper();

        /// <summary>
        /// limitedAddress receives the local A1 address of the selection after it has been clipped
        /// to the used range.
        /// </summary>
        public void BuildVisitedDic(Range selectCellRange, Worksheet sheet, Application application, out string limitedAddress)
        {
            LogHelper.Info("BuildVisitedDic Start" + DateTime.Now.ToString("mm:ss fff"));
            _selectCellRange = selectCellRange;
            HashSet<int> rowSet = new HashSet<int>();
            HashSet<int> columnSet = new HashSet<int>();

            CopyRangeInfo usedRangeInfo = new CopyRangeInfo();

            var cellinfos = FormulaHelper.GetCellInfos(sheet.UsedRange, usedRangeInfo, false);
            _usedCellRange = sheet.UsedRange;


            StringBuilder contentStr = new StringBuilder();
            cellinfos.ForEach(cell =>
            {
                object cellText = Convert.ToString(cell.CellValue);
                Data.UsedRangeCells.Add(cell);

                // Wrapping each value in brackets keeps cell boundaries in the hash: values
                // "1","23" give "[1][23]", which differs from "12","3" giving "[12][3]".
                contentStr.Append(string.Format("[{0}]", cellText));
            });
            Data.HashCode = contentStr.ToString().GetHashCode();
            LogHelper.Info(string.Format("{0} {1} - [{2}]", sheet.Name, sheet.UsedRange.Address[Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value], Data.HashCode));


            int rindex = 0, cindex = 0;
            int startrowindex = 1, startcolumnindex = 1;
            // The first cell of the unclipped selection is the origin from which the compacted
            // indices are offset.
            if (selectCellRange.Cells.Count > 0)
            {
                var firstcell = selectCellRange.Cells[1];
                startrowindex = firstcell.Row;
                startcolumnindex = firstcell.Column;
            }

            // Keys are (row, column); ToDictionary throws if two infos share a cell.
            Data.SheetCellInfoDic = cellinfos.ToDictionary(x => new Tuple<int, int>(x.Row, x.Column), u => u);

            LogHelper.Info("BuildSheetDicVisitedDic 分析整个Sheet UsedRange");
            LogHelper.Info("BuildSheetDicVisitedDic 分析选择区域" + selectCellRange.Address[Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value]);

            // Clipping to the used range limits the scan to cells with content; when there is no
            // overlap the original selection is kept.
            var intersectCheckRange = WordHelper.RetryFunc(() => application.Intersect(selectCellRange, sheet.UsedRange), "进行整体区域取并集!");
            if (intersectCheckRange != null)
            {
                selectCellRange = intersectCheckRange;
            }
            LogHelper.Info($"BuildSheetDicVisitedDic 起始Index{rindex}:{cindex}");

            List<CellInfo> selectedCellInfos = new List<CellInfo>();
            limitedAddress = selectCellRange.AddressLocal[Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value];
            // A multi-area selection gives a comma-separated address. Each area is read separately
            // and appended, so a cell in overlapping areas can appear more than once.
            string[] strRanges = selectCellRange
                .AddressLocal[Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value]
                .Split(',');
            strRanges.ToList().ForEach(strRange =>
            {
                LogHelper.Info("BuildVisitedDic 开始解析" + strRange + " 信息");
                var item = sheet.Range[strRange];
                var areaCellInfos = FormulaHelper.GetCellInfos(item, usedRangeInfo, false);
                selectedCellInfos.AddRange(areaCellInfos);

            });

            // Min throws on an empty list, so the clipped selection must yield at least one cell.
            int cellrow = selectedCellInfos.Min(x => x.Row);
            int cellColumn = selectedCellInfos.Min(x => x.Column);

            // A selection starting at B3 with data starting at D5 gives rindex = 5 - 3 = 2 and
            // cindex = 4 - 2 = 2.
            rindex = cellrow - startrowindex;
            cindex = cellColumn - startcolumnindex;


            LogHelper.Info("BuildVisitedDic GetData From Cells" + DateTime.Now.ToString("mm:ss fff"));
            selectedCellInfos.ForEach(cellinfo =>
            {
                rowSet.Add(cellinfo.Row);
                columnSet.Add(cellinfo.Column);
            });

            LogHelper.Info("BuildVisitedDic SetDic From Parallel" + DateTime.Now.ToString("mm:ss fff"));
            // Rows are numbered consecutively in sheet order from rindex, closing gaps: rows 5, 7,
            // 8 with rindex 2 map to 2, 3, 4.
            rowSet.OrderBy(x => x).Distinct().ToList().ForEach(row =>
            {
                Data.RowIndexDic.Add(row, rindex);
                rindex++;
            });
            columnSet.OrderBy(x => x).Distinct().ToList().ForEach(column =>
            {
                Data.ColumnIndexDic.Add(column, cindex);
                cindex++;
            });
            // Unlike ColumnIndexDic, this span counts gaps: columns 2 and 4 give DataColumn 3 but
            // only two index entries.
            Data.DataColumn = columnSet.Max() - columnSet.Min() + 1;

            LogHelper.Info($"BuildVisitedDic 计算完当前行列序列  需要处理单元格数为：{selectedCellInfos.Count()}");

            // Runs in parallel, writing only to concurrent dictionaries and reading row/column
            // maps that are already complete; TryAdd keeps the first entry when a cell repeats.
            selectedCellInfos.AsParallel().ForAll(cellinfo =>
            {
                Data.VisitedSet.TryAdd(cellinfo.CellAddress, true);
                Data.CellIndexDic.TryAdd(new Tuple<int, int>(cellinfo.Row, cellinfo.Column), cellinfo.CellIndex);
                Data.DataDic.TryAdd(cellinfo.CellAddress, new Tuple<int, int>(Data.RowIndexDic[cellinfo.Row], Data.ColumnIndexDic[cellinfo.Column]));

            });
            Data.CellInfos = selectedCellInfos;
            LogHelper.Info("BuildVisitedDic End" + DateTime.Now.ToString("mm:ss fff"));
        }

        /// <summary>
        /// The return value and isHaveFormula together tell the caller whether and how formulas are
        /// carried over; see the outcomes traced below.
        /// </summary>
        public bool InitFormula(string activeSheetName, Application application, out bool isHaveFormula)
        {
            // The active sheet is seeded into this set. All parallel iterations share it, so each
            // count test sees the names gathered from every cell processed so far.
            ConcurrentDictionary<string, bool> sheetName = new ConcurrentDictionary<string, bool>();
            bool dataCheck = true;
            var fileDic = new ConcurrentDictionary<String, bool>();

            // Group 2 is the sheet prefix before '!', either quoted (with inner quotes doubled) or
            // a run of word or CJK characters; group 1 is an optional preceding operator or
            // parenthesis.
            Regex regex = new Regex(@"(\(|\+|\-|\=|\*|\/)?('(?:[^']|'')+'|[\u4e00-\u9fa5\w]*)!");
            // The whole match, quotes included, serves as the file key below.
            Regex otherFileRegex = new Regex(@"'(.*xla)'");

            if (!string.IsNullOrEmpty(activeSheetName))
            {
                sheetName.GetOrAdd(activeSheetName, true);
            }
            var needAddForlumas = new ConcurrentBag<CellInfo>();

            // A cell reaches needAddForlumas only if it still has a formula after the file checks
            // and raised no exception.
            Data.CellInfos.Where(x => x.IsHaveFormula).ToList().AsParallel().ForAll((x) =>
            {
                try
                {
                    MatchCollection matchs = regex.Matches(x.CellFormula);
                    foreach (Match item in matchs)
                    {
                        string name = item.Groups[2].Value;
                        if (name.StartsWith("'"))
                        {
                            if (otherFileRegex.IsMatch(name))
                            {
                                continue;
                            }
                            // Strips the outer quotes and undoes the doubling: 'My ''Data'''
                            // becomes My 'Data'.
                            name = name.Substring(1, name.Length - 2).Replace("''", "'");
                        }
                        if (!string.IsNullOrEmpty(name))
                        {
                            sheetName.TryAdd(name, true);
                        }
                    }
                    // When an active sheet is given, any reference to another sheet makes two
                    // names. dataCheck is only ever set to false, so concurrent writes agree.
                    if (sheetName.Count() > 1)
                    {
                        dataCheck = false;
                        LogHelper.Info($"构建公式发现数据区域存在异常sheet Count:{sheetName.Count()} sheetNames:{string.Join(",", sheetName.Keys)}");
                    }
                    var fileMatch = otherFileRegex.Matches(x.CellFormula);
                    foreach (Match item in fileMatch)
                    {
                        string fileKey = item.Groups[0].Value;
                        bool fileIsExist;

                        // Existence is worked out once per distinct key and cached for later
                        // cells; any key containing .xla counts as existing whatever File.Exists
                        // returned.
                        if (!fileDic.TryGetValue(fileKey, out fileIsExist))
                        {
                            fileIsExist = File.Exists(fileKey);

                            if (fileKey.ToLower().Contains(".xla"))
                            {
                                fileIsExist = true;
                            }
                            fileDic.TryAdd(fileKey, fileIsExist);
                        }
                        if (!fileIsExist)
                        {
                            LogHelper.Info(x.CellAddress + " 公式存在外部文件" + fileKey + " 不存在");
                            // Clearing the flag drops this cell from formula handling.
                            x.IsHaveFormula = false;
                        }

                    }
                    if (x.IsHaveFormula)
                    {
                        needAddForlumas.Add(x);
                    }

                }
                catch (Exception ex)
                {
                    LogHelper.Info("并行操作 设置公式项出现异常 " + x.CellAddress + " " + ex.Message);
                }
            });
            // Traced outcomes: no usable formulas returns true with isHaveFormula false; a
            // multi-sheet reference returns false with isHaveFormula false; 1200 or more formulas
            // returns false with isHaveFormula true, logged as a value copy; otherwise a helper
            // processes the formulas and the method returns true.
            isHaveFormula = true;
            if (dataCheck && needAddForlumas.Count() > 0)
            {
                if (needAddForlumas.Count() < 1200)
                {
                    CheckCellFormulas(needAddForlumas, application);
                }
                else{
                    isHaveFormula = true;
                    dataCheck = false;
                    LogHelper.InfoDebug("当前选中区域 由于公式数据过大，作为值拷贝");
                }
            }
            else
            {
                isHaveFormula = false;
            }


            return dataCheck;
        }

        /// <summary>
        /// The helper is chosen once for the whole batch: the default FormulaHelper only if every
        /// formula stays inside the selection, otherwise SheetCopyFormulaHelper; Any stops at the
        /// first formula outside.
        /// </summary>
        private void CheckCellFormulas(ConcurrentBag<CellInfo> needAddForlumas, Application application)
        {

            bool anyOutsideSelection = needAddForlumas.Any(x => !CheckInSelectedRange(x.CellFormula, application));

            if (!anyOutsideSelection)
            {
                _formulaHelper = new FormulaHelper(Data);
                LogHelper.Info("区域内公式 都在范围内，使用默认模式！");
            }
            else
            {
                _formulaHelper = new SheetCopyFormulaHelper(Data);
                LogHelper.Info("区域内公式 并不都在范围内，使用创建sheet模式！");
            }

            _formulaHelper.OperationFormulas(needAddForlumas, application);
        }

        /// <summary>
        /// A formula is inside when each colon range it names meets the used range with its used
        /// part wholly within the selection, and each cell from GetFormulaCells is a key of
        /// VisitedSet.
        /// </summary>
        private bool CheckInSelectedRange(string cellFormula, Application application)
        {
            // The range pattern allows neither spaces nor $, so $A$1:$B$2 must become A1:B2 before
            // matching.
            cellFormula = cellFormula.Replace(" ", "");
            cellFormula = cellFormula.Replace("$", "");

            var matchResut = _formulaRegionHelper.MatchAndChangeInput(cellFormula);
            Range fullDataRange = null;
            bool result = true;
            matchResut.ForEach(x =>
            {
                Range referencedRange = null;
                //区域并集
                CommonHelper.UnionDataRange(application, ref fullDataRange, x, ref referencedRange);
                // Only tokens that passed are cached, so a failing token is retested for each
                // formula.
                if (Data.IntersectRangeCache.ContainsKey(x))
                {
                    return;
                }

                var usedPart = application.Intersect(referencedRange, _usedCellRange);
                if (usedPart == null)
                {
                    result = false;
                    // return only leaves this lambda; the remaining tokens are still checked and
                    // cached.
                    return;
                }
                var selectedPart = application.Intersect(usedPart, _selectCellRange);
                // Equal addresses mean intersecting with the selection removed nothing, so the
                // used part lies wholly inside it.
                if (selectedPart != null && usedPart.Address[Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value] == selectedPart.Address[Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value])
                {
                    Data.IntersectRangeCache.Add(x, usedPart.Address[Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value]);
                }
                else
                {
                    result = false;
                }

            });

            // Single-cell references are checked only after all ranges have passed.
            if (result)
            {
                var cellrefrence = _cellRangeChangeHelper.GetFormulaCells(cellFormula);
                result = !cellrefrence.Any(cell => !Data.VisitedSet.ContainsKey(cell));
            }


            return result;
        }

        public void SaveToSheet(Worksheet savesheet, Range startCell, WordHelper.SelectRangeInfo savedinfo, Microsoft.Office.Interop.Excel.Worksheet fromworkSheet, Workbook workbook)
        {
            _formulaHelper.SaveToSheet(savesheet, startCell, savedinfo, fromworkSheet, workbook);
        }
    }

    public class FormulaRegionHelper
    {
        /// <summary>
        /// Matches row ranges such as "3:5" and column or cell ranges such as "A:C" or "A1:B20". It
        /// allows at most three letters and any number of digits per side.
        /// </summary>
        private const string pattern = @"[0-9]+:[0-9]+|[a-zA-Z]{1,3}[0-9]*:[a-zA-Z]{1,3}[0-9]*";

        Regex regex = new Regex(@"[0-9]+:[0-9]+|[a-zA-Z]{1,3}[0-9]*:[a-zA-Z]{1,3}[0-9]*");
       
        public FormulaRegionHelper()
        {
           
        }

        /// <summary>
        /// Returns each match in order of appearance with duplicates kept: SUM(A1:B2)+C3:C4 gives
        /// A1:B2 and C3:C4.
        /// </summary>
        public List<string> MatchAndChangeInput(string input)
        {
            MatchCollection matchCollection = regex.Matches(input);
            var finalStr = new List<string>();
            foreach (Match match in matchCollection)
            {
                finalStr.Add(match.Value);

            }
            return finalStr;

        }

    }
    /// <summary>
    /// Shared state written by FormulaHelperNew and passed to the formula helper constructors.
    /// </summary>
    public class FormulaInfoData
    {
        public List<CellInfo> CellInfos { get; set; }
        public List<CellInfo> UsedRangeCells { get; set; } = new List<CellInfo>();
        /// <summary>
        /// Hash of the bracketed used-range values; equal contents give equal hashes within one
        /// process.
        /// </summary>
        public int HashCode;

        public Dictionary<Tuple<int, int>, CellInfo> SheetCellInfoDic = new Dictionary<Tuple<int, int>, CellInfo>();
        /// <summary>
        /// Addresses of the selected cells; every value is true, so it serves as a thread-safe set.
        /// </summary>
        public ConcurrentDictionary<string, bool> VisitedSet = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Maps a sheet row to its compacted row index.
        /// </summary>
        public Dictionary<int, int> RowIndexDic = new Dictionary<int, int>();

        public Dictionary<int, int> ColumnIndexDic = new Dictionary<int, int>();

        /// <summary>
        /// Maps the (row, column) of each selected cell to its CellIndex.
        /// </summary>
        public ConcurrentDictionary<Tuple<int, int>, int> CellIndexDic = new ConcurrentDictionary<Tuple<int, int>, int>();

        public int DataColumn = 0;
        /// <summary>
        /// Maps a cell address to its (compacted row, compacted column) pair.
        /// </summary>
        public ConcurrentDictionary<string, Tuple<int, int>> DataDic = new ConcurrentDictionary<string, Tuple<int, int>>();

        /// <summary>
        /// Maps a formula's range token to the A1 address of its used part once that part is found
        /// inside the selection.
        /// </summary>
        public Dictionary<string, string> IntersectRangeCache = new Dictionary<string, string>();
    }
}
