/*
 * Pop-up wrapper that places a DateCheckTemplate inside a PopupControlHostNew. It re-raises the
 * template's chosen date range as FilterValueEvent and the host's Closed notification as
 * ClosedEvent. Properties pass straight through to the template, so they can be set before or
 * after Show. Dispose clears both events, detaches from the template and disposes it before the
 * host.
 */
using CalveTor.ParameterForm;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class DropDateCheckTemplateForm : IDisposable
    {
        #region 自定义事件
        public delegate void FitlerValueHandler(string startReportDate, string endReportDate, bool isAchice);

        public event FitlerValueHandler FilterValueEvent;

        public event EventHandler ClosedEvent;
        #endregion

        #region  事件响应

        private void dateCheckTemplate_FilterValueEvent(string startReportDate, string endReportDate, bool isAchice)
        {
            if (this.FilterValueEvent != null)
                this.FilterValueEvent(startReportDate, endReportDate, isAchice);
        }

        /// <summary>
        /// The host's sender and event arguments are passed on unchanged.
        /// </summary>
        private void controlHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (this.ClosedEvent != null)
                this.ClosedEvent(sender, e);
        }
        #endregion

        /// <summary>
        /// Opens the host at the given location relative to the given control; unlike
        /// DropIndustryTemplate.Show, no state is reset here.
        /// </summary>
        public void Show(Control control, Point location)
        {
            this.controlHost.Show(control, location);
        }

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

        #endregion

        public DropDateCheckTemplateForm()
        {
            this.dateCheckTemplate = new DateCheckTemplate();

            this.controlHost = new PopupControlHostNew(this.dateCheckTemplate);
            this.controlHost.Closed += new ToolStripDropDownClosedEventHandler(this.controlHost_Closed);

            this.dateCheckTemplate.FilterValueEvent += new DateCheckTemplate.FitlerValueHandler(this.dateCheckTemplate_FilterValueEvent);
        }

        #region IDisposable 成员

        /// <summary>
        /// Clearing both events first drops the references to subscribers, so nothing raised during
        /// teardown reaches them.
        /// </summary>
        public void Dispose()
        {
            this.ClosedEvent = null;
            this.FilterValueEvent = null;

            if (this.dateCheckTemplate != null)
            {
                // A new delegate instance removes the constructor's subscription because delegates
                // compare equal when their target and method match.
                this.dateCheckTemplate.FilterValueEvent -= new DateCheckTemplate.FitlerValueHandler(this.dateCheckTemplate_FilterValueEvent);
                this.dateCheckTemplate.Dispose();
                this.dateCheckTemplate = null;
            }

            if (this.controlHost != null)
            {
                // The host is disposed after the template it wraps, and both fields are nulled so
                // a second Dispose call does nothing further.
                this.controlHost.Dispose();
                this.controlHost = null;
            }
        }

        #endregion

        #region 内部变量
        private DateCheckTemplate dateCheckTemplate;

        private PopupControlHostNew controlHost;
        #endregion
    }
}
