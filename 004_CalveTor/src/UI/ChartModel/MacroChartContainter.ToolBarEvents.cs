/*
 * Handles the chart container's toolbar actions. These cover chart-type changes (including moves
 * into and out of season charts and pie or ring charts), legend, title, gridline, palette and
 * quartile buttons, and font edits. They also cover switching between one, two and four panes,
 * line style, export, save, and copying drawn annotation objects into a settings object. Most
 * handlers first update the shared SetInfo, CurMacroSet or macroDefalutData state, then push the
 * change through chartManger to the current GraphPane, and redraw or refresh last. The larger
 * handlers catch every exception and log it with LogUtility instead of letting it reach the
 * toolbar.
 */
using EmBlockMag;
using EmChart;
using EmChart.ChartControl;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using static CalveTor.UI.Controls.ListControlChart;
using EmSecuAsst;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroChartContainter : ChartBase
    {
        #region 绘图工具

        #region 工具事件 Tool_

        #region 绘图类型
        /// <summary>
        /// 改变绘图类型
        /// </summary>
        private bool Tool_ChartChanged(ChartType cType, bool isFromClick)
        {
            // Any exception in the steps below is logged and swallowed. A failure part-way through
            // leaves the chart with whatever settings had already been applied before the throw.
            try
            {
                // Picking the type that is already shown does nothing. The exception is when
                // combChartTypeChanged is set, which forces one full pass; the flag is cleared
                // just below, so a second identical click returns here again.
                if (SetInfo.ChartType == cType && !combChartTypeChanged)
                {
                    return true;
                }

                // 点击了切换数据可视化按钮
                if (isFromClick) SetInfo.IsSwitchChartType = true;

                // This flag stays true while the per-type work, label update and indicator-set
                // update run. It is cleared again only after
                // CurMacroSet.SetChartTypeForIndicatorSet has been called.
                isChartTypeClick = true;

                combChartTypeChanged = false;

                #region 季节走势
                // SeasonChanged fills these from its own out parameters in order. isReset receives
                // otherToSeason, true when entering a season type from a non-season type.
                // isReCreateChart receives seasonToOther, true when leaving a season type.
                bool isReset = false, isReCreateChart = false;
                // 季节走势图形
                isChartTypeChanged = true;
                // isChartTypeChanged is true only for the duration of this call and is reset
                // immediately after it.
                SeasonChanged(cType, out isReset, out isReCreateChart);
                isChartTypeChanged = false;

                // 如果都不是自定义式图或者扇形图同时切换时或者季节走势进行切换，需要把相应的图表数值
                if (SetInfo.IsPie(SetInfo.ChartType) | isReCreateChart)
                {
                    // This is reached when the shown type is a pie type or the chart is about to
                    // be rebuilt. The series data tags are reset when leaving pie for a non-pie
                    // type, or on any rebuild. A change between two types that SetInfo.IsPie both
                    // accepts keeps the tags unless a rebuild is also due.
                    if (!SetInfo.IsPie(cType) | isReCreateChart) // 扇形图的切换
                    {
                        ResetDataTag(CurMacroSet, CurSeriesInfoList);
                    }
                }

                // 如果当前选择的是x轴相关的图形并且切换时x轴相关的图形继续走新的X;
                bool isResetXY = IsResetXY(SetInfo.ChartType, cType);
                // 季节走势的切换
                if (SetInfo.IsSeason(SetInfo.ChartType))
                {
                    // Both the current and the requested type are season types, so the X axis
                    // settings depend on whether the season variant actually changes.
                    if (SetInfo.IsSeason(cType))
                    {
                        // this.chartType still holds the previous type here, because the new value
                        // is assigned only after this check. Any change between two different
                        // season variants therefore forces the X span to be recomputed.
                        if (this.chartType != cType)// 季节图类型的切换
                        {
                            isResetXY = true; // 季节走势图型切换需要重新设置Xspan;
                        }
                    }
                }
                // 设置图表的类型
                this.chartType = cType;

                // For the main source, SetChartType is used only when the change did not come from
                // the switch button. Example: a click with isFromClick true sets IsSwitchChartType
                // above, so even the main source takes the direct assignment branch.
                if (_source == Source.main && !SetInfo.IsSwitchChartType) SetInfo.SetChartType(this.chartType); else SetInfo.ChartType = this.chartType;

                // Non-main sources drop the stored pie date on every type change. The pie branch
                // below writes it again from the date combo box.
                if (_source != Source.main) SetInfo.Pie_DateTime = "";
                #endregion
                // Every group below follows the same rule. After leaving a season type the whole
                // chart is rebuilt; otherwise the existing series are restyled for the new group.
                switch (this.chartType)
                {
                    #region 折线，面积，消息,双线，乖离
                    // Line-style group. These types share SetLine and differ only in the two flags
                    // passed to it.
                    case ChartType.timeSharingForPeriod:
                    case ChartType.areaFillingForPeriod:
                    case ChartType.messageNumForPeriod:
                    case ChartType.novaK80ForWorkDay:
                    case ChartType.novaK120ForWorkDay:
                    case ChartType.breaduphawCurve:
                    case ChartType.breaduphawCurveForceSzsh:
                        // The first SetLine flag is true for both breaduphaw variants, and the
                        // second only for the ForceSzsh one. Example: breaduphawCurve gives
                        // SetLine(true, false), and timeSharingForPeriod gives SetLine(false,
                        // false).
                        if (isReCreateChart)
                            ReCreateChart();
                        else
                            SetLine(this.chartType == ChartType.breaduphawCurve || this.chartType == ChartType.breaduphawCurveForceSzsh, this.chartType == ChartType.breaduphawCurveForceSzsh);
                        break;
                    #endregion
                    #region 柱形，持续柱
                    // The plain bar and continuous-bar types share the common bar style.
                    case ChartType.barForPeriod:
                    case ChartType.continuMarzialViewsPeriod:
                        // As with the line group, a rebuild replaces the restyling step. SetBar
                        // runs only when staying outside the season types.
                        if (isReCreateChart)
                            ReCreateChart();
                        else
                            SetBar(BarType.commonBar);
                        break;
                    #endregion
                    #region 多空分布，多空差额
                    // Both multipShort variants are drawn with the same multipShort bar style.
                    case ChartType.multipShortForPeriod:
                    case ChartType.multipShortDifForPeriod:
                        // This is rebuilt after leaving a season type, otherwise restyled as
                        // multipShort bars.
                        if (isReCreateChart)
                            ReCreateChart();
                        else
                            SetBar(BarType.multipShort);
                        break;
                    #endregion
                    #region 多空气柱
                    // Both multipShortAir variants share the multipShortAir bar style.
                    case ChartType.multipShortAirForPeriod:
                    case ChartType.multipShortAirForPeriodForceSketg:
                        // This is rebuilt after leaving a season type, otherwise restyled as
                        // multipShortAir bars.
                        if (isReCreateChart)
                            ReCreateChart();
                        else
                            SetBar(BarType.multipShortAir);
                        break;
                    #endregion
                    #region 饼图，环图
                    // The pie and ring types are grouped here.
                    case ChartType.CirClePolt:
                    case ChartType.RingChart:
                        // Every pie or ring switch puts the data labels at LeftUp, resets the data
                        // tags and resets the pie date combo selection before a date is chosen.
                        SetInfo.PieDataPostion = PieDataPostion.LeftUp;
                        ResetDataTag(CurMacroSet, CurSeriesInfoList);
                        CurMacroSet.ResetPieDateComboxSelect();
                        // With no date selected, a default date is picked and its text stored. In
                        // that branch the pie data is not updated and the series are not retyped.
                        // Those steps run only when a date was already selected.
                        if (CurMacroSet.SelectedDateTimeForReason == null)
                        {
                            CurMacroSet.SetDateComboxSelected();
                            SetInfo.Pie_DateTime = CurMacroSet.SelectedDateTimeForReason.ItemText;
                        }
                        else
                        {
                            SetInfo.Pie_DateTime = CurMacroSet.SelectedDateTimeForReason.ItemText;
                            // The selected date item carries its data row in Tag. The "as" cast
                            // yields null if Tag holds something other than a DataRow, and that
                            // value is handed straight to UpdatePieData.
                            DataRow row = CurMacroSet.SelectedDateTimeForReason.Tag as DataRow;
                            chartManger.UpdatePieData(CurGraphPane, row);
                            if (isReCreateChart)
                                ReCreateChart();
                            else
                            {
                                // Both the live series and its saved settings entry, looked up by
                                // series Id, get the new type. This keeps later redraws and saves
                                // in step with what is shown.
                                foreach (SeriesInfo series in CurSeriesInfoList)
                                {
                                    series.ChartType = this.chartType;
                                    SetInfo.IndiatorSetInfoDict[series.Id].ChartType = this.chartType;
                                }
                                ResetY2Axies(CurMacroSet, CurGraphPane, CurSeriesInfoList);
                            }
                        }
                        break;
                    #endregion
                    #region 普通季走势，季节K线
                    // The season chart types are grouped here.
                    case ChartType.commonSeasonChart:
                    case ChartType.kSeasonChart:
                        // The selected indicator is re-checked before the season data is built.
                        // Season mode uses radio-button selection, so this item is the one the
                        // season view shows.
                        if (CurMacroSet.SelectedItem != null) CurMacroSet.SelectedItem.Checked = true;
                        ResetDataTag(CurMacroSet, CurSeriesInfoList);
                        ResetY2Axies(CurMacroSet, CurGraphPane, CurSeriesInfoList);
                        // The last argument is true only for kSeasonChart, so one UpdateSeason
                        // call serves both season variants.
                        int result = UpdateSeason(CurGraphPane, CurMacroSet, SetInfo, CurSeriesInfoList, CurColorList, this.chartType == ChartType.kSeasonChart);
                        break;
                        #endregion
                }

                // The label and the indicator set's chart type are refreshed for every type, after
                // the per-type work has finished.
                UpdateLable(CurMacroSet);

                CurMacroSet.SetChartTypeForIndicatorSet();

                isChartTypeClick = false;

                // Axis min, max and span are recomputed only when the X axis must change, when the
                // chart was rebuilt, or when a season type was just entered.
                if (isResetXY | isReCreateChart | isReset)
                {
                    ResetXYMinMaxSpan(CurGraphPane);
                }
                // This check reads the type through CurMacroSet.SetInfo, which the assignment
                // above has already updated to the new type.
                if (CurMacroSet.SetInfo.IsSeason(CurMacroSet.SetInfo.ChartType))
                {
                    // 如果当前选择的季日期没有需要重新计算数据个数;
                    if (CurMacroSet.SeasonComboxSelectedItem != null && CurGraphPane.SeasonDataRowDict.ContainsKey(CurMacroSet.SeasonComboxSelectedItem.Name))
                    {
                        // The visible data count is recomputed only if the selected season item's
                        // Name is a key in SeasonDataRowDict. Otherwise the count set later from
                        // the label counts stands.
                        int realnum = calRealDataCount(CurGraphPane.SeasonDataRowDict, CurMacroSet, true);
                        CurMacroSet.SetDataCount(realnum);
                    }
                }

                // The quartile state is applied both before and after DrawChart, with the same
                // type each time.
                setIsQuartile(cType);

                // The chart is redrawn once here, after every setting for the new type has been
                // applied.
                chartManger.DrawChart();

                setIsQuartile(cType);

                // When no season type was entered, the data count is taken from the label count
                // that chartManger records for the current panel location after drawing.
                if (!isReset) // 如果是新走的 X,就需要末尾0需要指向X的结尾
                {
                    // This lookup relies on DrawChart having filled LabelCountDic for CurPanelLoc.
                    CurMacroSet.SetDataCount(chartManger.LabelCountDic[chartManger.CurPanelLoc]);
                }

                // The X, Y and R spans are written back to CurMacroSet under the same three
                // conditions that triggered the axis recomputation.
                if (isResetXY | isReCreateChart | isReset) SetXYRSpan(CurGraphPane, SetInfo, CurMacroSet);

                // The axis layout controls are rebuilt only on a chart rebuild or on entering a
                // season type. A plain X axis change leaves them as they are.
                if (isReCreateChart | isReset) SetXYSetLayout(CurMacroSet);
            }
            catch (Exception e)
            {
                // The message and stack trace go to the log; the caller is not told of the
                // failure.
                LogUtility.LogTableMessage("画图工具：" + e.Message + e.StackTrace);
            }
            // The method returns true on every path, including the early return and after a logged
            // exception.
            return true;
        }

        /// <summary> 季节和其它图表类型之间的切换 </summary>
        /// <param name="chartType"></param>
        /// <param name="otherToSeason">是否是季节图形</param>
        /// <param name="seasonToOther">是否是非季节图形</param>
        private void SeasonChanged(ChartType chartType, out bool otherToSeason, out bool seasonToOther)
        {
            // Both flags default to false, so season-to-season and non-season-to-non-season
            // switches report neither one.
            otherToSeason = false;
            seasonToOther = false;
            #region 季节类型的切换
            // There are three cases: between season variants, season to other, and other to
            // season. Only the last two set a flag.
            if (SetInfo.IsSeason(SetInfo.ChartType))
            {
                if (SetInfo.IsSeason(chartType))
                {
                    // A switch to a different season variant clears IsBetween and every stored
                    // indicator setting, then seeds the season dates for the new variant. Neither
                    // out flag is set.
                    if (SetInfo.ChartType != chartType)// 季节图类型的切换 1,2,8 
                    {
                        SetInfo.IsBetween = false;
                        SetInfo.IndiatorSetInfoDict.Clear(); // 清空原来的所有的指标
                        SetSeasonDateTime(CurMacroSet, chartType);
                    }
                }
                else
                {
                    // Leaving season mode is only flagged at this point; the cleanup runs after
                    // both branches below.
                    seasonToOther = true;
                }
            }
            else
            {
                // Entering season mode also discards all indicator settings and IsBetween. The
                // indicator list then switches to radio buttons, so only one indicator can be
                // chosen at a time.
                if (SetInfo.IsSeason(chartType))
                {
                    SetInfo.IndiatorSetInfoDict.Clear(); // 清空原来的所有的指标
                    otherToSeason = true;
                    CurMacroSet.SetInfo.IsBetween = false;
                    SetSeasonDateTime(CurMacroSet, chartType);
                    CurMacroSet.SetListBoxType(ListBoxType.RadioButton);
                }
            }

            // Back in normal mode the chart is cleared and the list returns to checkboxes. If the
            // remembered selected item is unchecked, it is checked and every other item is
            // unchecked, leaving only that indicator active. If it is already checked, the other
            // items keep their state.
            if (seasonToOther)
            {
                Clear(); // 清空原来的所有的指标
                CurMacroSet.SetListBoxType(ListBoxType.CheckBox);
                if (CurMacroSet.SelectedItem != null && !CurMacroSet.SelectedItem.Checked)
                {
                    CurMacroSet.SelectedItem.Checked = true;
                    foreach (Item item in CurMacroSet.IndicatorItemList)
                    {
                        if (item != CurMacroSet.SelectedItem) if (item.Checked) item.Checked = false;
                    }
                }
            }
            #endregion
        }
        #endregion

        #region 绘图设置
        /// <summary>
        /// “探测”、“图例”、“标题”、“网格线”、“颜色”、“图表类型”等按钮单击事件的处理方法
        /// </summary>
        /// <param name="item">单击的对象</param>
        /// <param name="pid">单击的对象的父ID</param>
        private void Tool_ButtonClick(ChartItem item, string pid)
        {
            // pid selects the button group and item.Id selects the option within it. Exceptions
            // are logged, not thrown.
            try
            {
                #region 绘图设置
                // Each case stores the choice in SetInfo before applying it to the pane, so saved
                // settings and the display agree.
                switch (pid)
                {
                    #region 探测
                    // The "tool" group is accepted but changes nothing.
                    case "tool":
                        break;
                    #endregion
                    #region 图例
                    case "legend":
                        // Legend ids map as follows: "right" to Bottom_Right, "top" to Top_Left,
                        // "left" to Bottom_Left, "bottom" to Bottom, and any other id to
                        // Bottom_Center.
                        if (item.Id == "right")
                        {
                            SetInfo.legendPos = LegendPos.Bottom_Right;
                        }
                        else if (item.Id == "top")
                        {
                            SetInfo.legendPos = LegendPos.Top_Left;
                        }
                        else if (item.Id == "left")
                        {
                            SetInfo.legendPos = LegendPos.Bottom_Left;
                        }
                        else if (item.Id == "bottom")
                        {
                            SetInfo.legendPos = LegendPos.Bottom;
                        }
                        else
                        {
                            SetInfo.legendPos = LegendPos.Bottom_Center;
                        }
                        // The legend is applied to the current pane only and then redrawn.
                        chartManger.SetLegend(CurGraphPane, SetInfo.legendPos);
                        chartManger.DrawChart();
                        break;
                    #endregion
                    #region 标题
                    case "title":
                        // Title ids map as follows: "up" to top_Left and "center" to Center. Any
                        // other id hides the title with none.
                        if (item.Id == "up")
                        {
                            SetInfo.titlePos = TitlePos.top_Left;
                        }
                        else if (item.Id == "center")
                        {
                            SetInfo.titlePos = TitlePos.Center;
                        }
                        else
                        {
                            SetInfo.titlePos = TitlePos.none;
                        }
                        chartManger.SetTitle(CurGraphPane, SetInfo.titlePos);
                        chartManger.DrawChart();
                        break;
                    #endregion
                    #region 网格线
                    case "gridline":
                        // The "x" and "y" ids toggle each axis between its id and the empty
                        // string. Example: with GridLineShowType_X equal to "x", another "x" click
                        // sets it to "". Any other id sets both axes to "none".
                        if (item.Id == "x")
                        {
                            if (SetInfo.GridLineShowType_X == item.Id)
                                SetInfo.GridLineShowType_X = "";
                            else
                                SetInfo.GridLineShowType_X = item.Id;
                        }
                        else if (item.Id == "y")
                        {
                            if (SetInfo.GridLineShowType_Y == item.Id)
                                SetInfo.GridLineShowType_Y = "";
                            else
                                SetInfo.GridLineShowType_Y = item.Id;
                        }
                        else
                        {
                            SetInfo.GridLineShowType_X = "none";
                            SetInfo.GridLineShowType_Y = "none";
                        }
                        // The pane receives the raw item id rather than the stored toggle state,
                        // and this case issues no DrawChart of its own.
                        chartManger.SetGridLineVisible(CurGraphPane, item.Id);
                        break;
                    #endregion
                    #region 颜色
                    case "color":
                        // The palette ids are "color1" to "color5" for DefaultColor 0 to 4, so the
                        // active palette's id ends in DefaultColor + 1. Example: DefaultColor 2
                        // gives "3", and clicking "color3" without custom colors returns at once.
                        string idTail = (SetInfo.DefaultColor + 1).ToString();
                        // Re-clicking the active palette still proceeds when custom colors are in
                        // use, so the palette is re-applied and the custom colors are discarded.
                        var isSamePalette = !item.Id.EndsWith(idTail) ? false : !SetInfo.IsCustomerColor;
                        if (isSamePalette) return;
                        #region Case
                        // An id outside "color1" to "color5" leaves DefaultColor unchanged, but
                        // the current palette is still re-applied below.
                        switch (item.Id)
                        {
                            case "color1":
                                SetInfo.DefaultColor = 0;
                                break;
                            case "color2":
                                SetInfo.DefaultColor = 1;
                                break;
                            case "color3":
                                SetInfo.DefaultColor = 2;
                                break;
                            case "color4":
                                SetInfo.DefaultColor = 3;
                                break;
                            case "color5":
                                SetInfo.DefaultColor = 4;
                                break;
                        }
                        #endregion
                        SetInfo.IsCustomerColor = false;
                        // selColor must have an entry for every series position used below,
                        // because colors are indexed by series position.
                        Color[] selColor = GetColor(SetInfo.DefaultColor);
                        if (CurSeriesInfoList != null)
                        {
                            // Colors follow list position: series i gets color i and ColorIndex i.
                            // A series whose Id has no settings entry is skipped, but it still
                            // uses up its position.
                            for (int i = 0; i < CurSeriesInfoList.Count; i++)
                            {
                                if (SetInfo.IndiatorSetInfoDict.ContainsKey(CurSeriesInfoList[i].Id))
                                {
                                    SetInfo.IndiatorSetInfoDict[CurSeriesInfoList[i].Id].ColorIndex = i;
                                    SetInfo.IndiatorSetInfoDict[CurSeriesInfoList[i].Id].Line_Color = selColor[i];
                                }
                            }
                        }
                        // Cross-series colors are kept in their own dictionary and are updated
                        // only for the main source, using the same position-based rule.
                        if (_source == Source.main)
                        {
                            if (CurCrossSeriesInfoList != null)
                            {
                                for (int i = 0; i < CurCrossSeriesInfoList.Count; i++)
                                {
                                    if (SetInfo.CrossIndiatorSetInfoDict.ContainsKey(CurCrossSeriesInfoList[i].Id))
                                    {
                                        SetInfo.CrossIndiatorSetInfoDict[CurCrossSeriesInfoList[i].Id].ColorIndex = i;
                                        SetInfo.CrossIndiatorSetInfoDict[CurCrossSeriesInfoList[i].Id].Line_Color = selColor[i];
                                    }
                                }
                            }
                        }
                        // The new palette is pushed to the panel location that GetPanelLoc
                        // returns, which applies it to the chart.
                        chartManger.SetCustomerColor(GetPanelLoc(), selColor);
                        break;
                    #endregion
                    case "charttype":
                        // Disabled chart-type buttons are ignored entirely.
                        if (!item.IsEnable) return;
                        // "quartile" is the only chart-type button handled here; every other id
                        // falls through with no effect.
                        var isQuartileButton = item.Id == "quartile" ? true : false;
                        if (isQuartileButton)
                        {
                            // Each click toggles the stored flag and copies it to the pane. A
                            // refresh runs only when the pane's displayed quartile state differs
                            // from the new value.
                            SetInfo.IsQuartile = !SetInfo.IsQuartile;
                            CurGraphPane.isQuartile = SetInfo.IsQuartile;
                            if (CurGraphPane.isShowQuartile != SetInfo.IsQuartile)
                            {
                                CurGraphPane.isShowQuartile = SetInfo.IsQuartile;
                                chartManger.Refresh();
                            }
                        }
                        break;
                }
                #endregion
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("画图工具：" + e.Message + e.StackTrace);
            }
        }
        #endregion

        #region 调整字体事件
        /// <summary>
        /// 字体更改事件
        /// </summary>
        private void Tool_FontChanged(string id)
        {
            // Errors, including a bad font size, are logged rather than thrown.
            try
            {
                //更改调整字体的属性类型
                if (id == "type")
                {
                    // The "type" id only changes which text element later font edits target.
                    // Captions map to 1 to 5 in the order listed, any other caption maps to 0, the
                    // toolbar is refreshed from SetInfo, and nothing is redrawn.
                    switch (tool.FontTypeCom.Caption)
                    {
                        case "标题":
                            SetInfo.SelectedFontText = 1; break;
                        case "数据来源":
                            SetInfo.SelectedFontText = 2; break;
                        case "图例":
                            SetInfo.SelectedFontText = 3; break;
                        case "坐标轴":
                            SetInfo.SelectedFontText = 4; break;
                        case "数值标签":
                            SetInfo.SelectedFontText = 5; break;
                        default:
                            SetInfo.SelectedFontText = 0; break;
                    }
                    tool.UpdateFontUI(SetInfo);
                    return;
                }
                // Family and size edits go to the object returned by GetFont. Any other id skips
                // both cases but still calls UpdateChartFont.
                switch (id)
                {
                    case "family":
                        GetFont().FontFamily = tool.FontFamilyCom.Caption;
                        break;
                    case "size":
                        // float.Parse throws on a caption that is not numeric, and the catch below
                        // logs it. In that case the size and the chart font stay unchanged.
                        GetFont().FontSize = float.Parse(tool.FontSizeCom.Caption);
                        break;
                }
                UpdateChartFont();
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("画图工具：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 调整字体类型
        /// </summary>
        /// <param name="isBold">粗体</param>
        /// <param name="isItalic">斜体</param>
        /// <param name="isUnderLine">下划线</param>
        private void Tool_FontStyleChanged(bool isBold, bool isItalic, bool isUnderLine)
        {
            try
            {
                #region 选择粗体
                // Each true flag toggles its style rather than setting it. Example: a call with
                // isBold true on a bold font turns bold off. Several true flags toggle each one in
                // a single call.
                if (isBold)
                {
                    GetFont().Bold = !GetFont().Bold;
                }
                #endregion

                #region 选择斜体
                if (isItalic)
                {
                    GetFont().Italic = !GetFont().Italic;
                }
                #endregion

                #region 选择下划线
                if (isUnderLine)
                {
                    GetFont().UnderLine = !GetFont().UnderLine;
                }
                #endregion

                // The chart font is refreshed once after all three toggles are applied.
                UpdateChartFont();
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("画图工具：" + e.Message + e.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// 单双图切换
        /// </summary>
        private void Tool_SwitchSigleDoubleCharted(bool doubleChart, DoubleChartType doubleType)
        {
            try
            {
                // The previous layout is captured before macroDefalutData is overwritten, so
                // SigleDoubleSwap can be given both the old and the new layout.
                DoubleChartType oldDoubleType = macroDefalutData.DoubleChartType;

                #region 过滤切换时多次重复切换
                // Choosing the layout that is already active returns with nothing changed. Enum
                // values not listed here fall through and are processed normally.
                switch (doubleType)
                {
                    case DoubleChartType.None:
                        {
                            if (macroDefalutData.DoubleChartType == DoubleChartType.None) return;
                        }
                        break;
                    case DoubleChartType.LeftRight:
                        {
                            if (macroDefalutData.DoubleChartType == DoubleChartType.LeftRight) return;
                        }
                        break;
                    case DoubleChartType.UpDown:
                        {
                            if (macroDefalutData.DoubleChartType == DoubleChartType.UpDown) return;
                        }
                        break;
                    case DoubleChartType.Four:
                        {
                            if (macroDefalutData.DoubleChartType == DoubleChartType.Four) return;
                        }
                        break;
                }
                #endregion

                // The new layout is stored before LayOut runs.
                macroDefalutData.IsDoubleChart = doubleChart;
                macroDefalutData.DoubleChartType = doubleType;
                // curUpOrDown is cleared on every real layout switch.
                curUpOrDown = "";

                // 切换时为了把旧的勾选为false再清空点击集合
                if (_source != Source.main) CurMacroSet.ResetIndicatorSet();

                // The control is laid out before the panes for the new layout are added or
                // removed.
                LayOut();

                #region 创建单双图的GraphPane
                // The panes must exist before SigleDoubleSwap fills them with indicators, so this
                // step comes first.
                chartManger.AddOrDeleteGraphPane(switchDoubleChartType(doubleType));
                #endregion

                // 单双图切换
                SigleDoubleSwap(oldDoubleType, doubleType);

                // chartManger is then switched to the new layout's pane set.
                chartManger.SetSigleDouble(switchDoubleChartType(doubleType));

                // The current chart set is re-selected after the panes change, so the span and
                // quartile updates below act on the new layout's current pane.
                setCurMacorSet();

                UpdateSpanAndIndicatorSet();

                // The quartile state is re-applied using the stored chart type, because the
                // current pane may have changed with the layout.
                setIsQuartile(SetInfo.ChartType);
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("画图工具 单双图 切换---" + e.Message + e.StackTrace);
            }
        }

        /// <summary> 切换单双图的时候每个GraphPange的过渡处理 </summary>
        /// <param name="newDoubleChart"> 新的类型 </param>
        private void SigleDoubleSwap(DoubleChartType oldDoubleChart, DoubleChartType newDoubleChart, bool isRest = false)
        {
            // For each layout, panes are cleared and retitled only if its first pane has no
            // series, isRest is true, or it is that layout's first load. The first-load flag is
            // then cleared, so later switches back keep each layout's indicators.
            switch (newDoubleChart)
            {
                #region 单图
                case DoubleChartType.None:
                    {
                        // isRest 控制单双图的每个pane的指标是否被重新赋值
                        if (chartManger.PanlSeriesInfoDict[PanelLoc.Title].Count == 0 | isRest || macroDefalutData.IsFirstLoadSingle)
                        {
                            // The single layout clears and retitles only the main pane, keyed by
                            // PanelLoc.Title.
                            clearSinglePanel(singleChartSet, chartManger.MainPane, PanelLoc.Title);
                            chartManger.SetTitle(chartManger.MainPane, singleChartSet.SetInfo.XYAxis.Title);
                            // Pie date selections are reset only for the main source.
                            if (_source == Source.main) singleChartSet.ResetPieDateComboxSelect();
                        }
                        macroDefalutData.IsFirstLoadSingle = false;
                    }
                    break;
                #endregion
                #region 左右
                case DoubleChartType.LeftRight:
                    {
                        // In the left-right layout, only the left pane's series count decides
                        // whether both sides are cleared and retitled.
                        if (chartManger.PanlSeriesInfoDict[PanelLoc.LeftSide].Count == 0 | isRest || macroDefalutData.IsFirstLoadLeftRight)
                        {
                            clearSinglePanel(leftChartSet, chartManger.LeftGraphPane, PanelLoc.LeftSide);
                            clearSinglePanel(rightChartSet, chartManger.RightGraphPane, PanelLoc.RightSide);
                            chartManger.SetTitle(chartManger.LeftGraphPane, leftChartSet.SetInfo.XYAxis.Title);
                            chartManger.SetTitle(chartManger.RightGraphPane, rightChartSet.SetInfo.XYAxis.Title);
                            if (_source == Source.main)
                            {
                                leftChartSet.ResetPieDateComboxSelect();
                                rightChartSet.ResetPieDateComboxSelect();
                            }
                        }
                        macroDefalutData.IsFirstLoadLeftRight = false;
                    }
                    break;
                #endregion
                #region 上下
                case DoubleChartType.UpDown:
                    {
                        // In the up-down layout, only the upper pane's series count decides
                        // whether both panes are cleared and retitled.
                        if (chartManger.PanlSeriesInfoDict[PanelLoc.UpSide].Count == 0 | isRest || macroDefalutData.IsFirstLoadUpDown)
                        {
                            clearSinglePanel(upChartSet, chartManger.UpGraphPane, PanelLoc.UpSide);
                            clearSinglePanel(downChartSet, chartManger.DownGraphPane, PanelLoc.DownSide);
                            chartManger.SetTitle(chartManger.UpGraphPane, upChartSet.SetInfo.XYAxis.Title);
                            chartManger.SetTitle(chartManger.DownGraphPane, downChartSet.SetInfo.XYAxis.Title);
                            if (_source == Source.main)
                            {
                                upChartSet.ResetPieDateComboxSelect();
                                downChartSet.ResetPieDateComboxSelect();
                            }
                        }
                        macroDefalutData.IsFirstLoadUpDown = false;
                    }
                    break;
                #endregion
                case DoubleChartType.Four:
                    {
                        // isReSetFour 控制单双图的每个pane的指标是否被重新赋值 tag: 一切换图表类型指标会改为当前类型点击的指标为准
                        if (chartManger.PanlSeriesInfoDict[PanelLoc.UpLeftSide].Count == 0 | isRest || macroDefalutData.IsFirstLoadFour || isReSetFour)
                        {
                            // When isReSetFour is set, the four panes are not cleared. The
                            // indicators are only redistributed to match the chart-type change.
                            if (!isReSetFour)// 清空数据，isReSetFour 因为切换图表类型的时候把指标改变为跟以前图表类型一样的指标,跟用户点击无关;
                            {
                                clearSinglePanel(upLeftChartSet, chartManger.UpLeftGraphPane, PanelLoc.UpLeftSide, isReSetFour);
                                clearSinglePanel(upRightChartSet, chartManger.UpRightGraphPane, PanelLoc.UpRightSide, isReSetFour);
                                clearSinglePanel(downLeftChartSet, chartManger.DownLeftGraphPane, PanelLoc.DownLeftSide, isReSetFour);
                                clearSinglePanel(downRightChartSet, chartManger.DownRightGraphPane, PanelLoc.DownRightSide, isReSetFour);
                            }
                            // Redistribution runs only when the single chart has at most four
                            // indicators. Each of the four chart sets must have at least that many
                            // items, because all four lists are indexed with the same i.
                            if (singleChartSet.IndicatorItemList.Count <= 4)
                            {
                                int count = singleChartSet.IndicatorItemList.Count;
                                for (int i = 0; i < count; i++)
                                {
                                    // All items are unchecked first on every pane. Then item i alone
                                    // is re-checked on pane i, giving indicator 0 in the upper
                                    // left, 1 in the upper right, and so on.
                                    upLeftChartSet.IndicatorItemList[i].Checked = false; // 重新赋值,保持单图和单双则四图指标一致;
                                    upRightChartSet.IndicatorItemList[i].Checked = false;
                                    downLeftChartSet.IndicatorItemList[i].Checked = false;
                                    downRightChartSet.IndicatorItemList[i].Checked = false;

                                    // Each unchecked item is passed through the same handler used
                                    // for user clicks. Pane i therefore processes the unchecked
                                    // state for item i before that item is re-checked below.
                                    MacroRightChart_IndicatorCheckedChanged(upLeftChartSet.IndicatorItemList[i], upLeftChartSet, chartManger.UpLeftGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.UpLeftSide], macroDefalutData.UpLeftChartSetInfo, chartManger.CustomerUpLeftColors);

                                    MacroRightChart_IndicatorCheckedChanged(upRightChartSet.IndicatorItemList[i], upRightChartSet, chartManger.UpRightGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.UpRightSide], macroDefalutData.UpRightChartSetInfo, chartManger.CustomerUpRightColors);

                                    MacroRightChart_IndicatorCheckedChanged(downLeftChartSet.IndicatorItemList[i], downLeftChartSet, chartManger.DownLeftGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.DownLeftSide], macroDefalutData.DownLeftChartSetInfo, chartManger.CustomerDownLeftColors);

                                    MacroRightChart_IndicatorCheckedChanged(downRightChartSet.IndicatorItemList[i], downRightChartSet, chartManger.DownRightGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.DownRightSide], macroDefalutData.DownRightChartSetInfo, chartManger.CustomerDownRightColors);

                                    // The switch on i picks the pane in the order upper left,
                                    // upper right, lower left, lower right. Example: with three
                                    // indicators, the lower-right pane receives none of them.
                                    switch (i)
                                    {
                                        case 0:
                                            upLeftChartSet.IndicatorItemList[i].Checked = true;
                                            // The date indicator selection is set before the
                                            // handler runs for the re-checked item.
                                            upLeftChartSet.SetDateIndicatorSelected(upLeftChartSet.IndicatorItemList[i]);
                                            MacroRightChart_IndicatorCheckedChanged(upLeftChartSet.IndicatorItemList[i], upLeftChartSet, chartManger.UpLeftGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.UpLeftSide], macroDefalutData.UpLeftChartSetInfo, chartManger.CustomerUpLeftColors);
                                            break; ;
                                        case 1:
                                            upRightChartSet.IndicatorItemList[i].Checked = true;
                                            upRightChartSet.SetDateIndicatorSelected(upRightChartSet.IndicatorItemList[i]);
                                            MacroRightChart_IndicatorCheckedChanged(upRightChartSet.IndicatorItemList[i], upRightChartSet, chartManger.UpRightGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.UpRightSide], macroDefalutData.UpRightChartSetInfo, chartManger.CustomerUpRightColors);
                                            break; ;
                                        case 2:
                                            downLeftChartSet.IndicatorItemList[i].Checked = true;
                                            downLeftChartSet.SetDateIndicatorSelected(downLeftChartSet.IndicatorItemList[i]);
                                            MacroRightChart_IndicatorCheckedChanged(downLeftChartSet.IndicatorItemList[i], downLeftChartSet, chartManger.DownLeftGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.DownLeftSide], macroDefalutData.DownLeftChartSetInfo, chartManger.CustomerDownLeftColors);
                                            break; ;
                                        case 3:
                                            downRightChartSet.IndicatorItemList[i].Checked = true;
                                            downRightChartSet.SetDateIndicatorSelected(downRightChartSet.IndicatorItemList[i]);
                                            MacroRightChart_IndicatorCheckedChanged(downRightChartSet.IndicatorItemList[i], downRightChartSet, chartManger.DownRightGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.DownRightSide], macroDefalutData.DownRightChartSetInfo, chartManger.CustomerDownRightColors);
                                            break;
                                    }
                                }
                            }

                            #region 更新图表标题信息

                            // Titles are refreshed from each set's title box, whether or not the
                            // redistribution above ran.
                            upLeftChartSet.UpdataTitleBox(false);
                            chartManger.SetTitle(chartManger.UpLeftGraphPane, upLeftChartSet.SetInfo.XYAxis.Title);

                            upRightChartSet.UpdataTitleBox(false);
                            chartManger.SetTitle(chartManger.UpRightGraphPane, upRightChartSet.SetInfo.XYAxis.Title);

                            downLeftChartSet.UpdataTitleBox(false);
                            chartManger.SetTitle(chartManger.DownLeftGraphPane, downLeftChartSet.SetInfo.XYAxis.Title);

                            downRightChartSet.UpdataTitleBox(false);
                            chartManger.SetTitle(chartManger.DownRightGraphPane, downRightChartSet.SetInfo.XYAxis.Title);
                            #endregion

                            // Pie date selections for the four panes are reset only for the main
                            // source.
                            if (_source == Source.main)
                            {
                                upLeftChartSet.ResetPieDateComboxSelect();
                                upRightChartSet.ResetPieDateComboxSelect();
                                downLeftChartSet.ResetPieDateComboxSelect();
                                downRightChartSet.ResetPieDateComboxSelect();
                            }

                            // isReSetFour is consumed by a single four-pane swap and must be set
                            // again to skip clearing another time.
                            isReSetFour = false;
                        }
                        // The four-pane first-load flag is cleared even when the block above did
                        // not run.
                        macroDefalutData.IsFirstLoadFour = false;
                    }
                    break;
            }
        }

        private void UpdateSpanAndIndicatorSet()
        {
            // The span fields are refreshed from the current pane, which setCurMacorSet has just
            // chosen.
            SetXYRSpan(CurGraphPane, this.SetInfo, this.CurMacroSet);

            // Non-main sources also reset the indicator set after the spans are written.
            if (_source != Source.main) CurMacroSet.ResetIndicatorSet();
        }

        private void MacroRightChart_TextChanged(bool isTitle)
        {
            // true updates the pane title from XYAxis.Title; false updates the mark text from
            // XYAxis.SourceTitle.
            if (isTitle)
                chartManger.SetTitle(CurGraphPane, SetInfo.XYAxis.Title);
            else
                chartManger.SetMarkText(CurGraphPane, SetInfo.XYAxis.SourceTitle);
        }
        #region 画笔样式调整事件

        /// <summary>
        /// 类型调整改变事件
        /// </summary>
        /// <param name="lineType">选中线条的类型</param>
        private void Tool_CustomterChartLineStypeChange(int lineType)
        {
            // The selected line type is passed on unchanged to SetCustomerChartLineStyle.
            SetCustomerChartLineStyle(lineType);
        }

        /// <summary>
        /// 粗细调整改变事件
        /// </summary>
        /// <param name="lineWidth">选中线条的粗细</param>
        private void Tool_CustomterChartLineCoarseandFine(float lineWidth)
        {
            // The selected width is passed on unchanged to SetCustomerChartLineWidth.
            SetCustomerChartLineWidth(lineWidth);
        }
        #endregion

        #region 导出事件
        /// <summary>
        /// 导出动作改变事件
        /// </summary>
        /// <param name="type">动作类型</param>
        private void Tool_ExportChanged(string type)
        {
            // The type string selects one of four export actions; any other value does nothing.
            switch (type)
            {
                case "exportimage":
                    // The dialog is disposed when the using block ends, whether or not a file was
                    // chosen.
                    using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                    {
                        GraphPane graphPane = null;
                        // The default file name comes from the first pane of the active layout:
                        // main, left, upper, or upper left.
                        switch (macroDefalutData.DoubleChartType)
                        {
                            case DoubleChartType.None:
                                graphPane = chartManger.MainPane; break;
                            case DoubleChartType.LeftRight:
                                graphPane = chartManger.LeftGraphPane; break;
                            case DoubleChartType.UpDown:
                                graphPane = chartManger.UpGraphPane; break;
                            case DoubleChartType.Four:
                                graphPane = chartManger.UpLeftGraphPane; break;
                        }
                        string title = "图表标题";
                        // The title falls back to the default caption when no pane matched or the
                        // pane title is empty.
                        if (graphPane != null) title = string.IsNullOrEmpty(graphPane.Title.Text) ? "图表标题" : graphPane.Title.Text;
                        if (title.Length > 0) saveFileDialog.FileName = title;
                        // Backslashes and slashes are removed and colons become underscores, so a
                        // title cannot add folder parts to the name. Example: "A/B:C" becomes
                        // "AB_C".
                        saveFileDialog.FileName = saveFileDialog.FileName.Replace("\\", "").Replace("/", "");
                        saveFileDialog.FileName = saveFileDialog.FileName.Replace(":", "_");
                        saveFileDialog.Filter = "JPEG Files(*.jpg)|*.jpg|BMP Files(*.bmp)|*.bmp|PNG Files(*.png)|*.png|All Files (*.*)|*.*";
                        // FilterIndex is 1-based, so JPEG is the preselected filter.
                        saveFileDialog.FilterIndex = 1;
                        if (saveFileDialog.ShowDialog() == DialogResult.OK)
                        {

                            // The image is saved only if the user confirms the dialog.
                            Image.Save(saveFileDialog.FileName);
                        }
                    }
                    break;
                case "exportcopy":
                    // The container's current image is copied to the clipboard as-is, with no
                    // dialog.
                    Clipboard.SetImage(this.Image);
                    break;
                case "exportexcel":
                    // Excel export is handed to the Export subscriber; if no subscriber is
                    // attached, nothing happens.
                    if (Export != null)
                    {
                        // 导出Excel
                        Export();
                    }
                    break;
                case "setimagesize":
                    using (ImageSizeSetForm dialog = new ImageSizeSetForm())
                    {
                        // The dialog opens with the current size. On OK the new size is stored and
                        // SaveImageWidthAndHeight is notified; on cancel nothing changes.
                        dialog.SetImageWidthHeight(this.ImageWidth, this.ImageHeight);
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            ImageWidth = dialog.Image_Width;
                            ImageHeight = dialog.Image_Height;
                            if (SaveImageWidthAndHeight != null) SaveImageWidthAndHeight(ImageWidth, ImageHeight);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 最大化/还原切换事件
        /// </summary>
        private void Tool_MaxRestoreChanged()
        {
            // The max/restore action is passed to the MaxRestoreChanged subscriber, if one is
            // attached.
            if (MaxRestoreChanged != null) MaxRestoreChanged();
        }

        /// <summary>
        /// 保存动作改变事件
        /// </summary>
        /// <param name="type">动板块类型</param>
        private void Tool_Save(int type)
        {
            try
            {
                // type is passed unchanged to the Save subscriber. An exception thrown by that
                // subscriber is caught and logged.
                if (Save != null)
                {
                    Save.Invoke(type);
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("画图工具：" + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// 通过面板的信息 保存指标折线画图信息
        /// </summary>
        /// <param name="graphPane"></param>
        /// <param name="macroSetInfo"></param>
        private void saveDrawInfo(GraphPane graphPane, MacroSetInfo macroSetInfo)
        {
            // If either argument is null, nothing is copied.
            if (graphPane != null && macroSetInfo != null)
            {
                // The arrow, line and box lists are taken from the pane, and box texts are stored
                // separately in the same order, one entry per box.
                macroSetInfo.ArrowObjList = graphPane.ArrowObjList;
                macroSetInfo.LineObjList = graphPane.LineObjList;
                macroSetInfo.BoxObjList = graphPane.BoxObjList;
                // The text lists are rebuilt only when the pane has objects of that kind. With an
                // empty or null list, any text list already on macroSetInfo is left as it was.
                if (graphPane.BoxObjList != null && graphPane.BoxObjList.Count > 0)
                {
                    macroSetInfo.BoxTextList = new List<string>();
                    foreach (BoxObj boj in graphPane.BoxObjList)
                    {
                        // An empty box text is stored as "", so each text keeps the same index as
                        // its box.
                        if (string.IsNullOrEmpty(boj.textBuider.ToString()))
                            macroSetInfo.BoxTextList.Add("");
                        else
                            macroSetInfo.BoxTextList.Add(boj.textBuider.ToString());
                    }
                }
                macroSetInfo.RoundedRectangleObjList = graphPane.RoundedRectangleObjList;
                // Rounded-rectangle texts follow the same rule: one entry per object, in the same
                // order, with "" for empty text.
                if (graphPane.RoundedRectangleObjList != null && graphPane.RoundedRectangleObjList.Count > 0)
                {
                    macroSetInfo.RoundRectTextList = new List<string>();
                    foreach (EmChart.Graph.RoundedRectangleObj roj in graphPane.RoundedRectangleObjList)
                    {
                        if (string.IsNullOrEmpty(roj.textBuider.ToString()))
                            macroSetInfo.RoundRectTextList.Add("");
                        else
                            macroSetInfo.RoundRectTextList.Add(roj.textBuider.ToString());
                    }
                }
                macroSetInfo.LableObjList = graphPane.LableObjList;
                if (graphPane.LableObjList != null && graphPane.LableObjList.Count > 0)
                {
                    macroSetInfo.lableObjText = new List<string>();
                    foreach (EmChart.Graph.LableObj loj in graphPane.LableObjList)
                    {
                        // Label texts test Length rather than the string; an empty builder gives
                        // "" either way.
                        if (loj.textBuider.Length == 0)
                            macroSetInfo.lableObjText.Add("");
                        else
                            macroSetInfo.lableObjText.Add(loj.textBuider.ToString());
                    }
                }
            }
        }

        private void Tool_ReturnDataEvent()
        {
            // The return-data action is passed to the ReturnDataEvent subscriber, if one is
            // attached.
            if (ReturnDataEvent != null) ReturnDataEvent();
        }

        /// <summary>
        /// 多只股票指标改变的时候 错误提示框
        /// </summary>
        /// <param name="isOk"></param>
        void MacroRightChart_IndicatorChangedError(bool isOk)
        {
            // Only a failed indicator change (isOk false) shows the error for the current chart
            // type.
            if (isOk) return;
            ShowError(SetInfo.ChartType);
        }

        #endregion

        #endregion

        #endregion
    }
}
