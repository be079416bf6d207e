/*
 * Shows a TextEditTemplate control inside a popup host. Callers set the pass-through properties
 * and then call Show with an anchor control and a location. When the user picks a tab text in the
 * template, the choice is passed on through CustoemrSelectedFilter and the popup is asked to
 * close. Every close of the host, whether it came from a selection or from elsewhere, raises
 * ClosedEvent. Dispose detaches all subscribers and disposes both the template and the host.
 */
using System;
using System.Collections.Generic;
using CalveTor.UI.Controls;
using CalveTor.UI.Base;
using System.Windows.Forms;
using CalveTor.ParameterForm;
using System.Drawing;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class DropTextEditTemplate : IDisposable
    {
        public delegate void ClosedHandler();
        public delegate void CustoemrSelectedFilterHandler(TabText selectedTabText);

        public event ClosedHandler ClosedEvent;
        public event CustoemrSelectedFilterHandler CustoemrSelectedFilter;

        /// <summary>
        /// The content control the popup shows. It is created before the host, because the host is
        /// built around it, and it is null after Dispose.
        /// </summary>
        private TextEditTemplate sectionTemplate;
        private PopupControlHostNew controlHost;

        /// <summary>
        /// The 802x64 host size matches the size TextEditTemplate gives itself, so the popup fits
        /// its content. The Closed handler is wired here so that a close triggered by a selection
        /// still reaches ClosedEvent.
        /// </summary>
        public DropTextEditTemplate()
        {
            this.sectionTemplate = new TextEditTemplate();
            this.controlHost = new PopupControlHostNew(this.sectionTemplate);
            this.controlHost.Size = new Size(802, 64);
            this.controlHost.Closed += new ToolStripDropDownClosedEventHandler(controlHost_Closed);

            this.sectionTemplate.CustoemrSelectedFilter += new TextEditTemplate.CustoemrSelectedFilterHandler(sectionTemplate_CustoemrSelectedFilter);
        }

        /// <summary>
        /// Subscribers see the selection before Close is called. An exception from a subscriber is
        /// swallowed here, and in that case Close is not reached.
        /// </summary>
        void sectionTemplate_CustoemrSelectedFilter(TabText selectedTabText)
        {
            try
            {
                if (this.CustoemrSelectedFilter != null)
                    this.CustoemrSelectedFilter(selectedTabText);
                this.controlHost.Close();
            }
            catch
            {
           
            }
        }

        void controlHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (this.ClosedEvent != null)
                this.ClosedEvent();
        }

        /// <summary>
        /// This property and those below hold no value of their own: each one reads and writes the
        /// template, which passes the value on to its chart.
        /// </summary>
        public List<TabText> ValueTabTextList
        {
            get
            {
                return this.sectionTemplate.ValueTabTextList;
            }
            set
            {
                this.sectionTemplate.ValueTabTextList = value;
            }
        }

        public Rectangle BreadRect
        {
            set
            {
                this.sectionTemplate.BreadRect = value;
            }

            get
            {
                return this.sectionTemplate.BreadRect;
            }
        }

        public string Unit
        {
            set
            {
                this.sectionTemplate.Unit = value;
            }
            get
            {
                return this.sectionTemplate.Unit;
            }
        }

        public TabText SelectedTabText
        {
            set
            {
                this.sectionTemplate.SelectedTabText = value;
            }
            get { return this.sectionTemplate.SelectedTabText; }
        }

        public string InputStartValue
        {
            set
            {
                this.sectionTemplate.InputStartValue = value;
            }

            get { return this.sectionTemplate.InputStartValue; }
        }

        public string InputEndValue
        {
            set
            {
                this.sectionTemplate.InputEndValue = value;
            }

            get { return this.sectionTemplate.InputEndValue; }
        }

        public string LableText
        {
            set
            {
                this.sectionTemplate.LableText = value;
            }

            get { return this.sectionTemplate.LableText; }
        }

        public string TextEditText
        {
            set
            {
                this.sectionTemplate.TextEditText = value;
            }
            get { return this.sectionTemplate.TextEditText; }
        }


        /// <summary>
        /// Show only passes control and location to the host, so set the forwarded properties
        /// first.
        /// </summary>
        public void Show(Control control, Point location)
        {
            this.controlHost.Show(control, location);
        }

        /// <summary>
        /// Event lists are cleared first, so no caller's handler stays referenced. Nulling each
        /// field makes a second Dispose skip both disposals. Any exception is swallowed, and after
        /// this call the properties and Show would dereference null fields.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.ClosedEvent = null;
                this.CustoemrSelectedFilter = null;

                if (this.sectionTemplate != null)
                {
                    this.sectionTemplate.Dispose();
                    this.sectionTemplate = null;
                }

                if (this.controlHost != null)
                {
                    this.controlHost.Dispose();
                    this.controlHost = null;
                }
            }
            catch
            {
            }
        }
    }
}
