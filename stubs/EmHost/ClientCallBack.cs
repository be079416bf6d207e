// Stand-in for the terminal's EmHost call-backs into the host (ClientCallBack): page titles
// (UIService), export of tables and charts to a spreadsheet file (ExportService, written with
// NPOI into the export folder of this machine) and common reference data (CommonDataService, asked
// of the data service).
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EmAppBase;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace EmHost
{
    /// <summary>A table to write at a cell of the sheet (X row, Y column).</summary>
    public class DataTableData
    {
        public DataTable Table { get; private set; }
        public Point Position { get; private set; }

        public DataTableData(DataTable table, Point position)
        {
            Table = table;
            Position = position;
        }
    }

    /// <summary>A picture to place on a sheet at a cell (X row, Y column).</summary>
    public class ImageData
    {
        public Image Image { get; private set; }
        public int SheetIndex { get; private set; }
        public Point Position { get; private set; }

        public ImageData(Image image, int sheetIndex, Point position)
        {
            Image = image;
            SheetIndex = sheetIndex;
            Position = position;
        }
    }

    public class ClientCallBack
    {
        private static readonly ClientCallBack instance = new ClientCallBack();

        public static ClientCallBack GetInstance()
        {
            return instance;
        }

        public UIService UIService { get; } = new UIService();
        public ExportService ExportService { get; } = new ExportService();
        public CommonDataService CommonDataService { get; } = new CommonDataService();
    }

    public class UIService
    {
        /// <summary>Raised with the window handle and title, for a host that shows tabs.</summary>
        public event Action<int, string> PageTitleChanged;

        /// <summary>Shows the title on the window with the handle given.</summary>
        public void SetPageTitle2(int handle, string title)
        {
            Control control = Control.FromHandle(new IntPtr(handle));
            if (control != null)
            {
                Form form = control as Form ?? control.FindForm();
                if (form != null) form.Text = title;
            }
            var handler = PageTitleChanged;
            if (handler != null) handler(handle, title);
        }
    }

    public class CommonDataService
    {
        /// <summary>
        /// The fund industry categories, name to code, from the data service's table
        /// FUND_INDUSTRY_CATEGORY (or FUND_INDUSTRY_CATEGORY_NEW), columns NAME and CODE.
        /// </summary>
        public Dictionary<string, string> QueryIndustryCategory(bool isNew)
        {
            string table = isNew ? "FUND_INDUSTRY_CATEGORY_NEW" : "FUND_INDUSTRY_CATEGORY";
            var result = new Dictionary<string, string>();
            DataSet set = new DorsaTec.DataQuery().Query(new List<DorsaTec.DataTransmission>
            {
                new DorsaTec.DataTransmission { DataSource = table, DataTableName = table }
            });
            if (set == null || set.Tables.Count == 0) return result;
            foreach (DataRow row in set.Tables[0].Rows)
                result[Convert.ToString(row["NAME"])] = Convert.ToString(row["CODE"]);
            return result;
        }
    }

    /// <summary>
    /// Writes tables and pictures to an .xls file in the export folder (the setting EmExportDir,
    /// else "Export" in the user's folder) and answers the file's path.
    /// </summary>
    public class ExportService
    {
        public string ExportDataTableToExcel(DataTable table, string headerHtml, string nullText, string fileName)
        {
            var workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            int row = WriteHeader(sheet, headerHtml, 0, 0);
            WriteTable(sheet, table, row, 0, nullText, row == 0);
            return Save(workbook, fileName);
        }

        public string ExportDataTableToExcel(DataTableData data, string headerHtml, ImageData image, string fileName, bool withColumnNames)
        {
            var workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            int row = WriteHeader(sheet, headerHtml, data.Position.X, data.Position.Y);
            WriteTable(sheet, data.Table, row, data.Position.Y, string.Empty, withColumnNames || row == data.Position.X);
            if (image != null) AddImage(workbook, sheet, image);
            return Save(workbook, fileName);
        }

        /// <summary>Several tables and pictures on one sheet, each at its position.</summary>
        public string ExportDataTableToExcel(List<DataTableData> tables, List<ImageData> images, string fileName)
        {
            var workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            if (tables != null)
                foreach (var data in tables)
                    WriteTable(sheet, data.Table, data.Position.X, data.Position.Y, string.Empty, true);
            if (images != null)
                foreach (var image in images)
                    if (image != null) AddImage(workbook, sheet, image);
            return Save(workbook, fileName);
        }

        private static string ExportDir
        {
            get
            {
                string dir = AppSettings.Setting("EmExportDir", Path.Combine(Authentication.UserInfoDir, "Export"));
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        private static string Save(IWorkbook workbook, string fileName)
        {
            foreach (char c in Path.GetInvalidFileNameChars()) fileName = fileName.Replace(c, '_');
            string path = Path.Combine(ExportDir, fileName);
            using (var stream = File.Create(path)) workbook.Write(stream);
            AppBaseLog.WriteAppBaseLog("Export " + path);
            return path;
        }

        private static ICell Cell(ISheet sheet, int row, int column)
        {
            IRow r = sheet.GetRow(row) ?? sheet.CreateRow(row);
            return r.GetCell(column) ?? r.CreateCell(column);
        }

        /// <summary>Writes the rows of an HTML header (tr/td with colspan) and answers the next free row.</summary>
        private static int WriteHeader(ISheet sheet, string headerHtml, int row, int column)
        {
            if (string.IsNullOrEmpty(headerHtml)) return row;
            foreach (Match tr in Regex.Matches(headerHtml, "<tr[^>]*>(.*?)</tr>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                int col = column;
                foreach (Match td in Regex.Matches(tr.Groups[1].Value, "<td([^>]*)>(.*?)</td>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                {
                    Match span = Regex.Match(td.Groups[1].Value, "colspan\\s*=\\s*['\"]?\\s*(\\d+)", RegexOptions.IgnoreCase);
                    int colspan = span.Success ? int.Parse(span.Groups[1].Value) : 1;
                    Cell(sheet, row, col).SetCellValue(Regex.Replace(td.Groups[2].Value, "<[^>]+>", string.Empty).Trim());
                    if (colspan > 1) sheet.AddMergedRegion(new CellRangeAddress(row, row, col, col + colspan - 1));
                    col += Math.Max(colspan, 1);
                }
                row++;
            }
            return row;
        }

        private static void WriteTable(ISheet sheet, DataTable table, int row, int column, string nullText, bool withColumnNames)
        {
            if (table == null) return;
            if (withColumnNames)
            {
                for (int c = 0; c < table.Columns.Count; c++)
                    Cell(sheet, row, column + c).SetCellValue(table.Columns[c].Caption);
                row++;
            }
            foreach (DataRow dataRow in table.Rows)
            {
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    object value = dataRow[c];
                    ICell cell = Cell(sheet, row, column + c);
                    if (value == null || value == DBNull.Value) cell.SetCellValue(nullText ?? string.Empty);
                    else if (value is double || value is float || value is decimal || value is int || value is long || value is short)
                    {
                        double number = Convert.ToDouble(value);
                        if (double.IsNaN(number) || double.IsInfinity(number)) cell.SetCellValue(nullText ?? string.Empty);
                        else cell.SetCellValue(number);
                    }
                    else if (value is DateTime) cell.SetCellValue(((DateTime)value).ToString("yyyy-MM-dd"));
                    else cell.SetCellValue(Convert.ToString(value));
                }
                row++;
            }
        }

        /// <summary>Places the picture at its cell, spanning cells of about 64 by 20 pixels.</summary>
        private static void AddImage(IWorkbook workbook, ISheet sheet, ImageData image)
        {
            if (image.Image == null) return;
            byte[] png;
            using (var stream = new MemoryStream())
            {
                image.Image.Save(stream, ImageFormat.Png);
                png = stream.ToArray();
            }
            int index = workbook.AddPicture(png, PictureType.PNG);
            int row = image.Position.X, column = image.Position.Y;
            int columns = Math.Max(1, (image.Image.Width + 63) / 64);
            int rows = Math.Max(1, (image.Image.Height + 19) / 20);
            IDrawing drawing = sheet.CreateDrawingPatriarch();
            var anchor = new HSSFClientAnchor(0, 0, 0, 0, column, row, column + columns, row + rows);
            drawing.CreatePicture(anchor, index);
        }
    }

    /// <summary>Asks whether the user's data on this machine should be synchronised with the store.</summary>
    public class UserDataTipForm : EMBaseForm
    {
        public UserDataTipForm()
        {
            Text = "用户数据同步";
            Style = EMBaseFormStyle.FixSize;
            ClientSize = new Size(320, 120);
            var label = new Label { Text = "是否同步本机的用户数据？", AutoSize = false, Dock = DockStyle.Top, Height = 60, TextAlign = ContentAlignment.MiddleCenter };
            var ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(140, 80) };
            var cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(230, 80) };
            Controls.Add(label);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
