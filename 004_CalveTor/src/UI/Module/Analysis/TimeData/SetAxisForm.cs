/*
 * Provides a dialog that lists each series in SeriesInfoList as a table row with its legend name,
 * a left or right axis choice and a line or bar chart choice. Assigning SeriesInfoList sets the
 * table's row count, and the table then calls FillDataChanged to write the current series values
 * into the rows it supplies. Combo edits are held as pending changes in two dictionaries keyed by
 * zero-based series index, and only values that differ from the series are kept. On OK, the form
 * checks that at least one series stays on the left axis, writes the pending changes into the
 * SeriesInfo objects and closes with DialogResult.OK.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.Table;
using EmChart.ChartControl;
using EmCore.Utils;
using ScintillaNET;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using EmAppBase;
using BC = CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.Analysis.TimeData
{
    public  class SetAxisForm : EMBaseForm
    {
        TableNewControl tableControl;
        const int padding = 10;
        /// <summary>
        /// Rows last supplied by FillDataChanged. The combo handler reads the hidden series number
        /// from these, so they must be filled before any combo change arrives.
        /// </summary>
        List<GarmeRia> rowList;
        /// <summary>
        /// Pending axis choices, where true means the right axis. An entry is kept only while it
        /// differs from the series' current IsY2Axis.
        /// </summary>
        Dictionary<int, bool> y2axisDict;
        /// <summary>
        /// Pending chart types, kept only while they differ from the series' current ChartType.
        /// </summary>
        Dictionary<int, ChartType> chartTypeDict;
        private System.ComponentModel.IContainer components = null;
        public SetAxisForm()
        {
            InitializeComponent();
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Style = EMBaseFormStyle.SimpleChart;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            this.Size = new Size(DPIHelper.Instance.GetDPIValue(435), DPIHelper.Instance.GetDPIValue(271));

            tableControl = new TableNewControl();
            tableControl.Table.Property.IsAllowDropColumn = false;
            tableControl.Table.Property.IsAllowDropColumn = false;
            tableControl.Table.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);
            tableControl.Table.Property.HeadMinHeight = DPIHelper.Instance.GetDPIValue(21);
            
            // Column indices are 0 legend name, 1 one-based series number, 2 axis combo (左轴 left /
            // 右轴 right) and 3 chart-type combo (折线图 line / 柱状图 bar). The handlers below depend on
            // these indices.
            CyviRa col = tableControl.AddColumn("指标名称", null, true, ColumnMode.TextColumn);
            col.DataType = DataType.String;
            col.Width = DPIHelper.Instance.GetDPIValue(274);
            
            col = tableControl.AddColumn("", null, true, ColumnMode.TextColumn);
            col.DataType = DataType.String;
            // Zero width hides this column, but it still holds the series number that the combo
            // handler parses.
            col.Width = 0;

            col = tableControl.AddColumn("坐标轴", null, false, ColumnMode.ComboxColumn);
            col.DataType = DataType.String;
            col.Width = DPIHelper.Instance.GetDPIValue(70);

            col = tableControl.AddColumn("线形", null, false, ColumnMode.ComboxColumn);
            col.DataType = DataType.String;
            col.Width = DPIHelper.Instance.GetDPIValue(70);

            tableControl.ComboxItemsInitialize += tableControl_ComboxItemsInitialize;
            tableControl.FillDataChanged += TableControl_FillDataChanged;
            tableControl.ComboxSelectedItemChanged += TableControl_ComboxSelectedItemChanged;
            tableControl.Location = new Point(DPIHelper.Instance.GetDPIValue(padding), DPIHelper.Instance.GetDPIValue(padding));
            tableControl.Size = new Size(this.Width - DPIHelper.Instance.GetDPIValue(20), DPIHelper.Instance.GetDPIValue(186));
            this.Controls.Add(tableControl);

            ButtonControlEx buttonControlEx = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            buttonControlEx.Location = new Point(DPIHelper.Instance.GetDPIValue(1), tableControl.Bottom + DPIHelper.Instance.GetDPIValue(padding));
            buttonControlEx.Size = new Size(this.Width - DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(34));
            buttonControlEx.ButtonClick += buttonControlEx_ButtonClick;
            this.Controls.Add(buttonControlEx);

            y2axisDict = new Dictionary<int, bool>();
            chartTypeDict = new Dictionary<int, ChartType>();
        }

        /// <summary>
        /// Turns a combo pick into a pending change. The series is found from the hidden column of
        /// the edited row, so a value of "3" gives index 2. Picking the value the series already
        /// has removes any pending entry, so switching back and forth leaves nothing to apply.
        /// </summary>
        private void TableControl_ComboxSelectedItemChanged(BC.Item item, int colIndex, int rowIndex)
        {
            int seriesIndex = 0;
            // If column 1 does not parse as a number, nothing is recorded.
            if(int.TryParse(rowList[rowIndex].CellList[1].CellValue, out seriesIndex))
            {
                int index = seriesIndex - 1;
                switch (colIndex)
                {
                    case 2:
                        // Any item text other than 右轴 is treated as the left axis.
                        bool setY2Axis = item.ItemText == "右轴";
                        if (seriesInfoList[index].IsY2Axis == setY2Axis)
                        {
                            if (y2axisDict.ContainsKey(index))
                                y2axisDict.Remove(index);
                        }
                        else
                            y2axisDict[index] = setY2Axis;
                        break;
                    case 3:
                        // Any item text other than 折线图 is treated as a bar chart.
                        ChartType chartType = item.ItemText == "折线图" ? ChartType.LineChart : ChartType.BarChart;
                        if (seriesInfoList[index].ChartType != chartType)
                            chartTypeDict[index] = chartType;
                        else
                            chartTypeDict.Remove(index);
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Fills the rows the table asks for. The number of rows is lastRowIndex - firstRowIndex,
        /// and row i gets series firstRowIndex + i. For example, 2 and 5 fill three rows with
        /// series 2, 3 and 4, numbered "3", "4" and "5" in the hidden column. Values come from
        /// seriesInfoList, not from the pending dictionaries.
        /// </summary>
        private void TableControl_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex)
        {
            try
            {
                // The row list is stored even when no series are set, so the combo handler always
                // works on the latest rows.
                this.rowList = rowList;
                if (seriesInfoList == null)
                    return;
                int rowCount = lastRowIndex - firstRowIndex;
                int seriesIndex = firstRowIndex;
                for (int i = 0; i < rowCount; i++)
                {
                    SeriesInfo seriesInfo = seriesInfoList[seriesIndex];
                    // Right-axis series are shown with the (右轴) marker removed from the legend
                    // name.
                    rowList[i].CellList[0].CellValue = seriesInfo.IsY2Axis ? seriesInfo.LegendName.Replace("(右轴)", "") : seriesInfo.LegendName;
                    rowList[i].CellList[1].CellValue = (seriesIndex + 1).ToString();
                    rowList[i].CellList[2].CellValue = seriesInfo.IsY2Axis ? "右轴" : "左轴";
                    rowList[i].CellList[3].CellValue = seriesInfo.ChartType == ChartType.LineChart ? "折线图" : "柱状图";
                    seriesIndex++;
                }
                tableControl.Refresh();
            }
            catch (Exception exp)
            {
                // Exceptions are logged and not rethrown, so a fill failure leaves the rows partly
                // written.
                Global.LogUtility.LogTableMessage("数据中心：" + exp.Message + exp.StackTrace);
            }
        }

        private List<SeriesInfo> seriesInfoList;
        /// <summary>
        /// Setting the list resizes the table, with zero rows for null, and the table then fills
        /// rows from the new list through FillDataChanged. Pending dictionary entries are not
        /// cleared here.
        /// </summary>
        public List<SeriesInfo> SeriesInfoList
        {
            get
            {
                return seriesInfoList;
            }
            set
            {
                seriesInfoList = value;
                if (seriesInfoList == null)
                {
                    tableControl.RowCount = 0;
                }
                else
                    tableControl.RowCount = seriesInfoList.Count;
            }
        }

        /// <summary>
        /// Supplies the combo choices. Column 2 gets 左轴 (Id 0) and 右轴 (Id 1), column 3 gets 折线图 (Id
        /// 0) and 柱状图 (Id 1), and any other column gets an empty list. These texts must match the
        /// ones compared in the selection handler.
        /// </summary>
        private List<BC.Item> tableControl_ComboxItemsInitialize(ComboxControlEx combox, int colIndex)
        {
            List<BC.Item> items = new List<BC.Item>();
            switch (colIndex)
            {
                case 2:
                    BC.Item item = new BC.Item()
                    {
                        Id = 0,
                        Item_Type = BC.Item.ItemType.Text,
                        ItemText = "左轴"
                    };
                    items.Add(item);

                    item = new BC.Item()
                    {
                        Id = 1,
                        Item_Type = BC.Item.ItemType.Text,
                        ItemText = "右轴"
                    };
                    items.Add(item);
                    break;

                case 3:
                    item = new BC.Item()
                    {
                        Id = 0,
                        Item_Type = BC.Item.ItemType.Text,
                        ItemText = "折线图"
                    };
                    items.Add(item);

                    item = new BC.Item()
                    {
                        Id = 1,
                        Item_Type = BC.Item.ItemType.Text,
                        ItemText = "柱状图"
                    };
                    items.Add(item);
                    break;
                default:
                    break;
            }
            return items;
        }

        /// <summary>
        /// The "ok" id validates and applies the changes. Any other id sets DialogResult.Cancel
        /// without touching seriesInfoList.
        /// </summary>
        private void buttonControlEx_ButtonClick(string id)
        {
            switch (id)
            {
                case "ok":
                    bool isone = false;
                    // Looks for a series that will end up on the left axis, using a pending choice
                    // before the series' own value. The loop stops at the first such series and
                    // leaves isone true.
                    for (int i = 0; i < seriesInfoList.Count; i++)
                    {
                        if (y2axisDict.ContainsKey(i))
                        {
                            isone = !y2axisDict[i];
                        }
                        else
                        {
                            isone = !seriesInfoList[i].IsY2Axis;
                        }
                        if (isone)
                            break;
                    }
                    // When no series would be on the left axis, every series is set to the left
                    // axis directly in seriesInfoList and in y2axisDict, a prompt is shown, and
                    // the dialog stays open because DialogResult is not set. For example, two
                    // series both pending 右轴 both become left-axis series. An empty list also
                    // takes this path.
                    if (!isone)
                    {
                        for (int i = 0; i < seriesInfoList.Count; i++)
                        {
                            seriesInfoList[i].IsY2Axis = false;
                            y2axisDict[i] = false;
                        }
                        MessageHelper.MessageShow("提示", "至少有一个指标设置为左轴，请修改！");
                    }
                    else
                    {
                        // Only pending entries are written, so series without one keep their
                        // current values.
                        foreach (int index in chartTypeDict.Keys)
                        {
                            seriesInfoList[index].ChartType = chartTypeDict[index];
                        }
                        foreach (int index in y2axisDict.Keys)
                        {
                            seriesInfoList[index].IsY2Axis = y2axisDict[index];
                            // A series moved to the left axis loses the (右轴) marker from its
                            // legend name. No marker is added when a series moves to the right
                            // axis.
                            if (!seriesInfoList[index].IsY2Axis&&seriesInfoList[index].LegendName.Contains("(右轴)"))
                                seriesInfoList[index].LegendName = seriesInfoList[index].LegendName.Replace("(右轴)", "");
                        }
                        // Setting DialogResult closes the form when it is shown modally.
                        this.DialogResult = DialogResult.OK;
                    }
                    break;
                default:
                    this.DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        /// <summary>
        /// Disposes the designer container before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose releases, and sets the title 坐标轴设置 (axis settings).
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Text = "坐标轴设置";
        }
    }
}
