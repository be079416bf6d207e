/*
 * A user control that owns one SectionTemlateChart and exposes it to containers such as
 * SectionTemplateForm and DropSectionTemplate. The data properties and the two calendar flags
 * forward to the chart unchanged. The chart's two events are raised again with the same arguments.
 * OnSizeChanged keeps the chart filling the whole client area. Order in the constructor matters:
 * the instance flag is set and the control created before the chart exists, and the final size
 * assignment is what first sizes the chart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Module.StockDevice.NewTemplate;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public partial class SectionTemplate : Base.CtrlCommon
    {
        /// <summary>
        /// The chart is still null while InitializeComponent runs, which OnSizeChanged has to
        /// tolerate.
        /// </summary>
        private SectionTemlateChart sectionTemlateChart;
        public SectionTemplate()
        {
            InitializeComponent();
            // Sets the flag that OnSizeChanged checks before repainting.
            IsInstanceCreated = true;
            CreateControl();
            this.sectionTemlateChart = new SectionTemlateChart(this);
            this.sectionTemlateChart.CustoemrSelectedFilter += new SectionTemlateChart.CustoemrSelectedFilterHandler(sectionTemlateChart_CustoemrSelectedFilter);
            this.sectionTemlateChart.SelectedItemChanged += new SectionTemlateChart.SelectedItemChangedHandler(sectionTemlateChart_SelectedItemChanged);
            ControlBases.Add(this.sectionTemlateChart);
            // Changing from the designer's 422 by 84 raises OnSizeChanged, which now finds the
            // chart and gives it the full 720 by 64 area.
            this.Size = new Size(720, 64);
        }

        /// <summary>
        /// Relays the chart's filter choice unchanged. SectionTemplateForm hides itself when it
        /// receives this.
        /// </summary>
        private void sectionTemlateChart_CustoemrSelectedFilter(string startReportDate, string endReportDate, Controls.BC.TabText selectedTabText)
        {
            if (CustoemrSelectedFilter != null)
                CustoemrSelectedFilter(startReportDate, endReportDate, selectedTabText);
        }
        /// <summary>
        /// Relays tab selection changes. A null tab reaches subscribers as null, and
        /// SectionTemplateForm treats that as no selection.
        /// </summary>
        private void sectionTemlateChart_SelectedItemChanged(Controls.BC.TabText tabText)
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(tabText);
        }

        public List<Controls.BC.TabText> ValueTabTextList
        {
            get { return this.sectionTemlateChart.ValueTabTextList; }
            set { this.sectionTemlateChart.ValueTabTextList = value; }
        }

        /// <summary>
        /// Write-only pass-through to the chart's border gap.
        /// </summary>
        public Rectangle BreadRect
        {
            set { this.sectionTemlateChart.BreadRect = value; }
        }

        public string Unit
        {
            get { return this.sectionTemlateChart.Unit; }
            set { this.sectionTemlateChart.Unit = value; }
        }

        public Controls.BC.TabText SelectedTabText
        {
            get { return this.sectionTemlateChart.SelectedTabText; }
            set { this.sectionTemlateChart.SelectedTabText = value; }
        }

        public string InputStartValue
        {
            get { return this.sectionTemlateChart.InputStartValue; }
            set { this.sectionTemlateChart.InputStartValue = value; }
        }

        public string InputEndValue
        {
            get { return this.sectionTemlateChart.InputEndValue; }
            set { this.sectionTemlateChart.InputEndValue = value; }
        }

        /// <summary>
        /// 设置起止时间.
        /// </summary>
        public string SelectedStartDataTime
        {
            get { return this.sectionTemlateChart.SelectedStartDataTime; }
            set { this.sectionTemlateChart.SelectedStartDataTime = value; }
        }

        public string SelectedEndDataTime
        {
            get { return this.sectionTemlateChart.SelectedEndDataTime; }
            set { this.sectionTemlateChart.SelectedEndDataTime = value; }
        }

        /// <summary>
        ///  设置启止时间是否可见.
        /// </summary>
        public bool IsStartDataTimeVisible
        {
            get { return this.sectionTemlateChart.IsStartDataTimeVisible; }
            set { this.sectionTemlateChart.IsStartDataTimeVisible = value; }
        }

        public bool IsEndDataTimeVisible
        {
            get { return this.sectionTemlateChart.IsEndDataTimeVisible; }
            set { this.sectionTemlateChart.IsEndDataTimeVisible = value; }
        }

        public string StartDateString
        {
            get { return this.sectionTemlateChart.StartDateString; }
            set { this.sectionTemlateChart.StartDateString = value; }
        }

        public string EndDateString
        {
            get { return this.sectionTemlateChart.EndDateString; }
            set { this.sectionTemlateChart.EndDateString = value; }
        }

        /// <summary>
        /// SectionTemplateForm skips hiding while either calendar flag is true.
        /// </summary>
        public bool IsStartCalendarShowing
        {
            get { return this.sectionTemlateChart.IsStartCalendarShowing; }
        }

        public bool IsEndCalendarShowing
        {
            get { return this.sectionTemlateChart.IsEndCalendarShowing; }
        }

        public delegate void CustoemrSelectedFilterHandler(string startReportDate, string endReportDate, Controls.BC.TabText selectedTabText);
        public event CustoemrSelectedFilterHandler CustoemrSelectedFilter;

        public delegate void SelectedItemChangedHandler(Controls.BC.TabText tabText);
        public event SelectedItemChangedHandler SelectedItemChanged;

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The chart is null while InitializeComponent sets the designer size, so the check is
            // needed. After that, the chart always spans from 0,0 to this control's width and
            // height.
            if (this.sectionTemlateChart != null)
                this.sectionTemlateChart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);
            // Repaints only once construction is done and a window handle exists.
            if (this.IsInstanceCreated && this.IsHandleCreated)
                InvalidateAll();
        }

        /// <summary>
        /// Detaches both relays before the base teardown, so later events from the chart no longer
        /// reach this control's handlers.
        /// </summary>
        protected override void DoDispose()
        {
            this.sectionTemlateChart.SelectedItemChanged -= new SectionTemlateChart.SelectedItemChangedHandler(sectionTemlateChart_SelectedItemChanged);
            this.sectionTemlateChart.CustoemrSelectedFilter -= new SectionTemlateChart.CustoemrSelectedFilterHandler(sectionTemlateChart_CustoemrSelectedFilter);

            base.DoDispose();
        }
    }
}
