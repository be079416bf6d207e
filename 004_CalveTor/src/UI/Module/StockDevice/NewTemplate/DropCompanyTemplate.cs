/*
 * Puts a CompanyTemplate control in a PopupControlHostNew drop-down so callers can fill it, show
 * it at a point and hear about picks. Its properties pass straight through to the CompanyTemplate.
 * When IsAutoClose is true, a pick closes the popup and then raises ItemSelected, and the host's
 * Closed event is forwarded as ClosedEvent. Dispose clears subscribers, unhooks, disposes and
 * nulls both parts, and its null checks let it run more than once.
 */
using CalveTor.Data.Define;
using CalveTor.ParameterForm;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class DropCompanyTemplate : IDisposable
    {
        private CompanyTemplate companyTemplate;
        private PopupControlHostNew controlHost;

        public delegate void ItemSelectedHandler(TabText selectedTabText);
        public event ItemSelectedHandler ItemSelected;

        /// <summary>
        /// The template is created first because the host is built around it; subscriptions are
        /// made to both of them here.
        /// </summary>
        public DropCompanyTemplate()
        {
            companyTemplate = new CompanyTemplate();
            controlHost = new PopupControlHostNew(companyTemplate);
            controlHost.Closed += new ToolStripDropDownClosedEventHandler(controlHost_Closed);
            companyTemplate.ItemSelected += new CompanyTemplate.ItemSelectedHandler(companyTemplate_ItemSelected);
        }

        private void companyTemplate_ItemSelected(TabText selectedTabText)
        {
            // Close is requested before listeners run, so a handler sees the popup already
            // closing.
            if (IsAutoClose)
            {
                controlHost.Close();
            }
            if (ItemSelected != null)
            {
                ItemSelected(selectedTabText);
            }
        }

        void controlHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Forwards the host's sender and arguments unchanged.
            if (ClosedEvent != null) ClosedEvent(sender, e);
        }


        #region 关联属性

        public List<TabText> CatalogTabTextList
        {
            get { return companyTemplate.CatalogTabTextList; }
            set { companyTemplate.CatalogTabTextList = value; }
        }

        #region 公司列表
        public Dictionary<string, List<BrokerEntity>> ValueTabTextList
        {
            get { return companyTemplate.ValueTabTextList; }
            set { companyTemplate.ValueTabTextList = value; }
        }
        #endregion 公司列表

        public bool IsAutoClose
        {
            get { return companyTemplate.IsAutoClose; }
            set { companyTemplate.IsAutoClose = value; }
        }

        public Rectangle BreadRect
        {
            set { companyTemplate.BreadRect = value; }
        }

        public string CatalogCode
        {
            get { return companyTemplate.CatalogCode; }
            set { companyTemplate.CatalogCode = value; }
        }

        /// <summary>
        /// Width of the popup host, not of the hosted template.
        /// </summary>
        public int Width
        {
            get
            {
                return controlHost.Width;
            }
        }

        #endregion 关联属性

        /// <summary>
        /// Shows the popup at a location relative to the given control.
        /// </summary>
        public void Show(Control control, Point location)
        {
            controlHost.Show(control, location);
        }

        public event EventHandler ClosedEvent;

        /// <summary>
        /// Subscriber lists are cleared first, so nothing raised during disposal reaches outside
        /// listeners.
        /// </summary>
        public void Dispose()
        {
            ClosedEvent = null;
            ItemSelected = null;
            if (companyTemplate != null)
            {
                companyTemplate.ItemSelected -= companyTemplate_ItemSelected;
                companyTemplate.Dispose();
                companyTemplate = null;
            }

            if (controlHost != null)
            {
                controlHost.Dispose();
                controlHost = null;
            }
        }
    }
}
