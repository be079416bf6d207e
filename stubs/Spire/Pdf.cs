// Stands in for Spire.Pdf's web page to PDF conversion: the page is fetched, its text taken from
// the HTML and laid out in lines on pages of the given size and margins, and written as a plain
// PDF file (the text in UCS-2 through the standard Chinese font STSong-Light, not embedded).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Spire.Pdf.Graphics;

namespace Spire.Pdf.Graphics
{
    public class PdfMargins
    {
        public PdfMargins(float margin)
        {
            Left = Top = Right = Bottom = margin;
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
    }
}

namespace Spire.Pdf
{
    public class PdfPageSettings
    {
        public PdfMargins Margins { get; set; } = new PdfMargins(40);

        public SizeF Size { get; set; } = new SizeF(595, 842);

        public float Width
        {
            get => Size.Width;
            set => Size = new SizeF(value, Size.Height);
        }
    }

    public class PdfPrintSettings
    {
        public bool Landscape { get; set; }
    }

    public class PdfDocument : IDisposable
    {
        private const float FontSize = 10;
        private const float LineHeight = 13;
        private readonly List<List<string>> _pages = new List<List<string>>();
        private PdfPageSettings _settings = new PdfPageSettings();

        public PdfPrintSettings PrintSettings { get; } = new PdfPrintSettings();

        /// <summary>
        /// Loads the page at url (http(s) address or file path) and lays out its text.
        /// </summary>
        public void LoadFromHTML(string url, bool enableJavaScript, bool enableHyperlinks, bool autoDetectPageBreak, PdfPageSettings setting)
        {
            // The enableJavaScript, enableHyperlinks and autoDetectPageBreak arguments are ignored
            // here, while Spire.Pdf uses them when it renders the page.
            _settings = setting ?? new PdfPageSettings();
            string html;
            if (File.Exists(url))
            {
                html = File.ReadAllText(url);
            }
            else
            {
                var address = url.Contains("://") ? url : "http://" + url;
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    html = client.DownloadString(address);
                }
            }
            Layout(HtmlToText(html));
        }

        private static string HtmlToText(string html)
        {
            var text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/p|/div|/h\d|/li|/tr|/title)[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", "");
            text = WebUtility.HtmlDecode(text);
            return Regex.Replace(text, @"[ \t\r]+", " ");
        }

        private void Layout(string text)
        {
            _pages.Clear();
            float usableWidth = _settings.Size.Width - _settings.Margins.Left - _settings.Margins.Right;
            float usableHeight = _settings.Size.Height - _settings.Margins.Top - _settings.Margins.Bottom;
            int charsPerLine = Math.Max(10, (int)(usableWidth / (FontSize * 0.5f)));
            int linesPerPage = Math.Max(1, (int)(usableHeight / LineHeight));
            var lines = new List<string>();
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                for (int i = 0; i < line.Length; i += charsPerLine)
                {
                    lines.Add(line.Substring(i, Math.Min(charsPerLine, line.Length - i)));
                }
            }
            for (int i = 0; i < lines.Count || _pages.Count == 0; i += linesPerPage)
            {
                _pages.Add(lines.GetRange(i, Math.Max(0, Math.Min(linesPerPage, lines.Count - i))));
            }
        }

        public void SaveToFile(string fileName)
        {
            if (_pages.Count == 0)
            {
                Layout(string.Empty);
            }
            var objects = new List<string>();
            float w = _settings.Size.Width, h = _settings.Size.Height;
            // In this stub PrintSettings.Landscape turns the saved pages sideways by swapping
            // width and height; in Spire.Pdf the print settings apply only when the document is
            // printed and leave the saved page size alone.
            if (PrintSettings.Landscape && h > w)
            {
                var t = w; w = h; h = t;
            }
            int fontObj = 3;
            var kids = new StringBuilder();
            var pageObjects = new List<(string page, string content)>();
            int next = 6;
            foreach (var page in _pages)
            {
                var content = new StringBuilder();
                content.Append("BT /F1 ").Append(FontSize).Append(" Tf ").Append(LineHeight).Append(" TL ");
                content.Append(_settings.Margins.Left).Append(' ').Append(h - _settings.Margins.Top - FontSize).Append(" Td ");
                foreach (var line in page)
                {
                    content.Append('<').Append(BitConverter.ToString(Encoding.BigEndianUnicode.GetBytes(line)).Replace("-", "")).Append("> Tj T* ");
                }
                content.Append("ET");
                int pageNo = next++, contentNo = next++;
                kids.Append(pageNo).Append(" 0 R ");
                pageObjects.Add(($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {w} {h}] /Resources << /Font << /F1 {fontObj} 0 R >> >> /Contents {contentNo} 0 R >>",
                    $"<< /Length {Encoding.GetEncoding(28591).GetByteCount(content.ToString())} >>\nstream\n{content}\nendstream"));
            }
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add($"<< /Type /Pages /Kids [{kids}] /Count {_pages.Count} >>");
            objects.Add("<< /Type /Font /Subtype /Type0 /BaseFont /STSong-Light /Encoding /UniGB-UCS2-H /DescendantFonts [4 0 R] >>");
            objects.Add("<< /Type /Font /Subtype /CIDFontType0 /BaseFont /STSong-Light /CIDSystemInfo << /Registry (Adobe) /Ordering (GB1) /Supplement 2 >> /FontDescriptor 5 0 R >>");
            objects.Add("<< /Type /FontDescriptor /FontName /STSong-Light /Flags 6 /FontBBox [-25 -254 1000 880] /ItalicAngle 0 /Ascent 880 /Descent -120 /CapHeight 880 /StemV 93 >>");
            foreach (var p in pageObjects)
            {
                objects.Add(p.page);
                objects.Add(p.content);
            }
            var latin1 = Encoding.GetEncoding(28591);
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                var offsets = new List<long>();
                void Write(string s) { var b = latin1.GetBytes(s); stream.Write(b, 0, b.Length); }
                Write("%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(stream.Position);
                    Write($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
                }
                long xref = stream.Position;
                var sb = new StringBuilder();
                sb.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
                foreach (var o in offsets)
                {
                    sb.Append(o.ToString("D10")).Append(" 00000 n \n");
                }
                sb.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
                Write(sb.ToString());
            }
        }

        public void Close()
        {
            _pages.Clear();
        }

        public void Dispose()
        {
        }
    }
}
