/*
 * Builds a settings side panel for a chart: title and source text boxes, a hidden period box, a
 * "展示形式" combo box for the Resaerch source, and two tab-like buttons that swap between an
 * indicator-settings child panel and an axis-settings child panel. The two children raise their
 * own events, which MacroSet re-raises under the same names, adding CurPanelLoc where the handler
 * signature carries a panel location. Most public members pass straight through to the indicator
 * panel or the axis panel. A shared MacroSetInfo is pushed into both children by the SetInfo
 * setter and must be assigned before most methods run, since they read setInfo without a null
 * check. The title box is refilled from the first checked indicator unless the user has typed a
 * title, which isChangeTitle tracks.
 */
using EmChart;
using EmChart.ChartControl;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Item = CalveTor.UI.Controls.BC.Item;

namespace CalveTor.UI.ChartModel
{
    #region 图表宏设置
    /// <summary>
    /// 图图表宏设置
    /// </summary>
    public class MacroSet : ChartBase
    {
        #region Events

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        public event ButtonClickHander ButtonClick; //设置按钮状态

        /// <summary>
        /// 饼图日期选项Changed
        /// </summary>
        public event PieDateTimeChangedHandler PieDateTimeChanged; //饼图日期选项Changed

        /// <summary>
        /// 端点类型
        /// </summary>
        public event EndpointTypeChangedHandler EndpointTypeChanged; //端点类型

        /// <summary>
        /// 线条粗细
        /// </summary>
        public event LineCoarseandFineHandler LineCoarseandFine; //线条粗细

        /// <summary>
        /// 图例的值的改变
        /// </summary>
        public event LengedValueChangedHandler LengedValueChanged; //图例的值的改变

        /// <summary>
        /// 线条类型
        /// </summary>
        public event LineStypeChangeHandler LineStypeChange; //线条类型
        /// <summary>
        /// 设置坐标是否显示事件
        /// </summary>
        public event SetXyTickHandler SetXyTick;

        /// <summary>
        /// 设置DataTimeFormat
        /// </summary>
        public event DateFormatChangedHandler DateFormatChanged;
        /// <summary>
        /// 步长设置改变
        /// </summary>
        public event SetStepChangedHandler SetStepChanged;
        /// <summary>
        /// 最大值设置改变
        /// </summary>
        public event SetMaxMinChangedHandler SetMaxMinChanged;

        /// <summary>
        /// 重置Chart
        /// </summary>
        public event ResetChangedHandler ResetChanged;

        /// <summary>
        /// CheckedChanged事件
        /// </summary>
        public event IndicatorCheckedChangedHandler IndicatorCheckedChanged;

        /// <summary>
        /// ShowDataTag位置
        /// </summary>
        public event DataTagPostionChangedHandler DataTagPostionChanged;

        /// <summary>
        /// TextBox改变
        /// </summary>
        public event TextChangedHandler TextChanged;

        /// <summary>
        /// 图表类型值改变
        /// </summary>
        public event ChartTypeChangedHandler ChartTypeChanged;

        /// <summary>
        /// 颜色选择颜色
        /// </summary>
        public event ColorSelectedHnadler ColorSelected;

        /// <summary>
        /// 坐标轴
        /// </summary>
        public event XYAxisChangedHandler XYAxisChanged;

        /// <summary>
        /// 日期改变
        /// </summary>
        public event DateTimeChangedHandler DateTimeChanged;

        /// <summary>
        /// ListBox选中节点改变
        /// </summary>
        public event ListboxSelectedItemChangedHandler ListboxSelectedItemChanged;

        /// <summary>
        /// 指标是否超过最大值限制
        /// </summary>
        public event IndicatorChangedErrorHandler IndicatorChangedError;

        /// <summary>
        /// 改变曲线线
        /// </summary>
        public event ChangedToLineTypeHandler ChangedToLineType;

        /// <summary>
        /// 期数改变
        /// </summary>
        public event NumTextChangedHandler NumTextChanged;

        /// <summary>
        /// 季节图例改变
        /// </summary>
        public event SeasonLegendChangedHandler SeasonLegendChanged;

        /// <summary>
        /// x轴开始时间改改变
        /// </summary>
        public event SetDataStartEndTimeHandler SetDataStartTime;

        /// <summary>
        ///  x轴结束时间改改变
        /// </summary>
        public event SetDataStartEndTimeHandler SetDataEndTime;

        /// <summary>
        /// 展示形式改变
        /// </summary>
        public event ShowDataTypeChangedHandler ShowDataTypeChanged;
        #endregion

        #region 事件声明

        /// <summary>
        /// Raised only from IndicatorSet_CrossIndicatorCheckedChanged, which the constructor
        /// subscribes only when the source is Resaerch, so other sources never fire it.
        /// </summary>
        public event IndicatorCheckedChangedHandler CrossIndicatorCheckedChanged;

        /// <summary>
        /// Like CrossIndicatorCheckedChanged, this is forwarded only for the Resaerch source, but
        /// it forwards without refreshing the title.
        /// </summary>
        public event IndicatorCheckedChangedHandler CrossAreaCheckedChanged;

        /// <summary>
        /// 设置按钮代理
        /// </summary>
        public delegate void ButtonClickHander(string id);

        /// <summary>
        /// 饼图日期选项代理
        /// </summary>
        public delegate void PieDateTimeChangedHandler(Controls.BC.Item item, PanelLoc panelLoc);

        /// <summary>
        /// 端点类型
        /// </summary>
        public delegate void EndpointTypeChangedHandler();

        /// <summary>
        /// 线条粗细
        /// </summary>
        public delegate void LineCoarseandFineHandler(bool barBorderVisible);

        /// <summary>
        /// 图例代理
        /// </summary>
        public delegate void LengedValueChangedHandler(string id);

        /// <summary>
        /// 线条类型
        /// </summary>
        public delegate void LineStypeChangeHandler(bool barBorderVisible);
        /// <summary>
        /// 坐标代理
        /// </summary>
        public delegate void SetXyTickHandler(string id);

        /// <summary>
        /// 设置DataTimeFormat
        /// </summary>
        public delegate void DateFormatChangedHandler();

        /// <summary>
        /// 步长设置改变
        /// </summary>
        public delegate void SetStepChangedHandler(string type, double span, DateUnit unit);

        /// <summary>
        /// 最大最小值设置改变
        /// </summary>
        public delegate void SetMaxMinChangedHandler(string type);

        /// <summary>
        /// 重置Chart
        /// </summary>
        public delegate void ResetChangedHandler(string type);

        /// <summary>
        /// CheckedChanged事件
        /// </summary>
        public delegate void IndicatorCheckedChangedHandler(Item item, PanelLoc panelLoc);

        /// <summary>
        /// 数据Tag位置
        /// </summary>
        public delegate void DataTagPostionChangedHandler();

        /// <summary>
        /// 文本输入框内容改变
        /// </summary>
        public delegate void TextChangedHandler(bool isTitle);

        /// <summary>
        ///图表类型值改变
        /// </summary>
        public delegate void ChartTypeChangedHandler(string id);

        /// <summary>
        /// 颜色选择
        /// </summary>
        public delegate void ColorSelectedHnadler(string id, Rectangle rect);

        /// <summary>
        /// 坐标轴
        /// </summary>
        public delegate void XYAxisChangedHandler();

        /// <summary>
        /// 日期改变
        /// </summary>
        public delegate void DateTimeChangedHandler(PanelLoc panelLoc);

