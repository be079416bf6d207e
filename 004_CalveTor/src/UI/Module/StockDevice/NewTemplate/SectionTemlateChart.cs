/*
 * Lays out and paints the filter panel as a chart inside a host control. The panel has a
 * start-date label and picker, an optional end-date label and picker, and below them a strip of
 * selectable tabs. Size changes and label text changes run LayOut, which places these pieces from
 * the panel bounds, DPI-scaled heights and measured label widths. DrawBackground paints the frame
 * and the two labels, while the pickers and the tab strip are registered in Charts. A mouse-down
 * on a tab becomes CustoemrSelectedFilter with the dates as yyyy-MM-dd strings, and tab selection
 * changes are relayed as SelectedItemChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class SectionTemlateChart : ChartBase
    {
        /// <summary>
        /// The tab strip below the date row. Its mouse-down and selection events drive both
        /// outgoing events.
        /// </summary>
        private TabTextControlChart tabTextControlChart;
        private DateTimeChart startDateTimeChart;
        private DateTimeChart endDateTimeChart;
        /// <summary>
        /// Default label texts. startStringLength and endStringLength stay zero until
        /// StartDateString or EndDateString is assigned, because these initializers bypass the
        /// setters that measure the text.
        /// </summary>
        private string startDateString = "开始日期";
        private string endDateString = "截止日期";

        /// <summary>
        /// Label rectangles computed by LayOut and read by DrawBackground. A height of zero means
        /// the label is hidden.
        /// </summary>
        private Rectangle startDate = new Rectangle();
        private Rectangle endDate = new Rectangle();
        private int startStringLength;
        private int endStringLength;
        /// <summary>
        /// The span left open in the top border. DrawBackground draws the top line only to the left
        /// and to the right of it.
        /// </summary>
        private Rectangle breadRect;
        /// <summary>
        /// Backing field, so that setting IsEndDataTimeVisible can also move the end picker.
        /// </summary>
        private bool isEndDataTimeVisible;

        public SectionTemlateChart(Control pControl)
        {
            // Both flags are set before the child charts exist. The end-visibility setter's null
            // check lets this assignment store the flag without placing anything.
            IsStartDataTimeVisible = true;
            IsEndDataTimeVisible = false;
            ParentControl = pControl;
            this.tabTextControlChart = new TabTextControlChart(ParentControl);
            this.tabTextControlChart.MouseDownClick += new TabTextControlChart.MouseDownClickHandler(tabTextControlChart_MouseDownClick);
            TabTextControlChart.SelectedItemChanged += new TabTextControlChart.SelectedItemChangedHandler(tabTextControlChart_SelectedItemChanged);
            this.tabTextControlChart.ContextHeight = 25;
            this.tabTextControlChart.HeaderWidth = 0;
            this.Charts.Add(this.tabTextControlChart);

            this.startDateTimeChart = new DateTimeChart(ParentControl);
            this.Charts.Add(startDateTimeChart);

            this.endDateTimeChart = new DateTimeChart(ParentControl);
            this.Charts.Add(endDateTimeChart);
        }

        public List<TabText> ValueTabTextList
        {
            get { return this.tabTextControlChart.ContextList; }
            set { this.tabTextControlChart.ContextList = value; }
        }

        public Rectangle BreadRect
        {
            get { return breadRect; }
            set
            {
                // Repaints at once so the border gap follows the new rectangle. No layout is
                // needed, because only DrawBackground reads this value.
                breadRect = value;

                this.InvalidateRegion(this);
            }
        }

        public string Unit
        {
            get
            {
                return this.tabTextControlChart.Unit;
            }
            set
            {
                this.tabTextControlChart.Unit = value;
            }
        }

        public TabText SelectedTabText
        {
            get
            {
                return this.tabTextControlChart.SelectedTabText;
            }
            set
            {
                this.tabTextControlChart.SelectedTabText = value;
            }
        }

        public string InputStartValue
        {
            get { return this.tabTextControlChart.InputStartValue; }
            set { this.tabTextControlChart.InputStartValue = value; }
        }

        public string InputEndValue
        {
            get { return this.tabTextControlChart.InputEndValue; }
            set { this.tabTextControlChart.InputEndValue = value; }
        }

        public string SelectedStartDataTime
        {
            // Always formats the picker value as yyyy-MM-dd, which drops any time part.
            get { return this.startDateTimeChart.Value.ToString("yyyy-MM-dd"); }
            set 
            {
                // Null or empty text selects the current date and time. Text that
                // DateTime.TryParse rejects leaves DateTime.MinValue, because TryParse resets its
                // out value on failure, and that value is then given to the picker.
                DateTime dateTime = DateTime.Now;
                if (!string.IsNullOrEmpty(value))
                {
                    DateTime.TryParse(value, out dateTime);
                }
                this.startDateTimeChart.Value = dateTime;
            }
        }

        public string SelectedEndDataTime
        {
            get { return this.endDateTimeChart.Value.ToString("yyyy-MM-dd"); }
            set 
            {
                // Same rule as the start date: null or empty text gives now, and unparsable text
                // gives DateTime.MinValue.
                DateTime dateTime = DateTime.Now;
                if (!string.IsNullOrEmpty(value))
                {
                    DateTime.TryParse(value, out dateTime);
                }
                this.endDateTimeChart.Value = dateTime;
            }
        }

        /// <summary>
        /// A plain flag with no layout side effect. A change shows in the label on the next paint,
        /// but the picker only moves after the next LayOut, which a resize or a label text change
        /// triggers.
        /// </summary>
        public bool IsStartDataTimeVisible
        {
            get;
            set;
        }

        public bool IsEndDataTimeVisible
        {
            get { return isEndDataTimeVisible; }
            set
            {
                isEndDataTimeVisible = value;
                // This path runs from the constructor before the date pickers exist, and then only
                // the flag is stored.
                if (this.startDateTimeChart == null || this.endDateTimeChart == null)
                    return;

                // Hiding collapses the end label and picker to zero height in place. Here the end
                // label takes the start label's width, and the next LayOut replaces it with
                // endStringLength.
                this.endDate = new Rectangle(this.startDateTimeChart.Right, this.startDate.Top, this.startDate.Width, value? DPIHelper.Instance.GetDPIValue(20) : 0);
                this.endDateTimeChart.ClientRectangle = new Rectangle(this.endDate.Right + 5, startDateTimeChart.Top, this.startDateTimeChart.Width, this.endDate.Height);
            }
        }

        public string StartDateString
        {
            get { return startDateString; }
            set
            {
                startDateString = value;
                // The label width is the measured text width plus 8 pixels. For example, a
                // 52-pixel text gives 60. LayOut then starts the picker 5 pixels after the label.
                this.startStringLength = (int)FontHelper.GetChineseMessString(this.startDateString).Width + 8;
                LayOut();
            }
        }

        public string EndDateString
        {
            get { return endDateString; }
            set
            {
                endDateString = value;
                // Same measuring rule for the end label. LayOut moves the end picker to follow it.
                this.endStringLength = (int)FontHelper.GetChineseMessString(this.endDateString).Width + 8;
                LayOut();
            }
        }

        /// <summary>
        /// True while the start picker's calendar is open. SectionTemplateForm checks it before
        /// hiding itself.
        /// </summary>
        public bool IsStartCalendarShowing
        {
            get { return this.startDateTimeChart.IsCalendarShowing; }
        }

        public bool IsEndCalendarShowing
        {
            get { return this.endDateTimeChart.IsCalendarShowing; }
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            // Draws the top border in two pieces that skip breadRect's span, measured in the same
            // coordinates as Left and Right.
            graphics.DrawLine(PenManager.Pen_210_210_210, Left, Top,breadRect.Left , Top);

            graphics.DrawLine(PenManager.Pen_210_210_210, breadRect.Right, Top, Right, Top);

            graphics.DrawLine(PenManager.Pen_210_210_210, Left, Top, Left, this.Bottom);
            // The right and bottom lines sit one pixel in, so they fall inside the chart's bounds.
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Right - 1, Top, Right - 1, this.Bottom);

            graphics.DrawLine(PenManager.Pen_210_210_210, Left, Bottom - 1, Right, Bottom - 1);

            // The label text starts 2 pixels below the label rectangle and is right-aligned, so it
            // ends next to its picker. A hidden start row gives a zero-height rectangle.
            Rectangle rectStart = new Rectangle(this.startDate.Left, this.startDate.Top + 2, this.startDate.Width, this.IsStartDataTimeVisible ? this.startDate.Height : 0);
            graphics.DrawString(this.startDateString, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_117_117_117, rectStart, FontHelper.GetStringFormat(FontHelper.Anthor.Right));

            // Nothing more to draw while the end row is hidden.
            if (!this.IsEndDataTimeVisible)
                return;
            Rectangle rectEnd = new Rectangle(this.endDate.Left, rectStart.Top, this.endDate.Width, this.endDate.Height);
            graphics.DrawString(this.endDateString, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_117_117_117, rectEnd, FontHelper.GetStringFormat(FontHelper.Anthor.Right));
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Runs layout again so every piece follows the new bounds.
            LayOut();
        }

        private void LayOut()
        {
            // A non-positive panel height collapses the row. Otherwise the row is a DPI-scaled 20
            // pixels high, and it drops to zero when the start date is hidden.
            int height = Height <= 0 ? 0 : Base.DPIHelper.Instance.GetDPIValue(20);

            if (!IsStartDataTimeVisible)
                height = 0;

            // Worked example, assuming GetDPIValue returns its argument, bounds start at 0,0, and
            // startStringLength is 60. The label is 0,10,60,20 and the start picker is
            // 65,10,116,20. The end label starts at x 181. The tab strip starts at y 35 with
            // height 25, so it ends at 60, inside a 64-pixel panel.
            this.startDate = new Rectangle(this.Left, this.Top + 10, this.startStringLength, height);

            this.startDateTimeChart.ClientRectangle = new Rectangle(startDate.Right + 5, startDate.Top, Base.DPIHelper.Instance.GetDPIValue(116), startDate.Height);

            int eheight = Height <= 0 ? 0 : Base.DPIHelper.Instance.GetDPIValue(20);

            // The end row collapses on its own flag, independently of the start row.
            if (!IsEndDataTimeVisible)
                eheight = 0;

            // The end label begins right at the start picker's right edge, with no gap, and shares
            // its top.
            this.endDate = new Rectangle(this.startDateTimeChart.Right + 0, startDate.Top, this.endStringLength, eheight);
            this.endDateTimeChart.ClientRectangle = new Rectangle(this.endDate.Right + 5, this.startDateTimeChart.Top, this.startDateTimeChart.Width, this.endDate.Height);
            // The tab strip sits 5 pixels under the start picker and spans the width minus one
            // pixel, which keeps it off the right border line. With the start row hidden, the
            // picker has zero height and the strip moves up to 15 pixels below Top.
            this.tabTextControlChart.ClientRectangle = new Rectangle(Left, this.startDateTimeChart.Bottom + 5, Width - 1, Height <= 0 ? 0 : Base.DPIHelper.Instance.GetDPIValue(25));

            this.InvalidateRegion(this);
        }

        /// <summary>
        /// Raises the filter only for a real tab. Both dates use yyyy-MM-dd. The end date is an
        /// empty string whenever the end row is hidden, even if its picker holds a value.
        /// </summary>
        private void tabTextControlChart_MouseDownClick(TabTextControlChart textControlChart, Point location, TabText selectedTabText)
        {
            if (selectedTabText == null)
                return;
            if(CustoemrSelectedFilter != null)
                this.CustoemrSelectedFilter(this.startDateTimeChart.Value.ToString("yyyy-MM-dd"), IsEndDataTimeVisible ? this.endDateTimeChart.Value.ToString("yyyy-MM-dd") : "", selectedTabText);
        }

        /// <summary>
        /// Forwards the tab unchanged, including null.
        /// </summary>
        private void tabTextControlChart_SelectedItemChanged(TabText tabText)
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(tabText);
        }

        public delegate void CustoemrSelectedFilterHandler(string startReportDate, string endReportDate, TabText selectedTabText);
        public event CustoemrSelectedFilterHandler CustoemrSelectedFilter;

        public delegate void SelectedItemChangedHandler(TabText tabText);
        public event SelectedItemChangedHandler SelectedItemChanged;

        /// <summary>
        /// Unhooks both handlers added in the constructor before the base teardown, so the tab
        /// strip's events no longer reach this chart.
        /// </summary>
        public override void Dispose()
        {
            TabTextControlChart.SelectedItemChanged -= new TabTextControlChart.SelectedItemChangedHandler(tabTextControlChart_SelectedItemChanged);
            this.tabTextControlChart.MouseDownClick -= new TabTextControlChart.MouseDownClickHandler(tabTextControlChart_MouseDownClick);
            base.Dispose();
        }
    }
}
