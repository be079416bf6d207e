/*
 * A window control that hosts one TabTextControlChart and paints it over its client area. Its
 * properties read and write the chart's. The chart's TabHeightChanged event is re-raised as this
 * control's own event so an owner can resize around the new height. SetSize updates both the
 * window size and the chart's rectangle, which keeps the two in step.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class TabTextControl : CtrlCommon
    {
        private TabTextControlChart tabTextControlChart;

        private IContainer components = null;

        public List<TabText> ContextList {
            get { return tabTextControlChart.ContextList; }
            set { tabTextControlChart.ContextList = value; }
        }

        public int TabHeight {
            get { return tabTextControlChart.TabHeight; }
        }

        public int ContextHeight {
            get { return tabTextControlChart.ContextHeight; }
            set { tabTextControlChart.ContextHeight = value; }
        }

        /// <summary>
        /// Reads and writes the same chart property as BreachRect.
        /// </summary>
        public Rectangle HeaderRect {
            get { return tabTextControlChart.BreachRect; }
            set { tabTextControlChart.BreachRect = value; }
        }

        public int HeaderWidth
        {
            get { return tabTextControlChart.HeaderWidth; }
            set { tabTextControlChart.HeaderWidth = value; }
        }

        public Rectangle BreachRect {
            get { return tabTextControlChart.BreachRect; }
            set { tabTextControlChart.BreachRect = value; }
        }

        public bool IsDrawTopLine {
            get { return tabTextControlChart.IsDrawTopLine; }
            set { tabTextControlChart.IsDrawTopLine = value; }
        }

        public bool IsHasArrow {
            get { return tabTextControlChart.IsHasArrow; }
            set { tabTextControlChart.IsHasArrow = value; }
        }

        public event TabHeightChangedHandler TabHeightChanged;

        /// <summary>
        /// The chart is built only after IsInstanceCreated is set and CreateControl has run. It is
        /// then subscribed and registered in ControlBases alongside the control's other chart
        /// elements.
        /// </summary>
        public TabTextControl() {
            InitializeComponent();
            IsInstanceCreated = true;
            CreateControl();
            tabTextControlChart = new TabTextControlChart(this);
            tabTextControlChart.TabHeightChanged += new TabTextControlChart.TabHeightChangedHandler(tabTextControlChart_TabHeightChanged);
            ControlBases.Add(tabTextControlChart);
        }
        /// <summary>
        /// Passes the chart's new tab height on unchanged. Nothing happens when no owner is
        /// listening.
        /// </summary>
        private void tabTextControlChart_TabHeightChanged(int tabHeight) {
            if (TabHeightChanged != null)
                TabHeightChanged(tabHeight);
        }
        public delegate void TabHeightChangedHandler(int tabHeight);

        /// <summary>
        /// Sets the window size, then gives the chart a rectangle of the same size at the origin;
        /// for example, SetSize(200, 51) gives Size 200×51 and chart bounds (0, 0, 200, 51).
        /// </summary>
        public void SetSize(int width, int height) {
            Size = new Size(width,height);
            tabTextControlChart.ClientRectangle = new Rectangle(0, 0, width, height);
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
           Refresh();
        }

        /// <summary>
        /// Outside listeners are dropped first so no TabHeightChanged reaches an owner during
        /// teardown. The chart handler is removed after base teardown, and then the chart reference
        /// is released.
        /// </summary>
        protected override void DoDispose() {
            TabHeightChanged = null;
            base.DoDispose();
            if (tabTextControlChart != null) {
                tabTextControlChart.TabHeightChanged -= new TabTextControlChart.TabHeightChangedHandler(tabTextControlChart_TabHeightChanged);
                tabTextControlChart = null;
            }
        }

        /// <summary>
        /// Invalidates only once the instance flag is set and a window handle exists, so size
        /// changes during construction cause no repaint.
        /// </summary>
        private void Refresh()
        {
            if (IsInstanceCreated && IsHandleCreated)
                InvalidateAll();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
