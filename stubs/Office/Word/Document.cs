// Stand-in for Microsoft Word's documents (Microsoft.Office.Interop.Word: Document, Documents,
// _Document): an in-memory document whose text is one string. Bookmarks, tables, fields, inline
// shapes and the selection all hold "live" ranges into that text, which move as the text is edited.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>The document interface the VSTO factory takes.</summary>
    public interface _Document
    {
        string Name { get; }
        string FullName { get; }
    }

    public class Document : _Document
    {
        static int _nextId;
        internal readonly StringBuilder Body = new StringBuilder();
        readonly List<WeakReference<Range>> _live = new List<WeakReference<Range>>();
        /// <summary>The ranges a style was set on, which follow edits: the text keeps its style.</summary>
        internal readonly List<Range> StyledRanges = new List<Range>();
        internal readonly List<Table> TableList = new List<Table>();
        internal readonly List<Field> FieldList = new List<Field>();
        internal readonly List<InlineShape> ShapeList = new List<InlineShape>();
        internal readonly Stack<Snapshot> UndoStack = new Stack<Snapshot>();
        internal object VstoObject;
        int _lastRecord = -1;

        internal Document(Application application, string fullName)
        {
            Application = application;
            DocID = ++_nextId;
            FullName = fullName;
            Bookmarks = new Bookmarks(this);
            CustomXMLParts = new CustomXMLParts();
            PageSetup = new PageSetup();
            TablesOfContents = new TablesOfContents();
            TablesOfFigures = new TablesOfFigures();
            Body.Append('\r');
        }

        public Application Application { get; }
        public int DocID { get; }
        public string FullName { get; private set; }
        public string Name => System.IO.Path.GetFileName(FullName);
        public string Path => System.IO.Path.GetDirectoryName(FullName) ?? "";
        public bool ReadOnly { get; set; }
        public Bookmarks Bookmarks { get; }
        public CustomXMLParts CustomXMLParts { get; }
        public PageSetup PageSetup { get; }
        public TablesOfContents TablesOfContents { get; }
        public TablesOfFigures TablesOfFigures { get; }
        public Tables Tables => new Tables(this, TableList);
        public Fields Fields => new Fields(this, FieldList);
        public InlineShapes InlineShapes => new InlineShapes(this, ShapeList);
        public Range Content => Range(0, Body.Length);
        public Paragraphs Paragraphs => Content.Paragraphs;

        /// <summary>The windows showing this document.</summary>
        public Windows Windows => new Windows(Application, this);

        /// <summary>The styles of the document: the built-in ones and those applied to it.</summary>
        public Styles Styles { get; } = new Styles();

        /// <summary>The window showing this document (the first one opened for it).</summary>
        public Window ActiveWindow => Application.WindowList.FirstOrDefault(w => w.Document == this);

        public Range Range(object Start = null, object End = null)
        {
            int s = Start == null || Start == Type.Missing ? 0 : Convert.ToInt32(Start);
            int e = End == null || End == Type.Missing ? Body.Length : Convert.ToInt32(End);
            return new Range(this, s, e);
        }

        public void Activate()
        {
            var w = ActiveWindow;
            if (w != null) Application.ActivateWindow(w);
        }

        public int ComputeStatistics(WdStatistic Statistic, object IncludeFootnotesAndEndnotes = null)
        {
            return Content.ComputeStatistics(Statistic);
        }

        /// <summary>
        /// Takes back the last edit, or the last group of edits made between
        /// UndoRecord.StartCustomRecord and EndCustomRecord: text, ranges, bookmarks, tables,
        /// fields and shapes return to how they were.
        /// </summary>
        public bool Undo(ref object Times)
        {
            int times = Times == null || Times == Type.Missing ? 1 : Convert.ToInt32(Times);
            bool any = false;
            for (int i = 0; i < times && UndoStack.Count > 0; i++)
            {
                UndoStack.Pop().Restore(this);
                any = true;
            }
            return any;
        }

        /// <summary>The state of the document before an edit.</summary>
        internal class Snapshot
        {
            string _body;
            List<Tuple<WeakReference<Range>, int, int>> _ranges;
            List<Table> _tables;
            List<Field> _fields;
            List<InlineShape> _shapes;
            List<Bookmark> _marks;

            internal static Snapshot Take(Document doc) => new Snapshot
            {
                _body = doc.Body.ToString(),
                _ranges = doc.LiveRanges().Select(r => Tuple.Create(new WeakReference<Range>(r), r.start, r.end)).ToList(),
                _tables = doc.TableList.ToList(),
                _fields = doc.FieldList.ToList(),
                _shapes = doc.ShapeList.ToList(),
                _marks = doc.Bookmarks.All.ToList()
            };

            internal void Restore(Document doc)
            {
                doc.Body.Clear().Append(_body);
                foreach (var t in _ranges)
                    if (t.Item1.TryGetTarget(out var r)) { r.start = t.Item2; r.end = t.Item3; }
                foreach (var r in doc.LiveRanges()) r.Clamp();
                doc.TableList.Clear(); doc.TableList.AddRange(_tables);
                doc.FieldList.Clear(); doc.FieldList.AddRange(_fields);
                doc.ShapeList.Clear(); doc.ShapeList.AddRange(_shapes);
                doc.Bookmarks.All.Clear(); doc.Bookmarks.All.AddRange(_marks);
            }
        }

        /// <summary>
        /// Saves to FullName as a small XML file holding the text, bookmarks, tables, fields and
        /// custom XML parts, so Documents.Open gives the same document back.
        /// </summary>
        public void Save()
        {
            var args = new DocumentBeforeSaveArgs();
            Application.RaiseBeforeSave(this, args);
            if (args.Cancel) return;
            var root = new XElement("document", new XElement("text", Convert.ToBase64String(Encoding.UTF8.GetBytes(Body.ToString()))));
            foreach (Bookmark b in Bookmarks)
                root.Add(new XElement("bookmark", new XAttribute("name", b.Name), new XAttribute("start", b.Start), new XAttribute("end", b.End)));
            foreach (var t in TableList)
                root.Add(new XElement("table", t.RowList.Select(r => new XElement("row", r.CellList.Select(c =>
                    new XElement("cell", new XAttribute("start", c.Content.Start), new XAttribute("end", c.Content.End)))))));
            foreach (var f in FieldList)
                root.Add(new XElement("field", new XAttribute("type", (int)f.Type), new XAttribute("code", f.Code.Text.Trim()),
                    new XAttribute("start", f.Live.start), new XAttribute("end", f.Live.end)));
            foreach (CustomXMLPart part in CustomXMLParts)
                root.Add(new XElement("part", part.XML));
            root.Save(FullName);
        }

        public void SaveAs2(object FileName)
        {
            FullName = System.IO.Path.GetFullPath(Convert.ToString(FileName));
            Save();
        }

        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            Application.CloseDocument(this);
        }

        /// <summary>Reads a file written by Save; any other file is read as plain text, one paragraph a line.</summary>
        internal void Load(string path)
        {
            string all = File.ReadAllText(path, Encoding.UTF8);
            if (!all.TrimStart().StartsWith("<document") && !all.TrimStart().StartsWith("<?xml"))
            {
                Body.Clear().Append(all.TrimEnd('\n', '\r').Replace("\r\n", "\n").Replace('\n', '\r')).Append('\r');
                return;
            }
            var root = XElement.Parse(all);
            Body.Clear().Append(Encoding.UTF8.GetString(Convert.FromBase64String((string)root.Element("text"))));
            foreach (var b in root.Elements("bookmark"))
                Bookmarks.Add((string)b.Attribute("name"), new Range(this, (int)b.Attribute("start"), (int)b.Attribute("end")));
            foreach (var t in root.Elements("table"))
            {
                var table = new Table(this);
                foreach (var r in t.Elements("row"))
                {
                    var row = new Row(table, this);
                    foreach (var c in r.Elements("cell"))
                        row.CellList.Add(new Cell(row, new Range(this, (int)c.Attribute("start"), (int)c.Attribute("end")) { Sticky = true }));
                    table.RowList.Add(row);
                }
                TableList.Add(table);
            }
            foreach (var f in root.Elements("field"))
                FieldList.Add(new Field(this, (WdFieldType)(int)f.Attribute("type"), (string)f.Attribute("code"), new Range(this, (int)f.Attribute("start"), (int)f.Attribute("end"))));
            foreach (var part in root.Elements("part"))
                CustomXMLParts.Add((string)part);
        }

        // ---- the text model ----

        internal void Track(Range r)
        {
            if (_live.Count > 256) _live.RemoveAll(w => !w.TryGetTarget(out _));
            _live.Add(new WeakReference<Range>(r));
        }

        internal IEnumerable<Range> LiveRanges()
        {
            foreach (var w in _live.ToArray())
                if (w.TryGetTarget(out var r)) yield return r;
        }

        /// <summary>
        /// Replaces [start,end) by text and moves every live range: ranges after the edit shift,
        /// ranges holding it grow or shrink, and "sticky" ranges (cell contents) also take text
        /// typed at their ends, as a range over a whole cell (its end mark too) takes text typed at
        /// the cell's start.
        /// </summary>
        internal void Replace(int start, int end, string text, Range editor, bool structural = false)
        {
            start = Math.Max(0, Math.Min(start, Body.Length));
            end = Math.Max(start, Math.Min(end, Body.Length));
            text = text ?? "";
            var record = Application.UndoRecord;
            if (!record.IsRecordingCustomRecord || _lastRecord != record.RecordNumber) UndoStack.Push(Snapshot.Take(this));
            _lastRecord = record.IsRecordingCustomRecord ? record.RecordNumber : -1;
            // As in Word, a bookmark whose whole text is deleted or replaced goes with it.
            if (end > start) Bookmarks.All.RemoveAll(b => b.Start >= start && b.End <= end && b.Start < b.End);
            Body.Remove(start, end - start).Insert(start, text);
            int n = text.Length, delta = n - (end - start);
            var cellEnds = TableList.SelectMany(t => t.AllCells()).Where(c => c.Content.start == start).Select(c => c.Content.end + 2).ToList();
            foreach (var r in LiveRanges())
            {
                if (ReferenceEquals(r, editor)) continue;
                int s = r.start, e = r.end;
                if (start == end)
                {
                    if ((r.Sticky || cellEnds.Contains(e)) && s <= start && start <= e && !(structural && s == start)) r.end = e + n;
                    else if (start <= s) { r.start = s + n; r.end = e + n; }
                    else if (start < e) r.end = e + n;
                    continue;
                }
                if (e <= start) continue;
                if (s >= end) { r.start = s + delta; r.end = e + delta; continue; }
                r.start = s <= start ? s : start;
                r.end = e >= end ? e + delta : start + n;
            }
            if (editor != null) { editor.start = start; editor.end = start + n; }
            TableList.RemoveAll(t => t.IsGone);
            FieldList.RemoveAll(f => f.IsGone);
            ShapeList.RemoveAll(s => s.IsGone);
        }

        internal string TextOf(int start, int end)
        {
            start = Math.Max(0, Math.Min(start, Body.Length));
            end = Math.Max(start, Math.Min(end, Body.Length));
            return Body.ToString(start, end - start);
        }

        /// <summary>Page of a position: a page holds this many paragraphs.</summary>
        internal const int LinesPerPage = 40;

        internal int LineOf(int pos)
        {
            int line = 0;
            for (int i = 0; i < pos && i < Body.Length; i++) if (Body[i] == '\r' || Body[i] == '\v') line++;
            return line;
        }
    }

    /// <summary>The open documents of the application.</summary>
    public class Documents : Items<Document>
    {
        readonly Application _app;
        internal Documents(Application app) { _app = app; }
        internal override List<Document> List => _app.DocumentList;
        internal override Document Named(string name) => List.First(d => d.Name == name || d.FullName == name);

        /// <summary>A new empty document, shown in a new window.</summary>
        public Document Add(object Template = null, object NewTemplate = null, object DocumentType = null, object Visible = null)
        {
            var doc = new Document(_app, System.IO.Path.Combine(Directory.GetCurrentDirectory(), "Document" + (_app.DocumentList.Count + 1) + ".docx"));
            _app.OpenDocument(doc, true);
            return doc;
        }

        /// <summary>Opens a text file (or one saved by Document.Save) as a document.</summary>
        public Document Open(object FileName, object ConfirmConversions = null, object ReadOnly = null, object AddToRecentFiles = null,
            object PasswordDocument = null, object PasswordTemplate = null, object Revert = null, object WritePasswordDocument = null,
            object WritePasswordTemplate = null, object Format = null, object Encoding = null, object Visible = null)
        {
            string path = System.IO.Path.GetFullPath(Convert.ToString(FileName));
            var open = _app.DocumentList.FirstOrDefault(d => string.Equals(d.FullName, path, StringComparison.OrdinalIgnoreCase));
            if (open != null) return open;
            var doc = new Document(_app, path);
            if (File.Exists(path)) doc.Load(path);
            doc.ReadOnly = ReadOnly is bool ro && ro;
            doc.UndoStack.Clear();
            _app.OpenDocument(doc, false);
            return doc;
        }
    }

    /// <summary>Page layout values the add-in reads to size tables (A4 in points).</summary>
    public class PageSetup
    {
        public float PageWidth { get; set; } = 595.3f;
        public float LeftMargin { get; set; } = 90f;
        public float RightMargin { get; set; } = 90f;
        internal float TopMargin = 72f;
    }
}
