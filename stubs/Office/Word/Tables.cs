// Stand-in for Word tables (Microsoft.Office.Interop.Word: Tables, Table, Rows, Row, Columns,
// Column, Cells, Cell): a table lives in the document text as its cells, each followed by the
// end-of-cell mark "\r\a", and each row by an end-of-row mark "\r\a"; every cell keeps a live range
// over its contents, so text typed into cells moves everything after it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class Tables : Items<Table>
    {
        readonly Document _doc;
        readonly List<Table> _list;
        internal Tables(Document doc, List<Table> list)
        {
            _doc = doc;
            _list = list;
        }

        internal override List<Table> List => _list.OrderBy(t => t.Range.Start).ToList();

        /// <summary>Puts a new empty table of the given size in place of the range's text.</summary>
        public Table Add(Range Range, int NumRows, int NumColumns, object DefaultTableBehavior = null, object AutoFitBehavior = null)
        {
            // Only counts below 1 are refused here, and the two behaviour arguments are ignored;
            // Word also refuses more than 63 columns and applies those behaviours.
            if (NumRows < 1 || NumColumns < 1) throw new System.Runtime.InteropServices.COMException("The number must be between 1 and 63.");
            int at = Range.Start;
            if (Range.End > Range.Start) _doc.Replace(Range.Start, Range.End, "", null);
            var table = new Table(_doc);
            for (int r = 0; r < NumRows; r++) at = table.InsertRow(table.RowList.Count, at, NumColumns);
            _doc.TableList.Add(table);
            if (at >= _doc.Body.Length || _doc.Body[at] != '\r') _doc.Replace(at, at, "\r", null);
            return table;
        }
    }

    // Like the COM object it stands for, it shows serializers no members (it is written as {}).
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class Table
    {
        readonly Document _doc;
        internal readonly List<Row> RowList = new List<Row>();

        internal Table(Document doc)
        {
            _doc = doc;
            Borders = new Borders();
        }

        public bool AllowAutoFit { get; set; }
        public bool AllowPageBreaks { get; set; } = true;
        public float PreferredWidth { get; set; }
        public WdPreferredWidthType PreferredWidthType { get; set; } = WdPreferredWidthType.wdPreferredWidthAuto;
        public Borders Borders { get; set; }

        public Rows Rows => new Rows(this, RowList.ToList());
        public Columns Columns => new Columns(this);
        public Range Range => new Range(_doc, RowList[0].StartPos, RowList[RowList.Count - 1].EndPos);

        /// <summary>Tables nested inside this table's cells.</summary>
        public Tables Tables => new Tables(_doc, _doc.TableList.Where(t => t != this && t.RowList.Count > 0 && t.RowList[0].StartPos >= Range.Start && t.RowList[t.RowList.Count - 1].EndPos <= Range.End).ToList());

        public void Select() => Range.Select();

        public void Delete()
        {
            var r = Range;
            _doc.TableList.Remove(this);
            _doc.Replace(r.Start, r.End, "", null);
        }

        internal IEnumerable<Cell> AllCells() => RowList.SelectMany(r => r.CellList);

        internal bool Intersects(int start, int end)
        {
            if (RowList.Count == 0) return false;
            int s = RowList[0].StartPos, e = RowList[RowList.Count - 1].EndPos;
            return start < e && end > s || (start == end && start >= s && start < e);
        }

        /// <summary>Gone once its marks were deleted as ordinary text.</summary>
        internal bool IsGone => RowList.Count == 0 || AllCells().Any(c => _doc.TextOf(c.Content.end, c.Content.end + 2) != "\r\a");

        /// <summary>Writes an empty row of the given width at a position; returns the position after it.</summary>
        internal int InsertRow(int index, int at, int columns)
        {
            string text = string.Concat(Enumerable.Repeat("\r\a", columns + 1));
            _doc.Replace(at, at, text, null, true);
            var row = new Row(this, _doc);
            for (int c = 0; c < columns; c++)
                row.CellList.Add(new Cell(row, new Range(_doc, at + c * 2, at + c * 2) { Sticky = true }));
            RowList.Insert(index, row);
            return at + text.Length;
        }

        internal void RemoveRow(Row row)
        {
            int s = row.StartPos, e = row.EndPos;
            RowList.Remove(row);
            if (RowList.Count == 0) _doc.TableList.Remove(this);
            _doc.Replace(s, e, "", null);
        }
    }

    public class Rows : Items<Row>
    {
        readonly Table _table;
        internal Rows(Table table, List<Row> rows)
        {
            _table = table;
            List = rows;
        }

        internal override List<Row> List { get; }
        public WdRowAlignment Alignment
        {
            get => List.Count == 0 ? WdRowAlignment.wdAlignRowLeft : List[0].Alignment;
            set { foreach (var r in List) r.Alignment = value; }
        }

        public void SetLeftIndent(float LeftIndent, WdRulerStyle RulerStyle)
        {
            // RulerStyle is ignored and every row just takes the new indent, whereas in Word it
            // decides how the cells shift or resize.
            foreach (var r in List) r.LeftIndent = LeftIndent;
        }

        /// <summary>Adds an empty row before the given row, or at the end of the table.</summary>
        public Row Add(object BeforeRow = null)
        {
            var before = BeforeRow as Row;
            int columns = (before ?? _table.RowList[_table.RowList.Count - 1]).CellList.Count;
            int index = before == null ? _table.RowList.Count : _table.RowList.IndexOf(before);
            int at = before == null ? _table.RowList[_table.RowList.Count - 1].EndPos : before.StartPos;
            _table.InsertRow(index, at, columns);
            return _table.RowList[index];
        }
    }

    public class Row
    {
        readonly Document _doc;
        internal readonly List<Cell> CellList = new List<Cell>();

        internal Row(Table table, Document doc)
        {
            Parent = table;
            _doc = doc;
        }

        internal Table Parent { get; }
        internal int StartPos => CellList[0].Content.Start;
        internal int EndPos => CellList[CellList.Count - 1].Content.End + 4;
        internal bool Intersects(int start, int end) => start < EndPos && end > StartPos || (start == end && start >= StartPos && start < EndPos);

        public int Index => Parent.RowList.IndexOf(this) + 1;
        public WdRowAlignment Alignment { get; set; }
        internal float LeftIndent;
        public float Height { get; set; }
        public Cells Cells => new Cells(CellList.ToList());
        public Range Range => new Range(_doc, StartPos, EndPos);
        public void Select() => Range.Select();
        public void Delete() => Parent.RemoveRow(this);
    }

    public class Columns : IEnumerable
    {
        readonly Table _table;
        internal Columns(Table table) { _table = table; }
        public int Count => _table == null || _table.RowList.Count == 0 ? 0 : _table.RowList.Max(r => r.CellList.Count);
        /// <summary>
        /// Any index is accepted; one past the columns gives a column with no cells, whereas Word
        /// throws for an index that does not exist.
        /// </summary>
        public Column this[int Index] => new Column(_table, Index);
        public IEnumerator GetEnumerator() { for (int i = 1; i <= Count; i++) yield return new Column(_table, i); }
    }

    /// <summary>A column: the cells at one position across the rows; its width is kept on those cells.</summary>
    public class Column
    {
        readonly Table _table;
        internal Column(Table table, int index)
        {
            _table = table;
            Index = index;
        }

        public int Index { get; }
        public Cells Cells => new Cells(_table.RowList.Where(r => r.CellList.Count >= Index).Select(r => r.CellList[Index - 1]).ToList());

        public float Width
        {
            get => Cells.Cast<Cell>().Select(c => c.Width).DefaultIfEmpty(0).First();
            set { foreach (Cell c in Cells) c.Width = value; }
        }

        /// <summary>
        /// RulerStyle is ignored and only this column's cells change, whereas in Word it decides
        /// how the neighbouring columns and the table width adjust.
        /// </summary>
        public void SetWidth(float ColumnWidth, WdRulerStyle RulerStyle) => Width = ColumnWidth;

        /// <summary>Selects from the column's first cell to its last.</summary>
        public void Select()
        {
            var cells = Cells.Cast<Cell>().ToList();
            if (cells.Count == 0) return;
            var doc = cells[0].Content.Document;
            // This selects all the document text from the first cell to the last, which takes in
            // the other columns' cells between them, whereas Word selects only this column's
            // cells.
            new Range(doc, cells[0].Content.Start, cells[cells.Count - 1].Content.End + 2).Select();
        }
    }

    public class Cells : Items<Cell>
    {
        internal Cells(List<Cell> cells) { List = cells; }
        internal override List<Cell> List { get; }

        public WdCellVerticalAlignment VerticalAlignment
        {
            get => List.Count == 0 ? WdCellVerticalAlignment.wdCellAlignVerticalTop : List[0].VerticalAlignment;
            set { foreach (var c in List) c.VerticalAlignment = value; }
        }

        public float Width
        {
            get => List.Count == 0 ? 0 : List[0].Width;
            set { foreach (var c in List) c.Width = value; }
        }
    }

    public class Cell
    {
        internal Cell(Row row, Range content)
        {
            Row = row;
            Content = content;
        }

        internal Range Content { get; }
        public Row Row { get; }
        public int RowIndex => Row.Index;
        public int ColumnIndex => Row.CellList.IndexOf(this) + 1;
        public Column Column => new Column(Row.Parent, ColumnIndex);
        /// <summary>
        /// Every new cell starts 100 points wide whatever the page width or column count, whereas
        /// Word shares the available width among the columns.
        /// </summary>
        public float Width { get; set; } = 100f;
        public WdCellVerticalAlignment VerticalAlignment { get; set; }

        /// <summary>The cell's text with its end-of-cell mark.</summary>
        public Range Range => new Range(Content.Document, Content.Start, Content.End + 2);

        public void Select() => Range.Select();
    }
}
