/*
 * Indexes a worksheet's used range and the current selection, then decides how the formulas inside
 * the selection are reproduced when the selection is saved elsewhere. BuildVisitedDic must run
 * first: it fills the shared FormulaInfoData with cell lists, visited addresses and maps from
 * sheet rows and columns to grid positions. InitFormula then scans the selected cells' formulas.
 * It rejects selections that reference another sheet and drops formulas that point at missing
 * external files. If fewer than 1200 formulas remain, it passes them to CheckCellFormulas, which
 * picks FormulaHelper or SheetCopyFormulaHelper by whether every reference stays inside the
 * selection. SaveToSheet delegates to that chosen helper.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Office.Interop.Excel;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

namespace WordVstoTest.Unities
{

    public class FormulaHelperNew
    {
        /// <summary>
        /// Shared state that BuildVisitedDic fills and InitFormula and CheckInSelectedRange read;
        /// the helper chosen in CheckCellFormulas receives this same instance.
        /// </summary>
        private FormulaInfoData Data = new FormulaInfoData();

        private FormulaRegionHelper _formulaRegionHelper = new FormulaRegionHelper();

        private CellRangeChangeHelper _cellRangeChangeHelper = new CellRangeChangeHelper();

        /// <summary>
        /// Both ranges are kept from BuildVisitedDic so CheckInSelectedRange can test formula
        /// regions against them; the selection is stored as passed in, before it is narrowed to the
        /// used range.
        /// </summary>
        private Range _selectCellRange;
        private Range _usedCellRange;

        /// <summary>
        /// Null until CheckCellFormulas runs; SaveToSheet calls through it.
        /// </summary>
        private FormulaHelper _formulaHelper;

        /// <summary>
        /// 缓存逻辑
        /// 对于所有相同的拷贝区域 在Sheet中的UsedRange相同 则缓存所有的逻辑
        /// 将整个Sheet的使用区域处理为完整的坐标
        /// 1。对于有区域重叠的，1使用公式作为，2返回提示
        /// 对于有些区域非重叠问题，会出现大量计算公式的情形，
        /// </summary>
        /// <param name="selectCellRange"></param>
        /// <param name="sheet"></param>
        public void BuildVisitedDic(Range selectCellRange, Worksheet sheet, Microsoft.Office.Interop.Excel.Application application, out string limitedAddress)
        {
            LogHelper.Info(string.Concat("BuildVisitedDic Start", DateTime.Now.ToString("mm:ss fff")));
            _selectCellRange = selectCellRange;
            HashSet<int> rowSet = new HashSet<int>();
            HashSet<int> columnSet = new HashSet<int>();
            var usedRangeInfo = new CopyRangeInfo();

            var cellInfos = FormulaHelper.GetCellInfos(sheet.UsedRange, usedRangeInfo, false);
            _usedCellRange = sheet.UsedRange;
            StringBuilder contentStr = new StringBuilder();


            cellInfos.ForEach(cell =>
            {
                // Each used cell's value is bracketed and appended, and the string's hash goes to
                // Data.HashCode, so used ranges with the same values in the same order get the
                // same code.
                object o = Convert.ToString(cell.CellValue);
                Data.UsedRangeCells.Add(cell);
                contentStr.Append($"[{o}]");
            });
            Data.HashCode = contentStr.ToString().GetHashCode();
            LogHelper.Info($"{sheet.Name} {sheet.UsedRange.Address[ReferenceStyle: XlReferenceStyle.xlA1]} - [{Data.HashCode}]");

            //获取左上角信息（当选择的是多区域时  以第一个为准）
            int rindex = 0;
            int cindex = 0;
            int minRow = 1;
            int minColumn = 1;
            // These become the origin that the grid indices below are measured from.
            if (selectCellRange.Cells.Count > 0)
            {
                Range Cell1 = selectCellRange.Cells[1];
                minRow = Cell1.Row;
                minColumn = Cell1.Column;
            }

            // Keys are (row, column); ToDictionary throws if GetCellInfos returned two entries for
            // one position.
            Data.SheetCellInfoDic = cellInfos.ToDictionary(x => new Tuple<int, int>(x.Row, x.Column), u => u);

            LogHelper.Info("BuildSheetDicVisitedDic 分析整个Sheet UsedRange");
            LogHelper.Info($"BuildSheetDicVisitedDic 分析选择区域{selectCellRange.Address[ReferenceStyle: XlReferenceStyle.xlA1]}");

            //求取共同单元格区域

            var tmpCommonRange = WordHelper.RetryFunc(() => application.Intersect(selectCellRange, sheet.UsedRange), "进行整体区域取并集!");
            // When the intersection is null the selection is used unchanged; otherwise only its
            // part inside the used range is indexed and reported through limitedAddress.
            if (tmpCommonRange != null)
            {
                selectCellRange = tmpCommonRange;
            }

            LogHelper.Info($"BuildSheetDicVisitedDic 起始Index{rindex}:{cindex}");

            List<CellInfo> cellinfos = new List<CellInfo>();

            limitedAddress = selectCellRange.AddressLocal[ReferenceStyle: XlReferenceStyle.xlA1];//拷贝的地址范围

            // A multi-area address is comma-separated, so each area is read on its own and its
            // cells are appended in address order.
            selectCellRange.AddressLocal[ReferenceStyle: XlReferenceStyle.xlA1].Split(',')
                .ToList().ForEach(strRange =>
                {
                    LogHelper.Info($"BuildVisitedDic 开始解析{strRange} 信息");
                    var infos = FormulaHelper.GetCellInfos(sheet.Range[strRange], usedRangeInfo, false);

                    cellinfos.AddRange(infos);
                });

            // Min throws when no cells were collected.
            int minCellRow = cellinfos.Min(x => x.Row);
            int minCellColumn = cellinfos.Min(x => x.Column);
            // Example: the selection starts at row 3 and the first indexed cell is on row 5, so
            // row numbering starts at 2.
            rindex = minCellRow - minRow;
            cindex = minCellColumn - minColumn;
            LogHelper.Info($"BuildVisitedDic GetData From Cells{DateTime.Now.ToString("mm:ss fff")}");

            cellinfos.ForEach(cellinfo =>
            {
                rowSet.Add(cellinfo.Row);
                columnSet.Add(cellinfo.Column);
            });
            LogHelper.Info($"BuildVisitedDic SetDic From Parallel{DateTime.Now.ToString("mm:ss fff")}");

            // Distinct rows get consecutive numbers in ascending order, so gaps collapse: with a
            // start of 2 and rows {5, 7, 8}, 5 maps to 2, 7 to 3 and 8 to 4; columns follow the
            // same rule.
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
            // Counts every column between the lowest and highest, including skipped ones, so it
            // can exceed ColumnIndexDic.Count for multi-area selections.
            Data.DataColumn = columnSet.Max() - columnSet.Min() + 1;

            LogHelper.Info($"BuildVisitedDic 计算完当前行列序列  需要处理单元格数为：{cellinfos.Count()}");

            // The parallel pass only writes concurrent dictionaries and reads the row and column
            // maps finished above; if an address repeats, TryAdd keeps whichever entry arrives
            // first.
            cellinfos.AsParallel().ForAll(cellinfo =>
            {
                Data.VisitedSet.TryAdd(cellinfo.CellAddress, true);

                Data.CellIndexDic.TryAdd(Tuple.Create(cellinfo.Row, cellinfo.Column), cellinfo.CellIndex);
                Data.DataDic.TryAdd(cellinfo.CellAddress, Tuple.Create(Data.RowIndexDic[cellinfo.Row], Data.ColumnIndexDic[cellinfo.Column]));
            });

            Data.CellInfos = cellinfos;

            LogHelper.Info("BuildVisitedDic End" + DateTime.Now.ToString("mm:ss fff"));
        }

        /// <summary>
        /// 根据公式内容 等得 到所有 公式单元格 有公式的单元格
        /// 将存在的公式单元格加入到  unit字典
        /// 遍历所有的公式单元格 构造公式执行顺序
        /// </summary>
        /// <remarks>因为涉及到重建sheet的问题 数据层次上、只能是缓存 因为指针丢失的问题 应该做处理</remarks>
        public bool InitFormula(string activeSheetName, Microsoft.Office.Interop.Excel.Application application, out bool isHaveFormula)
        {

            //活动Sheet名称
            ConcurrentDictionary<string, bool> sheetName = new ConcurrentDictionary<string, bool>();
            // Worker threads below only ever set this to false; the returned value reports whether
            // the selection's formulas can be handled.
            Boolean dataCheck = true;//数据结构检查
            ConcurrentDictionary<string, bool> fileDic = new ConcurrentDictionary<string, bool>();
            // Group 2 is the sheet name before '!': either a quoted name, where two quotes stand
            // for one, or a run of word and CJK characters; an empty match is skipped.
            Regex regex = new Regex(@"(\(|\+|\-|\=|\*|\/)?('(?:[^']|'')+'|[\u4e00-\u9fa5\w]*)!");
            // Quoted names ending in xla are not counted as sheets; they are checked as files
            // further down.
            Regex otherFileRegex = new Regex(@"'(.*xla)'");
            if (!string.IsNullOrEmpty(activeSheetName))
            {
                // Because the active sheet is already present, any formula that names a different
                // sheet raises the count above one.
                sheetName.GetOrAdd(activeSheetName, true);
            }
            ConcurrentBag<CellInfo> needAddForlumas = new ConcurrentBag<CellInfo>();
            // If a cell throws while its formula is parsed, it is logged and left out of
            // needAddForlumas.
            Data.CellInfos.Where(x => x.IsHaveFormula).ToList().AsParallel().ForAll(x =>
            {
                try
                {
                    var match = regex.Matches(x.CellFormula);
                    foreach (Match m in match)
                    {
                        string name = m.Groups[2].Value;
                        if (name.StartsWith("'"))
                        {
                            if (otherFileRegex.IsMatch(name))
                            {
                                continue;
                            }
                            // Example: 'It''s' becomes It's after the outer quotes are stripped
                            // and doubled quotes are unescaped.
                            name = name.Substring(1, name.Length - 2).Replace("''", "'");
                        }
                        if (!string.IsNullOrEmpty(name))
                        {
                            sheetName.TryAdd(name, true);
                        }
                    }

                    // Checked after every formula, so one cross-sheet reference anywhere fails the
                    // whole selection.
                    if (sheetName.Count() > 1)
                    {
                        dataCheck = false;
                        LogHelper.Info($"构建公式发现数据区域存在异常sheet Count:{sheetName.Count()} sheetNames:{String.Join(",", sheetName.Keys)}");
                    }
                    var otherFileMatche = otherFileRegex.Matches(x.CellFormula);
                    foreach (Match m in otherFileMatche)
                    {
                        var fileName = m.Groups[0].Value;
                        bool fileIsExist;
                        if (!fileDic.TryGetValue(fileName, out fileIsExist))
                        {
                            // Results are cached per matched text; a match containing .xla is then
                            // treated as present whatever File.Exists returned.
                            fileIsExist = File.Exists(fileName);

                            if (fileName.ToLower().Contains(".xla"))
                            {
                                fileIsExist = true;
                            }
                            fileDic.TryAdd(fileName, fileIsExist);
                        }
                        if (!fileIsExist)
                        {
                            LogHelper.Info(x.CellAddress + " 公式存在外部文件" + fileName + " 不存在");
                            // Clearing the flag on the shared CellInfo keeps this cell out of
                            // needAddForlumas.
                            x.IsHaveFormula = false;
                        }
                    }

                    if (x.IsHaveFormula)
                    {
                        needAddForlumas.Add(x);
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Info("并行操作 设置公式项出现异常 " + x.CellAddress + " " + e.Message);
                }
            });

            // With a cross-sheet reference or no remaining formulas, isHaveFormula is false; with
            // 1200 or more it stays true but the method returns false; only the remaining case
            // runs CheckCellFormulas and returns true.
            isHaveFormula = true;
            if (dataCheck && needAddForlumas.Count() > 0)
            {
                if (needAddForlumas.Count() < 1200)
                {
                    CheckCellFormulas(needAddForlumas, application);
                }
                else
                {
                    isHaveFormula = true;
                    dataCheck = false;
                    LogHelper.InfoDebug($"当前选中区域 由于公式数据过大，作为值拷贝");
                }
            }
            else
            {
                isHaveFormula = false;
            }

            return dataCheck;
        }

        private void CheckCellFormulas(ConcurrentBag<CellInfo> needAddForlumas, Microsoft.Office.Interop.Excel.Application application)
        {
            // A single formula with a reference outside the selection switches every formula to
            // SheetCopyFormulaHelper; the chosen helper then processes them and is kept for
            // SaveToSheet.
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
        /// 先检查 公式是否在指定的范围内 两种匹配一个是使用obj.xx的模式  
        /// 一个是完全使用字母 + 数字 的方式 根据字母 + 前缀是否存在 判断是否超出范围
        /// unionDataRange 考虑不相连的区域的问题 
        /// </summary>
        /// <param name="cellFormula"></param>
        /// <param name="application"></param>
        /// <returns></returns>
        private bool CheckInSelectedRange(string cellFormula, Microsoft.Office.Interop.Excel.Application application)
        {
            // Removing spaces and $ makes A$1:$B$2 and A1:B2 give the same region text and cache
            // key.
            cellFormula = cellFormula.Replace(" ", "");
            cellFormula = cellFormula.Replace("$", "");
            var regionRange = _formulaRegionHelper.MatchAndChangeInput(cellFormula);
            Range dataRange = null;
            bool result = true;
            regionRange.ForEach(x =>
            {
                Range range = null;

                // range is set by CommonHelper.UnionDataRange from the region text x; dataRange is
                // passed by reference on every iteration.
                CommonHelper.UnionDataRange(application, ref dataRange, x, ref range);
                // Only regions that passed the check below are cached, so a cached region is not
                // intersected again.
                if (Data.IntersectRangeCache.ContainsKey(x))
                {
                    result = result;
                    return;
                }

                var intersectRange = application.Intersect(range, _usedCellRange);
                Range tr = intersectRange == null ? null : application.Intersect(intersectRange, _selectCellRange);
                // A region counts as inside when its part within the used range equals its part
                // within both the used range and the selection; a region wholly outside the used
                // range gives null and fails.
                if (intersectRange != null && tr != null && intersectRange.AddressLocal == tr.AddressLocal)
                {
                    Data.IntersectRangeCache.Add(x, intersectRange.AddressLocal);
                    result = result;
                }
                else
                {
                    result = false;
                }
            });
            if (result)
            {
                List<string> cells = _cellRangeChangeHelper.GetFormulaCells(cellFormula);
                // Every cell address that GetFormulaCells returns must also be one of the
                // selection's visited cells.
                result = !cells.Any(cell => !Data.VisitedSet.ContainsKey(cell));
            }
            return result;
        }

        /// <summary>
        /// 保存到其他Sheet
        /// </summary>
        /// <param name="savesheet"></param>
        /// <param name="startCell"></param>
        /// <param name="savedinfo"></param>
        /// <param name="fromworkSheet"></param>
        /// <param name="workbook"></param>
        public void SaveToSheet(Worksheet savesheet, Range startCell, WordHelper.SelectRangeInfo savedinfo, Worksheet fromworkSheet, Workbook workbook)
        {
            // InitFormula must have reached CheckCellFormulas first, since _formulaHelper is only
            // assigned there.
            _formulaHelper.SaveToSheet(savesheet, startCell, savedinfo, fromworkSheet, workbook);
        }
    }
}
