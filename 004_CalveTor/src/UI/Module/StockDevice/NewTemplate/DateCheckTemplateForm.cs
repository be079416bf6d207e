/*
 * Borderless form, kept out of the taskbar, that hosts a docked DateCheckTemplate and hides itself
 * once the user is done with it. After Start, the timer polls the mouse and hides the form when
 * the pointer is outside its client area. It stays visible while one of the template's calendars
 * is open or isMouseDown is set. isMouseDown is set by the static
 * TabTextControlChart.SelectedItemChanged event and by a non-empty IsCheck, and cleared by
 * SetMouseDown or a chosen date range. A chosen range marks the form Selected, stops polling,
 * hides it and re-raises the values through FilterValueEvent; deactivation is forwarded except
 * while a calendar is showing.
 */
using CalveTor.ParameterForm;
using CalveTor.UI.Base;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public partial class DateCheckTemplateForm : Form
    {
        #region 自定义事件

        public delegate void FitlerValueHandler(string startReportDate, string endReportDate, bool isAchice);

        public event FitlerValueHandler FilterValueEvent;

        public event EventHandler DateCheckTemplateDeactivate;

        #endregion

        # region 自定义事件触发
        private void sectionTemplate_SelectedItemChanged(TabText tabText)
        {
            // A non-null item counts as a pending press and pauses auto-hide; a null item lifts
            // the pause.
            this.isMouseDown = tabText != null;
        }

        private void DateCheckTemplateForm_Deactivate(object sender, EventArgs e)
        {
            // Losing focus while a calendar is open is not reported, so subscribers do not react
            // while a date is being picked.
            if (this.dateCheckTemplate.IsStartCalendarShowing || this.dateCheckTemplate.IsEndCalendarShowing)
                return;

            if (this.DateCheckTemplateDeactivate != null)
                this.DateCheckTemplateDeactivate(sender, e);
        }

        #endregion

        #region 事件响应

        private void dateCheckTemplate_FilterValueEvent(string startReportDate, string endReportDate, bool isAchice)
        {
            // State is settled and the form hidden before subscribers run, so a handler that reads
            // Selected or shows the form again sees the final state.
            this.Selected = true; 
            isMouseDown = false;
            this.timer1.Stop();
            this.Hide();
            if (this.FilterValueEvent != null)
                this.FilterValueEvent(startReportDate, endReportDate, isAchice);
        }

        private void timer1_Tick(System.Object sender, System.EventArgs e)
        {
            try
            {
                JudgeMousePostionDelegate judgeMousePostion = JudgeMousePostion;
                // A Windows Forms timer ticks on the UI thread, so Invoke runs the check
                // synchronously; any exception, such as Invoke failing when no window handle
                // exists, is logged with its stack trace instead of propagating.
                this.Invoke(judgeMousePostion);
            }
            catch (System.Exception err)
            {
                LogUtility.LogTableMessage("选股器：鼠标位置:" + err.Message + err.StackTrace);
            }
        }

        #endregion

        #region 属性重写

        public Rectangle BreadRect
        {
            set
            {
                this.dateCheckTemplate.BreadRect = value;
            }
        }

        public string Context
        {
            get
            {
                return this.dateCheckTemplate.Context;
            }
            set
            {
                this.dateCheckTemplate.Context = value;
            }
        }

        public DateTime StartDateTime
        {
            set
            {
                this.dateCheckTemplate.StartDateTime = value;
            }
        }

        public DateTime EndDateTime
        {
            set
            {
                this.dateCheckTemplate.EndDateTime = value;
            }
        }

        public string IsCheck
        {
            get { return dateCheckTemplate.IsCheck; }
            // Only a non-empty value sets isMouseDown; assigning null or an empty string leaves it
            // as it was.
            set { dateCheckTemplate.IsCheck = value; if (!String.IsNullOrEmpty(dateCheckTemplate.IsCheck)) isMouseDown = true; }
        }

        public string StartDateString
        {
            get
            {
                return this.dateCheckTemplate.StartDateString;
            }
            set
            {
                this.dateCheckTemplate.StartDateString = value;
            }
        }

        public string EndDateString
        {
            get
            {
                return this.dateCheckTemplate.EndDateString;
            }
            set
            {
                this.dateCheckTemplate.EndDateString = value;
            }
        }

        public bool Selected
        {
            get;
            set;
        }

        #endregion

        #region 对外接口

        public void Start()
        {
            // The designer sets no Interval on this timer, so it ticks at the Windows Forms
            // default of 100 ms.
            this.timer1.Start();
        }

        public void SetMouseDown()
        {
            // Clears the pause, then hides at once only if the pointer is already outside;
            // otherwise the next timer tick decides.
            this.isMouseDown = false;
            Point ptMouse = this.PointToClient(Control.MousePosition);
            if (this.ClientRectangle.Contains(ptMouse)) return;

            this.timer1.Stop();
            this.Hide();

        }

        #endregion

        #region 私有方法

        private void JudgeMousePostion()
        {
            // While either calendar is showing or a press is pending, the form stays visible
            // wherever the pointer is.
            if ((this.dateCheckTemplate.IsStartCalendarShowing || this.dateCheckTemplate.IsEndCalendarShowing) || isMouseDown)
                return;

            Point ptMouse = this.PointToClient(Control.MousePosition);
            if (this.ClientRectangle.Contains(ptMouse))
                return;

            // Stopping the timer means no further checks run until Start is called again.
            this.timer1.Stop();
            this.Hide();
        }

        #endregion

        #region 内部拓展

        private delegate void JudgeMousePostionDelegate();

        private DateCheckTemplate dateCheckTemplate;

        /// <summary>
        /// While true, JudgeMousePostion never hides the form.
        /// </summary>
        private bool isMouseDown;

        public DateCheckTemplateForm()
        {
            InitializeComponent();

            this.dateCheckTemplate = new DateCheckTemplate();
            this.dateCheckTemplate.Dock = DockStyle.Fill;
            this.dateCheckTemplate.FilterValueEvent += new DateCheckTemplate.FitlerValueHandler(dateCheckTemplate_FilterValueEvent);

            // Subscribes to a static event, so this form reacts whenever that event is raised,
            // whichever chart raises it.
            TabTextControlChart.SelectedItemChanged += new TabTextControlChart.SelectedItemChangedHandler(this.sectionTemplate_SelectedItemChanged);
            this.Controls.Add(this.dateCheckTemplate);

            this.Deactivate += new EventHandler(this.DateCheckTemplateForm_Deactivate);
        }

        #endregion
    }
}
