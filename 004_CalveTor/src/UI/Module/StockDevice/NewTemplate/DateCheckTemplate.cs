/*
 * A WinForms control that hosts one DateCheckTemplateChart filling its whole client area and
 * passes settings through to it: the date captions, the Context label, the start and end dates and
 * the yes/no state. When the chart raises its filter event from the confirm button, this control
 * re-raises it as FilterValueEvent with the same arguments. Click, move, leave, mouse-up, key and
 * size events each end with a full repaint, which is skipped until the instance and its window
 * handle exist.
 */
using CalveTor.UI.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class DateCheckTemplate : CtrlCommon
    {
        #region ---成员变量---
        /// <summary>
        /// Created in the constructor and the only chart in ControlBases; every property below
        /// reads or writes it.
        /// </summary>
        private DateCheckTemplateChart dateCheckTemplateChart;
        #endregion ---成员变量---

        #region ---事件---
        /// <summary>
        /// IsInstanceCreated and the handle are set before the chart exists. The final Size of
        /// 450x64 replaces the designer's 467x74, and because it is set after the chart is created,
        /// the resulting OnSizeChanged gives the chart its bounds.
        /// </summary>
        public DateCheckTemplate()
        {
            this.InitializeComponent();
            this.IsInstanceCreated = true;
            this.CreateControl();
            dateCheckTemplateChart = new DateCheckTemplateChart(this);
            dateCheckTemplateChart.FilterValueEvent += new DateCheckTemplateChart.FitlerValueHandler(dateCheckTemplateChart_FilterValueEvent);
            ControlBases.Add(dateCheckTemplateChart);
            this.Size = new Size(450, 64);
        }

        /// <summary>
        /// Both dates arrive as yyyy-MM-dd strings; the flag is true when the yes box was checked.
        /// </summary>
        public delegate void FitlerValueHandler(string startReportDate, string endReportDate, bool isAchice);
        public event FitlerValueHandler FilterValueEvent;

        void dateCheckTemplateChart_FilterValueEvent(string startReportDate, string endReportDate, bool isAchice)
        {
            // Forwards the chart's event unchanged; nothing happens when there are no subscribers.
            if (FilterValueEvent != null) FilterValueEvent(startReportDate, endReportDate, isAchice);
        }


        public Rectangle BreadRect
        {
            set
            {
                dateCheckTemplateChart.BreadRect = value;
            }
        }

        public string Context
        {
            get { return dateCheckTemplateChart.Context; }
            set
            {
                dateCheckTemplateChart.Context = value;
            }
        }

        public DateTime StartDateTime
        {
            set
            {
                dateCheckTemplateChart.StartDateTime = value;
            }
        }

        public DateTime EndDateTime
        {
            set
            {
                dateCheckTemplateChart.EndDateTime = value;
            }
        }

        /// <summary>
        /// A string rather than a bool: it is "是" when the yes box is checked and "否" otherwise,
        /// and writing null or empty selects yes.
        /// </summary>
        public string IsCheck
        {
            set
            {
                dateCheckTemplateChart.CheckState = value;
            }
            get
            {
                return dateCheckTemplateChart.CheckState;
            }
        }

        public string StartDateString
        {
            get { return dateCheckTemplateChart.StartDateString; }
            set
            {
                dateCheckTemplateChart.StartDateString = value;
            }
        }

        public string EndDateString
        {
            get { return dateCheckTemplateChart.EndDateString; }
            set
            {
                dateCheckTemplateChart.EndDateString = value;
            }
        }

        /// <summary>
        /// Read-only; passes through the start date chart's IsCalendarShowing.
        /// </summary>
        public bool IsStartCalendarShowing
        {
            get { return dateCheckTemplateChart.IsStartCalendarShowing; }
             
        }

        /// <summary>
        /// Read-only; passes through the end date chart's IsCalendarShowing.
        /// </summary>
        public bool IsEndCalendarShowing
        {
            get { return dateCheckTemplateChart.IsEndCalendarShowing; }
             
        }

        /// <summary>
        /// Each input event ends with a full repaint, so state drawn by the child charts, such as
        /// checks and button images, shows up immediately.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            this.DateCheckRefresh();
        }
        #endregion ---事件---

        #region ---方法---
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.DateCheckRefresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.DateCheckRefresh();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.DateCheckRefresh();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            this.DateCheckRefresh();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The chart is still null when InitializeComponent changes the size, because the
            // constructor creates the chart only after that call.
            if (dateCheckTemplateChart != null)
                dateCheckTemplateChart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);
            this.DateCheckRefresh();
        }

        protected override void DoDispose()
        {
            // Unhooks from the chart before base disposal, so a disposed control no longer
            // forwards filter events.
            dateCheckTemplateChart.FilterValueEvent -= dateCheckTemplateChart_FilterValueEvent;
            base.DoDispose();
        }

        #region ---标示控件刷新方法---
        /// <summary>
        /// 控件刷新
        /// </summary>
        private void DateCheckRefresh()
        {
            // Skips invalidation during construction and before a window handle exists.
            if (this.IsInstanceCreated && this.IsHandleCreated)
                this.InvalidateAll();
        }
        #endregion ---标示控件刷新方法---

        #endregion ---方法---

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal and only when it exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DateCheckTempalte
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DateCheckTempalte";
            this.Size = new System.Drawing.Size(467, 74);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
