/*
 * Builds a back-test ranking view: a strip of parameter inputs (a date range, two text boxes and a
 * button), followed by two captioned chart areas, one holding a stacked-bar series and one a
 * mountain series. The constructor registers the drawn widgets in Charts. It then creates the two
 * EmChart controls on the parent's thread and adds them to ParentControl.Controls. Each size
 * change lays everything out from the top down, computes emchartHeight, positions the chart
 * controls from it, then refills both tables with fixed rows and redraws. Dispose detaches and
 * disposes the chart controls and clears the widget and chart fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using EmChart.ChartControl;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.BackAnalysis
{
    public class RankingAnalysis : ChartBase
    {
        private LableChart timeRangeLable;//回测时间区间
        private LableChart zhiLable;//“至”
        private LableChart cycleLable;//持股周期label
        private LableChart sectionLable;//分段数label
        private DateTimeChart startDateTime;//开始日期
        private DateTimeChart endDateTime;//结束日期
        private TextBoxChartNew cycleTextBox;
        private TextBoxChartNew sectionTextBox;
        private ButtonExChart btnAnalysis;//排名分析
        private LableChart yearProfitLabel;//年化收益率对比
        private LableChart sumProfitLabel;//累计收益率对比
        private Rectangle paramRect;//参数矩形区域
        /// <summary>
        /// Height given to each chart control. It is set in OnSizeChanged and read by
        /// SetEmChartClient, so layout must run before the charts are positioned; it stays 0 until
        /// the first size change.
        /// </summary>
        private int emchartHeight = 0;
        /// <summary>
        /// Pixel spacing used as the outer margin, the gap between rows and the gap after widgets;
        /// it is doubled between input groups and is not DPI-scaled.
        /// </summary>
        private int heightSpec = 10;
        /// <summary>
        /// Created on the parent's thread in IniEmChart, so it is null until that call returns and
        /// null again after Dispose.
        /// </summary>
        EmChart.ChartControl.EmChart yearProfitEmChart = null;
        EmChart.ChartControl.EmChart sumProfitEmChart = null;
        
        #region 构造函数
        public RankingAnalysis(Control pControl)
        {
            // Must be set before the helpers run, since every widget is constructed against it and
            // IniEmChart adds the charts to its Controls.
            ParentControl = pControl;
            IniParaTool();
            IniLabel();
            // The chart controls are WinForms controls, so they are created through Invoke on the
            // thread that owns the parent; this needs the parent's handle to exist and blocks
            // until creation finishes.
            ParentControl.Invoke(new EmChartDelegate(IniEmChart));
        }
        #endregion
        #region 初始化图表参数框
        private void IniParaTool()
        {
            //时间区间
            timeRangeLable = new LableChart(ParentControl);
            timeRangeLable.Text = "回测时间区间";
            timeRangeLable.Background = BrushManager.Brush_235_235_235;
            Charts.Add(timeRangeLable);
            //“至”
            zhiLable = new LableChart(ParentControl);
            zhiLable.Text = "至";
            zhiLable.Background = BrushManager.Brush_235_235_235;
            Charts.Add(zhiLable);
            //持股周期
            cycleLable = new LableChart(ParentControl);
            cycleLable.Text = "持股周期(交易日)";
            cycleLable.Background = BrushManager.Brush_235_235_235;
            Charts.Add(cycleLable);
            //分段数
            sectionLable = new LableChart(ParentControl);
            sectionLable.Text = "分段数";
            sectionLable.Background = BrushManager.Brush_235_235_235;
            Charts.Add(sectionLable);
            //开始日期
            startDateTime = new DateTimeChart(ParentControl);
            Charts.Add(startDateTime);
            //结束日期
            endDateTime = new DateTimeChart(ParentControl);
            Charts.Add(endDateTime);
            //持股周期输入框
            cycleTextBox = new TextBoxChartNew(ParentControl);
            Charts.Add(cycleTextBox);
            //分段数输入框
            sectionTextBox = new TextBoxChartNew(ParentControl);
            Charts.Add(sectionTextBox);
            //排名分析
            btnAnalysis = new ButtonExChart(ParentControl);
            btnAnalysis.Caption = "排名分析";
            btnAnalysis.BackImage = ImageIconManager.Statcal_Btn_Image;
            btnAnalysis.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            btnAnalysis.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            btnAnalysis.ButtonClick += BtnAnalysis_ButtonClick;
            Charts.Add(btnAnalysis);
        }
        #endregion
        #region 初始化排名分析图表
        private void IniEmChart()
        {
            //年化收益率分段对比
            yearProfitEmChart = CreateEmChart();
            // Adding the chart's Control as a child of the parent means it is placed by
            // SetEmChartClient rather than held in Charts.
            ParentControl.Controls.Add(yearProfitEmChart.Chart);
            //累计收传率分段对比
            sumProfitEmChart = CreateEmChart();
            ParentControl.Controls.Add(sumProfitEmChart.Chart);
        }
        #region 创建Emchart通用方法
        /// <summary>
        /// 创建Emchart通用方法
        /// </summary>
        private EmChart.ChartControl.EmChart CreateEmChart()
        {
            EmChart.ChartControl.EmChart tempChart = new EmChart.ChartControl.EmChart();
            tempChart.Chart.Visible = true;//用于emchart处理画图大小
            tempChart.LegendPos = EmChart.LegendPos.TOP;
            tempChart.XAxisType = EmChart.AxisType.CATEGORY;
            tempChart.ShowY2ZeroLine = false;
            // An empty table is attached here so Test and Test1 can clear and add columns without
            // a null check.
            tempChart.DataTable = new DataTable();
            tempChart.SetAllParamsFontColor(ColorThemeManager.CurrentColorTheme.Color_73_73_73);
            return tempChart;
        }
        #endregion
        #region "图表文字标签“年化收益率分段对比” 和 “累计收益率分段对比”
        private void IniLabel()
        {
            yearProfitLabel = new LableChart(ParentControl);
            yearProfitLabel.Text = "年化收益率分段对比";
            yearProfitLabel.Background = BrushManager.Brush_235_235_235;
            yearProfitLabel.BorderPen = PenManager.Pen_135_135_135;
            // Border is enabled with the grey pen, but the left line is turned off.
            yearProfitLabel.IsDrawBorder = true;
            yearProfitLabel.IsDrawLeftLine = false;
            yearProfitLabel.Padding = 10;
            Charts.Add(yearProfitLabel);
            sumProfitLabel = new LableChart(ParentControl);
            sumProfitLabel.Text = "累计收益率分段对比";
            sumProfitLabel.Background = BrushManager.Brush_235_235_235;
            sumProfitLabel.BorderPen = PenManager.Pen_135_135_135;
            sumProfitLabel.IsDrawBorder = true;
            sumProfitLabel.IsDrawLeftLine = false;
            sumProfitLabel.Padding = 10;
            Charts.Add(sumProfitLabel);
        }
        #endregion

        //图像
        public bool EmChartVisible
        {
            set
            {
                // Both charts are null before IniEmChart has run and after Dispose, so in those
                // states the setter does nothing instead of throwing.
                if (yearProfitEmChart != null && yearProfitEmChart.Chart != null)
                    yearProfitEmChart.Chart.Visible = value;
                if (sumProfitEmChart != null && sumProfitEmChart.Chart != null)
                    sumProfitEmChart.Chart.Visible = value;
            }
        }

        private void Test()
        {
		   // Columns and rows are cleared first because this runs on every resize; adding the
		   // "stockspec" column a second time would throw a DuplicateNameException.
		   yearProfitEmChart.DataTable.Columns.Clear();
            yearProfitEmChart.DataTable.Rows.Clear();
            // Category labels come from the "stockspec" string column at index 0; each value goes
            // in the double column "1" at index 1, which the series names as its field.
            yearProfitEmChart.XAxisFiledName = "stockspec";
            yearProfitEmChart.DataTable.Columns.Add("stockspec", typeof(string));

            List<SeriesInfo> sequenceInfos = new List<SeriesInfo>();

            // One stacked-bar series on the primary axis with color index 0, reading column "1".
            var seriesinfo = CreateSequenceLine("年化收益率", "1", 0, EmChart.ChartControl.ChartType.STACKED_BAR,false);
            yearProfitEmChart.DataTable.Columns.Add("1", typeof(double));
            sequenceInfos.Add(seriesinfo);

            // Five rows are added, one per range label, with values -5, 3, 2, 4 and 6; only the
            // first is negative.
            DataRow dr1 = yearProfitEmChart.DataTable.NewRow();
            dr1[0] = "0-10";
            dr1[1] = -5;
            yearProfitEmChart.DataTable.Rows.Add(dr1);

            dr1 = yearProfitEmChart.DataTable.NewRow();
            dr1[0] = "20-30";
            dr1[1] = 3;
            yearProfitEmChart.DataTable.Rows.Add(dr1);

            DataRow dr2 = yearProfitEmChart.DataTable.NewRow();
            dr2[0] = "40-50";
            dr2[1] = 2;
            yearProfitEmChart.DataTable.Rows.Add(dr2);

            dr2 = yearProfitEmChart.DataTable.NewRow();
            dr2[0] = "60-70";
            dr2[1] = 4;
            yearProfitEmChart.DataTable.Rows.Add(dr2);

            dr2 = yearProfitEmChart.DataTable.NewRow();
            dr2[0] = "80-90";
            dr2[1] = 6;
            yearProfitEmChart.DataTable.Rows.Add(dr2);

            // Assigned after the rows are in place; drawing happens only later, through DrawChart.
            yearProfitEmChart.SeriesInfoList = sequenceInfos;

            // Fills the second chart, then one Invoke draws both on the parent's thread.
            Test1();
            ParentControl.Invoke(new EmChartDelegate(DrawChart));
        }
        private void Test1()
        {
		   sumProfitEmChart.DataTable.Columns.Clear();
            sumProfitEmChart.DataTable.Rows.Clear();
            sumProfitEmChart.XAxisFiledName = "stockspec";
            sumProfitEmChart.DataTable.Columns.Add("stockspec", typeof(string));

            List<SeriesInfo> sequenceInfos = new List<SeriesInfo>();

            // Same column layout and rows as the first chart, but drawn as a mountain series; its
            // legend text is the same string as the bar chart's.
            var seriesinfo = CreateSequenceLine("年化收益率", "1", 0, EmChart.ChartControl.ChartType.MOUNTAIN, false);
            sumProfitEmChart.DataTable.Columns.Add("1", typeof(double));
            sequenceInfos.Add(seriesinfo);

            DataRow dr1 = sumProfitEmChart.DataTable.NewRow();
            dr1[0] = "0-10";
            dr1[1] = -5;
            sumProfitEmChart.DataTable.Rows.Add(dr1);

            dr1 = sumProfitEmChart.DataTable.NewRow();
            dr1[0] = "20-30";
            dr1[1] = 3;
            sumProfitEmChart.DataTable.Rows.Add(dr1);

            DataRow dr2 = sumProfitEmChart.DataTable.NewRow();
            dr2[0] = "40-50";
            dr2[1] = 2;
            sumProfitEmChart.DataTable.Rows.Add(dr2);

            dr2 = sumProfitEmChart.DataTable.NewRow();
            dr2[0] = "60-70";
            dr2[1] = 4;
            sumProfitEmChart.DataTable.Rows.Add(dr2);

            dr2 = sumProfitEmChart.DataTable.NewRow();
            dr2[0] = "80-90";
            dr2[1] = 6;
            sumProfitEmChart.DataTable.Rows.Add(dr2);

            sumProfitEmChart.SeriesInfoList = sequenceInfos;

        }
        private void DrawChart()
        {
            // Any exception thrown while drawing either chart is caught and discarded, so it does
            // not escape the resize that triggered the draw.
            try
            {
			// Skips drawing while the view has zero height, when OnSizeChanged has set every
			// height, including emchartHeight, to 0.
			if (Height>0)
				{
                yearProfitEmChart.DrawChart();
                sumProfitEmChart.DrawChart();
				}
               
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds a visible series bound to the column named by filedName; colorIndex is stored as
        /// the series Index, and isY2Axis defaults to the primary axis.
        /// </summary>
        private SeriesInfo CreateSequenceLine(string legendName, string filedName, int colorIndex, ChartType chartType,bool isY2Axis = false)
        {
            SeriesInfo seriesinfo = new SeriesInfo();
            seriesinfo.LegendName = legendName;
            seriesinfo.FiledName = filedName;
            seriesinfo.Visible = true;
            seriesinfo.Index = colorIndex;
            seriesinfo.ChartType = chartType;
            seriesinfo.IsY2Axis = isY2Axis;
            return seriesinfo;
        }
        #endregion

        #region 按钮控件事件处理方法
        /// <summary>
        /// 排名分析
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAnalysis_ButtonClick(object sender, MouseEventArgs e)
        {

        }
        #endregion

        public override void DrawBackground(Graphics graphics)
       {
           // The parameter strip is filled after the base background, so the grey band lies on top
           // of it. paramRect is empty before the first size change and has zero height when
           // Height is 0.
           base.DrawBackground(graphics);
           //参数化背景区域
           graphics.FillRectangle(BrushManager.Brush_235_235_235, paramRect);
       }
        #region 重定义长宽大小
       /// <summary>
       /// 重新计算各个控件的大小和位置
       /// </summary>
       protected override void OnSizeChanged(EventArgs e)
       {
           base.OnSizeChanged(e);
           // Every height in this method collapses to 0 when Height is 0, which shrinks the strip,
           // captions and charts to nothing without removing them.
           paramRect = new Rectangle(Left, Top, Width, Height>0? DPIHelper.Instance.GetDPIValue(40):0);
           // The inputs are laid out left to right, each starting at the previous widget's Right.
           // The -4 and -6 offsets pull the boxes under their labels, heightSpec * 2 separates the
           // groups, and the labels sit 2 pixels above the boxes.
           timeRangeLable.ClientRectangle = new Rectangle(Left + heightSpec, Top + heightSpec - 2, DPIHelper.Instance.GetDPIValue(87), Height>0? DPIHelper.Instance.GetDPIValue(24):0);
           startDateTime.ClientRectangle = new Rectangle(timeRangeLable.Right - 4, Top + heightSpec, DPIHelper.Instance.GetDPIValue(116), Height>0? DPIHelper.Instance.GetDPIValue(20):0);
           zhiLable.ClientRectangle = new Rectangle(startDateTime.Right, timeRangeLable.Top, DPIHelper.Instance.GetDPIValue(16), timeRangeLable.Height);
           endDateTime.ClientRectangle = new Rectangle(zhiLable.Right, startDateTime.Top, startDateTime.Width, startDateTime.Height);
           cycleLable.ClientRectangle = new Rectangle(endDateTime.Right + heightSpec * 2, timeRangeLable.Top, DPIHelper.Instance.GetDPIValue(115), timeRangeLable.Height);
           cycleTextBox.ClientRectangle = new Rectangle(cycleLable.Right - 6, startDateTime.Top, DPIHelper.Instance.GetDPIValue(60), startDateTime.Height);
           sectionLable.ClientRectangle = new Rectangle(cycleTextBox.Right + heightSpec * 2, timeRangeLable.Top, DPIHelper.Instance.GetDPIValue(46), timeRangeLable.Height);
           sectionTextBox.ClientRectangle = new Rectangle(sectionLable.Right, cycleTextBox.Top, cycleTextBox.Width, startDateTime.Height);
           // Sits 1 pixel above the text box; its height is a fixed 22 pixels, not passed through
           // DPIHelper.
           btnAnalysis.ClientRectangle = new Rectangle(sectionTextBox.Right + heightSpec, sectionTextBox.Top - 1, DPIHelper.Instance.GetDPIValue(80), Height>0? 22:0);
		   
           yearProfitLabel.ClientRectangle = new Rectangle(Left, paramRect.Bottom, Width, Height>0? DPIHelper.Instance.GetDPIValue(24):0);
		   // Splits the space left under the strip between the two charts, after subtracting two
		   // caption heights and three heightSpec gaps. At 1:1 DPI with Height 600: (600 - 40 - 48
		   // - 30) / 2 = 241.
		   emchartHeight=Height>0?(Height - paramRect.Height - yearProfitLabel.Height * 2 - heightSpec * 3) / 2:0;
           // Its top equals the first chart's bottom: yearProfitLabel.Bottom + 10 + 241 in the
           // example. The second chart then starts 10 below this label, ends at Top + 590 and
           // leaves 10 at the bottom.
           sumProfitLabel.ClientRectangle = new Rectangle(Left, yearProfitLabel.Bottom + heightSpec + emchartHeight, yearProfitLabel.Width, yearProfitLabel.Height);
           
           // Chart controls are positioned on the parent's thread, and only after emchartHeight
           // has been computed above.
           ParentControl.Invoke(new EmChartDelegate(SetEmChartClient));
		   // Every resize then rebuilds both tables and redraws the charts.
		   Test();   
       }
       public void SetEmChartClient()
       {
          
           // The charts start at the view's left edge and are 2 * heightSpec narrower than the
           // view, so the whole margin falls on the right.
           int tempWidth = Width - 2 * heightSpec;
           yearProfitEmChart.Chart.Location = new Point(yearProfitLabel.Left, yearProfitLabel.Bottom + heightSpec);
           yearProfitEmChart.Chart.Size = new Size(tempWidth, emchartHeight);
           // Both charts take their Left from the first caption and their height from
           // emchartHeight, so they always match in size.
           sumProfitEmChart.Chart.Location = new Point(yearProfitLabel.Left, sumProfitLabel.Bottom + heightSpec);
           sumProfitEmChart.Chart.Size = new Size(tempWidth, emchartHeight);
       }
       #endregion
        public override void Dispose()
        {
            // Base disposal runs first; then the widget fields are cleared.
            base.Dispose();
            timeRangeLable = null;
            zhiLable = null;
            cycleLable = null;
            sectionLable = null;
            startDateTime = null;
            endDateTime = null;
            btnAnalysis = null;
            cycleTextBox = null;
            sectionTextBox = null;
            yearProfitLabel = null;
            sumProfitLabel = null;
            if(yearProfitEmChart!=null)
            {
                if(yearProfitEmChart.Chart!=null)
                {
                    // Each chart control is detached from the parent before it is disposed. When
                    // ParentControl is null, only the disposal happens.
                    if(ParentControl!=null)
                    ParentControl.Controls.Remove(yearProfitEmChart.Chart);
                    yearProfitEmChart.Chart.Dispose();
                }
                // Clearing the field turns later EmChartVisible sets into no-ops.
                yearProfitEmChart = null;
            }
            if(sumProfitEmChart!=null)
            {
                if(sumProfitEmChart.Chart!=null)
                {
                    if(ParentControl!=null)
                    ParentControl.Controls.Remove(sumProfitEmChart.Chart);
                    sumProfitEmChart.Chart.Dispose();
                }
                sumProfitEmChart = null;
            }
        }

        /// <summary>
        /// Parameterless signature shared by IniEmChart, SetEmChartClient and DrawChart, so each
        /// can be marshalled to the parent's thread with Control.Invoke.
        /// </summary>
        private delegate void EmChartDelegate();
    }
}
