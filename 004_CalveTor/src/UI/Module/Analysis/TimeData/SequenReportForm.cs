/*
 * Hosts a report-period control that fills a borderless form with no icon and no taskbar entry,
 * and relays that control's choices outward. Reads and writes of the report date, report type and
 * sort order pass straight through to the inner control. A button press inside the control hides
 * the form and, on confirmation, raises this form's own ButtonClick.
 */
using System;
using System.Windows.Forms;
using CalveTor.UI.Base;

namespace CalveTor.UI.Module.Analysis.TimeData
{
    public partial class SequenReportForm : Form
    {
        public delegate void ButtonClickHandler(string id);
        public event ButtonClickHandler ButtonClick;
        Controls.SequenReportControl sequenReportControl;


        /// <summary>
        /// isShowSort goes to the inner control only at construction, and this form offers no other
        /// way to change it.
        /// </summary>
        public SequenReportForm(bool isShowSort = false)
        {
            InitializeComponent();
            sequenReportControl = new Controls.SequenReportControl(isShowSort);
            sequenReportControl.Dock = DockStyle.Fill;
            sequenReportControl.ButtonClick += new Controls.SequenReportControl.ButtonClickHandler(sequenReportControl_ButtonClick);
            Controls.Add(sequenReportControl);
        }

        public string ReportDate
        {
            get
            {
                return sequenReportControl.ReportDate;
            }
        }
        public int ReportTypeId
        {
            get
            {
                return sequenReportControl.ReportTypeId;
            }
            set
            {
                sequenReportControl.ReportTypeId = value;
            }
        }

        public bool IsAsc
        {
            get
            {
                return sequenReportControl.IsAsc;
            }
            set
            {
                sequenReportControl.IsAsc = value;
            }
        }

        public void SetReportDate(DateTime[] dateTimeArr, string customerReport)
        {
            sequenReportControl.SetReportDate(dateTimeArr, customerReport);
        }

        /// <summary>
        /// Every button first hides the form. Both "ok" and "apply" reach listeners as "ok", so
        /// subscribers cannot tell them apart. Any other id only hides the form.
        /// </summary>
        void sequenReportControl_ButtonClick(string id)
        {
            Visible = false;
            switch (id)
            {
                case "ok":
                case "apply":
                    if (ButtonClick != null) ButtonClick("ok");
                    break;
            }
        }

        /// <summary>
        /// Subscribers are dropped before base disposal. The inner control is disposed afterwards
        /// and set to null, so a second Dispose call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            ButtonClick = null;
            base.Dispose(disposing);
            if (sequenReportControl != null)
            {
                sequenReportControl.Dispose();
                sequenReportControl = null;
            }
        }
    }
}
