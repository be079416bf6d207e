/*
 * Puts a DateCheckTemplate in a PopupControlHostNew drop-down, passes caption, Context and
 * BreadRect settings through to it, and forwards its filter event unchanged. When the host closes,
 * ClosedEvent is raised with no arguments. Dispose clears subscribers, unhooks and disposes both
 * parts and nulls them, and can safely be called again.
 */
using CalveTor.ParameterForm;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class DropDateCheckTemplate:IDisposable
    {
        /// <summary>
        /// Carries no arguments, unlike the company drop-down, whose ClosedEvent passes the sender
        /// and arguments.
        /// </summary>
        public delegate void ClosedHandler();
        public event ClosedHandler ClosedEvent;

        public delegate void FitlerValueHandler(string startReportDate, string endReportDate, bool isAchice);
        public event FitlerValueHandler FilterValueEvent;

        private DateCheckTemplate dateCheckTemplate;
        private PopupControlHostNew controlHost;
        /// <summary>
        /// The template is created first because the host wraps it; the host's Closed event and the
        /// template's filter event are both subscribed here.
        /// </summary>
        public DropDateCheckTemplate()
        {
            dateCheckTemplate = new DateCheckTemplate();
            controlHost = new PopupControlHostNew(dateCheckTemplate);
            controlHost.Closed += new ToolStripDropDownClosedEventHandler(controlHost_Closed);
            dateCheckTemplate.FilterValueEvent += new DateCheckTemplate.FitlerValueHandler(dateCheckTemplate_FilterValueEvent);
        }

        void dateCheckTemplate_FilterValueEvent(string startReportDate, string endReportDate, bool isAchice)
        {
            // Start and end dates arrive as yyyy-MM-dd strings, with the yes flag, exactly as the
            // chart produced them.
            if (FilterValueEvent != null) FilterValueEvent(startReportDate, endReportDate, isAchice);
        }
         
        void controlHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (ClosedEvent != null) ClosedEvent();
        }

        public Rectangle BreadRect
        {
            set
            {
                dateCheckTemplate.BreadRect = value;
            }
        }

        public string Context
        {
            get { return dateCheckTemplate.Context; }
            set
            {
                dateCheckTemplate.Context = value;
            }
        }

        public string StartDateString
        {
            get { return dateCheckTemplate.StartDateString; }
            set
            {
                dateCheckTemplate.StartDateString = value;
            }
        }

        public string EndDateString
        {
            get { return dateCheckTemplate.EndDateString; }
            set
            {
                dateCheckTemplate.EndDateString = value;
            }
        }

        /// <summary>
        /// Shows the popup at a location relative to the given control.
        /// </summary>
        public void Show(Control control, Point location)
        {
            controlHost.Show(control, location);
        }

        /// <summary>
        /// Clears both events first, then unhooks the template before disposing it and the host,
        /// and nulls each so a second call skips them.
        /// </summary>
        public void Dispose()
        {
            ClosedEvent = null;
            FilterValueEvent = null;
            if (dateCheckTemplate != null)
            {
                dateCheckTemplate.FilterValueEvent -= dateCheckTemplate_FilterValueEvent;
                dateCheckTemplate.Dispose();
                dateCheckTemplate = null;
            }
            if (controlHost != null)
            {
                controlHost.Dispose();
                controlHost = null;
            }
        }
    }
     
}
