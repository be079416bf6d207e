// Stands in for Spire.Xls pictures, charts and chart parts. Pictures keep their image and place;
// charts and their formatting keep every value set on them (nothing is drawn). A library interface
// the add-in names and that one class implements is that class here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Spire.Xls.Charts;
using Spire.Xls.Core.Spreadsheet.Charts;

namespace Spire.Xls
{
    public interface IPictureShape { }

    public class ExcelPicture : IPictureShape
    {
        internal byte[] Data;
        public Image Picture { get; internal set; }
        public int TopRow { get; set; }
        public int LeftColumn { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class PicturesCollection : CollectionBase<ExcelPicture>
    {
        /// <summary>
        /// Adds the image read from stream at (topRow, leftColumn), shown at the given percentages
        /// of its own size.
        /// </summary>
        public ExcelPicture Add(int topRow, int leftColumn, Stream stream, int scaleWidth, int scaleHeight)
        {
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                var data = ms.ToArray();
                var image = Image.FromStream(new MemoryStream(data));
                var picture = new ExcelPicture
                {
                    Data = data,
                    Picture = image,
                    TopRow = topRow,
                    LeftColumn = leftColumn,
                    Width = image.Width * scaleWidth / 100,
                    Height = image.Height * scaleHeight / 100
                };
                InnerList.Add(picture);
                return picture;
            }
        }
    }

    public class IChartSerie
    {
        public ExcelChartType SerieType { get; set; }
        public string Name { get; set; }
        public CellRange CategoryLabels { get; set; }
        public CellRange Values { get; set; }
        public bool UsePrimaryAxis { get; set; } = true;
    }

    public class ChartSerie : IChartSerie { }

    public class ChartSeries : CollectionBase<IChartSerie>
    {
        public ChartSerie Add()
        {
            var serie = new ChartSerie();
            InnerList.Add(serie);
            return serie;
        }

        public void Clear() => InnerList.Clear();
    }

    public class LineProperties
    {
        public ChartLinePatternType Pattern { get; set; }
    }

    public class ShapeFill
    {
        public ShapeFillType FillType { get; set; }
    }

    public class ChartPlotArea
    {
        public ShapeFill Fill { get; } = new ShapeFill();
        public Color ForeGroundColor { get; set; }
        public LineProperties LineProperties { get; } = new LineProperties();
    }

    public class ChartGridLines
    {
        public LineProperties LineProperties { get; } = new LineProperties();
    }

    public class ChartValueAxis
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
        public ChartGridLines MajorGridLines { get; } = new ChartGridLines();
    }

    public class ChartTextArea
    {
        public string FontName { get; set; } = "Calibri";
        public double Size { get; set; } = 10;
    }

    public class ChartLegend
    {
        public ChartTextArea TextArea { get; } = new ChartTextArea();
        public object FrameFormat { get; } = new XlsChartFrameFormat();
        public LegendPositionType Position { get; set; } = LegendPositionType.Right;
        public int Height { get; set; }
        public int Width { get; set; }
    }

    public class ChartTextBoxes
    {
        private readonly List<XlsTextBoxShape> _items = new List<XlsTextBoxShape>();

        public int Count => _items.Count;

        public object this[int index] => _items[index];

        public object AddTextBox(int row, int column, int height, int width)
        {
            // The row, column, height and width arguments are ignored, so the box keeps zero
            // offsets and an empty Coordinates2007; Spire.Xls places the text box at that cell
            // with that size.
            var box = new XlsTextBoxShape();
            _items.Add(box);
            return box;
        }
    }

    public class Chart
    {
        internal Worksheet Sheet;

        public int Width { get; set; } = 480;
        public int Height { get; set; } = 288;
        public int TopRow { get; set; } = 1;
        public int BottomRow { get; set; } = 20;
        public int LeftColumn { get; set; } = 1;
        public string ChartTitle { get; set; }
        public bool HasChartTitle { get; set; }
        public bool HasChartArea { get; set; } = true;
        public bool HasLegend { get; set; } = true;
        public bool SeriesDataFromRange { get; set; }
        public CellRange DataRange { get; set; }
        public ChartPlotEmptyType DisplayBlanksAs { get; set; }
        public ChartSeries Series { get; private set; } = new ChartSeries();
        public ChartTextBoxes TextBoxes { get; } = new ChartTextBoxes();
        public ChartLegend Legend { get; } = new ChartLegend();
        public ChartPlotArea PlotArea { get; } = new ChartPlotArea();
        public ChartArea ChartArea { get; } = new ChartArea();
        public ChartValueAxis PrimaryValueAxis { get; } = new ChartValueAxis();

