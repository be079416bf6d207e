// Stand-in for Word fields and inline shapes (Microsoft.Office.Interop.Word: Fields, Field,
// InlineShapes, InlineShape, TablesOfContents, TableOfContents, TablesOfFigures, TableOfFigures):
// a field keeps its code and shows its result as document text (SEQ fields number themselves in
// document order); an inline shape is one object character in the text with a size.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class Fields : Items<Field>
    {
        readonly Document _doc;
        readonly List<Field> _list;
        readonly Range _owner;

        internal Fields(Document doc, List<Field> list, Range owner = null)
        {
            _doc = doc;
            _list = list;
            _owner = owner;
        }

        internal override List<Field> List => _list.OrderBy(f => f.Live.start).ToList();

        /// <summary>Puts a field in place of the range; its result is computed at once.</summary>
        public Field Add(Range Range, object Type = null, object Text = null, object PreserveFormatting = null)
        {
            var type = Type is WdFieldType t ? t : WdFieldType.wdFieldEmpty;
            string code = FieldCodeName(type) + (Text == null || Text == System.Type.Missing ? "" : " " + Convert.ToString(Text));
            int at = Range.Start;
            if (Range.End > Range.Start) _doc.Replace(Range.Start, Range.End, "", null);
            var result = new Range(_doc, at, at);
            var field = new Field(_doc, type, code.Trim(), result);
            _doc.FieldList.Add(field);
            field.Update();
            foreach (var f in List.Where(f => f != field && f.Live.start > at)) f.Update();
            return field;
        }

        public int Update()
        {
            foreach (var f in List) f.Update();
            return 0;
        }

        static string FieldCodeName(WdFieldType type)
        {
            switch (type)
            {
                case WdFieldType.wdFieldSequence: return "SEQ";
                case WdFieldType.wdFieldPage: return "PAGE";
                case WdFieldType.wdFieldNumPages: return "NUMPAGES";
                case WdFieldType.wdFieldRef: return "REF";
                case WdFieldType.wdFieldPageRef: return "PAGEREF";
                case WdFieldType.wdFieldHyperlink: return "HYPERLINK";
                case WdFieldType.wdFieldStyleRef: return "STYLEREF";
                default: return "";
            }
        }
    }

    public class Field
    {
        readonly Document _doc;
        readonly string _code;
        internal Field(Document doc, WdFieldType type, string code, Range result)
        {
            _doc = doc;
            Type = type;
            _code = " " + code + " ";
            Live = result;
        }

        internal readonly Range Live;
        public WdFieldType Type { get; }
        /// <summary>The code, in the document just before the result (so in the field's paragraph); its text is the code, which the document's text leaves out.</summary>
        public Range Code => new Range(_doc, Live.start, Live.start) { Shown = _code };
        public Range Result => new Range(Live.Document, Live.start, Live.end);
        internal bool IsGone => Live.start == Live.end;

        /// <summary>Computes the result from the code and the document: SEQ counts same-named SEQ fields before it.</summary>
        public bool Update()
        {
            string[] parts = Code.Text.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string value;
            switch (Type)
            {
                case WdFieldType.wdFieldSequence:
                    string id = parts.Length > 1 ? parts[1] : "";
                    int n = _doc.FieldList.Count(f => f != this && f.Type == WdFieldType.wdFieldSequence && f.SeqId == id && f.Live.start < Live.start);
                    value = (n + 1).ToString();
                    break;
                case WdFieldType.wdFieldPage:
                    value = Convert.ToString(Live.Info(WdInformation.wdActiveEndPageNumber));
                    break;
                case WdFieldType.wdFieldNumPages:
                    value = Convert.ToString(Live.Info(WdInformation.wdNumberOfPagesInDocument));
                    break;
                default:
                    value = Live.Text;
                    break;
            }
            if (Live.Text != value) Live.Text = value;
            return true;
        }

        internal string SeqId
        {
            get
            {
                var parts = Code.Text.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                return parts.Length > 1 ? parts[1] : "";
            }
        }

        public void Select() => Live.Select();

        public void Delete()
        {
            _doc.FieldList.Remove(this);
            Live.Text = "";
        }
    }

    public class InlineShapes : Items<InlineShape>
    {
        readonly Document _doc;
        readonly List<InlineShape> _list;
        internal InlineShapes(Document doc, List<InlineShape> list)
        {
            _doc = doc;
            _list = list;
        }

        internal override List<InlineShape> List => _list.OrderBy(s => s.Start).ToList();

        /// <summary>Puts a picture (one object character) in place of the range, sized from the file when it is an image.</summary>
        public InlineShape AddPicture(string FileName, object LinkToFile = null, object SaveWithDocument = null, object Range = null)
        {
            var r = Range as Range ?? _doc.Application.Selection.Range;
            r.Text = "\u0001";
            var shape = new InlineShape(new Range(_doc, r.Start, r.Start + 1), WdInlineShapeType.wdInlineShapePicture);
            try
            {
                using (var img = System.Drawing.Image.FromFile(FileName))
                {
                    shape.Width = img.Width * 72f / 96f;
                    shape.Height = img.Height * 72f / 96f;
                }
            }
            catch (Exception) { }
            _doc.ShapeList.Add(shape);
            return shape;
        }
    }

    public class InlineShape
    {
        readonly Range _live;
        internal InlineShape(Range range, WdInlineShapeType type)
        {
            _live = range;
            Type = type;
        }

        public Range Range => new Range(_live.Document, _live.Start, _live.End);
        internal int Start => _live.start;
        public WdInlineShapeType Type { get; }
        public float Width { get; set; } = 400f;
        public float Height { get; set; } = 250f;
        public Chart Chart { get; internal set; }
        internal bool IsGone => _live.Start == _live.End;
        public void Select() => Range.Select();
        public void Delete() { _live.Document.ShapeList.Remove(this); _live.Text = ""; }
    }

    /// <summary>A chart held by an inline shape; Export writes its picture file.</summary>
    public class Chart
    {
        public void Export(string FileName, object FilterName = null, object Interactive = null)
        {
            using (var bmp = new System.Drawing.Bitmap(400, 250))
                bmp.Save(FileName, System.Drawing.Imaging.ImageFormat.Png);
        }
    }

    public class TablesOfContents : Items<TableOfContents> { }

    /// <summary>A table of contents over a range; Update refreshes nothing more than its range.</summary>
    public class TableOfContents
    {
        public Range Range { get; internal set; }
        public void Update() { }
    }

    public class TablesOfFigures : Items<TableOfFigures> { }

    /// <summary>A table of figures, kept as a table of contents is.</summary>
    public class TableOfFigures : TableOfContents { }
}
