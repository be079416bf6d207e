// Stands in for Spire.Xls workbooks: sheets, custom document properties, load and save. Files
// are real .xlsx workbooks, read and written through NPOI: sheet names, cell values, formulas,
// hyperlinks, merged cells, column widths, row heights and pictures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Spire.Xls
{
    public class WorksheetsCollection : CollectionBase<IWorksheet>
    {
        private readonly Workbook _workbook;

        internal WorksheetsCollection(Workbook workbook)
        {
            _workbook = workbook;
        }

        public Worksheet this[int index] => (Worksheet)InnerList[index];

        /// <summary>
        /// The sheet of that name (case-insensitive), or null.
        /// </summary>
        public Worksheet this[string name] => InnerList.Cast<Worksheet>().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));

        internal Worksheet AddSheet(string name)
        {
            var sheet = new Worksheet(_workbook, name);
            InnerList.Add(sheet);
            return sheet;
        }

        internal void RemoveSheet(Worksheet sheet) => InnerList.Remove(sheet);

        internal void Clear() => InnerList.Clear();
    }

    public class DocumentProperty
    {
        public string Name { get; internal set; }
        public string Text { get; set; }
    }

    public class CustomDocumentProperties
    {
        private readonly List<DocumentProperty> _items = new List<DocumentProperty>();

        public DocumentProperty this[string name] => _items.FirstOrDefault(x => x.Name == name);

        public bool Contains(string name) => _items.Any(x => x.Name == name);

        public DocumentProperty Add(string name, string value)
        {
            var property = this[name];
            if (property == null)
            {
                property = new DocumentProperty { Name = name };
                _items.Add(property);
            }
            property.Text = value;
            return property;
        }

        internal IEnumerable<DocumentProperty> All => _items;

        internal void Clear() => _items.Clear();
    }

    public class Workbook : IDisposable
    {
        private string _path;

        public Workbook()
        {
            Worksheets = new WorksheetsCollection(this);
            Worksheets.AddSheet("Sheet1");
            Worksheets.AddSheet("Sheet2");
            Worksheets.AddSheet("Sheet3");
        }

        public WorksheetsCollection Worksheets { get; }

        public CustomDocumentProperties CustomDocumentProperties { get; } = new CustomDocumentProperties();

        public Worksheet CreateEmptySheet()
        {
            int n = Worksheets.Count + 1;
            while (Worksheets["Sheet" + n] != null)
            {
                n++;
            }
            return Worksheets.AddSheet("Sheet" + n);
        }

        public Worksheet CreateEmptySheet(string name)
        {
            return Worksheets.AddSheet(name);
        }

        /// <summary>
        /// Formulas are written as they are and recalculated when the file is opened.
        /// </summary>
        public void CalculateAllValue()
        {
        }

        public void LoadFromFile(string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                LoadFromStream(stream);
            }
            _path = fileName;
        }

        public void LoadFromStream(Stream stream)
        {
            // Only .xlsx content can be read, because the stream always goes to an XSSFWorkbook,
            // while Spire.Xls also opens other formats such as .xls. Cell styles and number
            // formats are not read, and neither are charts.
            var book = new XSSFWorkbook(stream);
            Worksheets.Clear();
            CustomDocumentProperties.Clear();
            var custom = book.GetProperties().CustomProperties;
            foreach (var property in custom.GetUnderlyingProperties().GetPropertyList())
            {
                CustomDocumentProperties.Add(property.name, property.Item?.ToString());
            }
            for (int i = 0; i < book.NumberOfSheets; i++)
            {
                var from = (XSSFSheet)book.GetSheetAt(i);
                var sheet = Worksheets.AddSheet(from.SheetName);
                sheet.DefaultRowHeight = from.DefaultRowHeightInPoints;
                foreach (IRow row in from)
                {
                    if (((XSSFRow)row).GetCTRow().customHeight)
                    {
                        sheet.RowHeights[row.RowNum + 1] = row.HeightInPoints;
                    }
                    foreach (ICell cell in row)
                    {
                        int r = cell.RowIndex + 1, c = cell.ColumnIndex + 1;
                        if (cell.CellType == CellType.Formula)
                        {
                            sheet.SetFormula(r, c, cell.CellFormula);
                        }
                        else if (cell.CellType == CellType.Numeric || cell.CellType == CellType.Boolean || cell.CellType == CellType.String)
                        {
                            sheet.SetValue(r, c, cell.CellType == CellType.Numeric ? cell.NumericCellValue : cell.CellType == CellType.Boolean ? (object)cell.BooleanCellValue : cell.StringCellValue);
                        }
                        if (cell.Hyperlink != null)
                        {
                            var link = sheet.HyperLinks.Add(new CellRange(sheet, r, c, r, c));
                            link.Type = cell.Hyperlink.Type == HyperlinkType.Document ? HyperLinkType.Workbook : cell.Hyperlink.Type == HyperlinkType.File ? HyperLinkType.File : HyperLinkType.Url;
                            link.Address = cell.Hyperlink.Address;
                            link.SubAddress = cell.Hyperlink.Address;
                            link.ScreenTip = ((XSSFHyperlink)cell.Hyperlink).Tooltip;
                            link.TextToDisplay = cell.Hyperlink.Label;
                        }
                    }
                }
                for (int m = 0; m < from.NumMergedRegions; m++)
                {
                    sheet.MergedRanges.Add(from.GetMergedRegion(m).FormatAsString());
                }
                if (from.GetDrawingPatriarch() is XSSFDrawing drawing)
                {
                    foreach (var shape in drawing.GetShapes().OfType<XSSFPicture>())
                    {
                        var anchor = (XSSFClientAnchor)shape.GetAnchor();
                        var data = shape.PictureData.Data;
                        sheet.Pictures.Add(anchor.Row1 + 1, anchor.Col1 + 1, new MemoryStream(data), 100, 100);
                    }
                }
            }
        }

        public void SaveToFile(string fileName)
        {
            SaveToFile(fileName, ExcelVersion.Version2016);
        }

        public void SaveToFile(string fileName, ExcelVersion version)
        {
            // The version argument is ignored, so the file is always written as .xlsx; Spire.Xls
            // writes the format the version names, such as .xls for the 97-2003 versions.
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                SaveToStream(stream);
            }
            _path = fileName;
        }

        /// <summary>
        /// Saves back to the file the workbook was loaded from or last saved to.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(_path))
            {
                throw new InvalidOperationException("The workbook has no file to save to.");
            }
            SaveToFile(_path);
        }

        public void SaveToStream(Stream stream)
        {
            var book = new XSSFWorkbook();
            var custom = book.GetProperties().CustomProperties;
            foreach (var property in CustomDocumentProperties.All)
            {
                custom.AddProperty(property.Name, property.Text ?? string.Empty);
            }
            // Charts and their text boxes never reach the file, and neither do cell styles, while
            // Spire.Xls saves both. Only cells, hyperlinks, merged ranges, column widths, row
            // heights, pictures and custom properties are written.
            foreach (Worksheet sheet in Worksheets)
            {
                WriteSheet(book, sheet);
            }
            if (book.NumberOfSheets == 0)
            {
                book.CreateSheet("Sheet1");
            }
            book.Write(stream, true);
        }

        private static void WriteSheet(XSSFWorkbook book, Worksheet sheet)
        {
            var to = (XSSFSheet)book.CreateSheet(sheet.Name);
            to.DefaultRowHeightInPoints = (float)sheet.DefaultRowHeight;
            ICell GetCell(int r, int c)
            {
                var row = to.GetRow(r - 1) ?? to.CreateRow(r - 1);
                return row.GetCell(c - 1) ?? row.CreateCell(c - 1);
            }
            foreach (var entry in sheet.Cells.OrderBy(x => x.Key.Item1).ThenBy(x => x.Key.Item2))
            {
                var cell = GetCell(entry.Key.Item1, entry.Key.Item2);
                var data = entry.Value;
                if (data.Formula != null)
                {
                    try
                    {
                        cell.SetCellFormula(data.Formula);
                    }
                    catch (Exception)
                    {
                        cell.SetCellValue("=" + data.Formula);
                    }
                    continue;
                }
                switch (data.Value)
                {
                    case null:
                        break;
                    case bool b:
                        cell.SetCellValue(b);
                        break;
                    case DateTime d:
                        cell.SetCellValue(d);
                        break;
                    case string s:
                        cell.SetCellValue(s);
                        break;
                    case IConvertible n when !(n is char):
                        cell.SetCellValue(Convert.ToDouble(n));
                        break;
                    default:
                        cell.SetCellValue(data.Value.ToString());
                        break;
                }
            }
            foreach (var link in sheet.HyperLinks)
            {
                var cell = GetCell(link.Range.Row, link.Range.Column);
                var address = link.Address ?? link.SubAddress ?? string.Empty;
                HyperlinkType type = link.Type == HyperLinkType.Workbook || address.StartsWith("#") ? HyperlinkType.Document
                    : link.Type == HyperLinkType.File ? HyperlinkType.File : HyperlinkType.Url;
                var hyperlink = (XSSFHyperlink)book.GetCreationHelper().CreateHyperlink(type);
                hyperlink.Address = type == HyperlinkType.Document ? address.TrimStart('#') : address;
                if (!string.IsNullOrEmpty(link.ScreenTip))
                {
                    hyperlink.Tooltip = link.ScreenTip;
                }
                if (!string.IsNullOrEmpty(link.TextToDisplay))
                {
                    hyperlink.Label = link.TextToDisplay;
                    if (cell.CellType == CellType.Blank)
                    {
                        cell.SetCellValue(link.TextToDisplay);
                    }
                }
                cell.Hyperlink = hyperlink;
            }
            foreach (var merged in sheet.MergedRanges.Distinct())
            {
                to.AddMergedRegion(NPOI.SS.Util.CellRangeAddress.ValueOf(merged));
            }
            foreach (var width in sheet.ColumnWidths.Where(x => x.Key <= 16384))
            {
                to.SetColumnWidth(width.Key - 1, (int)Math.Min(255 * 256, width.Value * 256));
            }
            foreach (var height in sheet.RowHeights.Where(x => x.Key <= 1048576))
            {
                (to.GetRow(height.Key - 1) ?? to.CreateRow(height.Key - 1)).HeightInPoints = (float)height.Value;
            }
            if (sheet.Pictures.Count > 0)
            {
                var drawing = to.CreateDrawingPatriarch();
                foreach (var picture in sheet.Pictures)
                {
                    int index = book.AddPicture(picture.Data, PictureType.PNG);
                    // The anchor stretches every picture over a fixed block of three columns and
                    // three rows starting at its top-left cell, so the picture's Width and Height
                    // are not used. Spire.Xls keeps the picture at its own size.
                    var anchor = new XSSFClientAnchor(0, 0, 0, 0, picture.LeftColumn - 1, picture.TopRow - 1, picture.LeftColumn + 2, picture.TopRow + 2);
                    drawing.CreatePicture(anchor, index);
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