        /// <summary>
        /// A copy of this chart for another sheet: places, titles and series (ranges moved to
        /// that sheet at the same addresses).
        /// </summary>
        public object Clone(Worksheet worksheet)
        {
            // MemberwiseClone leaves the copy sharing the original's Legend, PlotArea, ChartArea,
            // PrimaryValueAxis and TextBoxes objects, so formatting set on either chart shows on
            // both; only Series and DataRange are rebuilt for the new sheet. A Spire.Xls clone
            // gets parts of its own.
            var copy = (Chart)MemberwiseClone();
            copy.Sheet = worksheet;
            var series = new ChartSeries();
            foreach (var s in Series)
            {
                var n = series.Add();
                n.Name = s.Name;
                n.SerieType = s.SerieType;
                n.UsePrimaryAxis = s.UsePrimaryAxis;
                n.Values = s.Values == null ? null : worksheet.ParseRange(s.Values.RangeAddressLocal);
                n.CategoryLabels = s.CategoryLabels == null ? null : worksheet.ParseRange(s.CategoryLabels.RangeAddressLocal);
            }
            copy.Series = series;
            copy.DataRange = DataRange == null ? null : worksheet.ParseRange(DataRange.RangeAddressLocal);
            return copy;
        }
    }

    public class ChartsCollection : CollectionBase<Chart>
    {
        private readonly Worksheet _sheet;

        internal ChartsCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public Chart Add()
        {
            return Add(new Chart());
        }

        public Chart Add(Chart chart)
        {
            chart.Sheet = _sheet;
            InnerList.Add(chart);
            return chart;
        }
    }

    public class IShapeLineFormat
    {
        public double Weight { get; set; } = 0.75;
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public ExcelColors ForeKnownColor { get; set; }
        public ExcelColors BackKnownColor { get; set; }
        public ShapeArrowStyleType BeginArrowHeadStyle { get; set; }
        public ShapeArrowStyleType EndArrowHeadStyle { get; set; }
        public ShapeArrowLengthType BeginArrowheadLength { get; set; }
        public ShapeArrowLengthType EndArrowheadLength { get; set; }
        public ShapeArrowWidthType BeginArrowheadWidth { get; set; }
        public ShapeArrowWidthType EndArrowheadWidth { get; set; }
        public ShapeDashLineStyleType DashStyle { get; set; }
        public ShapeLineStyleType Style { get; set; }
        public double Transparency { get; set; }
        public bool Visible { get; set; } = true;
        public GradientPatternType Pattern { get; set; }
        public bool HasPattern { get; set; }
    }

    public class ITextFrame
    {
        public bool AutoSize { get; set; }
        public bool IsAutoMargin { get; set; } = true;
        public double LeftMarginPt { get; set; } = 7.2;
        public double RightMarginPt { get; set; } = 7.2;
        public double TopMarginPt { get; set; } = 3.6;
        public double BottomMarginPt { get; set; } = 3.6;
    }

    public class IFormat3D
    {
        public XLSXChartBevelType BevelTopType { get; set; }
        public XLSXChartBevelType BevelBottomType { get; set; }
        public XLSXChartMaterialType MaterialType { get; set; }
        public XLSXChartLightingType LightingType { get; set; }
        public double BevelTopWidth { get; set; }
        public double BevelTopHeight { get; set; }
        public double BevelBottomWidth { get; set; }
        public double BevelBottomHeight { get; set; }
        public double ContourWidth { get; set; }
        public double ExtrusionHeight { get; set; }
        public Color ContourColor { get; set; }
        public Color ExtrusionColor { get; set; }
        public double LightingAngle { get; set; }
    }

    public class XlsTextBoxShape
    {
        public Rectangle Coordinates2007 { get; set; }
        public int TopRowOffset { get; set; }
        public int BottomRowOffset { get; set; }
        public int LeftColumnOffset { get; set; }
        public int RightColumnOffset { get; set; }
        public string Text { get; set; }
        public int TextRotation { get; set; }
        public string AlternativeText { get; set; }
        public string HtmlString { get; set; }
        public HorizontalAlignType HAlignment { get; set; }
        public VerticalAlignType VAlignment { get; set; }
        public bool IsTextLocked { get; set; }
        public bool IsLockAspectRatio { get; set; }
        public ShapeFill Fill { get; } = new ShapeFill();
        public IShapeLineFormat Line { get; } = new IShapeLineFormat();
        public ITextFrame TextFrame { get; } = new ITextFrame();
        public IFormat3D ThreeD { get; } = new IFormat3D();
    }
}

namespace Spire.Xls.Charts
{
    public class ChartArea
    {
        public System.Drawing.Color BackGroundColor { get; set; }
        public System.Drawing.Color ForeGroundColor { get; set; }
    }
}

namespace Spire.Xls.Core.Spreadsheet.Charts
{
    public class XlsChartFrameFormat
    {
        public System.Drawing.Color BackGroundColor { get; set; }
        public System.Drawing.Color ForeGroundColor { get; set; }
    }
}
