using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 下拉框选择控件
    /// </summary>
    public class ComboxSearchControl : CtrlCommon
    {
        private ComboxSearchChart comboxSearchChart;

        public ComboxSearchChart ComSearchBoxChart { get { return comboxSearchChart; } }

        public delegate void SelectedChangedHandler(Item item);
        public event SelectedChangedHandler SelectedItemChanged;

        private void ComboxSearchChart_SelectedItemChanged(Item item)
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(item);
        }

        System.ComponentModel.IContainer components = null;

        public ComboxSearchControl()
        {
            InitializeComponent();
            IsInstanceCreated = true;

            comboxSearchChart = new ComboxSearchChart(this);
            ControlBases.Add(comboxSearchChart);
            comboxSearchChart.SelectedItemChanged += new ComboxSearchChart.SelectedChangedHandler(this.ComboxSearchChart_SelectedItemChanged);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            if (comboxSearchChart != null)
                comboxSearchChart.ClientRectangle = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
            ComRefresh();
        }

        /// <summary>
        /// 股票搜索框刷新
        /// </summary>
        private void ComRefresh()
        {
            if (IsInstanceCreated)
                this.InvalidateAll();
        }

        protected override void DoDispose()
        {
            comboxSearchChart = null;
            SelectedItemChanged = null;
            base.DoDispose();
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
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

    }
}
