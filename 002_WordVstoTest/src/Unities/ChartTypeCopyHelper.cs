/*
 * Captures the size, title, series, legend, plot area, value axis and text boxes of a Spire.Xls
 * chart into plain properties, then writes them onto another chart whose data may be shifted.
 * PreSave reads a source chart. SetOffset can move every series' data references by a row and
 * column count. SetType clears the target chart's series, rebuilds them from the cached addresses
 * resolved against a given worksheet, and reapplies the cached styling. The axis, line, text-frame
 * and 3-D classes below each pair a read step with a write step that moves the same values.
 * PreSave must run before SetType on an instance, because LegendInfo is created only in PreSave.
 */
using Spire.Xls;
using Spire.Xls.Core.Spreadsheet.Charts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WordVstoTest.Unities
{
    public class ChartTypeCopyHelper
    {
        public List<ChartSeriesInfo> ChartSeriesInfos { get; set; } = new List<ChartSeriesInfo>();
        public int ChartWidth { get; set; }

        public int ChartHeight { get; set; }
        public string ChartName { get; set; }
        /// <summary>
        /// Each entry keeps a reference to the source text box shape, not just copied values.
        /// SetType reads the text, offsets and alignment from that shape when it runs.
        /// </summary>
        public List<TextBoxInfo> TextBoxes = new List<TextBoxInfo>();
        public string LocalRange { get; set; }
        public bool SeriesDataFromRange { get; set; }
        public bool HasChartTitle { get; set; }
        public bool HasChartArea { get; set; }
        public ShapeFillType ShapeFillType { get; set; }

        public bool HasLegend { get; set; }

        public LegendPositionType LegendPositionType { get; set; }

        public int LegendHeight { get; set; }
        public int LegendWidth { get; set; }

        public string FontName { get; set; }

        public double FontSize { get; set; }

        public ChartAreaInfo ChartAreaInfo { get; set; }
        public ChartPrimaryValueAxis ChartPrimaryValueAxis { get; set; } = new ChartPrimaryValueAxis();
        public ChartPlotEmptyType ChartPlotEmptyType { get; set; }

        public FillInfo LegendInfo { get; set; }

        public Color PlotAreaForeGroundColor { get; set; }

        public ChartLinePatternType ChartLinePatternType { get; set; }

        /// <summary>
        /// Runs the getter and swallows any exception, returning default(T) instead. For example,
        /// it returns 0 for Width or false for HasLegend when the property cannot be read. SetType
        /// treats a width or height of 0 as "leave unchanged".
        /// </summary>
        public T GetValue<T>(Func<Chart, T> getValue, Chart chart)
        {
            try
            {
                return getValue(chart);
            }
            catch (Exception ex)
            {
            }
            return default(T);
        }
        /// <summary>
        /// Series are cleared first, so a repeat call replaces them. Width, height and title are
        /// read through GetValue inside WordHelper.TryActionOnce. The plot-area, legend and axis
        /// reads are direct, so any exception they raise propagates out of this method.
        /// </summary>
        public void PreSave(Chart item)
        {
            WordHelper.TryActionOnce(() =>
            {
                //获取图表长宽
                ChartWidth = GetValue(x => x.Width, item);
            });
            WordHelper.TryActionOnce(() =>
            {
                ChartHeight = GetValue(x => x.Height, item);
            });
            WordHelper.TryActionOnce(() =>
            {
                ChartName = GetValue(x => x.ChartTitle, item);
            });
            ChartSeriesInfos.Clear();
            ShapeFillType = item.PlotArea.Fill.FillType;
            PlotAreaForeGroundColor = item.PlotArea.ForeGroundColor;
            ChartLinePatternType = item.PlotArea.LineProperties.Pattern;
            HasLegend = GetValue(x => x.HasLegend, item);
            HasChartTitle = item.HasChartTitle;
            HasChartArea = GetValue(x => x.HasChartArea, item);
            LegendPositionType = item.Legend.Position;
            LegendHeight = item.Legend.Height;
            LegendWidth = item.Legend.Width;
            // ChartAreaInfo is created only when the chart reports a chart area. Otherwise it
            // keeps its previous value, which is null on a fresh instance, and SetType then skips
            // the chart-area step.
            if (HasChartArea)
            {
                ChartAreaInfo = new ChartAreaInfo();
                ChartAreaInfo.CopyFrom(item.ChartArea);
            }
            //缓存系列
            foreach (IChartSerie chartSerie in item.Series)
            {
                ChartSeriesInfos.Add(new ChartSeriesInfo()
                {
                    ChartType = chartSerie.SerieType,
                    Name = chartSerie.Name,
                    LabelRange = chartSerie.CategoryLabels?.RangeAddressLocal,
                    ValueRange = chartSerie.Values.RangeAddressLocal,
                    UsePrimaryAxis = chartSerie.UsePrimaryAxis
                });
            }

            //缓存形状
            if (item.TextBoxes.Count > 0)
            {
                for (int i = 0; i < item.TextBoxes.Count; i++)
                {
                    // The cast throws InvalidCastException if a text box is not an
                    // XlsTextBoxShape.
                    var textBox = (XlsTextBoxShape)item.TextBoxes[i];
                    TextBoxes.Add(new TextBoxInfo(textBox));
                }
            }
            LocalRange = item.DataRange.RangeAddressLocal;
            SeriesDataFromRange = item.SeriesDataFromRange;
            FontName = item.Legend.TextArea.FontName;
            FontSize = item.Legend.TextArea.Size;
            ChartPrimaryValueAxis.InitFromChart(item);
            ChartPlotEmptyType = item.DisplayBlanksAs;

            LegendInfo = new FillInfo();
            // The "as" cast yields null instead of throwing when the legend frame is not an
            // XlsChartFrameFormat.
            LegendInfo.CopyFrom(item.Legend.FrameFormat as XlsChartFrameFormat);
        }

        /// <summary>
        /// 修改图表数据来源
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public void SetOffset(int row, int column)
        {
            // Nothing moves yet. The same row and column shift is stored on every cached series
            // and is applied later, when GetRange resolves addresses during SetType. A second call
            // replaces the previous shift rather than adding to it.
            ChartSeriesInfos.ForEach((info) =>
            {
                info.OffSetRow = row;
                info.OffSetColumn = column;
            });
        }

        /// <summary>
        /// Writes the snapshot onto the target chart. The worksheet is where series addresses are
        /// resolved, after each series' offset is applied.
        /// </summary>
        public void SetType(Chart item, Worksheet worksheet)
        {
            #region 图表相关属性设置
            // A size of zero (the GetValue fallback) or a negative size leaves the target chart's
            // own width or height unchanged.
            if (this.ChartWidth > 0)
            {
                item.Width = this.ChartWidth;
            }
            if (this.ChartHeight > 0)
            {
                item.Height = this.ChartHeight;
            }
            item.HasChartTitle = HasChartTitle;
            item.HasChartArea = HasChartArea;
            // The title text is written only when the source had a title and its text was
            // non-empty. In every other case the title is set to an empty string.
            if (!string.IsNullOrEmpty(ChartName) && HasChartTitle)
            {
                item.ChartTitle = ChartName;
            }
            else
            {
                item.ChartTitle = string.Empty;
            }
            #endregion
            #region 图表数据
            // Existing series on the target are removed, so the rebuilt list matches the cached
            // list one for one and in the same order.
            item.Series.Clear();
            // Maps each cached info to the series made from it. ChartSeriesInfo does not override
            // equality, so keys compare by reference, and two infos with identical values still
            // get separate entries.
            var seriesDic = new Dictionary<ChartSeriesInfo, ChartSerie>();
            ChartSeriesInfos.ForEach((ChartSeriesInfo info) =>
            {
                var serie = item.Series.Add();
                seriesDic.Add(info, serie);
                serie.Name = info.Name;
                Spire.Xls.CellRange range = null;
                range = info.GetLabelRange(worksheet);
                // An empty or null address gives a null range, which is skipped rather than
                // assigned. That part of the new series is then left as the library created it.
                if (range != null)
                {
                    serie.CategoryLabels = range;
                }
                range = info.GetValueRange(worksheet);
                if (range != null)
                {
                    serie.Values = range;
                }
                serie.SerieType = info.ChartType;

            });

            // UsePrimaryAxis is applied in a second pass, after every series has been added and
            // given its type.
            foreach (var seriesPair in seriesDic)
            {
                seriesPair.Value.UsePrimaryAxis = seriesPair.Key.UsePrimaryAxis;
            }
            seriesDic.Clear();

            if (TextBoxes.Count > 0)
            {
                //添加文本框
                TextBoxes.ToList().ForEach((textboxInfo) =>
                {
                    XlsTextBoxShape textboxLinkShape = textboxInfo.TextBoxLinkShape;
                    // The new box starts at placeholder values of 1, 1, 1, 1. It is then
                    // positioned by copying the source shape's coordinates and its row and column
                    // offsets.
                    var textBox = (XlsTextBoxShape)item.TextBoxes.AddTextBox(1, 1, 1, 1);
                    textBox.Coordinates2007 = textboxLinkShape.Coordinates2007;
                    textBox.BottomRowOffset = textboxLinkShape.BottomRowOffset;
                    textBox.TopRowOffset = textboxLinkShape.TopRowOffset;
                    textBox.LeftColumnOffset = textboxLinkShape.LeftColumnOffset;
                    textBox.RightColumnOffset = textboxLinkShape.RightColumnOffset;
                    textBox.Text = textboxLinkShape.Text;
                    textBox.TextRotation = textboxLinkShape.TextRotation;
                    textBox.AlternativeText = textboxLinkShape.AlternativeText;
                    textBox.HtmlString = textboxLinkShape.HtmlString;
                    textBox.HAlignment = textboxLinkShape.HAlignment;
                    textBox.Fill.FillType = textboxLinkShape.Fill.FillType;
                    textBox.VAlignment = textboxLinkShape.VAlignment;
                    textBox.IsTextLocked = textboxLinkShape.IsTextLocked;
                    textBox.IsLockAspectRatio = textboxLinkShape.IsLockAspectRatio;

                    //设置Line
                    textboxInfo.TextBoxLineInfo.SetToLine(textBox.Line);
                    //设置文本框布局
                    textboxInfo.TextFrameInfo.SetTo(textBox.TextFrame);
                    //设置样式
                    textboxInfo.Format3DInfo.SetTo(textBox.ThreeD);
                });
            }
            #endregion

            #region 背景色

            item.PlotArea.Fill.FillType = this.ShapeFillType;
            item.PlotArea.ForeGroundColor = this.PlotAreaForeGroundColor;
            item.PlotArea.LineProperties.Pattern = this.ChartLinePatternType;
            item.Legend.Height = this.LegendHeight;
            item.Legend.Width = this.LegendWidth;
            item.Legend.Position = this.LegendPositionType;
            item.Legend.TextArea.FontName = FontName;
            item.Legend.TextArea.Size = FontSize;

            item.HasLegend = this.HasLegend;

            // Axis bounds are written only when positive; see SetToChart.
            ChartPrimaryValueAxis.SetToChart(item);

            if (ChartAreaInfo != null)
            {
                ChartAreaInfo.SetTo(item.ChartArea);
            }
            item.DisplayBlanksAs = ChartPlotEmptyType;
            // LegendInfo exists only after PreSave has run on this instance. The frame format is
            // cast with "as", the same way PreSave reads it.
            LegendInfo.SetTo((item.Legend.FrameFormat as XlsChartFrameFormat));
            #endregion
        }
    }

    /// <summary>
    /// Cached description of one series: its addresses as strings, plus a row and column shift
    /// applied when they are turned back into ranges.
    /// </summary>
    public class ChartSeriesInfo
    {
        public string LabelRange { get; set; }
        public string ValueRange { get; set; }
        public ExcelChartType ChartType { get; set; }
        public string Name { get; set; }
        public bool Visable { get; set; }
        public bool UsePrimaryAxis { get; set; }

        public int OffSetRow { get; set; }
        public int OffSetColumn { get; set; }

        public CellRange GetLabelRange(Worksheet worksheet)
        {
            return GetRange(LabelRange, worksheet);
        }
        public CellRange GetValueRange(Worksheet worksheet)
        {
            return GetRange(ValueRange, worksheet);
        }

        /// <summary>
        /// Turns a comma-separated address list into one range. Each part is resolved on the
        /// worksheet, its first and last row and column are shifted by OffSetRow and OffSetColumn,
        /// and the parts are joined. Example: "A2:A5" with OffSetRow 3 and OffSetColumn 1 is row 2
        /// to 5 in column 1, and becomes row 5 to 8 in column 2, which is B5:B8. Null or empty
        /// input returns null.
        /// </summary>
        private CellRange GetRange(string range, Worksheet worksheet)
        {
            CellRange cellRange = null;
            if (string.IsNullOrEmpty(range))
            {
                return null;
            }
            string[] labels = range.Split(new char[] { ',' });
            labels.ToList().ForEach((r) =>
            {
                var area = worksheet.Range[r];
                var limitRange = worksheet.Range[((XlsRange)area).Row + OffSetRow,
                    ((XlsRange)area).Column + OffSetColumn,
                    ((XlsRange)area).LastRow + OffSetRow,
                    ((XlsRange)area).LastColumn + OffSetColumn];
                // The first shifted part becomes the base range, and later parts are attached to
                // it with AddCombinedRange. The returned object is therefore the first part
                // carrying the others.
                if (cellRange == null)
                {
                    cellRange = limitRange;
                }
                else
                {
                    ((XlsRange)cellRange).AddCombinedRange(limitRange);
                }
            });
            return cellRange;
        }

    }
    /// <summary>
    /// Snapshot of the primary value axis: its bounds, order, tick marks, label position, crossing
    /// point and major gridline pattern.
    /// </summary>
    public class ChartPrimaryValueAxis
    {
        public double MajorUnit { get; set; }

        public double MinorUnit { get; set; }

        public double MaxValue { get; set; }

        public double MinValue { get; set; }

        public bool IsReverseOrder { get; set; }

        public TickMarkType MajorTickMark { get; set; }

        public TickMarkType MinorTickMark { get; set; }

        public TickLabelPositionType TickLabelPosition { get; set; }

        public double CrossesAt { get; set; }

        public ChartLinePatternType ChartLinePatternType { get; set; }
        public void InitFromChart(Chart chart)
        {
            MajorUnit = chart.PrimaryValueAxis.MajorUnit;
            MinorUnit = chart.PrimaryValueAxis.MinorUnit;
            MaxValue = chart.PrimaryValueAxis.MaxValue;
            MinValue = chart.PrimaryValueAxis.MinValue;
            IsReverseOrder = chart.PrimaryValueAxis.IsReverseOrder;
            MajorTickMark = chart.PrimaryValueAxis.MajorTickMark;
            MinorTickMark = chart.PrimaryValueAxis.MinorTickMark;
            TickLabelPosition = chart.PrimaryValueAxis.TickLabelPosition;
            CrossesAt = chart.PrimaryValueAxis.CrossesAt;
            ChartLinePatternType = chart.PrimaryValueAxis.MajorGridLines.LineProperties.Pattern;
        }

        public void SetToChart(Chart chart)
        {
            // A maximum or minimum of zero or below is not written, so the target keeps its own
            // bound. For example, a source MinValue of -10 is dropped.
            if (MaxValue > 0)
            {
                chart.PrimaryValueAxis.MaxValue = MaxValue;
            }
            if (MinValue > 0)
            {
                chart.PrimaryValueAxis.MinValue = MinValue;
            }

            chart.PrimaryValueAxis.IsReverseOrder = IsReverseOrder;
            chart.PrimaryValueAxis.MajorTickMark = MajorTickMark;
            chart.PrimaryValueAxis.MinorTickMark = MinorTickMark;
            chart.PrimaryValueAxis.TickLabelPosition = TickLabelPosition;
            // CrossesAt and the gridline pattern are copied unconditionally, unlike the bounds.
            chart.PrimaryValueAxis.CrossesAt = CrossesAt;
            chart.PrimaryValueAxis.MajorGridLines.LineProperties.Pattern = ChartLinePatternType;
        }
    }


    /// <summary>
    /// Pairs a reference to the source text box with value copies of its line, text frame and 3-D
    /// format, all taken in the constructor. Later changes to the source shape reach SetType only
    /// through the referenced shape, not through these copies.
    /// </summary>
    public class TextBoxInfo
    {
        public XlsTextBoxShape TextBoxLinkShape;
        public TextBoxLineInfo TextBoxLineInfo;
        public TextFrameInfo TextFrameInfo;
        public Format3DInfo Format3DInfo;

        public TextBoxInfo(XlsTextBoxShape textBoxLinkShape)
        {
            this.TextBoxLinkShape = textBoxLinkShape;

            this.TextBoxLineInfo = new TextBoxLineInfo();
            TextBoxLineInfo.CopyFrom(textBoxLinkShape.Line);

            TextFrameInfo = new TextFrameInfo();
            TextFrameInfo.CopyFrom(TextBoxLinkShape.TextFrame);

            this.Format3DInfo = new Format3DInfo();
            this.Format3DInfo.CopyFrom(textBoxLinkShape.ThreeD);

        }
    }
    /// <summary>
    /// Value copy of a shape outline: weight, colours, arrowheads, dash, style, transparency,
    /// visibility and pattern. The properties are private, so a copy can only be filled by CopyFrom
    /// and applied by SetToLine, not inspected.
    /// </summary>
    public class TextBoxLineInfo
    {
        private double Weight { get; set; }
        private Color ForeColor { get; set; }
        private Color BackColor { get; set; }
        private ExcelColors ForeKnownColor { get; set; }
        private ExcelColors BackKnownColor { get; set; }
        private ShapeArrowStyleType BeginArrowHeadStyle { get; set; }
        private ShapeArrowStyleType EndArrowHeadStyle { get; set; }
        private ShapeArrowLengthType BeginArrowheadLength { get; set; }
        private ShapeArrowLengthType EndArrowheadLength { get; set; }
        private ShapeArrowWidthType BeginArrowheadWidth { get; set; }
        private ShapeArrowWidthType EndArrowheadWidth { get; set; }
        private ShapeDashLineStyleType DashStyle { get; set; }
        private ShapeLineStyleType Style { get; set; }
        private double Transparency { get; set; }
        private bool Visible { get; set; }
        private GradientPatternType Pattern { get; set; }
        private bool HasPattern { get; set; }
        public void SetToLine(IShapeLineFormat line)
        {
            // Both colour forms are written, the Color values first and then the ExcelColors known
            // colours. Visible is copied as well, so an outline stored as hidden stays hidden on
            // the target.
            line.Weight = Weight;
            line.ForeColor = ForeColor;
            line.BackColor = BackColor;
            line.ForeKnownColor = ForeKnownColor;
            line.BackKnownColor = BackKnownColor;
            line.BeginArrowHeadStyle = BeginArrowHeadStyle;
            line.EndArrowHeadStyle = EndArrowHeadStyle;
            line.BeginArrowheadLength = BeginArrowheadLength;
            line.EndArrowheadLength = EndArrowheadLength;
            line.BeginArrowheadWidth = BeginArrowheadWidth;
            line.EndArrowheadWidth = EndArrowheadWidth;
            line.DashStyle = DashStyle;
            line.Style = Style;
            line.Transparency = Transparency;
            line.Visible = Visible;
            line.Pattern = Pattern;
            line.HasPattern = HasPattern;
        }

        public void CopyFrom(IShapeLineFormat line)
        {
            Weight = line.Weight;
            ForeColor = line.ForeColor;
            BackColor = line.BackColor;
            ForeKnownColor = line.ForeKnownColor;
            BackKnownColor = line.BackKnownColor;
            BeginArrowHeadStyle = line.BeginArrowHeadStyle;
            EndArrowHeadStyle = line.EndArrowHeadStyle;
            BeginArrowheadLength = line.BeginArrowheadLength;
            EndArrowheadLength = line.EndArrowheadLength;
            BeginArrowheadWidth = line.BeginArrowheadWidth;
            EndArrowheadWidth = line.EndArrowheadWidth;
            DashStyle = line.DashStyle;
            Style = line.Style;
            Transparency = line.Transparency;
            Visible = line.Visible;
            Pattern = line.Pattern;
            HasPattern = line.HasPattern;
        }
    }
    /// <summary>
    /// Holds the auto-size flag, auto-margin flag and four margins in points of a text box frame.
    /// </summary>
    public class TextFrameInfo
    {
        private bool AutoSize { get; set; }
        private bool IsAutoMargin { get; set; }
        private double LeftMarginPt { get; set; }
        private double RightMarginPt { get; set; }
        private double TopMarginPt { get; set; }
        private double BottomMarginPt { get; set; }

        public void SetTo(ITextFrame line)
        {
            // All four margins are written even when IsAutoMargin is true.
            line.AutoSize = AutoSize;
            line.IsAutoMargin = IsAutoMargin;
            line.LeftMarginPt = LeftMarginPt;
            line.RightMarginPt = RightMarginPt;
            line.TopMarginPt = TopMarginPt;
            line.BottomMarginPt = BottomMarginPt;
        }

        public void CopyFrom(ITextFrame line)
        {
            AutoSize = line.AutoSize;
            IsAutoMargin = line.IsAutoMargin;
            LeftMarginPt = line.LeftMarginPt;
            RightMarginPt = line.RightMarginPt;
            TopMarginPt = line.TopMarginPt;
            BottomMarginPt = line.BottomMarginPt;
            TopMarginPt = line.TopMarginPt;
        }


    }
    /// <summary>
    /// Value copy of a shape's 3-D format: bevel types and sizes, material, lighting type and
    /// angle, contour and extrusion. CopyFrom reads them and SetTo writes them back property for
    /// property.
    /// </summary>
    public class Format3DInfo
    {
        private XLSXChartBevelType BevelTopType { get; set; }
        private XLSXChartBevelType BevelBottomType { get; set; }
        private XLSXChartMaterialType MaterialType { get; set; }
        private XLSXChartLightingType LightingType { get; set; }
        private double BevelTopWidth { get; set; }
        private double BevelTopHeight { get; set; }
        private double BevelBottomWidth { get; set; }
        private double BevelBottomHeight { get; set; }
        private double ContourWidth { get; set; }
        private double ExtrusionHeight { get; set; }
        private Color ContourColor { get; set; }
        private Color ExtrusionColor { get; set; }
        private double LightingAngle { get; set; }


        public void CopyFrom(IFormat3D format)
        {
            BevelTopType = format.BevelTopType;
            BevelBottomType = format.BevelBottomType;
            MaterialType = format.MaterialType;
            LightingType = format.LightingType;
            BevelTopWidth = format.BevelTopWidth;
            BevelTopHeight = format.BevelTopHeight;
            BevelBottomWidth = format.BevelBottomWidth;
            BevelBottomHeight = format.BevelBottomHeight;
            ContourWidth = format.ContourWidth;
            ExtrusionHeight = format.ExtrusionHeight;
            ContourColor = format.ContourColor;
            ExtrusionColor = format.ExtrusionColor;
            LightingAngle = format.LightingAngle;
        }

        public void SetTo(IFormat3D format)
        {
            format.BevelTopType = BevelTopType;
            format.BevelBottomType = BevelBottomType;
            format.MaterialType = MaterialType;
            format.LightingType = LightingType;
            format.BevelTopWidth = BevelTopWidth;
            format.BevelTopHeight = BevelTopHeight;
            format.BevelBottomWidth = BevelBottomWidth;
            format.BevelBottomHeight = BevelBottomHeight;
            format.ContourWidth = ContourWidth;
            format.ExtrusionHeight = ExtrusionHeight;
            format.ContourColor = ContourColor;
            format.ExtrusionColor = ExtrusionColor;
            format.LightingAngle = LightingAngle;
        }
    }
}
