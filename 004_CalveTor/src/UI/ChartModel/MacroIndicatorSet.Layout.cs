/*
 * Lays out a chart panel by giving every child element a ClientRectangle, with the chart area at
 * the top and rows of labels, combo boxes, radios and buttons stacked beneath it. LayOut first
 * collapses the date controls, then branches on TempChartType and, in most branches, on
 * ShowDataType. That second choice decides whether listChart or crossTreeChart fills the chart
 * area and which time row appears. Each element is anchored to the Bottom or Right of one placed
 * earlier in the same call, so the order of assignments produces the stacking. After the switch
 * the three line-colour combos go through SetComboxSize and InvalidateAll is called.
 */
using System.Drawing;

using CalveTor.UI.Base;

using EmChart.ChartControl;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// 宏观指标集曲线
    /// </summary>
    public partial class MacroIndicatorSet : ChartBase
    {
        /// <summary>
        /// Computes all rectangles in one pass and keeps no state of its own beyond the rectangles
        /// it writes. Here "collapsed" means a rectangle with zero width or zero height: its Bottom
        /// equals its Top (or its Right equals its Left), so it takes no room. A row anchored to a
        /// collapsed element's Bottom plus a gap therefore moves up by that element's would-be
        /// height. The anchors read ClientRectangle back from elements set earlier in the same
        /// call, so swapping two assignments can shift everything placed after them.
        /// </summary>
        private void LayOut()
        {
            // A call made while _isLoad is false leaves every rectangle exactly as it was. The
            // panel is therefore only laid out by a call made after _isLoad has become true; calls
            // before that point have no effect that a later call would need to undo.
            if (!_isLoad)
                return; //没有加载不布局

            // Spacings used throughout, each passed through GetDPIValue like every other size
            // here. nLableObjectInter is the vertical gap between rows and the offset of the chart
            // from Top. nLableInter separates the line-colour combos and puts yearLable after its
            // neighbour. nButtonInter separates the data-tag buttons, is subtracted from text-box
            // heights for SetTextBox, and offsets time_radio and startTime in the economy-radar
            // layout. nObjectInter is only passed to SetTextBox. nControlInter only lifts time_box
            // in the economy-radar layout.
            int nControlInter = DPIHelper.Instance.GetDPIValue(1);
            int nObjectInter = DPIHelper.Instance.GetDPIValue(2);
            int nButtonInter = DPIHelper.Instance.GetDPIValue(4);
            int nLableInter = DPIHelper.Instance.GetDPIValue(5);
            int nLableObjectInter = DPIHelper.Instance.GetDPIValue(10);

            //统一DPI布局,代码可读性好一点
            ///////////////////////////////////////////////////////true代表选中的单选//////////////////////////////////////////
            /////////单选布局//////
            this.timeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), this.listChart.Bottom, 0, 0);
            // This line and the timeLable line above start the date controls as collapsed
            // rectangles. timeLable is anchored to listChart.Bottom as the previous call left it,
            // because listChart is only reassigned inside the switch below. time_radio, yearLable,
            // time_between, startTime and endTime get a size again only in the economy-radar
            // branch, and spanLable also in every FIRST sub-branch. Under all other layouts they
            // stay collapsed.
            time_radio.ClientRectangle = new Rectangle(this.timeLable.Right, this.timeLable.Top, 0, 0);
            // time_box is only reset when setInfo.IsSeason returns false for the current chart
            // type. When it returns true, time_box keeps whatever rectangle it already had, and
            // only the economy-radar branch below assigns it a rectangle explicitly.
            if (!setInfo.IsSeason(TempChartType))
                time_box.ClientRectangle = new Rectangle(this.time_radio.Right, this.time_radio.Top, 0, 0);

            // With time_radio collapsed at timeLable.Right, yearLable starts at timeLable.Right +
            // nLableInter, still with zero size. Taking GetDPIValue(n) as n and a timeLable Right
            // of 84, yearLable starts at 89.
            this.yearLable.ClientRectangle = new Rectangle(this.time_radio.Right + nLableInter, this.timeLable.Top, 0, 0);

            //xyrato布局
            this.time_between.ClientRectangle = new Rectangle(this.time_radio.Left, this.time_radio.Bottom, 0, 0);

            //radioBtn_true_radioTime布局
            this.startTime.ClientRectangle = new Rectangle(this.time_box.Left, this.time_between.Top, 0, 0);
            // startTime takes its Left from time_box, which may still hold a rectangle from an
            // earlier call if IsSeason returned true. spanLable and endTime then follow in a chain
            // of Right edges; all three are collapsed here.
            this.spanLable.ClientRectangle = new Rectangle(startTime.Right, startTime.Top, 0, 0);
            this.endTime.ClientRectangle = new Rectangle(this.spanLable.Right, this.startTime.Top, 0, 0);

            //自定义
            if (_source == Source.CUSTOM)
            {
                // For a CUSTOM source the custom start and end date pickers are collapsed here, at
                // the positions of startTime and endTime. For any other source they keep their
                // previous rectangles unless a FIRST sub-branch below gives them a size, since
                // that is the only other place they are assigned.
                this.startTimeDataC.ClientRectangle = new Rectangle(this.time_box.Left, this.time_between.Top, 0, 0);
                this.endTimeDataC.ClientRectangle = new Rectangle(this.spanLable.Right, this.startTime.Top, 0, 0);
            }
            ///////////////////////////////////////////////////////列表选择//////////////////////////////////////////
            this.year_date_combox.ClientRectangle = new Rectangle(0, 0, 0, 0); //初始不用设为0，但是设个0最好能合理一点
            // year_date_combox and season_combox are collapsed on every call. Only the SECOND
            // sub-branches and the stock-radar layout give year_date_combox a size, and only the
            // economy-radar layout gives season_combox one. Each therefore takes room only in
            // those layouts and never carries a size over into another.
            this.season_combox.ClientRectangle = new Rectangle(0, 0, 0, 0);
            ///////////////////////////////////////////////////////季度选择//////////////////////////////////////////
            //曲线部分
            typeLable.Text = "类型：";
            // Minimum height for the chart area. Every branch below computes Height minus a fixed
            // allowance for the rows under the chart, and raises the result to this value if it
            // falls short. The typeLable text set just above is restored on every call because the
            // economy-radar branch overwrites it; without this reset, that text would stay after
            // switching to another chart type.
            int listCHetigth = DPIHelper.Instance.GetDPIValue(88);

            //代有十字线的经济曲线
            switch (TempChartType)
            {
                // Branch for the SignalMainPower types, whose layout shows the most control rows:
                // type, an optional time row, axis choice, line colours, legend and data tags. The
                // fill row is collapsed, and the line-colour row takes its place at the same Top,
                // one gap under the axis row.
                case ChartType.SignalMainPower:
                case ChartType.SignalMainPowerOne: //带有柱形图
                case ChartType.SignalMainPowerTwo: //面积图
                case ChartType.SignalMainPowerThree: //柱形图
                    // Set by the ShowDataType sub-branch below. listCharHeight_Single is the
                    // chart-area height; signalHieght_Single is the Top for the axis-choice row
                    // placed after the sub-branch, so that row follows whichever row the
                    // sub-branch placed last.
                    int listCharHeight_Single = 0;
                    int signalHieght_Single = 0;

                    // ShowDataType picks the chart area and the time row. FIRST uses listChart
                    // with a row of start and end date pickers. SECOND uses crossTreeChart with a
                    // year_date_combox row. THIRD, or any other value, uses listChart with no time
                    // row and a smaller allowance, 201 instead of 242.
                    switch (ShowDataType)
                    {
                        case EmChart.ChartControl.ShowDataType.FIRST:
                            // Taking GetDPIValue(n) as n: a Height of 600 gives 600 - 242 = 358
                            // for the chart. A Height of 300 gives 58, which the next test raises
                            // to the minimum of 88.
                            listCharHeight_Single = Height - DPIHelper.Instance.GetDPIValue(242); //242为titleBar、系列、时间日历选择、tab页面以及图例一起的高度

                            if (listCharHeight_Single < listCHetigth)
                                listCharHeight_Single = listCHetigth;

                            // The Height > 0 test decides the final height. With Height at 0 or
                            // below, the clamp above would still have produced 88, but the chart
                            // area gets height 0 instead. The rows below then start right under
                            // Top + nLableObjectInter.
                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                     Width - 1, Height > 0 ? listCharHeight_Single : 0); //通过width-1来完成分割线的显示

                            // crossTreeChart is collapsed at the chart origin, so only listChart
                            // occupies the chart area in FIRST.
                            crossTreeChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter, 0, 0);
                            // The type row sits one gap below the chart: typeLable is 74 wide and
                            // 30 tall, or 0 tall when Height is not positive. line_combox starts
                            // at typeLable.Right. Its Left becomes the column that x_radio, the
                            // date pickers and year_date_combox align to later in this branch.
                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom + nLableObjectInter,
                                                                     DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);

                            // The time row goes one gap under the type row. With GetDPIValue(n) as
                            // n and a chart bottom of B, the type row spans B+10 to B+40 and the
                            // time row spans B+50 to B+80.
                            this.timeLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.typeLable.Bottom + nLableObjectInter,
                                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            // Date pickers: startTimeDataC is 90 wide, spanLable is 20, and
                            // endTimeDataC copies startTimeDataC's width and height. Taking
                            // GetDPIValue(n) as n and line_combox.Left as L, the three together
                            // span L to L+200.
                            this.startTimeDataC.ClientRectangle = new Rectangle(this.line_combox.Left, this.timeLable.Top,
                                                                               DPIHelper.Instance.GetDPIValue(90), this.timeLable.Height);
                            this.spanLable.ClientRectangle = new Rectangle(startTimeDataC.Right, this.startTimeDataC.Top,
                                                                          DPIHelper.Instance.GetDPIValue(20), this.startTimeDataC.Height);
                            this.endTimeDataC.ClientRectangle = new Rectangle(this.spanLable.Right, this.startTimeDataC.Top,
                                                                             this.startTimeDataC.Width, this.startTimeDataC.Height);
                            // Saved for the axis-choice row after the sub-branch. It is one gap
                            // under the time row here and one gap under the type row in THIRD, so
                            // the axis row always starts below the last row the sub-branch placed.
                            signalHieght_Single = timeLable.Bottom + nLableObjectInter;
                            break;
                        case EmChart.ChartControl.ShowDataType.SECOND:
                            listCharHeight_Single = Height - DPIHelper.Instance.GetDPIValue(242);

                            if (listCharHeight_Single < listCHetigth)
                                listCharHeight_Single = listCHetigth;

                            // SECOND swaps the two chart areas: listChart is collapsed, and
                            // crossTreeChart takes the same origin and the computed height. The
                            // type row is anchored to crossTreeChart.Bottom instead of
                            // listChart.Bottom.
                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter, 0, 0);
                            crossTreeChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                          Width - 1, Height > 0 ? listCharHeight_Single : 0); //通过width-1来完成分割线的显示

                            this.typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), this.crossTreeChart.Bottom + nLableObjectInter,
                                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);

                            this.timeLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.typeLable.Bottom + nLableObjectInter,
                                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            // year_date_combox fills the time row in this mode, 145 wide at
                            // line_combox.Left. startTimeDataC and endTimeDataC are not assigned
                            // in SECOND.
                            this.year_date_combox.ClientRectangle = new Rectangle(this.line_combox.Left, this.timeLable.Top,
                                                                             DPIHelper.Instance.GetDPIValue(145), this.timeLable.Height);
                            signalHieght_Single = timeLable.Bottom + nLableObjectInter;
                            break;
                        // THIRD and any other ShowDataType value share this layout. crossTreeChart
                        // is not assigned here, so it keeps whatever rectangle an earlier call
                        // gave it. timeLable keeps the collapsed rectangle from the top of the
                        // method.
                        case EmChart.ChartControl.ShowDataType.THIRD:
                        default:
                            listCharHeight_Single = Height - DPIHelper.Instance.GetDPIValue(201); //201为titleBar、系列、y轴切换一起的高度

                            if (listCharHeight_Single < listCHetigth)
                                listCharHeight_Single = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                     Width - 1, Height > 0 ? listCharHeight_Single : 0); //通过width-1来完成分割线的显示

                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom + nLableObjectInter,
                                                                     DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                            signalHieght_Single = typeLable.Bottom + nLableObjectInter;

                            break;
                    }                                          //145为combox列表框的宽度

                    // Axis-choice row: xyLable sits at the saved Top, x_radio aligns with
                    // line_combox.Left, and y_radio follows it at the same size. All three are as
                    // tall as typeLable, so when Height is not positive this row collapses along
                    // with the type row.
                    this.xyLable.ClientRectangle = new Rectangle(this.typeLable.Left, signalHieght_Single,
                                                                DPIHelper.Instance.GetDPIValue(60), this.typeLable.Height);
                    x_radio.ClientRectangle = new Rectangle(this.line_combox.Left, this.xyLable.Top,
                                                           DPIHelper.Instance.GetDPIValue(62), this.xyLable.Height);
                    y_radio.ClientRectangle = new Rectangle(this.x_radio.Right, this.x_radio.Top,
                                                           this.x_radio.Width, this.x_radio.Height);
                    // The fill row gets zero height in this family. fillLable.Bottom therefore
                    // equals its Top, and fill_combox, although 65 wide, takes no vertical room.
                    this.fillLable.ClientRectangle = new Rectangle(this.typeLable.Left, xyLable.Bottom + nLableObjectInter, typeLable.Width, 0);
                    fill_combox.ClientRectangle = new Rectangle(this.fillLable.Right, this.fillLable.Top,
                                                               DPIHelper.Instance.GetDPIValue(65), 0); //65combox列表跨度
                    ///////////////////////////////////////////////////////线的颜色//////////////////////////////////////////
                    this.lineLable.ClientRectangle = new Rectangle(this.typeLable.Left, xyLable.Bottom + nLableObjectInter, this.typeLable.Width, this.typeLable.Height);
                    // Line-colour row, at the same Top as the collapsed fill row. line_Fill_combox
                    // is 65 wide, and each later combo follows nLableInter after the previous one
                    // at the same width. With GetDPIValue(n) as n and lineLable.Right as R:
                    // line_Fill_combox spans R to R+65, line_one_combox R+70 to R+135,
                    // line_two_combox R+140 to R+205, and line_three_combox starts at R+210.
                    this.line_Fill_combox.ClientRectangle = new Rectangle(this.lineLable.Right, this.lineLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(65), this.lineLable.Height); //65combox列表跨度
                    line_one_combox.ClientRectangle = new Rectangle(this.line_Fill_combox.Right + nLableInter, this.lineLable.Top,
                                                                   this.line_Fill_combox.Width, this.lineLable.Height);
                    line_two_combox.ClientRectangle = new Rectangle(this.line_one_combox.Right + nLableInter, this.line_one_combox.Top,
                                                                   this.line_Fill_combox.Width, this.lineLable.Height);
                    // line_three_combox gets the 65 width only for SignalMainPowerOne and
                    // SignalMainPowerThree. For SignalMainPower and SignalMainPowerTwo it is
                    // collapsed to zero width, leaving three colour combos in the row.
                    line_three_combox.ClientRectangle = new Rectangle(this.line_two_combox.Right + nLableInter, this.line_one_combox.Top,
                                                                      TempChartType == ChartType.SignalMainPowerOne ||  TempChartType == ChartType.SignalMainPowerThree ? this.line_Fill_combox.Width : 0, this.lineLable.Height);
                    ///////////////////////////////////////////////////////图例//////////////////////////////////////////
                    this.lengedLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.lineLable.Bottom + nLableObjectInter,
                                                                    DPIHelper.Instance.GetDPIValue(74), this.typeLable.Height);
                    // Legend row one gap under the line-colour row. lengend_txtBox is 250 wide,
                    // starts at lengedLable.Right, and takes lengedLable's height, which copies
                    // typeLable's.
                    this.lengend_txtBox.ClientRectangle = new Rectangle(lengedLable.Right, this.lengedLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(250), lengedLable.Height);
                    // SetTextBox receives the text box's height less nButtonInter, then
                    // nObjectInter and 1. It has to come after the rectangle assignment above,
                    // because it reads the height just set. The economy-radar branch makes the
                    // same call on time_box, but with -1 as the last argument.
                    lengend_txtBox.SetTextBox(lengend_txtBox.Height - nButtonInter, nObjectInter, 1);
                    ///////////////////////////////////////////////////////数据标识//////////////////////////////////////////
                    center_btn.Caption = "居中";
                    // Captions are reassigned on every layout because other branches give these
                    // same buttons different captions. In this family all six buttons carry their
                    // own caption.
                    left_btn.Caption = "靠左";
                    right_btn.Caption = "靠右";
                    up_btn.Caption = "靠上";
                    down_btn.Caption = "靠下";
                    maxmin_btn.Caption = "最大最小值";

                    // Data-tag row one gap under the legend. dataTagLable is as wide as
                    // lengedLable and 21 tall, and the buttons chain from its Right edge.
                    this.dataTagLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.lengedLable.Bottom + nLableObjectInter,
                                                                     this.lengedLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(21) : 0);
                    // When dataCount is above MaxDataTagCount, all five position buttons get zero
                    // width but keep the chain of nButtonInter gaps. maxmin_btn is placed directly
                    // at dataTagLable.Right, so it is the only button given a width. When
                    // dataCount equals MaxDataTagCount or is below it, the else arm lays out all
                    // six buttons.
                    if (dataCount > MaxDataTagCount) //数据量较大时隐藏居中项和靠左按钮
                    {
                        center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top, 0,
                                                                  this.dataTagLable.Height);
                        left_btn.ClientRectangle = new Rectangle(this.center_btn.Right + nButtonInter, this.center_btn.Top,
                                                                0, this.center_btn.Height);
                        right_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                                 0, this.center_btn.Height);
                        up_btn.ClientRectangle = new Rectangle(right_btn.Right + nButtonInter, this.center_btn.Top,
                                                              0, this.center_btn.Height);
                        down_btn.ClientRectangle = new Rectangle(up_btn.Right + nButtonInter, this.center_btn.Top,
                                                                0, this.center_btn.Height);
                        maxmin_btn.ClientRectangle = new Rectangle(dataTagLable.Right, this.dataTagLable.Top,
                                                                  DPIHelper.Instance.GetDPIValue(76), this.dataTagLable.Height);
                    }
                    else
                    {
                        // Taking GetDPIValue(n) as n and dataTagLable.Right as R: center_btn spans
                        // R to R+39, left_btn R+43 to R+82, right_btn R+86 to R+125, up_btn R+129
                        // to R+168, down_btn R+172 to R+211, and maxmin_btn R+215 to R+291. Each
                        // gap is nButtonInter, 4.
                        center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                                  DPIHelper.Instance.GetDPIValue(39), this.dataTagLable.Height);
                        left_btn.ClientRectangle = new Rectangle(this.center_btn.Right + nButtonInter, this.center_btn.Top,
                                                                center_btn.Width, center_btn.Height);
                        right_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                                 center_btn.Width, center_btn.Height);
                        up_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                              center_btn.Width, center_btn.Height);
                        down_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                                center_btn.Width, center_btn.Height);
                        maxmin_btn.ClientRectangle = new Rectangle(this.down_btn.Right + nButtonInter, this.center_btn.Top,
                                                                  DPIHelper.Instance.GetDPIValue(76), this.center_btn.Height);
                    }

                    break;
                //带有左右柱形的经济曲线
                case ChartType.SignalLeftRect:
                // Branch for the SignalLeftRect types. Only SignalLeftRect itself shows the type
                // and axis-choice rows; SignalLeftRectOne and SignalLeftRectTwo collapse both. For
                // those two the chart gets a smaller allowance, 162 instead of 242 or 121 instead
                // of 201, and the time and fill rows move up under the chart.
                case ChartType.SignalLeftRectOne:
                case ChartType.SignalLeftRectTwo:
                    // signalHieghtEx is the chart height, and signalListEx is the height shared by
                    // the type and axis rows, 30 or 0. signalTimeListEx is the Top of the time
                    // row. signalXyEx and signalFillEx are the Tops used after the sub-branch for
                    // the axis row and, for the two shorter types, the fill row.
                    int signalHieghtEx = 0;
                    int signalListEx = 0;
                    int signalXyEx = 0;
                    int signalFillEx = 0;
                    int signalTimeListEx = 0;

                    switch (ShowDataType)
                    {
                        case EmChart.ChartControl.ShowDataType.FIRST:
                            // Taking GetDPIValue(n) as n with a Height of 600, the chart is 358
                            // tall for SignalLeftRect and 438 for the other two.
                            signalHieghtEx = TempChartType == ChartType.SignalLeftRect ? Height - DPIHelper.Instance.GetDPIValue(242) : Height - DPIHelper.Instance.GetDPIValue(162);

                            if (signalHieghtEx < listCHetigth)
                                signalHieghtEx = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                     Width - 1, Height > 0 ? signalHieghtEx : 0); //通过width-1来完成分割线的显示

                            crossTreeChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter, 0, 0);
                            // The type row is 30 tall only when Height is positive and the type is
                            // SignalLeftRect. Otherwise typeLable and line_combox collapse here,
                            // and later xyLable and its radios, whose height is this same value.
                            signalListEx = Height > 0 && TempChartType == ChartType.SignalLeftRect ? DPIHelper.Instance.GetDPIValue(30) : 0;

                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom + nLableObjectInter,
                                                                     DPIHelper.Instance.GetDPIValue(74), signalListEx);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                            // With the type row showing, the time row goes one gap below it;
                            // otherwise it goes one gap below the chart, skipping the collapsed
                            // type row's own gap. With GetDPIValue(n) as n and a chart bottom of
                            // B, the time row starts at B+50 for SignalLeftRect (B+10+30+10) and
                            // at B+10 for the other two.
                            signalTimeListEx = Height > 0 && TempChartType == ChartType.SignalLeftRect ? typeLable.Bottom + nLableObjectInter : listChart.Bottom + nLableObjectInter;
                            this.timeLable.ClientRectangle = new Rectangle(this.typeLable.Left, signalTimeListEx,
                                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            this.startTimeDataC.ClientRectangle = new Rectangle(this.line_combox.Left, this.timeLable.Top,
                                                                               DPIHelper.Instance.GetDPIValue(90), this.timeLable.Height);
                            this.spanLable.ClientRectangle = new Rectangle(startTimeDataC.Right, this.startTimeDataC.Top,
                                                                          DPIHelper.Instance.GetDPIValue(20), this.startTimeDataC.Height);
                            this.endTimeDataC.ClientRectangle = new Rectangle(this.spanLable.Right, this.startTimeDataC.Top,
                                                                             this.startTimeDataC.Width, this.startTimeDataC.Height);
                            // The axis row and the fill row both get the Top below the time row.
                            // Which of these the fill row actually uses is decided after the
                            // sub-branch, from the chart type.
                            signalXyEx = timeLable.Bottom + nLableObjectInter;
                            signalFillEx = timeLable.Bottom + nLableObjectInter;
                            break;
                        case EmChart.ChartControl.ShowDataType.SECOND:
                            signalHieghtEx = TempChartType == ChartType.SignalLeftRect ? Height - DPIHelper.Instance.GetDPIValue(242) : Height - DPIHelper.Instance.GetDPIValue(162);

                            if (signalHieghtEx < listCHetigth)
                                signalHieghtEx = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter, 0, 0);
                            // As in the other families, SECOND collapses listChart and gives the
                            // chart area to crossTreeChart. The type row and the fallback time-row
                            // Top both anchor to crossTreeChart.Bottom.
                            crossTreeChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                          Width - 1, Height > 0 ? signalHieghtEx : 0); //通过width-1来完成分割线的显示

                            signalListEx = Height > 0 && TempChartType == ChartType.SignalLeftRect ? DPIHelper.Instance.GetDPIValue(30) : 0;

                            this.typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), this.crossTreeChart.Bottom + nLableObjectInter,
                                                                          DPIHelper.Instance.GetDPIValue(74), signalListEx);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                            signalTimeListEx = Height > 0 && TempChartType == ChartType.SignalLeftRect ? typeLable.Bottom + nLableObjectInter : crossTreeChart.Bottom + nLableObjectInter;
                            this.timeLable.ClientRectangle = new Rectangle(this.typeLable.Left, signalTimeListEx,
                                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            this.year_date_combox.ClientRectangle = new Rectangle(this.line_combox.Left, this.timeLable.Top,
                                                                             DPIHelper.Instance.GetDPIValue(145), this.timeLable.Height);
                            signalXyEx = timeLable.Bottom + nLableObjectInter;
                            signalFillEx = timeLable.Bottom + nLableObjectInter;
                            break;
                        case EmChart.ChartControl.ShowDataType.THIRD:
                        default:
                            // THIRD uses the smaller allowances, 201 and 121, and has no time row.
                            // crossTreeChart and timeLable are not assigned in this sub-branch.
                            signalHieghtEx = TempChartType == ChartType.SignalLeftRect ? Height - DPIHelper.Instance.GetDPIValue(201) : Height - DPIHelper.Instance.GetDPIValue(121);

                            if (signalHieghtEx < listCHetigth)
                                signalHieghtEx = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                     Width - 1, Height > 0 ? signalHieghtEx : 0); //通过width-1来完成分割线的显示

                            signalListEx = Height > 0 && TempChartType == ChartType.SignalLeftRect ? DPIHelper.Instance.GetDPIValue(30) : 0;

                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom + nLableObjectInter,
                                                                     DPIHelper.Instance.GetDPIValue(74), signalListEx);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);

                            // signalXyEx follows the type row, while signalFillEx follows the
                            // chart itself. For SignalLeftRectOne and SignalLeftRectTwo, whose
                            // type row is collapsed, the fill row therefore sits one gap under the
                            // chart.
                            signalXyEx = typeLable.Bottom + nLableObjectInter;
                            signalFillEx = listChart.Bottom + nLableObjectInter;

                            break;
                    }
                    // The axis row's height is signalListEx, so this row takes room only for
                    // SignalLeftRect with a positive Height.
                    this.xyLable.ClientRectangle = new Rectangle(this.typeLable.Left, signalXyEx,
                                                                DPIHelper.Instance.GetDPIValue(60), signalListEx);
                    x_radio.ClientRectangle = new Rectangle(this.line_combox.Left, this.xyLable.Top,
                                                           DPIHelper.Instance.GetDPIValue(62), this.xyLable.Height);
                    y_radio.ClientRectangle = new Rectangle(this.x_radio.Right, this.x_radio.Top,
                                                           x_radio.Width, this.x_radio.Height);
                    // Fill row: for SignalLeftRect it goes one gap under the axis row; for the
                    // other two it uses signalFillEx, which skips the collapsed axis row. Unlike
                    // the SignalMainPower family, this row is 30 tall whenever Height is positive.
                    fillLable.ClientRectangle = new Rectangle(this.typeLable.Left, TempChartType == ChartType.SignalLeftRect ?
                                                                                     xyLable.Bottom + nLableObjectInter : signalFillEx,
                                                                     typeLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                    fill_combox.ClientRectangle = new Rectangle(this.fillLable.Right, this.fillLable.Top,
                                                               DPIHelper.Instance.GetDPIValue(65), this.fillLable.Height); //65combox列表跨度
                    ///////////////////////////////////////////////////////线的颜色//////////////////////////////////////////
                    lineLable.ClientRectangle = new Rectangle(this.typeLable.Left, fillLable.Bottom + nLableObjectInter,
                                                                       typeLable.Width, 0);
                    // The line-colour row is collapsed in this family: lineLable has height 0 and
                    // line_three_combox has width 0. The combos copy fill_combox's width, 65, so
                    // their horizontal chain matches the other families.
                    line_Fill_combox.ClientRectangle = new Rectangle(this.lineLable.Right, this.lineLable.Top,
                                                                    fill_combox.Width, this.lineLable.Height); //65combox列表跨度
                    line_one_combox.ClientRectangle = new Rectangle(this.line_Fill_combox.Right + nLableInter, this.lineLable.Top,
                                                                   fill_combox.Width, lineLable.Height);
                    line_two_combox.ClientRectangle = new Rectangle(line_one_combox.Right + nLableInter, this.line_one_combox.Top,
                                                     fill_combox.Width, this.lineLable.Height);
                    line_three_combox.ClientRectangle = new Rectangle(this.line_two_combox.Right + nLableInter, this.line_one_combox.Top,
                                                     0, this.lineLable.Height);
                    ///////////////////////////////////////////////////////图例//////////////////////////////////////////
                    this.lengedLable.ClientRectangle = new Rectangle(this.typeLable.Left, fillLable.Bottom + nLableObjectInter,
                                                  DPIHelper.Instance.GetDPIValue(74), this.fillLable.Height);
                    // The legend takes the Top that the collapsed line-colour row has, one gap
                    // under the fill row, and copies fillLable's height.
                    this.lengend_txtBox.ClientRectangle = new Rectangle(lengedLable.Right, this.lengedLable.Top,
                                                   DPIHelper.Instance.GetDPIValue(250), lengedLable.Height);
                    lengend_txtBox.SetTextBox(lengend_txtBox.Height - nButtonInter, nObjectInter, 1);
                    ///////////////////////////////////////////////////////数据标识//////////////////////////////////////////
                    center_btn.Caption = "居中";
                    // Captions differ in this family: right_btn, up_btn and down_btn are labelled
                    // top, bottom and outside. left_btn, which both arms below collapse, keeps
                    // whatever caption it already had.
                    right_btn.Caption = "靠上";
                    up_btn.Caption = "靠下";
                    down_btn.Caption = "外部";
                    maxmin_btn.Caption = "最大最小值";

                    this.dataTagLable.ClientRectangle = new Rectangle(this.typeLable.Left, lengedLable.Bottom + nLableObjectInter,
                                   this.lengedLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(21) : 0);
                    if (dataCount > MaxDataTagCount) //数据量较大时隐藏居中项和靠左按钮
                    {
                        center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                    0, this.dataTagLable.Height);
                        // left_btn is collapsed at center_btn.Right with Top 0 and no gap after
                        // it. right_btn therefore follows center_btn after a single nButtonInter,
                        // and the remaining buttons sit one slot further left than in the
                        // SignalMainPower family.
                        left_btn.ClientRectangle = new Rectangle(this.center_btn.Right, 0, 0, 0);
                        right_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                   0, this.center_btn.Height);
                        up_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                   0, this.center_btn.Height);
                        down_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                   0, this.center_btn.Height);
                        maxmin_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                 DPIHelper.Instance.GetDPIValue(76), dataTagLable.Height);
                    }
                    else
                    {
                        // Taking GetDPIValue(n) as n and dataTagLable.Right as R: center_btn spans
                        // R to R+39, right_btn R+43 to R+82, up_btn R+86 to R+125, down_btn R+129
                        // to R+168, and maxmin_btn R+172 to R+248.
                        center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                   DPIHelper.Instance.GetDPIValue(39), this.dataTagLable.Height);
                        left_btn.ClientRectangle = new Rectangle(this.center_btn.Right, 0, 0, 0);
                        right_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                   center_btn.Width, center_btn.Height);
                        up_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                     center_btn.Width, center_btn.Height);
                        down_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                       center_btn.Width, center_btn.Height);
                        maxmin_btn.ClientRectangle = new Rectangle(this.down_btn.Right + nButtonInter, this.center_btn.Top,
                                                      DPIHelper.Instance.GetDPIValue(76), this.center_btn.Height);
                    }
                    break;
                //右边不带有两个柱形的股市曲线
                case ChartType.SignalNoRight:
                // Branch for the SignalNoRight types. The type row, the axis-choice row and the
                // line-colour row are all collapsed. Below the chart come the optional time row,
                // the fill row, the legend and the data tags. The allowances are 162 for FIRST and
                // SECOND and 121 for THIRD.
                case ChartType.SignalNoRightOne:
                case ChartType.SignalNoRightTwo:
                    // listCharHeight is the chart height, and signalHieght is the Top of the fill
                    // row, set by whichever sub-branch runs.
                    int listCharHeight = 0;
                    int signalHieght = 0;

                    switch (ShowDataType)
                    {
                        case EmChart.ChartControl.ShowDataType.FIRST:
                            // Taking GetDPIValue(n) as n, a Height of 600 gives 438. A Height of
                            // 200 gives 38, which the next test raises to 88.
                            listCharHeight = Height - DPIHelper.Instance.GetDPIValue(162);

                            if (listCharHeight < listCHetigth)
                                listCharHeight = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                     Width - 1, Height > 0 ? listCharHeight : 0); //通过width-1来完成分割线的显示

                            crossTreeChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter, 0, 0);

                            // typeLable is placed at the chart's Bottom with no gap and zero
                            // height, so the time row lands exactly one gap under the chart. With
                            // GetDPIValue(n) as n and a chart bottom of B, the time row spans B+10
                            // to B+40.
                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom,
                                                                     DPIHelper.Instance.GetDPIValue(74), 0);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);

                            this.timeLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.typeLable.Bottom + nLableObjectInter,
                                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            this.startTimeDataC.ClientRectangle = new Rectangle(this.line_combox.Left, this.timeLable.Top,
                                                                               DPIHelper.Instance.GetDPIValue(90), this.timeLable.Height);
                            this.spanLable.ClientRectangle = new Rectangle(startTimeDataC.Right, this.startTimeDataC.Top,
                                                                          DPIHelper.Instance.GetDPIValue(20), this.startTimeDataC.Height);
                            this.endTimeDataC.ClientRectangle = new Rectangle(this.spanLable.Right, this.startTimeDataC.Top,
                                                                             this.startTimeDataC.Width, this.startTimeDataC.Height);
                            signalHieght = timeLable.Bottom + nLableObjectInter;
                            break;
                        case EmChart.ChartControl.ShowDataType.SECOND:
                            listCharHeight = Height - DPIHelper.Instance.GetDPIValue(162);

                            if (listCharHeight < listCHetigth)
                                listCharHeight = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter, 0, 0);

                            crossTreeChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                          Width - 1, Height > 0 ? listCharHeight : 0); //通过width-1来完成分割线的显示

                            // Same as FIRST, but crossTreeChart is the chart area, listChart
                            // having been collapsed above, and year_date_combox fills the time
                            // row.
                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), this.crossTreeChart.Bottom,
                                                                     DPIHelper.Instance.GetDPIValue(74), 0);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);

                            this.timeLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.typeLable.Bottom + nLableObjectInter,
                                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            this.year_date_combox.ClientRectangle = new Rectangle(this.line_combox.Left, this.timeLable.Top,
                                                                             DPIHelper.Instance.GetDPIValue(145), this.timeLable.Height);
                            signalHieght = timeLable.Bottom + nLableObjectInter;
                            break;
                        case EmChart.ChartControl.ShowDataType.THIRD:
                        default:
                            // No time row in THIRD: the fill row goes one gap below the chart.
                            // crossTreeChart and timeLable keep the rectangles they already had.
                            listCharHeight = Height - DPIHelper.Instance.GetDPIValue(121);

                            if (listCharHeight < listCHetigth)
                                listCharHeight = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                     Width - 1, Height > 0 ? listCharHeight : 0); //通过width-1来完成分割线的显示

                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom,
                                                                     DPIHelper.Instance.GetDPIValue(74), 0);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                            signalHieght = listChart.Bottom + nLableObjectInter;

                            break;
                    }
                    // xyLable and its radios are collapsed at typeLable.Bottom with no gap, so
                    // they take no room in this family.
                    this.xyLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.typeLable.Bottom,
                                                                DPIHelper.Instance.GetDPIValue(60), 0);
                    x_radio.ClientRectangle = new Rectangle(this.line_combox.Left, this.xyLable.Top,
                                                           DPIHelper.Instance.GetDPIValue(62), this.xyLable.Height);
                    y_radio.ClientRectangle = new Rectangle(this.x_radio.Right, this.x_radio.Top,
                                                           x_radio.Width, this.x_radio.Height);
                    // The fill row sits at the saved Top and is 30 tall when Height is positive.
                    // fill_combox is 65 wide, and every line-colour combo below reuses that width.
                    this.fillLable.ClientRectangle = new Rectangle(this.typeLable.Left, signalHieght,
                                                                    typeLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                    fill_combox.ClientRectangle = new Rectangle(this.fillLable.Right, this.fillLable.Top,
                                                               DPIHelper.Instance.GetDPIValue(65), this.fillLable.Height); //65combox列表跨度
                    ///////////////////////////////////////////////////////线的颜色//////////////////////////////////////////
                    this.lineLable.ClientRectangle = new Rectangle(this.typeLable.Left, fillLable.Bottom + nLableObjectInter,
                                                                       typeLable.Width, 0);
                    // The line-colour row is collapsed again. The legend, placed one gap under
                    // fillLable, therefore ends up at the same Top as lineLable.
                    this.line_Fill_combox.ClientRectangle = new Rectangle(this.lineLable.Right, this.lineLable.Top,
                                                                         fill_combox.Width, this.lineLable.Height); //65combox列表跨度
                    line_one_combox.ClientRectangle = new Rectangle(this.line_Fill_combox.Right + nLableInter, this.lineLable.Top,
                                                                   fill_combox.Width, this.lineLable.Height);
                    line_two_combox.ClientRectangle = new Rectangle(this.line_one_combox.Right + nLableInter, this.line_one_combox.Top,
                                                     fill_combox.Width, this.lineLable.Height);
                    line_three_combox.ClientRectangle = new Rectangle(this.line_two_combox.Right + nLableInter, this.line_one_combox.Top,
                                                     0, this.lineLable.Height);
                    ///////////////////////////////////////////////////////图例//////////////////////////////////////////
                    this.lengedLable.ClientRectangle = new Rectangle(this.typeLable.Left, fillLable.Bottom + nLableObjectInter,
                                                  DPIHelper.Instance.GetDPIValue(74), this.fillLable.Height);
                    this.lengend_txtBox.ClientRectangle = new Rectangle(this.lengedLable.Right, this.lengedLable.Top,
                                                   DPIHelper.Instance.GetDPIValue(250), lengedLable.Height);
                    lengend_txtBox.SetTextBox(lengend_txtBox.Height - nButtonInter, nObjectInter, 1);
                    ///////////////////////////////////////////////////////数据标识//////////////////////////////////////////
                    this.center_btn.Caption = "居中";
                    // In this family up_btn reads left, right_btn reads right, and down_btn reads
                    // outside. left_btn is collapsed below and its caption is not set here.
                    // Because up_btn is laid out before right_btn in this branch, the visible
                    // order is centre, left, right, outside.
                    this.up_btn.Caption = "靠左";
                    this.right_btn.Caption = "靠右";
                    this.down_btn.Caption = "外部";
                    this.maxmin_btn.Caption = "最大最小值";

                    this.dataTagLable.ClientRectangle = new Rectangle(this.typeLable.Left, lengedLable.Bottom + nLableObjectInter,
                                   this.lengedLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(21) : 0);
                    if (dataCount > MaxDataTagCount) //数据量较大时隐藏居中项和靠左按钮
                    {
                        this.center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                    0, this.dataTagLable.Height);
                        this.left_btn.ClientRectangle = new Rectangle(this.center_btn.Right, 0, 0, 0);
                        this.up_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                   0, this.center_btn.Height);
                        this.right_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                   0, center_btn.Height);
                        this.down_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                     0, this.center_btn.Height);
                        this.maxmin_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                 DPIHelper.Instance.GetDPIValue(76), this.dataTagLable.Height);
                    }
                    else
                    {
                        this.center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                   DPIHelper.Instance.GetDPIValue(39), this.dataTagLable.Height);
                        // left_btn is collapsed with no gap after it, as in the SignalLeftRect
                        // family, so up_btn starts one nButtonInter after center_btn. With
                        // GetDPIValue(n) as n and dataTagLable.Right as R, the buttons span R to
                        // R+39, R+43 to R+82, R+86 to R+125 and R+129 to R+168, and maxmin_btn
                        // spans R+172 to R+248.
                        this.left_btn.ClientRectangle = new Rectangle(this.center_btn.Right, 0, 0, 0);
                        this.up_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                   center_btn.Width, center_btn.Height);
                        this.right_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                    center_btn.Width, center_btn.Height);
                        this.down_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                     center_btn.Width, center_btn.Height);
                        this.maxmin_btn.ClientRectangle = new Rectangle(this.down_btn.Right + nButtonInter, this.center_btn.Top,
                                                      DPIHelper.Instance.GetDPIValue(76), this.center_btn.Height);
                    }
                    break;
                //十字星图
                case ChartType.SignalCross:
                // Branch for the SignalCross types. SignalCross shows the type and axis rows,
                // while SignalCrossOne collapses both and uses allowance 121 in every
                // ShowDataType. SignalCross uses 242 for FIRST and SECOND and 201 for THIRD. The
                // fill row is collapsed for both types.
                case ChartType.SignalCrossOne://包含有XY轴的
                    // standEEx is the chart height, standEx is the height of the type row (30 or
                    // 0), and signalHight_noright is the Top of the axis row.
                    int standEEx = 0;
                    int standEx = 0;
                    int signalHight_noright = 0;
                    switch (ShowDataType)
                    {
                        case EmChart.ChartControl.ShowDataType.FIRST:
                            standEEx = TempChartType == ChartType.SignalCross ? Height - DPIHelper.Instance.GetDPIValue(242) : Height - DPIHelper.Instance.GetDPIValue(121);

                            if (standEEx < listCHetigth)
                                standEEx = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                     Width - 1, Height > 0 ? standEEx : 0); //通过width-1来完成分割线的显示

                            crossTreeChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter, 0, 0);
                            // standEx is 30 only for SignalCross with a positive Height. For
                            // SignalCrossOne the type row collapses, and later the axis row does
                            // too.
                            standEx = Height > 0 && TempChartType == ChartType.SignalCross ? DPIHelper.Instance.GetDPIValue(30) : 0;

                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom + nLableObjectInter,
                                                                     DPIHelper.Instance.GetDPIValue(74), standEx);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                            // Unlike the SignalLeftRect family, the time row here is always
                            // anchored to typeLable.Bottom. With a collapsed type row it sits two
                            // gaps under the chart: B+20 for a chart bottom of B, with
                            // GetDPIValue(n) as n.
                            this.timeLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.typeLable.Bottom + nLableObjectInter,
                                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            this.startTimeDataC.ClientRectangle = new Rectangle(this.line_combox.Left, this.timeLable.Top,
                                                                               DPIHelper.Instance.GetDPIValue(90), this.timeLable.Height);
                            this.spanLable.ClientRectangle = new Rectangle(this.startTimeDataC.Right, this.startTimeDataC.Top,
                                                                          DPIHelper.Instance.GetDPIValue(20), this.startTimeDataC.Height);
                            this.endTimeDataC.ClientRectangle = new Rectangle(this.spanLable.Right, this.startTimeDataC.Top,
                                                                             this.startTimeDataC.Width, this.startTimeDataC.Height);
                            signalHight_noright = timeLable.Bottom + nLableObjectInter;
                            break;
                        case EmChart.ChartControl.ShowDataType.SECOND:
                            standEEx = TempChartType == ChartType.SignalCross ? Height - DPIHelper.Instance.GetDPIValue(242) : Height - DPIHelper.Instance.GetDPIValue(121);

                            if (standEEx < listCHetigth)
                                standEEx = listCHetigth;

                            // In SECOND listChart has zero width but the same height as
                            // crossTreeChart, so listChart.Bottom equals crossTreeChart.Bottom.
                            // The type row, and for SignalCrossOne the line-colour row, anchor to
                            // listChart.Bottom, which here lands under crossTreeChart.
                            listChart.ClientRectangle = new Rectangle(this.Left, this.Top + nLableObjectInter, 0, Height > 0 ? standEEx : 0);
                            crossTreeChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                        Width - 1, Height > 0 ? standEEx : 0); //通过width-1来完成分割线的显示

                            standEx = Height > 0 && TempChartType == ChartType.SignalCross ? DPIHelper.Instance.GetDPIValue(30) : 0;

                            this.typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), this.listChart.Bottom + nLableObjectInter,
                                                                DPIHelper.Instance.GetDPIValue(74), standEx);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                            this.timeLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.typeLable.Bottom + nLableObjectInter,
                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            this.year_date_combox.ClientRectangle = new Rectangle(this.line_combox.Left, this.timeLable.Top,
                                                            DPIHelper.Instance.GetDPIValue(145), this.timeLable.Height);
                            signalHight_noright = timeLable.Bottom + nLableObjectInter;
                            break;
                        case EmChart.ChartControl.ShowDataType.THIRD:
                        default:
                            // THIRD has no time row, so the axis row follows the type row
                            // directly. crossTreeChart and timeLable are not assigned in this
                            // sub-branch.
                            standEEx = TempChartType == ChartType.SignalCross ? Height - DPIHelper.Instance.GetDPIValue(201) : Height - DPIHelper.Instance.GetDPIValue(121);

                            if (standEEx < listCHetigth)
                                standEEx = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                     Width - 1, Height > 0 ? standEEx : 0); //通过width-1来完成分割线的显示

                            standEx = Height > 0 && TempChartType == ChartType.SignalCross ? DPIHelper.Instance.GetDPIValue(30) : 0;

                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom + nLableObjectInter,
                                                                     DPIHelper.Instance.GetDPIValue(74), standEx);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                            signalHight_noright = typeLable.Bottom + nLableObjectInter;

                            break;
                    }
                    // The axis row sits at the Top saved by the sub-branch. It is as tall as
                    // typeLable for SignalCross and collapsed for SignalCrossOne.
                    this.xyLable.ClientRectangle = new Rectangle(this.typeLable.Left, signalHight_noright,
                                                       DPIHelper.Instance.GetDPIValue(60), TempChartType == ChartType.SignalCross ? typeLable.Height : 0);
                    x_radio.ClientRectangle = new Rectangle(this.line_combox.Left, this.xyLable.Top,
                                                           DPIHelper.Instance.GetDPIValue(62), this.xyLable.Height);
                    y_radio.ClientRectangle = new Rectangle(this.x_radio.Right, this.x_radio.Top,
                                                         x_radio.Width, this.x_radio.Height);
                    this.fillLable.ClientRectangle = new Rectangle(this.typeLable.Left, xyLable.Bottom + nLableObjectInter,
                                                               typeLable.Width, 0);
                    this.fill_combox.ClientRectangle = new Rectangle(this.fillLable.Right, this.fillLable.Top,
                                                   DPIHelper.Instance.GetDPIValue(65), this.fillLable.Height); //65combox列表跨度
                    ///////////////////////////////////////////////////////线的颜色//////////////////////////////////////////
                    lineLable.ClientRectangle = new Rectangle(this.typeLable.Left, TempChartType == ChartType.SignalCross ?
                                                                                        xyLable.Bottom + nLableObjectInter : listChart.Bottom + nLableObjectInter,
                                                                    typeLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                    // The line-colour row above is anchored by type. For SignalCross it sits one
                    // gap under the axis row, since the collapsed fill row adds no height. For
                    // SignalCrossOne it sits one gap under listChart.Bottom. It is 30 tall when
                    // Height is positive, and line_three_combox has zero width, leaving three
                    // combos.
                    this.line_Fill_combox.ClientRectangle = new Rectangle(this.lineLable.Right, this.lineLable.Top,
                                                                         fill_combox.Width, this.lineLable.Height);//65combox列表跨度
                    line_one_combox.ClientRectangle = new Rectangle(this.line_Fill_combox.Right + nLableInter, this.lineLable.Top,
                                                                fill_combox.Width, this.lineLable.Height);
                    line_two_combox.ClientRectangle = new Rectangle(this.line_one_combox.Right + nLableInter, this.line_one_combox.Top,
                                                fill_combox.Width, this.lineLable.Height);
                    line_three_combox.ClientRectangle = new Rectangle(this.line_two_combox.Right + nLableInter, this.line_one_combox.Top,
                                                0, this.lineLable.Height);
                    ///////////////////////////////////////////////////////图例//////////////////////////////////////////
                    lengedLable.ClientRectangle = new Rectangle(this.typeLable.Left, lineLable.Bottom + nLableObjectInter,
                                                  DPIHelper.Instance.GetDPIValue(74), this.lineLable.Height);
                    // The legend follows the line-colour row and copies its height. The data-tag
                    // row below uses the same six-button arithmetic as the SignalMainPower family.
                    lengend_txtBox.ClientRectangle = new Rectangle(this.lengedLable.Right, this.lengedLable.Top,
                                                   DPIHelper.Instance.GetDPIValue(250), this.lengedLable.Height);
                    lengend_txtBox.SetTextBox(lengend_txtBox.Height - nButtonInter, nObjectInter, 1);
                    ///////////////////////////////////////////////////////数据标识//////////////////////////////////////////
                    this.center_btn.Caption = "居中";
                    this.left_btn.Caption = "靠左";
                    this.right_btn.Caption = "靠右";
                    this.up_btn.Caption = "靠上";
                    this.down_btn.Caption = "靠下";
                    this.maxmin_btn.Caption = "最大最小值";

                    this.dataTagLable.ClientRectangle = new Rectangle(this.typeLable.Left, lengedLable.Bottom + nLableObjectInter,
                                                   this.lengedLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(21) : 0);
                    if (dataCount > MaxDataTagCount) //数据量较大时隐藏居中项和靠左按钮
                    {
                        this.center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                      0, this.dataTagLable.Height);
                        this.left_btn.ClientRectangle = new Rectangle(this.center_btn.Right + nButtonInter, this.center_btn.Top,
                                                   0, this.center_btn.Height);
                        this.right_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                   0, this.center_btn.Height);
                        this.up_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                     0, this.center_btn.Height);
                        this.down_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                        0, this.center_btn.Height);
                        this.maxmin_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                 DPIHelper.Instance.GetDPIValue(76), this.dataTagLable.Height);
                    }
                    else
                    {
                        this.center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                    DPIHelper.Instance.GetDPIValue(39), this.dataTagLable.Height);
                        this.left_btn.ClientRectangle = new Rectangle(this.center_btn.Right + nButtonInter, this.center_btn.Top,
                                                        center_btn.Width, center_btn.Height);
                        this.right_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                      center_btn.Width, center_btn.Height);
                        this.up_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                      center_btn.Width, center_btn.Height);
                        this.down_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                      center_btn.Width, center_btn.Height);
                        this.maxmin_btn.ClientRectangle = new Rectangle(this.down_btn.Right + nButtonInter, this.center_btn.Top,
                                                      DPIHelper.Instance.GetDPIValue(76), this.center_btn.Height);
                    }
                    break;
                //柱形图
                case ChartType.UnionGraph:
                    // Branch for UnionGraph. The type, axis and fill rows all take typeLable's
                    // height, and the line-colour row is collapsed. The allowances are 242 for
                    // FIRST and SECOND and 201 for THIRD.
                    int standRitEx = 0;
                    // standRitEx is the chart height, and signalList_noright is the Top of the
                    // axis row.
                    int signalList_noright = 0;
                    switch (ShowDataType)
                    {
                        case EmChart.ChartControl.ShowDataType.FIRST:
                            // Taking GetDPIValue(n) as n with a Height of 600, the chart is 358
                            // tall here; in THIRD it is 600 - 201 = 399.
                            standRitEx = Height - DPIHelper.Instance.GetDPIValue(242);
                            if (standRitEx < listCHetigth)
                                standRitEx = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                     Width - 1, Height > 0 ? standRitEx : 0); //通过width-1来完成分割线的显示

                            crossTreeChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter, 0, 0);
                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom + nLableObjectInter,
                                                                     DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                            this.timeLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.typeLable.Bottom + nLableObjectInter,
                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            this.startTimeDataC.ClientRectangle = new Rectangle(this.line_combox.Left, this.timeLable.Top,
                                                            DPIHelper.Instance.GetDPIValue(90), this.timeLable.Height);
                            this.spanLable.ClientRectangle = new Rectangle(this.startTimeDataC.Right, this.startTimeDataC.Top,
                                                                      DPIHelper.Instance.GetDPIValue(20), this.startTimeDataC.Height);
                            this.endTimeDataC.ClientRectangle = new Rectangle(this.spanLable.Right, this.startTimeDataC.Top,
                                                             this.startTimeDataC.Width, this.startTimeDataC.Height);
                            signalList_noright = timeLable.Bottom + nLableObjectInter;
                            break;
                        case EmChart.ChartControl.ShowDataType.SECOND:
                            standRitEx = Height - DPIHelper.Instance.GetDPIValue(242);

                            if (standRitEx < listCHetigth)
                                standRitEx = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter, 0, 0);

                            crossTreeChart.ClientRectangle = new Rectangle(this.Left, this.Top + nLableObjectInter,
                                                                        Width - 1, Height > 0 ? standRitEx : 0); //通过width-1来完成分割线的显示

                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), this.crossTreeChart.Bottom + nLableObjectInter,
                                                                       DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                            this.timeLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.typeLable.Bottom + nLableObjectInter,
                                                          DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            this.year_date_combox.ClientRectangle = new Rectangle(this.line_combox.Left, this.timeLable.Top,
                                                            DPIHelper.Instance.GetDPIValue(145), this.timeLable.Height);
                            signalList_noright = timeLable.Bottom + nLableObjectInter;
                            break;
                        case EmChart.ChartControl.ShowDataType.THIRD:
                        default:
                            standRitEx = Height - DPIHelper.Instance.GetDPIValue(201);

                            if (standRitEx < listCHetigth)
                                standRitEx = listCHetigth;

                            listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                                     Width - 1, Height > 0 ? standRitEx : 0); //通过width-1来完成分割线的显示

                            typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom + nLableObjectInter,
                                                                       DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                            line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                            signalList_noright = typeLable.Bottom + nLableObjectInter;

                            break;
                    }
                    this.xyLable.ClientRectangle = new Rectangle(this.typeLable.Left, signalList_noright,
                                                               DPIHelper.Instance.GetDPIValue(60), this.typeLable.Height);
                    x_radio.ClientRectangle = new Rectangle(this.line_combox.Left, this.xyLable.Top,
                                                           DPIHelper.Instance.GetDPIValue(62), this.xyLable.Height);
                    y_radio.ClientRectangle = new Rectangle(this.x_radio.Right, this.x_radio.Top,
                                                         x_radio.Width, this.x_radio.Height);
                    // fillLable copies typeLable's size, so the fill row is 30 tall when Height is
                    // positive and collapsed otherwise.
                    this.fillLable.ClientRectangle = new Rectangle(this.typeLable.Left, xyLable.Bottom + nLableObjectInter,
                                                                   typeLable.Width, typeLable.Height);
                    this.fill_combox.ClientRectangle = new Rectangle(this.fillLable.Right, this.fillLable.Top,
                                                               DPIHelper.Instance.GetDPIValue(65), this.fillLable.Height); //65combox列表跨度
                    ///////////////////////////////////////////////////////线的颜色//////////////////////////////////////////
                    lineLable.ClientRectangle = new Rectangle(this.typeLable.Left, fillLable.Bottom,
                                                                       typeLable.Width, 0);
                    // lineLable, above, is collapsed and sits at fillLable.Bottom with no gap. The
                    // legend therefore lands one gap under the fill row.
                    this.line_Fill_combox.ClientRectangle = new Rectangle(this.lineLable.Right, this.lineLable.Top,
                                                                         fill_combox.Width, this.lineLable.Height); //65combox列表跨度
                    line_one_combox.ClientRectangle = new Rectangle(this.line_Fill_combox.Right + nLableInter, this.lineLable.Top,
                                                                   fill_combox.Width, this.lineLable.Height);
                    line_two_combox.ClientRectangle = new Rectangle(this.line_one_combox.Right + nLableInter, this.line_one_combox.Top,
                                                     fill_combox.Width, this.lineLable.Height);
                    line_three_combox.ClientRectangle = new Rectangle(this.line_two_combox.Right + nLableInter, this.line_one_combox.Top,
                                                     0, this.lineLable.Height);
                    ///////////////////////////////////////////////////////图例//////////////////////////////////////////
                    this.lengedLable.ClientRectangle = new Rectangle(this.typeLable.Left, lineLable.Bottom + nLableObjectInter,
                                                  DPIHelper.Instance.GetDPIValue(74), this.typeLable.Height);
                    // The legend copies typeLable's height, so it collapses together with the type
                    // row when Height is not positive.
                    this.lengend_txtBox.ClientRectangle = new Rectangle(this.lengedLable.Right, this.lengedLable.Top,
                                                   DPIHelper.Instance.GetDPIValue(250), this.lengedLable.Height);
                    lengend_txtBox.SetTextBox(lengend_txtBox.Height - nButtonInter, nObjectInter, 1);
                    ///////////////////////////////////////////////////////数据标识//////////////////////////////////////////
                    this.center_btn.Caption = "居中";
                    this.left_btn.Caption = "靠左";
                    this.right_btn.Caption = "靠右";
                    this.up_btn.Caption = "靠上";
                    this.down_btn.Caption = "靠下";
                    this.maxmin_btn.Caption = "最大最小值";

                    this.dataTagLable.ClientRectangle = new Rectangle(this.typeLable.Left, lengedLable.Bottom + nLableObjectInter,
                                                   this.lengedLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(21) : 0);
                    if (dataCount > MaxDataTagCount) //数据量较大时隐藏居中项和靠左按钮
                    {
                        this.center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                    0, this.dataTagLable.Height);
                        this.left_btn.ClientRectangle = new Rectangle(this.center_btn.Right + nButtonInter, this.center_btn.Top,
                                                   0, this.center_btn.Height);
                        this.right_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                   0, this.center_btn.Height);
                        this.up_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                     0, this.center_btn.Height);
                        this.down_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                       0, this.center_btn.Height);
                        this.maxmin_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                 DPIHelper.Instance.GetDPIValue(76), this.dataTagLable.Height);
                    }
                    else
                    {
                        this.center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, dataTagLable.Top,
                                                   DPIHelper.Instance.GetDPIValue(39), this.dataTagLable.Height);
                        this.left_btn.ClientRectangle = new Rectangle(this.center_btn.Right + nButtonInter, this.center_btn.Top,
                                                    center_btn.Width, center_btn.Height);
                        this.right_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                   center_btn.Width, center_btn.Height);
                        this.up_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                     center_btn.Width, center_btn.Height);
                        this.down_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                       center_btn.Width, center_btn.Height);
                        this.maxmin_btn.ClientRectangle = new Rectangle(this.down_btn.Right + nButtonInter, this.center_btn.Top,
                                                      DPIHelper.Instance.GetDPIValue(76), this.center_btn.Height);
                    }
                    break;
                //股市雷达
                case ChartType.StockRadar:
                // Branch for the StockRadar types, with no ShowDataType sub-branch. The chart is
                // always listChart with a 161 allowance. Under it come a year row, the fill row,
                // the legend and a single data-tag button. crossTreeChart is not assigned in this
                // branch.
                case ChartType.StockRadarOne:
                    // Taking GetDPIValue(n) as n, a Height of 600 gives 439. A Height of 240 gives
                    // 79, which the next test raises to 88.
                    int standEYx = Height - DPIHelper.Instance.GetDPIValue(161);

                    if (standEYx < listCHetigth)
                        standEYx = listCHetigth;

                    listChart.ClientRectangle = new Rectangle(Left, Top + nLableObjectInter,
                                                             Width - 1, Height > 0 ? standEYx : 0); //通过width-1来完成分割线的显示

                    this.timeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom + nLableObjectInter,
                                                                  DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                    // year_date_combox sits right against timeLable.Right, 120 wide, rather than
                    // aligning to line_combox.Left as in the SECOND sub-branches. fill_combox
                    // below reuses this width.
                    this.year_date_combox.ClientRectangle = new Rectangle(this.timeLable.Right, this.timeLable.Top,
                                                                  DPIHelper.Instance.GetDPIValue(120), this.timeLable.Height);
                    // typeLable, and xyLable after it, are collapsed at the Bottom of the row
                    // above with no gap. The fill row therefore starts one gap under the year row.
                    this.typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), timeLable.Bottom,
                                                           DPIHelper.Instance.GetDPIValue(74), 0);
                    line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                               DPIHelper.Instance.GetDPIValue(145), this.typeLable.Height);
                    this.xyLable.ClientRectangle = new Rectangle(this.typeLable.Left, typeLable.Bottom,
                                                            DPIHelper.Instance.GetDPIValue(60), 0);
                    // x_radio here starts at xyLable.Right rather than line_combox.Left. With the
                    // row collapsed it takes zero height.
                    x_radio.ClientRectangle = new Rectangle(this.xyLable.Right, this.xyLable.Top,
                                                           DPIHelper.Instance.GetDPIValue(62), this.xyLable.Height);
                    y_radio.ClientRectangle = new Rectangle(this.x_radio.Right, this.x_radio.Top,
                                                            this.x_radio.Width, this.x_radio.Height);
                    fillLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.xyLable.Bottom + nLableObjectInter,
                                                      this.typeLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                    fill_combox.ClientRectangle = new Rectangle(this.fillLable.Right, this.fillLable.Top,
                                                                this.year_date_combox.Width, this.fillLable.Height);
                    ///////////////////////////////////////////////////////线的颜色//////////////////////////////////////////
                    lineLable.ClientRectangle = new Rectangle(this.typeLable.Left, fillLable.Bottom,
                                                                       typeLable.Width, 0);
                    this.line_Fill_combox.ClientRectangle = new Rectangle(this.lineLable.Right, this.lineLable.Top,
                                                         fill_combox.Width, this.lineLable.Height);
                    line_one_combox.ClientRectangle = new Rectangle(this.line_Fill_combox.Right + nLableInter, this.lineLable.Top,
                                                                   fill_combox.Width, this.lineLable.Height);
                    line_two_combox.ClientRectangle = new Rectangle(this.line_one_combox.Right + nLableInter, this.line_one_combox.Top,
                                                     fill_combox.Width, this.lineLable.Height);
                    line_three_combox.ClientRectangle = new Rectangle(this.line_two_combox.Right + nLableInter, this.line_one_combox.Top,
                                                     0, this.lineLable.Height);
                    ///////////////////////////////////////////////////////图例//////////////////////////////////////////
                    lengedLable.ClientRectangle = new Rectangle(this.typeLable.Left, lineLable.Bottom + nLableObjectInter,
                                                  DPIHelper.Instance.GetDPIValue(74), this.timeLable.Height);
                    // The line-colour row is collapsed, so the legend sits one gap under the fill
                    // row and takes timeLable's height.
                    lengend_txtBox.ClientRectangle = new Rectangle(this.lengedLable.Right, this.lengedLable.Top,
                                                   DPIHelper.Instance.GetDPIValue(250), lengedLable.Height);
                    lengend_txtBox.SetTextBox(lengend_txtBox.Height - nButtonInter, nObjectInter, 1);
                    ///////////////////////////////////////////////////////数据标识//////////////////////////////////////////
                    this.left_btn.Caption = "外部";

                    this.dataTagLable.ClientRectangle = new Rectangle(this.typeLable.Left, lengedLable.Bottom + nLableObjectInter,
                                                                     this.lengedLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(21) : 0);
                    // Only left_btn, captioned outside above, takes room in the data-tag row.
                    // center_btn is collapsed at dataTagLable.Right, left_btn is 39 wide from that
                    // same point, and the other four buttons are collapsed with Top 0. dataCount
                    // and MaxDataTagCount are not consulted in this branch.
                    this.center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top, 0, 0);
                    this.left_btn.ClientRectangle = new Rectangle(this.center_btn.Right, this.center_btn.Top,
                                                    DPIHelper.Instance.GetDPIValue(39), this.dataTagLable.Height);
                    this.right_btn.ClientRectangle = new Rectangle(this.left_btn.Right, 0, 0, 0);
                    this.up_btn.ClientRectangle = new Rectangle(this.right_btn.Right, 0, 0, 0);
                    this.down_btn.ClientRectangle = new Rectangle(this.up_btn.Right, 0, 0, 0);
                    this.maxmin_btn.ClientRectangle = new Rectangle(this.down_btn.Right, 0, 0, 0);
                    break;
                //经济雷达（观察指标）
                case ChartType.EconomyRadar:
                // Branch for the EconomyRadar types, the only layout that sizes time_radio,
                // time_box, yearLable, time_between, startTime and endTime. There is no
                // ShowDataType sub-branch. The chart is listChart with a 242 allowance, followed
                // by the time-choice block, a type row holding season_combox, the line-colour row,
                // the legend and the data tags.
                case ChartType.EconomyRadarOne:
                    // Taking GetDPIValue(n) as n with a Height of 600, the chart is 358 tall, the
                    // same as the FIRST layouts of the other families.
                    int standEXz = Height - DPIHelper.Instance.GetDPIValue(242);

                    if (standEXz < listCHetigth)
                        standEXz = listCHetigth;

                    typeLable.Text = "系列：";
                    listChart.ClientRectangle = new Rectangle(this.Left, this.Top + nLableObjectInter,
                                                              this.Width - 1, Height > 0 ? standEXz : 0); //通过width-1来完成分割线的显示
                    timeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), listChart.Bottom + nLableObjectInter,
                                                              DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                    // time_radio is 50 by 22 and starts nButtonInter below the top of the 30-tall
                    // timeLable. time_box is 65 by 26 and starts nControlInter above time_radio.
                    // With GetDPIValue(n) as n and a timeLable Top of T, time_radio spans T+4 to
                    // T+26 and time_box spans T+3 to T+29.
                    time_radio.ClientRectangle = new Rectangle(this.timeLable.Right, this.timeLable.Top + nButtonInter,
                                                              DPIHelper.Instance.GetDPIValue(50), Height > 0 ? DPIHelper.Instance.GetDPIValue(22) : 0);
                    time_box.ClientRectangle = new Rectangle(this.time_radio.Right, this.time_radio.Top - nControlInter,
                                                            DPIHelper.Instance.GetDPIValue(65), Height > 0 ? DPIHelper.Instance.GetDPIValue(26) : 0);
                    // SetTextBox runs after time_box has its final rectangle and receives its
                    // height less nButtonInter (26 - 4 = 22 with GetDPIValue(n) as n). The last
                    // argument is -1 here, where the legend calls pass 1.
                    time_box.SetTextBox(time_box.Height - nButtonInter, nObjectInter, -1);
                    // yearLable is 20 wide and follows time_box after nLableInter, sharing
                    // timeLable's Top and height.
                    this.yearLable.ClientRectangle = new Rectangle(this.time_box.Right + nLableInter, this.timeLable.Top,
                                                                  DPIHelper.Instance.GetDPIValue(20), this.timeLable.Height);
                    // The second time-choice line sits 15 below time_radio and reuses its width.
                    // With GetDPIValue(n) as n and a time_radio Bottom of T+26, time_between
                    // starts at T+41 and startTime at T+45. startTime is 116 wide, followed by a
                    // 20-wide spanLable and an endTime of the same width as startTime.
                    this.time_between.ClientRectangle = new Rectangle(this.time_radio.Left, this.time_radio.Bottom + DPIHelper.Instance.GetDPIValue(15),
                                                                      this.time_radio.Width, this.timeLable.Height);
                    this.startTime.ClientRectangle = new Rectangle(this.time_box.Left, this.time_between.Top + nButtonInter,
                                                                  DPIHelper.Instance.GetDPIValue(116), this.time_box.Height);
                    this.spanLable.ClientRectangle = new Rectangle(startTime.Right, this.startTime.Top,
                                                                  DPIHelper.Instance.GetDPIValue(20), this.time_between.Height);
                    this.endTime.ClientRectangle = new Rectangle(this.spanLable.Right, this.startTime.Top,
                                                                this.startTime.Width, this.startTime.Height);
                    // The type row goes one gap under startTime, making it the first row below the
                    // time-choice block.
                    this.typeLable.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(10), startTime.Bottom + nLableObjectInter,
                                                                  DPIHelper.Instance.GetDPIValue(74), Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
                    // line_combox is collapsed to zero height here, and season_combox takes its
                    // place at typeLable.Right, 204 wide and as tall as the type row.
                    line_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                               DPIHelper.Instance.GetDPIValue(145), 0);
                    season_combox.ClientRectangle = new Rectangle(this.typeLable.Right, this.typeLable.Top,
                                                               DPIHelper.Instance.GetDPIValue(204), this.typeLable.Height);

                    // xyLable and the fill row are collapsed. xyLable is anchored to
                    // time_between.Bottom rather than to the type row, and x_radio to
                    // time_radio.Left, but with zero height they take no room.
                    this.xyLable.ClientRectangle = new Rectangle(this.typeLable.Left, time_between.Bottom + nLableObjectInter,
                                                                DPIHelper.Instance.GetDPIValue(60), 0);
                    x_radio.ClientRectangle = new Rectangle(this.time_radio.Left, this.xyLable.Top,
                                                           DPIHelper.Instance.GetDPIValue(62), this.xyLable.Height);
                    y_radio.ClientRectangle = new Rectangle(this.x_radio.Right, this.x_radio.Top,
                                                           this.x_radio.Width, this.x_radio.Height);
                    this.fillLable.ClientRectangle = new Rectangle(this.typeLable.Left, xyLable.Bottom, typeLable.Width, 0);
                    fill_combox.ClientRectangle = new Rectangle(this.fillLable.Right, this.fillLable.Top,
                                                               DPIHelper.Instance.GetDPIValue(65), 0); //65combox列表跨度
                    ///////////////////////////////////////////////////////线的颜色//////////////////////////////////////////
                    lineLable.ClientRectangle = new Rectangle(this.typeLable.Left, typeLable.Bottom + nLableObjectInter, this.typeLable.Width, timeLable.Height);
                    // The line-colour row above is anchored to typeLable.Bottom, not to the
                    // collapsed fill row, and copies timeLable's height. Its combos use the same
                    // 65-wide chain with nLableInter gaps as the SignalMainPower family.
                    this.line_Fill_combox.ClientRectangle = new Rectangle(this.lineLable.Right, this.lineLable.Top,
                                                                         DPIHelper.Instance.GetDPIValue(65), this.lineLable.Height); //65combox列表跨度
                    line_one_combox.ClientRectangle = new Rectangle(this.line_Fill_combox.Right + nLableInter, this.lineLable.Top,
                                                                   line_Fill_combox.Width, this.lineLable.Height);
                    line_two_combox.ClientRectangle = new Rectangle(this.line_one_combox.Right + nLableInter, this.line_one_combox.Top,
                                                     this.line_Fill_combox.Width, this.lineLable.Height);
                    line_three_combox.ClientRectangle = new Rectangle(this.line_two_combox.Right + nLableInter, this.line_one_combox.Top,
                                                                    TempChartType == ChartType.SignalMainPowerOne ||
                                                                    TempChartType == ChartType.SignalMainPowerThree ? line_Fill_combox.Width : 0, this.lineLable.Height);
                    ///////////////////////////////////////////////////////图例//////////////////////////////////////////
                    this.lengedLable.ClientRectangle = new Rectangle(this.typeLable.Left, this.lineLable.Bottom + nLableObjectInter,
                                                                     DPIHelper.Instance.GetDPIValue(74), timeLable.Height);
                    this.lengend_txtBox.ClientRectangle = new Rectangle(this.lengedLable.Right, this.lengedLable.Top,
                                                                       DPIHelper.Instance.GetDPIValue(250), this.lengedLable.Height);
                    lengend_txtBox.SetTextBox(lengend_txtBox.Height - nButtonInter, nObjectInter, 1);
                    ///////////////////////////////////////////////////////数据标识//////////////////////////////////////////
                    center_btn.Caption = "居中";
                    this.left_btn.Caption = "靠左";
                    this.right_btn.Caption = "靠右";
                    this.up_btn.Caption = "靠上";
                    this.down_btn.Caption = "靠下";
                    this.maxmin_btn.Caption = "最大最小值";
                    // Both arms assign dataTagLable the same rectangle. Above MaxDataTagCount the
                    // position buttons are collapsed as elsewhere, but maxmin_btn starts
                    // nButtonInter to the right of dataTagLable instead of at its Right edge.
                    if (dataCount > MaxDataTagCount) //数据量较大时隐藏居中项和靠左按钮
                    {
                        this.dataTagLable.ClientRectangle = new Rectangle(this.typeLable.Left, lengedLable.Bottom + nLableObjectInter,
                                                                          lengedLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(21) : 0);
                        this.center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                                        0, this.dataTagLable.Height);
                        this.left_btn.ClientRectangle = new Rectangle(this.center_btn.Right + nButtonInter, this.center_btn.Top,
                                                                       0, this.center_btn.Height);
                        this.right_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                                     0, this.center_btn.Height);
                        this.up_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                                    0, this.center_btn.Height);
                        this.down_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                                     0, this.center_btn.Height);
                        this.maxmin_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right + nButtonInter, this.center_btn.Top,
                                                                       DPIHelper.Instance.GetDPIValue(76), this.center_btn.Height);
                    }
                    else
                    {
                        this.dataTagLable.ClientRectangle = new Rectangle(this.typeLable.Left, lengedLable.Bottom + nLableObjectInter,
                                                 lengedLable.Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(21) : 0);
                        this.center_btn.ClientRectangle = new Rectangle(this.dataTagLable.Right, this.dataTagLable.Top,
                                                    DPIHelper.Instance.GetDPIValue(39), this.dataTagLable.Height);
                        this.left_btn.ClientRectangle = new Rectangle(this.center_btn.Right + nButtonInter, this.center_btn.Top,
                                                       center_btn.Width, center_btn.Height);
                        this.right_btn.ClientRectangle = new Rectangle(this.left_btn.Right + nButtonInter, this.center_btn.Top,
                                                     center_btn.Width, center_btn.Height);
                        this.up_btn.ClientRectangle = new Rectangle(this.right_btn.Right + nButtonInter, this.center_btn.Top,
                                                       center_btn.Width, center_btn.Height);
                        this.down_btn.ClientRectangle = new Rectangle(this.up_btn.Right + nButtonInter, this.center_btn.Top,
                                                         center_btn.Width, center_btn.Height);
                        this.maxmin_btn.ClientRectangle = new Rectangle(this.down_btn.Right + nButtonInter, this.center_btn.Top,
                                                                      DPIHelper.Instance.GetDPIValue(76), center_btn.Height);
                    }
                    break;
            }//switch布局

            // These calls come after the switch, so they see the final rectangles of the three
            // line-colour combos, including any a branch collapsed. InvalidateAll runs after every
            // rectangle has been written. A chart type that matches no case reaches this point
            // with only the resets from the top of the method applied, since the outer switch has
            // no default.
            SetComboxSize(line_one_combox);
            SetComboxSize(line_two_combox);
            SetComboxSize(line_three_combox);
            InvalidateAll();
        }
    }
}
