/*
 * Builds a back-test detail panel on top of ChartBase. It holds two TableChart grids (portfolio
 * metrics and rebalancing periods), three LableChart section headings, and three EmChart controls
 * that are real WinForms children of ParentControl. The constructor creates the tables and labels,
 * then creates the charts through ParentControl.Invoke so they are built on the parent control's
 * thread. On each size change, OnSizeChanged stacks labels and tables vertically, leaving
 * emchartHeight gaps for the charts. SetEmChartClient then places the charts in those gaps, and
 * Test refills all three charts with fixed rows and redraws them. The tables' FillDataChanged
 * events hand over row lists, which are kept so Dispose can clear them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using EmChart.ChartControl;
using EmChart;
using CalveTor.UI.Module.BackAnalysis;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.Global;
using System.Data;
using EmCore.Utils;
namespace CalveTor.UI.Module.BackAnalysis
{
    /// <summary>
    /// Panel that mixes ChartBase-drawn parts, which are registered in Charts and positioned by
    /// ClientRectangle, with hosted EmChart controls, which are positioned by Location and Size on
    /// ParentControl.
    /// </summary>
    public class BackTestDetail : ChartBase
    {
        #region 字段

        /// <summary>
        /// 投资组合表格
        /// </summary>
        private TableChart combineTable;
        /// <summary>
        /// Row list from combineTable's most recent FillDataChanged event; stays null until the
        /// table raises that event, and is cleared in Dispose.
        /// </summary>
        private List<GarmeRia> comRowList;
        
        

        /// <summary>
        /// 调仓表格
        /// </summary>
        private TableChart transferTable;
        /// <summary>
        /// Row list from transferTable's most recent FillDataChanged event; null until then,
        /// cleared in Dispose.
        /// </summary>
        private List<GarmeRia> transferRowList;

        /// <summary>
        /// 小窗口
        /// </summary>
        CalveTor.UI.Controls.LableChart profitLabel;
        CalveTor.UI.Controls.LableChart singleProfitLabel;
        CalveTor.UI.Controls.LableChart transferLabel;

        #endregion

        /// <summary>
        /// Parameterless delegate used to marshal IniEmChart, SetEmChartClient and DrawChart
        /// through Control.Invoke.
        /// </summary>
        private delegate void EmChartDelegate();

        /// <summary>
        /// ParentControl must be assigned first because IniTable and IniLabel pass it to every
        /// TableChart and LableChart. Control.Invoke blocks until IniEmChart has run, so the three
        /// chart fields are set when the constructor returns. Invoke throws if the parent's window
        /// handle has not been created yet.
        /// </summary>
        public BackTestDetail(Control pControl)
        {
            this.ParentControl = pControl;
            this.IniTable();
            this.IniLabel();
            ParentControl.Invoke(new EmChartDelegate(IniEmChart));
        }

       /// <summary>
       /// Vertical space reserved for each row of EmCharts. OnSizeChanged adds it as a gap under a
       /// label, and SetEmChartClient uses it as the chart height, so the two must stay in step.
       /// </summary>
       private int emchartHeight=150;
       /// <summary>
       /// Spacing used both as the vertical gap between stacked parts and as the horizontal inset
       /// of the tables and the gap between the two side-by-side charts.
       /// </summary>
       private int heightSpec=10;

       #region 表格初始化

        /// <summary>
        /// 投资组合
        /// </summary>
        private void IniTable()
        {

            // The portfolio grid is given fixed columns here; the FillDataChanged handler only
            // receives rows and never defines columns.
            combineTable = new TableChart(ParentControl);

            // Both tables get identical appearance settings: alternating row shading, cell and
            // outer borders, a frozen line, no horizontal scroll bar, hidden parameter row,
            // 28-pixel header, and column dragging turned off.
            combineTable.Property.IsDistinguishOddRow = true;
            combineTable.Property.IsDrawCellBorder = true;
            combineTable.Property.IsDrawBoder = true;
            combineTable.Property.IsHasFrozenLine = true;
            combineTable.Property.IsForbiddenHScrollBar = true;
            combineTable.Property.IsHideParamter = true;
            combineTable.Property.HeadHeight = 28;
            combineTable.Property.IsAllowDropColumn = false;
            combineTable.Style.TableBorderPen = PenManager.Pen_171_171_171;
            combineTable.Style.BoldBorderPen = PenManager.Pen_153_153_153;

            // Width 0 keeps the sequence-number column in the table while giving it no horizontal
            // space on screen.
            var col1 = combineTable.AddColumn("序号", null, true, ColumnMode.TextColumn, false, -1, true);
            col1.Width = 0;
            col1.DataType = DataType.String;
           

            // Every column is a text column with DataType.String, so figures such as returns or
            // ratios reach the cells as preformatted strings.
            var col2 = combineTable.AddColumn("投资组合", null, true, ColumnMode.TextColumn, false, -1, true);
            col2.DataType = DataType.String;
            col2.Width = 100;

            var col3 = combineTable.AddColumn("收益率(%)", null, true, ColumnMode.TextColumn, false, -1, true);
            col3.DataType = DataType.String;
            col3.Width = 100;

            var col4 = combineTable.AddColumn("年化收益率(%)", null, true, ColumnMode.TextColumn, false, -1, true);
            col4.Width = 100;
            col4.DataType = DataType.String;

            var col5 = combineTable.AddColumn("夏普比率", null, true, ColumnMode.TextColumn, false, -1, true);
            col5.Width = 100;
            col5.DataType = DataType.String;

            var col6 = combineTable.AddColumn("最大回撤", null, true, ColumnMode.TextColumn, false, -1, true);
            col6.Width = 100;
            col6.DataType = DataType.String;

            var col7 = combineTable.AddColumn("最大涨幅", null, true, ColumnMode.TextColumn, false, -1, true);
            col7.Width = 100;
            col7.DataType = DataType.String;
          
            var col8 = combineTable.AddColumn("Beta", null, true, ColumnMode.TextColumn, false, -1, true);
            col8.Width = 100;
            col8.DataType = DataType.String;

            // Each time the table needs rows, it raises this event; the handler stores the list
            // and calls FillDataCom.
            combineTable.FillDataChanged+=new TableChart.FillDataChangedHandler(CombineTable_FillDataChanged);
           
            // Registering in Charts makes the table part of this ChartBase; its placement is set
            // later in OnSizeChanged.
            Charts.Add(combineTable);

            ///////////////调仓表格////

            transferTable = new TableChart(ParentControl);

            transferTable.Property.IsDistinguishOddRow = true;
            transferTable.Property.IsDrawCellBorder = true;
            transferTable.Property.IsDrawBoder = true;
            transferTable.Property.IsHasFrozenLine = true;
            transferTable.Property.IsForbiddenHScrollBar = true;
            transferTable.Property.IsHideParamter = true;
            transferTable.Property.HeadHeight = 28;
            transferTable.Property.IsAllowDropColumn = false;
            transferTable.Style.TableBorderPen = PenManager.Pen_171_171_171;
            transferTable.Style.BoldBorderPen = PenManager.Pen_153_153_153;

            // As in the portfolio grid, the first column is a zero-width sequence column; the
            // visible columns follow it left to right.
            var colnum = transferTable.AddColumn("序号", null, true, ColumnMode.TextColumn, false, -1, true);
            colnum.Width = 0;
            colnum.DataType = DataType.String;

            var coltimespan = transferTable.AddColumn("周期数", null, true, ColumnMode.TextColumn, false, -1, true);
            coltimespan.DataType = DataType.String;
            coltimespan.Width = 100;

            var colbegintime = transferTable.AddColumn("买入日期", null, true, ColumnMode.TextColumn, false, -1, true);
            colbegintime.DataType = DataType.String;
            colbegintime.Width = 100;

            var colendtime = transferTable.AddColumn("卖出日期", null, true, ColumnMode.TextColumn, false, -1, true);
            colendtime.Width = 100;
            colendtime.DataType = DataType.String;

            var colstockcount = transferTable.AddColumn("股票只数", null, true, ColumnMode.TextColumn, false, -1, true);
            colstockcount.Width = 100;
            colstockcount.DataType = DataType.String;

            var colbuycount = transferTable.AddColumn("买入只数", null, true, ColumnMode.TextColumn, false, -1, true);
            colbuycount.Width = 100;
            colbuycount.DataType = DataType.String;

            var colsellcount = transferTable.AddColumn("卖出只数", null, true, ColumnMode.TextColumn, false, -1, true);
            colsellcount.Width = 100;
            colsellcount.DataType = DataType.String;

            var colchangerate = transferTable.AddColumn("换手率", null, true, ColumnMode.TextColumn, false, -1, true);
            colchangerate.Width = 100;
            colchangerate.DataType = DataType.String;

            var colincome = transferTable.AddColumn("本期收益", null, true, ColumnMode.TextColumn, false, -1, true);
            colincome.Width = 100;
            colincome.DataType = DataType.String;

            var colbenchmarkincome = transferTable.AddColumn("沪深300收益", null, true, ColumnMode.TextColumn, false, -1, true);
            colbenchmarkincome.Width = 100;
            colbenchmarkincome.DataType = DataType.String;
          
            var colexcessincome = transferTable.AddColumn("超额收益", null, true, ColumnMode.TextColumn, false, -1, true);
            colexcessincome.Width = 100;
            colexcessincome.DataType = DataType.String;

            // Same wiring as combineTable: the handler stores the list and calls FillDataTransfer.
            transferTable.FillDataChanged += new TableChart.FillDataChangedHandler(TransferTable_FillDataChanged);

            Charts.Add(transferTable);


        }

        /// <summary>
        /// Returns a standalone EMTable with the same border pens as the TableCharts, column
        /// selection and the column menu turned off, and both scroll bars disabled. It is not added
        /// to Charts.
        /// </summary>
        private EMTable CreateTable()
        {
            EMTable table = new EMTable();
            table.EmTableStyle.TableBorderPen = PenManager.Pen_171_171_171;
            table.IsHideParamter = true;
            table.IsDrawBoder = true;
            table.AllowSelectedColumn = false;
            table.IsForbiddenColMenu = true;
            table.EmTableStyle.BoldBorderPen = PenManager.Pen_153_153_153;
            // Sets the header row height to the library's height for a hidden parameter row,
            // matching IsHideParamter = true above.
            table.TempColumnHeight = table.HideParamterColHeight;
            table.IsForbiddenHScrollBar = true;
            table.IsForbiddenVScrollBar = true;
            return table;
        }
       #endregion

        #region 标题初始化

        /// <summary>
        /// 小窗口标题
        /// </summary>
        private void IniLabel()
        {
            // All three headings share one style: light grey fill, darker border, no left accent
            // line and 10-pixel padding. Their rectangles are assigned only in OnSizeChanged.
            profitLabel = new CalveTor.UI.Controls.LableChart(ParentControl);
            profitLabel.Text = "累计收益表现";
            profitLabel.Background = BrushManager.Brush_235_235_235;
            profitLabel.BorderPen = PenManager.Pen_135_135_135;
            profitLabel.IsDrawBorder = true;
            profitLabel.IsDrawLeftLine = false;
            profitLabel.Padding = 10;
            Charts.Add(profitLabel);

            singleProfitLabel = new CalveTor.UI.Controls.LableChart(ParentControl);
            singleProfitLabel.Text = "单次持仓收益分布";
            singleProfitLabel.Background = BrushManager.Brush_235_235_235;
            singleProfitLabel.BorderPen = PenManager.Pen_135_135_135;
            singleProfitLabel.IsDrawBorder = true;
            singleProfitLabel.IsDrawLeftLine = false;
            singleProfitLabel.Padding = 10;
            Charts.Add(singleProfitLabel);

            transferLabel = new CalveTor.UI.Controls.LableChart(ParentControl);
            transferLabel.Text = "调仓分析";
            transferLabel.Background = BrushManager.Brush_235_235_235;
            transferLabel.BorderPen = PenManager.Pen_135_135_135;
            transferLabel.IsDrawBorder = true;
            transferLabel.IsDrawLeftLine = false;
            transferLabel.Padding = 10;
            Charts.Add(transferLabel);
        }

        #endregion

        #region EmChart初始化

       /// <summary>
       /// EmChart
       /// </summary>
       private void IniEmChart()
       {
           // Each chart starts hidden (CreateEmChart clears Visible) and is added to
           // ParentControl.Controls, so it shows only once EmChartVisible is set to true. Because
           // it is a hosted control, it must be positioned separately from the ChartBase layout.
           profitEmChart = CreateEmChart();
           ParentControl.Controls.Add(profitEmChart.Chart);
           absolutelyProfitEmChart = CreateEmChart();
           ParentControl.Controls.Add(absolutelyProfitEmChart.Chart);
           relativeProfitEmChart = CreateEmChart();
           ParentControl.Controls.Add(relativeProfitEmChart.Chart);
       }
        /// <summary>
        /// 累计收益图
        /// </summary>
        private EmChart.ChartControl.EmChart profitEmChart = null;
        /// <summary>
        /// 单次持仓收益分布--按周期
        /// </summary>
        private EmChart.ChartControl.EmChart absolutelyProfitEmChart = null;
        /// <summary>
        /// 单次持仓收益分布--按周期
        /// </summary>
        private EmChart.ChartControl.EmChart relativeProfitEmChart = null;

        /// <summary>
        /// Factory shared by all three charts: hidden control, legend on the right, Y2 zero line
        /// off, an empty DataTable, and the current theme's font colour.
        /// </summary>
        private EmChart.ChartControl.EmChart CreateEmChart()
        {
            EmChart.ChartControl.EmChart emChart = new EmChart.ChartControl.EmChart();
            emChart.Chart.Visible = false;
            emChart.LegendPos = LegendPos.Right;
            emChart.XAxisType = AxisType.Y;
            emChart.ShowY2ZeroLine = false;
            // An empty DataTable means later fills can clear and add columns without a null check.
            emChart.DataTable = new DataTable();
            // Default x field name; each fill below replaces it with the name of the first column
            // it creates.
            emChart.XAxisFiledName = "dateTime";
            emChart.SetAllParamsFontColor(ColorThemeManager.CurrentColorTheme.Color_73_73_73);

            return emChart;
        }

        /// <summary>
        /// Write-only switch that shows or hides all three charts together. It dereferences every
        /// chart, so it can be used only after IniEmChart has run and before Dispose nulls the
        /// fields.
        /// </summary>
        public bool EmChartVisible
        {
            set
            {
                profitEmChart.Chart.Visible = value;
                absolutelyProfitEmChart.Chart.Visible = value;
                relativeProfitEmChart.Chart.Visible = value;
            }
        }

        /// <summary>
        /// Redraws the three charts. It skips drawing when this panel has no height, and any
        /// exception from drawing is caught and dropped, so a failed draw leaves the previous
        /// image.
        /// </summary>
        private void DrawChart()
        {
            try
            {
                if (Height <= 0) return;

                profitEmChart.DrawChart();
                absolutelyProfitEmChart.DrawChart();
                relativeProfitEmChart.DrawChart();
            }
            catch { }
        }
        #endregion

        #region 测试EmChart数据

        /// <summary>
        /// Rebuilds the cumulative-return chart from scratch. It clears columns and rows, adds
        /// string column "datetime" as the x axis and double column "1" for the series, then adds
        /// five rows (for example, "2015-05-08" → -5 and "2015-11-04" → 6). Because it runs on
        /// every size change, rebuilding rather than appending keeps the row count at five.
        /// </summary>
        private void Test()
        {
            ////累计收益///
            profitEmChart.DataTable.Columns.Clear();
            profitEmChart.DataTable.Rows.Clear();
            profitEmChart.XAxisFiledName = "datetime";
            profitEmChart.DataTable.Columns.Add("datetime", typeof(string));
            List<SeriesInfo> tempSeriesIndoList = new List<SeriesInfo>();
            // FiledName "1" must equal the double column's name so the Area series reads its
            // values from that column; colorIndex 0 selects the first colour slot.
            SeriesInfo seriesInfo = CreateSequenceLine("累计收益表现", "1", 0, EmChart.ChartControl.ChartType.Area);
            profitEmChart.DataTable.Columns.Add("1", typeof(double));
            tempSeriesIndoList.Add(seriesInfo);
            DataRow seriesRow = profitEmChart.DataTable.NewRow();
            seriesRow[0] = "2015-05-08"; //日期
            seriesRow[1] = -5;
            profitEmChart.DataTable.Rows.Add(seriesRow);

            seriesRow = profitEmChart.DataTable.NewRow();
            seriesRow[0] = "2015-06-19"; //日期
            seriesRow[1] = 3;
            profitEmChart.DataTable.Rows.Add(seriesRow);


            seriesRow = profitEmChart.DataTable.NewRow();
            seriesRow[0] = "2015-08-03"; //日期
            seriesRow[1] = 2;
            profitEmChart.DataTable.Rows.Add(seriesRow);

            seriesRow = profitEmChart.DataTable.NewRow();
            seriesRow[0] = "2015-09-16"; //日期
            seriesRow[1] = 4;
            profitEmChart.DataTable.Rows.Add(seriesRow);

            seriesRow = profitEmChart.DataTable.NewRow();
            seriesRow[0] = "2015-11-04"; //日期
            seriesRow[1] = 6;
            profitEmChart.DataTable.Rows.Add(seriesRow);
            // The series list is assigned after the rows are in place, so the chart sees a
            // complete table.
            profitEmChart.SeriesInfoList = tempSeriesIndoList;

            Test1();
            Test2();
            // Drawing is marshalled to the parent's thread after all three tables are filled, and
            // is skipped when Height is 0.
            ParentControl.Invoke(new EmChartDelegate(DrawChart));
        }

       /// <summary>
       /// 绝对收益
       /// </summary>
        private void Test1()
        {

          
            //绝对收益///
            absolutelyProfitEmChart.DataTable.Columns.Clear();
            // Same rebuild pattern for the first distribution chart. The x column "stockspec"
            // holds percentage bucket labels "6.00%" to "30.00%", and column "1" holds a count per
            // bucket, drawn as a horizontal histogram. The five values are 2, 1, 2, 4, 3.
            absolutelyProfitEmChart.DataTable.Rows.Clear();
            absolutelyProfitEmChart.XAxisFiledName = "stockspec";
            absolutelyProfitEmChart.DataTable.Columns.Add("stockspec", typeof(string));
            List<SeriesInfo> tempSeriesIndoList = new List<SeriesInfo>();
            SeriesInfo seriesInfo = CreateSequenceLine("绝对收益", "1", 0, EmChart.ChartControl.ChartType.HOR_Histogram);
            absolutelyProfitEmChart.DataTable.Columns.Add("1", typeof(double));
            tempSeriesIndoList.Add(seriesInfo);
            DataRow seriesRow = absolutelyProfitEmChart.DataTable.NewRow();
            seriesRow[0] = "6.00%";
            seriesRow[1] = 2;
            absolutelyProfitEmChart.DataTable.Rows.Add(seriesRow);

            seriesRow = absolutelyProfitEmChart.DataTable.NewRow();
            seriesRow[0] = "12.00%";
            seriesRow[1] = 1;
            absolutelyProfitEmChart.DataTable.Rows.Add(seriesRow);


            seriesRow = absolutelyProfitEmChart.DataTable.NewRow();
            seriesRow[0] = "18.00%";
            seriesRow[1] = 2;
            absolutelyProfitEmChart.DataTable.Rows.Add(seriesRow);

            seriesRow = absolutelyProfitEmChart.DataTable.NewRow();
            seriesRow[0] = "24.00%";
            seriesRow[1] = 4;
            absolutelyProfitEmChart.DataTable.Rows.Add(seriesRow);

            seriesRow = absolutelyProfitEmChart.DataTable.NewRow();
            seriesRow[0] = "30.00%";
            seriesRow[1] = 3;
            absolutelyProfitEmChart.DataTable.Rows.Add(seriesRow);
            absolutelyProfitEmChart.SeriesInfoList = tempSeriesIndoList;

           
        }
      /// <summary>
      /// 相对收益
      /// </summary>
      private void Test2()
      {
          //相对收益///
            relativeProfitEmChart.DataTable.Columns.Clear();
            // Same structure as the absolute chart, under legend "相对收益", with identical bucket
            // labels and counts.
            relativeProfitEmChart.DataTable.Rows.Clear();
            relativeProfitEmChart.XAxisFiledName = "stockspec";
            relativeProfitEmChart.DataTable.Columns.Add("stockspec", typeof(string));
            List<SeriesInfo> tempSeriesIndoList = new List<SeriesInfo>();
            SeriesInfo seriesInfo = CreateSequenceLine("相对收益", "1", 0, EmChart.ChartControl.ChartType.HOR_Histogram);
            relativeProfitEmChart.DataTable.Columns.Add("1", typeof(double));
            tempSeriesIndoList.Add(seriesInfo);
            DataRow seriesRow = relativeProfitEmChart.DataTable.NewRow();
            seriesRow[0] = "6.00%";
            seriesRow[1] = 2;
            relativeProfitEmChart.DataTable.Rows.Add(seriesRow);

            seriesRow = relativeProfitEmChart.DataTable.NewRow();
            seriesRow[0] = "12.00%";
            seriesRow[1] = 1;
            relativeProfitEmChart.DataTable.Rows.Add(seriesRow);


            seriesRow = relativeProfitEmChart.DataTable.NewRow();
            seriesRow[0] = "18.00%";
            seriesRow[1] = 2;
            relativeProfitEmChart.DataTable.Rows.Add(seriesRow);

            seriesRow = relativeProfitEmChart.DataTable.NewRow();
            seriesRow[0] = "24.00%";
            seriesRow[1] = 4;
            relativeProfitEmChart.DataTable.Rows.Add(seriesRow);

            seriesRow = relativeProfitEmChart.DataTable.NewRow();
            seriesRow[0] = "30.00%";
            seriesRow[1] = 3;
            relativeProfitEmChart.DataTable.Rows.Add(seriesRow);
            relativeProfitEmChart.SeriesInfoList = tempSeriesIndoList;

      }

       #region 辅助方法

       /// <summary>
        /// 创建序列线型（可设置名称，列名，颜色，显示类型）
        /// </summary>
        /// <param name="filedName">列名</param>
        /// <param name="chartType">显示类型</param>
        /// <returns></returns>
        private SeriesInfo CreateSequenceLine(string legendName, string filedName, int colorIndex, ChartType chartType, bool isY2Axis = false)
        {
            // Wraps the settings into a SeriesInfo. colorIndex is stored as Index, and isY2Axis
            // defaults to false, so every series created in this class uses the primary Y axis.
            SeriesInfo seriesInfo = new SeriesInfo();
            seriesInfo.LegendName = legendName;
            seriesInfo.FiledName = filedName;
            seriesInfo.Visible = true;
            seriesInfo.Index = colorIndex;
            seriesInfo.ChartType = chartType;
            seriesInfo.IsY2Axis = isY2Axis;
            return seriesInfo;
        }

        #endregion

        #endregion

        #region 表格绘制事件
        /// <summary>
        /// 投资组合
        /// </summary>
        /// <param name="rowList"></param>
        /// <param name="firstRowIndex"></param>
        /// <param name="lastRowIndex"></param>
        /// <param name="firstFrozenColumnIndex"></param>
        /// <param name="lastFrozenColumnIndex"></param>
        /// <param name="firstColumnIndex"></param>
        /// <param name="lastColumnIndex"></param>
        /// <param name="chartId"></param>
        /// <param name="isScrollBar"></param>
        private void CombineTable_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // The row and column window arguments are ignored; only the list reference is kept,
            // and it is replaced on every event.
            comRowList = rowList;
            FillDataCom();
        }

       /// <summary>
        /// 调仓分析表格绘制
       /// </summary>
       /// <param name="rowList"></param>
       /// <param name="firstRowIndex"></param>
       /// <param name="lastRowIndex"></param>
       /// <param name="firstFrozenColumnIndex"></param>
       /// <param name="lastFrozenColumnIndex"></param>
       /// <param name="firstColumnIndex"></param>
       /// <param name="lastColumnIndex"></param>
       /// <param name="chartId"></param>
       /// <param name="isScrollBar"></param>
        private void TransferTable_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // As with the portfolio table, only the list reference is kept and the index arguments
            // are not used.
            transferRowList = rowList;
            FillDataTransfer();
        }
        #endregion
        #region 绘制表格数据
        /// <summary>
        /// 投资组合数据
        /// </summary>
        private void FillDataCom()
        {
            try
            {
            }
            catch (Exception ex)
            {
                // Failures are logged with message and stack trace and not rethrown, so a fill
                // error never reaches the table's event raiser.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

       /// <summary>
       /// 调仓数据
       /// </summary>
        private void FillDataTransfer()
        {
            try
            {
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        #endregion
        #region 业务逻辑

        #region 响应布局更改动作
        /// <summary>
        /// 界面布局改变时触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Layout trace with Left=0, Top=0, label height L and Height>0: profitLabel spans
            // 0..L, and the gap from L+10 to L+160 holds the profit chart. combineTable sits at
            // y=L+160, x=10, width Width−20, height 63. singleProfitLabel starts at L+233, and its
            // charts occupy 2L+243 to 2L+393. transferLabel starts at 2L+393, and transferTable
            // starts at 3L+403. When Height is 0, labels, tables and charts all collapse to zero
            // height.
            try
            {
                base.OnSizeChanged(e);
                profitLabel.ClientRectangle = new Rectangle(Left, Top, Width, Height > 0? DPIHelper.Instance.GetDPIValue(24):0);
               
                combineTable.ClientRectangle = new Rectangle(profitLabel.Left + heightSpec, profitLabel.Bottom + emchartHeight + heightSpec,
                   profitLabel.Width - heightSpec*2, Height > 0 ? 63 : 0);
                singleProfitLabel.ClientRectangle = new Rectangle(profitLabel.Left, combineTable.Bottom + heightSpec, profitLabel.Width, profitLabel.Height);
                
                transferLabel.ClientRectangle = new Rectangle(profitLabel.Left, singleProfitLabel.Bottom + emchartHeight + heightSpec, profitLabel.Width, profitLabel.Height);
               
                transferTable.ClientRectangle = new Rectangle(combineTable.Left, transferLabel.Bottom + heightSpec, combineTable.Width,
                   Height > 0 ? 63 : 0);
                
                // Chart positions depend on the label rectangles set just above, so this call must
                // come after them. It goes through Invoke because the charts are child controls of
                // ParentControl.
                ParentControl.Invoke(new EmChartDelegate(SetEmChartClient));

                // Repopulates and redraws the charts on every resize.
                Test();
            }
            catch (Exception ex)
            {
                // Any layout, Invoke or fill failure is logged rather than thrown back to the
                // resize caller.
                LogUtility.LogTableMessage("回测分析：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Places the hosted charts relative to the labels, so it assumes OnSizeChanged has already
        /// set their rectangles. The profit chart spans the full Width. For the lower pair, emw =
        /// (Width − 10) / 2; with Width = 810, emw = 400 and the second chart starts at Left + 410.
        /// Integer division drops one pixel when Width − 10 is odd.
        /// </summary>
        public void SetEmChartClient()
        {
            int h = Height > 0 ? emchartHeight : 0;
            profitEmChart.Chart.Location = new Point(profitLabel.Left, profitLabel.Bottom + heightSpec);
            profitEmChart.Chart.Size = new Size(this.Width, h);

            int emw = (Width - heightSpec) / 2;

            absolutelyProfitEmChart.Chart.Location = new Point(profitLabel.Left, singleProfitLabel.Bottom + heightSpec);
            absolutelyProfitEmChart.Chart.Size = new Size(emw, h);

            relativeProfitEmChart.Chart.Location = new Point(profitLabel.Left + emw + heightSpec, singleProfitLabel.Bottom + heightSpec);
            relativeProfitEmChart.Chart.Size = new Size(emw, h);
        }
        #endregion

        #region 释放对象

        /// <summary>
        /// The base class disposes first. profitEmChart's control is then removed from
        /// ParentControl, when there is one, and disposed. The remaining chart, label and table
        /// fields are only set to null.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (profitEmChart != null)
            {
                if (profitEmChart.Chart != null)
                {
                    if (ParentControl != null)
                        ParentControl.Controls.Remove(profitEmChart.Chart);
                    profitEmChart.Chart.Dispose();

                }
                profitEmChart = null;
            }
            absolutelyProfitEmChart = null;
            relativeProfitEmChart = null;
            profitLabel = null;
            singleProfitLabel = null;
            transferLabel = null;
            combineTable = null;
            transferTable = null;
            // A row list that no fill event ever supplied is still null, and the helper returns at
            // once for it.
            DisposeGarmeRiaList(comRowList);
            DisposeGarmeRiaList(transferRowList);
        }
        /// <summary>
        /// 释放行集合
        /// </summary>
        /// <param name="rList"></param>
        private void DisposeGarmeRiaList(List<GarmeRia> rList)
        {
            // Clear and TrimExcess act on the same list instance the table passed to the fill
            // handler, so any other holder of that reference also sees it empty.
            if (rList == null) return;
            rList.Clear();
            rList.TrimExcess();
            rList = null;
        }
        #endregion
        #endregion
    }
}
