/*
 * Shows summary statistics for the columns of a DataTable as a headerless grid of rows, one row
 * per requested statistic. Assigning StatistalTable computes nine values for each column and
 * caches them by grid column index. The grid then calls back with the rows and columns it is
 * showing, and FillData writes each row's label and the cached values into those cells. The same
 * cache backs the Ctrl+C text and the Excel export, so the statistic list must be set before data
 * is shown or copied. Grid columns 0 and 1 hold labels, and data columns start at grid index 2.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.Data.DataCore;
using CalveTor.UI.Module.Analysis.Table;


namespace CalveTor.UI.Module.Analysis.Statistics
{
    public class Staistics : ChartBase
    {
        /// <summary>
        /// Grid that draws the statistics; it is created in the constructor, so every public method
        /// can rely on it.
        /// </summary>
        private TableChart tableChart;
        /// <summary>
        /// Row objects the grid last asked to be filled; they cover only the visible rows, and row
        /// i shows statistic dict[i].
        /// </summary>
        private List<GarmeRia> rowList;
        /// <summary>
        /// Visible column and row range from the last fill callback, kept so FillData can run again
        /// without a new callback.
        /// </summary>
        private int firstColIndex;
        private int lastColIndex;
        private int firstRowIndex;
        private int lastRowIndex;
        /// <summary>
        /// Key is the grid column index, which is the DataTable column index plus one; the value
        /// holds nine numbers in the order sum, average, max, min, smallest positive, median,
        /// standard deviation, variance and count.
        /// </summary>
        private Dictionary<int, List<double>> resultDict;
        /// <summary>
        /// Picks the number format in GetModeDataString.
        /// </summary>
        private BrowserType browsrType;
        public delegate void CtrlCHandler();
        public event CtrlCHandler CtrlCCopy;
        // 统计中内容数据
        private DataTable dataTable;
        /// <summary>
        /// Ordered statistics to show, one grid row each; if it is never set, CalaStatical makes it
        /// an empty list, so the grid ends up with no rows.
        /// </summary>
        private List<StatisticsChart.StatitcalRowMode> dict;


        public DataTable StatistalTable 
        {
            get { return dataTable; }
            // Statistics are recomputed before the row count is synced, so the grid's next fill
            // already finds the new values in resultDict.
            set
            {
                dataTable = value;
                //计算统计值数据           
                CalaStatical();
                if (tableChart.RowCount != dict.Count)
                    tableChart.RowCount = dict.Count;
            }
        
        }

        public List<StatisticsChart.StatitcalRowMode> StatisticsDict 
        {
            get { return dict; }
            set { dict = value; }
        }
       
        public CalveTor.UI.Module.Analysis.TableNew.TableChart Tchart
        {
            get { return tableChart; }
        } 
        /// <summary>
        /// The parent control must be assigned before IniTable, because the grid is built on it.
        /// </summary>
        public Staistics(Control pControl,BrowserType browsrType)
        {
            ParentControl = pControl;
            this.browsrType = browsrType;
            IniTable();
        }
        
        /// <summary>
        /// Sets up the grid with two fixed label columns: a visible one 90 DPI-scaled units wide
        /// and one of zero width. Because of these two columns, statistic columns start at index 2.
        /// </summary>
        private void IniTable()
        {
            tableChart = new TableChart(ParentControl);
            tableChart.Property.IsForbiddenHScrollBar = true;
            tableChart.Property.IsDistinguishOddRow = true;
            tableChart.Property.IsAllowSelectedColumn = true;
            tableChart.Property.IsDrawCellBorder = true;
            tableChart.Property.IsDrawBoder = true;  //绘制边框勾选
            tableChart.Property.IsMultiSelectRows = true;
            tableChart.Property.IsHasFrozenLine = true;
            tableChart.Property.IsAllowEditColumnWidth = true;
            tableChart.Property.IsHasNullDefaultValue = true;
            tableChart.Property.IsShowHeader = false;

            CyviRa nameColumn;

            nameColumn = tableChart.AddColumn("统计内容", null, true, ColumnMode.TextColumn, false, -1, true);
            nameColumn.Width = DPIHelper.Instance.GetDPIValue(90);
            nameColumn.ShowParam = false;


            nameColumn = tableChart.AddColumn("统计内容", null, true, ColumnMode.TextColumn,false, -1, true);
            nameColumn.Width = 0;
            nameColumn.ShowParam = false;

            Charts.Add(tableChart);
            tableChart.FillDataChanged += new TableChart.FillDataChangedHandler(TableChart_FillDataChanged);
            tableChart.TableKeyDown += new TableChart.TableKeyDownHandler(TableChart_TableKeyDown);
        }

        /// <summary>
        /// Returns true only for Ctrl+C, after raising CtrlCCopy when anyone has subscribed; any
        /// other key returns false.
        /// </summary>
        private bool TableChart_TableKeyDown(object sender, KeyEventArgs e)
        {
            if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.C)
            {
                if(CtrlCCopy!=null)
                CtrlCCopy();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the visible range the grid reports and refills at once, so scrolling or resizing
        /// always shows current values.
        /// </summary>
        private void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            this.rowList = rowList;
            firstColIndex = firstColumnIndex;
            lastColIndex = lastColumnIndex;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            FillData();
        }

        /// <summary>
        /// Fills only the visible window: the row count is lastRowIndex minus firstRowIndex, and
        /// each column that has cached results writes into the next cell index, starting one past
        /// the value FirstVisibleCellIndex returns.
        /// </summary>
        private void FillData()
        {
            try
            {
                // Nothing is drawn until the statistics are computed and the grid has reported its
                // rows.
                if (resultDict == null || rowList == null) return;
                int rowCount = lastRowIndex - firstRowIndex;
                int firstIndex = FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, 1);
                for (int col = firstColIndex; col <= lastColIndex; col++)
                {
                    if (rowCount <= 0 || col > tableChart.ColumnList.Count - 1)
                        break;
                    // Columns without cached statistics, such as the label columns 0 and 1, are
                    // skipped and do not move the target cell index.
                    if (!resultDict.ContainsKey(col))
                        continue;
                    List<double> data = resultDict[col];
                    firstIndex++;
                    for (int i = 0; i < rowCount; i++)
                    {
                        // Guards against windows larger than the row list, the cell list or the
                        // number of statistics.
                        if (i > rowList.Count - 1 || firstIndex > rowList[i].CellList.Count - 1 || i >= dict.Count)
                            continue;
                        rowList[i].Visible = true;
                        rowList[i].CellList[0].CellValue = GetModeString(dict[i]);
                        rowList[i].CellList[1].CellValue = GetModeString(dict[i]);
                        rowList[i].CellList[firstIndex].CellValue = GetModeDataString(dict[i], data);
                    }
                }
                // Rows past the grid's row count are hidden, so leftover row objects from an
                // earlier, longer statistic list show nothing.
                for (int i = tableChart.RowCount; i < rowList.Count; i++)
                {
                    rowList[i].Visible = false;
                }
                tableChart.Refresh();
            }
            catch (Exception ex)
            {
                // Any error while filling is logged, and the grid stays as it was.
                LogUtility.LogTableMessage(string.Format("数据中心：{0}{1}", ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Returns the Chinese label for a statistic; a mode not listed here gives an empty string.
        /// </summary>
        public string GetModeString(StatisticsChart.StatitcalRowMode mode)
        {
            string strMode="";
            switch (mode)
            {
                case StatisticsChart.StatitcalRowMode.Sum:
                    strMode = "总和";
                    break;
                case StatisticsChart.StatitcalRowMode.Average:
                    strMode = "均值";
                     break;
                case StatisticsChart.StatitcalRowMode.Max:
                    strMode = "最大值";
                    break;
                case StatisticsChart.StatitcalRowMode.Min:
                    strMode = "最小值";
                    break;
                case StatisticsChart.StatitcalRowMode.MinAboveZero:
                    strMode = "最小正值";
                    break;
                case StatisticsChart.StatitcalRowMode.Middle:
                    strMode = "中位数";
                    break;
                case StatisticsChart.StatitcalRowMode.StandardDeviation:
                    strMode = "标准差";
                    break;
                case StatisticsChart.StatitcalRowMode.Variance:
                    strMode = "方差";
                    break;
                case StatisticsChart.StatitcalRowMode.Count:
                    strMode = "计数";
                    break;
            }
            return strMode;
        }

        /// <summary>
        /// The result index for each mode must match the order in which CalaStatical adds values.
        /// </summary>
        private string GetModeDataString(StatisticsChart.StatitcalRowMode mode,List<double> result)
        {
            // The user format applies unless the browser type is one of the listed types and
            // IsUserFormatString is set; only in that case is FormatString used.
            string strFormat = (BrowserType.UNDEFINE != browsrType
                && BrowserType.FUND != browsrType && BrowserType.InsuranceFinancial != browsrType && BrowserType.BrokerageFinancial != browsrType && BrowserType.Pensions != browsrType && BrowserType.SunshinePrivate != browsrType
                && BrowserType.TrustFinancial != browsrType && BrowserType.BankFinancial != browsrType && BrowserType.BOND != browsrType) || !DataCore.CreateInstance().IsUserFormatString ? DataCore.CreateInstance().userFormatString : DataCore.CreateInstance().FormatString;

            string strMode = "";
            switch (mode)
            {
                case StatisticsChart.StatitcalRowMode.Sum:
                    strMode = DoubleToStringFormat(strFormat, result[0]);
                    break;
                case StatisticsChart.StatitcalRowMode.Average:
                    strMode = DoubleToStringFormat(strFormat, result[1]);
                    break;
                case StatisticsChart.StatitcalRowMode.Max:
                    strMode = DoubleToStringFormat(strFormat, result[2]);
                    break;
                case StatisticsChart.StatitcalRowMode.Min:
                    strMode = DoubleToStringFormat(strFormat, result[3]);
                    break;
                case StatisticsChart.StatitcalRowMode.MinAboveZero:
                    strMode = DoubleToStringFormat(strFormat, result[4]);
                    break;
                case StatisticsChart.StatitcalRowMode.Middle:
                    strMode = DoubleToStringFormat(strFormat, result[5]);
                    break;
                case StatisticsChart.StatitcalRowMode.StandardDeviation:
                    strMode = DoubleToStringFormat(strFormat, result[6]);
                    break;
                case StatisticsChart.StatitcalRowMode.Variance:
                    strMode = DoubleToStringFormat(strFormat, result[7]);
                    break;
                case StatisticsChart.StatitcalRowMode.Count:
                    // Count is an integer count and is printed without the number format.
                    strMode = result[8].ToString();
                    break;
            }
            return strMode;
        }

        /// <summary>
        /// The extreme double values are shown as zero in the chosen format.
        /// </summary>
        private string DoubleToStringFormat(string strFormat, double dou)
        {
            if (dou == Double.MaxValue || dou == Double.MinValue)
                return 0.ToString(strFormat);
            return dou.ToString(strFormat);
        }
        //计算统计值
        private void CalaStatical()
        {
            // Without a table, the previous cache is left in place.
            if (dataTable == null) return;
            Dictionary<int, List<double>> maxDict = new Dictionary<int, List<double>>();

            Dictionary<int, double> maxDictSum = new Dictionary<int, double>();
            if (resultDict == null) resultDict = new Dictionary<int, List<double>>();

            if (dict == null) dict = new List<StatisticsChart.StatitcalRowMode>(9);
            // The cache is cleared only when its entry count differs from the number of statistic
            // rows; otherwise each column key below is overwritten.
            if (resultDict.Count != dict.Count)
                resultDict.Clear();

            // Column 0 is skipped. Each later column gathers the cells that parse as double and
            // ignores DBNull and text.
            for (int i = 1; i < dataTable.Columns.Count; i++)
            {
                List<double> data = new List<double>();

                double sum = 0;
                foreach (DataRow dr in dataTable.Rows)
                {
                    if (dr[i] == System.DBNull.Value)
                        continue;
                    double value;
                    if (double.TryParse(dr[i].ToString(), out value))
                    {
                        sum = sum + value;
                        data.Add(value);
                    }
                }
                // The key is shifted by one so that DataTable column i matches grid column i+1,
                // after the two label columns.
                maxDict[i+1] = data;
                maxDictSum[i+1] = sum;

            }
            
            List<double> result = null;
            foreach (int key in maxDict.Keys)
            {
                List<double> list = maxDict[key];
                double sum = maxDictSum[key];
                result = new List<double>(9);
                if (list.Count > 0)
                {
                    // The list is sorted in place so the median can be read by position.
                    list.Sort();
                    double aver = sum / list.Count;
                    double standard=0;
                    double max = 0;
                    double min = 0;
                    double minAboveZero = 0;
                    double middle = 0;
                    double vari;
                    bool seeded = false;

                    foreach (double vv in list)
                    {
                        // Max and min are seeded from the first value and then compared on
                        // every value.
                        if (!seeded) { max = vv; min = vv; seeded = true; }
                        if (max < vv) max = vv;
                        if(min>vv) min=vv;
                        if (vv > 0)
                        {
                            // A zero marks that no positive value has been seen yet, so the result
                            // stays 0 when a column has no positive values.
                            if (minAboveZero == 0) minAboveZero = vv;
                            if (vv < minAboveZero) minAboveZero = vv;
                        }

                        //方差   
                       standard += Math.Pow(vv - aver, 2);
                    }


                    // Example with values 1, 2, 3, 4: the count is even, so the median is (list[2]
                    // + list[1]) / 2 = (3 + 2) / 2 = 2.5.
                    if (list.Count == 1)
                        middle = list[0];
                    else if (list.Count % 2 == 0)
                        middle = (list[list.Count / 2] + list[list.Count / 2 - 1]) / 2;
                    else
                        middle = list[list.Count / 2];
                    // Sample variance divides by n - 1. For 1, 2, 3, 4 with mean 2.5, the squared
                    // deviations add up to 5, so the variance is 5/3 ≈ 1.667 and the standard
                    // deviation is about 1.291. A single value gives 0 to avoid dividing by zero.
                    vari = list.Count == 1 ? 0 : standard / (list.Count - 1);
                    result.Add(sum);
                    result.Add(aver);
                    result.Add(max);
                    result.Add(min);
                    result.Add(minAboveZero);
                    result.Add(middle);
                    result.Add(Math.Sqrt(vari));
                    result.Add(vari);
                    result.Add(list.Count);
                    
                }
                else
                {
                    // A column with no numeric cells still gets nine entries, so the index lookups
                    // in GetModeDataString stay in range; all of them are 0.
                    result.Add(sum);
                    result.Add(0);
                    result.Add(0);
                    result.Add(0);
                    result.Add(0);
                    result.Add(0);
                    result.Add(0);
                    result.Add(0);
                    result.Add(list.Count);
                }
                resultDict[key] = result;
            }

        }

        /// <summary>
        /// Appends a statistic column after the existing ones; the third argument is false here,
        /// while the label columns use true.
        /// </summary>
        public void AddColumn(string header, int colWidth)
        {
            CyviRa extraCol;
            extraCol = tableChart.AddColumn(header, null, false, ColumnMode.TextColumn, false, -1, true);
            extraCol.Width = colWidth;
           
        }

        /// <summary>
        /// Same as AddColumn, but passes the insert flag and a position so the column lands at
        /// insertPostion.
        /// </summary>
        public void AddColumn(string header, int colWidth, int insertPostion)
        {
            CyviRa extraCol;
            extraCol = tableChart.AddColumn(header, null, false, ColumnMode.TextColumn, true, insertPostion, true);
            extraCol.Width = colWidth;
        }
        /// <summary>
        /// Syncs the row count with the statistic list before filling, for use after StatisticsDict
        /// has changed.
        /// </summary>
        public void RefreshData()
        {
            if (tableChart.RowCount != dict.Count)
                tableChart.RowCount = dict.Count;
            FillData();
        }

        public void UpdateData()
        {
            FillData();
        }

        /// <summary>
        /// Adds one export row per statistic. Export column i reads resultDict[i+1], which follows
        /// the same one-column shift as CalaStatical. With isForbidIndAndCode set, only the labels
        /// are written.
        /// </summary>
        public void ExportExcel(DataTable exDt, bool isForbidIndAndCode)
        {
            for (int r = 0; r < dict.Count; r++)
            {
                DataRow dr = exDt.NewRow();

                dr[0] = GetModeString(dict[r]);
                if (!isForbidIndAndCode)
                {
                    for (int i = 1; i < exDt.Columns.Count; i++)
                    {
                        List<double> data = resultDict[i+1];
                        dr[i] = GetModeDataString(dict[r], data);
                    }
                 }
                exDt.Rows.Add(dr);
            }
        }

        public void DeleteColumn(List<int> indexList)
        {
            try
            {
                if (indexList == null || indexList.Count == 0) return;
                List<CyviRa> delList = new List<CyviRa>(indexList.Count);
                for (int i = 0; i < indexList.Count; i++)
                {
                    int index = indexList[i];
                    // Indexes 0 and 1 are the label columns and are never collected; out-of-range
                    // indexes are skipped as well.
                    if (index < 2 || index > tableChart.ColumnList.Count - 1)
                        continue;
                    delList.Add(tableChart.ColumnList[indexList[i]]);
                }
                // The grid receives the filtered columns along with the original index list; any
                // exception is ignored.
                tableChart.DeleteColumn(delList, indexList);
            }
            catch
            {

            }
        }
        public void SetHsMovingWitdh(int pos)
        {
            if (tableChart == null) return;
            tableChart.SetHScrollBarPostion(pos);
        }
        /// <summary>
        /// Builds tab-separated text that starts with an empty line, with one line per visible row
        /// whose label is among the grid's selected codes. It returns an empty string when nothing
        /// is selected or no statistics are defined.
        /// </summary>
        public string GetCtrlC()
        {
            if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return "";
            StringBuilder sb = new StringBuilder();
            try
            {
                if (dict == null || dict.Count == 0) return "";
                sb.AppendLine();

             
                for (int i = 0; i < rowList.Count; i++)
                {
                    if (!rowList[i].Visible)
                        continue;
                    string code = rowList[i].CellList[0].CellValue;
                    if (!tableChart.SelectedCodeList.Contains(code))
                        continue;
                    string code1 = code + "\t";
                    // Statistic columns start at 2, after the label columns, and read the cache by
                    // the same grid column index.
                    for (int col = 2; col < tableChart.ColumnList.Count; col++)
                    {
                        List<double> data = resultDict[col];
                        code1 = code1 + GetModeDataString(dict[i], data) + "\t";
                    }
                    sb.AppendLine(code1);
                }
               
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(string.Format("数据中心：{0}{1}", ex.Message, ex.StackTrace));
            }
            return sb.ToString();
        }

        /// <summary>
        /// An out-of-range index is ignored; otherwise the new width is set and the control is
        /// invalidated so the grid is redrawn.
        /// </summary>
        public void EditColumnWidth(int colIndex, int colWidth)
        {
            if (colIndex < 0 || colIndex >= tableChart.ColumnList.Count) return;
            tableChart.ColumnList[colIndex].Width = colWidth;
            InvalidateRegion(this);
        }

        /// <summary>
        /// Keeps the grid's rectangle equal to this control's bounds after every resize.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (tableChart != null)
                tableChart.ClientRectangle = new Rectangle(Left, Top, Width, Height);
        }

        /// <summary>
        /// After the base disposal, it drops Ctrl+C subscribers and the cached rows and results, so
        /// a fill or copy after disposal returns early or fails inside its try block.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            CtrlCCopy = null;
            if (rowList != null) rowList = null;
            if (resultDict != null) resultDict = null;
        }
    }
}
