// Stand-in for the terminal's EmChart chart library: a chart pane (GraphPane, a ZedGraph pane with
// the vendor's extra state), an axis view (Axis), the control that hosts panes (ZedGraphControl)
// and the description of one series (SeriesInfo).
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using EmChart.Graph;

namespace EmChart
{
    /// <summary>An axis of a pane, seen through the vendor's base type.</summary>
    public class Axis
    {
        private readonly ZedGraph.Axis axis;

        private Axis(ZedGraph.Axis axis)
        {
            this.axis = axis;
        }

        public static explicit operator Axis(ZedGraph.XAxis axis) { return new Axis(axis); }
        public static explicit operator Axis(ZedGraph.YAxis axis) { return new Axis(axis); }
        public static explicit operator Axis(ZedGraph.Y2Axis axis) { return new Axis(axis); }

        public ZedGraph.MajorGrid MajorGrid { get { return axis.MajorGrid; } }
        public ZedGraph.Scale Scale { get { return axis.Scale; } }
    }
}

namespace EmChart.ChartControl
{
    /// <summary>How bars of a pane are laid out.</summary>
    public class BarSettings
    {
        private readonly ZedGraph.BarSettings settings;
        private BarType type;

        internal BarSettings(ZedGraph.BarSettings settings)
        {
            this.settings = settings;
        }

        public BarBase Base
        {
            get { return settings.Base == ZedGraph.BarBase.Y ? BarBase.Y : BarBase.X; }
            set { settings.Base = value == BarBase.Y ? ZedGraph.BarBase.Y : ZedGraph.BarBase.X; }
        }

        /// <summary>Side by side for common bars, stacked for the multi-short kinds.</summary>
        public BarType Type
        {
            get { return type; }
            set
            {
                type = value;
                settings.Type = value == BarType.commonBar ? ZedGraph.BarType.Cluster : ZedGraph.BarType.Stack;
            }
        }
    }

    public class GraphPane : ZedGraph.GraphPane
    {
        private BarSettings barSettings;

        public GraphPane() : base(new RectangleF(0, 0, 400, 300), string.Empty, string.Empty, string.Empty)
        {
            SeasonDataRowDict = new Dictionary<string, List<DataRow>>();
            GraphObjList = new List<GraphObj>();
            ArrowObjList = new List<ArrowObj>();
            BoxObjList = new List<BoxObj>();
            LineObjList = new List<LineObj>();
            RoundedRectangleObjList = new List<RoundedRectangleObj>();
            LableObjList = new List<LableObj>();
            CrossShowLabelList = new Dictionary<string, bool>();
        }

        public new BarSettings BarSettings
        {
            get { return barSettings ?? (barSettings = new BarSettings(base.BarSettings)); }
        }

        public new LineType LineType
        {
            get { return base.LineType == ZedGraph.LineType.Stack ? LineType.Stack : LineType.Normal; }
            set { base.LineType = value == LineType.Stack ? ZedGraph.LineType.Stack : ZedGraph.LineType.Normal; }
        }

        /// <summary>The objects the user drew on the pane; drawn by ZedGraph after SyncGraphObjs.</summary>
        public new List<GraphObj> GraphObjList { get; private set; }
        public List<ArrowObj> ArrowObjList { get; set; }
        public List<BoxObj> BoxObjList { get; set; }
        public List<LineObj> LineObjList { get; set; }
        public List<RoundedRectangleObj> RoundedRectangleObjList { get; set; }
        public List<LableObj> LableObjList { get; set; }

        /// <summary>The rows of each seasonal series, by series id.</summary>
        public Dictionary<string, List<DataRow>> SeasonDataRowDict { get; set; }
        public DataTable CrossDataTable { get; set; }
        public Dictionary<string, bool> CrossShowLabelList { get; set; }
        public ShowDataType ShowDataType { get; set; }
        public bool isQuartile { get; set; }
        public bool isShowQuartile { get; set; }

        /// <summary>The most points any curve of the pane holds.</summary>
        public int CurDrawPointCount()
        {
            int count = 0;
            foreach (ZedGraph.CurveItem curve in CurveList) count = Math.Max(count, curve.NPts);
            return count;
        }

