/*
 * Paints a line chart in two passes. DrawBackground fills the area and draws the border and title
 * row. When HasRange yields a usable range, it then draws the grid and axes, each line and the
 * marked prices; DrawForeground adds the cursor and its value box on top. Both passes map data to
 * pixels with ToX and ToY over PlotRect and the same padded range, so the cursor readout lines up
 * with the drawn lines. Mouse moves store the position in mousePoint and repaint. Leaving resets
 * it to (-1,-1), which lies outside the plot and hides the cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Controls.SolveZa.CommonControls.Curve
{
    /// <summary>
    /// Drawn line chart of the option calculator: a title row (with an optional "合计" check box),
    /// scales, axes through zero when zero is in range, the lines of CurveDataList, the marked
    /// prices and, under the mouse, a vertical cursor with the values at that x.
    /// </summary>
    public class DrawCurveChart : ChartBase
    {
        public delegate double OnMouseMoveEvent(double value);
        public delegate void CheckeBoxExchangeHandler(string chartName, bool isChecked);

        /// <summary>
        /// Asked with the x value under the mouse; the answer (a percentage) is shown at the cursor.
        /// </summary>
        public event OnMouseMoveEvent OnCustomMouseMove;
        public event CheckeBoxExchangeHandler CheckeBoxExchange;
        public event EventHandler MouseDown;

        /// <summary>
        /// Grid intervals per axis. The loop draws Ticks+1 lines each way, so 4 gives lines at 0%,
        /// 25%, 50%, 75% and 100% of the plot.
        /// </summary>
        private const int Ticks = 4;
        private CurveData curveDataList = new CurveData();
        /// <summary>
        /// Reset on every title draw: empty when no check box is shown, otherwise the union of box
        /// and caption. OnMouseDown hit-tests clicks against the value from the latest paint.
        /// </summary>
        private Rectangle checkBoxRect;
        /// <summary>
        /// (-1,-1) stands for no mouse over the chart, and PlotRect never contains it at
        /// non-negative positions.
        /// </summary>
        private Point mousePoint = new Point(-1, -1);

        public DrawCurveChart()
        {
            BorderStyle = ChartBorder.AllBorder;
        }

        /// <summary>
        /// Passed to CheckeBoxExchange so the listener can tell which chart was toggled.
        /// </summary>
        public string ChartName { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Also widens the left and bottom margins in PlotRect to make room for the labels.
        /// </summary>
        public bool IsShowScale { get; set; }

        public bool IsChecked { get; set; }

        public bool IsShowCheckBox { get; set; }

        public ChartBorder BorderStyle { get; set; }

        /// <summary>
        /// Profit chart: the values at the cursor are read as profit and loss.
        /// </summary>
        public bool ProfitAndLoss { get; set; }

        /// <summary>
        /// Probability chart: the cursor shows what OnCustomMouseMove answers.
        /// </summary>
        public bool Probability { get; set; }

        public CurveData CurveDataList
        {
            get { return curveDataList; }
            set
            {
                // Null is replaced by an empty CurveData, so the drawing code can read its lists
                // without a null check.
                curveDataList = value ?? new CurveData();
                InvalidateRegion(this);
            }
        }

        private int TitleHeight
        {
            get { return DPIHelper.Instance.GetDPIValue(24); }
        }

        /// <summary>
        /// Area the values are drawn in.
        /// </summary>
        private Rectangle PlotRect
        {
            get
            {
                // Margins are wider at left and bottom when scale labels go there. Width and
                // height are clamped at 0 for small charts, and DrawBackground then skips
                // plotting.
                int left = IsShowScale ? DPIHelper.Instance.GetDPIValue(56) : DPIHelper.Instance.GetDPIValue(8);
                int bottom = IsShowScale ? DPIHelper.Instance.GetDPIValue(22) : DPIHelper.Instance.GetDPIValue(8);
                int right = DPIHelper.Instance.GetDPIValue(12);
                return new Rectangle(Left + left, Top + TitleHeight, Math.Max(0, Width - left - right), Math.Max(0, Height - TitleHeight - bottom));
            }
        }

        /// <summary>
        /// Returns false, and nothing is plotted, when no line has points or any bound fails
        /// IsValue. With IsSetXAxisZero the y range is stretched to include 0.
        /// </summary>
        private bool HasRange(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            CurveData data = curveDataList;
            xMin = data.StartValue;
            xMax = data.EndValue;
            yMin = data.MinValue;
            yMax = data.MaxValue;
            bool hasPoints = false;
            foreach (LineData line in data.LineData)
            {
                if (line.PointValue != null && line.PointValue.Count > 0)
                    hasPoints = true;
            }
            if (!hasPoints || !IsValue(xMin) || !IsValue(xMax) || !IsValue(yMin) || !IsValue(yMax))
                return false;
            if (data.IsSetXAxisZero)
            {
                yMin = Math.Min(yMin, 0);
                yMax = Math.Max(yMax, 0);
            }
            // A zero-width range is widened by 1 on each side so ToX and ToY never divide by zero;
            // for example, y values all equal to 3 become the range 2..4.
            if (xMax == xMin) { xMin -= 1; xMax += 1; }
            if (yMax == yMin) { yMin -= 1; yMax += 1; }
            // A little room above and below the extremes.
            double pad = (yMax - yMin) * 0.05;
            // Example: y from -10 to 30 gives pad 2 and a drawn range of -12 to 32.
            yMin -= pad;
            yMax += pad;
            return true;
        }

        private static bool IsValue(double value)
        {
            // double.MinValue and double.MaxValue are rejected like NaN and infinity, so they
            // neither set the range nor become plotted points.
            return !double.IsNaN(value) && !double.IsInfinity(value) && value != double.MinValue && value != double.MaxValue;
        }

        private static float ToX(Rectangle plot, double x, double xMin, double xMax)
        {
            // Linear map from xMin at plot.Left to xMax at plot.Right. With range 0..100 and a
            // plot from 50 with width 200, x=25 maps to 100.
            return (float)(plot.Left + (x - xMin) / (xMax - xMin) * plot.Width);
        }

        private static float ToY(Rectangle plot, double y, double yMin, double yMax)
        {
            // Inverted because screen y grows downward: yMin lands on plot.Bottom and yMax on
            // plot.Top.
            return (float)(plot.Bottom - (y - yMin) / (yMax - yMin) * plot.Height);
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(BrushManager.Brush_255_255_255, ClientRectangle);
            DrawBorder(graphics);
            Font font = FontHelper.GetCurrentFont(false, true, false);
            DrawTitle(graphics, font);

            Rectangle plot = PlotRect;
            // Border and title are drawn before these checks, so a chart that is too small or has
            // no data still shows its frame and title.
            if (plot.Width <= 0 || plot.Height <= 0)
                return;
            double xMin, xMax, yMin, yMax;
            if (!HasRange(out xMin, out xMax, out yMin, out yMax))
                return;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            DrawAxes(graphics, font, plot, xMin, xMax, yMin, yMax);
            DrawLines(graphics, plot, xMin, xMax, yMin, yMax);
            DrawPriceLines(graphics, plot, xMin, xMax, yMin, yMax);
        }

        private void DrawBorder(Graphics graphics)
        {
            Pen pen = PenManager.Pen_221_221_221;
            // A full AllBorder match draws every edge whatever other flags are set. Otherwise,
            // when all of NoBorder's bits are present, nothing is drawn; failing that, each side
            // flag draws its own edge.
            bool all = (BorderStyle & ChartBorder.AllBorder) == ChartBorder.AllBorder;
            if ((BorderStyle & ChartBorder.NoBorder) == ChartBorder.NoBorder && !all)
                return;
            if (all || (BorderStyle & ChartBorder.Left) == ChartBorder.Left)
                graphics.DrawLine(pen, Left, Top, Left, Bottom - 1);
            if (all || (BorderStyle & ChartBorder.Top) == ChartBorder.Top)
                graphics.DrawLine(pen, Left, Top, Right - 1, Top);
            if (all || (BorderStyle & ChartBorder.Right) == ChartBorder.Right)
                graphics.DrawLine(pen, Right - 1, Top, Right - 1, Bottom - 1);
            if (all || (BorderStyle & ChartBorder.Bottom) == ChartBorder.Bottom)
                graphics.DrawLine(pen, Left, Bottom - 1, Right - 1, Bottom - 1);
        }

        private void DrawTitle(Graphics graphics, Font font)
        {
            // The title takes the left half of the title row, starting 8 scaled pixels in.
            Rectangle titleRect = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(8), Top, Width / 2, TitleHeight);
            graphics.DrawString(Title, font, BrushManager.Brush_56_56_56, titleRect, StringFormatManager.StringFormat_VCenter_HLeft);
            checkBoxRect = Rectangle.Empty;
            if (!IsShowCheckBox)
                return;
            const string text = "合计";
            int box = DPIHelper.Instance.GetDPIValue(12);
            SizeF size = graphics.MeasureString(text, font);
            // Caption and box are right-aligned 10 scaled pixels from the edge, with the box 4
            // pixels left of the caption and centred vertically in the title row.
            int right = Right - DPIHelper.Instance.GetDPIValue(10);
            Rectangle textRect = new Rectangle(right - (int)size.Width, Top, (int)size.Width + 1, TitleHeight);
            Rectangle boxRect = new Rectangle(textRect.Left - box - 4, Top + (TitleHeight - box) / 2, box, box);
            graphics.FillRectangle(BrushManager.Brush_255_255_255, boxRect);
            graphics.DrawRectangle(PenManager.Pen_153_153_153, boxRect);
            if (IsChecked)
            {
                // The check mark is a three-point polyline running from the box's left middle down
                // near the bottom and up to the top right.
                graphics.DrawLines(PenManager.Pen_249_107_39, new[]
                {
                    new Point(boxRect.Left + 2, boxRect.Top + box / 2),
                    new Point(boxRect.Left + box / 2 - 1, boxRect.Bottom - 3),
                    new Point(boxRect.Right - 2, boxRect.Top + 2)
                });
            }
            graphics.DrawString(text, font, BrushManager.Brush_56_56_56, textRect, StringFormatManager.StringFormat_VCenter_HLeft);
            // The click area spans both the box and its caption.
            checkBoxRect = Rectangle.Union(boxRect, textRect);
        }

        private void DrawAxes(Graphics graphics, Font font, Rectangle plot, double xMin, double xMax, double yMin, double yMax)
        {
            // The axes run through zero when zero is in range, otherwise along the plot's edges.
            float axisY = yMin <= 0 && yMax >= 0 ? ToY(plot, 0, yMin, yMax) : plot.Bottom;
            float axisX = xMin <= 0 && xMax >= 0 ? ToX(plot, 0, xMin, xMax) : plot.Left;
            using (Pen grid = new Pen(Color.FromArgb(235, 235, 235)))
            {
                grid.DashStyle = DashStyle.Dot;
                for (int i = 0; i <= Ticks; i++)
                {
                    // Grid lines fall at even fractions of the plot rather than at rounded data
                    // values, and each label shows the value at its fraction. Example: range
                    // -12..32 with Ticks 4 gives labels -12, -1, 10, 21 and 32.
                    float y = plot.Bottom - plot.Height * i / (float)Ticks;
                    float x = plot.Left + plot.Width * i / (float)Ticks;
                    graphics.DrawLine(grid, plot.Left, y, plot.Right, y);
                    graphics.DrawLine(grid, x, plot.Top, x, plot.Bottom);
                    if (!IsShowScale)
                        continue;
                    double yValue = yMin + (yMax - yMin) * i / Ticks;
                    double xValue = xMin + (xMax - xMin) * i / Ticks;
                    // Y labels fill the left margin, right-aligned 4 pixels short of the plot. X
                    // labels are 80 pixels wide, centred under each grid line and filling the
                    // bottom margin.
                    RectangleF yLabel = new RectangleF(Left, y - 8, plot.Left - Left - 4, 16);
                    graphics.DrawString(FormatValue(yValue), font, BrushManager.Brush_56_56_56, yLabel, StringFormatManager.StringFormat_VCenter_HRight);
                    RectangleF xLabel = new RectangleF(x - 40, plot.Bottom + 2, 80, Bottom - plot.Bottom - 2);
                    graphics.DrawString(FormatValue(xValue), font, BrushManager.Brush_56_56_56, xLabel, StringFormatManager.StringFormat_VTop_HCenter);
                }
            }
            // The axes are drawn after the grid so they lie on top of it.
            graphics.DrawLine(PenManager.Pen_153_153_153, plot.Left, axisY, plot.Right, axisY);
            graphics.DrawLine(PenManager.Pen_153_153_153, axisX, plot.Top, axisX, plot.Bottom);
        }

        private static string FormatValue(double value)
        {
            double abs = Math.Abs(value);
            // Fewer decimals as the magnitude grows, in the current culture's format: 1234.4 shows
            // as 1234, 3.14159 as 3.14 and 0.012345 as 0.0123.
            if (abs >= 100)
                return value.ToString("0");
            if (abs >= 1)
                return value.ToString("0.##");
            return value.ToString("0.####");
        }

        private List<PointF> ToPoints(LineData line, Rectangle plot, double xMin, double xMax, double yMin, double yMax)
        {
            // Sorts a copy by x, so lines draw left to right whatever order the points were stored
            // in, and line.PointValue keeps its order. Points failing IsValue are dropped, so
            // their neighbours are joined directly.
            List<PointValue> values = new List<PointValue>(line.PointValue);
            values.Sort((a, b) => a.XValue.CompareTo(b.XValue));
            List<PointF> points = new List<PointF>(values.Count);
            foreach (PointValue value in values)
            {
                if (IsValue(value.XValue) && IsValue(value.YValue))
                    points.Add(new PointF(ToX(plot, value.XValue, xMin, xMax), ToY(plot, value.YValue, yMin, yMax)));
            }
            return points;
        }

        private void DrawLines(Graphics graphics, Rectangle plot, double xMin, double xMax, double yMin, double yMax)
        {
            // Shading runs to the zero line when 0 lies in the y range, otherwise to the plot's
            // bottom edge.
            float baseY = yMin <= 0 && yMax >= 0 ? ToY(plot, 0, yMin, yMax) : plot.Bottom;
            foreach (LineData line in curveDataList.LineData)
            {
                if (line.PointValue == null || line.PointValue.Count == 0)
                    continue;
                List<PointF> points = ToPoints(line, plot, xMin, xMax, yMin, yMax);
                if (points.Count == 0)
                    continue;
                Pen pen = line.LinePen ?? PenManager.Pen_249_107_39;
                // The shaded area is the points plus two corners on baseY that close the polygon.
                // It uses LineBrush when set, else the pen's colour at alpha 40.
                if (line.IsShadowLine && points.Count > 1)
                {
                    List<PointF> area = new List<PointF>(points);
                    area.Add(new PointF(points[points.Count - 1].X, baseY));
                    area.Add(new PointF(points[0].X, baseY));
                    using (SolidBrush shadow = new SolidBrush(Color.FromArgb(40, pen.Color)))
                        graphics.FillPolygon(line.LineBrush ?? shadow, area.ToArray());
                }
                // A single point is drawn as a 4-pixel dot, because a line needs at least two
                // points.
                if (points.Count == 1)
                    graphics.FillEllipse(line.LineBrush ?? Brushes.Black, points[0].X - 2, points[0].Y - 2, 4, 4);
                else if (line.LineType == LineType.Curve)
                    graphics.DrawCurve(pen, points.ToArray());
                else
                    graphics.DrawLines(pen, points.ToArray());
                // The average is taken over every stored y value, including points ToPoints
                // dropped; PointValue is non-empty here, so the division has a non-zero count.
                if (curveDataList.IsDrawAverageLine)
                {
                    double sum = 0;
                    foreach (PointValue value in line.PointValue)
                        sum += value.YValue;
                    float y = ToY(plot, sum / line.PointValue.Count, yMin, yMax);
                    using (Pen average = new Pen(pen.Color))
                    {
                        average.DashStyle = DashStyle.Dash;
                        graphics.DrawLine(average, plot.Left, y, plot.Right, y);
                    }
                }
            }
        }

        private void DrawPriceLines(Graphics graphics, Rectangle plot, double xMin, double xMax, double yMin, double yMax)
        {
            float axisY = yMin <= 0 && yMax >= 0 ? ToY(plot, 0, yMin, yMax) : plot.Bottom;
            // The target price is marked only when it is positive and within the x range.
            if (curveDataList.TargetPrice > 0 && curveDataList.TargetPrice >= xMin && curveDataList.TargetPrice <= xMax)
            {
                float x = ToX(plot, curveDataList.TargetPrice, xMin, xMax);
                using (Pen target = new Pen(Color.FromArgb(153, 153, 153)))
                {
                    target.DashStyle = DashStyle.Dash;
                    graphics.DrawLine(target, x, plot.Top, x, plot.Bottom);
                }
            }
            // Keys are x positions (prices); marks outside the x range are skipped.
            foreach (KeyValuePair<double, DrawSepcicalPrice> pair in curveDataList.DrawPriceLines)
            {
                if (pair.Key < xMin || pair.Key > xMax)
                    continue;
                float x = ToX(plot, pair.Key, xMin, xMax);
                DrawSepcicalPrice mark = pair.Value;
                Color color = mark.DrawColor;
                // The side flagged Left or Right of the price is shaded under the first line.
                if ((mark.Left || mark.Right) && curveDataList.LineData.Count > 0)
                {
                    // Left selects the strip from the plot's left edge to the price, otherwise the
                    // strip from the price to the right edge. The clip keeps only that strip of
                    // the first line's area down to the axis.
                    RectangleF side = mark.Left
                        ? new RectangleF(plot.Left, plot.Top, x - plot.Left, plot.Height)
                        : new RectangleF(x, plot.Top, plot.Right - x, plot.Height);
                    List<PointF> points = ToPoints(curveDataList.LineData[0], plot, xMin, xMax, yMin, yMax);
                    if (points.Count > 1)
                    {
                        List<PointF> area = new List<PointF>(points);
                        area.Add(new PointF(points[points.Count - 1].X, axisY));
                        area.Add(new PointF(points[0].X, axisY));
                        // Save and Restore bracket the clip so later drawing is not limited to
                        // this strip.
                        GraphicsState state = graphics.Save();
                        graphics.IntersectClip(side);
                        using (SolidBrush brush = new SolidBrush(Color.FromArgb(50, color)))
                            graphics.FillPolygon(brush, area.ToArray());
                        graphics.Restore(state);
                    }
                }
                // Line and PointAndLine draw a dashed vertical line; every type except Line also
                // puts a dot where the price meets the horizontal axis.
                if (mark.DrawType == DrawType.Line || mark.DrawType == DrawType.PointAndLine)
                {
                    using (Pen pen = new Pen(color))
                    {
                        pen.DashStyle = DashStyle.Dash;
                        graphics.DrawLine(pen, x, plot.Top, x, plot.Bottom);
                    }
                }
                if (mark.DrawType != DrawType.Line)
                {
                    using (SolidBrush brush = new SolidBrush(color))
                        graphics.FillEllipse(brush, x - 3, axisY - 3, 6, 6);
                }
            }
        }

        public override void DrawForeground(Graphics graphics)
        {
            base.DrawForeground(graphics);
            Rectangle plot = PlotRect;
            // With the (-1,-1) reset, or any point outside the plot, the foreground adds nothing.
            if (!plot.Contains(mousePoint))
                return;
            double xMin, xMax, yMin, yMax;
            if (!HasRange(out xMin, out xMax, out yMin, out yMax))
                return;
            // Inverse of ToX. With a plot starting at 50 with width 200 and range 0..100, a mouse
            // at x=150 gives 50.
            double xValue = xMin + (mousePoint.X - plot.Left) / (double)plot.Width * (xMax - xMin);
            using (Pen cursor = new Pen(Color.FromArgb(153, 153, 153)))
            {
                cursor.DashStyle = DashStyle.Dot;
                graphics.DrawLine(cursor, mousePoint.X, plot.Top, mousePoint.X, plot.Bottom);
            }
            List<string> lines = new List<string>();
            lines.Add(FormatValue(xValue));
            // The probability chart shows the handler's answer with two decimals and a percent
            // sign. Other charts list, for each line, the y of the point whose x is nearest the
            // cursor, prefixed with QuoteName when one is set.
            if (Probability && OnCustomMouseMove != null)
            {
                lines.Add(OnCustomMouseMove(xValue).ToString("0.00") + "%");
            }
            else
            {
                foreach (LineData line in curveDataList.LineData)
                {
                    PointValue nearest = null;
                    foreach (PointValue value in line.PointValue)
                    {
                        // Strict < keeps the first of equally near points in list order.
                        if (nearest == null || Math.Abs(value.XValue - xValue) < Math.Abs(nearest.XValue - xValue))
                            nearest = value;
                    }
                    if (nearest == null)
                        continue;
                    string text = FormatValue(nearest.YValue);
                    lines.Add(string.IsNullOrEmpty(line.QuoteName) ? text : line.QuoteName + "：" + text);
                }
            }
            Font font = FontHelper.GetCurrentFont(false, true, false);
            string info = string.Join(Environment.NewLine, lines.ToArray());
            SizeF size = graphics.MeasureString(info, font);
            float left = mousePoint.X + 6;
            // The value box flips to the cursor's left when it would run past the plot's right
            // edge.
            if (left + size.Width > plot.Right)
                left = mousePoint.X - 6 - size.Width;
            RectangleF box = new RectangleF(left, plot.Top + 4, size.Width + 4, size.Height + 2);
            graphics.FillRectangle(BrushManager.Brush_255_255_255, box);
            graphics.DrawRectangle(PenManager.Pen_153_153_153, box.X, box.Y, box.Width, box.Height);
            graphics.DrawString(info, font, BrushManager.Brush_56_56_56, box.X + 2, box.Y + 1);
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // Every move repaints the chart, because the cursor and value box are drawn in the
            // foreground pass from mousePoint.
            mousePoint = e.Location;
            InvalidateRegion(this);
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            mousePoint = new Point(-1, -1);
            InvalidateRegion(this);
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            // checkBoxRect comes from the latest DrawTitle. A hit toggles IsChecked, repaints and
            // reports the new state with ChartName; MouseDown is raised for every press, on the
            // box or not.
            if (IsShowCheckBox && checkBoxRect.Contains(e.Location))
            {
                IsChecked = !IsChecked;
                InvalidateRegion(this);
                if (CheckeBoxExchange != null)
                    CheckeBoxExchange(ChartName, IsChecked);
            }
            if (MouseDown != null)
                MouseDown(this, e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            base.Dispose();
            OnCustomMouseMove = null;
            CheckeBoxExchange = null;
            MouseDown = null;
            // An empty CurveData rather than null means a later draw still finds an object to
            // read.
            curveDataList = new CurveData();
            ParentControl = null;
        }
    }
}
