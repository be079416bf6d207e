/*
 * Lays out and drives a report-period picker made of child charts: a report row at the top, an
 * optional label with a text box, and a value row below. Clicking a report records its Tag string
 * as the start report date, then restores or clears the value row's start and end inputs. Clicking
 * a value sets IsAutoClose and raises CustoemrSelectedFilter with that date string and the item.
 * The remembered report and its start and end values come only from the property setters, so they
 * must be set before the picker is used. OnSizeChanged places every part from the current bounds
 * and the IsShowTextEditBox flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    /// <summary>
    /// 模板
    /// </summary>
    public class ReportTemplateChart : ChartBase
    {
        #region 外部事件

        /// <summary>
        /// 替代下拉框的参数选择
        /// </summary>
        /// <param name="startReportDate"></param>
        /// <param name="selectedTabText"></param>
        public delegate void CustoemrSelectedFilterHandler(string startReportDate, TabText selectedTabText, bool isCustomer = false);
        
        /// <summary>
        /// 替代下拉框的参数选择
        /// </summary>
        public event CustoemrSelectedFilterHandler CustoemrSelectedFilter;
        
        #endregion

        #region 构造函数

        /// <summary>
        /// 模板
        /// </summary>
        /// <param name="pControl"></param>
        public ReportTemplateChart(Control pControl)
        {
            this.ParentControl = pControl;

            // The report row draws its items with IsDrawFShape and keeps its header. Its click
            // only updates state and raises nothing.
            this.reportTextControlChart = new TabTextControlChart(this.ParentControl);
            this.reportTextControlChart.ContextHeight = 25;
            this.reportTextControlChart.IsDrawFShape = true;
            this.reportTextControlChart.MouseDownClick += reportTextControlChart_MouseDownClick;
            this.Charts.Add(this.reportTextControlChart);

            // The value row has no header and filled item cells; its click is the one that reports
            // a selection.
            this.tabTextControlChart = new TabTextControlChart(this.ParentControl);
            this.tabTextControlChart.ContextHeight = 25;
            this.tabTextControlChart.HeaderWidth = 0;
            this.tabTextControlChart.IsFillTextRect = true;
            this.tabTextControlChart.MouseDownClick += tabTextControlChart_MouseDownClick;

            this.Charts.Add(this.tabTextControlChart);

            this.lableChart = new LableChart(pControl);
            this.Charts.Add(this.lableChart);

            this.textBoxChartNew = new TextBoxChart(pControl);
            // The text box is put in number mode and starts hidden; IsShowTextEditBox switches it
            // on.
            this.textBoxChartNew.IsNumber = true;
            this.Charts.Add(this.textBoxChartNew);
            this.textBoxChartNew.Visible = false;
        }

        #region 界面间的下拉框

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="textControlChart"></param>
        /// <param name="location"></param>
        /// <param name="selectedTabText"></param>
        void tabTextControlChart_MouseDownClick(TabTextControlChart textControlChart, Point location, TabText selectedTabText)
        {
            if (selectedTabText == null) return;

            // IsAutoClose is set to true before the event, so hosts reading it while handling the
            // selection see it set; nothing here resets it. This path always passes false for
            // isCustomer.
            this.IsAutoClose = true;

            if (this.CustoemrSelectedFilter != null) this.CustoemrSelectedFilter(this.reportStr, selectedTabText, false);

        }


        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="location"></param>
        /// <param name="selectedTabText"></param>
        void reportTextControlChart_MouseDownClick(TabTextControlChart textControlChart, Point location, TabText selectedTabText)
        {
            if (selectedTabText == null)
            {
                // A null item clears the date string, so the next value selection reports an empty
                // start date.
                this.reportStr = "";
            }
            else
            {
                // Only a string Tag replaces the date string; any other Tag leaves the previous
                // one in place.
                if (selectedTabText.Tag is string) this.reportStr = selectedTabText.Tag.ToString();

                //进行设置
                if (this.curSelctedReport == null)return;
                // With no report recorded through SelctedReportTabText, the inputs are left alone.
                // Otherwise items are compared by Text: the recorded report gets back the start
                // and end values last set through the properties, and any other report gets empty
                // inputs. Switching from the current report to another and back therefore clears
                // the inputs and then restores them.
                if (selectedTabText.Text == this.curSelctedReport.Text)
                {
                    this.tabTextControlChart.InputStartValue = this.startInputValue;
                    this.tabTextControlChart.InputEndValue = this.endInputValue;
                }
                else
                {
                    this.tabTextControlChart.InputStartValue = "";
                    this.tabTextControlChart.InputEndValue = "";
                }
            }
        }

        
      

        #endregion

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置
        /// </summary>
        public string Header
        {
            get
            {
                return this.reportTextControlChart.Header;
            }
            set
            {
                this.reportTextControlChart.Header = value;
            }
        }

        /// <summary>
        /// 获取或设置
        /// </summary>
        public List<TabText> ReportTabTextList
        {
            get
            {
                return this.reportTextControlChart.ContextList;
            }
            set
            {
                this.reportTextControlChart.ContextList = value;
            }
        }

        /// <summary>
        /// 获或设置
        /// </summary>
        public List<TabText> ValueTabTextList
        {
            get
            {
                return this.tabTextControlChart.ContextList;
            }
            set
            {
                this.tabTextControlChart.ContextList = value;
            }
        }

        /// <summary>
        /// 获取或设置选择区域
        /// </summary>
        public Rectangle BreadRect
        {
            get
            {
                return this.breadRect;
            }
            set
            {
                this.breadRect = value;

                // This only repaints; DrawBackground leaves a gap in the top border between
                // BreadRect.Left and BreadRect.Right.
                this.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 是否自动关闭
        /// </summary>
        public bool IsAutoClose { get; set; }

        /// <summary>
        /// 获取或设置单位
        /// </summary>
        public string Unit
        {
            get
            {
                return this.tabTextControlChart.Unit;
            }
            set
            {
                this.tabTextControlChart.Unit = value;
            }
        }

   

        /// <summary>
        /// 数值
        /// </summary>
        public TabText SelectedTabText
        {
            get
            {
                return this.tabTextControlChart.SelectedTabText;
            }
            set
            {
                this.tabTextControlChart.SelectedTabText = value;
            }
        }

        /// <summary>
        /// 当前报告
        /// </summary>
        public TabText SelctedReportTabText
        {
            get
            {
                return this.reportTextControlChart.SelectedTabText;
            }
            set
            {
                // The value is shown as selected and also kept as the reference report for
                // comparisons when a report is clicked again. A null value clears that reference
                // and keeps the old date string; a non-null value must carry a non-null Tag.
                this.reportTextControlChart.SelectedTabText = value;
                this.curSelctedReport = value;
                if (value == null) return;
                this.reportStr = value.Tag.ToString();
            }
        }

        /// <summary>
        /// 起始输入文本
        /// </summary>
        public string InputStartValue
        {
            get
            {
                return this.tabTextControlChart.InputStartValue;
            }
            set
            {
                this.tabTextControlChart.InputStartValue = value;
                // This copy is what a click on the current report restores, and only this setter
                // updates it.
                this.startInputValue = value;
            }
        }

        /// <summary>
        /// 结尾输入文本
        /// </summary>
        public string InputEndValue
        {
            get
            {
                return this.tabTextControlChart.InputEndValue;
            }
            set
            {
                this.tabTextControlChart.InputEndValue = value;
                this.endInputValue = value;
            }
        }

        /// <summary>
        /// 是否显示文本编辑框
        /// </summary>
        public bool IsShowTextEditBox
        {
            get
            {
                return this.showTextEditBox;
            }
            set
            {
                this.showTextEditBox = value;
                // Only the text box visibility changes here. The label's height and the value
                // row's position depend on this flag in OnSizeChanged, so they move at the next
                // size change.
                this.textBoxChartNew.Visible = this.showTextEditBox;

            }
        }

        /// <summary>
        /// 标签文本
        /// </summary>
        public string LabelText
        {
            set
            {
                this.lableChart.Text = value;
            }
        }

        /// <summary>
        /// 获取或设置文本编辑框文本
        /// </summary>
        public string TextEditText
        {
            get
            {
                // Returns the text box content as entered; nothing here parses it.
                return this.textBoxChartNew.Text;
            }
            set
            {
                this.textBoxChartNew.Text = value;
            }
        }

        #endregion

        #region 绘制

        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            
            // Draws the same frame as NodeTemplateChart, except that the right edge is at Right -
            // 1.
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Top, this.BreadRect.Left, this.Top);
            graphics.DrawLine(PenManager.Pen_210_210_210, this.BreadRect.Right, this.Top, this.Right, this.Top);

            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Top, this.Left, this.Bottom);
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Right-1, this.Top, this.Right-1, this.Bottom);
            
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Bottom - 1, this.Right, this.Bottom - 1);

        }

        #endregion

        #region 重载

        /// <summary>
        /// 大小发生改变
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The report row starts 10 pixels below Top, is 1 pixel narrower than the chart, and
            // is 25 high, or 0 when the chart has no height.
            this.reportTextControlChart.ClientRectangle = new Rectangle(
                this.Left,
                this.Top + 10,
                this.Width - 1,
                this.Height <= 0 ? 0 : 25);


            // The label sits 30 pixels in from Left and 5 below the report row, and is 60 wide.
            // Its height is 24 only while the edit box is shown, so a hidden label takes no space.
            this.lableChart.ClientRectangle = new Rectangle(
                this.Left + 30,
                this.reportTextControlChart.Bottom + 5,
                60,
                this.Height <= 0 || !this.IsShowTextEditBox ? 0 : 24);

            // The text box follows the label on the same line at 150 by 22; it is hidden by its
            // visibility, not its height.
            this.textBoxChartNew.ClientRectangle = new Rectangle(
                this.lableChart.Right,
                this.lableChart.Top,
                150,
                this.Height <= 0 ? 0 : 22);


            // With Top at 0, the value row starts at 69 when the edit box is shown (10 + 25 + 5 +
            // 24 + 5) and at 40 otherwise. It ends at 94 or 65, which fits the 104 and 74 heights
            // ReportTemplate uses.
            int textBoxTop = this.IsShowTextEditBox ? this.lableChart.Bottom + 5 : this.reportTextControlChart.Bottom + 5;

            this.tabTextControlChart.ClientRectangle = new Rectangle(
                this.Left,
                textBoxTop,
                this.Width - 1,
                this.Height <= 0 ? 0 : 25);

            this.InvalidateRegion(this);
        }

        #endregion

        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            // Both row click handlers are detached before base.Dispose.
            this.tabTextControlChart.MouseDownClick -= tabTextControlChart_MouseDownClick;
            this.reportTextControlChart.MouseDownClick -= reportTextControlChart_MouseDownClick;

            base.Dispose();
        }
        #region 变量

        /// <summary>
        /// 模板
        /// </summary>
        TabTextControlChart reportTextControlChart;

        /// <summary>
        /// 模板内容
        /// </summary>
        TabTextControlChart tabTextControlChart;

        /// <summary>
        /// 标签
        /// </summary>
        LableChart lableChart;

        /// <summary>
        /// 文本编辑框
        /// </summary>
        TextBoxChart textBoxChartNew;

        /// <summary>
        /// Tag string of the chosen report, passed as startReportDate with every value selection;
        /// it starts empty.
        /// </summary>
        string reportStr = "";

        /// <summary>
        /// 选择面包屑区域
        /// </summary>
        private Rectangle breadRect;

        /// <summary>
        /// 是否显示文本编辑框
        /// </summary>
        private bool showTextEditBox;

        /// <summary>
        /// 当前选择的报告
        /// </summary>
        private TabText curSelctedReport = null;

        /// <summary>
        /// 起始输入文本
        /// </summary>
        private string startInputValue = "";

        /// <summary>
        /// 结尾输入文本
        /// </summary>
        private string endInputValue = "";

        #endregion
    }
}
