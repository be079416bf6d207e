/*
 * Shows a time-series line chart for block sequencing, with a splitter bar on top, the chart on
 * the left and a picker list of items on the right. ColumnStyle decides what the picker lists:
 * indicators in the DateTimeIndicatorBlock style and blocks otherwise. Each chart series is a
 * member of the other set. When the picked item changes, DrawChart rebuilds the shared dataTable's
 * columns and series, asks the FillChartData subscriber to fill rows for the picked item's Tag,
 * then draws on the parent control's thread. StockCodeNameDict and IndicatorList must be set
 * before ColumnStyle or a redraw, since both are read there.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.Global;
using CalveTor.Data.Define;
using EmChart.ChartControl;
namespace CalveTor.UI.Module.Analysis.BlockSequenceBrowser
{
    /// <summary>
    /// 板块排序图形对象类
    /// </summary>
    public class BlockSequenceCharts : ChartBase
    {
        /// <summary>
        /// 设置/获取板块信息字典
        /// Dictionary<string:板块代码,string:板块名称>
        /// </summary>
        public Dictionary<string, string> StockCodeNameDict { get; set; }
        /// <summary>
        /// 指标信息列表
        /// </summary>
        public List<IndicatorEntity> IndicatorList { get; set; }
        private HSplit hSplit = null;
        private ListControlChart indListControl;
        private EmChart.ChartControl.EmChart emChart = null;
        /// <summary>
        /// Shared by emChart and FillChartData subscribers; DrawChart clears and rebuilds its
        /// columns on each redraw, so its columns always match the series list last drawn.
        /// </summary>
        private DataTable dataTable = new DataTable();
        /// <summary>
        /// Backing list for the picker; each Item's Tag holds a block code or an indicator
        /// CustomerId, which DeleteItem also uses as the column and series name.
        /// </summary>
        private List<Item> indItemList = new List<Item>();
        private BlockSequenceBrowserContainer.MergeColumnStyle columnStyle;
        public BlockSequenceBrowserContainer.MergeColumnStyle ColumnStyle
        {
            set 
            {
                columnStyle = value;
                // Changing the style discards the current picker items and rebuilds them from the
                // other source.
                SwitchStyle(); 
            }
            get
            {
                return columnStyle;
            }
        }
        public Image ChartImage
        {
            get 
            {
                return emChart.GetImage();
            }
        }
        public bool EmChartVisible
        {
            get 
            {
                return emChart.Chart.Visible;
            }
            set 
            {
                // The chart can only be shown while the picker holds at least one item; asking to
                // show it with an empty picker hides it.
                emChart.Chart.Visible = value && indItemList.Count > 0;
            }
        }
        /// <summary>
        /// 获取是否处于修改尺寸的状态
        /// </summary>
        public bool IsSplitMouseDown
        {
            get { return hSplit.IsMouseDown; }
        }
        public BlockSequenceCharts(Control pControl)
            : base()
        {
            // The default style lists indicators in the picker and draws one series per block.
            columnStyle = BlockSequenceBrowserContainer.MergeColumnStyle.DateTimeIndicatorBlock;
            ParentControl = pControl;

            hSplit = new HSplit();
            hSplit.BottomLine = true;
            hSplit.ParentControl = ParentControl;
            this.Charts.Add(hSplit);

            emChart = new EmChart.ChartControl.EmChart();
            emChart.IsShowLegendCheckBox = true;
            // Stays hidden until DrawSequenceChart first draws data.
            emChart.Chart.Visible = false;
            emChart.LegendPos = EmChart.LegendPos.BottomCenter;
            emChart.XAxisType = EmChart.AxisType.ByDate;
            emChart.ShowY2ZeroLine = false;
            emChart.DataTable = dataTable;
            // Must match the "dateTime" column that DrawChart adds first to dataTable.
            emChart.XAxisFiledName = "dateTime";
            emChart.SetAllParamsFontColor(ColorThemeManager.CurrentColorTheme.Color_73_73_73);
            this.ParentControl.Controls.Add(emChart.Chart);

            indListControl = new ListControlChart(pControl);
            // Picking an item triggers a full rebuild and redraw through DrawChart.
            indListControl.SelectedItemChanged += new ListControlChart.SelectedItemChangedHandler(indListControl_SelectedItemChanged);
            indListControl.IsDrawTopBorder = false;
            indListControl.IsDrawRightBorder = false;
            indListControl.IsDrawBottomBorder = false;
            this.Charts.Add(indListControl);
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // With no height, skip the top separator line.
            if (Height <= 0) return;
            graphics.DrawLine(PenManager.Pen_255_255_255, Left, Top, Right, Top);
        }

        /// <summary>
        /// 记录修改尺寸的位置
        /// </summary>
        public int ModifySize(int y)
        {
            // Moves the splitter to y and returns the splitter's result; the whole region is
            // repainted so the chart and picker follow the new layout.
            int result = hSplit.DrapSplit(y);
            this.InvalidateRegion(this);
            return result;
        }
        /// <summary>
        /// 取消修改尺寸的状态
        /// </summary>
        public void CancelModifySize(Point location)
        {
            // The location argument is not used; only the splitter's drag state is reset.
            hSplit.CancelDrapSplit();
        }
        /// <summary>
        /// 设置默认指标
        /// </summary>
        public void SetDefault()
        {
            // Keeps an existing selection and does nothing when the picker is empty; otherwise the
            // first item is picked.
            if (indListControl.SelectedItem!= null || indItemList.Count == 0) return;
            indListControl.SelectedItem = indListControl.SelectedItem = indItemList[0];
        }
        /// <summary>
        /// 批量删除
        /// </summary>
        public void BatchDeleteItem(Dictionary<int,string> dict)
        {
            foreach (int key in dict.Keys)
            {
                // The key is boxed so one DeleteItem serves both integer indicator ids and string
                // block codes.
                object obj = key;
                DeleteItem(obj, dict[key]);
            }
            // Redraws once after all removals rather than once per item.
            RefreshChart();
        }
        public void BatchDeleteItem(Dictionary<string,string> dict)
        {
            foreach (string key in dict.Keys)
            {
                object obj = key;
                DeleteItem(obj, dict[key]);
            }
            RefreshChart();
        }
        /// <summary>
        /// 删除指标下拉菜单对象
        /// </summary>
        private void DeleteItem(object obj, string text)
        {
            try
            {
                // Only the first matching item is handled; the break at the end is needed because
                // removing from indItemList while the foreach continues would throw.
                foreach (Item item in indItemList)
                {
                    if (item.Tag != obj && item.ItemText != text) continue;
                    indItemList.Remove(item);
                    // Reassigned so the picker picks up the shortened list.
                    indListControl.ItemList = indItemList;
                    // A removed selection is cleared so DrawChart does not draw for a deleted
                    // item.
                    if (indListControl.SelectedItem == item) indListControl.SelectedItem = null;
                    if (emChart.SeriesInfoList == null) emChart.SeriesInfoList = new List<SeriesInfo>();
                    // The key's text is the data column and series name, for example indicator id
                    // 12 becomes column "12".
                    string filedName = obj.ToString();
                    foreach (SeriesInfo info in emChart.SeriesInfoList)
                    {
                        if (info.FiledName != filedName) continue;
                        emChart.SeriesInfoList.Remove(info);
                        // Stop after the first matching series so the list is not enumerated after
                        // being changed.
                        break;
                    }
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        if (column.ColumnName != filedName) continue;
                        dataTable.Columns.Remove(column);
                        // Same reason: the column collection cannot be changed while it is being
                        // enumerated.
                        break;
                    }
                    break;
                }
            }
            catch (Exception E)
            {
                // Failures are only logged; the caller still gets RefreshChart.
                LogUtility.LogTableMessage(E.Message + E.StackTrace);
            }
        }
        /// <summary>
        /// 添加指标下拉菜单对象
        /// </summary>
        public void AddItem(object obj, string text)
        {
            Item item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.ItemText = text;
            // The Tag is what FillChartData later receives to know which item to load.
            item.Tag = obj;
            indItemList.Add(item);
            indListControl.ItemList = indItemList;
        }

        public void RefreshChart()
        {
            DrawChart();
        }

        private void SwitchStyle()
        {
            indItemList.Clear();
            // Cleared first so no stale item from the previous style stays selected.
            if (indListControl.SelectedItem != null) indListControl.SelectedItem = null;
            if (columnStyle == BlockSequenceBrowserContainer.MergeColumnStyle.DateTimeIndicatorBlock)
            {
                // With no source set, the picker is left empty and nothing is selected.
                if (IndicatorList == null) return;
                foreach (IndicatorEntity entity in IndicatorList)
                {
                    AddItem(entity.CustomerId,entity.CategoryName);
                }
            }
            else
            {
                if (StockCodeNameDict == null) return;
                foreach (string code in StockCodeNameDict.Keys)
                {
                    AddItem(code, StockCodeNameDict[code]);
                }
            }
            // The first item is selected by default after a rebuild.
            if (indItemList.Count > 0) indListControl.SelectedItem = indItemList[0];
        }

        /// <summary>
        /// 绘制时序图主方法
        /// </summary>
        private void DrawChart()
        {
            try
            {
                if (indListControl.SelectedItem == null) return;
                // Both sets are needed: one fills the picker and the other becomes the series, so
                // an empty one leaves the chart unchanged.
                if (StockCodeNameDict == null || StockCodeNameDict.Count == 0 || IndicatorList == null || IndicatorList.Count == 0) return;
                dataTable.Columns.Clear();
                dataTable.Rows.Clear();
                // The x-axis column comes first, so each series column index starts at 1.
                dataTable.Columns.Add("dateTime",typeof(string));
                List<SeriesInfo> seriesInfoList = new List<SeriesInfo>();
                if (columnStyle == BlockSequenceBrowserContainer.MergeColumnStyle.DateTimeIndicatorBlock)
                {
                    if (StockCodeNameDict != null)
                    {
                        foreach (string key in StockCodeNameDict.Keys)
                        {
                            dataTable.Columns.Add(key, typeof(double));
                            SeriesInfo info = new SeriesInfo();
                            info.LegendName = StockCodeNameDict[key];
                            info.FiledName = key;
                            info.Visible = true;
                            // Series indexes follow the column count and stop at 5: the first
                            // block gives 2 columns and Index 1, and from the sixth block on (7 or
                            // more columns) every series gets 5.
                            info.Index = dataTable.Columns.Count > 6 ? 5 : dataTable.Columns.Count - 1;
                            info.ChartType = ChartType.Line;
                            seriesInfoList.Add(info);
                        }
                    }
                }
                else
                {
                    if (IndicatorList != null)
                    {
                        foreach (IndicatorEntity entity in IndicatorList)
                        {
                            // In this style each indicator becomes a series, named by its
                            // CustomerId text, matching the names DeleteItem removes.
                            dataTable.Columns.Add(entity.CustomerId.ToString(), typeof(double));
                            SeriesInfo info = new SeriesInfo();
                            info.LegendName = entity.CategoryName;
                            info.FiledName = entity.CustomerId.ToString();
                            info.Visible = true;
                            info.Index = dataTable.Columns.Count > 6 ? 5 : dataTable.Columns.Count - 1;
                            info.ChartType = ChartType.Line;
                            seriesInfoList.Add(info);
                        }
                    }
                }
                // Without a subscriber the columns are rebuilt but no rows are loaded and nothing
                // is drawn.
                if (FillChartData == null) return;
                // The subscriber fills the rows for the picked item, keyed by the column names set
                // above.
                FillChartData(indListControl.SelectedItem.Tag,dataTable);
                // Drawing runs through Invoke on the parent control's thread, since emChart.Chart
                // is a control hosted there.
                ParentControl.Invoke(new DrawSequenceChartDelegate(DrawSequenceChart), new object[] { seriesInfoList });
            }
            catch (Exception ex)
            {
                // Errors are logged with a prefix and the previous chart stays as it was.
                LogUtility.LogTableMessage("板块时序数据：" + ex.Message + ex.StackTrace);
                return;
            }
        }
        /// <summary>
        /// 给缓存表中的价格和行业排名列赋值
        /// </summary>
        public delegate void FillChartDataHandler(object obj, DataTable dataTable);
        public event FillChartDataHandler FillChartData;
        private void DrawSequenceChart(List<SeriesInfo> seriesInfoList)
        {
            // Making the chart visible here ties visibility to the first successful draw.
            emChart.Chart.Visible = true;
            emChart.SeriesInfoList = seriesInfoList;
            emChart.DrawChart();
        }
        private delegate void DrawSequenceChartDelegate(List<SeriesInfo> seriesInfoList);
        private void indListControl_SelectedItemChanged(Item item)
        {
            DrawChart();
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The splitter is a 5-pixel strip one pixel below the top edge, or zero high when the
            // area has no height.
            if (hSplit != null) hSplit.ClientRectangle = new Rectangle(Left, Top + 1, this.Width, this.Height <= 0 ? 0 : 5);
            if (emChart != null)
            {
                // Invoke runs synchronously, so the chart's new bounds are in place before the
                // picker layout below reads them.
                if (ParentControl != null) ParentControl.Invoke(new SetEmchartClient(SetEmChartClient));
            }
            // The picker fills the space to the right of the chart, one pixel past its right edge,
            // with the same top and height.
            indListControl.ClientRectangle = new Rectangle(Left + emChart.Chart.Width + 1, emChart.Chart.Top, Width - emChart.Chart.Width - 1, emChart.Chart.Height);
            this.InvalidateRegion(this);
        }

        public delegate void SetEmchartClient();

        public void SetEmChartClient()
        {
            emChart.Chart.Location = new Point(Left + 1, hSplit.Bottom + 1);
            // The chart leaves 200 pixels on the right for the picker. Its height is the area
            // below the splitter less two pixels, for example 300 - 5 - 2 = 293.
            emChart.Chart.Size = new Size(this.Width - 200, Height <= 0 ? 0 : Height - hSplit.Height - 2);
        }

        public override void Dispose()
        {
            try
            {
                // Exceptions during teardown are swallowed. Fields are set to null so this object
                // no longer keeps the chart, table and lists alive.
                base.Dispose();
                hSplit = null;
                dataTable = null;
                indListControl = null;
                StockCodeNameDict = null;
                if (emChart != null)
                {
                    // Only the hosted chart control is disposed here; it was added to
                    // ParentControl's controls in the constructor.
                    emChart.Chart.Dispose();
                    emChart = null;
                }
                if (this.IndicatorList != null)
                {
                    this.IndicatorList.Clear();
                    this.IndicatorList.TrimExcess();
                    this.IndicatorList = null;
                }
                if (indItemList != null)
                {
                    indItemList.Clear();
                    indItemList.TrimExcess();
                    indItemList = null;
                }
            }
            catch 
            {
            }
        }
    }
}