        /// <summary>
        /// ListBox选中节点改变
        /// </summary>
        public delegate void ListboxSelectedItemChangedHandler();

        /// <summary>
        /// 指标是否超过最大值限制
        /// </summary>
        /// <param name="isOk"> 满足指标上限最大值</param>
        public delegate void IndicatorChangedErrorHandler(bool isOk);

        /// <summary>
        /// 改变曲线线
        /// </summary>
        public delegate void ChangedToLineTypeHandler(ChartType chartType);
        /// <summary>
        /// 期数改变
        /// </summary>
        public delegate void NumTextChangedHandler(string value);

        /// <summary>
        /// 季节图例改变
        /// </summary>
        public delegate void SeasonLegendChangedHandler(MacroSetInfo mSetInfo);

        /// <summary>
        /// x轴开始时间改改变
        /// </summary>
        public delegate void SetDataStartEndTimeHandler(DateTime dateTime);

        /// <summary>
        /// 展示形式改变
        /// </summary>
        public delegate void ShowDataTypeChangedHandler(ShowDataType showDataType, PanelLoc panelLoc);
        #endregion
        /// <summary>
        /// 当前面板Loc
        /// </summary>
        public PanelLoc CurPanelLoc;

        #region 成员变量
        /// <summary>
        /// Holds which panel is showing; the code here only ever assigns "indset" or "xyset",
        /// matching the two button IDs, and Layout and the click handler compare against these
        /// strings.
        /// </summary>
        private string curIndOrXY = ""; //当前图表图例设置和坐标轴设置点击

        /// <summary>
        /// 标题标签
        /// </summary>
        private LableChart titleLabel;

        /// <summary>
        /// 来源标签
        /// </summary>
        private LableChart soureLable;

        /// <summary>
        /// 标题的文本框
        /// </summary>
        private TextBoxChart title_box;

        /// <summary>
        /// 信源文本框
        /// </summary>
        private TextBoxChart source_box;

        /// <summary>
        /// 指标设置按钮
        /// </summary>
        private ButtonExChart indSet_btn;

        /// <summary>
        /// 坐标轴设置按钮
        /// </summary>
        private ButtonExChart xySet_btn;

        /// <summary>
        /// 图表指标设置
        /// </summary>
        private MacroIndicatorSet indicatorSet;

        /// <summary>
        ///  图表坐标轴设置
        /// </summary>
        private MacroChartXYSet xySet;

        /// <summary>
        /// 宏观期数
        /// </summary>
        private TextBoxChart numText;

        /// <summary>
        /// 是否改变过标题，如果当前图表指标发生改变切修改过标题才不替换为最后一个
        /// </summary>
        private bool isChangeTitle = false;

        /// <summary>
        /// Chooses the indicator button caption, whether the show-type controls exist, which layout
        /// branch Layout takes and which child refreshes start and end times.
        /// </summary>
        private Source _source = Source.Macroeconomics;

        /// <summary>
        /// 圆角半径
        /// </summary>
        private int radius10 = DPIHelper.Instance.GetDPIValue(10);

        /// <summary>
        /// 展示形式
        /// </summary>
        private LableChart showTypeLabel;

        /// <summary>
        /// 展示形式
        /// </summary>
        private ComboxExChart showTypeCombox;

        /// <summary>
        /// 综合设置信息
        /// </summary>
        private MacroSetInfo setInfo = null;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="panelLoc">当前面板的Loc</param>
        public MacroSet(Control con, PanelLoc panelLoc, Source source = Source.Macroeconomics)
        {
            // Fields are set before any control is created because CreateLable, CreateTextBox and
            // CreateButton all build their controls on ParentControl.
            _source = source;
            CurPanelLoc = panelLoc;
            ParentControl = con;
            // Starts on the indicator panel, which matches the initial button colours below and
            // the fact that only indicatorSet is added to Charts.
            curIndOrXY = "indset";

            // Each Create* helper also adds the new control to Charts, so the creation order here
            // is the order the controls join the chart collection.
            titleLabel = CreateLable("图表标题：");
            soureLable = CreateLable("数据来源：");
            title_box = CreateTextBox("title");
            source_box = CreateTextBox("mark");

            // Title and source edits are committed on LostFocus rather than per keystroke, so
            // validation and TextChanged happen once per edit.
            title_box.TextBox.TextBox.LostFocus += TextBoxTitle_LostFocus;
            source_box.TextBox.TextBox.LostFocus += SourceTextBox_LostFocus;
            numText = CreateTextBox("num");
            // Unlike the title and source boxes, the period box reports every value change; empty
            // values are dropped in the handler.
            numText.TextBoxValueChanged += NumText_TextBoxValueChanged;
            // Only the button caption depends on source: Resaerch reads "数据设置", Macroeconomics and
            // every other source read "指标设置"; the ID stays "indset" so the click handler treats
            // all of them alike.
            switch (source)
            {
                #region 宏观模块
                case Source.Macroeconomics:
                    indSet_btn = CreateButton("指标设置", "indset", 26);
                    break;
                #endregion

                #region 研究模块
                case Source.Resaerch:
                    indSet_btn = CreateButton("数据设置", "indset", 26);
                    break;
                #endregion
                default:
                    indSet_btn = CreateButton("指标设置", "indset", 26);
                    break;
            }

            // The two buttons form one pill: the left one is rounded on the left, the right one on
            // the right, and the active one is filled orange with white text.
            indSet_btn.RadiusMode = ButtonExChart.RadiusType.Left;
            indSet_btn.BoderPen = PenManager.Pen_255_102_0;
            indSet_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
            indSet_btn.FillPathBrush = BrushManager.Brush_255_102_0;

            // Starts in the inactive look, white fill and dark text, because the indicator panel
            // is shown first.
            xySet_btn = CreateButton("坐标轴设置", "xyset", 26);
            xySet_btn.RadiusMode = ButtonExChart.RadiusType.Right;
            xySet_btn.BoderPen = PenManager.Pen_255_102_0;
            xySet_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
            xySet_btn.FillPathBrush = BrushManager.Brush_255_255_255;


            // The local-debt editor (AllData) sets regions against indicators: the cross-section set.
            indicatorSet = new MacroIndicatorSet(con, source == Source.AllData ? Source.CrossIndiatorSet : source);
            
            // Every indicator-panel event is routed to a private handler that re-raises it on
            // MacroSet; a few handlers also update the title or the axis button before raising.
            indicatorSet.EndpointTypeChanged += IndicatorSet_EndpointTypeChanged;
            indicatorSet.LineCoarseandFine += IndicatorSet_LineCoarseandFine;
            indicatorSet.LengedValueChanged += IndicatorSet_LengedValueChanged;
            indicatorSet.LineStypeChange += IndicatorSet_LineStypeChange;
            indicatorSet.PieDateTimeChanged += IndicatorSet_PieDateTimeChanged;
            indicatorSet.DataTagPostionChanged += IndicatorSet_DataTagPostionChanged;
            indicatorSet.IndicatorCheckedChanged += IndicatorSet_IndicatorCheckedChanged;
            indicatorSet.ChartTypeChanged += IndicatorSet_ChartTypeChanged;
            indicatorSet.ColorSelected += IndicatorSet_ColorSelected;
            indicatorSet.XYAxisChanged += IndicatorSet_XYAxisChanged;
            indicatorSet.DateTimeChanged += IndicatorSet_DateTimeChanged;
            // Start and end time changes from both child panels share the same two handlers, so
            // listeners see one pair of events regardless of which panel produced them.
            indicatorSet.SetDataEndTime += XySet_SetDataEndTime;
            indicatorSet.SetDataStartTime += XySet_SetDataStartTime;
            indicatorSet.ListboxSelectedItemChanged += IndicatorSet_ListboxSelectedItemChanged;
            indicatorSet.IndicatorChangedError += IndicatorSet_IndicatorChangedError;
            indicatorSet.ChangedToLineType += IndicatorSet_ChangedToLineType;
            indicatorSet.SeasonLegendChanged += IndicatorSet_SeasonLegendChanged;
            // The cross-section check events are wired only for Resaerch; for other sources
            // CrossAreaCheckedChanged and CrossIndicatorCheckedChanged are never raised.
            if (_source == Source.Resaerch)
            {
                indicatorSet.CrossAreaCheckedChanged += IndicatorSet_CrossAreaCheckedChanged;
                indicatorSet.CrossIndicatorCheckedChanged += IndicatorSet_CrossIndicatorCheckedChanged;
            }
            // Only indicatorSet joins Charts here; xySet is added and removed by the button click
            // and ShowIndicatorSet, so at most one of the two is in the collection at a time.
            Charts.Add(indicatorSet);

            // xySet gets the unmapped source, while indicatorSet was built with
            // Source.CrossIndiatorSet when the source is AllData.
            xySet = new MacroChartXYSet(con, source);
            xySet.SetXyTick += XySet_SetXyTick;
            xySet.DateFormatChanged += XySet_DateFormatChanged;
            xySet.SetStepChanged += XySet_SetStepChanged;
            xySet.SetMaxMinChanged += XySet_SetMaxMinChanged;
            xySet.ResetChanged += XySet_ResetChanged;
            // The axis panel's colour picker reuses the indicator panel's handler, so
            // ColorSelected fires for colour picks from either panel.
            xySet.ColorSelected += IndicatorSet_ColorSelected;
            xySet.SetDataEndTime += XySet_SetDataEndTime;
            xySet.SetDataStartTime += XySet_SetDataStartTime;
            // A freshly built panel treats its title as automatic until the user edits it or
            // SetInfo supplies one.
            isChangeTitle = false;
            //研究模块
            if (source == Source.Resaerch)
            {
                // These controls exist only for Resaerch; UpdataTitleBox, ShowIndicatorSet and
                // Layout touch them only on that source, so they stay null otherwise.
                showTypeLabel = CreateLable("展示形式：");
                showTypeCombox = CreateCombox();
                showTypeCombox.ItemList = new List<Item>()
                {
                    new Item() { Id = 1, Name = "TimeSeries", ItemText = "时间序列" },
                    new Item() { Id = 2, Name = "CrossData", ItemText = "截面数据" },
                };
                // Selecting the first item while the handler is not yet attached means
                // construction does not run showTypeCombox_SelectedItemChanged, which would read
                // SetInfo before it is set.
                showTypeCombox.SelectedItem = showTypeCombox.ItemList[0];
                showTypeCombox.SelectedItemChanged += showTypeCombox_SelectedItemChanged;
                // Sizes the drop-down to fit every item plus 3 pixels; with the two items here it
                // is 2 * ItemHeight + 3.
                var combHeight = showTypeCombox.ItemList.Count * showTypeCombox.ItemList[0].ItemHeight + 3;
                showTypeCombox.MenuItemHeight = combHeight;
            }
        }

