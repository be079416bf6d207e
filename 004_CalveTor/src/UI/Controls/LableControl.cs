/*
 * Wraps one LableChart in a CtrlCommon control, exposing its text and styling as properties and
 * passing the chart's MouseDown on as LableMouseDown. The chart is stretched over the full control
 * on every size change. DoDispose, which Dispose(bool) calls, detaches and disposes the chart.
 */
#region
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
#endregion

namespace CalveTor.UI.Controls
{
    public partial class LableControl : CtrlCommon
    {
         LableChart lableChart;
         public delegate void MouseDownHandler(object sender, System.Windows.Forms.MouseEventArgs e);
         public event MouseDownHandler LableMouseDown;
        public LableControl()
        {
            InitializeComponent();
            IsInstanceCreated = true;
            lableChart = new LableChart(this);
            // The chart's MouseDown is routed through lableChart_MouseDown, so callers subscribe
            // to this control rather than to the chart.
            lableChart.MouseDown +=new LableChart.MouseDownHandler(lableChart_MouseDown);
            ControlBases.Add(lableChart);
        }

        void lableChart_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The sender passed on is the one the chart received, not this control.
            if (LableMouseDown != null)
                LableMouseDown(sender,e);
        }

        public string LableText
        {
            get
            {
                return lableChart.Text;
            }
            set
            {
                lableChart.Text = value;
            }
        }

        public bool IsDrawBorder
        {
            get { return lableChart.IsDrawBorder; }
            set { lableChart.IsDrawBorder = value; }
        }

        public SolidBrush Background
        {
            get { return lableChart.Background; }
            set { lableChart.Background = value; }
        }

        public SolidBrush FontBrush
        {
            get { return lableChart.FontBrush; }
            set { lableChart.FontBrush = value; }
        }

        public Pen BorderPen
        {
            get { return lableChart.BorderPen; }
            set { lableChart.BorderPen = value; }
        }

        public bool IsBoldFont
        {
            get { return lableChart.IsBoldFont; }
            set { lableChart.IsBoldFont = value; }
        }

        public Font TextFont
        {
            get { return lableChart.TextFont; }
            set { lableChart.TextFont = value; }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (lableChart != null) lableChart.ClientRectangle = new Rectangle(0, 0, Width, Height);
            if (IsInstanceCreated) InvalidateAll();
        }

        protected override void DoDispose()
        {
            // Outside subscribers are cleared before the base cleanup runs.
            LableMouseDown = null;
            base.DoDispose();
            if (lableChart != null)
            {
                // A new delegate over the same method and target removes the subscription added in
                // the constructor. The null check makes a second DoDispose skip this block,
                // because the field is null by then.
                lableChart.MouseDown -= new LableChart.MouseDownHandler(lableChart_MouseDown);
                lableChart.Dispose();
                lableChart = null;
            }
        }


    }
}
