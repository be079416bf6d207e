/*
 * Builds and drives a chart toolbar painted inside a ChartBase. It has a top row of buttons, one
 * secondary panel at a time (chart type, legend, title, grid lines, text, drawing tools or colour
 * scheme) and several drop-down menus. Top-row clicks go through ButtonToolChanged, which either
 * swaps the panel held in Charts and records it in currentId, opens a menu, or raises an event.
 * Clicks inside panels and menu choices are hit-tested and turned into the public events the host
 * subscribes to. The host pushes state back through SetDefaultInfo, UpdateFontUI,
 * UpdateChartTypeSelectedStatus and the other public setters. OnSizeChanged lays out the top row,
 * the open panel and the return-data button, and Dispose clears all events and menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Base;
using EmChart;
using ChartControl = EmChart.ChartControl;
using System.Windows.Forms;
using Shape = EmChart.Graph.CustomerShape.Shape;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// Toolbar made of ChartPanelButtonChart panels kept in the inherited Charts list.
    /// buttonToolChart is added to Charts once in the constructor and stays there. The other panels
    /// are created up front but are added to and removed from Charts only by ButtonToolChanged, as
    /// the user switches tabs.
    /// </summary>
    public class ChartTool : ChartBase
    {
        /// <summary>
        /// Top row of buttons. Other code reaches its items by position: 0 is the display-layout
        /// button, 8 undo, 9 save, 10 export and 11 fill, so reordering the list in the constructor
        /// moves those menus and labels.
        /// </summary>
        private ChartPanelButtonChart buttonToolChart;
        /// <summary>
        /// Chart-type panel. Its item list depends on the source passed to the constructor, and it
        /// is the only panel whose selection changes are forwarded to the host.
        /// </summary>
        private ChartPanelButtonChart buttonTypeChart;
        private ChartPanelButtonChart legendChart;
        private ChartPanelButtonChart titleChart;
        private ChartPanelButtonChart gridLineChart;
        private ChartPanelButtonChart textChart;
        private ChartPanelButtonChart drawToolChart;
        private ChartPanelButtonChart colorChart;
        /// <summary>
        /// Id of the panel now shown under the top row; panel Ids equal the matching top-row item
        /// Ids. It is null until the first panel is opened, so the first switch finds nothing to
        /// remove.
        /// </summary>
        private string currentId;

        /// <summary>
        /// Drop-down menus. Each is built in the constructor, wired to one private handler below,
        /// and then unsubscribed, disposed and nulled in Dispose.
        /// </summary>
        private Controls.BC.DropContextMenu exportMenu;
        private Controls.BC.DropContextMenu saveModel;
        private Controls.BC.DropContextMenu sigleImageMenu;
        private Controls.BC.DropContextMenu lineWidthMenu;
        private Controls.BC.DropContextMenu lineTypeMenu;

        /// <summary>
        /// Last colour target picked: "chartset-fill", "chartset-line", "textset-fill" or
        /// "textset-color". It is written just before ColorSelected is raised and is sent as that
        /// event's id.
        /// </summary>
        private string colorId;

        /// <summary>
        /// Bounds of the return-data image and of its caption underneath. Both are recomputed in
        /// OnSizeChanged and used for painting, hover testing and click testing; until the first
        /// resize they are empty rectangles.
        /// </summary>
        private Rectangle returnDateRect;
        private Rectangle returnStringRect;
        /// <summary>
        /// Set while the pointer is inside returnDateRect; DrawBackground then outlines the image.
        /// </summary>
        private bool isMouseHover = false;
        /// <summary>
        /// Caption of the current display layout, passed as the third argument to
        /// sigleImageMenu.Show. ResetSigleShowText and SigleImageMenu_SelectedItemChanged keep it
        /// in step with the layout.
        /// </summary>
        private string sigleText;
        /// <summary>
        /// While true, TextChart_FontChanged drops FontChanged notifications. Code that pushes font
        /// state into the text panel and combo boxes uses it so those updates are not reported to
        /// the host as user edits.
        /// </summary>
        private bool isFontTrigger = false;

        /// <summary>
        /// Signature used for panel clicks this class passes on untouched; pid is the Id of the
        /// panel the item belongs to.
        /// </summary>
        public delegate void ButtonClickHander(ChartItem item, string pid);
        /// <summary>
        /// The handler returns a bool. In ButtonTypeChart_ButtonClick only the season branch reads
        /// it, returning at once when it is false.
        /// </summary>
        public delegate bool ChartTypeChangedHandler(ChartControl.ChartType chartType, bool formClick);
        public delegate void ColorSelectedHnadler(string id, Rectangle rect);
        public delegate void DrawCustomerShapeHandler(Shape shapeType);
        public delegate void ExportChangedHandler(string type);
        public delegate void FontChangedHandler(string id);
        public delegate void FontStyleChangedHandler(bool isBold, bool isItalic, bool isUnderLine);
        public delegate void LineCoarseandFineHandler(float lineWidth);
        public delegate void LineStypeChangeHandler(int lineType);
        public delegate void MaxRestoreChangedHandler();
        public delegate void ReturnDataHandler();
        public delegate void SaveHandler(int type);
        /// <summary>
        /// The bool the host returns is passed back unchanged to the caller of buttonTypeChart's
        /// SelectedChanged.
        /// </summary>
        public delegate bool SelectedChangedHandler(string id, int index);
        public delegate void SwitchSigleDoubleChartedHandler(bool doubleChart, DoubleChartType doubleType);
        public delegate void UndoHandler();

        /// <summary>
        /// Raised for clicks this class does not translate: items of the legend, title, grid-line
        /// and colour-scheme panels, plus the quartile item of the type panel.
        /// </summary>
        public event ButtonClickHander ButtonClick;
        public event ChartTypeChangedHandler ChartChanged;
        public event DrawCustomerShapeHandler DrawCustomerShape;
        public event SwitchSigleDoubleChartedHandler SwitchSigleDoubleCharted;
        public event FontChangedHandler FontChanged;
        public event FontStyleChangedHandler FontStyleChanged;
        public event LineStypeChangeHandler CustomterChartLineStypeChange;
        public event LineCoarseandFineHandler CustomterChartLineCoarseandFine;
        public event ColorSelectedHnadler ColorSelected;
        public event ExportChangedHandler ExportChanged;
        public event UndoHandler UnDo;
        public event SaveHandler Save;
        public event MaxRestoreChangedHandler MaxRestoreChanged;
        public event SelectedChangedHandler SelectedChanged;
        public event ReturnDataHandler ReturnDataEvent;
        /// <summary>
        /// Builds every panel and menu before any size is known. The chart-type panel is not shown
        /// here; it first appears when OnSizeChanged calls ButtonToolChanged with the initial
        /// SelectedId "charttype". The source argument fixes the chart-type list and the save
        /// behaviour for the object's lifetime.
        /// </summary>
        public ChartTool(Control pControl, ChartControl.Source source = ChartControl.Source.Normal)
        {
            _source = source;
            ParentControl = pControl;
            // Most sizes below are passed through GetDPIValue so the layout scales with screen
            // DPI; this padding is shared by most items.
            int padding = DPIHelper.Instance.GetDPIValue(2);

            #region 工具条
            //单个图表工具条
            buttonToolChart = new ChartPanelButtonChart(ParentControl);
            // Common width for the text-only tab buttons that open panels.
            int textButtonH = DPIHelper.Instance.GetDPIValue(68);
            buttonToolChart.Id = "tool";
            // Items 1 to 7 open panels whose Id matches the item Id. The four right-aligned items
            // (undo, save, export, fill) have no selected state and act as commands, so clicking
            // them leaves the open panel as it is.
            buttonToolChart.ItemList = new List<ChartItem>()
                {
                    new ChartItem(){Text="单图显示", Width=DPIHelper.Instance.GetDPIValue(108), Postion = ImagePostion.Left, LeftImage = ImageIconManager.One_show_blue,RightImage = ImageIconManager.Lan_down, Padding = padding, Id = "displaytype",IsHasSelectedStatus = false, IsHasMenu = true},
                    new ChartItem(){Text="图表类型", Width=textButtonH, Padding = padding, Id = "charttype"},
                    new ChartItem(){Text="图例", Width=textButtonH, Padding = padding, Id = "legend"},
                    new ChartItem(){Text="标题", Width=textButtonH, Padding = padding, Id = "title"},
                    new ChartItem(){Text="网格线", Width=textButtonH, Padding = padding, Id = "gridline"},
                    new ChartItem(){Text="色系", Width=textButtonH, Padding = padding, Id = "color"},
                    new ChartItem(){Text="文本设置", Width=textButtonH, Padding = padding, Id = "textset"},
                    new ChartItem(){Text="画图工具", Width=textButtonH, Padding = padding, Id = "drawtool"},
                    
                    new ChartItem(){Text="还原", Width=DPIHelper.Instance.GetDPIValue(58), Postion = ImagePostion.Up, ButtonPos = ButtonPostion.Right, IsHasSelectedStatus = false,  Margin = DPIHelper.Instance.GetDPIValue(2), LeftImage = ImageIconManager.Undo_image, Padding = padding, Id = "undo"},
                    new ChartItem(){Text="保存", Width=DPIHelper.Instance.GetDPIValue(58), Postion = ImagePostion.Up, ButtonPos = ButtonPostion.Right, IsHasSelectedStatus = false,  Margin = DPIHelper.Instance.GetDPIValue(2), LeftImage = ImageIconManager.Lan_save, Padding = padding, Id = "save"},
                    new ChartItem(){Text="导出", Width=DPIHelper.Instance.GetDPIValue(58), Postion = ImagePostion.Up, ButtonPos = ButtonPostion.Right, IsHasSelectedStatus = false,  Margin = DPIHelper.Instance.GetDPIValue(2), LeftImage = ImageIconManager.Lan_export, Padding = padding, Id = "export"},
                    new ChartItem(){Text="全屏", Width=DPIHelper.Instance.GetDPIValue(58), Postion = ImagePostion.Up, ButtonPos = ButtonPostion.Right, IsHasSelectedStatus = false,  Margin = DPIHelper.Instance.GetDPIValue(3), LeftImage = ImageIconManager.Lan_fill, Padding = padding, Id = "fill"}
                };

            buttonToolChart.IsRaius = true;

            buttonToolChart.IsDrawBorder = false;
            // The chart-type tab starts selected. OnSizeChanged passes SelectedId to
            // ButtonToolChanged on every resize, and that is how the selected panel is laid out
            // again.
            buttonToolChart.SelectedId = "charttype";

            buttonToolChart.FontBrush = BrushManager.Brush_51_51_51;
            buttonToolChart.BackgroundBrush = BrushManager.Brush_246_246_246;
            buttonToolChart.RadiusFillBackBrush = BrushManager.Brush_238_238_238;
            buttonToolChart.SelectedBackBrush = BrushManager.Brush_255_255_255;
            buttonToolChart.SelectedFontBrush = BrushManager.Brush_255_102_0;

            // Top-row clicks go to ButtonToolChart_ButtonClick. Clicks inside the secondary panels
            // go to ButtonTypeChart_ButtonClick.
            buttonToolChart.ButtonClick += new ChartPanelButtonChart.ButtonClickHander(ButtonToolChart_ButtonClick);
            Charts.Add(buttonToolChart);

            //图表类型
            buttonTypeChart = new ChartPanelButtonChart(pControl);
            // Normal sources get nine chart types, including pie, season and quartile; Result
            // sources get five. For any other source value this switch assigns no list.
            switch (source)
            {
                case ChartControl.Source.Normal:
                    // Items with several images are 44 DPI units wide per image (88 for two, 132
                    // for three). ButtonTypeChart_ButtonClick relies on this when it picks a
                    // variant by splitting the item rectangle into halves or thirds. Quartile is
                    // last, which SetQuartileEnable depends on.
                    buttonTypeChart.ItemList = new List<ChartItem>()
                    {
                        new ChartItem(){Text="折线图", Width=DPIHelper.Instance.GetDPIValue(88), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = padding, Padding = padding, Id = "line", ImageList = new List<Image>(){ImageIconManager.Line1,ImageIconManager.Line2}},
                        new ChartItem(){Text="平滑折线图", Width=DPIHelper.Instance.GetDPIValue(88), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "line_smooth", ImageList = new List<Image>(){ImageIconManager.Line_smooth1,ImageIconManager.Line_smooth2}},
                        new ChartItem(){Text="柱状图", Width=DPIHelper.Instance.GetDPIValue(132), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "bar", ImageList = new List<Image>(){ImageIconManager.Bar1,ImageIconManager.Bar2,ImageIconManager.Bar3}},
                        new ChartItem(){Text="饼图", Width=DPIHelper.Instance.GetDPIValue(44), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "pie", ImageList = new List<Image>(){ImageIconManager.Pie}},
                        new ChartItem(){Text="条形图", Width=DPIHelper.Instance.GetDPIValue(132), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "bar_hor", ImageList = new List<Image>(){ImageIconManager.Bar_hor1,ImageIconManager.Bar_hor2,ImageIconManager.Bar_hor3}},
                        new ChartItem(){Text="面积图", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "area", ImageList = new List<Image>(){ImageIconManager.Area1}},
                        new ChartItem(){Text="散点图", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "slot", ImageList = new List<Image>(){ImageIconManager.Slot}},
                        new ChartItem(){Text="季节性图表", Width=DPIHelper.Instance.GetDPIValue(88), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "season", ImageList = new List<Image>(){ImageIconManager.IY,ImageIconManager.IM}},
                        new ChartItem(){Text="四分位数", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "quartile", ImageList = new List<Image>(){ImageIconManager.Quarter}, ImageEnableList = new List<Image>(){ImageIconManager.Quarter_Enable}},
                    };
                    break;
                case ChartControl.Source.Result:
                    buttonTypeChart.ItemList = new List<ChartItem>()
                    {
                        new ChartItem(){Text="折线图", Width=DPIHelper.Instance.GetDPIValue(88), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = padding, Padding = padding, Id = "line", ImageList = new List<Image>(){ImageIconManager.Line1,ImageIconManager.Line2}},
                        new ChartItem(){Text="柱状图", Width=DPIHelper.Instance.GetDPIValue(132), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "bar", ImageList = new List<Image>(){ImageIconManager.Bar1,ImageIconManager.Bar2,ImageIconManager.Bar3}},
                        new ChartItem(){Text="条形图", Width=DPIHelper.Instance.GetDPIValue(132), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "bar_hor", ImageList = new List<Image>(){ImageIconManager.Bar_hor1,ImageIconManager.Bar_hor2,ImageIconManager.Bar_hor3}},
                        new ChartItem(){Text="面积图", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "area", ImageList = new List<Image>(){ImageIconManager.Area1}},
                        new ChartItem(){Text="散点图", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Margin = DPIHelper.Instance.GetDPIValue(10), Padding = padding, Id = "slot", ImageList = new List<Image>(){ImageIconManager.Slot}},
                    };
                    break;
            }
            buttonTypeChart.Id = "charttype";
            buttonTypeChart.IsHasSelectedStatus = false;
            // Placeholder selection shown until the host pushes the real type through
            // UpdateChartTypeSelectedStatus or SetDefaultInfo.
            buttonTypeChart.SetSelected("line");
            buttonTypeChart.ButtonClick += new ChartPanelButtonChart.ButtonClickHander(ButtonTypeChart_ButtonClick);
            // Only the type panel reports selection changes. ButtonTypeChart_SelectedChanged
            // forwards them to the host and hands its bool back to the panel.
            buttonTypeChart.SelectedChanged += ButtonTypeChart_SelectedChanged;

            //图例
            legendChart = new ChartPanelButtonChart(pControl);
            // The legend, title, grid-line, text, drawing and colour panels all share
            // ButtonTypeChart_ButtonClick, which branches on the panel Id that arrives with each
            // click.
            legendChart.Id = "legend";
            legendChart.ItemList = new List<ChartItem>()
            {
                new ChartItem(){Text="右侧", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "right", ImageList = new List<Image>(){ImageIconManager.Legend_right}},
                new ChartItem(){Text="顶部", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "top", ImageList = new List<Image>(){ImageIconManager.Legend_top}},
                new ChartItem(){Text="左侧", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "left", ImageList = new List<Image>(){ImageIconManager.Legend_left}},
                new ChartItem(){Text="底部", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "bottom", ImageList = new List<Image>(){ImageIconManager.Legend_bottom}},
                new ChartItem(){Text="无", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "none", ImageList = new List<Image>(){ImageIconManager.Legend_no}},
            };
            legendChart.IsHasSelectedStatus = false;
            // Bottom is the starting legend position, and SetDefaultInfo also falls back to it for
            // any LegendPos it does not list.
            legendChart.SetSelected("bottom");
            legendChart.ButtonClick += new ChartPanelButtonChart.ButtonClickHander(ButtonTypeChart_ButtonClick);

            //标题
            titleChart = new ChartPanelButtonChart(pControl);
            titleChart.Id = "title";
            titleChart.ItemList = new List<ChartItem>()
            {
                new ChartItem(){Text="图表上方", Width=DPIHelper.Instance.GetDPIValue(80), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "up", ImageList = new List<Image>(){ImageIconManager.Title_top}},
                new ChartItem(){Text="居中覆盖", Width=DPIHelper.Instance.GetDPIValue(80), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "center", ImageList = new List<Image>(){ImageIconManager.Title_center}},
                new ChartItem(){Text="无", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "none", ImageList = new List<Image>(){ImageIconManager.Title_no}},
            };
            titleChart.IsHasSelectedStatus = false;
            titleChart.SetSelected("none");
            titleChart.ButtonClick += new ChartPanelButtonChart.ButtonClickHander(ButtonTypeChart_ButtonClick);

            //网格线
            gridLineChart = new ChartPanelButtonChart(pControl);
            gridLineChart.Id = "gridline";
            // Grid item ids are "x" and "y". SetDefaultInfo selects the concatenation of whichever
            // grid settings are not "none", or "none" when both are.
            gridLineChart.ItemList = new List<ChartItem>
            {
                new ChartItem(){Text="垂直网格", Width=DPIHelper.Instance.GetDPIValue(80), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "x", ImageList = new List<Image>(){ImageIconManager.Gridline_ver}},
                new ChartItem(){Text="水平网格", Width=DPIHelper.Instance.GetDPIValue(80), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "y", ImageList = new List<Image>(){ImageIconManager.Gridline_hor}},
                new ChartItem(){Text="无", Width=DPIHelper.Instance.GetDPIValue(60), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "none", ImageList = new List<Image>(){ImageIconManager.Gridline_no}},
            };
            gridLineChart.IsHasSelectedStatus = false;
            gridLineChart.SetSelected("none");
            gridLineChart.ButtonClick += new ChartPanelButtonChart.ButtonClickHander(ButtonTypeChart_ButtonClick);

            //文本设置
            textChart = new ChartPanelButtonChart(pControl);
            textChart.Id = "textset";
            // Bold, italic and underline (ids b, i and uu) keep a selected state, and UpdateFontUI
            // passes concatenations such as "bi" for combined styles. Fill and colour open a
            // colour picker instead and have no selected state.
            textChart.ItemList = new List<ChartItem>
            {
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(50), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "b", ImageList = new List<Image>(){ImageIconManager.Text_b}},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(50), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "i", ImageList = new List<Image>(){ImageIconManager.Text_i}},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(50), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "uu", ImageList = new List<Image>(){ImageIconManager.Text_uu}},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(50), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "fill", ImageList = new List<Image>(){ImageIconManager.Text_fill}, IsHasSelectedStatus = false},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(50), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "color",ImageList = new List<Image>(){ImageIconManager.Text_color}, IsHasSelectedStatus = false}
            };
            textChart.IsHasSelectedStatus = false;
            // Attaches the font combo boxes to the text panel. ButtonToolChanged later adds and
            // removes them together with the panel through AddComBoxChart and RemoveComBox.
            textChart.AddCombox();
            textChart.ButtonClick += new ChartPanelButtonChart.ButtonClickHander(ButtonTypeChart_ButtonClick);
            // Combo-box font changes reach the host only through TextChart_FontChanged, which
            // stays silent while isFontTrigger is set.
            textChart.FontChanged += TextChart_FontChanged;

            //绘图工具
            drawToolChart = new ChartPanelButtonChart(pControl);
            drawToolChart.Id = "drawtool";
            // Drawing tools are text, rectangle (two styles), lines (four kinds) and shape
            // settings (four sub-buttons). Widths are again 44 DPI units per image, so clicks are
            // hit-tested by halves and quarters.
            drawToolChart.ItemList = new List<ChartItem>
            {
                new ChartItem(){Text="文本", Width = DPIHelper.Instance.GetDPIValue(44), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "text", ImageList = new List<Image>(){ImageIconManager.Draw_text}, Margin = padding, IsHasSelectedStatus = false},
                new ChartItem(){Text="矩形", Width = DPIHelper.Instance.GetDPIValue(88), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "rect", ImageList = new List<Image>(){ImageIconManager.Draw_rect,ImageIconManager.Draw_raduis}, IsHasSelectedStatus = false},
                new ChartItem(){Text="线条", Width = DPIHelper.Instance.GetDPIValue(176), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "lineset", ImageList = new List<Image>(){ImageIconManager.Draw_line_arrow,ImageIconManager.Draw_line,ImageIconManager.Draw_line_ver,ImageIconManager.Draw_line_hor}, IsHasSelectedStatus = false},
                new ChartItem(){Text="图形设置", Width = DPIHelper.Instance.GetDPIValue(176), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, Postion = ImagePostion.Up, Padding = padding, Id = "chartset", ImageList = new List<Image>(){ImageIconManager.Text_fill,ImageIconManager.Draw_s_line,ImageIconManager.Draw_s_linetype,ImageIconManager.Draw_line_bold}, IsHasSelectedStatus = false}
            };
            drawToolChart.IsHasSelectedStatus = false;
            drawToolChart.ButtonClick += new ChartPanelButtonChart.ButtonClickHander(ButtonTypeChart_ButtonClick);

            //颜色选择
            int tempPadding = DPIHelper.Instance.GetDPIValue(9);
            colorChart = new ChartPanelButtonChart(pControl);
            colorChart.Id = "color";
            // Five swatches, color1 to color5, with separator items s1 to s4 between them that
            // take no padding. The number after "color" is the zero-based colour index plus one,
            // the rule UpdateColorSelectedStatus and SetDefaultInfo use to build ids.
            colorChart.ItemList = new List<ChartItem>()
            {
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(136), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, IsUserRect = true, Postion = ImagePostion.Up, Padding = tempPadding, Id = "color1", ImageList = new List<Image>(){ImageIconManager.Color1}, Margin = padding},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(11), IsChild = true, Postion = ImagePostion.Up, Padding = 0, Id = "s1", ImageList = new List<Image>(){ImageIconManager.Separator}},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(136), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, IsUserRect = true, Postion = ImagePostion.Up, Padding = tempPadding, Id = "color2", ImageList = new List<Image>(){ImageIconManager.Color2}},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(11), IsChild = true, Postion = ImagePostion.Up, Padding = 0, Id = "s2", ImageList = new List<Image>(){ImageIconManager.Separator}},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(136), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, IsUserRect = true, Postion = ImagePostion.Up, Padding = tempPadding, Id = "color3", ImageList = new List<Image>(){ImageIconManager.Color3}},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(11), IsChild = true, Postion = ImagePostion.Up, Padding = 0, Id = "s3", ImageList = new List<Image>(){ImageIconManager.Separator}},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(136), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, IsUserRect = true, Postion = ImagePostion.Up, Padding = tempPadding, Id = "color4", ImageList = new List<Image>(){ImageIconManager.Color4}},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(11), IsChild = true, Postion = ImagePostion.Up, Padding = 0, Id = "s4", ImageList = new List<Image>(){ImageIconManager.Separator}},
                new ChartItem(){Text="", Width=DPIHelper.Instance.GetDPIValue(136), MouseHoverBackground = BrushManager.Brush_0_243_249_255, SelectedBackground = BrushManager.Brush_0_243_249_255, IsChild = true, IsUserRect = true, Postion = ImagePostion.Up, Padding = tempPadding, Id = "color5", ImageList = new List<Image>(){ImageIconManager.Color5}}
            };
            colorChart.IsHasSelectedStatus = false;
            colorChart.SetSelected("color1");
            colorChart.ButtonClick += new ChartPanelButtonChart.ButtonClickHander(ButtonTypeChart_ButtonClick);
            #endregion

            //导出菜单
            exportMenu = new Controls.BC.DropContextMenu();
            // The chosen item's Name (exportimage, exportcopy, exportexcel or setimagesize) is
            // what ExportChanged reports to the host.
            exportMenu.SelectedItemChanged += new Controls.BC.DropContextMenu.SelectedItemChangedHandler(DropContextMenuSelectedItemChanged);
            List<Item> menuList = new List<Item>()
            {
                new Item() {Name = "exportimage", ItemText = "导出至图像", Item_Type = Item.ItemType.Text},
                new Item() {Name = "exportcopy", ItemText = "导出至剪切板", Item_Type = Item.ItemType.Text},
                new Item() {Name = "exportexcel", ItemText = "导出至Excel", Item_Type = Item.ItemType.Text},
                new Item() {Name = "setimagesize", ItemText = "设置导出尺寸", Item_Type = Item.ItemType.Text}
            };
            // Height fits all items plus 3 pixels: four items of ItemHeight h make the menu 4h + 3
            // high. MenuItemHeight is then set to that full height, and the other text menus below
            // use the same pattern.
            exportMenu.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(100), menuList.Count * menuList[0].ItemHeight + 3);
            exportMenu.MenuItemHeight = exportMenu.Size.Height;
            exportMenu.ItemList = menuList;

            saveModel = new Controls.BC.DropContextMenu();
            saveModel.SelectedItemChanged += new Controls.BC.DropContextMenu.SelectedItemChangedHandler(DropContextMenuSaveModelSelectItemChange);
            // DropContextMenuSaveModelSelectItemChange turns these names into Save types:
            // saveOtherModel gives 1, and anything else gives 0.
            List<Item> menuList2 = new List<Item>()
            {
                new Item() {Name = "saveModel", ItemText = "保存模板", Item_Type = Item.ItemType.Text},
                new Item() {Name = "saveOtherModel", ItemText = "另存模板", Item_Type = Item.ItemType.Text}
            };
            saveModel.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(100), menuList2.Count * menuList2[0].ItemHeight + 3);
            saveModel.MenuItemHeight = saveModel.Size.Height;
            saveModel.ItemList = menuList2;

            //展示菜单
            sigleImageMenu = new Controls.BC.DropContextMenu();
            // This menu shows an icon per item and swaps in SelectedIcon for the highlighted one.
            sigleImageMenu.IsShowIcon = true;
            // The order matters. ResetSigleShowText selects ItemList[0] to [3] for single,
            // up-down, left-right and four-chart layouts, in that order.
            List<Item> sigleList = new List<Item>()
            {
                new Item() { Name = "single", Icon = ImageIconManager.One_show_blue,  SelectedIcon = ImageIconManager.One_show_write, ItemText = "单图显示", Item_Type = Item.ItemType.Text },
                new Item() { Name = "updown", Icon = ImageIconManager.Updown_blue,    SelectedIcon = ImageIconManager.Updown_write, ItemText = "上下显示", Item_Type = Item.ItemType.Text },
                new Item() { Name = "leftright", Icon = ImageIconManager.Leftright_blue,SelectedIcon = ImageIconManager.Leftright_wirte, ItemText = "左右显示", Item_Type = Item.ItemType.Text },
                new Item() { Name = "four", Icon = ImageIconManager.Four_show_blue,    SelectedIcon = ImageIconManager.Four_show_write,  ItemText = "四图显示", Item_Type = Item.ItemType.Text }
            };
            sigleText = "单图显示";
            sigleImageMenu.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(100), sigleList.Count * sigleList[0].ItemHeight + 3);
            sigleImageMenu.MenuItemHeight = sigleImageMenu.Size.Height;
            sigleImageMenu.IsAlwaysShow = true;
            sigleImageMenu.SelectedItemChanged += new Controls.BC.DropContextMenu.SelectedItemChangedHandler(SigleImageMenu_SelectedItemChanged);
            sigleImageMenu.ItemList = sigleList;
            // Starts on the single layout so the menu agrees with sigleText and with the top-row
            // button text set above.
            sigleImageMenu.SelectedItem = sigleList[0];

            //线条粗细菜单
            lineWidthMenu = new Controls.BC.DropContextMenu();
            lineWidthMenu.IsItemImage = true;
            // Five width images. LineWidthMenu_SelectedImageChanged maps the chosen index 0 to 4
            // onto line widths 1f to 5f, so this list and that switch must change together.
            lineWidthMenu.ItemImageList = new List<Image>()
            {
                ImageIconManager.Line_width_1,
                ImageIconManager.Line_width_2,
                ImageIconManager.Line_width_3,
                ImageIconManager.Line_width_4,
                ImageIconManager.Line_width_5,
            };
            lineWidthMenu.ItemImageSelectedList = new List<Image>()
            {
                ImageIconManager.Line_width_1_orange,
                ImageIconManager.Line_width_2_orange,
                ImageIconManager.Line_width_3_orange,
                ImageIconManager.Line_width_4_orange,
                ImageIconManager.Line_width_5_orange,
            };
            sigleImageMenu.MovingSelctedItemIndex = 0;
            lineWidthMenu.SelectedImageChanged += new Controls.BC.DropContextMenu.SelectedImageChangedHandler(LineWidthMenu_SelectedImageChanged);
            // The DPI scaling applies to the whole sum. With five images 20 pixels high the height
            // is GetDPIValue(5 * 20 + 2) = GetDPIValue(102), and it serves as both MenuItemHeight
            // and the menu height.
            int maxHeightLine = DPIHelper.Instance.GetDPIValue(lineWidthMenu.ItemImageList.Count * lineWidthMenu.ItemImageList[0].Height + 2);
            lineWidthMenu.MenuItemHeight = maxHeightLine;
            lineWidthMenu.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(65), maxHeightLine);
            //线条类型菜单
            lineTypeMenu = new Controls.BC.DropContextMenu();
            lineTypeMenu.IsItemImage = true;
            // Eight line-style images. The chosen index is passed unchanged to
            // CustomterChartLineStypeChange, so the host must read it in this order.
            lineTypeMenu.ItemImageList = new List<Image>()
            {
                ImageIconManager.Line_1,
                ImageIconManager.Line_2,
                ImageIconManager.Line_3,
                ImageIconManager.Line_4,
                ImageIconManager.Line_5,
                ImageIconManager.Line_6,
                ImageIconManager.Line_7,
                ImageIconManager.Line_8,
            };
            lineTypeMenu.ItemImageSelectedList = new List<Image>()
            {
                ImageIconManager.Line_1_orange,
                ImageIconManager.Line_2_orange,
                ImageIconManager.Line_3_orange,
                ImageIconManager.Line_4_orange,
                ImageIconManager.Line_5_orange,
                ImageIconManager.Line_6_orange,
                ImageIconManager.Line_7_orange,
                ImageIconManager.Line_8_orange,
            };
            lineTypeMenu.MovingSelctedItemIndex = 0;
            lineTypeMenu.SelectedImageChanged += new Controls.BC.DropContextMenu.SelectedImageChangedHandler(LineTypeMenu_SelectedImageChanged);
            // Height is eight times the height of the second image plus 2, scaled as a whole, the
            // same shape of formula as the width menu.
            int maxHeightLine2 = DPIHelper.Instance.GetDPIValue(lineTypeMenu.ItemImageList.Count * lineTypeMenu.ItemImageList[1].Height + 2);
            lineTypeMenu.MenuItemHeight = maxHeightLine2;
            lineTypeMenu.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(65), maxHeightLine2);
        }
        /// <summary>
        /// Font-type, family and size combo boxes of the text panel. They are exposed so
        /// UpdateFontUI and the host can read and set the current font.
        /// </summary>
        public Controls.ComboxExChart FontTypeCom
        {
            get
            {
                return textChart.FontTypeCom;
            }
        }
        public Controls.ComboxExChart FontFamilyCom
        {
            get
            {
                return textChart.FontFamilyCom;
            }
        }
        public Controls.ComboxExChart FontSizeCom
        {
            get
            {
                return textChart.FontSizeCom;
            }
        }

        #region 私有函数
        //工具菜单的选择
        private void ButtonToolChanged(string id)
        {
            // Dispatches top-row ids. A panel id first removes the panel named by currentId, then
            // records the new id and adds it with fresh bounds. Command ids open a menu or raise
            // an event and leave currentId and the open panel alone. The panel is narrowed by the
            // return-data image width plus 30 DPI units so that button stays uncovered at the
            // right.
            int dataButtonW = DPIHelper.Instance.GetDPIValue(ImageIconManager.Return_data.Width);
            int dataButtonMargin = dataButtonW + DPIHelper.Instance.GetDPIValue(30);
            if (id == "charttype" || id == "legend" || id == "title" || id == "gridline" || id == "textset" || id == "drawtool" || id == "color")
            {
                // When id equals currentId, this removes the panel and the switch below re-adds it
                // with new bounds. OnSizeChanged relies on this to re-layout the open panel.
                switch (currentId)
                {
                    case "charttype":
                        Charts.Remove(buttonTypeChart);
                        break;
                    case "legend":
                        Charts.Remove(legendChart);
                        break;
                    case "title":
                        Charts.Remove(titleChart);
                        break;
                    case "gridline":
                        Charts.Remove(gridLineChart);
                        break;
                    case "textset":
                        // The combo boxes are detached before the text panel is removed, mirroring
                        // AddComBoxChart on the way in.
                        textChart.RemoveComBox();
                        Charts.Remove(textChart);
                        break;
                    case "drawtool":
                        Charts.Remove(drawToolChart);
                        break;
                    case "color":
                        Charts.Remove(colorChart);
                        break;
                }
                currentId = id;
            }
            switch (id)
            {
                case "displaytype":
                    // Opens the layout menu under the first top-row item's bottom-left corner,
                    // passing sigleText as the current layout caption.
                    sigleImageMenu.Show(ParentControl, new Point(buttonToolChart.ItemList[0].Rect.Left, buttonToolChart.ItemList[0].Rect.Bottom), sigleText);
                    break;
                case "charttype":
                    // Each panel fills the area below the top row. Its left edge is this.Left and
                    // its top is the row's bottom; its width is the row width minus
                    // dataButtonMargin and its height is this height minus the row height. An
                    // 800x100 tool with a 35-high row and a 70 margin gives a 730x65 panel.
                    buttonTypeChart.ClientRectangle = new Rectangle(this.Left, buttonToolChart.Bottom, buttonToolChart.Width - dataButtonMargin, this.Height - buttonToolChart.Height);
                    Charts.Add(buttonTypeChart);
                    InvalidateRegion(buttonTypeChart);
                    break;
                case "legend":
                    legendChart.ClientRectangle = new Rectangle(this.Left, buttonToolChart.Bottom, buttonToolChart.Width - dataButtonMargin, this.Height - buttonToolChart.Height);
                    Charts.Add(legendChart);
                    InvalidateRegion(legendChart);
                    break;
                case "title":
                    titleChart.ClientRectangle = new Rectangle(this.Left, buttonToolChart.Bottom, buttonToolChart.Width - dataButtonMargin, this.Height - buttonToolChart.Height);
                    Charts.Add(titleChart);
                    InvalidateRegion(titleChart);
                    break;
                case "gridline":
                    gridLineChart.ClientRectangle = new Rectangle(this.Left, buttonToolChart.Bottom, buttonToolChart.Width - dataButtonMargin, this.Height - buttonToolChart.Height);
                    Charts.Add(gridLineChart);
                    InvalidateRegion(gridLineChart);
                    break;
                case "textset":
                    textChart.ClientRectangle = new Rectangle(this.Left, buttonToolChart.Bottom, buttonToolChart.Width - dataButtonMargin, this.Height - buttonToolChart.Height);
                    // The combo boxes are put back before the panel is added, the reverse of the
                    // removal order.
                    textChart.AddComBoxChart();
                    Charts.Add(textChart);
                    InvalidateRegion(textChart);
                    break;
                case "drawtool":
                    drawToolChart.ClientRectangle = new Rectangle(this.Left, buttonToolChart.Bottom, buttonToolChart.Width - dataButtonMargin, this.Height - buttonToolChart.Height);
                    Charts.Add(drawToolChart);
                    InvalidateRegion(drawToolChart);
                    break;
                case "color":
                    colorChart.ClientRectangle = new Rectangle(this.Left, buttonToolChart.Bottom, buttonToolChart.Width - dataButtonMargin, this.Height - buttonToolChart.Height);
                    Charts.Add(colorChart);
                    InvalidateRegion(colorChart);
                    break;
                case "undo":
                    if (UnDo != null) UnDo();
                    break;
                case "save":
                    switch (_source)
                    {
                        case ChartControl.Source.Normal:
                            // Normal sources choose between save and save-as from a menu. It is
                            // placed at the left edge of item 9 (save) and the bottom of item 8
                            // (undo), both in the top row.
                            saveModel.Show(ParentControl, new Point(buttonToolChart.ItemList[9].Rect.Left, buttonToolChart.ItemList[8].Rect.Bottom), "");
                            break;
                        case ChartControl.Source.Result:
                        case ChartControl.Source.AllData:
                            // Result charts and the local-debt editor (whose page saves its template
                            // whatever the type) have no template menu. They save straight away as
                            // type 0, the same as "保存模板".
                            if (Save != null) Save(0);
                            break;
                    }
                    break;
                case "fill":
                    // Only raises the event. The fill button's own label and icon are flipped in
                    // ButtonToolChart_ButtonClick or set by UpdateWindowState.
                    if (MaxRestoreChanged != null) MaxRestoreChanged();
                    break;
                case "export":
                    // The export menu opens at the left edge of item 10 (export) and the bottom of
                    // item 9 (save).
                    exportMenu.Show(ParentControl, new Point(buttonToolChart.ItemList[10].Rect.Left, buttonToolChart.ItemList[9].Rect.Bottom), "");
                    break;
            }
        }      
        /// <summary>
        /// Gives focus back to the panel named by currentId after a menu choice or menu event. With
        /// no panel open (currentId still null), or an id not listed, it does nothing.
        /// </summary>
        private void RefreshSelectedChart()
        {
            switch (currentId)
            {
                case "charttype":
                    SetFocuse(buttonTypeChart);
                    break;
                case "legend":
                    SetFocuse(legendChart);
                    break;
                case "title":
                    SetFocuse(titleChart);
                    break;
                case "gridline":
                    SetFocuse(gridLineChart);
                    break;
                case "textset":
                    SetFocuse(textChart);
                    break;
                case "drawtool":
                    SetFocuse(drawToolChart);
                    break;
                case "color":
                    SetFocuse(colorChart);
                    break;
            }
        }

        #endregion
        #region 公有函数
        /// <summary>
        /// Brings the layout menu and sigleText in line with a layout set from outside. It does not
        /// touch the top-row button, which SetSigleText handles. Each case assigns SelectedItem
        /// only when it differs, and unlisted layouts fall back to single.
        /// </summary>
        public void ResetSigleShowText(DoubleChartType doubleChartType)
        {
            switch (doubleChartType)
            {
                case DoubleChartType.UpDown:
                    sigleText = "上下显示";
                    if (sigleImageMenu.SelectedItem != sigleImageMenu.ItemList[1]) sigleImageMenu.SelectedItem = sigleImageMenu.ItemList[1];
                    break;
                case DoubleChartType.LeftRight:
                    sigleText = "左右显示";
                    if (sigleImageMenu.SelectedItem != sigleImageMenu.ItemList[2]) sigleImageMenu.SelectedItem = sigleImageMenu.ItemList[2];
                    break;
                case DoubleChartType.Four:
                    sigleText = "四图显示";
                    if (sigleImageMenu.SelectedItem != sigleImageMenu.ItemList[3]) sigleImageMenu.SelectedItem = sigleImageMenu.ItemList[3];
                    break;
                default:
                    sigleText = "单图显示";
                    if (sigleImageMenu.SelectedItem != sigleImageMenu.ItemList[0]) sigleImageMenu.SelectedItem = sigleImageMenu.ItemList[0];
                    break;
            }
        }
        /// <summary>
        /// Pushes a saved chart setting into the panels. Legend and title positions fall back to
        /// bottom and none. The colour scheme either clears the swatch selection for custom colours
        /// or selects swatch DefaultColor + 1. Text styles and fonts are applied while FontChanged
        /// is muted, and chart type and quartile state come last, so the quartile flag is appended
        /// after the type selection.
        /// </summary>
        public void SetDefaultInfo(MacroSetInfo setInfo)
        {
            switch (setInfo.legendPos)
            {
                case LegendPos.Right:
                    legendChart.SetSelected("right");
                    break;
                case LegendPos.Top:
                    legendChart.SetSelected("top");
                    break;
                case LegendPos.Left:
                    legendChart.SetSelected("left");
                    break;
                case LegendPos.None:
                    legendChart.SetSelected("none");
                    break;
                default:
                    legendChart.SetSelected("bottom");
                    break;
            }
            switch (setInfo.titlePos)
            {
                case TitlePos.Top:
                    titleChart.SetSelected("up");
                    break;
                case TitlePos.Center:
                    titleChart.SetSelected("center");
                    break;
                default:
                    titleChart.SetSelected("none");
                    break;
            }
            // X and Y grid settings that are not "none" are concatenated. If both are "none", or
            // both empty, the panel selects "none".
            string result = "";
            if (setInfo.GridLineShowType_X != "none")
                result += setInfo.GridLineShowType_X;
            if (setInfo.GridLineShowType_Y != "none")
                result += setInfo.GridLineShowType_Y;
            gridLineChart.SetSelected(string.IsNullOrEmpty(result) ? "none" : result);
            if (setInfo.IsCustomerColor)
            {
                CancelColorSelectedStatus();
            }
            else
            {
                // DefaultColor is zero-based: 0 selects "color1" and 4 selects "color5".
                colorChart.SetSelected("color" + (setInfo.DefaultColor + 1));
            }
            // Text styles are cleared first, so a font without bold, italic or underline leaves no
            // style highlighted. This is done with the flag set so no font change is reported.
            isFontTrigger = true;
            textChart.SetSelected("");
            //字体
            UpdateFontUI(setInfo);
            isFontTrigger = false;
            //图表类型
            UpdateChartTypeSelectedStatus(setInfo.ChartType);
            //四分位数
            SetQuartileIsSelect(setInfo.IsQuartile);
        }
        /// <summary>
        /// Zero-based index to swatch id: colorIndex 2 selects "color3".
        /// </summary>
        public void UpdateColorSelectedStatus(int colorIndex)
        {
            colorChart.SetSelected("color" + (colorIndex + 1));
        }
        /// <summary>
        /// An empty ChildSelectedId leaves no chart type highlighted in the type panel.
        /// </summary>
        public void CancelChartTypeSelectedStatus()
        {
            buttonTypeChart.ChildSelectedId = "";
        }
        /// <summary>
        /// Used when the chart uses custom colours, so no built-in swatch appears chosen.
        /// </summary>
        public void CancelColorSelectedStatus()
        {
            colorChart.ChildSelectedId = "";
        }
        /// <summary>
        /// Updates the top-row layout button's icon and caption and repaints only the top row. It
        /// leaves sigleText and the menu selection alone, and unlisted layouts show the single
        /// view.
        /// </summary>
        public void SetSigleText(DoubleChartType doubleChartType)
        {
            switch (doubleChartType)
            {
                case DoubleChartType.LeftRight:
                    buttonToolChart.ItemList[0].LeftImage = ImageIconManager.Leftright_blue;
                    buttonToolChart.ItemList[0].Text = "左右显示";
                    break;
                case DoubleChartType.UpDown:
                    buttonToolChart.ItemList[0].LeftImage = ImageIconManager.Updown_blue;
                    buttonToolChart.ItemList[0].Text = "上下显示";
                    break;
                case DoubleChartType.Four:
                    buttonToolChart.ItemList[0].LeftImage = ImageIconManager.Four_show_blue;
                    buttonToolChart.ItemList[0].Text = "四图显示";
                    break;
                default:
                    buttonToolChart.ItemList[0].LeftImage = ImageIconManager.One_show_blue;
                    buttonToolChart.ItemList[0].Text = "单图显示";
                    break;

            }
            InvalidateRegion(buttonToolChart);
        }
        /// <summary>
        /// Opens the chart-type panel through the normal tab path, so any other open panel is
        /// removed, then selects the first line variant.
        /// </summary>
        public void SetChartTypeSelected()
        {
            buttonToolChart.SelectedId = "charttype";
            ButtonToolChanged(buttonToolChart.SelectedId);
            buttonTypeChart.SetSelected("line");
        }
        /// <summary>
        /// Maps a chart type to a type-panel item and, for second and third variants, the image
        /// index within that item (1 or 2). Types missing from this switch leave the current
        /// selection unchanged.
        /// </summary>
        public void UpdateChartTypeSelectedStatus(ChartControl.ChartType type)
        {
            switch (type)
            {
                case ChartControl.ChartType.折线图1:
                    buttonTypeChart.SetSelected("line");
                    break;
                case ChartControl.ChartType.折线图2:
                    buttonTypeChart.SetSelected("line", 1);
                    break;
                case ChartControl.ChartType.平滑折线图1:
                    buttonTypeChart.SetSelected("line_smooth");
                    break;
                case ChartControl.ChartType.平滑折线图2:
                    buttonTypeChart.SetSelected("line_smooth", 1);
                    break;
                case ChartControl.ChartType.柱状图1:
                    buttonTypeChart.SetSelected("bar");
                    break;
                case ChartControl.ChartType.柱状图2:
                    buttonTypeChart.SetSelected("bar", 1);
                    break;
                case ChartControl.ChartType.柱状图3:
                    buttonTypeChart.SetSelected("bar", 2);
                    break;
                case ChartControl.ChartType.条形图1:
                    buttonTypeChart.SetSelected("bar_hor");
                    break;
                case ChartControl.ChartType.条形图2:
                    buttonTypeChart.SetSelected("bar_hor", 1);
                    break;
                case ChartControl.ChartType.条形图3:
                    buttonTypeChart.SetSelected("bar_hor", 2);
                    break;
                case ChartControl.ChartType.散点图1:
                    buttonTypeChart.SetSelected("slot");
                    break;
                case ChartControl.ChartType.面积图1:
                    buttonTypeChart.SetSelected("area");
                    break;
                case ChartControl.ChartType.面积图2:
                    buttonTypeChart.SetSelected("area", 1);
                    break;
                case ChartControl.ChartType.季节性表格1:
                    buttonTypeChart.SetSelected("season");
                    break;
                case ChartControl.ChartType.季节性表格2:
                    buttonTypeChart.SetSelected("season", 1);
                    break;
                case ChartControl.ChartType.饼状图1:
                    buttonTypeChart.SetSelected("pie");
                    break;
                case ChartControl.ChartType.饼状图2:
                    buttonTypeChart.SetSelected("pie", 1);
                    break;
            }
        }

        /// <summary>
        /// Fills the text panel from one of the fonts in setInfo, picked by SelectedFontText: 1
        /// TitleFont, 2 SourceTitleFont, 3 LegendFont, 4 XYFont, 5 DataTagFont, and any other value
        /// Font. The matching FontTypeCom entry is selected too, so FontTypeCom needs at least six
        /// items. Every change happens with isFontTrigger set, so none of it reaches FontChanged.
        /// </summary>
        public void UpdateFontUI(MacroSetInfo setInfo)
        {
            isFontTrigger = true;
            FontClass font;
            switch (setInfo.SelectedFontText)
            {
                case 1:
                    FontTypeCom.SelectedItem = FontTypeCom.ItemList[1];
                    font = setInfo.TitleFont;
                    break;
                case 2:
                    FontTypeCom.SelectedItem = FontTypeCom.ItemList[2];
                    font = setInfo.SourceTitleFont;
                    break;
                case 3:
                    FontTypeCom.SelectedItem = FontTypeCom.ItemList[3];
                    font = setInfo.LegendFont;
                    break;
                case 4:
                    FontTypeCom.SelectedItem = FontTypeCom.ItemList[4];
                    font = setInfo.XYFont;
                    break;
                case 5:
                    FontTypeCom.SelectedItem = FontTypeCom.ItemList[5];
                    font = setInfo.DataTagFont;
                    break;
                default:
                    FontTypeCom.SelectedItem = FontTypeCom.ItemList[0];
                    font = setInfo.Font;
                    break;
            }
            // The family is matched by item text and the size by item Id. When nothing matches,
            // that combo keeps whatever it showed before.
            foreach (Item item in FontFamilyCom.ItemList)
            {
                if (item.ItemText != font.FontFamily) continue;
                FontFamilyCom.SelectedItem = item;
                break;
            }
            foreach (Item item in FontSizeCom.ItemList)
            {
                if (item.Id != font.FontSize) continue;
                FontSizeCom.SelectedItem = item;
                break;
            }
            // The style flags build the selection id in b, i, uu order: bold plus underline gives
            // "buu", and no flags gives "", which clears the styles.
            string selectedId = "";
            if (font.Bold) selectedId += "b";
            if (font.Italic) selectedId += "i";
            if (font.UnderLine) selectedId += "uu";
            textChart.SetSelected(selectedId);
            // This also resets the flag set by SetDefaultInfo before it called here.
            isFontTrigger = false;
        }
        //设置最大化/还原/窗体布局转换
        public void UpdateWindowState(bool isMax)
        {
            // Looks for the item with Id "fill" rather than a fixed index. It shows the window
            // label and icon when maximised and the full-screen ones otherwise. Any exception is
            // caught and dropped, so callers never see a failure here.
            try
            {
                if (buttonToolChart != null)
                {
                    for (int i = 0; i < buttonToolChart.ItemList.Count; ++i)
                        if (buttonToolChart.ItemList[i].Id == "fill")
                        {
                            buttonToolChart.ItemList[i].Text = isMax ? "窗口" : "全屏";
                            buttonToolChart.ItemList[i].LeftImage = isMax ? ImageIconManager.Window : ImageIconManager.Lan_fill;
                            InvalidateRegion(buttonToolChart);
                        }
                }
            }
            catch (Exception)
            {
            }
        }
        public void SetQuartileEnable(bool isEnable)
        {
            if (buttonTypeChart != null && buttonTypeChart.ItemList != null && buttonTypeChart.ItemList.Count > 0)
                buttonTypeChart.ItemList[buttonTypeChart.ItemList.Count - 1].IsEnable = isEnable;
            // Disabling also removes any quartile selection, so a greyed-out item is never left
            // highlighted. The line above enables or disables the last type item, which in the
            // Normal list is quartile.
            if (!isEnable) SetQuartileIsSelect(false);
        }
        public void SetQuartileIsSelect(bool isSelect)
        {
            if (isSelect)
            {
                // Quartile selection lives inside ChildSelectedId as extra text: "bar" becomes
                // "barquartile". Clearing deletes every "quartile" from the id and leaves the
                // chart type part.
                buttonTypeChart.ChildSelectedId = buttonTypeChart.ChildSelectedId + "quartile";
            }
            else
            {
                if (!string.IsNullOrEmpty(buttonTypeChart.ChildSelectedId)) buttonTypeChart.ChildSelectedId = buttonTypeChart.ChildSelectedId.Replace("quartile", "");
            }
        }
        #endregion
        /// <summary>
        /// With no subscriber the change goes ahead, because true is returned.
        /// </summary>
        private bool ButtonTypeChart_SelectedChanged(string id, int index)
        {
            if (SelectedChanged != null) return SelectedChanged(id, index);
            else return true;
        }
        /// <summary>
        /// Drops changes that arrive while isFontTrigger is set, so only user edits reach the host.
        /// </summary>
        private void TextChart_FontChanged(string Id)
        {
            if (isFontTrigger) return;
            if (FontChanged != null) FontChanged(Id);
        }
        //单图菜单操作
        private void SigleImageMenu_SelectedItemChanged(Item item)
        {
            // Applies a layout picked from the menu. It updates the top-row button and raises
            // SwitchSigleDoubleCharted, whose first argument is false only for the single layout.
            // It then copies the button text into sigleText for the next Show and gives focus back
            // to the open panel.
            switch (item.Name)
            {
                case "updown":
                    buttonToolChart.ItemList[0].LeftImage = ImageIconManager.Updown_blue;
                    buttonToolChart.ItemList[0].Text = "上下显示";
                    if (SwitchSigleDoubleCharted != null) SwitchSigleDoubleCharted(true, DoubleChartType.UpDown);
                    break;
                case "leftright":
                    buttonToolChart.ItemList[0].LeftImage = ImageIconManager.Leftright_blue;
                    buttonToolChart.ItemList[0].Text = "左右显示";
                    sigleImageMenu.MovingSelctedItemIndex = 2;
                    if (SwitchSigleDoubleCharted != null) SwitchSigleDoubleCharted(true, DoubleChartType.LeftRight);
                    break;
                case "four":
                    buttonToolChart.ItemList[0].LeftImage = ImageIconManager.Four_show_blue;
                    buttonToolChart.ItemList[0].Text = "四图显示";
                    if (SwitchSigleDoubleCharted != null) SwitchSigleDoubleCharted(true, DoubleChartType.Four);
                    break;
                default:
                    buttonToolChart.ItemList[0].LeftImage = ImageIconManager.One_show_blue;
                    buttonToolChart.ItemList[0].Text = "单图显示";
                    if (SwitchSigleDoubleCharted != null) SwitchSigleDoubleCharted(false, DoubleChartType.None);
                    break;
            }
            // Keeps sigleText equal to the button caption, so the next sigleImageMenu.Show gets
            // the layout just chosen.
            sigleText = buttonToolChart.ItemList[0].Text;
            RefreshSelectedChart();
        }
        //右侧菜单操作
        private void DropContextMenuSelectedItemChanged(Item item)
        {
            // Forwards the chosen export item's Name and then returns focus to the open panel.
            if (ExportChanged != null) ExportChanged(item.Name);
            RefreshSelectedChart();
        }        
        private void DropContextMenuSaveModelSelectItemChange(Item item)
        {
            // A null item, or any name other than saveOtherModel, saves as type 0; saveOtherModel
            // saves as type 1.
            int type = 0;
            if (item != null)
            {
                if (item.Name == "saveOtherModel") type = 1;
            }
            if (Save != null) Save(type);
            RefreshSelectedChart();
        }
        private void LineTypeMenu_SelectedImageChanged(Image image, int index)
        {
            // The index is the position in lineTypeMenu.ItemImageList, from 0 to 7.
            if (CustomterChartLineStypeChange != null)
                CustomterChartLineStypeChange(index);
            RefreshSelectedChart();
        }
        private void LineWidthMenu_SelectedImageChanged(Image image, int index)
        {
            // Index 0 to 4 becomes width 1f to 5f, so index 2 sends 3f. Any other index raises
            // nothing, but the panel is still refocused.
            switch (index)
            {
                case 0:
                    if (CustomterChartLineCoarseandFine != null)
                        CustomterChartLineCoarseandFine(1f);
                    break;
                case 1:
                    if (CustomterChartLineCoarseandFine != null)
                        CustomterChartLineCoarseandFine(2f);
                    break;
                case 2:
                    if (CustomterChartLineCoarseandFine != null)
                        CustomterChartLineCoarseandFine(3f);
                    break;
                case 3:
                    if (CustomterChartLineCoarseandFine != null)
                        CustomterChartLineCoarseandFine(4f);
                    break;
                case 4:
                    if (CustomterChartLineCoarseandFine != null)
                        CustomterChartLineCoarseandFine(5f);
                    break;
            }
            RefreshSelectedChart();
        }
        
        /// <summary>
        /// Handles clicks from every secondary panel. Chart-type, drawing-tool and text clicks are
        /// hit-tested here and turned into specific events, and clicks outside the clicked item's
        /// rectangle are ignored for those three. Clicks from the legend, title, grid-line and
        /// colour panels go out unchanged through ButtonClick.
        /// </summary>
        private void ButtonTypeChart_ButtonClick(ChartItem item, string id, Point mousePoint)
        {
            if (id == "charttype")
            {
                if (!item.Rect.Contains(mousePoint))
                    return;

                switch (item.Id)
                {
                    case "line":
                        if (ChartChanged != null)
                        {
                            // Halves choose the variant. With Rect.Left 100 and Width 88 the split
                            // is at 144: X 144 gives 折线图1 and X 145 gives 折线图2. The true argument
                            // tells the host the change came from a toolbar click.
                            ChartChanged(mousePoint.X <= item.Rect.Left + item.Rect.Width / 2 ? ChartControl.ChartType.折线图1 : ChartControl.ChartType.折线图2, true);
                        }
                        break;
                    case "line_smooth":
                        if (ChartChanged != null)
                        {
                            ChartChanged(mousePoint.X <= item.Rect.Left + item.Rect.Width / 2 ? ChartControl.ChartType.平滑折线图1 : ChartControl.ChartType.平滑折线图2, true);
                        }
                        break;
                    case "bar":
                        if (ChartChanged != null)
                        {
                            // Thirds with integer division. Left 100 and Width 132 split at 144
                            // and 188, so X 150 gives 柱状图2 and X 190 gives 柱状图3.
                            if (mousePoint.X <= item.Rect.Left + item.Rect.Width / 3)
                                ChartChanged(ChartControl.ChartType.柱状图1, true);
                            else
                                ChartChanged(mousePoint.X <= item.Rect.Left + item.Rect.Width * 2 / 3 ? ChartControl.ChartType.柱状图2 : ChartControl.ChartType.柱状图3, true);
                        }
                        break;
                    case "pie":
                        if (ChartChanged != null)
                        {
                            // Pie, area and scatter items always send their first variant,
                            // wherever the click lands inside the item.
                            ChartChanged(ChartControl.ChartType.饼状图1, true);
                        }
                        break;
                    case "bar_hor":
                        if (ChartChanged != null)
                        {
                            if (mousePoint.X <= item.Rect.Left + item.Rect.Width / 3)
                                ChartChanged(ChartControl.ChartType.条形图1, true);
                            else
                                ChartChanged(mousePoint.X <= item.Rect.Left + item.Rect.Width * 2 / 3 ? ChartControl.ChartType.条形图2 : ChartControl.ChartType.条形图3, true);
                        }
                        break;
                    case "area":
                        if (ChartChanged != null)
                        {
                            ChartChanged(ChartControl.ChartType.面积图1, true);
                        }
                        break;
                    case "slot":
                        if (ChartChanged != null)
                        {
                            ChartChanged(ChartControl.ChartType.散点图1, true);
                        }
                        break;
                    case "season":
                        if (ChartChanged != null)
                        {
                            bool succ = ChartChanged(mousePoint.X <= item.Rect.Left + item.Rect.Width / 2 ? ChartControl.ChartType.季节性表格1 : ChartControl.ChartType.季节性表格2, true);
                            if (!succ) return;
                        }
                        break;
                    case "quartile":
                        // Quartile is not sent as a chart type; the item goes to the host through
                        // ButtonClick together with the panel Id.
                        if (ButtonClick != null) ButtonClick(item, id);
                        break;
                }
            }
            else if (id == "drawtool")
            {
                if (!item.Rect.Contains(mousePoint))
                    return;

                switch (item.Id)
                {
                    case "text":
                        if (DrawCustomerShape != null) DrawCustomerShape(Shape.Text);
                        break;
                    case "rect":
                        if (DrawCustomerShape != null)
                            DrawCustomerShape(mousePoint.X <= item.Rect.Left + item.Rect.Width / 2 ? Shape.Rect : Shape.Radius);
                        break;
                    case "lineset":
                        if (DrawCustomerShape != null)
                        {
                            // Quarters map, from left to right, to Line_Normal, Line_Arrow,
                            // Line_Ver and Line_Hor. With Left 0 and Width 176 the boundaries are
                            // 44, 88 and 132, so X 100 gives Line_Ver.
                            if (mousePoint.X <= item.Rect.Left + item.Rect.Width / 4)
                                DrawCustomerShape(Shape.Line_Normal);
                            else if (mousePoint.X > item.Rect.Left + item.Rect.Width / 4 && mousePoint.X <= item.Rect.Left + item.Rect.Width / 2)
                                DrawCustomerShape(Shape.Line_Arrow);
                            else if (mousePoint.X > item.Rect.Left + item.Rect.Width / 2 && mousePoint.X <= item.Rect.Left + item.Rect.Width * 3 / 4)
                                DrawCustomerShape(Shape.Line_Ver);
                            else
                                DrawCustomerShape(Shape.Line_Hor);
                        }
                        break;
                    case "chartset":
                        // The settings item is split into quarters: fill colour, line colour,
                        // line-type menu and line-width menu. Only the first two raise
                        // ColorSelected; the others open menus whose handlers raise the line
                        // events.
                        if (mousePoint.X <= item.Rect.Left + item.Rect.Width / 4)
                        {
                            colorId = "chartset-fill";
                            // The picker anchor is the size of the first image, centred
                            // vertically. A 40-high item with a 20-high image gives Top + 10.
                            Rectangle colorFromRect = new Rectangle(item.Rect.Left, item.Rect.Top + (item.Rect.Height - item.ImageList[0].Height) / 2, item.ImageList[0].Width, item.ImageList[0].Height);
                            if (ColorSelected != null) ColorSelected(colorId, colorFromRect);
                        }
                        else if (mousePoint.X > item.Rect.Left + item.Rect.Width / 4 && mousePoint.X <= item.Rect.Left + item.Rect.Width / 2)
                        {
                            colorId = "chartset-line";
                            // Same anchor shifted right by a quarter of the item, so it sits under
                            // the second sub-button.
                            if (ColorSelected != null) ColorSelected(colorId, new Rectangle(item.Rect.Left + item.Rect.Width / 4, item.Rect.Top + (item.Rect.Height - item.ImageList[0].Height) / 2, item.ImageList[0].Width, item.ImageList[0].Height));
                        }
                        else if (mousePoint.X > item.Rect.Left + item.Rect.Width / 2 && mousePoint.X <= item.Rect.Left + item.Rect.Width * 3 / 4)
                        {
                            // Both line menus drop from just inside their quarter, 4 DPI units
                            // left of its start and 18 up from the item's bottom.
                            lineTypeMenu.Show(ParentControl, new Point(item.Rect.Left + item.Rect.Width / 2 - DPIHelper.Instance.GetDPIValue(4), item.Rect.Bottom - DPIHelper.Instance.GetDPIValue(18)), "");
                        }
                        else
                            lineWidthMenu.Show(ParentControl, new Point(item.Rect.Left + item.Rect.Width * 3 / 4 - DPIHelper.Instance.GetDPIValue(4), item.Rect.Bottom - DPIHelper.Instance.GetDPIValue(18)), "");
                        break;
                }
            }
            else if (id == "textset")
            {
                if (!item.Rect.Contains(mousePoint))
                    return;
                switch (item.Id)
                {
                    case "b":
                        // Each style button reports only its own flag as true. Combining styles is
                        // left to the host's FontStyleChanged handler.
                        if (FontStyleChanged != null) FontStyleChanged(true, false, false);
                        break;
                    case "i":
                        if (FontStyleChanged != null) FontStyleChanged(false, true, false);
                        break;
                    case "uu":
                        if (FontStyleChanged != null) FontStyleChanged(false, false, true);
                        break;
                    case "fill":
                    case "color":
                        // Builds "textset-fill" or "textset-color", keeps it in colorId and
                        // anchors the picker to the whole item rectangle.
                        colorId = "textset-" + item.Id;
                        if (ColorSelected != null) ColorSelected(colorId, item.Rect);
                        break;
                }
            }
            else if (ButtonClick != null) ButtonClick(item, id);
        }

        private void ButtonToolChart_ButtonClick(ChartItem item, string id, Point mousePoint)
        {
            // Runs the tab switch first. For fill it then flips the label and icon by comparing
            // the current values, so repeated clicks alternate between full-screen and window.
            ButtonToolChanged(item.Id);
            if (item.Id == "fill")
            {
                item.Text = item.Text == "全屏" ? "窗口" : "全屏";
                item.LeftImage = item.LeftImage == ImageIconManager.Lan_fill ? ImageIconManager.Window : ImageIconManager.Lan_fill;
                InvalidateRegion(buttonToolChart);
            }
        }
        /// <summary>
        /// Paints the inherited background, then the return-data image, then a grey outline while
        /// hovered. Finally it draws the caption centred in returnStringRect.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.DrawImage(ImageIconManager.Return_data, returnDateRect);
            if (isMouseHover)
            {
                Rectangle rect = new Rectangle(returnDateRect.Left, returnDateRect.Top, returnDateRect.Width, returnDateRect.Height);
                graphics.DrawRectangle(PenManager.Pen_147_147_147, rect);
            }
            graphics.DrawString("返回数据", Module.Analysis.Table.FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_56_56_56, returnStringRect, StringFormatManager.StringFormat_VCenter_HCenter);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            // Runs on every resize. The top row gets the full width and 35 DPI units of height (0
            // when this has no height). The open panel is rebuilt through ButtonToolChanged, and
            // the return-data rectangles are placed below the top row's right end.
            base.OnSizeChanged(e);
            int dataButtonW = DPIHelper.Instance.GetDPIValue(ImageIconManager.Return_data.Width);
            buttonToolChart.ClientRectangle = new Rectangle(this.Left, this.Top, this.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(35) : 0);
            // This must run after the top row's rectangle is set, because the panel bounds in
            // ButtonToolChanged are computed from it.
            ButtonToolChanged(buttonToolChart.SelectedId);
            
            // With GetDPIValue returning its input, a right edge of 1000 and a 40-wide image give
            // dataButtonLeft 938. The image then sits at x 948 (centre 968) and the 86-wide
            // caption runs from 926 to 1012 (centre 969), roughly centred under the image.
            int dataButtonLeft = buttonToolChart.Right - dataButtonW - DPIHelper.Instance.GetDPIValue(22);
            returnDateRect = new Rectangle(dataButtonLeft + DPIHelper.Instance.GetDPIValue(10), buttonToolChart.Bottom + DPIHelper.Instance.GetDPIValue(2), dataButtonW, Height > 0 ? DPIHelper.Instance.GetDPIValue(ImageIconManager.Return_data.Height) : 0);
            returnStringRect = new Rectangle(dataButtonLeft - DPIHelper.Instance.GetDPIValue(12), returnDateRect.Bottom + DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(86), Height > 0 ? DPIHelper.Instance.GetDPIValue(20) : 0);
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // The hover flag is recomputed and the whole tool repainted on every move, so the
            // outline follows the pointer in and out.
            if (returnDateRect.Contains(e.Location))
            {
                isMouseHover = true;
            }
            else
            {
                isMouseHover = false;
            }
            InvalidateRegion(this);
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control always clears the outline, even when the last move was inside
            // the image.
            isMouseHover = false;
            InvalidateRegion(this);
        }

        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            base.OnMouseClick(sender, e);
            // Only clicks inside the image raise ReturnDataEvent; the caption below it does not
            // respond.
            if (returnDateRect.Contains(e.Location))
            {
                if (ReturnDataEvent != null)
                    ReturnDataEvent();
            }
        }

        public override void Dispose()
        {
            // Clears all public events so host handlers are no longer referenced. It then
            // unsubscribes, disposes and nulls each menu, and the null checks let a second call
            // skip the menus.
            base.Dispose();
            ButtonClick = null;
            ChartChanged = null;
            FontChanged = null;
            DrawCustomerShape = null;
            SwitchSigleDoubleCharted = null;
            CustomterChartLineCoarseandFine = null;
            CustomterChartLineStypeChange = null;
            ColorSelected = null;
            ExportChanged = null;
            UnDo = null;
            Save = null;
            MaxRestoreChanged = null;
            SelectedChanged = null;
            ReturnDataEvent = null;
            FontStyleChanged = null;
            if (exportMenu != null)
            {
                exportMenu.SelectedItemChanged -= DropContextMenuSelectedItemChanged;
                exportMenu.Dispose();
                exportMenu = null;
            }
            if (saveModel != null)
            {
                saveModel.SelectedItemChanged -= DropContextMenuSaveModelSelectItemChange;
                saveModel.Dispose();
                saveModel = null;
            }
            if (sigleImageMenu != null)
            {
                sigleImageMenu.SelectedItemChanged -= SigleImageMenu_SelectedItemChanged;
                sigleImageMenu.Dispose();
                sigleImageMenu = null;
            }
            if (lineWidthMenu != null)
            {
                lineWidthMenu.SelectedImageChanged -= LineWidthMenu_SelectedImageChanged;
                lineWidthMenu.Dispose();
                lineWidthMenu = null;
            }
            if (lineTypeMenu != null)
            {
                lineTypeMenu.SelectedImageChanged -= LineTypeMenu_SelectedImageChanged;
                lineTypeMenu.Dispose();
                lineTypeMenu = null;
            }

        }

        /// <summary>
        /// Chart source given to the constructor. It selects the chart-type list and decides
        /// whether save opens a menu or raises Save at once.
        /// </summary>
        private ChartControl.Source _source;
    }
}
