/*
 * Hosts a CompanyTemplateChart inside a CtrlCommon control and exposes the chart's catalog and
 * value data as its own properties. Selections in the chart are relayed through this control's
 * ItemSelected event. Size changes are passed on as the chart's client rectangle. The chart is
 * created in the constructor, and DoDispose detaches it from its event.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class CompanyTemplate : CtrlCommon
    {
        public delegate void ItemSelectedHandler(TabText selectedTabText);
        public event ItemSelectedHandler ItemSelected;

        private CompanyTemplateChart companyTemplateChart;
        private IContainer components = null;

        /// <summary>
        /// Order matters: the control is created before the chart is built around it. Size is set
        /// last so that OnSizeChanged gives the existing chart its initial 800 by 74 rectangle.
        /// </summary>
        public CompanyTemplate()
        {
            InitializeComponent();
            IsInstanceCreated = true;
            //强制创建
            CreateControl();
            companyTemplateChart = new CompanyTemplateChart(this);
            companyTemplateChart.ItemSelected += new CompanyTemplateChart.ItemSelectedHandler(companyTemplateChart_ItemSelected);
            ControlBases.Add(companyTemplateChart);
            this.Size = new Size(800, 74);
        }

        /// <summary>
        /// Relays the chart's selection unchanged. Nothing is raised when no handler is attached.
        /// </summary>
        void companyTemplateChart_ItemSelected(TabText selectedTabText)
        {
            if (ItemSelected != null)
            {
                ItemSelected(selectedTabText);
            }
        }

        public List<TabText> CatalogTabTextList
        {
            get
            {
                return companyTemplateChart.CatalogTabTextList;
            }
            set
            {
                companyTemplateChart.CatalogTabTextList = value;
            }
        }
        public Dictionary<string, List<Data.Define.BrokerEntity>> ValueTabTextList
        {
            get
            {
                return companyTemplateChart.ValueTabTextList;
            }
            set
            {
                companyTemplateChart.ValueTabTextList = value;
            }
        }
        /// <summary>
        /// Write-only: the rectangle goes straight to the chart and cannot be read back here.
        /// </summary>
        public Rectangle BreadRect
        {
            set
            {
                companyTemplateChart.BreadRect = value;
            }
        }
        public bool IsAutoClose
        {
            get
            {
                return companyTemplateChart.IsAutoClose;
            }
            set
            {
                companyTemplateChart.IsAutoClose = value;
            }
        }

        public string CatalogCode
        {
            get {return companyTemplateChart.CatalogCode; }
            set { companyTemplateChart.CatalogCode = value; }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The null check covers size changes raised before the constructor has created the
            // chart.
            if (companyTemplateChart != null)
                companyTemplateChart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);
            // Redraws only after construction has finished and a window handle exists.
            if (IsInstanceCreated && IsHandleCreated)
                InvalidateAll();
        }
        protected override void DoDispose()
        {
            // A new delegate with the same target and method removes the subscription added in the
            // constructor. After that the chart no longer calls back into this control.
            companyTemplateChart.ItemSelected -= new CompanyTemplateChart.ItemSelectedHandler(companyTemplateChart_ItemSelected);
            base.DoDispose();
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
