/*
 * A borderless form, kept off the taskbar, that shows a SectionTemplate filling its client area
 * and hides itself when the user is done. It hides on three paths: a filter choice, loss of
 * activation, and a timer poll that finds the cursor outside. The deactivation path and the poll
 * both wait while either date calendar is open, and the poll also waits while isMouseDown is set.
 * Callers place the form, call Start to begin polling, and read Selected to tell a completed
 * choice from a dismissal. The properties forward to the inner SectionTemplate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Module.StockDevice.NewTemplate;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public partial class SectionTemplateForm : Form
    {
        private SectionTemplate sectionTemplate;
        /// <summary>
        /// True while the panel has a selected tab, or after SelectedTabText is set to a non-null
        /// tab. It stops the poll from hiding the form, and it is false after every hide.
        /// </summary>
        private bool isMouseDown;
        public SectionTemplateForm()
        {
            InitializeComponent();
            // Placement is manual, so the caller sets Location.
            this.StartPosition = FormStartPosition.Manual;
            this.sectionTemplate = new SectionTemplate();
            sectionTemplate.Dock = DockStyle.Fill;

            sectionTemplate.CustoemrSelectedFilter += new SectionTemplate.CustoemrSelectedFilterHandler(sectionTemplate_CustoemrSelectedFilter);
            sectionTemplate.SelectedItemChanged += new SectionTemplate.SelectedItemChangedHandler(sectionTemplate_SelectedItemChanged);
            this.Controls.Add(sectionTemplate);
            this.Deactivate += new EventHandler(SectionTemplateForm_Deactivate);
        }

        private void SectionTemplateForm_Deactivate(object sender, EventArgs e)
        {
            // While a calendar is open, losing activation neither hides the form nor raises
            // SectionTemplateDeactivate.
            if (sectionTemplate.IsStartCalendarShowing || sectionTemplate.IsEndCalendarShowing)
                return;
            
            this.isMouseDown = false;
            this.timer1.Stop();
            this.Hide();
            // Raised only on this path, after the form is already hidden.
            if (this.SectionTemplateDeactivate != null)
                SectionTemplateDeactivate(sender, e);
        }
        public event CustoemrSelectedFilterHandler CustoemrSelectedFilter;
        private void sectionTemplate_CustoemrSelectedFilter(string startReportDate, string endReportDate, TabText selectedTabText)
        {
            // This is the only place Selected is set. The timer is stopped and the form hidden
            // before subscribers run.
            this.Selected = true;
            this.isMouseDown = false;
            this.timer1.Stop();
            this.Hide();
            if (CustoemrSelectedFilter != null)
                CustoemrSelectedFilter(startReportDate, endReportDate, selectedTabText);
        }

        private void sectionTemplate_SelectedItemChanged(TabText tabText)
        {
            // A null tab clears the flag and lets the poll hide the form again.
            this.isMouseDown = tabText != null;
        }

        /// <summary>
        /// The designer sets no interval, so the WinForms timer ticks at its default of 100 ms.
        /// Invoke runs the check on the form's thread, and any exception from it is discarded.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                JudgeMousePostionDelegate judgeMousePostionDelegate = new JudgeMousePostionDelegate(this.JudgeMousePostion);
                this.Invoke(judgeMousePostionDelegate);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the polling that hides the form once the cursor leaves it. Nothing else in this
        /// class starts the timer.
        /// </summary>
        public void Start()
        {
            this.timer1.Start();
        }

        /// <summary>
        /// Clears isMouseDown. The form then stays open only if the cursor is inside it and
        /// ModifierKeys equals none of Alt, W and Control. Otherwise polling stops and the form
        /// hides, so a click outside hides it whatever keys are held.
        /// </summary>
        public void SetMouseDown()
        {
            this.isMouseDown = false;
            Point p = this.PointToClient(MousePosition);
            if(this.ClientRectangle.Contains(p) && ModifierKeys != Keys.Alt && ModifierKeys != Keys.W && ModifierKeys != Keys.Control)
            {
                return;
            }
            this.timer1.Stop();
            this.Hide();
        }

        public List<TabText> ValueTabTextList
        {
            get { return this.sectionTemplate.ValueTabTextList; }
            set { this.sectionTemplate.ValueTabTextList = value; }
        }

        public Rectangle BreadRect
        {
            set { this.sectionTemplate.BreadRect = value; }
        }

        public string Unit
        {
            get { return this.sectionTemplate.Unit; }
            set { this.sectionTemplate.Unit = value; }
        }

        public TabText SelectedTabText
        {
            get { return this.sectionTemplate.SelectedTabText; }
            set 
            { 
                this.sectionTemplate.SelectedTabText = value;
                // A preset tab counts as a held selection, so the poll will not hide the form
                // until the flag is cleared.
                if (value != null)
                    this.isMouseDown = true;
            }
        }

        public string InputStartValue
        {
            get { return this.sectionTemplate.InputStartValue; }
            set { this.sectionTemplate.InputStartValue = value; }
        }

        public string InputEndValue
        {
            get { return this.sectionTemplate.InputEndValue; }
            set { this.sectionTemplate.InputEndValue = value; }
        }

        /// <summary>
        /// 设置起止时间.
        /// </summary>
        public string SelectedStartDataTime
        {
            get { return this.sectionTemplate.SelectedStartDataTime; }
            set { this.sectionTemplate.SelectedStartDataTime = value; }
        }

        public string SelectedEndDataTime
        {
            get { return this.sectionTemplate.SelectedEndDataTime; }
            set { this.sectionTemplate.SelectedEndDataTime = value; }
        }

        /// <summary>
        ///  设置启止时间是否可见.
        /// </summary>
        public bool IsStartDataTimeVisible
        {
            get { return this.sectionTemplate.IsStartDataTimeVisible; }
            set { this.sectionTemplate.IsStartDataTimeVisible = value; }
        }

        public bool IsEndDataTimeVisible
        {
            get { return this.sectionTemplate.IsEndDataTimeVisible; }
            set { this.sectionTemplate.IsEndDataTimeVisible = value; }
        }

        public string StartDateString
        {
            get { return this.sectionTemplate.StartDateString; }
            set { this.sectionTemplate.StartDateString = value; }
        }

        public string EndDateString
        {
            get { return this.sectionTemplate.EndDateString; }
            set { this.sectionTemplate.EndDateString = value; }
        }

        public delegate void CustoemrSelectedFilterHandler(string startReportDate, string endReportDate, TabText selectedTabText);
        private delegate void JudgeMousePostionDelegate();

        /// <summary>
        /// Runs on each tick. It leaves the form up while a calendar is open, a tab is held, or the
        /// cursor is inside. Otherwise it stops polling and hides, without raising
        /// SectionTemplateDeactivate or setting Selected.
        /// </summary>
        private void JudgeMousePostion()
        {
            // Like the Deactivate handler, both calendars are checked here.
            if (sectionTemplate.IsStartCalendarShowing || sectionTemplate.IsEndCalendarShowing || this.isMouseDown)
                return;
            // MousePosition is in screen coordinates, so it is converted before testing against
            // ClientRectangle.
            Point p = this.PointToClient(MousePosition);
            if (this.ClientRectangle.Contains(p))
                return;
            // Polling stops before hiding, so a hidden form is not checked again until Start is
            // called.
            this.timer1.Stop();

            this.Hide();
        }

        /// <summary>
        /// Set to true when a filter choice hides the form. This class never sets it back to false.
        /// </summary>
        public bool Selected
        {
            get;
            set;
        }

        /// <summary>
        /// Raised only when losing activation hides the form.
        /// </summary>
        public event EventHandler SectionTemplateDeactivate;
    }
}
