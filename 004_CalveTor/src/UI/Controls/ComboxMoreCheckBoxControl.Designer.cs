using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using FinancialCompare = CalveTor.UI.Module.Analysis.FinancialCompare;

namespace CalveTor.UI.Controls
{
    public class ComboxMoreCheckBoxControl : CtrlCommon
    {
        FinancialCompare.ComBoxTreeCheckedBoxNew treeCheckedBox;

        public FinancialCompare.ComBoxTreeCheckedBoxNew TreeCheckedBox { get { return treeCheckedBox; } }

        System.ComponentModel.IContainer components = null;

        public ComboxMoreCheckBoxControl()
        {
            InitializeComponent();
            IsInstanceCreated = true;

            treeCheckedBox = new FinancialCompare.ComBoxTreeCheckedBoxNew(this);
            ControlBases.Add(treeCheckedBox);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);

            treeCheckedBox.ClientRectangle = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
            if (IsInstanceCreated)
                this.InvalidateAll();
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            treeCheckedBox = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            DoDispose();
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

    }
}
