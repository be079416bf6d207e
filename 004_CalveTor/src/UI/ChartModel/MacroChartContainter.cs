/*
 * Hosts a macro-data chart made of a toolbar, a chart manager that draws one, two or four panes,
 * nine settings panels (one per pane location) and a vertical splitter. The layout and the
 * selected location stored in macroDefalutData decide which settings object, pane, settings panel,
 * colour array and series list the Cur* properties return, so the handlers act on the active pane.
 * In Client and AllData modes the container listens to ConnectManager packets and tracks
 * outstanding request ids. When the last reply arrives it indexes the packets by indicator id,
 * rebuilds the data, redraws on the UI thread and enables the panels. The constructor builds
 * macroDefalutData, the toolbar, chartManger and the panels before applying the x-axis format,
 * because that setter reads all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using CalveTor.Data.ConnectManager;
using CalveTor.UI.Base;
using CalveTor.Global;
using CalveTor.UI.CommonChart;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using EmChart.ChartControl;
using CalveTor.UI.ChartModel;

using EmChart;
using CalveTor.UI.Controls;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// 图表器
    /// </summary>
    public partial class MacroChartContainter : ChartBase
    {
        #region 常量

        private const int maxAreaCount = 1000;//个股栏位的最大个数
        private const int maxIndCount = 50; //已选指标的最大个数

        /// <summary>
        /// Win32 message that turns a window's repainting off when wParam is false and back on when
        /// it is true; it is sent through the SendMessage import below.
        /// </summary>
        private const int WM_SETREDRAW = 11;

        #endregion

        #region 变量

        /// <summary>
        /// Read in the constructor: Client forces the Normal display type on every panel, Client
        /// and AllData subscribe to server packets, and Web does neither.
        /// </summary>
        private Source _source;

        /// <summary>
        /// Toolbar whose button, chart-type, font, line, colour, export, save, maximize, selection,
        /// undo and return-data events are all routed to handlers of this container.
        /// </summary>
        private ChartTool tool;
        /// <summary>
        /// Owns the graph panes, the per-location series dictionaries, the colour arrays and the
        /// label counts that the Cur* properties and the packet handler read.
        /// </summary>
        private ChartManger chartManger;



        //连接ID集合
        private List<int> _quoteSeriesIdList;


        //图型类型
        private ChartType chartType;

        //偏移量距离客户区多少，这个不会改变
        int padding;
        //过程画图datatable
        DataTable table;
        Dictionary<string, DataTable> crossDataTableDic;
        /// <summary>
        /// Lock taken when an answered id is removed from _quoteSeriesIdList in the packet handler.
        /// </summary>
        private object lockQuoteList = new object();
        private object lockCrossDataDic = new object();
        /// <summary>
        /// Successful reply packets of the current request batch; the handler reads all of them
        /// once the last pending id has been removed.
        /// </summary>
        List<QuoteSeriesDataPacket> quoteList;



        /// <summary>
        /// 非交叉面板指标分组下的数据字典
        /// （指标的一个ID对应一个指标的面板数据）
        /// </summary>
        Dictionary<int, QuoteSeriesDataPacket> indPacketDic;


        //颜色选择界面
        private PopupWindow colorPopupWindow;
        private string curColorSelectedId;//上一次选择的下拉选项id
        MacroDefalutData macroDefalutData;
        bool isUpdateDataSource = false;//正在更改数据表的标志
        bool combChartTypeChanged = false;//组合图形类型改变了

        //保存年的所含索引
        Dictionary<int, List<DataRow>> rowYearDict;
        Dictionary<DateTime, DataRow> dateTimeRowDict;//日期和数据的关系
        List<int> yearList;

        //X轴日期格式
        private string xAxisFormat;

        bool isDouble = false;
        bool isChartTypeClick = false;
        bool isFirstTemplate = false;
        bool isReSetFour = false;



        /// <summary>
        /// Settings tabs: chartSet_btn for the single chart, up/down and left/right pairs for the
        /// two-pane layouts, and four buttons for the grid layout.
        /// </summary>
        CalveTor.UI.Controls.ButtonExChart chartSet_btn;
        CalveTor.UI.Controls.ButtonExChart upSet_btn;
        CalveTor.UI.Controls.ButtonExChart downSet_btn;

        CalveTor.UI.Controls.ButtonExChart leftSet_btn;
        CalveTor.UI.Controls.ButtonExChart rightSet_btn;

        CalveTor.UI.Controls.ButtonExChart upLeft_btn;
        CalveTor.UI.Controls.ButtonExChart upRight_btn;
        CalveTor.UI.Controls.ButtonExChart downLeft_btn;
        CalveTor.UI.Controls.ButtonExChart downRight_btn;

        string curUpOrDown;//当前是上面或者下面数据覆盖区域


        /// <summary>
        /// 单图表
        /// </summary>
        private MacroSet singleChartSet;
        /// <summary>
        /// 上图
        /// </summary>
        private MacroSet upChartSet;
        /// <summary>
        /// 下图
        /// </summary>
        private MacroSet downChartSet;
        /// <summary>
        /// 左图
        /// </summary>
        private MacroSet leftChartSet;
        /// <summary>
        /// 右图
        /// </summary>
        private MacroSet rightChartSet;

        /// <summary>
        /// 左上图
        /// </summary>
        private MacroSet upLeftChartSet;

        /// <summary>
        /// 右上图
        /// </summary>
        private MacroSet upRightChartSet;


        /// <summary>
        /// 左下图
        /// </summary>
        private MacroSet downLeftChartSet;

        /// <summary>
        /// 右下图
        /// </summary>
        private MacroSet downRightChartSet;

        /// <summary>
        /// 图表分割线
        /// </summary>
        VSplit _vSplit;

        //右侧默认宽度
        int rightWidth;

        private DateTime startTime;
        private DateTime endTime;
        private DateTime defaultStartTime;
        private DateTime defaultEndTime;
        private bool isTemplate;
        /// <summary>
        /// Copied by the packet handler when a batch completes; the copy decides whether that batch
        /// is drawn.
        /// </summary>
        private string currentTemplateGuid;
        private DateTime lastDateTime;
        private int lastIndCount;
        private int lastAreaConut;
        private System.Threading.Thread setEnableThread;

        /// <summary>
        /// Set once, when the container is constructed.
        /// </summary>
        DateTime curDateTime = DateTime.Now;

        bool isChartTypeChanged = false;
        /// <summary>
        /// Date patterns ranging from full timestamps through year-month and two-digit years down
        /// to year only, including forms written with 年, 月 and 日.
        /// </summary>
        string[] dateFormats = { "yyyy-MM-dd hh:mm:ss","yyyy-M-dd hh:mm:ss","yyyy-M-d h:mm:ss",
                                   "yyyy-MM-dd", "yyyy-MM", "yy-MM", "yy-M", 
                                   "yyyy","yyyy年","yyyy年MM月","yyyy年MM月dd日","yyyy年M月d日"
                               
                               };
        bool isChangeTitle = false;

        /// <summary>
        /// Declared with a bool wParam so that WM_SETREDRAW can be sent with false or true
        /// directly.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);

        //当前的设置信息
        private MacroSetInfo SetInfo
        {
            // The layout in DoubleChartType picks the branch and CurrentSelectSetDic[layout] picks
            // the location. Any location that is not the named alternative falls back to the first
            // pane, so LeftRight with anything but Right gives LeftChartSetInfo. CurGraphPane,
            // CurMacroSet and CurColorList use the same branching and must be changed together
            // with this property.
            get
            {
                switch (macroDefalutData.DoubleChartType)
                {
                    case DoubleChartType.LeftRight:
                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.LeftRight] == PanelLoc.Right)
                        {
                            return macroDefalutData.RightChartSetInfo;
                        }
                        else
                        {
                            return macroDefalutData.LeftChartSetInfo;
                        }

                    case DoubleChartType.UpDown:

                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.UpDown] == PanelLoc.Down)
                        {
                            return macroDefalutData.DownChartSetInfo;
                        }
                        else
                        {
                            return macroDefalutData.UpChartSetInfo;
                        }
                    case DoubleChartType.Four:

                        // In the four-grid layout UpRight, DownLeft and DownRight are matched
                        // explicitly, so UpLeft and every other location read as the upper-left
                        // pane.
                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.UpRight)
                        {
                            return macroDefalutData.UpRightChartSetInfo;
                        }
                        else if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.DownLeft)
                        {
                            return macroDefalutData.DownLeftChartSetInfo;
                        }
                        else if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.DownRight)
                        {
                            return macroDefalutData.DownRightChartSetInfo;
                        }
                        else
                        {
                            return macroDefalutData.UpLeftChartSetInfo;
                        }

                    case DoubleChartType.None:
                    default:
                        // None and any layout not listed above use the single-chart settings.
                        return macroDefalutData.ChartSetInfo;


                }
            }
        }
        //获取当前设置的显示类型
        private ShowDataType CurShowDataType { get { return CurMacroSet.SetInfo.ShowDataType; } }

        //当前的面板
        private GraphPane CurGraphPane
        {
            get
            {
                // Same layout and location branching as SetInfo, resolved to chartManger's pane
                // objects, so the pane and the settings refer to the same location.
                switch (macroDefalutData.DoubleChartType)
                {
                    case DoubleChartType.LeftRight:
                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.LeftRight] == PanelLoc.Right)
                        {
                            return chartManger.RightGraphPane;
                        }
                        else
                        {

                            return chartManger.LeftGraphPane;
                        }

                    case DoubleChartType.UpDown:

                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.UpDown] == PanelLoc.Down)
                        {
                            return chartManger.DownGraphPane;

                        }
                        else
                        {
                            return chartManger.UpGraphPane;
                        }
                    case DoubleChartType.Four:

                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.UpRight)
                        {
                            return chartManger.UpRightGraphPane;

                        }
                        else if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.DownLeft)
                        {
                            return chartManger.DownLeftGraphPane;
                        }
                        else if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.DownRight)
                        {
                            return chartManger.DownRightGraphPane;
                        }
                        else
                        {
                            return chartManger.UpLeftGraphPane;
                        }
                    case DoubleChartType.None:
                    default:
                        // The single-chart layout and any unlisted layout draw on
                        // chartManger.MainPane.
                        return chartManger.MainPane;


                }
            }
        }

        //当前面板
        private PanelLoc CurpanelLoc
        {
            get
            {

                // Comes from chartManger's own state, not from CurrentSelectSetDic as the other
                // Cur* properties do.
                return chartManger.CurPanelLoc;

            }
        }

        //当前面板
        private MacroSet CurMacroSet
        {
            get
            {
                // Returns one of the nine panels built in the constructor, with the same branching
                // as SetInfo; CurShowDataType and CurUseSeriesInfoList read through it.
                switch (macroDefalutData.DoubleChartType)
                {
                    case DoubleChartType.LeftRight:

                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.LeftRight] == PanelLoc.Right)
                        {
                            return rightChartSet;
                        }
                        else
                        {
                            return leftChartSet;
                        }
                    case DoubleChartType.UpDown:

                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.UpDown] == PanelLoc.Down)
                        {
                            return downChartSet;
                        }
                        else
                        {
                            return upChartSet;
                        }
                    case DoubleChartType.Four:

                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.UpRight)
                        {
                            return upRightChartSet;
                        }
                        else if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.DownLeft)
                        {
                            return downLeftChartSet;
                        }
                        else if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.DownRight)
                        {
                            return downRightChartSet;
                        }
                        else
                        {
                            return upLeftChartSet;
                        }
                    case DoubleChartType.None:
                    default:
                        return singleChartSet;
                }
            }
        }

        /// <summary>
        /// 当前的所画序列集合（非交叉面面板）
        /// </summary>
        private List<EmChart.ChartControl.SeriesInfo> PanlSeriesInfoList
        {
            get
            {
                // Keyed by the selected location of the current layout. A missing key gets an
                // empty list stored in chartManger, so callers never receive null, and items they
                // add stay with that location.
                if (!chartManger.PanlSeriesInfoDict.ContainsKey(macroDefalutData.CurrentSelectSetDic[macroDefalutData.DoubleChartType]))
                {
                    chartManger.PanlSeriesInfoDict[macroDefalutData.CurrentSelectSetDic[macroDefalutData.DoubleChartType]] = new List<EmChart.ChartControl.SeriesInfo>();
                }
                return chartManger.PanlSeriesInfoDict[macroDefalutData.CurrentSelectSetDic[macroDefalutData.DoubleChartType]];
            }
        }

        /// <summary>
        /// 当前的所画序列集合（交叉面板）
        /// </summary>
        private List<EmChart.ChartControl.SeriesInfo> CrossPanlSeriesInfoList
        {
            get
            {
                // Same lazy creation as PanlSeriesInfoList, but in chartManger's cross-panel
                // dictionary, so the normal and cross-panel series of one location are kept apart.
                if (!chartManger.CrossPnelSeriesInfoDict.ContainsKey(macroDefalutData.CurrentSelectSetDic[macroDefalutData.DoubleChartType]))
                {
                    chartManger.CrossPnelSeriesInfoDict[macroDefalutData.CurrentSelectSetDic[macroDefalutData.DoubleChartType]] = new List<EmChart.ChartControl.SeriesInfo>();
                }
                return chartManger.CrossPnelSeriesInfoDict[macroDefalutData.CurrentSelectSetDic[macroDefalutData.DoubleChartType]];
            }
        }

        /// <summary>
        /// 当前颜色列表
        /// </summary>
        private Color[] CurColorList
        {
            get
            {
                // Colour array for the active location, chosen with the same branching as SetInfo;
                // None and unlisted layouts use chartManger.CustomerColors.
                switch (macroDefalutData.DoubleChartType)
                {
                    case DoubleChartType.LeftRight:
                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.LeftRight] == PanelLoc.Right)
                        {
                            return chartManger.CustomerRightColors;
                        }
                        else
                        {
                            return chartManger.CustomerLeftColors;

                        }
                    case DoubleChartType.UpDown:
                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.UpDown] == PanelLoc.Down)
                        {
                            return chartManger.CustomerDownColors;
                        }
                        else
                        {
                            return chartManger.CustomerUpColors;

                        }
                    case DoubleChartType.Four:
                        if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.UpRight)
                        {
                            return chartManger.CustomerUpRightColors;
                        }
                        else if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.DownLeft)
                        {
                            return chartManger.CustomerDownLeftColors;

                        }
                        else if (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] == PanelLoc.DownRight)
                        {
                            return chartManger.CustomerDownRightColors;

                        }
                        else
                        {
                            return chartManger.CustomerUpLeftColors;
                        }
                    case DoubleChartType.None:
                    default:
                        return chartManger.CustomerColors;
                }
            }
        }
        /// <summary>
        /// 当前序列集合
        /// </summary>
        private List<SeriesInfo> CurSeriesInfoList
        {
            get
            {
                // Always the non-cross list, whatever display type the active panel has.
                return PanlSeriesInfoList;
            }
        }

        /// <summary>
        /// 当前启用的序列
        /// </summary>
        private List<SeriesInfo> CurUseSeriesInfoList
        {
            get
            {
                // Chosen by the active panel's display type: CrossPnael gives the cross-panel
                // list, and every other type gives the normal list.
                if (CurMacroSet.SetInfo.ShowDataType == ShowDataType.CrossPnael)
                {
                    return CrossPanlSeriesInfoList;
                }
                else
                {
                    return PanlSeriesInfoList;

                }
            }

        }
        /// <summary>
        /// 当前交叉面板的序列集合
        /// </summary>
        private List<SeriesInfo> CurCrossSeriesInfoList
        {
            get
            {
                return CrossPanlSeriesInfoList;

            }
        }

        #endregion

        /// <summary>
        /// In Client mode every panel starts in the Normal display type; in Client and AllData mode
        /// the container subscribes to ConnectManager packets; in Web mode no subscription is made
        /// and _quoteSeriesIdList stays null.
        /// </summary>
        public MacroChartContainter(Control con, Source source = Source.Web)
        {
            // Stored first because the mode checks below and the MacroSet panels depend on it.
            _source = source;
            ParentControl = con;

            // Holds the nine per-location settings objects, the current layout and the selected
            // location per layout; it is created first because every panel and Cur* property reads
            // it.
            macroDefalutData = new MacroDefalutData();
            if (_source == Source.Client)
            {
                macroDefalutData.ChartSetInfo.ShowDataType = ShowDataType.Normal;
                macroDefalutData.LeftChartSetInfo.ShowDataType = ShowDataType.Normal;
                macroDefalutData.RightChartSetInfo.ShowDataType = ShowDataType.Normal;
                macroDefalutData.UpChartSetInfo.ShowDataType = ShowDataType.Normal;
                macroDefalutData.DownChartSetInfo.ShowDataType = ShowDataType.Normal;

                macroDefalutData.UpLeftChartSetInfo.ShowDataType = ShowDataType.Normal;
                macroDefalutData.UpRightChartSetInfo.ShowDataType = ShowDataType.Normal;
                macroDefalutData.DownLeftChartSetInfo.ShowDataType = ShowDataType.Normal;
                macroDefalutData.DownRightChartSetInfo.ShowDataType = ShowDataType.Normal;
            }
            // The pending-request list exists only in Client mode and in AllData mode (the local-debt
            // browser's chart sheet), the modes that listen for packets.
            if (_source == Source.Client || _source == Source.AllData)
            {
                _quoteSeriesIdList = new List<int>();

                //添加处理从服务器获取的数据的显示
                ConnectManager.CreateInstance().DataPacketReceived += MacroChartManager_DataPacketReceived;
            }

            // The year-to-rows index and the year list start empty.
            rowYearDict = new Dictionary<int, List<DataRow>>();
            yearList = new List<int>();

            chartType = ChartType.Line; ;
            // Like the other parts, the toolbar receives the host control and the source; each
            // handler wired below is a method of this container.
            tool = new ChartTool(con, source);
            tool.ButtonClick += new ChartTool.ButtonClickHander(Tool_ButtonClick);
            tool.ChartChanged += new ChartTool.ChartTypeChangedHandler(Tool_ChartChanged);
            tool.DrawCustomerShape += new ChartTool.DrawCustomerShapeHandler(Tool_DrawCustomerShape);
            tool.SwitchSigleDoubleCharted += new ChartTool.SwitchSigleDoubleChartedHandler(Tool_SwitchSigleDoubleCharted);
            tool.FontChanged += new ChartTool.FontChangedHandler(Tool_FontChanged);//字体与指标
            tool.FontStyleChanged += new ChartTool.FontStyleChangedHandler(Tool_FontStyleChanged);
            tool.CustomterChartLineCoarseandFine += new ChartTool.LineCoarseandFineHandler(Tool_CustomterChartLineCoarseandFine);
            tool.CustomterChartLineStypeChange += new ChartTool.LineStypeChangeHandler(Tool_CustomterChartLineStypeChange);
            tool.ColorSelected += new ChartTool.ColorSelectedHnadler(Tool_ColorSelected);
            tool.ExportChanged += new ChartTool.ExportChangedHandler(Tool_ExportChanged);
            tool.Save += new ChartTool.SaveHandler(Tool_Save);
            tool.MaxRestoreChanged += new ChartTool.MaxRestoreChangedHandler(Tool_MaxRestoreChanged);
            tool.SelectedChanged += new ChartTool.SelectedChangedHandler(Tool_SelectedChanged);
            tool.UnDo += new ChartTool.UndoHandler(Tool_UnDo);
            tool.ReturnDataEvent += new ChartTool.ReturnDataHandler(Tool_ReturnDataEvent);
            // Registers the toolbar in the base class's Charts collection; the splitter is added
            // later.
            Charts.Add(tool);

            //计算右侧宽度
            rightWidth = DPIHelper.Instance.GetDPIValue(390);

            // Built before the settings panels and before XAxisFormat is set, because that setter
            // calls SetXYRSpan on CurGraphPane.
            chartManger = new ChartManger(con, _source);


            // The single-chart tab has square corners and a grey fill.
            chartSet_btn = CreateButton("图表设置", "chartset");
            chartSet_btn.RadiusMode = ButtonExChart.RadiusType.None;
            chartSet_btn.BackgourndBrush = BrushManager.Brush_235_235_235;
            chartSet_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
            chartSet_btn.FillPathBrush = BrushManager.Brush_238_238_238;
            chartSet_btn.BoderPen = PenManager.Pen_238_238_238;

            // In the two-pane pairs the first tab (up, left) starts with an orange fill and white
            // text, and the second (down, right) with a grey fill and dark text; LeftTop and
            // RightTop round the outer corners of each pair.
            upSet_btn = CreateButton("上图设置", "upset");
            upSet_btn.RadiusMode = ButtonExChart.RadiusType.LeftTop;
            upSet_btn.BackgourndBrush = BrushManager.Brush_246_246_246;
            upSet_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
            upSet_btn.FillPathBrush = BrushManager.Brush_249_107_39;
            upSet_btn.BoderPen = PenManager.Pen_249_107_39;

            downSet_btn = CreateButton("下图设置", "downset");
            downSet_btn.RadiusMode = ButtonExChart.RadiusType.RightTop;
            downSet_btn.BackgourndBrush = BrushManager.Brush_246_246_246;
            downSet_btn.FontSolidBrush = BrushManager.Brush_56_56_56;
            downSet_btn.FillPathBrush = BrushManager.Brush_238_238_238;
            downSet_btn.BoderPen = PenManager.Pen_238_238_238;

            leftSet_btn = CreateButton("左图设置", "leftset");
            leftSet_btn.RadiusMode = ButtonExChart.RadiusType.LeftTop;
            leftSet_btn.BackgourndBrush = BrushManager.Brush_246_246_246;
            leftSet_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
            leftSet_btn.FillPathBrush = BrushManager.Brush_249_107_39;
            leftSet_btn.BoderPen = PenManager.Pen_249_107_39;

            rightSet_btn = CreateButton("右图设置", "rightset");
            rightSet_btn.RadiusMode = ButtonExChart.RadiusType.RightTop;
            rightSet_btn.BackgourndBrush = BrushManager.Brush_246_246_246;
            rightSet_btn.FontSolidBrush = BrushManager.Brush_56_56_56;
            rightSet_btn.FillPathBrush = BrushManager.Brush_238_238_238;
            rightSet_btn.BoderPen = PenManager.Pen_238_238_238;


            // All four grid tabs start orange with white text; only the outer two, upper-left and
            // lower-right, get rounded corners, and the middle two get none.
            upLeft_btn = CreateButton("左上图设置", "upleftset");
            upLeft_btn.RadiusMode = ButtonExChart.RadiusType.LeftTop;
            upLeft_btn.BackgourndBrush = BrushManager.Brush_246_246_246;
            upLeft_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
            upLeft_btn.FillPathBrush = BrushManager.Brush_249_107_39;
            upLeft_btn.BoderPen = PenManager.Pen_249_107_39;

            upRight_btn = CreateButton("右上图设置", "uprightset");
            upRight_btn.RadiusMode = ButtonExChart.RadiusType.None;
            upRight_btn.BackgourndBrush = BrushManager.Brush_246_246_246;
            upRight_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
            upRight_btn.FillPathBrush = BrushManager.Brush_249_107_39;
            upRight_btn.BoderPen = PenManager.Pen_249_107_39;

            downLeft_btn = CreateButton("左下图设置", "downleftset");
            downLeft_btn.RadiusMode = ButtonExChart.RadiusType.None;
            downLeft_btn.BackgourndBrush = BrushManager.Brush_246_246_246;
            downLeft_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
            downLeft_btn.FillPathBrush = BrushManager.Brush_249_107_39;
            downLeft_btn.BoderPen = PenManager.Pen_249_107_39;

            downRight_btn = CreateButton("右下图设置", "downrightset");
            downRight_btn.RadiusMode = ButtonExChart.RadiusType.RightTop;
            downRight_btn.BackgourndBrush = BrushManager.Brush_246_246_246;
            downRight_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
            downRight_btn.FillPathBrush = BrushManager.Brush_249_107_39;
            downRight_btn.BoderPen = PenManager.Pen_249_107_39;

            // Each pane location gets one MacroSet holding the matching settings object from
            // macroDefalutData. SetEnevt wires every panel to the same handlers, so the handlers
            // find their target through CurMacroSet and the other Cur* properties.
            singleChartSet = new MacroSet(con, PanelLoc.SingleChart, source);
            singleChartSet.SetInfo = macroDefalutData.ChartSetInfo;
            SetEnevt(singleChartSet);


            upChartSet = new MacroSet(con, PanelLoc.Up, source);
            upChartSet.SetInfo = macroDefalutData.UpChartSetInfo;
            SetEnevt(upChartSet);

            downChartSet = new MacroSet(con, PanelLoc.Down, source);
            downChartSet.SetInfo = macroDefalutData.DownChartSetInfo;
            SetEnevt(downChartSet);

            leftChartSet = new MacroSet(con, PanelLoc.Left, source);
            leftChartSet.SetInfo = macroDefalutData.LeftChartSetInfo;
            SetEnevt(leftChartSet);

            rightChartSet = new MacroSet(con, PanelLoc.Right, source);
            rightChartSet.SetInfo = macroDefalutData.RightChartSetInfo;
            SetEnevt(rightChartSet);

            upLeftChartSet = new MacroSet(con, PanelLoc.UpLeft, source);
            upLeftChartSet.SetInfo = macroDefalutData.UpLeftChartSetInfo;
            SetEnevt(upLeftChartSet);

            upRightChartSet = new MacroSet(con, PanelLoc.UpRight, source);
            upRightChartSet.SetInfo = macroDefalutData.UpRightChartSetInfo;
            SetEnevt(upRightChartSet);

            downLeftChartSet = new MacroSet(con, PanelLoc.DownLeft, source);
            downLeftChartSet.SetInfo = macroDefalutData.DownLeftChartSetInfo;
            SetEnevt(downLeftChartSet);

            downRightChartSet = new MacroSet(con, PanelLoc.DownRight, source);
            downRightChartSet.SetInfo = macroDefalutData.DownRightChartSetInfo;
            SetEnevt(downRightChartSet);
            // Runs only after all nine panels exist.
            SetDefaultColors();

            //这个必备的分割线
            _vSplit = new VSplit();
            // The splitter draws no right-hand line, and a double-click on it goes to
            // _vSplit_DoubleClick.
            _vSplit.IsDrawRightLine = false;
            _vSplit.ParentControl = this.ParentControl;
            _vSplit.DoubleClick += new VSplit.DoubleClickHandler(_vSplit_DoubleClick);
            Charts.Add(_vSplit);


            //这个肯定是日期格式
            XAxisFormat = "yyyy-MM";
            // In Client mode the MacroDefalutData property is then set to null, after the defaults
            // above have been applied.
            if (_source == Source.Client)
            {
                this.MacroDefalutData = null;
            }
        }

        #region 图表设置

        /// <summary>
        /// float.Parse uses the current culture, and text that is not a number throws
        /// FormatException before the tension is changed. A valid value becomes
        /// chartManger.SmoothTension, and the chart is redrawn.
        /// </summary>
        private void MacroChart_NumTextChanged(string value)
        {
            chartManger.SmoothTension = (float.Parse(value));
            chartManger.DrawChart();
        }


        /// <summary>
        /// Subscribes one panel to every settings event, and all nine panels share these handlers.
        /// Colour selection goes to Tool_ColorSelected, the same handler the toolbar uses, and the
        /// cross-area and cross-indicator events reuse the indicator-checked delegate type.
        /// </summary>
        private void SetEnevt(MacroSet set)
        {
            set.LineCoarseandFine += new MacroSet.LineCoarseandFineHandler(MacroRightChart_LineCoarseandFine);
            set.EndpointTypeChanged += new MacroSet.EndpointTypeChangedHandler(MacroRightChart_EndpointTypeChanged);
            set.LengedValueChanged += new MacroSet.LengedValueChangedHandler(MacroRightChart_LengedValueChanged);
            set.LineStypeChange += new MacroSet.LineStypeChangeHandler(MacroRightChart_LineStypeChange);
            set.SetXyTick += new MacroSet.SetXyTickHandler(MacroRightChart_SetXyTick);
            set.DateFormatChanged += new MacroSet.DateFormatChangedHandler(MacroRightChart_DateFormatChanged);
            set.SetStepChanged += new MacroSet.SetStepChangedHandler(MacroRightChart_SetStepChanged);
            set.SetMaxMinChanged += new MacroSet.SetMaxMinChangedHandler(MacroRightChart_SetMaxMinChanged);
            set.ResetChanged += new MacroSet.ResetChangedHandler(MacroRightChart_ResetChanged);
            set.PieDateTimeChanged += new MacroSet.PieDateTimeChangedHandler(MacroRightChart_PieDateTimeChanged);
            set.DataTagPostionChanged += new MacroSet.DataTagPostionChangedHandler(MacroRightChart_DataTagPostionChanged);
            set.IndicatorCheckedChanged += new MacroSet.IndicatorCheckedChangedHandler(MacroRightChart_IndicatorCheckedChanged);
            set.TextChanged += new MacroSet.TextChangedHandler(MacroRightChart_TextChanged);
            set.ChartTypeChanged += new MacroSet.ChartTypeChangedHandler(MacroRightChart_ChartTypeChanged);
            set.ColorSelected += new MacroSet.ColorSelectedHnadler(Tool_ColorSelected);
            set.XYAxisChanged += new MacroSet.XYAxisChangedHandler(MacroRightChart_XYAxisChanged);

            set.DateTimeChanged += new MacroSet.DateTimeChangedHandler(MacroRightChart_DateTimeChanged);
            set.ListboxSelectedItemChanged += new MacroSet.ListboxSelectedItemChangedHandler(MacroRightChart_ListboxSelectedItemChanged);
            set.IndicatorChangedError += new MacroSet.IndicatorChangedErrorHandler(MacroRightChart_IndicatorChangedError);
            set.ChangedToLineType += new MacroSet.ChangedToLineTypeHandler(Set_ChangedToLineType);

            set.SeasonLegendChanged += new MacroSet.SeasonLegendChangedHandler(Set_SeasonLegendChanged);
            set.SetDataStartTime += new MacroSet.SetDataStartEndTimeHandler(Set_SetDataStartTime);
            set.SetDataEndTime += new MacroSet.SetDataStartEndTimeHandler(Set_SetDataEndTime);
            set.ShowDataTypeChanged += new MacroSet.ShowDataTypeChangedHandler(Set_ShowDataTypeChanged);

            set.CrossAreaCheckedChanged += new MacroSet.IndicatorCheckedChangedHandler(Set_CrossAreaCheckedChanged);
            set.CrossIndicatorCheckedChanged += new MacroSet.IndicatorCheckedChangedHandler(Set_CrossIndicatorCheckedChanged);
        }
        #endregion

        //处理从服务器返回的数据包
        void MacroChartManager_DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            // Every exception, including one thrown while drawing, is caught and logged with its
            // stack trace, so a failing batch is dropped without reaching the sender and the
            // panels are not enabled by this call.
            try
            {
                // Packets whose id this container did not request are ignored; the handler is
                // subscribed only in Client and AllData modes, where the id list exists.
                if (!_quoteSeriesIdList.Contains(e.DataPacket.MsgId)) return;
                // A failed packet's id is removed from _quoteSeriesIdList as well, but only
                // successful packets are stored in quoteList.
                {
                    if (e.Success) quoteList.Add(e.DataPacket as QuoteSeriesDataPacket);
                    lock (lockQuoteList)
                    {
                        // The count check right after the removal decides whether this reply was
                        // the last one.
                        _quoteSeriesIdList.Remove(e.DataPacket.MsgId);
                    }
                    // Zero pending ids means every request has answered, whether it succeeded or
                    // failed. Example: ids 101, 102 and 103 are sent and 102 fails; after the
                    // third reply the list is empty, quoteList holds two packets, and those two
                    // are drawn.
                    if (_quoteSeriesIdList.Count == 0)//代表请求全部返回了
                    {
                        string curTemplateGuid = null;
                        if (currentTemplateGuid != null)
                        {
                            curTemplateGuid = currentTemplateGuid;
                        }


                        // The indicator index is reused across batches: it is cleared if it
                        // exists, and otherwise created with room for 60 entries.
                        if (indPacketDic != null)
                        {
                            indPacketDic.Clear();
                        }
                        else
                        {
                            indPacketDic = new Dictionary<int, QuoteSeriesDataPacket>(60);
                        }
                        // Each packet is indexed under every customer indicator id it carries, and
                        // a later packet overwrites an earlier one for a repeated id. Example:
                        // packet A with ids 3 and 5, then packet B with id 5, gives 3→A and 5→B.
                        foreach (QuoteSeriesDataPacket qsDataPacket in quoteList)
                        {
                            foreach (int msgId in qsDataPacket.CustomerIndicatorIdList)
                            {
                                indPacketDic[msgId] = qsDataPacket;
                            }
                        }

                        // The batch is drawn when either guid is null or the two match, so it is
                        // skipped only if currentTemplateGuid has meanwhile changed to a different
                        // non-null value.
                        if (!(curTemplateGuid != null && currentTemplateGuid != null) || curTemplateGuid == currentTemplateGuid)
                        {
                            // setDynamicData runs with the captured guid on the handler's own
                            // thread, before any drawing.
                            setDynamicData(true, curTemplateGuid);
                            // Control.Invoke runs the drawing synchronously on the thread that
                            // owns ParentControl, so the handler waits until the chart has been
                            // drawn.
                            ParentControl.Invoke(new MethodInvoker(() =>
                            {
                                chartManger.DrawChart();
                                // The label count is looked up by chartManger.CurPanelLoc; the
                                // axis spans are then recalculated for the pane and settings
                                // chosen by the layout.
                                CurMacroSet.SetDataCount(chartManger.LabelCountDic[chartManger.CurPanelLoc]);
                                SetXYRSpan(CurGraphPane, SetInfo, CurMacroSet);
                            }));

                            // The container and all nine set panels are enabled once the reply set
                            // is drawn; setEanble also enables them when replies are still missing
                            // after EnableWaitMilliseconds.
                            EnablePanels();

                        }
                    }
                }
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("地方债务：画图数据：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// X轴字段名
        /// </summary>
        public string XAxisFiledName
        {
            get
            {
                // Pass-through to chartManger, which stores the name of the x-axis column.
                return chartManger.XAxisFileName;
            }
            set
            {
                chartManger.XAxisFileName = value;
            }
        }

        /// <summary>
        /// X轴日期格式
        /// </summary>
        public string XAxisFormat
        {
            set
            {
                xAxisFormat = value;
                xAxisFormat = "yyyy-MM-dd";
                // The unit comes from the number of '-'-separated parts: 'yyyy-MM-dd' gives three
                // parts and Day, 'yyyy-MM' gives two and Month, and a single part stays Year.
                string[] parts = xAxisFormat.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                DateUnit unit = DateUnit.Year;
                if (parts.Length == 2)
                {
                    unit = DateUnit.Month;
                }
                if (parts.Length == 3)
                {
                    unit = DateUnit.Day;
                }
                SetFormat(unit);

                // The format is copied into all nine settings objects, so switching layout or pane
                // keeps the same x-axis format.
                macroDefalutData.ChartSetInfo.XYAxis.X_Format = xAxisFormat;
                macroDefalutData.LeftChartSetInfo.XYAxis.X_Format = xAxisFormat;
                macroDefalutData.RightChartSetInfo.XYAxis.X_Format = xAxisFormat;
                macroDefalutData.UpChartSetInfo.XYAxis.X_Format = xAxisFormat;
                macroDefalutData.DownChartSetInfo.XYAxis.X_Format = xAxisFormat;
                macroDefalutData.UpLeftChartSetInfo.XYAxis.X_Format = xAxisFormat;
                macroDefalutData.UpRightChartSetInfo.XYAxis.X_Format = xAxisFormat;
                macroDefalutData.DownLeftChartSetInfo.XYAxis.X_Format = xAxisFormat;
                macroDefalutData.DownRightChartSetInfo.XYAxis.X_Format = xAxisFormat;

                // Only the current pane's spans are recalculated here.
                SetXYRSpan(CurGraphPane, SetInfo, CurMacroSet);
            }
        }
    }
}
