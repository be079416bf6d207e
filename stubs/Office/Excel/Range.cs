// Stand-in for Excel's Range (Microsoft.Office.Interop.Excel.Range) and its enumerations: one or
// more rectangular areas of a sheet's cells, with values, formulas (A1 and R1C1; the value of a
// formula cell is computed from the cells it refers to: references, + - * / ^ &, SUM, AVERAGE,
// MIN, MAX, COUNT), addresses, offsets, hyperlinks and copying between cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Models a range as a list of 1-based rectangles on a Worksheet, reading and writing cells
    /// through the sheet's cell store, and works out formula values on each read with a small
    /// recursive parser that follows references to other sheets of the same workbook. Copying and
    /// R1C1 conversion both rewrite formulas through R1C1 form, so relative references move with
    /// the cell.
    /// </summary>
    public enum XlReferenceStyle { xlR1C1 = -4150, xlA1 = 1 }
    public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }
    public enum XlFileFormat { xlOpenXMLWorkbook = 51, xlOpenXMLWorkbookMacroEnabled = 52, xlWorkbookDefault = 51 }
    public enum XlWindowState { xlMaximized = -4137, xlMinimized = -4140, xlNormal = -4143 }
    public enum XlCellType { xlCellTypeLastCell = 11 }

    /// <summary>A rectangle of cells, 1-based, inclusive.</summary>
    internal struct Area
    {
        public readonly int R1, C1, R2, C2;
        public Area(int r1, int c1, int r2, int c2)
        {
            R1 = Math.Min(r1, r2); C1 = Math.Min(c1, c2); R2 = Math.Max(r1, r2); C2 = Math.Max(c1, c2);
        }
    }

    public class Range : IEnumerable
    {
        internal readonly List<Area> Areas_;

        internal Range(Worksheet sheet, List<Area> areas)
        {
            Worksheet = sheet;
            Areas_ = areas;
        }

        Area First => Areas_[0];
        bool Single => Areas_.Count == 1 && First.R1 == First.R2 && First.C1 == First.C2;

        public Worksheet Worksheet { get; }
        public Worksheet Parent => Worksheet;
        public Application Application => Worksheet.Application;
        public int Row => First.R1;
        public int Column => First.C1;
        public int Count => Areas_.Sum(a => (a.R2 - a.R1 + 1) * (a.C2 - a.C1 + 1));
        /// <summary>
        /// Cells, Rows and Columns all return this same range, so Rows.Count and Columns.Count give
        /// the number of cells, whereas in Excel they count rows and columns.
        /// </summary>
        public Range Cells => this;
        public Range Rows => this;
        public Range Columns => this;
        /// <summary>
        /// Positions and sizes use a fixed 54 points per column and 14.25 per row, while Excel
        /// measures the sheet's actual column widths and row heights.
        /// </summary>
        public dynamic Left => (Column - 1) * 54.0;
        public dynamic Top => (Row - 1) * 14.25;
        public dynamic Width => (First.C2 - First.C1 + 1) * 54.0;
        public dynamic Height => (First.R2 - First.R1 + 1) * 14.25;
        public HyperlinkCollection Hyperlinks => new HyperlinkCollection(Worksheet);

        /// <summary>
        /// Cells[row, column] relative to this range's first cell; a string is an address on the
        /// sheet ("A1", "A1:C3", "Sheet1!A1"); two ranges or addresses give the box between them.
        /// </summary>
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            set => At(RowIndex, ColumnIndex).Value2 = value;
            get => At(RowIndex, ColumnIndex);
        }

        internal Range At(object RowIndex, object ColumnIndex)
        {
            {
                if (RowIndex is string address && (ColumnIndex == null || ColumnIndex == Type.Missing))
                    return new Range(Worksheet, ParseAddress(address));
                if (RowIndex is string || RowIndex is Range)
                {
                    var a = RowIndex is Range r1 ? r1.First : ParseAddress((string)RowIndex)[0];
                    var b = ColumnIndex is Range r2 ? r2.First : ParseAddress((string)ColumnIndex)[0];
                    return new Range(Worksheet, new List<Area> { new Area(Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2)) });
                }
                int row = Convert.ToInt32(RowIndex);
                if (ColumnIndex == null || ColumnIndex == Type.Missing)
                {
                    int width = First.C2 - First.C1 + 1;
                    return CellRange(First.R1 + (row - 1) / width, First.C1 + (row - 1) % width);
                }
                return CellRange(First.R1 + row - 1, First.C1 + Convert.ToInt32(ColumnIndex) - 1);
            }
        }

        /// <summary>The last used cell of the sheet.</summary>
        public Range SpecialCells(XlCellType Type, object Value = null)
        {
            // Type and Value are ignored and the bottom-right cell of UsedRange is returned,
            // whereas Excel honours each XlCellType and throws when no cells match.
            var used = Worksheet.UsedRange.First;
            return CellRange(used.R2, used.C2);
        }

        Range CellRange(int r, int c) => new Range(Worksheet, new List<Area> { new Area(r, c, r, c) });

        public RangeOffset Offset => new RangeOffset(this, false);
        public RangeOffset Resize => new RangeOffset(this, true);
        public RangeAddress Address => new RangeAddress(this);
        public RangeAddress AddressLocal => new RangeAddress(this);

        public string get_AddressLocal(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null)
            => FormatAddress(RowAbsolute, ColumnAbsolute, ReferenceStyle, External);

        internal string FormatAddress(object rowAbs, object colAbs, XlReferenceStyle style, object external)
        {
            bool ra = !(rowAbs is bool rb) || rb, ca = !(colAbs is bool cb) || cb;
            // RelativeTo is ignored and R1C1 output is always absolute, so RowAbsolute and
            // ColumnAbsolute affect only A1 style; Excel writes R[n]C[n] relative to RelativeTo
            // when they are false.
            string Cell(int r, int c) => style == XlReferenceStyle.xlR1C1 ? "R" + r + "C" + c : (ca ? "$" : "") + ColumnName(c) + (ra ? "$" : "") + r;
            string text = string.Join(",", Areas_.Select(a => a.R1 == a.R2 && a.C1 == a.C2 ? Cell(a.R1, a.C1) : Cell(a.R1, a.C1) + ":" + Cell(a.R2, a.C2)));
            if (external is bool ex && ex) text = "[" + Worksheet.Parent.Name + "]" + Worksheet.Name + "!" + text;
            return text;
        }

        // ---- values and formulas ----

        dynamic Grid(Func<int, int, object> get)
        {
            if (Single) return get(Row, Column);
            var a = First;
            var arr = (object[,])Array.CreateInstance(typeof(object), new[] { a.R2 - a.R1 + 1, a.C2 - a.C1 + 1 }, new[] { 1, 1 });
            for (int r = a.R1; r <= a.R2; r++)
                for (int c = a.C1; c <= a.C2; c++)
                    arr[r - a.R1 + 1, c - a.C1 + 1] = get(r, c);
            return arr;
        }

        void SetGrid(object value, Action<CellData, object> set)
        {
            foreach (var a in Areas_)
                for (int r = a.R1; r <= a.R2; r++)
                    for (int c = a.C1; c <= a.C2; c++)
                    {
                        object v = value is object[,] arr ? arr[arr.GetLowerBound(0) + r - a.R1, arr.GetLowerBound(1) + c - a.C1] : value;
                        set(Worksheet.CellAt(r, c), v);
                    }
        }

        static object Stored(object v)
        {
            if (v is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && s.Trim().Length == s.Length) return d;
            if (v is int || v is long || v is float || v is decimal || v is short) return Convert.ToDouble(v);
            return v;
        }

        public dynamic Value
        {
            // Value is the same as Value2 here, whereas Excel's Value gives date and currency
            // cells as DateTime and decimal.
            get => Value2;
            set => Value2 = value;
        }

        /// <summary>The cell values; formula cells give their computed value.</summary>
        public dynamic Value2
        {
            // Formula errors come back as strings such as #DIV/0!, while Excel's Value2 gives
            // error cells as Int32 error codes.
            get => Grid((r, c) => Formulas.ValueOf(Worksheet, r, c, 0));
            set => SetGrid((object)value, (cell, v) =>
            {
                if (v is string s && s.StartsWith("=")) { cell.Formula = s; cell.Value = null; }
                else { cell.Formula = null; cell.Value = Stored(v); }
            });
        }

        /// <summary>The formula, or the constant as text when the cell holds no formula.</summary>
        public dynamic Formula
        {
            get => Grid((r, c) => { var d = Worksheet.Peek(r, c); return d?.Formula ?? Formulas.Text(d?.Value); });
            set => SetGrid((object)value, (cell, v) =>
            {
                string s = Convert.ToString(v, CultureInfo.InvariantCulture) ?? "";
                if (s.StartsWith("=")) { cell.Formula = s; cell.Value = null; }
                else { cell.Formula = null; cell.Value = Stored(s.Length == 0 ? null : s); }
            });
        }

        public dynamic FormulaR1C1
        {
            get => Grid((r, c) => { var d = Worksheet.Peek(r, c); return d?.Formula != null ? Formulas.ToR1C1(d.Formula, r, c) : Formulas.Text(d?.Value); });
            set
            {
                object all = value;
                foreach (Range cell in this)
                {
                    var a = First;
                    object v = all is object[,] arr ? arr[arr.GetLowerBound(0) + cell.Row - a.R1, arr.GetLowerBound(1) + cell.Column - a.C1] : all;
                    string s = Convert.ToString(v, CultureInfo.InvariantCulture) ?? "";
                    var d = Worksheet.CellAt(cell.Row, cell.Column);
                    if (s.StartsWith("=")) { d.Formula = Formulas.FromR1C1(s, cell.Row, cell.Column); d.Value = null; }
                    else { d.Formula = null; d.Value = Stored(s.Length == 0 ? null : s); }
                }
            }
        }

        /// <summary>The shown text of the first cell.</summary>
        public dynamic Text => Formulas.Text(Formulas.ValueOf(Worksheet, Row, Column, 0));

        public dynamic NumberFormatLocal
        {
            get => Worksheet.Peek(Row, Column)?.NumberFormat ?? "G/通用格式";
            set => SetGrid((object)value, (cell, v) => cell.NumberFormat = Convert.ToString(v));
        }

        public Comment AddComment(object Text = null)
        {
            var cell = Worksheet.CellAt(Row, Column);
            if (cell.Comment != null) throw new System.Runtime.InteropServices.COMException("The cell already has a comment.");
            cell.Comment = Convert.ToString(Text);
            return new Comment(cell.Comment);
        }

        /// <summary>The cells on this sheet that the formulas of this range refer to directly.</summary>
        public Range DirectPrecedents
        {
            get
            {
                var areas = new List<Area>();
                foreach (Range cell in this)
                {
                    var f = Worksheet.Peek(cell.Row, cell.Column)?.Formula;
                    if (f == null) continue;
                    foreach (var re in Formulas.References(f))
                        if (re.Item1 == null || string.Equals(re.Item1, Worksheet.Name, StringComparison.OrdinalIgnoreCase))
                            areas.Add(re.Item2);
                }
                if (areas.Count == 0) throw new System.Runtime.InteropServices.COMException("No cells were found.");
                return new Range(Worksheet, areas.Distinct().ToList());
            }
        }

        public object Select()
        {
            Worksheet.Selected = this;
            return true;
        }

        /// <summary>
        /// Activate only selects here; in Excel, activating a cell inside the current selection
        /// moves the active cell and keeps the selection.
        /// </summary>
        public object Activate() => Select();

        /// <summary>Copies values and formulas (references moved like Excel does) to the destination's first cell.</summary>
        public object Copy(object Destination = null)
        {
            // Without a Range destination nothing happens, while Excel copies to the clipboard;
            // with one, only the first area's values and formulas are written, not the number
            // formats or comments that Excel's Copy also carries.
            if (!(Destination is Range dest)) return true;
            var a = First;
            for (int r = a.R1; r <= a.R2; r++)
                for (int c = a.C1; c <= a.C2; c++)
                {
                    var from = Worksheet.Peek(r, c);
                    var to = dest.Worksheet.CellAt(dest.Row + r - a.R1, dest.Column + c - a.C1);
                    to.Value = from?.Value;
                    to.Formula = from?.Formula == null ? null : Formulas.FromR1C1(Formulas.ToR1C1(from.Formula, r, c), dest.Row + r - a.R1, dest.Column + c - a.C1);
                }
            return true;
        }

        public object Clear()
        {
            foreach (Range c in this) Worksheet.CellMap.Remove(Tuple.Create(c.Row, c.Column));
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (var a in Areas_)
                for (int r = a.R1; r <= a.R2; r++)
                    for (int c = a.C1; c <= a.C2; c++)
                        yield return CellRange(r, c);
        }

        // ---- addresses ----

        internal static string ColumnName(int c)
        {
            var sb = new StringBuilder();
            for (; c > 0; c = (c - 1) / 26) sb.Insert(0, (char)('A' + (c - 1) % 26));
            return sb.ToString();
        }

        internal static int ColumnNumber(string letters)
        {
            int n = 0;
            foreach (char ch in letters.ToUpperInvariant()) n = n * 26 + (ch - 'A' + 1);
            return n;
        }

        static readonly Regex CellRef = new Regex(@"^\$?([A-Za-z]{1,3})\$?(\d+)$");

        internal static Area ParseArea(string text)
        {
            var parts = text.Split(':');
            var m1 = CellRef.Match(parts[0].Trim());
            var m2 = CellRef.Match(parts[parts.Length - 1].Trim());
            if (!m1.Success || !m2.Success) throw new System.Runtime.InteropServices.COMException("Bad cell address: " + text);
            return new Area(int.Parse(m1.Groups[2].Value), ColumnNumber(m1.Groups[1].Value), int.Parse(m2.Groups[2].Value), ColumnNumber(m2.Groups[1].Value));
        }

        static List<Area> ParseAddress(string address)
        {
            return address.Split(',').Select(p =>
            {
                int bang = p.LastIndexOf('!');
                return ParseArea(bang >= 0 ? p.Substring(bang + 1) : p);
            }).ToList();
        }
    }

    /// <summary>Worksheet.Range[...] and Application.Range[...]: cells by address ("A1", "A1:C3") or between two corners.</summary>
    public class RangeSelector
    {
        readonly Worksheet _sheet;
        internal RangeSelector(Worksheet sheet) { _sheet = sheet; }
        public Range this[object Cell1, object Cell2 = null] => _sheet.Cells.At(Cell1, Cell2);
    }

    /// <summary>Range.Offset[rows, columns] and Range.Resize[rows, columns].</summary>
    public class RangeOffset
    {
        readonly Range _range;
        readonly bool _resize;
        internal RangeOffset(Range range, bool resize)
        {
            _range = range;
            _resize = resize;
        }

        public Range this[object RowOffset = null, object ColumnOffset = null]
        {
            get
            {
                int r = RowOffset == null || RowOffset == Type.Missing ? (_resize ? -1 : 0) : Convert.ToInt32(RowOffset);
                int c = ColumnOffset == null || ColumnOffset == Type.Missing ? (_resize ? -1 : 0) : Convert.ToInt32(ColumnOffset);
                var a = _range.Areas_[0];
                if (_resize)
                    return new Range(_range.Worksheet, new List<Area> { new Area(a.R1, a.C1, r < 0 ? a.R2 : a.R1 + r - 1, c < 0 ? a.C2 : a.C1 + c - 1) });
                return new Range(_range.Worksheet, _range.Areas_.Select(x => new Area(x.R1 + r, x.C1 + c, x.R2 + r, x.C2 + c)).ToList());
            }
        }
    }

    /// <summary>Range.Address[...] and Range.AddressLocal[...]; used bare it is the absolute A1 address.</summary>
    public class RangeAddress
    {
        readonly Range _range;
        internal RangeAddress(Range range) { _range = range; }

        public string this[object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null]
            => _range.FormatAddress(RowAbsolute, ColumnAbsolute, ReferenceStyle, External);

        public static implicit operator string(RangeAddress a) => a._range.FormatAddress(null, null, XlReferenceStyle.xlA1, null);
        public override string ToString() => this;
    }

    public class Comment
    {
        internal Comment(string text) { Text = text; }
        /// <summary>
        /// Text is a field here, whereas Excel's Comment exposes Text as a method that can also set
        /// the text.
        /// </summary>
        internal string Text;
    }

    /// <summary>Computes formula values and moves formula references.</summary>
    internal static class Formulas
    {
        static readonly Regex Ref = new Regex(@"(?:(?:'([^']+)'|([A-Za-z_\u4e00-\u9fa5][\w\u4e00-\u9fa5]*))!)?(\$?)([A-Za-z]{1,3})(\$?)(\d+)(?::(\$?)([A-Za-z]{1,3})(\$?)(\d+))?(?![\w(])");

        internal static string Text(object v)
        {
            if (v == null) return "";
            if (v is double d) return d.ToString(CultureInfo.InvariantCulture);
            if (v is bool b) return b ? "TRUE" : "FALSE";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        internal static IEnumerable<Tuple<string, Area>> References(string formula)
        {
            foreach (Match m in Ref.Matches(StripStrings(formula)))
            {
                string sheet = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : null;
                int r1 = int.Parse(m.Groups[6].Value), c1 = Range.ColumnNumber(m.Groups[4].Value);
                int r2 = m.Groups[10].Success ? int.Parse(m.Groups[10].Value) : r1, c2 = m.Groups[8].Success ? Range.ColumnNumber(m.Groups[8].Value) : c1;
                yield return Tuple.Create(sheet, new Area(r1, c1, r2, c2));
            }
        }

        static string StripStrings(string f) => Regex.Replace(f, "\"[^\"]*\"", m => new string(' ', m.Length));

        internal static object ValueOf(Worksheet sheet, int r, int c, int depth)
        {
            var d = sheet.Peek(r, c);
            if (d == null) return null;
            if (d.Formula == null) return d.Value;
            if (depth > 64) return "#REF!";
            try { return new Parser(sheet, d.Formula.Substring(1), depth + 1).Run(); }
            catch (Exception) { return "#VALUE!"; }
        }

        internal static string ToR1C1(string formula, int row, int col)
        {
            return Ref.Replace(formula, m =>
            {
                string prefix = m.Value.Substring(0, m.Value.IndexOf(m.Groups[3].Value + m.Groups[4].Value, StringComparison.Ordinal));
                string one(Group ca, Group cl, Group ra, Group rw) =>
                    (ra.Value == "$" ? "R" + rw.Value : (int.Parse(rw.Value) == row ? "R" : "R[" + (int.Parse(rw.Value) - row) + "]")) +
                    (ca.Value == "$" ? "C" + Range.ColumnNumber(cl.Value) : (Range.ColumnNumber(cl.Value) == col ? "C" : "C[" + (Range.ColumnNumber(cl.Value) - col) + "]"));
                string s = prefix + one(m.Groups[3], m.Groups[4], m.Groups[5], m.Groups[6]);
                if (m.Groups[8].Success) s += ":" + one(m.Groups[7], m.Groups[8], m.Groups[9], m.Groups[10]);
                return s;
            });
        }

        static readonly Regex R1C1Ref = new Regex(@"R(\[-?\d+\]|\d+)?C(\[-?\d+\]|\d+)?(?![\w(])");

        internal static string FromR1C1(string formula, int row, int col)
        {
            return R1C1Ref.Replace(formula, m =>
            {
                string rs = m.Groups[1].Value, cs = m.Groups[2].Value;
                int r = rs.Length == 0 ? row : rs.StartsWith("[") ? row + int.Parse(rs.Trim('[', ']')) : int.Parse(rs);
                int c = cs.Length == 0 ? col : cs.StartsWith("[") ? col + int.Parse(cs.Trim('[', ']')) : int.Parse(cs);
                return (cs.Length > 0 && !cs.StartsWith("[") ? "$" : "") + Range.ColumnName(c) + (rs.Length > 0 && !rs.StartsWith("[") ? "$" : "") + r;
            });
        }

        /// <summary>Recursive descent over + - * / ^ &amp;, comparisons, references and a few functions.</summary>
        class Parser
        {
            readonly Worksheet _sheet;
            readonly string _s;
            readonly int _depth;
            int _p;

            public Parser(Worksheet sheet, string s, int depth)
            {
                _sheet = sheet;
                _s = s;
                _depth = depth;
            }

            public object Run()
            {
                var v = Compare();
                Skip();
                if (_p < _s.Length) throw new FormatException();
                return v is List<object> l ? l.FirstOrDefault() : v;
            }

            void Skip() { while (_p < _s.Length && _s[_p] == ' ') _p++; }
            bool Eat(string t)
            {
                Skip();
                if (string.Compare(_s, _p, t, 0, t.Length, StringComparison.Ordinal) != 0) return false;
                _p += t.Length;
                return true;
            }

            static double Num(object v)
            {
                if (v is List<object> l) v = l.FirstOrDefault();
                if (v == null) return 0;
                if (v is double d) return d;
                if (v is bool b) return b ? 1 : 0;
                return double.Parse(Convert.ToString(v), CultureInfo.InvariantCulture);
            }

            object Compare()
            {
                var a = Concat();
                foreach (var op in new[] { "<>", "<=", ">=", "=", "<", ">" })
                    if (Eat(op))
                    {
                        var b = Concat();
                        int cmp = a is string || b is string ? string.Compare(Text(a), Text(b), StringComparison.OrdinalIgnoreCase) : Num(a).CompareTo(Num(b));
                        return op == "=" ? cmp == 0 : op == "<>" ? cmp != 0 : op == "<" ? cmp < 0 : op == ">" ? cmp > 0 : op == "<=" ? cmp <= 0 : cmp >= 0;
                    }
                return a;
            }

            object Concat()
            {
                var a = Sum();
                while (Eat("&")) a = Text(First(a)) + Text(First(Sum()));
                return a;
            }

            object Sum()
            {
                var a = Product();
                while (true)
                {
                    if (Eat("+")) a = Num(a) + Num(Product());
                    else if (Eat("-")) a = Num(a) - Num(Product());
                    else return a;
                }
            }

            object Product()
            {
                var a = Power();
                while (true)
                {
                    if (Eat("*")) a = Num(a) * Num(Power());
                    else if (Eat("/")) { double b = Num(Power()); if (b == 0) return "#DIV/0!"; a = Num(a) / b; }
                    else return a;
                }
            }

            object Power()
            {
                var a = Unary();
                while (Eat("^")) a = Math.Pow(Num(a), Num(Unary()));
                return a;
            }

            object Unary()
            {
                if (Eat("-")) return -Num(Unary());
                if (Eat("+")) return Num(Unary());
                return Atom();
            }

            static object First(object v) => v is List<object> l ? l.FirstOrDefault() : v;

            object Atom()
            {
                Skip();
                if (Eat("(")) { var v = Compare(); Eat(")"); return v; }
                if (_p < _s.Length && _s[_p] == '"')
                {
                    int end = _s.IndexOf('"', _p + 1);
                    string str = _s.Substring(_p + 1, end - _p - 1);
                    _p = end + 1;
                    return str;
                }
                var num = Regex.Match(_s.Substring(_p), @"^\d+(\.\d+)?([eE][-+]?\d+)?");
                if (num.Success) { _p += num.Length; return double.Parse(num.Value, CultureInfo.InvariantCulture); }
                var fn = Regex.Match(_s.Substring(_p), @"^([A-Za-z]+)\(");
                if (fn.Success)
                {
                    _p += fn.Length;
                    var args = new List<object>();
                    if (!Eat(")"))
                    {
                        do args.Add(Compare()); while (Eat(","));
                        Eat(")");
                    }
                    var flat = args.SelectMany(x => x is List<object> l ? l : new List<object> { x }).ToList();
                    var nums = flat.Where(x => x is double).Cast<double>().ToList();
                    switch (fn.Groups[1].Value.ToUpperInvariant())
                    {
                        case "SUM": return nums.Sum();
                        case "AVERAGE": return nums.Count == 0 ? (object)"#DIV/0!" : nums.Average();
                        case "MIN": return nums.Count == 0 ? 0 : nums.Min();
                        case "MAX": return nums.Count == 0 ? 0 : nums.Max();
                        case "COUNT": return (double)nums.Count;
                        case "ABS": return Math.Abs(Num(args[0]));
                        case "ROUND": return Math.Round(Num(args[0]), (int)Num(args[1]), MidpointRounding.AwayFromZero);
                        case "IF": return Num(args[0]) != 0 ? First(args[1]) : args.Count > 2 ? First(args[2]) : false;
                        // Only the functions listed above are known; any other name gives #NAME?,
                        // where Excel evaluates its full function library.
                        default: return "#NAME?";
                    }
                }
                var m = Ref.Match(_s, _p);
                if (m.Success && m.Index == _p)
                {
                    _p += m.Length;
                    var r = References(m.Value).First();
                    var sheet = r.Item1 == null ? _sheet : _sheet.Parent.SheetList.FirstOrDefault(s => string.Equals(s.Name, r.Item1, StringComparison.OrdinalIgnoreCase));
                    if (sheet == null) return "#REF!";
                    var a = r.Item2;
                    if (a.R1 == a.R2 && a.C1 == a.C2) return ValueOf(sheet, a.R1, a.C1, _depth);
                    var list = new List<object>();
                    for (int i = a.R1; i <= a.R2; i++)
                        for (int j = a.C1; j <= a.C2; j++)
                            list.Add(ValueOf(sheet, i, j, _depth));
                    return list;
                }
                throw new FormatException();
            }
        }
    }
}
