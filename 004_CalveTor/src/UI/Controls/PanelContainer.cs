/*
 * Windows Forms control that hosts a single PanelContainerChart filling its whole area. Other
 * charts are added into that panel chart through AddControls and drawn over its background brush.
 * A SizeChanged handler keeps the chart's rectangle equal to the control's size, and OnSizeChanged
 * repaints everything.
 */
using CalveTor.UI.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class PanelContainer : CtrlCommon
    {
        PanelContainerChart panel_container_chart;

        /// <summary>  
        /// Required designer variable.  
        /// </summary>  
        private System.ComponentModel.IContainer components = null;

        public PanelContainer()
        {
            InitializeComponent();
            // Set right after InitializeComponent, so OnSizeChanged repaints only once
            // construction has reached this point.
            IsInstanceCreated = true;
            panel_container_chart = new PanelContainerChart();
            panel_container_chart.ParentControl = this;
            this.ControlBases.Add(panel_container_chart);
            // Keeps the panel chart at (0,0) with the control's full width and height.
            this.SizeChanged += PanelContainer_SizeChanged;
        }

        void PanelContainer_SizeChanged(object sender, EventArgs e)
        {
            panel_container_chart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);
        }


        public void AddControls(ChartBase chart)
        {
            // Charts are added to the panel chart's own collection, not to this control's
            // ControlBases.
            panel_container_chart.AddControl(chart);
        }

        public Brush BackgroundBrush
        {
            get
            {
                return panel_container_chart.BackgroundBrush;
            }
            set
            {
                panel_container_chart.BackgroundBrush = value;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (IsInstanceCreated)
                InvalidateAll();
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            // Only the reference is cleared here; the chart itself was registered in ControlBases.
            panel_container_chart = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
