/*
 * Hosts one LineChart in a CtrlCommon control and registers it in ControlBases. On each size
 * change the chart is stretched over the whole control, and once construction has finished the
 * whole control is invalidated.
 */
#region
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
#endregion

namespace CalveTor.UI.Controls
{
    public partial class LineControl : CtrlCommon
    {
        private LineChart lineChart;
        public LineControl()
        {
            InitializeComponent();
            IsInstanceCreated = true;
            lineChart = new LineChart(this);
            ControlBases.Add(lineChart);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (lineChart != null) lineChart.ClientRectangle = new Rectangle(0, 0, Width, Height);
            if (IsInstanceCreated) InvalidateAll();
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            lineChart = null;
        }
    }
}
