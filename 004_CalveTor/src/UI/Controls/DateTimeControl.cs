/*
 * Hosts one DateTimeChart that does the date editing and drawing. It exposes the chart's value,
 * enabled state, border settings and calendar visibility as properties, plus focus and text-box
 * hiding as methods. A SizeChanged handler keeps the chart one pixel short of the control's width
 * and height. OnSizeChanged repaints once construction has finished. DoDispose detaches the
 * handler and then drops the chart.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls
{
    public class DateTimeControl : CtrlCommon
    {
        DateTimeChart dateTimeChart;
        private System.ComponentModel.IContainer components = null;
        public DateTimeControl()
        {
            // InitializeComponent runs before IsInstanceCreated is set, the chart exists and the
            // handler is attached. Its Size of 150 x 23 therefore neither repaints nor reaches the
            // chart; the chart's rectangle is first set on a later resize.
            InitializeComponent();
            IsInstanceCreated = true;
            dateTimeChart = new DateTimeChart(this);
            ControlBases.Add(dateTimeChart);
            SizeChanged += new EventHandler(DateTimeControl_SizeChanged);
        }
        void DateTimeControl_SizeChanged(object sender,EventArgs e)
        {
            // Relies on the chart existing; DoDispose removes this handler before clearing the
            // chart.
            dateTimeChart.ClientRectangle = new Rectangle(0, 0, Width - 1, Height - 1);

        }

        public DateTime Value
        {
            get { return dateTimeChart.Value; }
            set { dateTimeChart.Value = value; }

        }
        public bool NumericVisible
        {
            // Read-only; the chart alone decides this.
            get { return dateTimeChart.NumericVisible; }
        }

        public bool IsCalendarShowing
        {
            get { return dateTimeChart.IsCalendarShowing; }
            set { dateTimeChart.IsCalendarShowing = value; }
        }
        /// <summary>
        /// 设置是否让控件处于可用状态
        /// </summary>
        public bool IsEabled
        {
            get
            {
                return dateTimeChart.Eabled;
            }
            set
            {
                dateTimeChart.Eabled = value;
            }
        }

        /// <summary>
        /// 设置是否绘制边框
        /// </summary>
        public bool IsDrawBorder
        {
            get
            {
                return dateTimeChart.IsDrawBorder;
            }
            set
            {
                dateTimeChart.IsDrawBorder = value;
            }
        }

        /// <summary>
        /// 设置画笔
        /// </summary>
        public Pen BorderPen
        {
            get
            {
                return dateTimeChart.BorderPen;
            }
            set
            {
                dateTimeChart.BorderPen = value;
            }
        }

        /// <summary>
        /// 当调用将控件所有的都隐藏的时候使用
        /// </summary>
        public void DateTimeFocus()
        {
            // Moves focus to the chart element rather than to this control.
            dateTimeChart.Focus();
        }

        /// <summary>
        /// 当調用了日期類控件後 必須調用此方法 當點擊了彈出的DateControl之後就隱藏
        /// </summary>
        public void HideTextBox()
        {
            // Forwards to the chart.
            dateTimeChart.HideTextBox();
        }
         

        /// <summary>
        /// 对键盘的处理逻辑
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Skips repainting for size changes raised before the constructor has finished.
            if (IsInstanceCreated)
                this.InvalidateAll();
             
        }
        protected override void DoDispose()
        {
            // Removal with a new delegate works because delegates compare equal by target and
            // method.
            SizeChanged -= new EventHandler(DateTimeControl_SizeChanged);
            base.DoDispose();
            dateTimeChart = null;
        }
        #region 代码生成
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // DoDispose runs after the base disposal, whatever the value of disposing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            DoDispose();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DateTimeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DateTimeControl";
            this.Size = new System.Drawing.Size(150, 23);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