        /// <summary>
        /// Applies a show-type choice: Id 1 means TimeSeries, any other Id means CrossData; the
        /// type is stored on the indicator panel and copied into SetInfo, so SetInfo must be
        /// assigned before the user can change the combo.
        /// </summary>
        private void showTypeCombox_SelectedItemChanged(Item item)
        {
            indicatorSet.ShowDataType = item.Id == 1 ? ShowDataType.TimeSeries : ShowDataType.CrossData;
            SetInfo.ShowDataType = indicatorSet.ShowDataType;
            // Both panels relayout because the set of controls they show depends on the show type.
            if (xySet != null)
            {
                xySet.SetXYSetLayout();
            }
            if (indicatorSet != null)
            {
                indicatorSet.SetLayout();
            }
            // An automatic title follows the new mode, taken from the first checked cross-tree
            // text or first checked indicator; a user-typed title is left as it is.
            if (!IsChangeTitle)
                UpdataTitleBox(false);
            // Raised last so listeners see the panels, SetInfo and title already updated.
            ShowDataTypeChanged?.Invoke(indicatorSet.ShowDataType, CurPanelLoc);
        }
        #endregion

        #region 控件内事件
        /// <summary>
        /// Forwards the period text; an empty or null value is ignored so listeners never receive
        /// an empty period.
        /// </summary>
        private void NumText_TextBoxValueChanged(string id, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            NumTextChanged?.Invoke(value);
        }
        #endregion

        #region 外部指标设置方法
        /// <summary>
        /// 饼图指标的具体时间
        /// </summary>
        public Item SelectedDateTimeForReason
        {
            // This property and the ones after it hold no state of their own; each read or write
            // goes straight to indicatorSet.
            get
            {
                return indicatorSet.SelectedDateTimeForReason;
            }

            set
            {
                indicatorSet.SelectedDateTimeForReason = value;
            }
        }

        /// <summary>
        ///  ListBox选中Item
        /// </summary>
        public Item SelectedItem
        {
            get
            {
                return indicatorSet.SelectedItem;
            }
            set
            {
                indicatorSet.SelectedItem = value;
            }
        }

        /// <summary>
        /// Read-only pass-through of the indicator panel's selected tree node.
        /// </summary>
        public Node SelectedNode
        {
            get
            {
                return indicatorSet.SelectedNode;
            }
        }

        /// <summary>
        /// 季节变动图COMBOX
        /// </summary>
        public ComboxExChart SeasonCombox
        {
            get
            {
                return indicatorSet.SeasonCombox;
            }
        }

        /// <summary>
        /// 图表宏设置
        /// </summary>
        public MacroSetInfo SetInfo
        {
            // Null until a caller assigns it; most methods below dereference setInfo without
            // checking.
            get { return setInfo; }
            // Assigning shares the same MacroSetInfo with both child panels and then reloads the
            // title and source boxes from it.
            set
            {
                setInfo = value;
                indicatorSet.SetInfo = value;
                xySet.SetInfo = value;
                // true marks the load as coming from saved settings, so the stored title is shown
                // and counted as a chosen title rather than replaced by an indicator name.
                UpdateTitle(true);
            }
        }

        /// <summary>
        /// 季节变动图ComBox中当前选择项
        /// </summary>
        public Item SeasonComboxSelectedItem
        {
            get
            {
                return indicatorSet.SeasonComboxSelectedItem;
            }
        }

        /// <summary>
        /// 图表指标中ListBox选中节点
        /// </summary>
        public List<Item> IndicatorItemList
        {
            get
            {
                return indicatorSet.IndicatorItemList;
            }
        }

        /// <summary>
        /// This property and the cross list properties below expose the indicator panel's
        /// cross-section tree state as returned by indicatorSet.
        /// </summary>
        public Dictionary<string, Node> CrossTreeNodeSource
        {
            get
            {
                return indicatorSet.CrossTreeNodeSource;
            }
        }

