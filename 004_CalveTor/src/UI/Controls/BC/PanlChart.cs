/*
 * A chart container that places child charts from left to right inside its own rectangle and wraps
 * to a new row of fixed height whenever the next chart would pass the right edge. Adding or
 * removing a chart, a size change, a wheel step and a scroll-bar move each run LayOut. LayOut
 * recounts the rows, sets every child's ClientRectangle and then repaints. When the rows exceed
 * MaxRowCount, the row count drives an optional vertical scroll bar, and the scroll position
 * becomes a pixel offset that shifts all rows upward. The height the rows need is published
 * through PanlHeight, which raises PanelHeightChanged when it changes.
 */
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;

namespace CalveTor.UI.Controls.BC
{
    public class PanlChart : ChartBase
    {
        public delegate void PanelHeightChangedHandler();
        public event PanelHeightChangedHandler PanelHeightChanged;

        /// <summary>
        /// Stays null unless InitVscrollBar runs, and every use checks for null first.
        /// </summary>
        private CalveTor.UI.CommonChart.VScrollBar vScrollBar;

        public SolidBrush Background { get; set; }
        public Pen LeftLinePen { get; set; }
        public Pen RightLinePen { get; set; }
        public Pen TopLinePen { get; set; }
        public Pen TopLinePen1 { get; set; }
        public Pen BottomLinePen { get; set; }
        public Pen BorderPen { get; set; }
        public bool IsSigleLine { get; set; }
        public string Caption { get; set; }
        public SolidBrush FontBrush { get; set; }

        public bool IsFill { get; set; }

