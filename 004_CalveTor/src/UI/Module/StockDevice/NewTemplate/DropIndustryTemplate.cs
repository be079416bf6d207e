/*
 * Pop-up wrapper for IndustryTemplate: the template lives inside a PopupControlHostNew, and its
 * leaf selections and the host's closing are re-raised as ItemSelected and ClosedEvent. Properties
 * pass through the template to its chart. Show opens the host and then resets the chart's
 * drill-down state, so each opening starts from the list held at that moment.
 */
using CalveTor.ParameterForm;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class DropIndustryTemplate : IDisposable
    {
        #region 自定义事件
        public delegate void ClosedHandler();

        public event ClosedHandler ClosedEvent;

        public delegate void ItemSelectedHandler(TabText selectedTabText);

        public event ItemSelectedHandler ItemSelected;
        #endregion

        #region  事件响应
        private void industryTemplate_ItemSelected(TabText selectedTabText)
        {
            // IndustryTemplateChart sets IsAutoClose to true just before raising ItemSelected, so
            // on that path this check is always true and the pop-up closes before subscribers are
            // notified.
            if (IsAutoClose)
            {
                controlHost.Close();
            }

            if (ItemSelected != null)
            {
                ItemSelected(selectedTabText);
            }
        }

        private void controlHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (ClosedEvent != null)
                this.ClosedEvent();
        }
        #endregion      

        #region 属性重写

        /// <summary>
        /// Reading returns the list the chart is currently displaying, which changes as the user
        /// drills down; set it before Show, because Show captures it as the root list.
        /// </summary>
        public List<TabText> ValueTabTextList
        {
            get
            {
                return this.industryTemplate.ValueTabTextList;
            }
            set
            {
                this.industryTemplate.ValueTabTextList = value;
            }
        }

        public Rectangle BreadRect
        {
            set
            {
                this.industryTemplate.BreadRect = value;
            }
        }

        public bool IsAutoClose
        {
            get
            {
                return this.industryTemplate.IsAutoClose;
            }
            set
            {
                this.industryTemplate.IsAutoClose = value;
            }
        }

        public CalveTor.UI.Module.Analysis.Table.FontHelper.Anthor FontAnthor
        {
            get
            {
                return this.industryTemplate.FontAnthor;
            }
            set
            {
                this.industryTemplate.FontAnthor = value;
            }
        }
        #endregion

        #region 对外接口
        public void Show(Control control, Point location)
        {
            this.controlHost.Show(control, location);
            // InitControl runs after the host is shown; it records the current ValueTabTextList as
            // the root and clears any breadcrumb left from an earlier opening.
            this.industryTemplate.InitControl();
        }
        #endregion

        #region 内部拓展

        private IndustryTemplate industryTemplate;

        private PopupControlHostNew controlHost;

        public DropIndustryTemplate()
        {
            this.industryTemplate = new IndustryTemplate();

            this.controlHost = new PopupControlHostNew(this.industryTemplate);
            this.controlHost.Closed += new ToolStripDropDownClosedEventHandler(this.controlHost_Closed);

            this.industryTemplate.ItemSelected += new IndustryTemplate.ItemSelectedHandler(this.industryTemplate_ItemSelected);
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Detaches from the template before disposing it, then disposes the host; both fields are
        /// nulled so a repeated call skips them.
        /// </summary>
        public void Dispose()
        {
            this.ItemSelected = null;

            if (this.industryTemplate != null)
            {
                this.industryTemplate.ItemSelected -= new IndustryTemplate.ItemSelectedHandler(this.industryTemplate_ItemSelected);
                this.industryTemplate.Dispose();
                this.industryTemplate = null;
            }

            if (this.controlHost != null)
            {
                this.controlHost.Dispose();
                this.controlHost = null;
            }
        }

        #endregion
    }
}
