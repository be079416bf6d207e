/*
 * Applies chart-type, bar-type and colour changes to the series of the current graph pane, and
 * builds SeriesInfo objects from per-indicator settings held in MacroSetInfo dictionaries. Regular
 * and cross series are handled in parallel. Each change walks CurSeriesInfoList and, when _source
 * is Source.ifind, CurCrossSeriesInfoList, reading IndiatorSetInfoDict or CrossIndiatorSetInfoDict
 * by series Id. New dictionary entries get default line settings and the lowest palette index not
 * yet taken. The season builders group table rows by year or by "yyyy-MM" key, prune the settings
 * dictionary to the keys shown, create one series per key, and store the row groups on the pane.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using EmChart;
using EmChart.ChartControl;


using EmBlockMag;
using CalveTor.UI.Base;

using System.Drawing.Imaging;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroChartContainter : ChartBase
    {
        #region 模板页面中主图表的修改
        /// <summary>
        /// 修改图表类型（线 柱 ）
        /// </summary>
        /// <param name="isAreaChart"></param>
        /// <param name="isStack"></param>
        private void SetLine(bool isAreaChart, bool isStack)
        {
            // Stack line type is used only when both flags are set. An area chart with isStack
            // false, or any call with isAreaChart false, draws as normal lines.
            CurGraphPane.LineType = (isAreaChart && isStack) ? LineType.Stack : LineType.Normal;
            CurGraphPane.Chart.Border.IsVisible = false;
            CurGraphPane.Border.IsVisible = false;
            // The season type is read once and stamped onto every series whose type changes below.
            SeriesInfoSeasonType seasonType = GetSeasonType(CurMacroSet);
            // For ifind data the loop body runs only while SetInfo.IsSwitchChartType is set; for
            // other sources each series whose type differs is updated. Each series Id must be a
            // key of IndiatorSetInfoDict, or the indexer below throws KeyNotFoundException.
            foreach (SeriesInfo seriesInfo in CurSeriesInfoList)
            {
                //如果不是来自模板 即只是来自切换小段图表类型时，而不是切换图表类型的时候 则不来此处理数据
                if (_source == Source.ifind && !SetInfo.IsSwitchChartType) 
                    continue;

                // A series already of the target type is skipped entirely, so its settings entry
                // is not rewritten either.
                if (seriesInfo.ChartType == this.chartType) continue;
                //设置图表类型
                seriesInfo.ChartType = this.chartType;
                seriesInfo.SeasonType = seasonType;
                // Stacked area series are all kept on the primary axis, so each changed series is
                // moved off Y2 before the Y2 reset at the end of the method.
                if (isAreaChart && isStack) seriesInfo.IsY2Axis = false;
                //设置label
                if (seriesInfo.ChartType == ChartType.点图 || seriesInfo.ChartType == ChartType.面积图 || seriesInfo.ChartType == ChartType.堆积面积图)
                {
                }
                else
                {
                    //设置颜色
                    seriesInfo.IsFill = (seriesInfo.ChartType == ChartType.饼图 || seriesInfo.ChartType == ChartType.玫瑰图) ?
                        SetInfo.IndiatorSetInfoDict[seriesInfo.Id].IsSymbolFill : SetInfo.IndiatorSetInfoDict[seriesInfo.Id].IsFillColor;
                    seriesInfo.IsSymbolFill = SetInfo.IndiatorSetInfoDict[seriesInfo.Id].IsSymbolFill;
                }
                // The fill branch above leaves IsFill and IsSymbolFill unchanged for 点图, 面积图 and
                // 堆积面积图. For 饼图 and 玫瑰图, IsFill takes the symbol-fill setting instead of
                // IsFillColor. Symbol and tag settings are copied for every changed type.
                seriesInfo.SymbolType = SetInfo.IndiatorSetInfoDict[seriesInfo.Id].SymbolType;

                // Writing the new type back keeps the settings entry in step with the series, so
                // series rebuilt later through CreateSeriesInfo in template mode come out with
                // this type.
                SetInfo.IndiatorSetInfoDict[seriesInfo.Id].ChartType = this.chartType;
                seriesInfo.LineTagPosition = SetInfo.IndiatorSetInfoDict[seriesInfo.Id].LineDataTagType;

            }


            //交叉数据线型处理
            if (_source==Source.ifind)
            {
                // The enclosing check already requires Source.ifind, so this body runs only when
                // IsSwitchChartType is set. The steps mirror the loop above but read
                // CrossIndiatorSetInfoDict, which must hold an entry for each cross series Id.
                foreach (SeriesInfo seriesInfo in CurCrossSeriesInfoList)
                {
                    //如果不是来自模板 即只是来自切换小段图表类型时，而不是切换图表类型的时候 则不来此处理数据
                    if (_source == Source.ifind && !SetInfo.IsSwitchChartType) 
                        continue;

                    if (seriesInfo.ChartType == this.chartType) continue;
                    //设置图表类型
                    seriesInfo.ChartType = this.chartType;
                    seriesInfo.SeasonType = seasonType;
                    if (isAreaChart && isStack) seriesInfo.IsY2Axis = false;
                    //设置label
                    if (seriesInfo.ChartType == ChartType.点图 || seriesInfo.ChartType == ChartType.面积图 || seriesInfo.ChartType == ChartType.堆积面积图)
                    {
                    }
                    else
                    {
                        //这里注意 如果是交叉数据切换线型
                        //如果选择的是柱图 则用指标的颜色
                        //如果选择的是线图 则用自己特定的颜色

                        seriesInfo.IsFill = (seriesInfo.ChartType == ChartType.饼图 || seriesInfo.ChartType == ChartType.玫瑰图) ?
                            SetInfo.CrossIndiatorSetInfoDict[seriesInfo.Id].IsSymbolFill : SetInfo.CrossIndiatorSetInfoDict[seriesInfo.Id].IsFillColor;
                        seriesInfo.IsSymbolFill = SetInfo.CrossIndiatorSetInfoDict[seriesInfo.Id].IsSymbolFill;
                    }

                    seriesInfo.SymbolType = SetInfo.CrossIndiatorSetInfoDict[seriesInfo.Id].SymbolType;
                    // Updating the cross entry's type lets a later CreateCrossSeriesInfo in
                    // template mode keep it instead of applying the 折线图 rule.
                    SetInfo.CrossIndiatorSetInfoDict[seriesInfo.Id].ChartType = this.chartType;
                    seriesInfo.LineTagPosition = SetInfo.CrossIndiatorSetInfoDict[seriesInfo.Id].LineDataTagType;
                }//foreach
            }

            // For a stacked area chart, both Y axes are set to automatic scaling first. Then the
            // Y2 assignments are reset and the X/Y min, max and span are recomputed, in that
            // order. Cross series are reset only for ifind data, matching the loop that changed
            // them.
            if (isAreaChart && isStack)
            {
                CurMacroSet.SetInfo.XYAxis.Y_IsAuto = true;
                CurMacroSet.SetInfo.XYAxis.Y_R_IsAuto = true;
                ResetY2Axies(CurMacroSet, CurGraphPane, CurSeriesInfoList);
                if (_source==Source.ifind)
                    ResetY2AxiesCross(CurMacroSet, CurGraphPane, CurCrossSeriesInfoList);
                ResetXYMinMaxSpan(CurGraphPane);
            }
        }

        /// <summary>
        /// 设置显示柱的类型
        /// </summary>
        /// <param name="barType"></param>
        private void SetBar(BarType barType)
        {

            if (CurGraphPane.BarSettings.Type != barType)
                CurGraphPane.BarSettings.Type = barType;
            // Whether series are pulled off Y2 depends on SetInfo.ChartType, the set's stored
            // chart type, not on this.chartType applied below. It is true for the five listed
            // column, bar and waterfall types.
            bool isResetY2 = (SetInfo.ChartType == ChartType.堆积柱状图 || SetInfo.ChartType == ChartType.百分比堆积柱状图)
                || (SetInfo.ChartType == ChartType.堆积条形图 || SetInfo.ChartType == ChartType.百分比堆积条形图)
                || SetInfo.ChartType == ChartType.堆积瀑布图;

            // Line and point types on the macro set are reset even when no series ends up changing
            // type.
            CurMacroSet.ResetLineTypeAndPointType();
            SeriesInfoSeasonType seasonType = GetSeasonType(CurMacroSet);

            // Same gate as SetLine: for ifind data nothing changes unless IsSwitchChartType is
            // set. A series already of the target type keeps every value, including LineWidth and
            // DashStyle.
            foreach (SeriesInfo seriesInfo in CurSeriesInfoList)
            {
                //如果不是来自模板 即只是来自切换小段图表类型时，而不是切换图表类型的时候 则不来此处理数据
                if (_source == Source.ifind && !SetInfo.IsSwitchChartType) 
                    continue;

                if (seriesInfo.ChartType == this.chartType) continue;
                seriesInfo.ChartType = this.chartType;
                seriesInfo.SeasonType = seasonType;
                if (isResetY2) seriesInfo.IsY2Axis = false;
                // The border is decided from the width the series had before the settings entry
                // overwrites LineWidth further down. Width 2, the default given to new entries,
                // hides the border; any other width, such as 1 or 3, shows it.
                seriesInfo.BarBorderVisible = seriesInfo.LineWidth == 2 ? false : true;

                //修改些原来只支持折线图才能显示最大值和最小值的标签;
                if (seriesInfo.IsShowOnlyMaxMin)
                {
                    // The tag flag is only raised here, never cleared, in this method.
                    seriesInfo.IsShowDataTag = true;
                }

                // After the entry records the new type, bar tag position, line width and dash
                // style flow from the entry into the series, so values stored in the entry win
                // over what the series carried.
                SetInfo.IndiatorSetInfoDict[seriesInfo.Id].ChartType = this.chartType;
                seriesInfo.BarDataTagPosition = SetInfo.IndiatorSetInfoDict[seriesInfo.Id].BarDataTagPosition;
                seriesInfo.LineWidth = SetInfo.IndiatorSetInfoDict[seriesInfo.Id].Line_Width;
                seriesInfo.DashStyle = SetInfo.IndiatorSetInfoDict[seriesInfo.Id].DashStyle;
            }
            //交叉数据
            if (_source==Source.ifind)
            {
                // Runs only for ifind data, and then only while IsSwitchChartType is set. It
                // mirrors the loop above against CrossIndiatorSetInfoDict, whose entry must exist
                // for each cross series Id.
                foreach (SeriesInfo seriesInfo in this.CurCrossSeriesInfoList)
                {

                    //如果不是来自模板 即只是来自切换小段图表类型时，而不是切换图表类型的时候 则不来此处理数据
                    if (_source == Source.ifind && !SetInfo.IsSwitchChartType) 
                        continue;

                    if (seriesInfo.ChartType == this.chartType) continue;
                    seriesInfo.ChartType = this.chartType;
                    seriesInfo.SeasonType = seasonType;
                    if (isResetY2) seriesInfo.IsY2Axis = false;
                    // As above, the border uses the width held before LineWidth is reloaded from
                    // the cross entry.
                    seriesInfo.BarBorderVisible = seriesInfo.LineWidth == 2 ? false : true;

                    //修改些原来只支持折线图才能显示最大值和最小值的标签;
                    if (seriesInfo.IsShowOnlyMaxMin)
                    {
                        seriesInfo.IsShowDataTag = true;
                    }

                    SetInfo.CrossIndiatorSetInfoDict[seriesInfo.Id].ChartType = this.chartType;
                    seriesInfo.BarDataTagPosition = SetInfo.CrossIndiatorSetInfoDict[seriesInfo.Id].BarDataTagPosition;
                    seriesInfo.LineWidth = SetInfo.CrossIndiatorSetInfoDict[seriesInfo.Id].Line_Width;
                    seriesInfo.DashStyle = SetInfo.CrossIndiatorSetInfoDict[seriesInfo.Id].DashStyle;
                }//foreach
            }
        }

        /// <summary>
        /// 重设XY轴坐标
        /// </summary>
        /// <param name="oldChartType"></param>
        /// <param name="newChartType"></param>
        /// <returns></returns>
        private bool IsResetXY(ChartType oldChartType, ChartType newChartType)
        {
            // The method both answers whether a 堆积 type is involved and acts on it. Leaving one of
            // the six listed types for a different type sets both Y axes to automatic scaling, and
            // either leaving or entering one resets the Y2 assignments. Examples: 堆积柱状图 to 堆积柱状图
            // returns true and does only the Y2 reset. A non-listed type to 堆积面积图 returns true
            // without touching the auto flags. Two non-listed types return false and change
            // nothing.
            bool isResetXY = oldChartType == ChartType.堆积柱状图 || oldChartType == ChartType.百分比堆积柱状图
                || oldChartType == ChartType.堆积条形图 || oldChartType == ChartType.百分比堆积条形图
                || oldChartType == ChartType.堆积瀑布图 || oldChartType == ChartType.堆积面积图;

            if (isResetXY)
            {
                // Auto scaling is set only on an actual type change, so re-selecting the same
                // stacked type keeps any manual Y bounds.
                if (oldChartType != newChartType)
                {
                    CurMacroSet.SetInfo.XYAxis.Y_IsAuto = true;
                    CurMacroSet.SetInfo.XYAxis.Y_R_IsAuto = true;
                }
            }
            else
                isResetXY = newChartType == ChartType.堆积柱状图 || newChartType == ChartType.百分比堆积柱状图
                    || newChartType == ChartType.堆积条形图 || newChartType == ChartType.百分比堆积条形图
                    || newChartType == ChartType.堆积瀑布图 || newChartType == ChartType.堆积面积图;
            if (isResetXY)
            {
                ResetY2Axies(CurMacroSet, CurGraphPane, CurSeriesInfoList);
                // As in SetLine, cross series get their Y2 reset only for ifind data.
                if (_source == Source.ifind)
                    ResetY2AxiesCross(CurMacroSet, CurGraphPane, CurCrossSeriesInfoList);
            }


            return isResetXY;
        }
        #endregion

        #region 模板界面中子图表的修改
        /// <summary>
        /// 修改图表单个指标的颜色
        /// </summary>
        /// <param name="color"></param>
        /// <param name="isFill"></param>
        private void SetColorForSigleIndicator(Color color, bool isFill)
        {
            // In cross display the target is the selected tree node's Id. Otherwise it is the
            // selected item's name, or the season combo box's selected name for 能量土星图 and 水波图,
            // whose series Ids are the year or year-month keys. An empty id from an empty
            // selection must still be a dictionary key, or the indexer throws.
            if (CurShowDataType == ShowDataType.Cross)
            {
                string id = GetCrossIndicatorId(CurMacroSet);
                SetInfo.IsCustomerColor = true;
                SetInfo.CrossIndiatorSetInfoDict[id].Line_Color = color;
                SetInfo.CrossIndiatorSetInfoDict[id].IsFillColor = isFill;
                // ColorIndex -1 lies outside the 0 to 39 range that GetColorIndexCross scans, so
                // the palette slot this indicator held becomes free. For example, if it held 2,
                // the next new cross indicator can be given 2.
                SetInfo.CrossIndiatorSetInfoDict[id].ColorIndex = -1;

                // Every series with the matching Id is updated. FillColor is written only when
                // filling, so turning fill off leaves the old fill colour stored on the series.
                foreach (SeriesInfo info in CurCrossSeriesInfoList)
                {
                    if (info.Id != id) continue;
                    info.IsFill = isFill;
                    if (isFill) info.FillColor = color;
                    info.Color = color;
                }

            }
            else
            {
                string id = ((SetInfo.ChartType == ChartType.能量土星图) || (SetInfo.ChartType == ChartType.水波图)) ? CurMacroSet.SeasonComboxSelectedItem.Name : GetIndicatorId(CurMacroSet);
                SetInfo.IsCustomerColor = true;
                SetInfo.IndiatorSetInfoDict[id].Line_Color = color;
                SetInfo.IndiatorSetInfoDict[id].IsFillColor = isFill;
                // Same -1 rule as the cross branch, here freeing the slot for GetColorIndex.
                SetInfo.IndiatorSetInfoDict[id].ColorIndex = -1;

                foreach (SeriesInfo info in CurSeriesInfoList)
                {
                    if (info.Id != id) continue;
                    info.IsFill = isFill;
                    if (isFill) info.FillColor = color;
                    info.Color = color;
                }
            }

            // After the redraw, the label count stored for the current panel location is passed to
            // the macro set, so CurPanelLoc must be a key of LabelCountDic. Then the colour tool's
            // selected state is cancelled.
            chartManger.DrawChart();
            CurMacroSet.SetDataCount(chartManger.LabelCountDic[chartManger.CurPanelLoc]);
            tool.CancelColorSelectedStatus();
        }

        /// <summary>
        /// 从面板集合信息查找查找有没有要创建SeriesInfo的信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="legedName"></param>
        /// <param name="yFileName"></param>
        /// <param name="infoSet"></param>
        /// <param name="colors"></param>
        /// <returns></returns>
        private SeriesInfo CreateSeriesInfo(string id, string legedName, string yFileName, MacroSetInfo infoSet,Color[] colors)
        {
            // Gets or creates the settings entry for id in IndiatorSetInfoDict, then builds a new
            // SeriesInfo whose style comes from that entry rather than from the arguments.
            // legedName only names a new entry and sets LegendTitle; LegendName comes from the
            // stored entry.
            SeriesInfo seriesInfo;
            if (!infoSet.IndiatorSetInfoDict.ContainsKey(id))
            {
                // The colour index is chosen before the new entry is added, so it is the lowest
                // index unused by existing entries. colors must have more elements than that
                // index, which is at most 39.
                int colorIndex = GetColorIndex(infoSet);
                infoSet.IndiatorSetInfoDict[id] = new MacroIndicatorDataSet();
                infoSet.IndiatorSetInfoDict[id].DashStyle = DashStyle.Solid;
                // New entries start as solid lines of width 2 with dash on and off lengths of 1
                // and 3, and with the set's current chart type.
                infoSet.IndiatorSetInfoDict[id].DashOff = 3f;
                infoSet.IndiatorSetInfoDict[id].DashOn = 1f;
                infoSet.IndiatorSetInfoDict[id].Line_Width = 2f;
                infoSet.IndiatorSetInfoDict[id].ColorIndex = colorIndex;
                infoSet.IndiatorSetInfoDict[id].Line_Color = colors[colorIndex];
                infoSet.IndiatorSetInfoDict[id].ChartType = infoSet.ChartType;
                infoSet.IndiatorSetInfoDict[id].LegedName = legedName;
            }
            if(!isTemplate)//如果不是来自模版进入
            {
                // Outside template mode, the set's chart type overrides whatever type an existing
                // entry stored. From a template, each indicator keeps its own type.
                infoSet.IndiatorSetInfoDict[id].ChartType = infoSet.ChartType;
            }
            // Every style field is read from the entry after the two steps above, so new and
            // existing entries produce series the same way. FiledName is the chart manager's X
            // axis field, shared by every series built here.
            seriesInfo = new SeriesInfo
            {
                LegendName = infoSet.IndiatorSetInfoDict[id].LegedName,
                Id = id,
                FiledName = chartManger.XAxisFileName,
                LegendTitle = legedName,
                YFileName = yFileName,
                ChartType = infoSet.IndiatorSetInfoDict[id].ChartType,
                //重点！！！要这样获取单个指标的颜色
                Color = infoSet.IndiatorSetInfoDict[id].Line_Color,
                SymbolType = infoSet.IndiatorSetInfoDict[id].SymbolType,
                DashStyle = infoSet.IndiatorSetInfoDict[id].DashStyle,
                DashOff = infoSet.IndiatorSetInfoDict[id].DashOff,
                DashOn = infoSet.IndiatorSetInfoDict[id].DashOn,
                LineWidth = infoSet.IndiatorSetInfoDict[id].Line_Width,
                IsY2Axis = infoSet.IndiatorSetInfoDict[id].IsY2Axis,
                IsFill = infoSet.IndiatorSetInfoDict[id].IsFillColor,
                IsSymbolFill = infoSet.IndiatorSetInfoDict[id].IsSymbolFill,
                IsShowDataTag = infoSet.IndiatorSetInfoDict[id].IsShowDataTag,
                IsShowOnlyMaxMin = infoSet.IndiatorSetInfoDict[id].IsOnlyMaxMin,
                LineTagPosition = infoSet.IndiatorSetInfoDict[id].LineDataTagType,
                BarDataTagPosition = infoSet.IndiatorSetInfoDict[id].BarDataTagPosition
            };

            if (infoSet.IndiatorSetInfoDict[id].ChartType == ChartType.点图) //如果是点图则显示符号填充
                seriesInfo.IsSymbolFill = true;
            
            //显示数据标签
            seriesInfo.DataTagFontSpec.Family = infoSet.DataTagFont.FontFamily;
            seriesInfo.DataTagFontSpec.Size = infoSet.DataTagFont.FontSize;
            seriesInfo.DataTagFontSpec.IsBold = infoSet.DataTagFont.Bold;
            seriesInfo.DataTagFontSpec.IsItalic = infoSet.DataTagFont.Italic;
            seriesInfo.DataTagFontSpec.IsUnderline = infoSet.DataTagFont.UnderLine;
            seriesInfo.DataTagFontSpec.FontColor = infoSet.DataTagFont.FontColor;
            seriesInfo.DataTagFontSpec.Fill.Color = infoSet.DataTagFont.FillColor;
            // A white fill colour is treated as no background and hides the tag fill; any other
            // colour is shown behind the tag text. Tag borders are always off.
            seriesInfo.DataTagFontSpec.Fill.IsVisible = infoSet.DataTagFont.FillColor != Color.White;
            seriesInfo.DataTagFontSpec.Border.IsVisible = false;
            // For a bar type, max/min-only also raises the general tag flag. For other types, the
            // entry's IsShowDataTag stays as copied.
            if (seriesInfo.IsShowOnlyMaxMin && SetInfo.IsBar(seriesInfo.ChartType))//修改些原来只支持折线图才能显示最大值和最小值的标签
                seriesInfo.IsShowDataTag = true;

            // For 环形图 and 旭日图, judged by the set's chart type rather than the series type, both
            // tag flags follow the pie tag position alone and overwrite the values copied above.
            // 不显示 turns both off; any other position turns both on.
            if (infoSet.ChartType == ChartType.环形图 || infoSet.ChartType == ChartType.旭日图)
            {
                seriesInfo.IsShowDataTag = infoSet.PieDataPostion != PieDataPostion.不显示;
                seriesInfo.IsShowOnlyMaxMin = infoSet.PieDataPostion != PieDataPostion.不显示;
                seriesInfo.PieTagPostion = infoSet.PieDataPostion;
            }
            return seriesInfo;
        }
        private SeriesInfo CreateCrossSeriesInfo(string id, string legedName, string yFileName, MacroSetInfo infoSet,Color[] colors)
        {
            // Cross counterpart of CreateSeriesInfo, using CrossIndiatorSetInfoDict and its own
            // index scan, so cross and regular indicators take palette indexes independently of
            // each other.
            SeriesInfo seriesInfo;
            if (!infoSet.CrossIndiatorSetInfoDict.ContainsKey(id))
            {
                int colorIndex = GetColorIndexCross(infoSet);
                infoSet.CrossIndiatorSetInfoDict[id] = new MacroIndicatorDataSet();

                infoSet.CrossIndiatorSetInfoDict[id].DashStyle = DashStyle.Solid;
                infoSet.CrossIndiatorSetInfoDict[id].DashOff = 3f;
                infoSet.CrossIndiatorSetInfoDict[id].DashOn = 1f;
                infoSet.CrossIndiatorSetInfoDict[id].Line_Width = 2f;
                infoSet.CrossIndiatorSetInfoDict[id].ColorIndex = colorIndex;
                infoSet.CrossIndiatorSetInfoDict[id].Line_Color = colors[colorIndex];
                // A new cross entry is a 折线图 unless the set is in chart-type switching mode, in
                // which case it takes the set's chart type.
                infoSet.CrossIndiatorSetInfoDict[id].ChartType = !infoSet.IsSwitchChartType
                            ? ChartType.折线图 : infoSet.ChartType;
                infoSet.CrossIndiatorSetInfoDict[id].LegedName = legedName;

            }

            if(!isTemplate)
            {
                // Outside template mode the same rule is reapplied to existing entries, so with
                // IsSwitchChartType false every rebuilt cross series becomes a 折线图 again.
                infoSet.CrossIndiatorSetInfoDict[id].ChartType = !infoSet.IsSwitchChartType
                            ?ChartType.折线图 : infoSet.ChartType;
            }
            seriesInfo = new SeriesInfo
            {
                LegendName = infoSet.CrossIndiatorSetInfoDict[id].LegedName,
                Id = id,
                FiledName = chartManger.XAxisFileName,
                LegendTitle = legedName,
                YFileName = yFileName,
                ChartType = infoSet.CrossIndiatorSetInfoDict[id].ChartType,
                //重点！！！要这样获取单个指标的颜色
                Color = infoSet.CrossIndiatorSetInfoDict[id].Line_Color,
                SymbolType = infoSet.CrossIndiatorSetInfoDict[id].SymbolType,
                DashStyle = infoSet.CrossIndiatorSetInfoDict[id].DashStyle,
                DashOff = infoSet.CrossIndiatorSetInfoDict[id].DashOff,
                DashOn = infoSet.CrossIndiatorSetInfoDict[id].DashOn,
                LineWidth = infoSet.CrossIndiatorSetInfoDict[id].Line_Width,
                IsY2Axis = infoSet.CrossIndiatorSetInfoDict[id].IsY2Axis,
                IsFill = infoSet.CrossIndiatorSetInfoDict[id].IsFillColor,
                IsSymbolFill = infoSet.CrossIndiatorSetInfoDict[id].IsSymbolFill,
                IsShowDataTag = infoSet.CrossIndiatorSetInfoDict[id].IsShowDataTag,
                IsShowOnlyMaxMin = infoSet.CrossIndiatorSetInfoDict[id].IsOnlyMaxMin,
                LineTagPosition = infoSet.CrossIndiatorSetInfoDict[id].LineDataTagType,
                BarDataTagPosition = infoSet.CrossIndiatorSetInfoDict[id].BarDataTagPosition
            };

            if (infoSet.CrossIndiatorSetInfoDict[id].ChartType == ChartType.点图) //如果是点图则显示符号填充
                seriesInfo.IsSymbolFill = true;

            //显示数据标签
            seriesInfo.DataTagFontSpec.Family = infoSet.DataTagFont.FontFamily;
            seriesInfo.DataTagFontSpec.Size = infoSet.DataTagFont.FontSize;
            seriesInfo.DataTagFontSpec.IsBold = infoSet.DataTagFont.Bold;
            seriesInfo.DataTagFontSpec.IsItalic = infoSet.DataTagFont.Italic;
            seriesInfo.DataTagFontSpec.IsUnderline = infoSet.DataTagFont.UnderLine;
            seriesInfo.DataTagFontSpec.FontColor = infoSet.DataTagFont.FontColor;
            seriesInfo.DataTagFontSpec.Fill.Color = infoSet.DataTagFont.FillColor;
            // Tag font handling, including the rule that white means no fill, matches
            // CreateSeriesInfo.
            seriesInfo.DataTagFontSpec.Fill.IsVisible = infoSet.DataTagFont.FillColor != Color.White;
            seriesInfo.DataTagFontSpec.Border.IsVisible = false;
            if (seriesInfo.IsShowOnlyMaxMin && SetInfo.IsBar(seriesInfo.ChartType))//修改些原来只支持折线图才能显示最大值和最小值的标签
                seriesInfo.IsShowDataTag = true;

            if (infoSet.ChartType == ChartType.环形图 || infoSet.ChartType == ChartType.旭日图)
            {
                seriesInfo.IsShowDataTag = infoSet.PieDataPostion != PieDataPostion.不显示;
                seriesInfo.IsShowOnlyMaxMin = infoSet.PieDataPostion != PieDataPostion.不显示;
                seriesInfo.PieTagPostion = infoSet.PieDataPostion;
            }
            return seriesInfo;
        }
        /// <summary>
        /// 获得第一个没有使用过的indicator颜色索引
        /// </summary>
        /// <returns></returns>
        private int GetColorIndex(MacroSetInfo infoSet)
        {
            // Candidates are the 40 palette positions 0 to 39, and each entry's index is removed
            // from the list. Example: entries holding 0, 1 and 3 leave 2 as the first candidate.
            // An index of -1 or above 39 removes nothing, and a repeated index has already been
            // removed on its first occurrence.
            List<int> colorIndexList = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39 };

            foreach (string id in infoSet.IndiatorSetInfoDict.Keys)
            {
                int colorIndex = infoSet.IndiatorSetInfoDict[id].ColorIndex;
                colorIndexList.Remove(colorIndex);
            }

            // When all 40 are taken, 0 is returned, so the 41st indicator shares the first colour.
            if (colorIndexList.Count > 0)
                return colorIndexList[0];
            return 0;
        }
        private int GetColorIndexCross(MacroSetInfo infoSet)
        {
            // Same scan as GetColorIndex, over the cross entries only.
            List<int> colorIndexList = new List<int>() {  0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39 };

            foreach (string id in infoSet.CrossIndiatorSetInfoDict.Keys)
            {
                int colorIndex = infoSet.CrossIndiatorSetInfoDict[id].ColorIndex;
                colorIndexList.Remove(colorIndex);
            }

            if (colorIndexList.Count > 0)
                return colorIndexList[0];
            return 0;
        }

        private string GetIndicatorId(MacroSet macroSet)
        {
            // With no selected item, the result is an empty string, which callers use as a key or
            // field name as is.
            string id = macroSet.SelectedItem == null ? "" : macroSet.SelectedItem.Name;
            return id;
        }
        private string GetCrossIndicatorId(MacroSet macroSet)
        {
            string id = macroSet.SelectedNode == null ? "" : macroSet.SelectedNode.Id;
            return id;
        }

        /// <summary>
        /// 创建画水波图和能量土图星的类（与主图switchlinetype和comboxcolor比较相似）
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="macroSet"></param>
        /// <param name="setInfo"></param>
        /// <param name="seriesInfos"></param>
        /// <param name="colors"></param>
        /// <returns></returns>
        private int CreateSeasonYearSeriesInfo(GraphPane gp, MacroSet macroSet, MacroSetInfo setInfo, List<SeriesInfo> seriesInfos, Color[] colors)
        {
            // Builds one series per calendar year for the season charts. The returned count is the
            // table's total row count, whatever the year filter keeps; UpdateSeason may replace
            // it.
            SeriesInfoSeasonType seasonType = GetSeasonType(macroSet);
            int dataCount = table.Rows.Count;
            List<string> ids = new List<string>();
            Dictionary<string, List<DataRow>> seasonDataRowDict = new Dictionary<string, List<DataRow>>();

            // In range mode the years come from dateTimeRowDict rows within StartDateTime and
            // EndDateTime. Otherwise they come from the yearList and rowYearDict fields, limited
            // to setInfo.Years entries.
            if (setInfo.IsBetween)
            {
                Dictionary<int, List<DataRow>> YearRowDict = new Dictionary<int, List<DataRow>>();
                List<int> YearList = new List<int>();
                MacroCycle macroCycle = macroSet.GetMacroCycle();
                DateTime startDateTime = setInfo.StartDateTime;
                DateTime endDateTime = setInfo.EndDateTime;
                // For a monthly cycle, both bounds move to the first day of their month. A range
                // starting mid-month then includes a row dated the 1st of that month, and rows
                // later than the 1st of the end month fall outside.
                if (macroCycle == MacroCycle.Month)
                {
                    startDateTime = new DateTime(startDateTime.Year, startDateTime.Month, 1);
                    endDateTime = new DateTime(endDateTime.Year, endDateTime.Month, 1);
                }

                // Rows are grouped by year, and YearList gets each year once, when it is first
                // seen.
                foreach (DateTime date in dateTimeRowDict.Keys)
                {
                    if (date < startDateTime || date > endDateTime) continue;
                    if (YearRowDict.ContainsKey(date.Year))
                        YearRowDict[date.Year].Add(dateTimeRowDict[date]);
                    else
                    {
                        YearList.Add(date.Year);
                        YearRowDict[date.Year] = new List<DataRow>() { dateTimeRowDict[date] };
                    }

                }
                // Sorting ascending means the loops below, which walk from the end, handle the
                // newest year first.
                YearList.Sort();
                // Settings are pruned to the years in range by building a new dictionary. Entries
                // for years no longer shown are dropped, and their colour indexes become free when
                // CreateSeriesInfo adds entries for missing years. An empty dictionary is left as
                // is.
                if (setInfo.IndiatorSetInfoDict.Count > 0)
                {
                    Dictionary<string, MacroIndicatorDataSet> tempIndiatorSetInfoDict = new Dictionary<string, MacroIndicatorDataSet>();
                    for (int i = YearList.Count - 1; i >= 0; i--)
                    {
                        string year = YearList[i].ToString();
                        //一定要这样判断是否有没有要用过的
                        if (!setInfo.IndiatorSetInfoDict.ContainsKey(year)) continue;
                        tempIndiatorSetInfoDict[year] = setInfo.IndiatorSetInfoDict[year];

                    }
                    setInfo.IndiatorSetInfoDict = tempIndiatorSetInfoDict;
                }

                // Series are created newest year first. Each series Id is the year string, and the
                // row map uses that Id to find the year's rows. macroSet.SelectedItem must be
                // non-null here, and its Tag supplies the unit text.
                for (int i = YearList.Count - 1; i >= 0; i--)
                {
                    int year = YearList[i];
                    SeriesInfo seriesInfo = AddSeriesInfoForSeason(year.ToString(), macroSet, setInfo, seriesInfos, colors);
                    seriesInfo.IndicatorName = macroSet.SelectedItem.ItemText;
                    seriesInfo.Unit = macroSet.SelectedItem.Tag.ToString();
                    seriesInfo.SeasonType = seasonType;
                    seasonDataRowDict[seriesInfo.Id] = YearRowDict[year];
                    ids.Add(seriesInfo.Id);
                }
            }
            else
            {
                // Here the window is the last setInfo.Years entries of the yearList field, walked
                // from its end. A year without settings still counts, so pruning keeps exactly the
                // years the creation loop uses. Example: with Years 3 and five entries, only the
                // last three survive and get series; Years 0 or less creates none.
                int countYear = 0;
                if (setInfo.IndiatorSetInfoDict.Count > 0)
                {
                    Dictionary<string, MacroIndicatorDataSet> tempIndiatorSetInfoDict = new Dictionary<string, MacroIndicatorDataSet>();
                    for (int i = yearList.Count - 1; i >= 0; i--)
                    {
                        if (countYear >= setInfo.Years) break;
                        string year = yearList[i].ToString();
                        if (!setInfo.IndiatorSetInfoDict.ContainsKey(year))
                        {
                            countYear++;
                            continue;
                        }
                        tempIndiatorSetInfoDict[year] = setInfo.IndiatorSetInfoDict[year];
                        countYear++;
                    }
                    setInfo.IndiatorSetInfoDict = tempIndiatorSetInfoDict;
                }

                countYear = 0;
                for (int i = yearList.Count - 1; i >= 0; i--)
                {
                    if (countYear >= setInfo.Years) break;
                    int year = yearList[i];
                    SeriesInfo seriesInfo = AddSeriesInfoForSeason(year.ToString(), macroSet, setInfo, seriesInfos, colors);
                    seriesInfo.IndicatorName = macroSet.SelectedItem.ItemText;
                    seriesInfo.Unit = macroSet.SelectedItem.Tag.ToString();
                    seriesInfo.SeasonType = seasonType;
                    // Rows come from the rowYearDict field, which must hold every year reached in
                    // yearList.
                    seasonDataRowDict[seriesInfo.Id] = rowYearDict[year];
                    ids.Add(seriesInfo.Id);
                    countYear++;
                }
            }
            // The pane receives the Id-to-rows map only after every series has been created and
            // added to seriesInfos.
            gp.SeasonDataRowDict = seasonDataRowDict;
            return dataCount;
        }
        /// <summary>
        /// 转换图表类型时更改水波图和能量土星图
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="macroSet"></param>
        /// <param name="setInfo"></param>
        /// <param name="seriesInfo"></param>
        /// <param name="colors"></param>
        /// <param name="isMonth"></param>
        /// <returns></returns>
        private int UpdateSeason(GraphPane gp, MacroSet macroSet, MacroSetInfo setInfo, List<SeriesInfo> seriesInfo, Color[] colors, bool isMonth)
        {

            // Rebuilds the season series list in place: the list is cleared, refilled by the month
            // or year builder, and only then passed to SetSeasonComBox.
            seriesInfo.Clear();
            int dataCount = isMonth ? CreateSeasonMonthSeriesInfo(gp, macroSet, setInfo, seriesInfo, colors)
                                : CreateSeasonYearSeriesInfo(gp, macroSet, setInfo, seriesInfo, colors);
            macroSet.SetSeasonComBox(seriesInfo);
            // With a season entry selected, the count from calRealDataCount over the pane's new
            // row map replaces the builder's count. Without a selection, the table's total row
            // count is returned.
            if (macroSet.SeasonComboxSelectedItem != null)
            {
                //与转换月份和年份一致
                //再加数据也一致
                Dictionary<string, List<DataRow>> seasonDataRowDict = gp.SeasonDataRowDict;
                dataCount = calRealDataCount(seasonDataRowDict, macroSet, true);
            }
            return dataCount;
        }
        /// <summary>
        /// 计算能量土星图水波图的点
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="macroSet"></param>
        /// <param name="setInfo"></param>
        /// <param name="seriesInfos"></param>
        /// <param name="colors"></param>
        /// <returns></returns>
        private int CreateSeasonMonthSeriesInfo(GraphPane gp, MacroSet macroSet, MacroSetInfo setInfo, List<SeriesInfo> seriesInfos, Color[] colors)
        {
            //这里需要String
            int dataCount = table.Rows.Count;
            // Month variant of CreateSeasonYearSeriesInfo. Rows are keyed by "yyyy-MM" strings;
            // the variables named year hold these year-month keys, which also become series Ids.
            SeriesInfoSeasonType seasonType = GetSeasonType(macroSet);
            List<string> ids = new List<string>();
            Dictionary<string, List<DataRow>> seasonDataRowDict = new Dictionary<string, List<DataRow>>();
            if (setInfo.IsBetween)
            {
                Dictionary<string, List<DataRow>> YearRowDict = new Dictionary<string, List<DataRow>>();
                List<string> YearList = new List<string>();
                MacroCycle macroCycle = macroSet.GetMacroCycle();
                DateTime startDateTime = setInfo.StartDateTime;
                DateTime endDateTime = setInfo.EndDateTime;
                if (macroCycle == MacroCycle.Month)
                {
                    startDateTime = new DateTime(startDateTime.Year, startDateTime.Month, 1);
                    endDateTime = new DateTime(endDateTime.Year, endDateTime.Month, 1);
                }

                // YearList is not sorted here, so key order follows the enumeration of
                // dateTimeRowDict, and walking from the end handles the last keys seen first.
                foreach (DateTime date in dateTimeRowDict.Keys)
                {
                    if (date < startDateTime || date > endDateTime) continue;
                    string year = date.ToString("yyyy-MM");
                    if (YearRowDict.ContainsKey(year))
                        YearRowDict[year].Add(dateTimeRowDict[date]);
                    else
                    {
                        YearRowDict[year] = new List<DataRow>() { dateTimeRowDict[date] };
                        YearList.Add(year);
                    }
                }
                if (setInfo.IndiatorSetInfoDict.Count > 0)
                {
                    Dictionary<string, MacroIndicatorDataSet> tempIndiatorSetInfoDict = new Dictionary<string, MacroIndicatorDataSet>();
                    for (int i = YearList.Count - 1; i >= 0; i--)
                    {
                        string year = YearList[i];
                        //一定要这样判断是否有没有要用过的
                        if (!setInfo.IndiatorSetInfoDict.ContainsKey(year)) continue;
                        tempIndiatorSetInfoDict[year] = setInfo.IndiatorSetInfoDict[year];

                    }
                    setInfo.IndiatorSetInfoDict = tempIndiatorSetInfoDict;

                }

                for (int i = YearList.Count - 1; i >= 0; i--)
                {
                    string year = YearList[i];
                    SeriesInfo seriesInfo = AddSeriesInfoForSeason(year, macroSet, setInfo, seriesInfos, colors);
                    seriesInfo.IndicatorName = macroSet.SelectedItem.ItemText;
                    seriesInfo.Unit = macroSet.SelectedItem.Tag.ToString();
                    seriesInfo.SeasonType = seasonType;
                    seasonDataRowDict[seriesInfo.Id] = YearRowDict[year];
                    ids.Add(seriesInfo.Id);
                }
            }
            else
            {
                // Outside range mode, every row of dateTimeRowDict is grouped, with no date
                // filter.
                Dictionary<string, List<DataRow>> YearRowDict = new Dictionary<string, List<DataRow>>();
                List<string> YearList = new List<string>();
                foreach (DateTime date in dateTimeRowDict.Keys)
                {
                    string year = date.ToString("yyyy-MM");
                    if (YearRowDict.ContainsKey(year))
                        YearRowDict[year].Add(dateTimeRowDict[date]);
                    else
                    {
                        YearList.Add(year);
                        YearRowDict[year] = new List<DataRow>() { dateTimeRowDict[date] };

                    }
                }
                // setInfo.Years limits the number of year-month keys here, counted from the end of
                // YearList. Pruning and creation count the same way, as in the yearly builder.
                int countYear = 0;
                if (setInfo.IndiatorSetInfoDict.Count > 0)
                {
                    Dictionary<string, MacroIndicatorDataSet> tempIndiatorSetInfoDict = new Dictionary<string, MacroIndicatorDataSet>();
                    for (int i = YearList.Count - 1; i >= 0; i--)
                    {
                        if (countYear >= setInfo.Years) break;
                        string year = YearList[i].ToString();
                        //一定要这样判断是否有没有要用过的
                        if (!setInfo.IndiatorSetInfoDict.ContainsKey(year))
                        {
                            countYear++;
                            continue;
                        }
                        tempIndiatorSetInfoDict[year] = setInfo.IndiatorSetInfoDict[year];
                        countYear++;
                    }
                    setInfo.IndiatorSetInfoDict = tempIndiatorSetInfoDict;
                }
                countYear = 0;
                for (int i = YearList.Count - 1; i >= 0; i--)
                {
                    if (countYear >= setInfo.Years) break;
                    string year = YearList[i];
                    SeriesInfo seriesInfo = AddSeriesInfoForSeason(year, macroSet, setInfo, seriesInfos, colors);
                    seriesInfo.IndicatorName = macroSet.SelectedItem.ItemText;
                    seriesInfo.Unit = macroSet.SelectedItem.Tag.ToString();
                    seriesInfo.SeasonType = seasonType;
                    seasonDataRowDict[seriesInfo.Id] = YearRowDict[year];
                    ids.Add(seriesInfo.Id);
                    countYear++;
                }
            }
            gp.SeasonDataRowDict = seasonDataRowDict;
            return dataCount;
        }

        private SeriesInfo AddSeriesInfoForSeason(string year, MacroSet macroSet, MacroSetInfo setInfo, List<SeriesInfo> seriesInfos, Color[] colors)
        {
            // The key serves as both the series Id and the legend name, and the selected
            // indicator's id is the Y field. Every season series therefore reads the same column
            // and differs only in the rows mapped to its Id.
            SeriesInfo seriesInfo = CreateSeriesInfo(year, year, GetIndicatorId(macroSet), setInfo, colors);
            seriesInfos.Add(seriesInfo);
            return seriesInfo;
        }
        #endregion
    }
}
