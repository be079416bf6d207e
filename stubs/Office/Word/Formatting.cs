// Stand-in for Word's formatting objects (Microsoft.Office.Interop.Word: Font, ParagraphFormat,
// Borders, Style, Paragraphs, Paragraph): values set on them are kept and read back; nothing is
// drawn.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class Font
    {
        public int Bold { get; set; }
        /// <summary>
        /// A new Font starts with fixed values in this stub, while Word takes them from the text or
        /// style the Font belongs to.
        /// </summary>
        public float Size { get; set; } = 10.5f;
        public string Name { get; set; } = "宋体";
        public WdColor Color { get; set; } = WdColor.wdColorAutomatic;
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; } = WdParagraphAlignment.wdAlignParagraphLeft;
    }

    public class Borders
    {
        public WdLineStyle OutsideLineStyle { get; set; } = WdLineStyle.wdLineStyleNone;
        public WdLineStyle InsideLineStyle { get; set; } = WdLineStyle.wdLineStyleNone;
    }

    public class Styles : Items<Style>
    {
        /// <summary>
        /// This stub knows only these six styles, while Word also has its full set of built-in
        /// styles.
        /// </summary>
        internal override List<Style> List { get; } = new[] { "正文", "标题 1", "标题 2", "标题 3", "题注", "表格标题" }.Select(n => new Style(n)).ToList();
        /// <summary>
        /// An unknown name throws InvalidOperationException in this stub, while Word raises a
        /// COMException.
        /// </summary>
        internal override Style Named(string name) => List.First(s => s.NameLocal == name);
    }

    /// <summary>A named paragraph/character style with its font.</summary>
    public class Style
    {
        internal static readonly Style Normal = new Style("正文");

        internal Style(string name)
        {
            NameLocal = name;
            Font = new Font();
        }

        public string NameLocal { get; set; }
        public Font Font { get; set; }
        public string Description => "字体: " + Font.Name + ", " + Font.Size + " 磅";
        public override string ToString() => NameLocal;
    }

    /// <summary>The paragraphs of a range: spans of text ended by a paragraph mark.</summary>
    public class Paragraphs : Items<Paragraph>
    {
        readonly Document _doc;
        readonly int _start, _end;
        Style _style;

        internal Paragraphs(Document doc, int start, int end)
        {
            _doc = doc;
            _start = start;
            _end = end;
        }

        List<Paragraph> All()
        {
            var list = new List<Paragraph>();
            string body = _doc.Body.ToString();
            int s = _start;
            while (s > 0 && body[s - 1] != '\r') s--;
            while (s < body.Length && (s < _end || list.Count == 0))
            {
                int e = body.IndexOf('\r', s);
                e = e < 0 ? body.Length : e + 1;
                list.Add(new Paragraph(new Range(_doc, s, e)));
                s = e;
            }
            return list;
        }

        internal override List<Paragraph> List => All();
        public Paragraph First => All().FirstOrDefault();

        public dynamic Style => _style ?? new Range(_doc, _start, _end).get_Style();

        internal void SetStyle(object style)
        {
            _style = style as Style;
            foreach (var p in All()) p.Range.set_Style(style);
        }
    }

    /// <summary>Paragraphs.set_Style: a method beside the Style property, as Word exposes it.</summary>
    public static class ParagraphsStyle
    {
        public static void set_Style(this Paragraphs paragraphs, object Style) => paragraphs.SetStyle(Style);
    }

    public class Paragraph
    {
        internal Paragraph(Range range) { Range = range; }
        public Range Range { get; }
    }
}
