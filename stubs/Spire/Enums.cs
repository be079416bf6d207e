// Stands in for Spire.Xls enumerations the add-in reads or sets; the stand-in keeps the values,
// it draws nothing.
namespace Spire.Xls
{
    public enum ExcelVersion { Version97to2003, Version2007, Version2010, Version2013, Version2016 }
    /// <summary>
    /// Only some members of each Spire.Xls enumeration are listed here; Spire's own ExcelColors,
    /// for one, names many more colours than these seven.
    /// </summary>
    public enum ExcelColors { Automatic, Black, White, Red, Green, Blue, BlueCustom }
    public enum LineStyleType { None, Thin, Medium, Thick, Dashed, Dotted, Double }
    public enum HorizontalAlignType { General, Left, Center, Right }
    public enum VerticalAlignType { Top, Center, Bottom }
    public enum HyperLinkType { Url, File, Workbook, Unc }
    public enum ExcelChartType { ColumnClustered, ColumnStacked, BarClustered, Line, LineMarkers, Pie, Area, ScatterMarkers }
    public enum ChartPlotEmptyType { NotPlotted, Zero, Interpolated }
    public enum LegendPositionType { Bottom, Corner, Top, Right, Left }
    public enum ShapeFillType { SolidColor, Pattern, Texture, Picture, UnknownGradient, Gradient, NoFill }
    public enum ChartLinePatternType { Solid, Dash, Dot, DashDot, DashDotDot, None }
    public enum TickMarkType { TickMarkNone, TickMarkInside, TickMarkOutside, TickMarkCross }
    public enum TickLabelPositionType { TickLabelPositionNone, TickLabelPositionLow, TickLabelPositionHigh, TickLabelPositionNextToAxis }
    public enum ShapeArrowStyleType { LineNoArrow, LineArrow, LineArrowStealth, LineArrowDiamond, LineArrowOval, LineArrowOpen }
    public enum ShapeArrowLengthType { ArrowHeadShort, ArrowHeadMedium, ArrowHeadLong }
    public enum ShapeArrowWidthType { ArrowHeadNarrow, ArrowHeadMedium, ArrowHeadWide }
    public enum ShapeDashLineStyleType { Solid, Dotted, DottedRound, Dashed, MediumDashed, DashDot }
    public enum ShapeLineStyleType { LineSingle, LineThinThin, LineThinThick, LineThickThin }
    public enum GradientPatternType { PatternNone, Pattern1, Pattern2 }
    public enum XLSXChartBevelType { NoAngle, Angle, ArtDeco, Circle, Convex, CoolSlant, Cross, Divot, HardEdge, RelaxedInset, Riblet, Slope, SoftRound }
    public enum XLSXChartMaterialType { NoMaterial, Matte, Plastic, Metal, WarmMatte, TranslucentPowder, Powder, DarkEdge, SoftEdge, Clear, Flat, SoftMetal }
    public enum XLSXChartLightingType { NoLighting, ThreePoint, Balanced, Soft, Harsh, Flood, Contrasting, Morning, Sunrise, Sunset, Chilly, Freezing, Flat, TwoPoint, Glow, BrightRoom }
}
