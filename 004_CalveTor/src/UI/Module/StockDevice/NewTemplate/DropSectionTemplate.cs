/*
 * Wraps a SectionTemplate panel in a PopupControlHostNew drop-down, so callers can show the
 * date-and-tab filter next to any control. Each data property passes straight through to the inner
 * SectionTemplate. Values set here therefore reach that panel at once, whether the popup is open
 * or not. Two events are relayed outward: the host's Closed becomes the parameterless ClosedEvent,
 * and the panel's filter choice becomes CustoemrSelectedFilter with the same three arguments.
 * Dispose detaches and releases both inner objects, and the instance is only usable before that
 * call.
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
    public class DropSectionTemplate : IDisposable
    {
        /// <summary>
        /// The panel that holds the filter state. It is created once in the constructor and owned
        /// here until Dispose.
        /// </summary>
        private SectionTemplate sectionTemplate;
        /// <summary>
        /// Popup that hosts sectionTemplate. Its Closed event is what feeds ClosedEvent.
        /// </summary>
        private PopupControlHostNew controlHost;
        public DropSectionTemplate()
        {
            sectionTemplate = new SectionTemplate();
            controlHost = new PopupControlHostNew(sectionTemplate);
            // The popup gets a fixed 700 by 64 pixels, while SectionTemplate gives itself 720 by
            // 64.
            controlHost.Size = new Size(700, 64);
            controlHost.Closed += new ToolStripDropDownClosedEventHandler(controlHost_Closed);
            // Relays filter choices made inside the panel. Dispose removes this handler again by
            // using an equal delegate.
            sectionTemplate.CustoemrSelectedFilter += new SectionTemplate.CustoemrSelectedFilterHandler(sectionTemplate_CustoemrSelectedFilter);
        }

        /// <summary>
        /// Passes the panel's start date, end date and chosen tab through unchanged. When no one
        /// subscribes, the choice is dropped.
        /// </summary>
        private void sectionTemplate_CustoemrSelectedFilter(string startReportDate, string endReportDate, TabText selectedTabText)
        {
            if (CustoemrSelectedFilter != null)
                CustoemrSelectedFilter(startReportDate, endReportDate, selectedTabText);
        }

        /// <summary>
        /// Turns the host's Closed into the argument-free ClosedEvent, so subscribers learn that
        /// the popup closed but not why.
        /// </summary>
        private void controlHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (ClosedEvent != null)
                ClosedEvent();
        }

        public List<TabText> ValueTabTextList
        {
            get { return this.sectionTemplate.ValueTabTextList; }
            set { this.sectionTemplate.ValueTabTextList = value; }
        }

        /// <summary>
        /// Write-only. The value ends up in the chart, which leaves this span open in its top
        /// border line.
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
        /// Opens the popup relative to control. Nothing here resets the panel first, so it shows
        /// the values last set through the properties.
        /// </summary>
        public void Show(Control control, Point location)
        {
            this.controlHost.Show(control, location);
        }

        public delegate void ClosedHandler();
        public event ClosedHandler ClosedEvent;

        public delegate void CustoemrSelectedFilterHandler(string startReportDate, string endReportDate, TabText selectedTabText);
        public event CustoemrSelectedFilterHandler CustoemrSelectedFilter;       

        /// <summary>
        /// Clears outside subscribers first so handlers held by callers are released, then unhooks
        /// from and disposes the panel and the popup. Removing with a new delegate works because
        /// delegates compare equal by target and method. A second call finds both fields null and
        /// only clears the events again.
        /// </summary>
        public void Dispose()
        {
            ClosedEvent = null;
            CustoemrSelectedFilter = null;
            if (sectionTemplate != null)
            {
                sectionTemplate.CustoemrSelectedFilter -= new SectionTemplate.CustoemrSelectedFilterHandler(sectionTemplate_CustoemrSelectedFilter);
                sectionTemplate.Dispose();
                sectionTemplate = null;
            }

            if(controlHost != null)
            {
                controlHost.Dispose();
                controlHost = null;
            }
        }
    }
}