        private readonly List<ZedGraph.GraphObj> synced = new List<ZedGraph.GraphObj>();

        /// <summary>Hands the user's drawn objects to ZedGraph, in place of those handed before.</summary>
        public void SyncGraphObjs()
        {
            foreach (ZedGraph.GraphObj obj in synced) base.GraphObjList.Remove(obj);
            synced.Clear();
            foreach (GraphObj obj in GraphObjList)
            {
                base.GraphObjList.Add(obj.Zed);
                synced.Add(obj.Zed);
            }
        }
    }

    /// <summary>The control that shows a chart's panes.</summary>
    public class ZedGraphControl : ZedGraph.ZedGraphControl
    {
        /// <summary>Where the second pane of a double chart stands.</summary>
        public enum GraphPanePostion { main, left, up, upLeft }

        /// <summary>No zoom or pan by dragging: ZedGraph draws its zoom frame with gdi32's CreatePen, which Mono has not.</summary>
        public ZedGraphControl()
        {
            IsEnableHZoom = IsEnableVZoom = IsEnableHPan = IsEnableVPan = false;
        }
    }

    /// <summary>One series of a chart: which column it draws, how, and where.</summary>
    public class SeriesInfo
    {
        public SeriesInfo()
        {
            Visible = true;
            LineWidth = 1.5f;
            DashStyle = DashStyle.Solid;
            DataTagFontSpec = new ZedGraph.FontSpec("宋体", 9, Color.Black, false, false, false);
            DataTagFontSpec.Border.IsVisible = false;
            DataTagFontSpec.Fill.IsVisible = false;
        }

        public string Id { get; set; }
        /// <summary>The column of the chart's table the series draws.</summary>
        public string FiledName { get; set; }
        public string YFileName { get; set; }
        public string LegendName { get; set; }
        public string LegendTitle { get; set; }
        public string IndicatorName { get; set; }
        public string Unit { get; set; }
        public int Index { get; set; }
        public bool Visible { get; set; }
        public ChartType ChartType { get; set; }
        public bool IsY2Axis { get; set; }
        public Color Color { get; set; }
        public Color FillColor { get; set; }
        public bool IsFill { get; set; }
        public float LineWidth { get; set; }
        public DashStyle DashStyle { get; set; }
        public float DashOn { get; set; }
        public float DashOff { get; set; }
        public SymbolType SymbolType { get; set; }
        public bool IsSymbolFill { get; set; }
        public bool IsShowDataTag { get; set; }
        public bool IsShowOnlyMaxMin { get; set; }
        public ZedGraph.FontSpec DataTagFontSpec { get; set; }
        public LineDataTagPosition LineTagPosition { get; set; }
        public BarDataTagPostion BarDataTagPosition { get; set; }
        public PieDataPostion PieTagPostion { get; set; }
        public bool BarBorderVisible { get; set; }
        public SeriesInfoSeasonType SeasonType { get; set; }
        public List<PointF> _PointList { get; set; }
        /// <summary>For an AreaShadow series: the brush and the first and last row shaded.</summary>
        public Brush AreaShadowBrush { get; set; }
        public int AreaShadowsStartIndex { get; set; }
        public int AreaShadowsEndIndex { get; set; }
        public bool IsHasBar { get; set; }

        public void SetDataTagFont(string family, float size, bool bold, bool italic, bool underline, Color fontColor, Color fillColor)
        {
            DataTagFontSpec.Family = family;
            DataTagFontSpec.Size = size;
            DataTagFontSpec.IsBold = bold;
            DataTagFontSpec.IsItalic = italic;
            DataTagFontSpec.IsUnderline = underline;
            DataTagFontSpec.FontColor = fontColor;
            DataTagFontSpec.Fill = new ZedGraph.Fill(fillColor);
            DataTagFontSpec.Fill.IsVisible = fillColor != Color.Empty && fillColor.A > 0;
        }

        /// <summary>Takes every setting of the other series.</summary>
        public void Copy(SeriesInfo other)
        {
            foreach (var property in typeof(SeriesInfo).GetProperties())
                if (property.CanWrite) property.SetValue(this, property.GetValue(other, null), null);
            DataTagFontSpec = other.DataTagFontSpec == null ? null : other.DataTagFontSpec.Clone();
        }
    }
}
