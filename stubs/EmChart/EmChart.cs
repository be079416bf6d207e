// Stand-in for the terminal's EmChart chart library: the chart (EmChart), the macro chart manager
// with its several panes (ChartManger) and the drawing of series from a table, handed on to
// ZedGraph: lines, areas and bars become ZedGraph curves, pies become pie slices.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using EmChart.Graph;
using EmChart.Graph.CustomerShape;

namespace EmChart.ChartControl
{
    internal static class ChartDrawer
    {
        /// <summary>The tag of the objects a drawing adds (data labels, shaded ranges), removed by the next drawing.</summary>
        private const string DrawnTag = "EmChart.Drawn";

        internal static readonly Color[] Palette =
        {
            Color.FromArgb(51, 102, 204), Color.FromArgb(220, 57, 18), Color.FromArgb(255, 153, 0),
            Color.FromArgb(16, 150, 24), Color.FromArgb(153, 0, 153), Color.FromArgb(0, 153, 198),
            Color.FromArgb(221, 68, 119), Color.FromArgb(102, 170, 0), Color.FromArgb(184, 46, 46),
            Color.FromArgb(49, 99, 149)
        };

        /// <summary>A pane with no titles and no border.</summary>
        internal static GraphPane NewPane()
        {
            var pane = new GraphPane();
            pane.Title.IsVisible = false;
            pane.Border.IsVisible = false;
            pane.XAxis.Title.IsVisible = false;
            pane.YAxis.Title.IsVisible = false;
            pane.Y2Axis.Title.IsVisible = false;
            return pane;
        }

        internal static bool IsBar(ChartType type)
        {
            string name = type.ToString().ToLowerInvariant();
            return name.Contains("bar") || name.Contains("histogram") || name.Contains("column") || type == ChartType.堆积柱状图
                || type == ChartType.堆积条形图 || type == ChartType.百分比堆积条形图 || type == ChartType.百分比堆积柱状图 || type == ChartType.堆积瀑布图;
        }

        internal static bool IsPie(ChartType type)
        {
            string name = type.ToString().ToLowerInvariant();
            return name.Contains("pie") || name.Contains("ring") || type == ChartType.Rose || type == ChartType.饼图
                || type == ChartType.环形图 || type == ChartType.玫瑰图 || type == ChartType.旭日图;
        }

        internal static bool IsArea(ChartType type)
        {
            string name = type.ToString().ToLowerInvariant();
            return name.Contains("area") || type == ChartType.MOUNTAIN || type == ChartType.面积图 || type == ChartType.堆积面积图;
        }

        private static double ToDouble(object value)
        {
            if (value == null || value == DBNull.Value) return ZedGraph.PointPair.Missing;
            double number;
            if (value is DateTime) return new ZedGraph.XDate((DateTime)value).XLDate;
            if (!double.TryParse(Convert.ToString(value), out number) || number == double.MinValue || number == double.MaxValue
                || double.IsNaN(number) || double.IsInfinity(number))
                return ZedGraph.PointPair.Missing;
            return number;
        }

        internal static Color ColorOf(SeriesInfo info, int position, IList<Color> palette)
        {
            if (info.Color != Color.Empty && info.Color.A > 0) return info.Color;
            IList<Color> colors = palette != null && palette.Count > 0 ? palette : Palette;
            int index = info.Index >= 0 ? info.Index : position;
            return colors[index % colors.Count];
        }

        /// <summary>Puts the X axis in the form the axis type names and answers the X values of the rows.</summary>
        private static double[] XValues(ZedGraph.GraphPane pane, DataTable table, string xField, AxisType xType)
        {
            int n = table.Rows.Count;
            var xs = new double[n];
            bool hasColumn = !string.IsNullOrEmpty(xField) && table.Columns.Contains(xField);
            switch (xType)
            {
                case AxisType.Date:
                case AxisType.ByDate:
                case AxisType.TimeAxis:
                case AxisType.DateAsOrdinal:
                    pane.XAxis.Type = xType == AxisType.Date ? ZedGraph.AxisType.Date : ZedGraph.AxisType.DateAsOrdinal;
                    for (int i = 0; i < n; i++)
                    {
                        DateTime date;
                        object value = hasColumn ? table.Rows[i][xField] : null;
                        xs[i] = value is DateTime ? new ZedGraph.XDate((DateTime)value).XLDate
                            : DateTime.TryParse(Convert.ToString(value), out date) ? new ZedGraph.XDate(date).XLDate : i + 1;
                    }
                    return xs;
                case AxisType.Linear:
                case AxisType.Log:
                case AxisType.Exponent:
                case AxisType.LinearAsOrdinal:
                    pane.XAxis.Type = xType == AxisType.Log ? ZedGraph.AxisType.Log : xType == AxisType.Exponent
                        ? ZedGraph.AxisType.Exponent : xType == AxisType.LinearAsOrdinal ? ZedGraph.AxisType.LinearAsOrdinal : ZedGraph.AxisType.Linear;
                    for (int i = 0; i < n; i++) xs[i] = hasColumn ? ToDouble(table.Rows[i][xField]) : i + 1;
                    return xs;
                default:
                    pane.XAxis.Type = ZedGraph.AxisType.Text;
                    var labels = new string[n];
                    for (int i = 0; i < n; i++)
                    {
                        object value = hasColumn ? table.Rows[i][xField] : null;
                        labels[i] = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : Convert.ToString(value);
                        xs[i] = i + 1;
                    }
                    pane.XAxis.Scale.TextLabels = labels;
                    return xs;
            }
        }

