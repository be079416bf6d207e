using System;
using System.Collections.Generic;
using System.Drawing;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// Control holding a GroupBoxChart: an etched group frame with a caption and drawn child
    /// charts placed inside it.
    /// </summary>
    public class GroupBoxControl : CtrlCommon
    {
        private GroupBoxChart groupBoxChart;

        public GroupBoxControl()
        {
            IsInstanceCreated = true;
            groupBoxChart = new GroupBoxChart(this);
            groupBoxChart.Background = new SolidBrush(BackColor);
            ControlBases.Add(groupBoxChart);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            if (groupBoxChart != null)
                groupBoxChart.Background = new SolidBrush(BackColor);
        }

        public string Caption
        {
            get { return groupBoxChart.Text; }
            set
            {
                groupBoxChart.Text = value;
                InvalidateAll();
            }
        }

        /// <summary>
        /// Adds charts (created on this control) with their left, top, width and height in pixels
        /// inside the frame.
        /// </summary>
        public void AddChart(List<ChartBase> charts, List<int> lefts, List<int> tops, List<int> widths, List<int> heights)
        {
            groupBoxChart.AddChart(charts, lefts, tops, widths, heights);
            InvalidateAll();
        }

        /// <summary>
        /// Draws the frame and its charts again, for instance after charts were shown or hidden.
        /// </summary>
        public void RefreshUi()
        {
            InvalidateAll();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (groupBoxChart != null)
                groupBoxChart.ClientRectangle = new Rectangle(0, 0, Width, Height);
            if (IsInstanceCreated)
                InvalidateAll();
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            groupBoxChart = null;
        }
    }
}
