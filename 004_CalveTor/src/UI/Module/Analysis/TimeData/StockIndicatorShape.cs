/*
 * Shows a chart that compares checked numeric indicators across a set of securities, with a
 * checkbox list of indicators and a button bar on the right, a split bar on top and a right-click
 * menu that exports the chart image. All values live in one DataTable: column 0, "stock", holds
 * display names, and each further double column is named indicator id, underscore, column number.
 * Each row is kept in dict under its security code, and each list item is kept in dictIndicator
 * under the same name as its column. Checking an item takes a free color index from
 * leftColorIndexList, adds a SeriesInfo and a column, then fills values for every known row;
 * unchecking returns the index and drops both. Redraws go through Refresh, which runs DrawChart on
 * the parent control's thread, and column fills by indicator name wait until the owner clears
 * IsFirst.
 */
using System;
using System.Collections.Generic;
using CalveTor.UI.Base;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.UI.CommonChart;
using EmChart;
using EmChart.ChartControl;
using System.Data;
using CalveTor.UI.Controls.BC;
using System.Diagnostics;
using EmCore.Utils;
using CalveTor.UI.Controls;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore.IndexMgr;
using CalveTor.Data.DataCore;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.TimeData
{
    /// <summary>
    /// Drawn parts are registered in the Charts collection inherited from ChartBase, while the
    /// EmChart control is a real child of ParentControl, so its position is set separately in
    /// SetEmChartClient.
    /// </summary>
    public class StockIndicatorShape : ChartBase
    {
        /// <summary>
        /// 折线图 
        /// </summary>
        private ListControlChart listControlChart;
        /// <summary>
        /// 分割横坐标
        /// </summary>
        private HSplit hSplit = null;
        /// <summary>
        /// 绘图控件
        /// </summary>
        private EmChart.ChartControl.EmChart emChart = null;
        /// <summary>
        /// 图形菜单
        /// </summary>
        private ChartBarManage chartBarManage;
        /// <summary>
        /// 数据源
        /// </summary>
        private DataTable dataTable = null;
        /// <summary>
        /// 数据序列
        /// </summary>
        private List<SeriesInfo> seriesInfoList = null;
        private bool isMax = false;
        /// <summary>
        /// Indicator entries shown in the checkbox list; their Checked flags decide which series
        /// exist, and the list control is given this list again after each change.
        /// </summary>
        private List<Item> itemList = null;
        /// <summary>
        /// DPI-scaled width reserved on the right for the button bar and the list; the chart takes
        /// the remaining width.
        /// </summary>
        private int listBoxWidth;
        /// <summary>
        /// Width of the grey frame drawn around the chart area in DrawBackground; OnSizeChanged and
        /// SetEmChartClient each declare a local pad that hides this one.
        /// </summary>
        private const int pad = 6;
        /// <summary>
        /// Chart type given to each new series and reapplied to all of them by SetChartType; it
        /// starts as category bars, and restore returns it to that.
        /// </summary>
        private ChartType cType = ChartType.CategoryBar;
        /// <summary>
        /// Set after the axis dialog when any series is on the second Y axis; new series are
        /// created with this value so they join that axis.
        /// </summary>
        private bool isY2Axis;
        /// <summary>
        /// Pool of free color indexes 0 to 5. Taking the smallest for each new series and returning
        /// it on delete gives at most six series distinct colors, matching the six-item check
        /// limit.
        /// </summary>
        private List<int> leftColorIndexList = null;
        /// <summary>
        /// Maps a security code to its DataTable row; it blocks duplicate rows and lets deletion
        /// find a row without scanning the table.
        /// </summary>
        private Dictionary<string, DataRow> dict = null;
        /// <summary>
        /// Maps a column name (id_column) to its list item; it rejects repeated AddIndicator calls
        /// and lets UpdateRowData find an indicator's unit value by id prefix.
        /// </summary>
        private Dictionary<string, Item> dictIndicator = null;

        /// <summary>
        /// Menu with a single export entry, opened by Chart_MouseDown.
        /// </summary>
        private DropContextMenu rightMenu;
        /// <summary>
        /// 浏览器模式
        /// </summary>
        private BrowserType browserMode = BrowserType.STOCK;

        /// <summary>
        /// Every collection must exist before IniAll runs, because IniEmChart hands seriesInfoList
        /// and dataTable to the chart and IniAll adds the stock column to the table.
        /// </summary>
        public StockIndicatorShape(Control pControl, BrowserType _browserMode)
        {
            this.listBoxWidth = DPIHelper.Instance.GetDPIValue(200);
            this.ParentControl = pControl;
            this.browserMode = _browserMode;
            dataTable = new DataTable();
            dict = new Dictionary<string, DataRow>();
            dictIndicator = new Dictionary<string, Item>();
            // Six indexes, one for each series the chart may show at once.
            leftColorIndexList = new List<int>()
            {
                 0,1,2,3,4,5
            };
            this.seriesInfoList = new List<SeriesInfo>();
            itemList = new List<Item>();

            // Starts true, so FillData by indicator name does nothing until the owner sets this to
            // false.
            IsFirst = true;
            IniAll();
        }

        /// <summary>
        /// Order matters here: the stock column becomes column 0 before any indicator column
        /// exists, because the fill and delete loops start at index 1 and FillData writes the name
        /// into index 0. The list and the button bar are built before the chart, and the menu after
        /// it.
        /// </summary>
        private void IniAll()
        {
            hSplit = new HSplit();
            hSplit.BottomLine = true;
            hSplit.ParentControl = ParentControl;
            Charts.Add(hSplit);
            // Column 0 holds each row's display name and is also the X axis category field set in
            // IniEmChart.
            dataTable.Columns.Add("stock", typeof(string));
            IniListBox();
            chartBarManage = new ChartBarManage(ParentControl);
            chartBarManage.ButtonClick += new ChartBarManage.ButtonClickHnader(chartBarManage_ButtonClick);
            chartBarManage.IsDrawTopLine = false;
            chartBarManage.IsDrawRightLine = false;
            chartBarManage.ShowCloseButton = true;
            Charts.Add(chartBarManage);
            IniEmChart();
            IniContextMenu();
            this.VisibleChanged += new EventHandler(StockIndicatorShape_VisibleChanged);
        }

        /// <summary>
        /// 显隐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void StockIndicatorShape_VisibleChanged(object sender, EventArgs e)
        {
            // Invoke runs SetVisible on the thread that owns the chart control and waits for it,
            // so the real control's Visible follows this shape's Visible.
            if (emChart != null)
                if (emChart.Chart != null)
                    emChart.Chart.Invoke(new SetVisibleHandler(SetVisible));
        }

        private delegate void SetVisibleHandler();

        /// <summary>
        /// 显隐
        /// </summary>
        private void SetVisible()
        {
            if (emChart != null)
                if (emChart.Chart != null)
                    emChart.Chart.Visible = this.Visible;
        }

        #region 初始化

        /// <summary>
        /// Builds the checkbox list of indicators; each user toggle reaches
        /// listControlChart_CheckedChanged.
        /// </summary>
        private void IniListBox()
        {
            listControlChart = new ListControlChart(ParentControl);
            listControlChart.IsDrawBottomBorder = false;
            listControlChart.IsDrawTopBorder = false;
            listControlChart.IsDrawRightBorder = false;
            listControlChart.ListBoxsType = ListControlChart.ListBoxType.CheckBox;
            listControlChart.CheckedChanged += new ListControlChart.CheckedChangedHandler(listControlChart_CheckedChanged);
            Charts.Add(listControlChart);
        }

        /// <summary>
        /// Creates the chart hidden until SetVisible shows it with this shape. X values are
        /// categories taken from the stock column, and the fund-style browser modes get a larger
        /// DPI-scaled label area and a smaller font for the X axis labels.
        /// </summary>
        private void IniEmChart()
        {
            emChart = new EmChart.ChartControl.EmChart();
            emChart.Chart.Visible = false;
            emChart.LegendPos = LegendPos.Bottom;
            emChart.XAxisType = AxisType.Category;
            emChart.ShowY2ZeroLine = false;
            emChart.SeriesInfoList = seriesInfoList;
            emChart.DataTable = dataTable;
            emChart.XAxisFiledName = "stock";
            // DrawBackground tests the same seven fund-style modes to choose its note text, so
            // both lists must change together.
            if (browserMode == BrowserType.FUND || browserMode == BrowserType.Pensions || browserMode == BrowserType.InsuranceFinancial || browserMode == BrowserType.BrokerageFinancial || browserMode == BrowserType.SunshinePrivate || browserMode == BrowserType.TrustFinancial || browserMode == BrowserType.BankFinancial)
            {
                emChart.XAxisLayoutArea = new SizeF(DPIHelper.Instance.GetDPIValue(100), DPIHelper.Instance.GetDPIValue(62));
                emChart.XAxisLayoutFontSize = 8;
            }
             emChart.SetAllParamsFontColor(ColorThemeManager.CurrentColorTheme.Color_73_73_73);
            emChart.Chart.MouseDown += new MouseEventHandler(Chart_MouseDown);
            // The chart is a real child control of ParentControl, so SetEmChartClient positions it
            // and Dispose removes it from the parent.
            ParentControl.Controls.Add(emChart.Chart);
        }

        private void Chart_MouseDown(Object sender, MouseEventArgs e)
        {
            // Only the right button opens the menu; the point is this shape's Left and Top plus
            // the mouse position inside the chart control.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                rightMenu.Show(ParentControl, new Point(this.Left + e.Location.X, this.Top + e.Location.Y), "");
            }
        }

        #region 右键
        /// <summary>
        /// 初始化右键菜单
        /// </summary>
        private void IniContextMenu()
        {
            List<Item> tempItemList = new List<Item>();
            #region

            Item item = new Item()
            {
                ItemText = "导出图像",
                Name = "pic",
                Item_Type = Item.ItemType.Text
            };
            tempItemList.Add(item);
            #endregion

            rightMenu = new DropContextMenu();
            rightMenu.IsDrawTopLine = true;
            rightMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            // Menu height is the item count times the first item's height, plus three pixels; with
            // the single export item that is one item height plus three.
            int height = tempItemList.Count * tempItemList[0].ItemHeight + 3;
            rightMenu.Size = new Size(DPIHelper.Instance.GetDPIValue(98), height);
            rightMenu.ItemList = tempItemList;
            rightMenu.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(rightMenu_SelectedItemChanged);
        }

        /// <summary>
        /// 右键菜单事件
        /// </summary>
        /// <param name="item"></param>
        void rightMenu_SelectedItemChanged(Item item)
        {
            // Any selection runs the export because the menu holds only the export item; the item
            // argument is not inspected. Cancelling the dialog does nothing.
            try
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Image Files|*.jpg;*.jpeg;*.jpe";
                dialog.FileName = "显示图像.jpg";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    if (!string.IsNullOrEmpty(dialog.FileName))
                    {
                        // The inner try logs save or launch failures under its own export message,
                        // so those failures do not reach the outer handler.
                        try
                        {
                            // GetImage renders the current chart, the image is saved under the
                            // chosen path, and that same path is then started as a process so the
                            // saved file opens.
                            Image inputpic = emChart.GetImage();
                            inputpic.Save(dialog.FileName);
                            Process p = new Process();
                            //设置要启动的应用程序
                            p.StartInfo.FileName = dialog.FileName;
                            //设置启动的参数(显示当前图片目录)
                            p.StartInfo.Arguments = "rundll32.exe C://WINDOWS//system32//shimgvw.dll,ImageView_Fullscreen";
                            p.Start();

                        }
                        catch (Exception exx)
                        {
                            LogUtility.LogTableMessage("显示图像导出失败：" + exx.Message + exx.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while building or showing the dialog are logged here.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 最大化
        /// </summary>
        public bool IsMax
        {
            get
            {
                // The maximize state lives in the button bar; ReSet clears it.
                return chartBarManage.IsMax;
            }
        }

        /// <summary>
        /// 第一次加载
        /// </summary>
        public bool IsFirst { get; set; }

        #region 绘制

        /// <summary>
        /// 绘制边框
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            // Paints a grey frame pad pixels wide on the left, top, right and bottom below the
            // split bar, then a usage note under the chart and the six-indicator note under the
            // list. With pad 6 and the split bar ending at y, the top strip runs from Left+6 to
            // Right and is 6 high, so the chart area starts at y+6.
            base.DrawBackground(graphics);
            //绘制边框
            if (Height < 0) return;
            int y = hSplit.Bottom;
            Rectangle rectangle = new Rectangle(Left, y, pad, Height);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rectangle);
            graphics.DrawLine(PenManager.Pen_171_171_171, rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom);
            rectangle = new Rectangle(Left + pad, y, Width - pad, pad);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rectangle);
            graphics.DrawLine(PenManager.Pen_171_171_171, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Bottom);
            rectangle = new Rectangle(Right - pad, y + pad, pad, Height - pad);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rectangle);
            rectangle = new Rectangle(Left + pad, Bottom - pad, Width - 2 * pad, pad);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rectangle);
            graphics.DrawLine(PenManager.Pen_171_171_171, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);

            // This is the default note for stock mode. The fund-style modes switch to a note that
            // suggests at most 13 securities, and combination mode to one about portfolios.
            string note = "注：可以通过证券的勾选状态来增减展示的股票，为了图形的展示效果，建议不要选择超过50只股票。";
            if (browserMode == BrowserType.FUND || browserMode == BrowserType.Pensions || browserMode == BrowserType.InsuranceFinancial || browserMode == BrowserType.BrokerageFinancial || browserMode == BrowserType.SunshinePrivate || browserMode == BrowserType.TrustFinancial || browserMode == BrowserType.BankFinancial)
            {
                note = "注：可以通过证券的勾选状态来增减展示的证券，为了图形和证券名称的展示效果，建议不要选择超过13只证券。";
            }
            else if (browserMode == BrowserType.Combination)
            {
                note = "注：可以通过组合的勾选状态来增减展示的组合，为了图形的展示效果，建议不要选择超过50个组合。";
            }

            // The note sits 24 scaled pixels above the bottom, starts 12 pixels inside the chart's
            // left edge and is as wide as the chart.
            Rectangle rtNote = new Rectangle(emChart.Chart.Left + 12, Bottom - DPIHelper.Instance.GetDPIValue(24), emChart.Chart.Width, DPIHelper.Instance.GetDPIValue(20));

            graphics.DrawString(note, Table.FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_68_68_68, rtNote, Table.FontHelper.GetStringFormat(Table.FontHelper.Anthor.Left));

            // The strip just below the list is filled with the list's own background so the
            // six-indicator note reads as part of the list panel; its text uses the chart note's
            // Top so both notes line up.
            Rectangle rtNoteAdjust = new Rectangle(this.listControlChart.ClientRectangle.Left, this.listControlChart.ClientRectangle.Bottom + 1, this.listControlChart.ClientRectangle.Width, DPIHelper.Instance.GetDPIValue(18));

            graphics.FillRectangle(this.listControlChart.BackgroundBrush, rtNoteAdjust);

            Rectangle rtNoteAdjustFont = new Rectangle(rtNoteAdjust.Left + 2, rtNote.Top, rtNoteAdjust.Width, rtNoteAdjust.Height);

            graphics.DrawString("注：图上最多同时展示6个指标", Table.FontHelper.GetCurrentFont(false, true, false), this.listControlChart.FontBrush, rtNoteAdjustFont, Table.FontHelper.GetStringFormat(Table.FontHelper.Anthor.Left));

            //绘制右部区域的边框
            graphics.DrawLine(this.listControlChart.BorderPen, rtNoteAdjust.Left, rtNoteAdjust.Top, rtNoteAdjust.Left, Bottom - pad);
            // The right frame line runs from the top of the frame to pad above the bottom.
            graphics.DrawLine(PenManager.Pen_171_171_171, Right - pad, y + pad, Right - pad, Bottom - pad);
        }

        /// <summary>
        /// 绘制图形控件
        /// </summary>
        private void DrawChart()
        {
            try
            {
                // Draws only when the shape has height; exceptions from the chart are swallowed,
                // so they do not travel back through Refresh's Invoke.
                if (Height > 0) emChart.DrawChart();
            }
            catch
            {
            }
        }

        #endregion

        #region 数据源
        /// <summary>
        /// 删除序列信息
        /// </summary>
        /// <param name="filedName"></param>
        private void DeleteSeriesInfo(string filedName)
        {
            //删除图形序列信息
            for (int i = 0; i < seriesInfoList.Count; i++)
            {
                // A matching series hands its color index back to the pool unless the index is
                // already there, so the next checked item can reuse it. Decrementing i after
                // RemoveAt makes the loop also examine the element that shifts into position i.
                if (seriesInfoList[i].FiledName == filedName)
                {
                    if (!leftColorIndexList.Contains(seriesInfoList[i].Index)) leftColorIndexList.Add(seriesInfoList[i].Index);
                    seriesInfoList.RemoveAt(i);
                    i--;
                }
            }

            //删除数据表中列
            for (int j = 1; j < dataTable.Columns.Count; j++)
            {
                // The scan starts at 1, so the stock name column is never removed.
                if (dataTable.Columns[j].ColumnName == filedName)
                {
                    dataTable.Columns.RemoveAt(j);
                    j--;
                }
            }
        }

        /// <summary>
        /// 序列线 图表 数据信息
        /// </summary>
        /// <param name="item"></param>
        /// <param name="colorIndex"></param>
        /// <param name="isY2Axis"></param>
        private void CreateSequenceLine(Item item, int colorIndex, bool isY2Axis = false)
        {
            #region SeriesInfo
            // The series Index is the color index taken from the pool. FiledName and the new
            // column both use item.Name, which ties the series to its column; DeleteSeriesInfo and
            // UpdateIndicator match on that name.
            SeriesInfo seriesInfo = new SeriesInfo();                   
            seriesInfo.LegendName = item.ItemText;
            seriesInfo.FiledName = item.Name;
            seriesInfo.Visible = true;
            seriesInfo.Index = colorIndex;
            seriesInfo.ChartType = cType;
            seriesInfo.IsY2Axis = isY2Axis;
            seriesInfoList.Add(seriesInfo);
            #endregion SeriesInfo

            #region Table
            // The column is added only if missing, so rechecking an item whose column still exists
            // adds nothing. Cells in existing rows start as DBNull until a fill writes them.
            if (!dataTable.Columns.Contains(item.Name)) dataTable.Columns.Add(item.Name, typeof(double));
            #endregion Table
        }

        #endregion

        
        /// <summary>
        /// 图形菜单按钮事件
        /// </summary>
        /// <param name="id"></param>
        void chartBarManage_ButtonClick(string id)
        {
            // Button ids come from the button bar. Type and axis changes fall through to one
            // Refresh at the end, while max and close forward the id to the owner through
            // ButtonClick and return without redrawing.
            switch (id)
            {
               
                // Restore moves every series back to the main Y axis, removes the right-axis
                // marker from legend names and goes back to bar charts.
                case "restore":
                    this.isY2Axis = false;
                    this.cType = ChartType.CategoryBar;
                    emChart.ShowY2Axis = false;
                    if (this.seriesInfoList == null) break;
                    foreach (var info in this.seriesInfoList)
                    {
                        info.IsY2Axis = false;
                        if (info.LegendName.Contains("(右轴)")) info.LegendName = info.LegendName.Replace("(右轴)", "");
                    }
                    this.SetChartType(this.cType);
                    break;
                case "line":
                    this.cType = ChartType.CategoryLine;
                    this.SetChartType(this.cType);
                    break;
                case "bar":
                    this.cType = ChartType.CategoryBar;
                    this.SetChartType(this.cType);
                    break;
                case "xy":
                    // The dialog edits the series list. On OK the second Y axis is shown only if
                    // at least one returned series uses it, and isY2Axis makes later series start
                    // on that axis too.
                    SetAxisForm axisForm = new SetAxisForm();
                    axisForm.SeriesInfoList = this.seriesInfoList;
                    if (axisForm.ShowDialog() == DialogResult.OK)
                    {
                        this.seriesInfoList = axisForm.SeriesInfoList;
                        bool hasY2 = false;
                        if (this.seriesInfoList != null)
                        {
                            foreach (var info in this.seriesInfoList)
                            {
                                if (info.IsY2Axis) hasY2 = true;
                            }
                        }
                        this.isY2Axis = hasY2;
                        emChart.ShowY2Axis = hasY2;
                    }
                    break;
                case "max":
                    if (ButtonClick != null) ButtonClick("max");
                    return;
                case "close":
                    // Hides the child chart control before the owner is told to close.
                    if (emChart != null && emChart.Chart != null)
                    {
                        emChart.Chart.Visible = false;
                    }
                    if (ButtonClick != null) ButtonClick("close");
                    return;
            }
            // Reached after restore, line, bar and xy, and also for any id the switch does not
            // list.
            Refresh();
        }

        /// <summary>
        /// 设置图形类型
        /// </summary>
        /// <param name="cType"></param>
        private void SetChartType(ChartType cType)
        {
            // Applies one type to every series; there is nothing to do when the list is empty or
            // released.
            if (this.seriesInfoList == null || this.seriesInfoList.Count == 0) return;
            this.seriesInfoList.ForEach(t => t.ChartType = cType);
        }

        #region listControlChart

        /// <summary>
        /// Called with item.Checked already holding its new state, so the checked count includes
        /// this item; BatchDeleteIndicator sets Checked itself before calling.
        /// </summary>
        private void listControlChart_CheckedChanged(Item item)
        {
            if (item == null || itemList == null) return;
            List<Item> checkedList = itemList.FindAll(t => t.Checked);
            if (checkedList == null) return;
            // A seventh check is undone at once. With six items checked and a seventh ticked the
            // count is 7, so the item is unchecked and the list repainted, and series and colors
            // stay as they were.
            if (checkedList.Count > 6)
            {
                item.Checked = false;
                listControlChart.Refresh();
            }
            else
            {
                if (item.Checked)
                {
                    // Sorting first makes the smallest free index win. After 0, 1 and 2 are taken,
                    // freeing 1 appends it to give [3,4,5,1]; sorting gives [1,3,4,5], so the next
                    // series gets color 1.
                    leftColorIndexList.Sort();
                    if (leftColorIndexList.Count > 0)
                    {
                        int colorIndex = leftColorIndexList[0];
                        leftColorIndexList.Remove(colorIndex);
                        this.CreateSequenceLine(item, colorIndex, isY2Axis);
                    }
                    // Values are fetched only for this item's column, across all known rows.
                    // FillData returns at once while IsFirst is true or while there are no rows.
                    FillData(new List<string>() { item.Name });
                }
                else
                {
                    // Unchecking drops the series and its column, so a later recheck recreates the
                    // column and fetches the values again.
                    DeleteSeriesInfo(item.Name);
                }
                Refresh();
            }
        }

        /// <summary>
        /// Fills the column of the first checked item, which AddIndicator checks when it adds to a
        /// list with nothing checked. FillData still returns at once while IsFirst is true, so the
        /// owner must clear IsFirst before calling this.
        /// </summary>
        public void FirstLoadData()
        {
            try
            {
                if (itemList == null || itemList.Count == 0) return;
                //默认
                Item firstItem = itemList.Find(t => t.Checked);
                if (firstItem == null) return;
                listControlChart.Update();
                FillData(new List<string>() { firstItem.Name });
                Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        public void ReSet()
        {
            // Clears the maximize state held by the button bar.
            chartBarManage.IsMax = false;
        }

        #region 添加指标

        /// <summary>
        /// Character and date columns are skipped, so only other data types become items. The key
        /// joins IndicatorId and ColumnNumber with an underscore: id 1203 in column 5 gives
        /// "1203_5". With isFromUpdatePara set, an existing item in the same column is renamed in
        /// place by UpdateIndicator; without it, a repeated key is ignored.
        /// </summary>
        public void AddIndicator(CyviRa col, bool isFromUpdatePara)
        {
            try
            {
                if (col.DataType == DataType.Character || col.DataType == DataType.Date) return;
                string indIdNo = col.IndicatorId.ToString() + "_" + col.ColumnNumber.ToString();
                if (isFromUpdatePara)
                {
                    // Items are matched by column number because the item's name may still hold a
                    // different indicator id, which UpdateIndicator then replaces.
                    Item itemExist = itemList.Find(t => t.Id == col.ColumnNumber);
                    if (itemExist != null)
                    {
                        UpdateIndicator(itemExist, col);
                        return;
                    }
                }
                else
                {
                    if (dictIndicator.ContainsKey(indIdNo)) return;
                }

                if (itemList == null) itemList = new List<Item>();
                // This is read before the new item is added, so when nothing is checked yet the
                // new indicator becomes the checked and charted one.
                bool listCheckIsNull = itemList.Find(r => r.Checked) == null;
                //添加到下拉列表
                Item item = new Item();
                item.Id = col.ColumnNumber;
                item.Item_Type = Item.ItemType.Text;
                item.Name = indIdNo;
                item.ItemText = col.Header;
                // UpdateRowData reads Tag back with a double cast, which succeeds only if the
                // stored value is a boxed double.
                item.Tag = col.UnitValue;
                itemList.Add(item);
                listControlChart.ItemList = itemList;
                dictIndicator[indIdNo] = item;
                //表格上自增加的新列，第一次为默认勾选第一个,默认加上折线图
                if (listCheckIsNull)
                {
                    // Checks the newly added item and builds its series from the same item.
                    item.Checked = true;
                    // Same smallest-free-index rule as a manual check. No row values are fetched
                    // here, so the column stays DBNull until FirstLoadData or UpdateData fills it.
                    leftColorIndexList.Sort();
                    int colorIndex = leftColorIndexList[0];
                    leftColorIndexList.Remove(colorIndex);
                    this.CreateSequenceLine(item, colorIndex, isY2Axis);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the old key from the id part of the item's current name and the column number.
        /// It then renames the list item, its dictionary entry, any series and the table column to
        /// the new key so all four stay matched. Item "1203_5" updated with IndicatorId 1310
        /// becomes "1310_5" in each place.
        /// </summary>
        private void UpdateIndicator(Item itemExist, CyviRa col)
        {
            int indicatorId = 0;
            int.TryParse(GetId(itemExist.Name), out indicatorId);
            string oldIdNo = indicatorId.ToString() + "_" + col.ColumnNumber.ToString();
            string indIdNo = col.IndicatorId.ToString() + "_" + col.ColumnNumber.ToString();
            itemExist.Name = indIdNo;
            itemExist.ItemText = col.Header;
            // The item is stored under the new key only when the old key was present.
            if (dictIndicator.ContainsKey(oldIdNo))
            {
                dictIndicator.Remove(oldIdNo);
                dictIndicator[indIdNo] = itemExist;
            }
            foreach (SeriesInfo seriesInfo in this.seriesInfoList)
            {
                if (seriesInfo.FiledName == oldIdNo)
                {
                    seriesInfo.FiledName = indIdNo;
                }
            }
            // Renaming the column keeps its cell values, so the old data stays under the new name
            // until the next fill.
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                if (dataColumn.ColumnName == oldIdNo)
                {
                    dataColumn.ColumnName = indIdNo;
                }
            }
        }

        #endregion

        /// <summary>
        /// 批量删除指标
        /// </summary>
        /// <param name="dictColNoIndId"></param>
        public void BatchDeleteIndicator(Dictionary<int, int> dictColNoIndId)
        {
            // Keys are column numbers matched against item Id; the dictionary's values are not
            // read. For each key, the first item in that column is removed, together with its
            // dictionary entry, its series and its table column.
            try
            {
                bool flag = false;
                foreach (int colNo in dictColNoIndId.Keys)
                {
                    string temp = "";
                    for (int j = 0; j < itemList.Count; j++)
                    {
                        if (itemList[j].Id == colNo)
                        {
                            // flag notes that a displayed series was removed, which is the only
                            // case that needs a redraw at the end.
                            if (itemList[j].Checked) flag = true;
                            temp = itemList[j].Name;
                            itemList.RemoveAt(j);
                            listControlChart.ItemList = itemList;
                            break;
                        }
                    }
                    if (dictIndicator.ContainsKey(temp)) dictIndicator.Remove(temp);
                    DeleteSeriesInfo(temp);
                }
                //当没有指标被选中的时候默认选择第一个
                if (itemList != null && itemList.Count > 0)
                {
                    // If the removal left nothing checked, the first remaining item is checked and
                    // passed through the normal check handler. That handler creates its series,
                    // fetches its values and refreshes, so the early return skips a second
                    // Refresh.
                    Item selectedItem = itemList.Find(t => t.Checked);
                    if (selectedItem == null)
                    {
                        Item firstItem = itemList[0];
                        firstItem.Checked = true;
                        listControlChart_CheckedChanged(firstItem);
                        return;
                    }
                }

                if (flag) Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        #region 改变表格中的数据源

        /// <summary>
        /// 批量增加行
        /// </summary>
        /// <param name="codeAndNameDict"></param>
        public void BatchAddRow(Dictionary<string, string> codeAndNameDict)
        {
            try
            {
                // Keys are security codes and values are display names; only codes not yet present
                // add rows, and the chart refreshes only if at least one row was added.
                bool isSuccess = FillData(codeAndNameDict);
                if (isSuccess) Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        public void DeleteStock(string stockCode)
        {
            try
            {
                // Unknown codes are ignored. The row is removed through the reference kept in
                // dict, and then the mapping itself is removed.
                if (!dict.ContainsKey(stockCode)) return;
                dataTable.Rows.Remove(dict[stockCode]);
                dict.Remove(stockCode);
                Refresh();
            }
            catch (Exception exx)
            {
                LogUtility.LogTableMessage(exx.Message + exx.StackTrace);
            }
        }

        public void BatchDeleteStock(List<string> stockCodeList)
        {
            try
            {
                // Codes that are not present are skipped, and the chart redraws once after the
                // loop, only if some code was removed.
                bool isSuccess = false;
                foreach (string code in stockCodeList)
                {
                    if (!dict.ContainsKey(code)) continue;
                    dataTable.Rows.Remove(dict[code]);
                    dict.Remove(code);
                    isSuccess = true;
                }
                if (isSuccess) Refresh();
            }
            catch (Exception exx)
            {
                LogUtility.LogTableMessage(exx.Message + exx.StackTrace);
            }

        }

        public void ClearStock()
        {
            // Empties the rows and the code map but keeps the indicator columns and series, and
            // does not redraw.
            bool isSuccess = dict.Count > 0 && dictIndicator.Count > 0;
            dataTable.Rows.Clear();
            dict.Clear();
        }
        //把证券信息写入到数据表中
        private bool FillData(Dictionary<string, string> codeAndNameDict)
        {
            // New codes become rows with the name in column 0. Then each indicator column whose
            // name starts with a numeric id is filled for just those new codes; this overload
            // ignores IsFirst. With columns stock, "1203_5" and "88_7", adding codes A and B
            // fetches id 1203 into column 1 and id 88 into column 2, each for A and B.
            List<string> stockCodeList = new List<string>(0);
            foreach (string code in codeAndNameDict.Keys)
            {
                // A code that already has a row is skipped, which keeps one row per code.
                if (dict.ContainsKey(code)) continue;
                DataRow dataRow = dataTable.NewRow();
                dataRow[0] = codeAndNameDict[code];
                dict[code] = dataRow;
                dataTable.Rows.Add(dataRow);
                stockCodeList.Add(code);
            }
            if (stockCodeList.Count > 0)
            {
                for (int i = 1; i < dataTable.Columns.Count; i++)
                {
                    int indicatorId = 0;
                    string temp = GetId(dataTable.Columns[i].ColumnName);
                    if (int.TryParse(temp, out indicatorId))
                    {
                        UpdateRowData(indicatorId, stockCodeList, i);
                    }
                }
            }
            // True only when a row was added, which BatchAddRow uses to decide whether to refresh.
            return stockCodeList.Count > 0;
        }

        private void FillData(List<string> indIdAndColNoList)
        {
            // Refills the named indicator columns for every known row, skipping names that are not
            // columns. It does nothing when there are no rows or while IsFirst is set, and it
            // refreshes only when some column was filled.
            if (dict.Count == 0 || this.IsFirst) return;
            bool flag = false;
            // Every row's code is passed on, so each selected column is fetched again for all
            // securities.
            List<string> stockCodeList = new List<string>(dict.Count);
            foreach (string code in dict.Keys)
            {
                stockCodeList.Add(code);
            }
            for (int i = 1; i < dataTable.Columns.Count; i++)
            {
                string tableColname = dataTable.Columns[i].ColumnName;
                if (!indIdAndColNoList.Contains(tableColname)) continue;
                int indicatorId = 0;
                string temp = GetId(tableColname);
                if (int.TryParse(temp, out indicatorId))
                {
                    flag = true;
                    UpdateRowData(indicatorId, stockCodeList, i);
                }
            }
            if (flag) Refresh();
        }

        private string GetId(string name)
        {
            // Returns the text before the first underscore, or the whole name when there is none:
            // "1203_5" gives "1203", and "stock" gives "stock", which callers then fail to parse
            // and skip. Because empty entries are removed, "_5" gives "5".
            string indId = name;
            if (indId.Contains("_"))
            {
                string[] strs = indId.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                indId = strs[0];
            }
            return indId;
        }
        //将接收到的数据绑定到数据表中
        private void UpdateRowData(int indicatorId, List<string> stockCodeList, int colIndex)
        {
            try
            {
                // Returns when colIndex is negative or past the last column, or when the table has
                // no rows.
                if (!(colIndex >= 0 && dataTable.Rows.Count != 0) || colIndex > dataTable.Columns.Count - 1) return;
                // Looks up the indicator by id. The branches below split between indicators
                // without CustomIndicator, which are fetched as doubles by code, and those with
                // it, which are fetched by stock code plus CustomerId.
                IndicatorEntity col = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, false);
                double unitValue = 1;
                foreach (string key in dictIndicator.Keys)
                {
                    // The trailing underscore keeps id 12 from matching the key "123_4"; when one
                    // indicator has several columns, the first matching key gives the unit value.
                    if (key.StartsWith(indicatorId.ToString() + "_"))
                    {
                        unitValue = (double)dictIndicator[key].Tag;
                        break;
                    }
                }
                if (col.CustomIndicator == null)
                {
                    foreach (string stockCode in stockCodeList)
                    {
                        if (!dict.ContainsKey(stockCode)) continue;
                        DataRow dataRow = dict[stockCode];
                        // Rows that lack this column index are skipped.
                        if (colIndex >= dataRow.ItemArray.Length)
                        {
                            continue;
                        }
                        // isShowFib is checked only when the owner-set stockEntityDict holds the
                        // code; otherwise it stays false.
                        bool isShowFib = false;
                        if (this.stockEntityDict != null && this.stockEntityDict.ContainsKey(stockCode))
                        {
                            isShowFib = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, this.stockEntityDict[stockCode]);
                        }
                        double indicatorData = DataCore.CreateInstance().GetIndicatorDoubleValueEx(stockCode, col);
                        if (dict.ContainsKey(stockCode))
                        {
                            // double.MinValue marks a missing value and, like a true isShowFib,
                            // leaves the cell as DBNull. Other values are rounded to four places,
                            // so 3.14159265 becomes 3.1416.
                            if (indicatorData == double.MinValue || isShowFib) dict[stockCode][colIndex] = DBNull.Value;
                            else dict[stockCode][colIndex] = Math.Round(indicatorData, 4);
                        }
                    }
                }
                else
                {
                    // designator is true when the unit value is 0 or 1, and it is passed to the
                    // value formatter.
                    bool designator = col.UnitValue == 1 || col.UnitValue == 0;
                    bool isDouble = CustomerIndicatorDataHelper.Intance.IsDouble(col.IndDataType);
                    if (isDouble)
                    {
                        foreach (string stockCode in stockCodeList)
                        {
                            if (!dict.ContainsKey(stockCode)) continue;
                            DataRow dataRow = dict[stockCode];
                            if (colIndex >= dataRow.ItemArray.Length)
                            {
                                continue;
                            }

                            // The lookup key is the stock code followed directly by CustomerId,
                            // with no separator.
                            string key = stockCode + col.CustomerId;
                            double val = DataCore.CreateInstance().GetCustomerIndicatorValueByKey(this.browserMode, key, false);
                            bool isShowFib = false;
                            if (this.stockEntityDict != null && this.stockEntityDict.ContainsKey(stockCode))
                            {
                                isShowFib = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, this.stockEntityDict[stockCode]);
                            }
                            if (col.IndDataType == DataType.Boolean)
                            {
                                dataRow[colIndex] = val == 1 ? "是" : "否";
                            }
                            else
                            {
                                // A missing value leaves whatever the cell held before.
                                if (val == double.MinValue) continue;
                                dataRow[colIndex] = isShowFib ? "" : DataCore.CreateInstance().GetIndicatorFormatValue(this.browserMode, col.IndDataType, val, designator, true);

                            }
                        }
                    }
                    else
                    {
                        foreach (string stockCode in stockCodeList)
                        {
                            if (!dict.ContainsKey(stockCode)) continue;
                            DataRow dataRow = dict[stockCode];
                            if (colIndex >= dataRow.ItemArray.Length)
                            {
                                continue;
                            }
                            string key = stockCode + col.CustomerId;
                            // Non-double custom indicators take their value from the string lookup
                            // with the same code-plus-CustomerId key.
                            dataRow[colIndex] = DataCore.CreateInstance().GetCustomerStringIndicatorValueKey(key);
                        }
                    }
                }
            }
            catch (Exception exx)
            {
                LogUtility.LogTableMessage("数据中心：UpdateRowData: " + exx.Message + exx.StackTrace);
            }
        }

        /// <summary>
        /// 轮询刷新
        /// </summary>
        public void UpdateData()
        {
            // Polling entry point. It does nothing while the shape has no height, collects the
            // distinct names of checked items and refills those columns for all rows through
            // FillData, which also applies IsFirst and refreshes.
            if (Height <= 0) return;
            List<string> hadCommionAndFibbenList = new List<string>();
            foreach (Item item in itemList)
            {
                if (!item.Checked) continue;
                if (hadCommionAndFibbenList.Contains(item.Name))
                {
                    continue;
                }
                hadCommionAndFibbenList.Add(item.Name);
            }
            if (hadCommionAndFibbenList.Count == 0) return;
            FillData(hadCommionAndFibbenList);
        }
        #endregion

        /// <summary>
        /// 绘制
        /// </summary>
        public void Refresh()
        {
            try
            {
                // Drawing runs on the parent control's thread and is skipped until that control
                // has a handle, since Invoke needs a window handle.
                if (ParentControl.IsHandleCreated) ParentControl.Invoke(new DrawSequenceChartDelegate(DrawChart));
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        private delegate void DrawSequenceChartDelegate();

        /// <summary>
        /// 按钮单击事件
        /// </summary>
        public event ButtonClickHandler ButtonClick;

        public delegate void ButtonClickHandler(string id);

        #region 分割区域大小
        /// <summary>
        /// 修改大小
        /// </summary>
        /// <param name="y"></param>
        public int ModifySize(int y)
        {
            // Hands the drag position to the split bar, marks this shape for repaint and returns
            // the value the split bar reports.
            int dragSplitY = hSplit.DrapSplit(y);
            InvalidateRegion(this);
            return dragSplitY;
        }

        public bool IsSplitMouseDown
        {
            get
            {
                return hSplit.IsMouseDown;
            }
        }

        /// <summary>
        /// 取消修改大小
        /// </summary>
        public void CancelModifySize(Point location)
        {
            // Ends a split drag through the split bar.
            hSplit.CancelDrapSplit();
        }
        #endregion 分割区域大小


        #region 刷新布局
        /// <summary>
        /// 控制子类的大小
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            try
            {
                base.OnSizeChanged(e);
                // This local pad of one scaled pixel hides the field pad inside this method.
                int pad = DPIHelper.Instance.GetDPIValue(1);
                // The split bar is five scaled pixels tall, and zero when the shape has no height.
                if (hSplit != null) hSplit.ClientRectangle = new Rectangle(Left, Top + pad, Width, Height > 0 && !isMax ? DPIHelper.Instance.GetDPIValue(5) : 0);

                if (emChart != null)
                {
                    if (this.ParentControl != null)
                    {
                        // The chart control is positioned on the parent's thread. That must happen
                        // before the next two lines, because the bar and the list take their
                        // positions from the chart's Right and Top.
                        setEmchartClient = new SetEmchartClient(SetEmChartClient);
                        this.ParentControl.Invoke(setEmchartClient);
                    }
                }
                // The button bar sits to the right of the chart, listBoxWidth minus pad wide and
                // 29 scaled pixels tall. The list fills the space below it down to 40 scaled
                // pixels plus 3 above the bottom, which leaves the row where DrawBackground draws
                // its note.
                chartBarManage.ClientRectangle = new Rectangle(emChart.Chart.Right + pad, emChart.Chart.Top + pad, listBoxWidth - pad, Height > 0 ? DPIHelper.Instance.GetDPIValue(29) : 0);
                listControlChart.ClientRectangle = new Rectangle(chartBarManage.Left, chartBarManage.Bottom + pad, chartBarManage.Width, Height > 0 ? Height - chartBarManage.Height - DPIHelper.Instance.GetDPIValue(40) - 3 : 0);
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }


        public delegate void SetEmchartClient();

        private SetEmchartClient setEmchartClient = null;

        /// <summary>
        /// Places the chart 7 scaled pixels inside the left edge and below the split bar. Its width
        /// leaves listBoxWidth plus 13 scaled pixels for the right panel, and its height leaves 34
        /// for the note row. If scaled values equal their inputs, Width 1000 with listBoxWidth 200
        /// gives a chart 787 wide.
        /// </summary>
        public void SetEmChartClient()
        {
            int pad = DPIHelper.Instance.GetDPIValue(7);
            emChart.Chart.Location = new Point(Left + pad, hSplit.Bottom + pad);
            emChart.Chart.Size = new Size(Width - listBoxWidth - DPIHelper.Instance.GetDPIValue(13), Height > 0 ? Height - hSplit.Height - DPIHelper.Instance.GetDPIValue(34) : 0);
            // The delegate field is cleared after use, so it holds no reference between resizes.
            setEmchartClient = null;
        }
        #endregion 刷新布局

        /// <summary>
        /// 释放CPU和内存
        /// </summary>
        public override void Dispose()
        {
            // Detaches the chart control from the parent and from its mouse handler and disposes
            // it, unhooks and disposes the menu, then drops references to all parts and data,
            // including SelfDict and NodeDict. Later calls that use these fields find them null,
            // so the owner has to stop polling and calling before it disposes this shape.
            try
            {
                base.Dispose();
                hSplit = null;
                listControlChart = null;
                chartBarManage = null;
                ButtonClick = null;
                if (rightMenu != null)
                {
                    rightMenu.SelectedItemChanged -= new DropContextMenu.SelectedItemChangedHandler(rightMenu_SelectedItemChanged);
                    rightMenu.Dispose();
                    rightMenu = null;
                }
                if (emChart != null)
                {
                    if (emChart.Chart != null)
                    {
                        if (this.ParentControl != null) this.ParentControl.Controls.Remove(emChart.Chart);
                        emChart.Chart.MouseDown -= new MouseEventHandler(Chart_MouseDown);
                        emChart.Chart.Dispose();
                    }
                    emChart = null;
                }
                dataTable = null;
                SelfDict = null;
                NodeDict = null;
                seriesInfoList = null;
                itemList = null;
                leftColorIndexList = null;
                dict = null;
                dictIndicator = null;
                setEmchartClient = null;
                ParentControl = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 自选股字典
        /// </summary>
        public Dictionary<string, string> SelfDict
        {
            get;
            set;
        }

        /// <summary>
        /// 板块树形下拉数据
        /// </summary>
        public Dictionary<string, Node> NodeDict
        {
            get;
            set;
        }

        /// <summary>
        /// 证券字典
        /// </summary>
        public Dictionary<string, StockEntity> stockEntityDict
        {
            // Set by the owner; when it holds a code, UpdateRowData asks IsFibbenShowData whether
            // that security's cell should be blanked.
            get;
            set;
        }
    }
}