        /// <summary>Draws each visible series of the table on the pane.</summary>
        internal static void Draw(ZedGraph.GraphPane pane, DataTable table, string xField, AxisType xType,
            IList<SeriesInfo> series, IList<Color> palette, bool horizontalBars)
        {
            pane.CurveList.Clear();
            pane.GraphObjList.RemoveAll(obj => DrawnTag.Equals(obj.Tag));
            if (table == null || series == null) return;
            double[] xs = XValues(pane, table, xField, xType);
            int position = 0;
            foreach (SeriesInfo info in series)
            {
                int index = position++;
                if (info == null || !info.Visible) continue;
                Color color = ColorOf(info, index, palette);
                // A series naming its Y column (YFileName, the macro chart's) has the X column in FiledName.
                string field = !string.IsNullOrEmpty(info.YFileName) ? info.YFileName : info.FiledName;
                if (info.ChartType == ChartType.AreaShadow)
                {
                    DrawShadow(pane, xs, info);
                    continue;
                }
                if (string.IsNullOrEmpty(field) || !table.Columns.Contains(field)) continue;
                if (IsPie(info.ChartType))
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        double value = ToDouble(table.Rows[i][field]);
                        if (value == ZedGraph.PointPair.Missing || value <= 0) continue;
                        string label = pane.XAxis.Scale.TextLabels != null && i < pane.XAxis.Scale.TextLabels.Length ? pane.XAxis.Scale.TextLabels[i] : (i + 1).ToString();
                        ZedGraph.PieItem slice = pane.AddPieSlice(value, ColorOf(new SeriesInfo { Index = i }, i, palette), 0, label);
                        slice.LabelType = info.PieTagPostion == PieDataPostion.None || info.PieTagPostion == PieDataPostion.不显示 || info.PieTagPostion == PieDataPostion.Off
                            ? ZedGraph.PieLabelType.None : ZedGraph.PieLabelType.Name_Percent;
                    }
                    continue;
                }
                var points = new ZedGraph.PointPairList();
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    double y = ToDouble(table.Rows[i][field]);
                    if (horizontalBars) points.Add(y, xs[i]); else points.Add(xs[i], y);
                }
                string legend = info.LegendName ?? field;
                ZedGraph.CurveItem curve;
                if (IsBar(info.ChartType))
                {
                    ZedGraph.BarItem bar = pane.AddBar(legend, points, color);
                    bar.Bar.Fill = new ZedGraph.Fill(color);
                    bar.Bar.Border.IsVisible = info.BarBorderVisible;
                    curve = bar;
                }
                else
                {
                    ZedGraph.LineItem line = pane.AddCurve(legend, points, color, ToZed(info.SymbolType));
                    line.Line.Width = info.LineWidth;
                    line.Line.Style = info.DashStyle;
                    if (info.DashOn > 0) { line.Line.DashOn = info.DashOn; line.Line.DashOff = info.DashOff; }
                    line.Line.IsSmooth = info.ChartType.ToString().ToLowerInvariant().Contains("smooth") || info.ChartType == ChartType.curve;
                    line.Symbol.Fill = info.IsSymbolFill ? new ZedGraph.Fill(color) : new ZedGraph.Fill(Color.White);
                    if (info.ChartType == ChartType.Point || info.ChartType == ChartType.ScatterChart || info.ChartType == ChartType.点图)
                        line.Line.IsVisible = false;
                    if (IsArea(info.ChartType) || info.IsFill)
                        line.Line.Fill = new ZedGraph.Fill(info.FillColor != Color.Empty ? info.FillColor : Color.FromArgb(80, color));
                    curve = line;
                }
                curve.IsY2Axis = info.IsY2Axis;
                if (info.IsShowDataTag) AddTags(pane, points, info, curve.IsY2Axis);
            }
            pane.Y2Axis.IsVisible = false;
            foreach (ZedGraph.CurveItem curve in pane.CurveList)
                if (curve.IsY2Axis) pane.Y2Axis.IsVisible = true;
        }

        /// <summary>Whether the X axis places points by their order rather than by their value.</summary>
        private static bool IsOrdinal(ZedGraph.GraphPane pane)
        {
            ZedGraph.AxisType type = pane.XAxis.Type;
            return type == ZedGraph.AxisType.DateAsOrdinal || type == ZedGraph.AxisType.LinearAsOrdinal
                || type == ZedGraph.AxisType.Text || type == ZedGraph.AxisType.Ordinal;
        }

        private static void DrawShadow(ZedGraph.GraphPane pane, double[] values, SeriesInfo info)
        {
            if (values.Length == 0) return;
            double[] xs = values;
            if (IsOrdinal(pane))
            {
                xs = new double[values.Length];
                for (int i = 0; i < xs.Length; i++) xs[i] = i + 1;
            }
            int start = Math.Max(0, Math.Min(info.AreaShadowsStartIndex, xs.Length - 1));
            int end = Math.Max(start, Math.Min(info.AreaShadowsEndIndex, xs.Length - 1));
            Color color = info.AreaShadowBrush is SolidBrush ? ((SolidBrush)info.AreaShadowBrush).Color : Color.FromArgb(40, Color.Gray);
            var box = new ZedGraph.BoxObj(xs[start], 0, xs[end] - xs[start], 1, Color.Empty, color);
            box.Location.CoordinateFrame = ZedGraph.CoordType.XScaleYChartFraction;
            box.ZOrder = ZedGraph.ZOrder.F_BehindGrid;
            box.Tag = DrawnTag;
            pane.GraphObjList.Add(box);
        }

        private static void AddTags(ZedGraph.GraphPane pane, ZedGraph.PointPairList points, SeriesInfo info, bool y2)
        {
            double max = double.MinValue, min = double.MaxValue;
            foreach (ZedGraph.PointPair p in points)
                if (!p.IsMissing) { max = Math.Max(max, p.Y); min = Math.Min(min, p.Y); }
            bool ordinal = IsOrdinal(pane);
            for (int i = 0; i < points.Count; i++)
            {
                ZedGraph.PointPair p = points[i];
                if (p.IsMissing) continue;
                if (info.IsShowOnlyMaxMin && p.Y != max && p.Y != min) continue;
                var text = new ZedGraph.TextObj(p.Y.ToString("0.##"), ordinal ? i + 1 : p.X, p.Y,
                    y2 ? ZedGraph.CoordType.AxisXY2Scale : ZedGraph.CoordType.AxisXYScale, ZedGraph.AlignH.Center, ZedGraph.AlignV.Bottom);
                text.FontSpec = info.DataTagFontSpec.Clone();
                text.Tag = DrawnTag;
                pane.GraphObjList.Add(text);
            }
        }

        internal static ZedGraph.SymbolType ToZed(SymbolType type)
        {
            switch (type)
            {
                case SymbolType.Circle: return ZedGraph.SymbolType.Circle;
                case SymbolType.Cross: return ZedGraph.SymbolType.XCross;
                case SymbolType.Diamond: return ZedGraph.SymbolType.Diamond;
                case SymbolType.Rectangle: return ZedGraph.SymbolType.Square;
                default: return ZedGraph.SymbolType.None;
            }
        }

        internal static void SetLegend(ZedGraph.GraphPane pane, LegendPos pos)
        {
            pane.Legend.IsVisible = pos != LegendPos.None;
            switch (pos)
            {
                case LegendPos.Top:
                case LegendPos.TOP:
                case LegendPos.TOP_MIDDLE:
                case LegendPos.Title_right:
                case LegendPos.top_right:
                    pane.Legend.Position = ZedGraph.LegendPos.Top; break;
                case LegendPos.Top_Left:
                    pane.Legend.Position = ZedGraph.LegendPos.TopFlushLeft; break;
                case LegendPos.Left:
                    pane.Legend.Position = ZedGraph.LegendPos.Left; break;
                case LegendPos.Right:
                    pane.Legend.Position = ZedGraph.LegendPos.Right; break;
                case LegendPos.Bottom_Left:
                    pane.Legend.Position = ZedGraph.LegendPos.BottomFlushLeft; break;
                default:
                    pane.Legend.Position = ZedGraph.LegendPos.Bottom; break;
            }
        }
    }

    /// <summary>
    /// A chart of a table: each SeriesInfo names a column, XAxisFiledName the column of the X
    /// axis. Chart is the control to place on a form.
    /// </summary>
    public class EmChart
    {
        private readonly ZedGraphControl chart;

        public EmChart()
        {
            chart = new ZedGraphControl();
            chart.GraphPane = ChartDrawer.NewPane();
            chart.IsShowPointValues = true;
            LegendPos = LegendPos.Top;
        }

        public ZedGraphControl Chart { get { return chart; } }
        private GraphPane Pane { get { return (GraphPane)chart.GraphPane; } }

        public DataTable DataTable { get; set; }
        public List<SeriesInfo> SeriesInfoList { get; set; }
        public string XAxisFiledName { get; set; }
        public AxisType XAxisType { get; set; }

        private LegendPos legendPos;
        public LegendPos LegendPos
        {
            get { return legendPos; }
            set { legendPos = value; ChartDrawer.SetLegend(Pane, value); }
        }

        public bool ShowY2Axis { get; set; }
        public bool ShowY2ZeroLine { get; set; }
        public string YAxisTitle { get { return Pane.YAxis.Title.Text; } set { SetAxisTitle(Pane.YAxis, value); } }
        public string Y2AxisTitle { get { return Pane.Y2Axis.Title.Text; } set { SetAxisTitle(Pane.Y2Axis, value); } }
        public string YAxisUnit { get; set; }
        /// <summary>The largest value the Y axis must show; Double.MinValue lets the data decide.</summary>
        public double YAxixMax { get; set; }
        public bool IsShowLegendCheckBox { get; set; }
        public bool IsTooltipShowTitle { get; set; }
        public bool IsY2LegendNameAddFont { get; set; }
        public SizeF XAxisLayoutArea { get; set; }
        public float XAxisLayoutFontSize
        {
            get { return Pane.XAxis.Scale.FontSpec.Size; }
            set { Pane.XAxis.Scale.FontSpec.Size = value; }
        }

        private static void SetAxisTitle(ZedGraph.Axis axis, string title)
        {
            axis.Title.Text = title;
            axis.Title.IsVisible = !string.IsNullOrEmpty(title);
        }

        /// <summary>Colours every text of the chart.</summary>
        public void SetAllParamsFontColor(Color color)
        {
            Pane.Title.FontSpec.FontColor = color;
            Pane.Legend.FontSpec.FontColor = color;
            foreach (ZedGraph.Axis axis in new ZedGraph.Axis[] { Pane.XAxis, Pane.YAxis, Pane.Y2Axis })
            {
                axis.Scale.FontSpec.FontColor = color;
                axis.Title.FontSpec.FontColor = color;
            }
        }

        public void DrawChart()
        {
            ChartDrawer.Draw(Pane, DataTable, XAxisFiledName, XAxisType, SeriesInfoList, null, false);
            if (ShowY2Axis) Pane.Y2Axis.IsVisible = true;
            Pane.Y2Axis.MajorGrid.IsZeroLine = ShowY2ZeroLine;
            Pane.YAxis.Scale.MaxAuto = YAxixMax == double.MinValue || YAxixMax == 0;
            if (!Pane.YAxis.Scale.MaxAuto) Pane.YAxis.Scale.Max = YAxixMax;
            if (!string.IsNullOrEmpty(YAxisUnit) && string.IsNullOrEmpty(YAxisTitle)) SetAxisTitle(Pane.YAxis, YAxisUnit);
            chart.AxisChange();
            chart.Invalidate();
        }

        public Image GetImage()
        {
            return Pane.GetImage();
        }
    }

    /// <summary>
    /// The macro chart: one pane, or two or four laid out by position, each drawn from the table of
    /// the chart with the series listed for its panel.
    /// </summary>
    public class ChartManger : IDisposable
    {
        private readonly Control host;
        private readonly ZedGraphControl chart;
        private readonly Dictionary<PanelLoc, GraphPane> panes = new Dictionary<PanelLoc, GraphPane>();
        private readonly Dictionary<PanelLoc, Color[]> colors = new Dictionary<PanelLoc, Color[]>();
        private ZedGraphControl.GraphPanePostion layout = ZedGraphControl.GraphPanePostion.main;
        private DataTable table;

        /// <summary>A chart on the host control; source names where its data come from, which draws no differently.</summary>
        public ChartManger(Control host, Source source)
        {
            this.host = host;
            chart = new ZedGraphControl();
            chart.IsShowPointValues = true;
            chart.MasterPane.PaneList.Clear();
            PanlSeriesInfoDict = new Dictionary<PanelLoc, List<SeriesInfo>>();
            CrossPnelSeriesInfoDict = new Dictionary<PanelLoc, List<SeriesInfo>>();
            LabelCountDic = new Dictionary<PanelLoc, int>();
            StartDateTimeDic = new Dictionary<PanelLoc, DateTime>();
            EndDateTimeDic = new Dictionary<PanelLoc, DateTime>();
            // A macro chart runs along dates (its DateTime column) until its owner names another axis.
            XAxisType = AxisType.Date;
            foreach (PanelLoc loc in new[] { PanelLoc.Main, PanelLoc.Up, PanelLoc.Down, PanelLoc.Left, PanelLoc.Right,
                PanelLoc.UpLeft, PanelLoc.UpRight, PanelLoc.DownLeft, PanelLoc.DownRight })
            {
                panes[loc] = ChartDrawer.NewPane();
                colors[loc] = (Color[])ChartDrawer.Palette.Clone();
            }
            foreach (PanelLoc loc in Enum.GetValues(typeof(PanelLoc)))
            {
                PanlSeriesInfoDict[loc] = new List<SeriesInfo>();
                CrossPnelSeriesInfoDict[loc] = new List<SeriesInfo>();
                LabelCountDic[loc] = 0;
            }
            CurPanelLoc = PanelLoc.Main;
            SmoothTension = 0.5f;
            Layout();
            if (host != null) host.Controls.Add(chart);
        }

        public GraphPane MainPane { get { return panes[PanelLoc.Main]; } }
        public GraphPane UpGraphPane { get { return panes[PanelLoc.Up]; } }
        public GraphPane DownGraphPane { get { return panes[PanelLoc.Down]; } }
        public GraphPane LeftGraphPane { get { return panes[PanelLoc.Left]; } }
        public GraphPane RightGraphPane { get { return panes[PanelLoc.Right]; } }
        public GraphPane UpLeftGraphPane { get { return panes[PanelLoc.UpLeft]; } }
        public GraphPane UpRightGraphPane { get { return panes[PanelLoc.UpRight]; } }
        public GraphPane DownLeftGraphPane { get { return panes[PanelLoc.DownLeft]; } }
        public GraphPane DownRightGraphPane { get { return panes[PanelLoc.DownRight]; } }

        /// <summary>The series of each panel, and the series of each panel's cross view.</summary>
        public Dictionary<PanelLoc, List<SeriesInfo>> PanlSeriesInfoDict { get; private set; }
        public Dictionary<PanelLoc, List<SeriesInfo>> CrossPnelSeriesInfoDict { get; private set; }
        /// <summary>The rows each panel drew.</summary>
        public Dictionary<PanelLoc, int> LabelCountDic { get; private set; }
        public Dictionary<PanelLoc, DateTime> StartDateTimeDic { get; private set; }
        public Dictionary<PanelLoc, DateTime> EndDateTimeDic { get; private set; }
        public PanelLoc CurPanelLoc { get; set; }
        public ChartType ChartType { get; set; }
        public AxisType XAxisType { get; set; }
        public string XAxisFileName { get; set; }
        public string XAxisFormat { get; set; }
        public float SmoothTension { get; set; }

        /// <summary>The colours each pane gives its series in turn.</summary>
        public Color[] CustomerColors { get { return colors[PanelLoc.Main]; } set { colors[PanelLoc.Main] = value; } }
        public Color[] CustomerUpColors { get { return colors[PanelLoc.Up]; } set { colors[PanelLoc.Up] = value; } }
        public Color[] CustomerDownColors { get { return colors[PanelLoc.Down]; } set { colors[PanelLoc.Down] = value; } }
        public Color[] CustomerLeftColors { get { return colors[PanelLoc.Left]; } set { colors[PanelLoc.Left] = value; } }
        public Color[] CustomerRightColors { get { return colors[PanelLoc.Right]; } set { colors[PanelLoc.Right] = value; } }
        public Color[] CustomerUpLeftColors { get { return colors[PanelLoc.UpLeft]; } set { colors[PanelLoc.UpLeft] = value; } }
        public Color[] CustomerUpRightColors { get { return colors[PanelLoc.UpRight]; } set { colors[PanelLoc.UpRight] = value; } }
        public Color[] CustomerDownLeftColors { get { return colors[PanelLoc.DownLeft]; } set { colors[PanelLoc.DownLeft] = value; } }
        public Color[] CustomerDownRightColors { get { return colors[PanelLoc.DownRight]; } set { colors[PanelLoc.DownRight] = value; } }

        private IEnumerable<PanelLoc> ShownPanes()
        {
            switch (layout)
            {
                case ZedGraphControl.GraphPanePostion.left: return new[] { PanelLoc.Left, PanelLoc.Right };
                case ZedGraphControl.GraphPanePostion.up: return new[] { PanelLoc.Up, PanelLoc.Down };
                case ZedGraphControl.GraphPanePostion.upLeft: return new[] { PanelLoc.UpLeft, PanelLoc.UpRight, PanelLoc.DownLeft, PanelLoc.DownRight };
                default: return new[] { PanelLoc.Main };
            }
        }

        private void Layout()
        {
            chart.MasterPane.PaneList.Clear();
            foreach (PanelLoc loc in ShownPanes()) chart.MasterPane.Add(panes[loc]);
            using (var bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                if (layout == ZedGraphControl.GraphPanePostion.left) chart.MasterPane.SetLayout(g, ZedGraph.PaneLayout.SingleRow);
                else if (layout == ZedGraphControl.GraphPanePostion.up) chart.MasterPane.SetLayout(g, ZedGraph.PaneLayout.SingleColumn);
                else chart.MasterPane.SetLayout(g, ZedGraph.PaneLayout.SquareColPreferred);
            }
        }

        /// <summary>One pane, or two side by side, two stacked, or four.</summary>
        public void SetSigleDouble(ZedGraphControl.GraphPanePostion position)
        {
            layout = position;
            Layout();
            Refresh();
        }

        public void AddOrDeleteGraphPane(ZedGraphControl.GraphPanePostion position)
        {
            SetSigleDouble(position);
        }

        public void ResetXYToAuto(ZedGraphControl.GraphPanePostion position)
        {
            using (Graphics g = chart.CreateGraphics())
            foreach (PanelLoc loc in ShownPanes())
            {
                GraphPane pane = panes[loc];
                pane.XAxis.ResetAutoScale(pane, g);
                pane.YAxis.ResetAutoScale(pane, g);
                pane.Y2Axis.ResetAutoScale(pane, g);
            }
            Refresh();
        }

        public void SetDataTable(DataTable data)
        {
            table = data;
        }

        public void SetSizeAndLocation(int x, int y, int width, int height)
        {
            chart.Location = new Point(x, y);
            chart.Size = new Size(width, height);
            Layout();
        }

        /// <summary>Draws every shown pane from the table with its panel's series.</summary>
        public void DrawChart()
        {
            foreach (PanelLoc loc in ShownPanes())
            {
                GraphPane pane = panes[loc];
                bool cross = pane.ShowDataType == ShowDataType.Cross || pane.ShowDataType == ShowDataType.CrossData;
                List<SeriesInfo> series = (cross ? CrossPnelSeriesInfoDict : PanlSeriesInfoDict)[loc];
                DataTable data = pane.CrossDataTable != null && cross ? pane.CrossDataTable : table;
                bool horizontal = pane.BarSettings.Base == BarBase.Y;
                ChartDrawer.Draw(pane, data, XAxisFileName, XAxisType, series, colors[loc], horizontal);
                foreach (ZedGraph.CurveItem curve in pane.CurveList)
                {
                    var line = curve as ZedGraph.LineItem;
                    if (line != null && line.Line.IsSmooth) line.Line.SmoothTension = SmoothTension;
                }
                LabelCountDic[loc] = data == null ? 0 : data.Rows.Count;
                if (!string.IsNullOrEmpty(XAxisFormat)) pane.XAxis.Scale.Format = XAxisFormat;
                pane.SyncGraphObjs();
            }
            Refresh();
        }

        public void Refresh()
        {
            foreach (PanelLoc loc in ShownPanes()) panes[loc].SyncGraphObjs();
            chart.AxisChange();
            chart.Invalidate();
        }

        /// <summary>Empties a panel: its series and drawn objects go, and it takes the colours given.</summary>
        public void ReSet(PanelLoc loc, Color[] panelColors)
        {
            PanlSeriesInfoDict[loc].Clear();
            CrossPnelSeriesInfoDict[loc].Clear();
            colors[loc] = panelColors;
            GraphPane pane = panes[loc];
            pane.CurveList.Clear();
            ClearGraphObjList(pane);
        }

        public void SetCustomerColor(PanelLoc loc, Color[] panelColors)
        {
            colors[loc] = panelColors;
            DrawChart();
        }

        public void SetLegendText(PanelLoc loc, string id, string name) => SetLegendText(PanlSeriesInfoDict[loc], id, name);

        public void SetCrossLegendText(PanelLoc loc, string id, string name) => SetLegendText(CrossPnelSeriesInfoDict[loc], id, name);

        private void SetLegendText(List<SeriesInfo> series, string id, string name)
        {
            foreach (SeriesInfo info in series)
                if (info.Id == id) info.LegendName = name;
            DrawChart();
        }

        public void UpdateCrossData(GraphPane pane, DataTable data)
        {
            pane.CrossDataTable = data;
            DrawChart();
        }

        /// <summary>Draws the pane's pie from one row: a slice per series column of the row.</summary>
        public void UpdatePieData(GraphPane pane, DataRow row)
        {
            if (row == null) return;
            pane.CurveList.Clear();
            PanelLoc loc = PanelLoc.Main;
            foreach (var pair in panes) if (pair.Value == pane) loc = pair.Key;
            int i = 0;
            foreach (var pair in PanlSeriesInfoDict)
            {
                if (pair.Key != loc) continue;
                foreach (SeriesInfo info in pair.Value)
                {
                    double value;
                    if (!info.Visible || !row.Table.Columns.Contains(info.FiledName) || !double.TryParse(Convert.ToString(row[info.FiledName]), out value) || value <= 0) continue;
                    pane.AddPieSlice(value, ChartDrawer.ColorOf(info, i++, colors[loc]), 0, info.LegendName);
                }
            }
            Refresh();
        }

        public void SetTitle(GraphPane pane, string title)
        {
            pane.Title.Text = title;
            pane.Title.IsVisible = !string.IsNullOrEmpty(title);
        }

        public void SetTitle(GraphPane pane, TitlePos pos)
        {
            pane.Title.IsVisible = pos != TitlePos.none && !string.IsNullOrEmpty(pane.Title.Text);
        }

        public void SetLegend(GraphPane pane, LegendPos pos)
        {
            ChartDrawer.SetLegend(pane, pos);
        }

        /// <summary>The source note under the chart.</summary>
        public void SetMarkText(GraphPane pane, string text)
        {
            pane.XAxis.Title.Text = text;
            pane.XAxis.Title.IsVisible = !string.IsNullOrEmpty(text);
        }

        public void TemplateStyle(GraphPane pane, TitlePos titlePos, LegendPos legendPos, string title, string sourceTitle)
        {
            SetTitle(pane, title);
            SetTitle(pane, titlePos);
            SetLegend(pane, legendPos);
            SetMarkText(pane, sourceTitle);
        }

        private static ZedGraph.Axis AxisOf(GraphPane pane, string type)
        {
            switch ((type ?? string.Empty).ToLowerInvariant())
            {
                case "x": return pane.XAxis;
                case "yright": case "y2": return pane.Y2Axis;
                default: return pane.YAxis;
            }
        }

        /// <summary>Shows the grid lines named ("x", "y", "both", "none") in the colours given.</summary>
        public void TemplateGridLine(GraphPane pane, string gridX, string gridY, bool hasY2, Color xColor, Color yColor, Color y2Color, Color gridColor, bool isBar)
        {
            pane.XAxis.MajorGrid.IsVisible = !string.IsNullOrEmpty(gridX) && gridX != "none";
            pane.YAxis.MajorGrid.IsVisible = !string.IsNullOrEmpty(gridY) && gridY != "none";
            pane.XAxis.Color = xColor;
            pane.YAxis.Color = yColor;
            pane.Y2Axis.Color = y2Color;
            pane.Y2Axis.IsVisible = hasY2;
            pane.XAxis.MajorGrid.Color = gridColor;
            pane.YAxis.MajorGrid.Color = gridColor;
        }

        /// <summary>Switches a grid: "x" or "y" (also "right"/"left" for the Y axes).</summary>
        public void SetGridLineVisible(GraphPane pane, string id)
        {
            ZedGraph.Axis axis = id == "x" ? (ZedGraph.Axis)pane.XAxis : id == "right" ? (ZedGraph.Axis)pane.Y2Axis : pane.YAxis;
            axis.MajorGrid.IsVisible = !axis.MajorGrid.IsVisible;
            Refresh();
        }

        public void SetXYGridColor(GraphPane pane, string type, Color color)
        {
            if (type == "grid")
            {
                pane.XAxis.MajorGrid.Color = color;
                pane.YAxis.MajorGrid.Color = color;
            }
            else AxisOf(pane, type).Color = color;
            Refresh();
        }

        /// <summary>Tick marks: the line type names the axis and whether ticks sit inside ("...inner") or outside.</summary>
        public void SetXYTick(GraphPane pane, string lineType, bool refresh)
        {
            if (string.IsNullOrEmpty(lineType)) return;
            string type = lineType.ToLowerInvariant();
            ZedGraph.Axis axis = type.StartsWith("x") ? (ZedGraph.Axis)pane.XAxis : type.StartsWith("yright") ? (ZedGraph.Axis)pane.Y2Axis : pane.YAxis;
            bool inside = type.EndsWith("inner");
            bool none = type.EndsWith("none");
            axis.MajorTic.IsInside = inside && !none;
            axis.MajorTic.IsOutside = !inside && !none;
            if (refresh) Refresh();
        }

        public void ResetXYGrid(GraphPane pane, string type)
        {
            ZedGraph.Axis axis = AxisOf(pane, type);
            axis.Scale.MaxAuto = axis.Scale.MinAuto = axis.Scale.MajorStepAuto = true;
            Refresh();
        }

        public void SetAxisMaxMin(GraphPane pane, string type, double step, double max, double min, bool refresh, bool redraw)
        {
            ZedGraph.Axis axis = AxisOf(pane, type);
            if (max > min)
            {
                axis.Scale.Max = max;
                axis.Scale.Min = min;
            }
            if (step > 0) axis.Scale.MajorStep = step;
            if (refresh || redraw) Refresh();
        }

        public void SetAxisSpan(GraphPane pane, string type, double span, DateUnit unit)
        {
            ZedGraph.Axis axis = AxisOf(pane, type);
            if (span <= 0) { axis.Scale.MajorStepAuto = true; Refresh(); return; }
            axis.Scale.MajorStep = span;
            if (axis.Type == ZedGraph.AxisType.Date || axis.Type == ZedGraph.AxisType.DateAsOrdinal)
                axis.Scale.MajorUnit = unit == DateUnit.Year ? ZedGraph.DateUnit.Year : unit == DateUnit.Month ? ZedGraph.DateUnit.Month : ZedGraph.DateUnit.Day;
            Refresh();
        }

        /// <summary>The X labels' date format ("yyyy-MM-dd" and the like).</summary>
        public void DateFormat(GraphPane pane, string format)
        {
            if (string.IsNullOrEmpty(format)) return;
            pane.XAxis.Scale.Format = format.Replace("/", "-");
        }

        /// <summary>The font of a text of the pane: "title", "legend", "x", "y", "yright" or "source".</summary>
        public void SetFont(GraphPane pane, string text, string family, float size, bool bold, bool italic, bool underline,
            Color fontColor, Color fillColor, bool isUpdate)
        {
            var spec = new ZedGraph.FontSpec(family, size, fontColor, bold, italic, underline);
            spec.Border.IsVisible = false;
            spec.Fill = new ZedGraph.Fill(fillColor);
            spec.Fill.IsVisible = fillColor != Color.Empty && fillColor.A > 0;
            switch ((text ?? string.Empty).ToLowerInvariant())
            {
                case "title": pane.Title.FontSpec = spec; break;
                case "legend": pane.Legend.FontSpec = spec; break;
                case "x": pane.XAxis.Scale.FontSpec = spec; break;
                case "yright": pane.Y2Axis.Scale.FontSpec = spec; break;
                case "source": pane.XAxis.Title.FontSpec = spec; break;
                default: pane.YAxis.Scale.FontSpec = spec; break;
            }
            if (isUpdate) Refresh();
        }

        /// <summary>Puts the drawn objects of a saved chart on the pane, with their texts.</summary>
        public void AddGraphObjList(GraphPane pane, List<ArrowObj> arrows, List<BoxObj> boxes, List<string> boxTexts,
            List<LineObj> lines, List<RoundedRectangleObj> roundRects, List<string> roundRectTexts, List<LableObj> labels, List<string> labelTexts)
        {
            ClearGraphObjList(pane);
            if (arrows != null) foreach (var o in arrows) { pane.ArrowObjList.Add(o); pane.GraphObjList.Add(o); }
            if (boxes != null) for (int i = 0; i < boxes.Count; i++) { if (boxTexts != null && i < boxTexts.Count) boxes[i].textBuider = new System.Text.StringBuilder(boxTexts[i]); pane.BoxObjList.Add(boxes[i]); pane.GraphObjList.Add(boxes[i]); }
            if (lines != null) foreach (var o in lines) { pane.LineObjList.Add(o); pane.GraphObjList.Add(o); }
            if (roundRects != null)
                for (int i = 0; i < roundRects.Count; i++)
                {
                    if (roundRectTexts != null && i < roundRectTexts.Count) roundRects[i].textBuider = new System.Text.StringBuilder(roundRectTexts[i]);
                    pane.RoundedRectangleObjList.Add(roundRects[i]);
                    pane.GraphObjList.Add(roundRects[i]);
                }
            if (labels != null)
                for (int i = 0; i < labels.Count; i++)
                {
                    if (labelTexts != null && i < labelTexts.Count) labels[i].textBuider = new System.Text.StringBuilder(labelTexts[i]);
                    pane.LableObjList.Add(labels[i]);
                    pane.GraphObjList.Add(labels[i]);
                }
            pane.SyncGraphObjs();
        }

        public void ClearGraphObjList(GraphPane pane)
        {
            pane.GraphObjList.Clear();
            pane.ArrowObjList.Clear();
            pane.BoxObjList.Clear();
            pane.LineObjList.Clear();
            pane.RoundedRectangleObjList.Clear();
            pane.LableObjList.Clear();
            pane.SyncGraphObjs();
        }

        /// <summary>Adds a shape of the kind asked to the current pane, in its middle, for the user to move.</summary>
        public void DrawCustomerShape(Shape shape)
        {
            GraphPane pane = panes[CurPanelLoc];
            double x0 = pane.XAxis.Scale.Min, x1 = pane.XAxis.Scale.Max, y0 = pane.YAxis.Scale.Min, y1 = pane.YAxis.Scale.Max;
            double cx = (x0 + x1) / 2, cy = (y0 + y1) / 2, w = (x1 - x0) / 5, h = (y1 - y0) / 5;
            GraphObj obj;
            switch (shape)
            {
                case Shape.Rect: var box = new BoxObj(cx - w / 2, cy + h / 2, w, h); pane.BoxObjList.Add(box); obj = box; break;
                case Shape.Radius: var round = new RoundedRectangleObj(cx - w / 2, cy + h / 2, w, h); pane.RoundedRectangleObjList.Add(round); obj = round; break;
                case Shape.Line_Arrow: var arrow = new ArrowObj(cx - w / 2, cy, cx + w / 2, cy); pane.ArrowObjList.Add(arrow); obj = arrow; break;
                case Shape.Line_Hor: var hor = new LineObj(x0, cy, x1, cy); pane.LineObjList.Add(hor); obj = hor; break;
                case Shape.Line_Ver: var ver = new LineObj(cx, y0, cx, y1); pane.LineObjList.Add(ver); obj = ver; break;
                case Shape.Text: var label = new LableObj("文本", cx, cy); pane.LableObjList.Add(label); obj = label; break;
                default: var line = new LineObj(cx - w / 2, cy - h / 2, cx + w / 2, cy + h / 2); pane.LineObjList.Add(line); obj = line; break;
            }
            obj.Focused = true;
            pane.GraphObjList.Add(obj);
            Refresh();
        }

        public Image GetImage()
        {
            return chart.MasterPane.GetImage();
        }

        public void Dispose()
        {
            if (host != null && !host.IsDisposed) host.Controls.Remove(chart);
            chart.Dispose();
        }
    }
}
