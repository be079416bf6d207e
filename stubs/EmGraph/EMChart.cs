// Stand-in for the terminal's EmGraph chart control (EMChart): a chart of a table whose series
// name their X and Y columns, drawn by ZedGraph.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace EmGraph.EMChart
{
    public enum ChartType { Line, BarHorizontal, BarHorizon }

    public class SeriesInfo
    {
        public string LegendName { get; set; }
        public string XAxisFiledName { get; set; }
        public string YAxisFiledName { get; set; }
        public bool Visible { get; set; }
        public ChartType ChartType { get; set; }
    }

    /// <summary>The font of a chart's title: IgnoreScale keeps the font size when the chart is resized.</summary>
    public class TitleFontSpec
    {
        private readonly ZedGraph.GraphPane pane;

        internal TitleFontSpec(ZedGraph.GraphPane pane)
        {
            this.pane = pane;
        }

        public bool IgnoreScale
        {
            get { return !pane.IsFontsScaled; }
            set { pane.IsFontsScaled = !value; }
        }
    }

    /// <summary>The title above a chart.</summary>
    public class ChartTitle
    {
        private readonly ZedGraph.GraphPane pane;

        internal ChartTitle(ZedGraph.GraphPane pane)
        {
            this.pane = pane;
            FontSpec = new TitleFontSpec(pane);
        }

        public bool IsVisible
        {
            get { return pane.Title.IsVisible; }
            set { pane.Title.IsVisible = value; }
        }

        public string Text
        {
            get { return pane.Title.Text; }
            set { pane.Title.Text = value; }
        }

        public TitleFontSpec FontSpec { get; private set; }
    }

    public class EMChart : ZedGraph.ZedGraphControl
    {
        private ChartTitle chartTitle;

        private static readonly Color[] palette =
        {
            Color.FromArgb(51, 102, 204), Color.FromArgb(220, 57, 18), Color.FromArgb(255, 153, 0),
            Color.FromArgb(16, 150, 24), Color.FromArgb(153, 0, 153), Color.FromArgb(0, 153, 198)
        };

        public EMChart()
        {
            GraphPane.Border.IsVisible = false;
            GraphPane.Legend.Position = ZedGraph.LegendPos.Top;
            // No zoom or pan by dragging: ZedGraph draws its zoom frame with gdi32's CreatePen, which Mono has not.
            IsEnableHZoom = IsEnableVZoom = IsEnableHPan = IsEnableVPan = false;
        }

        public List<SeriesInfo> SeriesInfos { get; set; }
        public DataTable DataTable { get; set; }
        public ChartType ChartType { get; set; }
        public ChartTitle ChartTitle { get { return chartTitle ?? (chartTitle = new ChartTitle(GraphPane)); } }
        public bool ifShowSourceFrom { get; set; }
        public bool IsHorizontalBarVisible { get; set; }

        public bool IsBold
        {
            get { return GraphPane.Title.FontSpec.IsBold; }
            set { GraphPane.Title.FontSpec.IsBold = value; }
        }

        public string XAxisColumnName
        {
            get { return GraphPane.XAxis.Title.Text; }
            set { GraphPane.XAxis.Title.Text = value; }
        }

        public string YAxisColumnName
        {
            get { return GraphPane.YAxis.Title.Text; }
            set { GraphPane.YAxis.Title.Text = value; }
        }

        public Image GetImage { get { return GraphPane.GetImage(); } }

        /// <summary>Draws each visible series: the X column as labels, the Y column as values.</summary>
        public void DrawChart(DataTable table)
        {
            DataTable = table;
            ZedGraph.GraphPane pane = GraphPane;
            pane.CurveList.Clear();
            if (table == null || SeriesInfos == null) return;
            bool horizontal = ChartType != ChartType.Line && IsHorizontalBarVisible;
            pane.BarSettings.Base = horizontal ? ZedGraph.BarBase.Y : ZedGraph.BarBase.X;
            ZedGraph.Axis labelAxis = horizontal ? (ZedGraph.Axis)pane.YAxis : pane.XAxis;
            labelAxis.Type = ZedGraph.AxisType.Text;
            var labels = new List<string>();
            int index = 0;
            foreach (SeriesInfo info in SeriesInfos)
            {
                Color color = palette[index++ % palette.Length];
                if (!info.Visible || string.IsNullOrEmpty(info.YAxisFiledName) || !table.Columns.Contains(info.YAxisFiledName)) continue;
                bool hasX = !string.IsNullOrEmpty(info.XAxisFiledName) && table.Columns.Contains(info.XAxisFiledName);
                var points = new ZedGraph.PointPairList();
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    double y;
                    if (!double.TryParse(Convert.ToString(table.Rows[i][info.YAxisFiledName]), out y) || y == double.MinValue || y == double.MaxValue)
                        y = ZedGraph.PointPair.Missing;
                    if (horizontal) points.Add(y, i + 1); else points.Add(i + 1, y);
                    if (labels.Count <= i) labels.Add(hasX ? Convert.ToString(table.Rows[i][info.XAxisFiledName]) : (i + 1).ToString());
                }
                if (info.ChartType == ChartType.Line) pane.AddCurve(info.LegendName, points, color, ZedGraph.SymbolType.None);
                else pane.AddBar(info.LegendName, points, color).Bar.Fill = new ZedGraph.Fill(color);
            }
            labelAxis.Scale.TextLabels = labels.ToArray();
            AxisChange();
            Invalidate();
        }
    }
}
