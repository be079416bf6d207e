/*
 * Wraps a SequenceReport painter in a CtrlCommon control. The constructor creates the painter with
 * this control as owner and adds it to ControlBases. It forwards the painter's button ids through
 * this control's ButtonClick event. Report type, sort order and dates pass straight through to the
 * painter, and each resize fits the painter's client rectangle to the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Module.Analysis.TimeData;
using CalveTor.UI.Controls;


namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 时间走势报告时间序列
    /// </summary>
    public partial class SequenReportControl : UI.Base.CtrlCommon
    {

        #region 内部变量

        /// <summary>
        /// 时间走势报告时间序列
        /// </summary>
        private SequenceReport sequenceReport;


        #endregion

        public SequenReportControl(bool isShowSortControl)
        {
            InitializeComponent();

            // Set early so OnSizeChanged may repaint; that method already skips the painter while
            // the field is still null.
            this.IsInstanceCreated = true;

            this.sequenceReport = new SequenceReport(this, isShowSortControl);
            this.sequenceReport.ButtonClick += new SequenceReport.ButtonClickHandler(sequenceReport_ButtonClick);

            this.ControlBases.Add(sequenceReport);
        }


        /// <summary>
        /// Computed by the painter on every read rather than stored here.
        /// </summary>
        public string ReportDate
        {
            get
            {
                return sequenceReport.GetReportDate();
            }
        }

        /// <summary>
        /// 报告类型
        /// </summary>
        public int ReportTypeId
        {
            get { return this.sequenceReport.ReportTypeId; }
            set { this.sequenceReport.ReportTypeId = value; }
        }

        public bool IsAsc
        {
            get { return this.sequenceReport.IsAsc; }
            set { this.sequenceReport.IsAsc = value; }
        }

        public void SetReportDate(DateTime[] dateTimeArr, string customerReport)
        {
            this.sequenceReport.SetReportDate(dateTimeArr, customerReport);
        }

        private void sequenceReport_ButtonClick(string id)
        {
            if (null != this.ButtonClick) { this.ButtonClick(id); }
        }

        public event ButtonClickHandler ButtonClick;

        protected override void OnSizeChanged (EventArgs e)
        {
            base.OnSizeChanged(e);
            // The painter gets Width-1 by Height-1, e.g. 149 by 199 at the designer size of 150 by
            // 200.
            if (null != sequenceReport) sequenceReport.ClientRectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            if (this.IsInstanceCreated) this.InvalidateAll();
        }

        protected override void DoDispose ()
        {
            // The field is nulled only after base.DoDispose, and OnSizeChanged checks it for null.
            this.ButtonClick = null;
            base.DoDispose();
            this.sequenceReport = null;
        }

    }
}
