/*
 * Windows Forms control wrapping a single RadioButtonChart that fills its area and re-raises the
 * chart's CheckedChanged as its own event. The chart gets this control as its parent and is
 * registered in ControlBases.
 */
using CalveTor.UI.Base;
using System;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class RaioButtonControl : CtrlCommon
    {

        public event CheckedChangedHandler CheckedChanged;
        public delegate void CheckedChangedHandler(string id, bool isChecked);

        private RadioButtonChart radioChart;
        public RadioButtonChart RadioChart
        {
            get
            {
                return radioChart;
            }
        }

        public RaioButtonControl()
        {
            IsInstanceCreated = true;
            radioChart = new RadioButtonChart(this);
            radioChart.CheckedChanged += new RadioButtonChart.CheckedChangedHandler(RadioChart_CheckedChanged);
            ControlBases.Add(radioChart);
        }

        void RadioChart_CheckedChanged(string id, bool isChecked)
        {
            if (CheckedChanged != null)
                CheckedChanged(id, isChecked);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // radioChart is null until the constructor body assigns it, so an earlier resize only
            // repaints.
            if (radioChart != null)
            {
                // Above a DPI scale of 1.5 the chart is made one pixel wider and taller than the
                // control, so 100×20 becomes 101×21 at DPI 1.75.
                var adjust = DPIHelper.Instance.DPI > 1.5 ? 1 : 0;
                radioChart.ClientRectangle = new System.Drawing.Rectangle(0, 0, this.Width + adjust, this.Height + adjust);
            }
            if (IsInstanceCreated)
                InvalidateAll();
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            CheckedChanged = null;
        }
    }
}