        public List<Node> CrossAreaTreeNodeList
        {
            get
            {
                return indicatorSet.CrossAreaTreeNodeList;
            }
        }
        public List<Node> CrossIndTreeNodeList
        {
            get
            {
                return indicatorSet.CrossIndTreeNodeList;
            }
        }
        public List<string> CrossAreaCheckNodeIdList
        {
            get
            {
                return indicatorSet.CrossAreaCheckNodeIdList;
            }
        }

        public List<string> CrossIndCheckNodeIdList
        {
            get
            {
                return indicatorSet.CrossIndCheckNodeIdList;
            }
        }
        public Dictionary<string, bool> CrossAreaCheckNodeTextDic
        {
            get
            {
                return indicatorSet.CrossAreaCheckNodeTextDic;
            }
        }

        /// <summary>
        /// 选中的ChartType Item
        /// </summary>
        public Item SelectedChartTypeItem
        {
            get
            {
                return indicatorSet.SelectedChartTypeItem;
            }
        }

        /// <summary>
        /// DataType选中情况
        /// </summary>
        public Dictionary<string, string> DataTagDict
        {
            get
            {
                return indicatorSet.DataTagDict;
            }
        }

        /// <summary>
        /// 是否改变过标题
        /// </summary>
        public bool IsChangeTitle
        {
            get { return isChangeTitle; }
            set { isChangeTitle = value; }
        }

        /// <summary>
        /// Applies to MacroSet and to both children, including the one currently hidden, so
        /// switching panels keeps the same enabled state.
        /// </summary>
        public void SetEnable(bool enable)
        {
            Enable = enable;
            indicatorSet.Enable = enable;
            xySet.Enable = enable;
        }

        public MacroCycle GetMacroCycle()
        {
            return indicatorSet.GetMacroCycle();
        }

        /// <summary>
        /// Syncs the panel to setInfo.ChartType: the indicator panel updates first, then the axis
        /// button is disabled for pie types and enabled for all others.
        /// </summary>
        public void SetChartTypeForIndicatorSet()
        {
            //单季节变动图处理期数，年份
            indicatorSet.SetChartType(false);
            //饼图只显示指标设置
            if (setInfo.IsPie(setInfo.ChartType))
            {
                // Pie charts have no axes, so the axis button is greyed and flagged disabled.
                xySet_btn.Enabled = false;
                xySet_btn.BoderPen = PenManager.Pen_182_182_182;
                xySet_btn.IsDisabled = true;
                // If the user was on the axis panel when the chart became a pie, the view is
                // forced back to indicator settings.
                if (curIndOrXY == "xyset")
                {
                    ShowIndicatorSet();
                }
            }
            else
            {
                // Non-pie types restore the orange border used by the button's active styling.
                xySet_btn.Enabled = true;
                xySet_btn.BoderPen = PenManager.Pen_255_102_0;
                xySet_btn.IsDisabled = false;
            }
        }

        /// <summary>
        /// 季节变动图中加载指标
        /// </summary>
        /// <param name="seriesInfoList"></param>
        public void SetSeasonComBox(List<SeriesInfo> seriesInfoList)
        {
            // The axis panel is reset first, then the indicator panel loads the season combo.
            xySet.SetXy();
            indicatorSet.SetSeasonComBox(seriesInfoList);
        }

        public void UpateSeasonCombItem(List<Item> itemList, Item selectedItem)
        {
            indicatorSet.UpateSeasonCombItem(itemList, selectedItem);
        }

        /// <summary>
        /// 图表指标中选中节点
        /// </summary>
        /// <returns></returns>
        public List<Item> SetListBoxItemList(List<Item> itemList, bool isTemplate, bool isChangeTitle)
        {
            // The list is loaded into the indicator panel, which returns the resulting item list;
            // setInfo.SeasonSelectedItemName lets it keep the season selection.
            xySet.SetXy();
            var itemList2 = indicatorSet.SetListBoxItemList(itemList, isTemplate, setInfo.SeasonSelectedItemName);
            // Only when the caller asks does the title follow the data; the parameter shadows the
            // field of the same name and does not change it.
            if (isChangeTitle)
            {
                // Season charts title after the indicator currently selected in the panel, e.g. a
                // SeasonLine chart with item "A" selected gets title "A".
                if (setInfo.ChartType == ChartType.SeasonLine || setInfo.ChartType == ChartType.SeasonLineAdd)
                {
                    if (indicatorSet.GetSelectItem() != null)
                    {
                        title_box.Text = indicatorSet.GetSelectItem().ItemText;
                        SetTitle(title_box.Text);
                    }
                }
                else
                {
                    // Other charts take the first item of the returned list; an empty or null list
                    // leaves the title untouched.
                    if (itemList2 != null && itemList2.Count > 0)
                    {
                        title_box.Text = itemList2[0].ItemText;
                        SetTitle(title_box.Text);
                    }
                }
            }
            return itemList2;
        }

        /// <summary>
        /// 节点搜索
        /// </summary>
        /// <param name="rootNodes"></param>
        /// <param name="nList"></param>
        /// <param name="checkNodeList"></param>
        public void SetCrossTreeSource(List<Node> rootNodes, List<Node> nList, List<string> checkNodeList = null)
        {
            // Ignored when indicatorSet is null, as after Dispose.
            if (indicatorSet != null)
                indicatorSet.SetDataSource(rootNodes, nList, checkNodeList);
        }

        /// <summary>
        /// 右轴被展开
        /// </summary>
        public void SetYRightExpand()
        {
            //XAxis_1X轴被展开
            xySet.SetYRightExpand();
            // The axis panel expands the right axis first, then the indicator panel refreshes
            // legend text and its right-axis settings.
            indicatorSet.UpdateLengedText();
            indicatorSet.XRSet();
        }

        /// <summary>
        /// 当图表类型（线形图|饼图|南丁格尔图）之间切换的时候dataTag，图例效果不变
        /// </summary>
        public void ResetLineTypeAndPointType()
        {
            indicatorSet.ResetLineTypeAndPointType();
        }

        /// <summary>
        /// 设置年份ComBox
        /// </summary>
        /// <param name="itemList"></param>
        /// <param name="isTempalte"></param>
        public void SetDateTimeComBox(List<Item> itemList, bool isTempalte)
        {
            indicatorSet.SetDateTimeCombox(itemList, isTempalte);
        }

        /// <summary>
        /// 更新选中状态
        /// </summary>
        public void UpdateCheckedStatus()
        {
            indicatorSet.UpdateCheckedStatus();
        }

        /// <summary>
        /// 模板初始化
        /// </summary>
        /// <param name="count"></param>
        public void SetDataCount(int count)
        {
            //XAxis_1X轴被展开
            xySet.SetYRightExpand();
            // true here, whereas SetAllInfo passes false to the same call; the flag is passed
            // straight to the indicator panel.
            indicatorSet.SetDataCount(count, true);

        }

        public void ResetSetSeasonSelected()
        {
            indicatorSet.ResetSetSeasonSelected();
        }

        /// <summary>
        /// 设置ListBox类型
        /// </summary>
        /// <param name="listBoxType"></param>
        public void SetListBoxType(ListControlChart.ListBoxType listBoxType)
        {
            indicatorSet.SetListBoxType(listBoxType);
        }

        /// <summary>
        /// 宏观数据设置日期
        /// </summary>
        public void SetDateTime()
        {
            indicatorSet.SetDateTime();
        }

        /// <summary>
        /// 经济概览时更新LableX
        /// </summary>
        public void UpdateLable(bool isHor)
        {
            xySet.UpdateLable(isHor);
        }

