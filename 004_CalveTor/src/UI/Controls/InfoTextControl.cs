/*
 * Hosts one InfoTextChart in a CtrlCommon control and passes its text, boldness and alignment
 * straight through to it. The chart is registered in ControlBases and resized to cover the whole
 * control whenever the control's size changes.
 */
#region
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
#endregion

namespace CalveTor.UI.Controls
{
    public partial class InfoTextControl : CtrlCommon
    {
        private InfoTextChart infoTextChart;

        public InfoTextControl()
        {
            InitializeComponent();
            IsInstanceCreated = true;
            infoTextChart = new InfoTextChart(this);
            ControlBases.Add(infoTextChart);
        }

        public InfoTextChart TextChart
        {
            get
            {
                return infoTextChart;
            }
        }

        public string Info
        {
            get
            {
                return infoTextChart.Info;
            }

            set
            {
                infoTextChart.Info = value;
            }
        }

        public bool IsBold
        {
            get
            {
                return infoTextChart.IsBold;
            }
            set
            {
                infoTextChart.IsBold = value;
            }
        }

        public StringFormat StringPosition
        {
            get
            {
                return infoTextChart.StringPosition;
            }
            set
            {
                infoTextChart.StringPosition = value;
            }
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            // InitializeComponent sets Size before the chart exists and before IsInstanceCreated
            // is true, so both checks are needed for the size change raised during construction.
            if (infoTextChart != null) infoTextChart.ClientRectangle = new Rectangle(0, 0, Width, Height);
            if (IsInstanceCreated) InvalidateAll();
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            // Only the reference is dropped here, after the base cleanup has run.
            infoTextChart = null;
        }


    }
}
