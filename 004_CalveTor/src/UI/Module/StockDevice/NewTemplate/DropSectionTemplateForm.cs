/*
 * Hosts a SectionTemplateForm, which is a borderless form, inside a PopupControlHostNew, so the
 * same date-and-tab filter can drop down from a control. Properties forward to the hosted form,
 * which in turn forwards them to its inner SectionTemplate. The form's filter choice is raised
 * again as CustoemrSelectedFilter. The host's Closed is raised again as ClosedEvent, with the
 * original sender and arguments. Dispose unhooks and releases the form and the host, in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.ParameterForm;
using System.Drawing;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.StockDevice.NewTemplate;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class DropSectionTemplateForm : IDisposable
    {
        /// <summary>
        /// The hosted form. Unlike DropSectionTemplate, no popup size is set here.
        /// </summary>
        private SectionTemplateForm sectionTemplate;
        private PopupControlHostNew controlHost;
        public DropSectionTemplateForm()
        {
            sectionTemplate = new SectionTemplateForm();
            controlHost = new PopupControlHostNew(sectionTemplate);
            controlHost.Closed += new ToolStripDropDownClosedEventHandler(controlHost_Closed);
            // The form raises this only after it has hidden itself and set its Selected flag.
            sectionTemplate.CustoemrSelectedFilter += new SectionTemplateForm.CustoemrSelectedFilterHandler(sectionTemplate_CustoemrSelectedFilter);
        }
        /// <summary>
        /// Typed with DropSectionTemplate's delegate rather than the one nested in this class, so
        /// one handler method can attach to either drop-down class.
        /// </summary>
        public event DropSectionTemplate.CustoemrSelectedFilterHandler CustoemrSelectedFilter;

        /// <summary>
        /// Forwards the dates and tab unchanged. The choice is dropped when nothing subscribes.
        /// </summary>
        private void sectionTemplate_CustoemrSelectedFilter(string startReportDate, string endReportDate, TabText selectedTabText)
        {
            if (CustoemrSelectedFilter != null)
                CustoemrSelectedFilter(startReportDate, endReportDate, selectedTabText);
        }

        /// <summary>
        /// Passes on the host's own sender and ToolStripDropDownClosedEventArgs, so subscribers can
        /// read why the drop-down closed.
        /// </summary>
        private void controlHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (ClosedEvent != null)
                ClosedEvent(sender, e);
        }

        public List<TabText> ValueTabTextList
        {
            get { return this.sectionTemplate.ValueTabTextList; }
            set { this.sectionTemplate.ValueTabTextList = value; }
        }

        /// <summary>
        /// Write-only pass-through. The value reaches the chart that leaves a gap in its top
        /// border.
        /// </summary>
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
            set { this.sectionTemplate.SelectedTabText = value; }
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

        /// <summary>
        /// Only opens the host. The form keeps whatever values the properties last set.
        /// </summary>
        public void Show(Control control, Point location)
        {
            this.controlHost.Show(control, location);
        }

        /// <summary>
        /// A standard EventHandler, unlike DropSectionTemplate's parameterless ClosedEvent.
        /// </summary>
        public event EventHandler ClosedEvent;

        /// <summary>
        /// Runs the same teardown order as DropSectionTemplate: drop outside subscribers, unhook
        /// from the form, dispose the form, then dispose the host. Nulling the fields makes a
        /// repeat call skip the inner disposal.
        /// </summary>
        public void Dispose()
        {
            ClosedEvent = null;
            CustoemrSelectedFilter = null;
            if (sectionTemplate != null)
            {
                sectionTemplate.CustoemrSelectedFilter -= new SectionTemplateForm.CustoemrSelectedFilterHandler(sectionTemplate_CustoemrSelectedFilter);
                sectionTemplate.Dispose();
                sectionTemplate = null;
            }

            if (controlHost != null)
            {
                controlHost.Dispose();
                controlHost = null;
            }
        }

        public delegate void CustoemrSelectedFilterHandler(string startReportDate, string endReportDate, TabText selectedTabText);
    }
}
