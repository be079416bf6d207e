/*
 * Builds a settings panel for a macro indicator chart and keeps it in step with a MacroSetInfo
 * object. The constructor creates the list or block tree, labels, radio buttons, combo boxes, date
 * pickers and buttons, adds each to Charts and wires its events to handlers in this class. The
 * Source passed in decides which tree, chart-type menu and date pickers are built and wired.
 * Assigning SetInfo pushes a MacroSetInfo into the time controls and radio buttons. The handlers
 * below write user edits back into that same object and raise DateTimeChanged or
 * LengedValueChanged, so SetInfo must be assigned before any of them runs.
 */
using EmChart;
using ChartControl = EmChart.ChartControl;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace CalveTor.UI.ChartModel {

    /// <summary>
    /// 宏观指标设置
    /// </summary>
    public partial class MacroIndicatorSet : ChartBase {

        /// <summary>
        /// When true, Time_box_NumberValueChanged and EndTime_ValueChanged return at once, without
        /// touching setInfo or raising events.
        /// </summary>
        private bool isSet = false;
        /// <summary>
        /// 列表控件
        /// </summary>
        private ListControlChart listChart;

        /// <summary>
        /// 选项面板 分块树
        /// </summary>
        private BlockTreeChart crossTreeChart;


        /// <summary>
        /// 时间设置：
        /// </summary>
        private LableChart timeLable;

        /// <summary>
        /// '类型：
        /// </summary>
        private LableChart typeLable;

        /// <summary>
        /// 坐标轴 '
        /// </summary>
        private LableChart xyLable;

        /// <summary>
        /// 填充：
        /// </summary>
        private LableChart fillLable;

        /// <summary>
        /// 线条
        /// </summary>
        private LableChart lineLable;

        /// <summary>
        /// 图例名称
        /// </summary>
        private LableChart lengedLable;

        /// <summary>
        /// 数值标签
        /// </summary>
        private LableChart dataTagLable;

        /// <summary>
        /// 近
        /// </summary>
        private LableChart yearLable;

        /// <summary>
        /// 位于
        /// </summary>
        private LableChart spanLable;

        /// <summary>
        /// 近期
        /// </summary>
        private RadioButtonChart time_radio;

        /// <summary>
        /// 区间
        /// </summary>
        private RadioButtonChart time_between;

        /// <summary>
        /// 左
        /// </summary>
        private RadioButtonChart x_radio;

        /// <summary>
        /// 右
        /// </summary>
        private RadioButtonChart y_radio;

        private TextBoxChart time_box;

        private DateTimeChart startTime;

        private DateTimeChart endTime;

        private DateChart startTimeDataC;

        private DateChart endTimeDataC;

        private ComboxExChart season_combox;

        private ComboxExChart line_combox;

        private ComboxExChart fill_combox;

        private ComboxExChart line_Fill_combox;

        private ComboxExChart line_one_combox;

        private ComboxExChart line_two_combox;

        private ComboxExChart line_three_combox;

        private ComboxExChart year_date_combox;

        private ButtonExChart center_btn;

        private ButtonExChart left_btn;

        private ButtonExChart right_btn;

        private ButtonExChart up_btn;

        private ButtonExChart down_btn;

        private ButtonExChart maxmin_btn;

        private TextBoxChart lengend_txtBox;

        /// <summary>
        /// 数据栏标签
        /// </summary>
        private Dictionary<string, string> dataTagDict = new Dictionary<string, string>();

        /// <summary>
        /// 数据标签数
        /// </summary>
        private int MaxDataTagCount = 20;

        /// <summary>
        /// Caps the years box (time_box.MaxValue). Minus one, it is also the widest start-to-end
        /// span EndTime_ValueChanged allows for radar charts (in months) and pie charts (in years),
        /// giving at most 8 periods.
        /// </summary>
        private int seasonMax = 8;

        private int checkItemCountMax = 12;

        private int InitChekItemCountMax = 12;

        private bool isRessetPieDateCombox = false;

        /// <summary>
        /// Spacing scaled for screen DPI in the constructor: pad5 is GetDPIValue(5) and pad10 is
        /// twice that.
        /// </summary>
        private int pad10 = 0;
        private int pad5 = 0;
        private int dataCount = 0;
        /// <summary>
        /// False while the constructor builds the controls; set to true as its last step.
        /// </summary>
        private bool _isLoad = false;
        private bool toolChanged = false;
        private bool isSeasonCom = false;
        private bool isSToDoubles;

        /// <summary>
        /// Backing field of TempChartType. It starts as StandardChart, and the SetInfo setter may
        /// switch it to ComplexBarChart.
        /// </summary>
        private ChartControl.ChartType tChartType = ChartControl.ChartType.StandardChart;

        /// <summary>
        /// 指标来源
        /// </summary>
        private ChartControl.Source _source;

        #region  交叉
        /// <summary>
        /// 已勾选指标列表
        /// </summary>
        private List<string> crossCheckIndList;
        /// <summary>
        /// 已勾选地区列表
        /// </summary>
        private List<string> crossCheckAreaList;
        /// <summary>
        /// 交叉指标节点字典
        /// </summary>
        private Dictionary<string, Node> crossIndNodeDic;
        /// <summary>
        /// 交叉地区节点字典
        /// </summary>
        private Dictionary<string, Node> crossAreaNodeDic;
        /// <summary>
        /// 指标根节点
        /// </summary>
        private Node indRootNode;
        /// <summary>
        /// 地区根节点
        /// </summary>
        private Node areaRootNode;
        #endregion

        private string lastSelectId;

        /// <summary>
        /// Reads and writes go straight to the year date combo box's selection.
        /// </summary>
        public Item SelectedDateTimeForReason
        {
            get => year_date_combox.SelectedItem;
            set => year_date_combox.SelectedItem = value;
        }

        /// <summary>
        /// Forwards to the list control's selection, so setting it changes the highlighted row.
        /// </summary>
        public Item SelectedItem
        {
            get
            {
                return listChart.SelectedItem;
            }
            set
            {
                listChart.SelectedItem = value;
            }
        }

        public Node SelectedNode
        {
            get
            {
                // Returns the node for the first selected code in the tree, or null when nothing
                // is selected or the code is not in NodeDict. It reads crossTreeChart, which is
                // only built for the CrossIndiatorSet source.
                if (crossTreeChart.Table.SelectedCodeList != null && crossTreeChart.Table.SelectedCodeList.Count > 0 && crossTreeChart.NodeDict.ContainsKey(crossTreeChart.Table.SelectedCodeList[0]))
                    return crossTreeChart.NodeDict[crossTreeChart.Table.SelectedCodeList[0]];//正常判断
                else
                    return null;
            }
        }

        /// <summary>
        /// 一组
        /// </summary>
        private MacroSetInfo setInfo;

        public MacroSetInfo SetInfo
        {
            get
            {
                return setInfo;
            }
            set
            {
                // Stored first so that any handler reached through the control assignments below
                // compares against the new object. For example, if endTime raises ValueChanged
                // here, EndTime_ValueChanged finds dateTime equal to SetInfo.EndDateTime and
                // returns.
                setInfo = value;
                //滑动块
                time_box.Text = setInfo.Years.ToString();
                startTime.Value = setInfo.StartDateTime;
                endTime.Value = setInfo.EndDateTime;
                // Checks the matching radio and calls Radio_CheckedChanged with the same id
                // ("between" or "time"), so the dependent controls follow without relying on an
                // event from Checked.
                if (setInfo.IsBetween)
                {
                    time_between.Checked = true;
                    Radio_CheckedChanged("between", true);
                }
                else
                {
                    time_radio.Checked = true;
                    Radio_CheckedChanged("time", true);
                }

                // With no per-indicator settings the left-axis radio is selected; otherwise the
                // axis radios keep their current state.
                if (setInfo.IndiatorSetInfoDict.Count == 0)
                {
                    x_radio.Checked = true;
                    Radio_CheckedChanged("left", true);
                }

                if (setInfo.IndiatorSetInfoDict != null && setInfo.IndiatorSetInfoDict.Count > 0)
                {
                    // forceColumn stays true only if every indicator's ChartType is
                    // ComplexBarChart or ComplexBarLineChart; for example, two bar entries and one
                    // standard line entry clear it. When it stays true and TempChartType differs
                    // from setInfo.ChartType, TempChartType becomes ComplexBarChart.
                    bool forceColumn = true;
                    foreach (var item in setInfo.IndiatorSetInfoDict.Keys)
                    {
                        if (setInfo.IndiatorSetInfoDict[item].ChartType != ChartControl.ChartType.ComplexBarChart && setInfo.IndiatorSetInfoDict[item].ChartType != ChartControl.ChartType.ComplexBarLineChart)
                        {
                            forceColumn = false;
                        }
                    }
                    if (forceColumn && TempChartType != setInfo.ChartType)
                        TempChartType = ChartControl.ChartType.ComplexBarChart;
                }
            }
        }

        public ChartControl.ChartType TempChartType { get => tChartType; set => tChartType = value; }

        /// <summary>
        /// 季节选择下拉框
        /// </summary>
        public Item SeasonComboxSelectedItem
        {
            get
            {
                return season_combox.SelectedItem;
            }
        }

        public List<Item> IndicatorItemList
        {
            get
            {
                return listChart.ItemList;
            }
        }

        public Dictionary<string, Node> CrossTreeNodeSource
        {
            get
            {
                return crossTreeChart.NodeDict;
            }
        }

        public List<Node> CrossAreaTreeNodeList
        {
            // Returns the children of the area root node; areaRootNode must be assigned before
            // this is read.
            get
            {
                return areaRootNode.ChildNodeList;
            }
        }

        public List<Node> CrossIndTreeNodeList
        {
            // Returns the children of the indicator root node; indRootNode must be assigned before
            // this is read.
            get
            {
                return indRootNode.ChildNodeList;
            }
        }

        public List<string> CrossAreaCheckNodeIdList
        {
            // Returns the checked area id list itself, which is null until it is assigned.
            get
            {
                return crossCheckAreaList;
            }
        }

        public List<string> CrossIndCheckNodeIdList
        {
            get
            {
                return crossCheckIndList;
            }
        }

        public Dictionary<string, bool> CrossAreaCheckNodeTextDic
        {
            get
            {
                // Builds a new dictionary on each read, keyed by the node text of every checked
                // area id found in crossAreaNodeDic. Ids missing from the dictionary are skipped,
                // and two ids with the same text share one key. A null or empty checked list
                // yields an empty dictionary.
                Dictionary<string, bool> textList = new Dictionary<string, bool>();
                if (crossCheckAreaList != null && crossCheckAreaList.Count > 0)
                {
                    foreach (string s in crossCheckAreaList)
                    {
                        if (crossAreaNodeDic.ContainsKey(s))
                            textList[crossAreaNodeDic[s].Text] = true;
                    }
                }
                return textList;
            }
        }

        private int indNodeCheckCountMax = 12;//max单个指标的限制
        //图形类型
        public Item SelectedChartTypeItem
        {
            get
            {
                return line_combox.SelectedItem;
            }
        }

        /// <summary>
        /// Tag栏的名称与变量属性关联
        /// </summary>
        public Dictionary<string, string> DataTagDict
        {
            // Returns the field's own dictionary, so entries a caller adds are seen by this panel.
            get
            {
                return dataTagDict;
            }
        }

        public ComboxExChart SeasonCombox
        {
            get
            {
                return season_combox;
            }
        }

        private ChartControl.ShowDataType _showDataType;
        public ChartControl.ShowDataType ShowDataType
        {
            get
            {
                return _showDataType;
            }
            set
            {
                // Every assignment, including the ones in the constructor, reruns LayOut.
                _showDataType = value;
                LayOut();
            }
        }

        public MacroIndicatorSet(Control con, ChartControl.Source source = ChartControl.Source.WindF9)
        {
            // pad5 is 5 converted for the current DPI; pad10 is always exactly twice pad5.
            pad5 = DPIHelper.Instance.GetDPIValue(5);
            pad10 = 2 * pad5;
            _isLoad = false;
            _source = source;
            ParentControl = con;

            //列表控件
            listChart = new ListControlChart(con);
            // Turns the list into a checkbox list whose checked rows can also be selected. The
            // four handlers hooked below cover selection and check changes, both before and after
            // they happen.
            listChart.IsSplitCheckedSelected = true;
            listChart.IsSelectedContainIcon = true;
            listChart.IsCheckedAllowSelected = true;
            listChart.IsCheckedRowSelectedStatus = true;//是否保持勾选行选中的情况
            listChart.IsShowEllipsis = true;
            listChart.ListBoxsType = ListControlChart.ListBoxType.CheckBox;
            listChart.LeftPadding = this.pad10;
            listChart.IsRadioSelectCheck = true;
            SetListBoxImage();
            listChart.SelectedBackgroundBrush = BrushManager.Brush_233_233_233;//选中背景色
            listChart.BackgroundBrush = BrushManager.Brush_255_255_255;//背景色
            listChart.SelectedFontBrush = BrushManager.Brush_102_102_102;  //点击之后的状态
            listChart.FontBrush = BrushManager.Brush_102_102_102;
            listChart.BorderPen = PenManager.Pen_233_233_233;
            listChart.IsDrawLeftBorder = false;
            listChart.IsDrawRightBorder = false;
            this.listChart.CheckedChanged += new ListControlChart.CheckedChangedHandler(this.ListChart_CheckedChanged);
            this.listChart.SelectedItemChanged += new ListControlChart.SelectedItemChangedHandler(ListChart_SelectedItemChanged);
            this.listChart.SelectedItemBeforeChanged += new ListControlChart.SelectedItemBeforeChangedHandler(ListChart_SelectedItemBeforeChanged);
            this.listChart.BeforeCheckedChanged += new ListControlChart.BeforeCheckedChangedHandler(ListChart_BeforeCheckedChanged);//点击之前
            Charts.Add(listChart);

            // The CrossIndiatorSet source builds a block tree with checkboxes and makes sure
            // ForbitSelectedRowId is a non-null list. Any other source, including WindF9, builds
            // no tree. The source also fixes ShowDataType and the wording of the time label.
            switch (source)
            {
                case ChartControl.Source.CrossIndiatorSet:
                    crossTreeChart = new BlockTreeChart(ParentControl);
                    crossTreeChart.Table.Property.IsCustomerShowCheckedBox = true;
                    crossTreeChart.IsShowCheckedBox = true;
                    if (crossTreeChart.Table.Property.ForbitSelectedRowId == null) crossTreeChart.Table.Property.ForbitSelectedRowId = new List<string>();
                    crossTreeChart.CheckedChangedChanged += new BlockTreeChart.CheckedChangedHandler(CrossTreeChart_CheckedChangedChanged);
                    crossTreeChart.SelectRowChange += new BlockTreeChart.SelectRowChangeHandler(CrossTreeChart_SelectRowChange);
                    Charts.Add(crossTreeChart);
                    ShowDataType = ChartControl.ShowDataType.CrossIndiatorSet;
                    timeLable = CreateLable("时间：");
                    break;
                case ChartControl.Source.WindF9:
                default:
                    timeLable = CreateLable("时间设置：");
                    ShowDataType = ChartControl.ShowDataType.WindF9;
                    break;
            }

            #region 标签
            //时间选择：
            typeLable = CreateLable("类型：");
            xyLable = CreateLable("坐标轴：");
            fillLable = CreateLable("填充：");
            lineLable = CreateLable("线条：");
            lengedLable = CreateLable("图例名称：");
            dataTagLable = CreateLable("数值标签：");
            yearLable = CreateLable("年");
            spanLable = CreateLable("~");
            spanLable.FontAnthor = StringFormatManager.StringFormat_VTop_HCenter;
            #endregion

            #region 时间选择
            // Each radio gets a display text and an id. The ids "time", "between" and "left" are
            // the strings the SetInfo setter passes to Radio_CheckedChanged.
            time_radio = CreateRadioButton("近", "time");
            time_between = CreateRadioButton("位于", "between");
            x_radio = CreateRadioButton("左轴", "left");
            x_radio.Checked = true;
            y_radio = CreateRadioButton("右轴", "right");
            //近 x 年
            time_box = CreateTextBox();
            time_box.IsNumber = true;
            time_box.IsShowUpDownButton = true;
            time_box.MinValue = 1;
            time_box.TextBox.IsSelectedAll = true;
            time_box.MaxValue = seasonMax;
            time_box.NumberValueChanged += new TextBoxChart.NumberValueChangedHandler(Time_box_NumberValueChanged);
            //放在日期选择之前
            season_combox = CreateCombox();
            season_combox.SelectedItemChanged += new ComboxExChart.SelectedItemChangedHandler(Season_combox_SelectedItemChanged);
            #endregion
            #region 类型下拉菜单
            line_combox = CreateCombox();
            // The cross-indicator source offers five chart types. Other sources offer seven,
            // adding smooth lines with and without markers, and their ids skip 6 and 7. Each
            // item's Tag carries the ChartType it stands for.
            switch (source)
            {
                case ChartControl.Source.CrossIndiatorSet:
                    line_combox.ItemList = new List<Item>() {
                        new Item(){Id = 1, Name = "line",ItemText = "折线图",Tag=ChartControl.ChartType.StandardChart},
                        new Item(){Id = 2, Name = "LineDiamond",ItemText = "带标记折线图",Tag=ChartControl.ChartType.StandardChartWithDot},
                        new Item(){Id = 3, Name = "bar",ItemText = "柱状图",Tag=ChartControl.ChartType.BarChart},
                        new Item(){Id = 4, Name = "slot",ItemText = "散点图",Tag=ChartControl.ChartType.ScatterChart},
                        new Item(){Id = 5, Name = "area",ItemText = "面积图",Tag=ChartControl.ChartType.AreaChart},
                    };
                    break;
                case ChartControl.Source.WindF9:
                default:
                    line_combox.ItemList = new List<Item>() {
                        new Item(){Id = 1, Name = "line",ItemText = "折线图",Tag=ChartControl.ChartType.StandardChart},
                        new Item(){Id = 2, Name = "LineDiamond",ItemText = "带标记折线图",Tag=ChartControl.ChartType.StandardChartWithDot},
                        new Item(){Id = 3, Name = "line_smooth",ItemText = "平滑折线图",Tag=ChartControl.ChartType.SmoothChart},
                        new Item(){Id = 4, Name = "LineDiamondSmooth",ItemText = "带标记平滑折线图",Tag=ChartControl.ChartType.SmoothChartWithDot},
                        new Item(){Id = 5, Name = "bar",ItemText = "柱状图",Tag=ChartControl.ChartType.BarChart},
                        new Item(){Id = 8, Name = "slot",ItemText = "散点图",Tag=ChartControl.ChartType.ScatterChart},
                        new Item(){Id = 9, Name = "area",ItemText = "面积图",Tag=ChartControl.ChartType.AreaChart},
                    };
                    break;
            }
            // The first type is selected before SelectedItemChanged is hooked, so this default
            // does not run Line_combox_SelectedItemChanged.
            line_combox.SelectedItem = line_combox.ItemList[0];
            line_combox.SelectedItemChanged += new ComboxExChart.SelectedItemChangedHandler(Line_combox_SelectedItemChanged);
            // The drop-down height fits every item plus 3: with seven items of height h it is 7h +
            // 3, with five items 5h + 3. It reads ItemList[0], so the list must not be empty.
            int height = line_combox.ItemList.Count * line_combox.ItemList[0].ItemHeight + 3;
            line_combox.MenuItemHeight = height;
            #endregion
            #region 填充
            fill_combox = CreateCombox();
            // The fill and line-colour combos react on MouseDown through their own handlers
            // instead of a MenuShowBefore hook.
            fill_combox.DefaultImage = ImageIconManager.Fill_01;
            fill_combox.IsItemImage = true;
            fill_combox.MouseDown += new EventHandler(Fill_combox_MouseDown);
            #endregion
            #region 线条
            line_Fill_combox = CreateCombox();
            line_Fill_combox.DefaultImage = ImageIconManager.Line_color;
            line_Fill_combox.IsItemImage = true;
            line_Fill_combox.MouseDown += new EventHandler(Line_Fill_combox_MouseDown);

            line_one_combox = CreateCombox();
            line_one_combox.IsItemImage = true;
            line_one_combox.IsZeroToDefaultImage = true;
            line_one_combox.DropMenu.IsDrawTopLine = true;
            line_one_combox.DefaultImage = ImageIconManager.Linebold;
            //针对于线粗下拉选项
            line_one_combox.ItemImageList = new List<Image>() { ImageIconManager.Line_width_1,
                ImageIconManager.Line_width_2,ImageIconManager.Line_width_3,
                ImageIconManager.Line_width_4,ImageIconManager.Line_width_5};
            line_one_combox.ItemImageSelectedList = new List<Image>() { ImageIconManager.Line_width_1_orange,
                ImageIconManager.Line_width_2_orange,ImageIconManager.Line_width_3_orange,
                ImageIconManager.Line_width_4_orange,ImageIconManager.Line_width_5_orange};
            line_one_combox.MenuShowBefore += new ComboxExChart.MenuShowBeforeHandler(Line_one_combox_MenuShowBefore);

            line_two_combox = CreateCombox();
            line_two_combox.IsItemImage = true;
            line_two_combox.IsZeroToDefaultImage = true;
            line_two_combox.DropMenu.IsDrawTopLine = true;
            line_two_combox.DefaultImage = ImageIconManager.Linetype;
            line_two_combox.ItemImageList = new List<Image>() { ImageIconManager.Line_1,
                ImageIconManager.Line_2,ImageIconManager.Line_3,
                ImageIconManager.Line_4,ImageIconManager.Line_5,
                ImageIconManager.Line_6,ImageIconManager.Line_7,
                ImageIconManager.Line_8};
            line_two_combox.ItemImageSelectedList = new List<Image>() { ImageIconManager.Line_1_orange,
                ImageIconManager.Line_2_orange,ImageIconManager.Line_3_orange,
                ImageIconManager.Line_4_orange,ImageIconManager.Line_5_orange,
                ImageIconManager.Line_6_orange,ImageIconManager.Line_7_orange,
                ImageIconManager.Line_8_orange};
            line_two_combox.MenuShowBefore += new ComboxExChart.MenuShowBeforeHandler(Line_two_combox_MenuShowBefore);

            line_three_combox = CreateCombox();
            line_three_combox.ID = "Endpoint";
            line_three_combox.IsItemImage = true;
            line_three_combox.DropMenu.IsDrawTopLine = true;
            line_three_combox.DefaultImage = ImageIconManager.Endpoint;
            line_three_combox.ItemImageList = new List<Image>() {
                ImageIconManager.Point_arrow_write,
                ImageIconManager.Point_cicle_write,
                ImageIconManager.Point_lx_write,
                ImageIconManager.Point_arrow_black,
                ImageIconManager.Point_cicle_black,
                ImageIconManager.Point_lx_black,
            };
            line_three_combox.ItemImageSelectedList = new List<Image>() {
                ImageIconManager.Point_arrow_orange_0,
                ImageIconManager.Point_cicle_orange_0,
                ImageIconManager.Point_lx_orange_0,
                ImageIconManager.Point_arrow_orange,
                ImageIconManager.Point_cicle_orange,
                ImageIconManager.Point_lx_orange,
            };
            line_three_combox.MovingSelctedItemIndex = 1;

            // Image-change handlers are hooked only after all three combos have their image lists.
            line_one_combox.SelectedImageChanged += new ComboxExChart.SelectedImageChangedHandler(Line_one_combox_SelectedImageChanged);
            line_two_combox.SelectedImageChanged += new ComboxExChart.SelectedImageChangedHandler(Line_two_combox_SelectedImageChanged);
            line_three_combox.SelectedImageChanged += new ComboxExChart.SelectedImageChangedHandler(Line_three_combox_SelectedImageChanged);
            line_three_combox.MenuShowBefore += new ComboxExChart.MenuShowBeforeHandler(Line_three_combox_MenuShowBefore);
            #endregion
            #region 下拉可选日期
            year_date_combox = CreateCombox();
            year_date_combox.SelectedItemChanged += new ComboxExChart.SelectedItemChangedHandler(Year_date_combox_SelectedItemChanged);
            year_date_combox.MenuShowBefore += new ComboxExChart.MenuShowBeforeHandler(Year_date_combox_MenuShowBefore);
            #endregion
            #region 图例名称
            lengend_txtBox = CreateTextBox();
            // The legend name is committed when the inner text box loses focus, not on every
            // keystroke.
            lengend_txtBox.TextBox.TextBox.LostFocus += new EventHandler(LengendTextBox_LostFocus);

            #endregion
            #region 数据标签
            // Each data-label position button gets a text, an id and pad5 padding, then the
            // smaller FontMicFont9 font.
            center_btn = CreateButton("居中", "center", pad5);
            center_btn.CFont = FontManager.CurrentFont.FontMicFont9;
            left_btn = CreateButton("靠左", "left", pad5);
            left_btn.CFont = FontManager.CurrentFont.FontMicFont9;
            right_btn = CreateButton("靠右", "right", pad5);
            right_btn.CFont = FontManager.CurrentFont.FontMicFont9;
            up_btn = CreateButton("靠上", "up", pad5);
            up_btn.CFont = FontManager.CurrentFont.FontMicFont9;
            down_btn = CreateButton("靠下", "down", pad5);
            down_btn.CFont = FontManager.CurrentFont.FontMicFont9;
            maxmin_btn = CreateButton("最大最小值", "maxmin", pad5);
            maxmin_btn.CFont = FontManager.CurrentFont.FontMicFont9;
            #endregion


            // Both DateTimeChart pickers are built for every source, but their ValueChanged events
            // are wired only in the WindF9/default case.
            startTime = new DateTimeChart(ParentControl);
            startTime.IsRadiusRect = true;
            startTime.IsAllEdit = false;
            startTime.BorderPen = PenManager.Pen_210_210_210;
            Charts.Add(startTime);

            endTime = new DateTimeChart(ParentControl);
            endTime.IsRadiusRect = true;
            endTime.IsAllEdit = false;
            endTime.BorderPen = PenManager.Pen_210_210_210;
            Charts.Add(endTime);

            switch (source)
            {
                case ChartControl.Source.CrossIndiatorSet:
                    //DateChart
                    startTimeDataC = new DateChart(ParentControl);
                    startTimeDataC.IsRadiusRect = true;
                    startTimeDataC.BorderPen = PenManager.Pen_210_210_210;
                    Charts.Add(startTimeDataC);

                    endTimeDataC = new DateChart(ParentControl);
                    endTimeDataC.IsRadiusRect = true;
                    endTimeDataC.BorderPen = PenManager.Pen_210_210_210;
                    Charts.Add(endTimeDataC);

                    // The cross source adds year-month DateChart pickers and routes date changes
                    // through their handlers instead of the DateTimeChart ones.
                    startTimeDataC.TimeType = DateTimeType.YearMonth;
                    endTimeDataC.TimeType = DateTimeType.YearMonth;
                    this.startTimeDataC.ValueChanged += new DateChart.ValueChangedHander(this.StartTimeData_ValueChanged);
                    this.endTimeDataC.ValueChanged += new DateChart.ValueChangedHander(this.EndTimeData_ValueChanged);
                    break;
                case ChartControl.Source.WindF9:
                default:
                    startTime.ValueChanged += new DateTimeChart.ValueChangedHander(this.StartTime_ValueChanged);
                    endTime.ValueChanged += new DateTimeChart.ValueChangedHander(this.EndTime_ValueChanged);
                    break;
            }
            _isLoad = true;  //绘制出来
        }

        /// <summary>
        /// 图例名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LengendTextBox_LostFocus(object sender, EventArgs e)
        {
            string ctext = "";
            string cid = "";
            // In CrossIndiator mode the entry is keyed by GetId() and compared with the selected
            // tree node's text. In every other mode it is keyed by the Name of the selected season
            // or list item.
            if (ShowDataType == ChartControl.ShowDataType.CrossIndiator)
            {
                string input = lengend_txtBox.TextBox.TextBox.Text.Trim();//修改的文字
                // With no node selected ctext is empty, so the shortcut for matching the row's own
                // text cannot apply.
                ctext = SelectedNode != null ? SelectedNode.Text : "";
                cid = GetId();
                // Nothing happens when the id has no entry or the text is unchanged; unchanged
                // text raises no event.
                if (!setInfo.CrossIndiatorSetInfoDict.ContainsKey(cid)) return;
                var oldName = setInfo.CrossIndiatorSetInfoDict[cid].LegedName;//修改前的值
                if (oldName == input) return;
                // Typing back exactly the row's own text is stored and announced without the
                // length or sensitive-word checks.
                if (input == ctext && !string.IsNullOrEmpty(input)) //输入值和选中行一致直接赋值 不允许为空
                {
                    setInfo.CrossIndiatorSetInfoDict[cid].LegedName = input;
                    if (LengedValueChanged != null)
                        LengedValueChanged(cid);
                    return;
                }
                else
                {
                    // Length is counted in bytes of Encoding.Default, not characters, so the
                    // character limit depends on that encoding: 30 characters of 3 bytes each make
                    // 90 bytes and are refused. Empty input restores the row text and over-long
                    // input restores the old name; either way the restored text is stored and the
                    // event is raised.
                    if (Encoding.Default.GetBytes(input).Length > 80 || string.IsNullOrEmpty(input))
                    {//80除于2为 循环输入的文字长度
                        lengend_txtBox.Text = string.IsNullOrEmpty(input) ? ctext : oldName;
                        setInfo.CrossIndiatorSetInfoDict[cid].LegedName = lengend_txtBox.Text;
                        if (LengedValueChanged != null)//值改变事件
                            LengedValueChanged(cid);
                        return;
                    }
                    else
                    {
                        // A name flagged by DataCore's sensitive-word check shows a message and
                        // puts the old name back in the box. The stored name is left untouched and
                        // no event is raised.
                        if (!string.IsNullOrEmpty(input) && Data.DataCore.DataCore.CreateInstance().IsCheckSensitiveStr(input))
                        {
                            MessageHelper.MessageShow("提示", "暂不支持使用该图例名称，请修改！", ButtonControlExChart.ButtonType.OK);
                            lengend_txtBox.Text = oldName; return;
                        }
                        if (oldName == input) return;
                        // A name that passes every check is stored and falls through to the single
                        // event raise at the end of the method.
                        setInfo.CrossIndiatorSetInfoDict[cid].LegedName = input;
                    }
                }
            }
            else
            {
                string input = lengend_txtBox.TextBox.TextBox.Text.Trim();//修改的文字
                // Radar and pie charts take the current entry from the season combo; every other
                // type takes it from the list. Both paths need a selected item.
                if (setInfo.ChartType == ChartControl.ChartType.Radar || setInfo.ChartType == ChartControl.ChartType.Pie)//雷达图、饼图下拉选项
                {
                    ctext = season_combox.SelectedItem.ItemText;
                    cid = season_combox.SelectedItem.Name;
                }
                else
                {
                    ctext = listChart.SelectedItem.ItemText;
                    cid = listChart.SelectedItem.Name;
                }

                // The same sequence of checks as the cross branch, applied to IndiatorSetInfoDict.
                if (!setInfo.IndiatorSetInfoDict.ContainsKey(cid)) return;
                var oldName = setInfo.IndiatorSetInfoDict[cid].LegedName;//修改前的值
                if (oldName == input) return;
                if (input == ctext && !string.IsNullOrEmpty(input)) //输入值和选中行一致直接赋值 不允许为空
                {
                    setInfo.IndiatorSetInfoDict[cid].LegedName = input;
                    if (LengedValueChanged != null)
                        LengedValueChanged(cid);
                    return;
                }
                else
                {
                    if (Encoding.Default.GetBytes(input).Length > 80 || string.IsNullOrEmpty(input))
                    {//80除于2为 循环输入的文字长度
                        lengend_txtBox.Text = string.IsNullOrEmpty(input) ? ctext : oldName;
                        setInfo.IndiatorSetInfoDict[cid].LegedName = lengend_txtBox.Text;
                        if (LengedValueChanged != null)//值改变事件
                            LengedValueChanged(cid);
                        return;
                    }
                    else
                    {
                        if (Data.DataCore.DataCore.CreateInstance().IsCheckSensitiveStr(input))
                        {
                            MessageHelper.MessageShow("提示", "暂不支持使用该图例名称，请修改！", ButtonControlExChart.ButtonType.OK);
                            lengend_txtBox.Text = oldName; return;
                        }
                        if (oldName == input) return;
                        setInfo.IndiatorSetInfoDict[cid].LegedName = input;
                    }
                }
            }
            // Reached only by the accepted-name paths of both branches, which raise
            // LengedValueChanged here once.
            if (LengedValueChanged != null)
                LengedValueChanged(cid);
        }

        void Time_box_NumberValueChanged(string id, double value)
        {
            if (isSet) return;
            // The double is cast to int, which drops any fraction (3.0 gives 3). An unchanged year
            // count raises nothing; otherwise the count is stored and DateTimeChanged fires.
            if (setInfo.Years == (int)value) return;
            setInfo.Years = (int)value;
            if (DateTimeChanged != null)
                DateTimeChanged();
        }
        /// <summary>
        /// 截止日期
        /// </summary>
        /// <param name="dateTime"></param>
        void EndTime_ValueChanged(DateTime dateTime)
        {
            // Returns while isSet is true or when the picked date already equals the stored end,
            // which also ignores values pushed in by the SetInfo setter.
            if (isSet || dateTime == SetInfo.EndDateTime) return;
            int maxsource;
            // An end before the start is replaced by start + 4 months for radar charts or start +
            // 4 years for all others; a start in January of year Y gives January of Y+4 for a line
            // chart. The stored start is not changed.
            if (dateTime < startTime.Value)
            {
                endTime.Value = setInfo.ChartType == ChartControl.ChartType.Radar ? startTime.Value.AddMonths(4) : startTime.Value.AddYears(4);
                setInfo.EndDateTime = endTime.Value;
                if (DateTimeChanged != null)
                    DateTimeChanged();  //结束日期早于起始日期则置为起始时间+4年（雷达图+4月）
            }
            else
            {
                setInfo.EndDateTime = endTime.Value;
                // maxsource is 7, so radar and pie windows hold at most 8 periods. For a radar
                // chart, an end in October moves a January start up to March (October minus 7
                // months). Pie charts do the same in years: an end in year Y lifts any earlier
                // start to Y-7. Other chart types keep whatever start they have.
                maxsource = seasonMax - 1;
                if (setInfo.ChartType == ChartControl.ChartType.Radar)
                {
                    if (setInfo.EndDateTime.AddMonths(-maxsource) > setInfo.StartDateTime)
                    {
                        setInfo.StartDateTime = setInfo.EndDateTime.AddMonths(-maxsource);
                        startTime.Value = setInfo.StartDateTime;
                    }
                }
                else if (setInfo.ChartType == ChartControl.ChartType.Pie) //饼图
                {
                    if (setInfo.EndDateTime.AddYears(-maxsource) > setInfo.StartDateTime)
                    {
                        setInfo.StartDateTime = setInfo.EndDateTime.AddYears(-maxsource);
                        startTime.Value = setInfo.StartDateTime;
                    }
                }
                // Raised once on this path, after setInfo and the start picker both hold the final
                // dates.
                if (DateTimeChanged != null)
                    DateTimeChanged(); //结束日期值改变

            }
        }
    }
}
