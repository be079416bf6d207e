/*
 * Draws a report-selection panel: a checkable tree of report periods on the left, a radio list of
 * four report types on the right, an optional ascending/descending choice below that list, and
 * OK/Cancel buttons along the bottom. The constructor builds the tree first, then the lists, then
 * the buttons, adding each to Charts. OnSizeChanged positions them all, and DrawBackground paints
 * their captions. Selected periods leave through GetReportDate as "yyyy-MM-dd" tags joined by "|".
 * They come back through SetReportDate, which rebuilds the check state of every year and quarter.
 * Button presses are only forwarded through ButtonClick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.Analysis.TimeData
{
    public class SequenceReport : ChartBase
    {

        public delegate void ButtonClickHandler(string id);
        public event ButtonClickHandler ButtonClick;

        EMTable table;
        EMTableChart tableChart;
        /// <summary>
        /// These label rectangles are recomputed on every size change and are used only for
        /// painting.
        /// </summary>
        private Rectangle reportStrRect = new Rectangle();
        private Rectangle reportTypeStrRect = new Rectangle();
        /// <summary>
        /// Base spacing in raw pixels; unlike most offsets here, it is not DPI-scaled.
        /// </summary>
        private const int pad = 10;
        ButtonControlExChart buttonControlExChart;

        ListControlChart listControlChart;

        /// <summary>
        /// Last chosen report type. It stays null until a list click or a ReportTypeId assignment,
        /// and until then the getter reports 1.
        /// </summary>
        Item reportTypeItem = null;

        bool isShowSort;

        private Rectangle sortLabelRect = new Rectangle();

        GroupBoxChart groupBoxSort;
        /// <summary>
        /// Holds both sort radio buttons so that checking one can uncheck the other. This list, rb
        /// and rb1 stay null when sorting is hidden.
        /// </summary>
        List<RadioButtonChart> pinlvList;
        RadioButtonChart rb;
        RadioButtonChart rb1;
        /// <summary>
        /// isShowSortControl must be stored before IniReport runs, because IniReport reads it to
        /// decide whether the sort group is built at all.
        /// </summary>
        public SequenceReport(Control pControl, bool isShowSortControl)
        {
            ParentControl = pControl;
            isShowSort = isShowSortControl;

            IniTable();

            IniReport();
            

            buttonControlExChart = new ButtonControlExChart(ParentControl, ButtonControlExChart.ButtonType.OKANDCANCEL);
            buttonControlExChart.Padding = pad;
            buttonControlExChart.ButtonClick += new ButtonControlExChart.ButtonCLickHandler(buttonControlExChart_ButtonClick);
            Charts.Add(buttonControlExChart);
        }

        /// <summary>
        /// Builds a one-column tree table with a checkbox on each row, a hidden parameter row and
        /// no horizontal scrolling. The table is filled before it is bound to the chart.
        /// </summary>
        private void IniTable()
        {
            table = new EMTable();
            table.IsHideParamter = true;
            table.HideParamterColHeight = 0;
            table.IsDrawBoder = true;
            table.IsForbiddenHScrollBar = true;
            table.EmTableStyle.TableBorderPen = PenManager.Pen_171_171_171;
            CyviRa cyviRa = table.AddColumn(0, "", null, true, ColumnMode.TreeColumn, false);
            cyviRa.ShowCheckedBox = true;
            cyviRa.Width = DPIHelper.Instance.GetDPIValue(120);

            tableChart = new EMTableChart(ParentControl,  Global.BrowserType.STOCK);
            Charts.Add(tableChart);
            DefaultTableData();
            tableChart.DataSource = table;
        }
        
        /// <summary>
        /// Lists every year from the current one down to 1990, newest first. In table.Rows each
        /// year row is followed by its four quarter rows, tagged with quarter-end dates in the
        /// order 12-31, 09-30, 06-30, 03-31; for example, 2023 yields "2023-12-31" for the annual
        /// report. Quarter rows start hidden and link to their year through Pid and ChildRowList.
        /// Year rows are given no Tag.
        /// </summary>
        private void DefaultTableData()
        {
            int year = DateTime.Now.Year;
            for (int i = year; i >= 1990; i--)
            {
                GarmeRia row = AddItem(i + "年", 1, "");
                int level = row.CellList[0].Level + 1;
                string id = row.CellList[0].Id;
                GarmeRia row2 = AddItem(i + "年年报", level, id);
                row2.CellList[0].Tag = i + "-12-31";
                row2.Visible = false;
                row.CellList[0].ChildRowList.Add(row2);

                row2 = AddItem(i + "年三季", level, id);
                row2.CellList[0].Tag = i + "-09-30";
                row2.Visible = false;
                row.CellList[0].ChildRowList.Add(row2);

                row2 = AddItem(i + "年中报", level, id);
                row2.CellList[0].Tag = i + "-06-30";
                row2.Visible = false;
                row.CellList[0].ChildRowList.Add(row2);

                row2 = AddItem(i + "年一季", level, id);
                row2.CellList[0].Tag = i + "-03-31";
                row2.Visible = false;
                // Marks the year as expandable; SetReportDate relies on this flag to find year
                // rows.
                row.CellList[0].IsHasChild = true;
                row.CellList[0].ChildRowList.Add(row2);
            }
        }

        /// <summary>
        /// Each cell gets a fresh GUID Id, which child rows use as their Pid. The row is appended
        /// to the flat table.Rows and is also returned so the caller can link it.
        /// </summary>
        GarmeRia AddItem(string text, int level, string pid)
        {
            GarmeRia row = table.NewRow();
            row.CellList[0].CellValue = text;
            row.CellList[0].Id = Guid.NewGuid().ToString();
            row.CellList[0].Pid = pid;
            row.CellList[0].Level = level;
            row.CellList[0].ChildRowList = new List<GarmeRia>();
            table.Rows.Add(row);
            return row;
        }


        /// <summary>
        /// Report type Ids 1 to 4 follow list order, and the ReportTypeId setter depends on that
        /// order when it indexes ItemList. The merged report is selected initially.
        /// </summary>
        private void IniReport()
        {
            listControlChart = new ListControlChart(ParentControl);
            listControlChart.ListBoxsType = ListControlChart.ListBoxType.RadioButton;
            listControlChart.CheckedChanged += new ListControlChart.CheckedChangedHandler(listControlChart_CheckedChanged);
            Charts.Add(listControlChart);

            List<Item> reportTypeItemList = new List<Item>();
            Item itemReport = new Item { Id = 1, Name = "mergeReport", ItemText ="合并报表", Tag = "合并" };
            reportTypeItemList.Add(itemReport);

            itemReport = new Item { Id = 2, Name = "pMergeReport", ItemText = "母公司报表", Tag = "母公司" };
            reportTypeItemList.Add(itemReport);

            itemReport = new Item { Id = 3, Name = "mergeReportAdjust", ItemText = "合并报表(调整)", Tag = "合并调整" };
            reportTypeItemList.Add(itemReport);

            itemReport = new Item { Id = 4, Name = "pMergeReportAdjust", ItemText = "母公司报表(调整)", Tag = "母公司调整" };
            reportTypeItemList.Add(itemReport);

            listControlChart.ItemList = reportTypeItemList;
            listControlChart.RadioItem = reportTypeItemList[0];

            // Without the sort option, groupBoxSort, rb, rb1 and pinlvList all stay null.
            if (!isShowSort) return;
            groupBoxSort = new GroupBoxChart(ParentControl);
            rb = new RadioButtonChart(ParentControl);
            rb.ID = "asc";
            rb.Text = "升序";
            rb.CheckedChanged += Rb_CheckedChanged;

            rb1 = new RadioButtonChart(ParentControl);
            rb1.ID = "desc";
            rb1.Text = "降序";
            // Descending is the default sort.
            rb1.Checked = true;
            rb1.CheckedChanged += Rb_CheckedChanged;
            pinlvList = new List<RadioButtonChart>() { rb, rb1 };

            // Each of the four integer lists holds one value per radio button, in the same order
            // as the chart list.
            groupBoxSort.AddChart(new List<ChartBase>() { rb, rb1 }, new List<int>() { 14, 80 }, new List<int>() { 8, 8 }, new List<int>() { 50, 50 }, new List<int>() { 24, 24 });
            Charts.Add(groupBoxSort);
        }

        /// <summary>
        /// Groups dates by the year text shown on year rows (e.g. "2023年") and turns each
        /// quarter-end month into the matching quarter tag, skipping duplicates. For {2023-03-31,
        /// 2023-06-30, 2023-06-01} the result is "2023年" -&gt; ["2023-03-31", "2023-06-30"],
        /// because both June dates map to the same tag. A null array yields an empty dictionary.
        /// </summary>
        Dictionary<string, List<string>> GetReportDict(DateTime[] dateTimes)
        {
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            if (dateTimes == null) return dic;

            for (int i = 0; i < dateTimes.Length; i++)
            {
                DateTime dateTime = dateTimes[i];
                string key = dateTime.Year.ToString() + "年";
                if (!dic.ContainsKey(key))
                    dic.Add(key, new List<string>());
                var list = dic[key];
                string val = "";
                // Only the month is checked and the day is ignored, so any June date selects the
                // mid-year report.
                switch (dateTime.Month)
                {
                    case 3:
                        val = dateTime.Year.ToString() + "-03-31";
                        break;
                    case 6:
                        val = dateTime.Year.ToString() + "-06-30";
                        break;
                    case 9:
                        val = dateTime.Year.ToString() + "-09-30";
                        break;
                    case 12:
                        val = dateTime.Year.ToString() + "-12-31";
                        break;
                }

                if (!list.Contains(val))
                    list.Add(val);
            }

            return dic;
        }

        /// <summary>
        /// Walks all rows, years and quarters alike, but only quarter rows are given a Tag, so only
        /// checked quarters contribute. With the 2023 annual and mid-year rows checked, the result
        /// is "2023-12-31|2023-06-30", in table order. If nothing is checked, the result is an
        /// empty string.
        /// </summary>
        public string GetReportDate()
        {
            string reportDate = "";
            foreach (GarmeRia row in table.Rows)
            {
                EllaDex cell = row.CellList[0];
                if (cell.IsChecked && !string.IsNullOrEmpty(cell.Tag))
                {
                    reportDate += cell.Tag + "|";
                }
            }
            // Drops the trailing separator left by the loop.
            if (reportDate.EndsWith("|")) reportDate = reportDate.Substring(0, reportDate.Length-1);
            return reportDate;
        }
        /// <summary>
        /// A non-empty customerReport takes precedence over dateTimeArr and is read as
        /// "|"-separated dates.
        /// </summary>
        public void SetReportDate(DateTime[] dateTimeArr, string customerReport)
        {
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            if (string.IsNullOrEmpty(customerReport))
                dic = GetReportDict(dateTimeArr);
            else
            {
                string[] arr = customerReport.Split('|');
                DateTime[] newDateTimes = new DateTime[arr.Length];
                for (int i = 0; i < arr.Length; i++)
                {
                    DateTime dateTime = new DateTime();
                    // Entries that fail to parse keep the default DateTime value in their slot.
                    if (DateTime.TryParse(arr[i], out dateTime))
                        newDateTimes[i] = dateTime;
                }
                dic = GetReportDict(newDateTimes);
            }

            // Year rows are found through IsHasChild, and their CellValue text is the dictionary
            // key.
            foreach (GarmeRia row in table.Rows)
            {
                EllaDex cell = row.CellList[0];
                if (!cell.IsHasChild) continue;
                string val = cell.CellValue;
                if (dic.ContainsKey(val))
                {
                    var list = dic[val];
                    // Four tags mean the whole year is chosen, none means it is cleared, and
                    // anything in between shows a half check. For example, the tags 03-31 and
                    // 06-30 give a half-checked year with its mid-year and first-quarter rows
                    // checked.
                    switch (list.Count) {
                        case 0:
                            if (cell.IsChecked) cell.IsChecked = false;
                            if (cell.IsHalfCheck) cell.IsHalfCheck = false;
                            break;
                        case 4:
                            cell.IsChecked = true;
                            if (cell.IsHalfCheck) cell.IsHalfCheck = false;
                            break;
                        default:
                            if (cell.IsChecked) cell.IsChecked = false;
                            cell.IsHalfCheck = true;
                            break;

                    }
                    foreach (GarmeRia rowChild in cell.ChildRowList)
                    {
                        rowChild.CellList[0].IsChecked = list.Contains(rowChild.CellList[0].Tag);
                    }
                }
                else
                {
                    // Years missing from the input that still show a full or half check are reset,
                    // together with all their quarters, so earlier selections do not linger.
                    if (cell.IsHasChild && (cell.IsChecked || cell.IsHalfCheck))
                    {
                        cell.IsChecked = false;
                        cell.IsHalfCheck = false;

                        foreach (GarmeRia rowChild in cell.ChildRowList)
                        {
                            rowChild.CellList[0].IsChecked = false;
                        }
                    }
                }
            }
            // Repaints once, after all check states have changed.
            tableChart.Refresh();
        }

        /// <summary>
        /// Reads fall back to 1 when nothing has been picked, which matches the merged report
        /// selected at start.
        /// </summary>
        public int ReportTypeId
        {
            get
            {
                if (reportTypeItem == null) return 1;
                return reportTypeItem.Id;
            }
            set
            {
                // The previous item is unchecked before the new one is selected. Values 2, 3 and 4
                // pick ItemList entries 1 to 3; any other value, including 0 or a negative number,
                // selects the first item.
                if (reportTypeItem != null && reportTypeItem.Checked)
                    reportTypeItem.Checked = false;
                switch (value)
                {
                    case 2:
                        reportTypeItem = listControlChart.ItemList[1];
                        break;
                    case 3:
                        reportTypeItem = listControlChart.ItemList[2];
                        break;
                    case 4:
                        reportTypeItem = listControlChart.ItemList[3];
                        break;
                    default:
                        reportTypeItem = listControlChart.ItemList[0];
                        break;

                }
                listControlChart.RadioItem = reportTypeItem;
            }
        }

        /// <summary>
        /// rb and rb1 exist only when the sort group was built, so this property relies on the
        /// constructor having received isShowSortControl as true. Setting it always leaves exactly
        /// one of the two buttons checked.
        /// </summary>
        public bool IsAsc
        {
            get
            {
                return rb.Checked;
            }
            set
            {
                if (value)
                {
                    rb.Checked = true;
                    rb1.Checked = false;
                }
                else
                {
                    rb.Checked = false;
                    rb1.Checked = true;
                }
            }
        }

        /// <summary>
        /// Fills and borders the whole area, then draws the section captions in the rectangles
        /// computed by OnSizeChanged. The sort caption is skipped when sorting is hidden.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, ClientRectangle);
            graphics.DrawRectangle(PenManager.Pen_153_153_153, ClientRectangle);
            graphics.DrawString("报告期", FontHelper.GetCurrentFont(true, true, false), BrushManager.Brush_56_56_56,
                reportStrRect, StringFormatManager.StringFormat_VCenter_HLeft);
            graphics.DrawString("报告类型", FontHelper.GetCurrentFont(true, true, false), BrushManager.Brush_56_56_56,
                reportTypeStrRect, StringFormatManager.StringFormat_VCenter_HLeft);
            if (!isShowSort) return;
            graphics.DrawString("排序", FontHelper.GetCurrentFont(true, true, false), BrushManager.Brush_56_56_56,
                sortLabelRect, StringFormatManager.StringFormat_VCenter_HLeft);
        }

        /// <summary>
        /// Keeps the latest radio choice so that ReportTypeId reflects user clicks.
        /// </summary>
        void listControlChart_CheckedChanged(Item item)
        {
            reportTypeItem = item;
        }

        /// <summary>
        /// Forwards the button id unchanged; hiding the panel or interpreting the id is left to the
        /// listener.
        /// </summary>
        void buttonControlExChart_ButtonClick(string id)
        {
            if (ButtonClick != null) ButtonClick(id);
        }

        /// <summary>
        /// Keeps the two sort buttons mutually exclusive: when one becomes checked, every other
        /// checked button in pinlvList is cleared. Uncheck events do nothing.
        /// </summary>
        private void Rb_CheckedChanged(string id, bool isChecked)
        {
            if (isChecked && pinlvList != null)
            {
                pinlvList.ForEach(t =>
                {
                    if (t.ID != id)
                    {
                        if (t.Checked)
                            t.Checked = false;
                    }
                });
            }
        }

        /// <summary>
        /// Splits the width into two columns: with Width 300, chW is (300 - 30) / 2 = 135. The
        /// table gets Height - 75 pixels, e.g. 145 for Height 220, which leaves room for the
        /// captions above and the 34-pixel button bar below.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            int chW = Width > 0 ? (Width - 30) / 2 : 0;
            int tableChartH = Height > 0 ? Height - 35  - 40 : 0;
            reportStrRect = new Rectangle(Left + pad - 2, Top + pad - 4, chW,
                Height > 0 ? 20 : 0);
            tableChart.ClientRectangle = new Rectangle(reportStrRect.Left, reportStrRect.Bottom + DPIHelper.Instance.GetDPIValue(1), chW, tableChartH);
            reportTypeStrRect = new Rectangle(reportStrRect.Right + pad, reportStrRect.Top, reportStrRect.Width, reportStrRect.Height);
            int listH = tableChart.Height;
            // With sorting shown, the list gives up 50 DPI-scaled pixels. That space holds the
            // 16-high sort caption and the 34-high group box placed under it.
            if (isShowSort) listH -= DPIHelper.Instance.GetDPIValue(50);
            listControlChart.ClientRectangle = new Rectangle(reportTypeStrRect.Left + DPIHelper.Instance.GetDPIValue(2), tableChart.Top, tableChart.Width, listH);

            if (isShowSort)
            {
                sortLabelRect = new Rectangle(reportTypeStrRect.Left, listControlChart.Bottom + 6, reportTypeStrRect.Width,
                      DPIHelper.Instance.GetDPIValue(16));
                groupBoxSort.ClientRectangle = new Rectangle(listControlChart.Left, sortLabelRect.Bottom - 4, listControlChart.Width, DPIHelper.Instance.GetDPIValue(34));
            }

            // The button bar spans the full width minus one DPI-scaled pixel on each side and
            // occupies the bottom 34 pixels.
            buttonControlExChart.ClientRectangle = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(1), Bottom - 34,
                Width - DPIHelper.Instance.GetDPIValue(2), 34);
            // Requests a repaint of this chart's region so the captions are drawn at their new
            // positions.
            InvalidateRegion(this);
        }
        /// <summary>
        /// Base disposal runs first. Then listeners are dropped, the sort buttons and the table
        /// data are disposed, and every reference is cleared. The table, list and button charts are
        /// only set to null here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ButtonClick = null;
            if (pinlvList != null)
            {
                for (int i = 0; i < pinlvList.Count; i++)
                {
                    var rb = pinlvList[i];
                    rb.Dispose();
                    rb = null;
                }
                pinlvList.Clear();
                pinlvList.TrimExcess();
                pinlvList = null;
            }
            if (table != null)
            {
                table.Dispose();
                table = null;
            }
            tableChart = null;
            listControlChart = null;
            buttonControlExChart = null;
            reportTypeItem = null;
            groupBoxSort = null;
            rb = null;
            rb1 = null;
        }

    }
}
