// Stand-in for the terminal's EmChart chart library: its enumerations and constants, under the
// names and namespaces the module uses. Drawing is done by ZedGraph (see EmChart.cs).
using System.Drawing;

namespace EmChart
{
    public enum AxisType
    {
        Linear, Log, Exponent, Date, DateAsOrdinal, ByDate, TimeAxis, Text, Category, CATEGORY, Enumerator,
        Ordinal, LinearAsOrdinal, Y, LeftUp, LeftDown, RightUp, RightDown, OneDownUp, OneRightAll, OneRightLeft,
        OneRightOne, OneRightUp, OneRightDown, TwoUp, TwoDown, TwoMore, Na
    }

    public enum LegendPos
    {
        None, Top, TOP, TOP_MIDDLE, Top_Left, top_right, Title_right, Bottom, BottomCenter, Bottom_Center,
        Bottom_Left, Bottom_Right, Left, Right
    }

    public enum PieDataPostion { None, 不显示, Off, Inside, DataInner, LeftUp, Mouse, ShowAll }

    public enum DateUnit { Day, Month, Year }

    public enum TitlePos { none, Top, Center, center, top_Left }

    public enum LineDataTagPosition { Top, Up, Center, CenterDown, Bottom, Inside, Left, Right, RB, MIDDLE, OutRight }

    public enum BarDataTagPostion { Top, Up, ABOVE, Center, Down, TagDown, Bottom, Right, OutRight }
}

namespace EmChart.ChartControl
{
    public enum ChartType
    {
        Line, line, LineChart, SmoothLine, SmoothChart, SmoothChartWithDot, StandardChart, StandardChartWithDot, curve,
        TimeLine, Point, PointLine, PointThread, ScatterChart, CirClePolt, horizontalline, linestacked, linestacked100,
        lineofseason, Area, AreaChart, Area_Line, AreaShadow, MOUNTAIN, areaFillingForPeriod,
        Bar, BAR, Bars, Bars2, BarChart, BarChart3D, Bar3DChart, Column, Column_Percent, ColumnRangeChart, CategoryBar,
        VirticalBar, VirticalStackedBar, SmallBar, MovAvgBar, Histogram, histogram, HOR_Histogram, histogram_hor,
        histogramofseason, BAR_HOR, BarHorizon, BarHorizontal, bar_hor, StackedBar, STACKED_BAR, BAR_STACKED, StackedBarChart,
        PercentBarChart, barstacked, barstacked100, barstacked_hor, barForPeriod, columnline_hor, columnline_vir,
        ComplexBarChart, ComplexBarLineChart, CategoryLine,
        Pie, pie, Pie2d, Pie3d, Pie3DChart, PieChart, PieK, StackedPie, RingChart, ring, Rose,
        CandleStick, Ohlc, Range, Quartile, Position, Contrast, Cross, UnionGraph, Radar, StockRadar, StockRadarOne,
        EconomyRadar, EconomyRadarOne, PointHistogramAccumulate, PointPieAccumulateSeason,
        SeasonBar, SeasonLine, SeasonLineAdd, Season_Month, SEASON_MONTH, SEASON_YEAR, Seasonal_5, Seasonal_6,
        Season_ColumnAndLineChart, Season_ColumnRangeChart, BySeasonRegress, QUARTER, HALFYEAR, KsSeasonChart,
        XjSeasonChart, kSeasonChart, commonSeasonChart,
        SignalCross, SignalCrossOne, SignalLeftRect, SignalLeftRectOne, SignalLeftRectTwo, SignalMainPower,
        SignalMainPowerOne, SignalMainPowerTwo, SignalMainPowerThree, SignalNoRight, SignalNoRightOne, SignalNoRightTwo,
        breaduphawCurve, breaduphawCurveForceSzsh, continuMarzialViewsPeriod, messageNumForPeriod,
        multipShortAirForPeriod, multipShortAirForPeriodForceSketg, multipShortDifForPeriod, multipShortForPeriod,
        novaK120ForWorkDay, novaK80ForWorkDay, timeSharingForPeriod,
        折线图, 面积图, 堆积面积图, 点图, 堆积条形图, 堆积柱状图, 堆积瀑布图, 百分比堆积条形图, 百分比堆积柱状图,
        饼图, 环形图, 玫瑰图, 旭日图, 水波图, 能量土星图,
        折线图1, 折线图2, 平滑折线图1, 平滑折线图2, 柱状图1, 柱状图2, 柱状图3, 条形图1, 条形图2, 条形图3,
        散点图1, 面积图1, 面积图2, 饼状图1, 饼状图2, 季节性表格1, 季节性表格2
    }

    /// <summary>A pane of the macro chart; the several names callers give one pane share its value.</summary>
    public enum PanelLoc
    {
        Main, None = Main, Single = Main, SingleChart = Main, OnlyOne = Main, Title = Main, CENTER = Main, kSigleChart = Main,
        Up, UP = Up, UpPanel = Up, UpSide = Up, kUp = Up,
        Down, DOWN = Down, DownPanel = Down, DownSide = Down, kDown = Down,
        Left, LEFT = Left, LeftSide = Left, kLeft = Left,
        Right, RIGHT = Right, RightSide = Right, kRight = Right,
        UpLeft, UPLEFT = UpLeft, UpLeftSide = UpLeft, LeftTop = UpLeft, kUpLeft = UpLeft,
        UpRight, UPRIGHT = UpRight, UpRightSide = UpRight, RightTop = UpRight, kUpRight = UpRight,
        DownLeft, DOWNLEFT = DownLeft, DownLeftSide = DownLeft, LeftBottom = DownLeft, kDownLeft = DownLeft,
        DownRight, DOWNRIGHT = DownRight, DownRightSide = DownRight, RightBottom = DownRight, kDownRight = DownRight
    }

    public enum ShowDataType
    {
        Normal, Chart, All, Total, Sigle, FIRST, SECOND, THIRD, Historical, TimeSeries, UseDate, kDay, WindF9,
        IndicatorArea, Cross, CrossData, CrossIndiator, CrossIndiatorSet, CrossPnael, CROSSSINGTCU
    }

    public enum Source
    {
        Normal, main, Web, Client, Static, Dynamic, Quote, Result, Developer, Datacenter, DataCenter_Macro, Macro,
        Macroeconomics, MacroLblLq, AllData, CUSTOM, Cogency, Cross, CrossData, CrossIndiatorSet, G3, I9_FC, Resaerch,
        SCObject, WindF9, WindIndicator, ZJK, ifind, kForecast
    }

    public enum SymbolType { none, Circle, Cross, Diamond, Rectangle }

    public enum SeriesInfoSeasonType { Y, S, M, W, N, Season1, Season2 }

    public enum BarBase { X, Y }

    public enum BarType { commonBar, multipShort, multipShortAir }

    public enum LineType { Normal, Stack, Curve }

    public enum PieLabelType { TagType }

    public static class ConstValue
    {
        /// <summary>The colour of the axes' base lines.</summary>
        public static readonly Color BaseLineColor = Color.FromArgb(191, 191, 191);
    }
}

namespace EmChart.Graph.CustomerShape
{
    /// <summary>The shapes a user draws on a chart.</summary>
    public enum Shape { Text, Rect, Radius, Line_Normal, Line_Arrow, Line_Hor, Line_Ver }
}
