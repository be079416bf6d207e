// Stands in for Spire.Xls cell ranges: a rectangle of cells of one worksheet. Values, text and
// formulas are kept in the worksheet and written to the file; styles, borders and sizes keep
// what was set.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Spire.Xls
{
    public class XlsRange
    {
        internal readonly Worksheet Sheet;
        private readonly List<XlsRange> _combined = new List<XlsRange>();

        internal XlsRange(Worksheet sheet, int row, int column, int lastRow, int lastColumn)
        {
            Sheet = sheet;
            Row = Math.Min(row, lastRow);
            Column = Math.Min(column, lastColumn);
            LastRow = Math.Max(row, lastRow);
            LastColumn = Math.Max(column, lastColumn);
        }

        public int Row { get; }
        public int Column { get; }
        public int LastRow { get; }
        public int LastColumn { get; }
        public int RowCount => LastRow - Row + 1;
        public int ColumnCount => LastColumn - Column + 1;
        public int CellsCount => RowCount * ColumnCount;

        public string RangeAddress => Sheet.Name + "!" + RangeAddressLocal;

        public string RangeAddressLocal => CellsCount == 1
            ? Worksheet.CellName(Row, Column)
            : Worksheet.CellName(Row, Column) + ":" + Worksheet.CellName(LastRow, LastColumn);

        /// <summary>
        /// Every single cell of the range, row by row.
        /// </summary>
        public List<CellRange> CellList
        {
            get
            {
                var list = new List<CellRange>();
                for (int r = Row; r <= LastRow; r++)
                {
                    for (int c = Column; c <= LastColumn; c++)
                    {
                        list.Add(new CellRange(Sheet, r, c, r, c));
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// The value of the first cell: number, bool, DateTime or string, null when empty.
        /// </summary>
        public object Value2 => Sheet.GetCell(Row, Column)?.Value;

        public string Text
        {
            get => Convert.ToString(Sheet.GetCell(Row, Column)?.Value ?? string.Empty);
            set => ForEachCell((r, c) => Sheet.Cells[(r, c)] = new CellData { Value = value });
        }

        public string Value => Text;

        /// <summary>
        /// The formula of the first cell with its leading '=', or null.
        /// </summary>
        public string Formula
        {
            get
            {
                var f = Sheet.GetCell(Row, Column)?.Formula;
                return f == null ? null : "=" + f;
            }
            set => ForEachCell((r, c) => Sheet.SetFormula(r, c, value));
        }

        /// <summary>
        /// The formula in R1C1 notation, relative to each cell it is set on.
        /// </summary>
        public string FormulaR1C1
        {
            set => ForEachCell((r, c) => Sheet.SetFormula(r, c, value == null ? null : Worksheet.FromR1C1(value.TrimStart('='), r, c)));
        }

        public bool HasFormula => Sheet.GetCell(Row, Column)?.Formula != null;

        public bool HasPictures => Sheet.Pictures.Any(p => p.TopRow >= Row && p.TopRow <= LastRow && p.LeftColumn >= Column && p.LeftColumn <= LastColumn);

        public CellStyle Style { get; } = new CellStyle();

        public double ColumnWidth
        {
            set { for (int c = Column; c <= LastColumn; c++) Sheet.ColumnWidths[c] = value; }
        }

        public double RowHeight
        {
            set { for (int r = Row; r <= LastRow; r++) Sheet.RowHeights[r] = value; }
        }

        /// <summary>
        /// Copies values and formulas to the range starting at destination's first cell; formulas
        /// are moved by the same offset, as a paste does.
        /// </summary>
        public void Copy(CellRange destination)
        {
            int dr = destination.Row - Row, dc = destination.Column - Column;
            foreach (var cell in CellList)
            {
                var data = Sheet.GetCell(cell.Row, cell.Column);
                if (data == null)
                {
                    continue;
                }
                if (data.Formula != null)
                {
                    var r1c1 = Worksheet.ToR1C1(data.Formula, cell.Row, cell.Column);
                    destination.Sheet.SetFormula(cell.Row + dr, cell.Column + dc, Worksheet.FromR1C1(r1c1, cell.Row + dr, cell.Column + dc));
                }
                else
                {
                    destination.Sheet.SetValue(cell.Row + dr, cell.Column + dc, data.Value);
                }
            }
        }

        public void Merge()
        {
            Sheet.MergedRanges.Add(RangeAddressLocal);
        }

        public void BorderAround(LineStyleType borderLine, ExcelColors borderColor)
        {
            Style.BorderLine = borderLine;
            Style.BorderColor = borderColor;
        }

        /// <summary>
        /// Joins another range to this one (the union is kept beside the range).
        /// </summary>
        public void AddCombinedRange(CellRange range)
        {
            _combined.Add(range);
        }

        private void ForEachCell(Action<int, int> action)
        {
            for (int r = Row; r <= LastRow; r++)
            {
                for (int c = Column; c <= LastColumn; c++)
                {
                    action(r, c);
                }
            }
        }
    }

    public class CellRange : XlsRange
    {
        internal CellRange(Worksheet sheet, int row, int column, int lastRow, int lastColumn)
            : base(sheet, row, column, lastRow, lastColumn)
        {
        }
    }

    public class CellStyle
    {
        public CellInterior Interior { get; } = new CellInterior();
        public HorizontalAlignType HorizontalAlignment { get; set; }
        internal LineStyleType BorderLine { get; set; }
        internal ExcelColors BorderColor { get; set; }
    }

    public class CellInterior
    {
        public Color Color { get; set; }
    }
}
