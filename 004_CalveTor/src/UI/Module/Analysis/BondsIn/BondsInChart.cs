/*
 * Shows a bond list table beside or above a valuation line chart for the selected bond, under a
 * title bar that sets dates, toggles series, exports, maximizes and switches the arrangement. List
 * rows come in through RefreshData and are kept in dataTableBondsIn; the table asks for its
 * visible rows through FillDataChanged, and FillData copies them in by column position. Selecting
 * a row, or pressing the title's ok button, sends a BondInDataPacket to the BondsInDataCore
 * singleton. Its BondInDataReceive event hands back the valuation rows, which EmChartData reshapes
 * into dataTable and draws on the UI thread through ParentControl.Invoke. SetClient lays out the
 * splitters, title, table and the separate WinForms chart control after each resize, arrangement
 * change or splitter drag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EmChart.ChartControl;
using EmCore.Utils;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataPacket;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.TimeData;
using EmHost;
using SortMode = CalveTor.Data.Define.CommonEnumerators.SortMode;

namespace CalveTor.UI.Module.Analysis.BondsIn
{
    /// <summary>
    /// 债券一览Chart
    /// </summary>
    public class BondsInChart : ChartBase
    {
        /// <summary>
        /// Splitter along the top edge, 5 DPI units high except when maximized; ModifySize drags it
        /// so the host can resize this chart.
        /// </summary>
        private HSplit hSplit = null;
        /// <summary>
        /// Wrapper whose Chart is a real WinForms control added to ParentControl.Controls, so it is
        /// positioned, shown and removed on its own rather than painted with the other parts.
        /// </summary>
        private EmChart.ChartControl.EmChart emChart = null;
        private BondsInTitle bondsInTitle = null;
        /// <summary>
        /// Splitter between table and chart in the top-and-bottom arrangement; SetClient gives it
        /// zero height when the two sit side by side.
        /// </summary>
        private HSplit hsplit1 = null;
        /// <summary>
        /// Column 0 is VALUE_DATE as text, created by IniEmChart; each further column is a double
        /// series named after a response field, added and removed together with seriesInfoList.
        /// </summary>
        private DataTable dataTable;//画图页面需要的用的DataTable；
        /// <summary>
        /// Replaced by each accepted BondInDataReceive response, and disposed before each new
        /// request and in each RefreshData.
        /// </summary>
        private DataTable dataTableO;//请求画图数据，未进行处理的DataTable；
        /// <summary>
        /// FillData reads this by column position, so its column order has to match the table
        /// columns; a header sort replaces it with a sorted copy.
        /// </summary>
        private DataTable dataTableBondsIn;//列表数据，未处理分页时用来进行排序的DataTable；
        /// <summary>
        /// Splitter between table and chart side by side; dragging it sets leftWidth, and SetClient
        /// gives it zero width in the top-and-bottom arrangement.
        /// </summary>
        private VSplit vSplit;
        private DropContextMenu rightMenu = null;
        private DropContextMenu rightMenuImage = null;
        /// <summary>
        /// Table width side by side, before any scroll bar; it starts as the first five column
        /// widths plus 20 and GetLeftWidth keeps it in range.
        /// </summary>
        private int leftWidth = 0;
        /// <summary>
        /// Table height in pixels; zero makes the next SetClient recompute it from Height, which is
        /// how Reset forces a fresh layout.
        /// </summary>
        private int tableHeight = 148;
        /// <summary>
        /// While true, the next SetClient recomputes tableHeight from Height and then clears it;
        /// maximize, arrangement changes and ResetHeight set it again.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// Last maximize state reported by the title; when set, an arrangement change lays out at
        /// once instead of asking the host first.
        /// </summary>
        private bool isMaxWindow;
        /// <summary>
        /// Chart height from SetClient, used by SetEmChartClient only in the top-and-bottom
        /// arrangement.
        /// </summary>
        private int emchartHeight;
        private List<SeriesInfo> seriesInfoList = new List<SeriesInfo>();
        /// <summary>
        /// Floor on the chart height when stacked; SetClient shrinks the table rather than let the
        /// chart go below it.
        /// </summary>
        private int emchartMinHeight = CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(50);
        /// <summary>
        /// Pool of series color indexes; DeleteSeriesInfo puts a removed series' index back here.
        /// </summary>
        private List<int> leftColorIndexList = new List<int> { 0, 1, 2, 3, 4, 5 };
        private ChartBarManage chartBarManage;
        /// <summary>
        /// Direction of the last header sort; Normal goes into the sort expression as ASC, Desc as
        /// DESC.
        /// </summary>
        private SortMode sequenceSortMode = SortMode.Desc;
        private BrowserType browserMode;
        /// <summary>
        /// Set to false at the start of each export; the filter messages in the export branches
        /// show only when it is true.
        /// </summary>
        private bool isForbidIndAndCode = false;
        private TableChart tableChart;
        /// <summary>
        /// Reset refreshes TableContainer.Table rather than tableChart, so the host has to set this
        /// before Reset runs.
        /// </summary>
        public BrowserTableContainer TableContainer{ get; set; }

        #region 公共属性
        /// <summary>
        /// Assigning a non-null list redraws through ParentControl.Invoke, but emChart only
        /// receives the list in DrawBondsInChart; assigning null just stores it.
        /// </summary>
        public List<SeriesInfo> SeriesInfoList
        {
            get { return seriesInfoList; }
            set
            {
                seriesInfoList = value;
                if (value != null)
                {
                    ParentControl.Invoke(new DrawSequenceChartDelegate(DrawChart));
                }
            }
        }
        /// <summary>
        /// Visible row slots and their index range from the last FillDataChanged; FillData fills
        /// rowList[i] from dataTableBondsIn row i + firstRowIndex.
        /// </summary>
        private List<GarmeRia> rowList;
        private int firstColIndex = 0;
        private int lastColIndex = 0;
        private int firstRowIndex = 0;
        private int lastRowIndex = 0;
        /// <summary>
        /// Column now showing the sort marker; a click on another header clears this one's marker
        /// before marking the new column.
        /// </summary>
        private CyviRa sortCol = null;
        /// <summary>
        /// Text put in empty unlocked table cells and in copied text for empty values.
        /// </summary>
        private const string strNull = "--";
        /// <summary>
        /// Date window of the last accepted response; EmChartData drops rows whose parsed date
        /// falls outside it.
        /// </summary>
        private DateTime start;
        private DateTime end;

        /// <summary>
        /// The delegates passed to Invoke are kept in fields, and the invoked methods and Dispose
        /// set them back to null.
        /// </summary>
        private SetEmchartClient emChartForClose = null;

        public delegate void SetEmchartClient();

        private SetEmchartClient emChartClient = null;

        /// <summary>
        /// 当前页面最大化事件
        /// </summary>
        public event WindownSizeChangedHandler WindownSizeChanged;
        /// <summary>
        /// 最大化或最小化委托
        /// </summary>
        public delegate void WindownSizeChangedHandler();
        /// <summary>
        /// 上下排列事件
        /// </summary>
        public event ChartArrangePositionHandler ChartArrangePosition;
        /// <summary>
        /// 上下排列委托
        /// </summary>
        public delegate void ChartArrangePositionHandler(bool isUpdown);

        #endregion

        #region 委托申明
        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        public event ButtonClickHandler ButtonClick;

        /// <summary>
        /// Receives the title's button id before this class acts on close or ok.
        /// </summary>
        public delegate void ButtonClickHandler(string id);

        /// <summary>
        /// Shape of the parameterless methods run on the UI thread through ParentControl.Invoke.
        /// </summary>
        private delegate void DrawSequenceChartDelegate();     

        #endregion

        #region 构造函数
        /// <summary>
        /// ParentControl has to be set before IniAll, because every part created there takes it and
        /// the chart control is added to its Controls.
        /// </summary>
        public BondsInChart(Control pControl, BrowserType browserType)
        {
            browserMode = browserType;
            ParentControl = pControl;
            IniAll();
            // The chart control sits in ParentControl.Controls rather than being painted, so its
            // visibility has to follow this composite's through this handler.
            VisibleChanged += TimeDataChart_VisibleChanged;
        }

        /// <summary>
        /// 初始化所有UI类
        /// </summary>
        private void IniAll()
        {
            // The data core is a singleton that outlives this chart; Dispose removes this handler,
            // and the handler itself ignores replies addressed to other ChartIDs.
            BondsInDataCore.CreateInstance().BondInDataReceive += new BondsInDataCore.BondInDataReceiveHandler(BondsInDataCore_BondInDataReceive);
            hSplit = new HSplit() { BottomLine = true };
            hSplit.ParentControl = ParentControl;
            Charts.Add(hSplit);

            vSplit = new VSplit();
            vSplit.ParentControl = ParentControl;
            vSplit.IsHasMinWidth = false;

            Charts.Add(vSplit);

            hsplit1 = new HSplit() { BottomLine = true, ParentControl = ParentControl };
            Charts.Add(hsplit1);

            bondsInTitle = new BondsInTitle(ParentControl, browserMode);
            bondsInTitle.ButtonClick += new BondsInTitle.ButtonClickHandler(bondsInTitle_ButtonClick);
            bondsInTitle.ExportExcelClick += new BondsInTitle.ExportExcelHandler(bondsInTitle_ExportExcelClick);
            bondsInTitle.ChartArrangePosition += new BondsInTitle.ButtonClickChangedHandler(bondsInTitle_ChartArrangePosition);
            bondsInTitle.MaxRestoreClick += new BondsInTitle.ButtonClickChangedHandler(bondsInTitle_MaxRestoreClick);
            bondsInTitle.CheckedChanged += new BondsInTitle.CheckedChangedHandler(BondsInTitle_CheckedChanged);
            Charts.Add(bondsInTitle);

            // Columns must exist before they are measured: with five 90-pixel columns, leftWidth
            // starts at 5 × 90 + 20 = 470.
            IniTable();
            leftWidth = GetTableMinWidth(5);

            IniContextMenu();

            chartBarManage = new ChartBarManage(ParentControl);
            chartBarManage.IsDrawTopLine = false;
            chartBarManage.IsDrawRightLine = false;
            Charts.Add(chartBarManage);

            // The chart control is created and added to ParentControl.Controls on the UI thread
            // through Invoke.
            DrawSequenceChartDelegate DrawSequenceChart = new DrawSequenceChartDelegate(IniEmChart);
            ParentControl.Invoke(DrawSequenceChart);
        }

        /// <summary>
        /// Column order matters: FillData copies data column j into cell j and treats cell 1 as the
        /// code and cells 2 and 3 as permission-locked, while GetCtrlC and image export read the
        /// code from list column 1.
        /// </summary>
        private void IniTable()
        {
            tableChart = new TableChart(ParentControl);
            tableChart.Property.IsDistinguishOddRow = true;
            tableChart.Property.IsAllowSelectedColumn = true;
            tableChart.Property.IsDrawCellBorder = true;
            tableChart.Property.IsDrawBoder = true;
            tableChart.Property.IsHasFrozenLine = true;
            tableChart.Property.IsMultiSelectRows = true;
            tableChart.Property.IsHideParamter = true;
            tableChart.Property.IsAllowDropColumn = false; 
            tableChart.Property.IsAllowEditColumnWidth = true;
            tableChart.Property.IsAllowSelectedRow = true;
            tableChart.Property.HeadHeight = CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(28);
            tableChart.Property.HeadMinHeight = CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(26);

            // Indicator ids -1 to -11 number the columns in order; the first two are frozen, and
            // none sort inside the table itself because sorting happens in
            // tableChart_TableMouseUp.
            AddColumn(DataType.String, "债券简称", "BOND_NAME_ABBR", false, -1, true);
            AddColumn(DataType.String, "债券代码", "SECUCODE", false, -2, true);
            AddColumn(DataType.String, "中债估值", "VALYTM", false, -3);
            AddColumn(DataType.Double, "中证估值", "GJSYLZZZSYXGS", false, -4);
            AddColumn(DataType.String, "到期日期", "MRTYDATE", false, -5);
            AddColumn(DataType.String, "发行日期", "STR_ISSUESDATE", false, -6);
            AddColumn(DataType.String, "债券种类", "STR_DCZCYJFL", false, -7);
            AddColumn(DataType.Double, "剩余期限(年)", "DEC_TOMRTYYEAR2", false, -8);
            AddColumn(DataType.Double, "当前余额(亿)", "REMAINVOL", false, -9);
            // The only column wider than the 90-unit default.
            AddColumn(DataType.Double, "票面利率(当期)", "DEC_NEWRATE", false, -10, false, 110);
            AddColumn(DataType.String, "债券评级", "ZDRZXPJ", false, -11);

            // These handlers are removed one by one in Dispose before the table is disposed.
            tableChart.FillDataChanged += new TableChart.FillDataChangedHandler(TableChart_FillDataChanged);
            tableChart.TableMouseDown += new TableChart.TableMouseDownHandler(TableChart_TableMouseDown);
            tableChart.TableMouseUp += new TableChart.TableMouseUpHandler(tableChart_TableMouseUp);
            tableChart.TableKeyDown += new TableChart.TableKeyDownHandler(TableChart_TableKeyDown);
            tableChart.SelectRowChange += new TableChart.SelectRowChangeHandler(TableChart_SelectRowChange);
            tableChart.TableMouseDoubleClick += new TableChart.TableMouseDoubleClickHandler(TableChart_TableMouseDoubleClick);
            Charts.Add(tableChart);
        }

        /// <summary>
        /// Has to run before any series is created, since it makes dataTable with VALUE_DATE as
        /// column 0, which EmChartData fills with dates and DeleteSeriesInfo never removes.
        /// </summary>
        private void IniEmChart()
        {
            if (dataTable == null)
            {
                dataTable = new DataTable();
            }

            if (!dataTable.Columns.Contains("VALUE_DATE"))
            {
                dataTable.Columns.Add("VALUE_DATE", typeof(string));
            }
            emChart = new EmChart.ChartControl.EmChart();
            // Hidden until VisibleChanged shows it along with this chart.
            emChart.Chart.Visible = false;
            emChart.LegendPos = EmChart.LegendPos.TOP_MIDDLE;
            emChart.XAxisType = EmChart.AxisType.Category;
            emChart.ShowY2ZeroLine = false;
            emChart.DataTable = dataTable;
            emChart.XAxisFiledName = "VALUE_DATE";
            emChart.SetAllParamsFontColor(ColorThemeManager.CurrentColorTheme.Color_73_73_73);
            ParentControl.Controls.Add(emChart.Chart);
            emChart.Chart.MouseDown += new MouseEventHandler(Chart_MouseDown);


            // Starts with the VALYTM series at color index 0, the same field and index the
            // debtValuation checkbox uses; checking that box again returns early in
            // CreateSequenceLine.
            CreateSequenceLine("中债估值", "VALYTM", 0, ChartType.Position, false);
        }

        /// <summary>
        /// 右键菜单
        /// </summary>
        private void IniContextMenu()
        {
            List<Item> itemList = new List<Item>();
            Item item1 = new Item() { ItemText = "导出EXCEL", Name = "excel", Item_Type = Item.ItemType.Text };
            itemList.Add(item1);

            rightMenu = new DropContextMenu();
            rightMenu.IsDrawTopLine = true;
            rightMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            // Height is item count times item height plus 3, so a single item gives ItemHeight +
            // 3.
            int height = itemList.Count * itemList[0].ItemHeight + 3;
            rightMenu.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(98), height);
            rightMenu.ItemList = itemList;
            rightMenu.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(rightMenu_SelectedItemChanged);


            // Second menu, opened by right-clicking the chart, offering only the image export.
            List<Item> itemListImage = new List<Item>();
            Item itemImage = new Item() { ItemText = "导出图像", Name = "image", Item_Type = Item.ItemType.Text };
            itemListImage.Add(itemImage);

            rightMenuImage = new DropContextMenu();
            rightMenuImage.IsDrawTopLine = true;
            rightMenuImage.BackgroundBrush = BrushManager.Brush_253_253_253;
            height = itemListImage.Count * itemListImage[0].ItemHeight + 3;
            rightMenuImage.Size = new Size(CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(98), height);
            rightMenuImage.ItemList = itemListImage;
            rightMenuImage.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(RightMenuImage_SelectedItemChanged);
        }

        #endregion

        #region 重绘
        /// <summary>
        /// Paints a 6-pixel gray frame around everything below the title, as left, top, right and
        /// bottom strips, then draws darker lines along the inner edge of the frame.
        /// </summary>
        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);
            if (this.Height < 0) return;

            int top = bondsInTitle.Bottom;
            Rectangle rect = new Rectangle(Left, top, 6, Height);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);
            rect = new Rectangle(Left + 6, top, Width - 6, 6);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);
            rect = new Rectangle(Right - 6, top + 6, 6, Height - 6);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);
            rect = new Rectangle(Left + 6, Bottom - 6, Width - 12, 6);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);

            //绘制线
            graphics.DrawLine(PenManager.Pen_171_171_171, tableChart.Left, top + 6, Right - 6, top + 6);
            graphics.DrawLine(PenManager.Pen_171_171_171, Left + 6, top + 6, Left + 6, Bottom - 6);
            graphics.DrawLine(PenManager.Pen_171_171_171, Right - 6, top + 6, Right - 6, Bottom - 6);


            int right = tableChart.Right + 1;
            // In the top-and-bottom arrangement a vertical line also runs from the bottom of
            // hsplit1 down to the frame.
            if (bondsInTitle.IsUpdown)
            {
                right = tableChart.Left + 1;
                graphics.DrawLine(PenManager.Pen_171_171_171, hsplit1.Left, hsplit1.Bottom, hsplit1.Left, Bottom - 6);
            }
            graphics.DrawLine(PenManager.Pen_171_171_171, tableChart.Left, Bottom - 6, Right - 6, Bottom - 6);
        }
        #endregion

        #region 公共方法


        /// <summary>
        /// Drags the top splitter to y, repaints this chart and returns whatever DrapSplit
        /// returned; CancelModifySize ends the drag.
        /// </summary>
        public int ModifySize(int y)
        {
            int modifyY = hSplit.DrapSplit(y);
            InvalidateRegion(this);
            return modifyY;
        }

        public bool IsSplitMouseDown
        {
            get { return hSplit.IsMouseDown; }
        }

        /// <summary>
        /// location is not read; the drag is simply cancelled.
        /// </summary>
        public void CancelModifySize(Point location)
        {
            hSplit.CancelDrapSplit();
        }

        /// <summary>
        /// Stored on the title; SetClient reads it to drop the top splitter's height and move the
        /// title up to Top.
        /// </summary>
        public bool IsMax
        {
            set { bondsInTitle.IsMax = value; }
            get { return bondsInTitle.IsMax; }
        }

        public bool IsUpdown
        {
            get { return bondsInTitle.IsUpdown; }
        }

        public CalveTor.Global.BrowserType BrowserType
        {
            get;
            set;
        }

        /// <summary>
        /// Zeroing tableHeight makes the next SetClient recompute the table height. All steps share
        /// one try, so if TableContainer is not set, clearing the chart rows and IsMax are skipped
        /// and the exception is only logged.
        /// </summary>
        public void Reset()
        {
            try
            {
                tableHeight = 0;
                this.GetTableChart().Refresh();
                dataTable.Rows.Clear();
                IsMax = false;
            }
            catch (Exception ee)
            {
                LogUtility.LogTableMessage($"债券一览：{ee.Message}{ee.StackTrace}");
            }
        }

        /// <summary>
        /// In the top-and-bottom arrangement the dragged table height is kept; otherwise isFirst
        /// makes the next SetClient recompute it.
        /// </summary>
        public void ResetHeight()
        {
            if (this.IsUpdown)
                return;
            this.isFirst = true;
        }

        /// <summary>
        /// Hides the chart by shrinking it to 0×0, directly and again through Invoke; a chart not
        /// yet created or already zero high returns at once.
        /// </summary>
        public void Close()
        {
            if (emChart == null || emChart.Chart.Size.Height == 0) return;
            emChart.Chart.Size = new System.Drawing.Size(0, 0);
            if (this.ParentControl != null)
            {
                emChartForClose = new SetEmchartClient(SetEmChartForClose);
                ParentControl.Invoke(emChartForClose);
            }
        }

        /// <summary>
        /// Repaints only when this chart has a positive height.
        /// </summary>
        public void Refresh()
        {
            if (Height > 0)
                this.InvalidateRegion(this);
        }

        /// <summary>
        /// Replaces the bond list and title. A null table empties the list and sets the row count
        /// to 0 but leaves the previous CodeList. The held valuation response is dropped, so the
        /// closing EmChartData call redraws an empty chart.
        /// </summary>
        public void RefreshData(DataTable dataTable = null, string title = "")
        {
            bondsInTitle.Title = title;
            DataTable dataTable2 = new DataTable();
            if (dataTable != null)
            {
                if (dataTableBondsIn != null)
                {
                    this.dataTableBondsIn.Clear();
                    this.dataTableBondsIn.Dispose();
                    this.dataTableBondsIn = null;
                }
                // Clone copies only the schema, so column types can still be changed before any
                // row is imported.
                dataTable2 = dataTable.Clone();              
                try
                {
                    //改变列的数据类型
                    foreach (DataColumn dataColumn in dataTable2.Columns)
                    {
                        // Five columns, matched case-insensitively, become double so DataView
                        // sorting compares numbers; as text "10.5" would sort before "9.2".
                        if (string.Equals(dataColumn.ColumnName, "DEC_TOMRTYYEAR2", StringComparison.OrdinalIgnoreCase) ||
                            (string.Equals(dataColumn.ColumnName, "REMAINVOL", StringComparison.OrdinalIgnoreCase) ||
                            (string.Equals(dataColumn.ColumnName, "DEC_NEWRATE", StringComparison.OrdinalIgnoreCase))) ||
                            (string.Equals(dataColumn.ColumnName, "VALYTM", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(dataColumn.ColumnName, "GJSYLZZZSYXGS", StringComparison.OrdinalIgnoreCase)))
                        {
                            dataColumn.DataType = typeof(double);
                        }
                    }
                    
                    // ImportRow converts each value to the new column types; if any step throws,
                    // the catch falls back to the unconverted input table, which keeps its
                    // original types.
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        dataTable2.ImportRow(dataRow);
                    }
                }catch(Exception ee)
                {
                    LogUtility.LogTableMessage($"债券一览：{ee.Message}{ee.StackTrace}");
                    dataTable2 = dataTable;
                }
            }
            // The chart rows are cleared here and EmChartData below rebuilds nothing, because
            // dataTableO is dropped just after.
            this.dataTable.Rows.Clear();
            if (this.dataTableO != null)
            {
                this.dataTableO.Clear();
                this.dataTableO.Dispose();
                this.dataTableO = null;
            }
            this.dataTableBondsIn = dataTable2;
            if (dataTable != null)
            {
                // CodeList holds each SECUCODE, trimmed, in the order of the input rows.
                List<string> codeList = new List<string>(dataTable.Rows.Count);
                foreach (DataRow dataRow in dataTable.Rows)
                {

                    codeList.Add(dataRow["SECUCODE"].ToString().Trim());
                }
                tableChart.CodeList = codeList;
            }
            tableChart.SelectedCodeList.Clear();
            // Setting zero first makes the count change even when the new list has as many rows as
            // the old one.
            tableChart.RowCount = 0;
            tableChart.RowCount = dataTable == null ? 0 : dataTable.Rows.Count;
            Refresh();
            EmChartData();                     
        }

        private TableChart GetTableChart()
        {
            return TableContainer.Table;
        }


        /// <summary>
        /// Works on a copy, so renaming columns to display titles leaves dataTableBondsIn
        /// untouched; field names not listed keep their names, and a null list yields an empty
        /// table.
        /// </summary>
        private DataTable ExportDataTable()
        {
            DataTable dataTable2 = (this.dataTableBondsIn == null) ? new DataTable() : this.dataTableBondsIn.Copy();
            for (int i = 0; i < dataTable2.Columns.Count; i++)
            {
                DataColumn dataColumn = dataTable2.Columns[i];
                string columnName = dataColumn.ColumnName;
                switch (dataColumn.ColumnName)
                {
                    case "BOND_NAME_ABBR":
                        columnName = "债券简称";
                        break;
                    case "SECUCODE":
                        columnName = "债券代码";
                        break;
                    case "SECURITY_CODE":
                        columnName = "债券代码(不带后缀)";
                        break;
                    case "ORG_CODE":
                        columnName = "发行人代码";
                        break;
                    case "MRTYDATE":
                        columnName = "到期日期";
                        break;
                    case "STR_ISSUESDATE":
                        columnName = "发行日期";
                        break;
                    case "STR_DCZCYJFL":
                        columnName = "债券种类";
                        break;
                    case "DEC_TOMRTYYEAR2":
                        columnName = "剩余期限(年)";
                        break;
                    case "REMAINVOL":
                        columnName = "当前余额(亿)";
                        break;
                    case "DEC_NEWRATE":
                        columnName = "票面利率(当期)";
                        break;
                    case "ZDRZXPJ":
                        columnName = "债项评级";
                        break;
                    case "VALYTM":
                        columnName = "中债估值";
                        break;
                    case "GJSYLZZZSYXGS":
                        columnName = "中证估值";
                        break;
                }
                dataColumn.ColumnName = columnName;
            }
            return dataTable2;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Sets the header button's close images; AddColumn has already switched
        /// IsHasColumnHeaderButton off before calling this.
        /// </summary>
        private void SetColumnHeaderButton(CyviRa col)
        {
            col.Image = ImageIconManager.Close_Image;
            col.HoverImage = ImageIconManager.Close_Click_Image;
            col.ClickImage = ImageIconManager.Close_Click_Image;
        }

        /// <summary>
        /// 创建一个新曲线
        /// </summary>
        /// <param name="legendName"></param>
        /// <param name="filedName"></param>
        /// <param name="colorIndex"></param>
        /// <param name="chartType"></param>
        /// <param name="isY2Axis"></param>
        private void CreateSequenceLine(string legendName, string filedName, int colorIndex, ChartType chartType, bool isY2Axis = false)
        {
            if (dataTable.Columns.Contains(filedName))
                return;

            SeriesInfo seriesInfo = new SeriesInfo();
            seriesInfo.LegendName = legendName;
            seriesInfo.FiledName = filedName;
            seriesInfo.Visible = true;
            seriesInfo.Index = colorIndex;
            seriesInfo.ChartType = ChartType.Position;

            seriesInfo.IsY2Axis = isY2Axis;
            seriesInfoList.Add(seriesInfo);
            dataTable.Columns.Add(filedName, typeof(double));

            //请求新增的数据
            EmChartData();
        }

        /// <summary>
        /// Removes every series with this field name, returning its color index to
        /// leftColorIndexList unless already there, then removes the matching column and rebuilds
        /// the chart; each i-- keeps the item after a removal from being skipped.
        /// </summary>
        private void DeleteSeriesInfo(string filedName)
        {
            for (int i = 0; i < seriesInfoList.Count; i++)
            {
                if (seriesInfoList[i].FiledName != filedName)
                {
                    continue;
                }

                if (!leftColorIndexList.Contains(seriesInfoList[i].Index))
                    leftColorIndexList.Add(seriesInfoList[i].Index);

                seriesInfoList.RemoveAt(i);
                i--;
            }
            // Starts at 1 so VALUE_DATE in column 0 is never removed.
            for (int i = 1; i < dataTable.Columns.Count; i++)
            {
                if (dataTable.Columns[i].ColumnName != filedName)
                {
                    continue;
                }
                dataTable.Columns.RemoveAt(i);
                i--;
            }
            EmChartData();
        }

        /// <summary>
        /// Tag holds the data field name that the header sort writes into the DataView sort
        /// expression; width is DPI-scaled from the 90 default.
        /// </summary>
        private CyviRa AddColumn(DataType dataType, string header, string tag, bool isSort, int indicatorId, bool isFrozen = false, int width = 90)
        {
            width = CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(width);

            CyviRa column = tableChart.AddColumn(header, null, isFrozen);
            column.IsHasColumnHeaderButton = false;
            column.IsSort = isSort;
            column.Width = width;
            column.Tag = tag;
            column.ShowParam = false;
            column.IndicatorId = indicatorId;
            column.DataType = dataType;
            SetColumnHeaderButton(column);
            return column;
        }

        /// <summary>
        /// Stores the slots and range the table asks for, then fills them at once; FillData copies
        /// every cell of each row whatever the column range.
        /// </summary>
        private void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex,
            int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            this.rowList = rowList;
            this.firstColIndex = firstColumnIndex;
            this.firstRowIndex = firstRowIndex;
            this.lastColIndex = lastColumnIndex;
            this.lastRowIndex = lastRowIndex;
            FillData();
        }

        /// <summary>
        /// A right-click anywhere on the table opens the data-export menu at the click point.
        /// </summary>
        private void TableChart_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            if (e.Button == MouseButtons.Right)
            {
                rightMenu.Show(ParentControl, e.Location, "");
            }
        }
        /// <summary>
        /// Mouse coordinates here are relative to the chart control, so its Left and Top are added
        /// to place the menu in ParentControl coordinates.
        /// </summary>
        private void Chart_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                rightMenuImage.Show(ParentControl, new Point(emChart.Chart.Left + e.Location.X, emChart.Chart.Top + e.Location.Y), "");
            }
        }

        /// <summary>
        /// Ends any splitter drag released over the table first, then treats a left click on a text
        /// column's header as a sort; isSwap marks a column move, which does not sort.
        /// </summary>
        private void tableChart_TableMouseUp(MouseEventArgs e, int colIndex, int rowIndex, bool isSwap)
        {
            try
            {
                if (hsplit1.IsMouseDown)
                    hsplit1.CancelDrapSplit();

                if (vSplit.IsMouseDown)
                    vSplit.CancelDrapSplit();

                if (e.Button == MouseButtons.Left && !isSwap)
                {
                    // Clicks beyond the last column or on non-text columns do nothing.
                    if (colIndex >= tableChart.ColumnList.Count) return;
                    CyviRa col = tableChart.ColumnList[colIndex];
                    if (col.ColumnType != ColumnMode.TextColumn) return;
                    if (col.HeaderRect.Contains(e.Location))
                    {
                        if (sortCol != null)
                            sortCol.IsSort = false;

                        sortCol = col;
                        if (dataTableBondsIn != null)
                        {
                            // Toggles direction: a column now ascending sorts descending, anything
                            // else sorts ascending, so the first click on a column gives ASC.
                            sequenceSortMode = col.IsAsc ? SortMode.Desc : SortMode.Normal;
                            // ToTable returns a new sorted table that replaces dataTableBondsIn,
                            // so FillData then reads rows in the new order; for example REMAINVOL
                            // ASC puts 1.5 before 12 when RefreshData made it double.
                            DataView dv = dataTableBondsIn.DefaultView;
                            dv.Sort = (col.Tag as string) + " " + (sequenceSortMode == SortMode.Normal ? "ASC" : "DESC");
                            dataTableBondsIn = dv.ToTable();
                            sortCol.IsSort = true;
                            sortCol.IsAsc = sequenceSortMode == SortMode.Normal;

                            FillData();
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                LogUtility.LogTableMessage($"债券一览：{ee.Message}{ee.StackTrace}");
            }
        }

        /// <summary>
        /// F9 in Issuer mode opens depth data for the first selected code and returns true in any
        /// mode; Ctrl+A selects every code and returns false; Ctrl+C copies the selection as text
        /// after the export check; any other key returns true.
        /// </summary>
        bool TableChart_TableKeyDown(object sender, KeyEventArgs e)
        {
            if (tableChart == null)
                return false;

            Keys keyData = e.KeyData;
            switch (keyData)
            {
                case Keys.F9:
                    if (browserMode == BrowserType.Issuer)
                    {
                        if (tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count > 0)
                            ExternalInterface.DepthData(tableChart.SelectedCodeList[0]);
                    }
                    return true;
            }
            if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.A)
            {
                if (tableChart.SelectedCodeList != null)
                    tableChart.SelectedCodeList.Clear();

                if (tableChart.CodeList == null) return false;
                tableChart.SelectedCodeList.AddRange(tableChart.CodeList);
                tableChart.Refresh();
                return false;
            }
            else if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.C)
            {
                // Copying needs the same export permission as the export menu; a refused user gets
                // a message and nothing is copied.
                if (!DataCore.CreateInstance().IsExport(browserMode))
                {
                    MessageHelper.MessageShow("提示", "当前仅支持机构用户导出", Controls.ButtonControlExChart.ButtonType.OK);
                    return true;
                }

                FunctionHelper.CtrlC(GetCtrlC());
                return true;

            }
            return true;
        }

        //把选中内容拼装成 字符串
        private string GetCtrlC()
        {
            // Builds fixed-width text: one header line from the table's column titles, then one
            // line for each row of dataTableBondsIn whose column 1 is a selected code, in the
            // current sort order. An empty selection yields an empty string; any exception is
            // logged and the text built so far is returned.
            if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return "";
            StringBuilder sb = new StringBuilder();
            try
            {
                if (tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count > 0)
                {
                    string header = string.Empty;
                    int headCountIndex = 0;
                    foreach (CyviRa column in tableChart.ColumnList)
                    {
                        string columnHeader = column.Header.Trim();
                        // Header pad width subtracts the count of uncounted characters: first
                        // column 21, others 11. A 4-character header whose 4 characters are all
                        // counted pads to 21; one with only 1 counted pads to 21 - 3 = 18.
                        int colStrLength = getCharCount(columnHeader);
                        colStrLength = columnHeader.Length - colStrLength;
                        header += column.Header.Trim().PadRight(headCountIndex == 0 ? 21 - colStrLength : 11 - colStrLength);
                        headCountIndex++;
                    }
                    sb.AppendLine(header);
                    foreach (DataRow dataRow in dataTableBondsIn.Rows)
                    {
                        string dataStr = string.Empty;
                        if (tableChart.SelectedCodeList.Contains(dataRow[1].ToString()))
                        {
                            for (int j = 0; j < dataTableBondsIn.Columns.Count; j++)
                            {
                                // Empty values become "--". Data pads subtract the counted
                                // characters instead: first column 25, others 15, so a first value
                                // with 3 counted characters pads to 25 - 3 = 22; a width below
                                // zero makes PadRight throw into the catch.
                                string data = dataRow[j].ToString().Trim();
                                if (string.IsNullOrEmpty(data))
                                {
                                    data = strNull;
                                }
                                int strLength = getCharCount(data);
                                dataStr += data.PadRight(j == 0 ? 25 - strLength : 15 - strLength);
                            }
                            sb.AppendLine(dataStr);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                LogUtility.LogTableMessage($"债券一览：{ee.Message}{ee.StackTrace}");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Counts characters whose code lies between 19968 and 40869 inclusive; GetCtrlC lowers
        /// each pad width by this count, one column per counted character.
        /// </summary>
        private int getCharCount(string str)
        {
            int count = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if ((int)str[i] >= 19968 && (int)str[i] <= 40869)
                {
                    count = count + 1;
                }
            }
            return count;
        }

        /// <summary>
        /// A left double-click outside the header's vertical band opens depth data for the first
        /// selected code.
        /// </summary>
        private void TableChart_TableMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if (e.Location.Y < tableChart.ColumnList[0].HeaderRect.Top || e.Location.Y > tableChart.ColumnList[0].HeaderRect.Bottom)
            {
                if (tableChart != null && tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count > 0)
                    ExternalInterface.DepthData(tableChart.SelectedCodeList[0]);
            }
        }

        //查询基本数据与估值数据
        private void TableChart_SelectRowChange(string id, string secCodeName)
        {
            // Refuses to request when the title's start date is after its end date. Otherwise asks
            // for the valuation series of the newly selected code id, disposing the previous
            // response first.
            if(bondsInTitle.startDate>bondsInTitle.endDate)
            {
                MessageHelper.MessageShow("提示", "开始日期不能大于截止日期！");
            }
            else { 
                BondInDataPacket packet = new BondInDataPacket();
                packet.ChartID = ChartID.ToString();
                packet.SecCode = id;
                packet.Start = bondsInTitle.startDate;
                packet.End = bondsInTitle.endDate;
                packet.isValueData = true;
                if (dataTableO != null)
                {
                    this.dataTableO.Clear();
                    this.dataTableO.Dispose();
                    this.dataTableO = null;
                }

                BondsInDataCore.CreateInstance().SendRequestBondsInData(packet);
            }
        }

        private void BondsInDataCore_BondInDataReceive(BondInDataPacket bondInDataPacket)
        {        
            try
            {
                // Accepts only replies for this ChartID and for the code now first in the
                // selection, so a late reply for an earlier row is ignored; an empty selection
                // throws on [0] and is logged.
                if (bondInDataPacket != null && string.Equals(ChartID.ToString(), bondInDataPacket.ChartID, StringComparison.OrdinalIgnoreCase) && string.Equals(bondInDataPacket.SecCode, tableChart.SelectedCodeList[0], StringComparison.OrdinalIgnoreCase))
                {
                    DataTable resultData = bondInDataPacket.ResultData;                 
                    //判断导出中 字段权限
                    if (resultData != null && resultData.Rows.Count > 0)
                    {
                        // Response column 1 is cleared unless IshasZhongZhaiQX allows this bond,
                        // column 2 unless IsHasZhongZhengQX allows it; the three branches cover
                        // every case with at least one refused, so with both allowed the data
                        // stays as received.
                        if(!BondsInDataCore.CreateInstance().IshasZhongZhaiQX(bondInDataPacket.SecCode) && !CalveTor.Data.DataCore.DataCore.CreateInstance().IsHasZhongZhengQX())
                        {
                            for (int i = 0; i < resultData.Rows.Count; i++)
                            {
                                resultData.Rows[i][1] = System.DBNull.Value;
                                resultData.Rows[i][2] = System.DBNull.Value;
                            }
                        }
                        else if (!BondsInDataCore.CreateInstance().IshasZhongZhaiQX(bondInDataPacket.SecCode) && CalveTor.Data.DataCore.DataCore.CreateInstance().IsHasZhongZhengQX())
                        {
                            for (int i = 0; i < resultData.Rows.Count; i++)
                                resultData.Rows[i][1] = System.DBNull.Value;
                        }
                        else if (BondsInDataCore.CreateInstance().IshasZhongZhaiQX(bondInDataPacket.SecCode) && !CalveTor.Data.DataCore.DataCore.CreateInstance().IsHasZhongZhengQX())
                        {
                            for (int i = 0; i < resultData.Rows.Count; i++)
                                resultData.Rows[i][2] = System.DBNull.Value;
                        }
                    }

                    // start and end come from the reply rather than the title, so the date filter
                    // matches the range that was asked for.
                    this.dataTableO = resultData;
                    this.start = bondInDataPacket.Start;
                    this.end = bondInDataPacket.End;
                    EmChartData();
                }              
            }
            catch (Exception ee)
            {
                LogUtility.LogTableMessage($"债券一览：{ee.Message}{ee.StackTrace}");
            }
        }

        /// <summary>
        /// Records the new state, forces a fresh table height and lets the host resize this chart.
        /// </summary>
        void bondsInTitle_MaxRestoreClick(bool isMax)
        {
            isMaxWindow = isMax;
            isFirst = true;
            if (WindownSizeChanged != null)
                WindownSizeChanged();
        }

        /// <summary>
        /// Maps each valuation checkbox to its response field and a color index from 0 to 3;
        /// checking adds that series, unchecking removes it.
        /// </summary>
        private void BondsInTitle_CheckedChanged(Item item)
        {
            string filedName = string.Empty;
            int colorIndex = 0;
            switch (item.Name)
            {
                case "debtValuation":
                    filedName = "VALYTM";
                    colorIndex = 0;
                    break;
                case "UnderTheValuation":
                    filedName = "GJSYLZZZSYXGS";
                    colorIndex = 1;
                    break;
                case "CFETSValuation":
                    filedName = "GZSYLWHJYZX";
                    colorIndex = 2;
                    break;
                case "shangHaiValuation":
                    filedName = "GJSYLSHQSS";
                    colorIndex = 3;
                    break;
            }

            if (item.Checked)
            {
                CreateSequenceLine(item.ItemText, filedName, colorIndex, ChartType.Position);
            }
            else
            {
                DeleteSeriesInfo(filedName);
            }
        }

        /// <summary>
        /// Forces a fresh table height. When maximized it lays out at once; otherwise the host is
        /// told first, and if its handler leaves Height unchanged, SetClient runs here so the new
        /// arrangement is still applied.
        /// </summary>
        void bondsInTitle_ChartArrangePosition(bool isUpDown)
        {
            this.isFirst = true;
            if (isMaxWindow)
                SetClient();
            else
            {
                int height = Height;
                if (ChartArrangePosition != null)
                    ChartArrangePosition(isUpDown);
                if (height == Height)
                    SetClient();
            }
        }

        /// <summary>
        /// After the permission check, DataAndImage writes the renamed list and a chart image into
        /// one .xls, Data writes only the list, and Image saves the chart picture to a file the
        /// user picks, then starts a process on it.
        /// </summary>
        void bondsInTitle_ExportExcelClick(TimeDataTitle.ExportType exportType)
        {
            if (!CalveTor.Data.DataCore.DataCore.CreateInstance().IsExport(this.browserMode))
            {
                MessageHelper.MessageShow("提示", "当前仅支持机构用户导出", Controls.ButtonControlExChart.ButtonType.OK);
                return;
            }

            isForbidIndAndCode = false;
            DataTable dataTable = ExportDataTable();//获取dataTableBondsIn

            switch (exportType)
            {
                case TimeDataTitle.ExportType.DataAndImage:
                    if (isForbidIndAndCode)
                    {
                        MessageHelper.MessageShow("提示", "外汇交易中心相关证券品种不支持导出，已为您过滤！");
                    }
                    DataTableData dataTableData = new DataTableData(dataTable, new Point(0, 0));
                    ImageData imageData = new ImageData(emChart.GetImage(), 0, new Point(2, 10));
                    CalveTor.Data.DataCore.DataCore.CreateInstance().ExportDataToExcel(
                        this.browserMode,
                        new List<DataTableData> { dataTableData }, new List<ImageData> { imageData }, bondsInTitle.Title + "_数据.xls", null);

                    break;
                case TimeDataTitle.ExportType.Data:

                    if (isForbidIndAndCode)
                    {
                        MessageHelper.MessageShow("提示", "外汇交易中心相关证券品种不支持导出，已为您过滤！");
                    }
                    CalveTor.Data.DataCore.DataCore.CreateInstance().ExportDataToExcel(this.browserMode, dataTable, bondsInTitle.Title + "_数据.xls", null);
                    break;
                case TimeDataTitle.ExportType.Image:
                    SaveFileDialog dialog = new SaveFileDialog();

                    string itemName = string.Empty;
                    // The default file name uses column 0 of the list row whose column 1 equals
                    // the first selected code; with no match the name is just the suffix.
                    if (dataTableBondsIn != null)
                    {
                        foreach (var item in dataTableBondsIn.Rows)
                        {
                            if (string.Equals(((DataRow)item)[1].ToString(), tableChart.SelectedCodeList[0], StringComparison.OrdinalIgnoreCase))
                            {
                                itemName = ((DataRow)item)[0].ToString();
                                break;
                            }
                        }
                    }

                    dialog.Filter = "Image Files|*.jpg;*.jpeg;*.jpe";
                    dialog.FileName = itemName + "_估值图.jpg";
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        if (!string.IsNullOrEmpty(dialog.FileName))
                        {
                            try
                            {
                                Image image = emChart.GetImage();
                                image.Save(dialog.FileName);
                                System.Diagnostics.Process p = new System.Diagnostics.Process();
                                p.StartInfo.FileName = dialog.FileName;
                                p.StartInfo.Arguments = "rundll32.exe C://WINDOWS//system32//shimgvw.dll,ImageView_Fullscreen";
                                p.Start();
                            }
                            catch (Exception ee)
                            {
                                LogUtility.LogTableMessage($"债券一览：{ee.Message}{ee.StackTrace}");
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The table's menu always exports data only.
        /// </summary>
        void rightMenu_SelectedItemChanged(Item item)
        {
            bondsInTitle_ExportExcelClick(TimeDataTitle.ExportType.Data);
        }

        /// <summary>
        /// The chart's menu always exports the image only.
        /// </summary>
        void RightMenuImage_SelectedItemChanged(Item item)
        {
            bondsInTitle_ExportExcelClick(TimeDataTitle.ExportType.Image);
        }


        //页面交互处理，时间，开始，关闭，查询数据。
        private void bondsInTitle_ButtonClick(string id, Dictionary<string, DateTime> dict)
        {
            // ButtonClick subscribers hear every id first; then close resets this chart and ok
            // requests data for the dates in dict.
            if (this.ButtonClick != null)
                ButtonClick(id);
            switch (id)
            {
                case "close":
                    this.Reset();
                    break;
                case "ok":                  
                    this.RequestBondsInData(dict);
                    break;
            }
        }

        private void TimeDataChart_VisibleChanged(object sender, EventArgs e)
        {
            emChart.Chart.Visible = Visible;
        }

        /// <summary>
        /// Only the splitter of the current arrangement is dragged: hsplit1 when stacked, vSplit
        /// side by side; with neither pressed it returns before any layout.
        /// </summary>
        public override void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            try
            {
                if (bondsInTitle != null && bondsInTitle.IsUpdown)
                {
                    if (!hsplit1.IsMouseDown)
                        return;
                    ParentControl.Cursor = System.Windows.Forms.Cursors.SizeNS;

                    // DrapSplit's result is added to tableHeight as a change; the 50-pixel floor
                    // here is raised again to the DPI-scaled 80 minimum inside SetClient.
                    int height = hsplit1.DrapSplit(e.Y);

                    tableHeight += height;

                    int minHeight = 50;
                    if (tableHeight < minHeight)
                        tableHeight = minHeight;
                }
                else
                {
                    if (!vSplit.IsMouseDown)
                        return;              
                    ParentControl.Cursor = System.Windows.Forms.Cursors.SizeWE;

                    // vSplit returns the new width; zero or less is ignored, and GetLeftWidth
                    // clamps any other value into range before the layout.
                    int width = vSplit.DrapSplit(e.X, leftWidth);
                    if (width <= 0)
                        return;
                    leftWidth = width;
                    GetLeftWidth();
                }

                SetClient();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("BondsInChart-OnMouseMove:" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// hsplit1's drag is cancelled here only when maximized and stacked; a release over the
        /// table is handled by tableChart_TableMouseUp.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            ParentControl.Cursor = Cursors.Default;

            vSplit.CancelDrapSplit();
            if (bondsInTitle != null && bondsInTitle.IsMax && bondsInTitle.IsUpdown)
                hsplit1.CancelDrapSplit();
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            SetClient();
        }

        /// <summary>
        /// Clamps leftWidth between a floor and a ceiling, the ceiling checked last so it wins.
        /// With two 90-pixel leading columns and a 5-pixel vSplit the floor is 200 + 5 + 2 = 207;
        /// at Width 800 the ceiling is 800 - 5 - 10 = 785.
        /// </summary>
        private int GetLeftWidth()
        {
            int minWidth = GetTableMinWidth(2);
            if (leftWidth < minWidth + vSplit.Width + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(2))
                leftWidth = minWidth + vSplit.Width + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(2);

            if (leftWidth > Width - vSplit.Width - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(10) && Width > 0)
                leftWidth = Width - vSplit.Width - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(10);

            return leftWidth;

        }

        /// <summary>
        /// Sums the first count column widths plus 20; it throws if the table has fewer than count
        /// columns.
        /// </summary>
        private int GetTableMinWidth(int count = 2)
        {
            int w = 0;
            for (int i = 0; i < count; i++)
            {
                w += tableChart.ColumnList[i].Width;
            }
            return w + 20;
        }

        /// <summary>
        /// Lays out in dependency order: top splitter, title, table, vSplit, hsplit1, chart
        /// control, then chartBarManage, each placed from the ones before. All steps share one try,
        /// so a failure logs and leaves later parts where they were.
        /// </summary>
        private void SetClient()
        {
            try
            {
                if (isFirst || tableHeight == 0)
                {
                    this.isFirst = false;
                    // At a scale where GetDPIValue returns its input, Height 452 gives 452 - 52 =
                    // 400; stacked halves it to 200, and maximized side by side adds 6 for 406.
                    this.tableHeight = Height <= 0 ? 0 : Height - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(52);

                    if (IsUpdown)//上下排列
                        this.tableHeight /= 2;
                    else if (IsMax)
                        this.tableHeight += 6;
                }

                leftWidth = GetLeftWidth();

                int hSplitHeight = Height <= 0 ? 0 : CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(5);

                if (bondsInTitle != null && IsMax)
                {
                    hSplitHeight = 0;
                }

                if (hSplit != null)
                    hSplit.ClientRectangle = new Rectangle(Left, Top + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1), Width, Height > 0 ? hSplitHeight : 0);

                if (bondsInTitle != null)
                    bondsInTitle.ClientRectangle = new Rectangle(Left, IsMax ? Top : hSplit.Bottom + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1), Width, Height <= 0 ? 0 : CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(33));

                // A visible vertical scroll bar widens the table by the scroll bar size plus 1 so
                // the data area keeps leftWidth.
                int width = tableChart.VscrollBarVisible ? leftWidth + CalveTor.UI.Base.DPIHelper.Instance.ScrollBarSize + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1) : leftWidth;
                if (IsUpdown)
                {
                    width = Width - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(12);
                    if (Height > 0)
                    {
                        int minHeight = CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(80);
                        if (tableHeight < minHeight)
                            tableHeight = minHeight;

                        // Space left for table and chart. With Height 452 and hsplit1 5 high,
                        // height is 385; a table of 200 leaves the chart 185, while a table
                        // dragged to 360 leaves 25, so the chart gets 50 and the table 335.
                        int height = Height - hsplit1.Height - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(62);
                        if (height - tableHeight < emchartMinHeight)
                        {
                            emchartHeight = emchartMinHeight;
                            tableHeight = height - emchartMinHeight;
                        }
                        else
                        {
                            emchartHeight = height - tableHeight;

                            if (emchartHeight < emchartMinHeight)
                                emchartHeight = emchartMinHeight;
                        }
                    }
                }
                else
                {
                    // Side by side the chart takes the table's height.
                    emchartHeight = tableHeight;
                }

                if (tableChart != null)
                    tableChart.ClientRectangle = new Rectangle(Left + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(7), bondsInTitle.Bottom + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(7), width, Height > 0 ? tableHeight - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(2) :0);

                if (vSplit != null)
                {
                    vSplit.ClientRectangle = new Rectangle(tableChart.Right + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(2), tableChart.Top + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1), bondsInTitle.IsUpdown ? 0 : CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(5), tableChart.Height - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1));
                }
                if (hsplit1 != null)
                {
                    hsplit1.ClientRectangle = new Rectangle(tableChart.Left, tableChart.Bottom + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1), tableChart.Width, Height > 0 && bondsInTitle.IsUpdown ? CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(5) :0);
                }

                // The chart control is moved on the UI thread through Invoke.
                if (emChart != null)
                {
                    if (ParentControl != null)
                    {
                        emChartClient = new SetEmchartClient(SetEmChartClient);
                        ParentControl.Invoke(emChartClient);
                    }
                }
                // chartBarManage sits at the chart's top-right corner with zero width.
                chartBarManage.ClientRectangle = new Rectangle(emChart.Chart.Right, emChart.Chart.Top, 0, Height > 0 ? CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(30) : 0);
                InvalidateRegion(this);
            }

            catch (Exception ee)
            {
                LogUtility.LogTableMessage($"债券一览：{ee.Message}{ee.StackTrace}");
            }

        }
        /// <summary>
        /// Stacked, the chart goes just below hsplit1, as wide as the table less 2 and
        /// emchartHeight tall; side by side, it fills from vSplit's right edge to 7 units short of
        /// Right, one unit shorter than the table.
        /// </summary>
        public void SetEmChartClient()
        {
            if (bondsInTitle.IsUpdown)
            {
                this.emChart.Chart.Location = new Point(tableChart.Left + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1), hsplit1.Bottom + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1));
                this.emChart.Chart.Size = new Size(tableChart.Width - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(2), Height <= 0 ? 0 : emchartHeight);
            }
            else
            {
                int width = Right - vSplit.Right - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(7);

                this.emChart.Chart.Location = new Point(vSplit.Right + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1), tableChart.Top + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1));
                this.emChart.Chart.Size = new Size(width, Height <= 0 ? 0 : tableChart.Height - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(1));
            }
            this.emChartClient = null;
        }

        /// <summary>
        /// Run through Invoke by Close; clears its own delegate field afterward.
        /// </summary>
        private void SetEmChartForClose()
        {
            this.emChart.Chart.Size = new System.Drawing.Size(0, 0);
            this.emChartForClose = null;
        }

        /// <summary>
        /// base.Dispose runs first; everything shares one try, so a failure part way skips the rest
        /// of the cleanup and is only logged.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                this.VisibleChanged -= new System.EventHandler(this.TimeDataChart_VisibleChanged);
                // Without this, the singleton data core would keep calling into this disposed
                // chart.
                BondsInDataCore.CreateInstance().BondInDataReceive -= new BondsInDataCore.BondInDataReceiveHandler(this.BondsInDataCore_BondInDataReceive);
                this.emChartClient = null;
                this.emChartForClose = null;

                if (this.rightMenu != null)
                {
                    this.rightMenu.SelectedItemChanged -= new DropContextMenu.SelectedItemChangedHandler(this.rightMenu_SelectedItemChanged);
                    this.rightMenu.Dispose();
                    this.rightMenu = null;
                }

                if (this.rightMenuImage != null)
                {
                    this.rightMenuImage.SelectedItemChanged -= new DropContextMenu.SelectedItemChangedHandler(this.RightMenuImage_SelectedItemChanged);
                    this.rightMenuImage.Dispose();
                    this.rightMenuImage = null;
                }


                if (this.chartBarManage != null)
                {
                    this.chartBarManage.Dispose();
                    this.chartBarManage = null;
                }

                if (this.tableChart != null)
                {
                    this.tableChart.FillDataChanged -= new TableChart.FillDataChangedHandler(this.TableChart_FillDataChanged);
                    this.tableChart.TableMouseDown -= new TableChart.TableMouseDownHandler(this.TableChart_TableMouseDown);
                    this.tableChart.TableMouseUp -= new TableChart.TableMouseUpHandler(this.tableChart_TableMouseUp);
                    this.tableChart.TableKeyDown -= new TableChart.TableKeyDownHandler(this.TableChart_TableKeyDown);
                    this.tableChart.SelectRowChange -= new TableChart.SelectRowChangeHandler(this.TableChart_SelectRowChange);
                    this.tableChart.TableMouseDoubleClick -= new TableChart.TableMouseDoubleClickHandler(this.TableChart_TableMouseDoubleClick);
                    this.tableChart.Dispose();
                    this.tableChart = null;
                }


                this.seriesInfoList = null;
                this.bondsInTitle = null;
                this.ButtonClick = null;
                this.leftColorIndexList = null;
                this.WindownSizeChanged = null;
                this.ChartArrangePosition = null;
                if (this.emChart != null)
                {
                    if (this.emChart.Chart != null)
                    {
                        this.emChart.Chart.MouseDown -= new MouseEventHandler(this.Chart_MouseDown);
                        // The chart control is removed from the parent before being disposed so
                        // the parent holds no disposed child.
                        if (this.ParentControl != null)
                        {
                            this.ParentControl.Controls.Remove(this.emChart.Chart);
                        }
                        this.emChart.Chart.Dispose();
                    }
                    this.emChart = null;
                }
                this.dataTable = null;
                this.dataTableO = null;
                this.dataTableBondsIn = null;
                this.hsplit1 = null;
                this.hSplit = null;
                this.vSplit = null;
                this.TableContainer = null;
                this.rowList = null;
                this.sortCol = null;
                this.ParentControl = null;

            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage($"债券一览：{ex.Message}{ex.StackTrace}");
            }
        }


        /// <summary>
        /// Rebuilds dataTable from dataTableO: one row per response row with the date in column 0
        /// and, for each series column, the value from the response column of the same name. A null
        /// dataTableO leaves the chart empty; either way the chart is redrawn on the UI thread.
        /// </summary>
        private void EmChartData()
        {
            try
            {
                this.dataTable.Rows.Clear();
                if (this.dataTableO != null)
                {
                    DataRow dataRow;
                    for (int i = 0; i < this.dataTableO.Rows.Count; i++)
                    {
                        dataRow = this.dataTable.NewRow();
                        string text = this.dataTableO.Rows[i][0].ToString();

                        // Text in column 0 that parses as a date is reformatted as yyyy-MM-dd and
                        // kept only inside start..end; text that does not parse is kept as it is.
                        DateTime dateTime = DateTime.Now;
                        if (DateTime.TryParse(text, out dateTime))
                        {
                            text = dateTime.ToString("yyyy-MM-dd");
                            if (dateTime > end || dateTime < start)
                                continue;
                        }

                        dataRow[0] = text;
                        for (int j = 1; j < this.dataTable.Columns.Count; j++)
                        {
                            DataColumn dataColumn = this.dataTable.Columns[j];
                            // Matches series to response columns by name; a missing name gives -1
                            // and the indexer throws, so no redraw happens.
                            int ordinal = this.dataTableO.Columns.IndexOf(dataColumn.ColumnName);
                            text = this.dataTableO.Rows[i][ordinal].ToString();

                            double v;
                            if (double.TryParse(text, out v))
                            {
                                // double.MaxValue and double.MinValue become gaps, as does text
                                // that does not parse; other values are rounded to 4 places, so
                                // 2.718281 becomes 2.7183.
                                if (v == double.MaxValue || v == double.MinValue)
                                    dataRow[j] = DBNull.Value;
                                else
                                    dataRow[j] = Math.Round(v, 4);//数据已经4位处理
                            }
                            else
                            {
                                dataRow[j] = DBNull.Value;
                            }
                        }
                        this.dataTable.Rows.Add(dataRow);
                    }
                }

                ParentControl.Invoke(new DrawSequenceChartDelegate(DrawBondsInChart));
            }
            catch (Exception ee)
            {
                LogUtility.LogTableMessage($"债券一览：{ee.Message}{ee.StackTrace}");
            }
        }

        /// <summary>
        /// Hands emChart the current series list before drawing, so added or removed series take
        /// effect.
        /// </summary>
        private void DrawBondsInChart()
        {
            try
            {
                emChart.SeriesInfoList = seriesInfoList;
                DrawChart();
            }
            catch (Exception ee)
            {
                LogUtility.LogTableMessage($"债券一览：{ee.Message}{ee.StackTrace}");
            }
        }

        /// <summary>
        /// Skips drawing while this chart has no height.
        /// </summary>
        private void DrawChart()
        {
            try
            {
                if (Height > 0)
                    emChart.DrawChart();
            }
            catch (Exception ee)
            {
                LogUtility.LogTableMessage("emChart.DrawChart()" + ee.Message + ee.StackTrace + "__" + emChart);
            }
        }

        /// <summary>
        /// Fills each visible row slot from dataTableBondsIn by position; the table's first visible
        /// row is dataTableBondsIn row firstRowIndex.
        /// </summary>
        private void FillData()
        {
            try
            {
                if (this.rowList != null && this.rowList.Count > 0)
                {
                    for (int i = 0; i < this.rowList.Count; i++)
                    {
                        GarmeRia garmeRia = this.rowList[i];
                        string secCode = null;//中债估值与中证估值增加权限，根据债券代码判断是否拥有权限。
                        for (int j = 0, cellcount = garmeRia.CellList.Count; j < cellcount; j++)
                        {
                            // Cell j takes data column j, so a table with more cells than the data
                            // has columns throws into the catch.
                            garmeRia.CellList[j].CellValue = this.dataTableBondsIn.Rows[i + this.firstRowIndex][j].ToString().Trim();

                            switch (j)
                            {
                                // Cell 1 is read before cell 2 in this loop, so secCode is set by
                                // the time cell 2's lock is decided.
                                case 1:
                                    secCode = garmeRia.CellList[1].CellValue;
                                    break;
                                case 2:
                                    garmeRia.CellList[2].IsLock = !BondsInDataCore.CreateInstance().IshasZhongZhaiQX(secCode);
                                    garmeRia.CellList[2].CustomerImage =  ImageIconManager.Lock_Private_Image;
                                    break;
                                case 3:
                                    garmeRia.CellList[3].IsLock = !CalveTor.Data.DataCore.DataCore.CreateInstance().IsHasZhongZhengQX();
                                    garmeRia.CellList[3].CustomerImage = ImageIconManager.Lock_Private_Image;
                                    break;
                            }

                            // Locked empty cells stay empty, and unlocked empty cells show "--".
                            if (string.IsNullOrEmpty(garmeRia.CellList[j].CellValue) && !garmeRia.CellList[j].IsLock) 
                            { 
                                garmeRia.CellList[j].CellValue = strNull;
                            }
                        }
                        // With nothing selected, the first visible row's code becomes the
                        // selection.
                        if (i == 0 && tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count == 0)
                        {
                            tableChart.SelectedCodeList.Clear();
                            tableChart.SelectedCodeList.Add(garmeRia.CellList[1].CellValue);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage($"数据中心：{ex.Message}{ex.StackTrace}");
            }
        }

        //控制画图请求数据。
        public void RequestBondsInData(Dictionary<string,DateTime> dict)
        {
            // Asks for the first selected code's valuation series between dict's StartDate and
            // EndDate; an empty selection or a missing key throws, is logged, and no request is
            // sent.
            try
            {
                BondInDataPacket packet = new BondInDataPacket();
                packet.ChartID = ChartID.ToString();
                packet.SecCode = tableChart.SelectedCodeList[0].Trim();
                packet.Start = dict["StartDate"];
                packet.End = dict["EndDate"];
                packet.isValueData = true;
                if (dataTableO != null)
                {
                    this.dataTableO.Clear();
                    this.dataTableO.Dispose();
                    this.dataTableO = null;
                }
                BondsInDataCore.CreateInstance().SendRequestBondsInData(packet);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage($"债券一览：{ex.Message}{ex.StackTrace}");
            }
        }
        #endregion
    }
}
