// Stands in for Spire.Xls worksheets: cells (values and formulas), hyperlinks, pictures and charts
// of one sheet, kept in memory and written by Workbook.SaveToFile.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Spire.Xls
{
    public interface IWorksheet { }

    internal class CellData
    {
        public object Value;
        public string Formula;
    }

    public class Worksheet : IWorksheet, IDisposable
    {
        internal readonly Dictionary<(int, int), CellData> Cells = new Dictionary<(int, int), CellData>();
        internal readonly Dictionary<int, double> ColumnWidths = new Dictionary<int, double>();
        internal readonly Dictionary<int, double> RowHeights = new Dictionary<int, double>();
        internal readonly List<string> MergedRanges = new List<string>();

        internal Worksheet(Workbook workbook, string name)
        {
            Workbook = workbook;
            Name = name;
            HyperLinks = new HyperLinksCollection();
            Pictures = new PicturesCollection();
            Charts = new ChartsCollection(this);
        }

        internal Workbook Workbook { get; }

        public string Name { get; set; }

        public double DefaultRowHeight { get; set; } = 15;

        public HyperLinksCollection HyperLinks { get; }

        public PicturesCollection Pictures { get; }

        public ChartsCollection Charts { get; }

        public bool HasPictures => Pictures.Count > 0;

        public CellRange this[int row, int column] => Range[row, column];

        public RangeIndexer Range => new RangeIndexer(this);

        public ColumnIndexer Columns => new ColumnIndexer(this);

        public RowIndexer Rows => new RowIndexer(this);

        /// <summary>
        /// The smallest range holding every used cell (A1 when the sheet is empty).
        /// </summary>
        public CellRange AllocatedRange
        {
            get
            {
                var used = Cells.Where(x => x.Value.Value != null || x.Value.Formula != null).Select(x => x.Key).ToList();
                if (used.Count == 0)
                {
                    return new CellRange(this, 1, 1, 1, 1);
                }
                return new CellRange(this, used.Min(x => x.Item1), used.Min(x => x.Item2), used.Max(x => x.Item1), used.Max(x => x.Item2));
            }
        }

        /// <summary>
        /// Replaces this sheet's content with a copy of another sheet's cells, links and sizes.
        /// </summary>
        public void CopyFrom(Worksheet worksheet)
        {
            // Only cells, hyperlinks, column widths, row heights and the default row height are
            // copied. Merged ranges, pictures and charts of this sheet stay as they were, and
            // widths and heights this sheet already had are kept unless the source sets them.
            // Spire.Xls copies the whole sheet, including its shapes and merged cells.
            Cells.Clear();
            foreach (var cell in worksheet.Cells)
            {
                Cells[cell.Key] = new CellData { Value = cell.Value.Value, Formula = cell.Value.Formula };
            }
            HyperLinks.Clear();
            foreach (var link in worksheet.HyperLinks)
            {
                var copy = HyperLinks.Add(new CellRange(this, link.Range.Row, link.Range.Column, link.Range.LastRow, link.Range.LastColumn));
                copy.Type = link.Type;
                copy.Address = link.Address;
                copy.SubAddress = link.SubAddress;
                copy.ScreenTip = link.ScreenTip;
                copy.TextToDisplay = link.TextToDisplay;
            }
            foreach (var w in worksheet.ColumnWidths) ColumnWidths[w.Key] = w.Value;
            foreach (var h in worksheet.RowHeights) RowHeights[h.Key] = h.Value;
            DefaultRowHeight = worksheet.DefaultRowHeight;
        }

        /// <summary>
        /// Removes the sheet from its workbook.
        /// </summary>
        public void Remove()
        {
            Workbook.Worksheets.RemoveSheet(this);
        }

        public void Dispose()
        {
        }

        internal CellData GetCell(int row, int column)
        {
            Cells.TryGetValue((row, column), out var data);
            return data;
        }

        internal void SetValue(int row, int column, object value)
        {
            if (value is string s && s.StartsWith("=") && s.Length > 1)
            {
                SetFormula(row, column, s);
                return;
            }
            Cells[(row, column)] = new CellData { Value = value };
        }

        internal void SetFormula(int row, int column, string formula)
        {
            if (string.IsNullOrEmpty(formula))
            {
                Cells.Remove((row, column));
                return;
            }
            Cells[(row, column)] = new CellData { Formula = formula.TrimStart('=') };
        }

        /// <summary>
        /// A1 name of a cell, e.g. (2, 28) gives AB2.
        /// </summary>
        internal static string CellName(int row, int column)
        {
            return ColumnName(column) + row;
        }

        internal static string ColumnName(int column)
        {
            var sb = new StringBuilder();
            while (column > 0)
            {
                int m = (column - 1) % 26;
                sb.Insert(0, (char)('A' + m));
                column = (column - 1) / 26;
            }
            return sb.ToString();
        }

        internal static int ColumnIndex(string name)
        {
            int n = 0;
            foreach (char ch in name.ToUpperInvariant())
            {
                n = n * 26 + (ch - 'A' + 1);
            }
            return n;
        }

        private static readonly Regex A1Ref = new Regex(@"(?<![A-Za-z_\d'""])(\$?)([A-Za-z]{1,3})(\$?)(\d+)(?![\d(A-Za-z_])");
        private static readonly Regex R1C1Ref = new Regex(@"(?<![A-Za-z_\d])R(\[-?\d+\]|\d+)?C(\[-?\d+\]|\d+)?(?![\dA-Za-z_(])");

        /// <summary>
        /// Converts the A1 references of a formula written at (row, column) to R1C1.
        /// </summary>
        internal static string ToR1C1(string formula, int row, int column)
        {
            return A1Ref.Replace(formula, m =>
            {
                int r = int.Parse(m.Groups[4].Value);
                int c = ColumnIndex(m.Groups[2].Value);
                string rs = m.Groups[3].Value == "$" ? "R" + r : (r == row ? "R" : $"R[{r - row}]");
                string cs = m.Groups[1].Value == "$" ? "C" + c : (c == column ? "C" : $"C[{c - column}]");
                return rs + cs;
            });
        }

        /// <summary>
        /// Converts the R1C1 references of a formula to A1 for a cell at (row, column).
        /// </summary>
        internal static string FromR1C1(string formula, int row, int column)
        {
            return R1C1Ref.Replace(formula, m =>
            {
                string rPart = m.Groups[1].Value, cPart = m.Groups[2].Value;
                bool rAbs = rPart.Length > 0 && !rPart.StartsWith("[");
                bool cAbs = cPart.Length > 0 && !cPart.StartsWith("[");
                int r = rPart.Length == 0 ? row : rAbs ? int.Parse(rPart) : row + int.Parse(rPart.Trim('[', ']'));
                int c = cPart.Length == 0 ? column : cAbs ? int.Parse(cPart) : column + int.Parse(cPart.Trim('[', ']'));
                return (cAbs ? "$" : "") + ColumnName(c) + (rAbs ? "$" : "") + r;
            });
        }

        /// <summary>
        /// Parses "B3" or "A1:D9" (an optional sheet name before '!' is skipped).
        /// </summary>
        internal CellRange ParseRange(string address)
        {
            var text = address.Contains("!") ? address.Substring(address.LastIndexOf('!') + 1) : address;
            var parts = text.Replace("$", "").Split(':');
            var first = ParseCell(parts[0]);
            var last = parts.Length > 1 ? ParseCell(parts[1]) : first;
            return new CellRange(this, first.Item1, first.Item2, last.Item1, last.Item2);
        }

        private static (int, int) ParseCell(string cell)
        {
            var m = Regex.Match(cell.Trim(), @"^([A-Za-z]+)(\d+)$");
            if (!m.Success)
            {
                throw new ArgumentException("Not a cell address: " + cell);
            }
            return (int.Parse(m.Groups[2].Value), ColumnIndex(m.Groups[1].Value));
        }

        public class RangeIndexer
        {
            private readonly Worksheet _sheet;
            internal RangeIndexer(Worksheet sheet) { _sheet = sheet; }
            public CellRange this[int row, int column] => new CellRange(_sheet, row, column, row, column);
            public CellRange this[int row, int column, int lastRow, int lastColumn] => new CellRange(_sheet, row, column, lastRow, lastColumn);
            public CellRange this[string address] => _sheet.ParseRange(address);
        }

        public class ColumnIndexer
        {
            private readonly Worksheet _sheet;
            internal ColumnIndexer(Worksheet sheet) { _sheet = sheet; }
            /// <summary>The column at a zero-based index.</summary>
            public CellRange this[int index] => new CellRange(_sheet, 1, index + 1, 1048576, index + 1);
        }

        public class RowIndexer
        {
            private readonly Worksheet _sheet;
            internal RowIndexer(Worksheet sheet) { _sheet = sheet; }
            /// <summary>The row at a zero-based index.</summary>
            public CellRange this[int index] => new CellRange(_sheet, index + 1, 1, index + 1, 16384);
        }
    }

    public class HyperLink
    {
        internal HyperLink(CellRange range)
        {
            Range = range;
        }

        public CellRange Range { get; }
        public HyperLinkType Type { get; set; } = HyperLinkType.Url;
        public string Address { get; set; }
        public string SubAddress { get; set; }
        public string ScreenTip { get; set; }
        public string TextToDisplay { get; set; }
    }

    public class HyperLinksCollection : CollectionBase<HyperLink>
    {
        public HyperLink Add(CellRange range)
        {
            InnerList.RemoveAll(x => x.Range.Row == range.Row && x.Range.Column == range.Column);
            var link = new HyperLink(range);
            InnerList.Add(link);
            return link;
        }

        internal void Clear() => InnerList.Clear();
    }
}