        public PanlChart()
        {
            // The defaults give rows 26 pixels high and a panel that grows to at most 3 rows, or
            // 78 pixels. maxHeight is computed once here, so changing MinHeight or MaxRowCount
            // later does not update it.
            minHeight = 26;
            Padding = 10;
            MaxRowCount = 3;
            maxHeight = minHeight * MaxRowCount;
            chartDict = new Dictionary<uint, Rectangle>();
            chartList = new List<ChartBase>();

        }
        public PanlChart(Control control) : this()
        {
            ParentControl = control;
        }
        /// <summary>
        /// Adds the bar to Charts but not to chartList, so the row layout never positions it;
        /// SetVscrollBar places it instead.
        /// </summary>
        private void InitVscrollBar()
        {
            vScrollBar = new CalveTor.UI.CommonChart.VScrollBar();
            vScrollBar.ParentControl = ParentControl;
            vScrollBar.LeastLength = 30;
            vScrollBar.PositionChanged += vScrollBar_PositionChanged;
            Charts.Add(vScrollBar);
            vScrollBar.Visible = true;
        }
        private void SetVscrollBar()
        {
            if (vScrollBar == null)
                return;
            // The bar appears only when the content needs more rows than MaxRowCount; otherwise
            // the position and the pixel offset are reset to 0, so no rows stay scrolled out of
            // view.
            vScrollBar.Visible = rows > MaxRowCount;
            if (vScrollBar.Visible)
            {
                vScrollBar.SetScrollData(MaxRowCount, rows);
            }
            else
            {
                vScrollBar.SetPostion(0);
                currentMovingHeight = 0;
            }
            // The bar sits against the right edge with the DPI scroll-bar width and the panel's
            // full height, or a height of zero while hidden.
            vScrollBar.ClientRectangle = new Rectangle(Right - DPIHelper.Instance.ScrollBarSize - 1, Top, DPIHelper.Instance.ScrollBarSize,
                     Height > 0 && vScrollBar.Visible ? Height : 0);
        }
        private void vScrollBar_PositionChanged(int pos)
        {
            if (chartDict.Count == 0)
            {
                return;
            }
            // Each scroll step moves the content by one row: position 2 with a 26-pixel row gives
            // an offset of 52 pixels.
            currentMovingHeight = pos * minHeight;
            LayOut();
        }
        /// <summary>
        /// Target rectangles keyed by ChartID; the layout uses only their Width and Height, and
        /// ignores the stored left and top.
        /// </summary>
        Dictionary<uint, Rectangle> chartDict = null;
        /// <summary>
        /// Children in insertion order, which is the order in which the layout places them.
        /// </summary>
        List<ChartBase> chartList = null;
        /// <summary>
        /// Vertical scroll offset in pixels, subtracted from Top when rows are placed.
        /// </summary>
        int currentMovingHeight = 0;

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            if (Background != null)
                graphics.FillRectangle(Background, ClientRectangle);
            // Single-line mode draws each edge with its own pen and skips any pen that is null;
            // otherwise BorderPen draws one border rectangle.
            if (IsSigleLine)
            {
                if (LeftLinePen != null)
                    graphics.DrawLine(LeftLinePen, Left, Top + 1, Left, Top + Height - 1);
                if (TopLinePen != null)
                    graphics.DrawLine(TopLinePen, Left, Top, Right, Top);
                if (TopLinePen1 != null)
                    graphics.DrawLine(TopLinePen1, Left, Top + 1, Right, Top + 1);
                if (RightLinePen != null)
                    graphics.DrawLine(RightLinePen, Right, Top, Right, Top + Height);
                if (BottomLinePen != null)
                    graphics.DrawLine(BottomLinePen, Left, Top + Height, Right - 1, Top + Height);
            }
            else
            {
                if (BorderPen != null)
                    graphics.DrawRectangle(BorderPen, ClientRectangle);
            }
            // The caption is drawn only when FontBrush is set, 10 pixels in from the left and
            // left-aligned.
            if (FontBrush != null)
            {
                Rectangle rect = new Rectangle(Left + 10, Top, Width - 1, Height - 1);
                graphics.DrawString(Caption, FontHelper.GetCurrentFont(false, true, false), FontBrush, rect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            }
        }
        public void AddChart(ChartBase chart, int left, int top, int width, int height)
        {
            Charts.Add(chart);
            // Because ChartID is the key, a second chart with the same ID replaces the stored
            // rectangle, while chartList still gains an entry.
            chartDict[chart.ChartID] = new Rectangle(left, top, width, height);
            chartList.Add(chart);
            LayOut();
        }
        public void AddChart(ChartBase chart, Rectangle rect)
        {
            Charts.Add(chart);
            chartDict[chart.ChartID] = rect;
            chartList.Add(chart);
            LayOut();
        }
        public void RemoveChart(ChartBase chart)
        {
            // Removing a chart that was never added does nothing and skips the relayout.
            if (!Charts.Contains(chart))
                return;
            Charts.Remove(chart);
            chartDict.Remove(chart.ChartID);
            chartList.Remove(chart);
            LayOut();
        }
        public void SetVisible(bool isVisible)
        {
            Visible = isVisible;
            InvalidateRegion(this);
        }
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            bool ret = base.OnMouseWheel(sender, e);
            if (vScrollBar == null || !vScrollBar.Visible)
                return ret;
            // Wheel up (positive Delta) moves one row back and wheel down one row forward, clamped
            // to 0..MaxPos; at position 0, a wheel-up stays at 0.
            int pos = e.Delta > 0 ? vScrollBar.Position - 1 : vScrollBar.Position + 1;
            if (pos < 0) pos = 0;
            if (pos >= vScrollBar.MaxPos) pos = vScrollBar.MaxPos;
            currentMovingHeight = pos * minHeight;
            // The offset is computed before the bar is moved, then a layout and a full repaint
            // follow.
            vScrollBar.SetPostion(pos);
            LayOut();
            InvalidateAll();
            return ret;
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
        }
        private void LayOut()
        {
            // Exceptions from row counting or bar placement are swallowed, and the panel is
            // repainted in either case.
            try
            {
                CalcRowsCount();
                SetVscrollBar();
            }
            catch
            {

            }
            InvalidateRegion(this);
        }
        private int rows = 1;
        private void CalcRowsCount()
        {
            // Until the panel has a positive right edge there is nothing to lay out, so one row is
            // assumed.
            if (Right <= 0)
            {
                rows = 1;
                return;
            }
            int ret = CalcRowsCount(Width);
            // If the full width needs more rows than MaxRowCount, the scroll bar will take space
            // on the right, so rows are counted again with that width removed; this second pass
            // also sets the final child rectangles.
            if (ret > MaxRowCount)
            {
                ret = CalcRowsCount(Width - DPIHelper.Instance.ScrollBarSize);
            }
            rows = ret;
        }
        private int CalcRowsCount(int leftWidth)
        {
            // This local rows hides the field; the caller copies the result over.
            int rows = 1;
            try
            {
                int left = Left + Padding;
                // Starting above Top by the scroll offset shifts every row upward.
                int top = Top - currentMovingHeight;
                int height = minHeight;
                for (int i = 0; i < chartList.Count; i++)
                {
                    ChartBase chart = chartList[i];
                    Rectangle rect = chartDict[chart.ChartID];
                    // With IsShowChildChart off, each child gets zero width and height, so only
                    // the padding advances.
                    int width = IsShowChildChart ? rect.Width + Padding : 0;
                    // Wraps when the chart's width plus padding would pass Left + leftWidth. With
                    // Left 0, a width of 200, Padding 10 and charts 80 wide: the first chart fits
                    // at 10, the second at 110 ends exactly at 200 and fits, and the third at 210
                    // wraps to 10 on row 2, where the needed height grows to 52.
                    if (left + width > leftWidth + Left)
                    {
                        left = Left + Padding;
                        top += minHeight;
                        height += minHeight;
                        // The needed height stops growing at maxHeight, while rows keeps counting.
                        if (height > maxHeight) height = maxHeight;
                        rows++;
                    }
                    //每个Rectangle(具体的位置和大小)
                    chart.ClientRectangle = new Rectangle(left, top + (minHeight - rect.Height) / 2, width, Height > 0 && IsShowChildChart ? rect.Height : 0);
                    // Fill mode overrides the row placement and gives every child the whole panel.
                    if (IsFill) chart.ClientRectangle = new Rectangle(Left, Top, Width, Height > 0 ? Height - 1 : 0);
                    left += width + Padding;
                }
                // Publishes the height the rows need, capped at maxHeight; setting it may raise
                // PanelHeightChanged.
                PanlHeight = height;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return rows;
        }

        public int MinHeight
        {
            get
            {
                return minHeight;
            }
            set
            {
                minHeight = value;
            }
        }
        public int MaxHeight
        {
            get
            {
                return maxHeight;
            }
            set
            {
                maxHeight = value;
            }
        }

        private int minHeight;
        private int maxHeight;

        public int MaxRowCount { get; set; }
        public int Padding { get; set; }

        private int panlHeight;
        public int PanlHeight
        {
            get
            {
                // Falls back to minHeight until a positive height has been set.
                return panlHeight <= 0 ? minHeight : panlHeight;
            }
            set
            {
                // Raises PanelHeightChanged only when the value actually changes, so repeated
                // layouts with the same result raise nothing.
                if (value == panlHeight)
                    return;
                panlHeight = value;
                if (PanelHeightChanged != null)
                    PanelHeightChanged();
            }
        }

        private bool isShowChildChart;
        public bool IsShowChildChart
        {
            get { return isShowChildChart; }
            set
            {
                isShowChildChart = value;
                // Toggling child display relays out at once, since it changes every child's width.
                LayOut();
            }
        }
        public override void Dispose()
        {
            // Base disposal runs first; then the references are dropped and chartList is emptied.
            base.Dispose();
            PanelHeightChanged = null;
            FontBrush = null;
            Background = null;
            LeftLinePen = null;
            RightLinePen = null;
            TopLinePen = null;
            TopLinePen1 = null;
            BottomLinePen = null;
            BorderPen = null;
            vScrollBar = null;
            chartDict = null;
            if (chartList != null)
            {
                chartList.Clear();
                chartList.TrimExcess();
                chartList = null;
            }
            ParentControl = null;
        }
    }
}
