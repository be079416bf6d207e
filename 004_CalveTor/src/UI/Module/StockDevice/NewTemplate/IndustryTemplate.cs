/*
 * Owner-drawn CtrlCommon control that hosts one IndustryTemplateChart, registered in ControlBases.
 * It passes the list, breadcrumb rectangle, auto-close flag and font through to that chart. The
 * chart's ItemSelected is re-raised unchanged. Mouse clicks, moves, leaves and releases and key
 * presses each request a repaint. Each resize stretches the chart over the whole client area
 * before repainting, and DoDispose detaches from the chart before the base teardown.
 */
using CalveTor.UI.Base;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public partial class IndustryTemplate : CtrlCommon
    {
        #region 自定义事件
        public delegate void ItemSelectedHandler(TabText selectedTabText);

        public event ItemSelectedHandler ItemSelected;
        #endregion

        #region 事件响应
        private void industryTemplateChart_ItemSelected(TabText selectedTabText)
        {
            if (ItemSelected != null)
            {
                ItemSelected(selectedTabText);
            }
        }
        #endregion

        #region 对外接口
        /// <summary>
        /// Resets the chart's drill-down state; DropIndustryTemplate calls this every time its
        /// pop-up is shown.
        /// </summary>
        public void InitControl()
        {
            this.industryTemplateChart.InitControl();
        }
        #endregion

        #region 属性重写

        public List<TabText> ValueTabTextList
        {
            get
            {
                return industryTemplateChart.ValueTabTextList;
            }
            set
            {
                industryTemplateChart.ValueTabTextList = value;
            }
        }

        public Rectangle BreadRect
        {
            set
            {
                this.industryTemplateChart.BreadRect = value;
            }
        }

        public bool IsAutoClose
        {
            get
            {
                return this.industryTemplateChart.IsAutoClose;
            }
            set
            {
                this.industryTemplateChart.IsAutoClose = value;
            }
        }

        public CalveTor.UI.Module.Analysis.Table.FontHelper.Anthor FontAnthor
        {
            get
            {
                return this.industryTemplateChart.FontAnthor;
            }
            set
            {
                this.industryTemplateChart.FontAnthor = value;
            }
        }
        #endregion

        #region 重绘方法

        #region override MouseDown,MouseMove,MouseLeave,MouseUp,KeyDown

        /// <summary>
        /// Each input override lets the base class handle the event first and only then requests a
        /// repaint.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            this.Refresh();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            this.Refresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            this.Refresh();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            this.Refresh();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            this.Refresh();
        }
        #endregion

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The null check covers any resize raised before the constructor has created the
            // chart.
            if (this.industryTemplateChart != null)
                this.industryTemplateChart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);

            this.Refresh();
        }
        #endregion

        protected override void DoDispose()
        {
            if (this.industryTemplateChart != null)
            {
                this.industryTemplateChart.ItemSelected -= new IndustryTemplateChart.ItemSelectedHandler(industryTemplateChart_ItemSelected);
            }
            base.DoDispose();
        }

        #region 辅助方法

        /// <summary>
        /// 重绘内部空间
        /// </summary>
        private void Refresh()
        {
            // Repaints only after the constructor has flagged the instance and a window handle
            // exists; earlier calls do nothing. Inside this class, Refresh calls resolve to this
            // private method rather than Control.Refresh.
            if (IsInstanceCreated && IsHandleCreated)
                InvalidateAll();
        }

        #endregion

        #region 内部拓展
        private IndustryTemplateChart industryTemplateChart;

        public IndustryTemplate()
        {
            this.InitializeComponent();

            // The instance is flagged and its handle created before the chart exists, so Refresh
            // can invalidate from the first event the chart causes.
            this.IsInstanceCreated = true;
            this.CreateControl();

            this.industryTemplateChart = new IndustryTemplateChart(this);
            this.industryTemplateChart.ItemSelected += new IndustryTemplateChart.ItemSelectedHandler(this.industryTemplateChart_ItemSelected);
            ControlBases.Add(this.industryTemplateChart);

            // Set after the chart exists, so the resulting OnSizeChanged gives the chart a client
            // rectangle of 0, 0, 500, 400.
            this.Size = new System.Drawing.Size(500, 400);
        }

        #endregion
    }
}
