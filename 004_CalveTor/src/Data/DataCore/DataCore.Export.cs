/*
 * Builds DataTables, or lists of tables and images placed by position, and passes them to the
 * terminal's export service to write spreadsheets. The browser-table exports and DataToTable share
 * FillExportTable, which writes into a table whose first two columns are code and name and whose
 * other columns are named "customerId_columnNumber". FillExportTable sets the column captions and
 * sets aside the rows already present. It writes one row per security and then appends the
 * set-aside rows. Rank cells come from rardDataDict, matched by the whole column name, and the
 * other cells come from the indicator whose id is the column name's prefix.
 */
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using EmHost;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// Export: the tables are filled from the values held and handed to the terminal's export
    /// service, which writes the spreadsheet.
    /// </summary>
    public partial class DataCore
    {
        /// <summary>
        /// Read from the callback singleton on every access rather than cached, so each export uses
        /// whatever service the callback holds at that moment.
        /// </summary>
        private static ExportService Exporter
        {
            get { return ClientCallBack.GetInstance().ExportService; }
        }

        public void ExportDataToExcel(BrowserType browserType, DataTable table, string fileName, string headerHtml = null)
        {
            Exporter.ExportDataTableToExcel(table, headerHtml, DefaultString, fileName);
        }

        public void ExportDataToExcel(BrowserType browserType, DataTable table, string headerHtml, ImageData image, string fileName)
        {
            // The single table is placed at the sheet's origin.
            Exporter.ExportDataTableToExcel(new DataTableData(table, new Point(0, 0)), headerHtml, image, fileName, true);
        }

        public void ExportDataToExcel(BrowserType browserType, List<DataTableData> tables, List<ImageData> images, string fileName, string headerHtml = null)
        {
            Exporter.ExportDataTableToExcel(tables, images, fileName);
        }

        /// <summary>
        /// Several tables one below the other, each under its name.
        /// </summary>
        public void ExportDataToExcel(BrowserType browserType, List<DataTable> tables, string fileName)
        {
            List<DataTableData> list = new List<DataTableData>();
            // Next free row; the Point's X is used as the row.
            int row = 0;
            // A null list exports an empty workbook.
            foreach (DataTable table in tables ?? new List<DataTable>())
            {
                DataTable title = new DataTable();
                // The title is a row-less table with one column named after the table, so only the
                // name is written; a null name becomes empty.
                title.Columns.Add(table.TableName ?? string.Empty);
                list.Add(new DataTableData(title, new Point(row, 0)));
                list.Add(new DataTableData(table, new Point(row + 1, 0)));
                // Each block advances by the table's row count plus 3. For tables of 5 and 2 rows,
                // the titles go at rows 0 and 8 and the tables at rows 1 and 9.
                row += table.Rows.Count + 3;
            }
            Exporter.ExportDataTableToExcel(list, new List<ImageData>(), fileName);
        }

        public void ExportImageToExcel(Image image, string fileName)
        {
            // The image alone at the origin, with no tables.
            Exporter.ExportDataTableToExcel(new List<DataTableData>(), new List<ImageData>() { new ImageData(image, 0, new Point(0, 0)) }, fileName);
        }

        /// <summary>
        /// The table of the browser: one row per security (code, name, each column's formatted
        /// value; rank columns from rardDataDict), then the rows already in dataTable (statistics).
        /// Columns are keyed "customerId_columnNumber" and captioned from cNameDict.
        /// </summary>
        public void ExportDataToExcel(List<string> stockCodeList, List<string> nameList, Dictionary<string, string> cNameDict, DataTable dataTable, string headerHtml,
            string fileName, Dictionary<string, Node> nodeDict, Dictionary<string, string> selfDict, Dictionary<string, StockEntity> stockEntityDict, BrowserType browserType,
            Dictionary<string, Dictionary<string, double>> rardDataDict, Dictionary<string, string> cNameNoIndDict, List<string> comCodeList)
        {
            // dataTable must already hold the code, name and keyed columns; its existing
            // statistics rows end up below the security rows.
            FillExportTable(stockCodeList, nameList, cNameDict, dataTable, nodeDict, selfDict, stockEntityDict, browserType, rardDataDict, comCodeList);
            Exporter.ExportDataTableToExcel(dataTable, headerHtml, DefaultString, fileName);
        }

        /// <summary>
        /// The export button's form of the browser table (no rank columns).
        /// </summary>
        public void ExportExcelForEM_CSS(List<string> stockCodeList, List<string> nameList, Dictionary<string, string> cNameDict, DataTable dataTable, string fileName,
            BrowserType browserType, Dictionary<string, Node> nodeDict, Dictionary<string, string> selfDict, bool isHideParamter, bool isShowParamterName,
            Dictionary<string, StockEntity> stockEntityDict)
        {
            // With no rank dictionary and no comCodeList, every keyed column is filled through its
            // indicator, and ids are the codeList entries.
            FillExportTable(stockCodeList, nameList, cNameDict, dataTable, nodeDict, selfDict, stockEntityDict, browserType, null, null);
            Exporter.ExportDataTableToExcel(dataTable, null, DefaultString, fileName);
        }

        /// <summary>
        /// A table of the securities with the columns named in columnHeadDict
        /// ("customerId_columnNumber" to caption), filled with the formatted values.
        /// </summary>
        public DataTable DataToTable(List<string> codeList, List<string> nameList, Dictionary<string, string> columnHeadDict, Dictionary<string, Dictionary<string, double>> rardDataDict,
            BrowserType browserType, Dictionary<string, Node> nodeDict = null, Dictionary<string, string> selfDict = null, Dictionary<string, StockEntity> stockDict = null)
        {
            DataTable table = new DataTable();
            // Code and name must be the first two columns, because FillExportTable writes them by
            // position 0 and 1.
            table.Columns.Add("证券代码", typeof(string));
            table.Columns.Add("证券名称", typeof(string));
            foreach (string key in (columnHeadDict ?? new Dictionary<string, string>()).Keys)
                table.Columns.Add(key, typeof(string));
            // Column names are the dictionary keys, so FillExportTable can parse the customer id
            // from each name.
            FillExportTable(codeList, nameList, columnHeadDict, table, nodeDict, selfDict, stockDict, browserType, rardDataDict, null);
            return table;
        }

        private void FillExportTable(List<string> codeList, List<string> nameList, Dictionary<string, string> captionDict, DataTable table, Dictionary<string, Node> nodeDict,
            Dictionary<string, string> selfDict, Dictionary<string, StockEntity> stockEntityDict, BrowserType browserType,
            Dictionary<string, Dictionary<string, double>> rardDataDict, List<string> comCodeList)
        {
            // A null table or code list leaves the table unchanged.
            if (table == null || codeList == null)
                return;
            // Captions are set only for columns present; other keys are ignored.
            if (captionDict != null)
                foreach (var kv in captionDict)
                    if (table.Columns.Contains(kv.Key))
                        table.Columns[kv.Key].Caption = kv.Value;
            // Existing rows are captured as value arrays before Clear and re-added after the
            // security rows.
            List<DataRow> existing = new List<DataRow>();
            foreach (DataRow row in table.Rows)
                existing.Add(row);
            List<object[]> kept = new List<object[]>();
            foreach (DataRow row in existing)
                kept.Add(row.ItemArray);
            table.Rows.Clear();

            bool isNodeRow = browserType == BrowserType.Combination || browserType == BrowserType.Block;
            for (int i = 0; i < codeList.Count; i++)
            {
                // For combinations and blocks, the row id comes from comCodeList when it has an
                // entry at i, otherwise from codeList[i].
                string id = isNodeRow && comCodeList != null && i < comCodeList.Count ? comCodeList[i] : codeList[i];
                // code, the parsed code, drives the permission check and indicator values, while
                // id drives the rank lookup.
                string code = ParseCode(browserType, id, nodeDict, selfDict);
                Node node;
                DataRow row = table.NewRow();
                // Shows the node's code when the id is a known node, otherwise the code list
                // entry.
                row[0] = isNodeRow && nodeDict != null && nodeDict.TryGetValue(id, out node) ? node.Code : codeList[i];
                // A name missing from nameList leaves the cell blank.
                row[1] = nameList != null && i < nameList.Count ? nameList[i] : string.Empty;
                StockEntity entity;
                // Hiding blanks only the indicator cells; rank cells are filled before this check
                // applies.
                bool isHidden = stockEntityDict != null && stockEntityDict.TryGetValue(code, out entity) && IsFibbenShowData(browserType, entity);
                // Starts at 2 to skip the code and name columns.
                for (int c = 2; c < table.Columns.Count; c++)
                {
                    string key = table.Columns[c].ColumnName;
                    Dictionary<string, double> rard;
                    double value;
                    if (rardDataDict != null && rardDataDict.TryGetValue(key, out rard))
                    {
                        // A rank column with no value for the id shows DefaultString.
                        row[c] = rard.TryGetValue(id, out value) ? value.ToString() : DefaultString;
                        continue;
                    }
                    int customerId;
                    // "123_4" gives customer id 123; a non-numeric prefix leaves the cell unset.
                    if (!int.TryParse(key.Split('_')[0], out customerId))
                        continue;
                    // An unknown indicator also leaves the cell unset.
                    IndicatorEntity indicator = GetIndicatorEntityByCustomerId(customerId, false);
                    if (indicator == null)
                        continue;
                    // Custom indicators go through the customer formatter, and others through the
                    // ordinary indicator formatter.
                    row[c] = isHidden ? string.Empty
                        : indicator.CustomIndicator != null ? GetCustomerIndicatorFormatValue(browserType, code, indicator)
                        : GetIndicatorFormatValue(browserType, code, indicator);
                }
                table.Rows.Add(row);
            }
            foreach (object[] values in kept)
                table.Rows.Add(values);
        }
    }
}
