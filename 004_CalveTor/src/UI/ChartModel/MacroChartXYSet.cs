/*
 * Builds and runs an axis-settings panel drawn on a ChartBase. The panel has four collapsible
 * sections: horizontal axis, left axis, right axis and grid lines. The constructor creates labels,
 * date pickers, combo boxes, numeric text boxes, buttons and a vertical scrollbar, and adds each
 * one to Charts. Assigning SetInfo pushes MacroSetInfo values into the controls. Combo, button,
 * colour and date handlers then write user choices back into setInfo.XYAxis and raise the public
 * events. LayOut places every control in rows shifted up by vscrollHeight. Collapsed sections get
 * zero height, and SetVscrollBar sizes the scrollbar from the count of visible rows. Handlers read
 * setInfo, so SetInfo must be assigned before the user interacts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using EmChart;
using ChartControl = EmChart.ChartControl;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls.BC;
using VScrollBar = CalveTor.UI.CommonChart.VScrollBar;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// XY坐标轴设置
    /// </summary>
    public class MacroChartXYSet : ChartBase
    {
        
        #region 控件
        /// <summary>
        /// Captions for the horizontal-axis section. UpdateLable can swap the texts of xLable and
        /// yLable, so the section headed by xLable need not show the horizontal axis.
        /// </summary>
        LableChart xLable;
        LableChart xFomart;
        LableChart xSpan;
        LableChart xGrid;
        LableChart xColor;
        LableChart yLable;
        LableChart yMax;
        LableChart yMin;
        LableChart ySpan;
        LableChart yGrid;
        LableChart yColor;

        /// <summary>
        /// Labels and pickers for the data range. LayOut positions them only when the chart is not
        /// a season chart and the source is not Datacenter. Their changes are forwarded through
        /// SetDataStartTime and SetDataEndTime.
        /// </summary>
        LableChart dateMinLable;
        LableChart dateMaxLable;
        DateTimeChart startTime;
        DateTimeChart endTime;

        /// <summary>
        /// The second argument given to CreateButton ("x", "y", "yok", "yright", "yrightok",
        /// "grid") is the ID that Btn_ButtonClick switches on. One handler serves every button.
        /// </summary>
        ButtonExChart xResetBtn;
        ButtonExChart yResetBtn;
        ButtonExChart yOkBtn;
        ButtonExChart yRightResetBtn;
        ButtonExChart yRightOkBtn;
        ButtonExChart gridResetBtn;

        /// <summary>
        /// The format combo holds date formats, and the grid combos hold four tick styles whose
        /// item Names carry an axis prefix. Chart_SelectedItemChanged depends on those Names.
        /// </summary>
        ComboxExChart xFormatCom;
        ComboxExChart xSpanDay;
        ComboxExChart xGridCom;
        ComboxExChart xColorCom;

        /// <summary>
        /// Numeric inputs created by CreateTextBox. The left-axis and right-axis boxes are checked
        /// by ValidXYValue only when an Apply button is pressed.
        /// </summary>
        TextBoxChart xSpanTextBox;
        TextBoxChart yMaxTextBox;
        TextBoxChart yMinTextBox;
        TextBoxChart ySpanTextBox;
        ComboxExChart yGridCom;
        ComboxExChart yColorCom;

        /// <summary>
        /// Field initializers run before the constructor body, so these DPI-scaled radii are ready
        /// when the Create helpers use them. radius10 goes to text boxes and combos, radius5 to
        /// buttons.
        /// </summary>
        int radius10 = DPIHelper.Instance.GetDPIValue(10);
        int radius5 = DPIHelper.Instance.GetDPIValue(5);

        /// <summary>
        /// Right-axis controls. SetYRightExpand makes them read-only or disabled whenever setInfo
        /// reports no second axis.
        /// </summary>
        LableChart yRightLable;
        LableChart yRightMax;
        LableChart yRightMin;
        LableChart yRightSpan;
        LableChart yRightGrid;
        LableChart yRightColor;
        TextBoxChart yRightMaxTextBox;
        TextBoxChart yRightMinTextBox;
        TextBoxChart yRightSpanTextBox;
        ComboxExChart yRightGridCom;
        ComboxExChart yRightColorCom;

        /// <summary>
        /// Grid-line section. Only its colour combo takes input; the grid reset button changes
        /// nothing locally beyond raising ResetChanged.
        /// </summary>
        LableChart gridLineLable;
        LableChart gridColorLable;
        ComboxExChart gridColorCom;

        #endregion
        /// <summary>
        /// Pixel offset subtracted from every top coordinate in LayOut. It is always rebuilt as the
        /// scrollbar position times rowHeight, so content scrolls in whole rows.
        /// </summary>
        int vscrollHeight;
        VScrollBar vScrollBar;
        /// <summary>
        /// DPI-scaled row unit. SetVscrollBar uses it both to convert the panel height into a count
        /// of visible rows and to decide whether the content overflows.
        /// </summary>
        int rowHeight;
        Image expandImage;
        Image collapseImage;
        /// <summary>
        /// Hit areas of the expand/collapse icons. LayOut recomputes them, DrawBackground paints
        /// into them, and OnMouseDown tests clicks against them, so they are valid only after a
        /// LayOut.
        /// </summary>
        Rectangle xArrowRect, yArrowRect, yRightArrowRect, gridArrowRect;
        /// <summary>
        /// One expand flag per section. All start expanded except the right axis, which
        /// SetYRightExpand opens when the settings report a second axis.
        /// </summary>
        bool isXExpand, isYExpand, isYrightExpand, isGridExpand;
        /// <summary>
        /// 参数设置类
        /// 
        /// </summary>
        /// <param name="con"></param>
        /// <param name="source"></param>
        public MacroChartXYSet(Control con, ChartControl.Source source = ChartControl.Source.Developer)
        {
            // _source is stored first because SetVscrollBar and LayOut read it to choose how many
            // horizontal-axis rows exist.
            _source = source;
            rowHeight = DPIHelper.Instance.GetDPIValue(20);
            vscrollHeight = 0;
            ParentControl = con;
            // The two icons drawn by DrawBackground. The expand image also supplies the icon size
            // used for every section.
            expandImage = ImageIconManager.Tree_Expand_Image;
            collapseImage = ImageIconManager.Tree_Collapse_Image;
            isXExpand = true;
            isYExpand = true;
            // Starts false so that the first SetYRightExpand call sees a difference whenever the
            // settings have a second axis, and then enables and expands the right-axis controls.
            isYrightExpand = false;
            isGridExpand = true;

            #region LableChart

            // Each CreateLable call also adds the label to Charts. Creation order is therefore the
            // order in which the controls are registered.
            xLable = CreateLable("横轴：");
            xFomart = CreateLable("格式：");
            xSpan = CreateLable("间隔：");
            xGrid = CreateLable("刻度线：");
            xColor = CreateLable("颜色：");

            yLable = CreateLable("左轴：");
            yMax = CreateLable("最大值：");
            yMin = CreateLable("最小值：");
            ySpan = CreateLable("间隔：");
            yGrid = CreateLable("刻度线：");
            yColor = CreateLable("颜色：");

            yRightLable = CreateLable("右轴：");
            yRightMax = CreateLable("最大值：");
            yRightMin = CreateLable("最小值：");
            yRightSpan = CreateLable("间隔：");
            yRightGrid = CreateLable("刻度线：");
            yRightColor = CreateLable("颜色：");

            //区间选择
            dateMinLable = CreateLable("最小值：");
            dateMaxLable = CreateLable("最大值：");
            // Start-of-range picker. Its ValueChanged only forwards the new date to the
            // SetDataStartTime event; nothing in this class stores it.
            startTime = new DateTimeChart(ParentControl);
            startTime.IsRadiusRect = true;
            startTime.IsAllEdit = false;
            startTime.BorderPen = PenManager.Pen_210_210_210;
            startTime.ValueChanged += StartTime_ValueChanged;
            Charts.Add(startTime);

            // End-of-range picker, set up the same way as startTime and forwarding to
            // SetDataEndTime.
            endTime = new DateTimeChart(ParentControl);
            endTime.IsRadiusRect = true;
            endTime.IsAllEdit = false;
            endTime.BorderPen = PenManager.Pen_210_210_210;
            endTime.ValueChanged += EndTime_ValueChanged;
            Charts.Add(endTime);

            gridLineLable = CreateLable("网格线：");
            gridColorLable = CreateLable("颜色：");

            #endregion

            #region ButtonExChart

            // The Reset and Apply buttons share one handler. Reset IDs match a section name, and
            // Apply IDs add "ok", which Btn_ButtonClick checks before the reset branch.
            xResetBtn = CreateButton("重置", "x", radius5);
            yResetBtn = CreateButton("重置", "y", radius5);
            yOkBtn = CreateButton("应用", "yok", radius5);
            yRightResetBtn = CreateButton("重置", "yright", radius5);
            yRightOkBtn = CreateButton("应用", "yrightok", radius5);
            gridResetBtn = CreateButton("重置", "grid", radius5);

            #endregion

            #region ComboxExchart

            // Every combo from CreateCombox is wired to Chart_SelectedItemChanged. That handler
            // tells combos apart by the selected item's Name, so the IDs set here do not drive the
            // dispatch.
            xFormatCom = CreateCombox();
            xFormatCom.ID = "xformat";
            xSpanDay = CreateCombox();
            xSpanDay.ID = "xspanday";
            xGridCom = CreateCombox();
            xGridCom.ID = "xgrid";
            xColorCom = CreateCombox();
            xColorCom.ID = "color";
            // Colour combos show image items and react to MouseDown rather than to selection.
            // Their handler raises ColorSelected with the combo's rectangle so a listener can
            // place a colour picker next to it.
            xColorCom.DefaultImage = ImageIconManager.Line_color;
            xColorCom.IsItemImage = true;
            xColorCom.MouseDown += XColorCom_MouseDown;

            #endregion
            
            #region TextBoxChart
            // The horizontal span accepts one decimal place, and the vertical-axis values accept
            // four.
            xSpanTextBox = CreateTextBox("xspan");
            xSpanTextBox.DecimalPlaces = 1;

            yMaxTextBox = CreateTextBox("ymax");
            yMaxTextBox.DecimalPlaces = 4;
            yMaxTextBox.IsContainNegative = true;

            yMinTextBox = CreateTextBox("ymin");
            yMinTextBox.DecimalPlaces = 4;
            yMinTextBox.IsContainNegative = true;

            // The left span has a lower bound of 0. ValidXYValue also rejects a span of exactly 0
            // when Apply is pressed.
            ySpanTextBox = CreateTextBox("yspan");
            ySpanTextBox.DecimalPlaces = 4;
            ySpanTextBox.MinValue = 0;
            ySpanTextBox.IsContainNegative = true;

            yGridCom = CreateCombox();
            yGridCom.ID = "ygrid";
            yColorCom = CreateCombox();
            yColorCom.ID = "ycolor";
            yColorCom.DefaultImage = ImageIconManager.Line_color;
            yColorCom.IsItemImage = true;
            yColorCom.MouseDown += YColorCom_MouseDown;

            // Right-axis boxes mirror the left ones, except that the right span is set to disallow
            // negative input.
            yRightMaxTextBox = CreateTextBox("yrmax");
            yRightMaxTextBox.DecimalPlaces = 4;
            yRightMaxTextBox.IsContainNegative = true;

            yRightMinTextBox = CreateTextBox("yrmin");
            yRightMinTextBox.DecimalPlaces = 4;
            yRightMinTextBox.IsContainNegative = true;

            yRightSpanTextBox = CreateTextBox("yrspan");
            yRightSpanTextBox.DecimalPlaces = 4;
            yRightSpanTextBox.MinValue = 0;
            yRightSpanTextBox.IsContainNegative = false;

            yRightGridCom = CreateCombox();
            yRightGridCom.ID = "yrightgrid";

            yRightColorCom = CreateCombox();
            yRightColorCom.ID = "yrightcolor";
            yRightColorCom.DefaultImage = ImageIconManager.Line_color;
            yRightColorCom.IsItemImage = true;
            yRightColorCom.MouseDown += YRightColorCom_MouseDown;

            // Grid colour combo. Like the axis colour combos, it reports through ColorSelected
            // with the id "xyset-gridcolor".
            gridColorCom = CreateCombox();
            gridColorCom.ID = "gridcolor";
            gridColorCom.DefaultImage = ImageIconManager.Line_color;
            gridColorCom.IsItemImage = true;
            gridColorCom.MouseDown += GridColorCom_MouseDown;


            // Both format items share the Name "date", so Chart_SelectedItemChanged handles them
            // in one case and tells them apart by the separator in ItemText. SetX picks between
            // them the same way.
            xFormatCom.ItemList = new List<Item>
            {
                new Item() { ItemText = "yyyy/mm/dd",Name="date" },
                new Item() { ItemText = "yyyy-mm-dd",Name="date" }
            };

            // The combo height is the item count times the first item's height plus 3. For
            // example, with an item height of 20 it becomes 2*20+3 = 43. The same value goes to
            // MenuItemHeight, and ItemList must not be empty here.
            int itemHeight = xFormatCom.ItemList.Count * xFormatCom.ItemList[0].ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(220);
            xFormatCom.Size = new Size(width, itemHeight);
            xFormatCom.MenuItemHeight = itemHeight;
            
            // Unit choices for the horizontal span, identified by the Names day, month and year.
            xSpanDay.ItemList = new List<Item>
            {
                new Item(){ItemText="天",Name="day" },
                new Item() { Name="month", ItemText = "月" },
                new Item() { Name="year",ItemText = "年" },

            };
            // Item order is fixed: index 0 inner, 1 outer, 2 cross, 3 none. SetCombox and the
            // reset branch of Btn_ButtonClick select by these indexes. The Name prefix (x, y,
            // yright) tells the selection handler which axis to update.
            xGridCom.ItemList = new List<Item>()
            {
                new Item() { ItemText = "朝内",Name="xinner" },
                new Item() { ItemText = "朝外",Name="xouter" },
                new Item() { Name="xcross",ItemText = "交叉" },
                new Item() { Name="xnone",ItemText = "无" },
            };

            yGridCom.ItemList = new List<Item>()
            {
                new Item() { ItemText = "朝内",Name="yinner" },
                new Item() { ItemText = "朝外",Name="youter" },
                new Item() { Name="ycross",ItemText = "交叉" },
                new Item() { Name="ynone",ItemText = "无" },
            };

            yRightGridCom.ItemList = new List<Item>()
            {
                new Item() { ItemText = "朝内",Name="yrightinner" },
                new Item() { ItemText = "朝外",Name="yrightouter" },
                new Item() { Name="yrightcross",ItemText = "交叉" },
                new Item() { Name="yrightnone",ItemText = "无" },
            };

            #endregion

            // Scrolling moves the content through VScrollBar_PositionChanged, which recomputes
            // vscrollHeight and calls LayOut.
            vScrollBar = new VScrollBar();
            vScrollBar.ParentControl = con;
            vScrollBar.PositionChanged += VScrollBar_PositionChanged;
            
            Charts.Add(vScrollBar);
        }

        //创建label
        LableChart CreateLable(string text)
        {
            // Captions are right-aligned and vertically centred, so they sit flush against the
            // control placed at their Right edge.
            LableChart label = new LableChart(ParentControl);
            label.FontAnthor = StringFormatManager.StringFormat_VCenter_HRight;
            label.Text = text;
            Charts.Add(label);

            return label;
        }

        //创建输入框
        TextBoxChart CreateTextBox(string id)
        {
            // Builds a numeric, rounded text box with the given Id and registers it in Charts;
            // callers then set decimals and sign rules.
            TextBoxChart yLineMaxText = new TextBoxChart(ParentControl);
            yLineMaxText.IsRadiusRect = true;
            yLineMaxText.Radius = radius10;
            yLineMaxText.IsNumber = true;
            yLineMaxText.Id = id;
            yLineMaxText.FontFormatManager = StringFormatManager.StringFormat_VCenter_HLeft;
            yLineMaxText.BorderPen = PenManager.Pen_210_210_210;
            Charts.Add(yLineMaxText);

            return yLineMaxText;
        }

        //创建下拉框
        ComboxExChart CreateCombox()
        {
            // All combos share the rounded, bordered style and the single selection handler, and
            // are registered in Charts.
            ComboxExChart comboBox = new ComboxExChart(ParentControl);
            comboBox.DrapArrowImage = ImageIconManager.Com_arrow;
            comboBox.IsDrowBorder = true;
            comboBox.IsRadiusRect = true;
            comboBox.Radius = radius10;
            comboBox.FontPadding = DPIHelper.Instance.GetDPIValue(10);
            comboBox.MouseClickImage = null;
            comboBox.MouseHoverImage = null;
            comboBox.BackImage = null;
            comboBox.SelectedItemChanged += Chart_SelectedItemChanged;
            Charts.Add(comboBox);

            return comboBox;
        }

        //创建按钮
        ButtonExChart CreateButton(string text, string id, int raduis)
        {
            // Buttons are drawn as white rounded rectangles without a border, with an orange
            // border pen set for hover. Every click goes to Btn_ButtonClick, and the id argument
            // becomes the ID that handler checks.
            ButtonExChart resetBtn = new ButtonExChart(ParentControl);
            resetBtn.IsDrawBoder = false;
            resetBtn.IsRadiusRect = true;
            resetBtn.Radius = raduis;
            resetBtn.BoderPen = PenManager.Pen_210_210_210;
            resetBtn.MouseHoverBorderPen = PenManager.Pen_249_107_39;
            resetBtn.FillPathBrush = BrushManager.Brush_255_255_255;
            resetBtn.IsFillPath = true;
            resetBtn.Caption = text;
            resetBtn.ID = id;
            resetBtn.ButtonClick += Btn_ButtonClick;
            Charts.Add(resetBtn);

            return resetBtn;
        }

        //根据传入的type设置Combox状态
        void SetCombox(ComboxExChart chart, string type)
        {
            // Maps a stored line type to a fixed item index by suffix. "cross" selects 2, "inner"
            // 0, "none" 3, and anything else, such as "youter", selects 1. For example,
            // "yrightcross" selects ItemList[2]. The combo needs four items in the order built
            // above, and the selection is reassigned only when it differs.
            if (type.EndsWith("cross"))
            {
                if (chart.SelectedItem != chart.ItemList[2]) chart.SelectedItem = chart.ItemList[2];

            }
            else if (type.EndsWith("inner"))
            {
                if (chart.SelectedItem != chart.ItemList[0]) chart.SelectedItem = chart.ItemList[0];
            }
            else if (type.EndsWith("none"))
            {
                if (chart.SelectedItem != chart.ItemList[3]) chart.SelectedItem = chart.ItemList[3];
            }
            else
            {
                if (chart.SelectedItem != chart.ItemList[1]) chart.SelectedItem = chart.ItemList[1];
            }
        }

        //设置垂直滚轮
        void SetVscrollBar()
        {
            // Counts rows in the horizontal section. There are 4 when values are shown by date.
            // Otherwise there are 9 for a Developer non-season chart, and 6 for a season chart or
            // another source.
            int xitem = 0;
            if (setInfo != null && setInfo.ShowDataType == ChartControl.ShowDataType.UseDate)
                xitem = 4;
            else
            {
                //季节图不显示sh
                if (_source == ChartControl.Source.Developer)
                {
                    if (isSeasonChart)
                        xitem = 6;
                    else
                        xitem = 9;
                }
                else
                    xitem = 6;
            }

            // The base of 6 rows applies regardless of expansion. Expanded sections then add their
            // own rows: the horizontal count above, 7 for each vertical axis and 3 for grid lines.
            int item = 6;
            if (isXExpand)
                item += xitem;
            if (isYExpand)
                item += 7;
            if (isYrightExpand)
                item += 7;
            if (isGridExpand)
                item += 3;

            // Integer division gives whole visible rows. Example: a Developer non-season chart
            // with the right axis collapsed has 6+9+7+3 = 25 rows. With rowHeight 20 and Height
            // 300, 15 rows are visible, and since 25*20 = 500 > 300 the bar gets its full width.
            int displayItem = Height / rowHeight;
            vScrollBar.SetScrollData(displayItem, item);
            // The bar hugs the right edge. Its width becomes 0 when all rows fit or the panel has
            // no height, which hides it while keeping its height equal to the panel's.
            vScrollBar.ClientRectangle = new Rectangle(Right - DPIHelper.Instance.ScrollBarSize, 
                Top, item * rowHeight <= Height || Height <= 0 ? 0 : DPIHelper.Instance.ScrollBarSize, Height);
        }

        //设置纵轴左边的最大值最小值以及间隔
        void SetYMaxMinSpan()
        {
            // Each text is written only when it differs from the stored value. ValidXYValue also
            // calls this to put back the stored values after rejected input.
            if (yMaxTextBox.Text != setInfo.XYAxis.Y_Max.ToString())
                yMaxTextBox.Text = setInfo.XYAxis.Y_Max.ToString();
            if (yMinTextBox.Text != setInfo.XYAxis.Y_Min.ToString())
                yMinTextBox.Text = setInfo.XYAxis.Y_Min.ToString();
            if (ySpanTextBox.Text != setInfo.XYAxis.Y_Span.ToString())
                ySpanTextBox.Text = setInfo.XYAxis.Y_Span.ToString();
        }

        //设置纵轴右边的最大值最小值以及间隔
        void SetYRMaxMinSpan()
        {
            // Same compare-then-write refresh as SetYMaxMinSpan, but for the right-axis maximum,
            // minimum and span.
            if (yRightMaxTextBox.Text != setInfo.XYAxis.Y_R_Max.ToString())
                yRightMaxTextBox.Text = setInfo.XYAxis.Y_R_Max.ToString();
            if (yRightMinTextBox.Text != setInfo.XYAxis.Y_R_Min.ToString())
                yRightMinTextBox.Text = setInfo.XYAxis.Y_R_Min.ToString();
            if (yRightSpanTextBox.Text != setInfo.XYAxis.Y_R_Span.ToString())
                yRightSpanTextBox.Text = setInfo.XYAxis.Y_R_Span.ToString();
        }

        /// <summary>
        /// Defaults to Developer through the constructor argument. It decides the horizontal row
        /// count and whether the date-range pickers are laid out.
        /// </summary>
        ChartControl.Source _source;

        #region 公开属性方法
        //参数设置数据
        MacroSetInfo setInfo;
        /// <summary>
        /// 参数设置
        /// </summary>
        public MacroSetInfo SetInfo
        {
            // Setting the value immediately fills every control through SetAllInfo. The value must
            // be non-null, because the SetX, SetY and SetYR steps read its XYAxis.
            get { return setInfo; }
            set
            {
                setInfo = value;
                SetAllInfo();
            }
        }

        /// <summary>
        /// True only for the two season chart types, and false while SetInfo is null. Season charts
        /// hide the date-range pickers and use a shorter horizontal section.
        /// </summary>
        bool isSeasonChart
        {
            get
            {
                if (SetInfo != null)
                {
                    if (SetInfo.ChartType == ChartControl.ChartType.KsSeasonChart || SetInfo.ChartType == ChartControl.ChartType.XjSeasonChart)
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 设置界面上的所有信息
        /// </summary>
        public void SetAllInfo()
        {
            // Refreshes the horizontal, left and right controls, then calls SetYRightExpand last
            // because it may reset the scroll position and run LayOut.
            SetX();
            SetY();
            SetYR();
            SetYRightExpand();
        }

        /// <summary>
        /// 进一步设置xy坐标轴界面信息
        /// </summary>
        public void SetXy()
        {
            // Differs from SetAllInfo in updating the vertical tick styles and the max/min/span
            // texts without the unconditional right-axis text writes of SetYR.
            SetX();
            SetCombox(yGridCom, setInfo.XYAxis.Y_Line_Type);
            SetCombox(yRightGridCom, setInfo.XYAxis.Y_R_Line_Type);
            SetXYRSpan();
            SetYRightExpand();
        }
        /// <summary>
        /// 设置左右轴是否展开
        /// </summary>
        public void SetYRightExpand()
        {
            // Acts only when the second-axis setting disagrees with the expand flag. It then ties
            // expansion, editability and button state to that setting, scrolls to the top and
            // re-lays out. If the user collapsed the right section while a second axis exists, the
            // next call expands it again.
            if (setInfo.XYAxis.IsHasY2Axixs != isYrightExpand)
            {
                isYrightExpand = setInfo.XYAxis.IsHasY2Axixs;
                yRightSpanTextBox.IsReadOnly = !setInfo.XYAxis.IsHasY2Axixs;
                yRightMaxTextBox.IsReadOnly = !setInfo.XYAxis.IsHasY2Axixs;
                yRightMinTextBox.IsReadOnly = !setInfo.XYAxis.IsHasY2Axixs;
                yRightGridCom.Enable = setInfo.XYAxis.IsHasY2Axixs;
                yRightColorCom.Enable = setInfo.XYAxis.IsHasY2Axixs;
                yRightResetBtn.Enabled = setInfo.XYAxis.IsHasY2Axixs;

                vscrollHeight = 0;
                vScrollBar.SetPostion(0);
                SetVscrollBar();
                LayOut();
            }
        }
        /// <summary>
        /// 设置Xy轴的最大最小间隔信息
        /// </summary>
        public void SetXYRSpan()
        {
            // Refreshes the left texts and then the right ones, writing a text only where it
            // differs from setInfo.
            SetYMaxMinSpan();
            SetYRMaxMinSpan();
        }
        /// <summary>
        /// 设置label的text信息
        /// </summary>
        /// <param name="isHor">是左轴还是横轴</param>
        public void UpdateLable(bool isHor)
        {
            // Passing true swaps the two captions, so the first section reads as the left axis and
            // the second as the horizontal axis. False restores the default captions.
            xLable.Text = isHor ? "左轴：" : "横轴：";
            yLable.Text = isHor ? "横轴：" : "左轴：";
        }
        //设置选择区间时间信息
        public void UpdateDataStartEndTime()
        {
            // An unset date (default(DateTime)) is shown as the widest possible range:
            // DateTime.MinValue for the start and DateTime.MaxValue for the end.
            startTime.Value = setInfo.DataStartDateTime == default(DateTime) ? DateTime.MinValue : setInfo.DataStartDateTime;
            endTime.Value = setInfo.DataEndDateTime == default(DateTime) ? DateTime.MaxValue : setInfo.DataEndDateTime;
        }
        /// <summary>
        /// 设置XY坐标轴界面的布局
        /// </summary>
        public void SetXYSetLayout()
        {
            // Public entry point for re-running LayOut, for example after the caller changes
            // settings that affect which rows exist.
            LayOut();
        }
        #endregion

        //设置X轴的信息
        void SetX()
        {
            // Selects the first format item whose text has the same separator as X_Format. For
            // example, "yyyy-MM-dd" skips "yyyy/mm/dd" and selects "yyyy-mm-dd". If X_Format
            // contains neither "/" nor "-", no item is skipped, so the first item is selected.
            foreach (var item in xFormatCom.ItemList)
            {
                if (setInfo.XYAxis.X_Format.Contains("/"))
                {
                    if (!item.ItemText.Contains("/")) continue;
                }
                else if (setInfo.XYAxis.X_Format.Contains("-"))
                {
                    if (!item.ItemText.Contains("-")) continue;
                }
                xFormatCom.SelectedItem = item;
                break;

            }

            SetCombox(xGridCom, setInfo.XYAxis.X_Line_Type);
        }

        //设置Y轴的信息
        void SetY()
        {
            // The left tick style goes through SetCombox, and the numbers are written only where
            // they differ.
            SetCombox(yGridCom, setInfo.XYAxis.Y_Line_Type);

            SetYMaxMinSpan();
        }

        //设置右轴的信息
        void SetYR()
        {
            // Unlike SetY, the right-axis numbers are written unconditionally, after the tick
            // style is selected.
            SetCombox(yRightGridCom, setInfo.XYAxis.Y_R_Line_Type);
            yRightMaxTextBox.Text = setInfo.XYAxis.Y_R_Max.ToString();
            yRightMinTextBox.Text = setInfo.XYAxis.Y_R_Min.ToString();
            yRightSpanTextBox.Text = setInfo.XYAxis.Y_R_Span.ToString();
        }
        
        //输入框内容合法性验证
        bool ValidXYValue(bool isLeft)
        {
            // Validates the left or right group. Any empty field fails. Otherwise the rule is min
            // <= max, span != 0 and span <= max - min. On success, the values are stored and the
            // auto flag is cleared; on failure, the texts are restored from setInfo.
            bool valid = true;
            if (isLeft)
            {
                if (string.IsNullOrEmpty(ySpanTextBox.Text) || string.IsNullOrEmpty(yMinTextBox.Text) || string.IsNullOrEmpty(yMaxTextBox.Text))
                {
                    valid = false;
                }
                else
                {
                    double span = double.Parse(ySpanTextBox.Text);
                    double min = double.Parse(yMinTextBox.Text);
                    double max = double.Parse(yMaxTextBox.Text);
                    // Example: min 0 and max 10 give a range of 10, so span 2.5 passes and span 12
                    // fails. Min 5 with max 3 fails even before the span is considered.
                    if (span > (max - min) || min > max || span == 0)
                        valid = false;
                    else
                    {
                        setInfo.XYAxis.Y_Span = span;
                        setInfo.XYAxis.Y_Min = min;
                        setInfo.XYAxis.Y_Max = max;
                        // Clearing Y_IsAuto marks the left axis as manually scaled. The "y" reset
                        // branch of Btn_ButtonClick sets it back to true.
                        setInfo.XYAxis.Y_IsAuto = false;
                    }
                }

                if (!valid)
                {
                    SetYMaxMinSpan();
                }

            }
            else
            {
                if (string.IsNullOrEmpty(yRightMaxTextBox.Text) || string.IsNullOrEmpty(yRightMinTextBox.Text) || string.IsNullOrEmpty(yRightSpanTextBox.Text))
                    valid = false;
                else
                {
                    double span = double.Parse(yRightSpanTextBox.Text);
                    double min = double.Parse(yRightMinTextBox.Text);
                    double max = double.Parse(yRightMaxTextBox.Text);
                    if (span > (max - min) || min > max || span == 0)
                        valid = false;
                    else
                    {
                        // The right-axis values are stored and Y_R_IsAuto is cleared, mirroring
                        // the left-axis branch.
                        setInfo.XYAxis.Y_R_Span = span;
                        setInfo.XYAxis.Y_R_Max = max;
                        setInfo.XYAxis.Y_R_Min = min;
                        setInfo.XYAxis.Y_R_IsAuto = false;
                    }
                }

                if (!valid)
                {
                    SetYRMaxMinSpan();
                }
            }

            return valid;
        }
        /// <summary>
        /// Combox状态改变时触发的事件
        /// 包括XY刻度线类型
        /// 日期格式，数据范围格式
        /// 日期的数量级
        /// </summary>
        /// <param name="item">选中的Item</param>
        void Chart_SelectedItemChanged(Item item)
        {
            // With no indicator settings, nothing is recorded and no event fires, whichever combo
            // changed.
            if (setInfo.IndiatorSetInfoDict.Count == 0) return;
            // Dispatches on the item Name, whose prefix identifies the axis. Names outside the
            // listed cases, including the span units, fall through the switch without effect.
            switch (item.Name)
            {
                case "xinner":
                case "xouter":
                case "xcross":
                case "xnone":
                    //更新刻度线类型
                    setInfo.XYAxis.X_Line_Type = item.Name;
                    if (SetXyTick != null) SetXyTick(item.Name);
                    break;
                case "yinner":
                case "youter":
                case "ycross":
                case "ynone":
                    //更新刻度线类型
                    setInfo.XYAxis.Y_Line_Type = item.Name;
                    if (SetXyTick != null) SetXyTick(item.Name);
                    break;
                case "yrightinner":
                case "yrightouter":
                case "yrightcross":
                case "yrightnone":
                    //更新刻度线类型
                    setInfo.XYAxis.Y_R_Line_Type = item.Name;
                    if (SetXyTick != null) SetXyTick(item.Name);
                    break;
                case "date":
                    // Both guards return when the chosen item uses the same separator as the
                    // current format, so DateFormatChanged fires only on an actual change.
                    if (setInfo.XYAxis.X_Format.Contains("-") && item.ItemText.Contains("-")) return;//如果选中的日期格式和当前格式相同则返回
                    if (setInfo.XYAxis.X_Format.Contains("/") && item.ItemText.Contains("/")) return;
                    //更新日期格式
                    setInfo.XYAxis.X_Format = item.ItemText.Contains("-") ? "yyyy-MM-dd" : "yyyy/MM/dd";
                    if (DateFormatChanged != null) DateFormatChanged();
                    break;

            }
        }
        /// <summary>
        /// 点击重置按钮时触发的事件，重置Xy轴右颜色网格线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Btn_ButtonClick(object sender, MouseEventArgs e)
        {
            // Same empty-indicator guard as the selection handler. Without indicators, no button
            // has any effect.
            if (setInfo.IndiatorSetInfoDict.Count == 0) return;
            ButtonExChart btnExChart = sender as ButtonExChart;
            //应用左侧轴参数
            if (btnExChart.ID == "yok")
            {
                bool valid = ValidXYValue(true);
                if (!valid)
                {
                    return;
                }
                if (SetMaxMinChanged != null) SetMaxMinChanged("y");
            }
            else if (btnExChart.ID == "yrightok")
            {
                bool valid = ValidXYValue(false);
                if (!valid)
                {
                    return;
                }
                if (SetMaxMinChanged != null) SetMaxMinChanged("yright");
            }
            else
            {
                // Reset branches first put controls or flags back to defaults: "x" selects item 1
                // of the format and grid combos. Every reset ID then falls through to
                // ResetChanged, so "x" and "grid" are reported too.
                if (btnExChart.ID == "x")
                {
                    xFormatCom.SelectedItem = xFormatCom.ItemList[1];
                    xGridCom.SelectedItem = xGridCom.ItemList[1];
                }
                if (btnExChart.ID == "y")
                {
                    // Turning auto scaling back on undoes the manual range that ValidXYValue
                    // stored for the left axis.
                    setInfo.XYAxis.Y_IsAuto = true;
                    yGridCom.SelectedItem = yGridCom.ItemList[1];
                }
                else if (btnExChart.ID == "yright")
                {
                    // Does the same for the right axis and selects its outer tick style.
                    setInfo.XYAxis.Y_R_IsAuto = true;
                    yRightGridCom.SelectedItem = yRightGridCom.ItemList[1];
                }
                else if (btnExChart.ID == "grid")
                {
                }
                if (ResetChanged != null) ResetChanged(btnExChart.ID);
            }
        }
        /// <summary>
        /// 右边的颜色选择框选中哦按下时打开颜色对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void YRightColorCom_MouseDown(object sender, EventArgs e)
        {
            // Each colour combo reports an "xyset-" prefixed id plus its own rectangle, so one
            // ColorSelected listener can tell the four sources apart.
            if (ColorSelected != null) ColorSelected("xyset-yrightcolor", yRightColorCom.ClientRectangle);
        }

        /// <summary>
        /// 左边的颜色选择框选中按下时打开颜色对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void YColorCom_MouseDown(object sender, EventArgs e)
        {
            if (ColorSelected != null) ColorSelected("xyset-ycolor", yColorCom.ClientRectangle);
        }

        /// <summary>
        /// 横轴的颜色选择框选中按下时打开颜色对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void XColorCom_MouseDown(object sender, EventArgs e)
        {
            if (ColorSelected != null) ColorSelected("xyset-xcolor", xColorCom.ClientRectangle);
        }
        
        /// <summary>
        /// 网格线的颜色选择框选中按下时打开颜色对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GridColorCom_MouseDown(object sender, EventArgs e)
        {
            if (ColorSelected != null) ColorSelected("xyset-gridcolor", gridColorCom.ClientRectangle);
        }
        /// <summary>
        /// 设置选择数据范围的结束时间
        /// </summary>
        /// <param name="dateTime">结束时间</param>
        void EndTime_ValueChanged(DateTime dateTime)
        {
            // Only forwards the picked date; keeping setInfo's range in sync is left to the event
            // subscriber.
            if (SetDataEndTime != null) SetDataEndTime(dateTime);
        }
        /// <summary>
        /// 设置选择数据范围的开始时间
        /// </summary>
        /// <param name="dateTime">开始时间</param>
        void StartTime_ValueChanged(DateTime dateTime)
        {
            if (SetDataStartTime != null) SetDataStartTime(dateTime);
        }
        /// <summary>
        /// 滚轮变化时触发的事件
        /// </summary>
        /// <param name="pos">滚动位置</param>
        void VScrollBar_PositionChanged(int pos)
        {
            // Example: position 3 with rowHeight 20 gives a 60-pixel offset, and LayOut moves
            // every section up by that amount.
            vscrollHeight = pos * rowHeight;
            LayOut();
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            // The icon size comes from the DPI-scaled pixel size of the expand image and is used
            // for both icons.
            int xsize = DPIHelper.Instance.GetDPIValue(expandImage.Width);
            int ysize = DPIHelper.Instance.GetDPIValue(expandImage.Height);
            // Each icon is centred in its arrow rectangle. Its image reflects that section's
            // current flag: the expand image when the section is open, the collapse image when it
            // is closed.
            Rectangle rect = new Rectangle(xArrowRect.Left + (xArrowRect.Width - xsize) / 2, xArrowRect.Top + (xArrowRect.Height - ysize) / 2, xsize, ysize);
            graphics.DrawImage(isXExpand ? expandImage : collapseImage, rect);
            Rectangle yRect = new Rectangle(yArrowRect.Left + (yArrowRect.Width - xsize) / 2, yArrowRect.Top + (yArrowRect.Height - ysize) / 2, xsize, ysize);
            graphics.DrawImage(isYExpand ? expandImage : collapseImage, yRect);
            Rectangle yrRect = new Rectangle(yRightArrowRect.Left + (yRightArrowRect.Width - xsize) / 2, yRightArrowRect.Top + (yRightArrowRect.Height - ysize) / 2, xsize, ysize);
            graphics.DrawImage(isYrightExpand ? expandImage : collapseImage, yrRect);
            Rectangle gridRect = new Rectangle(gridArrowRect.Left + (gridArrowRect.Width - xsize) / 2, gridArrowRect.Top + (gridArrowRect.Height - ysize) / 2, xsize, ysize);
            graphics.DrawImage(isGridExpand ? expandImage : collapseImage, gridRect);


        }

        /// <summary>
        /// 收缩展开操作
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">鼠标按下事件</param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Each click toggles the section whose icon was hit. The right section toggles only
            // when a second axis exists.
            base.OnMouseDown(sender, e);
            var pos = e.Location;
            if (xArrowRect.Contains(pos))
                isXExpand = !isXExpand;
            if (yArrowRect.Contains(pos))
                isYExpand = !isYExpand;
            if (yRightArrowRect.Contains(pos) && setInfo.XYAxis.IsHasY2Axixs)
                isYrightExpand = !isYrightExpand;
            if (gridArrowRect.Contains(pos))
                isGridExpand = !isGridExpand;

            // After the row count changes, the position is clamped: to 0 when the bar has no
            // height, otherwise to MaxPos. The offset is then recomputed so that a shorter list
            // does not leave the content scrolled past its end.
            SetVscrollBar();
            if(vScrollBar.Height <= 0)
            {
                if(vScrollBar.Position > 0) vScrollBar.Position = 0;
            }
            else
            {
                if (vScrollBar.Position > vScrollBar.MaxPos) vScrollBar.Position = vScrollBar.MaxPos;
            }
            vscrollHeight = vScrollBar.Position * rowHeight;
            LayOut();
        }
        /// <summary>
        /// 滚轮滚动时的操作
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">鼠标滚轮事件</param>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            // Adds nothing to the base wheel handling.
            return base.OnMouseWheel(sender, e);
        }
        /// <summary>
        /// 当父容器大小改变时会触发相应操作，主要改变垂直滚轮大小
        /// </summary>
        /// <param name="e">容器大小改变事件</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // A resize changes how many rows fit, so it applies the same recount, clamp and
            // relayout sequence as OnMouseDown.
            base.OnSizeChanged(e);
            SetVscrollBar();
            if (vScrollBar.Height <= 0)
            {
                if (vScrollBar.Position > 0) vScrollBar.Position = 0;
            }
            else
            {
                if (vScrollBar.Position > vScrollBar.MaxPos) vScrollBar.Position = vScrollBar.MaxPos;
            }
            vscrollHeight = vScrollBar.Position * rowHeight;
            LayOut();
        }
        //布局
        void LayOut()
        {
            // DPI-scaled spacing: rws is a 2-pixel upward nudge for headers, cs and cs1 are
            // 8-pixel gaps, lws is an 18-pixel pull-back of the field column, btnws and btnhs are
            // the button size, and lws2 is the 60-pixel label width.
            int rws = DPIHelper.Instance.GetDPIValue(2);
            int cs = DPIHelper.Instance.GetDPIValue(8);
            int cs1 = DPIHelper.Instance.GetDPIValue(8);
            int lws = DPIHelper.Instance.GetDPIValue(18);
            int btnws = DPIHelper.Instance.GetDPIValue(43);
            int btnhs = DPIHelper.Instance.GetDPIValue(21);
            int lws2 = DPIHelper.Instance.GetDPIValue(60);


            //横轴：
            xArrowRect = new Rectangle(Left, Top + cs - vscrollHeight, DPIHelper.Instance.GetDPIValue(8), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
            // Rows are chained downward from each previous control's Bottom. A collapsed section
            // is given zero height, but the cs1 gaps between its rows remain.
            xLable.ClientRectangle = new Rectangle(xArrowRect.Right, xArrowRect.Top - rws, DPIHelper.Instance.GetDPIValue(46), xArrowRect.Height);
            // Reset buttons sit 21 scaled pixels from the right edge, centred vertically on their
            // section header.
            xResetBtn.ClientRectangle = new Rectangle(Right - DPIHelper.Instance.GetDPIValue(21) - btnws, xLable.Top + (xLable.Height - btnhs) / 2, btnws, Height > 0 ? btnhs : 0);
            // Season charts get zero-height date rows. For the Datacenter source the pickers are
            // not positioned here at all.
            if (!isSeasonChart)
            {
                if (_source != ChartControl.Source.Datacenter)
                {
                    dateMinLable.ClientRectangle = new Rectangle(xLable.Right - lws, xLable.Bottom, DPIHelper.Instance.GetDPIValue(60), isXExpand ? xLable.Height : 0);
                    startTime.ClientRectangle = new Rectangle(dateMinLable.Right, xLable.Bottom, DPIHelper.Instance.GetDPIValue(116), isXExpand ? dateMinLable.Height : 0);
                    dateMaxLable.ClientRectangle = new Rectangle(xLable.Right - lws, dateMinLable.Bottom + cs1, DPIHelper.Instance.GetDPIValue(60), isXExpand ? dateMinLable.Height : 0);
                    endTime.ClientRectangle = new Rectangle(dateMaxLable.Right, dateMinLable.Bottom + cs1, DPIHelper.Instance.GetDPIValue(116), isXExpand ? dateMaxLable.Height : 0);
                }
            }
            else
            {
                dateMinLable.ClientRectangle = new Rectangle(xLable.Right - lws, xLable.Bottom, DPIHelper.Instance.GetDPIValue(60), 0);
                startTime.ClientRectangle = new Rectangle(dateMinLable.Right, xLable.Bottom, DPIHelper.Instance.GetDPIValue(116), 0);
                dateMaxLable.ClientRectangle = new Rectangle(xLable.Right - lws, dateMinLable.Bottom + cs1, DPIHelper.Instance.GetDPIValue(60), 0);
                endTime.ClientRectangle = new Rectangle(dateMaxLable.Right, dateMinLable.Bottom + cs1, DPIHelper.Instance.GetDPIValue(116), 0);
            }

            // When values are shown by date, the format row has zero size. The grid and colour
            // rows then take their height from the header row.
            int xitem = 0;
            if (setInfo != null && setInfo.ShowDataType == ChartControl.ShowDataType.UseDate)
            {
                xFomart.ClientRectangle = new Rectangle(xLable.Right - lws,
                    isSeasonChart || _source == ChartControl.Source.Datacenter ? xLable.Bottom : endTime.Bottom + cs1, 0, 0);
                xFormatCom.ClientRectangle = new Rectangle(xFomart.Right, xFomart.Top, 0, 0);
                xitem = isXExpand ? xArrowRect.Height : 0;
            }
            else
            {
                xFomart.ClientRectangle = new Rectangle(xLable.Right - lws,
                    isSeasonChart || _source == ChartControl.Source.Datacenter ? xLable.Bottom : endTime.Bottom + cs1, lws2, isXExpand ? xLable.Height : 0);
                xFormatCom.ClientRectangle = new Rectangle(xFomart.Right, xFomart.Top, DPIHelper.Instance.GetDPIValue(220), xFomart.Height);
                xitem = xFomart.Height;
            }
            
            // The span row is always given zero height. Its text box and unit combo are placed at
            // that row but stay invisible.
            xSpan.ClientRectangle = new Rectangle(xFomart.Left, xFomart.Bottom, lws2, 0);
            xSpanTextBox.ClientRectangle = new Rectangle(xSpan.Right, xSpan.Top, DPIHelper.Instance.GetDPIValue(65), xSpan.Height);
            xSpanDay.ClientRectangle = new Rectangle(xSpanTextBox.Right + cs, xSpan.Top, xSpanTextBox.Width, xSpan.Height);
            xGrid.ClientRectangle = new Rectangle(xFomart.Left, xSpan.Bottom + cs1, lws2, xitem);
            xGridCom.ClientRectangle = new Rectangle(xGrid.Right, xGrid.Top, DPIHelper.Instance.GetDPIValue(220), xitem);
            xColor.ClientRectangle = new Rectangle(xFomart.Left, xGrid.Bottom + cs1, lws2, xitem);
            xColorCom.ClientRectangle = new Rectangle(xColor.Right, xColor.Top,xSpanDay.Width, xitem);

            //纵轴：
            yArrowRect = new Rectangle(xArrowRect.Left, isXExpand ? xColor.Bottom + cs1 : xLable.Bottom + cs1, xArrowRect.Width, xArrowRect.Height);
            // The left-axis header follows the horizontal colour row when that section is open, or
            // just below the horizontal header when it is closed.
            yLable.ClientRectangle = new Rectangle(xLable.Left, yArrowRect.Top - rws, xLable.Width, xLable.Height);
            yResetBtn.ClientRectangle = new Rectangle(xResetBtn.Left, yLable.Top + (yLable.Height - btnhs) / 2, xResetBtn.Width, xResetBtn.Height);
            yOkBtn.ClientRectangle = new Rectangle(yResetBtn.Left - cs - yResetBtn.Width, yResetBtn.Top, yResetBtn.Width, yResetBtn.Height);
            yMax.ClientRectangle = new Rectangle(xFomart.Left, yLable.Bottom, xGrid.Width, isYExpand ? yLable.Height : 0);
            yMaxTextBox.ClientRectangle = new Rectangle(yMax.Right, yMax.Top, xSpanDay.Width, yMax.Height);

            // The maximum and minimum share one row. The minimum label starts lws pixels after the
            // maximum box.
            yMin.ClientRectangle = new Rectangle(yMaxTextBox.Right + lws, yMax.Top, xGrid.Width, yMax.Height);
            yMinTextBox.ClientRectangle = new Rectangle(yMin.Right, yMax.Top, yMaxTextBox.Width, yMax.Height);
            ySpan.ClientRectangle = new Rectangle(xFomart.Left, yMax.Bottom + cs1, lws2, yMax.Height);
            ySpanTextBox.ClientRectangle = new Rectangle(ySpan.Right, ySpan.Top, yMaxTextBox.Width, yMax.Height);
            yGrid.ClientRectangle = new Rectangle(xFomart.Left, ySpan.Bottom + cs1, xGrid.Width, yMax.Height);
            yGridCom.ClientRectangle = new Rectangle(yGrid.Right, yGrid.Top, xGridCom.Width, yMax.Height);
            yColor.ClientRectangle = new Rectangle(xFomart.Left, yGrid.Bottom + cs1, lws2, yMax.Height);
            yColorCom.ClientRectangle = new Rectangle(yColor.Right, yColor.Top, lws2, yMax.Height);


            //纵轴右侧
            yRightArrowRect = new Rectangle(xArrowRect.Left, isYExpand ? yColor.Bottom + cs1 : yArrowRect.Bottom + cs1, xArrowRect.Width, xArrowRect.Height);
            // The right-axis header is chained below the left section the same way, depending on
            // isYExpand.
            yRightLable.ClientRectangle = new Rectangle(xLable.Left, yRightArrowRect.Top - rws, xLable.Width, xLable.Height);
            yRightResetBtn.ClientRectangle = new Rectangle(xResetBtn.Left, yRightLable.Top + (yRightLable.Height - btnhs) / 2, xResetBtn.Width, xResetBtn.Height);
            yRightOkBtn.ClientRectangle = new Rectangle(yOkBtn.Left, yRightResetBtn.Top, xResetBtn.Width, xResetBtn.Height);
            // Right-axis rows take their height from isYrightExpand. This keeps them hidden while
            // no second axis exists, since SetYRightExpand keeps the flag false then.
            yRightMax.ClientRectangle = new Rectangle(xFomart.Left, yRightLable.Bottom, xGrid.Width, isYrightExpand ? yRightLable.Height : 0);
            yRightMaxTextBox.ClientRectangle = new Rectangle(yRightMax.Right, yRightMax.Top, xSpanDay.Width, yRightMax.Height);
            yRightMin.ClientRectangle = new Rectangle(yRightMaxTextBox.Right + lws, yRightMax.Top, xGrid.Width, yRightMax.Height);
            yRightMinTextBox.ClientRectangle = new Rectangle(yRightMin.Right, yRightMax.Top, yMaxTextBox.Width, yRightMax.Height);
            yRightSpan.ClientRectangle = new Rectangle(xFomart.Left, yRightMax.Bottom + cs1, lws2, yRightMax.Height);
            yRightSpanTextBox.ClientRectangle = new Rectangle(yRightSpan.Right, yRightSpan.Top, yMaxTextBox.Width, yRightMax.Height);
            yRightGrid.ClientRectangle = new Rectangle(xFomart.Left, yRightSpan.Bottom + cs1, xGrid.Width, yRightMax.Height);
            yRightGridCom.ClientRectangle = new Rectangle(yRightGrid.Right, yRightGrid.Top, xGridCom.Width, yRightMax.Height);
            yRightColor.ClientRectangle = new Rectangle(xFomart.Left, yRightGrid.Bottom + cs1, lws2, yRightMax.Height);
            yRightColorCom.ClientRectangle = new Rectangle(yRightColor.Right, yRightColor.Top, lws2, yRightMax.Height);

            //网格线
            gridArrowRect = new Rectangle(xArrowRect.Left, isYrightExpand ? yRightColor.Bottom + cs1 : yRightArrowRect.Bottom + cs1, xArrowRect.Width, xArrowRect.Height);
            // The grid section follows the right section, or its header when that section is
            // collapsed.
            gridLineLable.ClientRectangle = new Rectangle(xLable.Left, gridArrowRect.Top - rws, xGrid.Width, xLable.Height);
            gridResetBtn.ClientRectangle = new Rectangle(xResetBtn.Left, gridLineLable.Top + (gridLineLable.Height - btnhs) / 2, xResetBtn.Width, xResetBtn.Height);
            // The colour row starts cs1 above the header's bottom, so it sits closer to the header
            // than rows in the other sections.
            gridColorLable.ClientRectangle = new Rectangle(xFomart.Left, gridLineLable.Bottom - cs1, gridLineLable.Width, isGridExpand ? gridLineLable.Height : 0);
            gridColorCom.ClientRectangle = new Rectangle(gridColorLable.Right, gridColorLable.Top, xColorCom.Width, gridColorLable.Height);
            // Each numeric box is resized with SetTextBox using its current height less 4 scaled
            // pixels, so these calls must follow the rectangle assignments above.
            int the = DPIHelper.Instance.GetDPIValue(4);
            yMaxTextBox.SetTextBox(yMaxTextBox.Height - the, rws, 1);
            yMinTextBox.SetTextBox(yMinTextBox.Height - the, rws, 1);
            ySpanTextBox.SetTextBox(ySpanTextBox.Height - the, rws, 1);

            yRightMaxTextBox.SetTextBox(yRightMaxTextBox.Height - the, rws, 1);
            yRightMinTextBox.SetTextBox(yRightMinTextBox.Height - the, rws, 1);
            yRightSpanTextBox.SetTextBox(yRightSpanTextBox.Height - the, rws, 1);
            // Re-sizes the scrollbar for the new layout, then repaints all controls.
            SetVscrollBar();
            InvalidateAll();

        }

        //释放
        public override void Dispose()
        {
            // Clears every event subscriber after the base dispose, so the panel stops holding
            // references to listener objects.
            base.Dispose();
            SetXyTick = null;
            DateFormatChanged = null;
            SetStepChanged = null;
            SetMaxMinChanged = null;
            ResetChanged = null;
            ColorSelected = null;
            SetDataStartTime = null;
            SetDataEndTime = null;
        }
        #region 委托事件


        /// <summary>
        /// Signatures for the notifications the panel raises. IDs and type strings carry the axis
        /// or control name, as used by the handlers above.
        /// </summary>
        public delegate void SetXyTickHandler(string id);
        public delegate void DateFormatChangedHandler();
        public delegate void SetStepChangedHandler(string type, double span, DateUnit unit);
        public delegate void SetMaxMinChangedHandler(string type);
        public delegate void ResetChangedHandler(string type);
        public delegate void ColorSelectedHnadler(string id, Rectangle rect);
        public delegate void SetDataStartEndTimeHandler(DateTime dateTime);

        /// <summary>
        /// Subscribers are cleared in Dispose. Every raise site checks for null first, so having no
        /// subscriber is allowed.
        /// </summary>
        public event SetXyTickHandler SetXyTick;
        public event DateFormatChangedHandler DateFormatChanged;
        public event SetStepChangedHandler SetStepChanged;
        public event SetMaxMinChangedHandler SetMaxMinChanged;
        public event ResetChangedHandler ResetChanged;
        public event ColorSelectedHnadler ColorSelected;
        public event SetDataStartEndTimeHandler SetDataStartTime;
        public event SetDataStartEndTimeHandler SetDataEndTime;
        #endregion


    }
}
