/*
 * Makes ReportTemplateChart a Windows Forms control that DropReportTemplate can host as popup
 * content. The constructor creates the chart with this control as its parent and registers it in
 * ControlBases, and every size change stretches the chart over the whole client area. The chart's
 * report-period selection is passed on unchanged as CustoemrSelectedFilter. Almost every property
 * forwards to the chart; IsShowTextEditBox also resizes the control to make room for the edit box.
 */
using CalveTor.UI.Base;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    /// <summary>
    /// 模板
    /// </summary>
    public partial class ReportTemplate : CtrlCommon
    {
        #region 外部事件

        /// <summary>
        /// 报告期选择事件
        /// </summary>
        /// <param name="startReportDate"></param>
        /// <param name="selectedTabText"></param>
        public delegate void CustoemrSelectedFilterHandler(string startReportDate, CalveTor.UI.Controls.BC.TabText selectedTabText, bool isCustomer = false);
        
        /// <summary>
        /// 报告期选择
        /// </summary>
        public event CustoemrSelectedFilterHandler CustoemrSelectedFilter;
        
        #endregion

        #region 构造函数

        /// <summary>
        /// 模板
        /// </summary>
        public ReportTemplate()
        {
            // InitializeComponent sets a size of 552 by 60 before the chart exists, which is why
            // OnSizeChanged checks the chart for null.
            this.InitializeComponent();
            // IsInstanceCreated is one of the two conditions OnSizeChanged checks before
            // repainting.
            this.IsInstanceCreated = true;
            this.CreateControl();
            this.reportTemplateChart = new ReportTemplateChart(this);
            this.reportTemplateChart.CustoemrSelectedFilter += reportTemplateChart_CustoemrSelectedFilter;
            this.ControlBases.Add(this.reportTemplateChart);
            // Setting the size after the chart is added makes OnSizeChanged stretch the chart to
            // 802 by 74. DropReportTemplate copies this size onto its popup.
            this.Size = new System.Drawing.Size(802, 74);
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="startReportDate">起始报告日期</param>
        /// <param name="selectedTabText"></param>
        private void reportTemplateChart_CustoemrSelectedFilter(string startReportDate, CalveTor.UI.Controls.BC.TabText selectedTabText,bool isCustomer = false)
        {
            // The date string, item and flag are passed on exactly as received.
            if (this.CustoemrSelectedFilter != null)
                this.CustoemrSelectedFilter(startReportDate, selectedTabText, isCustomer);
        }


        #endregion



        #region 属性

        /// <summary>
        /// 获取或设置
        /// </summary>
        public string Header
        {
            get
            {
                // Header, ReportTabTextList and ValueTabTextList forward to the chart's report row
                // header, report row items and value row items.
                return this.reportTemplateChart.Header;
            }
            set
            {
                this.reportTemplateChart.Header = value;
            }
        }

        /// <summary>
        /// 获取或设置
        /// </summary>
        public List<CalveTor.UI.Controls.BC.TabText> ReportTabTextList
        {
            get
            {
                return this.reportTemplateChart.ReportTabTextList;
            }
            set
            {
                this.reportTemplateChart.ReportTabTextList = value;
            }
        }

        /// <summary>
        /// 获或设置
        /// </summary>
        public List<CalveTor.UI.Controls.BC.TabText> ValueTabTextList
        {
            get
            {
                return this.reportTemplateChart.ValueTabTextList;
            }
            set
            {
                this.reportTemplateChart.ValueTabTextList = value;
            }
        }

        /// <summary>
        /// 获取或设置选择区域
        /// </summary>
        public Rectangle BreadRect
        {
            set
            {
                // Write-only: the chart keeps the rectangle, repaints, and leaves a gap in its top
                // border over it.
                this.reportTemplateChart.BreadRect = value;
            }
        }

        /// <summary>
        /// 是否自动关闭
        /// </summary>
        public bool IsAutoClose
        {
            get
            {
                // The chart sets this to true itself when a value item is clicked, so reading it
                // after a selection returns true.
                return this.reportTemplateChart.IsAutoClose;
            }
            set
            {
                this.reportTemplateChart.IsAutoClose = value;
            }
        }

        /// <summary>
        /// 获取或设置单位
        /// </summary>
        public string Unit
        {
            get
            {
                return this.reportTemplateChart.Unit;
            }
            set
            {
                this.reportTemplateChart.Unit = value;
            }
        }



        /// <summary>
        /// 数值
        /// </summary>
        public CalveTor.UI.Controls.BC.TabText SelectedTabText
        {
            get
            {
                // SelectedTabText is the value row's selection and SelctedReportTabText is the
                // report row's. Setting the latter also makes the chart remember that report and
                // take its Tag as the date string.
                return this.reportTemplateChart.SelectedTabText;
            }
            set
            {
                this.reportTemplateChart.SelectedTabText = value;
            }
        }

        /// <summary>
        /// 当前报告
        /// </summary>
        public CalveTor.UI.Controls.BC.TabText SelctedReportTabText
        {
            get
            {
                return this.reportTemplateChart.SelctedReportTabText;
            }
            set
            {
                this.reportTemplateChart.SelctedReportTabText = value;
            }
        }

        /// <summary>
        /// 起始输入文本
        /// </summary>
        public string InputStartValue
        {
            get
            {
                // These also update the chart's remembered start and end values, which it restores
                // when the current report is clicked again.
                return this.reportTemplateChart.InputStartValue;
            }
            set
            {
                this.reportTemplateChart.InputStartValue = value;
            }
        }

        /// <summary>
        /// 结尾输入文本
        /// </summary>
        public string InputEndValue
        {
            get
            {
                return this.reportTemplateChart.InputEndValue;
            }
            set
            {
                this.reportTemplateChart.InputEndValue = value;
            }
        }


        /// <summary>
        /// 是否显示文本编辑框
        /// </summary>
        public bool IsShowTextEditBox
        {
            get
            {
                return this.reportTemplateChart.IsShowTextEditBox;
            }
            set
            {
                // The control becomes 802 by 104, 30 pixels taller than the constructor's 74,
                // whichever value is set. When the size actually changes, OnSizeChanged runs and
                // hands the new bounds to the chart.
                this.reportTemplateChart.IsShowTextEditBox = value;
                this.Size = new System.Drawing.Size(802, 104);
            }
        }

        /// <summary>
        /// 标签文本
        /// </summary>
        public string LabelText
        {
            set
            {
                // Write-only: sets the chart's label next to the edit box.
                this.reportTemplateChart.LabelText = value;
            }
        }

        /// <summary>
        /// 获取或设置文本编辑框文本
        /// </summary>
        public string TextEditText
        {
            get
            {
                return this.reportTemplateChart.TextEditText;
            }
            set
            {
                this.reportTemplateChart.TextEditText = value;
            }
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

            // The chart always covers the whole control from (0, 0). The null check covers the
            // resize made inside InitializeComponent, before the chart exists.
            if (this.reportTemplateChart!=null)
                this.reportTemplateChart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);

            // Repaints only after the constructor has set IsInstanceCreated and a window handle
            // exists.
            if (this.IsInstanceCreated && this.IsHandleCreated)
                this.InvalidateAll();
        }

        #endregion

        #region 销毁

        protected override void DoDispose()
        {
            // Unsubscribes from the chart before base cleanup, so the chart holds no handler
            // pointing back to this control.
            this.reportTemplateChart.CustoemrSelectedFilter -= reportTemplateChart_CustoemrSelectedFilter;
            base.DoDispose();
        }

        #endregion

        #region 私有变量

        /// <summary>
        /// 模板
        /// </summary>
        private ReportTemplateChart reportTemplateChart;

        #endregion
    }
}
