/*
 * Host control that creates one UserSelectedChart, keeps it filling the whole control on every
 * resize, and repaints once the instance is marked created.
 */
using CalveTor.UI.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.OptionCalc
{
    public class UserSelected : CtrlCommon
    {
        public UserSelectedChart SelectedChart;

        private IContainer components = null;

        public UserSelected()
        {
            InitializeComponent();
            IsInstanceCreated = true;
            CreateControl();
            SelectedChart = new UserSelectedChart(this);
            ControlBases.Add(SelectedChart);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // SelectedChart is null until late in the constructor and after DoDispose, so the
            // layout step is skipped at those times.
            if (SelectedChart != null) SelectedChart.ClientRectangle = new Rectangle(0, 0, Width, Height);
            if (IsInstanceCreated)
                InvalidateAll();
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            // Cleared after base disposal so later resizes skip the layout.
            SelectedChart = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserSelected
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "UserSelected";
            this.ResumeLayout(false);
        }
    }
}