        /// <summary>
        /// 设置年份ComBox选中年份
        /// </summary>
        public void SetDateComboxSelected()
        {
            indicatorSet.SetDateComboxSelected();
        }

        /// <summary>
        ///  多指标转单指标设置年份ComBox选中项删除上一年，下一年
        /// </summary>
        /// <param name="cType"></param>
        public bool MutiToSingle(ChartType cType)
        {
            return indicatorSet.MutiToSingle(cType);
        }

        /// <summary>
        /// 设置经济概览XY
        /// </summary>
        public void SetXy()
        {
            xySet.SetXy();
        }

        /// <summary>
        /// 设置XYR的Span
        /// </summary>
        public void SetXYRSpan()
        {
            xySet.SetXYRSpan();
        }
        public void SetXYSetLayout()
        {
            xySet.SetXYSetLayout();
        }
        public List<Item> Reset()
        {
            return indicatorSet.Reset();
        }

        public List<Item> ResetCross()
        {
            return indicatorSet.ResetCross();
        }

        public List<Item> GetCrossIndCheckItemList()
        {
            return indicatorSet.GetCrossIndCheckItemList();
        }

        public void ListBoxRefresh()
        {
            indicatorSet.ListBoxRefresh();
        }

        /// <summary>
        /// 重置为指标设置面板（时间序列）
        /// </summary>
        public void ResetIndicatorSet()
        {
            // Already on indicator settings in the Macroeconomics source means nothing to reset;
            // every other source goes through ShowIndicatorSet so the Resaerch show type is forced
            // back to time series.
            if (curIndOrXY == "indset" && _source == Source.Macroeconomics)
                return;
            ShowIndicatorSet(true, true);
        }

        /// <summary>
        /// 重置为指标设置面板（截面数据）
        /// </summary>
        public void ResetCrossSet()
        {
            // Always switches to the indicator panel and, for Resaerch, forces the show type to
            // cross-section data.
            ShowIndicatorSet(true, false);
        }

        public void ResetButtonStautsExpectMaxMin()
        {
            indicatorSet.ResetButtonStautsExpectMaxMin();
        }

        /// <summary>
        /// 重置饼图指标设置日期ComBox选择项
        /// </summary>
        public void ResetPieDateComboxSelect()
        {
            indicatorSet.ResetPieDateComboxSelect();
        }
        /// <summary>
        /// 设置饼图指标设置日期ComBox
        /// </summary>
        /// <param name="itemText"></param>
        public void SetPieDateComBox(string itemText)
        {
            indicatorSet.SetPieDateComBox(itemText);
        }

        /// <summary>
        /// 恢复DataTag选中情况
        /// </summary>
        public void SetDataTagSelectedStatus()
        {
            indicatorSet.SetDataTagSelectedStatus();
        }

        /// <summary>
        /// 快速指标设置面板是ListBox
        /// </summary>
        /// <param name="item"></param>
        public void SetSelectItemChange(Item item)
        {
            indicatorSet.SetSelectItemChange(item);
        }

        public void ReSetxyRadio()
        {
            indicatorSet.ReSetxyRadio();
        }

        public void SetTemplateInfo(int maxCount)
        {
            indicatorSet.SetTemplateInfo(maxCount);
        }

        /// <summary>
        /// Reapplies a full saved setting to the indicator and axis panels; the order matters
        /// because later steps read the list type, count and chart type set by earlier ones.
        /// </summary>
        public void SetAllInfo(int count)
        {
            // Season charts keep their own list style; every other chart type uses a checkbox list
            // with the checks restored from current state.
            if (!setInfo.IsSeason(setInfo.ChartType))
            {
                SetListBoxType(ListControlChart.ListBoxType.CheckBox);
                UpdateCheckedStatus();
            }
            // Count and chart type are applied before data tags, the axis settings and the date
            // combo selection, which depend on them.
            indicatorSet.SetDataCount(count, false);
            indicatorSet.SetChartType(true);
            SetDataTagSelectedStatus();
            //指标名称设置
            xySet.SetAllInfo();
            indicatorSet.SetDateTimeComboxSelected();
        }

        public void SetDateIndicatorSelected(Item item)
        {
            indicatorSet.SetDateIndicatorSelected(item);
        }

        /// <summary>
        /// Refreshes the title box, copies the stored source title into the source box, and
        /// restores data-tag selections.
        /// </summary>
        public void UpdateTitle(bool isFromSet)
        {
            UpdataTitleBox(isFromSet);
            source_box.Text = setInfo.XYAxis.SourceTitle;
            SetDataTagSelectedStatus();
        }
        #endregion

        #region 成员

        /// <summary>
        /// 更新Title
        /// </summary>
        public void UpdataTitleBox(bool isFromSet = false)
        {
            // Resaerch in cross-section mode titles from the first checked cross-tree text; every
            // other case, including every non-Resaerch source, titles from the first checked
            // indicator item.
            if (_source == Source.Resaerch && showTypeCombox.SelectedItem != null && showTypeCombox.SelectedItem.Name == "CrossData")
            {
                // Automatic titling: SetTitle marks the title as changed, so the flag is reset to
                // false right after to keep the title automatic for later indicator changes.
                if (!string.IsNullOrEmpty(indicatorSet.CrossTreeFirstCheckText()) && !isFromSet)
                {
                    var curText = indicatorSet.CrossTreeFirstCheckText();
                    SetTitle(curText);
                    isChangeTitle = false;
                }
                else if (isFromSet)
                {
                    title_box.Text = setInfo.XYAxis.Title;
                    isChangeTitle = true;
                }
            }
            else
            {
                // If nothing is checked and isFromSet is false, neither branch runs and the title
                // stays as it was.
                if (indicatorSet.GetFirstCheckItem() != null && !isFromSet)
                {
                    var curText = indicatorSet.GetFirstCheckItem().ItemText;
                    SetTitle(curText);
                    // Cleared after SetTitle because SetTitle sets isChangeTitle to true; without
                    // this reset the next indicator change would not refresh the title.
                    isChangeTitle = false;
                }
                else if (isFromSet)
                {
                    // Loading from settings shows the stored title and counts it as chosen, so
                    // later indicator changes do not replace it.
                    title_box.Text = setInfo.XYAxis.Title;
                    isChangeTitle = true;
                }
            }
            
        }

        /// <summary>
        /// 设置当前类型选中
        /// </summary>
        public void UpdateChartType()
        {
            indicatorSet.UpdateChartType();
        }

        public void UpdateChartTypeCross()
        {
            indicatorSet.UpdateChartTypeCross();
        }

        public void UpdateDataStartEndTime()
        {
            // Resaerch refreshes times in the indicator panel; Macroeconomics and every other
            // source refresh them in the axis panel.
            switch (_source)
            {
                #region 宏观
                case Source.Macroeconomics:
                    xySet.UpdateDataStartEndTime();
                    break;
                #endregion

                #region 研究
                case Source.Resaerch:
                    indicatorSet.UpdateDataStartEndTime();
                    break;
                #endregion
                default:
                    xySet.UpdateDataStartEndTime();
                    break;
            }
        }

