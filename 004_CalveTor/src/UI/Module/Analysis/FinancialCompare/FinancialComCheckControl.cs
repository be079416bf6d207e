/*
 * Hosts a single TableComCheckChart as the content of the drop-down popup; the constructor creates
 * the chart after the handle exists and registers it in ControlBases.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis;
namespace CalveTor.UI.Module.Analysis.FinancialCompare {
    public partial class FinancialComCheckControl : CtrlCommon {
        private TableComCheckChart tableChart;

        #region ini
        public TableComCheckChart TableComCheck
        {
            get { return tableChart; }
        }
        #endregion
        #region 控件事件重载
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // The null check covers size changes raised before the constructor creates the chart;
            // the chart gets the client area less one pixel in each direction.
            if (tableChart != null)
                 tableChart.ClientRectangle = new System.Drawing.Rectangle(0, 0, this.Width - 1, this.Height - 1);
            if (IsInstanceCreated) InvalidateAll();
        }
        protected override void DoDispose() {
            base.DoDispose();
        }
        #endregion
    }
}
