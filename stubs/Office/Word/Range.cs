// Stand-in for Word's Range and Selection (Microsoft.Office.Interop.Word): a start/end pair into a
// document's text that follows edits, with the text, the bookmarks, tables, fields and inline
// shapes inside it, position information (page, line, table cell), character formatting kept as
// values, and copy/paste through the system clipboard (the Windows clipboard stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    // Like the COM object it stands for, it shows serializers no members (it is written as {}).
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class Range
    {
        internal int start, end;
        /// <summary>Cell contents take text inserted at their ends.</summary>
        internal bool Sticky;
        /// <summary>Text shown instead of the document's: a field's code.</summary>
        internal string Shown;
        Font _font;
        ParagraphFormat _format;
        Style _style;

        internal Range(Document doc, int start, int end)
        {
            Document = doc;
            this.start = Math.Max(0, Math.Min(start, doc.Body.Length));
            this.end = Math.Max(this.start, Math.Min(end, doc.Body.Length));
            doc.Track(this);
        }

        public Document Document { get; }
        public Application Application => Document.Application;

        public int Start
        {
            get => start;
            set { start = Math.Max(0, Math.Min(value, Document.Body.Length)); if (end < start) end = start; }
        }

        public int End
        {
            get => end;
            set { end = Math.Max(0, Math.Min(value, Document.Body.Length)); if (start > end) start = end; }
        }

        internal void Clamp() { Start = start; End = end; }

        /// <summary>
        /// The text; setting it replaces the range's text (inside a table cell the end-of-cell mark
        /// stays) and the range then covers the new text.
        /// </summary>
        public string Text
        {
            get => Shown ?? Document.TextOf(start, end);
            set
            {
                var row = Document.TableList.SelectMany(t => t.RowList).FirstOrDefault(x => x.StartPos == start && x.EndPos == end);
                if (row != null)
                {
                    for (int i = row.CellList.Count - 1; i >= 0; i--)
                        Document.Replace(row.CellList[i].Content.start, row.CellList[i].Content.end, i == 0 ? value ?? "" : "", null);
                    start = row.StartPos; end = row.EndPos;
                    return;
                }
                int e = end;
                var cell = Document.TableList.SelectMany(t => t.AllCells()).FirstOrDefault(c => c.Content.start >= start && c.Content.end + 2 == end);
                if (cell != null) e = cell.Content.end;
                Document.Replace(start, e, value ?? "", this);
            }
        }

        public Bookmarks Bookmarks => new Bookmarks(Document, start, end);

        public Tables Tables => new Tables(Document, Document.TableList.Where(t => t.Intersects(start, end)).ToList());

        public Fields Fields => new Fields(Document, Document.FieldList.Where(f => f.Live.start >= start && f.Live.end <= end).ToList(), this);

        public InlineShapes InlineShapes => new InlineShapes(Document, Document.ShapeList.Where(s => s.Start >= start && s.Start < end).ToList());

        public Paragraphs Paragraphs => new Paragraphs(Document, start, end);

        /// <summary>The rows of the tables this range touches.</summary>
        public Rows Rows
        {
            get
            {
                var t = Document.TableList.FirstOrDefault(x => x.Intersects(start, end));
                return t == null ? new Rows(null, new List<Row>()) : new Rows(t, t.RowList.Where(r => r.Intersects(start, end)).ToList());
            }
        }

        public Columns Columns
        {
            get
            {
                var t = Document.TableList.FirstOrDefault(x => x.Intersects(start, end));
                return t == null ? new Columns(null) : t.Columns;
            }
        }

        /// <summary>The table cells this range touches.</summary>
        public Cells Cells => new Cells(Document.TableList.SelectMany(t => t.AllCells()).Where(c => c.Content.start <= end && c.Content.end + 2 > start).ToList());

        /// <summary>
        /// This Range object alone holds its Font, ParagraphFormat, Borders and
        /// HighlightColorIndex, so values set through one Range are not seen through another Range
        /// over the same text. In Word these values belong to the text.
        /// </summary>
        public Font Font { get => _font ?? (_font = new Font()); set => _font = value; }

        public ParagraphFormat ParagraphFormat { get => _format ?? (_format = new ParagraphFormat()); set => _format = value; }

        public Borders Borders { get; } = new Borders();

        public WdColorIndex HighlightColorIndex { get; set; } = WdColorIndex.wdAuto;

        /// <summary>True when both ranges cover the same text of the same document.</summary>
        public bool IsEqual(Range Range) => Range != null && Range.Document == Document && Range.start == start && Range.end == end;

        public Style get_Style() => _style ?? Document.StyledRanges.LastOrDefault(r => r.start <= start && start < r.end)?._style ?? Style.Normal;

        public void set_Style(object Style)
        {
            Document.StyledRanges.Add(this);
            _style = Style as Style ?? Document.Styles.List.FirstOrDefault(s => s.NameLocal == Convert.ToString(Style));
            // When a name matches no style, this stub adds a new style with that name, while Word
            // raises an error.
            if (_style == null) Document.Styles.List.Add(_style = new Style(Convert.ToString(Style)));
        }

        /// <summary>Page, vertical position, line and table facts about the range's end.</summary>
        public dynamic Information => new RangeInformation(this);

        public dynamic get_Information(WdInformation Type) => Info(Type);

        public dynamic this[WdInformation Type] => Info(Type);

        internal object Info(WdInformation type)
        {
            int line = Document.LineOf(end);
            var cell = Document.TableList.SelectMany(t => t.AllCells()).FirstOrDefault(c => c.Content.start <= end && end <= c.Content.end + 1);
            switch (type)
            {
                case WdInformation.wdActiveEndPageNumber:
                case WdInformation.wdActiveEndAdjustedPageNumber:
                    return line / Document.LinesPerPage + 1;
                case WdInformation.wdNumberOfPagesInDocument:
                    return Document.LineOf(Document.Body.Length - 1) / Document.LinesPerPage + 1;
                case WdInformation.wdFirstCharacterLineNumber:
                    return Document.LineOf(start) % Document.LinesPerPage + 1;
                case WdInformation.wdVerticalPositionRelativeToPage:
                    return (int)(Document.PageSetup.TopMargin + (line % Document.LinesPerPage) * 15.6f);
                case WdInformation.wdHorizontalPositionRelativeToPage:
                    return (int)Document.PageSetup.LeftMargin;
                case WdInformation.wdWithInTable:
                    return Document.TableList.Any(t => t.Intersects(start, start));
                case WdInformation.wdEndOfRangeRowNumber:
                    return cell == null ? -1 : cell.RowIndex;
                case WdInformation.wdEndOfRangeColumnNumber:
                    return cell == null ? -1 : cell.ColumnIndex;
                case WdInformation.wdStartOfRangeRowNumber:
                    // The start row and column come from the cell at the range's end, as the end
                    // numbers do, while Word takes them from the range's start.
                    return cell == null ? -1 : cell.RowIndex;
                case WdInformation.wdStartOfRangeColumnNumber:
                    return cell == null ? -1 : cell.ColumnIndex;
                default:
                    return 0;
            }
        }

        /// <summary>Pages, paragraphs, words, characters and lines in the range.</summary>
        public int ComputeStatistics(WdStatistic Statistic)
        {
            string text = Text;
            switch (Statistic)
            {
                case WdStatistic.wdStatisticPages:
                    return Document.LineOf(end) / Document.LinesPerPage - Document.LineOf(start) / Document.LinesPerPage + 1;
                case WdStatistic.wdStatisticParagraphs:
                    return text.Split('\r').Count(p => p.Trim('\a', ' ').Length > 0);
                case WdStatistic.wdStatisticLines:
                    return text.Split('\r', '\v').Length;
                case WdStatistic.wdStatisticCharacters:
                    return text.Count(c => !char.IsWhiteSpace(c) && c != '\a');
                case WdStatistic.wdStatisticWords:
                    // Each character above U+2E80 counts as one word, plus one more for any
                    // letters or digits at or below it in the same piece. So "ab中文" gives 3.
                    return text.Split(new[] { ' ', '\r', '\a', '\t', '\v' }, StringSplitOptions.RemoveEmptyEntries).Sum(w => w.Any(c => c > 0x2E80) ? w.Count(c => c > 0x2E80) + (w.Any(c => c <= 0x2E80 && char.IsLetterOrDigit(c)) ? 1 : 0) : 1);
                default:
                    return text.Length;
            }
        }

        /// <summary>True when this range lies within the given one.</summary>
        public bool InRange(Range Range) => Range != null && Range.Document == Document && start >= Range.start && end <= Range.end;

        public void InsertBefore(string Text)
        {
            int s = start, e = end;
            Document.Replace(s, s, Text ?? "", null);
            start = s; end = e + (Text ?? "").Length;
        }

        public void InsertAfter(string Text)
        {
            int s = start, e = end;
            var cell = Document.TableList.SelectMany(t => t.AllCells()).FirstOrDefault(c => c.Content.start >= s && c.Content.end + 2 == e);
            int at = cell != null ? cell.Content.end : e;
            Document.Replace(at, at, Text ?? "", null);
            start = s; end = e + (Text ?? "").Length;
        }

        /// <summary>
        /// Unit and Count are ignored. A collapsed range deletes nothing and returns 0, while Word
        /// deletes the character after it.
        /// </summary>
        public int Delete(object Unit = null, object Count = null)
        {
            if (start == end) return 0;
            int n = end - start;
            Text = "";
            return n;
        }

        /// <summary>Widens the range to the whole paragraph, table or character unit it is in.</summary>
        public int Expand(object Unit = null)
        {
            var unit = Unit is WdUnits u ? u : WdUnits.wdWord;
            int s = start, e = end;
            string body = Document.Body.ToString();
            switch (unit)
            {
                case WdUnits.wdParagraph:
                    while (s > 0 && body[s - 1] != '\r') s--;
                    while (e < body.Length && body[Math.Max(e - 1, 0)] != '\r') e++;
                    break;
                case WdUnits.wdTable:
                    var t = Document.TableList.FirstOrDefault(x => x.Intersects(start, end));
                    if (t != null) { s = t.Range.start; e = t.Range.end; }
                    break;
                case WdUnits.wdStory:
                    s = 0; e = body.Length;
                    break;
                // The word unit here stops at letters and digits and takes no trailing space,
                // while Word's word unit includes the trailing space.
                default:
                    if (e == s && e < body.Length) e++;
                    while (s > 0 && char.IsLetterOrDigit(body[s - 1])) s--;
                    while (e < body.Length && char.IsLetterOrDigit(body[e])) e++;
                    break;
            }
            int grown = (start - s) + (e - end);
            start = s; end = e;
            return grown;
        }

        /// <summary>Makes this range the selection of the document's window.</summary>
        public void Select()
        {
            var w = Document.ActiveWindow;
            if (w == null) return;
            w.Selection.start = start;
            w.Selection.end = end;
            Document.Application.ActivateWindow(w);
        }

        public void Copy() => WordClipboard.Set(this, false);

        public void Cut() => WordClipboard.Set(this, false, true);

        public void CopyAsPicture() => WordClipboard.Set(this, true);

        /// <summary>The range drawn as a picture: here the bytes of its text.</summary>
        public dynamic EnhMetaFileBits => System.Text.Encoding.UTF8.GetBytes(Text);

        /// <summary>Replaces the range with what the clipboard holds (text, its bookmarks, a picture).</summary>
        public void Paste() => WordClipboard.PasteInto(this, false);

        public void PasteAndFormat(WdRecoveryType Type) => WordClipboard.PasteInto(this, Type == WdRecoveryType.wdFormatPlainText);

        /// <summary>
        /// This pastes the same way Paste does, without nesting a table.
        /// </summary>
        public void PasteAsNestedTable() => WordClipboard.PasteInto(this, false);

        public void PasteSpecial(object IconIndex = null, object Link = null, object Placement = null, object DisplayAsIcon = null,
            object DataType = null, object IconFileName = null, object IconLabel = null)
        {
            // Only DataType is read; every other argument is ignored.
            WordClipboard.PasteInto(this, DataType is WdPasteDataType t && t == WdPasteDataType.wdPasteText);
        }

        public override string ToString() => Text;
    }

    /// <summary>Range.Information[...] in the indexed form callers use.</summary>
    public class RangeInformation
    {
        readonly Range _range;
        internal RangeInformation(Range range) { _range = range; }
        public dynamic this[WdInformation Type] => _range.Info(Type);
    }

    /// <summary>The selection of a window: a range the user (or the add-in) moves.</summary>
    public class Selection : Range
    {
        internal Selection(Document doc, Window window) : base(doc, 0, 0)
        {
            Window = window;
        }

        internal Window Window { get; }

        public Range Range => new Range(Document, start, end);

        /// <summary>Moves (or, with Extend, widens) the selection right by characters; returns the count moved.</summary>
        public int MoveRight(ref object Unit, ref object Count, ref object Extend)
        {
            // Unit is ignored, so the move is always by characters. The end never goes past the
            // last character of the body.
            int c = Count == null || Count == System.Type.Missing ? 1 : Convert.ToInt32(Count);
            bool extend = Extend is int i && i == 1;
            int old = end;
            int to = Math.Max(0, Math.Min(Document.Body.Length - 1, end + c));
            if (extend) end = to; else start = end = to;
            return end - old;
        }

        public Range GoTo(ref object What, ref object Which, ref object Count, ref object Name) => GoTo(What, Which, Count, Name);

        /// <summary>Goes to a bookmark, a line or the end of the document and selects it.</summary>
        public Range GoTo(object What = null, object Which = null, object Count = null, object Name = null)
        {
            var what = What is WdGoToItem w ? w : WdGoToItem.wdGoToLine;
            if (what == WdGoToItem.wdGoToBookmark)
            {
                var bm = Document.Bookmarks.Find(Convert.ToString(Name));
                if (bm == null) throw new System.Runtime.InteropServices.COMException("The bookmark does not exist.");
                start = bm.Range.start; end = bm.Range.end;
            }
            else if (Which is WdGoToDirection d && d == WdGoToDirection.wdGoToLast)
            {
                // wdGoToLast goes to the last character whatever What names.
                start = end = Document.Body.Length - 1;
            }
            else
            {
                // Which is read only for wdGoToLast. Lines are counted by paragraph marks from the
                // start of the document, not as Word lays them out.
                int line = Count == null || Count == System.Type.Missing ? 1 : Convert.ToInt32(Count);
                string body = Document.Body.ToString();
                int pos = 0;
                for (int l = 1; l < line && pos < body.Length; pos++) if (body[pos] == '\r') l++;
                start = end = Math.Min(pos, body.Length - 1);
            }
            return new Range(Document, start, end);
        }
    }

    /// <summary>
    /// Copy/Cut put the text and its rich text (RTF, Word's own format beside it) on the system
    /// clipboard (the Windows clipboard stand-in) and CopyAsPicture a PNG of it, as Word does; a cut
    /// removes the text before the clipboard changes. Word also keeps the copied bookmarks, which a
    /// paste of that same content brings back. Paste inserts what the clipboard holds: text, or
    /// a picture as an inline shape.
    /// </summary>
    internal static class WordClipboard
    {
        internal static string Text = "";
        internal static string Raw = "";
        internal static List<Tuple<string, int, int>> Marks = new List<Tuple<string, int, int>>();
        internal static bool Picture;
        static global::Windows.ApplicationModel.DataTransfer.DataPackageView _posted;

        internal static void Set(Range r, bool picture, bool cut = false)
        {
            Raw = r.Text;
            // Only the text reaches the clipboard. Cell ends become tabs, and the RTF carries no
            // character formatting, while Word copies the formatting too.
            Text = Raw.Replace("\r\a", "\t").Replace("\a", "");
            Picture = picture;
            Marks = r.Bookmarks.Cast<Bookmark>().Select(b => Tuple.Create(b.Name, b.Start - r.Start, b.End - r.Start)).ToList();
            if (cut) r.Delete();
            var package = new global::Windows.ApplicationModel.DataTransfer.DataPackage();
            if (picture)
                package.SetBitmap(global::Windows.Storage.Streams.RandomAccessStreamReference.CreateFromStream(
                    global::Windows.Storage.Streams.WindowsRuntimeStreamExtensions.AsRandomAccessStream(new System.IO.MemoryStream(Draw(Text)))));
            else
            {
                package.SetText(Text);
                package.SetData("Rich Text Format", @"{\rtf1\ansi " + string.Concat(Text.Select(c =>
                    c == '\\' || c == '{' || c == '}' ? "\\" + c : c == '\r' ? "\\par " : c == '\t' ? "\\tab " : c > 127 ? "\\u" + (short)c + "?" : c.ToString())) + "}");
            }
            global::Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(package);
            _posted = global::Windows.ApplicationModel.DataTransfer.Clipboard.GetContent();
        }

        /// <summary>The text drawn on a white picture, one line per paragraph.</summary>
        static byte[] Draw(string text)
        {
            var lines = text.Split('\r', '\v', '\t').Where(l => l.Length > 0).DefaultIfEmpty("").ToArray();
            int width = Math.Max(40, Math.Min(800, lines.Max(l => l.Length) * 14 + 8)), height = lines.Length * 20 + 8;
            using (var bmp = new System.Drawing.Bitmap(width, height))
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10f))
            using (var ms = new System.IO.MemoryStream())
            {
                g.Clear(System.Drawing.Color.White);
                for (int i = 0; i < lines.Length; i++) g.DrawString(lines[i], font, System.Drawing.Brushes.Black, 4, 4 + i * 20);
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        internal static bool HoldsPicture
        {
            get
            {
                var view = global::Windows.ApplicationModel.DataTransfer.Clipboard.GetContent();
                return view != null && view.Contains(global::Windows.ApplicationModel.DataTransfer.StandardDataFormats.Bitmap)
                    && !view.Contains(global::Windows.ApplicationModel.DataTransfer.StandardDataFormats.Text);
            }
        }

        /// <summary>What Excel pastes: Word's own copy with its table marks, else the clipboard's text.</summary>
        internal static string ForExcel => ReferenceEquals(global::Windows.ApplicationModel.DataTransfer.Clipboard.GetContent(), _posted) ? Raw : ClipboardText;

        /// <summary>The clipboard's text; null when it holds none.</summary>
        internal static string ClipboardText
        {
            get
            {
                var view = global::Windows.ApplicationModel.DataTransfer.Clipboard.GetContent();
                if (view == null || !view.Contains(global::Windows.ApplicationModel.DataTransfer.StandardDataFormats.Text)) return null;
                return view.GetTextAsync().GetResults();
            }
        }

        internal static void PasteInto(Range r, bool plain)
        {
            var view = global::Windows.ApplicationModel.DataTransfer.Clipboard.GetContent();
            bool ours = ReferenceEquals(view, _posted);
            int at = r.Start;
            if (HoldsPicture)
            {
                r.Text = "\u0001";
                var shape = new InlineShape(new Range(r.Document, at, at + 1), WdInlineShapeType.wdInlineShapePicture);
                try
                {
                    var stream = view.GetBitmapAsync().GetResults().OpenReadAsync().GetResults();
                    using (var img = System.Drawing.Image.FromStream(global::Windows.Storage.Streams.WindowsRuntimeStreamExtensions.AsStream(stream)))
                    {
                        shape.Width = img.Width * 72f / 96f;
                        shape.Height = img.Height * 72f / 96f;
                    }
                }
                catch (Exception) { }
                r.Document.ShapeList.Add(shape);
                r.End = at + 1;
                return;
            }
            string text = ClipboardText ?? "";
            r.Text = text.Replace("\r\n", "\r").Replace('\n', '\r');
            r.Start = at;
            if (plain || !ours) return;
            foreach (var m in Marks)
                if (!r.Document.Bookmarks.Exists(m.Item1) && m.Item3 <= text.Length)
                    r.Document.Bookmarks.Add(m.Item1, new Range(r.Document, at + m.Item2, at + m.Item3));
        }
    }
}