        /// <summary>
        /// 设置图表标题
        /// </summary>
        /// <param name="value"></param>
        public void SetTitle(string value)
        {
            //防止因为指标变动导致数据填充量超过padding
            if (setInfo.XYAxis.Title == value)
                return;
            // Long titles are cut by byte count in the system default encoding: over 80 bytes and
            // at least 40 characters keeps only the first 40 characters, e.g. a 50-character title
            // of 100 bytes becomes its first 40 characters.
            if (Encoding.Default.GetBytes(value).Length > 80)
            {
                // A title over 80 bytes but shorter than 40 characters is kept whole.
                if (value.Length >= 40)
                    value = value.Substring(0, 40);
            }

            // Any title set here counts as chosen; UpdataTitleBox clears the flag again when the
            // title came from an indicator.
            isChangeTitle = true;
            setInfo.XYAxis.Title = value;
            title_box.Text = value;

            //标题发生改变防止重复削减
            TextChanged?.Invoke(true);
        }

        /// <summary>
        /// 创建标题为text的LableChart
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private LableChart CreateLable(string text)
        {
            // Labels, text boxes, buttons and combo boxes made by these helpers are all added to
            // Charts, so they are drawn and laid out with this panel.
            LableChart lable = new LableChart(ParentControl);
            lable.Text = text;
            Charts.Add(lable);
            return lable;
        }

        /// <summary>
        /// 创建一个背景为圆角白色的TextBoxChart
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private TextBoxChart CreateTextBox(string id)
        {
            // The Id passed in ("title", "mark" or "num") is the value reported as the id in the
            // text box's value-change event.
            TextBoxChart textbox = new TextBoxChart(ParentControl);
            textbox.IsRadiusRect = true;
            textbox.Radius = DPIHelper.Instance.GetDPIValue(10);
            textbox.Id = id;
            textbox.BorderPen = PenManager.Pen_210_210_210;
            textbox.FontFormatManager = StringFormatManager.StringFormat_VCenter_HLeft;
            Charts.Add(textbox);
            return textbox;
        }

        /// <summary>
        /// 创建按钮显示text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private ButtonExChart CreateButton(string text, string id, int raduis)
        {
            // Borderless, filled white by default; the constructor then overrides colours per
            // button, and every button shares Btn_ButtonClick, which tells them apart by ID.
            ButtonExChart btn = new ButtonExChart(ParentControl);
            btn.IsDrawBoder = false;
            btn.IsRadiusRect = true;
            btn.Radius = raduis;
            btn.BoderPen = PenManager.Pen_210_210_210;
            btn.MouseHoverBorderPen = null;
            btn.FillPathBrush = BrushManager.Brush_255_255_255;
            btn.IsFillPath = true;
            btn.Caption = text;
            btn.ID = id;
            // One click handler serves both buttons, switching on the ID given here.
            btn.ButtonClick += Btn_ButtonClick;
            Charts.Add(btn);
            return btn;
        }

        /// <summary>
        /// 创建下拉列表
        /// </summary>
        /// <returns></returns>
        private ComboxExChart CreateCombox()
        {
            // Rounded, bordered drop-down with no hover, click or background images.
            ComboxExChart combox = new ComboxExChart(ParentControl);
            combox.DrapArrowImage = ImageIconManager.Com_arrow;
            combox.IsDrowBorder = true;
            combox.IsRadiusRect = true;
            combox.Radius = radius10;
            combox.FontPadding = DPIHelper.Instance.GetDPIValue(10);
            combox.MouseClickImage = null;
            combox.MouseHoverImage = null;
            combox.BackImage = null;
            Charts.Add(combox);
            return combox;
        }
        #endregion
        #region 控件事件

        #region title,source事件
        /// <summary>
        /// 文本输入框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxTitle_LostFocus(object sender, EventArgs e)
        {
            // Trimmed text equal to the stored title is treated as no change, so focus loss alone
            // raises nothing.
            string text = title_box.TextBox.TextBox.Text.Trim();
            if (setInfo.XYAxis.Title == text)
                return;
            // A title the data core flags is rejected with a message and the box reverts to the
            // stored title.
            if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsCheckSensitiveStr(text))
            {
                MessageHelper.MessageShow("提示", "暂不支持使用该图表标题，请修改！", Controls.ButtonControlExChart.ButtonType.OK);
                title_box.Text = setInfo.XYAxis.Title;
                return;
            }
            // A title over 80 bytes in the default encoding is rejected, reverted and the box
            // refocused; unlike SetTitle, it is not truncated.
            if (Encoding.Default.GetBytes(text).Length > 80)
            {
                title_box.Text = setInfo.XYAxis.Title;
                title_box.Focus();
                return;
            }
            // A typed title is marked as chosen; after this the setting info's own IsChangeTitle
            // is written as the inverse of the field, which is false here.
            isChangeTitle = true;
            if (SetInfo != null)
                SetInfo.IsChangeTitle = !IsChangeTitle;
            // The title is stored in the shared setting info before TextChanged(true) so listeners
            // read the new value.
            setInfo.XYAxis.Title = text;
            TextChanged?.Invoke(true);
        }

