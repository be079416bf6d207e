/*
 * Models one formula cell of a source sheet and rewrites its formula so it can be rebuilt on a
 * save sheet. SetData normalizes the formula, and GetPrecedents tokenizes it with the helpers from
 * RangeChange.cs, turning each referenced cell into a FormulaData and wrapping single addresses in
 * ~ markers. SaveToSheet then places the values of precedents that still need writing, sharing the
 * parent FormulaHelper's SaveDic so each source address gets one write location. CellToSheet
 * finally swaps the markers for write addresses and restores region keys shifted to the new
 * position, so it must follow SetData on the same instance.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using WordVstoTest.Model;

namespace WordVstoTest.Unities
{
    public class FormulaInfo
    {

        public string CellFormula { get; set; }

        public string CellFormulaR1C1 { get; set; }

        public bool IsHaveFormula { get; set; }

        public object CellValue { get; set; }

        public int CellLenght { get; set; }

        public int CellNum { get; set; }


        public int ColumnNum { get; set; }

        public int CellIndex { get; set; }

        /// <summary>
        /// True while at least one precedent still has to be written by SaveToSheet; false when
        /// FormulaDatas is empty.
        /// </summary>
        public bool IsNeedRepeat { get { return FormulaDatas.Any(x => x.IsNeedRepeat); } }

        public string CellAddress { get; set; }


        /// <summary>
        /// PreCellRow and PreCellColumn give the cell's source position: CellToSheet subtracts them
        /// from the target position to shift region references, and CopySheetRegionFormulaInfo
        /// turns them into a 1-based link.
        /// </summary>
        public int PreCellRow { get; set; }


        public int PreCellColumn { get; set; }

        public List<FormulaData> FormulaDatas { get; set; } = new List<FormulaData>();

        /// <summary>
        /// Supplies the shared SaveDic, DataDic and IntersectRangeCache.
        /// </summary>
        protected FormulaHelper _parentHelper;

        /// <summary>
        /// Set by GetPrecedents and read by CellToSheet; it holds the table for the region keys
        /// inserted into CellFormula, so both steps must run on the same instance.
        /// </summary>
        public RegionRepeateOnSameSheetHelper _regionRepeateOnSameSheetHelper { get; set; }


        /// <summary>
        /// Shared with the parent helper and keyed by source cell address, so a precedent saved by
        /// one FormulaInfo is reused by the others instead of taking a new column.
        /// </summary>
        protected Dictionary<string, FormulaData> _savedDic;

        // 存储已经保存的单元格的内容和对应的地址的字典
        public ConcurrentDictionary<string, Tuple<int, int>> _dataDic;

        public FormulaInfo(FormulaHelper formulaHelper)
        {
            _parentHelper = formulaHelper;
            _savedDic = formulaHelper.SaveDic;
            _dataDic = formulaHelper.DataDic;
        }

        public virtual void SetData(CellInfo cell, Application application, Dictionary<Tuple<int, int>, CellInfo> sheetCells, ConcurrentDictionary<string, bool> dataset)
        {
            if (cell.IsHaveFormula)
            {

                CellFormula = cell.CellFormula;
                // Spaces and $ are stripped so the regex helpers see plain references such as A1
                // rather than $A$1.
                CellFormula = CellFormula.Replace(" ", "");
                CellFormula = CellFormula.Replace("$", "");

                CellFormulaR1C1 = cell.CellFormulaR1C1.Replace("$", "");



                // GetPrecedents also rewrites CellFormula as a side effect. Cells found in dataset
                // already have a place and take it from _dataDic (Item1 row, Item2 column); the
                // rest stay marked for writing and are counted in CellLenght.
                foreach (CellInfo x in GetPrecedents(sheetCells))
                {
                    var data = new FormulaData();
                    data.SetData(x);
                    FormulaDatas.Add(data);
                    var isExist = dataset.ContainsKey(x.CellAddress);
                    if (isExist)
                    {
                        data.IsNeedRepeat = false;
                        data.WriteColumn = ((Tuple<int, int>)_dataDic[x.CellAddress]).Item2;
                        data.WriteRow = ((Tuple<int, int>)_dataDic[x.CellAddress]).Item1;
                    }
                    else
                    {
                        CellLenght += 1;
                    }
                }



            }


        }
        /// <summary>
        /// Asks Excel for the range's direct precedents; the sheetCells overload below works on the
        /// formula text instead.
        /// </summary>
        public IEnumerable GetPrecedents(Microsoft.Office.Interop.Excel.Range cell)
        {
            return cell.DirectPrecedents;
        }

        /// <summary>
        /// Order matters: function names that look like cell addresses (for example LOG10) are
        /// keyed first so the range regexes cannot split them, region ranges are keyed next, the
        /// remaining references are resolved against sheetCells, single addresses are wrapped as
        /// ~A1~, and only then are function names restored, so they are never wrapped.
        /// </summary>
        public virtual IEnumerable GetPrecedents(Dictionary<Tuple<int, int>, CellInfo> sheetCells)
        {
            var functionHelper = new FunctionRepeateHelper();
            var input = CellFormula;
            functionHelper.MatchAndChangeInput(ref input);
            CellFormula = input;

            _regionRepeateOnSameSheetHelper = new RegionRepeateOnSameSheetHelper();
            _regionRepeateOnSameSheetHelper.MatchAndChangeInput(ref input);
            var range = new CellRangeChangeHelper();
            // Region ranges have already been replaced by #&R&n# keys at this point, so this call
            // sees the formula without them.
            var list = range.MatchAndChangeInput(ref input, sheetCells);
            input = input.Replace("$", "");
            CellFormula = input;

            var cellHelper = new CellToRepeateHelper();
            cellHelper.MatchAndChangeInput(ref input);
            functionHelper.RepeatBackFunction(ref input);
            CellFormula = input;

            return list;
        }

        public void CellToSheetOnlyValue(Worksheet savesheet, int startRow, int startColumn)
        {
            // Writes only the cached value, CellNum rows below and ColumnNum columns right of the
            // given origin.
            var row = startRow + CellNum;
            var column = startColumn + ColumnNum;

            savesheet.Cells[row, column] = CellValue;
        }

        /// <summary>
        /// 通过Com组件写入区域重复关系
        /// </summary>
        /// <param name="savesheet"></param>
        /// <param name="startRow"></param>
        /// <param name="startColumn"></param>
        /// <param name="endColumn"></param>
        public void SaveToSheet(Worksheet savesheet, int startRow, int startColumn, out int endColumn)
        {
            // Needed precedents go on one row (startRow + CellNum) in consecutive columns; one
            // already in _savedDic copies that earlier location and uses no column. Example:
            // startRow 1, CellNum 2, startColumn 5 with precedents A1, B1, A1 writes A1's value to
            // E3 and B1's to F3, the second A1 points at E3, and endColumn is 7.
            var row = startRow + CellNum;
            var column = startColumn;
            var selectList = FormulaDatas.Where(x => x.IsNeedRepeat);
            foreach (var data in selectList)
            {
                if (_savedDic.TryGetValue(data.StartCellAddress, out var cell))
                {
                    data.WriteCellAddress = cell.WriteCellAddress;
                    data.WriteRow = cell.WriteRow;
                    data.WriteColumn = cell.WriteColumn;
                }
                else
                {
                    data.WriteCellAddress = RangeHelper.GetCellAddress(row, column);
                    data.WriteRow = row;
                    data.WriteColumn = column;
                    _savedDic.Add(data.StartCellAddress, data);
                    savesheet.Cells[row, column].Value2 = data.Celldata;
                    column++;
                }

            }
            endColumn = column;
        }



        /// <summary>
        /// 通过Com组件写入区域重复关系
        /// </summary>
        /// <param name="startRow"></param>
        /// <param name="startColumn"></param>
        public List<WriteFormulaCellInfo> SaveToSheet(int startRow, ref int startColumn)
        {
            // Same placement as the overload above, but the values are returned as
            // WriteFormulaCellInfo items instead of being written, and startColumn advances by
            // ref, so a caller passing the same variable keeps moving right.
            List<WriteFormulaCellInfo> infos = new List<WriteFormulaCellInfo>();
            var row = startRow + CellNum;

            var selectList = FormulaDatas.Where(x => x.IsNeedRepeat);
            foreach (var data in selectList)
            {
                if (_savedDic.TryGetValue(data.StartCellAddress, out var cell))
                {
                    data.WriteCellAddress = cell.WriteCellAddress;
                    data.WriteRow = cell.WriteRow;
                    data.WriteColumn = cell.WriteColumn;
                }
                else
                {
                    data.WriteCellAddress = RangeHelper.GetCellAddress(row, startColumn);
                    data.WriteRow = row;
                    data.WriteColumn = startColumn;
                    _savedDic.Add(data.StartCellAddress, data);

                    infos.Add(new WriteFormulaCellInfo()
                    {
                        Row = row,
                        Column = startColumn,
                        Value = data.Celldata,
                    }); ;

                    startColumn++;
                }
            }
            return infos;
        }

        /// <summary>
        /// 一并写入公式，链接对象，是否链接其他表格等需要传递给ComWrite
        /// </summary>
        /// <param name="savesheet"></param>
        /// <param name="startRow"></param>
        /// <param name="startColumn"></param>
        public virtual WriteFormulaCellInfo CellToSheet(Worksheet savesheet, int startRow, int startColumn, ConcurrentDictionary<string, Tuple<string, int, int>> writeDic, string sheetName)
        {
            WriteFormulaCellInfo cellinfo = null;
            // Returns null when the cell has no formula; otherwise the rewritten formula for the
            // target cell at (startRow + CellNum, startColumn + ColumnNum).
            var row = startRow + CellNum;
            var column = startColumn + ColumnNum;
            if (IsHaveFormula)
            {
                var application = savesheet.Application;
                cellinfo = new WriteFormulaCellInfo();
                cellinfo.Row = row;
                cellinfo.Column = column;

                var selectList = FormulaDatas.Where(x => x.IsNeedRepeat);
                foreach (var data in selectList)
                {
                    // Each precedent that still needed writing must have an entry in writeDic; its
                    // first item, with $ removed, replaces the ~address~ marker.
                    CellFormula = CellFormula.Replace($"~{data.StartCellAddress}~", writeDic[data.StartCellAddress].Item1.Replace("$", ""));
                }

                selectList = FormulaDatas.Where(x => !x.IsNeedRepeat);
                foreach (var data in selectList)
                {
                    // For precedents resolved in SetData, WriteRow and WriteColumn are offsets
                    // from the origin: startRow 10, startColumn 2, WriteRow 3, WriteColumn 1 gives
                    // C13.
                    var writeAddress = RangeHelper.GetCellAddress(startRow + data.WriteRow, startColumn + data.WriteColumn);
                    CellFormula = CellFormula.Replace($"~{data.StartCellAddress}~", writeAddress);
                }



                var repeateUnHaveDataCellHelper = new RepeatUnHaveDataCellHelper();
                // @sheetName@ is the placeholder RegionRepeateHelper uses. Markers still left
                // after both loops belong to cells without a write location and are removed
                // together with their leading comma.
                var input = CellFormula.Replace("@sheetName@", sheetName);
                // 检测并记录文字单元格不需要写入公式
                repeateUnHaveDataCellHelper.MatchAndChangeInput(ref input);

                // 检测偏移选择区域
                int offSetRow = row - PreCellRow;
                // Example: row 10 and PreCellRow 4 give offSetRow 6, so each restored region moves
                // six rows down.
                int offSetColumn = column - PreCellColumn;


                var cache = _parentHelper.IntersectRangeCache;
                // Every region key must resolve through this cache, which is shared through the
                // parent helper.
                _regionRepeateOnSameSheetHelper.RepeatBackFunction(ref input, application, offSetRow, offSetColumn, cache);
                CellFormula = input;
                cellinfo.Formula = CellFormula;
            }

            return cellinfo;
        }
    }

        /// <summary>
        /// 并非主表目标表，不会进行区域顺序与，并集，重复关系等信息的计算，单纯的写入公式，链接对象等
        /// </summary>
        public class CopySheetRegionFormulaInfo : FormulaInfo
        {
        /// <summary>
        /// Used for sheets that are only copied: no precedents are collected, so FormulaDatas stays
        /// empty, IsNeedRepeat is false and SaveToSheet writes nothing.
        /// </summary>
        public CopySheetRegionFormulaInfo(FormulaHelper formulaHelper) : base(formulaHelper)
        {
        }

        /// <summary>
        /// Only normalizes the formula text; GetPrecedents is not run, so
        /// _regionRepeateOnSameSheetHelper stays null, which this class's CellToSheet does not
        /// need.
        /// </summary>
        public override void SetData(CellInfo cell, Application application, Dictionary<Tuple<int, int>, CellInfo> sheetCells, ConcurrentDictionary<string, bool> dataset)
            {
                if (cell.IsHaveFormula)
                {
                    CellFormula = cell.CellFormula;
                    CellFormula = CellFormula.Replace(" ", "");
                    CellFormula = CellFormula.Replace("$", "");
                    CellFormulaR1C1 = cell.CellFormulaR1C1.Replace("$", "");
                }
            }
            /// <summary>
            /// Always returns an item, even for a cell without a formula, carrying the target
            /// position and a link to the source cell; no formula text is set.
            /// </summary>
            public override WriteFormulaCellInfo CellToSheet(Worksheet savesheet, int startRow, int startColumn, ConcurrentDictionary<string, Tuple<string, int, int>> writeDic, string sheetName)
            {
                var row = startRow + CellNum;
                var column = startColumn + ColumnNum;
                return new WriteFormulaCellInfo()
                {
                    Row = row,
                    Column = column,
                    LinkColumn = PreCellColumn + 1,// 此处转换成Execl的行列从1开始计数，如果不在CopySheetRegionFormulaInfo中转换，在后续批量写入会不断+1
                    LinkRow = PreCellRow + 1,

                };
            } 

        }
    }