        /// <summary>
        /// 文本输入框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SourceTextBox_LostFocus(object sender, EventArgs e)
        {
            // Same checks as the title box, but the limit is 40 bytes and TextChanged carries
            // false to mark a source edit.
            string text = source_box.TextBox.TextBox.Text.Trim();
            if (setInfo.XYAxis.SourceTitle == text)
                return;
            if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsCheckSensitiveStr(text))
            {
                MessageHelper.MessageShow("提示", "暂不支持使用该数据来源，请修改！", Controls.ButtonControlExChart.ButtonType.OK);
                source_box.Text = setInfo.XYAxis.SourceTitle;
                return;
            }
            // An over-long source reverts to the stored value instead of being truncated.
            if (Encoding.Default.GetBytes(text).Length > 40)
            {
                source_box.Text = setInfo.XYAxis.SourceTitle;
                title_box.Focus();
                return;
            }
            // Stored in setInfo.XYAxis.SourceTitle, the field UpdateTitle reads back into the box.
            setInfo.XYAxis.SourceTitle = text;
            TextChanged?.Invoke(false);
        }
        #endregion

        /// <summary>
        /// 图表宏指标设置,坐标轴按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ButtonClick(object sender, MouseEventArgs e)
        {
            // Handles both tab buttons; the cast assumes only buttons made by CreateButton are
            // subscribed.
            ButtonExChart btn = sender as ButtonExChart;
            switch (btn.ID)
            {
                //宏观模块
                #region 综合设置
                case "indset":
                    // Acts only if the mouse position lies inside the button, and clicking the tab
                    // already shown returns without raising ButtonClick.
                    if (indSet_btn.ClientRectangle.Contains(e.Location))
                    {
                        if (curIndOrXY == btn.ID)
                            return;
                        ShowIndicatorSet(false, true);
                        ButtonClick?.Invoke(btn.ID);
                    }
                    break;
                #endregion
                #region 坐标轴设置
                case "xyset":
                    if (xySet_btn.ClientRectangle.Contains(e.Location))
                    {
                        if (curIndOrXY == btn.ID)
                            return;
                        // Switches to the axis panel by hand rather than through a helper; it
                        // mirrors ShowIndicatorSet with the roles swapped.
                        curIndOrXY = btn.ID;
                        indSet_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        indSet_btn.FillPathBrush = BrushManager.Brush_255_255_255;
                        xySet_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
                        xySet_btn.FillPathBrush = BrushManager.Brush_255_102_0;
                        indSet_btn.IsFillPath = false;
                        xySet_btn.IsFillPath = true;
                        InvalidateRegion(indSet_btn);
                        InvalidateRegion(xySet_btn);
                        // The hidden panel gets an empty rectangle so it occupies no area; the
                        // axis panel fills the space below the buttons, 8 DPI units lower than the
                        // indicator panel would start.
                        indicatorSet.ClientRectangle = new Rectangle(0, 0, 0, 0);
                        xySet.ClientRectangle = new Rectangle(Left, indSet_btn.Bottom + DPIHelper.Instance.GetDPIValue(8), Width, Bottom - indSet_btn.Bottom - DPIHelper.Instance.GetDPIValue(9));
                        // Swapping Charts membership controls which panel is drawn and receives
                        // input.
                        Charts.Remove(indicatorSet);
                        Charts.Add(xySet);
                        InvalidateRegion(this);
                        InvalidateRegion(xySet);
                        ButtonClick?.Invoke(btn.ID);
                    }
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// 显示指标设置面板
        /// </summary>
        /// <param name="isReset">点击综合设置true</param>
        /// <param name="isSeries">点击展示形式，是否是时间序列</param>
        private void ShowIndicatorSet(bool isReset = false, bool isSeries = true)
        {
            // Restores the indicator tab: orange fill on the indicator button, white on the axis
            // button, and swaps the panels in Charts.
            curIndOrXY = "indset";
            indSet_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
            indSet_btn.FillPathBrush = BrushManager.Brush_255_102_0;
            xySet_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
            xySet_btn.FillPathBrush = BrushManager.Brush_255_255_255;
            indSet_btn.IsFillPath = true;
            xySet_btn.IsFillPath = false;
            InvalidateRegion(indSet_btn);
            InvalidateRegion(xySet_btn);
            // Remove then Add keeps one panel in Charts; calling this while already on the
            // indicator panel still removes and re-adds indicatorSet.
            Charts.Remove(xySet);
            Charts.Add(indicatorSet);

            // Same bounds the Layout method gives the indicator panel, 6 DPI units short of the
            // bottom edge.
            xySet.ClientRectangle = new Rectangle(0, 0, 0, 0);
            indicatorSet.ClientRectangle = new Rectangle(Left, indSet_btn.Bottom, Width, Bottom - indSet_btn.Bottom - DPIHelper.Instance.GetDPIValue(6));
            // Only resets from Resaerch force a show type; isSeries picks TimeSeries when true and
            // CrossData when false.
            if (_source == Source.Resaerch & isReset)
            {
                if (isSeries)
                {
                    if (indicatorSet.ShowDataType != ShowDataType.TimeSeries)
                        indicatorSet.ShowDataType = ShowDataType.TimeSeries;
                    // The combo is moved to the matching item by name; assigning SelectedItem may
                    // or may not raise the combo's change event depending on ComboxExChart.
                    if (showTypeCombox.SelectedItem.Name != "TimeSeries")
                    {
                        foreach (var item in showTypeCombox.ItemList)
                        {
                            if (item.Name == "TimeSeries")
                            {
                                showTypeCombox.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (indicatorSet.ShowDataType != ShowDataType.CrossData)
                        indicatorSet.ShowDataType = ShowDataType.CrossData;
                    if (showTypeCombox.SelectedItem.Name != "CrossData")
                    {
                        foreach (var item in showTypeCombox.ItemList)
                        {
                            if (item.Name == "CrossData")
                            {
                                showTypeCombox.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }
            }
            // Repaints the whole panel after the swap.
            InvalidateRegion(this);
        }

        /// <summary>
        /// The handlers from here to the end of the region re-raise child-panel events on MacroSet,
        /// most unchanged; the comments below note those that add a panel location or do more.
        /// </summary>
        private void IndicatorSet_LineCoarseandFine(bool barBorderVisible)
        {
            LineCoarseandFine?.Invoke(barBorderVisible);
        }

        /// <summary>
        /// 端点类型
        /// </summary>
        private void IndicatorSet_EndpointTypeChanged()
        {
            EndpointTypeChanged?.Invoke();
        }

        /// <summary>
        /// 图例的值的改变
        /// </summary>
        private void IndicatorSet_LengedValueChanged(string id)
        {
            LengedValueChanged?.Invoke(id);
        }

        /// <summary>
        /// 线条类型改变
        /// </summary>
        private void IndicatorSet_LineStypeChange(bool barBorderVisible)
        {
            LineStypeChange?.Invoke(barBorderVisible);
        }

        /// <summary>
        /// 饼图Chang
        /// </summary>
        private void IndicatorSet_PieDateTimeChanged(Item item)
        {
            // The child reports only the item; MacroSet adds CurPanelLoc so listeners know which
            // panel's pie date changed.
            PieDateTimeChanged?.Invoke(item, CurPanelLoc);
        }

        /// <summary>
        /// Writes the inverse of isChangeTitle into the setting info, refreshes an automatic title
        /// from the newly checked items, then forwards with the panel location.
        /// </summary>
        private void IndicatorSet_IndicatorCheckedChanged(Item item)
        {
            if (SetInfo != null)
                SetInfo.IsChangeTitle = !IsChangeTitle;
            if (!IsChangeTitle)
                UpdataTitleBox(false);
            IndicatorCheckedChanged?.Invoke(item, CurPanelLoc);
        }

        private void IndicatorSet_DataTagPostionChanged()
        {
            DataTagPostionChanged?.Invoke();
        }

        private void IndicatorSet_ChartTypeChanged(string id)
        {
            ChartTypeChanged?.Invoke(id);
        }

        private void IndicatorSet_ColorSelected(string id, Rectangle rect)
        {
            ColorSelected?.Invoke(id, rect);
        }

        private void IndicatorSet_XYAxisChanged()
        {
            XYAxisChanged?.Invoke();
        }

        private void IndicatorSet_DateTimeChanged()
        {
            DateTimeChanged?.Invoke(CurPanelLoc);
        }

        private void IndicatorSet_ListboxSelectedItemChanged()
        {
            ListboxSelectedItemChanged?.Invoke();
        }

        private void IndicatorSet_IndicatorChangedError(bool isOk)
        {
            IndicatorChangedError?.Invoke(isOk);
        }

        /// <summary>
        /// Switching to a line type moves the list to checkboxes and reapplies chart-type state,
        /// which re-enables the axis button, before listeners are told.
        /// </summary>
        private void IndicatorSet_ChangedToLineType(ChartType chartType)
        {
            SetListBoxType(ListControlChart.ListBoxType.CheckBox);
            SetChartTypeForIndicatorSet();
            ChangedToLineType?.Invoke(chartType);
        }

        private void IndicatorSet_SeasonLegendChanged(MacroSetInfo mSetInfo)
        {
            SeasonLegendChanged?.Invoke(mSetInfo);
        }

        /// <summary>
        /// Bound to both the indicator panel and the axis panel in the constructor.
        /// </summary>
        private void XySet_SetDataStartTime(DateTime dateTime)
        {
            SetDataStartTime?.Invoke(dateTime);
        }

        private void XySet_SetDataEndTime(DateTime dateTime)
        {
            SetDataEndTime?.Invoke(dateTime);
        }

        /// <summary>
        /// For Resaerch cross checks, an automatic title is refreshed before forwarding.
        /// </summary>
        private void IndicatorSet_CrossIndicatorCheckedChanged(Item item)
        {
            if (!IsChangeTitle)
                UpdataTitleBox(false);
            CrossIndicatorCheckedChanged?.Invoke(item, CurPanelLoc);
        }
        /// <summary>
        /// Area check changes forward without touching the title.
        /// </summary>
        private void IndicatorSet_CrossAreaCheckedChanged(Item item)
        {
            CrossAreaCheckedChanged?.Invoke(item, CurPanelLoc);
        }

        #region 坐标轴事件处理
        /// <summary>
        /// 横坐标显示按钮改变
        /// </summary>
        /// <param name="id"></param>
        private void XySet_SetXyTick(string id)
        {
            // Axis-panel handlers below forward their arguments unchanged.
            SetXyTick?.Invoke(id);
        }

        private void XySet_DateFormatChanged()
        {
            DateFormatChanged?.Invoke();
        }

        private void XySet_ResetChanged(string type)
        {
            ResetChanged?.Invoke(type);
        }

        private void XySet_SetMaxMinChanged(string type)
        {
            SetMaxMinChanged?.Invoke(type);
        }

        private void XySet_SetStepChanged(string type, double span, DateUnit unit)
        {
            SetStepChanged?.Invoke(type, span, unit);
        }

        #endregion

        #endregion

        #region 绘制

        /// <summary>
        /// After the base background, the whole client area is painted white.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(BrushManager.Brush_255_255_255, this.ClientRectangle);
        }
        #endregion

        #region 实现

        /// <summary>
        /// Every resize reruns Layout so child bounds track the panel.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Layout();
        }

        private void Layout()
        {
            // Stacks title row, source row, the Resaerch show-type row, the button pair, then the
            // active panel, with dis as the vertical gap between rows.
            int dis = DPIHelper.Instance.GetDPIValue(12);
            //Title/Souce.
            titleLabel.ClientRectangle = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(10), Top, DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
            //GroupBox.
            int titleWidth = (Right - titleLabel.Right - DPIHelper.Instance.GetDPIValue(20));
            // The title box keeps at least 180 DPI units of width even when the panel is narrower,
            // so it can extend past the right edge.
            if (titleWidth < DPIHelper.Instance.GetDPIValue(180))
                titleWidth = DPIHelper.Instance.GetDPIValue(180);

            title_box.ClientRectangle = new Rectangle(titleLabel.Right, titleLabel.Top, titleWidth, titleLabel.Height);
            // The period box gets zero width and height, so it sits after the title box without
            // taking any area.
            numText.ClientRectangle = new Rectangle(title_box.Right + 6, title_box.Top, 0, 0);

            soureLable.ClientRectangle = new Rectangle(titleLabel.Left, titleLabel.Bottom + dis, titleLabel.Width, titleLabel.Height);
            source_box.ClientRectangle = new Rectangle(title_box.Left, soureLable.Top, title_box.Width, title_box.Height);
            // The two buttons are each btnWidth wide and start at Width / 2 - btnWidth, so the
            // pair is centred: if btnWidth is 140 and Width is 400, they span Left + 60 to Left +
            // 340.
            int btnWidth = DPIHelper.Instance.GetDPIValue(140);
            switch (_source)
            {
                #region 研究
                case Source.Resaerch:
                    // Resaerch adds the show-type row under the source row and places the buttons
                    // below it; this branch dereferences showTypeLabel and showTypeCombox, which
                    // exist only for that source.
                    showTypeLabel.ClientRectangle = new Rectangle(soureLable.Left, soureLable.Bottom + dis, soureLable.Width, soureLable.Height);
                    showTypeCombox.ClientRectangle = new Rectangle(source_box.Left, showTypeLabel.Top, source_box.Width, source_box.Height);
                    //Btns.
                    indSet_btn.ClientRectangle = new Rectangle(Left + Width / 2 - btnWidth, showTypeLabel.Bottom + dis, btnWidth, (Height > 0 && Width > 0 ? DPIHelper.Instance.GetDPIValue(29) : 0));
                    // The axis button sits flush right of the indicator button with the same size.
                    xySet_btn.ClientRectangle = new Rectangle(indSet_btn.Right, indSet_btn.Top, indSet_btn.Width, indSet_btn.Height);
                    //maindContext
                    if (curIndOrXY == "indset")
                        indicatorSet.ClientRectangle = new Rectangle(Left, indSet_btn.Bottom, Width, Bottom - indSet_btn.Bottom - DPIHelper.Instance.GetDPIValue(6));
                    else
                        xySet.ClientRectangle = new Rectangle(Left, indSet_btn.Bottom + DPIHelper.Instance.GetDPIValue(8), Width, Bottom - indSet_btn.Bottom - DPIHelper.Instance.GetDPIValue(9));
                    break;
                #endregion

                #region 宏观
                // Macroeconomics and every other source place the buttons directly under the
                // source row.
                default:
                    //Btns.
                    indSet_btn.ClientRectangle = new Rectangle(Left + Width / 2 - btnWidth, soureLable.Bottom + dis, btnWidth, (Height > 0 && Width > 0 ? DPIHelper.Instance.GetDPIValue(29) : 0));
                    xySet_btn.ClientRectangle = new Rectangle(indSet_btn.Right, indSet_btn.Top, indSet_btn.Width, indSet_btn.Height);
                    //maindContext
                    if (curIndOrXY == "indset")
                        indicatorSet.ClientRectangle = new Rectangle(Left, indSet_btn.Bottom, Width, Bottom - indSet_btn.Bottom - DPIHelper.Instance.GetDPIValue(6));
                    else
                        xySet.ClientRectangle = new Rectangle(Left, indSet_btn.Bottom + DPIHelper.Instance.GetDPIValue(8), Width, Bottom - indSet_btn.Bottom - DPIHelper.Instance.GetDPIValue(9));
                    break;
                #endregion
            }

            //扣减高度
            int minusHeight = DPIHelper.Instance.GetDPIValue(4);
            // The inner text boxes are sized 4 DPI units shorter than their frames with a 2 DPI
            // unit border.
            int borderWidth = DPIHelper.Instance.GetDPIValue(2);
            title_box.SetTextBox(title_box.Height - minusHeight, borderWidth, 1);
            numText.SetTextBox(title_box.Height - minusHeight, borderWidth, 1);
            source_box.SetTextBox(source_box.Height - minusHeight, borderWidth, 1);
            // Repaints everything after all bounds have been reassigned.
            InvalidateAll();
        }
        #endregion
        /// <summary>
        /// 析构
        /// </summary>
        public override void Dispose()
        {
            // Both child panels are disposed and nulled, which is why SetCrossTreeSource checks
            // indicatorSet for null.
            base.Dispose();
            if (indicatorSet != null)
            {
                indicatorSet.Dispose();
                indicatorSet = null;
            }
            if (xySet != null)
            {
                xySet.Dispose();
                xySet = null;
            }

            // Every public event is cleared so this panel no longer holds references to its
            // subscribers.
            CrossAreaCheckedChanged = null;
            CrossIndicatorCheckedChanged = null;
            ShowDataTypeChanged = null;
            SetDataEndTime = null;
            SetDataStartTime = null;
            SeasonLegendChanged = null;
            NumTextChanged = null;
            ChangedToLineType = null;
            IndicatorChangedError = null;
            ListboxSelectedItemChanged = null;
            DateTimeChanged = null;
            XYAxisChanged = null;
            ColorSelected = null;
            ChartTypeChanged = null;
            TextChanged = null;
            DataTagPostionChanged = null;
            IndicatorCheckedChanged = null;
            ResetChanged = null;
            SetMaxMinChanged = null;
            SetStepChanged = null;
            DateFormatChanged = null;
            SetXyTick = null;
            LineStypeChange = null;
            LengedValueChanged = null;
            LineCoarseandFine = null;
            EndpointTypeChanged = null;
            PieDateTimeChanged = null;
            ButtonClick = null;

        }
    }
    #endregion
}
